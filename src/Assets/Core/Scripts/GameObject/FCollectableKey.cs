/*
 * Both overrides only call the base class, and KeyAmount is not read here.
 */
using UnityEngine;
using System.Collections;

public class FCollectableKey : FCollectable
{
	public int KeyAmount = 1;
	
	public override IEnumerator FinalizeCollect( GameObject target )
	{
		yield return StartCoroutine(base.FinalizeCollect(target));
	}
	
	public override void Collect( GameObject target )
	{
		base.Collect(target);
	}
}
