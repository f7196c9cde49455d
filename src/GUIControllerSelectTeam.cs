/*
 * Shows every team of the stored competition as a row of captain models on a horizontally
 * scrolling container, and lets the player pick one by dragging with momentum or with the arrow
 * buttons. The load event queries the competition's teams, sorts them by localized name, spawns
 * one captain per team default_dist apart and centres the middle one. Each frame the centred index
 * is derived from the container's x, the name label is updated and the models are rescaled.
 * Pressing next plays a kick; 0.8 seconds later the team is stored according to the game state and
 * the screen changes.
 */
using UnityEngine;
using System.Text;
using System.Collections;

public class GUIControllerSelectTeam : BravinexGUIController
{

	public SceneManager scn;
	public Transform player_container;
	public GameObject player_prefab;
	public TextureGen texgen;
	/// <summary>
	/// Only its rotation is used, as the rotation of every spawned captain.
	/// </summary>
	public Transform default_quat;
	/// <summary>
	/// Captain transforms in team_sort order; index i is spawned at x = (i - count/2) *
	/// default_dist relative to the container.
	/// </summary>
	private Transform[] players;
	private string[] team_names;
	private BravinexGUI.GUIObject label;
	public BravinexGUI gui;
	/// <summary>
	/// Set by next. While it is true, CustomUpdate skips all scroll handling and counts time_shoot
	/// toward committing the team.
	/// </summary>
	private bool has_shoot = false;
	public Transform ball;
	private Transform ball_root;
	/// <summary>
	/// Spacing between neighbouring captains, also used to convert the container's x offset back
	/// into an index.
	/// </summary>
	private float default_dist = 3.6f;
	
	DataTable teams;

	/// <summary>
	/// Teams sorted by localized name; players, team_names and every index on this screen follow
	/// this order.
	/// </summary>
	private Team[] team_sort;
	public class TeamNameComparer : System.Collections.IComparer{
		public TeamNameComparer(){

		}
		int System.Collections.IComparer.Compare(object x, object y) {
			Team a = (Team)x;
			Team b = (Team)y;			
			// string.CompareTo compares using the current culture.
			return a.name.CompareTo(b.name);
		}
	}

	public override void CustomStart ()
	{
		label = gui.FindElement ("country_name");
	}

	/// <summary>
	/// True from mouse down until mouse up.
	/// </summary>
	bool scrolling;
	float init_pos;
	float init_container_pos;
	/// <summary>
	/// The x the container eases toward once coasting stops.
	/// </summary>
	float destination_pos;
	/// <summary>
	/// Container speed in units per second; it decays each frame and is zeroed by parado below 2.
	/// </summary>
	float scroll_speed;
	float last_pos;
	/// <summary>
	/// Index of the captain last snapped to the centre, used by next and the arrow buttons.
	/// </summary>
	private int selected;
	/// <summary>
	/// Set when goBack destroys the models, so rescaling stops using them.
	/// </summary>
	private bool deleted;
	private float time_shoot;

	/// <summary>
	/// Scales each captain by its world x distance from the centre. Beyond 10 units it keeps scale
	/// 6 and height 0. Within 10 units, a closeness factor of 1 - |x|/10 adds up to 3.2 to the
	/// scale and lowers the model by up to 2. For example, x = 2.5 gives a factor of 0.75, scale
	/// 8.4 and y = -1.5, while x = 0 gives scale 9.2 and y = -2.
	/// </summary>
	private void recalculateScales ()
	{
		if (deleted)
			return;
		for (int i = 0; i < players.Length; i++) {
			if (players [i] != null) {
				float val = Mathf.Abs (players [i].position.x);
				float scl = 6f;
				float height = 0;
				if (val < 10f) {
					val = val / 10f;
					val = 1f - val;
					scl += val * 3.2f;
					height = 0f - val * 2f;
				}
					
				Vector3 pos = players [i].transform.localPosition;
				pos.y = height;
				players [i].transform.localPosition = pos;
				players [i].transform.localScale = new Vector3 (scl, scl, scl);
			}
		}
	}

