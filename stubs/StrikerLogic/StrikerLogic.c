/*
 * StrikerLogic.c: a plain stand-in for the native match engine.
 *
 * The scripts import this library with [DllImport("StrikerLogic")] (Globals.cs, Player.cs,
 * CameraFreekick.cs, ShootGUI.cs, accelerometerController.cs, AnimationController.cs). This file
 * holds exactly those entry points and a small deterministic match model written from what the
 * scripts need; it is not the real engine.
 *
 * Build: gcc -shared -fPIC -O2 -o libStrikerLogic.so StrikerLogic.c -lm
 *
 * Marshalling: a C# bool (parameter or return value, no MarshalAs) is a 4-byte int here,
 * byte[] is unsigned char*, float[] / int[] are buffers filled in place.
 *
 * The model:
 * - Pitch: x across (touchlines at +-HALF_WIDTH), z along (goals at z = +-707). In the first
 *   half team 0 defends +z and attacks -z (getHalfValue() == 0); the sides swap in the second
 *   half (getHalfValue() == 1), as CameraFreekick.cs reads it.
 * - Players: per team, indexes 0-9 are field players and 10 the keeper (the order of
 *   Globals.getState's buffers: team 0, keeper 0, team 1, keeper 1, three referees, ball).
 * - Clock: getMatchTime() is in match milliseconds. It runs while the match is on (GAME_START,
 *   GAME_PLAYING, GAME_GOAL) at 90/minutes times the ms given to updateState, stops at 45:00
 *   (GAME_HALFTIME, until setSecondPart() or release()) and at 90:00 (GAME_END).
 * - Kick-off: GAME_START for 1 s of updateState time (or until a shoot/pass press), then
 *   GAME_PLAYING. Team 0's centre forward (player 9) always has the ball at kick-off.
 * - setInputs(x, y, shoot, pass, power) moves team 0's controlled player (world direction
 *   (x, -y)). Shoot is held to charge and kicks on release (the power shot holds it for seconds):
 *   a shoot press released while team 0 has the ball is a shot that scores: GAME_GOAL for
 *   2 s, then kick-off. A new pass press passes to a team-mate, who becomes the controlled
 *   player (one pass, one successful pass). Team 1 never has the ball and never scores; its
 *   players drift with the ball and the nearest one runs up to it.
 */
#include <math.h>
#include <string.h>

/* Game states (Globals.cs) */
enum { GAME_START = 0, GAME_PLAYING = 1, GAME_END = 2, GAME_GOAL = 6, GAME_HALFTIME = 12 };

/* Player, keeper and referee animation states (Globals.cs, AnimationController.cs) */
enum { STOPPED = 0, RUNNING = 1, SHOOTING = 3, CELEBRATION = 5, ONFLOOR = 6,
       STOPPED_WITH_BALL = 9, RUNNING_WITH_BALL = 10, SORROW = 13, CHARGING_POWER = 25 };
enum { KEEPER_STOPPED = 0, KEEPER_RUNNING = 2, KEEPER_CELEBRATION = 11, KEEPER_SORROW = 12 };
enum { REFEREE_STOPPED = 0, REFEREE_RUNNING = 1 };

#define HALF_WIDTH     460.0f   /* touchlines at x = +-460: the scripts do not fix the width;
                                   this is 707 * 68 / 105, a pitch of usual proportions */
#define GOAL_Z         707.0f   /* goal lines at z = +-707 */
#define LIMIT_Z        700.0f
#define KEEPER_D       690.0f   /* keeper's distance from the centre line */
#define GOAL_HALF_W    55.0f    /* where a shot may end up, inside the posts */
#define HALF_MS        (45.0 * 60000.0)
#define FULL_MS        (90.0 * 60000.0)
#define KICKOFF_MS     1000.0f
#define GOAL_STATE_MS  2000.0f
#define SHOT_MS        500.0f   /* flight of a shot into the net */
#define SHOOT_ANIM_MS  400.0f
#define KO_MS          2000.0f
#define CHARGE_MS      500.0f
#define CLAQUETES_MS   300.0f
#define MAX_GOALS      128
#define NPL            11       /* 10 field players + keeper */
#define KEEPER         10
#define KICKER         9

typedef struct {
    float x, z;            /* position */
    float fx, fz;          /* facing, a unit vector */
    int anim, moving;
    float speed, shoot, defense, technic, stamina, energy;   /* from setStatsPlayer */
    int fire_boots, special_tackle, powerup;
    float tackle_speed, ko_ms, charge_ms;
    int yellow, red, faults;
    int shots, shots_gate, goals, passes, passes_ok;
} Player;

typedef struct { float x, z, fx, fz; int anim; } Referee;

