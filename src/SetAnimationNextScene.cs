/*
 * Holds isSelectMap, which FinishAnimationSelectMap sets to allow choosing a map. The first
 * instance that starts is kept in the static instan.
 */
using UnityEngine;

public class SetAnimationNextScene : MonoBehaviour
{
	// cho phep chon map
	[HideInInspector]
	public bool isSelectMap;

	public static SetAnimationNextScene instan;


	void Start ()
	{
		if (instan == null)
			instan = this;
	}

	void FinishAnimationSelectMap ()
	{
		isSelectMap = true;
	}

}
