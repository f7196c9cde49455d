/*
 * Drives a character's Animator by turning game-side state ids into the integer "state" parameter,
 * for field players, goalkeepers and a referee. Start works out the role from the object name and
 * the isReferee flag, finds Globals and AudioController, and plays default_anim. Callers push
 * states through setState, setStateKeeper or setStateReferee, which record actualAnimation. Update
 * and LateUpdate then read it to run delayed triggers, timed shoot sounds, the keeper's vertical
 * offset and head tracking toward the ball. A tackle powerup, toggled through checkPlayer, spawns
 * PlayerFallCollider objects. A hit on another team's player calls setPlayerKO in the native
 * StrikerLogic library.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class AnimationController : MonoBehaviour
{
	/// <summary>
	/// Field player state ids. Most are written to "state" unchanged, but setState remaps several:
	/// RUNNING_WITH_BALL plays RUNNING, MIDWALK plays TIRED, INJURED_FLOOR plays TURN and INJURED
	/// plays MIDWALK.
	/// </summary>
	public const int STOPPED = 0;
	public const int RUNNING = 1;
	public const int JUMPING = 2;
	public const int SHOOTING = 3;
	public const int TACKLE = 4;
	public const int CELEBRATION = 5;
	public const int ONFLOOR = 6;
	public const int BAND = 7;
	public const int WAIT_BAND = 8;
	public const int STOPPED_WITH_BALL = 9;
	public const int RUNNING_WITH_BALL = 10;
	public const int PUSH = 11;
	public const int FLOOR = 12;
	public const int SORROW = 13;
	public const int IDLEWALL = 14;
	public const int SHOOT_BAND = 15;
	public const int ENCOUNTER = 16;
	public const int STEAL = 17;
	public const int TIRED = 18;
	public const int WALK = 19;
	public const int MIDWALK = 20;
	public const int TURN = 21;
	public const int INJURED = 22;
	public const int INJURED_FLOOR = 23;
	public const int INJURED_BAND = 24;
    public const int CHARGING_POWER = 25;
    public const int SPRINT = 26;
    public const int CLUMP = 101;
	
	/// <summary>
	/// Keeper ids reuse the same 0-15 range as player ids and go into the same "state" parameter,
	/// so they only make sense to a keeper's Animator controller.
	/// </summary>
	public const int KEEPER_STOPPED = 0;
	public const int KEEPER_STOPPED_WITH_BALL = 1;
	public const int KEEPER_RUNNING = 2;
	public const int KEEPER_RUNNING_WITH_BALL = 3;
	public const int KEEPER_JUMPING = 4;
	public const int KEEPER_JUMPING_RIGHT = 5;
	public const int KEEPER_JUMPING_LEFT = 6;
	public const int KEEPER_SHOOTING = 7;
	public const int KEEPER_TACKLE = 8;
	public const int KEEPER_ONFLOOR = 9;
	public const int KEEPER_LATERAL_MOVEMENT = 10;
	public const int KEEPER_CELEBRATION = 11;
	public const int KEEPER_SORROW = 12;
	public const int SHORT_JUMP_RIGHT = 13;
	public const int SHORT_JUMP_LEFT = 14;
	public const int TAKE_BALL_FROM_FLOOR = 15;
	
	/// <summary>
	/// Referee ids collapse onto four Animator states: both cards share 2, and offside and fault
	/// share 3.
	/// </summary>
	private const int REFEREE_STOPPED = 0;
	private const int REFEREE_RUNNING = 1;
	private const int REFEREE_RED_CARD = 2;
	private const int REFEREE_YELLOW_CARD = 3;
	private const int REFEREE_OFFSIDE = 4;
	private const int REFEREE_FAULT = 5;
	
	public Transform shadow;
	private Globals globals;
	public int actualAnimation;
	private Vector3 pos;
	private int previousAnimation;
    public Material mat2;
    
	public Transform ballRoot;
	public GameObject ball;
	private AudioController audioController;
	private Animator animator;
    public Renderer flag;
    
    public bool isReferee;
    private bool isKeeper;
    private bool isKeeperLocal;
    
    public bool isSpecialAnim;
    
    public bool isSpecialShot;
    
    public Transform gkChild;
    public Transform head;
    
    public int player_id;
    public int player_num;
    public int team_id;
    
    private Transform mesh;
    
    /// <summary>
    /// -1 means no powerup has been applied; otherwise it holds the player's currentPower copied
    /// when activatePowerup ran.
    /// </summary>
    private int powerup_active = -1;
    
    /// <summary>
    /// While true, Update spawns a fresh fall collider every nextCagaGel seconds until
    /// cagaGelTimeout reaches zero.
    /// </summary>
    private bool cagaGel;
    private float nextCagaGel;
    private float cagaGelTimeout;
    
    private Player player;
    
    public int default_anim;
    
    public bool alternate_material;
    
    public GameObject tackleFX;
    public GameObject player_bomb_collider;

    public AnimationController()
    {
    }
    
    private string last_anim = string.Empty;
    private int lastAction = -1;
    private int lastKeeperAction = -1;
    /// <summary>
    /// Both timers hold absolute Time.time deadlines, and -1 means nothing is pending.
    /// </summary>
    private float timeToAnimate = -1f;
    private float timeToPlayShootSound = -1f;
    
    private bool started;
    
    /// <summary>
    /// Target local height for gkChild; Update recomputes it on every frame, so a value from
    /// SetYOffset lasts only until the next Update.
    /// </summary>
    private float yoff;
    private bool is_transition;
    private float time_transition;
    private int animationToRun;
    
    public void SetYOffset(float _yoff)
    {
        yoff = _yoff;
    }
    
    private void Start()
    {
        GameObject obj = GameObject.Find("Globals");
        if(obj != null)
            globals = obj.GetComponent<Globals>();
        isSpecialAnim = false;
		shadow = transform.FindChild("shadow");
		ball = GameObject.Find("CompleteBall");
		this.animator = base.gameObject.GetComponent<Animator>();
		isKeeper = false;
		// Objects named with the "gk" prefix are keepers; any "gk" name other than "gkVisitor"
		// also marks the home keeper.
		if(this.name.StartsWith("gk"))
		{
			isKeeper = true;
			if(!this.name.StartsWith("gkVisitor")) {
				isKeeperLocal = true;
			}
		}
		GameObject aux = GameObject.Find("AudioController");
		if(aux != null) {
			audioController = aux.GetComponent<AudioController>();
		}
		// The referee path never sets started, so OnEnable never replays a default animation for
		// the referee.
		if(isReferee) {
			this.actualAnimation = STOPPED;
			this.previousAnimation = this.actualAnimation;
			this.animator.SetInteger("state", this.actualAnimation);
			this.pos = transform.position;
		}else{
			this.actualAnimation = RUNNING;
			this.previousAnimation = this.actualAnimation;
			this.pos = transform.position;
            if(alternate_material)
            {
                setAlternateMaterial();
            }
            // started is set here so that OnEnable, which Unity also calls before Start, does
            // nothing until the animator has been fetched.
            started = true;
            playDefaultAnim();
		}
	}

    /// <summary>
    /// Re-enabling the object returns the Animator to its default state.
    /// </summary>
    private void OnEnable()
    {
        if(!started)
        {
            return;
        }
        playDefaultAnim();
    }
    
    private void StartBoolAnim(string name)
    {
    }
    
    public void playDefaultAnim()
    {
        // 0 means no default; any other value is written to "state" as is.
        if(default_anim != 0)
        {
            animator.SetInteger("state", default_anim);
        }
    }
    
	
	/// <summary>
	/// With a positive delay, the request is stored and Update applies it once Time.time passes the
	/// deadline; a second delayed call replaces the first. The delayed path sets only "state", not
	/// the celebration or deception variant.
	/// </summary>
	public void triggerAnim(int anim, float _delay = -1f)
	{
        if(animator == null)
        {
            animator = base.gameObject.GetComponent<Animator>();
        }
        if(_delay > 0f)
        {
            timeToAnimate = Time.time + _delay;
            animationToRun = anim;
            return;
        }
        if(anim == CELEBRATION)
		   animator.SetInteger("celebrationType", 1);
        else
        if(anim == SORROW)
           animator.SetInteger("deceptionType", 1);
        animator.SetInteger("state", anim);
	}
    
    public void setAlternateMaterial()
    {
        transform.FindChild("C_Mark_mesh").renderer.material = mat2;
    }
    
    public void setPlayer(Player p)
    {
        player = p;
    }
    
    public Player GetPlayer()
    {
        return player;
    }
	
	/// <summary>
	/// Example: REFEREE_YELLOW_CARD (3) sets Animator state 2. An unknown id is still stored in
	/// actualAnimation, but the Animator is left unchanged.
	/// </summary>
	public void setStateReferee(int id)
	{
		actualAnimation = id;
		switch (id) {
		case REFEREE_STOPPED:
			this.animator.SetInteger("state", 0);
			break;
		case REFEREE_RUNNING:
			this.animator.SetInteger("state", 1);
			break;
		case REFEREE_RED_CARD:
		case REFEREE_YELLOW_CARD:
			this.animator.SetInteger("state", 2);
			break;
		case REFEREE_OFFSIDE:
		case REFEREE_FAULT:
			this.animator.SetInteger("state", 3);
			break;
		}
	}
	
    /// <summary>
    /// A PlayerFallCollider knocks this player out only when it is active and was spawned by the
    /// other team. A "player_fall" trigger without that component knocks out only team 1 players.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "player_fall")
        {
            PlayerFallCollider col = other.GetComponent<PlayerFallCollider>();
            if(col != null)
            {
                if(col.active && col.current_team != team_id)
                {
                    setPlayerKO(team_id, player_num);
                }
            }
            else
            {
                if(team_id == 1)
                {
                    setPlayerKO(team_id, player_num);
                }
            }
        }
    }
    
    [DllImport ("StrikerLogic", EntryPoint = "setPlayerKO")]
    private static extern void setPlayerKO(int idTeam, int idPlayer);
    
    /// <summary>
    /// For the defense tackle power, particles play, and outside replays one collider spawns at
    /// this position. Its radius depends on the level (1 gives 0.1, 2 gives 0.15, higher gives
    /// 0.22), with no growth and a 0.75 s life. It is tagged with team_id so teammates are spared.
    /// cagaGel is then armed for 1 s with a repeat interval of 10/player.speed; for example, speed
    /// 20 repeats every 0.5 s.
    /// </summary>
    public void activatePowerup(bool isReplay)
    {
        powerup_active = player.currentPower;
        player.setStats(player_num);
        switch(powerup_active)
        {
        case Player.POWER_ATTACK:/* ENERGIA NATURAL */
            break;
        case Player.POWER_DEFENSE_TACKLE:/* CAGADA MONUMENTAL */
            if(tackleFX)
            {
                ParticleSystem[] particles = tackleFX.gameObject.GetComponentsInChildren<ParticleSystem>();
                foreach(ParticleSystem psys in particles)
                {
                    psys.Play();
                }
            }
            if(globals.replayState)
            {
                break;
            }
            GameObject col = (GameObject)Instantiate(player_bomb_collider, transform.position, Quaternion.identity);
            PlayerFallCollider pcol = col.GetComponent<PlayerFallCollider>();
            if(pcol == null) { Debug.Log("PlayerFallCollider is null!"); }
            pcol.active = true;
            
            if(GlobalData.powerTackleLevel == 1)
                pcol.radius_init = 0.1f;
            else
            if(GlobalData.powerTackleLevel == 2)
                pcol.radius_init = 0.15f;
            else
                pcol.radius_init = 0.22f;
            pcol.radius_inc_speed = 0f;
            pcol.timeout = 0.75f;
            pcol.current_team = team_id;
            
            cagaGelTimeout = 1f;
            nextCagaGel = 10f/player.speed;
            cagaGel = true;
            
            break;
        }
    }
    
    /// <summary>
    /// Restores stats, stops the tackle particles, and resets powerup_active to -1 so checkPlayer
    /// can activate a power again.
    /// </summary>
    public void disablePowerup()
    {
        player.setStats(player_num);
        switch(powerup_active)
        {
        case Player.POWER_ATTACK:/* ENERGIA NATURAL */
            break;
        case Player.POWER_DEFENSE_TACKLE:/* CAGADA MONUMENTAL */
            if(tackleFX)
            {
                ParticleSystem[] particles = tackleFX.gameObject.GetComponentsInChildren<ParticleSystem>();
                foreach(ParticleSystem psys in particles)
                {
                    psys.Stop();
                }
            }
            break;
        }
        powerup_active = -1;
    }
    
    public bool isJumping()
    {
        return is_jumping;
    }
    
	/// <summary>
	/// Does nothing, not even recording the id, until an Animator exists. On entry to a jump-like
	/// state is_jumping is set; on entry to stopped, running, shooting, celebration or sorrow it is
	/// cleared. TACKLE and ONFLOOR only record the id.
	/// </summary>
	public void setStateKeeper(int id)
	{
        if(animator == null)
            return;
		switch (id) {
		case KEEPER_STOPPED:
			if(actualAnimation != id)
			{
				is_jumping = false;
			}
			this.animator.SetInteger("state", KEEPER_STOPPED);
			break;
		case KEEPER_STOPPED_WITH_BALL:
			if(actualAnimation != id)
			{
				is_jumping = false;
			}
			this.animator.SetInteger("state", KEEPER_STOPPED_WITH_BALL);
			break;
		case KEEPER_JUMPING:
			if(actualAnimation != id) {
                // A fast-rising ball (vertical velocity 100 or more) or a high ball (height above
                // 40) makes Update follow the Animator's "Y" curve for gkChild during this jump.
                if(globals != null)
                {
                    if(globals.ballYVel >= 100f || globals.GetBallPosition().y > 40f)
                    {
                        usingNewY = true;
                    }
                }
				is_jumping = true;
			}
			this.animator.SetInteger("state", KEEPER_JUMPING);
			break;
		case KEEPER_JUMPING_LEFT:
			if(actualAnimation != id) {
                if(globals != null)
                {
                    if(globals.ballYVel >= 100f || globals.GetBallPosition().y > 40f)
                    {
                        usingNewY = true;
                    }
                }
				is_jumping = true;
			}
			this.animator.SetInteger("state", KEEPER_JUMPING_LEFT);
			break;
		case KEEPER_JUMPING_RIGHT:
			if(actualAnimation != id) {
                if(globals != null)
                {
                    if(globals.ballYVel >= 100f || globals.GetBallPosition().y > 40f)
                    {
                        usingNewY = true;
                    }
                }
				is_jumping = true;
			}
			this.animator.SetInteger("state", KEEPER_JUMPING_RIGHT);
			break;
		case KEEPER_RUNNING:
			if(actualAnimation != id)
			{
				is_jumping = false;
			}
			this.animator.SetInteger("state", KEEPER_RUNNING);
			break;
		case KEEPER_RUNNING_WITH_BALL:
			if(actualAnimation != id)
			{
				is_jumping = false;
			}
			this.animator.SetInteger("state", KEEPER_RUNNING_WITH_BALL);
			break;
		case KEEPER_SHOOTING:
			if(actualAnimation != id) {
				// The shot sound is scheduled 1.4 s after entering the shooting state and played
				// by Update.
				timeToPlayShootSound = Time.time + 1.4f;
				is_jumping = false;
			}
			this.animator.SetInteger("state", KEEPER_SHOOTING);
			break;
		case KEEPER_TACKLE:
			break;
		case KEEPER_ONFLOOR:
			break;
		case KEEPER_CELEBRATION:
			if(actualAnimation != id) {
                
                // One time in five (Range(0,5) returns 0 to 4), the keeper stays in KEEPER_STOPPED
                // instead of celebrating.
                if(UnityEngine.Random.Range(0,5) == 0)
                {
                    animator.SetInteger("state", KEEPER_STOPPED);
                }
                else
                {
                    this.animator.SetInteger("state", KEEPER_CELEBRATION);
                }
				is_jumping = false;
				
			}
			break;
		case KEEPER_SORROW:
			if(actualAnimation != id) {
                // Range(0,3) picks one of three deception variants, 0 to 2.
                this.animator.SetInteger("deceptionType", UnityEngine.Random.Range(0,3));
				this.animator.SetInteger("state", KEEPER_SORROW);
				is_jumping = false;
			}
			break;
		case SHORT_JUMP_LEFT:
			if(actualAnimation != id)
			{
				is_jumping = true;
			}
			this.animator.SetInteger("state", SHORT_JUMP_LEFT);
			break;
		case SHORT_JUMP_RIGHT:
			if(actualAnimation != id)
			{
				is_jumping = true;
			}
			this.animator.SetInteger("state", SHORT_JUMP_RIGHT);
			break;
		case TAKE_BALL_FROM_FLOOR:
			if(actualAnimation != id)
			{
				is_jumping = true;
			}
			this.animator.SetInteger("state", TAKE_BALL_FROM_FLOOR);
			break;
		}
		
		this.actualAnimation = id;
	}

    private bool is_jumping;
    private bool usingNewY;
	void Update ()
    {
        // Repeat collider spawns run only with Globals present, outside pause and outside replays;
        // the radii here are 0.11 and 0.16 for levels 1 and 2.
        if(globals != null && !GlobalData.pauseState && !globals.replayState && cagaGel)
        {
            if(nextCagaGel <= 0)
            {
                GameObject col = (GameObject)Instantiate(player_bomb_collider, transform.position, Quaternion.identity);
                PlayerFallCollider pcol = col.GetComponent<PlayerFallCollider>();
                
                pcol.active = true;
                
                if(GlobalData.powerTackleLevel == 1)
                    pcol.radius_init = 0.11f;
                else
                if(GlobalData.powerTackleLevel == 2)
                    pcol.radius_init = 0.16f;
                else
                    pcol.radius_init = 0.22f;
                
                pcol.radius_inc_speed = 0f;
                pcol.timeout = 0.75f;
                pcol.current_team = team_id;
                nextCagaGel = 10f/player.speed;
            }
            else
            {
                nextCagaGel -= Time.deltaTime;
            }
            cagaGelTimeout -= Time.deltaTime;
            if(cagaGelTimeout <= 0)
            {
                cagaGel = false;
            }
        }
        if(timeToPlayShootSound >= 0 && Time.time >= timeToPlayShootSound)
        {
            timeToPlayShootSound = -1f;
            audioController.playAnimation(0);
        }
        // Leaving every keeper jump state turns off the "Y" curve, so the next jump decides again.
        if(actualAnimation != KEEPER_JUMPING && actualAnimation != KEEPER_JUMPING_LEFT && actualAnimation != KEEPER_JUMPING_RIGHT)
        {
            usingNewY = false;
        }
        if(usingNewY)
        {
            yoff = animator.GetFloat("Y");
        }
        else
        {
            yoff = 0f;
        }
        if(gkChild)
        {
            Vector3 aux = gkChild.localPosition;
            // Eases toward yoff at a rate of deltaTime*25; at 60 fps that covers about 42% of the
            // remaining gap each frame.
            aux.y = Mathf.Lerp(aux.y, yoff, Time.deltaTime * 25f);
            gkChild.localPosition = aux;
        }
        // Applies a request stored by triggerAnim once its deadline passes, then clears it.
        if(Time.time >= timeToAnimate && timeToAnimate >= 0f)
        {
            animator.SetInteger("state", animationToRun);
            timeToAnimate = -1f;
        }
        // privatePauseState tracks GlobalData.pauseState so that a change is seen one frame after
        // it happens.
        if(GlobalData.pauseState && !privatePauseState)
        {
            privatePauseState = true;
        }
        else if(privatePauseState && !GlobalData.pauseState)
        {
            privatePauseState = false;
        }
	}
    
    public bool isBandIdle()
    {
        return actualAnimation == WAIT_BAND;
    }
    
	public bool isShooting()
	{
        return actualAnimation == SHOOTING;
	}
    
    /// <summary>
    /// isIdleKick is set by setState only when a free kick is on and this player holds the ball.
    /// </summary>
    public bool IsIdleKick()
    {
        return (actualAnimation == STOPPED_WITH_BALL || actualAnimation == STOPPED) && isIdleKick;
    }
    
    private bool isIdleKick;
    
    public bool isRunning()
    {
        return actualAnimation == RUNNING;
    }
    
    public Vector3 getV3BallRoot()
    {
        return ballRoot.position;
    }
    
    /// <summary>
    /// Globals.GetPlayerHasBall encodes team*100+number. For example, 105 gives team 1, number 5,
    /// which is looked up in team2.players[5]. Numbers of 10 or more are not looked up, and a match
    /// is judged by player.id.
    /// </summary>
    private bool HasBall()
    {
        Player p = null;
        int aux = Globals.GetPlayerHasBall();
        if(aux != -1)
        {
            int _team = aux / 100;
            int _num = aux % 100;
            if(_num < 10)
            {
                if(_team == 0)
                {
                    p = GlobalData.team1.players[_num];
                }
                else
                {
                    p = GlobalData.team2.players[_num];
                }
            }
        } 
        if(p != null && p.id == player.id)
        {
            return true;
        }
        return false;
    }
    
	/// <summary>
	/// isSpecialAnim blocks every change, and actualAnimation is left as it was. previousAnimation
	/// is captured first, so the checks below fire one-shot sounds only when a state is entered,
	/// not when it is repeated.
	/// </summary>
	public void setState (int id) 
	{
        if(animator == null)
            return;
        if(isSpecialAnim)
        {
            return;
        }
        this.previousAnimation = this.actualAnimation;
		this.actualAnimation = id;
		switch (id) {
		case WAIT_BAND:
			this.animator.SetInteger("state", WAIT_BAND);
			break;
		case STOPPED:
		case STOPPED_WITH_BALL:
			// A free-kick taker holding the ball gets the separate Animator state 900 instead of
			// STOPPED.
			if(Globals.isFreeKick && HasBall())
			{
				this.animator.SetInteger("state", 900);
				isIdleKick = true;
			}
			else
			{
				this.animator.SetInteger("state", STOPPED);
				isIdleKick = false;
			}
			break;
		case RUNNING:
		case RUNNING_WITH_BALL:
			this.animator.SetInteger("state", RUNNING);
			break;
		case JUMPING:
			this.animator.SetInteger("state", JUMPING);
			break;
		case SHOOTING:
            // The special shot runs when a first-person-shoot powerup is active, or when the
            // Animator is slowed below speed 1, unless "specialshot" is already playing.
            if((player.powerup_active && player.powerup_first_person_shoot || animator.speed < 1f) && !animator.GetCurrentAnimatorStateInfo(0).IsName("specialshot"))
            {
                Debug.Log("Special shoot");
                this.animator.SetInteger("state", 800);
            }
            else
			if(audioController != null && actualAnimation != previousAnimation) {
				if(Globals.isFreeKick)
				{
					Globals.isFreeKick = false;
					animator.SetInteger("state", 901);
					timeToPlayShootSound = Time.time + 0.38f;
				} else {
					Globals.isFreeKick = false;
					this.animator.SetInteger("state", SHOOTING);
					timeToPlayShootSound = Time.time + 0.16f;
				}
			}
			break;
		case TACKLE:
			this.animator.SetInteger("state", TACKLE);
			if(actualAnimation != previousAnimation) {
				audioController.playAnimation(3);
			}
			break;
		case CELEBRATION:
			this.animator.SetInteger("celebrationType", UnityEngine.Random.Range(0,2));
			this.animator.SetInteger("state", CELEBRATION);
			break;
		case ONFLOOR:
            // If "fall1" is already playing, the fall is not restarted and no sound plays.
            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("fall1"))
            {
                if(actualAnimation != previousAnimation)
                {
                    this.animator.SetInteger("state", ONFLOOR);
                    audioController.playAnimation(2);
                }
            }
			break;
		case PUSH:
			break;
		case FLOOR:
			this.animator.SetInteger("state", FLOOR);
			if(actualAnimation != previousAnimation) {
				audioController.playAnimation(2);
			}
			break;
		case SORROW:
			if(actualAnimation == previousAnimation) {
				break;
			}
			// On entering sorrow there is an even chance of simply standing; otherwise Range(0,3)
			// picks one of three deception variants.
			if(UnityEngine.Random.Range(0,2) == 0)
			{
				this.animator.SetInteger("state", STOPPED);
			}
			else
			{
				this.animator.SetInteger("deceptionType", UnityEngine.Random.Range(0,3));
				this.animator.SetInteger("state", SORROW);
			}
			break;
		case IDLEWALL:
			this.animator.SetInteger("state", IDLEWALL);
			break;
		case SHOOT_BAND:
			this.animator.SetInteger("state", SHOOT_BAND);
			break;
		case ENCOUNTER:
			this.animator.SetInteger("state", ENCOUNTER);
			break;
		case STEAL:
			this.animator.SetInteger("state", STEAL);
			break;
		case TIRED:
		case MIDWALK:
			this.animator.SetInteger("state", TIRED);
			break;
		case INJURED_FLOOR:
			this.animator.SetInteger("state", TURN);
			break;
		case WALK:
			this.animator.SetInteger("state", WALK);
			break;
		case INJURED:
			// The injury popup appears once per entry and never during a replay.
			if(actualAnimation != previousAnimation && !globals.replayState)
            {
                globals.ShowInjuryPopup(player.name);
            }
			this.animator.SetInteger("state", MIDWALK);
			break;
		case SPRINT:
			this.animator.SetInteger("state", SPRINT);
			break;
		case TURN:
			break;
		case INJURED_BAND:
			break;
		case CHARGING_POWER:
			break;
		}
	}
    
    public int GetPowerUpActive()
    {
        return powerup_active;
    }
    
    public void startExplosion()
    {
        activatePowerNow = true;
    }
    
    public void setActivatePowerNow(bool value)
    {
        activatePowerNow = value;
    }
    
    public int checkPlayer(bool control)
    {
        // Activation needs the player's powerup flag and activatePowerNow, which startExplosion or
        // setActivatePowerNow sets; deactivation follows as soon as the player's flag drops. The
        // return value is the applied power id, or -1.
        if(powerup_active == -1 && player.powerup_active && activatePowerNow) {
            activatePowerup(false);
        } else if(powerup_active != -1 && !player.powerup_active) {
            disablePowerup();
        }
        if(player.powerup_active && powerup_active != -1)
        {
            return powerup_active;
        }
        return -1;
    }
    
    private bool activatePowerNow;
    
    private bool lastControl;
    private bool privatePauseState;
    
    /// <summary>
    /// Runs after the Animator has posed the skeleton, so the head turn is added on top of the
    /// animation each frame. Keepers are skipped.
    /// </summary>
    void LateUpdate () {
        if(isKeeper)
        {
            return;
        }
        if(ball != null)
        {
            switch(actualAnimation)
            {
            case STOPPED:
            case RUNNING:
            case SHOOTING:
            case TACKLE:
            case STOPPED_WITH_BALL:
            case RUNNING_WITH_BALL:
            case IDLEWALL:
            case ENCOUNTER:
            case STEAL:
            case TIRED:
            case WALK:
            case MIDWALK:
            case TURN:
                // Tracking pauses during game pause and while the intro camera preview is active.
                if(head != null && ball.transform.position != head.position && !GlobalData.pauseState && CameraPreview.is_active == false)
                {
                    Quaternion xRot = Quaternion.LookRotation(ball.transform.position - head.position);
                    Vector3 eulers = xRot.eulerAngles;
                    
                    // Pitch toward the ball is clamped to -20..30 degrees, and yaw relative to the
                    // body to -50..50 degrees; the head turns only when both are nonzero.
                    float horiz = Mathf.Clamp(Mathf.DeltaAngle(0.0f, -eulers.x), -20.0f, 30.0f);
                    float vert = Mathf.Clamp(Mathf.DeltaAngle(0.0f, transform.eulerAngles.y - eulers.y), -50.0f, 50.0f);
                    
                    if(vert != 0 && horiz != 0)
                        head.Rotate(vert, 0f, horiz);
                }
                break;
            default:
                break;
            }
        }
    }
    
    public float getSpeed()
    {
        return animator.speed;
    }
    
    /// <summary>
    /// setState treats a speed below 1 as a cue for the special shot.
    /// </summary>
    public void setSpeed(float _speed)
    {
        animator.speed = _speed;
    }
}
