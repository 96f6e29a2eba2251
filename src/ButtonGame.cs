/*
 * Runs the in-level HUD. Start wires the NGUI pause, speed, next-wave and settings buttons. Update
 * raycasts mouse clicks through two cameras and dispatches purchase buttons and end-game buttons
 * by the hit object's name. Pausing is shared through the global Time.timeScale: PauseGame is a
 * toggle held by whichever pause type started it, and timeOld keeps the speed to restore. Items 1
 * to 6 are spawned from a prefab when GameController reports enough money. Item 7 instead charges
 * to 100% over time once the first wave or CallFly starts it. End-game buttons switch sound
 * settings, reload scenes through a fade coroutine, or trigger an interstitial ad and a one-time
 * reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Textures for the HUD buttons in their resting state; TexttureUIButtonClicked holds the matching
/// pressed or alternate textures, and ButtonGame swaps a button's UITexture between the two sets.
/// </summary>
[System.Serializable]
public class TexttureUIButtonDefault
{
    public Texture buttonNewWaveOn;
    public Texture buttonPauseOn;
    public Texture buttonFaster1x;
    public Texture buttonSettingOn;
}

[System.Serializable]
public class TexttureUIButtonClicked
{
    public Texture buttonNewWaveOff;
    public Texture buttonPauseOff;
    public Texture buttonFaster2x;
    public Texture buttonSettingOff;
}

[System.Serializable]
public class TextureUIButton
{
    public TexttureUIButtonDefault textureUIButtonDefault;
    public TexttureUIButtonClicked textureUIButtonClicked;
}

/// <summary>
/// Names of end-game scene objects; Update compares the clicked collider's GameObject name with
/// these, so an object renamed in the scene without changing its string here stops responding.
/// </summary>
public class ButtonEndGame
{

    public string nextMap = "NextMap";
    public string back = "Back";
    public string share = "Share";
    public string restartMission = "Restart Mission";
    public string rate = "Rate Game";
    public string getMoney = "Button_GetMoney";
    public string getHealth = "Button_GetHealth";
    public string soundNormal = "Button_SoundNormal";
    public string soundTrack = "Button_SoundTrack";

}

public class ButtonGame : MonoBehaviour
{
    [SerializeField]
    private AudioClip clipButton;
    [SerializeField]
    private AudioClip clipButtonBuyFireCracker;
    [SerializeField]
    private AudioClip clipNextWave;
    [SerializeField]
    private float time100FireCreacker7;
    [SerializeField]
    public int[] fireCreackerPrise;
    [SerializeField]
    private GameObject objectBuyFireCreaker;
    /// <summary>
    /// Purchase slots indexed by item; SetMapOpenFireCreacker unlocks those from index 2 up to the
    /// current map index.
    /// </summary>
    [SerializeField]
    private GameObject[] objectOpenBuyFireCreaker;
    /// <summary>
    /// Prefabs and spawn points share the item index, so both arrays need at least seven entries
    /// for BuyFireCreacker7.
    /// </summary>
    [SerializeField]
    private GameObject[] fireCreackerObjectStart;
    [SerializeField]
    private Transform[] positionBuyFireCreacker;
    [SerializeField]
    private UILabel percentageFireCreacker7;
    /// <summary>
    /// Source of the second ray, cast only when the ray from cameraButtonFireCreacker1 hits
    /// nothing; its hits are matched against the ButtonEndGame names.
    /// </summary>
    [SerializeField]
    private Camera cameraButtonFireCreacker;
    [SerializeField]
    private Camera cameraButtonFireCreacker1;
    [SerializeField]
    private GameObject objectFireCreackerParent;

    [SerializeField]
    private UIButton buttonPause;
    [SerializeField]
    private UIButton buttonFaster;
    [SerializeField]
    private UIButton buttonWave;
    [SerializeField]
    private UIButton buttonSetting;
    public TextureUIButton textureUIButton;

    /// <summary>
    /// Transition object shown before a scene load; its active state also tells LoadSceneMenu that
    /// a load has already begun.
    /// </summary>
    [SerializeField]
    private GameObject wellcomClose;
    [SerializeField]
    private Color colorButtonEndGame;

    private ButtonEndGame buttonEndGame = new ButtonEndGame();

    public static ButtonGame instan;

    /// <summary>
    /// Cleared when the pause button stops time and set again when it resumes; the settings and
    /// speed buttons are ignored while it is false.
    /// </summary>
    private bool isPause = true;
    /// <summary>
    /// Time scale saved when PauseGame stops time and restored on resume, so 2x speed survives a
    /// pause.
    /// </summary>
    private float timeOld = 1f;
    private float timeScaleFaster = 1;
    /// <summary>
    /// Zero until the first wave press or CallFly; selects the opening-wave path in ButtonWave and
    /// lets item 7's charge be started only once.
    /// </summary>
    private int ClickWaveCount;
    /// <summary>
    /// Charge of item 7 from 0 to 100, advanced by CountTime and reset to 0 when the item is used.
    /// </summary>
    private int percentageFireFight;
    public bool isSetting;
    /// <summary>
    /// Pause type that currently holds the pause, or null when no pause is active; see PauseGame.
    /// </summary>
    private string typePauseOld;
    private RaycastHit hit;
    private RaycastHit hitBuyFireCreacker;
    private float t1;
    /// <summary>
    /// Allows one ad-backed reward per scene load; cleared in Start and set on the first money or
    /// health click.
    /// </summary>
    public bool isBuyOnce;

    // Use this for initialization
    void Start()
    {
        // The first ButtonGame to start becomes the static instance that other classes call.
        if (instan == null)
        {
            instan = this;
        }
        isBuyOnce = false;
        // Time.timeScale is global and carries over between scenes, so the level starts at normal
        // speed even if it was left paused or at 2x.
        Time.timeScale = 1;
        SetMapOpenFireCreacker(GameController.instan.mapIndex);

        // NGUI click delegates; each of these four handlers ignores clicks once the game has
        // ended.
        EventDelegate.Add(buttonPause.onClick, ButtonPause);
        EventDelegate.Add(buttonFaster.onClick, ButtonFaster);
        EventDelegate.Add(buttonWave.onClick, ButtonWave);
        EventDelegate.Add(buttonSetting.onClick, ButtonSetting);

    }
    //у открытых фаеров добавляем коллайдер и удаляем дочерние обьекты
    void SetMapOpenFireCreacker(int mIndex)
    {
        // count is the smaller of mIndex+1 and the slot count. With mIndex 3 and seven slots,
        // slots 2 and 3 open; slots 0 and 1 are never changed here, and mIndex below 2 opens none.
        int count = (mIndex + 1) < objectOpenBuyFireCreaker.Length ?
            (mIndex + 1) : objectOpenBuyFireCreaker.Length;
        for (int i = 2; i < count; i++)
        {
            objectOpenBuyFireCreaker[i].gameObject.AddComponent<BoxCollider>();
            NGUITools.DestroyChildren(objectOpenBuyFireCreaker[i].transform);
        }
    }

    void ButtonWave()
    {
        if (GameController.isEndGame)
        {
            return;
        }
        CallSoundPlaySingle(clipNextWave);
        // The first press starts the opening wave through EnemyMoveController with 10 and begins
        // item 7's charge; later presses go to GameController.CallNextWave.
        if (ClickWaveCount == 0)
        {
            CallFireCreackerFly();
            EnemyMoveController.instan.CallWave(10);
        }
        else
        {
            GameController.instan.CallNextWave();

        }
        ClickWaveCount++;
        // The button stays disabled until TextureButtonWaveOnOff("On") is called.
        TextureButtonWaveOnOff("Off");
    }

    //вызываем самолет
    public void CallFly()
    {
        // Starts the charge without calling a wave; because it raises ClickWaveCount, a later
        // ButtonWave press goes straight to CallNextWave.
        if (ClickWaveCount == 0)
        {
            ClickWaveCount++;
            CallFireCreackerFly();
        }
    }

    public void TextureButtonWaveOnOff(string type)
    {
        // Any value other than exactly "On" switches the button off, showing the off texture and
        // disabling the collider so it can't be clicked.
        if (type.Equals("On"))
        {
            buttonWave.gameObject.GetComponent<UITexture>().mainTexture =
                textureUIButton.textureUIButtonDefault.buttonNewWaveOn;
            buttonWave.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            buttonWave.gameObject.GetComponent<UITexture>().mainTexture =
                textureUIButton.textureUIButtonClicked.buttonNewWaveOff;
            buttonWave.GetComponent<BoxCollider>().enabled = false;
        }
    }

    void CallFireCreackerFly()
    {
        // The repeat starts only while the charge is 0 and is not cancelled here, so after
        // BuyFireCreacker7 resets the charge it climbs again from 0. InvokeRepeating runs on
        // scaled time, so charging halts while paused and runs twice as fast at 2x.
        if (percentageFireFight == 0)
        {//выявляем отрезок времени
            InvokeRepeating("CountTime", 0, time100FireCreacker7 / 100);
        }
    }
    public void ButtonSetting()
    {
        // Ignored while the pause button holds the game, so settings can't be opened on top of
        // that pause.
        if (GameController.isEndGame || !isPause)
        {
            return;
        }
        // isSetting flips before PauseGame, so one press opens settings and stops time and the
        // next press closes them and restores it.
        if (!isSetting)
        {
            isSetting = true;
        }
        else
        {
            isSetting = false;
        }
        CallSoundPlaySingle(clipButton);
        GameController.instan.PauseGameToSetting();
        PauseGame(PauseType.buttonSetting);
    }

    void AutoOnOffObject(GameObject oOnOf)
    {
        if (!oOnOf.activeInHierarchy)
        {
            oOnOf.SetActive(true);
        }
        else
        {
            oOnOf.SetActive(false);
        }
    }

    void AutoOnOffObject(GameObject oOnOf, string type)
    {
        if (type == "On")
        {
            oOnOf.SetActive(true);
        }
        else
        {
            oOnOf.SetActive(false);
        }
    }

    /// <summary>
    /// A toggle guarded by ownership: the first caller's type takes the pause, the same type
    /// releases it, and a different type is ignored. Example: settings pause the game, then the
    /// pause button calls with buttonPause, which differs, so nothing changes until settings call
    /// again.
    /// </summary>
    public void PauseGame(string pauseType)
    {
        //переменная для паузы
        if (typePauseOld == null)
        {
            typePauseOld = pauseType;
        }
        else if (pauseType.Equals(typePauseOld))
        {
            typePauseOld = null;
        }
        else
        {
            return;
        }
        // Any scale below 0.1 counts as stopped. Stopping saves the scale in timeOld and halts
        // looping sounds; resuming restores both.
        if (Time.timeScale >= 0.1f)
        {
            timeOld = Time.timeScale;
            Time.timeScale = 0;
            SoundManager.instan.StopAllSoundLoop();


        }
        else
        {
            Time.timeScale = timeOld;
            SoundManager.instan.PlayAllSoundLoop();

        }
    }

    void ButtonPause()
    {
        if (GameController.isEndGame)
        {
            return;
        }
        CallSoundPlaySingle(clipButton);
        // The texture is chosen from the time scale before PauseGame flips it: if time is running,
        // this press pauses.
        if (Time.timeScale >= 0.1f)
        {
            buttonPause.gameObject.GetComponent<UITexture>().mainTexture =
               textureUIButton.textureUIButtonClicked.buttonPauseOff;
            isPause = false;
        }
        else
        {
            buttonPause.gameObject.GetComponent<UITexture>().mainTexture =
               textureUIButton.textureUIButtonDefault.buttonPauseOn;
            isPause = true;
        }
        PauseGame(PauseType.buttonPause);
    }

    void ButtonFaster()
    {
        if (GameController.isEndGame)
        {
            return;
        }
        // Ignored while the pause button has stopped time; the timeScale check below also skips it
        // while settings hold the pause.
        if (!isPause)
        {
            return;
        }
        CallSoundPlaySingle(clipButton);
        if (Time.timeScale >= 0.1f)
        {
            // Toggles between 1x and 2x and applies it at once; PauseGame later restores whichever
            // speed was active.
            if (timeScaleFaster == 1)
            {
                timeScaleFaster = 2;
                buttonFaster.gameObject.GetComponent<UITexture>().mainTexture =
                textureUIButton.textureUIButtonClicked.buttonFaster2x;
            }
            else
            {
                timeScaleFaster = 1;
                buttonFaster.gameObject.GetComponent<UITexture>().mainTexture =
                textureUIButton.textureUIButtonDefault.buttonFaster1x;
            }
            Time.timeScale = timeScaleFaster;
        }
    }

    void Update()
    {
        // Escape acts once per press, and at most once per 0.1 real seconds, since timeScale may
        // be 0.
        if (Time.realtimeSinceStartup > t1 && Input.GetKeyDown(KeyCode.Escape))
        {
            t1 = Time.realtimeSinceStartup + 0.1f;

            if (!isSetting)
            {
                ButtonSetting();
            }
            else
            {
                ButtonSetting();
            }
        }
        // GetKey fires on every frame the key is held, but LoadSceneMenu starts a load only once
        // because wellcomClose is active by then.
        if (GameController.isEndGame && Input.GetKey(KeyCode.Escape))
        {
            ButtonBack();
        }
        //проверка на buttonStartBuy
        if (Input.GetMouseButtonDown(0))
        {
            // Physics.Raycast tests every collider in the scene, so this branch wins whenever the
            // purchase camera's ray hits anything, and only a complete miss falls through to the
            // end-game camera. The second call repeats the same ray to get the hit.
            Ray ray = cameraButtonFireCreacker1.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray))
            {
                if (Physics.Raycast(ray, out hitBuyFireCreacker))
                {
                    string t = hitBuyFireCreacker.transform.gameObject.name;

                    // Names not listed here are ignored, so a hit on any other object does
                    // nothing.
                    switch (t)
                    {
                        case "Button_BuyFireCreacker1":
                            BuyFireCreacker1();
                            break;
                        case "Button_BuyFireCreacker2":
                            BuyFireCreacker2();
                            break;
                        case "Button_BuyFireCreacker3":
                            BuyFireCreacker3();
                            break;
                        case "Button_BuyFireCreacker4":
                            BuyFireCreacker4();
                            break;
                        case "Button_BuyFireCreacker5":
                            BuyFireCreacker5();
                            break;
                        case "Button_BuyFireCreacker6":
                            BuyFireCreacker6();
                            break;
                        case "Button_BuyFireCreacker7":
                            BuyFireCreacker7();
                            break;
                    }
                }
            }
            else
            {
                Ray ray2 = cameraButtonFireCreacker.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray2, out hitBuyFireCreacker))
                {
                    int mapIndex = PlayerPrefs.GetInt("Map", 1);
                    string t = hitBuyFireCreacker.transform.gameObject.name;
                    //звук ВКЛ И ВЫКЛ
                    if (t == buttonEndGame.soundNormal)
                    {
                        if (SoundManager.instan.ControlSoundNormal())
                        {
                            DisplayTextSound(hitBuyFireCreacker.collider.gameObject, "Sound On");
                        }
                        else
                        {
                            DisplayTextSound(hitBuyFireCreacker.collider.gameObject, "Sound Off");
                        }
                        CallSoundPlaySingle(clipButton);
                        StateButtonEndGame(hitBuyFireCreacker);
                    }
                    else if (t == buttonEndGame.soundTrack)
                    {
                        if (SoundManager.instan.ControlSoundTrack())
                        {
                            DisplayTextSound(hitBuyFireCreacker.collider.gameObject, "Music On");
                        }
                        else
                        {
                            DisplayTextSound(hitBuyFireCreacker.collider.gameObject, "Music Off");
                        }
                        CallSoundPlaySingle(clipButton);
                        StateButtonEndGame(hitBuyFireCreacker);
                    }
                    //конец звука
                    else if (t == buttonEndGame.back)
                    {
                        ButtonBack();
                        StateButtonEndGame(hitBuyFireCreacker);
                    }
                    else if (t == buttonEndGame.nextMap)
                    {
                        // Advances only while below the stored maximum. With Map 3 and MapMax 5,
                        // Map becomes 4 and the level reloads; at Map 5 the button only flashes.
                        if (mapIndex < PlayerPrefs.GetInt("MapMax", 1))
                        {
                            CallSoundPlaySingle(clipButton);
                            //если не проходим последнюю карту тогда добавляем карту к мапе
                            PlayerPrefs.SetInt("Map", mapIndex + 1);
                            // LoadSceneMenu reloads the current level for any name other than
                            // "Menu", so this reloads the same scene with the updated Map
                            // preference.
                            StartCoroutine(LoadSceneMenu("GamePlay"));
                        }
                        StateButtonEndGame(hitBuyFireCreacker);
                    }
                    else if (t == buttonEndGame.restartMission)
                    {
                        CallSoundPlaySingle(clipButton);
                        StartCoroutine(LoadSceneMenu("GamePlay"));
                        StateButtonEndGame(hitBuyFireCreacker);
                    }
                    else if (t == buttonEndGame.share)
                    {
                        AndroidSocialGate.StartShareIntent(" ", "https://play.google.com/store/apps/details?id=com.example.towergame", string.Empty);
                        CallSoundPlaySingle(clipButton);
                        StateButtonEndGame(hitBuyFireCreacker);
                    }
                    else if (t == buttonEndGame.rate)
                    {
                        Application.OpenURL("https://play.google.com/store/apps/details?id=" + "com.example.towergame");
                        CallSoundPlaySingle(clipButton);
                        StateButtonEndGame(hitBuyFireCreacker);
                    }
                    else if (!GameController.isEndGame && !isBuyOnce)
                    {
                        if (t == buttonEndGame.getMoney || t == buttonEndGame.getHealth)
                        {
                            isBuyOnce = true;
                            if (AdMobClass.instan.isShowFull)
                            {
                                AdMobClass.instan.ShowFullBanner();
                            }
                            else
                            {
                                SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
                            }
                            ChoseGetHealthMoney(t);
                            StateButtonEndGame(hitBuyFireCreacker);
                        }
                    }

                }
                else if (isSetting)
                {//если ничего не нажимаем то закрывается настройки
                    ButtonSetting();
                }
            }
        }
    }

    /// <summary>
    /// Flashes the hit object's first child to acknowledge the click.
    /// </summary>
    void StateButtonEndGame(RaycastHit hitBuyFireCreacker)
    {
        if (hitBuyFireCreacker.transform.GetChild(0) != null)
        {
            StartCoroutine(StateButtonSettingEndGame(hitBuyFireCreacker.transform.GetChild(0).gameObject));
        }
    }

    /// <summary>
    /// Tints the button with colorButtonEndGame, then sets it back to opaque white after 0.2 s
    /// through CoroutineUtil.WaitForRealSeconds.
    /// </summary>
    IEnumerator StateButtonSettingEndGame(GameObject objButton)
    {
        Color colorObj = new Color(1, 1, 1, 1);
        objButton.GetComponent<SpriteRenderer>().color = colorButtonEndGame;
        yield return CoroutineUtil.WaitForRealSeconds(0.2f);
        objButton.GetComponent<SpriteRenderer>().color = colorObj;
    }



    /// <summary>
    /// Both reward labels are reset to their normal color first. Invoke runs on scaled time, so
    /// with time stopped the 0.2 s delay doesn't pass until time resumes.
    /// </summary>
    void ChoseGetHealthMoney(string nameHitObject)
    {
        MenuButtonParameter.instan.PateColorTextNormal(GameController.instan.textGetMoney);
        MenuButtonParameter.instan.PateColorTextNormal(GameController.instan.textGetHealt);
        if (nameHitObject == buttonEndGame.getMoney)
        {
            Invoke("ButtonGetMoney", 0.2f);
        }
        else
        {
            Invoke("ButtonGetHealt", 0.2f);
        }
    }

    /// <summary>
    /// Fixed reward of 120 money; ButtonGetHealt likewise passes 3 to SetHelth.
    /// </summary>
    void ButtonGetMoney()
    {
        GameController.instan.AddMoney(120);
    }

    void ButtonGetHealt()
    {
        GameController.instan.SetHelth(3);
    }

    void ButtonBack()
    {
        CallSoundPlaySingle(clipButton);
        ButtonSceneBegin.isBackFromGamePlay = true;
        StartCoroutine(LoadSceneMenu("Menu"));
    }

    void DisplayTextSound(GameObject obj, string tex)
    {
        obj.GetComponent<TextMesh>().text = tex;
    }

    /// <summary>
    /// Only the first call while wellcomClose is hidden loads a scene: it shows the transition,
    /// waits 1.2 s, then loads "Menu" by name or reloads the current level for any other name.
    /// </summary>
    IEnumerator LoadSceneMenu(string nameScene)
    {
        if (!wellcomClose.activeInHierarchy)
        {
            wellcomClose.SetActive(true);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.2f));
            if (nameScene == "Menu")
            {
                Application.LoadLevel(nameScene);
            }
            else
            {
                Application.LoadLevel(Application.loadedLevel);
            }
        }
        // Runs on every call, including those that skip the load, because timeScale carries over
        // into the next scene.
        Time.timeScale = 1;
        yield return null;
    }

    /// <summary>
    /// Items 1 to 6 map to indices 0 to 5; the purchase sound plays only when CheckMoney spawned
    /// the item.
    /// </summary>
    void BuyFireCreacker1()
    {
        if (CheckMoney(0))
        {
            CallSoundPlaySingle(clipButtonBuyFireCracker);
        }
    }

    void BuyFireCreacker2()
    {
        if (CheckMoney(1))
        {
            CallSoundPlaySingle(clipButtonBuyFireCracker);
        }
    }

    void BuyFireCreacker3()
    {
        if (CheckMoney(2))
        {
            CallSoundPlaySingle(clipButtonBuyFireCracker);
        }
    }

    void BuyFireCreacker4()
    {
        if (CheckMoney(3))
        {
            CallSoundPlaySingle(clipButtonBuyFireCracker);
        }
    }

    void BuyFireCreacker5()
    {
        if (CheckMoney(4))
        {
            CallSoundPlaySingle(clipButtonBuyFireCracker);
        }
    }

    void BuyFireCreacker6()
    {
        if (CheckMoney(5))
        {
            CallSoundPlaySingle(clipButtonBuyFireCracker);
        }
    }
    /// <summary>
    /// Set when the charge reaches 100; BuyFireCreacker7 spawns nothing until it is true.
    /// </summary>
    private bool isFlight;
    void CountTime()
    {
        // The label shows the value before it is advanced: 99 is shown and raised to 100, then the
        // next tick shows 100%, sets isFlight and holds the value at 100.
        percentageFireCreacker7.text = percentageFireFight + "%";
        if (percentageFireFight >= 100)
        {
            isFlight = true;
            percentageFireFight = 100;
        }
        else
        {
            percentageFireFight++;
        }
    }

    void BuyFireCreacker7()
    {
        if (GameController.isEndGame)
        {
            return;
        }
        CallSoundPlaySingle(clipButtonBuyFireCracker);
        // The sound plays on every click; the spawn happens only when charged, with no money
        // check, and resets the charge to 0.
        if (isFlight)
        {
            isFlight = false;
            percentageFireFight = 0;

            GameObject g = Instantiate(
          fireCreackerObjectStart[6],
          positionBuyFireCreacker[6].position,
          Quaternion.identity) as GameObject;
            g.transform.SetParent(objectFireCreackerParent.transform);
        }
    }

    private static Dictionary<string, int> mn;

    /// <summary>
    /// Returns false once the game has ended. When money covers the price, spawns the item's prefab
    /// at its matching position under objectFireCreackerParent and returns true; the index must be
    /// valid for the price, prefab and position arrays.
    /// </summary>
    bool CheckMoney(int fireCreackerIdex)
    {
            if (GameController.isEndGame)
        {
            return false;
        }
        if (GameController.instan.GetMoney() >= fireCreackerPrise[fireCreackerIdex])
        {

            GameObject g = Instantiate(
                fireCreackerObjectStart[fireCreackerIdex],
                positionBuyFireCreacker[fireCreackerIdex].position,
                Quaternion.identity) as GameObject;
            g.transform.SetParent(objectFireCreackerParent.transform);
            return true;
        }
        return false;
    }


    void CallSoundPlaySingle(AudioClip c)
    {
        SoundManager.instan.PlaySingle(c);
    }
}
//тип паузы
public class PauseType
{
    /// <summary>
    /// String keys that PauseGame compares with Equals to decide which caller holds the pause.
    /// </summary>
    public static string buttonPause = "buttonPause";
    public static string buttonSetting = "buttonSetting";
    public static string endGame = "endGame";

}
