/*
 * Shows a penalty shoot-out scoreboard with each team's flag and short name and five result slots
 * per team. updateGui is called once per kick and alternates between the teams: it marks the
 * current slot as a goal or a miss from GlobalData, and after team 2's kick it advances to the
 * next round. After round five, all slots are blanked and counting restarts at round 1.
 */
using UnityEngine;

public class GuiControllerPenalties : MonoBehaviour
{
	public Texture2D texGoal;
	public Texture2D texMiss;
	public Texture2D texNoshot;
	public FlagsManager flags;
	
	bool team1 = true;
	/// <summary>
	/// Round number from 1 to 5, used in the slot names result1_N and result2_N.
	/// </summary>
	int penaltyRound = 1;
	BravinexGUI guiPen;

	void Start ()
	{
		guiPen = GetComponent ("BravinexGUI") as BravinexGUI;
		Team t1 = GlobalData.team1;
		Team t2 = GlobalData.team2;
		// Names and flags are set only when team 1's flag exists in the FlagsManager.
		if (flags.getFlag(int.Parse(t1.flag)) != null) {
			guiPen.FindElement ("team1").tex = (Texture2D)flags.getFlag (int.Parse(t1.flag));
			guiPen.FindElement ("team2").tex = (Texture2D)flags.getFlag (int.Parse(t2.flag));
			guiPen.FindElement ("team1").text = t1.siglas_name;
			guiPen.FindElement ("team2").text = t2.siglas_name;
		}
	}
	
	void Update ()
	{
		
	}
	
	public void updateGui ()
	{
		if (team1) {
			// penaltyOut wins if both flags are set; when neither is set the slot keeps its
			// texture.
			if (GlobalData.penaltyOut) {
				guiPen.FindElement ("result1_" + penaltyRound).setTexture (texMiss);
			} else if (GlobalData.penaltyGoal) {
				guiPen.FindElement ("result1_" + penaltyRound).setTexture (texGoal);
			}
			team1 = false;
		} else {
			if (GlobalData.penaltyOut) {
				guiPen.FindElement ("result2_" + penaltyRound).setTexture (texMiss);
			} else if (GlobalData.penaltyGoal) {
				guiPen.FindElement ("result2_" + penaltyRound).setTexture (texGoal);
			}
			// The round advances only after team 2 has kicked, so each round holds one kick per
			// team.
			penaltyRound++;
			team1 = true;
			if (penaltyRound > 5) {
				resetGui();
			}
		}
		
	}
	
	/// <summary>
	/// Blanks all ten slots and starts again with team 1 in round 1.
	/// </summary>
	public void resetGui(){
		for (int i=1; i<=5; i++) {
			guiPen.FindElement ("result1_" + i).setTexture (texNoshot);
			guiPen.FindElement ("result2_" + i).setTexture (texNoshot);
		}
		team1 = true;
		penaltyRound = 1;
	}
	
}
