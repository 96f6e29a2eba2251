/*
 * Holds a serializable buy-button record (button, price label, price) and a coroutine that waits
 * in real time, unaffected by Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ButtonFireSprite
{
	public GameObject buttonBuyFire;
	public GameObject moneyBuyFireText;
	public int moneyBuy;
}

public static class CoroutineUtil
{
	public static IEnumerator WaitForRealSeconds (float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
}
