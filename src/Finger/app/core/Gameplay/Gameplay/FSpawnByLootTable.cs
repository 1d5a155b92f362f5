/*
 * Places loot rolled from a named loot table onto one or more target spots once the containing
 * room has been instantiated. OnRoomInstantiated captures the floor being generated and starts a
 * coroutine. One frame later the coroutine rolls the table with that floor temporarily restored,
 * assigns items to targets according to each target's allow rules, spawns them and deactivates
 * this object. Calling MarkForDestroy before that frame cancels the whole spawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using P31RestKit;


public class FSpawnByLootTable : MonoBehaviour
{
    public string LootTableName;
    public GameObject[] Targets;
    public bool ShuffleTargets;
    protected bool mMarkedForDestroy;



    /// <summary>
    /// With no targets assigned, this object itself becomes the only spawn point, so the later
    /// indexing into Targets has at least one entry to work with.
    /// </summary>
    public void Awake()
    {
        if (Targets == null || Targets.Length <= 0)
        {
            Targets = new GameObject[1];
            Targets[0] = gameObject;
        }
    }



    public void MarkForDestroy()
    {
        mMarkedForDestroy = true;
    }



    public void OnRoomInstantiated()
    {
        // The floor is read now rather than inside the coroutine because the world may move on to
        // another floor before the next frame runs.
        StartCoroutine(DoSpawnNextFrame(FApp.World.FloorBeingGenerated));
    }



    public IEnumerator DoSpawnNextFrame(int floorBeingGenerated)
    {
        yield return null;

        // Returning here also skips the SetActive(false) at the end, so this object stays as it
        // is.
        if (mMarkedForDestroy) yield break;

        if (ShuffleTargets)
        {
            FUtil.Shuffle(Targets);
        }

        FLootTable lootTable = FApp.LootTableManager.GetLootTable(LootTableName);
        if (lootTable != null)
        {
            List<GameObject> lootResults = new List<GameObject>();

            if (lootTable != null)
            {
                // The table reads the world's current floor while evaluating, so the world is
                // pointed at the captured floor for the call and restored right after, leaving
                // other generation code unaffected.
                int savedFloor = FApp.World.FloorBeingGenerated;
                FApp.World.FloorBeingGenerated = floorBeingGenerated;
                lootTable.Evaluate(lootResults, FApp.LevelRandom);
                FApp.World.FloorBeingGenerated = savedFloor;
            }

#region Allow/Ban logic per target

            if (Targets.Length > 0)
            {
                // One slot per target, with null meaning nothing spawns there; after this block
                // lootResults is replaced by this list, so result i lines up with Targets[i].
                List<GameObject> resultsByTarget = new List<GameObject>();
                for (int targetIndex = 0; targetIndex < Targets.Length; ++targetIndex)
                {
                    resultsByTarget.Add(null);
                }

                // Give preference to items on restricted targets
                for (int targetIndex = 0; targetIndex < Targets.Length; ++targetIndex)
                {
                    GameObject target = Targets[targetIndex];
                    FLootTargetInfo info = target.GetComponent<FLootTargetInfo>();
                    if (info == null || !info.HasRestrictions) continue;

                    // This target has restrictions, see if we can find a valid drop
                    for (int lootIndex = 0; lootIndex < lootResults.Count; ++lootIndex)
                    {
                        GameObject lootPrefab = lootResults[lootIndex];
                        if (lootPrefab == null) continue;

                        // The break right after RemoveAt stops the loop from stepping over the
                        // shifted list, and gives each restricted target at most one item: the
                        // first allowed one in roll order. A restricted target with no allowed
                        // item stays empty.
                        if (info.IsAllowed(lootPrefab))
                        {
                            resultsByTarget[targetIndex] = lootPrefab;
                            lootResults.RemoveAt(lootIndex);
                            break;
                        }
                    }
                }

                // Then fill in unrestricted targets with remaining items.
                for (int leftoverLootIndex = 0, targetIndex = 0; targetIndex < Targets.Length && leftoverLootIndex < lootResults.Count; ++targetIndex)
                {
                    GameObject target = Targets[targetIndex];
                    FLootTargetInfo info = target.GetComponent<FLootTargetInfo>();
                    if (info != null && info.HasRestrictions) continue;

                    resultsByTarget[targetIndex] = lootResults[leftoverLootIndex];
                    ++leftoverLootIndex;
                }

                lootResults = resultsByTarget;
            }

#endregion

            // Caps the spawn count at the number of targets, so surplus rolled items are dropped.
            int lootCount = Mathf.Min(Targets.Length, lootResults.Count);
            for (int i = 0; i < lootCount; ++i)
            {
                if (lootResults[i] == null) continue;

                // An object is first requested from FObjectManager by the prefab's name; a new
                // copy is instantiated only when that returns nothing.
                GameObject loot = FObjectManager.GetObject(lootResults[i].name);
                if (loot == null)
                {
                    loot = GameObject.Instantiate(lootResults[i]) as GameObject;
                    loot.SetActive(true);
                    if (loot == null) continue;
                }

                Vector3 offset = Vector3.zero;
                FLootTargetInfo info = Targets[i].GetComponent<FLootTargetInfo>();
                if (info != null)
                {
                    offset = info.GetOffset();
                }

                loot.transform.position = Targets[i].transform.position + offset;
                // Spawned loot is parented to this object's parent, so it stays active after this
                // object is deactivated below.
                loot.transform.parent = transform.parent;
            }
        }

        // Also runs when no loot table matches the name, so the spawner is used up after one
        // attempt either way.
        gameObject.SetActive(false);
    }
}
