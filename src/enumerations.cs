/*
 * Shared enumerations for game modes, menu screens, store items, movement waypoints and the
 * conditions and setup of career levels. Because each member's integer follows its position,
 * inserting a member in the middle shifts the values of the ones after it.
 */
using UnityEngine;

public enum StadiumSize {

	Little,
	Medium,
	Big,
	Full

};


public enum GameState {

	Main,
	Options,
	Friendly,
	Friendly2,
	Tutorial,
	CompetitionCreation,
	Competition,
	Career,
	Editor,
	Penalties,
	OnlineChallenge,
	SpecialMatch
};

public enum CompetitionState {

	Menu,
	Standings,
	GroupBoard,
	FinalsGames,
	Calendar,
	Market,
	Rankings,
	ReloadMenu

};

public enum GameScreen{
	
	MainMenu,
	MatchPreview,
	CreateCompetition,
	SelectTeam,
	MatchResult,
	CompetitionGroups,
	SelectContinent,
	Options,
	Tactics,
	CompetitionType,
	RoadToGloryMap,
	RoadToGloryLevel,
	Loading,
	CompetitionLeagues,
	Game,
	LeagueResults,
	Finals,
	Lineup,
	ControlHelp,
	Credits,
	Store,
	ConfirmFriends,
	PurchasePowerups,
	DailyRewards,
    OnlineRanking,
    SelectDivision,
    SelectTeamSpecialMatch



};

/// <summary>
/// Numbering starts at 1, so Facilities is 4 and default(ItemType), which is 0, matches no member.
/// </summary>
public enum ItemType{
	StarPlayer = 1,
	Accessories,
	PowerUps,
	Facilities
};

/// <summary>
/// Numbering starts at 1, so Transport ends up as 17.
/// </summary>
public enum ItemSubtype{
	Botas = 1,
	Espinilleras,
	Guantes,
	Pelotas,
	JugadoresEstrella,
	Powerup_speed,
	Powerup_shot,
	Powerup_technique,
	Powerup_defense,
	Powerup_resistance,
	Powerup_energy,
	Vestuarios,
	Cesped,
	Estadios,
	Focos,
	Marcadores,
	Transport	

};

public enum WayPointType {

	Enter,
	Shoot,
	Pass,
	Steal,
	Tackle,
	Jump

};

#region Career enumerations
public enum CareerSuccessConditions {
	Win,
	PlayerScoreXGoalsAndWin,
	PlayerScoreXGoals,
	NoCards,
	NoRedCards,
	NoYellowCards,
	NoGoalsAgainst,
	GetLessThanXGoals,
	DoXCompletePasses,
	DoXShoots,
	DoXGoalShoots,
	DefendXRivalShoots,
	DefendXRivalGoalShoots,
	GetXPercentOfGoalShoots,
	WinBallPossession,
	GetXPercentOfPossession,
	WinGameByXGoals,
	ScoreXOrMoreGoals
}


/// <summary>
/// Easy through DumbNeverWins map to 1 through 4.
/// </summary>
public enum CareerInitialStateRivalIA {
	Easy = 1,
	Medium,
	Hard,
	DumbNeverWins
}


public enum CareerInitialPart {
	FirstHalf = 1,
	SecondHalf
}


/// <summary>
/// Team1 is fixed at 0 and Team2 follows as 1.
/// </summary>
public enum CareerInitialStateTeamEvent {
	Team1 = 0,
	Team2
}


public enum CareerInitialStateEvent {
	Fault = 0,
	Goal
}

public enum CareerStepType {
	Image = 0,
	NewsPaper,
	FinalMessage
}


#endregion
