/*
 * Holds the game-side model for players, settings and stat cards. It loads players and their
 * per-save stats from SQLite and computes each player's average and lineup value. It also runs the
 * in-match powerup cycle: SetPower picks a powerup by role, updatePowerupLevel drains or refills
 * it each frame, and setStats pushes boosted stats to the native StrikerLogic engine. Encrypted
 * preference storage wraps PlayerPrefs, and Powercards keeps a hashtable of ten card types, with
 * counts persisted to the powercards table. Powerup tables are shared statics, and the chosen
 * level row depends on GlobalData.powerShootLevel, powerTackleLevel and powerSprintLevel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

/// <summary>
/// Player mixes three kinds of data in one object: database columns (looks and base stats),
/// per-save match state (cards, sanction, goals), and live powerup state that only matters during a
/// match.
/// </summary>
public class Player {
  // Player attributes
  public const int STAT_SPEED=0;
  /// <summary>
  /// STAT_ values, starting at STAT_SPEED = 0 above, are positions in Powerup.powerup_stats, so
  /// they must stay in the same order as the six-element arrays in the level tables.
  /// </summary>
  public const int STAT_SHOOT=1;
  public const int STAT_DEFENSE=2;
  public const int STAT_TECHNIQUE=3;
  public const int STAT_STRENGTH=4;
  public const int STAT_STAMINA=5;
  /// <summary>
  /// POWER_ values index the three powerups_params_level_N arrays and are stored in currentPower;
  /// SetPower uses -1 for roles with no power.
  /// </summary>
  public const int POWER_ATTACK=0;
  public const int POWER_DEFENSE_TACKLE=1;
  public const int POWER_SPEED=2;
  /// <summary>
  /// Holds one of the POWER_ constants, or -1 after SetPower for a role other than D, M or F.
  /// </summary>
  public int currentPower;
  public int id;
  public string name;
  public int id_team;
  public int captain;
  public string rol;
  public int speed;
  public int shoot;
  public int technique;
  public int defense;
  public int strength;
  public int stamina=99;
  public int height;
  public int hair_style;
  public int hair_color;
  public int skin;
  public int eyes;
  public int eyebrows;
  public int mouth;
  public int bear;
  public int dorsal;
  public int id_saved_game;
  public int id_team_new;
  public int injured;
  public int red_cards;
  public int yellow_cards;
  public int red_cards_init;
  public int yellow_cards_init;
  public int sanction;  // if sanction>0 then player is sanctioned for 1 match
  public int goals;
  public int assists;
  public int lineup;
  public int games_played;
  public bool powerup_first_person_shoot; // if player can shoot in first person after powerup
  public bool powerup_active;             // is powerup currently active?
  public bool powerup_fireball_on_shoot;
  public bool powerup_fireball_on_control;
  public bool power_usable_attack;
  public bool power_usable_defense;
  public bool power_usable_control;
  /// <summary>
  /// Cached result of Average(); lineupValue and AverageComparer read this field, so it is stale
  /// until Average() runs after the stats change.
  /// </summary>
  public int average;
  /// <summary>
  /// Passed as the player index to every StrikerLogic call; it is set only by setStats, so setStats
  /// must run before DisablePowerUp or the drain in updatePowerupLevel re-sends stats.
  /// </summary>
  public int player_num;//Numero para distinguir los players en el motor de físicas
  public bool powerup;//indica que el player tiene el powerup (velocidad)
  public int average_plus; // this average_plus indicates a bonus to average in all stats!! (from powercard)
  /// <summary>
  /// Clamped to 0..100 by updatePowerupLevel; activatePowerup() only switches the powerup on when
  /// this has reached 100.
  /// </summary>
  public float powerup_level=100; // from 100 to 0.. 
  /// <summary>
  /// Overwritten from the chosen Powerup by SetCurrentPower; with 25 per second a full bar lasts
  /// 100/25 = 4 seconds.
  /// </summary>
  public float powerup_spend_speed_per_second=25;
  /// <summary>
  /// Also overwritten by SetCurrentPower; at 5 per second an empty bar takes 20 seconds to refill.
  /// </summary>
  public float powerup_recover_speed_per_second=5;
  public float powerup_time_scale=1;

  public DataRow extra_info; // for extra data like page connections
  public string botas_color = "333333";
  public string guants_color = "ffffff";

  /// <summary>
  /// Time.time of the last updatePowerupLevel tick; the value 0 means "start timing on the next
  /// tick", which is why SetPower resets it.
  /// </summary>
  private float time_powerup;
  private int powerupcount;
  private bool speedpowered;

  /// <summary>
  /// Native match engine entry points; every call in this class passes team 0 as the first
  /// argument.
  /// </summary>
  [DllImport("StrikerLogic", EntryPoint = "setStatsPlayerP")]
  private static extern void setStatsPlayerP(int idTeam, int idPlayer, float speed, float shoot, float defense, float technic, float stamina, float energy);
  [DllImport("StrikerLogic", EntryPoint = "setFireBootsP")]
  private static extern void setFireBootsP(int idTeam, int idPlayer, bool boots_with_fire);
  [DllImport("StrikerLogic", EntryPoint = "activatePowerup")]
  private static extern void activatePowerup(int idTeam, int idPlayer, int idPowerup);

  /// <summary>
  /// One row per powerup level, indexed by POWER_ constant. Only the speed entry differs across
  /// levels: it drains at 180, 140 or 90 per second, so a full bar lasts about 0.56, 0.71 or 1.11
  /// seconds. The int arrays are stat boost codes by STAT_ index, read by calcularStatpowerup;
  /// attack boosts shoot with code 3, and speed boosts speed with code 1 and technique with code 3.
  /// </summary>
  public static Powerup[] powerups_params_level_1 = new Powerup[] { new Powerup(30, 100, 1.0f, true, true, true, true, false, true, new int[6] { 0, 3, 0, 0, 0, 0 }), // Power_Attack
                                                                    new Powerup(100, 100, 1.0f, false, false, false, false, true, false, new int[6]),// Power_DefenseTackle
                                                                    new Powerup(180, 150, 1.0f, false, false, false, true, true, true, new int[6] { 1, 0, 0, 3, 0, 0 })// Power_Speed
                                                                   };
  public static Powerup[] powerups_params_level_2 = new Powerup[] { new Powerup(30, 100, 1.0f, true, true, true, true, false, true, new int[6] { 0, 3, 0, 0, 0, 0 }), // Power_Attack
                                                                    new Powerup(100, 100, 1.0f, false, false, false, false, true, false, new int[6]),// Power_DefenseTackle
                                                                    new Powerup(140, 150, 1.0f, false, false, false, true, true, true, new int[6] { 1, 0, 0, 3, 0, 0 })// Power_Speed
                                                                   };
  public static Powerup[] powerups_params_level_3 = new Powerup[] { new Powerup(30, 100, 1.0f, true, true, true, true, false, true, new int[6] { 0, 3, 0, 0, 0, 0 }), // Power_Attack
                                                                    new Powerup(100, 100, 1.0f, false, false, false, false, true, false, new int[6]),// Power_DefenseTackle
                                                                    new Powerup(90, 150, 1.0f, false, false, false, true, true, true, new int[6] { 1, 0, 0, 3, 0, 0 })// Power_Speed
                                                                   };


  /* FCT: SPECIAL STATS (POWERUPS; FROM item_parameters) */
  private void processItemParam(string param, DataRow r) {
    // Only the "powerup" parameter has an effect; Average() then forces every stat and the average
    // to 99.
    if(param == "powerup")        {
      this.powerup = true;
      this.Average();
    }
  }

  /*  FCT: LOAD CAPTAIN FROM FULL TEAM (IN DB) */
  public static Player loadCaptain(SqliteDatabase db,int id_team) {
    // Looks for the flagged captain first, then any player of the team, and finally a generated
    // default player, so the result is never null.
    DataTable t = db.ExecuteQuery("select * from players where id_team=" + id_team + " and captain=1;");
    // if team has defined captain already return him
    if (t.Rows.Count > 0)
      return Player.loadPlayer(t.Rows[0]);
    // if not, return first player of team
    t = db.ExecuteQuery("select * from players where id_team=" + id_team + " limit 1;");
    if (t.Rows.Count > 0)
      return Player.loadPlayer(t.Rows[0]);
    return Player.loadPlayerDefault();
  }

  /*  FCT: LOAD PLAYER FROM ID (Default if none) */ 
  public static Player loadPlayer(SqliteDatabase db,int id) {
    // Falls back to loadPlayerDefault when the id has no row, so callers always get a Player.
    DataTable t = db.ExecuteQuery("select * from players where id=" + id + ";");
    if (t.Rows.Count > 0)
      return Player.loadPlayer(t.Rows[0]);
    return Player.loadPlayerDefault();
  }


  /*  FCT: CAN PLAYER PLAY? (If not Injured or Sanctioned) */
  public bool canPlay() {
    // Either a non-zero sanction or a non-zero injured value makes the player unavailable.
    return this.sanction == 0 && this.injured == 0;
  }

  /*  FCT: LOAD STATS FOR PLAYER FROM DB */
  public void loadStats(SqliteDatabase db,int savegame,int lineup) {
    // Reads the player's row for this save; savegame 0 is treated like a missing row even when one
    // is found.
    DataTable t = db.ExecuteQuery("select * from players_stats where id=" + this.id + " and id_saved_game=" + savegame + ";");
    // When a row is used, every int column is parsed with int.Parse, so a null or non-numeric
    // value in any of them throws instead of defaulting.
    if (t.Rows.Count > 0 && savegame != 0) {
      // Last record for this player
      DataRow r = t.Rows[0];
      this.id_saved_game = int.Parse(r["id_saved_game"]);
      this.id_team_new = int.Parse(r["id_team"]);
      // Stamina is stored as a real number in the table and truncated here; for example, 87.9
      // becomes 87.
      this.stamina = (int)float.Parse(r["stamina"]);
      this.injured = int.Parse(r["injured"]);
      this.red_cards = int.Parse(r["red_cards"]);
      this.red_cards_init = this.red_cards;
      this.yellow_cards = int.Parse(r["yellow_cards"]);
      this.yellow_cards_init = this.yellow_cards;
      this.sanction = int.Parse(r["sanction"]);
      this.lineup = int.Parse(r["lineup"]);
      this.goals = int.Parse(r["goals"]);
      this.assists = int.Parse(r["assists"]);
      this.games_played = int.Parse(r["games_played"]);
      this.average_plus = int.Parse(r["average_plus"]);
      // The row can only turn the powerup on; a zero leaves whatever powerup value the object
      // already had.
      if (int.Parse(r["powerup"]) > 0)
      {
          this.powerup = true;
      }
      // Recomputed here because powerup and average_plus just changed; with powerup set, this
      // overwrites the five stats with 99.
      this.Average();
    } else {
      // Default stats for players
      this.id_team_new = id_team;
      // Fresh-save defaults mirror the field initialisers, then an INSERT or REPLACE seeds a
      // players_stats row with just id, save and team so that later loads find it.
      this.stamina = 99;
      this.injured = 0;
      this.red_cards = 0;
      this.red_cards_init = 0;
      this.yellow_cards = 0;
      this.yellow_cards_init = 0;
      this.sanction = 0;
      this.lineup = 0;
      this.goals = 0;
      this.assists = 0;
      this.games_played = 0;
      this.average_plus = 0;
      // INSERT INTO DB NEW RECORD
      db.ExecuteNonQuery("INSERT or REPLACE INTO players_stats (id,id_saved_game,id_team) values(" + this.id + "," + savegame + "," + id_team + ");");
    }
  }

  /*  FCT: SAVE AFTER GAME */
  public int saveStatsAfterMatch(SqliteDatabase db,int savegame,bool saveStats) {
    // if saveStats determines if stats are save or just do post match management (red cards and sanction)
    // Do Nothing Now!!!!!!!!!!!
    return 0;
  }

  /*  FCT: Assigns the match power depending on the player position */
  public void SetPower() {
      // Power assignation for matchdepending on position
      if (rol == "D") // defense : tackle first person
          currentPower = Player.POWER_DEFENSE_TACKLE;
      else if (rol == "M") // middle : speed up thyself
          currentPower = Player.POWER_SPEED;
      else if (rol == "F") // attack : shot first person
          currentPower = Player.POWER_ATTACK;
      else // no power if not defenser, not middle, not attack
          currentPower = -1;

      // Set time past since beginning of powerup to 0
      time_powerup = 0;

      // Inject current powerup to the player
      SetCurrentPower(currentPower);
  }

  //FCT: Returns powerup parameters depending on power level and type
  public Powerup GetPower(int _power)
  {
      // Each power has its own level setting in GlobalData; level 1 and 2 pick their tables, and
      // any other value, including 0 or negative, falls through to level 3.
      if (_power == Player.POWER_ATTACK)
      {
          // Example: with powerShootLevel 2, GetPower(POWER_ATTACK) returns
          // powerups_params_level_2[0].
          if (GlobalData.powerShootLevel == 1) return powerups_params_level_1[_power];
          else if (GlobalData.powerShootLevel == 2) return powerups_params_level_2[_power];
          else return powerups_params_level_3[_power];
      }
      else if (_power == Player.POWER_DEFENSE_TACKLE)
      {
          if (GlobalData.powerTackleLevel == 1) return powerups_params_level_1[_power];
          else if (GlobalData.powerTackleLevel == 2) return powerups_params_level_2[_power];
          else return powerups_params_level_3[_power];
      }
      else if (_power == Player.POWER_SPEED)
      {
          if (GlobalData.powerSprintLevel == 1) return powerups_params_level_1[_power];
          else if (GlobalData.powerSprintLevel == 2) return powerups_params_level_2[_power];
          else return powerups_params_level_3[_power];
      }

      // Default powerup level 1, attack
      return powerups_params_level_1[Player.POWER_ATTACK];
  }

  // FCT: POWERUP: Set position as powerup and configure it
  public void SetCurrentPower(int _newPower)
  {
      // define new power
      currentPower = _newPower;

      // Every role gets powerup = true, including those that SetPower gave -1; for -1, GetPower
      // returns the level 1 attack parameters.
      powerup = true;

      // Same for all current powers
      powerup_spend_speed_per_second = GetPower(currentPower).powerup_spend_speed_per_second;
      // GetPower is called again for each field, but it has no side effects, so every field comes
      // from the same Powerup entry.
      powerup_recover_speed_per_second = GetPower(currentPower).powerup_recover_speed_per_second;
      powerup_time_scale = GetPower(currentPower).time_scale;

      powerup_first_person_shoot = GetPower(currentPower).first_person_shoot;    // if player can shoot in first person after powerup
      powerup_fireball_on_shoot = GetPower(currentPower).fireball_on_shoot;     // shows fireball on shoot (if first person) power up is showed
      powerup_fireball_on_control = GetPower(currentPower).fireball_on_control;   // shows fireball on ball control power up is showed

      power_usable_attack = GetPower(currentPower).power_usable_attack;    // does this powerup affect attack stats?
      power_usable_defense = GetPower(currentPower).power_usable_defense;   // defense stats?
      power_usable_control = GetPower(currentPower).power_usable_control;   // controller stats?

      // Switching powers always leaves the new power inactive; the level is kept, so a full bar
      // can be activated at once.
      powerup_active = false; // deactivate if already active
  }

  /*  FCT: SET STATS IN MOTOR PHYSICS */
  public void setStats(int pn) {
    // Converts the raw stats into engine values and sends them to StrikerLogic; it is also called
    // again when a powerup runs out or is disabled, so that the boost is removed.
    this.player_num = pn;
    //Hay que recalcular speed para que sea una stat de 0 a 100 ***********
    float vspeed = this.calcularStatpowerup(this.recalcularStat(this.speed), Player.STAT_SPEED);
    // Speed is remapped into 25..99 before boosting; for example, 50 becomes 25 + 74/99*50 ≈ 62.4.
    // The raw stat stays in speed, so every call starts again from it.
    // Shoot, defense and technique are scaled to 60% before any boost; for example, shoot 80 gives
    // 48, or 448 while the attack powerup is active (code 3 adds 400).
    float vshoot = this.calcularStatpowerup(this.reduceStat(this.shoot, 0.6f), Player.STAT_SHOOT);
    float vdefense = this.calcularStatpowerup(this.reduceStat(this.defense, 0.6f), Player.STAT_DEFENSE);
    float vtechnique = this.calcularStatpowerup(this.reduceStat(this.technique, 0.6f), Player.STAT_TECHNIQUE);
    //La stat strength solamente hace falta recalcularla cuando se eliminan las mechas.
    float vstrength = this.calcularStatpowerup(this.strength, Player.STAT_STRENGTH);
    // Stamina is sent unboosted as the last argument, while strength goes in the parameter the
    // native signature calls stamina.
    setStatsPlayerP(0, this.player_num, vspeed, vshoot, vdefense, vtechnique, vstrength, this.stamina);        
    // set current printed powerup to the player (same we have)
    activatePowerup(0, this.player_num, this.currentPower);

    // If powerup lets you shoot on firs person... we set fire boots, if enabled
    if (powerup_fireball_on_shoot || powerup_fireball_on_control) {
      // Fire boots are only ever switched on here, never off.
      setFireBootsP(0, this.player_num, true);
    }

  }

  //******* FCT: Reduce stat to porcent of original **************
  private float reduceStat(float stat, float porcent)
  {
      // Plain scaling; porcent is a fraction, so 0.6 keeps 60%.
      return stat * porcent;
  }

  /*  FCT: RECALCULATE STAT FROM 0 TO 250 to 25 to 99 */
  private float recalcularStat(float stat) {
    // Linear map with floor 25: a stat of 0 gives 25 and 99 gives 99.
    return this.recalcularStatCustom(stat,25);
  }
  /*  FCT: RECALCULATE STAT FROM 0 TO 250 to 0 to 99 */
  private float recalcularStat2(float stat) {
    return this.recalcularStatCustom(stat,0);
  }
  /*  FCT: (R) RECALCULATE STAT FROM 0 TO 250 */
  public float recalcularStatCustom(float stat,float minstat) {
    // Maps 0..99 linearly onto minstat..99; for example, with minstat 25 and stat 40, 25 +
    // (74/99)*40 ≈ 54.9.
    return minstat + (99-minstat) / 99 * stat;
  }

    /*  FCT: CALCULATE STAT WITH POWERUP */
    private float calcularStatpowerup(float stat, int type_stat) {
        // The boost applies only while powerup_active is true; otherwise the stat passes through
        // unchanged.
        if (this.powerup_active)
        {
            this.speedpowered = true;
            // Reads the boost code for this stat from the current power's table row, using the
            // STAT_ constant as the index.
            int p = this.GetPower(this.currentPower).powerup_stats[type_stat];
      return this.calcularStatpowerup(stat, p, false);
    }
    return stat;
  }

  /*  FCT: CALCULATE STAT POWERUP */
  private float calcularStatpowerup(float stat, int powerup,bool poner_a_full) {
    // The full-to-99 path is never taken from the single caller, which always passes false.
    if (poner_a_full)
      return 99;
    float inc = 0;
    // Codes 1 to 5 add 10, 100, 400, 600 or 2000 to the stat; any other code, including 0, adds
    // nothing.
    if (powerup == 1)
      inc = 10;
    else if (powerup == 2)
      inc = 100;
    else if (powerup == 3)
      inc = 400;
    else if (powerup == 4)
      inc = 600;
    else if (powerup == 5)
      inc = 2000;
    else
      inc = 0;
    // The result is not capped, so boosted values can far exceed 99.
    return (stat + inc);
  }

  /* Powerup level */

    public void updatePowerupLevel()
    {
        // Meant to be called every frame; it does nothing for players whose powerup flag is off.
        if (powerup)
        {
            // The first tick after a reset only records the time, so the delta is 0 and the level
            // does not jump.
            if (time_powerup == 0f)
            {
                time_powerup = Time.time;
            }
            // The timestamp is refreshed before the pause check, so time spent paused is never
            // counted later as drain or recovery.
            float delta_time = Time.time - time_powerup;
            time_powerup = Time.time;

            // While paused, the level stays frozen.
            if (GlobalData.pauseState)
                return;

            // Example: at 30 per second a full bar reaches 0 after about 3.33 seconds of active
            // time.
            if (powerup_active)
            {
                // decrease powerup level
                powerup_level = powerup_level - (powerup_spend_speed_per_second * (delta_time));
                // On reaching empty, the level is clamped to 0, the power is switched off, and the
                // stats are re-sent without the boost.
                if (powerup_level <= 0)
                {
                    this.speedpowered = false;
                    powerup_level = 0;
                    powerup_active = false;
                    // Because powerup_active is now false, setStats sends unboosted values.
                    this.setStats(this.player_num);
                }
            }
            else // if not active... restore
            {
                // Recovery example: at 150 per second, an empty speed bar is full again after
                // about 0.67 seconds.
                this.speedpowered = false;
                // The level is clamped at 100, which is exactly what activatePowerup() needs to
                // allow another activation.
                powerup_level = powerup_level + (powerup_recover_speed_per_second * (delta_time));
                if (powerup_level > 100)
                    powerup_level = 100;
            }
        }
    }

    /// <summary>
    /// Only flips the flag; the boosted stats reach the engine only on the next setStats call.
    /// </summary>
    public void activatePowerup()
    {
        Debug.Log("HasPowerup = " + powerup.ToString() + " powerActive = " + powerup_active.ToString() + " level = " + powerup_level.ToString() + " ACTIVATE NOW = " + (powerup && !powerup_active && powerup_level >= 100).ToString());
        // All three conditions must hold, so a bar at 99.9 cannot be activated.
        if (powerup && !powerup_active && powerup_level >= 100)
        {
            powerup_active = true;
            powerupcount = 0;
        }
    }

    /// <summary>
    /// Empties the bar and re-sends plain stats, so the player must wait a full recovery before
    /// activating again.
    /// </summary>
    public void DisablePowerUp()
    {
        speedpowered = false;
        powerup_level = 0f;
        powerup_active = false;

        // Relies on player_num having been set by an earlier setStats.
        setStats(player_num);
    }

  /* --------------------------------------------------------------------------------*/

  /*  FCT: CREATE DEFAULT PLAYER (NEW) */
  public static Player loadPlayerDefault() {
    Player p = new Player();
    System.Random r = new System.Random();
    // The id lies in 1000000..1000099, above normal table ids; two defaults can share an id
    // because Next(100) has only 100 outcomes.
    p.id = 1000000 + r.Next(100);
    p.name = string.Empty;
    p.id_team = 0;
    p.captain = 1;
    // rol must be set before Average(), which calls rol.Equals and would throw on null.
    p.rol = "M";
    p.speed = 99;
    p.shoot = 99;
    p.technique = 99;
    p.defense = 99;
    p.strength = 99;
    p.hair_style = 2;
    p.hair_color = 0;
    p.skin = 1;
    p.eyes = 1;
    p.eyebrows = 1;
    p.mouth = 1;
    p.bear = 1;
    p.dorsal = 10;
    p.games_played = 0;
    p.lineup = 0;
    // Stamina keeps its field initialiser of 99, so the default player has full lineup value.
    p.Average();
    return p;
  }

  /*  FCT: LOAD PLAYER WITH FULL INFO (INPUT: ID) */
  public static Player loadPlayer(DataRow r) {
    /*
     id int, id_team int, captain int, rol varchar(60), speed int, shoot int, defense int, technique int, strength int
     ,hair_style int, hair_color int, skin int, eyes int, eyebrows int, mouth int, bear int, dorsal int, height int
    */
    Player p = new Player();
    // Each column falls back to its own default when missing or not an int: stats become 99,
    // dorsal 5, and most look fields 1.
    if (!int.TryParse(r["id"], out p.id))
      p.id = 0;
    p.name = r["name"];
    if (!int.TryParse(r["id_team"], out p.id_team))
      p.id_team = 0;
    if (!int.TryParse(r["captain"], out p.captain))
      p.captain = 0;
    p.rol = r["rol"];
    if (!int.TryParse(r["speed"], out p.speed))
      p.speed = 99;
    if (!int.TryParse(r["shoot"], out p.shoot))
      p.shoot = 99;
    if (!int.TryParse(r["technique"], out p.technique))
      p.technique = 99;
    if (!int.TryParse(r["defense"], out p.defense))
      p.defense = 99;
    if (!int.TryParse(r["strength"], out p.strength))
      p.strength = 99;
    if (!int.TryParse(r["hair_style"], out p.hair_style))
      p.hair_style = 1;
    if (!int.TryParse(r["hair_color"], out p.hair_color))
      p.hair_color = 0;
    if (!int.TryParse(r["skin"], out p.skin))
      p.skin = 1;
    if (!int.TryParse(r["eyes"], out p.eyes))
      p.eyes = 1;
    if (!int.TryParse(r["eyebrows"], out p.eyebrows))
      p.eyebrows = 1;
    if (!int.TryParse(r["mouth"], out p.mouth))
      p.mouth = 1;
    if (!int.TryParse(r["bear"], out p.bear))
      p.bear = 1;
    if (!int.TryParse(r["dorsal"], out p.dorsal))
      p.dorsal = 5;
    if (!int.TryParse(r["height"], out p.height))
      p.height = 0;
    // Average() is called here without stats from players_stats, so powerup and average_plus are
    // still false and 0.
    p.Average();
    return p;
  }

  /*  FCT: CALCULATE PLAYER AVERAGE (WITH DIFFERENT SPECIAL STATS FOR EVERY POSITION) */
  public int Average() {
    // Integer division happens before the float conversion; 80+70+60+50+40 = 300 gives 60, and 301
    // would also give 60.
    float total = (speed + shoot + technique + defense + strength) / 5;
    float sumatotal = total;
    // Each role adds four extra weighted stat points to the base mean before dividing by 5, so the
    // role's key stats dominate.
    if (this.rol.Equals("G")) {
      sumatotal = sumatotal + defense * 3 + strength;
    } else if (this.rol.Equals("D")) {
      sumatotal = sumatotal + defense * 2 + strength + speed;
    } else if (this.rol.Equals("M")) {
      sumatotal = sumatotal + speed + technique * 2 + strength;
    } else if (this.rol.Equals("F")) {
      sumatotal = sumatotal + speed + shoot * 2 + technique;
    } else {//Esto no se ejecuta nunca, pero por si acaso.
      sumatotal = sumatotal + total;
    }
    // Example for a forward with speed 80, shoot 70, technique 60: 60 + 80 + 140 + 60 = 340, and
    // 340/5 = 68.
    average = (int)Mathf.Round((sumatotal / 5));
    //For a player with powerup we change de average and set stats to 99
    if (powerup) {
      // The powerup overwrites the stored stats themselves, not just the average, so the original
      // values are lost on this object.
      speed = 99;
      shoot = 99;
      technique = 99;
      defense = 99;
      strength = 99;
      average = 99;
    } else if (average_plus > 0) {//Si tiene un powerup no le sumamos nada de media...
      // The card bonus is added to the average only when no powerup is set.
      average += average_plus;
    }
    return this.average;
  }
  /*  FCT: GET STAT FOR MATCH (with average_plus) */
  public int getMatchStat(string type) {
    // Each named stat gets the card bonus; an unknown name returns the average, which already
    // includes average_plus.
    if (type == "speed")
      return speed + this.average_plus;
    if (type == "shoot")
      return shoot + this.average_plus;
    if (type == "technique")
      return technique + this.average_plus;
    if (type == "defense")
      return defense + average_plus;
    if (type == "strength")
      return strength + this.average_plus;
    // Fallback for any other string.
    return average;
  }


    /// <summary>
    /// Debug dump of identity and availability fields, one per line.
    /// </summary>
    public string toString() {
    string s = string.Empty;
    s += "id: " + id + "\n";
    s += "name: " + name + "\n";
    s += "id_team: " + id_team + "\n";
    s += "captain: " + captain + "\n";
    s += "rol: " + rol + "\n";
    s += "average: " + average + "\n";
    s += "powerup: " + powerup + "\n";
    s += "average_plus: " + average_plus + "\n";
    s += "injured: " + this.injured + "\n";
    s += "sanction: " + this.sanction + "\n";
    s += "id_team_new: " + id_team_new + "\n";
    s += "id_saved_game: " + id_saved_game + "\n";

    return s;
  }

  /// <summary>
  /// Seeds players_stats for every player in the competition's teams, at full stamina, for the
  /// given save.
  /// </summary>
  public static void createCompetitionStats(SqliteDatabase db,int savegame,int competition,bool createCup) {
    // get all teams for the competition
    // get all players from each team and if they are allready in the players_stats table do nothing. If they are not add them.
    DataTable t=db.ExecuteQuery("select id_team from competition_teams where id_competition=" + competition + ";");
    // The list starts with team 0, so the IN clause is never empty; for example, teams 3 and 7
    // give "0,3,7".
    string sTeams="0";
    for(int i=0;i<t.Rows.Count;i++) {
      sTeams+=","+t.Rows[i]["id_team"];
    }
    // INSERT or IGNORE keeps rows that already exist, so rerunning this never resets stats from
    // earlier matches.
    db.ExecuteQuery("INSERT or IGNORE INTO players_stats (id,id_saved_game,id_team,stamina) SELECT id," + savegame + ",id_team,99 from players where id_team in (" + sTeams + ");");
    // With createCup, the teams of the parent competition are seeded too.
    if (createCup) {
      DataTable tcomp=db.ExecuteQuery("select * from competitions where id=" + competition + ";");
      // Assumes the competition row exists; Rows[0] on an empty result throws.
      int comp_parent=int.Parse(tcomp.Rows[0]["parent_competition"]);
      // A parent_competition of 0 or less means no parent, and nothing more is seeded.
      if (comp_parent > 0) {
        t=db.ExecuteQuery("select id_team from competition_teams where id_competition=" + comp_parent + ";");
        sTeams="0";
        for(int i=0;i<t.Rows.Count;i++) {
          sTeams+=","+t.Rows[i]["id_team"];
        }
        db.ExecuteQuery("INSERT or IGNORE INTO players_stats (id,id_saved_game,id_team,stamina) SELECT id," + savegame + ",id_team,99 from players where id_team in (" + sTeams + ");");
      }

    }


  }

  /* --------------------------------------------------------*/
  /*                       COMPARE ARRAYS BY GOALS, ASSISTS
  /* --------------------------------------------------------*/

  public class GoalComparer : IComparer {
    /// <summary>
    /// Orders by goals descending, then assists descending, then id ascending.
    /// </summary>
    public GoalComparer() { }
    int IComparer.Compare(object x,object y) {
      // Sort numbers in reverse (greatest first).
      Player p1 = (Player)x;
      Player p2 = (Player)y;
      int ret;
      // p2 is compared before p1 to reverse the order, so more goals sort first; the ints are
      // compared numerically.
      ret = new CaseInsensitiveComparer().Compare(p2.goals,p1.goals);
      if (ret == 0) {
        ret = new CaseInsensitiveComparer().Compare(p2.assists,p1.assists);
        if (ret == 0) {
          // The id tie-break gives equal-stat players a fixed order, because Array.Sort is not
          // stable.
          ret = new CaseInsensitiveComparer().Compare(p1.id,p2.id);// cuidado que al ordenar de menor a mayor por id lo que puede pasar es que si los stats son los mismos, el menor se quede a -1
        }
      }
      return ret;
    }
  }
  
  public class AssistComparer : IComparer {
    public AssistComparer() { }
    int IComparer.Compare(object x,object y) {
      // Sort numbers in reverse (greatest first).
      Player p1 = (Player)x;
      Player p2 = (Player)y;
      int ret;
      ret = new CaseInsensitiveComparer().Compare(p2.assists,p1.assists);
      if (ret == 0) {
        ret = new CaseInsensitiveComparer().Compare(p2.goals,p1.goals);
        if (ret == 0) {
          ret = new CaseInsensitiveComparer().Compare(p1.id,p2.id);// cuidado que al ordenar de menor a mayor por id lo que puede pasar es que si los stats son los mismos, el menor se quede a -1
        }
      }
      return ret;
    }
  }

  /// <summary>
  /// Only the average is compared, so players with equal averages can come out in any order.
  /// </summary>
  public class AverageComparer : IComparer {
    public AverageComparer() { }
    int IComparer.Compare(object x,object y) {
      // Sort numbers in reverse (greatest first).
      Player p1 = (Player)x;
      Player p2 = (Player)y;
      int ret;
      // Reversed arguments put the higher average first; this reads the cached average field, so
      // call Average() beforehand.
      ret=new CaseInsensitiveComparer().Compare(p2.average,p1.average);
      return ret;//ret pot ser 0 1 -1 suposo...! tenint en compte a la inversa
    }
  }

  /// <summary>
  /// Sorts the passed array in place; sortByAG and sortByAV do the same with their comparers.
  /// </summary>
  public static void sortByGA(ref Player[] players) {
    IComparer myComparer = new Player.GoalComparer();
    Array.Sort(players,myComparer);
  }
  public static void sortByAG(ref Player[] players) {
    IComparer myComparer = new Player.AssistComparer();
    Array.Sort(players,myComparer);
  }
  /// <summary>
  /// Uses AverageComparer, so equal averages have no defined order.
  /// </summary>
  public static void sortByAV(ref Player[] players) {
    IComparer myComparer = new Player.AverageComparer();
    Array.Sort(players,myComparer);
  }

  //Retorna el nombre del player acortado a 12 caracteres indicando con tres puntos 
  public static string ShortenName(string name) {
    //Comprobar la longitud mayor que 12 para que no afecte a los que no hace falta
    if (name.Length > 12) {
      //nos quedamos con el ultimo y generamos padding
      string[] result = name.Trim().Split(" ".ToCharArray());
      // Only names over 12 characters reach here, and only the last space-separated word is kept.
      name = result[(result.Length - 1)];
      if (name.Length > 12) {
        // If the last word is still too long, 11 characters plus "..." give 14 characters.
        name = name.Substring(0,11) + "...";
      }
    }
    // Names of 12 characters or fewer are returned exactly as given, untrimmed.
    return name;
  }

  /*  FCT: SHORTEN NAME OF PLAYER E.G: D. MARADONA (12 chars max) */
  public string ShortenName() {
    // Builds "initial. last word" for multi-word names; for example, "Aaa Bbbb" becomes "A. Bbbb".
    string s = string.Empty;
    string[] result = name.Trim().Split(" ".ToCharArray());
    // The initial is added only when there are at least two words and the last word is under 8
    // characters.
    if (result.Length > 1 && result[(result.Length - 1)].Length < 8)
      s += result[0][0] + ". ";
    s += result[(result.Length - 1)];
    // The result can be up to 15 characters, since 12 are kept before "...".
    if (s.Length > 12)
      s = s.Substring(0,12) + "...";
    return s;
  }

  // FCT: calculates the value of a player for a position in the lineup
  public float lineupValue(string desiredRol) {
    // Example: average 80 in the wrong role gives 8; with stamina 50, the result is 8 * 50/99 ≈
    // 4.04.
    float lV=this.average; // if player plays as desired rol
    if (this.rol != desiredRol) { // if player doesn't play as desired rol
      // Out of position, a player keeps only 10% of their average.
      lV *= 0.1f; // make it dumb
    }                                                                                            
    // or is it sanctioned or injured???
    if (this.sanction > 0 || this.injured > 0) { // if sanction or injured, auto
      // Unavailable players score 0 whatever their role or stamina.
      lV=0;
    }
    // or he is lazy like shaggy
    return lV * (this.stamina/99f); 
  }


}


