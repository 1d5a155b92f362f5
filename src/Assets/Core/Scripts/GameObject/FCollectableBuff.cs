/*
 * Applies the buff named BuffName to the hero when the hero collects it, then runs the base
 * finalization.
 */
using UnityEngine;
using System.Collections;

public class FCollectableBuff : FCollectable
{
	public string BuffName;
	
	public override IEnumerator FinalizeCollect( GameObject target )
	{
		if (target.gameObject == FApp.Hero.gameObject)
		{
			FBuff buff = FApp.BuffManager.GetBuff(BuffName);
			if (buff != null)
			{
				FApp.Hero.AddBuff(buff);
			}
		}

		yield return StartCoroutine(base.FinalizeCollect(target));
	}
}
