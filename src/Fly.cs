/*
 * Flies an attacker along its own up axis toward a point. Once within sphereFireFlight of
 * posWhenClickUp, it drops one cartridge from its pool every 0.0468 s. Each cartridge is aimed at
 * a random spot near that point, and the attacker deactivates itself two seconds after the pool is
 * used up.
 */
using UnityEngine;

public class Fly : MonoBehaviour
{
    [HideInInspector]
    public Vector3 posWhenClickUp;

    [SerializeField]
    private AudioClip clipFlyFly;

    [SerializeField]
    private float speedMoveFlight;

    [SerializeField]
    private float sphereFireFlight;

    [SerializeField]
    private float speedMoveCartrigdeFlight;

    [SerializeField]
    private float damageCartrigdeFlight;

    [SerializeField]
    private GameObject[] cartrigdeFlightObject;

    private int countCartrigded;

    private float t;
    void Start()
    {
        // Detaches before turning the parent off, so this object stays active.
        GameObject parentObject = transform.parent.gameObject;
        gameObject.transform.SetParent(null);
        parentObject.SetActive(false);
        CallSoundPlaySingle(clipFlyFly);
    }
    void Update()
    {
        // Translate works in local space here, so the heading comes from the rotation set when the
        // attacker is placed.
        transform.Translate(Vector2.up * speedMoveFlight * Time.deltaTime);

        if (Vector2.Distance(transform.position, posWhenClickUp) < sphereFireFlight)
        {
            if (Time.time > t && countCartrigded < cartrigdeFlightObject.Length)
            {
                t = Time.time + 0.0468f;
                Vector3 randToCartrigdeFlight = RandomTargetToCartrigde(posWhenClickUp);
                CartrigdeFly cartrigde= cartrigdeFlightObject[countCartrigded].GetComponent<CartrigdeFly>();
                cartrigde.speedMove = speedMoveCartrigdeFlight;
                cartrigde.posTarget = randToCartrigdeFlight;
                cartrigde.damage = damageCartrigdeFlight;
                cartrigdeFlightObject[countCartrigded].SetActive(true);
                cartrigdeFlightObject[countCartrigded].transform.SetParent(null);
                countCartrigded++;
            }
            if (countCartrigded >= cartrigdeFlightObject.Length)
            {
                Invoke("SetOffThis", 2);
            }
        }
    }
    void SetOffThis()
    {
        gameObject.SetActive(false);
    }
    Vector3 RandomTargetToCartrigde(Vector3 posWhenClickUp)
    {
        // Offsets run from -0.6 to 0.8 on x and y, so the spread leans up and to the right of the
        // point.
        return new Vector3(posWhenClickUp.x + UnityEngine.Random.Range(-0.6f, 0.8f), posWhenClickUp.y + UnityEngine.Random.Range(-0.6f, 0.8f), posWhenClickUp.z);
    }

    void CallSoundPlaySingle(AudioClip c)
    {
        SoundManager.instan.PlaySingle(c);
    }
}