/*  CLASS: STORE PREFERENCES */
public class PlayerPrefsEncrypted {
  static string encryption_key= "ENCRYPTION_KEY_PLACEHOLDER";
  /// <summary>
  /// Both the key name and the value go through EncDec with the same class key, so stored entries
  /// are unreadable without it.
  /// </summary>
  public static string GetString(string keyenc,string default_value) {
    string _key=EncDec.Encrypt(keyenc,encryption_key);
    if (!PlayerPrefs.HasKey(_key)) {    
      return default_value;
    }
    string ret=PlayerPrefs.GetString(_key,default_value);
    // A stored value equal to the default is returned without decrypting.
    if (ret==default_value) {
      return ret;
    }
    // Any other value is decrypted before it is returned.
    return EncDec.Decrypt(ret,encryption_key);
  }

  public static void SetString(string keyenc,string value) {
    // The stored key is the encrypted key name, so GetString must derive the same key the same
    // way.
    string _key=EncDec.Encrypt(keyenc,encryption_key);
    PlayerPrefs.SetString(_key,EncDec.Encrypt(value,encryption_key));
  }

  /// <summary>
  /// Stored as text; int.Parse throws if the decrypted text is not a number.
  /// </summary>
  public static int GetInt(string key,int default_value) {
    return int.Parse(GetString(key,string.Empty+default_value));
  }
  public static void SetInt(string key,int value) {
    SetString(key,string.Empty+value);
  }
  /// <summary>
  /// Only the first character counts: "1" means true, anything else false.
  /// </summary>
  public static bool GetBool(string key,bool default_value) {
    string s=GetString(key,string.Empty+(default_value?1:0));
    // Substring(0,1) needs a non-empty string; values written by SetBool always have at least
    // seven characters.
    if (s.Substring(0,1)=="1") return true;
    return false;
  }
  public static void SetBool(string key,bool value) {
    // Stores "1" or "0" followed by six random digits, so the same bool does not always encrypt to
    // the same text.
    SetString(key,string.Empty+(value?1:0)+string.Empty+UnityEngine.Random.Range(100000,999999));//013546332 -> truly, truly true..... 009393948 -> truly false
  }
}

