/*
 * Runs CommonHelper.SetTimeout(action, time) as a coroutine owned by the given MonoBehaviour.
 */
using System;
using UnityEngine;

public static class MonoBehaviourHelper
{
	public static void SetTimeout(this MonoBehaviour mb, Action action, float time)
	{
		mb.StartCoroutine(CommonHelper.SetTimeout(action, time));
	}
}
