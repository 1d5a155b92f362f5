/*
 * Heals an object that has an FHero by queuing negative damage of HealthAmount, then runs the base
 * finalization.
 */
using UnityEngine;
using System.Collections;

public class FCollectableHealth : FCollectable
{
	public int HealthAmount = 1;
	
	public override IEnumerator FinalizeCollect( GameObject target )
	{
		FHero hero = target.GetComponent<FHero>();
		if (hero != null)
		{
			hero.QueueDamage(-HealthAmount, null, string.Empty, string.Empty);
		}
		
		yield return StartCoroutine(base.FinalizeCollect(target));
	}
	
	public override void Collect( GameObject target )
	{
		base.Collect(target);
	}
}
