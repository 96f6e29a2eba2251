/*
 * One wave's enemy groups, serializable so they show inside the map asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LisParaInWave
{
    public List<ParameterSortEnemy> lisEnemySortInWave = new List<ParameterSortEnemy>();
}
