/*
 * Holds a named group of sound entries loaded from XML and picks one for each play request: by
 * weighted random choice, in order, or in an order reshuffled on each pass. PlayAtPoint rejects
 * the request when the set is empty or was played too recently, selects an entry according to the
 * select type, and plays it with the random volume and pitch from PlaybackInfo. The play time is
 * stamped only when the entry returns an audio helper. LoadXml must run before playing, since it
 * fills the entries, the total weight and the cycle index.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using P31RestKit;



public class FSoundSet
{
    public enum SelectType
    {
        Random,
        Cycle,
        ShuffledCycle,
    }

    public string Name;

    protected SelectType mSelectType;

    /// <summary>
    /// Index of the entry last returned by cycling.
    /// </summary>
    protected int mCurrentIndex;

    /// <summary>
    /// Sum of the loaded entries' weights, used by SelectRandom.
    /// </summary>
    protected int mTotalWeight;

    public List<FSoundSetEntry> Entries = new List<FSoundSetEntry>();

    public FSoundPlaybackInfo PlaybackInfo = new FSoundPlaybackInfo();

    // If a 'PlayAtPoint' call is made to this sound set within
    // this interval, the request to play the new sound will be ignored.
    public float MinTimeBetweenPlays = .01f;

    /// <summary>
    /// Negative infinity keeps the first request from ever being rate-limited.
    /// </summary>
    protected float mLastTimePlayed = float.NegativeInfinity;



    public bool LoadXml(XmlElement xmlRoot)
    {
        Name = xmlRoot.GetAttribute("Name");

        // mSelectType starts at Random, the enum's zero value.
        FUtil.EnumTryParse(xmlRoot.GetAttribute("SelectType"), ref mSelectType);

        float selectTime;
        if (FParse.TryFloat(xmlRoot.GetAttribute("MinTimeBetweenPlays"), out selectTime))
        {
            MinTimeBetweenPlays = selectTime;
        }

        PlaybackInfo.LoadXml(xmlRoot);

        foreach (XmlNode node in xmlRoot.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element) continue;

            if (node.Name == "Sound")
            {
                FSoundSetEntry entry = new FSoundSetEntry();
                bool success = entry.LoadXml(node as XmlElement);

                if (success)
                {
                    Entries.Add(entry);
                    // Only entries whose own LoadXml succeeds are added or counted toward the
                    // weight.
                    mTotalWeight += entry.Weight;
                }
            }
        }

        // Starting at the count makes the first cycled selection roll over to index 0, and shuffle
        // first for ShuffledCycle.
        mCurrentIndex = Entries.Count;

        return true;
    }



    protected FSoundSetEntry SelectRandom()
    {
        // The target is compared against running weight totals. With weights 3, 1 and 2, targets 0
        // to 2 pick the first entry, 3 the second, and 4 to 5 the third. Null results if no total
        // exceeds the target, as when all weights are zero.
        int target = FApp.Random.RangeInt(0, mTotalWeight - 1);
        int acc = 0;
        foreach (FSoundSetEntry entry in Entries)
        {
            acc += entry.Weight;
            if (target < acc) return entry;
        }

        return null;
    }



    protected FSoundSetEntry SelectCycle(bool shuffleOnRollover)
    {
        ++mCurrentIndex;

        if (mCurrentIndex >= Entries.Count)
        {
            if (shuffleOnRollover && Entries.Count > 2)
            {
                // The swap index never reaches the last slot, which holds the entry just played,
                // so the next pass never opens with a repeat.
                int swapIndex = (int)FApp.Random.RangeUInt(0, (uint)Entries.Count - 2);
                FSoundSetEntry temp = Entries[swapIndex];
                Entries[swapIndex] = Entries[0];
                Entries[0] = temp;

                // Don't shuffle leading index because it creates a bias towards its (original) neighbors.
                FUtil.Shuffle(Entries, 1);
            }

            mCurrentIndex = 0;
        }

        return Entries[mCurrentIndex];
    }



    protected FSoundSetEntry Select()
    {
        switch (mSelectType)
        {
            case SelectType.Random:
                return SelectRandom();
            case SelectType.Cycle:
                return SelectCycle(false);
            case SelectType.ShuffledCycle:
                return SelectCycle(true);
        }

        // Select types not listed above give no entry.
        return null;
    }



    public FAudioHelper PlayAtPoint(Vector3 position, float parentVolume = 1, float parentPitch = 1, bool looping = false, bool selfDestruct = true)
    {
        if (Entries.Count <= 0) return null;

        float curTime = Time.time;
        float timeSinceLastSelection = curTime - mLastTimePlayed;
        // Time.time is fixed within a frame, so a second request in the same frame sees a gap of 0
        // and is ignored under the default 0.01-second limit.
        if (timeSinceLastSelection < MinTimeBetweenPlays) return null;

        FSoundSetEntry selectedEntry = Select();
        if (selectedEntry == null) return null;

        FAudioHelper aud = selectedEntry.PlayAtPoint(position, PlaybackInfo.GetVolume(parentVolume), PlaybackInfo.GetPitch(parentPitch), looping, selfDestruct);
        if (aud == null) return null;

        // Stamping only after a successful play keeps a failed attempt from blocking the next
        // request.
        mLastTimePlayed = Time.time;

        return aud;
    }
}
