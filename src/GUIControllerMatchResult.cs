/*
 * Drives the post-match result screen. The "load" event fills it from GlobalData: the final score
 * in two enlarged labels, both captains' outfits, the celebration or sorrow animations, the team
 * flags and, when a special-match prize is still unclaimed, the coin reward. It then asks for an
 * interstitial ad. The screen opens with gui_popup enabled and both gui and gui_next disabled, and
 * either answer to the popup reverses that. Other clicks either leave for GlobalData.nextScene or
 * open a share link built from the score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIControllerMatchResult : BravinexGUIController
{
	
	private static int interstitial_popup_counter = 0;
	
	public personalizer playerpers1;
	public personalizer playerpers2;
	public SceneManager scn;
	public FlagsManager flags;
	public SetStartTexture flag1;
	public SetStartTexture flag2;
	public BravinexGUI gui;
	public BravinexGUI gui_popup;
	public BravinexGUI gui_next;
	public BravinexGUI prevNext;
	public Texture2D texCheck;
	public Texture2D texFail;
	
	BravinexGUI.GUIObject labelMission1;
	BravinexGUI.GUIObject labelMission2;
	BravinexGUI.GUIObject labelMission3;
	BravinexGUI.GUIObject texMission1;
	BravinexGUI.GUIObject texMission2;
	BravinexGUI.GUIObject texMission3;
	
	BravinexGUI.GUIObject taula_wins;
	BravinexGUI.GUIObject wins_labels;
	BravinexGUI.GUIObject total_label;
	BravinexGUI.GUIObject wins_values;
	BravinexGUI.GUIObject total_value;
	public BravinexGUI popupClau;
	public ParticleSystem confeti1;
	public ParticleSystem confeti2;
	
	public override void CustomStart() 
	{
	}
	
	public override void CustomUpdate() 
	{}
	
	/// <summary>
	/// Coroutine that yields the WWW, so it waits until the download finishes and only then reads
	/// the texture. It does nothing unless it is run through StartCoroutine.
	/// </summary>
	public IEnumerator WaitForTexture( BravinexGUI.GUIObjectData pict, WWW www)
	{
    	yield return www;
    	pict.tex = www.texture;
    }
	
	public override void OnClickListener(string gameobj, string element, int index, int player) 
	{
		// carga inicial de pantalla
		if (gameobj == "load")
		{
			// The popup starts as the only active layer. gui and gui_next stay disabled until the
			// popup's cancel or confirm handler turns them back on.
			gui.enabled = false;
			gui_popup.enabled = true;
			gui_next.enabled = false;
			gui.FindElement("share_text").visible = false;
			gui.FindElement("coins_box").visible = false;
			gui.FindElement("coins_prize").visible = false;
			gui.FindElement("button_fb").visible = false;
			gui.FindElement("button_tw").visible = false;
			
			taula_wins = gui.FindElement("taula_wins");
			wins_labels = gui.FindElement("wins_labels");
			total_label = gui.FindElement("total_label");
			wins_values = gui.FindElement("wins_values");
			total_value = gui.FindElement("total_value");
			
			gui.FindElement("online_labels").visible = false;
			
			int id_comp = 0;
			if (GlobalData.state == GameState.Competition)
				id_comp = GlobalData.currentcompetition.id;
			
			BravinexGUI.GUIObject lbl1 = gui.FindElement("team1_goals");
			BravinexGUI.GUIObject lbl2 = gui.FindElement("team2_goals");
			
			gui.FindElement("button_stars").visible = false;
			gui.FindElement("button_cash").visible = false;
			
			// The two score labels sit symmetrically 55 units either side of centre, raised by
			// 111, with a large font. The gui.Recalculate call at the end of load applies these
			// offsets.
			lbl1.offx = -55;
			lbl1.offy = -111;
			lbl1.fontSize = 100;
			lbl2.offx = 55;
			lbl2.offy = -111;
			lbl2.fontSize = 100;
			
			taula_wins.visible = false;
			wins_labels.visible = false;
			total_label.visible = false;
			wins_values.visible = false;
			total_value.visible = false;
			
			gui.FindElement("share_text").visible = true;
			gui.FindElement("coins_box").visible = true;
			gui.FindElement("coins_prize").visible = true;
			gui.FindElement("button_fb").visible = true;
			gui.FindElement("button_tw").visible = true;
			
			// The prize box stays only when this special match's encrypted flag is still false and
			// the award is non-zero. For example, an award of 0 hides the box even if the prize
			// was never given.
			bool premiado = PlayerPrefsEncrypted.GetBool("prize_special_game_given_" + GlobalData.id_special_match, false) ;
			if (premiado || GlobalData.coins_award_special_match == 0)
			{
				gui.FindElement("coins_box").visible = false;
				gui.FindElement("coins_prize").visible = false;
			}
			else
			{
				gui.FindElement("coins_prize").setText("" + GlobalData.coins_award_special_match);
			}
			
			Player captain = Player.loadCaptain(GlobalData.database, GlobalData.team1.id);
			playerpers1.setCaptainCustome(captain);
			captain = Player.loadCaptain(GlobalData.database, GlobalData.team2.id);
			playerpers2.setCaptainCustome(captain);
			
			// el valor de victoria
			lbl1.setFullText(GlobalData.goals_1.ToString());
			lbl2.setFullText(GlobalData.goals_2.ToString());
			
			// calculo a quien animar
			int p1_anim, p2_anim;
			p1_anim = p2_anim = 0;
			
			// career?
			if(GlobalData.state == GameState.Career)
			{
				
				// In career mode, player one's animation depends only on the career type (1
				// celebrates, anything else shows sorrow), not on the score. Player two celebrates
				// only with strictly more goals.
				p1_anim = GlobalData.type_carrer == 1 ? AnimationController.CELEBRATION : AnimationController.SORROW;
				if(GlobalData.goals_2 > GlobalData.goals_1)
				{
					p2_anim = AnimationController.CELEBRATION;
				}
				else
				{
					p2_anim = AnimationController.SORROW;
				}
			}
			else
			{
				if(GlobalData.goals_1 > GlobalData.goals_2)
				{
					p1_anim = AnimationController.CELEBRATION;
					p2_anim = AnimationController.SORROW;
				}
				else if(GlobalData.goals_1 == GlobalData.goals_2)
				{
					// Outside career, a draw makes both captains show sorrow.
					p1_anim = p2_anim = AnimationController.SORROW;
				}
				else if(GlobalData.goals_2 > GlobalData.goals_1)
				{
					p1_anim = AnimationController.SORROW;
					p2_anim = AnimationController.CELEBRATION;
				}
			}
			
			AnimationController ani = playerpers1.transform.GetComponent<AnimationController>();
			ani.triggerAnim(p1_anim, -1);
			
			ani = playerpers2.transform.GetComponent<AnimationController>();
			ani.triggerAnim(p2_anim, 0.7f);
			
			// actualizamos tambien los equipos implicados
			flag1.setNewTexture(flags.getFlag(int.Parse(GlobalData.team1.flag)));
			flag2.setNewTexture(flags.getFlag(int.Parse((GlobalData.team2.flag))));

			gui.Recalculate();
			
			mobileIntegration.showInterstitial();
		}
		else if (gameobj == "GUIPopupConfirm")
		{
			if (element == "cancel")
			{
				gui_popup.enabled = false;
				gui.enabled = true;
				gui_next.enabled = true;
			}
			else if (element == "confirm")
			{
				// Opens an external store page, then restores the same layers as cancel does.
				Application.OpenURL ("https://play.google.com/store/apps/details?id=com.melrotia.strikersoccerbrasil&referrer=utm_source%3Drevenge");
				gui_popup.enabled = false;
				gui.enabled = true;
				gui_next.enabled = true;
			}
		}
		else
		{
			// botón pasar
			if(element == "next")
			{
				// Leaving goes through goBack, so the destination is whatever GlobalData.nextScene
				// holds.
				goBack ();
			}
			
			if (element == "button_fb")
			{
				jumpShare("facebook_share_url");
			}
			else if (element == "button_tw")
			{
				jumpShare("twitter_share_url");
			}
		}
		
	}
	
	void jumpShare(string key)
	{
		// These are the placeholders handed to the localized template. Team names are localized
		// first; goals are plain integers, so a 2-1 result gives goals1 "2" and goals2 "1".
		Dictionary<string, string> options = new Dictionary<string, string>();
		options.Add("team1", LocaleManager.getLiteral(GlobalData.team1.name));
		options.Add("team2", LocaleManager.getLiteral(GlobalData.team2.name));
		options.Add("goals1", GlobalData.goals_1.ToString());
		options.Add("goals2", GlobalData.goals_2.ToString());
		
		// The literal stored under the key works as a URL template. getLiteral fills in the
		// placeholders and the result is opened unchanged.
		string url = LocaleManager.getLiteral(key, options);
		
		Application.OpenURL(url);
	}
	
	public override void goBack() 
	{
		scn.changeScreen(GlobalData.nextScene);
	}
}
