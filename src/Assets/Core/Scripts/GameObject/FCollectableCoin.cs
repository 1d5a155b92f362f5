/*
 * Gives the hero the coin, token, health potion, extra life and piggy bank amounts once the base
 * finalization has finished. If a glitter particle is available, it then hides the coin and plays
 * the particle at the coin's position.
 */
using UnityEngine;
using System.Collections;

public class FCollectableCoin : FCollectable
{
	public int CoinAmount = 1;
	public int PiggyBankAmount;
	public int TokenAmount;
	public int ExtraLifeAmount;
	public int HealthPotionAmount;

	public override void Init()
	{
		base.Init();
	}
	
	public override void OnGetObject()
	{
		// The renderer is turned back on here because FinalizeCollect hides it when the glitter
		// plays.
		base.OnGetObject();
		
		if (gameObject.renderer != null)
		{
			gameObject.renderer.enabled = true;
		}
	}
	
	public override IEnumerator FinalizeCollect( GameObject target )
	{
		yield return StartCoroutine(base.FinalizeCollect(target));
		
		FHero hero = FApp.Hero;
		// With no hero, nothing is granted and no particle plays.
		if (hero == null)
		{
			yield break;
		}
		
		hero.AddCoins(CoinAmount, true, true);
		hero.AddTokens(TokenAmount);
		hero.AddHealthPotions(HealthPotionAmount);
		hero.AddExtraLives(ExtraLifeAmount);
		hero.PiggyBankCoins += PiggyBankAmount;
		
		GameObject particle = FObjectManager.GetObject("CoinGrabGlitter");
		if (particle != null)
		{
			if (gameObject.renderer != null)
			{
				gameObject.renderer.enabled = false;
			}
			
			particle.transform.position = gameObject.transform.position;
			
			ParticleSystem system = particle.GetComponent<ParticleSystem>();
			system.Play();
		}
	}
	
	public override void Collect( GameObject target )
	{
		base.Collect(target);
	}
}
