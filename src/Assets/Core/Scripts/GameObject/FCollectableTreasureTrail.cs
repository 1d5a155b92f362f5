/*
 * One piece of a treasure trail that reports to an FTreasureTrail on its parent. Its state moves
 * from Collectable to Collecting through Collect, or to Dying through Die. A Dying piece counts
 * down, plays its die particles and sound, becomes Dead and releases itself. While the piece is
 * still Collectable, Update tells the trail it failed once the hero has moved past it.
 */
using UnityEngine;
using System.Collections;

public class FCollectableTreasureTrail : FCollectable
{
	public string CollectParticles;
	public string DieSound;
	public string DieParticles;
	
	public enum States
	{
		Collectable,
		Collecting,
		Dying,
		Dead
	}
	
	protected FTreasureTrail mTrail;
	protected States mState;
	protected float mTimer;
	
	void Start()
	{
		base.Start();
    }

	public override void Init()
	{
		base.Init();
		
		if (transform.parent != null)
		{
			mTrail = transform.parent.gameObject.GetComponent<FTreasureTrail>();
		}
		
		mState = States.Collectable;
	}
	
	void Update()
	{
		if (mState == States.Collectable)
		{
			if (collider == null || mTrail == null)
			{
				return;
			}
			
			float heroMin = FApp.Hero.collider.bounds.min.x;
			float heroMax = FApp.Hero.collider.bounds.max.x;
			// When the hero faces left, the piece counts as passed once its left edge is right of
			// the hero's right edge; when facing right, once its right edge is left of the hero's
			// left edge.
			if (FApp.Hero.HorizontalDirection.x < 0)
			{
				if (collider.bounds.min.x > heroMax)
				{
					// they missed us too far behind, assume they never got us
					mTrail.TrailFailed(gameObject);
				}
			}
			else
			{
				if (collider.bounds.max.x < heroMin)
				{
					// they missed us too far behind, assume they never got us
					mTrail.TrailFailed(gameObject);
				}
			}
		}
		else if (mState == States.Dying)
		{
			mTimer -= Time.deltaTime;
			if (mTimer <= 0)
			{
				if (FUtil.StringValid(DieParticles))
				{
					SpawnParticle(transform.position, -1, DieParticles);
				}
				FApp.SoundManager.PlaySoundSetAtPoint(DieSound, gameObject.transform.position, 1.0f, 1.0f, false, true);
				mState = States.Dead;
				DestroySelf();
			}
		}
	}
	
	public override void Collect( GameObject target )
	{
		// Only a Collectable piece can start a collection, so repeated calls and dying pieces are
		// ignored.
		if (mState != States.Collectable)
		{
			return;
		}
		
		mState = States.Collecting;
		base.Collect(target);
	}
	
	public override IEnumerator FinalizeCollect( GameObject target )
	{
		if (mTrail != null)
		{
			mTrail.TrailCollected(gameObject);
		}
		if (FUtil.StringValid(CollectParticles))
		{
			SpawnParticle(transform.position, 1, CollectParticles);
		}
		yield return StartCoroutine(base.FinalizeCollect(target));
	}
	
	public void Die( float delay )
	{
		mTimer = delay;
		mState = States.Dying;
	}
}
