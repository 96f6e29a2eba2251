/*
 * One enemy group in a wave: its enemy sort, how many, and appearance time.
 */
using UnityEngine;

[System.Serializable]
public class ParameterSortEnemy
{
    public int enemySort;
    public int numberEnemy;
    public float timeAppearEnemy;
}
