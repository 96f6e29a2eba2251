/*
 * After 0.2 s, moves every listed button under this object and sets its z to -20, keeping x and y.
 */
using UnityEngine;

public class FixPosButton : MonoBehaviour
{

    [SerializeField]
    private Transform[] button;

    // Use this for initialization
    void Start()
    {
        Invoke("SetPos", 0.2f);
    }

    void SetPos()
    {
        foreach (Transform t in button)
        {
            t.SetParent(this.transform);
            t.position = new Vector3(t.position.x, t.position.y, -20);
        }
    }
}