/*  CLASS: POWERCARDS */
public class Powercards {

  /// <summary>
  /// Card type ids 61 to 70 in small/big pairs; small cards are worth 25 and big ones 50, per the
  /// Powercard constructor.
  /// </summary>
  public const int type_shoot_small=61;
  public const int type_shoot_big=62;
  public const int type_speed_small=63;
  public const int type_speed_big=64;
  public const int type_defense_small=65;
  public const int type_defense_big=66;
  public const int type_resistance_small=67;
  public const int type_resistance_big=68;
  public const int type_technique_small=69;
  public const int type_technique_big=70;

  /// <summary>
  /// In the same order as the indexes returned by getIndexType.
  /// </summary>
  public static int[] types_list=new int[] { type_shoot_small,type_shoot_big,type_speed_small,type_speed_big,type_defense_small,type_defense_big,type_resistance_small,type_resistance_big,type_technique_small,type_technique_big };
  
  /// <summary>
  /// Maps a type id to its position 0..9 in types_list.
  /// </summary>
  public static int getIndexType(int t) {
    switch(t) {
      case type_shoot_small: return 0;
      case type_shoot_big: return 1;
      case type_speed_small: return 2;
      case type_speed_big: return 3;
      case type_defense_small: return 4;
      case type_defense_big: return 5;
      case type_resistance_small: return 6;
      case type_resistance_big: return 7;
      case type_technique_small: return 8;
      case type_technique_big: return 9;
      // Unknown types map to 0, the same as shoot_small.
      default: return 0;
    }
  }

