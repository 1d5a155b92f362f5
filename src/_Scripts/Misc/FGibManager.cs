/*
 * Spreads gib spawning over frames. FGibManager.Spawn creates a gib right away while the per-frame
 * budget allows and otherwise queues an FGibSpawnEntry; the single persistent manager made by Init
 * drains the queue in Update and drops entries that waited too long. FGibSpawnEntry.Spawn repeats
 * the immediate path: fetch an object by prefab name through FObjectManager and, if it has a
 * rigidbody, apply the explosion force.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FGibSpawnEntry
{
	public GameObject Prefab;
	public Vector3 Position;
	public Vector3 ExplosionCenter;
	public float ExplosionForce;
	public float ExplosionRadius;
	public float ForceUpwardsOffset;
	public float AddTime;

	public FGibSpawnEntry(GameObject prefab, Vector3 position, Vector3 explosionCenter, float explosionForce, float explosionRadius, float forceUpwardsOffset, float addTime)
	{
		Prefab = prefab;
		Position = position;
		ExplosionCenter = explosionCenter;
		ExplosionForce = explosionForce;
		ExplosionRadius = explosionRadius;
		ForceUpwardsOffset = forceUpwardsOffset;
		AddTime = addTime;
	}

	public void Spawn()
	{
		GameObject go = FObjectManager.GetObject(Prefab.name, false, Position);
		if (go == null)
			return;

		if (go.rigidbody != null)
		{
			go.rigidbody.AddExplosionForce(ExplosionForce, ExplosionCenter, ExplosionRadius, ForceUpwardsOffset);
		}
	}
}

public class FGibManager : MonoBehaviour
{
	private const float LagTimeTilNuked = 0.25f;
	protected static LinkedList<FGibSpawnEntry> SpawnList = new LinkedList<FGibSpawnEntry>();
	protected static bool mInitialized = false;
	public static int MaxSpawnsPerFrame = 1;
	protected static int SpawnsThisFrame = 0;

	/// <summary>
	/// Runs only in play mode and only once; DontDestroyOnLoad keeps the manager across scene
	/// loads, and without it queued entries are never spawned.
	/// </summary>
	public static void Init()
	{
		if (!Application.isPlaying)
			return;

		if (mInitialized)
			return;
		
		GameObject go = new GameObject("zzzzzzGibManager");
		go.AddComponent<FGibManager>();
		DontDestroyOnLoad(go);
		mInitialized = true;
	}

	public static void Spawn(GameObject prefab, Vector3 position, Vector3 explosionCenter, float explosionForce, float explosionRadius, float forceUpwardsOffset)
	{
		// Queued entries use up the budget, so with MaxSpawnsPerFrame 1 a gib spawns at once only
		// when the queue is empty and nothing has spawned yet; a second call before the next
		// Update is queued.
		if (SpawnsThisFrame < MaxSpawnsPerFrame - SpawnList.Count)
		{
			GameObject go = FObjectManager.GetObject(prefab.name, false, position);
			if (go == null)
			{
				return;
			}
			
			if (go.rigidbody != null)
			{
				go.rigidbody.AddExplosionForce(explosionForce, explosionCenter, explosionRadius, forceUpwardsOffset);
			}
			SpawnsThisFrame++;
		}
		else
		{
			SpawnList.AddLast(new FGibSpawnEntry(prefab, position, explosionCenter, explosionForce, explosionRadius, forceUpwardsOffset, Time.realtimeSinceStartup));
		}
	}

	public void Update()
	{
		{
			int spawnCount = Mathf.Min(SpawnList.Count, MaxSpawnsPerFrame - SpawnsThisFrame);
			for (int i = 0; i < spawnCount; ++i)
			{
				LinkedListNode<FGibSpawnEntry> node = SpawnList.First;
				node.Value.Spawn();
				SpawnList.RemoveFirst();
			}
		}

		// The counter is cleared here, so it counts spawns since the last Update rather than
		// strictly within one frame.
		SpawnsThisFrame = 0;
		{
			float now = Time.realtimeSinceStartup;
			LinkedListNode<FGibSpawnEntry> node = SpawnList.First;
			// Entries are appended in time order, so stale ones sit at the front; anything queued
			// more than 0.25 real seconds ago is dropped without spawning.
			while (node != null && now - node.Value.AddTime > FGibManager.LagTimeTilNuked)
			{
				SpawnList.RemoveFirst();
				node = SpawnList.First;
			}
		}
	}
}
