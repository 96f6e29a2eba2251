using UnityEngine;

public class AdMobClass : MonoBehaviour
{
    [SerializeField]
    private string idBannerFull;
    public static AdMobClass instan;

    private GoogleMobileAdBanner banner1;
    private GoogleMobileAdBanner banner2;
    private bool isShowFullBanner;

    // Use this for initialization
    void Start()
    {
        if (instan == null)
        {
            instan = this;
        }
        // Survives scene loads so the interstitial state carries across levels; it then opens the
        // menu itself.
        DontDestroyOnLoad(this.gameObject);
        LoadBannerFull();
        Application.LoadLevel("Menu");
    }

    void LoadBannerFull()
    {
        //проверка инициализирован ли иои банер в память
        if (SA_Singleton<AndroidAdMobController>.instance.IsInited)
        {//проверяем сравниваем мы грузим его или же нет
            // Only swaps the unit id when it differs, to avoid re-setting it on every reload.
            if (!SA_Singleton<AndroidAdMobController>.instance.InterstisialUnitId.Equals(idBannerFull))
            {//если иои не обновлен то обновляем его
                SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(idBannerFull);
            }
        }
        else
        {//если не инициализирован тогда инициализируем в первый раз
            SA_Singleton<AndroidAdMobController>.instance.Init(idBannerFull);
        }
        //грузим баннер
        SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
        isShowFullBanner = false;
        // An ad counts as ready only 40 seconds after each load request, whatever the load
        // outcome.
        Invoke("CheckLoadInterstitialAd", 40);
    }


    public bool isShowFull
    {
        get { return isShowFullBanner; }
    }

    void CheckLoadInterstitialAd()
    {
        isShowFullBanner = true;
        CancelInvoke("CheckLoadInterstitialAd");
    }

    public void ShowFullBanner()
    {
        if (isShowFullBanner)
        {//проверяем загрузился ли баннер
            SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();//показываем баннер
            // Requests the next ad right away and again after a second, which also resets the
            // ready flag and timer.
            LoadBannerFull();
            Invoke("LoadBannerFull", 1f);
        }
        else
        { 
        // Used when the 40 seconds have not passed yet.
        SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
        }
    }

}
