/*
 * Makes an object react to a nearby stomp. It plays its animation, spawns gibs when GibInfo is
 * set, sends magnet loot toward the hero from a loot table looked up once in Start, and plays a
 * sound set at its position.
 */
using UnityEngine;

public class FStompAffected : MonoBehaviour
{
	public string StompAnimName;
	public FGibInfo GibInfo;
	public string LootTableName;
	public string StompSoundSetName;

	protected FLootTable mLootTable = null;

	private void Start()
	{
		// added multiple "stomp affected" structures to the player; so need to wait for rooms to load
		if (!FApp.RoomsLoaded)
		{
			// Leaving early keeps mLootTable null, and StompNearby then passes that null table on
			// to SpawnAutoMagnetLoot.
			return;
		}

		mLootTable = FApp.LootTableManager.GetLootTable(LootTableName);
	}

	public void StompNearby()
	{
		gameObject.PlayAnim(StompAnimName);
		if (GibInfo != null)
		{
			GibInfo.SpawnGibs(gameObject.transform.position);
		}

		// Loot appears at the object's position, shifted by GibCenterOffset when gib info exists,
		// so it starts at the gib burst.
		Vector3 lootPosition = gameObject.transform.position;
		if (GibInfo != null)
		{
			lootPosition += GibInfo.GibCenterOffset;
		}

		FUtil.SpawnAutoMagnetLoot(lootPosition, FApp.Hero.gameObject, mLootTable);
		FApp.SoundManager.PlaySoundSetAtPoint(StompSoundSetName, transform.position);
	}
	
	// For editor visualization
	private void OnDrawGizmos()
	{
		if (GibInfo != null)
		{
			GibInfo.DrawSpawnGizmo(transform.position);
		}
	}
}