  /// <summary>
  /// Store icon name for each card type; unknown types give an empty string.
  /// </summary>
  public static string getPurchaseIconType(int t) {
    switch (t) {
      case type_shoot_small: return "powerup_store_tiro25";
      case type_shoot_big: return "powerup_store_tiro50";
      case type_speed_small: return "powerup_store_velocidad25";
      case type_speed_big: return "powerup_store_velocidad50";
      case type_defense_small: return "powerup_store_defensa25";
      case type_defense_big: return "powerup_store_defensa50";
      case type_resistance_small: return "powerup_store_resistencia25";
      case type_resistance_big: return "powerup_store_resistencia50";
      case type_technique_small: return "powerup_store_tecnica25";
      case type_technique_big: return "powerup_store_tecnica50";
      default: return string.Empty;

    }

  }

  /*  FCT: LOAD POWERCARDS FROM DB INTO HASHTABLE  */
  public static Hashtable loadPowercards() {
    // Reads every stored count, then fills in missing types with zero, so the result always has
    // all ten types.
    DataTable t=GlobalData.database.ExecuteQuery("select * from powercards;");
    Hashtable ret=new Hashtable();
    for(int i=0;i<t.Rows.Count;i++) {
      DataRow r=t.Rows[i];
      int type=int.Parse(r["type"]);
      int num=int.Parse(r["num"]);
      ret[type]=new Powercard(type,num);
    }
    // Card types that were never saved get a count of 0 here, but they are not written to the
    // database until inc or use saves them.
    if(!ret.Contains(type_shoot_small))
      ret[type_shoot_small]=new Powercard(type_shoot_small,0);

    if (!ret.Contains(type_shoot_big))
      ret[type_shoot_big]=new Powercard(type_shoot_big,0);
    if (!ret.Contains(type_speed_small))
      ret[type_speed_small]=new Powercard(type_speed_small,0);
    if (!ret.Contains(type_speed_big))
      ret[type_speed_big]=new Powercard(type_speed_big,0);
    if (!ret.Contains(type_defense_small))
      ret[type_defense_small]=new Powercard(type_defense_small,0);
    if (!ret.Contains(type_defense_big))
      ret[type_defense_big]=new Powercard(type_defense_big,0);
    if (!ret.Contains(type_resistance_small))
      ret[type_resistance_small]=new Powercard(type_resistance_small,0);
    if (!ret.Contains(type_resistance_big))
      ret[type_resistance_big]=new Powercard(type_resistance_big,0);
    if (!ret.Contains(type_technique_small))
      ret[type_technique_small]=new Powercard(type_technique_small,0);
    if (!ret.Contains(type_technique_big))
      ret[type_technique_big]=new Powercard(type_technique_big,0);
    return ret;
  }

