/*
 * Keeps one Ads object alive across scenes that caches and shows full-screen interstitial ads
 * through the Chartboost SDK and opens store pages for other games by key. Load creates the
 * object, and its Start subscribes to the cache callback and creates the SDK object. Interstitial
 * shows an ad only when one is cached and no delay is running. It then asks for the next ad and
 * starts a 90-second delay. Otherwise it may schedule a cache request for one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ads : MonoBehaviour
{
	private static bool _delay; 
    /// <summary>
    /// Setting true starts CheckDelay on the live instance, which sets the flag back to false after
    /// 90 seconds. Setting false starts nothing, so the coroutine's own reset does not start
    /// another coroutine.
    /// </summary>
    public static bool delay { get { return _delay; } set { _delay = value; if (value) instance.StartCoroutine("CheckDelay"); } }
	
    /// <summary>
    /// Assigned in Start. Load checks it so only one Ads object is created, and the static members
    /// use it to run coroutines and Invoke.
    /// </summary>
    static Ads instance = null;

    void Start()
    {
        // Keeping the object across scene loads lets the 90-second delay coroutine and the
        // scheduled Cache calls finish after a scene change.
        DontDestroyOnLoad(gameObject);
        gameObject.name = "Ads";
        instance = this;

        // Cached sets cbcached when the SDK reports a cached interstitial. Interstitial shows
        // nothing until that has happened.
        ChartboostSDK.Chartboost.didCacheInterstitial += Cached;

        GameObject cbGameObject = new GameObject();
        cbGameObject.name = "Chartboost";
        cbGameObject.AddComponent<ChartboostSDK.Chartboost>();
    }

    IEnumerator CheckDelay() { yield return new WaitForSeconds(90); delay = false; }

    /// <summary>
    /// True from a cache report until the next show. While it is set, Cache sends no new request.
    /// </summary>
    static bool cbcached;
    public void Cache()
    {
        if (cbcached)
            return;

        ChartboostSDK.CBExternal.cacheInterstitial (ChartboostSDK.CBLocation.Default);
    }
	
    void Cached(ChartboostSDK.CBLocation location)
    {
        cbcached = true;
    }
    
    public static void Load()
    {
        if (instance != null)
            return;

        // The new object's Start assigns instance, so instance stays null until that object's
        // first frame.
        new GameObject().AddComponent<Ads>();
    }

    public static void Interstitial()
    {
        // Example: with an ad cached and no delay, the ad is shown, a replacement is requested and
        // delay blocks further shows for 90 seconds. Calls during those 90 seconds go to
        // ChartboostFallback.
        if (!delay && cbcached) {
        	ChartboostSDK.CBExternal.showInterstitial (ChartboostSDK.CBLocation.Default);
			cbcached = false;
			ChartboostSDK.CBExternal.cacheInterstitial (ChartboostSDK.CBLocation.Default);
			delay = true;
		} else ChartboostFallback();
    }
	
	static void ChartboostFallback() {
		// Acts only when nothing is cached: Invoke calls Cache by name on the live instance after
		// one second. If an ad is cached but the delay is running, nothing is scheduled.
		if (!cbcached && instance != null)
            instance.Invoke("Cache", 1.0f);
	}

    public static void OpenUrl(string game)
    {
        // Maps a game key to its store page. Any key not listed, including null, opens the default
        // page.
        switch (game) {
        case "Animals":
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.EyeKnowAnimals");
            break;
        case "Gold":
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.Rush");
            break;
        case "ImageFX":						
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.EyeKnowQuiz");
            break;
        case "Logos":
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.EyeKnowLogos");
            break;
        case "VennFree":						
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.VennFree");
            break;
        case "VennCats":
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.VennCats");
            break;
        case "VennDogs":						
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.VennDogs");
            break;
        case "VennSkylines":
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.VennSkylines");
            break;
        default:
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.QuoteSlide");
            break;
        }
    }
}