	public override void CustomUpdate ()
	{
		// The centred index comes from the container's x: 0 means the middle team, and each
		// default_dist to the right moves one team lower. With 7 teams and x = 7.2, round(2) is 2
		// and 3 - 2 gives index 1.
		int current = (int)Mathf.Round (player_container.position.x / default_dist);
		current = players.Length / 2 - current;
		// Clamping keeps the label lookup in range when the row is dragged past either end.
		if (current < 0)
			current = 0;
		else if (current >= players.Length)
			current = players.Length - 1;
		// While the kick plays, the ball is pinned to the captain's ball bone every frame. The
		// container stays still here because all movement code is in the else branch.
		if (has_shoot && !deleted && ball_root != null) {
			ball.position = ball_root.position;
			time_shoot += Time.deltaTime;
			if (time_shoot > 0.8f) {	
				// The flag is cleared whenever a team is picked; saveTactic clears it too.
				GUIControllerMatchPreview.myAutoLineupDone = false;			
				Team t = team_sort [current];
				if (GlobalData.state == GameState.Friendly) {
					// current_team tells which side of a friendly is being chosen. Side 1 also
					// restores the last tactic saved by the tactic screen, 433 by default; side 2
					// uses the team's own tactic.
					if (GUIControllerMatchPreview.current_team == 1) {
						PlayerPrefs.SetInt ("friendly_team1", t.id);
						GlobalData.team1 = t;
						string lastTactic = PlayerPrefs.GetString ("last_tactic", "433");
						GlobalData.TacticTeam0 = "newTactics/" + lastTactic;
					} else {
						PlayerPrefs.SetInt ("friendly_team2", t.id);
						GlobalData.team2 = t;
						GlobalData.TacticTeam1 = "newTactics/" + GlobalData.team2.tactic;
					}
					scn.changeScreen (GameScreen.MatchPreview);
				} else if (GlobalData.state == GameState.CompetitionCreation) {
					GlobalData.currentcompetition.user_team = t.id;
					scn.changeScreen (GameScreen.Options);
				} else if (GlobalData.state == GameState.OnlineChallenge) {
					// The first online pick, made while no challenge team is saved, becomes the
					// challenge team and returns to the lobby. Later picks set the opponent and
					// start a match.
					if (PlayerPrefs.GetInt ("online_challenge_team", 0) == 0) {
						PlayerPrefs.SetInt ("online_challenge_team", t.id);
						scn.changeScreen (GameScreen.OnlineRanking);
					} else {	
						PlayerPrefs.SetInt ("friendly_team2", t.id);
						GlobalData.team2 = t;
						GlobalData.TacticTeam1 = "newTactics/" + GlobalData.team2.tactic;
						scn.changeScreen (GameScreen.MatchPreview);
					}
						
				}
				for (int i = 0; i < players.Length; i++) {
					GameObject.Destroy (players [i].gameObject);

				}
			}
		} else {
			if (!scrolling) {
				// Mouse down starts a drag and records the starting mouse and container x. It also
				// switches the selected captain to 503, the load-time animation of captains that
				// are not centred.
				if (Input.GetMouseButtonDown (0)) {
					scrolling = true;
					init_pos = Input.mousePosition.x;
					init_container_pos = player_container.position.x;
					last_pos = Input.mousePosition.x;
					if (!has_shoot) {
						AnimationController anim = players [selected].GetComponent<AnimationController> ();
						anim.triggerAnim (503);
					}
				} else {
					// Without a drag, leftover speed moves the container and decays by 5% per
					// frame until parado stops it. After that the container closes 10% of the gap
					// to destination_pos each frame. From 10 units/s it takes about 32 frames to
					// fall under 2.
					if (scroll_speed != 0f) {
						player_container.position = new Vector3 (player_container.position.x + scroll_speed * Time.deltaTime, player_container.position.y, player_container.position.z);
						scroll_speed *= 0.95f;
						parado ();
					} else if (destination_pos != player_container.position.x) {
						player_container.position = new Vector3 (Mathf.Lerp (player_container.position.x, destination_pos, 0.1f), player_container.position.y, player_container.position.z);
					}
				}
			} else if (Input.GetMouseButtonUp (0)) {
				// Releasing sets destination_pos to 0 before calling parado. If the release speed
				// is 2 or more, parado does not snap yet, and coasting calls it again each frame
				// until it does.
				scrolling = false;
				destination_pos = 0f;
				parado ();
			} else {
				// Dragging moves the container 1 unit per 100 pixels from where the drag began.
				// Speed is the last frame's delta in the same units per second: 20 pixels in a
				// 1/60 s frame gives 0.2 / 0.0167, or 12 units/s.
				float n = Input.mousePosition.x;
				player_container.position = new Vector3 (init_container_pos + ((n - init_pos) / 100f), player_container.position.y, player_container.position.z);
				scroll_speed = ((n - last_pos) / 100f) / Time.deltaTime;
				last_pos = Input.mousePosition.x;
			}
		}
		label.setText (team_names [current]);
		// Runs every frame, so the scales follow the container during scrolling and snapping.
		recalculateScales ();
	}

	/// <summary>
	/// Once speed drops below 2 units/s, this stops coasting and takes the index nearest the centre
	/// as selected. It then aims destination_pos at the x that centres that captain exactly and
	/// gives it animation 502. With 7 teams and x = 4.0, round(1.11) is 1, so selected = 2 and the
	/// destination is 3.6.
	/// </summary>
	private void parado ()
	{
		if ((Mathf.Abs (scroll_speed)) < 2f) {
			scroll_speed = 0f;
			selected = (int)Mathf.Round (player_container.position.x / default_dist);
			selected = players.Length / 2 - selected;
			if (selected < 0)
				selected = 0;
			else if (selected >= players.Length)
				selected = players.Length - 1;
			
			destination_pos = (players.Length / 2 - selected) * default_dist;
			if (!has_shoot) {
				AnimationController anim = players [selected].GetComponent<AnimationController> ();
				anim.triggerAnim (502);
			}
		}
	}

