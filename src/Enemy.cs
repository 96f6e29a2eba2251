/*
 * Tracks one enemy's health, speed and hit effects. Damage arrives through LossHeartEnemy, which
 * resizes the health bar and, on the killing hit, pays money through GameController, plays a death
 * sound and deactivates the object. Named trigger colliders drive status effects: burning applies
 * repeated damage through Invoke, slowing lowers speedMove until Update finds no "Slow" layer
 * collider under the enemy, and one collider reduces player health by one. Start must run before
 * any damage, because it captures heartMax and the bar's base width from the inspector values.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
    [Range(0.1f, 10)]
    public float speedMove;
    [Range(0.1f, 5)]
    public float speedRotation;
    [HideInInspector]
    public string enemyIndex;

    [SerializeField]
    private AudioClip[] clipEnemyDie;
    [SerializeField]
    private GameObject[] efxCartrigdedStraight;
    [SerializeField]
	private GameObject efxCartrigdedRocket, efxCartrigdedSlow, efxCartrigdedBurnFire, efxWhenDie;
    [SerializeField]
    private int getMoney;
    [SerializeField]
    private float timeBurn;
	[SerializeField]
	private GameObject heartObject;
	[SerializeField]
	private Vector3 posShadow;
	[SerializeField]
	private GameObject objectShadow;

	/// <summary>
	/// Health bar width is scaleHeartDefaultX * heart / heartMax, so with a base width of 2, heart
	/// 50 of 100 gives 1.
	/// </summary>
	private float scaleHeartDefaultX,heartMax;
    /// <summary>
    /// Cycles through efxCartrigdedStraight so that consecutive straight hits use different effect
    /// objects, wrapping back to 0 at the end.
    /// </summary>
    private int efxStraightIndex;
	public float heart;
	/// <summary>
	/// Any speedMove different from this value means the enemy is currently slowed.
	/// </summary>
	private float speedMoveDefault;
    private bool isDes;
    private GameObject effectSlow;
	void Start()
	{
		speedMoveDefault = speedMove;
		heartMax = heart;
		scaleHeartDefaultX = heartObject.gameObject.transform.localScale.x;
	}
    void Update()
    {
        // A dead enemy's heart is held at -10000009, so it skips shadow and slow handling.
        if (heart <= 0)
            return;
        objectShadow.transform.position = transform.position- posShadow;
        if (speedMove != speedMoveDefault)
        {
            // The empty branch keeps the slow while a "Slow" layer collider overlaps a 0.1 radius
            // circle around the enemy.
            if (Physics2D.OverlapCircle(transform.position, 0.1f, LayerMask.GetMask("Slow"))) { }
            else
            {
                speedMove = speedMoveDefault;
                if (effectSlow != null)
                {
                    effectSlow.SetActive(false);
                    effectSlow = null;
                }
                if (efxCartrigdedSlow.activeInHierarchy)
                    efxCartrigdedSlow.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Returns a point up to 0.1 away on x and y, keeping z, so repeated hit effects do not stack
    /// exactly on top of each other.
    /// </summary>
    private Vector3 PosEfxRandom()
    {
        float x = Random.Range(transform.position.x - 0.1f, transform.position.x + 0.1f);
        float y = Random.Range(transform.position.y - 0.1f, transform.position.y + 0.1f);
        return new Vector3(x, y, transform.position.z);
    }
    /// <summary>
    /// Effects are only switched on when idle and while the enemy itself is active; this overload
    /// never turns them off.
    /// </summary>
    private void EffectWhenCatrigded(GameObject objEfxCatrigded)
    {
        if (!objEfxCatrigded.activeInHierarchy && gameObject.activeInHierarchy)
        {
            objEfxCatrigded.SetActive(true);
        }
    }
    private void EffectWhenCatrigded(GameObject objEfxCatrigded, float timeDes)
    {
        if (!objEfxCatrigded.activeInHierarchy && gameObject.activeInHierarchy)
        {
            objEfxCatrigded.SetActive(true);
            StartCoroutine(SetActiveFalseObj(objEfxCatrigded,timeDes));
        }
    }
    /// <summary>
    /// Type 0 picks the next straight effect, and any other value picks the rocket effect. The
    /// effect lives five times its particle duration, so 0.4 s gives 2 s. The object must carry a
    /// ParticleSystem.
    /// </summary>
    public void EffectWhenCatrigded(int stypeCatrigded)
    {
        GameObject objEfxWhenCatrigded;
        if (stypeCatrigded == 0)
        {
            objEfxWhenCatrigded = efxCartrigdedStraight[efxStraightIndex];
            efxStraightIndex++;
            if (efxStraightIndex >= efxCartrigdedStraight.Length)
                efxStraightIndex = 0;
        }
        else
        {
            objEfxWhenCatrigded = efxCartrigdedRocket;
        }
            if (!objEfxWhenCatrigded.activeInHierarchy && gameObject.activeInHierarchy)
        {
            objEfxWhenCatrigded.transform.position = PosEfxRandom();
            objEfxWhenCatrigded.SetActive(true);
            StartCoroutine(SetActiveFalseObj(objEfxWhenCatrigded, objEfxWhenCatrigded.GetComponent<ParticleSystem>().duration * 5));
        }
    }

    /// <summary>
    /// Waits in scaled game time, then deactivates the object and its direct children only.
    /// </summary>
    IEnumerator SetActiveFalseObj(GameObject obj,float tActive)
    {
        yield return new WaitForSeconds(tActive);
		obj.SetActive (false);
		for(int i=0;i<obj.transform.childCount;i++)
		{
                obj.transform.GetChild(i).gameObject.SetActive(false);
		}
    }
		
    /// <summary>
    /// Runs 10 s after death and re-parents the death effect under the enemy so that it follows the
    /// enemy again.
    /// </summary>
    void ActiveFalseEfxWhenDie()
    {
		efxWhenDie.SetActive (false);
		efxWhenDie.transform.SetParent (transform);
		efxWhenDie.transform.position = transform.position;
    }

	public void LossHeartEnemy(float lossHeart)
	{
		heart -= lossHeart;
		heartObject.gameObject.SetActive(true);
		if(heart>0)
		{
			heartObject.gameObject.transform.localScale=new Vector3(scaleHeartDefaultX*(heart/heartMax),heartObject.gameObject.transform.localScale.y,0);
		}
		else if (heart<=0 && heart >-10000000)
		{
            heart = -10000009;
			heartObject.gameObject.transform.localScale=new Vector3(0,0,0);
			CallSoundSingle(clipEnemyDie[Random.Range(0,clipEnemyDie.Length)]);
			GameController.instan.AddMoney(getMoney);

			speedMove=0;
			efxWhenDie.SetActive(true);
			// Detached so the effect keeps playing after the enemy object is deactivated.
			efxWhenDie.transform.SetParent(null);
			Invoke("ActiveFalseEfxWhenDie",10);
			gameObject.transform.SetParent(null);
			gameObject.layer=12;
			StartCoroutine(SetActiveFalseObj(this.gameObject,0.5f));
		}
	}

    /// <summary>
    /// Goes through LossHeartEnemy, so burning can kill and pay out like any other hit.
    /// </summary>
    void BurnFire()
    {
        LossHeartEnemy(0.5f);
    }

    void StopBurnFire()
    {
        CancelInvoke("BurnFire");
    }

    void OnTriggerEnter2D(Collider2D colli)
    {
        if (colli.gameObject.name == "PointEnd")
        {
            GameController.instan.SetHelth(-1);
        }
        if (colli.gameObject.name == "Phun Lua1")
        {
            EffectWhenCatrigded(efxCartrigdedBurnFire, timeBurn);
			// Re-entering the fire cancels the earlier repeat, so burns do not stack. A burn takes
			// 0.5 every 0.4 seconds for timeBurn seconds.
			CancelInvoke ("BurnFire");
            InvokeRepeating("BurnFire", 0, 0.4f);
            // Restarts the full burn window on re-entry. With timeBurn 3, entering again at 2 s
            // ends the burn at 5 s.
            CancelInvoke ("StopBurnFire");
            Invoke ("StopBurnFire", timeBurn);
            
        }
        if (colli.gameObject.name == "Dan Slow")
        {
            if(effectSlow == null)
            {
                EffectWhenCatrigded(efxCartrigdedSlow);
            }
            // Slows apply only from default speed, so overlapping slow hits do not stack.
            if (speedMove == speedMoveDefault)
            {
                try {
                    // Reads damageSlow from the component three parents up. If any link is
                    // missing, the exception falls back to 0.28, so speed 1 becomes 0.72.
                    speedMove -= colli.gameObject.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<FireCrackerSlow>().damageSlow;
                }
                catch
                {
                    speedMove -= 0.28f;
                }
            }
        }
    }
    void CallSoundSingle(AudioClip ac)
    {
        SoundManager.instan.PlaySingle(ac);
    }
}
