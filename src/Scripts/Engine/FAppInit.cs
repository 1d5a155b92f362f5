/*
 * Runs FApp's synchronous Init in Awake, then its Init2 coroutine in Start.
 */
using UnityEngine;

public class FAppInit: MonoBehaviour
{
	void Awake()
	{
		FApp.Init();
	}

	void Start()
	{
		StartCoroutine(FApp.Init2());
	}
}
