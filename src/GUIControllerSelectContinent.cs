/*
 * Drives a continent picker in which five buttons each map to a competition id (europa 18, asia
 * 19, samerica 20, namerica 21, africa 22) and show a matching highlight overlay. On the load
 * event the overlays are looked up, every one except the overlay for the stored competition is
 * hidden, and focus goes to that continent's button. Focusing a button moves only the highlight
 * and the remembered id. Clicking one also stores the id globally, fetches the competition name in
 * career mode and moves on to team selection.
 */
using UnityEngine;

public class GUIControllerSelectContinent : BravinexGUIController {
	public SceneManager scn;
    public BravinexGUI gui;
    public BravinexGUI gui2;
	
	/// <summary>
	/// Overlays from gui stay null until the load event finds them, so the focus and click handlers
	/// depend on load having run first.
	/// </summary>
	private BravinexGUI.GUIObject asia;
	private BravinexGUI.GUIObject europa;
	private BravinexGUI.GUIObject america;
	private BravinexGUI.GUIObject sudamerica;
	private BravinexGUI.GUIObject africa;
	
	/// <summary>
	/// Found in gui2 rather than gui; it is enabled only once a continent is clicked.
	/// </summary>
	private BravinexGUI.GUIObject nextbutton;
	
	/// <summary>
	/// Competition id of the highlighted continent; 0 when no competition was stored.
	/// </summary>
	private int current_continent;
	
	public override void CustomStart(){
	}
	
	
	
	public override void OnFocusGet( string gameobj, string element)
	{			
		// Focus writes nothing to GlobalData; only a click commits the choice.
		if(element == "button_europa" ||
			element == "button_namerica" || 
			element == "button_samerica" || 
			element == "button_asia" ||
			element == "button_africa"){
			
			// All five are hidden first so that exactly one overlay is left visible.
			europa.visible = false;
			america.visible = false;
			sudamerica.visible = false;
			asia.visible = false;
			africa.visible = false;
			if(element == "button_europa"){
				europa.visible = true;
				current_continent = 18;
			}else if(element == "button_namerica"){
				america.visible = true;
				current_continent = 21;
			}else if(element == "button_samerica"){
				sudamerica.visible = true;
				current_continent = 20;
			}else if(element == "button_asia"){
				asia.visible = true;
				current_continent = 19;
			}else if(element == "button_africa"){
				africa.visible = true;
				current_continent = 22;
			}
		}
	}
	
	public override void CustomUpdate()
	{		
		
	}
	
	public override void OnClickListener( string gameobj, string element, int index, int player) {
		if (gameobj == "load") {
			// An empty stored competition gives 0, which matches no continent, so every overlay is
			// hidden. A stored 17 from the competition-type screen behaves the same way.
			current_continent = GlobalData.competition!=string.Empty?int.Parse(GlobalData.competition):0;
			// Used unchanged when the stored id is not one of the five continents.
			string last_selected_button = gui.default_button_selected;
			
			africa = gui.FindElement("africa2");
			if(current_continent!=22){
				africa.visible = false;
			}else{
				last_selected_button = "button_africa";
			}
			america = gui.FindElement("america2");
			if(current_continent!=21){
				america.visible = false;
			}else{
				last_selected_button = "button_namerica";
			}
			sudamerica = gui.FindElement("americasud2");
			if(current_continent!=20){
				sudamerica.visible = false;
			}else{
				last_selected_button = "button_samerica";
			}
			asia = gui.FindElement("asia2");
			if(current_continent!=19){
				asia.visible = false;
			}else{
				last_selected_button = "button_asia";
			}
			europa = gui.FindElement("europa2");
			if(current_continent!=18){
				europa.visible = false;
			}else{
				last_selected_button = "button_europa";
			}
			nextbutton = gui2.FindElement("next");
			// Runs the focus handler so the overlay and current_continent agree with the chosen
			// button.
			OnFocusGet(gameobj, last_selected_button);
		}else if( element == "button_europa" ||
			element == "button_namerica" || 
			element == "button_samerica" || 
			element == "button_asia" ||
			element == "button_africa"){
		
			europa.visible = false;
			america.visible = false;
			sudamerica.visible = false;
			asia.visible = false;
			africa.visible = false;
			if(element == "button_europa"){
				europa.visible = true;
				current_continent = 18;
			}else if(element == "button_namerica"){
				america.visible = true;
				current_continent = 21;
			}else if(element == "button_samerica"){
				sudamerica.visible = true;
				current_continent = 20;
			}else if(element == "button_asia"){
				asia.visible = true;
				current_continent = 19;
			}else if(element == "button_africa"){
				africa.visible = true;
				current_continent = 22;
			}
			nextbutton.enabled = true;
			// Stored as text, e.g. 20 becomes "20", which the team screen parses to list that
			// competition's teams.
			GlobalData.competition = string.Empty+current_continent;
			if(GlobalData.state == GameState.CompetitionCreation){				
				GlobalData.currentcompetition.id_competition = current_continent;		
				// Needs a competitions row for this id, because Rows[0] is read directly.
				DataTable dt = GlobalData.database.ExecuteQuery("select * from competitions where id="+GlobalData.currentcompetition.id_competition+";");
				Competition c = Competition.loadCompetition(dt.Rows[0]);
				GlobalData.currentcompetition.name = LocaleManager.getLiteral(c.name);
			}			
			scn.changeScreen(GameScreen.SelectTeam,0.2f,false);
		}else if(element == "back"){
			goBack();
		}
	}
	
	public override void goBack(){
		// The back target depends on the mode: friendly returns to the match screen, career to
		// competition select, online to the lobby, and anything else to mode select.
		if(GlobalData.state == GameState.Friendly){
			scn.changeScreen(GameScreen.MatchPreview);
		}else if(GlobalData.state == GameState.CompetitionCreation){				
			scn.changeScreen(GameScreen.CompetitionType);
		}else if(GlobalData.state == GameState.OnlineChallenge){				
			scn.changeScreen(GameScreen.OnlineRanking);
		}else{		
			scn.changeScreen(GameScreen.MainMenu);
		}	
		
	}
}
