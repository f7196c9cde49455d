/*
 * Runs one match scene by linking a native match engine, imported from the StrikerLogic library,
 * to the Unity objects that show it. Start spawns players, keepers, referees, ball and HUD, then
 * sends tactics, difficulty and per-player stats to the engine. Each Update gathers touch and
 * gamepad input, sends it with setInputs, advances the engine with updateState, reads positions
 * and state codes back with getState and applies them in setPuppetsFrame, while a Replay object
 * records every frame for the goal replay. OnGUI turns game state changes into popups, clock,
 * score and pauses, shared through GlobalData.
 */
using UnityEngine;
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour that owns the whole match loop. The integer constants are codes shared with the
/// native engine: the first group is what states[] holds for outfield players, the KEEPER_ group is
/// what it holds for the two keepers (both groups reuse the same numbers, so a value is read by the
/// slot it came from), and the GAME_ group is what getState returns and what result, game_state and
/// currentGameState hold.
/// </summary>
public class Globals : MonoBehaviour
{
	//states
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

	//keeper states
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
	public const int KEEPER_SHORT_JUMP_RIGHT = 13;
	public const int KEEPER_SHORT_JUMP_LEFT = 14;
	public const int KEEPER_TAKE_BALL_FROM_FLOOR = 15;

	//game states
	public const int GAME_START = 0;
	public const int GAME_PLAYING = 1;
	public const int GAME_END = 2;
	public const int GAME_PAUSE = 3;
	public const int GAME_FREEKICK = 4;
	public const int GAME_THROWIN = 5;
	public const int GAME_GOAL = 6;
	public const int GAME_GOALKICK = 7;
	public const int GAME_CORNER = 8;
	public const int GAME_WAITING = 9;
	public const int GAME_FAULT = 10;
	public const int GAME_PENALTY = 11;
	public const int GAME_HALFTIME = 12;
	public const int GAME_OFFSIDE = 13;
	public const int GAME_YELLOW = 14;
	public const int GAME_RED = 15;

	/// <summary>
	/// Last game state code handled by processState; starting at -1 makes the first code from
	/// getState count as a change unless it is -1 itself.
	/// </summary>
	int previousState = -1;

	const int waitingTracker = 0;
	const int waitingMatch = 1;
	const int tryingConnection = 2;
	const int waitingConnection = 3;
	const int signaling = 4;
	const int synchronizing = 5;
	const int testSynch = 6;
	const int onGame = 7;
	const int canNotConectToTracker = 8;
	const int canNotConectToPeer = 9;
	const int Disconected = 10;
	const int socketCreationProblem = 11;
	const int errorWithSignalingTracker = 12;
	const int errorWithSignaling = 13;
	const int errorSynchronizing = 14;

	/// <summary>
	/// HUD controller found in Start; used for score, clock, names, popups, the power button and
	/// the pause panel.
	/// </summary>
	private GUIControllerGame guiGame;

	//POWERUPG TESTING
	public GameObject pass_mark;
	/// <summary>
	/// Single instance of pass_mark created in initScene and moved ahead of the controlled player
	/// while pass is held; pass_mark_time counts seconds held, clamped to 2, and show_pass_mark is
	/// armed only when a pass press begins while the controlled player has the ball.
	/// </summary>
	GameObject pass_mark_instance;
	float pass_mark_time = 0;
	bool show_pass_mark = false;

	public Transform porteriaPalsDreta;
	public Transform porteriaPalsEsq;


	public float updateInterval = 1.0F;
	string overloads = string.Empty;

	public static bool nogui;

	/// <summary>
	/// Frame buffer filled by getState and read by setPuppetsFrame in groups of four floats
	/// (position x, z, then look-at x, z): slots 0-39 local players, 40-43 local keeper, 44-83
	/// visitor players, 84-87 visitor keeper, 88-99 three referees, then 100-102 the ball x, y, z.
	/// </summary>
	float[] positionsAndDirections;
	/// <summary>
	/// State codes from getState, one per character: 0-9 local players, 10 local keeper, 11-20
	/// visitor players, 21 visitor keeper, 22-24 referees.
	/// </summary>
	int[] states;
	/// <summary>
	/// Power-up effect per local slot, -1 meaning none; Update fills slots 0-9 from checkPlayer,
	/// the array is stored with each replay frame, and replay reads slot 20 for the local keeper.
	/// </summary>
	int[] effects;
	float animatorSpeed;

	float inputX;
	float inputY;

	bool shoot;
	bool pass;
	bool was_pass = false;
	bool shoot2;

	Joystick joystick;

	/// <summary>
	/// Game state code from the latest getState call; OnGUI compares it with previousStateOnGUI so
	/// it reacts once per change.
	/// </summary>
	int result;

	bool estiramentsStarted = false;
	bool matchStarted = false;
	int lastResult;
	/// <summary>
	/// Team index (0 local, 1 visitor) that last had the ball according to getPlayerHasBall; it is
	/// kept across frames so the power button can still tell attack from defence while the ball is
	/// loose.
	/// </summary>
	int lastTeamWithBall = -1;

	public GameObject[] tallMidLittle;
	public GameObject gk;
	public GameObject gkVisitor;
	public GameObject refereeGO;

	/// <summary>
	/// Engine index of the local controlled player: 0-9 are outfield players and any other value is
	/// treated as the local keeper. Update refreshes it only during GAME_PLAYING.
	/// </summary>
	public static int player_controlled_id;
	public static int player_controlled_action;
	public static int player_keeper_action;
	/// <summary>
	/// Copy of the latest getState result, static so other classes can read it; setPuppetsFrame
	/// uses it to freeze the ball and shadow at GAME_END.
	/// </summary>
	public static int game_state;

	Transform sostre;

	bool powerup;
	CameraPowerup camera_powerup;
	PowerShootController powerShootC;

	GameObject[] team0Objects;
	AnimationController[] team0Script;
	personalizer auxPersonalizerScript;

	GameObject[] team1Objects;
	AnimationController[] team1Script;

	GameObject[] keeper0Objects;
	AnimationController[] keeper0Script;

	GameObject[] keeper1Objects;
	AnimationController[] keeper1Script;

	GameObject[] refereesObjects;
	AnimationController[] refereesScript;

	GameObject ball;
	Transform subball;
	GameObject ballParticle;
	GameObject ballParticle2;

	GameObject shadowBall;
	GameObject[] arrows;

	Transform keeper0Hands;
	Transform keeper1Hands;

	GameObject individu;

	Vector3 auxV3;
	Vector3 diffV3;

	float last_dist = 0.0f;

	public Texture2D you_win;
	public Texture2D you_lose;
	public Texture2D drawn_match;
	AudioController audioController;

	ShootGUI shootGUI;

	//FPS
	double lastInterval;
	int frames = 0;
	float fps;

	float currentTime;
	MyCamera mycam;

	float milisGUI = 0;
	float milisLib = 0;
	float milisUpdate = 0;
	float milisGUImax = 0;
	float milisLibmax = 0;
	float milisUpdatemax = 0;
	float totalTimeGUI = 0;
	float totalTimeLib = 0;
	float totalTimeUpdate = 0;

	/// <summary>
	/// Set by closeGameLibrary so OnGUI and Update stop calling into the native library once it is
	/// closed; pauseContinueButton clears it.
	/// </summary>
	bool dontCallDLL = false;

	bool gameClosed = false;
	string minutes;
	Rect rect_minutes;
	string seconds;
	Rect rect_seconds;
	Rect rect_two_points;
	Dictionary<string,Texture2D> dictionary;

	/// <summary>
	/// Real-time stamp used by the half-time and end-of-match sequences in OnGUI; after the result
	/// banner is shown it is pushed 1000 s ahead so the banner starts only once.
	/// </summary>
	float timeEndGame = 0;
	/// <summary>
	/// 0 in the first half, 1 in the second; chooses the 45 or 90 minute clock cap, the team index
	/// passed to getEnergy and which porteria transform the first-person shot aims at.
	/// </summary>
	int current_half = 0;

	/// <summary>
	/// Number of further frames for which inputX and inputY are overridden by inputX_fixed and
	/// inputY_fixed; the first-person shot sets it to 4 so the computed direction reaches setInputs
	/// over several frames.
	/// </summary>
	int input_count = 0;
	bool input_fixed = false;
	float inputX_fixed = 0f;
	float inputY_fixed = 0f;

	//joystick border
	public Texture2D joystickBorder;
	Rect joystickBoderRect;
	GUIStyle joystickBorderStyle;

	public GameObject goal;
	/// <summary>
	/// Real-time stamp for the goal banner: processState sets it 1.2 s ahead at a goal and Update
	/// hides the banner once it has passed; after GAME_END, OnGUI counts its 2.7 s and 3 s steps
	/// from it.
	/// </summary>
	float goalTime = 0;

	/// <summary>
	/// Tracks the foul sequence: GAME_FAULT sets 1, a following GAME_FREEKICK moves 1 to 2, and
	/// GAME_PLAYING resets it to 0.
	/// </summary>
	int fingerMode = 0;

	//FREE KICK
	CameraFreekick cameraFreekick;

	//REPLAY SYSTEM
	Replay replaySystem;
	/// <summary>
	/// True while recorded frames are being played back; processState sets it at a goal and
	/// endReplay clears it. While set, the HUD arrow and buttons are suppressed and the arrow
	/// objects are hidden.
	/// </summary>
	public bool replayState = false;
	/// <summary>
	/// Real-time moment the replay starts, 3 s after the goal; 0 means no replay is pending, and
	/// processState schedules a new one only when it is 0.
	/// </summary>
	float replayStartTime;
	/// <summary>
	/// Index of the next recorded frame to play; playback runs while it is below twice
	/// replaySystem.size(), and when it equals size() updateCameraReply switches to the second
	/// replay camera.
	/// </summary>
	int replayCount;
	public GameObject cameraRepeat00;
	public GameObject cameraRepeat01;
	public GameObject cameraRepeat10;
	public GameObject cameraRepeat11;

	//ARROW GUI
	public Texture2D arrowGUITextRight;
	Texture2D arrowGUITextLeft;
	Texture2D arrowGUITextUp;
	Texture2D arrowGUITextDown;
	Rect arrowGUIRect;
	GUIStyle arrowGUIStyle;

	GameObject cameraAux;

	//BUTTONS (PASS/ SHOOT)
	String pass_label;
	String shoot_label;
	String steal_label;
	String taclke_label;
	Rect passGUIRect;
	Rect shotGUIRect;
	GUIStyle passGUIStyle;
	GUIStyle shotGUIStyle;
	Texture2D buttonGUIText;

	Vector2 vector2Buttons;
	Color color2Buttons;

	GameObject pause_menu;

	/// <summary>
	/// Last game state OnGUI reacted to, kept apart from previousState so OnGUI and processState
	/// each see every change once.
	/// </summary>
	int previousStateOnGUI;

	bool freeKickMode = false;
	Rect auxRect;


	/// <summary>
	/// Real-time stamp at which a career objective failed; 0 means not failed. updateCameraReply
	/// ends the match once more than 5 s have passed while a replay is running.
	/// </summary>
	float career_fail_timer = 0;
	float lastTimeAd = 0;
	bool bAdVisible = false;
	int matchTime;

	//REPLAY FX
	public GameObject textgen;
	TextureGen texgen;

	Vector3 guiArrowAux = new Vector3(0, 0, 0);
	public float ballYVel = 0;
	float lastBallY = 0;
	public Transform transition_clash;
	/// <summary>
	/// True while the transition_clash animation is active; it makes repeated calls to
	/// fireTransitionAnim or endTransitionAnim do nothing.
	/// </summary>
	bool fireTransBool;

	float timeStart;
	bool cameraStart;
	GameObject currentReplayCam;

	/// <summary>
	/// False until the first Update, which applies shirts, team names and flags once the players
	/// exist.
	/// </summary>
	bool initialized = false;
	int currentState = -1;

	float fpsTime = 0;
	int fpsFrames = 0;
	float fpsAverage = 0;
	bool fpsOneTime = true;

	//FIRST PERSON SHOOT
	public bool first_person_shoot_active = false;
	/// <summary>
	/// Real-time moment the first-person shot aim phase began; after 3.7 s the shot direction is
	/// computed and sent.
	/// </summary>
	float first_person_shoot_time = 0.0f;
	Vector3 last_ball_position = new Vector3(0, 0, 0);
	bool specialShotDone = false;
	public static bool isFreeKick = false;

	//POPUP
	float lastGoalTime = 0;
	bool lastGoalShow = false;
	bool lastGoalHide = false;
	int lastGoalIDTeam = 0;
	/// <summary>
	/// Index of the player in the last goal or card as the engine reports it; startLastGoal reads a
	/// negative value as an index in the other team.
	/// </summary>
	int lastGoalIDPlayer = 0;
	int lastGoalIDPlayerReal = 0;
	int lastGoalMinute = 0;
	string lastGoalPlayerName;
	int lastGoalType; //0-Goal, 1-Red, 2-Yellow

	/// <summary>
	/// Turns the special tackle on or off for one local player at the given speed; Update sends it
	/// for each local player every frame it runs the input step.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern void setPlayerSpecialTackle(int idTeam, int idPlayer, bool value, float speed);

	/// <summary>
	/// Starts the native match with both tactic files, the online flag, the server address as UTF-8
	/// bytes, difficulty 0-3, camera type, duration in minutes and control type 0-2; initLogic
	/// calls it before any stats or events are sent.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern int init(byte[] tactic0, byte[] tactic1, bool online, byte[] ipServer, int typeOfIA, int cameraType, int minutes, int typeOfControl, bool twoPlayers, bool tutorial);

	[DllImport("StrikerLogic")]
	private static extern void setInputs(float x, float y, bool push, bool push2, bool push3);



	[DllImport("StrikerLogic")]
	private static extern void setInputsPlayer2(float x, float y, bool push, bool push2, bool push3);

	[DllImport("StrikerLogic")]
	private static extern void setDirectionShoot(float x, float y);

	/// <summary>
	/// Advances the native simulation; Update passes the frame time in milliseconds and skips the
	/// call in free-kick mode.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern void updateState(float delta_time);



	/// <summary>
	/// Fills positionsAndDirections and states in the layout setPuppetsFrame reads and returns the
	/// current game state code.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern int getState(float[] positionsAndDirections, int[] states);

