/*
 * Runs one level. Awake reads the saved map number, sets the starting money, instantiates that map
 * prefab and finds its EnemyMoveController, which CallNextWave forwards to. Other scripts report
 * through the static instan: AddMoney on kills, SetHelth when enemies reach the end, and SetWave
 * and SetNumberWaveMax for the wave label. Health reaching zero, or YouWin, sets isEndGame and,
 * after timeEndGame, pauses through ButtonGame and runs ButtonWinPauseFail. That coroutine fills
 * the shared youLose panel with win, fail or pause contents. Unlocked maps and star counts are
 * stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GameController : MonoBehaviour
{
    public bool isOffHand = false;
    [HideInInspector]
	public int mapIndex=0;
    public AudioClip clipNewWave;
    /// <summary>
    /// Static, so it outlives a scene reload; Awake resets it.
    /// </summary>
    public static bool isEndGame=false;
    [SerializeField]
    private int[] setMoney;
    [SerializeField]
    private float timeEndGame;

    [SerializeField]
    private AudioClip clipWin;
    [SerializeField]
    private AudioClip clipStarWin;
    [SerializeField]
    private AudioClip clipFalse;

	[SerializeField]
	private GameObject[] objectMap;
    [SerializeField]
    private Color colorButtonFireNotMoney;
    [SerializeField]
    private GameObject youLose;
    [SerializeField]
    public TextMesh textGetMoney;
    [SerializeField]
    public TextMesh textGetHealt;
	[SerializeField]
	private GameObject objectAlarm, alarmNewWaveEnemy,objHand;
	[SerializeField]
	private TextMesh labelMoney,labelHealth, labelWave,labelCountTimeNextWave,labelMap;
	[SerializeField]
    private Sprite spriteWin, spritePause,spriteYouLose;

    public static int numberFireCreacker = 0;
    /// <summary>
    /// The first instance to wake becomes instan.
    /// </summary>
    public static GameController instan;
	private EnemyMoveController enemyMoveControllerScript;

    /// <summary>
    /// Starting health, kept for the star rating.
    /// </summary>
    private int helthDefault;
    private int money = 10;
	[SerializeField]
	private int helth=30;
	public List<ButtonFireSprite> buttonFireSprite=new List<ButtonFireSprite>();
	private int wave = 1,numberMaveInMap;
    /// <summary>
    /// Set when ButtonWinPauseFail opens the panel; OnOffYouLose only acts while it is true.
    /// </summary>
    private bool isButtonYoulose;

	/// <summary>
	/// SetMap must run first, because map number 3 selects objectMap[2], which needs mapIndex of at
	/// least 1.
	/// </summary>
	void Awake()
    {
        SetMap();
        isEndGame = false;
		GameObject map = Instantiate(objectMap[mapIndex-1].gameObject, objectMap[mapIndex - 1].gameObject.transform.position, Quaternion.identity) as GameObject;
		// FindChild searches only the direct children of the instantiated map.
		enemyMoveControllerScript = map.transform.FindChild ("EnemyMoveController").GetComponent<EnemyMoveController> ();
        if (instan == null)
        {
            instan = this;
        }

        numberFireCreacker = 0;
        helthDefault = helth;
        // Tints the buy buttons for the starting money before anything is bought.
        DisplayMoneyEnoughBuyFire(money);
		labelMap.text = "Map " + mapIndex ;
    }
    public void SetNumberWaveMax(int a)
    {
        numberMaveInMap = a;
    }
    private void SetMap()
    {
        // The saved map defaults to 1, and values above the map count are clamped: 7 with 5 maps
        // becomes 5. Maps beyond setMoney start with 100.
        mapIndex = PlayerPrefs.GetInt("Map", 1);

        if (mapIndex > objectMap.Length)
        {
            mapIndex = objectMap.Length;
        }
        if(mapIndex< setMoney.Length)
        {
            money = setMoney[mapIndex];
        }
        else
        {
            money = 100;
        }
    }
    private void YouLose()
    {
        isEndGame = true;
        ButtonGame.instan.PauseGame(PauseType.endGame);
        StartCoroutine(ButtonWinPauseFail("Fail"));
    }
    public void YouWin()
    {
        isEndGame = true;
        // isEndGame is set at once; the result screen follows after timeEndGame.
        Invoke("DelayYouWin", timeEndGame);
    }
    void DelayYouWin()
    {
        // Moves mapIndex to the next map and records it as MapMax when it is at least the stored
        // value (default 2). DisplayStarWin later steps mapIndex back, so the stars are saved
        // under the map just finished.
        mapIndex++;
        if (mapIndex >= PlayerPrefs.GetInt("MapMax", 2))
        {
            PlayerPrefs.SetInt("MapMax", mapIndex);
        }
        ButtonGame.instan.PauseGame(PauseType.endGame);
        StartCoroutine(ButtonWinPauseFail("Win"));
        print("YOU WIN");                     
    }
    public void PauseGameToSetting()
    {
        StartCoroutine(ButtonWinPauseFail("Pause"));
    }
    /// <summary>
    /// Calling this while the panel is already active hides it instead. A win waits 3 s before
    /// showing the panel and 5 s more before the full-screen ad; a fail shows the panel at once and
    /// waits 3 s before the ad.
    /// </summary>
    IEnumerator ButtonWinPauseFail(string type)
    {
        if (ButtonGame.instan.isBuyOnce)
        {
            MenuButtonParameter.instan.PateColorTextNormal(textGetHealt);
            MenuButtonParameter.instan.PateColorTextNormal(textGetMoney);
        }
        if (!youLose.activeInHierarchy)
        {
            isButtonYoulose = true;
			// ButtonEndGame supplies the label strings; the order of nameButton matches the order
			// of the panel's child buttons.
			ButtonEndGame buttonEndGame=new ButtonEndGame();
			string[] nameButton;
            if (type == "Win")
            {
                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3));
                youLose.SetActive(true);
				CallSoundSingle(clipWin);

                youLose.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = spriteWin;
                // The win layout hides the second child of the panel background.
                youLose.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(false);

                StartCoroutine(DisplayStarWin(youLose.transform.GetChild(1).gameObject));
				nameButton=new string[]{buttonEndGame.nextMap,buttonEndGame.back,buttonEndGame.share,buttonEndGame.restartMission};
				FixButtonEndGame(nameButton,youLose.transform.GetChild(0).transform.GetChild(0).gameObject);

                yield return  StartCoroutine(CoroutineUtil.WaitForRealSeconds(5));
                ShowFullBanner();
            }
            else if(type == "Fail")
            {
                MenuButtonParameter.instan.PateColorTextNormal(textGetHealt);
                MenuButtonParameter.instan.PateColorTextNormal(textGetMoney);
                youLose.SetActive(true);
				CallSoundSingle(clipFalse);
                youLose.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = spriteYouLose;

				nameButton=new string[]{buttonEndGame.restartMission,buttonEndGame.back,buttonEndGame.share,buttonEndGame.rate};
                FixButtonEndGame(nameButton,youLose.transform.GetChild(0).transform.GetChild(0).gameObject);

                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3));
                ShowFullBanner();
            }
            else
            {
                // When paused, the two purchase labels get the choosable colour unless the
                // one-time purchase has already been used.
                if (ButtonGame.instan.isBuyOnce)
                {
                    MenuButtonParameter.instan.PateColorTextNormal(textGetHealt);
                    MenuButtonParameter.instan.PateColorTextNormal(textGetMoney);
                }
                else
                {
                    MenuButtonParameter.instan.PateColorTextCanChose(textGetHealt);
                    MenuButtonParameter.instan.PateColorTextCanChose(textGetMoney);
                }
                youLose.SetActive(true);
                youLose.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = spritePause;

				nameButton=new string[]{buttonEndGame.restartMission,buttonEndGame.back,buttonEndGame.share,buttonEndGame.rate};
                FixButtonEndGame(nameButton,youLose.transform.GetChild(0).transform.GetChild(0).gameObject);
            }
        }
        else
        {
            isButtonYoulose = false;
            youLose.SetActive(false);
        }
    }
	private void ShowFullBanner()
	{
		AdMobClass.instan.ShowFullBanner (); 
	}

    public void OnOffYouLose(bool isOn)
    {
        if (isButtonYoulose)
        {
            if (isOn)
            {
                youLose.SetActive(true);
            }
            else
            {
                youLose.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The parent needs at least as many children, each with a TextMesh, as there are names. Each
    /// child gets both its text and its object name.
    /// </summary>
    void FixButtonEndGame(string[] nameButton, GameObject parentButtonEndGame)
    {
        for (int i = 0; i < nameButton.Length; i++)
        {
            parentButtonEndGame.transform.GetChild(i).GetComponent<TextMesh>().text = nameButton[i];
            parentButtonEndGame.transform.GetChild(i).gameObject.name = nameButton[i];
        }
    }
    IEnumerator DisplayStarWin(GameObject objectStar)
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.68f));
        int numberStar = 1;
        // Full health gives 3 stars, and health above two-thirds gives 2. Integer division
        // applies, so a default of 30 gives a threshold of 20 and health 21 to 29 earns 2.
        // Anything else earns 1.
        if (helth == helthDefault)
        {
            numberStar = 3;
        }
        else if (helth > helthDefault * 2 / 3)
        {
            numberStar = 2;
        }
        mapIndex--;
        // A score is only written when it beats the stored one, which defaults to 1.
        if (numberStar > PlayerPrefs.GetInt("NumberStar" + mapIndex, 1))
        {
            PlayerPrefs.SetInt("NumberStar" + mapIndex, numberStar );
        }
        // objectStar needs at least three children, one per star.
        for(int i=0;i< numberStar; i++)
        {
            objectStar.transform.GetChild(i).gameObject.SetActive(true);
			CallSoundSingle(clipStarWin);
            yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds(0.468f));
        }
    }
	public void AddMoney(int m)
	{
		money += m;
		StartCoroutine(StateText(labelMoney.gameObject, new Vector3(1.4f, 1.4f, 0), 0.1f));
		DisplayText ();
		DisplayMoneyEnoughBuyFire (money);
	}
	public void SetWave(int w)
	{
		wave = w;
		DisplayText ();
	}
	public void CallNextWave()
	{
		enemyMoveControllerScript.CallWave ();
	}
	public void SetHelth(int h)
	{
		helth += h;
		StartCoroutine(StateText(labelHealth.gameObject, new Vector3(1.4f,1.4f, 0), 0.1f));
        // Health is clamped at 0, and YouLose follows after timeEndGame.
        if (helth <= 0)
        {
            helth = 0;
            isEndGame = true;
            Invoke("YouLose", timeEndGame);
        }
		DisplayText ();
	}

	/// <summary>
	/// Grows the scale from 1 by speedScale each frame until either axis reaches scaleMax, then
	/// shrinks it back. With 0.1 and 1.4 this takes about four frames each way. The final
	/// assignment removes float drift.
	/// </summary>
	IEnumerator StateText(GameObject obj,Vector3 scaleMax,float speedScale)
	{
		Vector3 localScale = new Vector3(1,1, obj.transform.localScale.z);

		float sx = localScale.x;
		float sy = localScale.y;

		while(sx<scaleMax.x && sy<scaleMax.y)
		{
			sx += speedScale;
			sy += speedScale;
			obj.transform.localScale = new Vector3(sx,sy,localScale.z);
			yield return null;
		}
		while(sx>localScale.x && sy>localScale.y)
		{
			sx -= speedScale;
			sy -= speedScale;
			obj.transform.localScale = new Vector3(sx,sy,localScale.z);
			yield return null;
		}
		obj.transform.localScale=localScale;
	}

	public int GetMoney()
	{
		return money;
	}

	public void Alarm()
	{
		objectAlarm.SetActive (true);
		Invoke ("OffAlarm", 1.86f);
	}

	public void OnOffAlarm(string type)
	{
		// Any value other than "On" hides the alarm.
		if(type=="On")
		{
			alarmNewWaveEnemy.SetActive(true);
		}
		else
		{
			alarmNewWaveEnemy.SetActive(false);
		}
	}

	void OffAlarm()
	{
		objectAlarm.SetActive (false);
	}
	public void DisplayTimeNextWave(string t)
	{
		labelCountTimeNextWave.text = t;
	}
	public void DisplayText()
	{
		labelMoney.text = money + "$";
		labelWave.text = "WAVE "+ wave +"/"+numberMaveInMap;
		labelHealth.text = string.Empty + helth;
	}

    /// <summary>
    /// Buttons whose moneyBuy exceeds the current money get the "not enough money" tint; the rest
    /// are white. The three-argument Color keeps alpha at 1.
    /// </summary>
    void DisplayMoneyEnoughBuyFire(int money)
    {
        foreach (ButtonFireSprite b in buttonFireSprite)
        {
            if (money < b.moneyBuy)
            {
                b.buttonBuyFire.GetComponent<UITexture>().color = new Color(colorButtonFireNotMoney.r, colorButtonFireNotMoney.g, colorButtonFireNotMoney.b);
                b.moneyBuyFireText.GetComponent<UILabel>().color = new Color(colorButtonFireNotMoney.r, colorButtonFireNotMoney.g, colorButtonFireNotMoney.b);
            }
            else
            {
                b.buttonBuyFire.GetComponent<UITexture>().color = new Color(1,1,1);
                b.moneyBuyFireText.GetComponent<UILabel>().color = new Color(1,1,1);
            }
        }
    }
    public void OffHandTest()
    {
        objHand.SetActive(false);
    }
    public void OnHandTest()
    {
        objHand.SetActive(true);
    }
	public void OffHand()
	{
		// Unlike OffHandTest, this also records isOffHand.
		objHand.SetActive (false);
        isOffHand = true;
    }

    void CallSoundSingle(AudioClip ac)
    {
        SoundManager.instan.PlaySingle(ac);
    }
}
