/*
 * Handles the competition-type menu. One button stores competition id 17 and, in career mode,
 * looks up that competition's localized name, then opens team selection. Another button opens the
 * DLC screen. Back only navigates while in career mode.
 */
using UnityEngine;

public class GUIControllerSelectCompetitionType : BravinexGUIController {
	public SceneManager scn;
	
	public BravinexGUI gui;
	
	public override void CustomStart(){
	}
	
	public override void OnFocusLost( string gameobj, string element)
	{
	}
	
	public override void OnFocusGet( string gameobj, string element)
	{			
	}
	
	public override void CustomUpdate()
	{		
		
	}
	
	public override void OnClickListener( string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
			
		} else if (element == "back") {
			goBack ();
			
		}else if(element == "wcbut"){
			// The id is kept as a string; the team screen later turns it back into a number with
			// TryParse to query competition_teams.
			GlobalData.competition = string.Empty+17;	
			if(GlobalData.state == GameState.CompetitionCreation){				
				GlobalData.currentcompetition.id_competition = 17;	
				// Rows[0] is read without a check, so a competitions row with this id must exist.
				DataTable dt = GlobalData.database.ExecuteQuery("select * from competitions where id="+GlobalData.currentcompetition.id_competition+";");
				Competition c = Competition.loadCompetition(dt.Rows[0]);
				GlobalData.currentcompetition.name = LocaleManager.getLiteral(c.name);
			}			
			scn.changeScreen(GameScreen.SelectTeam,0.2f,false);
			
		}else if(element == "roadbut"){
			scn.changeScreen(GameScreen.SelectContinent);
		}
		
	}
	
	public override void goBack(){
		if(
			GlobalData.state == GameState.CompetitionCreation){
				scn.changeScreen(GameScreen.CreateCompetition);
		}
		
	}
}
