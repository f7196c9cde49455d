using UnityEngine;

/// <summary>
/// Clase que controla que no se medio rompa la musica con cada accion de StrikeQuest
/// </summary>
public class MusicSingleton : MonoBehaviour
{
	static MusicSingleton instance;
	static AudioClip button_clip;
	static AudioClip stop_scroll_clip;
	public static bool stop_scroll_changed = false;	//booleano que me indica si el scroll se movio, solo si es true se reproduce el sonido de stop_scroll
	static AudioClip energia_clip;
	static AudioClip mission_open_clip;
	static AudioClip mission_close_clip;
	static AudioClip mission_complete_clip;
	static AudioClip level_up_clip;
	static AudioClip money_award_clip;
	public AudioSource start_music;
	
	/// <summary>
	/// Constructor
	/// </summary>
	public MusicSingleton ()
	{
	}

	public static MusicSingleton GetInstance() 
	{
		return instance;
	}

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{
			instance = this;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}

	void  OnApplicationFocus ( bool focus  ){
		if(focus){
			int sound_set = PlayerPrefs.GetInt("SETTINGS_SOUND",1);
			if(sound_set==1){
				AudioListener.pause = false;
			}else if(sound_set ==0){
				AudioListener.pause = true;
			}
		}
	}

	void Start(){
		int sound_set = PlayerPrefs.GetInt("SETTINGS_SOUND",1);
		if(sound_set==1){
			AudioListener.pause = false;
		}else if(sound_set ==0){
			AudioListener.pause = true;
		}

		start_music.enabled = true;
		this.audio.Play ();
		button_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/click_button");
		stop_scroll_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/stop_scroll");
		energia_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/energia");
		mission_open_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/mission_open");
		mission_close_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/mission_close");
		mission_complete_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/mission_complete");
		level_up_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/level_up");
		money_award_clip = (AudioClip) Resources.Load ("SONIDOS STRIKER/money_award");
	}

	public static void pauseMusic()
	{
		if(instance != null && instance.audio.isPlaying)
		{
			instance.audio.Stop ();
			
			if(instance.start_music.enabled == true)
				instance.start_music.Stop();
		}
	}

	public static void playMusic()
	{
		if(instance != null && instance.audio.isPlaying == false)
		{
			instance.audio.Play ();
			
			if(instance.start_music.enabled == true)
				instance.start_music.Play();
		}
	}

	public static void playClickButton()
	{
		if (button_clip != null)
		{
			AudioSource.PlayClipAtPoint(button_clip, Vector3.zero);
		}
	}
	
	/// <summary>
	/// Basicamente esta es la referencia al sonido que va reproducir el scroll
	/// cuando se detiene, solo si antes se marco que el scroll se movio
	/// </summary>
	public static void playStopScroll()
	{
		if (stop_scroll_changed == true && stop_scroll_clip != null)
		{
			AudioSource.PlayClipAtPoint(stop_scroll_clip, Vector3.zero);
			stop_scroll_changed = false;
		}
	}

	/// <summary>
	/// Lo que hacer es poner en true el booleano para saber que el scroll se movio
	/// </summary>
	public static void stopScrollChanged()
	{
		stop_scroll_changed = true;
	}

	public static void playEnergiaFull()
	{
		if (energia_clip != null)
		{
			AudioSource.PlayClipAtPoint(energia_clip, Vector3.zero);
		}
	}

	public static void playShowMission()
	{
		if (mission_open_clip != null)
		{
			AudioSource.PlayClipAtPoint(mission_open_clip, Vector3.zero);
		}
	}

	public static void playHideMission()
	{
		if (mission_close_clip != null)
		{
			AudioSource.PlayClipAtPoint(mission_close_clip, Vector3.zero);
		}
	}

	public static void playMissionComplete()
	{
		if (mission_complete_clip != null)
		{
			AudioSource.PlayClipAtPoint(mission_complete_clip, Vector3.zero);
		}
	}

	public static void playLevelUp()
	{
		if (level_up_clip != null)
		{
			AudioSource.PlayClipAtPoint(level_up_clip, Vector3.zero);
		}
	}

	public static void playMoneyAward()
	{
		if (money_award_clip != null)
		{
			AudioSource.PlayClipAtPoint(money_award_clip, Vector3.zero);
		}
	}
}
