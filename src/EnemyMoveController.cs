/*
 * Spawns waves of enemies from map data and walks each one along a chain of waypoint transforms.
 * At Start it creates, for every enemy kind, one pooled object per enemy the whole map will need,
 * parked off-screen. CallNewTurnEnemy picks a path, loads the current wave's groups into a queue
 * and starts CallEnemyEachTurn, which activates pooled objects at the first waypoint one by one
 * and gives each a Movement coroutine that ends by destroying it. The isCheck flag is true while a
 * wave is being spawned or a countdown is pending; Update, in automatic mode, waits for it to
 * clear and the field to be empty, then starts the countdown to the next wave or declares the win.
 * Every coroutine waits out a paused game (time scale 0) or ended game before continuing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One group inside a wave: the enemy kind (1-based), how many to spawn and the seconds between
/// them.
/// </summary>
public class CallEnemy
{
	public int sortEnemy;
	public int numberEnemy;
	public float timeCallOneEnemy = EnemyMoveController.timeCallOneEnmeyDefault;
}

public class EnemyMoveController : MonoBehaviour
{
	public static EnemyMoveController instan;

	public static float timeCallOneEnmeyDefault = 1.2f;

	[Range(1, 100)]
	public float timeTurnDelay = 2f;
	private float timeOneEnemyDelay = 0.2f;

	[SerializeField]
	public GameObject landPutFireCracker;

	[SerializeField]
	private bool isTurnAutomatic;
	private int numberTurnInMap;
	[SerializeField]
	private Transform enemyObjects;

	[SerializeField]
	private GameObject pointMoveTutorial;

	[SerializeField]
	private Transform[] tranformFlag;

	[SerializeField]
	private Transform[] tranformFlag1;

	[SerializeField]
	private Transform[] tranformFlag2;

	/// <summary>
	/// Path used by every walking enemy; RandomFlag replaces it only when no enemy is parented
	/// under enemyObjects.
	/// </summary>
	private Transform[] tranformFlagChose;

	[SerializeField]
	private GameObject[] gameObjectMove;

	[SerializeField]
	private CrateDataMap dataMap;

	private int turnIndex = 1;
	private int[] numberEnemyEachSort = new int[16];

	private Queue<CallEnemy> queueCallEnemy = new Queue<CallEnemy>();
	/// <summary>
	/// Pool indexed [kind, slot]; up to 20 kinds and 100 enemies per kind.
	/// </summary>
	private GameObject[,] objEnemy = new GameObject[20, 100];
	/// <summary>
	/// Next unused pool slot per kind; it only goes up, so each pooled object is handed out once.
	/// </summary>
	private int[] countEnemy = new int[100];
	private int enemyTotal;


	private AudioClip clipNewWave;

	private Coroutine countTime;

	// Use this for initialization
	private void Start ()
	{
		if(instan == null)
		{
			instan = this;
		}
		clipNewWave = GameController.instan.clipNewWave;
		// Number of waves; turnIndex runs from 1 up to it.
		numberTurnInMap = dataMap.parameterMap.Count;

		CreatEnemyWhenStartGame ();
		Invoke ("DisTextWave", 0.01f);
		tranformFlagChose = tranformFlag;
		enemyTotal = 0;

		// A stored value of -1 means the key is absent; -1 and 0 both keep the default speed
		// factor.
		float sTest = PlayerPrefs.GetFloat ("DentaTimeStable", -1f);
		if (sTest != -1f) {
			if (sTest != 0f) {
				
				SetSpeedEnemy (sTest);
			}
		}
	}

	private float speedTestMobie = 1.268f;
	public void SetSpeedEnemy(float sTest)
	{
		// Example: a stored 0.02 gives 0.02 * 68 = 1.36; a result of 0 falls back to 1.268.
		speedTestMobie = sTest * 68;
		if (speedTestMobie == 0) {
			speedTestMobie = 1.268f;
		}
		print ("Speed " + speedTestMobie);

	}


	void DisTextWave(){
		GameController.instan.SetNumberWaveMax (numberTurnInMap);
		GameController.instan.DisplayText ();
	}

	void UpdateParameterNumberEnemyInTurn(int tIndex)
	{
		// Groups left from the previous wave are dropped before loading the new one.
		queueCallEnemy.Clear ();


		// Waves are numbered from 1, the list from 0.
		LisParaInWave para = dataMap.parameterMap [tIndex - 1];

		for (int i = 0; i < para.lisEnemySortInWave.Count; i++) {
			CallEnemy callEnemy = new CallEnemy ();
			callEnemy.sortEnemy = para.lisEnemySortInWave [i].enemySort;
			callEnemy.numberEnemy = para.lisEnemySortInWave [i].numberEnemy;
			callEnemy.timeCallOneEnemy = para.lisEnemySortInWave [i].timeAppearEnemy;
			queueCallEnemy.Enqueue (callEnemy);
		}

	}

	/// <summary>
	/// For each kind, sums every matching group in every wave and adds one spare. Example:
	/// groups of 5 and 3 across two waves create 9 objects, all parked at (100,100) until they are
	/// called.
	/// </summary>
	private void CreatEnemyWhenStartGame()
	{
		int numberEnemy = 100;

		for (int i = 0; i < gameObjectMove.Length; i++) {
			numberEnemy = 0;
			foreach (LisParaInWave item in dataMap.parameterMap) {
				for (int j = 0; j < item.lisEnemySortInWave.Count; j++) {
					// Kinds in the data are 1-based, so kind i + 1 uses prefab i.
					if (item.lisEnemySortInWave [j].enemySort == i + 1) {
						numberEnemy += item.lisEnemySortInWave [j].numberEnemy;
					}
				}
			}
			numberEnemy++;
			for (int j = 0; j < numberEnemy; j++) {
				objEnemy [i, j] = Instantiate (gameObjectMove [i], new Vector3 (100, 100, 0), Quaternion.identity)as GameObject;
			}
		}
		
		
	}
	
	IEnumerator CallEnemyEachTurn()
	{
		PlaySoundSingle (clipNewWave);
		// Dequeue throws InvalidOperationException on an empty queue, so the wave must have at
		// least one group.
		CallEnemy callEnmey = queueCallEnemy.Dequeue ();

		int sortEnemyIndex = callEnmey.sortEnemy - 1;

		timeOneEnemyDelay = callEnmey.timeCallOneEnemy;

		while (true) {
			for (int i = 0; i < callEnmey.numberEnemy; i++){
				if (Time.timeScale == 0 || GameController.isEndGame==true) {
					do {
						yield return null;
					} while (Time.timeScale == 0 || GameController.isEndGame==true);
				}

				GameObject enemyObject = objEnemy[sortEnemyIndex,countEnemy[sortEnemyIndex]];

				enemyObject.transform.position = tranformFlagChose [0].position;
				enemyObject.SetActive (true);
				enemyObject.transform.SetParent (enemyObjects.transform);
				// The kind tag is read from the first character of the instantiated name before
				// the rename below replaces it.
				enemyObject.GetComponent<Enemy> ().enemyIndex = "" + enemyObject.name [0];
				countEnemy [sortEnemyIndex]++;
				enemyObject.name = "enemy" + enemyTotal;
				enemyTotal++;
				StartCoroutine (Movement (enemyObject));
				// Spacing between two enemies of the same group; the next group starts after the
				// last enemy's delay.
				yield return new WaitForSeconds (timeOneEnemyDelay);
			}

			if (queueCallEnemy.Count != 0) {
				callEnmey = queueCallEnemy.Dequeue ();
			} else {
				callEnmey = null;
			}

			if (callEnmey != null) {
				sortEnemyIndex = callEnmey.sortEnemy - 1;
				timeOneEnemyDelay = callEnmey.timeCallOneEnemy;
			}

			// The loop ends when no group is left or a group names a kind with no prefab.
			if(sortEnemyIndex >= gameObjectMove.Length)
			{
				break;
			}

			if (callEnmey == null) {
				break;
			}



		}

		// Clearing the flag lets Update notice when the field becomes empty.
		isCheck = false;

		// turnIndex was already advanced when this wave started, so the wave button is turned on
		// only while waves remain.
		if (turnIndex <= numberTurnInMap) {
			ButtonGame.instan.TextureButtonWaveOnOff ("On");

		}
	}

	public void CallWave()
	{

		// A manual call cancels any running automatic countdown.
		if (countTime != null) {
			StopCoroutine (countTime);
		}

		// A new wave starts only when no wave is still being spawned, or when the field is empty.
		if (isCheck == false || enemyObjects.childCount == 0) {
			if (turnIndex <= numberTurnInMap) {
				GameController.instan.OnOffAlarm ("Off");
				CallNewTurnEnemy ();
			}
		}
		pointMoveTutorial.SetActive (false);
	}

	private int countTimeStartWave = 11;
	public void CallWave(int t)
	{	
		// 11 marks "countdown not running"; the countdown resets it to 10, so in the shown code
		// this starts the countdown only once.
		if (countTimeStartWave == 11) {
			countTimeStartWave = 10;
			InvokeRepeating ("CountTimeStartWave", 0, 1f);
		} 


	}

	/// <summary>
	/// Ticks every second from time 0: shows "Next Wave 10" down to "Next Wave 1", then on the
	/// eleventh tick stops and calls the wave.
	/// </summary>
	void CountTimeStartWave()
	{
		if (countTimeStartWave > 0) {
			GameController.instan.DisplayTimeNextWave ("Next Wave " + countTimeStartWave);
			countTimeStartWave --;
		}
		else
		{
			
			CancelInvoke ("CountTimeStartWave");
			countTimeStartWave = 10;
			GameController.instan.DisplayTimeNextWave ("");
			CallWave ();
			return;
		}
	}

	private bool isCheck = true;

	// Update is called once per frame
	private void Update ()
	{
		if (GameController.isEndGame)
			return;
		if (isTurnAutomatic == false)
			return;
		if (isCheck)
			return;
		// Runs once per cleared field, because setting isCheck blocks Update until the next wave
		// finishes spawning; after the last wave the cleared field means a win.
		if (enemyObjects.childCount == 0) {
			if (turnIndex <= numberTurnInMap) {
				countTime = StartCoroutine (CountTime ());
			} else {
				GameController.instan.YouWin ();
			}
			isCheck = true;
		}
	}

	IEnumerator CountTime()
	{
		// The shown number is the count after decrementing. Example: a delay of 5 shows 4, 3, 2,
		// 1, 0; from 3 down the alarm sounds and the text blinks (0.7 s on, 0.3 s off).
		int timeCount = (int)timeTurnDelay;
		while (timeCount > 0) {
			if (Time.timeScale == 0 || GameController.isEndGame==true) {
				do {
					yield return null;
				} while (Time.timeScale == 0 || GameController.isEndGame==true);
			}
			timeCount--;
			GameController.instan.DisplayTimeNextWave ("Next Wave " + timeCount);
			if (timeCount <= 3) {
				GameController.instan.OnOffAlarm ("On");
				yield return new WaitForSeconds (0.7f);
				GameController.instan.DisplayTimeNextWave ("");
				yield return new WaitForSeconds (0.3f);
			} else {
				yield return new WaitForSeconds (1f);
			}
		}
		ButtonGame.instan.TextureButtonWaveOnOff ("Off");
		GameController.instan.OnOffAlarm ("Off");
		CallNewTurnEnemy ();


	}

	private void CallNewTurnEnemy()
	{
		if (isCheck == false || enemyObjects.childCount == 0) {
			if (turnIndex <= numberTurnInMap) {
				// The path is chosen before isCheck is set and the wave index is advanced after it
				// is used, so SetWave and the data lookup see the current wave number.
				RandomFlag ();
				isCheck = true;
				GameController.instan.DisplayTimeNextWave ("");
				GameController.instan.SetWave (turnIndex);
				UpdateParameterNumberEnemyInTurn (turnIndex);
				StartCoroutine (CallEnemyEachTurn ());
				turnIndex++;
			}
		}
	}

	private void RandomFlag()
	{
		if (enemyObjects.childCount == 0) {
			// Integer Random.Range excludes the upper bound, so this yields 1, 2 or 3.
			int ran = Random.Range (1, 4);
			tranformFlagChose = tranformFlag;
			switch (ran) {
			case 1:
				break;
			case 2:
				// An alternative path is used only if it has more than two waypoints; otherwise
				// the default path stays.
				if (tranformFlag1.Length > 2) {
					tranformFlagChose = tranformFlag1;
				}
				break;
			case 3:
				if (tranformFlag2.Length > 2) {
					tranformFlagChose = tranformFlag2;
				}
				break;
			}
		}
	}

	private IEnumerator Movement (GameObject gameObjectMoveMent)
	{
		
	
		int i = 0;
		while (i < tranformFlagChose.Length && gameObjectMoveMent.activeInHierarchy == true && gameObjectMoveMent != null) {
			if (Time.timeScale == 0 || GameController.isEndGame==true) {
				do {
					yield return null;
				} while (Time.timeScale == 0 || GameController.isEndGame==true);
			}
			// Reaching the second-to-last waypoint raises the alarm before the final leg.
			if (i == tranformFlagChose.Length - 2) {
				GameController.instan.Alarm ();
			}
			yield return StartCoroutine (MoveGameObject (gameObjectMoveMent, tranformFlagChose [i]));
			i++;
		}
		// The enemy is destroyed after the last waypoint or once it is deactivated, so a pooled
		// slot is never reused.
		Destroy (gameObjectMoveMent);
	}

	private IEnumerator MoveGameObject (GameObject objectMove, Transform end)
	{
		// Turn speed is fixed when the leg starts, using the time scale of that moment.
		float speedRotation = objectMove.GetComponent<Enemy> ().speedRotation * Time.timeScale;
		while (objectMove != null && objectMove.activeInHierarchy == true && objectMove.transform.position != end.position) {
			if (Time.timeScale == 0 || GameController.isEndGame==true) {
				do {
					yield return null;
				} while (Time.timeScale == 0 || GameController.isEndGame==true);
			}
			// Step length is per frame, not per second. Example: speedMove 1, time scale 1 and the
			// default factor 1.268 give 1 * 1.168 * 1.268 / 100, about 0.0148 units per frame.
			float speedMove = objectMove.GetComponent<Enemy> ().speedMove * Time.timeScale * 1.168f * speedTestMobie;
			if (speedMove == 0) {
				speedMove = objectMove.GetComponent<Enemy> ().speedMove * Time.timeScale * 1.168f * 1.268f;
			}
			Vector3 positionMediate = Vector3.MoveTowards (objectMove.transform.position, end.position, speedMove / 100);
			objectMove.transform.position = positionMediate;

			// Atan2 of the x and y offsets from the target; 180 minus it in degrees is the z angle
			// that faces the target.
			float angleRotate = Mathf.Atan2 ((objectMove.transform.position.x - end.transform.position.x), (objectMove.transform.position.y - end.transform.position.y));

			if(objectMove.transform.position.x != end.transform.position.x)
			SmoothRotate (objectMove.transform, new Vector3 (0, 0, 180 - angleRotate * 180 / Mathf.PI), speedRotation);
			yield return null;
		}
	}

	private void SmoothRotate(Transform start , Vector3 end,float speedRotation)
	{
		// Steps the Euler vector toward the target with Vector3.RotateTowards (0.1 radians,
		// magnitude step speedRotation) and applies only its z.
		if (Mathf.Abs (Vector3.RotateTowards (start.eulerAngles, end, 0.1f, speedRotation).z) > float.Epsilon) 
		{
			Vector3 vt = Vector3.one;
			if (start.eulerAngles.z > 180 && end.z < 180) 
			{
				if (start.eulerAngles.z - end.z > 180) {
					// When the turn would cross 0/360 the long way, it aims past 360 instead, so
					// the angle wraps round.
					vt = Vector3.RotateTowards(start.eulerAngles, new Vector3(0,0,362), 0.1f, speedRotation);
				}
				else vt = Vector3.RotateTowards (start.eulerAngles, end, 0.1f, speedRotation);
				
			}
			else if(start.eulerAngles.z < 180 && end.z > 180)
			{
				if (end.z - start.eulerAngles.z > 180) {
					// The mirror case aims at 0; a result of exactly 0 is replaced by 358 so the
					// angle continues on the high side.
					vt = Vector3.RotateTowards(start.eulerAngles, new Vector3(0,0,0), 0.1f, speedRotation);
					if(vt.z == 0)
					{
						vt.z = 358;
					}
				}
				else vt = Vector3.RotateTowards (start.eulerAngles, end, 0.1f, speedRotation);
			}
			else vt = Vector3.RotateTowards (start.eulerAngles, end, 0.1f, speedRotation);
			start.rotation = Quaternion.Euler (0,0,vt.z);
		}
	}

	private void PlaySoundSingle(AudioClip clip)
	{
		SoundManager.instan.PlaySingle (clip);
	}

}