  /*  FCT: COUNT NUMBER OF POWERCARDS DEPENDING ON TYPE */
  public static int contarBaraja(Hashtable baraja) {
    // Total cards of all types; for example, 2 small shoot and 1 big speed give 3.
    int num=0;
    foreach(int k in baraja.Keys) {
      num += ((Powercard)baraja[k]).num;
    }
    return num;
  }
  /*  FCT: BARAJA PARA BOTON - RETURN ONLY CARDS THAT ARE DIFFERENT FROM 0 -> ZERO*/
  public static string[] imagenesBaraja(Hashtable baraja) {
    // Returns one entry per key, using an empty string for types with zero cards so positions
    // still line up with imagenesBarajaFull.
    ArrayList list=new ArrayList();
    foreach(int k in baraja.Keys) {
      Powercard p=(Powercard)baraja[k];
      // Only a positive count shows the icon.
      if (p.num > 0)
        list.Add(p.icon);
      else
        list.Add(string.Empty);
    }
    // The order follows Hashtable key enumeration, not types_list order.
    string[] result=new string[list.Count];
    list.CopyTo(result);
    return result;
  }
  /*  FCT:  STORE (VIEW) ALL POSSIBLE CARDS IN BARAJA */
  public static string[] imagenesBarajaFull(Hashtable baraja) {
    // Same walk as imagenesBaraja, but lists every icon regardless of count.
    ArrayList list=new ArrayList();
    foreach(int k in baraja.Keys) {
      Powercard p=(Powercard)baraja[k];
      list.Add(p.icon);
    }
    string[] result=new string[list.Count];
    list.CopyTo(result);
    return result;
  }

