/*
 * Destroys this object timeDesTroy seconds after it starts.
 */
using UnityEngine;

public class TimeDestroy : MonoBehaviour
{
    [SerializeField]
    private float timeDesTroy;

    void Start()
    {
        Destroy(gameObject, timeDesTroy);
    }
}
