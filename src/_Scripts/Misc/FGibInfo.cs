/*
 * Holds serialized settings for breaking an object into gib prefabs and spawning them. SelectGibs
 * builds the prefab list from a named loot table when one is found, otherwise from GibPrefabs, and
 * SpawnGibs places each chosen prefab around a center point and hands it to FGibManager, which may
 * spawn it at once or queue it. DrawSpawnGizmo outlines the same start area in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FGibInfo
{
	public enum Mode
	{
		Random,
		InOrder,
	}

	public List<GameObject> GibPrefabs;
	public string LootTableName;
	public Mode GibMode;
	public int GibMinCount = 8;
	public int GibMaxCount = 12;
	public float GibStartRadiusX = 1.0f;
	public float GibStartRadiusY = 1.0f;
	public float GibForceMin = 200.0f;
	public float GibForceMax = 400.0f;
	public float GibForceUpwardsOffset = 0.5f;
	public float GibExplosionRadius = 2.0f;
	public Vector3 GibCenterOffset = Vector3.zero;
	public bool ForceNonRigidBodyToCenter = true;

	public bool HasGibs
	{
		get
		{
			if (LootTableName != null && LootTableName.Length > 0)
				return true;

			if (GibPrefabs != null && GibPrefabs.Count > 0)
				return true;

			return false;
		}
	}

	public void SelectGibs(List<GameObject> resultPrefabs)
	{
		if (LootTableName != null)
		{
			FLootTable lootTable = FApp.LootTableManager.GetLootTable(LootTableName);
			if (lootTable != null)
			{
				lootTable.Evaluate(resultPrefabs, FApp.Random);
				// A found loot table replaces the prefab list entirely; GibPrefabs is only used
				// when the name is null or does not resolve to a table.
				return;
			}
		}
		
		if (GibPrefabs == null || GibPrefabs.Count <= 0)
			return;

		int gibCount = FApp.Random.RangeInt(GibMinCount, GibMaxCount);
		for (int i = 0; i < gibCount; ++i)
		{
			GameObject prefab = null;
			switch (GibMode)
			{
			case Mode.Random:
				int index = FApp.Random.RangeInt(0, GibPrefabs.Count - 1);
				prefab = GibPrefabs[index];
				break;
			case Mode.InOrder:
				// Cycles through the list, e.g. 3 prefabs and 8 gibs use indices 0,1,2,0,1,2,0,1;
				// null entries are skipped, so fewer gibs may be added.
				int orderIndex = i % GibPrefabs.Count;
				prefab = GibPrefabs[orderIndex];
				break;
			}

			if (prefab == null)
				continue;

			resultPrefabs.Add(prefab);
		}
	}

	public void SpawnGibs(Vector3 position, bool forceZ = true)
	{
		List<GameObject> selectedGibs = new List<GameObject>();
		SelectGibs(selectedGibs);

		position += GibCenterOffset;
		if (forceZ)
			position.z = 1.8f;

		// One force value is rolled per call and shared by every gib.
		float force = FApp.Random.RangeFloat(GibForceMin, GibForceMax);
		foreach (GameObject prefab in selectedGibs)
		{
			Vector3 gibPosition = position;
			if (prefab.rigidbody != null || !ForceNonRigidBodyToCenter)
			{
				gibPosition += new Vector3(
					FApp.Random.RangeFloat(-GibStartRadiusX, GibStartRadiusX),
					FApp.Random.RangeFloat(-GibStartRadiusY, GibStartRadiusY),
					0.0f);
			}

			// The unjittered position is passed as the explosion center, so jittered gibs are
			// pushed outward from it.
			FGibManager.Spawn(prefab, gibPosition, position, force, GibExplosionRadius, GibForceUpwardsOffset);
		}
	}

	public void DrawSpawnGizmo(Vector3 position)
	{
		if (!Application.isPlaying)
		{
			position += GibCenterOffset;
			position.z = 1.8f;
			Gizmos.DrawWireCube(position, new Vector3(GibStartRadiusX * 2.0f, GibStartRadiusY * 2.0f, 0.0f));
		}
	}
}