	public override void OnClickListener (string gameobj, string element, int index, int player)
	{
		// Load resets the kick and scroll state, puts the ball at a fixed offset from this object
		// and recentres the container before building the row of captains.
		if (gameobj == "load") {
			has_shoot = false;
			time_shoot = 0f;
			scrolling = false;
			destination_pos = 0f;
			scroll_speed = 0f;
			ball.transform.position = new Vector3 (-0.56f, -4.122566f, -4.23f) + transform.position;
			player_container.position = new Vector3 (0f, player_container.position.y, player_container.position.z);
			int id_competition;
			// TryParse yields 0 when the stored competition is empty or not a number, and the
			// query then uses id 0.
			int.TryParse (GlobalData.competition, out id_competition);
			teams = GlobalData.database.ExecuteQuery ("select * from competition_teams where id_competition=" + id_competition + ";");
			players = new Transform[teams.Rows.Count];
			team_names = new string[teams.Rows.Count];
			team_sort = new Team[teams.Rows.Count];
			// The first pass loads each team only to get its localized name for sorting.
			for(int k=0;k<teams.Rows.Count;k++){
				Team t = Team.loadTeam(GlobalData.database, int.Parse(teams.Rows[k]["id_team"]));
				t.name = LocaleManager.getLiteral(t.name);
				team_sort[k] = t;
			}
			System.Array.Sort (team_sort, new TeamNameComparer());
			// The second pass reloads each team by id in sorted order, with shirt 0, and fetches
			// its captain for the model.
			for (int i = 0; i < teams.Rows.Count; i++) {			
				Team t = Team.loadTeam(GlobalData.database, team_sort[i].id);
				t.selected_shirt = 0;
				Player player_sel = Player.loadCaptain(GlobalData.database, t.id);
				team_names [i] = team_sort [i].name;
				// Captains are placed default_dist apart with the middle index at the container's
				// origin. With 7 teams, index 0 sits at -10.8 and index 6 at +10.8. With 6 teams
				// the integer division puts index 3 at the origin.
				GameObject new_player = (GameObject)Instantiate(player_prefab, new Vector3 ((i - teams.Rows.Count / 2) * default_dist, 0f, 0f) + player_container.transform.position, default_quat.rotation);										
				new_player.transform.FindChild("shadow").GetComponent<ShadowPosition>().enabled = false;
				
				new_player.transform.localScale = new Vector3(6f,6f,6f);
				// Assigning the parent keeps the world position set above, so later container
				// moves carry the whole row.
				new_player.transform.parent = player_container;
				personalizer pers = new_player.GetComponent<personalizer>();
				pers.setCaptainCustome(player_sel);
				AnimationController anim = new_player.GetComponent<AnimationController>();
				anim.default_anim = 503;
				// The middle index starts selected with 502, the same animation parado gives a
				// captain when it snaps to the centre.
				if (i == teams.Rows.Count / 2) {
					anim.default_anim = 502;
					selected = i;
				}
				players [i] = new_player.transform;
			}
			recalculateScales ();
			deleted = false;
		} else if (element == "back") {
			goBack ();		
		} else if (element == "next") {			
			// Next stops the row and snaps selected to the captain nearest the centre, the team
			// the label names, then finds the ball bone that CustomUpdate then keeps the ball on.
			scroll_speed = 0f;
			parado ();
			AnimationController anim = players [selected].GetComponent<AnimationController> ();
			anim.triggerAnim (800);
			ball_root = players[selected].FindChild("C_Player_Root_Fx/Bip001_ball_bone").transform;
			time_shoot = 0f;
			has_shoot = true;
		} else if (element == "butleft") {
			// The arrows only set a starting speed of ±10 units/s. At 60 fps the decay coasts
			// about 2.7 units, which is under one default_dist, and parado rounds that to the
			// neighbour. Positive speed moves the container right and lowers the index by one.
			scroll_speed = 10f;
			if (!has_shoot) {
				AnimationController anim = players [selected].GetComponent<AnimationController> ();
				anim.triggerAnim (503);
			}
		} else if (element == "butright") {
			scroll_speed = -10f;
			if (!has_shoot) {
				AnimationController anim = players [selected].GetComponent<AnimationController> ();
				anim.triggerAnim (503);
			}
		}
	}

	public override void goBack ()
	{
		// Destroys the captains and sets deleted so recalculateScales stops touching them.
		for (int i = 0; i < players.Length; i++) {
			GameObject.Destroy (players [i].gameObject);			
		}
		deleted = true;
		if (GlobalData.state == GameState.CompetitionCreation) {
			// Career with competition 17 returns to competition select; every other case goes to
			// the DLC screen.
			scn.changeScreen (GlobalData.currentcompetition.id_competition==17?GameScreen.CompetitionType:GameScreen.SelectContinent);
		} else {
			scn.changeScreen (GameScreen.SelectContinent);
		}
	}
}
