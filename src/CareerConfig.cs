using UnityEngine;

/// <summary>
/// The setup of the current career level: where the match starts (half, minute, a set piece,
/// red-carded players, goals already scored) and what the player must do to pass it and earn the
/// stars. The pause screen and the match read it in every mode, so the defaults describe a plain
/// match: start of the first half, no offsets, no cards, win to pass, full stamina.
/// </summary>
public class CareerConfig {

	// Draw decided on penalties
	public static bool career_penalty_shootout = false;

	// Goals already on the scoreboard when the level starts
	public static int goals_offset_1 = 0;
	public static int goals_offset_2 = 0;

	// Condition to pass the level
	public static CareerSuccessConditions career_success_condition = CareerSuccessConditions.Win;
	public static int x_success_condition = 0;
	public static int id_player_success_condition = 0;

	// Conditions for the second and third stars
	public static CareerSuccessConditions star2_condition = CareerSuccessConditions.Win;
	public static int x_star2_condition = 0;
	public static int id_star2_success_condition = 0;

	public static CareerSuccessConditions star3_condition = CareerSuccessConditions.Win;
	public static int x_star3_condition = 0;
	public static int id_star3_success_condition = 0;

	// Scenes shown after the level
	public static bool has_scenes_success = false;
	public static bool has_scenes_failure = false;

	// Starting state of the match
	public static int[] redcarded_players = new int[0];
	public static int part = (int)CareerInitialPart.FirstHalf;
	public static int minutePart = 0;
	public static int eventType = 0;
	public static int teamDidEvent = 0;
	public static int xPosStrikerCoordinates = 0;
	public static int zPosStrikerCoordinates = 0;
	public static int initial_state_stamina = 99;
}