typedef struct { int seconds, team, player; } Goal;

static struct {
    int active, state, half;
    double clock_ms, clock_rate;
    float state_ms;
    Player pl[2][NPL];
    Referee ref[3];
    float bx, by, bz;               /* ball */
    int holder;                     /* team 0 player with the ball, or -1 */
    int controlled[2];
    float in_x, in_y, in2_x, in2_y;
    int shoot_prev, pass_prev, want_shot, want_pass, power;
    float shot_dx, shot_dz;         /* from setDirectionShoot */
    float sx, sz, tx, tz;           /* the shot in flight: from, to */
    int shooter, fire;
    Goal goals[MAX_GOALS];
    int n_goals, score[2];
    double possession_ms[2];
    int last_event_team, last_event_type, last_yellow_number, cards_off;
    int keeper_hit, collision;
    float claquetes_ms;
    int difficulty, camera_type, control_type, two_players, tutorial, online, minutes;
    float accel_x, accel_y, keeper_hands[6], fk_shot[3], fk_in[2];
    int fk_push[2];
} m;

/* Field player spots as (x, distance from the centre line towards the own goal). */
static const float FORMATION[10][2] = {
    {-270, 470}, {-90, 500}, {90, 500}, {270, 470},     /* defence */
    {-200, 270}, {0, 300}, {200, 270},                  /* midfield */
    {-220, 90}, {220, 90}, {0, 8}                       /* attack; 9 kicks off */
};

static float clampf(float v, float lo, float hi) { return v < lo ? lo : (v > hi ? hi : v); }

static int valid(int team, int player) { return team >= 0 && team < 2 && player >= 0 && player < NPL; }

/* +1 when the team defends the +z goal, -1 when it defends the -z goal. */
static float own_side(int team) { return ((team == 0) == (m.half == 0)) ? 1.0f : -1.0f; }

static void keep_on_pitch(Player *p)
{
    p->x = clampf(p->x, -HALF_WIDTH, HALF_WIDTH);
    p->z = clampf(p->z, -LIMIT_Z, LIMIT_Z);
}

static void face(float *fx, float *fz, float dx, float dz)
{
    float d = sqrtf(dx * dx + dz * dz);
    if (d > 0.001f) { *fx = dx / d; *fz = dz / d; }
}

/* The player's spot; a sent-off player stands beside the pitch. */
static void home(int t, int i, int kickoff, float *x, float *z)
{
    float s = own_side(t), d;
    if (m.pl[t][i].red) { *x = HALF_WIDTH + 40.0f; *z = s * (60.0f + 40.0f * i); return; }
    if (i == KEEPER) { *x = 0.0f; *z = s * KEEPER_D; return; }
    d = FORMATION[i][1];
    if (kickoff && t == 1 && d < 130.0f) d = 130.0f;   /* outside the centre circle */
    *x = s * FORMATION[i][0];
    *z = s * d;
}

/* Moves towards (tx, tz); 1 if it moved. */
static int step_to(Player *p, float tx, float tz, float speed, float dt_s)
{
    float dx = tx - p->x, dz = tz - p->z, d = sqrtf(dx * dx + dz * dz), step;
    if (d < 1.0f) return 0;
    step = speed * dt_s;
    if (step > d) step = d;
    p->x += dx / d * step;
    p->z += dz / d * step;
    face(&p->fx, &p->fz, dx, dz);
    keep_on_pitch(p);
    return 1;
}

/* Units per second: from the speed stat, a little slower when tired. */
static float run_speed(const Player *p)
{
    return (60.0f + 0.5f * clampf(p->speed, 0.0f, 200.0f)) * (0.7f + 0.3f * p->energy / 99.0f);
}

/* Joystick axes to a world direction of length at most 1. */
static void input_dir(float ix, float iy, float *dx, float *dz)
{
    float d;
    *dx = ix;
    *dz = -iy;
    d = sqrtf(*dx * *dx + *dz * *dz);
    if (d < 0.1f) { *dx = *dz = 0.0f; return; }
    if (d > 1.0f) { *dx /= d; *dz /= d; }
}

static void ball_at_holder(void)
{
    const Player *p;
    if (m.holder < 0) return;
    p = &m.pl[0][m.holder];
    m.bx = p->x + p->fx * 5.0f;
    m.bz = p->z + p->fz * 5.0f;
    m.by = 0.0f;
}

static void place_referees(void)
{
    m.ref[0].x = 70.0f;  m.ref[0].z = 50.0f;
    m.ref[1].x = -(HALF_WIDTH + 12.0f); m.ref[1].z = 200.0f;
    m.ref[2].x = HALF_WIDTH + 12.0f;    m.ref[2].z = -200.0f;
    m.ref[0].fx = -1.0f; m.ref[0].fz = 0.0f;
    m.ref[1].fx = 1.0f;  m.ref[1].fz = 0.0f;
    m.ref[2].fx = -1.0f; m.ref[2].fz = 0.0f;
}

