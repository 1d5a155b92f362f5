/*
 * Adds Seconds to the world's game time on any collection, then runs the base finalization.
 */
using UnityEngine;
using System.Collections;

public class FCollectableTime : FCollectable
{
	public int Seconds = 1;
	
	public override IEnumerator FinalizeCollect( GameObject target )
	{
		FApp.World.AddGameTime(Seconds);
		
		yield return StartCoroutine(base.FinalizeCollect(target));
	}
	
	public override void Collect( GameObject target )
	{
		base.Collect(target);
	}
}
