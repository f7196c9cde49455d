/*
 * Holds the game's shared state as static fields, plus the rules that act on it. Power-up stock
 * and levels, career stars and the golden-ball balance are kept in PlayerPrefs, mostly encrypted
 * through EncDec or PlayerPrefsEncrypted, and the balance is also guarded by a seeded checksum. A
 * match begins with goToPlayMatch, which picks the stadium scene, and ends in EndMatch, which
 * branches on state. Career results are scored by checkCareerSuccess through CheckMission.
 * Competition results are written to the SQLite database, the other fixtures are simulated and the
 * next knockout round is generated. Shootouts fill two five-slot arrays judged by
 * checkPenaltyResult, and play credits refill every 30 minutes through the GamesLeft keys.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Every member is static, so all scenes share one copy of each value, and values survive scene
/// loads until code resets them.
/// </summary>
public class GlobalData : MonoBehaviour {

	/*
	 * Settings
	 */
	
	// Config
	public static bool TestMode = false;
	
	public static string facebook_url = "https://www.facebook.com/ExampleSoccerGame";
	public static string twitter_url = "http://twitter.com/examplesoccergame";
	
	public static string secret_key_enc = "YOUR_ENCRYPTED_SECRET_KEY";
	public static string secret_key2 = "YOUR_SECRET_KEY_2";

	/// <summary>
	/// Set by EndMatch once the user has won three competition matches by four or more goals while
	/// conceding at most two. Any draw or loss in between clears the TooGood counter.
	/// </summary>
	public static bool bTooGood = false;
	
	// Game control
	public static bool closeGame = false;
	public static bool gameClosed = false;
	
	public static bool anyOneControllingBall = true;
	
	public static bool pause_menu_cancel = false;
	public static bool pause_menu_continue = false;
	
	public static bool isLite = true;
	public static bool isAmazon = false;
	
	public static int DBVersion = 126;
	
	/// <summary>
	/// Set by checkCareerSuccess for the main condition and the second- and third-star conditions
	/// of the current career level.
	/// </summary>
	public static bool Mission1_ok = false;
	public static bool Mission2_ok = false;
	public static bool Mission3_ok = false;
	
	public static TutorialConfig tutorial_config;
	
	// Online
	public static string url_android_full   = "https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE";
	public static string url_android_lite   = "https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE";
	public static string url_iphone_full	= "https://itunes.apple.com/us/app/YOUR_APP/idYOUR_APP_ID?mt=8";
	public static string url_iphone_lite    = "https://itunes.apple.com/us/app/YOUR_APP/idYOUR_APP_ID?mt=8";
	public static string amazon_url_full = "http://www.amazon.com/gp/mas/dl/android?p=YOUR_APP_PACKAGE";
	public static string amazon_url_lite = "http://www.amazon.com/gp/mas/dl/android?p=YOUR_APP_PACKAGE";
	
	public static int ONLINE_GAME;
		
	/*
	 * Public variables
	 */
	
	// Last player name
	public static string career_player_name = string.Empty;
	public static string career_team_name = string.Empty;
	
	// Coins price
	public static int INAPP_COINS_TIER_1 = 1000;
	public static int INAPP_COINS_TIER_2 = 2500;
	public static int INAPP_COINS_TIER_3 = 6000;
	public static int INAPP_COINS_TIER_4 = 12000;
	public static int INAPP_COINS_TIER_5 = 30000;
	
	// Keys price
	public static int INAPP_KEYS_TIER_1 = 25;
	
	// Power price
	public static int POWER_TACKLE_PRICE = 50;
	public static int POWER_SHOT_PRICE = 60;
	public static int POWER_SPRINT_PRICE = 50;
	
	// Level Upgrade prices
	public static int POWER_TACKLE_UPGRADE_LV_2 = 5000;
	public static int POWER_TACKLE_UPGRADE_LV_3 = 20000;
	public static int POWER_SHOT_UPGRADE_LV_2 = 5000;
	public static int POWER_SHOT_UPGRADE_LV_3 = 20000;
	public static int POWER_SPRINT_UPGRADE_LV_2 = 5000;
	public static int POWER_SPRINT_UPGRADE_LV_3 = 20000;
	
	// IA Control
	public static bool player2_active = true;
	
	// Utils Integration
	public static string records_url = "http://records.example/";
	public static string secret_key = "YOUR_SECRET_KEY";
	
	// Loading data
	public static string rtgLevelToLoad = string.Empty;
	
	// Video
	public static bool video_viewed = false;
	
	// Loading scene
	public static GameScreen nextScene = GameScreen.MainMenu;
	public static string interstitialMsg = string.Empty;
	
	public static string sceneToLoad = "mainmenu";
	
	public static GameScreen default_screen = GameScreen.SelectTeamSpecialMatch;
	
	// Google Game Services
	public static string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public static string LEADERBOARD_ROAD_TO_GLORY_ID = "YOUR_ROAD_TO_GLORY_LEADERBOARD_ID";
	
	public static string IP_String = string.Empty;
	
	// Game configuration
	public static int forceBall = 0;
	public static int cameraType = 1;
	
	public static float ballVelocity = 0.0f;
	
	public static bool introScene = false;
	
	// Seleccionar equipo especial
	public static int team1_special_match = 0;
	public static int team2_special_match = 0;
	public static int coins_award_special_match = 0;
	public static int id_special_match = 0;
	
	// Torneo
	public static bool extraTimeState = false;
	
	public static bool pauseState = false;
	public static bool halftimeState = false;
	public static bool endGameState = false;
	public static bool endCloseGameState = false;
	
	// Penales
	public static bool penaltyShoot = false;
	public static bool keeperControlled = false;
	public static int keeperDecision = -1;
	
	public static Vector3 penaltyForce = Vector3.zero;
	/// <summary>
	/// Read by updatePenaltyStatus to record the last kick as scored (1) or missed (-1).
	/// </summary>
	public static bool penaltyGoal = false;
	public static bool penaltyOut = false;
	
	public static bool keeperCollision = false;
	
	public static Vector3 destinationGoal;

    public static int velocitat_activat = 0;
    public static int defensa_activat = 0;
    public static int resistencia_activat = 0;
    public static int tecnica_activat = 0;
    public static int xutar_activat = 0;

    /// <summary>
    /// Each slot is 0 for a kick not yet taken, 1 for a goal and -1 for a miss. Slots fill in kick
    /// order.
    /// </summary>
    public static int[] team0PenaltyResult = new int[5];
	public static int[] team1PenaltyResult = new int[5];

	/// <summary>
	/// Stays 0 during the first five kicks per side. updatePenaltyStatus raises it each time the
	/// slots are reused for sudden death.
	/// </summary>
	public static int penaltyRonda = 0;
	
	// Monedas
	public static int golden_balls = 0;
	
	// Control
	public static bool keeperCollisionTeam1 = false;
	public static bool keeperCollisionTeam2 = false;
	
	// Menú
	public static int currentTeam = 0;
	
	// 0 - Friendly
	// 1 - Copa
	// 2 - Liga
	// 3 - Amistoso
	public static string competition = string.Empty;
	
	// Competition
	public static int local_team = 1;
	
	/// <summary>
	/// Its id keys every database query EndMatch runs for the competition, and its data field is
	/// the current matchday.
	/// </summary>
	public static SavedCompetition currentcompetition;
	public static CashFlow matchCash;
	
	// Team selected
	public static Team team1 = new Team(2, "Barcelona", "barcelona", 99, "barcelona", 1, "343", 75, 302, true,"Barcelona","BAR");
	public static Team team2 = new Team(11, "Madrid", "madrid", 99, "madrid", 1, "442", 10, 200, true,"Madrid","MAD");
	
	public static string TacticTeam0 = "newTactics/343";
	public static string TacticTeam1 = "newTactics/352";

	/// <summary>
	/// In career and competition scoring, goals_1 belongs to team1, the user's side. EndMatch swaps
	/// the pair when the user is the away team of a fixture.
	/// </summary>
	public static int goals_1 = 0;
	public static int goals_2 = 0;
	
	public static int goals_1_ida = -1;
	public static int goals_2_ida = -1;
	
	/// <summary>
	/// 0 means no shootout result, 1 means team1 won it and 2 means team2 won it, as didWin and
	/// EndMatch read it.
	/// </summary>
	public static int penalty_winner = 0;
	/// <summary>
	/// 0 for a draw or no result, 1 when team1 won, 2 when team2 won.
	/// </summary>
	public static int last_winner = 0;
	
	public static string Difficult = "EASY";
	public static int difficult_num = 0;
	public static string Control = "2BUTTONS";
	
	public static int DurationMinutes = 5;
	
	public static bool competition_random = false;

    // Result
    public static Tactic[] tactics = null;
	public static Team[] teams = null;
	
	public static int[] stats_goals_minutes;
	public static int[] stats_goals_teams;
	public static int[] stats_goals_player;
	
	// Game state
	public static GameScreen lastScreen = GameScreen.MainMenu;
	/// <summary>
	/// Chooses which branch of EndMatch handles the finished match.
	/// </summary>
	public static GameState state = GameState.Friendly;
	public static CompetitionState competition_state = CompetitionState.Menu;
	
	// Story
	public static int type_carrer = 0;
	public static string current_carrer_level = string.Empty;
	public static int current_carrer_level_number = 0;
	public static int carrer_levels_count = 10;
	
	/// <summary>
	/// Holds a scene name: the career level just played, "competition_menu", or "youwinLevel" when
	/// the user wins a competition.
	/// </summary>
	public static string exit_scene = string.Empty;

	public static System.Collections.ArrayList pending_missions = new System.Collections.ArrayList();
	
	public static SqliteDatabase database;
	
	/// <summary>
	/// Used whenever the GamesLeftLimit key has never been written.
	/// </summary>
	public static int default_games_left_limit = 4;
	
	/// <summary>
	/// Only levels 6, 16 and 26 are gated; every other number returns true. A gated level is
	/// unlocked when GLORY_&lt;l&gt;_UNLOCKED decrypts to "1". Failing that, it is unlocked when
	/// DATA_UNLOCK_&lt;l&gt; decrypts to at least three underscore-separated parts that each start
	/// with "1"; "1_1_0" stays locked because its third part starts with 0.
	/// </summary>
	public static bool isLevelUnlocked(int l) {
		bool result = false;
		
		string level_unlocked = string.Empty;
		
		if (l == 6 || l == 16 || l == 26) {
			if (l == 6) {
				level_unlocked = PlayerPrefs.GetString("GLORY_6_UNLOCKED", string.Empty);
			}
			if (l == 16) {
				level_unlocked = PlayerPrefs.GetString("GLORY_16_UNLOCKED", string.Empty);
			}
			if (l == 26) {
				level_unlocked = PlayerPrefs.GetString("GLORY_26_UNLOCKED", string.Empty);
			}
	
			// An absent key comes back as the empty string and is never handed to Decrypt.
			if (level_unlocked != string.Empty) {
				level_unlocked = EncDec.Decrypt(level_unlocked, "YOUR_PREFS_KEY");
				
				if (level_unlocked == "1") {
					result = true;
				}
			}
			
			if (!result) {
				string level_unlocked_data = PlayerPrefs.GetString("DATA_UNLOCK_" + l, string.Empty);
				if (level_unlocked_data != string.Empty) {
					level_unlocked_data = EncDec.Decrypt(level_unlocked_data, "YOUR_PREFS_KEY");
					string[] parts = level_unlocked_data.Split(new string[] { "_" }, StringSplitOptions.None);
					
					if (parts.Length >= 3) {
						if (parts[0].StartsWith("1") && parts[1].StartsWith("1") && parts[2].StartsWith("1")) {
							result = true;
							
							// Caches the unlock under the GLORY key so later calls succeed on the
							// first check.
							PlayerPrefs.SetString("GLORY_" + l + "_UNLOCKED", EncDec.Encrypt("1", "YOUR_PREFS_KEY"));
						}
					}
				}
			}
		} else {
			result = true;
		}
		
		return result;
	}
	
	// Powers
	public static int nPowersAttack = 0;
	public static int nPowersSprint = 0;
	public static int nPowersTackle = 0;
	
	public static int powerShootLevel = 0;
	public static int powerTackleLevel = 0;
	public static int powerSprintLevel = 0;
	
	/// <summary>
	/// An absent count key comes back as "0" and gives a starting stock of 5. Any other value is
	/// decrypted and parsed, and int.Parse throws if the decrypted text is not an integer. Levels
	/// default to 1.
	/// </summary>
	public static void LoadPowerNum() {
		
		string powerEncrypted = PlayerPrefs.GetString("POWER_ATTACK_NUM", "0");
		if (powerEncrypted == "0") {
			nPowersAttack = 5;
		}
		else {
			nPowersAttack = int.Parse(EncDec.Decrypt(powerEncrypted, "YOUR_PREFS_KEY"));
		}
		
		powerEncrypted = PlayerPrefs.GetString("POWER_SPRINT_NUM", "0");
		if (powerEncrypted == "0") {
			nPowersSprint = 5;
		}
		else {
			nPowersSprint = int.Parse(EncDec.Decrypt(powerEncrypted, "YOUR_PREFS_KEY"));
		}
		
		powerEncrypted = PlayerPrefs.GetString("POWER_TACKLE_NUM", "0");
		if (powerEncrypted == "0") {
			nPowersTackle = 5;
		}
		else {
			nPowersTackle = int.Parse(EncDec.Decrypt(powerEncrypted, "YOUR_PREFS_KEY"));
		}
		
		powerShootLevel = PlayerPrefsEncrypted.GetInt("POWER_SHOOT_LEVEL",1);
		powerTackleLevel = PlayerPrefsEncrypted.GetInt("POWER_TACKLE_LEVEL",1);
		powerSprintLevel = PlayerPrefsEncrypted.GetInt("POWER_SPRINT_LEVEL",1);
		
	}
	
	/// <summary>
	/// Type codes are "A" for shot, "D" for tackle and "M" for sprint. The result is clamped to 1
	/// to 3, so a level-3 power given +1 stays at 3. An unknown code changes nothing but still
	/// saves.
	/// </summary>
	public static void ModifyPowerLevel(string _type, int _num) {
		
		if (_type == "A") {
			powerShootLevel += _num;
			powerShootLevel = Mathf.Clamp(powerShootLevel,1,3);
		}
		else if (_type == "D") {
			powerTackleLevel += _num;
			powerTackleLevel = Mathf.Clamp(powerTackleLevel,1,3);
		}
		else if (_type == "M") {
			powerSprintLevel += _num;
			powerSprintLevel = Mathf.Clamp(powerSprintLevel,1,3);
		}
		
		SavePowerLevel();
	}
	
	/// <summary>
	/// Uses up one power of the given type. It returns false and writes nothing when that stock is
	/// already 0 or the code is unknown.
	/// </summary>
	public static bool SellPower(string _type) {
		
		bool result = false;
		
		if (_type == "A") {
			if (nPowersAttack > 0) {
				nPowersAttack--;
				result = true;
			}
		}
		else if (_type == "D") {
			if (nPowersTackle > 0) {
				nPowersTackle--;
				result = true;
			}
		}
		else if (_type == "M") {
			if (nPowersSprint > 0) {
				nPowersSprint--;
				result = true;
			}
		}
		
		if (result) {
			SavePowerNum();
		}
		
		return result;
	}
	
	/// <summary>
	/// Adds a signed amount and floors the stock at 0, so a stock of 2 given -5 becomes 0. The
	/// result is always saved.
	/// </summary>
	public static void ModifyPowerNum(string _type, int _num) {
		
		if (_type == "A") {
			nPowersAttack += _num;
			nPowersAttack = Mathf.Clamp(nPowersAttack,0,int.MaxValue);
		}
		else if (_type == "D") {
			nPowersTackle += _num;
			nPowersTackle =  Mathf.Clamp(nPowersTackle,0,int.MaxValue);
		}
		else if (_type == "M") {
			nPowersSprint += _num;
			nPowersSprint = Mathf.Clamp(nPowersSprint,0,int.MaxValue);
		}
		
		SavePowerNum();
	}
	
	static void SavePowerLevel() {
		PlayerPrefsEncrypted.SetInt("POWER_SHOOT_LEVEL", powerShootLevel);
		PlayerPrefsEncrypted.SetInt("POWER_TACKLE_LEVEL", powerTackleLevel);
		PlayerPrefsEncrypted.SetInt("POWER_SPRINT_LEVEL", powerSprintLevel);
	}
	
	/// <summary>
	/// Stores each count as an encrypted string under the keys LoadPowerNum reads, then flushes
	/// PlayerPrefs.
	/// </summary>
	static void SavePowerNum() {
		PlayerPrefs.SetString("POWER_ATTACK_NUM", EncDec.Encrypt(nPowersAttack.ToString(), "YOUR_PREFS_KEY"));
		PlayerPrefs.SetString("POWER_SPRINT_NUM", EncDec.Encrypt(nPowersSprint.ToString(), "YOUR_PREFS_KEY"));	
		PlayerPrefs.SetString("POWER_TACKLE_NUM", EncDec.Encrypt(nPowersTackle.ToString(), "YOUR_PREFS_KEY"));
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Returns a scene name built as prefix + time of day + "StadiumLevel", for example
	/// "med_nightStadiumLevel". It also saves the friendly team ids unless the match lasts 1
	/// minute, clears penalty_winner, reports the match and pauses music.
	/// </summary>
	public static string goToPlayMatch(StadiumSize stadium, bool random) {
		if (DurationMinutes != 1 && state == GameState.Friendly) {
			PlayerPrefs.SetInt("friendly_team1", team1.id);
			PlayerPrefs.SetInt("friendly_team2", team2.id);
		}
		
		string stadium_prefix = string.Empty;

		int local_level = 0;
		if (GlobalData.local_team == 1) {
			local_level = team1.level;
		} else {
			local_level = team2.level;
		}
	
		// Random.Range with int arguments excludes the maximum, so hour is 0 to 6.
		int hour = UnityEngine.Random.Range(0, 7);
		if (random) {
			// Levels below 75, and Regular or Medium stadiums, get "med_". Levels 75 to 84, and
			// Big stadiums, get no prefix. Level 85 and up, and any other size, get "full_" with
			// hour cut to 0 or 1, which means day or night.
			if (local_level < 65) {
				stadium_prefix = "med_";
			} else {
				if (local_level < 75) {
					stadium_prefix = "med_";
				} else {
					if (local_level < 85) {
						stadium_prefix = string.Empty;
					} else {
						hour = hour % 2;
						stadium_prefix = "full_";
					}
				}
			}
		} else {

			if (stadium == StadiumSize.Little) {
				stadium_prefix = "med_";
			} else {
				if (stadium == StadiumSize.Medium) {
					stadium_prefix = "med_";
				} else {
					if (stadium == StadiumSize.Big) {
						stadium_prefix = string.Empty;
					} else {
						hour = hour % 2;
						stadium_prefix = "full_";
					}
				}
			}
		}
		
		// The "full_" scenes need a screen at least 1900 pixels wide. Narrower screens fall back
		// to the unprefixed scene and roll a new hour, so rain and dawn become possible again.
		if ((stadium_prefix == "full_") && (Screen.width < 1900)) {
			stadium_prefix = string.Empty;
			hour = UnityEngine.Random.Range(0, 7);
		}
		
		string select_hour = "day";
		// Hours 0 and 4 give day, 1 and 5 night, 2 and 6 dawn, and 3 rain. A fixed Big stadium
		// with hour 5 yields "nightStadiumLevel".
		switch (hour) {
			case 0:
			case 4:
				select_hour = "day";
				break;
			case 1:
			case 5:
				select_hour = "night";
				break;
			case 3:
				select_hour = "rain";
				break;
			case 2:
			case 6:
				select_hour = "dawn";
				break;
			default:
				select_hour = "day";
				break;
		}
		
		penalty_winner = 0;
		
		mobileIntegration.trackMatchPlayedEvent(state.ToString(), 0);
		
		MusicSingleton.pauseMusic();
		
		return (stadium_prefix + select_hour + "StadiumLevel");
	}
	
	// Career
	
	private static bool didWin()
	{
		bool didWin = false;
		// A draw in a career level with a shootout is decided by penalty_winner, where 1 means the
		// user won. Any other draw counts as not won.
		if (goals_1 == goals_2 && CareerConfig.career_penalty_shootout) {
			if (GlobalData.penalty_winner == 1) {
				didWin = true;
			} else if (GlobalData.penalty_winner == 2) {
				didWin = false;
			}
		} else if (GlobalData.goals_1 > GlobalData.goals_2) {
			didWin = true;
		}
		
		return didWin;
	}
	
	/// <summary>
	/// Tests one career condition on team1's figures. left returns how many more are needed toward
	/// x_success, or -1 when the condition is not counted. For a player goal condition with
	/// x_success 3 and a player who has scored 1, left is 2 and the result is false.
	/// </summary>
	public static bool CheckMission(CareerSuccessConditions mission, int x_success, int id_player_success, out int left) {
		
		switch (mission) {
			case CareerSuccessConditions.Win:
				left = -1;
				return didWin();
			case CareerSuccessConditions.PlayerScoreXGoalsAndWin:
				foreach(Player p in team1.players) {
					if (p.id == id_player_success) {
						// left is assigned only when the player id is found. If it is never found,
						// the loop ends and left falls through to -1.
						left = x_success - p.goals;
					}
					
					if (p.id == id_player_success && p.goals >= x_success && didWin()) {
						left = 0;
						return true;
					}
				}
				break;
			case CareerSuccessConditions.PlayerScoreXGoals:
				foreach(Player p in team1.players) {
					if (p.id == id_player_success) {
						left = x_success - p.goals;
					}
					
					if (p.id == id_player_success && p.goals >= x_success) {
						left = 0;
						return true;
					}
				}
				break;
			case CareerSuccessConditions.NoCards:
				int cards = 0;
				foreach(Player p in team1.players) {
					// The _init values hold the cards each player had before the match, so only
					// cards from this match count.
					cards += (p.yellow_cards - p.yellow_cards_init);
					cards += (p.red_cards - p.red_cards_init);
				}
				left = -1;
				if (cards == 0) {
					return true;
				}
				break;
			case CareerSuccessConditions.NoRedCards:
				int red_cards = 0;
				foreach(Player p in team1.players) {
					red_cards += (p.red_cards - p.red_cards_init);
				}
				left = -1;
				if (red_cards == 0) {
					return true;
				}
				break;
			case CareerSuccessConditions.NoYellowCards:
				int yellow_cards = 0;
				foreach(Player p in team1.players) {
					yellow_cards += (p.yellow_cards - p.yellow_cards_init);
				}
				left = -1;
				if (yellow_cards == 0) {
					return true;
				}
				break;
			case CareerSuccessConditions.NoGoalsAgainst:
				left = -1;
				// Goals up to CareerConfig.goals_offset_2 do not count against the user.
				if ((goals_2 - CareerConfig.goals_offset_2) == 0) {
					return true;
				}
				break;
			case CareerSuccessConditions.GetLessThanXGoals:
				left = -1;
				return (goals_2 < x_success);
			case CareerSuccessConditions.DoXCompletePasses:
				left = x_success - team1.successfullPasses;
				return (team1.successfullPasses >= x_success);
			case CareerSuccessConditions.DoXShoots:
				left = x_success - team1.totalShots;
				return (team1.totalShots >= x_success);
			case CareerSuccessConditions.DoXGoalShoots:
				left = x_success - team1.gateShots;
				return (team1.gateShots >= x_success);
			case CareerSuccessConditions.DefendXRivalShoots:
				left = -1;
				return (team2.totalShots <= x_success);
			case CareerSuccessConditions.DefendXRivalGoalShoots:
				left = -1;
				return (team2.gateShots <= x_success); 
			case CareerSuccessConditions.GetXPercentOfGoalShoots:
				left = -1;
				// With no shots the ratio is not computed and the condition fails. For 3 on target
				// out of 7 shots, 42.86 rounds to 43 and meets an x_success of 40.
				if (team1.totalShots > 0) {
					return (Mathf.RoundToInt(((float)team1.gateShots / team1.totalShots) * 100) >= x_success);
				}
				break;
			case CareerSuccessConditions.WinBallPossession:
				left = -1;
				return (team1.possession > team2.possession);
			case CareerSuccessConditions.GetXPercentOfPossession:
				left = -1;
				return (team1.possession >= x_success);
			case CareerSuccessConditions.WinGameByXGoals:
				left = -1;
				return (didWin()  && ((goals_1 - goals_2) >= x_success));
			case CareerSuccessConditions.ScoreXOrMoreGoals:
				// With an offset of 1, 4 goals and x_success 2, the user has 3 countable goals, so
				// left is -1 and the condition holds. left goes negative once the target is
				// passed.
				left = x_success - (goals_1 - CareerConfig.goals_offset_1);
				return ((goals_1 - CareerConfig.goals_offset_1) >= x_success);
		}
		
		// Reached after any break and for condition values no case handles.
		left = -1;
		return false;
	}
	
	/// <summary>
	/// goBack is true when called from EndMatch, and only then are stars saved, type_carrer set and
	/// a scene loaded. When goBack is false, type_carrer keeps its last value, so stars 2 and 3 are
	/// counted only if an earlier call left it at 1.
	/// </summary>
	public static void checkCareerSuccess(bool goBack = true) {
		int i = 0;
		
		Mission1_ok = false;
		Mission2_ok = false;
		Mission3_ok = false;
 
		// A career draw that still needs a shootout loads the penalty scene and returns without
		// scoring any mission.
		if (goBack && goals_1 == goals_2 && CareerConfig.career_penalty_shootout && penalty_winner == 0) {
			Application.LoadLevel("PenaltiesLevel");
			return;
		}
		
		int left;
		
		if (CheckMission(CareerConfig.career_success_condition, CareerConfig.x_success_condition, CareerConfig.id_player_success_condition, out left)) {
			Mission1_ok = true;
			if (goBack) {
				type_carrer = 1;
			}
			i++;
		} else {
			if (goBack) {
				type_carrer = 2;
			}
		}
			
		if (CheckMission(CareerConfig.star2_condition, CareerConfig.x_star2_condition, CareerConfig.id_star2_success_condition, out left)) {
			Mission2_ok = true;
			if (type_carrer == 1) {
				i++;
			}
		}
		if (CheckMission(CareerConfig.star3_condition, CareerConfig.x_star3_condition, CareerConfig.id_star3_success_condition, out left)) {
			Mission3_ok = true;
			if (type_carrer == 1) {
				i++;
			}
		}
		
		// Ranges from 0 to 3. If the main condition and the third star pass but the second fails,
		// the count is 2. A failed main condition always gives 0.
		currentGloryStars = i;
		
		// Gestionamos los stars del nivel
		if (goBack && type_carrer == 1) {
			string level_stars = current_carrer_level + "_stars";
			int num_stars = 0;
			
			string stars = PlayerPrefs.GetString(level_stars, string.Empty);
			if (stars != string.Empty) {
				num_stars = int.Parse(EncDec.Decrypt(stars, "YOUR_STARS_KEY"));
			}
			
			if (currentGloryStars > num_stars) {
				PlayerPrefs.SetString(level_stars, EncDec.Encrypt(currentGloryStars.ToString(), "YOUR_STARS_KEY"));
			}
		}
		
		// Grabamos con que tipo de resultado jugamos
		if (type_carrer == 1 && goBack) {
			// Marks the level as completed. The Save call here also flushes the star write above.
			PlayerPrefs.SetInt("career_level_" + current_carrer_level, 1);
			PlayerPrefs.Save();	
		}

		if (goBack) {
			// Without scenes for the outcome, the player sees the match result and then the career
			// map. Otherwise exit_scene records the level and the interstitial goes on to
			// RoadToGloryLevel.
			if ((type_carrer == 1 && !CareerConfig.has_scenes_success) ||
				(type_carrer == 2 && !CareerConfig.has_scenes_failure)) {
				goToInterstital(GameScreen.MatchResult, GameScreen.RoadToGloryMap, string.Empty);
				return;
			}
			
			exit_scene = current_carrer_level;
			goToInterstital(GameScreen.RoadToGloryLevel, string.Empty);
		}
	}
	
	public static int currentGloryStars = 0;

	public static string getUrlFull() {
		if (isAmazon) {
			return amazon_url_full;
		}
		return url_android_full;
	}

	/// <summary>
	/// The lite build returns the lite store link and the full build returns the full one. The
	/// isAmazon flag picks which store's link is used in both cases.
	/// </summary>
	public static string getUrlCurrent() {
		if (isLite) {
			if (isAmazon) {
				return amazon_url_lite;
			}
			return url_android_lite;
		} else {
			return getUrlFull();
		}
	}

	public static void goToAppStore()
	{
		Application.OpenURL(getUrlFull());
	}
	
	public static void dump()
	{
	}
	
	// State functions
	public static void goToInterstital(GameScreen next, string msg)
	{
		goToInterstital(GameScreen.MatchResult, next, msg);
	}
	
	/// <summary>
	/// The statics are set before LoadLevel so they are already in place when the "loading" scene
	/// starts.
	/// </summary>
	public static void goToInterstital(GameScreen now, GameScreen next, string msg)
	{
		sceneToLoad = "mainmenu";
		
		nextScene = next;
		default_screen = now;
		Application.LoadLevel("loading");
	}
	
	/// <summary>
	/// Clears both arrays and sets the round back to 0. Call it before a new shootout.
	/// </summary>
	public static void resetPenaltyStats() {
		team0PenaltyResult = new int[5];
		team1PenaltyResult = new int[5];
		penaltyRonda = 0;
	}
	
	/// <summary>
	/// Writes the last kick (penaltyGoal) into the first empty slot of the kicking team. When team
	/// 0 has filled all five slots, both arrays are cleared and penaltyRonda rises, so team 0 must
	/// take the first kick of each pair. For example, team 0 full at [1,-1,1,1,1] kicking again
	/// gives zeroed arrays, round 1, and the new kick in slot 0.
	/// </summary>
	public static void updatePenaltyStatus(int idTeam) {
		int i = 0;
		bool next = false;
		if (idTeam == 0) {
			while (i != 5 && !next) {
				if (team0PenaltyResult[i] == 0) {
					next = true;
				}
				else {
					i++;
				}
			}
			
			if (i == 5) {
				i = 0;
				team0PenaltyResult = new int[5];
				team1PenaltyResult = new int[5];
				penaltyRonda++;
			}
			
			team0PenaltyResult[i] = penaltyGoal ? 1 : -1;
		}
		else {
			while (i != 5 && !next) {
				if (team1PenaltyResult[i] == 0) {
					next = true;
				}
				else {
					i++;
				}
			}
			
			// When team 1's slots are full, slot 0 is written again and the round rises without
			// clearing team 0's array.
			if (i == 5) {
				i = 0;
				penaltyRonda++;
			}
			
			team1PenaltyResult[i] = penaltyGoal ? 1 : -1;
		}
	}
	
	/// <summary>
	/// Returns {team 0 goals, team 1 goals} counted over the current five slots only. Goals from
	/// before a sudden-death reset are not included.
	/// </summary>
	public static int[] getPenaltyResult() {
		int t0 = 0;
		int t1 = 0;
		for (int i = 0; i < 5; i++) {
			t0 += (team0PenaltyResult[i] == 1 ? 1 : 0);
			t1 += (team1PenaltyResult[i] == 1 ? 1 : 0);
		}
		
		return new int[]{t0, t1};
	}
	
	/// <summary>
	/// Returns 0 when team 0 has won, 1 when team 1 has won and -1 while the shootout is undecided.
	/// Slots are checked in kick order, and the counts already include slot i when the checks run.
	/// </summary>
	public static int checkPenaltyResult() {
		int t0 = 0;
		int t1 = 0;
		
		for (int i = 0; i < 5; i++) {
			t0 += (team0PenaltyResult[i] == 1 ? 1 : 0);
			t1 += (team1PenaltyResult[i] == 1 ? 1 : 0);
			
			if ((team0PenaltyResult[i] == 0) && (penaltyRonda == 0)) {
				// During the first five kicks, team 0 kicks next at slot i, so each side has 5 - i
				// kicks left. After three kicks each, a 3-0 lead beats 0 + 2 and team 0 has won.
				if (t0 > (t1 + (5 - i))) {
					return 0;
				}
				else if (t1 > (t0 + (5 - i))) {
					return 1;
				}
				return -1;
			}
			else if ((team0PenaltyResult[i] == 0) && (penaltyRonda > 0)) {
				// In sudden death, reaching team 0's empty slot means the pair before it is
				// complete. Unequal counts decide the shootout; equal counts fall through.
				if (t0 > t1) {
					return 0;
				}
				else if (t1 > t0) {
					return 1;
				}
			}
			
			if (i == 4 && team1PenaltyResult[i] != 0) {
				if (t0 > t1) {
					return 0;
				}
				else if (t1 > t0) {
					return 1;
				}
				return -1;
			}
			
			// Here team 0 has taken slot i but team 1 has not, so team 0 has 4 - i kicks left.
			// With team 0 at 0 goals from four kicks and team 1 at 3 from three, i is 3 and 3 > 0
			// + 1, so team 1 has won.
			if ((team1PenaltyResult[i] == 0) && (penaltyRonda == 0)) {
				if (t0 > (t1 + (5 - i))) {
					return 0;
				}
				else if (t1 > (t0 + (4 - i))) {
					return 1;
				}
				return -1;
			}
			else if (team1PenaltyResult[i] == 0) {
				return -1;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Recomputes the checksum from the stored seed and balance, and zeroes the balance in memory
	/// when it differs from SystemCHK. On a fresh install the check also fails, which gives the
	/// same 0.
	/// </summary>
	public static void loadGoldenBalls() {
		golden_balls = PlayerPrefs.GetInt("GoldenBalls", 0);
		
		string chk = PlayerPrefs.GetString("SystemCHK", string.Empty);
		string verify = calculateGoldenBallsChecksum(golden_balls);
		
		if (verify != chk) {
			golden_balls = 0;
		}
	}
	
	/// <summary>
	/// A new random seed between 1000 and 999999 is saved before the checksum is computed, because
	/// calculateGoldenBallsChecksum reads the seed back from PlayerPrefs. A negative gb spends
	/// coins; spending goes through substractGoldenBalls, which checks the balance first.
	/// </summary>
	public static void addGoldenBalls(int gb) {
		golden_balls += gb;
		
		System.Random r = new System.Random();
		string current_seed = string.Empty + r.Next(1000, 1000000);
		PlayerPrefs.SetString("SystemSeed", string.Empty + current_seed);
		
		PlayerPrefs.SetString("SystemCHK", calculateGoldenBallsChecksum(golden_balls));
		PlayerPrefs.SetInt("GoldenBalls", golden_balls);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Joins the fixed markers, the stored seed (or a fixed default when none is stored), the count
	/// and secret_key, then encodes the UTF-8 bytes as Base64.
	/// </summary>
	static string calculateGoldenBallsChecksum(int num_gb) {
		string current_seed = PlayerPrefs.GetString("SystemSeed", "seeeeed");
		byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(("-#$%" + current_seed) + num_gb + "-#$%" + secret_key);
        string returnValue = System.Convert.ToBase64String(bytesToEncode);
		return returnValue;
	}
	
	/// <summary>
	/// Returns false and changes nothing when the balance is too low, so a balance of 100 cannot
	/// pay 150. Otherwise it reports the spend and deducts through addGoldenBalls.
	/// </summary>
	public static bool substractGoldenBalls(int gb, string label) {
		if (golden_balls < gb) {
			return false;
		}
		
		mobileIntegration.trackCoinsSpendEvent(string.Empty, gb);
		
		addGoldenBalls(-gb);
		return true;
	}
	
	/// <summary>
	/// Simulates a match result for team1 and team2. Each team's tier is (level - 70) / 10 + 1 with
	/// integer division, clamped to 1 to 3, and its goals are random.Next((tier + 1) * 2) plus its
	/// offset. Level 85 gives tier 2 and 0 to 5 goals; level 60 gives tier 1 (from 0) and 0 to 3
	/// goals; level 99 gives tier 3 and 0 to 7 goals.
	/// </summary>
	public static void playMatchRandomResultado(int offset1, int offset2) {
		System.Random random = new System.Random();
		
		int l1 = (team1.level - 70) / 10 + 1;
		
		if (l1 < 1) l1 = 1;
		if (l1 > 3) l1 = 3;
		
		int l2 = (team2.level - 70) / 10 + 1;
		
		if (l2 < 1) l2 = 1;
		if (l2 > 3) l2 = 3;
		
		goals_1 = random.Next((l1+1)*2) + offset1;
		goals_2 = random.Next((l2+1)*2) + offset2;
		
		if (goals_1 == goals_2) {
			// A drawn result gets a shootout winner of 1 or 2 at random.
			penalty_winner = (random.Next(2) + 1);
		}
		
		// Each team needs at least ten players. Goals go only to indices 0 to 9, and any offset
		// goals are handed out to players too.
		for (int i = 0; i < 10; i++) {
			team1.players[i].goals = 0;
			team2.players[i].goals = 0;
		}
		
		for (int i = 0; i < GlobalData.goals_1; i++) {
			int m = random.Next(10);
			team1.players[m].goals++;
		}
		
		for (int i = 0; i < GlobalData.goals_2; i++) {
			int m = random.Next(10);
			team2.players[m].goals++;		
		}
		
		for (int i = 0; i < 10; i++) {
			team1.players[i].assists += random.Next(8);
			team2.players[i].assists += random.Next(8);
		
			// Each player has a 1 in 100 chance of a red card and 9 in 100 of a yellow (draws 1 to
			// 9), and never both.
			int card_draw = random.Next(100);
			if (card_draw < 1) {
				team1.players[i].red_cards++;
			} else {
				if (card_draw < 10) {
					team1.players[i].yellow_cards++;
				}
			}
		
			card_draw = random.Next(100);
			if (card_draw < 1) {
				team2.players[i].red_cards++;
			} else {
				if (card_draw < 10) {
					team2.players[i].yellow_cards++;
				}
			}
		}
	}
	
	public static void EndMatch() {
		bool match_played_ok = false;
		
		last_winner = 0;
		
		// Evento de partido jugado
		
		if (state == GameState.Friendly || state == GameState.Tutorial || state == GameState.Penalties || state == GameState.SpecialMatch) {
			mobileIntegration.trackGameResultEvent(Difficult, goals_1, goals_2);
			
			if (goals_1 > goals_2) {
				last_winner = 1;
			} else {
				if (goals_2 > goals_1) {
					last_winner = 2;
				} else {
					last_winner = 0;
				}
			}

			dump();
			default_screen = GameScreen.MatchResult;
			goToInterstital(GameScreen.MainMenu, string.Empty);
			return;
		} else if (state == GameState.OnlineChallenge) {
			mobileIntegration.trackGameResultEvent(Difficult, goals_1, goals_2);
			default_screen = GameScreen.MatchResult;
            goToInterstital(GameScreen.OnlineRanking, string.Empty);
        } else if (state == GameState.Career) {
			// Sets currentGloryStars, which is then reported.
			checkCareerSuccess();
			mobileIntegration.trackGameCareerLevelEvent(current_carrer_level, currentGloryStars);
			dump();
		} else if (state == GameState.Competition) {
			exit_scene = "competition_menu";
			
			Match user_match = null;
			Competition last_competition = null;
			
			// Run once per matchday, before this match's player stats are saved: injury counters
			// tick down, and players who served a sanction have it and their cards cleared.
			database.ExecuteNonQuery("update players_stats set injured=injured-1 where id_saved_game=" +
				GlobalData.currentcompetition.id + " and injured>0;");
			
			database.ExecuteNonQuery("update players_stats set sanction=0,red_cards=0,yellow_cards=0 where id_saved_game=" +
				GlobalData.currentcompetition.id + " and sanction>0;");
			
			// Loads the unplayed fixtures of the current matchday. The competition of the first
			// fixture is used for all of them.
			DataTable dtMatches = database.ExecuteQuery("select * from matches where id_saved_game=" +
				GlobalData.currentcompetition.id + " and data=" + GlobalData.currentcompetition.data +
				" and played=0 order by eliminatoria,round,id;");
			
			Match[] matches = new Match[dtMatches.Rows.Count];
			int iMatches = 0;
			
			if (dtMatches.Rows.Count > 0) {
				last_competition = Competition.getByPK(database, int.Parse(dtMatches.Rows[0]["id_competition"]),
					GlobalData.currentcompetition.id);
				
				foreach (DataRow drMatch in dtMatches.Rows) {
					Match match = Match.loadMatch(drMatch);

					matches[iMatches] = match;
					iMatches++;
					
					// Runs before this fixture is written. It returns early with the injury and
					// sanction updates, and any fixtures handled earlier in the loop, already
					// saved, while the round and matchday counters stay unchanged.
					if (penalty_winner == 0 &&
							last_competition.pasarDeRonda(last_competition.round + 1) &&
							match.irAPenaltis(database, currentcompetition.user_team, last_competition.fase,
								last_competition.away_home_cup, goals_1, goals_2)) {
						Application.LoadLevel("PenaltiesLevel");
						return;
					}
					
					// A fixture with a team id of 0 is always simulated, even when the user's team
					// is in it.
					if ((match.id_team_1 == 0) || (match.id_team_2 == 0)) {
						match.playRandomMatch(database);
					} else if (match.id_team_1 == currentcompetition.user_team) {
						match_played_ok = true;
						
						user_match = match;
						
						match.goals_1 = goals_1;
						match.goals_2 = goals_2;
						match.penalty_winner = penalty_winner;
						match.played = 1;
						match.update(database);
						
						if (match.goals_1 > match.goals_2) {
							if (match.goals_1 - match.goals_2 >= 4 && match.goals_2 <= 2) {
								int too_good = PlayerPrefs.GetInt("TooGood", 0);
								too_good++;
								PlayerPrefs.SetInt("TooGood", too_good);
								
								if (too_good >= 3) {
									bTooGood = true;
									PlayerPrefs.DeleteKey("TooGood");
								}
							}
						}
						else {
							PlayerPrefs.DeleteKey("TooGood");
						}

						bool isUserLeagueCup = false;
						if (GlobalData.currentcompetition.id_competition == last_competition.id) {
							isUserLeagueCup = true;
						}

						team1.savePlayersStats(database, currentcompetition.id, isUserLeagueCup);
						team2.savePlayersStats(database, currentcompetition.id, isUserLeagueCup);
					} else if (match.id_team_2 == currentcompetition.user_team) {
						match_played_ok = true;

						user_match = match;
						
						// The user is the away side here, so the goals are swapped and the
						// shootout winner mirrored: a penalty_winner of 1 (the user) becomes 2, and
						// 0 (no shootout) stays 0.
						match.goals_2 = goals_1;
						match.goals_1 = goals_2;
						match.penalty_winner = penalty_winner == 0 ? 0 : 3 - penalty_winner;
						match.played = 1;
						match.update(database);
						
						if (match.goals_2 > match.goals_1) {
							if (match.goals_2 - match.goals_1 >= 4 && match.goals_1 <= 2) {
								int too_good = PlayerPrefs.GetInt("TooGood", 0);
								too_good++;
								PlayerPrefs.SetInt("TooGood", too_good);
								
								if (too_good >= 3) {
									bTooGood = true;
									PlayerPrefs.DeleteKey("TooGood");	
								}
							}
						}
						else {
							PlayerPrefs.DeleteKey("TooGood");
						}

						bool isUserLeagueCup = false;
						if (GlobalData.currentcompetition.id_competition == last_competition.id) {
							isUserLeagueCup = true;
						}
						
						team1.savePlayersStats(database, currentcompetition.id, isUserLeagueCup);
						team2.savePlayersStats(database, currentcompetition.id, isUserLeagueCup);
					} else {
						match.playRandomMatch(database);
					}

					// Every fixture of the matchday gets random injuries, whether it was played or
					// simulated.
					match.randomInjures(database);
					
					// fase 1 is the league stage here, where each result updates the group
					// standings.
					if (last_competition.fase == 1) {
						match.procesarResultadoPartido(database, currentcompetition.id, last_competition.id);
					}
				}
				
				// Avanzar de round
				if (last_competition != null) {
					// Advances the round once per matchday, not once per fixture.
					last_competition.round++;
				}

				// Determinamos el resultado del OnePlayer
				if (goals_1 > goals_2) {
					last_winner = 1;
				} else if (goals_2 > goals_1) {
					last_winner = 2;
				} else {
					// A draw keeps the shootout winner only when the competition has more than one
					// group.
					if (penalty_winner != 0 && last_competition.league_groups > 1) {
						last_winner = penalty_winner;
					} else {
						last_winner = 0;
					}
				}
			}
			
			// The matchday moves on even when no fixtures were found.
			currentcompetition.data++;
			
			int match_fase = 1;
			if (last_competition != null) {
				// Taken before fase changes below, so it reflects the stage of the matchday just
				// played and picks the result screen.
				match_fase = last_competition.fase;

				if (last_competition.fase == 1) {
					DataTable dtMatchesInLeague = database.ExecuteQuery("select * from matches where id_saved_game=" +
						GlobalData.currentcompetition.id + " and id_competition=" + last_competition.id + " and played=0;");
					if (dtMatchesInLeague.Rows.Count > 0) {
						// Still matches to play
					} else {
						last_competition.fase++;
						
						// With one group the top team by points, then goals for, then fewest goals
						// against, wins outright. fase 100 marks the competition as finished.
						if (last_competition.league_groups == 1) {
							// One group
							DataTable dtWinner = database.ExecuteQuery("select * from league_groups where id_saved_game=" +
								GlobalData.currentcompetition.id + " and id_competition=" + last_competition.id +
								"  order by points desc, goals_favour desc, goals_against asc limit 1;");
							if (int.Parse(dtWinner.Rows[0]["id_team"]) == GlobalData.currentcompetition.user_team) {
								exit_scene = "youwinLevel";
							}
							
							last_competition.fase = 100;
						} else {
							// Of the multi-group competitions, only id 17 goes on to a knockout;
							// all others finish at fase 100.
							if (last_competition.id == 17) {
								Match.startPartidosGeneration();
								
								int[] teams_group1 = new int[last_competition.league_groups];
								int[] teams_group2 = new int[last_competition.league_groups];
								
								for (int i = 0; i < last_competition.league_groups; i++) {
									// Takes the top two of each group, so every group needs at
									// least two rows.
									DataTable dtLeagueWinners = database.ExecuteQuery("select * from league_groups where group_number=" +
										i + " and id_saved_game=" + GlobalData.currentcompetition.id + " and id_competition=" + last_competition.id +
										" order by points desc, goals_favour desc, goals_against asc limit 2;");
									
									teams_group1[i] = int.Parse(dtLeagueWinners.Rows[0]["id_team"]);
									teams_group2[i] = int.Parse(dtLeagueWinners.Rows[1]["id_team"]);
								}
								
								// The user's own competition continues at the current matchday;
								// other competitions are scheduled 5 matchdays later.
								int current_data = (GlobalData.currentcompetition.id_competition == last_competition.id ?
										GlobalData.currentcompetition.data : GlobalData.currentcompetition.data + 5);
								
								for (int g = 0; g < last_competition.league_groups; g++) {
									// Group winners meet the runner-up of the paired group: g 0
									// with group 1, g 1 with group 0, g 2 with group 3, g 3 with
									// group 2. This needs an even number of groups.
									Match.generarPartido(teams_group1[g], teams_group2[g / 2 * 2 + 1 - g % 2],
										last_competition.round, 0, GlobalData.currentcompetition.id,
										last_competition.id, true, current_data, g);
									
									// For two-legged ties, the second leg swaps home sides, takes
									// round + 1 and is dated two matchdays later.
									if (last_competition.esEliminatoriIdaYVuelta()) {
										Match.generarPartido(teams_group2[g / 2 * 2 + 1 - g % 2], teams_group1[g],
											last_competition.round + 1, 0, GlobalData.currentcompetition.id,
											last_competition.id, true, current_data + 2, g);
									}
								}
								
								Match.insertarPartidos(database);
							} else {
								last_competition.fase = 100;
							}
						}
					}
				} else if (last_competition.pasarDeRonda(last_competition.round)) {
					dtMatches = database.ExecuteQuery("select * from matches where id_saved_game=" +
						GlobalData.currentcompetition.id + " and data=" + (GlobalData.currentcompetition.data - 1) +
						"  order by eliminatoria,round,id;");
					int[] winners = new int[dtMatches.Rows.Count];
					int iWinners = 0;
					bool match_ida_vuelta = last_competition.esEliminatoriIdaYVuelta();
					
					foreach (DataRow drLastMatch in dtMatches.Rows) {
						Match last_match = Match.loadMatch(drLastMatch);
						int winner_team = 0;
						
						if (match_ida_vuelta) {
							winner_team = last_match.getGanadorEliminatoria(database);
						} else {
							winner_team = last_match.getGanador();
						}
						
						// A tie involving team1 or team2 replaces the last_winner worked out from
						// goals above.
						if (winner_team == GlobalData.team1.id) {
							last_winner = 1;
						} else if (winner_team == GlobalData.team2.id) {
							last_winner = 2;
						}
						
						winners[iWinners] = winner_team;
						iWinners ++;
					}
					
					// Eight winners make four ties at the next fase. Two winners make the final at
					// fase 50. match_ida_vuelta is recomputed so the new fase decides whether the
					// next ties get two legs.
					if (winners.Length > 1) {
						if (winners.Length == 2) {
							last_competition.fase = 50; // Final es sin ida ni vuelta
						} else {
							last_competition.fase += 1;
						}
						
						match_ida_vuelta = last_competition.esEliminatoriIdaYVuelta();
						
						Match.startPartidosGeneration();
						
						int current_data = (GlobalData.currentcompetition.id_competition == last_competition.id ?
							GlobalData.currentcompetition.data : GlobalData.currentcompetition.data + 5);
						
						// Adjacent winners in query order are paired: 0 with 1, 2 with 3.
						for (int i = 0; i < winners.Length / 2; i++) {
							Match.generarPartido(winners[i * 2], winners[i * 2 + 1], last_competition.round,
								0, GlobalData.currentcompetition.id, last_competition.id, true, current_data, i);
							
							if (match_ida_vuelta) {
								Match.generarPartido(winners[i * 2 + 1], winners[i * 2], last_competition.round + 1,
									0, GlobalData.currentcompetition.id, last_competition.id, true, current_data + 2, i);
							}
						}
						
						Match.insertarPartidos(database);
					} else {
						// One winner left ends the competition, and the win scene is chosen when
						// it is the user's team.
						if (winners[0] == GlobalData.currentcompetition.user_team) {
							exit_scene = "youwinLevel";
						}
						
						last_competition.fase = 100;
					}
				}
				
				last_competition.update(database);
			}
			
			// Saves the competition, reloads its competitions and advances the round. user_match
			// is null when the user had no fixture this matchday.
			currentcompetition.update(database);
			currentcompetition.loadCompetitions(database);
			
			currentcompetition.nextRound(user_match);
			
			dump();

			// When the user played, the match result is shown before the league or finals screen.
			// Otherwise that screen is both the current and the next one.
			if (match_played_ok) {
				mobileIntegration.trackGameResultEvent(Difficult, goals_1, goals_2);

				if (match_fase == 1) {
					goToInterstital(GameScreen.LeagueResults, string.Empty);
				} else {
					goToInterstital(GameScreen.Finals, string.Empty);
				}
			}
			else {
				if (match_fase == 1) {
					goToInterstital(GameScreen.LeagueResults, GameScreen.LeagueResults, string.Empty);
				} else {
					goToInterstital(GameScreen.Finals, GameScreen.Finals, string.Empty);
				}
			}
		}
	}
	
	/// <summary>
	/// 0 to 3 map to EASY, MEDIUM, HARD and DUMB. Any other value gives "EASY" while difficult_num
	/// keeps the raw value, so 5 gives "EASY" with 5.
	/// </summary>
	public static void setDifficult(int dif) {
		difficult_num = dif;
		
		switch(dif){
			case 0:
				Difficult = "EASY";
				break;
			case 1:
				Difficult = "MEDIUM";
				break;
			case 2:
				Difficult = "HARD";
				break;
			case 3:
				Difficult = "DUMB";
				break;
			default:
				Difficult = "EASY";
				break;
		}
	}
	
	/// <summary>
	/// -1 maps to 1 minute, 0 to 3, 1 to 5, 2 to 10 and 3 to 15; anything else gives 5. A duration
	/// of 1 makes goToPlayMatch skip saving the friendly teams.
	/// </summary>
	public static void setDuration(int dur) {
		switch (dur) {
			case -1: DurationMinutes = 1; break;
			case 0: DurationMinutes = 3; break;
			case 1: DurationMinutes = 5; break;
			case 2: DurationMinutes = 10; break;
			case 3: DurationMinutes = 15; break;
			default: DurationMinutes = 5; break;
		}
	}
	
	/// <summary>
	/// 0 selects "2BUTTONS" and every other value "KIDS".
	/// </summary>
	public static void setControl(int c) {
		if (c == 0) {
			Control = "2BUTTONS";
		} else {
			Control = "KIDS";
		}
	}
	
	public static void setCompetitionRandom(bool rnd) {
		competition_random = rnd;
	}
	
	/// <summary>
	/// Queues the mission, and recreates the list first if it was set to null.
	/// </summary>
	public static void showPopupMission(Missions.Mission mis) {
		if (pending_missions == null) {
			pending_missions = new System.Collections.ArrayList();
		}
		
		pending_missions.Add(mis);
	}
	
	/// <summary>
	/// Walks from the right and puts a comma before every third character, unless that character is
	/// a minus sign. "1234567" becomes "$1,234,567", "-123456" becomes "$-123,456" and an empty
	/// string becomes "$".
	/// </summary>
	public static string formatCurrency(string num) {
		string result = string.Empty;
		
		for(int i = num.Length - 1; i >= 0; i--){
			if (((num.Length - i - 1) % 3 == 0) && ((num.Length - i - 1) > 0) && (num[i] != "-"[0])) {
				result = "," + result;
			}
			
			result = num[i] + result;
		}
		
		result = "$" + result;
		
		return result;
	}
	
	/// <summary>
	/// Sets the cap, fills the credits to it and restarts the refill clock.
	/// </summary>
	public static void setGamesLeftLimit(int num) {
		PlayerPrefs.SetInt("GamesLeftLimit", num);
		PlayerPrefs.SetInt("GamesLeftNum", num);
		PlayerPrefs.SetString("GamesLeftLastTime", System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"));
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Adds credits up to the cap without moving the refill clock.
	/// </summary>
	public static void addGamesLeft(int num) {
		int limit = PlayerPrefs.GetInt("GamesLeftLimit", default_games_left_limit);
		
		int current = PlayerPrefs.GetInt("GamesLeftNum", limit);
		current = Mathf.Min(current + num, limit);
		
		PlayerPrefs.SetInt("GamesLeftNum", current);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Refills to the cap and restarts the refill clock.
	/// </summary>
	public static void addGamesLeft() {
		int limit = PlayerPrefs.GetInt("GamesLeftLimit", default_games_left_limit);
		PlayerPrefs.SetInt("GamesLeftNum", limit);
		PlayerPrefs.SetString("GamesLeftLastTime", System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"));
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Adds one credit per full 30 minutes since the stored time, up to the cap. The clock moves
	/// forward only by the minutes turned into credits, so leftover time carries over. With 1
	/// credit, a cap of 4 and 75 minutes elapsed: 2 credits are added, giving 3, and the clock
	/// moves 60 minutes, keeping 15 minutes. The first call ever just records the current time.
	/// </summary>
	public static int getCurrentGamesLeft() {
		int limit = PlayerPrefs.GetInt("GamesLeftLimit", default_games_left_limit);
		
		string last = PlayerPrefs.GetString("GamesLeftLastTime", string.Empty);
		
		int current = PlayerPrefs.GetInt("GamesLeftNum", limit);
		
		System.DateTime date_last;
		if (last == string.Empty) {
			last = System.DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
			date_last = System.DateTime.Parse(last);
			PlayerPrefs.SetString("GamesLeftLastTime", last);
			PlayerPrefs.Save();
		} else {
			date_last = System.DateTime.Parse(last);
		
			float diff = (float)System.DateTime.Now.Subtract(date_last).TotalMinutes;
			int fracs = (int)Mathf.Floor(diff / 30.0f);
	
			int added = 0;
			if ((current + fracs) > limit) {
				added = limit - current;
				current = limit;
			} else {
				current += fracs;
				added = fracs;
			}
			
			date_last = date_last.AddMinutes(30.0f * added);
			last = date_last.ToString("yyyy-MM-dd H:mm:ss");
			
			PlayerPrefs.SetInt("GamesLeftNum", current);
			PlayerPrefs.SetString("GamesLeftLastTime", last);
			PlayerPrefs.Save();
		}
		
		return current;
	}
	
	/// <summary>
	/// Refreshes the count first so earned refills are counted. When the credits were full, the
	/// clock restarts now, so the next credit comes 30 minutes after this spend. The count never
	/// drops below 0, and running out adds one toward Missions.end_match_count.
	/// </summary>
	public static void spendGameLeft() {
		int current = getCurrentGamesLeft();
		int limit = PlayerPrefs.GetInt("GamesLeftLimit", default_games_left_limit);
		
		if (current >= limit) {
			System.DateTime reset_date = System.DateTime.Now;
			PlayerPrefs.SetString("GamesLeftLastTime", reset_date.ToString("yyyy-MM-dd H:mm:ss"));
		}
		
		current--;
		
		if (current < 0) {
			current = 0;
		}
		
		PlayerPrefs.SetInt("GamesLeftNum", current);
		PlayerPrefs.Save();
		
		if (current < 1) {
			Missions.addMission(Missions.end_match_count, 1);
		}
	}
	
	/// <summary>
	/// Keeps only the characters Char.IsDigit accepts, so "v1.2b" gives "12" and a string with no
	/// digits gives an empty string.
	/// </summary>
	public static string getNumber(string a) {
		string result = string.Empty;
		for (int i = 0; i < a.Length; i++) {
			if (Char.IsDigit(a[i])) {
				result += a[i];
			}
		}
		return result;
	}
}