static void update_anims(void);

/* Everybody back in place, the ball on the centre spot with team 0's kicker: GAME_START. */
static void kickoff(void)
{
    int t, i, k;
    for (t = 0; t < 2; t++)
        for (i = 0; i < NPL; i++) {
            Player *p = &m.pl[t][i];
            home(t, i, 1, &p->x, &p->z);
            p->fx = 0.0f;
            p->fz = -own_side(t);
            p->moving = 0;
            p->ko_ms = p->charge_ms = 0.0f;
        }
    for (k = KICKER; k >= 0 && m.pl[0][k].red; k--)
        ;
    if (k < 0) k = KICKER;
    m.pl[0][k].x = 0.0f;
    m.pl[0][k].z = own_side(0) * 8.0f;
    m.holder = k;
    m.controlled[0] = k;
    m.controlled[1] = KICKER;
    m.bx = m.by = m.bz = 0.0f;
    place_referees();
    m.state = GAME_START;
    m.state_ms = 0.0f;
    m.want_shot = m.want_pass = 0;
    m.shooter = -1;
    m.fire = 0;
    update_anims();
}

static void record_goal(int team, int player, int seconds)
{
    if (m.n_goals < MAX_GOALS) {
        m.goals[m.n_goals].seconds = seconds;
        m.goals[m.n_goals].team = team;
        m.goals[m.n_goals].player = player;
        m.n_goals++;
    }
}

/* The team-0 player to pass to: the nearest one ahead within about 60 degrees, else the nearest. */
static int find_receiver(int from, float dx, float dz)
{
    int i, ahead = -1, any = -1;
    float best_ahead = 1e9f, best_any = 1e9f;
    const Player *f = &m.pl[0][from];
    for (i = 0; i < 10; i++) {
        const Player *p = &m.pl[0][i];
        float vx = p->x - f->x, vz = p->z - f->z, d = sqrtf(vx * vx + vz * vz);
        if (i == from || p->red || d < 0.001f) continue;
        if ((vx * dx + vz * dz) / d > 0.5f && d < best_ahead) { best_ahead = d; ahead = i; }
        if (d < best_any) { best_any = d; any = i; }
    }
    return ahead >= 0 ? ahead : any;
}

/* The direction of a pass or shot: setDirectionShoot, else the stick, else the facing. */
static void action_dir(float *dx, float *dz)
{
    const Player *p = &m.pl[0][m.holder];
    if (m.shot_dx != 0.0f || m.shot_dz != 0.0f) { *dx = m.shot_dx; *dz = m.shot_dz; return; }
    input_dir(m.in_x, m.in_y, dx, dz);
    if (*dx == 0.0f && *dz == 0.0f) { *dx = p->fx; *dz = p->fz; }
}

static void do_pass(void)
{
    float dx, dz;
    int r;
    action_dir(&dx, &dz);
    r = find_receiver(m.holder, dx, dz);
    if (r < 0) return;
    m.pl[0][m.holder].passes++;
    m.pl[0][m.holder].passes_ok++;
    face(&m.pl[0][m.holder].fx, &m.pl[0][m.holder].fz,
         m.pl[0][r].x - m.pl[0][m.holder].x, m.pl[0][r].z - m.pl[0][m.holder].z);
    m.holder = r;
    m.controlled[0] = r;
    ball_at_holder();
}

/* Every shot of team 0 goes in. */
static void do_shot(void)
{
    Player *p = &m.pl[0][m.holder];
    float dx, dz, goal_z = -own_side(0) * (GOAL_Z + 10.0f);
    float tx = clampf(m.bx * 0.1f, -GOAL_HALF_W, GOAL_HALF_W);
    action_dir(&dx, &dz);
    if (dz * goal_z > 0.0f && fabsf(dz) > 0.01f)
        tx = clampf(m.bx + dx * (goal_z - m.bz) / dz, -GOAL_HALF_W, GOAL_HALF_W);
    p->shots++;
    p->shots_gate++;
    p->goals++;
    m.score[0]++;
    record_goal(0, m.holder, (int)(m.clock_ms / 1000.0));
    m.last_event_team = 0;
    m.sx = m.bx; m.sz = m.bz; m.tx = tx; m.tz = goal_z;
    m.shooter = m.holder;
    m.fire = p->fire_boots || m.power;
    m.holder = -1;
    m.shot_dx = m.shot_dz = 0.0f;
    m.state = GAME_GOAL;
    m.state_ms = 0.0f;
}

