/*
 * Sets this object's renderer sorting order to SortLayer at start, if it has a renderer.
 */
using UnityEngine;

public class LayerTextMesh : MonoBehaviour
{
	public int SortLayer;
	// Use this for initialization

	void  Start ()
	{
		Renderer g_Renderer = gameObject.GetComponent<Renderer>();

		if(g_Renderer != null)
		{
			g_Renderer.sortingOrder = SortLayer;
		}
	}
}
