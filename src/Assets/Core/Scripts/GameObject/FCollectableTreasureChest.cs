/*
 * Chest version of a collectable that, when collected, rolls a loot table and throws the resulting
 * objects out of the pool along parabolic arcs. Collect counts activations against MaxActivations,
 * and OnGetObject resets that count on reuse. FinalizeCollect plays the base sound and waits a
 * frame before it spawns loot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FCollectableTreasureChest : FCollectable
{
	public Vector3 LootStartOffset;
	public GameObject[] Targets;
	public float DefaultFlightTime = 0.75f;
	public float FlightTimeIncrement = 0.2f;
	public bool Locked;
	public int MaxActivations = 1;
	public bool AutoMagnetLoot;
	public string OpenAnim;
	public string LootTableName;
	
	protected int mActivations;
	protected FLootTable mLootTable;
	
	void Start()
	{
		FObjectManagerEventHandler objManagerEventHandler = FObjectManager.GetEventHandler (gameObject);
		objManagerEventHandler.GetObject += new FObjectManagerEventHandler.EventHandler( this.OnGetObject );
		objManagerEventHandler.ReleaseObject += new FObjectManagerEventHandler.EventHandler( this.OnReleaseObject );
		mCollectSoundSet = FApp.SoundManager.GetSoundSet(CollectSoundSetName);
		
		mLootTable = FApp.LootTableManager.GetLootTable(LootTableName);
	}
	
	void Update()
	{
	}
	
	public override void OnGetObject()
	{
		base.OnGetObject();
		
		if (gameObject.renderer != null)
		{
			gameObject.renderer.enabled = true;
		}
		
		mActivations = 0;
	}
	
	public override IEnumerator FinalizeCollect( GameObject target )
	{
		yield return StartCoroutine(base.FinalizeCollect(target));
		
		List<GameObject> lootResults = new List<GameObject>();
		if (mLootTable != null)
		{
			mLootTable.Evaluate(lootResults, FApp.Random);
		}

		// Loot is paired with Targets by index, so results beyond Targets.Length are dropped; a
		// null Targets entry lands that loot back on the chest.
		int lootCount = Mathf.Min( Targets.Length, lootResults.Count );
		for ( int i = 0; i < lootCount; ++i )
		{
			if ( lootResults[i] == null ) continue;

			GameObject loot = FObjectManager.GetObject(lootResults[i].name);
			if (loot == null)
			{
				Debug.LogError("Could not spawn loot of type '"+lootResults[i].name+"' since the pool couldn't give us one");
				continue;
			}
			
			loot.name = "TreasureChestLoot"+i;
			
			loot.transform.position = gameObject.transform.position;
			
			FParabolicMotion parabolicMotion = loot.AddComponent<FParabolicMotion>();
			parabolicMotion.FinalPosition = Targets[i] != null ? Targets[i].transform.position : gameObject.transform.position;
			// Later items fly longer and higher. With the default times, index 2 gets 0.75 + 0.2 *
			// 2 = 1.15 s and a peak of 4 + 2 * 0.5 = 5.
			parabolicMotion.FlightTime = DefaultFlightTime + FlightTimeIncrement * i;
			parabolicMotion.MaxHeight = 4 + i * 0.5f;
			
			FCollectable collectable = loot.GetComponent<FCollectable>();
			if (collectable != null)
			{
				collectable.IsCollectable = false;
				parabolicMotion.CollectableDelay = 0.25f;
				if (AutoMagnetLoot)
				{
					parabolicMotion.AutoMagnetTarget = target;
				}
			}
		}
	}
	
	public override void Collect( GameObject target )
	{
		// A negative MaxActivations means no limit. With the default of 1, the first call counts
		// and every later call returns before the base collection starts.
		if (MaxActivations >= 0 && mActivations >= MaxActivations)
		{
			return;
		}
		
		++mActivations;
		base.Collect(target);
	}
}