static void fly_ball(void)
{
    float t = clampf(m.state_ms / SHOT_MS, 0.0f, 1.0f);
    m.bx = m.sx + (m.tx - m.sx) * t;
    m.bz = m.sz + (m.tz - m.sz) * t;
    m.by = 80.0f * t * (1.0f - t);
}

/* Nearest team-1 field player to the ball. */
static int team1_nearest(void)
{
    int i, best = KICKER;
    float bd = 1e9f;
    for (i = 0; i < 10; i++) {
        float dx = m.pl[1][i].x - m.bx, dz = m.pl[1][i].z - m.bz, d = dx * dx + dz * dz;
        if (!m.pl[1][i].red && d < bd) { bd = d; best = i; }
    }
    return best;
}

static void play_step(float dt)
{
    static const float AI_SPEED[4] = {0.5f, 0.6f, 0.7f, 0.35f};
    float dts = dt / 1000.0f, dx, dz, ai = AI_SPEED[m.difficulty >= 0 && m.difficulty < 4 ? m.difficulty : 1];
    int t, i;
    Player *c;

    if (m.want_shot && m.holder >= 0) do_shot();
    else if (m.want_pass && m.holder >= 0) do_pass();
    m.want_shot = m.want_pass = 0;
    if (m.state != GAME_PLAYING) return;

    c = &m.pl[0][m.controlled[0]];
    input_dir(m.in_x, m.in_y, &dx, &dz);
    if (c->ko_ms <= 0.0f && !c->red && (dx != 0.0f || dz != 0.0f)) {
        float sp = run_speed(c);
        c->x += dx * sp * dts;
        c->z += dz * sp * dts;
        face(&c->fx, &c->fz, dx, dz);
        keep_on_pitch(c);
        c->moving = 1;
    }
    ball_at_holder();

    m.controlled[1] = team1_nearest();
    for (t = 0; t < 2; t++)
        for (i = 0; i < NPL; i++) {
            Player *p = &m.pl[t][i];
            float hx, hz, sp = run_speed(p) * (t == 1 ? ai : 0.6f);
            if ((t == 0 && i == m.controlled[0]) || p->red || p->ko_ms > 0.0f) continue;
            home(t, i, 0, &hx, &hz);
            if (i == KEEPER) {
                p->moving = step_to(p, clampf(m.bx * 0.1f, -50.0f, 50.0f), hz, sp, dts);
            } else if (t == 1 && i == m.controlled[1] && m.two_players) {
                float ex, ez;
                input_dir(m.in2_x, m.in2_y, &ex, &ez);
                if (ex != 0.0f || ez != 0.0f)
                    p->moving = step_to(p, p->x + ex * 100.0f, p->z + ez * 100.0f,
                                        run_speed(p) * sqrtf(ex * ex + ez * ez), dts);
            } else if (t == 1 && i == m.controlled[1]) {
                float vx = m.bx - p->x, vz = m.bz - p->z, d = sqrtf(vx * vx + vz * vz);
                if (d > 25.0f)
                    p->moving = step_to(p, m.bx - vx / d * 25.0f, m.bz - vz / d * 25.0f, sp, dts);
            } else {
                p->moving = step_to(p, clampf(hx + 0.3f * m.bx, -HALF_WIDTH, HALF_WIDTH),
                                    clampf(hz + 0.6f * m.bz, -LIMIT_Z, LIMIT_Z), sp, dts);
            }
            if (!p->moving) face(&p->fx, &p->fz, m.bx - p->x, m.bz - p->z);
        }

    for (t = 0; t < 2; t++)            /* stamina falls slowly while running */
        for (i = 0; i < NPL; i++) {
            Player *p = &m.pl[t][i];
            float drain = dts * 0.25f * (1.2f - clampf(p->stamina, 0.0f, 100.0f) / 100.0f);
            if (p->moving) p->energy = clampf(p->energy - drain, 0.0f, 100.0f);
        }
    if (m.holder >= 0) m.possession_ms[0] += dt;
}

static void move_referees(float dt)
{
    float dts = dt / 1000.0f;
    float tx[3], tz[3];
    int i;
    tx[0] = m.bx + 70.0f;               tz[0] = m.bz + 50.0f;
    tx[1] = -(HALF_WIDTH + 12.0f);      tz[1] = clampf(m.bz, 0.0f, 650.0f);
    tx[2] = HALF_WIDTH + 12.0f;         tz[2] = clampf(m.bz, -650.0f, 0.0f);
    for (i = 0; i < 3; i++) {
        Referee *r = &m.ref[i];
        float dx = tx[i] - r->x, dz = tz[i] - r->z, d = sqrtf(dx * dx + dz * dz), step = 80.0f * dts;
        r->anim = REFEREE_STOPPED;
        if (d >= 2.0f) {
            if (step > d) step = d;
            r->x += dx / d * step;
            r->z += dz / d * step;
            r->anim = REFEREE_RUNNING;
        }
        face(&r->fx, &r->fz, m.bx - r->x, m.bz - r->z);
    }
}

