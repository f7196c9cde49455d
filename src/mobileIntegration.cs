/*
 * A static bridge that forwards game calls to two Java objects: the Unity player's current Android
 * activity and a tracker object built from it. inicializar must run first because it creates both,
 * and most wrappers check these shared fields and do nothing while they are null. The in-app
 * purchase methods call the activity directly, so they need it to exist. Banner timing is kept in
 * ad_time and bannerHidden between showAd and autoHideAd. Screen metrics and the cross-promotion
 * banner fields are filled by their own calls and then read from static members.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// The only per-instance behaviour is surviving scene loads and logging one callback; every other
/// member is static and works without an instance.
/// </summary>
public class mobileIntegration : MonoBehaviour
{
	public const string PREFS_NAME = "StrikerSoccer2";
	public const string ANALYTICS_KEY = "YOUR_ANALYTICS_KEY";
	public const string BANNERS_KEY = "YOUR_BANNERS_KEY";

	public static AndroidJavaObject androidTracker;
	public static AndroidJavaObject currentActivity;

	public static bool initialized = false;
	public static bool banners_initialized = false;
	public static float ad_time;
	public static bool bannerHidden = false;
	public static bool isLite = false;

	[DllImport("__Internal", EntryPoint = "openShareUiC")]
	private static extern void openShareUiC(string text, string url);

	void Awake(){
		//Keep this object alive forever after scene changes.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The initialized flag makes repeated calls do nothing, so the lite flag from the first call
	/// stays fixed.
	/// </summary>
	public static void inicializar(string url, bool lite){

		if(!initialized){

			isLite = lite;

			// The thread is attached to the JVM before any Java class or object is touched from
			// it.
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			currentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			// The tracker is built with the activity, the preferences name and the analytics key,
			// and the tracking helpers below depend on it.
			androidTracker = new AndroidJavaObject("com.melrotia.androidtracker.Alerts", currentActivity, mobileIntegration.PREFS_NAME, mobileIntegration.ANALYTICS_KEY);
			
			// initGame calls into androidTracker, so it must run after the tracker is created. If
			// either step throws, initialized stays false and a later call tries again.
			initGame();
			initialized = true;
		}

	}

	public static string MARKET_URL = "https://play.google.com/store/apps/details?id=com.melrotia.strikersoccerbrasil";
    public static string PLATFORM = "android";
    public static string PRODUCT_ID = "37";

    public static string id_banner = string.Empty;
    public static string titulo = string.Empty;
    public static string descripcion = string.Empty;

	public static void initGame(){
		
		androidTracker.Call("initialize", string.Empty, string.Empty, string.Empty, string.Empty, MARKET_URL, "Changelog v.", string.Empty);
		
	}


	/// <summary>
	/// A result of 0 means the activity has not been fetched yet.
	/// </summary>
	public static int getVersionCode(){
		if(currentActivity != null)
		{
			return currentActivity.Call<int>("getVersionCode");
		}

		return 0;
	}

	public static void shareIntent(string title, string body, string share_label){
		
		if(currentActivity != null){
			currentActivity.Call("shareIntent", title, body, share_label);
		}

	}

	public static void shareImageIntent(string title, string body, string path, string share_label){
		if(currentActivity != null){
			currentActivity.Call("shareImageIntent", title, body, path, share_label);
		}
	}

	public static void trackPageView(string page){
		if(androidTracker != null){
			androidTracker.Call("trackPageView", page);
		}
	}

	/// <summary>
	/// All the helpers below only fix the category and action strings and pass them to trackEvent.
	/// </summary>
	public static void trackUIEvent(string action, string label, long valor){
		
		trackEvent("ui_action", action, label, valor);
		
	}

	public static void trackCoinsSpendEvent(string label, long valor){
		trackEvent("coins","coin_spend", label, valor);
	}

	public static void trackCoinsRewardEvent(string label, long valor){
		trackEvent("coins", "coin_reward", label, valor);
	}

	/// <summary>
	/// The keys helpers report under the "balls" category, with "ball_spend" and "ball_reward" as
	/// the action.
	/// </summary>
	public static void trackKeysSpendEvent(string label, long valor){
		trackEvent("balls","ball_spend", label, valor);
	}
	
	public static void trackKeysRewardEvent(string label, long valor){
		trackEvent("balls", "ball_reward", label, valor);
	}

	public static void trackInAppPurchaseEvent(string label, long valor){
		trackEvent("coins", "inapp_purchase", label, valor);
	}


	public static void trackMatchPlayedEvent(string label, long valor){
		trackEvent("game", "type", label, valor);
	}


// 1-win; 0-draw; -1-defeat

	public static void trackGameResultEvent(string difficulty, int goals_1, int goals_2){

		// Example: goals_1 = 2 and goals_2 = 1 give 1, and 1 against 1 gives 0. The result is sent
		// as the event value, not the score.
		int result = 1;

		if(goals_1 > goals_2){
			result = 1;
		}else if(goals_1 == goals_2){
			result = 0;
		}else if(goals_1 < goals_2){
			result = -1;
		}

		trackEvent("game", "difficulty", difficulty, result);
	}

	public static void trackGameCareerLevelEvent(string level, int success){
		trackEvent("career", "level_success", level, success);
	}


	/// <summary>
	/// Events are dropped with no error until inicializar has created the tracker. valor reaches
	/// Java as a long.
	/// </summary>
	public static void trackEvent(string category, string action, string label, long valor){
		
		if(androidTracker != null){
			androidTracker.Call("trackEvent", category, action, label, valor);
		}
	}

	public static void trackStop(){

		if(androidTracker != null){
			androidTracker.Call("trackStop");
		}
	}

	//functions with ads

	public static void setupBanner(string banner_key, string position){
		
		if(currentActivity != null){
			currentActivity.Call("setupAds", banner_key, position);
		}
		
	}

	public static void setupInterstitial(string interstitial_key){
		
		if(currentActivity != null){
			currentActivity.Call("createInterstitial", interstitial_key);
		}	
		
	}
	
	public static bool getAdsEnabled(){
		
		return true;
	}
	
	public static void showAd(){
		
		if(currentActivity != null){
			// realtimeSinceStartup ignores Time.timeScale, so the elapsed time used by autoHideAd
			// keeps running while the game is paused.
			ad_time = Time.realtimeSinceStartup;
			// Clearing the flag lets autoHideAd hide this newly shown banner once.
			bannerHidden = false;
			currentActivity.Call("showAd");
		}
		
	}
	
	public static void showInterstitial(){
		
		if(currentActivity != null){
			// The bool returned by the native call is discarded.
			currentActivity.Call<bool>("showInterstitial");
		}
		
	}

	public static void showOfferWall(){

	}


	/// <summary>
	/// Example: showAd at 10 s and autoHideAd(30) at 45 s gives 35 &gt; 30, so the banner is
	/// hidden. After that, bannerHidden blocks further hideAd calls until the next showAd.
	/// </summary>
	public static void autoHideAd(float time_hide){
		if(currentActivity != null){

			float time_show = Time.realtimeSinceStartup - ad_time;
			if(time_show > time_hide && !bannerHidden){
				bannerHidden = true;
				hideAd();
			}

		}
	}
	
	public static void hideAd(){
		
		if(currentActivity != null){
			currentActivity.Call("hideAd");
		}
		
	}
	
	public static void disableAds(){
		
		if(currentActivity != null){
			currentActivity.Call("disableAds");
		}
		
	}
	
	/// <summary>
	/// Only logs the callback name.
	/// </summary>
	public void interstitialDidHid(){
		Debug.Log("interstitialDidHid");
	}

    #region AndroidDisplayMetrics

    public static float Density { get; protected set; }
    public static int DensityDPI { get; protected set; }
    public static int HeightPixels { get; protected set; }
    public static int WidthPixels { get; protected set; }
    public static float ScaledDensity { get; protected set; }
    public static float XDPI { get; protected set; }
    public static float YDPI { get; protected set; }
    /// <summary>
    /// The result is the physical size in inches, for example 1080 px / 400 dpi = 2.7. It stays NaN
    /// until DisplayMetricsAndroid has filled both values, because 0 / 0f is NaN.
    /// </summary>
    public static float RealSizeX { get { return WidthPixels / XDPI; } protected set { } }
    public static float RealSizeY { get { return HeightPixels / YDPI; } protected set { } }
    /// <summary>
    /// On other platforms this returns early and every metric keeps its default of zero. The nested
    /// using blocks release each Java reference when the block ends.
    /// </summary>
    public static void DisplayMetricsAndroid()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        using (AndroidJavaClass cupActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaClass cDisplayMetrics = new AndroidJavaClass("android.util.DisplayMetrics"))
            {
                using (AndroidJavaObject oDisplayMetrics = new AndroidJavaObject("android.util.DisplayMetrics"))
                {
                    using (AndroidJavaObject oActivity = cupActivity.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaObject oWindow = oActivity.Call<AndroidJavaObject>("getWindowManager"))
                        {
                            using (AndroidJavaObject oDefaultDisplay = oWindow.Call<AndroidJavaObject>("getDefaultDisplay"))
                            {
                                // getMetrics fills the passed DisplayMetrics object in place,
                                // which is why its fields are read only after this call.
                                oDefaultDisplay.Call("getMetrics", new object[] { oDisplayMetrics });
                                Density = oDisplayMetrics.Get<float>("density");
                                DensityDPI = oDisplayMetrics.Get<int>("densityDpi");
                                HeightPixels = oDisplayMetrics.Get<int>("heightPixels");
                                WidthPixels = oDisplayMetrics.Get<int>("widthPixels");
                                ScaledDensity = oDisplayMetrics.Get<float>("scaledDensity");
                                XDPI = oDisplayMetrics.Get<float>("xdpi");
                                YDPI = oDisplayMetrics.Get<float>("ydpi");
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region CrossPromotion

    public static string GetCrossPromotionPlatform()
    {
        // For example, RuntimePlatform.Android becomes "android".
        return Application.platform.ToString().ToLower();
    }

    public static void GetCrossPromotion()
    {
        try
        {
            string PHPResponse = HTTPRequest.getResponse("http://www.melrotia.com/banner_server.php?id_producto=" + PRODUCT_ID + "&accion=impresion&platform=" + GetCrossPromotionPlatform());
            bool success = false;
            // JsonDecode reports whether parsing worked through the ref flag. If the result is not
            // a string-keyed dictionary, the cast throws, and the catch below handles it.
            System.Collections.Generic.Dictionary<string, object> HashSuccess = (System.Collections.Generic.Dictionary<string, object>)JsonParser.JsonDecode(PHPResponse, ref success);

            // Fields are read only when parsing worked and "codigo" is "1". Otherwise the banner
            // fields are left as they were.
            if (success && HashSuccess["codigo"].ToString() == "1")
            {
                id_banner = HashSuccess["id_banner"].ToString();
                titulo = HashSuccess["titulo"].ToString();
                descripcion = HashSuccess["descripcion"].ToString();

                // single-time crosspromo shows
                int shown = PlayerPrefs.GetInt("CrossPromoShown" + id_banner, 0);

                if (shown == 0)
                {
                    PlayerPrefs.SetInt("CrossPromoShown" + id_banner, 1);
                    PlayerPrefs.Save();
                } else
                {
                    // The title and description keep the values just read, so callers should check
                    // id_banner to decide whether to show anything.
                    id_banner = string.Empty;
                }

            }
        }
        catch (System.Exception)
        {
            // Any exception while fetching or reading the response leaves no banner to show.
            id_banner = string.Empty;
        }

    }

    #endregion

    #region InApps

    /// <summary>
    /// If inicializar has not run, this fetches the activity itself, so purchases can be set up
    /// without analytics. It returns the string given back by the native setProductsIAB call.
    /// </summary>
    public static string initInapps(string ent, string permanent, string[] iphoneIds){
		
		if(currentActivity == null)
		{
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			currentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
        string notFoundProducts = string.Empty;

		notFoundProducts = currentActivity.Call<string>("setProductsIAB", ent, permanent);

		return notFoundProducts;
	}
	

	
	/// <summary>
	/// This and the purchase calls below need currentActivity to be set by inicializar or
	/// initInapps first.
	/// </summary>
	public static void startPurchaseInApp(string name){
		currentActivity.Call("purchaseIAB", name);
	}

	
	/// <summary>
	/// The -1 is overwritten by whatever state the native side reports.
	/// </summary>
	public static int getResponseState() {

		int state = -1;

		state = currentActivity.Call<int>("getResponseStateIAB");

		return state;

	}
	
	public static string getSKU(){
		
		string sku = string.Empty;

		sku = currentActivity.Call<string>("getSKU");

		return sku;
	}
	
	
	public static void restorePurchases(){
		currentActivity.Call("restorePurchasesIAB", string.Empty);
	}
	
	
	public static void unityMessageRead(){
		currentActivity.Call("unityMessageReadIAB");
	}

    #endregion

}