	/// <summary>
	/// Match clock in milliseconds: OnGUI divides by 1000 for seconds and startLastGoal by 60000
	/// for minutes.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern int getMatchTime();

	[DllImport("StrikerLogic")]
	private static extern int getOnlineState(float[] positionsAndDirections, int[] states);

	[DllImport("StrikerLogic")]
	private static extern int getOnlineStatus();

	[DllImport("StrikerLogic")]
	private static extern void closeLibrary(bool online);


	[DllImport("StrikerLogic")]
	private static extern int getLocalGoals();

	[DllImport("StrikerLogic")]
	private static extern int getCurrentState();

	[DllImport("StrikerLogic")]
	private static extern int getVisitorGoals();

	[DllImport("StrikerLogic")]
	private static extern int getForceStatus();

	[DllImport("StrikerLogic")]
	private static extern int collisionType();

	/// <summary>
	/// Sends both keepers' hand positions and whether each keeper collided; Update clears both
	/// collision flags right after, so each collision is reported once.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern int setKeepersHandPosition(
		float x0, float y0, float z0,
		float x1, float y1, float z1,
		bool collision0, bool collision1);

	/// <summary>
	/// Called with false when resuming from pause and with true after each replay frame and when a
	/// replay ends.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern void release(bool timeWait);

	[DllImport("StrikerLogic")]
	private static extern bool getControlledHasBall();

	/// <summary>
	/// Returns -1 when nobody has the ball, otherwise team × 100 + index, e.g. 105 decodes to team
	/// 1, index 5.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern int getPlayerHasBall();

	[DllImport("StrikerLogic")]
	private static extern void setMatchTime(int min);


	[DllImport("StrikerLogic")]
	private static extern void setKeeperDefense(int idTeam, float defense);


	[DllImport("StrikerLogic")]
	private static extern void setStatsPlayer(int idTeam, int idPlayer, float speed, float shoot, float defense, float technic, float stamina, float energy);


	[DllImport("StrikerLogic")]
	private static extern float getEnergy(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getTotalShots(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getTotalShotsToGate(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getGoalsPlayer(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getRedCards(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getYellowCards(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getFaults(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getCorners(int idTeam);

	[DllImport("StrikerLogic")]
	private static extern int getOutsides(int idTeam);

	[DllImport("StrikerLogic")]
	private static extern int getTotalPasses(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getSuccessfulPasses(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern int getPossession(int idTeam);

	[DllImport("StrikerLogic")]
	private static extern void getMinuteGoals(int idTeam, int idPlayer, int[] minuteBuffer);

	[DllImport("StrikerLogic")]
	private static extern int getTotalGoals();

	[DllImport("StrikerLogic")]
	private static extern void getGoalsStats(int[] minuteBuffer, int[] teamBuffer, int[] playerBuffer);

	[DllImport("StrikerLogic")]
	private static extern void setSecondPart();

	[DllImport("StrikerLogic")]
	private static extern void setGoal(int idTeam, int idPlayer, int minute);

	[DllImport("StrikerLogic")]
	private static extern void positionEvent(int typeEvent, int teamDidEvent, int xPosEvent, int zPosEvent);

	[DllImport("StrikerLogic")]
	private static extern void setRedCard(int idTeam, int idPlayer);

	[DllImport("StrikerLogic")]
	private static extern void setYellowCard(int idTeam, int idPlayer);

	/// <summary>
	/// Engine index of a team's controlled player; callers treat 0-9 as outfield players and any
	/// other value as that team's keeper.
	/// </summary>
	[DllImport("StrikerLogic")]
	private static extern int getIdPlayerControlled(int idTeam);

	[DllImport("StrikerLogic")]
	private static extern int getPlayerControlledAction();

	[DllImport("StrikerLogic")]
	private static extern int getKeeperAction();

	[DllImport("StrikerLogic")]
	private static extern int getIDTeamLastEvent();

	[DllImport("StrikerLogic")]
	private static extern int getLastNumberYellowCards();



	[DllImport("StrikerLogic")]
	private static extern int fireBall();

	[DllImport("StrikerLogic")]
	private static extern void setOffCards();

	[DllImport("StrikerLogic")]
	private static extern void setFireBoots(int idTeam, int idPlayer, bool boots_with_fire);

	[DllImport("StrikerLogic")]
	private static extern bool isFreeKickMode();

	[DllImport("StrikerLogic")]
	private static extern bool anyOneControllingBall();

	[DllImport("StrikerLogic")]
	private static extern int getCurrentTutorialState();

	[DllImport("StrikerLogic")]
	private static extern bool getClaquetes();

	[DllImport("StrikerLogic")]
	private static extern float getBallDestinationX();

	[DllImport("StrikerLogic")]
	private static extern float getBallDestinationZ();


	[DllImport("StrikerLogic")]
	private static extern bool hasLastWall();

	[DllImport("StrikerLogic")]
	private static extern float getXLastWall();

	[DllImport("StrikerLogic")]
	private static extern float getYLastWall();

	[DllImport("StrikerLogic")]
	private static extern float getZLastWall();

	[DllImport("StrikerLogic")]
	private static extern int getLastWallDirection();

	[DllImport("StrikerLogic")]
	private static extern void setPlayerChargingPower(int idTeam, int idPlayer);

	/// <summary>
	/// Engine state from getCurrentState, updated each frame by SetGameState; previousGameState
	/// holds the value before the last change, not the value from the last frame.
	/// </summary>
	public static int currentGameState = -1;
	public static int previousGameState = -1;

	//Show power button logic
	private bool CheckShowPowerButton()
	{
		// Decides whether the power button is shown for the local controlled player and, on the
		// way, switches that player's current power to fit the situation. It returns false during
		// replay, pause, intro, end of match or a running first-person shot, and when the player
		// has no power-up, no current power, a level under 100 or the G role.
		if (this.replayState || GlobalData.pauseState || GlobalData.introScene || first_person_shoot_active || GlobalData.endGameState)
			return false;

		//Ok lets do it
		bool has_free_slot_location = false;
		bool can_use_power = false;
		Player player = null;
		AnimationController ac;
		// Index 0-9 picks an outfield player; anything else falls back to the local keeper and its
		// animation controller.
		if (player_controlled_id >= 0 && player_controlled_id < 10)
		{
			player = GlobalData.team1.players[player_controlled_id];
			ac = this.team0Script[player_controlled_id];
		}
		else
		{
			player = GlobalData.team1.goalkeeper;
			ac = this.keeper0Script[0];
		}
		if(player == null)
			return false;
		//Lets check our own state
		if(!player.powerup)
			return false;

		if (player.currentPower == -1)
			return false;

		if(player.powerup_level < 100f)
			return false;

		if (player.rol == "G")
			return false;

		// Splits the holder code into team and index, e.g. 7 gives team 0, index 7.
		int player_has_ball = getPlayerHasBall();
		bool hasBall = false;
		bool defending = false;
		if(player_has_ball != -1)
		{
			int aux = player_has_ball / 100;
			int idxPlayer = player_has_ball % 100;
			if(aux != this.lastTeamWithBall)
			{
				this.lastTeamWithBall = aux;
			}


			// A holder index of 20 hides the button before any power is chosen.
			if(idxPlayer == 20)
				return false;
		}

		//Lets check the weapons
		if(this.lastTeamWithBall == 0)
			hasBall = true;
		else if(this.lastTeamWithBall == 1)
			defending = true;

		// Defending (the visitor had the ball last) forces the tackle power for any role; with the
		// ball, roles M and D get speed and role F gets attack. A loose ball keeps the team stored
		// in lastTeamWithBall.
		if(defending && player.currentPower != Player.POWER_DEFENSE_TACKLE)
			player.SetCurrentPower(Player.POWER_DEFENSE_TACKLE);

		if(player.rol == "M" || player.rol == "D")
		{
			if(hasBall && player.currentPower != Player.POWER_SPEED)
				player.SetCurrentPower(Player.POWER_SPEED);
		}

		if(player.rol == "F" && hasBall && player.currentPower != Player.POWER_ATTACK)
			player.SetCurrentPower(Player.POWER_ATTACK);

		//Lets check if we have a power
		if(player.powerup)
		{
			// Usable when the controlled player holds the ball and control power is usable, or the
			// team has the ball and attack is usable, or the team defends and defence is usable.
			bool has_ball = getControlledHasBall();
			if((has_ball && player.power_usable_control) || (hasBall && player.power_usable_attack) || (defending && player.power_usable_defense))
				can_use_power = true;
			else 
				can_use_power = false;
			if(player.powerup_level < 100f)
				has_free_slot_location = false;
			else 
				has_free_slot_location = true;
		}
		//If we don't have the ball and are not using a power we won't be showing it for now
		if(!getControlledHasBall() && player.currentPower == Player.POWER_ATTACK)
			return false;

		if(!can_use_power || !has_free_slot_location)
			return false;
		else
			return true;
	}

	/// <summary>
	/// Handler for the power button. It acts only in GAME_PLAYING and only for outfield indices
	/// 0-9: it flags the animation controller, activates the power on the player and takes one from
	/// the stock matching the current power, A for attack, D for tackle and M for speed.
	/// </summary>
	public void powerPressed()
	{
		//Invalid its not the game state
		if(Globals.game_state != GAME_PLAYING)
			return;

		Player player = null;

		AnimationController ac;
		if (player_controlled_id >= 0 && player_controlled_id < 10)
		{
			player = GlobalData.team1.players[player_controlled_id];
			ac = this.team0Script[player_controlled_id];
		}
		else
		{
			player = GlobalData.team1.goalkeeper;
			ac = this.keeper0Script[0];
		}
		if (player_controlled_id >= 0 && player_controlled_id < 10)
		{	
			ac.setActivatePowerNow(true);
			player.activatePowerup();
			if(player.currentPower == Player.POWER_ATTACK)
				GlobalData.ModifyPowerNum("A", -1);
			if(player.currentPower == Player.POWER_DEFENSE_TACKLE)
				GlobalData.ModifyPowerNum("D", -1);
			if(player.currentPower == Player.POWER_SPEED)
				GlobalData.ModifyPowerNum("M", -1);
		}
	}

	/// <summary>
	/// Sets the animator speed of all twenty outfield players, both keepers and every referee; 0
	/// freezes them behind pause screens and 1 restores normal speed.
	/// </summary>
	private void SetAllCharacterSpeed(float value)
	{
		for (int x=0; x<10; x++)
		{
			team0Script[x].setSpeed(value);
			team1Script[x].setSpeed(value);
		}
		keeper0Script[0].setSpeed(value);
		keeper1Script[0].setSpeed(value);

		for (int x=0; x<refereesScript.Length; x++)
			refereesScript[x].setSpeed(value);
	}

	/// <summary>
	/// Unity calls this on both pausing and resuming the application. On resume it re-applies the
	/// SETTINGS_SOUND preference (1 unpauses the audio listener, 0 keeps it paused); in both cases,
	/// unless a pause or camera preview is already active, it freezes characters, refreshes
	/// statistics and opens the pause panel.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		if (!isPaused)
		{
			int soundOff = PlayerPrefs.GetInt("SETTINGS_SOUND", 1);
			if (soundOff == 1)
				AudioListener.pause = false;
			else if (soundOff == 0)
				AudioListener.pause = true;

		}
		if (GlobalData.pauseState || CameraPreview.is_active)
		{
			return;
		}


		SetAllCharacterSpeed(0);

		GlobalData.pauseState = true;
		updateStatsVars();
		if (joystick != null)
			joystick.Disable();
		guiGame.ShowPause();
	}

	//#UPDATES GOALS
	void updateGoals ()
	{
		// Rebuilds the goal list from the engine: three parallel arrays sized by getTotalGoals
		// hold minute, team and scorer index, then every player's goal count is recounted from
		// zero. Team 0 credits team1, any other team value credits team2, and negative scorer
		// indexes are skipped.
		int goals = Globals.getTotalGoals ();
		GlobalData.stats_goals_minutes = new int[goals];
		GlobalData.stats_goals_teams = new int[goals];
		GlobalData.stats_goals_player = new int[goals];
		Globals.getGoalsStats (GlobalData.stats_goals_minutes, GlobalData.stats_goals_teams, GlobalData.stats_goals_player);

		for (int x=0; x<10; x++) {
			GlobalData.team1.players [x].goals = 0;
			GlobalData.team2.players [x].goals = 0;
		}

		for (int x=0; x<GlobalData.stats_goals_minutes.Length; x++)
		{
			if(GlobalData.stats_goals_teams[x]==0)
			{
				if(GlobalData.stats_goals_player[x]>=0)
					GlobalData.team1.players[GlobalData.stats_goals_player[x]].goals++;
			}
			else
			{
				if(GlobalData.stats_goals_player[x]>=0)
					GlobalData.team2.players[GlobalData.stats_goals_player[x]].goals++;
			}
		}
	}

	/// <summary>
	/// Copies match statistics from the engine into GlobalData. Summed fields are zeroed first so
	/// repeated calls do not double-count; per-player cards are the pre-match count plus the match
	/// count, successful passes become assists and energy becomes stamina. In career mode the
	/// stored goal offsets are added to the engine score, and updateGoals then refreshes the
	/// scorers.
	/// </summary>
	void updateStatsVars()
	{
		//Reset Vars
		GlobalData.team1.faults=0;
		GlobalData.team1.redCards=0;
		GlobalData.team1.yellowCards=0;
		GlobalData.team1.totalShots=0;
		GlobalData.team1.gateShots=0;
		GlobalData.team1.totalPasses=0;
		GlobalData.team1.successfullPasses=0;

		GlobalData.team2.faults=0;
		GlobalData.team2.redCards=0;
		GlobalData.team2.yellowCards=0;
		GlobalData.team2.totalShots=0;
		GlobalData.team2.gateShots=0;
		GlobalData.team2.totalPasses=0;
		GlobalData.team2.successfullPasses=0;

		GlobalData.team1.goals = Globals.getLocalGoals ();
		GlobalData.team1.corners = Globals.getCorners (0);
		GlobalData.team1.outsides = Globals.getOutsides (0);
		GlobalData.team1.possession = Globals.getPossession (0);
		GlobalData.team2.goals = Globals.getVisitorGoals ();
		GlobalData.team2.corners = Globals.getCorners (1);
		GlobalData.team2.outsides = Globals.getOutsides (1);
		GlobalData.team2.possession = Globals.getPossession (1);



		for (int x=0; x<10; x++) {
			GlobalData.team1.faults += Globals.getFaults(0, x);
			var aux = Globals.getRedCards(0, x);
			GlobalData.team1.players[x].red_cards = GlobalData.team1.players[x].red_cards_init + aux;
			GlobalData.team1.redCards += aux;
			aux = Globals.getYellowCards(0, x);
			GlobalData.team1.players[x].yellow_cards = GlobalData.team1.players[x].yellow_cards_init + aux;
			GlobalData.team1.yellowCards += aux;
			GlobalData.team1.players[x].stamina = (int)Globals.getEnergy(0,x);
			GlobalData.team1.totalShots+=Globals.getTotalShots(0,x);
			GlobalData.team1.gateShots+=Globals.getTotalShotsToGate(0,x);
			GlobalData.team1.totalPasses+=Globals.getTotalPasses(0, x);
			GlobalData.team1.players[x].assists = Globals.getSuccessfulPasses(0, x);
			GlobalData.team1.successfullPasses+=GlobalData.team1.players[x].assists;
		}
		for (int x=0; x<10; x++) {
			GlobalData.team2.faults += Globals.getFaults(1, x);
			var aux = Globals.getRedCards(1, x);
			GlobalData.team2.players[x].red_cards = GlobalData.team2.players[x].red_cards_init + aux;
			GlobalData.team2.redCards += aux;
			aux = Globals.getYellowCards(1, x);
			GlobalData.team2.players[x].yellow_cards = GlobalData.team2.players[x].yellow_cards_init + aux;
			GlobalData.team2.yellowCards += aux;
			GlobalData.team2.players[x].stamina = (int)Globals.getEnergy(1,x);
			GlobalData.team2.totalShots+=Globals.getTotalShots(1,x);
			GlobalData.team2.gateShots+=Globals.getTotalShotsToGate(1,x);
			GlobalData.team2.totalPasses+=Globals.getTotalPasses(1, x);
			GlobalData.team2.players[x].assists = Globals.getSuccessfulPasses(1, x);
			GlobalData.team2.successfullPasses+=GlobalData.team2.players[x].assists;
		}

		if(GlobalData.state == GameState.Career)
		{
			GlobalData.team1.goals += CareerConfig.goals_offset_1;
			GlobalData.team2.goals += CareerConfig.goals_offset_2;
		}

		updateGoals();
	}

	void generateTexturesArrowGUI()
	{
		// Builds the up, left and down arrow textures from arrowGUITextRight by swapping and
		// mirroring pixel coordinates; Apply uploads each so GUI can draw it.
		arrowGUITextLeft = new Texture2D(arrowGUITextRight.width, arrowGUITextRight.height);
		arrowGUITextUp = new Texture2D(arrowGUITextRight.width, arrowGUITextRight.height);
		arrowGUITextDown = new Texture2D(arrowGUITextRight.width, arrowGUITextRight.height);

		for(int width=0; width<arrowGUITextRight.height; width++) // Loop over vertical
		{
			for(int height=0; height<arrowGUITextRight.width; height++) // Loop over horizontal
			{
				arrowGUITextUp.SetPixel(width, arrowGUITextRight.height-height, arrowGUITextRight.GetPixel(height, width));
				arrowGUITextLeft.SetPixel(arrowGUITextRight.width-height, width, arrowGUITextRight.GetPixel(height, width));
				arrowGUITextDown.SetPixel(arrowGUITextRight.width-width, height, arrowGUITextRight.GetPixel(height, width));
			}
		}

		arrowGUITextUp.Apply();
		arrowGUITextLeft.Apply();
		arrowGUITextDown.Apply();
		
	}

	/// <summary>
	/// Draws the two on-screen buttons only in 2BUTTONS or KIDS control and not during replay or
	/// free-kick mode. Labels read pass and shoot when the controlled player has the ball and steal
	/// and tackle otherwise; a pressed button is drawn at alpha 0.75 instead of 0.5, and GUI.color
	/// is set back to opaque at the end.
	/// </summary>
	void showGUIButtons()
	{
		if(replayState)
			return;

		if(freeKickMode)
			return;

		if(GlobalData.Control != "2BUTTONS" && GlobalData.Control != "KIDS")
			return;
		
		String passL = string.Empty;
		String shootL = string.Empty;
		
		if(getControlledHasBall()){
			passL= pass_label;
			shootL = shoot_label;	
		}
		else
		{
			passL = steal_label;
			shootL = taclke_label;
		}
		
		if(pass)
			color2Buttons.a = 0.75f;
		else
			color2Buttons.a = 0.5f;
		
		GUI.color = color2Buttons;
		GUI.Label(passGUIRect, passL, passGUIStyle);
		
		if(shoot)
			color2Buttons.a = 0.75f;
		else
			color2Buttons.a = 0.5f;
		
		
		GUI.color = color2Buttons;
		GUI.Label(shotGUIRect, shootL, shotGUIStyle);
		
		color2Buttons.a = 1f;
		GUI.color = color2Buttons;
		
	}

	/// <summary>
	/// Tells ShootGUI whether a shot is being aimed and, when the controlled player's marker is
	/// outside the main camera's view, draws an edge arrow toward it. ShootGUI gets direction 1
	/// when the marker has lower z than the ball and -1 otherwise.
	/// </summary>
	void showGUIArrow()
	{

		if(replayState)
		{
			shootGUI.isShooting(false, arrows[0].transform.position, 1,0);
			return;
		}

		if(arrows == null){
			shootGUI.isShooting(false, arrows[0].transform.position, 1,0);
			return;
		}

		if(!cameraAux.camera.enabled){
			shootGUI.isShooting(false, arrows[0].transform.position, 1,0);
			return;
		}
		
		guiArrowAux = cameraAux.camera.WorldToScreenPoint(arrows[0].transform.position);
		float x = guiArrowAux.x;
		// WorldToScreenPoint gives y growing upward while GUI y grows downward, so it is flipped.
		float y = Screen.height - guiArrowAux.y;

		if(shoot) 
		{
			float dirArrow;
			if(arrows[0].transform.position.z - ball.transform.position.z < 0)
			{
				dirArrow = 1;
			}
			else dirArrow = -1;
			shootGUI.isShooting(true, arrows[0].transform.position, dirArrow,0);
		}
		else 
		{
			float dirArrow = 1;
			shootGUI.isShooting(false, arrows[0].transform.position, dirArrow,0);
		}

		// The side the marker left through picks the texture and pins x or y near that edge, at 2%
		// or 91% of the screen; when it is out on both axes the vertical test runs last, so its
		// texture wins. The arrow is a square 7% of screen height.
		if( guiArrowAux.x < 0 || guiArrowAux.x > cameraAux.camera.pixelWidth || guiArrowAux.y < 0 || guiArrowAux.y > cameraAux.camera.pixelHeight)
		{
			if( guiArrowAux.x < 0)
			{
				arrowGUIStyle.normal.background = arrowGUITextLeft;
				x = 0.02f * Screen.width;
			}
			
			if(guiArrowAux.x > cameraAux.camera.pixelWidth)
			{
				arrowGUIStyle.normal.background = arrowGUITextRight;
				x = 0.91f * Screen.width;
			}
			
			if(guiArrowAux.y < 0)
			{
				arrowGUIStyle.normal.background = arrowGUITextUp;
				y = 0.91f * Screen.height;
			}
			
			if(guiArrowAux.y > cameraAux.camera.pixelHeight)
			{
				arrowGUIStyle.normal.background = arrowGUITextDown;
				y = 0.02f * Screen.height;
			}
			
			arrowGUIRect.x = x;
			arrowGUIRect.y = y;
			arrowGUIRect.height = Screen.height * 0.07f;
			arrowGUIRect.width = Screen.height * 0.07f;
			GUI.Label(arrowGUIRect, string.Empty, arrowGUIStyle);
		}
	}

	/// <summary>
	/// Returns the Player controlled by team 0 (team1 data) or team 1 (team2 data): engine indices
	/// 0-9 map to outfield players, anything else to that team's keeper; any other team number
	/// gives null.
	/// </summary>
	public Player GetControlledPlayer(int team)
	{
		if (team == 0)
		{
			int id = Globals.getIdPlayerControlled(0);
			if (id >= 0 && id <= 9)
			{
				return GlobalData.team1.players[id];
			}
			else
			{
				return GlobalData.team1.goalkeeper;
			}
		}
		else if (team == 1)
		{
			int id = Globals.getIdPlayerControlled(1);
			if (id >= 0 && id <= 9)
			{
				return GlobalData.team2.players[id];
			}
			else
			{
				return GlobalData.team2.goalkeeper;
			}
		}
		return null;
	}

	/// <summary>
	/// Per-frame HUD and state-change handling. After the intro it runs the transition animation
	/// when getClaquetes reports it, then stops if native calls are off or extra time is pending.
	/// Outside pause it draws controls and updates names, stamina, score and clock; it then runs
	/// the end-of-match sequence, or reacts once to each new game state, handles the delayed
	/// half-time pause and forwards pause-menu choices.
	/// </summary>
	void OnGUI ()
	{

		if(GlobalData.introScene)
			return;


		float aux2 = Time.realtimeSinceStartup;
		//SHOW GUI
		if (getClaquetes ()) {
			// Ending first and then firing restarts the transition from its start, since
			// fireTransBool guards each call.
			endTransitionAnim();
			fireTransitionAnim();
		}
		
		if (dontCallDLL || GlobalData.extraTimeState)
			return;

		// Clears the ad flag 10 s of game time after it was set.
		if(Time.time - lastTimeAd > 10 && bAdVisible)
		{
			bAdVisible = false;
		}
		
		
		if (!GlobalData.pauseState) 
		{
			if(GlobalData.Control != "KIDS" && !freeKickMode && !replayState) {
				GUI.Label(joystickBoderRect, string.Empty, joystickBorderStyle);
			}
			showGUIButtons();
			showGUIArrow();

			//HUD
			matchTime = Globals.getMatchTime () / 1000;


			// Stamina defaults to 99 for a keeper; for an outfield player getEnergy gets team
			// index current_half for the local side and 1 - current_half for the visitor, so the
			// indexes swap in the second half. The HUD receives the value divided by 100.
			int controlledId = getIdPlayerControlled(0);
			float stamina_local = 99f;
			String controlled_name;
			if (controlledId >= 0 && controlledId <= 9){
				controlled_name=GlobalData.team1.players[controlledId].name;
				stamina_local = getEnergy(current_half, controlledId);		
			}
			else
				controlled_name = GlobalData.team1.goalkeeper.name;

			guiGame.SetControlledPlayerName (controlled_name, stamina_local/100f);


			controlledId = getIdPlayerControlled(1);
			float stamina_visitor = 99f;
			if (controlledId >= 0 && controlledId <= 9)
			{
				controlled_name=GlobalData.team2.players[controlledId].name;
				stamina_visitor = getEnergy(1-current_half, controlledId);		
			}
			else
				controlled_name = GlobalData.team2.goalkeeper.name;

			guiGame.SetControlledRivalPlayerName (controlled_name, stamina_visitor/100f);


			GlobalData.goals_1 = Globals.getLocalGoals();
			GlobalData.goals_2 = Globals.getVisitorGoals();

			if(GlobalData.state == GameState.Career)
			{
				GlobalData.goals_1 += CareerConfig.goals_offset_1;
				GlobalData.goals_2 += CareerConfig.goals_offset_2;
			}

			if(guiGame !=null)
				guiGame.SetScore(GlobalData.goals_1,GlobalData.goals_2);

			// Clock text from seconds, zero-padded: 125 s gives 02:05. The display is capped at
			// 45:00 in the first half and 90:00 in the second, so 2712 s (45 min 12 s) in the
			// first half shows 45:00.
			int minutesCounter = matchTime/60;
			minutes =  (matchTime/60).ToString();

			if(minutes.Length==1) minutes="0"+minutes;
			seconds =  (matchTime%60).ToString();
			if(seconds.Length==1) seconds="0"+seconds;

			if(current_half==0 && minutesCounter >= 45) {
				minutes="45";
				seconds="00";
			} else if(current_half==1 && minutesCounter >= 90) {
				minutes="90";
				seconds="00";
			}

			if(guiGame !=null)
				guiGame.SetTime(minutes, seconds);
		}




		//ENDGAME
		if (GlobalData.endGameState) 
		{

			//PRIMER MODE FINAL
			if (timeEndGame + 1.5f < Time.realtimeSinceStartup) {

				// 1.5 s after GAME_END the result banner picks win, lose or draw from the
				// displayed score; moving timeEndGame far ahead stops it repeating, the banner
				// hides at 2.7 s, and at 3 s characters freeze, stats refresh and the pause panel
				// opens.
				timeEndGame = Time.realtimeSinceStartup + 1000f;
				goal.transform.renderer.enabled = true;
				if (GlobalData.goals_1 > GlobalData.goals_2)
					goal.transform.renderer.material.mainTexture = you_win;
				else if (GlobalData.goals_1 < GlobalData.goals_2)
					goal.transform.renderer.material.mainTexture = you_lose;
				else goal.transform.renderer.material.mainTexture = drawn_match;
				goal.animation.Stop ();
				goal.animation.Play ();
			}

			if (goalTime + 1.5f + 1.2f < Time.realtimeSinceStartup) {
				goal.transform.renderer.enabled = false;
			}
			
			
			if (goalTime + 3f < Time.realtimeSinceStartup &&
			    !GlobalData.pauseState) {
				
				
				GlobalData.pauseState=true;
				SetAllCharacterSpeed(0);
				updateStatsVars();
				
				guiGame.ShowPause();
			}
			
			
			if(GlobalData.pauseState)
			{
				// The pause panel reports choices through GlobalData flags; each is cleared before
				// acting so it fires once. In this end-of-match branch, continue and cancel both
				// reach closeGame(true).
				if(GlobalData.pause_menu_cancel)
				{
					GlobalData.pause_menu_cancel = false;
					pauseCancelButton();
				}
				
				if(GlobalData.pause_menu_continue)
				{
					GlobalData.pause_menu_continue = false;
					pauseContinueButton();
				}
			}
			
			// The per-state reactions below are skipped once the match has ended.
			return;
		}


		// Reacts only when the code from getState differs from the last one handled here.
		if (previousStateOnGUI != result) {

			previousStateOnGUI = result;
			switch (result) {

			case GAME_START:
				break;
			case GAME_PLAYING:
				endTransitionAnim();
				fingerMode = 0;
				break;
			case GAME_END:
				// Both timers start now; the end-of-match block above works from them on later
				// OnGUI calls.
				GlobalData.endGameState = true;
				timeEndGame = Time.realtimeSinceStartup;
				goalTime = Time.realtimeSinceStartup;
				break;
			case GAME_PAUSE:
				break;
			case GAME_FREEKICK:
				if(fingerMode == 1)
				{
					fingerMode = 2;
				}
				break;
			case GAME_THROWIN:
				// Popups go through the HUD queue; icons come from the dictionary filled in
				// initGuiObjects, keyed by resource name.
				GUIControllerGame.PopupInfoData popupTC = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.GENERAL);
				popupTC.SetGeneral("popup_throwin", dictionary["icon_falta"]);
				guiGame.GetPopupQueue().Enqueue(popupTC);
				break;
			case GAME_GOAL:

				// In career with the no-goals-against objective, any visitor goal marks the
				// objective failed; updateCameraReply ends the match 5 s later while the replay
				// plays.
				lastTimeAd = Time.time;
				bAdVisible = true;

				//Is career && our condition is no foul and we are visitors we will fail
				if(GlobalData.state == GameState.Career && CareerConfig.career_success_condition == CareerSuccessConditions.NoGoalsAgainst && Globals.getVisitorGoals() > 0){
					career_fail_timer = Time.realtimeSinceStartup;
				}


				break;
			case GAME_GOALKICK:
				break;
			case GAME_CORNER:
				GUIControllerGame.PopupInfoData popupC = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.GENERAL);
				popupC.SetGeneral("popup_corner", dictionary["icon_corner"]);
				guiGame.GetPopupQueue().Enqueue(popupC);
				break;
			case GAME_WAITING:
				break;
			case GAME_FAULT:
				fingerMode = 1;
				GUIControllerGame.PopupInfoData popupF = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.GENERAL);
				popupF.SetGeneral("popup_foul", dictionary["icon_falta"]);
				guiGame.GetPopupQueue().Enqueue(popupF);
				break;
			case GAME_PENALTY:
				GUIControllerGame.PopupInfoData popupP = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.GENERAL);
				popupP.SetGeneral("popup_foul", dictionary["icon_falta"]);
				guiGame.GetPopupQueue().Enqueue(popupP);
				break;
			case GAME_HALFTIME:
				//SHOW INFO
				current_half = 1;
				
				// Half-time switches to the second half, starts the 0.5 s timer checked below,
				// shows an ad and disables the joystick.
				GlobalData.halftimeState = true;
				timeEndGame = Time.realtimeSinceStartup;

				mobileIntegration.showAd();
				lastTimeAd = Time.time;
				bAdVisible = true;

				if (joystick != null)
					joystick.Disable();
				
				break;
			case GAME_OFFSIDE:
				GUIControllerGame.PopupInfoData popupOS = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.GENERAL);
				popupOS.SetGeneral("popup_offside", dictionary["icon_fuerajuego"]);
				guiGame.GetPopupQueue().Enqueue(popupOS);
				break;
			case GAME_YELLOW:
				// startLastGoal finds the newly carded player and queues the card popup. In career
				// with the no-cards objective, stats are refreshed and any card for the local team
				// marks the objective failed.
				startLastGoal(2, Globals.getIDTeamLastEvent());

				//Is career && our condition is no foul and we are local with our own player
				if(GlobalData.state == GameState.Career && CareerConfig.career_success_condition ==  CareerSuccessConditions.NoCards)
				{
					updateStatsVars();

					//If we have ex. 1 foul before we get the yellow(Meaning our own foul) 
					if(GlobalData.team1.yellowCards>0){
						career_fail_timer = Time.realtimeSinceStartup;
					}
				}
				
				break;
			case GAME_RED:
				startLastGoal(1, Globals.getIDTeamLastEvent());

				//Is career && our condition is no foul and we are local with our own player
				if(GlobalData.state == GameState.Career && CareerConfig.career_success_condition ==  CareerSuccessConditions.NoCards)
				{
					updateStatsVars();
					
					//If we have ex. 1 foul before we get the red (Meaning our own foul) 
					if(GlobalData.team1.redCards>0){
						career_fail_timer = Time.realtimeSinceStartup;
					}
				}
				
				break;
			default:
				break;

			}

		} 

		// 0.5 s after half-time starts, characters freeze and the pause panel opens; halftimeState
		// is cleared so this runs once.
		if (GlobalData.halftimeState && timeEndGame + 0.5f  < Time.realtimeSinceStartup) {
			

			GlobalData.pauseState=true;
			SetAllCharacterSpeed(0);
			GlobalData.halftimeState = false;
			updateStatsVars();
			
			if (joystick != null)
				joystick.Disable();
			
			guiGame.ShowPause();
		}
		
		
		if(GlobalData.pauseState)
		{
			if(GlobalData.pause_menu_cancel)
			{
				GlobalData.pause_menu_cancel = false;
				pauseCancelButton();
			}
			
			if(GlobalData.pause_menu_continue)
			{
				GlobalData.pause_menu_continue = false;
				pauseContinueButton();
			}
		}

		// Accumulates real time spent in OnGUI for the profiling counters.
		totalTimeGUI += (Time.realtimeSinceStartup - aux2);
	}

	/// <summary>
	/// Public pause entry: freezes all characters, marks the pause, refreshes statistics, opens the
	/// pause panel and disables the joystick.
	/// </summary>
	public void Pause(){
		
		SetAllCharacterSpeed(0);
		
		GlobalData.pauseState=true;
		updateStatsVars();
		guiGame.ShowPause();
		if (joystick != null)
			joystick.Disable();
	}
	
	/// <summary>
	/// Queues an injury popup for the named player on the HUD.
	/// </summary>
	public void ShowInjuryPopup(string thePlayer)
	{
		GUIControllerGame.PopupInfoData popup = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.INJURY);
		popup.SetInjury(thePlayer);
		guiGame.GetPopupQueue().Enqueue(popup);
	}

	/// <summary>
	/// Continue from the pause panel: after the match has ended it closes the game as finished;
	/// otherwise it resumes the engine with release(false), allows native calls again, clears the
	/// pause and restores character speed and the joystick.
	/// </summary>
	public void pauseContinueButton()
	{

		GlobalData.pause_menu_continue = false;
		

		if (GlobalData.endGameState) {
			closeGame (true);
		} else {
			release(false);
			dontCallDLL = false;
			GlobalData.pauseState=false;
			SetAllCharacterSpeed(1);
			if (joystick != null)
				joystick.Enable();


		}
	}

	/// <summary>
	/// Cancel from the pause panel quits the match; it counts as finished only if the match had
	/// already ended.
	/// </summary>
	public void pauseCancelButton()
	{
		closeGame(GlobalData.endGameState);
	}

	/// <summary>
	/// Stops native calls first, then resets the pause and end flags, sets endCloseGameState and
	/// closes the library, passing whether this is an online game.
	/// </summary>
	public void closeGameLibrary()
	{
		dontCallDLL=true;
		SetAllCharacterSpeed(1);
		GlobalData.pauseState=false;
		GlobalData.endGameState=false;
		GlobalData.endCloseGameState = true;

		closeLibrary(GlobalData.ONLINE_GAME==1);


	}

	/// <summary>
	/// Resumes menu music and closes the library; a finished match goes through
	/// GlobalData.EndMatch, otherwise state returns to Main and the main menu loads through the
	/// interstitial screen.
	/// </summary>
	void closeGame (bool finished_ok)
	{

		MusicSingleton.playMusic ();
		closeGameLibrary ();

		if(finished_ok)
			GlobalData.EndMatch();
		else
		{
			GlobalData.state = GameState.Main;
			GlobalData.goToInterstital(GameScreen.MainMenu, GameScreen.MainMenu, "");
		}

	}


	/// <summary>
	/// Reads a TextAsset from Resources by name and returns its raw bytes, which initLogic passes
	/// unchanged to the engine's init.
	/// </summary>
	public static byte[] loadTactic(string fileName)
	{
		
		TextAsset textFile = (TextAsset) Resources.Load(fileName, typeof(TextAsset));

		return textFile.bytes;
	}

	/// <summary>
	/// Returns the direct child of obj with the given name via FindChild.
	/// </summary>
	public  Transform getTransform(Transform obj, string mesh)
	{
		return obj.FindChild(mesh);	

	}

	/// <summary>
	/// Shows and plays the transition_clash animation unless it is already running or a camera
	/// preview is active.
	/// </summary>
	void fireTransitionAnim()
	{

		if(fireTransBool)return;

		if(CameraPreview.is_active) return;

		fireTransBool = true;
		transition_clash.gameObject.SetActive(true);
		transition_clash.animation.Play();

	}

	/// <summary>
	/// Stops, rewinds and hides the transition animation if it is running.
	/// </summary>
	void endTransitionAnim()
	{

		if(!fireTransBool)return;
		fireTransBool = false;
		transition_clash.animation.Stop();
		transition_clash.animation.Rewind();
		transition_clash.gameObject.SetActive(false);

	}



	
	/// <summary>
	/// Builds the scene side of the match. It finds the main camera, ball, arrows and audio, spawns
	/// ten local and ten visitor players from tallMidLittle[0], the two keepers and three referees
	/// at spread-out positions, and links each animation controller to the ball and its Player
	/// data. It must run before setPuppetsFrame, which indexes all these arrays.
	/// </summary>
	protected void initScene ()
	{
		GlobalData.endCloseGameState = false;

		if (cameraAux == null) {
			cameraAux = GameObject.Find ("Main Camera");
		}

		animatorSpeed = 1.0f;
		current_half = 0;

		mobileIntegration.trackPageView(Application.loadedLevelName);

		GlobalData.penalty_winner = 0;

		goal.transform.renderer.enabled = false;

		MusicSingleton.pauseMusic ();

		// Rendering is capped at 60 frames per second.
		Application.targetFrameRate = 60;

		audioController = GameObject.Find ("AudioController").GetComponent<AudioController>();

		//FPS
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;

		lastResult = 9;

		team0Objects = new GameObject[10];
		team1Objects = new GameObject[10];
		keeper0Objects = new GameObject[1];
		keeper1Objects = new GameObject[1];
		refereesObjects = new GameObject[3];
		
		// getState writes 103 floats here (25 four-float groups plus the ball's three) and 25
		// state codes.
		positionsAndDirections = new float[111]; //MAX 3 REFEREES
		states = new int[25]; //MAX 3 REFEREES
		effects = new int[25];

		animatorSpeed = 1.0f;

		for (int x=0; x<103; x++) {
			positionsAndDirections[x] = 0.0f;
		}
		// Effects start at -1, meaning no power-up.
		for (int x=0; x<25; x++) {
			states[x] = 0;
			effects[x] = -1;
		}

		auxV3 = new Vector3 (0, 0, 0);
		
		arrows = GameObject.FindGameObjectsWithTag ("arrow");

		// arrows[0] is the controlled-player marker moved in setPuppetsFrame; arrows[1] is hidden,
		// and both start far off the pitch.
		arrows[1].transform.renderer.enabled = false;

		arrows[0].transform.position = new Vector3(2000, 2.5f, 2000);
		arrows[1].transform.position = new Vector3(2000, 2.5f, 2000);

		ball = GameObject.Find ("CompleteBall");

		pass_mark_instance = (GameObject)GameObject.Instantiate(pass_mark, new Vector3(0, 0, 0.7f), Quaternion.Euler(270, 0, 0));
		pass_mark_instance.SetActive(false);

		team0Script = new AnimationController[10];
		team1Script = new AnimationController[10];
		keeper0Script = new AnimationController[1];
		keeper1Script = new AnimationController[1];
		refereesScript = new AnimationController[3];

		for (int x=0; x<2; x++) {
			// GlobalData.currentTeam is set before each team is spawned, so it holds 1 when the
			// loop ends.
			GlobalData.currentTeam = x;
			if(x==0){
				for(int num=0; num<10; num++)
				{
					team0Objects[num] = Instantiate(tallMidLittle[0], new Vector3(200, 0, (num+1)*15), Quaternion.Euler(0,90,0)) as GameObject;
					team0Script[num] = team0Objects[num].GetComponent<AnimationController>();
					team0Script[num].ball = ball;
					// Local players get player_id equal to their index, which Update compares with
					// player_controlled_id; visitors and the visitor keeper get -1 and the local
					// keeper 20.
					team0Script[num].player_id = num;
					team0Script[num].team_id = 0;
					team0Script[num].default_anim = 503;
					team0Script[num].setPlayer(GlobalData.team1.players[num]);
					team0Script[num].player_num = num;
					// SetPower is called for local players only.
					GlobalData.team1.players[num].SetPower();
				}
			}
			else
			{
				for(int num=0; num<10; num++)
				{
					team1Objects[num] = Instantiate(tallMidLittle[0], new Vector3(200, 0, -(num+1)*15), Quaternion.Euler(0,90,0)) as GameObject;
					team1Script[num] = team1Objects[num].GetComponent<AnimationController>();
					team1Script[num].ball = ball;
					team1Script[num].player_id = -1;
					team1Script[num].team_id = 1;
					team1Script[num].default_anim = 503;
					team1Script[num].setPlayer(GlobalData.team2.players[num]);
					team1Script[num].player_num = num;
				}
			}
			if(x==0){
				keeper0Objects[0] = Instantiate(gk, new Vector3(200, 0, 165), Quaternion.Euler(0,90,0)) as GameObject;
				keeper0Script[0] = keeper0Objects[0].GetComponent<AnimationController>();
				keeper0Script[0].player_id = 20;
				keeper0Hands = keeper0Script[0].ballRoot;
				keeper0Script[0].default_anim = 503;
				keeper0Script[0].ball = ball;
				keeper0Script[0].setPlayer(GlobalData.team1.goalkeeper);
			}
			else
			{
				keeper1Objects[0] = Instantiate(gkVisitor, new Vector3(200, 0, -165), Quaternion.Euler(0,90,0)) as GameObject;
				keeper1Script[0] = keeper1Objects[0].GetComponent<AnimationController>();
				keeper1Script[0].player_id = -1;
				keeper1Hands = keeper1Script[0].ballRoot;
				keeper1Script[0].default_anim = 503;
				keeper1Script[0].setPlayer(GlobalData.team2.goalkeeper);
				keeper1Script[0].ball = ball;
			}
		}
		
		ball.transform.position = new Vector3(0, 2.5f, 0);

		for (int x=0; x<3; x++) {
			refereesObjects[x] = Instantiate(refereeGO, new Vector3(100, 0, (x+1)*60), Quaternion.Euler(0,90,0)) as GameObject;
			refereesScript[x] = refereesObjects[x].GetComponent<AnimationController>();
			if(x==2){

				// The third referee's flag renderer is turned off.
				refereesScript[x].flag.enabled=false;
			}
			refereesScript[x].player_id = -1;
		}
		
		ballParticle = ball.transform.Find("Particle System").gameObject;
		ballParticle2 = ball.transform.Find("Particle System 2").gameObject;
		ballParticle.transform.renderer.enabled = false;
		ballParticle2.transform.renderer.enabled = false;

		shadowBall = ball.transform.Find("shadow_01").gameObject;
		
		GameObject freeKick = GameObject.Find ("FreeKickCamera");
		cameraFreekick = freeKick.GetComponent<CameraFreekick>();


		lastTimeAd = Time.time;
		bAdVisible = true;

		GameObject sostre_go = GameObject.Find("sostre_grades");

		if(sostre_go!=null)
			sostre = sostre_go.transform;
	}
	
	/// <summary>
	/// Prepares the HUD: arrow textures, a joystick border sized from the device XDPI, the icon
	/// dictionary, the transition animation, localized button labels and button rectangles scaled
	/// to the screen. In KIDS control the joystick object is destroyed; otherwise it is found and
	/// disabled until play starts.
	/// </summary>
	protected void initGuiObjects ()
	{
		color2Buttons = GUI.color;
		shootGUI = GetComponent<ShootGUI>();

		pause_menu = GameObject.Find ("pause_menu");
		if (pause_menu != null)
			pause_menu.SetActive (false);

		//#initGui
		float xdpiFix = Screen.width * 0.24f;
		// The XDPI value is clamped to 20%-36% of screen width; on a 1000 px wide screen an XDPI
		// of 400 becomes 360 and 150 becomes 200.
		mobileIntegration.DisplayMetricsAndroid ();
		xdpiFix = mobileIntegration.XDPI;
		if (xdpiFix > Screen.width * 0.36f)
			xdpiFix = Screen.width * 0.36f;
		
		if (xdpiFix < Screen.width * 0.2f)
			xdpiFix = Screen.width * 0.2f;

		arrowGUIRect = new Rect ();
		arrowGUIStyle = new GUIStyle ();
		generateTexturesArrowGUI ();

		// The border is an xdpiFix square with its left edge at 0.25 × xdpiFix and its top at
		// screen height − 1.25 × xdpiFix; with xdpiFix 200 on a 720 px tall screen it sits at (50,
		// 470).
		joystickBoderRect = new Rect (xdpiFix/2 * 1.5f -xdpiFix/2, Screen.height - xdpiFix/2 * 1.5f -xdpiFix/2, xdpiFix, xdpiFix);
		joystickBorderStyle = new GUIStyle ();
		joystickBorderStyle.normal.background = joystickBorder;


		List<string> icons = new List<string>();
		icons.Add("icon_corner");
		icons.Add("icon_falta");
		icons.Add("icon_fuerajuego");
		icons.Add("icon_redcard");
		icons.Add("icon_yellowcard");
		icons.Add("icon_yellowcard2");

		dictionary = new Dictionary<string, Texture2D>();
		foreach(string element in icons)
		{
			Texture2D tex2d = (Texture2D)Resources.Load("strikerGui/strikerHUD/" + element, typeof(Texture2D));
			dictionary.Add(element,tex2d);
		}

		transition_clash =  GameObject.Find("Main Camera/Claquetes").transform;
		transition_clash.gameObject.SetActive(false);
		transition_clash.animation.Rewind();

		buttonGUIText = (Texture2D)Resources.Load("strikerGUI/strikerHUD/button01", typeof(Texture2D));

		pass_label = LocaleManager.getLiteral("pass").ToUpper();
		shoot_label = LocaleManager.getLiteral("shoot").ToUpper();
		steal_label = LocaleManager.getLiteral("steal").ToUpper();
		taclke_label = LocaleManager.getLiteral("tackle").ToUpper();
		
		// Button rectangles are placed as screen fractions and sized by width (95/955 and
		// 135/955); font sizes scale from 20 and 30 at an 800 px wide screen. Update hit-tests
		// touches against these same rectangles.
		passGUIRect = new Rect( 0.7368421f * Screen.width, 0.8125f * Screen.height, Screen.width*95f/955f, Screen.width*95f/955f);
		passGUIStyle = new GUIStyle();
		passGUIStyle.normal.background = buttonGUIText;
		passGUIStyle.alignment = TextAnchor.MiddleCenter;
		passGUIStyle.font = (Font)Resources.Load("newGUI/font_buttons");
		passGUIStyle.fontSize = (int)(20f * Screen.width/800f);
		passGUIStyle.normal.textColor = new Color(0.2196078431372549f, 0.396078431372549f, 0.2235294117647059f);
		
		shotGUIRect = new Rect( 0.8368421f * Screen.width, 0.671875f * Screen.height, Screen.width*135f/955f, Screen.width*135f/955f);
		shotGUIStyle = new GUIStyle();
		shotGUIStyle.normal.background = buttonGUIText;
		shotGUIStyle.alignment = TextAnchor.MiddleCenter;
		shotGUIStyle.font = (Font)Resources.Load("newGUI/font_buttons");
		shotGUIStyle.fontSize = (int)(30f * Screen.width/800f);
		shotGUIStyle.normal.textColor = new Color(0.2196078431372549f, 0.396078431372549f, 0.2235294117647059f);

		if (GlobalData.Control == "KIDS")
		{
			GameObject.Destroy(GameObject.Find("Joystick"));
			joystick = null;
		}
		else
		{
			joystick = GameObject.Find("Joystick").GetComponent<Joystick>();
			if (joystick != null)
				joystick.Disable();
		}
	}

	/// <summary>
	/// Starts the native match and loads it with settings and stats. Difficulty EASY, MEDIUM, HARD,
	/// DUMB maps to 0-3 and control NORMAL, KIDS, 2BUTTONS to 0-2; any other string gives 0.
	/// TestMode forces a one-minute match. With extra_time the engine jumps to the second part; in
	/// career it replays stored red cards, part, minute and event before stats are sent.
	/// </summary>
	protected void initLogic (bool extra_time)
	{
		
		GlobalData.extraTimeState = false;

		byte[] tactic0 = loadTactic (GlobalData.TacticTeam0);
		byte[] tactic1 = loadTactic (GlobalData.TacticTeam1);


		int difficult = 0;
		if (GlobalData.Difficult.Equals ("EASY"))
			difficult = 0;
		else if (GlobalData.Difficult.Equals ("MEDIUM")) 
			difficult = 1;
		else if (GlobalData.Difficult.Equals ("HARD")) 
			difficult = 2;
		else if (GlobalData.Difficult.Equals ("DUMB"))
			difficult = 3;
		
		
		int typeOfControl = 0;
		if (GlobalData.Control.Equals ("NORMAL"))
			typeOfControl = 0;
		else if (GlobalData.Control.Equals ("KIDS")) 
			typeOfControl = 1;
		else if (GlobalData.Control.Equals ("2BUTTONS"))
			typeOfControl = 2;
		
		if (GlobalData.TestMode) {
			GlobalData.DurationMinutes = 1;
		}

		init (tactic0, tactic1, GlobalData.ONLINE_GAME == 1, Encoding.UTF8.GetBytes (GlobalData.IP_String), difficult, GlobalData.cameraType, GlobalData.DurationMinutes, typeOfControl, false, false);
		
		if (extra_time) {
			current_half = 1;
			Globals.setSecondPart ();
			Globals.setMatchTime (30 * 2);
			Globals.positionEvent (1, 0, 500, 80);
		} else if (GlobalData.state == GameState.Career) {
			foreach (int playerRed in CareerConfig.redcarded_players) {
				Globals.setRedCard (0, playerRed);
			}

			if (CareerConfig.part == 2) {
				current_half = 1;
				Globals.setSecondPart ();
			}
			Globals.setMatchTime (CareerConfig.minutePart);
			Globals.positionEvent (CareerConfig.eventType, CareerConfig.teamDidEvent, CareerConfig.xPosStrikerCoordinates, CareerConfig.zPosStrikerCoordinates);
		}
		// Local stats: speed is mapped onto 50-99, shoot, defense and technique are scaled by 0.6,
		// and each gets its power-up bonus; KIDS control sets shoot to 99. Speed 80 becomes 50 +
		// 49/99 × 80 ≈ 89.6, and with velocitat_activat 1 it rises to ≈ 114.6.
		for (int i = 0; i < 10; i++) {
			Globals.setStatsPlayer (0, i,
			                        calcularStatpowerup(recalcularStat (GlobalData.team1.players [i].getMatchStat ("speed")), GlobalData.velocitat_activat, false),
			                        calcularStatpowerup(reduceStat(GlobalData.team1.players [i].getMatchStat ("shoot"), 0.6f), GlobalData.xutar_activat, GlobalData.Control == "KIDS"),
			                        calcularStatpowerup(reduceStat(GlobalData.team1.players [i].getMatchStat ("defense"), 0.6f), GlobalData.defensa_activat, false),
			                        calcularStatpowerup(reduceStat(GlobalData.team1.players [i].getMatchStat ("technique"), 0.6f), GlobalData.tecnica_activat, false),
			                        calcularStatpowerup(GlobalData.team1.players [i].getMatchStat ("strength"), GlobalData.resistencia_activat, false),
			                        GlobalData.team1.players [i].stamina);

			// Any non-zero xutar_activat gives every local player fire boots.
			if(GlobalData.xutar_activat >0)
				setFireBoots(0,i, true);
		}
		//Custom for keepers so they are always the same
		Globals.setKeeperDefense (0, calcularStatpowerup(recalcularStatCustom (GlobalData.team1.goalkeeper.defense, 70)*1.2f, GlobalData.defensa_activat, false));


		// The visitor side gets the same mapping without power-up bonuses.
		for (int i = 0; i < 10; i++) {
			Globals.setStatsPlayer (1, i, 
			                        recalcularStat (GlobalData.team2.players [i].getMatchStat ("speed")), 
			                        reduceStat(GlobalData.team2.players [i].getMatchStat ("shoot"), 0.6f),
			                        reduceStat(GlobalData.team2.players [i].getMatchStat ("defense"), 0.6f),
			                        reduceStat(GlobalData.team2.players [i].getMatchStat ("technique"), 0.6f),
			                        GlobalData.team2.players [i].getMatchStat ("strength"),
			                        GlobalData.team2.players [i].stamina
			                        );
		}

		// Visitor keeper defense is 0 when xutar_activat is 2; otherwise defense mapped onto 70-99
		// times 1.2, so 60 gives (70 + 29/99 × 60) × 1.2 ≈ 105.1.
		Globals.setKeeperDefense (1, GlobalData.xutar_activat==2?0:recalcularStatCustom (GlobalData.team2.goalkeeper.defense, 70)*1.2f);
	}

	/// <summary>
	/// Scales a stat by a fraction; 0.6 turns 80 into 48.
	/// </summary>
	private float reduceStat(float stat, float porcent){
		return stat*porcent;
	}
	
	//50 to 99
	private float recalcularStat(float stat)
	{
		// Maps 0-99 onto 50-99: 0 gives 50 and 99 gives 99.
		return recalcularStatCustom (stat, 50);
	}

	private float recalcularStat2(float stat)
	{
		// With a minimum of 0 the mapping returns the stat unchanged.
		return recalcularStatCustom (stat, 0);
	}



	//custom from X to 99
	private float recalcularStatCustom(float stat, float minstat)
	{
		// Linear map of 0-99 onto minstat-99; stat 40 with minstat 70 gives 70 + 29/99 × 40 ≈
		// 81.7.
		return minstat + (99.0f - minstat) / 99.0f * stat;
	}
	
	/// <summary>
	/// Adds the power-up bonus: level 1 adds 25, level 2 adds 50, any other level adds nothing, and
	/// poner_a_full returns 99 outright. The result can pass 99, e.g. 80 at level 2 gives 130.
	/// </summary>
	private float calcularStatpowerup(float stat, int powerup, bool poner_a_full)
	{
		if(poner_a_full)
			return 99;

		float increment = 99 - stat;
		if (powerup == 1)
			increment = 25;
		else if (powerup == 2)
			increment = 50;
		else
			increment = 0;
		
		return stat + increment;
	}

	
	/// <summary>
	/// Unity entry point: finds HUD, cameras and porteria transforms, resets the shared pause and
	/// close flags, sets introScene so Update and OnGUI wait, then runs initScene, initGuiObjects
	/// and initLogic in that order; subball is looked up afterwards because the ball is found in
	/// initScene.
	/// </summary>
	void Start ()
	{
		guiGame = GameObject.Find ("GameGUI").GetComponent<GUIControllerGame> (); 
		powerShootC = GameObject.Find ("GameGUI").GetComponent<PowerShootController> ();
		texgen = textgen.GetComponent<TextureGen> ();

		camera_powerup = GameObject.Find ("CameraPowerup").GetComponent<CameraPowerup> ();
		mycam = GameObject.Find ("Main Camera").GetComponent<MyCamera> ();
		porteriaPalsDreta = GameObject.Find ("porteria_01/porteria_pals").transform;
		porteriaPalsEsq = GameObject.Find ("porteria_02/porteria_pals").transform;


		GlobalData.pauseState = false;
		GlobalData.closeGame = false;
		GlobalData.gameClosed = false;
		GlobalData.introScene = true;

		lastTimeAd = 0; 
		bAdVisible = false;

		initScene ();
		initGuiObjects ();
		initLogic (GlobalData.extraTimeState);


		subball = ball.transform.Find("ball");
		
		endTransitionAnim();	

		timeStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Drives the replay cameras. Without a replay it switches off any leftover replay camera.
	/// During one it ends the match 5 s after a failed career objective, picks cameraRepeat00 or
	/// cameraRepeat10 by the sign of the ball's z when playback starts, and at the midpoint, when
	/// replayCount equals size, moves to the matching second camera, 01 or 11.
	/// </summary>
	void updateCameraReply ()
	{

		//if game ended we will call this to stop camera
		if (!replayState) {
			//if last replay was at goal
			if (currentReplayCam != null) {
				if(currentReplayCam != null)
					currentReplayCam.camera.enabled = false;
			}
			return;
		}

		//Career ended so we drop replay and go to next stage

		if(career_fail_timer > 0 && Time.realtimeSinceStartup - career_fail_timer > 5)
		{
			closeGame(true);
		}

		endTransitionAnim();

		if (!cameraStart && replayStartTime < Time.realtimeSinceStartup) {
			if (ball.transform.position.z > 0) {
				currentReplayCam = cameraRepeat00;
			} else {
				currentReplayCam = cameraRepeat10;
			}
			
			currentReplayCam.camera.enabled = true;
			NetSystem.stop ();
			cameraStart = true;
			endTransitionAnim();
		} else if (replayCount == replaySystem.size ()) {
			currentReplayCam.camera.enabled = false;
			
			if (currentReplayCam == cameraRepeat00) {
				currentReplayCam = cameraRepeat01;
			} else {
				currentReplayCam = cameraRepeat11;
			}
			
			currentReplayCam.camera.enabled = true;
			NetSystem.stop ();
			
		}
	
	}

	/// <summary>
	/// Ends playback: clears replay state, releases the engine, turns off and stops the replay
	/// camera, frees the Replay buffer, queues the goal popup through startLastGoal, restores
	/// animator speed for players and keepers, recounts scorers and shows an ad.
	/// </summary>
	void endReplay()
	{
		replayStartTime = 0;
		replayState = false;
		replayCount = 0;
		Globals.release (true);
		
		currentReplayCam.camera.enabled = false;
		if (currentReplayCam.animation != null && currentReplayCam.animation.isPlaying) {
			currentReplayCam.animation.Stop ();
		}
		currentReplayCam = null;
		cameraStart = false;

		Replay.freeReplay();

		

		startLastGoal (0, 0);

		//Restore keeper animator speed

		for (int x=0; x<10; x++) {
			team0Script [x].setSpeed (1);
			team1Script [x].setSpeed (1);
		}

		keeper0Script [0].setSpeed (1);
		keeper1Script [0].setSpeed (1);
		updateGoals ();


		mobileIntegration.showAd ();
	}

	/// <summary>
	/// Main frame step, in order: one-time visual setup, power button, then, after the intro and
	/// unless paused or closed, replay playback, ball effects, input collection, power-up handling,
	/// engine update, state readback, puppet update, replay recording and the back-key pause.
	/// Pause, extra time and close requests return early; extra time reloads the current scene and
	/// a close request closes the library once.
	/// </summary>
	void Update () {

		//MOBILE FIX
		float milisUpdateTimer = Time.realtimeSinceStartup;
		
		if(!initialized)
		{
			// If both teams share a main colour, the visitor's selected_shirt is set to that
			// colour value, otherwise to 0.
			int team1main = personalizer.getMainColor(GlobalData.team1.id);
			int team2main = personalizer.getMainColor(GlobalData.team2.id);
			if (team1main == team2main )	{
				GlobalData.team2.selected_shirt = team2main;
			}	else	{
				GlobalData.team2.selected_shirt = 0;
			}
			
			//Set the models
			for(int x=0;x<2;x++){
				for(int num=0; num<10; num++)
				{	
					if(x==0)
					{
						auxPersonalizerScript = team0Objects[num].GetComponent<personalizer> ();
						auxPersonalizerScript.setPlayerCustome (texgen, GlobalData.team1.players[num], GlobalData.team1, false);
					}else{
						auxPersonalizerScript = team1Objects[num].GetComponent<personalizer> ();
						auxPersonalizerScript.setPlayerCustome (texgen, GlobalData.team2.players[num], GlobalData.team2, false);
					}
				}
			}

			if (guiGame != null) {				
				guiGame.SetLocalName (GlobalData.team1.siglas_name.ToUpper ());
				guiGame.SetVisitorName (GlobalData.team2.siglas_name.ToUpper ());
			}

			if (guiGame != null && FlagsManager.GetInstance () != null) {
				int idxFlag0 = int.Parse (GlobalData.team1.flag);
				int idxFlag1 = int.Parse (GlobalData.team2.flag);

				if (idxFlag0 >= 0 && idxFlag0 < FlagsManager.flags_names.Length) {
					Texture tex = FlagsManager.GetInstance ().getFlag (idxFlag0);
					guiGame.SetLocalFlag ((Texture2D)tex);
				}

				if (idxFlag1 >= 0 && idxFlag1 < FlagsManager.flags_names.Length) {
					Texture tex = FlagsManager.GetInstance ().getFlag (idxFlag1);
					guiGame.SetVisitorFlag ((Texture2D)tex);
				}

				guiGame.gui.Recalculate ();
			}

			initialized = true;
		}


		Player player_controlled = null;
		if (player_controlled_id >= 0 && player_controlled_id < 10)
		{
			player_controlled = GlobalData.team1.players[player_controlled_id];
		} else {
			player_controlled = GlobalData.team1.goalkeeper;
		}

		// Button texture follows the current power: attack shows SHOOT, tackle TACKLE, speed
		// SPRINT; when the button should be hidden, only the SPRINT slot is set to false.
		if(player_controlled != null && CheckShowPowerButton()){

			if(player_controlled.currentPower == Player.POWER_ATTACK){
				guiGame.SetPowerButton(GUIControllerGame.POWER_TEX.SHOOT, true);
			}
			else if(player_controlled.currentPower == Player.POWER_DEFENSE_TACKLE){
				guiGame.SetPowerButton(GUIControllerGame.POWER_TEX.TACKLE, true);
			} 

			if(player_controlled.currentPower == Player.POWER_SPEED){
				guiGame.SetPowerButton(GUIControllerGame.POWER_TEX.SPRINT, true);
			}
		}else{
			guiGame.SetPowerButton(GUIControllerGame.POWER_TEX.SPRINT, false);
		}
		

		if (GlobalData.introScene)
			return;


		// A free kick following a foul, goal kick or penalty sets the static isFreeKick flag.
		if(currentGameState == GAME_FREEKICK)
		{
			if (previousGameState == GAME_FAULT || previousGameState == GAME_GOALKICK || previousGameState == GAME_PENALTY) {
				if( ! isFreeKick) {
					isFreeKick = true;
				}
			}
		}

		// previousGameState equal to GAME_START means play has moved on from the start state, so
		// StartEstiraments runs once.
		if (!estiramentsStarted && previousGameState == GAME_START) {
			estiramentsStarted = true;
			StartEstiraments();
		}

		// Arrows are hidden during a replay and shown again afterwards, toggled only when their
		// state differs.
		for (int i = 0; i < arrows.Length; i++) {
			if(replayState && arrows[i].activeSelf){
				arrows[i].SetActive(false);
			}else if(!replayState && !arrows[i].activeSelf){
				arrows[i].SetActive(true);
			}
		}
		freeKickMode = Globals .isFreeKickMode ();

		if(dontCallDLL || GlobalData.pauseState || GlobalData.extraTimeState)
		{
			
			// Extra time closes the library and reloads the current scene; when Start runs in the
			// reloaded scene it passes extraTimeState to initLogic.
			if(GlobalData.extraTimeState && !gameClosed)
			{
				closeGameLibrary();
				Application.LoadLevel(Application.loadedLevelName);
				gameClosed = true;
			}
			
			if(GlobalData.closeGame && !gameClosed)
			{
				closeGameLibrary();
				GlobalData.gameClosed = true;
				gameClosed = true;
			}
			return;
		}

		if (goalTime < Time.realtimeSinceStartup && GlobalData.endGameState == false) {
			goal.transform.renderer.enabled = false;
		}


		// Once the escut_01 clip has finished the transition object is hidden.
		if(transition_clash.active && !transition_clash.animation.IsPlaying("escut_01") ){endTransitionAnim();}

		//# SET VARS
		int count=0;

		updateCameraReply ();


		// Replay playback: while replayState is set, its start time has passed and fewer than
		// twice size() frames have played, one recorded frame is applied per Update and the live
		// engine is not advanced.
		if (replayStartTime > 0) {
			if (replayState && replayStartTime < Time.realtimeSinceStartup && replayCount < replaySystem.size () *2 ) {
				count = Input.touchCount;
				// Touches inside the top-right 10% × 10% corner are not counted, so any other
				// touch ends the replay.
				Rect aux_reset = new Rect (Screen.width*0.9f, 0, Screen.width*0.1f, Screen.height*0.1f);
				for (int a=0; a<Input.touchCount; a++)
				{
					if (aux_reset.Contains (Input.touches [a].position))
					{
						count--;
					}
				}
				//aux
				if (replayCount % Replay.GetBufferSize() == 0) {
					for (int x = 0; x < 10; x++) {
						team0Script [x].disablePowerup();
					}
					keeper0Script [0].disablePowerup();
				}
	
				if (count > 0) {
					endReplay();	
					return;
				}
				//set replay panel

				if (joystick != null)
					joystick.Disable();
		
				if (sostre != null)
					sostre.renderer.enabled=true;

				setPuppetsFrame (replaySystem.getFrame (replayCount), replaySystem.getAnimState (replayCount), replaySystem.getEffectState (replayCount), replaySystem.getAnimationSpeed (replayCount), replaySystem.getBallFX (replayCount), replaySystem.getPlayeHasBall (replayCount));
				replayCount ++;
				Globals.release (true);
				return;
			}

			// Once playback is over, or the start time has passed without replay state, endReplay
			// cleans up.
			if (replayStartTime < Time.realtimeSinceStartup) {
				endReplay();
			}
			else if(!replayState)
				startLastGoal (0, 0);
		}

		int soundBall = Globals.fireBall ();
		
		// Fire particles on the ball show while fireBall returns a positive value; the value from
		// the first call is stored as soundBall in the replay frame.
		if (Globals.fireBall () > 0) {
			ballParticle.transform.renderer.enabled = true;
			ballParticle2.transform.renderer.enabled = true;
		} else {
			ballParticle.transform.renderer.enabled = false;
			ballParticle2.transform.renderer.enabled = false;
		}
		
		bool isSpecialShot = false;
		
		//OPCIONS

		if (!freeKickMode) {

			// Vertical ball speed from last frame's height, which setPuppetsFrame stores in
			// lastBallY.
			if(Time.deltaTime != 0)
				ballYVel = (ball.transform.position.y - lastBallY)/Time.deltaTime;
			if (!replayState && joystick != null) {
				joystick.Enable();

			}
			shoot = false;
			pass = false;
			powerup = false;

			float multiplierFinalSpeed = 1;


			AnimationController controlled_ac;
			if (player_controlled_id >= 0 && player_controlled_id < 10)
			{
				player_controlled = GlobalData.team1.players [player_controlled_id];
				controlled_ac = team0Script[player_controlled_id];
			}
			else
			{
				player_controlled = GlobalData.team1.goalkeeper;
				controlled_ac = keeper0Script[0];
			}


			// Touch positions are bottom-up while the GUI rectangles are top-down, so y is
			// flipped; the loop stops at the first touch on either button, and shoot is refused
			// during a first-person shot.
			count = Input.touchCount;
			for (int i=0; i<count && (shoot == false && pass == false); i++) {
				Touch aux_t = Input.GetTouch(i);
				vector2Buttons.x = aux_t.position.x;
				vector2Buttons.y = Screen.height - aux_t.position.y;
				if(passGUIRect.Contains(vector2Buttons))
					pass=true;
				else if(shotGUIRect.Contains(vector2Buttons))
					shoot =(true && !first_person_shoot_active);
			}
				
			
			if (joystick != null)
			{
				inputX = joystick.position.x;
				// Joystick y is negated for the engine's axis; a connected gamepad adds its axes
				// on top, and its O and A buttons act as shoot and pass.
				inputY = -joystick.position.y;
			}
			if (CustomInputManager.joysticks_available)
			{
				inputX += CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_0_AXIS_X);
				inputY += CustomInputManager.GetAxis(CustomInputManager.JOYSTICK_0_AXIS_Y);
				shoot = (shoot || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_0_BUTTON_O)) && (!first_person_shoot_active);
				pass = (pass || CustomInputManager.GetButton(CustomInputManager.JOYSTICK_0_BUTTON_A));
			}
			
			
			
			// An active tackle or attack power at full level presses shoot automatically.
			if(player_controlled.powerup_active)
			{
				if(player_controlled.currentPower == Player.POWER_DEFENSE_TACKLE || player_controlled.currentPower == Player.POWER_ATTACK)
				{
					if(!shoot && player_controlled.powerup_level>=100f)
						shoot=true;
				}
			}
			
			// Special tackle speed by powerTackleLevel: 1 gives 7, 2 gives 9, any other level 12;
			// it is enabled for a local player only while that player's tackle power is active.
			float speedPowerTackle = 6;
			if (GlobalData.powerTackleLevel == 1)
				speedPowerTackle = 7;
			else if (GlobalData.powerTackleLevel == 2)
				speedPowerTackle = 9;
			else speedPowerTackle = 12;
			
			for(int x=0; x<GlobalData.team1.players.Length; x++)
			{
				Globals.setPlayerSpecialTackle(0,x, GlobalData.team1.players[x].powerup_active && GlobalData.team1.players[x].currentPower == Player.POWER_DEFENSE_TACKLE, speedPowerTackle);
			}

			// First-person shot: while this power is active pass is cancelled. With the ball, a
			// shoot press starts a 3.7 s real-time aim phase with the power meter; shoot is held
			// down until the time runs out, then the direction is computed and the shot released.
			if (player_controlled.powerup_active && player_controlled.powerup_first_person_shoot) {
				pass = false;
				if(Globals.getControlledHasBall())
				{
					if (!first_person_shoot_active && shoot) {
							first_person_shoot_active = true;
							first_person_shoot_time = Time.realtimeSinceStartup;
						if(!powerShootC.IsVisible()){

							powerShootC.SetVisible(true);
							powerShootC.Reset();

						}
					}

					if(first_person_shoot_active)
					{
						shoot = true;
						if(powerShootC.IsVisible())
						{
							powerShootC.CustomUpdate();
						}

						if (Time.realtimeSinceStartup - first_person_shoot_time >= 3.7f) {

							// Target is the half's porteria transform shifted sideways by 60 plus
							// meter × 100 toward a random side, relative to the shooter; a meter
							// of 0.5 to the right gives 110 units right. It is flattened,
							// normalized, sent with setDirectionShoot and forced as input for the
							// next 4 frames.
							float powerShootVal = powerShootC.getValue();
							Vector3 baseTarget;
							
							if (current_half == 0)
							{
								float randLR = (UnityEngine.Random.Range(0,2)==0?1f:-1f);
								baseTarget = porteriaPalsDreta.position + (Vector3.right * 60f *randLR) + (Vector3.right * randLR * powerShootVal*100) - controlled_ac.transform.position;
							}
							else
							{
								float randLR = (UnityEngine.Random.Range(0,2)==0?1f:-1f);
								baseTarget = porteriaPalsEsq.position + (Vector3.right * 60f *randLR)+ (Vector3.right * randLR * powerShootVal*100) -controlled_ac.transform.position;
							}

							baseTarget.y = 0;
							baseTarget = baseTarget.normalized;

							inputX_fixed = baseTarget.x;
							// Engine y runs opposite to world z, matching the joystick negation.
							inputY_fixed = - baseTarget.z;

							input_count = 4;
							input_fixed = true;

							Globals.setDirectionShoot(inputX_fixed, inputY_fixed);

							shoot = false;

							first_person_shoot_active = false;
						}
					}
				} 
				else if(first_person_shoot_active && Time.realtimeSinceStartup - first_person_shoot_time >= 3.7f) 
				{
					// Without the ball the aim phase is dropped after the same 3.7 s.
					first_person_shoot_active = false;
				}

				if (input_fixed) {
					inputX = inputX_fixed;
					inputY = inputY_fixed;
				}

			}

			// The power meter is hidden whenever no first-person shot is under way.
			if(!first_person_shoot_active || !player_controlled.powerup_active)
				powerShootC.SetVisible(false);

			if (input_count > 0) {
				inputX = inputX_fixed;
				inputY = inputY_fixed;
				input_count--;
			}

			// The third button flag tells the engine whether the controlled player's power is
			// active.
			Globals.setInputs (inputX, inputY, shoot, pass, player_controlled.powerup_active);


			//POWERUPING CODE
			if (player_controlled.powerup_active) {
				// Special shot: the input is frozen, time runs at 2% speed, and the focus and
				// power-up cameras follow the shooter; timers based on realtimeSinceStartup keep
				// running at normal pace.
				if (shoot && player_controlled.powerup_first_person_shoot) {
						if (!input_fixed) {
							inputX_fixed = inputX;
							inputY_fixed = inputY;
							input_fixed = true;
						}

						Time.timeScale = 0.02f;

						mycam.startFocusScene ();

						controlled_ac.isSpecialShot = true;
						controlled_ac.setState (Globals.SHOOTING);
						isSpecialShot = true;


						//Set positions for focus
						controlled_ac.isSpecialAnim = true;
						camera_powerup.startCamera (controlled_ac.gameObject, current_half);

				} else {

					// Any other frame with the power active restores the controller's animation,
					// stops the power-up camera, fires the focus scene if one is running and
					// applies the power's time scale.
					input_fixed = false;

					//if fir person shoot was working we will return here
					controlled_ac.isSpecialAnim = false;
					camera_powerup.stopCamera ();
					if(mycam.focus_scene)
						mycam.fireFocusScene();


					Time.timeScale = player_controlled.powerup_time_scale;

				}

			}
			else
			{
				// No active power: clear the special-shot flags, stop the power-up camera,
				// complete the focus unless its second phase runs, reset character speed and time
				// scale to 1 and drop any first-person shot.
				input_fixed = false;
				controlled_ac.isSpecialShot = false;
				controlled_ac.isSpecialAnim = false;
				camera_powerup.stopCamera ();

				if(mycam.focus_scene && !mycam.focus_scene2)
					mycam.completeFocusScene();

				SetAllCharacterSpeed(1);
				Time.timeScale = 1;

				first_person_shoot_active = false;

			}
		}
		
		if (pass || shoot) {
			matchStarted = true;
		}

		// While playing, each local player's checkPlayer result becomes its effect slot, and
		// power-up levels advance except during a first-person shot.
		if (game_state == Globals.GAME_PLAYING) {
			animatorSpeed = Time.timeScale;
			for (int x = 0; x < 10; x++) {
				int res_autocheck_powerup = team0Script [x].checkPlayer (player_controlled_id == team0Script [x].player_id);
				effects [x] = (res_autocheck_powerup != -1 ? res_autocheck_powerup : -1);

				//We were using first person shoot so we will not consume the power
				if(!first_person_shoot_active)
					GlobalData.team1.players[x].updatePowerupLevel();
			}
			
		}


		// Keeper hand transforms are each keeper's ballRoot, taken in initScene.
		Vector3 keeperHandP1 = keeper0Hands.position;
		Vector3 keeperHandP2 = keeper1Hands.position;
		Globals.setKeepersHandPosition (keeperHandP1.x, keeperHandP1.y, keeperHandP1.z,
		                                keeperHandP2.x, keeperHandP2.y, keeperHandP2.z,
		                                GlobalData.keeperCollisionTeam1, GlobalData.keeperCollisionTeam2);
		GlobalData.keeperCollisionTeam1 = false;
		GlobalData.keeperCollisionTeam2 = false;

		//Update State

		float timeAux = Time.realtimeSinceStartup;

		// Frame time goes to the engine in milliseconds; Time.deltaTime follows timeScale, so slow
		// motion slows the simulation too. Calls over 10 ms are logged in overloads with the
		// clock.
		if (!freeKickMode)
			Globals.updateState (Time.deltaTime * 1000);

		float aux = ((Time.realtimeSinceStartup - timeAux) * 1000);
		if (aux > 10)
			overloads += matchTime + " lib=" + Mathf.Round (aux) + "\n";
		totalTimeLib += (Time.realtimeSinceStartup - timeAux);
		
		// getState fills the buffers and gives the game state, SetGameState tracks the engine's
		// current state, and the controlled player and actions refresh only during play.
		result = Globals.getState (positionsAndDirections, states);
		game_state = result;

		//NEW HANDLER GLOBAL STATE

		SetGameState(Globals.getCurrentState());

		if (game_state == Globals.GAME_PLAYING) {
			player_controlled_action = Globals.getPlayerControlledAction ();
			player_keeper_action = Globals.getKeeperAction ();
			player_controlled_id = Globals.getIdPlayerControlled (0);
		}

		int player_has_ball = Globals.getPlayerHasBall();

		// Live frames pass no effects, speed 1 and ball effect -1; replay frames pass recorded
		// values instead.
		setPuppetsFrame (positionsAndDirections, states, null, 1, -1, player_has_ball);

		processState (result);
		
		GlobalData.forceBall = Globals.getForceStatus ();

		audioController.playCollision (Globals.collisionType ());

		GlobalData.anyOneControllingBall = Globals.anyOneControllingBall();

		// During a special shot the controlled slot is stored as SHOOTING; this runs after the
		// puppets were updated, so it reaches only the replay frame.
		if (isSpecialShot) {
			states [player_controlled_id] = Globals.SHOOTING;
		}

		// The first frame creates the Replay from the buffers; later frames append the buffers,
		// animator speed, fire-ball value and ball holder.
		if(replaySystem == null)
		{
			replaySystem = new Replay(positionsAndDirections, states, effects);
		}else{
			replaySystem.setFrame(positionsAndDirections, states, effects, animatorSpeed,soundBall,player_has_ball);
		}
		
		//Special free kick mode
		if(freeKickMode)
		{
			// In free-kick mode the free-kick camera takes over and the joystick is disabled; the
			// back-key check below is skipped.
			endTransitionAnim();
			cameraFreekick.enableCameraFreeKick();
			if(joystick!=null)joystick.Disable();
			return;
		}

		totalTimeUpdate += (Time.realtimeSinceStartup - milisUpdateTimer);

		// Escape or Menu pauses the match the same way as Pause, unless already paused.
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown( KeyCode.Menu)) {

			if(GlobalData.pauseState==false){
				
				SetAllCharacterSpeed(0);
				
				GlobalData.pauseState=true;
				updateStatsVars();
				guiGame.ShowPause();
				if (joystick != null)
					joystick.Disable();
			}
		}
	}

	// #GLOBAL GAME STATES
	static void SetGameState(int newState)
	{
		// previousGameState moves only on a change: states 1, 10, 10 leave previous at 1 and
		// current at 10.
		if (newState != Globals.currentGameState)
			previousGameState = Globals.currentGameState;
		Globals.currentGameState = newState;
	}

	/// <summary>
	/// Static wrapper so other classes can query the controlled player index without the native
	/// import.
	/// </summary>
	public static int GetIdPlayerControlled(int team)
	{
		return getIdPlayerControlled(team);
	}

	public static int GetCurrentState()
	{
		return getCurrentState();
	}

	/// <summary>
	/// World position of the ball object as last set by setPuppetsFrame.
	/// </summary>
	public Vector3 GetBallPosition()
	{
		return ball.transform.position;
	}

	/// <summary>
	/// Plays sounds and effects once per game state change: end and half-time play sound 5; a goal
	/// plays 1 and 6, shows the goal banner and schedules a replay 3 s ahead if none is pending;
	/// throw-in, goal kick and corner play 1; a foul plays 7 and 1.
	/// </summary>
	void processState (int state) {
		if (this.previousState == state) {
			return;
		}
		this.previousState = state;
		
		switch (state) {
			
		case Globals.GAME_END:
			audioController.playAnimation(5);
			break;
			
		case Globals.GAME_GOAL:
			if (joystick != null)
				joystick.Disable();
			
			audioController.playAnimation(1);
			audioController.playAnimation(6);
			
			goal.transform.renderer.enabled = true;
			goal.animation.Stop();
			goal.animation.Play();
			goalTime = Time.realtimeSinceStartup + 1.2f;

			if(replayStartTime == 0){
				replayState = true;
				replayStartTime = Time.realtimeSinceStartup + 3;
			}
			break;
		
		case Globals.GAME_THROWIN:
		case Globals.GAME_GOALKICK:
		case Globals.GAME_CORNER:
			audioController.playAnimation(1);
			break;
		case Globals.GAME_FAULT:
			audioController.playAnimation(7);
			audioController.playAnimation(1);
			break;
		case Globals.GAME_HALFTIME:
			audioController.playAnimation(5);
			break;
			
		default:
			break;
		}
		
	}

	/// <summary>
	/// Static wrapper for the ball holder code, team × 100 + index, or -1 for none.
	/// </summary>
	public static int GetPlayerHasBall() {
		return Globals.getPlayerHasBall();
	}

	/// <summary>
	/// Applies one frame, live or replayed, to the scene. It walks the buffer four floats per
	/// character in getState order, places each at height 0.5 and turns it toward its look-at
	/// point, passes state codes to the animation controllers, then places the ball, its shadow,
	/// the controlled-player arrow and the pass marker. During replay it also applies recorded
	/// animator speed and power-up effects.
	/// </summary>
	void setPuppetsFrame (float[] positionsAndDirections, int[] states, int[] _effects, float _animationSpeed, int _ballFX, int player_has_ball)
	{
		// Stored before the ball moves so Update can compute ballYVel next frame.
		lastBallY = ball.transform.position.y;

		int counterPositions = 0;
		int i = 0;
		
		bool found_ball_in_hands = false;

		auxV3.y = 0.5f;
		
		for (i=0; i<10; i++) {
			//CONTROLLER

			auxV3.x = positionsAndDirections [counterPositions];
			auxV3.z = positionsAndDirections [counterPositions + 1];
			team0Objects [i].transform.position = auxV3;
			auxV3.x = positionsAndDirections [counterPositions + 2];
			auxV3.z = positionsAndDirections [counterPositions + 3];
			if (auxV3 != team0Objects [i].transform.position) {
				team0Objects [i].transform.LookAt (auxV3);
			}
			
			// Outfield state codes are ignored until some player leaves STOPPED or the user
			// presses pass or shoot; matchStarted then stays true.
			if (states [i ] != STOPPED) {
				matchStarted = true;
			}
			if (matchStarted) {
				
				
				team0Script [i].setState (states [i ]);

			}

			// A player whose isBandIdle is true holds the ball: it is placed at that player's ball
			// root and the normal ball placement below is skipped.
			if (team0Script [i].isBandIdle ()) {
				found_ball_in_hands = true;
				ball.transform.position = team0Script [i].getV3BallRoot ();
			} 

			counterPositions+=4;
			
		}
		auxV3.x = positionsAndDirections [counterPositions];
		auxV3.z = positionsAndDirections [counterPositions + 1];
		keeper0Objects [0].transform.position = auxV3;
		auxV3.x = positionsAndDirections [counterPositions + 2];
		auxV3.z = positionsAndDirections [counterPositions + 3];
		// Keepers are not re-aimed while isJumping is true.
		if (auxV3 != keeper0Objects [0].transform.position && !keeper0Script[0].isJumping()) {
			keeper0Objects [0].transform.LookAt (auxV3);
		}
		keeper0Script [0].setStateKeeper (states [10]);
		counterPositions+=4;
		for (i=0; i<10; i++) {
			//CONTROLLER

			auxV3.x = positionsAndDirections [counterPositions ];
			auxV3.z = positionsAndDirections [counterPositions + 1];
			team1Objects [i].transform.position = auxV3;
			auxV3.x = positionsAndDirections [counterPositions + 2];
			auxV3.z = positionsAndDirections [counterPositions + 3];
			if (auxV3 != team1Objects [i].transform.position) {
				team1Objects [i].transform.LookAt (auxV3);
			}
			
			if ( states [i + 11] != STOPPED) {
				matchStarted = true;
			}
			if (matchStarted) {
				team1Script [i].setState (states [i + 11]);
			
			}
			
			if (team1Script [i].isBandIdle ()) {
				found_ball_in_hands = true;
				ball.transform.position = team1Script [i].getV3BallRoot();
			} 

			counterPositions+=4;
		}

		auxV3.x = positionsAndDirections[counterPositions];
		auxV3.z = positionsAndDirections[counterPositions + 1];
		
		if (auxV3 != Vector3.zero) {
			keeper1Objects [0].transform.position = auxV3;
		}
		auxV3.x = positionsAndDirections[counterPositions + 2];
		auxV3.z = positionsAndDirections[counterPositions + 3];
		if (auxV3 != keeper1Objects [0].transform.position && !keeper1Script[0].isJumping()) {
			keeper1Objects [0].transform.LookAt (auxV3);
		}
		keeper1Script [0].setStateKeeper (states [21]);
		counterPositions+=4;
		for(i = 0; i < 3; i++)
		{
			auxV3.x = positionsAndDirections[counterPositions];
			auxV3.z = positionsAndDirections[counterPositions + 1];
			
			// Referees are moved and turned only when the values differ from their current
			// transform.
			if (auxV3 != refereesObjects [i].transform.position) {
				refereesObjects[i].transform.position =  auxV3;
			}
			
			auxV3.x = positionsAndDirections[counterPositions + 2];
			auxV3.z = positionsAndDirections[counterPositions + 3];
			if (auxV3 != refereesObjects [i].transform.position) {
				refereesObjects [i].transform.LookAt(auxV3);
			}
			refereesScript[i].setStateReferee(states[22 + i]);
			counterPositions+=4;
		}
		
		
		
		// Ball position comes from the last three floats, with y raised by 4.
		auxV3.x = positionsAndDirections[counterPositions];
		auxV3.y = positionsAndDirections[counterPositions + 1] + 4;
		auxV3.z = positionsAndDirections[counterPositions + 2];
		
		// Shadow scale shrinks with height: y/200 clamped to 1 lerps 25 down to 1, so y 4 gives
		// 24.52 and y 100 gives 13.
		float div = (auxV3.y/200);
		if (div > 1)
			div = 1;
		div = Mathf.Lerp(25, 1, div);
		
		diffV3.x = div;
		diffV3.y = div;
		diffV3.z = 1;
		
		shadowBall.transform.localScale = diffV3;
		
		
		//BALL
		if (!found_ball_in_hands) {
			// If a player holds the ball and is running or doing a special shot, but not in the
			// idle kick, the ball follows that player's ball root instead of the engine position;
			// only indexes under 10 take this path.
			if(player_has_ball != -1)
			{
				int team_id = player_has_ball / 100;
				int player_id = player_has_ball % 100;

				if (player_id < 10){
					if (team_id == 0){
						if(team0Script[player_id].isRunning() || team0Script[player_id].isSpecialShot){
							if(!team0Script[player_id].IsIdleKick()){
								auxV3 = team0Script[player_id].getV3BallRoot();
							}
						}
					}
					else{
						if(team1Script[player_id].isRunning() || team1Script[player_id].isSpecialShot){
							if(!team1Script[player_id].IsIdleKick()){
								auxV3 = team1Script[player_id].getV3BallRoot();
							}
						}
					}
				}
			}

			if (ball.transform.position != auxV3) {
				this.rotateBall(auxV3);
			}
			// At GAME_END the ball and shadow stay where they are.
			if (game_state != Globals.GAME_END) {
				ball.transform.position = auxV3;
			}
		}
		auxV3.y = 0.5f;
		if (game_state != Globals.GAME_END) {
			shadowBall.transform.position = auxV3;
		}
		//ARROW
		int controlledId = getIdPlayerControlled(0);
		AnimationController ac;
		if (controlledId < 10) {
			ac = team0Script[controlledId];
		} else {
			ac = keeper0Script[0];
		}
		auxV3 = ac.shadow.position;
		auxV3.y = 2.5f;
		arrows[0].transform.position = auxV3;
		arrows[0].transform.rotation = ac.transform.rotation;
		arrows[0].transform.rotation = Quaternion.Euler(arrows[0].transform.rotation.eulerAngles.x, arrows[0].transform.rotation.eulerAngles.y + 180, arrows[0].transform.rotation.eulerAngles.z);


        // Pass marker: it appears after pass is held 0.5 s and moves forward along the player's
        // facing by time/2 × 1000 × 0.3 units, so 1 s gives 150 and the 2 s cap gives 300; it
        // hides when pass is released.
        if(pass)
        {
			if(!was_pass && Globals.getControlledHasBall()){
				show_pass_mark = true;
			}
			
			if(show_pass_mark) {
				pass_mark_time += Time.deltaTime;
				if(pass_mark_time > 2) pass_mark_time = 2;
					if(pass_mark_time > 0.5f) {
					pass_mark_instance.SetActive(true);

					float lerp = (pass_mark_time/2)*1000;

					Vector3 forward;
					forward = new Vector3();
					forward.z = Mathf.Cos(ac.transform.rotation.eulerAngles.y*Mathf.PI/180);
					forward.x = Mathf.Sin(ac.transform.rotation.eulerAngles.y*Mathf.PI/180);
					forward.y=0;

					lerp *= 0.3f;
					
					
					Vector3 vec = arrows[0].transform.position + lerp* forward;
					vec.y = 0.7f;

					pass_mark_instance.transform.position = vec;
				}
				else
					pass_mark_instance.SetActive(false);

			}
		}
        else
        {
			show_pass_mark = false;
            pass_mark_time = 0;
			pass_mark_instance.SetActive(false);
		}

		was_pass = pass;
		
		// Replay only: recorded animator speed applies to everyone, and a recorded effect
		// activates a power-up that is not already active, for local slots 0-9 and the keeper in
		// slot 20.
		if (replayState) {

			for (int x = 0; x < 10; x++) {
				team0Script [x].setSpeed (_animationSpeed);
				team1Script [x].setSpeed (_animationSpeed);
				
				if (_effects == null || _effects [x] == -1) {
					continue;
				}
				
				if (team0Script [x].GetPowerUpActive() == -1){
					team0Script [x].activatePowerup(true);

				}
					
			}
			
			keeper0Script [0].setSpeed (_animationSpeed);
			keeper1Script [0].setSpeed (_animationSpeed);
			if (_effects != null && _effects [20] != -1) {
				if (keeper0Script [0].GetPowerUpActive () == -1)
					keeper0Script [0].activatePowerup (true);
			}
			
			for (int x = 0; x < 3; x++)
				refereesScript [x].setSpeed (_animationSpeed);
		}
	}


	/// <summary>
	/// Spins the inner ball mesh by its movement and stores the squared step per second in
	/// GlobalData.ballVelocity. last_ball_position moves only when four times the squared step
	/// reaches 10, so short steps add up; below that the ball is not re-aimed at the next position.
	/// </summary>
	private void rotateBall(Vector3 next)
	{
		if(Time.deltaTime > 0){


			diffV3 = ball.transform.position - last_ball_position; 
			float dist = diffV3.sqrMagnitude;
			
			
			GlobalData.ballVelocity = dist / Time.deltaTime;
			
			dist *= 4;
			
			ball.transform.Find("ball").Rotate(dist/3, 0, 0);
			
			
			shadowBall.transform.rotation = Quaternion.Euler(90, 0, 0);
			
			
			if (dist < 10)
				return;
			
			ball.transform.LookAt (next);
			last_ball_position = ball.transform.position;
		}
	}


	/// <summary>
	/// Records the last goal or card and queues its popup. Type 0 reloads goal stats and takes the
	/// newest goal's team, scorer and minute (seconds / 60). Types 1 and 2 scan the given team for
	/// the first player whose engine card count exceeds the stored count, store the new count and
	/// take the minute from the clock.
	/// </summary>
	void startLastGoal (int type, int id_team)
	{
		lastGoalType = type;

		if (type == 0) //GOAL
		{
			int goals = Globals.getTotalGoals ();
			GlobalData.stats_goals_minutes = new int[goals];
			GlobalData.stats_goals_teams = new int[goals];
			GlobalData.stats_goals_player = new int[goals];
			Globals.getGoalsStats (GlobalData.stats_goals_minutes, GlobalData.stats_goals_teams, GlobalData.stats_goals_player);

			if (GlobalData.stats_goals_teams.Length - 1 >= 0 && GlobalData.stats_goals_teams.Length - 1 < goals)
				lastGoalIDTeam = GlobalData.stats_goals_teams [GlobalData.stats_goals_teams.Length - 1];

			if (GlobalData.stats_goals_player.Length - 1 >= 0 && GlobalData.stats_goals_player.Length - 1 < goals)
				lastGoalIDPlayer = GlobalData.stats_goals_player [GlobalData.stats_goals_player.Length - 1];

			if (GlobalData.stats_goals_minutes.Length - 1 >= 0 && GlobalData.stats_goals_minutes.Length - 1 < goals)
				lastGoalMinute = GlobalData.stats_goals_minutes [GlobalData.stats_goals_minutes.Length - 1] / 60;
		} 
		else if ( type == 1) //RED
		{
			//Get Red player Id
			Team team;
			
			if (id_team == 0)
				team = GlobalData.team1;
			else team = GlobalData.team2;

			for(int x=0; x<10; x++)
			{
				int amountR = Globals.getRedCards(id_team, x);
				if(amountR >0 && team.players[x].red_cards < team.players[x].red_cards_init + amountR)
				{
					team.players[x].red_cards = team.players[x].red_cards_init + amountR;
					lastGoalIDTeam = id_team;
					lastGoalIDPlayer = x;
					lastGoalMinute = Globals.getMatchTime()/60000;
					break;
				}
			}
				
			
		} 
		else if (type == 2) //YELLOW
		{
			Team team;
			
			if (id_team == 0)
				team = GlobalData.team1;
			else team = GlobalData.team2;

			for(int x=0; x<10; x++)
			{
				int amountY = Globals.getYellowCards(id_team, x);
				if(amountY >0 && team.players[x].yellow_cards < team.players[x].yellow_cards_init + amountY)
				{
					team.players[x].yellow_cards = team.players[x].yellow_cards_init + amountY;
					lastGoalIDTeam = id_team;
					lastGoalIDPlayer = x;
					lastGoalMinute = Globals.getMatchTime()/60000;
					break;
				}
			}



			int LastNumberY = Globals.getLastNumberYellowCards();

			
		}

		// A negative player index is read as its absolute value in the opposite team, e.g. -3 with
		// team 0 names team2 player 3.
		if (lastGoalIDPlayer >= 0) {
			lastGoalPlayerName = lastGoalIDTeam == 0 ? GlobalData.team1.players [lastGoalIDPlayer].name : GlobalData.team2.players [lastGoalIDPlayer].name;
			lastGoalIDPlayerReal = lastGoalIDTeam == 0 ? GlobalData.team1.players [lastGoalIDPlayer].id : GlobalData.team2.players [lastGoalIDPlayer].id;
		} else {
			lastGoalIDPlayer = Mathf.Abs(lastGoalIDPlayer);
			lastGoalPlayerName = lastGoalIDTeam == 0 ? GlobalData.team2.players [lastGoalIDPlayer].name : GlobalData.team1.players [lastGoalIDPlayer].name;
			lastGoalIDPlayerReal = lastGoalIDTeam == 0 ? GlobalData.team2.players [lastGoalIDPlayer].id : GlobalData.team1.players [lastGoalIDPlayer].id;
		}

		if(type == 0)
		{
			lastGoalShow = false;

			GUIControllerGame.PopupInfoData popup = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.GOAL);
			// The goal popup shows both flags, the current score from GlobalData and both short
			// names.
			popup.SetGoal(lastGoalPlayerName, lastGoalMinute, (Texture2D)FlagsManager.GetInstance().getFlag(int.Parse(GlobalData.team1.flag)), (Texture2D)FlagsManager.GetInstance().getFlag(int.Parse(GlobalData.team2.flag)), GlobalData.goals_1, GlobalData.goals_2, GlobalData.team1.siglas_name.ToUpper(), GlobalData.team2.siglas_name.ToUpper());
			guiGame.GetPopupQueue().Enqueue(popup);


		}
		else if(type == 2) //Yellow card
		{
			GUIControllerGame.PopupInfoData popup = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.CARD);
			popup.SetCard(lastGoalPlayerName, GUIControllerGame.PopupInfoData.CARD_TYPE.YELLOW);
			guiGame.GetPopupQueue().Enqueue(popup);
		}
		else if(type == 1)
		{
			GUIControllerGame.PopupInfoData popup = new GUIControllerGame.PopupInfoData(GUIControllerGame.PopupInfoData.TYPE.CARD);
			popup.SetCard(lastGoalPlayerName, GUIControllerGame.PopupInfoData.CARD_TYPE.RED);
			guiGame.GetPopupQueue().Enqueue(popup);

		}
	}

	/// <summary>
	/// Each outfield player farther than 15 from the pitch origin, on a coin flip, triggers
	/// animation 601 or 602 at a random start point from 0 to 1; every other player gets
	/// triggerAnim(0, -1).
	/// </summary>
	public void StartEstiraments()
	{
		int val = 0;
		
		for(int x=0; x<2; x++)
		{
			for(int num=0; num<10; num++)
			{
				if(x==0)
				{
					if(Vector3.Distance(team0Script[num].transform.position, Vector3.zero) > 15 && UnityEngine.Random.Range(0,2) == 0){
						val = UnityEngine.Random.Range(601,603) ;
						team0Script[num].triggerAnim(val, UnityEngine.Random.Range(0.0f,1.0f));
					}
					else 
					{
						team0Script[num].triggerAnim(0, -1);
					}
				} else {
					if(Vector3.Distance(team1Script[num].transform.position, Vector3.zero) > 15  && UnityEngine.Random.Range(0,2) == 0){
						val = UnityEngine.Random.Range(601,603) ;						
						team1Script[num].triggerAnim(val, UnityEngine.Random.Range(0.0f,1.0f));
					}
					else 						
					{
						team1Script[num].triggerAnim(0, -1);
					}
				}
			}
		}
	}
}
