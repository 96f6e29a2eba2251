/*
 * Base behaviour for a placed tower. Start charges the build cost, gives the tower a running index
 * and sizes its range circle; subclasses drive combat by calling CommonFireCreacker, which picks
 * targets by the stored mode, turns the level's barrel smoothly and then locks on, setting isFire
 * once aligned and in range, and by overriding Fire. A click-driven menu in Update sells,
 * upgrades, triggers hellfire or changes the targeting mode. Two coroutines run alongside:
 * TimeDelayUplevel raises levelIndex up to 4, and HellFirePersend charges hellFire from 0 to 100
 * for HellFire to spend on a damage boost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParentFireCreacker : MonoBehaviour
{
	//variable
	public string name;
	[SerializeField]protected AudioClip clipFire;
	protected AudioClip clipUpLevel;
	protected AudioClip clipUpComplete;
	protected AudioClip clipHellFire;
	protected AudioClip clipButtonTargetNearest;
	protected AudioClip clipButtonTargetStrongest;
	protected AudioClip clipButtonTargetWeakest;
	protected AudioClip clipButtonSell;
	[SerializeField] protected float speedRotation;
	[SerializeField] protected float timeHoldHellfire = 8f;
	[SerializeField] protected float multiDamageHellfire = 2;
    [SerializeField]protected int[] priceSellEachLevel;
    [SerializeField] protected int[] moneyUpEachLevel;
	/// <summary>
	/// Per-level arrays are read with levelIndex, which UpLevel keeps within 0 to 4, so each needs
	/// five entries; Start also reads fireCreackerShadow[0] to [4].
	/// </summary>
	[SerializeField] protected float[] damagePerLevel;
	[SerializeField] protected float[] sphereGunPerLevel;
	[SerializeField] protected float[] timeUpEachLevel;
	[SerializeField] protected float[] timeHellfire;
	[SerializeField] protected GameObject effectUplevel;
	[SerializeField] protected GameObject objectSoundFire;
	[SerializeField] protected GameObject sphereFire;
	[SerializeField] protected GameObject objectPictureHellFire;
	[SerializeField] protected GameObject[] fireCreackerObject;
	[SerializeField] protected GameObject[] fireCreackerRotat;
	[SerializeField] protected GameObject[] fireCreackerShadow;
	[SerializeField] protected LayerMask enemyLayerMask;
    [SerializeField] protected TextMesh textPhanTramUpLevel;
	protected Camera cameraButton;
	protected Camera cameraZommMove;
	public bool isHellFiring = false;
	protected int hellFirePersend = 0;
	public bool isUpleveling = false;
	protected GameObject targetToFire;
	/// <summary>
	/// Only RotationFix sets this true, once the barrel is aligned and the target is within range;
	/// FireCrackerBurnFire reads it to keep burning.
	/// </summary>
	protected bool isFire = false;
	/// <summary>
	/// Selects the turning phase: false while SmootRotation turns the barrel, true while
	/// RotationFix tracks the target directly.
	/// </summary>
	protected bool isTypeRotation = false;
	protected GameObject targetRotatOld = null;
	protected bool isSmootRotation = false;
	protected bool isChosed = false;
	protected RaycastHit hit;
	/// <summary>
	/// Last chosen targeting mode; CommonFireCreacker reuses it whenever it has to pick a new
	/// target.
	/// </summary>
	public string nameTargetOldRotate = "TargetNearest";
	protected List<Collider2D> ListEnemyCollider = new List<Collider2D>();
	[HideInInspector]public int priceSell = 0;
	[HideInInspector]public int moneyUpLevel;
	/// <summary>
	/// Static counter, so each started tower gets a distinct increasing fireCrackerIndex: the first
	/// gets 1, the second 2.
	/// </summary>
	public static int fireCrackerIndexStatic = 0;
	protected int fireCrackerIndex;
	[HideInInspector]public int hellFire = 0;
	protected Vector3[] posSadow = new Vector3[5];

	public int levelIndex = 0;

	//method start
	protected virtual void Start () {
		// Only the tower that starts while GameController.numberFireCreacker is 0 triggers these
		// wave and button calls, since it raises the counter right away.
		if (GameController.numberFireCreacker == 0) {
			GameController.numberFireCreacker++;
			EnemyMoveController.instan.CallWave (10);
			ButtonGame.instan.CallFly ();
			ButtonGame.instan.TextureButtonWaveOnOff("Off");
			if (GameController.instan.mapIndex == 1){
				GameController.instan.OffHand();
			}
		}
		fireCrackerIndexStatic++;
		fireCrackerIndex = fireCrackerIndexStatic;
        clipUpLevel = SoundManager.instan.clipUpLevel;
		clipUpComplete= SoundManager.instan.clipUpComplete;
		clipHellFire = SoundManager.instan.clipHellFire;
		clipButtonTargetNearest= SoundManager.instan.clipButtonTargetNearest;
		clipButtonTargetStrongest= SoundManager.instan.clipButtonTargetStrongest;
		clipButtonTargetWeakest= SoundManager.instan.clipButtonTargetWeakest;
		clipButtonSell= SoundManager.instan.clipButtonSell;
		cameraButton = MenuButtonParameter.instan.cameraButton;
		cameraZommMove = MenuButtonParameter.instan.cameraZoomMove;
		// The build cost is moneyUpEachLevel[0], and the first UpLevel charges that same entry
		// again to reach level 1.
		priceSell = priceSellEachLevel [0];
		moneyUpLevel = moneyUpEachLevel [0];
		GameController.instan.AddMoney (-moneyUpLevel);
		textPhanTramUpLevel.text = string.Empty;
		//tim chieu day cua sprite gun
		SphereFire();
        sphereFire.SetActive(false);
		// Records each level's shadow position once, so CommonFireCreacker can keep the active
		// level's shadow at that spot.
		posSadow [0] = fireCreackerShadow [0].transform.position;
		posSadow [1] = fireCreackerShadow [1].transform.position;
		posSadow [2] = fireCreackerShadow [2].transform.position;
		posSadow [3] = fireCreackerShadow [3].transform.position;
		posSadow [4] = fireCreackerShadow [4].transform.position;
		// Starts selected, so Update handles menu clicks right after placement until a click
		// elsewhere deselects it.
		isChosed = true;
	}

    protected void SphereFire()//phu phuc muc do len cau
    {
		// Scales the range circle so its size tracks sphereGunPerLevel: a texture 400 pixels high
		// gives 400 / 200 = 2, and a range of 3 then gives a scale of 3 / 2 = 1.5.
		float sph = sphereFire.GetComponent<SpriteRenderer> ().sprite.texture.height;
		float sphHeight = sph / 200;
		float sphDest = sphereGunPerLevel [levelIndex] / sphHeight;
		sphereFire.transform.localScale = new Vector3 (sphDest, sphDest, 0);
    }
	public void HellFire(){//phu phuc muc do tan cong
		// Only acts when the charge is full and no boost or upgrade is running; damage is multiplied
		// for this level and divided back in HellFireReset.
		if (hellFire >= 100 && !isHellFiring && !isUpleveling) {
			hellFire = 100;
			isHellFiring = true;
			damagePerLevel[levelIndex] = damagePerLevel[levelIndex] * multiDamageHellfire;
			objectPictureHellFire.SetActive (true);
			// With damage 5 and the default multiplier 2 the level deals 10 until HellFireReset
			// runs timeHoldHellfire seconds later, 8 by default, and brings it back to 5.
			Invoke ("HellFireReset", timeHoldHellfire);
		}
	}
	protected void HellFireReset(){
		objectPictureHellFire.SetActive (false);
		// Restores the level's damage; the level can't change during hellfire, since UpLevel
		// refuses while isHellFiring and HellFire refuses while isUpleveling.
		damagePerLevel[levelIndex] = damagePerLevel[levelIndex] / multiDamageHellfire;
		isHellFiring = false;
		// Zeroing the counter and restarting HellFirePersend begins a new charge from 0;
		// CancelInvoke drops any reset still pending.
		hellFirePersend = 0;
		CancelInvoke ("HellFireReset");
		StartCoroutine (HellFirePersend ());
	}
	/// <summary>
	/// Starts the first charge; TimeDelayUplevel calls it only on reaching level 1, so within this
	/// class a level 0 tower never charges.
	/// </summary>
	protected void HellFireStart(){//phu phuc muc do tan cong
		isHellFiring = false;
		hellFirePersend = 0;
		CancelInvoke ("HellFireReset");
		StartCoroutine (HellFirePersend ());
		}
	protected IEnumerator HellFirePersend(){
		// The step length is read once from the current level: timeHellfire of 20 gives 0.2 s per
		// step, and the loop writes 0 through 100, so a full charge takes about 20 s.
		float speedHellFire = timeHellfire[levelIndex] / 100;
		do{
			hellFire = hellFirePersend;
			hellFirePersend++;
			yield return new WaitForSeconds (speedHellFire);
		}while(hellFirePersend <= 100);
	}

    public void UpLevel()
    {
		// Refuses during hellfire or another upgrade, at level 4, or when money is short; the cost
		// of leaving level n is moneyUpEachLevel[n], paid up front.
		if (!isHellFiring && levelIndex < 4 && !isUpleveling && GameController.instan.GetMoney () >= moneyUpEachLevel[levelIndex]) {
			CallSoundSingle (clipUpLevel);
			GameController.instan.AddMoney (-moneyUpEachLevel[levelIndex]);
			isUpleveling = true;
			// Clearing the target while isUpleveling is set stops combat, because
			// CommonFireCreacker returns early until the coroutine finishes.
			targetToFire = null;
			isSmootRotation = true;
			StartCoroutine (TimeDelayUplevel ());
		}
    }
	protected IEnumerator TimeDelayUplevel(){
		// Uses the old level's time: timeUpEachLevel of 5 gives 0.05 s per step, showing 1% to
		// 100% over about 5 s.
		float speedTimeUpLevel = timeUpEachLevel[levelIndex] / 100;
		int timeIdex = 1;

		do {
			textPhanTramUpLevel.text = timeIdex + "%";
			timeIdex ++ ;
			yield return new WaitForSeconds (speedTimeUpLevel);
		} while (timeIdex <= 100);
		CallSoundSingle (clipUpComplete);
		isUpleveling = false;
		textPhanTramUpLevel.text = string.Empty;
		// Turning the effect off first makes the SetActive(true) re-enable it even when it was
		// already active.
		effectUplevel.SetActive (false);
		effectUplevel.SetActive (true);
		levelIndex ++;
		// The new level's barrel takes the old barrel's z angle, so the swap keeps the current
		// aim.
		fireCreackerRotat[levelIndex].transform.rotation = Quaternion.Euler (0, 0, fireCreackerRotat[levelIndex - 1].transform.eulerAngles.z);
		fireCreackerObject [levelIndex - 1].SetActive (false);
		fireCreackerObject [levelIndex].SetActive (true);
		// Sell price and next upgrade cost follow the new level; at level 4 moneyUpLevel still
		// reads entry 4 though UpLevel no longer upgrades.
		priceSell = priceSellEachLevel [levelIndex];
		moneyUpLevel = moneyUpEachLevel [levelIndex];
		SphereFire ();
		if (levelIndex == 1) {
			HellFireStart ();
		}
	}
	protected void Sell(){
		GameController.instan.AddMoney(priceSellEachLevel[levelIndex]);
		isSmootRotation = true;
		gameObject.SetActive (false);
	}
	protected void CommonFireCreacker(){
		// Called each frame by subclasses; during an upgrade no target is kept, so nothing fires.
		if (isUpleveling) {
			targetToFire = null;
			return;
		}
	
		if (targetToFire == null || !targetToFire.activeInHierarchy) {
			isFire = false;
			isSmootRotation = true;
				// ChoseTarget may return null; the search then repeats on the next call.
				targetToFire = ChoseTarget(nameTargetOldRotate);
		} else {
			Rotation (targetToFire);
			fireCreackerShadow [levelIndex].transform.position = posSadow [levelIndex];
			// A target that leaves the level's range is dropped and the next call picks again.
			if (Vector2.Distance (targetToFire.transform.position, transform.position) > sphereGunPerLevel [levelIndex]) {
				targetToFire = null;
			}
		}
	}
	/// <summary>
	/// Two-phase turning: SmootRotation runs until it reports the barrel aligned, then RotationFix
	/// tracks directly. A different target fails RotationFix's targetRotatOld check, which sends
	/// the next frame back to smooth turning.
	/// </summary>
	protected void Rotation(GameObject target){
		if (!isTypeRotation) {
			if (SmootRotation (target)) {
				isTypeRotation = true;
			}
		} else {
			if (isTypeRotation) {
				if (!RotationFix (target)) {
					isTypeRotation = false;
				}
			}
		}
	}
	protected bool RotationFix(GameObject target){
		isSmootRotation = false;
		if (target == targetRotatOld) {
			float AngleRad = Mathf.Atan2 (target.transform.position.y - transform.position.y, target.transform.position.x - transform.position.x);
			float Angle = (AngleRad * 180) / Mathf.PI - 90;
            fireCreackerRotat[levelIndex].transform.rotation = Quaternion.Euler(0, 0, Angle);
			// Firing starts only inside a 0.1 margin: with a range of 3 the target must be under
			// 2.9 away, while CommonFireCreacker drops it only beyond 3.
			if (!isFire && Vector2.Distance (targetToFire.transform.position, transform.position) < sphereGunPerLevel[levelIndex] - 0.1f) {
				isFire = true;
			}

			return true;
		}
		return false;
	}
	protected bool SmootRotation(GameObject target){
		 isSmootRotation = true;
		 targetRotatOld = target;
		 isFire = false;
         // The look direction runs from the target, pushed to z = -20, toward the tower, and
         // RotateTowards turns at most speedRotation degrees a second; the next line keeps only
         // the z angle.
         Vector3 targetdir = transform.position - new Vector3(target.transform.position.x, target.transform.position.y, -20);
         Quaternion rotationToTarget = Quaternion.LookRotation (targetdir, Vector3.forward);
		 fireCreackerRotat[levelIndex].transform.rotation = Quaternion.RotateTowards (fireCreackerRotat[levelIndex].transform.rotation, rotationToTarget, Time.deltaTime * speedRotation);
		 fireCreackerRotat[levelIndex].transform.eulerAngles = new Vector3 (0, 0, fireCreackerRotat[levelIndex].transform.eulerAngles.z);
		 float z = fireCreackerRotat[levelIndex].transform.eulerAngles.z;
		
		// Vector3.Angle gives the unsigned angle from up, 0 to 180, so the barrel's z must match
		// it for a target on the left and 360 minus it on the right: a target straight right needs
		// z near 270. The tolerance is 0.168 degrees.
		float angle = Vector3.Angle(new  Vector3(target.transform.position.x, target.transform.position.y, transform.position.z) - new Vector3(transform.position.x, transform.position.y, transform.position.z),new Vector3(0, 1, transform.position.z));
		if (target.transform.position.x < transform.position.x) {
			if (Mathf.Abs(z - angle) < 0.168f ) {
				return true;
			}
		}else if ( Mathf.Abs(360 - z - angle) < 0.168f ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// For subclasses: reports whether targetToFire is still usable, turning the gun animation off
	/// and clearing isFire when it isn't.
	/// </summary>
	protected bool CheckEnemy(){
        if (targetToFire == null || !targetToFire.activeInHierarchy)
        {
			OnOffAnimationGun ("Off");
			isFire = false;
			return false;
		}
		return true;
	}
	protected virtual void Fire(){
		OnOffAnimationGun ("On");
	}
    protected void OnOffAnimationGun(string on)
    {
		// The Animator is optional, and any value other than On switches isGun off.
		Animator animationGun = fireCreackerRotat [levelIndex].GetComponent<Animator> ();
		if (animationGun) {
			if (on == "On") {
				animationGun.SetBool ("isGun", true);
			} else {
				animationGun.SetBool ("isGun", false);
			}
		}
    }
	/// <summary>
	/// Applies damage and the hit effect, then clears the target if that hit took heart to 0 or
	/// below.
	/// </summary>
	protected void LossHeartTarget(float damage, GameObject enemy, int efx){
		if (enemy) {
			Enemy enemyScr = enemy.GetComponent<Enemy> ();
			if (enemyScr) {
				enemyScr.LossHeartEnemy (damage);
				enemyScr.EffectWhenCatrigded (efx);
				if (enemyScr.heart <= 0) {
					targetToFire = null;
				}
			}
		}
	}
	protected void LossHeartTarget(float damage, GameObject enemy){
		if (enemy) {
			Enemy enemyScr = enemy.GetComponent<Enemy> ();
			// Damages only a target that still has heart; one already at 0 or below is cleared
			// instead, so this overload clears the target one call later than the one above.
			if (enemyScr.heart > 0) {
				enemyScr.LossHeartEnemy (damage);
			} else {
				targetToFire = null;
			}
		}
	}

	/// <summary>
	/// Refreshes the candidate list and stores the mode even when the name matches no case, which
	/// returns null. The menu buttons call this only to set the mode and discard the result, so the
	/// current target is kept until it is lost.
	/// </summary>
	public GameObject ChoseTarget(string name){
		ListEnemy ();
		nameTargetOldRotate = name;
		GameObject target = null;
		switch(name){
		case "TargetNearest": 
			target = TargetNearest ();
			break;
		case "TargetWeak": 
			target = TargetWeak ();
			break;
		case "TargetStrong": 
			target = TargetStrong ();
			break;
		}

        return target;
	}
    protected void ListEnemy(){
		// Candidates are the colliders on enemyLayerMask within the current level's range.
		ListEnemyCollider = new List<Collider2D> (Physics2D.OverlapCircleAll (transform.position, sphereGunPerLevel[levelIndex], enemyLayerMask));
	}
    protected GameObject TargetNearest(){
		// -10 marks that no candidate has been seen yet, since distances are never negative;
		// colliders at 3, 1.5 and 2 leave the one at 1.5.
		float dis = -10f;
		GameObject enemy = null;
        foreach(Collider2D tempEnemy in ListEnemyCollider){
            if (tempEnemy)
            {
                if (dis != -10f)
                {
                    if (Vector2.Distance(tempEnemy.gameObject.transform.position, transform.position) < dis)
                    {
                        dis = Vector2.Distance(tempEnemy.gameObject.transform.position, transform.position);
                        enemy = tempEnemy.gameObject;
                    }
                }
                else
                {
                    dis = Vector2.Distance(tempEnemy.gameObject.transform.position, transform.position);
                    enemy = tempEnemy.gameObject;
                }
            }
		}
		// Only the winner is checked for heart: if it has none, null is returned even when another
		// live enemy is listed, and CommonFireCreacker searches again on its next call.
		return CheckHeartTargetEnemy (enemy);
	}
    protected GameObject TargetWeak(){ 
		// Same sentinel scheme on heart: hearts 8, 3 and 5 pick the enemy with 3, and TargetStrong
		// would pick 8; ties keep the first one found.
		float heart = -10f;
		GameObject enemy = null;
		foreach (Collider2D tempEnemy in ListEnemyCollider) {
			if (tempEnemy) {
				if (heart != -10f) {
					if (tempEnemy.gameObject.GetComponent<Enemy> ().heart < heart) {
						heart = tempEnemy.gameObject.GetComponent<Enemy> ().heart;
						enemy = tempEnemy.gameObject;
					}
				} else {
					heart = tempEnemy.gameObject.GetComponent<Enemy> ().heart;
					enemy = tempEnemy.gameObject;
				}
			}
		}
		return CheckHeartTargetEnemy (enemy);
	}
    protected GameObject TargetStrong(){ 
		float heart = -10f;
		GameObject enemy = null;
		foreach (Collider2D tempEnemy in ListEnemyCollider) {
			if (tempEnemy) {
				if (heart != -10f) {
					if (tempEnemy.gameObject.GetComponent<Enemy> ().heart > heart) {
						heart = tempEnemy.gameObject.GetComponent<Enemy> ().heart;
						enemy = tempEnemy.gameObject;
					}
				} else {
					heart = tempEnemy.gameObject.GetComponent<Enemy> ().heart;
					enemy = tempEnemy.gameObject;
				}
			}
		}
		return CheckHeartTargetEnemy (enemy);
	}
    protected GameObject CheckHeartTargetEnemy(GameObject enemy)
    {
        if (enemy && enemy.GetComponent<Enemy>().heart > 0)
        {
            return enemy;
        }
        return null;
    }
	/// <summary>
	/// Clicking the tower selects it, pushes its state to the menu every 0.4 s through
	/// UpdateParameter and shows the range circle.
	/// </summary>
	protected void OnMouseDown(){
		isChosed = true;
		InvokeRepeating ("UpdateParameter", 0f, 0.4f);
		//onOffsphereChosed
		OnOffSphereFire (1);
		}
	protected void UpdateParameter () {
		MenuButtonParameter.instan.ParameterFireCracker (name, nameTargetOldRotate, priceSell, moneyUpLevel, isUpleveling, hellFire, isHellFiring, levelIndex);
	}
	protected virtual void Update(){
		// Both raycasts are 3D, so buttons and towers need 3D colliders. A hit through
		// cameraButton on an unlisted name changes nothing; a miss deselects this tower unless the
		// zoom camera's ray hits this tower itself.
		if (isChosed && Input.GetMouseButtonDown (0)) {
			Ray ray = cameraButton.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit)) {
				string name = hit.collider.gameObject.name;
				switch(name){
					case "ButtonSell":
					SellFireCreaker ();
						break;
					case "ButtonUpgrade":
					UpgreadeFireCeraker ();
						break;
					case "ButtonHellFire":
					ChoseHellFire ();
						break;
					case "ButtonTargetNearest":
					ChoseTargetNearest ();
						break;
					case "ButtonTargetStrong":
					ChoseTargetStrongest ();
						break;
					case "ButtonTargetWeakest":
					ChoseTargetWeakest ();
						break;
				}
			} else {
				Ray ray1 = cameraZommMove.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (ray1, out hit)) {
					if (!hit.collider.gameObject.Equals (gameObject)) {
						StopUpdateParameter ();
					}
				} else {
					StopUpdateParameter ();
				}
			}
		}
	}

	/// <summary>
	/// Deselects: hides the range circle, stops the 0.4 s polling and closes the menu.
	/// </summary>
	private void StopUpdateParameter(){
		isChosed = false;
		OnOffSphereFire (0);
		CancelInvoke ("UpdateParameter");
		MenuButtonParameter.instan.OnOffMenuButton (0);
	}
	public void OnOffSphereFire(int on){
		if(on == 1){
		sphereFire.SetActive (true);
		}else{
		sphereFire.SetActive (false);
		}
	}
	protected void SellFireCreaker(){
		// Sell deactivates the tower first; the sound and menu closing still run in this same
		// call.
		Sell ();
		CallSoundSingle (clipButtonSell);
		StopUpdateParameter ();
	}
	protected void UpgreadeFireCeraker(){
		if (!isHellFiring) {
			// The menu closes here even when UpLevel then refuses for money, level 4 or a running
			// upgrade.
			StopUpdateParameter ();
			MenuButtonParameter.instan.PateColorTextNormal (MenuButtonParameter.instan.textUpgrade);
			UpLevel ();
			}
	}
	protected void ChoseHellFire(){
		// Needs a full charge of 100; if hellfire is already running, HellFire declines but the
		// sound and menu closing here still happen.
		if(hellFire > 99) {
			StopUpdateParameter ();
			CallSoundSingle (clipHellFire);
			HellFire ();
			MenuButtonParameter.instan.PateColorTextNormal (MenuButtonParameter.instan.textHellFire);
			}
	}
    protected void ChoseTargetNearest(){
		ChoseTarget ("TargetNearest");
		CallSoundSingle (clipButtonTargetNearest);
		PateColorTarget (MenuButtonParameter.instan.textTargetNearest);
	}
    protected void ChoseTargetStrongest(){
		ChoseTarget ("TargetStrong");
		CallSoundSingle (clipButtonTargetStrongest);
		PateColorTarget (MenuButtonParameter.instan.textTargetStrongest);
	}
    protected void ChoseTargetWeakest(){
		ChoseTarget ("TargetWeak");
		CallSoundSingle (clipButtonTargetWeakest);
		PateColorTarget (MenuButtonParameter.instan.textTargetWeak);
	}
	protected void PateColorTarget(TextMesh textColor){
		// Resets every target-mode label before highlighting the chosen one.
		MenuButtonParameter.instan.ResetColorTextTarget ();
		MenuButtonParameter.instan.PateColorTextCanChose (textColor);
	}
	private void CallSoundSingle(AudioClip c){
		SoundManager.instan.PlaySingle (c);
	}
}
