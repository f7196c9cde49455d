/*
 * Drives the in-match overlay: team flags and names, clock, score, energy bars for the two
 * controlled players, a power button, popups and the pause overlay. All elements are looked up by
 * name in the BravinexGUI once in CustomStart, so no setter can be used before that runs. Other
 * code feeds the overlay through the setters and by enqueuing PopupInfoData on the queue that
 * GetPopupQueue returns. Each frame CustomUpdate hides the player bars while pause, replay, camera
 * preview or a popup is active. It also takes one queued popup when none is showing, slides it in
 * from offset -200 to 0, holds it for two seconds and slides it back out. Clicks go to Globals for
 * pause and power, or start a screenshot capture followed by a share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIControllerGame : BravinexGUIController 
{

	#region Public variables

	/// <summary>
	/// The GUI for the game (that will be shown when not paused)
	/// </summary>
	public BravinexGUI gui;
	/// <summary>
	/// The GUI for the game pause (that will be shown when the game is paused))
	/// </summary>
	public GUIControllerPause pauseGUI;
    public Texture2D texPowerSprint;
    public Texture2D texPowerShoot;
    public Texture2D texPowerTackle;

    public Texture2D texYellowCard, texRedCard, texYellow2Card;

    

	#endregion

	#region Private variables

	private BravinexGUI.GUIObject buttonPause;
	private BravinexGUI.GUIObject buttonScreenshot;

	private Globals globals;
	
	private BravinexGUI.GUIObject flag_local, flag_visitor;
	private BravinexGUI.GUIObject label_local, label_visitor;
	private BravinexGUI.GUIObject label_time;
	private BravinexGUI.GUIObject label_score;
	/// <summary>
	/// playerControlled and playerControlledRival carry the player names, while each barOverlay is
	/// sized and tinted inside its barBG.
	/// </summary>
	private BravinexGUI.GUIObject playerControlled, barOverlay, playerControlledRival, barOverlayRival, barBG, barBGRival;

	private BravinexGUI.GUIObject popupCard, popupSubs, popupInjuryBG, popupGoal;
	private BravinexGUI.GUIObject goalName, goalMarcador, goalTeamLocal, goalTeamVisitor, goalFlagLocal, goalFlagVisitor;
	private BravinexGUI.GUIObject subsIn, subsOut;
	private BravinexGUI.GUIObject cardName, cardIcon;
	private BravinexGUI.GUIObject generalPopup, generalSprite;

	private BravinexGUI.GUIObject powershootbtn;


	/// <summary>
	/// True from the frame a popup is dequeued until its slide-out ends, and it blocks further
	/// dequeues until then.
	/// </summary>
	private bool bPopupVisible;
	/// <summary>
	/// bPopupGoingUp is set during the slide-in and bPopupGoingDown during the slide-out; while
	/// both are false the popup is held in place until timeToGoDown.
	/// </summary>
	private bool bPopupGoingUp;
	private bool bPopupGoingDown;
	/// <summary>
	/// Absolute Time.time at which the hold ends, set when a slide-in reaches offset 0.
	/// </summary>
	private float timeToGoDown = -1;
	/// <summary>
	/// Overlay width from the layout, read once in CustomStart and used as the width for full
	/// energy.
	/// </summary>
	private float fullBarPercent;
	/// <summary>
	/// Selects which popup element the slide steps in CustomUpdate move.
	/// </summary>
	private PopupInfoData.TYPE popupType;

	#endregion

	#region Popup Info


	/// <summary>
	/// Chooses the texture and the GlobalData counter that SetPowerButton shows.
	/// </summary>
	public enum POWER_TEX
	{
		SHOOT = 0, SPRINT = 1, TACKLE = 2
	}

	/// <summary>
	/// One queued popup: CustomUpdate reads only the fields that belong to its type, so the
	/// matching Set method should be called before enqueuing, or those fields stay null or zero.
	/// </summary>
	public class PopupInfoData
	{
		// Tipo de Popup
		public enum TYPE { GOAL = 0, SUBS = 1, INJURY = 2, CARD = 3, GENERAL = 4 }
		public TYPE type;
		// Mensaje de aviso de lesión
		public string injuryPlayer;
		// Datos de Gol
		public string goalPlayerName;
		public int goalMinute;
		public Texture2D goalFlagLocal, goalFlagVisitor;
		public int goalGoalLocal, goalGoalVisitor;
		public string goalLocalName, goalVisitorName;
		// Datos de Suplencia
		public string subsInName, subsOutName;
		// Datos de Tarjeta
		public string cardPlayerName;
		/// <summary>
		/// CustomUpdate shows texYellow2Card for any value other than RED or YELLOW.
		/// </summary>
		public enum CARD_TYPE { YELLOW = 0, RED = 1, YELLOW_2 = 2 }
		public CARD_TYPE cardType;
		public string generalTitle;
		public Texture2D generalSprite;

		// Constructor
		public PopupInfoData(TYPE _type)
		{
			type = _type;
		}

		public void SetInjury(string _injuryPlayer)
		{
			injuryPlayer = _injuryPlayer;
		}

		public void SetGoal(string _goalPlayerName, int _goalMinute, Texture2D _goalFlagLocal, Texture2D _goalFlagVisitor,
		                    int _goalGoalLocal, int _goalGoalVisitor, string _goalLocalName, string _goalVisitorName)
		{
			goalPlayerName = _goalPlayerName;
			goalMinute = _goalMinute;
			goalFlagLocal = _goalFlagLocal;
			goalFlagVisitor = _goalFlagVisitor;
			goalGoalLocal = _goalGoalLocal;
			goalGoalVisitor = _goalGoalVisitor;
			goalLocalName = _goalLocalName;
			goalVisitorName = _goalVisitorName;
		}

		public void SetSubstitution(string inname, string outname)
		{
			subsInName = inname;
			subsOutName = outname;
		}

		public void SetCard(string _name, CARD_TYPE _cardType)
		{
			cardPlayerName = _name;
			cardType = _cardType;
		}

		public void SetGeneral(string _name, Texture2D _tex)
		{
			generalTitle = _name;
			generalSprite = _tex;
		}
	}
	
	#endregion

	#region General Methods

	private Rect ScreenRect = new Rect(0f, 0f, Screen.width, Screen.height);

	/// <summary>
	/// Sets both flags, but CustomUpdate later changes only visible, so enabled keeps the value set
	/// here.
	/// </summary>
	public void SetPauseButtonVisible(bool value)
	{
		buttonPause.enabled = value;
		buttonPause.visible = value;
	}

	/// <summary>
	/// With _visible false the button is hidden whatever t is. Otherwise it shows the power's
	/// texture and its remaining count, and a count of zero or below disables it, so
	/// OnClickListener ignores its clicks; for example nPowersTackle 0 shows "0" on a disabled
	/// button.
	/// </summary>
	public void SetPowerButton(POWER_TEX t, bool _visible)
	{
		if(!_visible) { powershootbtn.visible = false; return; }

		if(t == POWER_TEX.SHOOT)
		{
			powershootbtn.setTexture(texPowerShoot); powershootbtn.setFullText(GlobalData.nPowersAttack.ToString());
			if(GlobalData.nPowersAttack <= 0) powershootbtn.enabled = false;
			else powershootbtn.enabled = true;
		}
		else if(t == POWER_TEX.TACKLE)
		{
			powershootbtn.setTexture(texPowerTackle); powershootbtn.setFullText(GlobalData.nPowersTackle.ToString());
			if(GlobalData.nPowersTackle <= 0) powershootbtn.enabled = false;
			else powershootbtn.enabled = true;
		}
		else if(t == POWER_TEX.SPRINT)
		{
			powershootbtn.setTexture(texPowerSprint); powershootbtn.setFullText(GlobalData.nPowersSprint.ToString());
			if(GlobalData.nPowersSprint <= 0) powershootbtn.enabled = false;
			else powershootbtn.enabled = true;
		}

		powershootbtn.visible = true;
	}
	
	#endregion

	#region Overrided Methods

	// Use this for initialization
	public override void CustomStart()
	{
		// Names must match the elements in the gui layout, since every later call uses these
		// references.
		flag_local = gui.FindElement("flag_local");
		flag_visitor = gui.FindElement("flag_visitor");
		label_local = gui.FindElement("label_team_local");
		label_visitor = gui.FindElement("label_team_visitor");
		label_time = gui.FindElement("label_time");
		label_score = gui.FindElement("label_score");
		buttonPause = gui.FindElement("pause_but");
		powershootbtn = gui.FindElement("powerbtn");
		playerControlled = gui.FindElement("playerbg");
		// Starts hidden; CustomUpdate shows it once no pause, replay, preview or popup is active.
		playerControlled.visible = false;
		barOverlay = gui.FindElement("playerBarOverlay");
		playerControlledRival = gui.FindElement("playerbgRival");
		barOverlayRival = gui.FindElement("playerBarOverlayRival");
		barBG = gui.FindElement("playerBarBG");
		barBGRival = gui.FindElement("playerBarBGRival");

		buttonScreenshot = gui.FindElement("screenshot_but");
		// CustomUpdate shows it again only during a replay that is not paused.
		buttonScreenshot.visible = false;

		// Inicializamos los datos necesarios en objetos
		fullBarPercent = barOverlay.percentWidth;
		// Globals provides replayState for the visibility rules and receives Pause and
		// powerPressed from clicks.
		globals = GameObject.Find("Globals").GetComponent<Globals>();

		// Añadimos los datos para popups
		popupCard = gui.FindElement("popupcard");
		popupSubs = gui.FindElement("popupsubs");
		popupInjuryBG = gui.FindElement("popuplesio");
		popupGoal = gui.FindElement("popupgoal");
		goalName = gui.FindElement("goalname");
		goalMarcador = gui.FindElement("goalmarcador");
		goalTeamLocal = gui.FindElement("goalTeamLocal");
		goalTeamVisitor = gui.FindElement("goalTeamVisitor");
		goalFlagLocal = gui.FindElement("goalFlagLocal");
		goalFlagVisitor = gui.FindElement("goalFlagVisitor");
		subsIn = gui.FindElement("subsInName");
		subsOut = gui.FindElement("subsOutName");
		cardName = gui.FindElement("cardName");
		cardIcon = gui.FindElement("cardSprite");
		generalPopup = gui.FindElement("popupbg");
		generalSprite = gui.FindElement("popupSprite");
		// -200 is the hidden resting offset that the slide animation starts from and returns to;
		// Recalculate applies the offsets.
		popupInjuryBG.offy = -200;
		popupGoal.offy = -200;
		popupSubs.offy = -200;
		popupCard.offy = -200;
		generalPopup.offy = -200;
		gui.Recalculate();

		// Ponemos el PauseGUI
		pauseGUI.gameObject.SetActive(true);
		// The pause GUI is activated just long enough for MyStart to run, then deactivated,
		// because its activeSelf later serves as the paused flag.
		pauseGUI.MyStart();
		pauseGUI.gameObject.SetActive(false);
	}

	public void SetLocalFlag(Texture2D tex)
	{
		flag_local.tex = tex;
	}

	public void SetVisitorFlag(Texture2D tex)
	{
		flag_visitor.tex = tex;
	}

	public void SetLocalName(string name)
	{
		label_local.setFullText(name);
	}

	public void SetVisitorName(string name)
	{
		label_visitor.setFullText(name);
	}

	public void SetTime(string min, string sec)
	{
		// Parts are joined as given, so the caller supplies any zero padding, e.g. "5" and "07"
		// give "5:07".
		label_time.setFullText(min + ":" + sec);
	}

	public void SetControlledPlayerName(string name, float energy)
	{
		playerControlled.setFullText(name);

		// Mostramos la barra de energia (damos un 10% de margen si se queda a cero)
		float w = energy * fullBarPercent;
		// Energy is a 0-1 fraction: with fullBarPercent 80, energy 0.5 gives 40, energy 0 is
		// clamped up to 0.1 so a sliver stays visible, and values above 1 are capped at 80.
		w = Mathf.Clamp(w, 0.1f, fullBarPercent);
		// The colour helper takes energy on a 0-100 scale, hence the multiplication.
		barOverlay.color_tint = GuiStaticFunctions.getColorBarra(energy * 100f);
		barOverlay.percentWidth = w;
		// Recomputes the overlay against the background's rect so the new width is measured inside
		// the bar frame.
		barOverlay.recalculate(barBG.getRect());
	}

	public void SetControlledRivalPlayerName(string name, float energy)
	{
		playerControlledRival.setFullText(name);

		// Mostramos la barra de energia (damos un 10% de margen si se queda a cero)
		float w = energy * fullBarPercent;
		// Same sizing as the user's bar: with fullBarPercent 80, energy 0.25 gives 20, clamped to
		// the range 0.1 to 80.
		w = Mathf.Clamp(w, 0.1f, fullBarPercent);
		barOverlayRival.color_tint = GuiStaticFunctions.getColorBarra(energy * 100f);
		barOverlayRival.percentWidth = w;
		barOverlayRival.recalculate(barBGRival.getRect());
	}

	public Texture2D GetLocalFlag()
	{
		return flag_local.tex;
	}

	public Texture2D GetVisitorFlag()
	{
		return flag_visitor.tex;
	}

	public void SetScore(int local, int visitor)
	{
		// Formats as local-visitor, e.g. 2 and 1 give "2-1".
		label_score.setFullText(local.ToString() + "-" + visitor.ToString());
	}

	// Popup Queue
	private Queue<PopupInfoData> queuePopup = new Queue<PopupInfoData>();
	/// <summary>
	/// Returns the live queue, so callers enqueue into it directly; CustomUpdate dequeues at most
	/// one entry per frame and only while no popup is visible, so popups play in order, one after
	/// another.
	/// </summary>
	public Queue<PopupInfoData> GetPopupQueue()
	{ return queuePopup; }

	public void ShowPause()
	{
		pauseGUI.gameObject.SetActive(true);
		pauseGUI.Reset();
		// The open overlay also makes CustomUpdate hide the player bars.
		SetPauseButtonVisible(false);
	}

	public void ShowTimer()
	{
		pauseGUI.gameObject.SetActive(false);
		SetPauseButtonVisible(false);
	}

	// Update is called once per frame
	public override void CustomUpdate()
	{
		// Ocultamos lo que se tenga que ocultar
		if(pauseGUI.gameObject.activeSelf || globals.replayState || CameraPreview.is_active || bPopupVisible)
		{
			if(playerControlled.visible) playerControlled.visible = false;
			if(playerControlledRival.visible) playerControlledRival.visible = false;
			if(barOverlay.visible) barOverlay.visible = false;
			if(barOverlayRival.visible) barOverlayRival.visible = false;
			if(barBG.visible) barBG.visible = false;
			if(barBGRival.visible) barBGRival.visible = false;
			if(buttonPause.visible) buttonPause.visible = false;

			// During a replay the screenshot button shows only while the pause overlay is closed.
			if(globals.replayState)
			{
				if(pauseGUI.gameObject.activeSelf) buttonScreenshot.visible = false;
				else buttonScreenshot.visible = true;
			}
			else buttonScreenshot.visible = false;
		}
		else
		{
			if(!playerControlled.visible) playerControlled.visible = true;
			if(!playerControlledRival.visible) playerControlledRival.visible = true;
			if(!barOverlay.visible) barOverlay.visible = true;
			if(!barOverlayRival.visible) barOverlayRival.visible = true;
			if(!barBG.visible) barBG.visible = true;
			if(!barBGRival.visible) barBGRival.visible = true;
			if(!buttonPause.visible) buttonPause.visible = true;
		}

		// Si hay mensaje en la cola y no hay un popup en curso
		if(queuePopup.Count > 0 && !bPopupVisible)
		{
			// Only the matching popup's elements are filled; the others keep their last content
			// offscreen.
			PopupInfoData pid = queuePopup.Dequeue();
			
			// Actualizamos los datos del popup para que se muestre el correcto
			if(pid.type == PopupInfoData.TYPE.INJURY)
			{ popupInjuryBG.setFullText(pid.injuryPlayer); }
			else if(pid.type == PopupInfoData.TYPE.GOAL)
			{
				// Produces e.g. "Name 23'" and a score line "2-1".
				goalName.setFullText(pid.goalPlayerName + " " + pid.goalMinute + "\'");
				goalMarcador.setFullText(pid.goalGoalLocal + "-" + pid.goalGoalVisitor);
				goalTeamLocal.setFullText(pid.goalLocalName);
				goalTeamVisitor.setFullText(pid.goalVisitorName);
				goalFlagLocal.tex = pid.goalFlagLocal;
				goalFlagVisitor.tex = pid.goalFlagVisitor;
			}
			else if(pid.type == PopupInfoData.TYPE.SUBS)
			{
				subsIn.setFullText(pid.subsInName);
				subsOut.setFullText(pid.subsOutName);
			}
			else if(pid.type == PopupInfoData.TYPE.CARD)
			{
				cardName.setFullText(pid.cardPlayerName);
				// RED and YELLOW map to their own textures; anything else falls to the
				// second-yellow texture.
				if(pid.cardType == PopupInfoData.CARD_TYPE.RED) cardIcon.tex = texRedCard;
				else if(pid.cardType == PopupInfoData.CARD_TYPE.YELLOW) cardIcon.tex = texYellowCard;
				else cardIcon.tex = texYellow2Card;
			}
			else if(pid.type == PopupInfoData.TYPE.GENERAL)
			{
				generalPopup.setText(pid.generalTitle);
				generalSprite.tex = pid.generalSprite;
			}

			// Guardamos el tipo
			popupType = pid.type;

			// Empezamos a mostrar el popup
			bPopupGoingUp = true;
			// Setting both flags here lets the slide-in start this same frame.
			bPopupVisible = true;
		}

		// Si hay popup en curso
		if(bPopupVisible)
		{
			if(bPopupGoingUp)
			{
				if(popupType == PopupInfoData.TYPE.INJURY)
				{
					// Rises 300 units per second, floored to whole units per frame; at 60 fps that
					// is 5 per frame, so -200 reaches 0 in about 40 frames.
					popupInjuryBG.offy += Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupInjuryBG.offy >= 0)
					{
						popupInjuryBG.offy = 0;
						bPopupGoingUp = false;
						// After the slide-in the popup holds for two seconds before the final
						// branch starts the slide-out.
						timeToGoDown = Time.time + 2f;
					}
				}
				else if(popupType == PopupInfoData.TYPE.GOAL)
				{
					popupGoal.offy += Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupGoal.offy >= 0)
					{
						popupGoal.offy = 0;
						bPopupGoingUp = false;
						timeToGoDown = Time.time + 2f;
					}
				}
				else if(popupType == PopupInfoData.TYPE.SUBS)
				{
					popupSubs.offy += Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupSubs.offy >= 0)
					{
						popupSubs.offy = 0;
						bPopupGoingUp = false;
						timeToGoDown = Time.time + 2f;
					}
				}
				else if(popupType == PopupInfoData.TYPE.CARD)
				{
					popupCard.offy += Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupCard.offy >= 0)
					{
						popupCard.offy = 0;
						bPopupGoingUp = false;
						timeToGoDown = Time.time + 2f;
					}
				}
				else if(popupType == PopupInfoData.TYPE.GENERAL)
				{
					generalPopup.offy += Mathf.FloorToInt(300f * Time.deltaTime);
					if(generalPopup.offy >= 0)
					{
						generalPopup.offy = 0;
						bPopupGoingUp = false;
						timeToGoDown = Time.time + 2f;
					}
				}
				// Recalculate runs each animated frame so the changed offset is laid out.
				gui.Recalculate();
			}
			else if(bPopupGoingDown)
			{
				
				// Slide-out mirrors the slide-in at 300 units per second until the offset is back
				// at -200.
				if(popupType == PopupInfoData.TYPE.INJURY)
				{
					popupInjuryBG.offy -= Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupInjuryBG.offy <= -200)
					{
						popupInjuryBG.offy = -200;
						bPopupGoingDown = false;
						// Clearing this lets the next queued popup be dequeued on the following
						// frame.
						bPopupVisible = false;
					}
				}
				else if(popupType == PopupInfoData.TYPE.GOAL)
				{
					popupGoal.offy -= Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupGoal.offy <= -200)
					{
						popupGoal.offy = -200;
						bPopupGoingDown = false;
						bPopupVisible = false;
					}
				}
				else if(popupType == PopupInfoData.TYPE.SUBS)
				{
					popupSubs.offy -= Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupSubs.offy <= -200)
					{
						popupSubs.offy = -200;
						bPopupGoingDown = false;
						bPopupVisible = false;
					}
				}
				else if(popupType == PopupInfoData.TYPE.CARD)
				{
					popupCard.offy -= Mathf.FloorToInt(300f * Time.deltaTime);
					if(popupCard.offy <= -200)
					{
						popupCard.offy = -200;
						bPopupGoingDown = false;
						bPopupVisible = false;
					}
				}
				else if(popupType == PopupInfoData.TYPE.GENERAL)
				{
					generalPopup.offy -= Mathf.FloorToInt(300f * Time.deltaTime);
					if(generalPopup.offy <= -200)
					{
						generalPopup.offy = -200;
						bPopupGoingDown = false;
						bPopupVisible = false;
					}
				}
				gui.Recalculate();
			}
			else if(Time.time >= timeToGoDown) bPopupGoingDown = true;
		}
	}

	// Las pulsaciones necesarias en este caso
	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		// Element names match those looked up in CustomStart.
		if(gameobj=="load")
		{
		}
		else if(element == "pause_but")
		{
			if(globals != null) globals.Pause();
		}
		else if(element == "powerbtn" && powershootbtn.enabled)
		{
			// Reached only while SetPowerButton has left the button enabled, i.e. the shown
			// power's count is above zero.
			globals.powerPressed();
		}
		else if(element == "screenshot_but")
		{
			// Hides the overlay so it is left out of the capture; shareScreenshot turns it back on
			// after sharing.
			gui.enabled = false;
			
			string filename;
			filename = Application.persistentDataPath + "/" + "temp.png";
			Debug.Log(filename);
			filename = "temp.png";
			// Given a relative name; the share step reads the file from
			// persistentDataPath/temp.png.
			Application.CaptureScreenshot(filename);
			StartCoroutine(shareScreenshot());
		}
	}

	// CaptureScreenshot takes and writes the image at the end of this frame: the interface stays
	// hidden until then, and the image is shared on the next frame, once it is written.
	IEnumerator shareScreenshot()
	{
		yield return null;
		// Title and description take MARKET_URL in place of their "url" placeholder, and the image
		// path matches the name used for the capture.
		mobileIntegration.shareImageIntent(LocaleManager.getLiteral("share_screenshot_title", "url", mobileIntegration.MARKET_URL), 
		                                   LocaleManager.getLiteral("share_screenshot_desc", "url", mobileIntegration.MARKET_URL), 
		                                   Application.persistentDataPath + "/" + "temp.png" , LocaleManager.getLiteral("share_screenshot"));

		gui.enabled = true;
	}
	// Las pulsaciones necesarias en este caso
	public override void goBack()
	{/* no puede hacer nada */}
	// Necesario por mantener la interfaz qui hereda, pero vacío
	public override void OnFocusGet(string gameobj, string element) {}
	/// <summary>
	/// Empty overrides keep the base controller's interface.
	/// </summary>
	public override void OnFocusLost(string gameobj, string element) {}

	#endregion
}