static void update_anims(void)
{
    int t, i;
    for (t = 0; t < 2; t++)
        for (i = 0; i < NPL; i++) {
            Player *p = &m.pl[t][i];
            int a;
            if (p->red) a = STOPPED;
            else if (p->ko_ms > 0.0f) a = ONFLOOR;
            else if (m.state == GAME_GOAL && i == KEEPER) a = t == 0 ? KEEPER_CELEBRATION : KEEPER_SORROW;
            else if (m.state == GAME_GOAL && t == 1) a = SORROW;
            else if (m.state == GAME_GOAL && i == m.shooter) a = m.state_ms < SHOOT_ANIM_MS ? SHOOTING : CELEBRATION;
            else if (i == KEEPER) a = p->moving ? KEEPER_RUNNING : KEEPER_STOPPED;
            else if (p->charge_ms > 0.0f) a = CHARGING_POWER;
            else if (t == 0 && i == m.holder) a = p->moving ? RUNNING_WITH_BALL : STOPPED_WITH_BALL;
            else a = p->moving ? RUNNING : STOPPED;
            p->anim = a;
        }
}

/* The clock runs while the match is on; it stops the play at 45:00 and 90:00. */
static void advance_clock(float dt)
{
    int stop = -1, t, i;
    m.clock_ms += dt * m.clock_rate;
    if (m.half == 0 && m.clock_ms >= HALF_MS) { m.clock_ms = HALF_MS; stop = GAME_HALFTIME; }
    else if (m.half == 1 && m.clock_ms >= FULL_MS) { m.clock_ms = FULL_MS; stop = GAME_END; }
    if (stop < 0) return;
    if (m.state == GAME_GOAL) { m.bx = m.tx; m.bz = m.tz; m.by = 0.0f; }
    m.state = stop;
    m.state_ms = 0.0f;
    for (t = 0; t < 2; t++)
        for (i = 0; i < NPL; i++) m.pl[t][i].moving = 0;
    for (i = 0; i < 3; i++) m.ref[i].anim = REFEREE_STOPPED;
}

/* ---------------------------------------------------------------- setup, input and state */

int init(unsigned char *tactic0, unsigned char *tactic1, int online, unsigned char *ipServer,
         int typeOfIA, int cameraType, int minutes, int typeOfControl, int twoPlayers, int tutorial)
{
    int t, i;
    (void)tactic0; (void)tactic1; (void)ipServer;   /* lengths unknown here: not read */
    memset(&m, 0, sizeof m);
    m.active = 1;
    m.minutes = minutes > 0 ? minutes : 90;
    m.clock_rate = 90.0 / m.minutes;
    m.online = online; m.difficulty = typeOfIA; m.camera_type = cameraType;
    m.control_type = typeOfControl; m.two_players = twoPlayers; m.tutorial = tutorial;
    m.last_event_team = -1;
    for (t = 0; t < 2; t++)
        for (i = 0; i < NPL; i++) {
            Player *p = &m.pl[t][i];
            p->speed = p->shoot = p->defense = p->technic = p->stamina = 75.0f;
            p->energy = 99.0f;
            p->powerup = -1;
        }
    kickoff();
    return 0;
}

void closeLibrary(int online)
{
    (void)online;
    memset(&m, 0, sizeof m);
}

void setInputs(float x, float y, int push, int push2, int push3)
{
    m.in_x = x;
    m.in_y = y;
    if (!push && m.shoot_prev) m.want_shot = 1;
    if (push2 && !m.pass_prev) m.want_pass = 1;
    m.shoot_prev = push != 0;
    m.pass_prev = push2 != 0;
    m.power = push3 != 0;
}

void setInputsPlayer2(float x, float y, int push, int push2, int push3)
{
    (void)push; (void)push2; (void)push3;   /* team 1 does not shoot or pass */
    m.in2_x = x;
    m.in2_y = y;
}

void setDirectionShoot(float x, float y) { input_dir(x, y, &m.shot_dx, &m.shot_dz); }   /* same axes as setInputs */

