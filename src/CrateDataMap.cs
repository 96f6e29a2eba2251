/*
 * Asset holding a map's enemy setup: a list of waves, each listing enemy groups.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Map", menuName = "CreatDataMap/ParameterMap", order = 1)]
public class CrateDataMap : ScriptableObject
{
    public List<LisParaInWave> parameterMap = new List<LisParaInWave>();
}
