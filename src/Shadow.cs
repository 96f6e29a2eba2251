/*
 * Each frame keeps the shadow at the parent's position minus posShadow: a parent at (1, 2, 0) with
 * an offset of (0, 0.3, 0) gives (1, 1.7, 0).
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    [SerializeField]
    private Transform parent;
    [SerializeField]
    private Transform shadow;
    [SerializeField]
    private Vector3 posShadow;
    void Update()
    {
        shadow.position = parent.position - posShadow;
    }
}