void updateState(float delta_ms)
{
    int t, i;
    if (!m.active || !(delta_ms > 0.0f)) return;
    m.collision = m.keeper_hit;
    m.keeper_hit = 0;
    if (m.state == GAME_HALFTIME || m.state == GAME_END) {
        m.want_shot = m.want_pass = 0;
        update_anims();
        return;
    }
    for (t = 0; t < 2; t++)
        for (i = 0; i < NPL; i++) {
            Player *p = &m.pl[t][i];
            p->moving = 0;
            if (p->ko_ms > 0.0f) p->ko_ms -= delta_ms;
            if (p->charge_ms > 0.0f) p->charge_ms -= delta_ms;
        }
    if (m.claquetes_ms > 0.0f) m.claquetes_ms -= delta_ms;

    if (m.state == GAME_START) {
        m.state_ms += delta_ms;
        if (m.want_shot || m.want_pass || m.state_ms >= KICKOFF_MS) {
            m.state = GAME_PLAYING;
            m.state_ms = 0.0f;
        }
    } else if (m.state == GAME_GOAL) {
        m.state_ms += delta_ms;
        if (m.state_ms >= GOAL_STATE_MS) {
            kickoff();
            m.claquetes_ms = CLAQUETES_MS;
        }
    }
    if (m.state == GAME_PLAYING) play_step(delta_ms);
    if (m.state == GAME_GOAL) fly_ball();
    m.want_shot = m.want_pass = 0;
    move_referees(delta_ms);
    advance_clock(delta_ms);
    update_anims();
}

static void put(float *pos, int k, float x, float z, float fx, float fz)
{
    pos[4 * k] = x;
    pos[4 * k + 1] = z;
    pos[4 * k + 2] = x + fx * 10.0f;
    pos[4 * k + 3] = z + fz * 10.0f;
}

/* positions: per player/referee (x, z, look-at x, look-at z), in the order team 0 field 0-9,
   keeper 0, team 1 field 0-9, keeper 1, referees 0-2; then the ball x, y, z (100-102).
   states: the same 25 slots. */
int getState(float *positions, int *states)
{
    int t, i, k = 0;
    if (positions) memset(positions, 0, 111 * sizeof(float));
    if (states) memset(states, 0, 25 * sizeof(int));
    if (!m.active) return m.state;
    for (t = 0; t < 2; t++)
        for (i = 0; i < NPL; i++, k++) {
            const Player *p = &m.pl[t][i];
            if (positions) put(positions, k, p->x, p->z, p->fx, p->fz);
            if (states) states[k] = p->anim;
        }
    for (i = 0; i < 3; i++, k++) {
        if (positions) put(positions, k, m.ref[i].x, m.ref[i].z, m.ref[i].fx, m.ref[i].fz);
        if (states) states[k] = m.ref[i].anim;
    }
    if (positions) {
        positions[100] = m.bx;
        positions[101] = m.by;
        positions[102] = m.bz;
    }
    return m.state;
}

int getOnlineState(float *positions, int *states) { return getState(positions, states); }
int getOnlineStatus(void) { return 0; }
int getCurrentState(void) { return m.state; }
int getMatchTime(void) { return (int)m.clock_ms; }

void setMatchTime(int min) { m.clock_ms = min > 0 ? min * 60000.0 : 0.0; }   /* minutes */

void setSecondPart(void)
{
    if (!m.active) return;
    m.half = 1;
    if (m.clock_ms < HALF_MS) m.clock_ms = HALF_MS;
    kickoff();
    m.claquetes_ms = CLAQUETES_MS;
}

/* Ends a stop: at half-time it starts the second half; otherwise nothing is waiting. */
void release(int timeWait)
{
    (void)timeWait;
    if (m.state == GAME_HALFTIME) setSecondPart();
}

int getHalfValue(void) { return m.half; }

/* ---------------------------------------------------------------- ball and players */

int getLocalGoals(void) { return m.score[0]; }
int getVisitorGoals(void) { return m.score[1]; }
int getTotalGoals(void) { return m.n_goals; }
int getPlayerHasBall(void) { return m.holder >= 0 ? m.holder : -1; }   /* team * 100 + player */
int getControlledHasBall(void) { return m.holder >= 0 && m.holder == m.controlled[0]; }
int anyOneControllingBall(void) { return m.holder >= 0; }
int getIdPlayerControlled(int idTeam) { return idTeam == 0 || idTeam == 1 ? m.controlled[idTeam] : -1; }
int getPlayerControlledAction(void) { return m.pl[0][m.controlled[0]].anim; }
int getKeeperAction(void) { return m.pl[0][KEEPER].anim; }
int getForceStatus(void) { return 0; }                 /* no shot force is modelled: holding shoot does not charge it */
int collisionType(void) { return m.collision; }        /* 1 after a keeper touched the ball */
int getClaquetes(void) { return m.claquetes_ms > 0.0f; }
int isFreeKickMode(void) { return 0; }
int getCurrentTutorialState(void) { return 0; }
int fireBall(void) { return m.state == GAME_GOAL && m.fire && m.state_ms < SHOT_MS; }
float getBallDestinationX(void) { return m.state == GAME_GOAL ? m.tx : m.bx; }
float getBallDestinationZ(void) { return m.state == GAME_GOAL ? m.tz : m.bz; }
int hasLastWall(void) { return 0; }
float getXLastWall(void) { return 0.0f; }
float getYLastWall(void) { return 0.0f; }
float getZLastWall(void) { return 0.0f; }
int getLastWallDirection(void) { return 0; }