  /*  FCT: RANDOMIZE LIST TO SHUFFLE IT        */
  private static string[] RandomizeBuiltinArray(string[] arr) {
    // Shuffles in place and returns the same array it was given.
    for(int i=(arr.Length-1);i>0;i--) {
      // Range(int,int) excludes its upper bound, so r runs from 0 to i-1 and an element is never
      // swapped with itself.
      int r=UnityEngine.Random.Range(0,i);
      string tmp=arr[i];
      arr[i]=arr[r];
      arr[r]=tmp;
    }
    return arr;
  }

}

/*  CLASS: POWERCARD  */
public class Powercard {
  /// <summary>
  /// One of the Powercards type ids, which picks the name, value, icon and price in the
  /// constructor.
  /// </summary>
  public int type;
  public string name;
  public int val;
  public string icon;
  //***Unifying powercards and powerup cost
  public int num;
  /// <summary>
  /// Price: 150 for small cards and 300 for big ones.
  /// </summary>
  public int coins;

  /*  POWERCARD CONSTRUCTOR  */
  public Powercard(int t,int n) {
    // The count comes from the caller, the database or 0.
    type=t;
    num=n;
    // An unknown type leaves name and icon null and val and coins at 0.
    switch(type) {
      case Powercards.type_shoot_small:
          name="powercard_shoot_small";
          val=25;
          icon="powercards/card_xutar";
          coins=150;
          break;
      case Powercards.type_shoot_big:
          name="powercard_shoot_big";
          val=50;
          icon="powercards/card_xutar50";
          coins=300;
          break;
      case Powercards.type_speed_small:
          name="powercard_speed_small";
          val=25;
          icon="powercards/card_velocitat";
          coins=150;
          break;
      case Powercards.type_speed_big:
          name="powercard_speed_big";
          val=50;
          icon="powercards/card_velocitat50";
          coins=300;
          break;
      case Powercards.type_defense_small:
          name="powercard_defense_small";
          val=25;
          icon="powercards/card_defensa";
          coins=150;
          break;
      case Powercards.type_defense_big:
          name="powercard_defense_big";
          val=50;
          icon="powercards/card_defensa50";
          coins=300;
          break;
      case Powercards.type_resistance_small:
          name="powercard_resistance_small";
          val=25;
          icon="powercards/card_resistencia";
          coins=150;
          break;
      case Powercards.type_resistance_big:
          name="powercard_resistance_big";
          val=50;
          icon="powercards/card_resistencia50";
          coins=300;
          break;
      case Powercards.type_technique_small:
          name="powercard_technique_small";
          val=25;
          icon="powercards/card_tecnica";
          coins=150;
          break;
      case Powercards.type_technique_big:
          name="powercard_technique_big";
          val=50;
          icon="powercards/card_tecnica50";
          coins=300;
          break;
    }
  }

