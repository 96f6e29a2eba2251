// Stand-in for the Android native plug-in (ads and sharing). A plain ad stand-in: it keeps the
// state it is given, shows no ad and prints what it was asked. The share prints the share.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T found;

    // The one instance, made on a kept object the first time it is asked for.
    public static T instance
    {
        get
        {
            if (found == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                found = go.AddComponent<T>();
                DontDestroyOnLoad(go);
            }
            return found;
        }
    }
}

public interface GoogleMobileAdBanner { }

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
    public bool IsInited { get; private set; }
    public string InterstisialUnitId { get; private set; } = "";

    public void Init(string unitId)
    {
        IsInited = true;
        InterstisialUnitId = unitId;
        print("Ad: init, interstitial unit " + unitId);
    }

    public void SetInterstisialsUnitID(string unitId)
    {
        InterstisialUnitId = unitId;
        print("Ad: interstitial unit " + unitId);
    }

    public void LoadInterstitialAd() => print("Ad: load interstitial " + InterstisialUnitId);
    public void ShowInterstitialAd() => print("Ad: show interstitial " + InterstisialUnitId);
    public void StartInterstitialAd() => print("Ad: start interstitial " + InterstisialUnitId);
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, string subject) =>
        Debug.Log("Share: " + caption.Trim() + " " + message + " " + subject);
}