float getCutProportion(int team)
{
    return (team == 0 && m.state == GAME_PLAYING && getControlledHasBall()) ? 1.0f : -1.0f;
}

float getCutProportionFloor(int team) { (void)team; return 0.4f; }

int setKeepersHandPosition(float x0, float y0, float z0, float x1, float y1, float z1,
                           int collision0, int collision1)
{
    m.keeper_hands[0] = x0; m.keeper_hands[1] = y0; m.keeper_hands[2] = z0;
    m.keeper_hands[3] = x1; m.keeper_hands[4] = y1; m.keeper_hands[5] = z1;
    if (collision0 || collision1) m.keeper_hit = 1;
    return 0;
}

/* ---------------------------------------------------------------- player stats */

/* energy is the stamina bar, 0..99 like the scripts' Player.stamina; it falls while running. */
void setStatsPlayer(int idTeam, int idPlayer, float speed, float shoot, float defense,
                    float technic, float stamina, float energy)
{
    Player *p;
    if (!valid(idTeam, idPlayer)) return;
    p = &m.pl[idTeam][idPlayer];
    p->speed = speed; p->shoot = shoot; p->defense = defense; p->technic = technic;
    p->stamina = stamina;
    p->energy = clampf(energy, 0.0f, 100.0f);
}

void setStatsPlayerP(int idTeam, int idPlayer, float speed, float shoot, float defense,
                     float technic, float stamina, float energy)
{
    setStatsPlayer(idTeam, idPlayer, speed, shoot, defense, technic, stamina, energy);
}

void setKeeperDefense(int idTeam, float defense) { if (valid(idTeam, KEEPER)) m.pl[idTeam][KEEPER].defense = defense; }
void setFireBoots(int idTeam, int idPlayer, int on)
{
    if (valid(idTeam, idPlayer)) m.pl[idTeam][idPlayer].fire_boots = on != 0;
}
void setFireBootsP(int idTeam, int idPlayer, int on) { setFireBoots(idTeam, idPlayer, on); }
void activatePowerup(int idTeam, int idPlayer, int idPowerup)
{
    if (valid(idTeam, idPlayer)) m.pl[idTeam][idPlayer].powerup = idPowerup;
}
void setPlayerKO(int idTeam, int idPlayer) { if (valid(idTeam, idPlayer)) m.pl[idTeam][idPlayer].ko_ms = KO_MS; }
void setPlayerChargingPower(int idTeam, int idPlayer)
{
    if (valid(idTeam, idPlayer)) m.pl[idTeam][idPlayer].charge_ms = CHARGE_MS;
}

void setPlayerSpecialTackle(int idTeam, int idPlayer, int value, float speed)
{
    if (!valid(idTeam, idPlayer)) return;
    m.pl[idTeam][idPlayer].special_tackle = value != 0;
    m.pl[idTeam][idPlayer].tackle_speed = speed;
}

float getEnergy(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].energy : 0.0f; }
int getTotalShots(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].shots : 0; }
int getTotalShotsToGate(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].shots_gate : 0; }
int getGoalsPlayer(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].goals : 0; }
int getRedCards(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].red : 0; }
int getYellowCards(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].yellow : 0; }
int getFaults(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].faults : 0; }
int getTotalPasses(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].passes : 0; }
int getSuccessfulPasses(int idTeam, int idPlayer) { return valid(idTeam, idPlayer) ? m.pl[idTeam][idPlayer].passes_ok : 0; }
int getCorners(int idTeam) { (void)idTeam; return 0; }     /* the ball never goes out */
int getOutsides(int idTeam) { (void)idTeam; return 0; }

/* Percent of the time in play that the team had the ball; 50 each before anyone had it. */
int getPossession(int idTeam)
{
    double total = m.possession_ms[0] + m.possession_ms[1];
    if (idTeam != 0 && idTeam != 1) return 0;
    if (total <= 0.0) return 50;
    return (int)(100.0 * m.possession_ms[idTeam] / total + 0.5);
}