    /*  FCT: INCREASE POWERCARD NUMBER */
    public void inc() {
        // Each change is written to the database at once.
        num++;
        save();
    }
    /*  FCT: DECREASE POWERCARD NUMBER */
    public void use() {
        // Lowers the count and saves it; the count is not checked against 0.
        num--;
        save();
    }
    /*  FCT: SAVE POWERCARD IN DB */
    public void save() {
        // INSERT or REPLACE keyed on type keeps one row per card type holding the latest count.
        GlobalData.database.ExecuteNonQuery("INSERT or REPLACE INTO powercards (type,num) VALUES(" + type + "," + num + ");");
    }


}


/* POWERUP CLASS */

public class Powerup
{
    /// <summary>
    /// How much of the 0..100 bar is used per second while active.
    /// </summary>
    public float powerup_spend_speed_per_second; // per second
    public float powerup_recover_speed_per_second; // per second
    public float time_scale;
    public bool first_person_shoot; // if player can shoot in first person after powerup
    public bool fireball_on_shoot;  // shows fireball on shoot (if first person) power up is showed
    public bool fireball_on_control;    // shows fireball on ball control power up is showed
    public bool power_usable_attack;
    public bool power_usable_defense;
    public bool power_usable_control;
    /// <summary>
    /// Boost codes by STAT_ index; the defense tackle entries in the level tables leave it null.
    /// </summary>
    public int[] powerup_stats;
    /// <summary>
    /// Stored only; it defaults to false, and the level tables never set it.
    /// </summary>
    public bool has_charging;

    // Constructor of the powerup
    // parameters
    // spend 100% from -> xxx spend speed per second
    // recover 100% from -> xxx recover speed per second
    // time_scale ....    
    // first_person_shoot          if player can shoot in first person after powerup
    // fireball_on_shoot           shows fireball on shoot (if first person) power up is showed
    // fireball_on_control         shows fireball on ball control power up is showed
    // _usableAttack               does this powerup affect attack stats?
    // _usableDefense              defense stats?
    // _usableControlled           controller stats?

    public Powerup(float spend, float recover, float scale, bool fps, bool fos, bool foc, bool _usableAttack = true, bool _usableDefense = true, bool _usableControlled = false, int[] stats_inc = null, bool charging = false)
    {
        powerup_spend_speed_per_second = spend;
        powerup_recover_speed_per_second = recover;
        time_scale = scale;

        first_person_shoot = fps;   
        fireball_on_shoot = fos;    
        fireball_on_control = foc;

        power_usable_attack = _usableAttack;   
        power_usable_defense = _usableDefense; 
        power_usable_control = _usableControlled;

        // The array is referenced, not copied, so the shared level tables own these arrays.
        powerup_stats = stats_inc;
        has_charging = charging;

    }

}
