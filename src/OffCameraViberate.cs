/*
 * Turns the Animator's isViberate flag off when OffViberate is called.
 */
using UnityEngine;

public class OffCameraViberate : MonoBehaviour
{
    void OffViberate()
    {
        GetComponent<Animator>().SetBool("isViberate", false);
    }
}