/* Match seconds of each goal of the player (the caller sizes the buffer by getGoalsPlayer). */
void getMinuteGoals(int idTeam, int idPlayer, int *minuteBuffer)
{
    int i, n = 0;
    if (!minuteBuffer) return;
    for (i = 0; i < m.n_goals; i++)
        if (m.goals[i].team == idTeam && m.goals[i].player == idPlayer)
            minuteBuffer[n++] = m.goals[i].seconds;
}

/* For each goal, in order: match seconds, scoring team, player (< 0: own goal by that
   player of the other team). The caller sizes the buffers by getTotalGoals. */
void getGoalsStats(int *minuteBuffer, int *teamBuffer, int *playerBuffer)
{
    int i;
    for (i = 0; i < m.n_goals; i++) {
        if (minuteBuffer) minuteBuffer[i] = m.goals[i].seconds;
        if (teamBuffer) teamBuffer[i] = m.goals[i].team;
        if (playerBuffer) playerBuffer[i] = m.goals[i].player;
    }
}

/* ---------------------------------------------------------------- events and cards */

void setGoal(int idTeam, int idPlayer, int minute)
{
    if (idTeam != 0 && idTeam != 1) return;
    m.score[idTeam]++;
    record_goal(idTeam, idPlayer, minute * 60);
    if (idPlayer >= 0 && idPlayer < NPL) m.pl[idTeam][idPlayer].goals++;
    m.last_event_team = idTeam;
}

/* A sent-off player leaves the pitch; if he had the ball a team-mate takes it. */
static void send_off(int idTeam, int idPlayer)
{
    Player *p = &m.pl[idTeam][idPlayer];
    p->red++;
    home(idTeam, idPlayer, 0, &p->x, &p->z);
    if (idTeam == 0 && m.holder == idPlayer) {
        int r = find_receiver(idPlayer, p->fx, p->fz);
        if (r >= 0) { m.holder = r; ball_at_holder(); }
    }
    if (idTeam == 0 && m.controlled[0] == idPlayer && m.holder >= 0) m.controlled[0] = m.holder;
    update_anims();
}

void setRedCard(int idTeam, int idPlayer)
{
    if (m.cards_off || !valid(idTeam, idPlayer) || m.pl[idTeam][idPlayer].red) return;
    send_off(idTeam, idPlayer);
    m.last_event_team = idTeam;
}

/* A second yellow card is a red one. */
void setYellowCard(int idTeam, int idPlayer)
{
    Player *p;
    if (m.cards_off || !valid(idTeam, idPlayer)) return;
    p = &m.pl[idTeam][idPlayer];
    p->yellow++;
    m.last_yellow_number = p->yellow;
    m.last_event_team = idTeam;
    if (p->yellow >= 2 && !p->red) send_off(idTeam, idPlayer);
}

/* From here on setYellowCard and setRedCard are ignored. */
void setOffCards(void) { m.cards_off = 1; }

int getIDTeamLastEvent(void) { return m.last_event_team; }
int getLastNumberYellowCards(void) { return m.last_yellow_number; }

/* Play restarts from (x, z) (clamped to the pitch): team 0's nearest field player takes the ball
   there. */
void positionEvent(int typeEvent, int teamDidEvent, int xPosEvent, int zPosEvent)
{
    int i, best = -1;
    float x = clampf((float)xPosEvent, -HALF_WIDTH, HALF_WIDTH);
    float z = clampf((float)zPosEvent, -LIMIT_Z, LIMIT_Z), bd = 1e9f;
    m.last_event_type = typeEvent;
    m.last_event_team = teamDidEvent;
    if (!m.active) return;
    for (i = 0; i < 10; i++) {
        float dx = m.pl[0][i].x - x, dz = m.pl[0][i].z - z, d = dx * dx + dz * dz;
        if (!m.pl[0][i].red && d < bd) { bd = d; best = i; }
    }
    if (best < 0) return;
    m.pl[0][best].x = x;
    m.pl[0][best].z = z;
    m.pl[0][best].fx = 0.0f;
    m.pl[0][best].fz = -own_side(0);
    m.holder = best;
    m.controlled[0] = best;
    ball_at_holder();
    update_anims();
}

/* ---------------------------------------------------------------- free kicks and devices */

void setAccelerometer(float x, float y) { m.accel_x = x; m.accel_y = y; }

void setInputsFreeKick(float x, float y, float z) { m.fk_shot[0] = x; m.fk_shot[1] = y; m.fk_shot[2] = z; }
void setInputsFK(float x, float y, int push, int push2)
{
    m.fk_in[0] = x; m.fk_in[1] = y;
    m.fk_push[0] = push != 0; m.fk_push[1] = push2 != 0;
}

void updateStateFK(void) { }   /* there is never a free kick (isFreeKickMode() is 0) */
