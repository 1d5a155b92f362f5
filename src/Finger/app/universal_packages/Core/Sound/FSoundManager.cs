/*
 * Loads named sound sets from an XML resource and plays them through a fixed pool of reusable
 * audio helpers. Two LoopingSoundCategory channels carry music and an ambient bed with crossfades.
 * ExistSoundEntry keeps one looping sound per set alive for as long as any caller holds a
 * reference to it. The MusicVolume and EffectVolume setters push new levels to the looping sounds,
 * while one-shot clips pick up EffectVolume when they start. LoadXml must run before playback
 * because it creates the helper pool.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using P31RestKit;



/// <summary>
/// A reference-counted looping sound keyed by sound set name: the first AddRef starts it, and the
/// ReleaseRef that brings the count to zero fades it out.
/// </summary>
public class ExistSoundEntry
{
    protected int mRefCount;
    protected string mSoundSetName;
    protected FAudioHelper mCurrentAudioHelper;
    /// <summary>
    /// This is the set's own MaxVolume, which is multiplied by the effect volume whenever the level
    /// is applied; it stays 1 if the set is unknown.
    /// </summary>
    protected float mVolume = 1;



    public ExistSoundEntry(string soundSetName)
    {
        mSoundSetName = soundSetName;
        FSoundSet soundSet = FApp.SoundManager.GetSoundSet(mSoundSetName);
        if (soundSet != null)
        {
            mVolume = soundSet.PlaybackInfo.MaxVolume;
        }
    }



    public void AddRef()
    {
        if (mCurrentAudioHelper == null)
        {
            // The sound starts silent, looping and not self-destructing, then fades up over a
            // quarter second; for example, EffectVolume 0.8 and MaxVolume 0.5 fade to 0.4. If no
            // helper is free, the count still rises and a later AddRef tries again.
            mCurrentAudioHelper = FApp.SoundManager.PlaySoundSet(mSoundSetName, 0, 1, true, false);
            if (mCurrentAudioHelper != null)
            {
                mCurrentAudioHelper.FadeIn(.25f, FApp.SoundManager.EffectVolume * mVolume, 0);
            }
        }

        ++mRefCount;
    }



    public void ReleaseRef()
    {
        --mRefCount;
        // Only the release that drops the count to zero or below stops the sound.
        if (mRefCount > 0) return;

        if (mRefCount < 0)
        {
            Debug.LogError("Exist sound over-released!");
        }

        if (mCurrentAudioHelper == null) return;

        mCurrentAudioHelper.FadeOut(.25f, true);
        // Clearing the helper lets the next AddRef start a fresh sound while the old one fades.
        mCurrentAudioHelper = null;
    }



    public void VolumeChange()
    {
        if (mCurrentAudioHelper != null)
        {
            mCurrentAudioHelper.SetVolume(mVolume * FApp.SoundManager.EffectVolume);
        }
    }
}



/// <summary>
/// A single looping channel that holds at most one playing sound set and crossfades when a
/// different set is requested.
/// </summary>
public class LoopingSoundCategory
{
    protected FAudioHelper mCurrentAudioHelper;
    protected string mCurrentSoundSetName;
    protected float mSoundSetVolume = 1;



    /// <summary>
    /// Play the specified looping sound set. If a sound set is already playing, the current sound will fade
    /// out at the same time the new sound set fades in. If the sound set is already playing, the request is ignored.
    /// </summary>
    public void Play(string soundsetName, float volume, float fadeOutTime, float fadeInTime, bool fadeIfNotCrossFading, float fadeInStartDelay)
    {
        if (soundsetName == mCurrentSoundSetName) return;

        // Fading out also clears the current name, so if the new set fails to play the channel
        // ends up empty, and a later request for the same name is tried again.
        bool fadeOut = FadeOut(fadeOutTime);

        FSoundSet soundSet = FApp.SoundManager.GetSoundSet(soundsetName);
        if (soundSet != null)
        {
            mSoundSetVolume = soundSet.PlaybackInfo.MaxVolume;
        }

        // The new sound starts at zero so that the fade or SetVolume below sets the real level;
        // for example, volume 0.5 and MaxVolume 0.8 give 0.4.
        mCurrentAudioHelper = FApp.SoundManager.PlaySoundSet(soundsetName, 0, 1, true, false);
        if (mCurrentAudioHelper == null) return;

        // The sound fades in when it replaces another sound (a crossfade) or when the caller asks
        // for it; otherwise a first sound starts at its full level at once.
        if (fadeOut || fadeIfNotCrossFading)
        {
            mCurrentAudioHelper.FadeIn(fadeInTime, volume * mSoundSetVolume, fadeInStartDelay);
        }
        else
        {
            mCurrentAudioHelper.SetVolume(volume * mSoundSetVolume);
        }

        mCurrentSoundSetName = soundsetName;
    }



    public bool FadeOut(float fadeOutTime)
    {
        if (mCurrentAudioHelper == null) return false;

        mCurrentAudioHelper.FadeOut(fadeOutTime, true);
        mCurrentAudioHelper = null;
        mCurrentSoundSetName = null;

        return true;
    }



    public bool IsPlaying()
    {
        if (mCurrentAudioHelper == null) return false;

        return mCurrentAudioHelper.audio.isPlaying;
    }



    public void SetVolume(float volume)
    {
        if (mCurrentAudioHelper != null)
        {
            mCurrentAudioHelper.SetVolume(mSoundSetVolume * volume);
        }
    }
}



public class FSoundManager
{
    public Dictionary<string, FSoundSet> SoundSets = new Dictionary<string, FSoundSet>();



    /// <summary>
    /// Always returns a manager; a missing resource or malformed XML is logged and leaves the
    /// manager with no sound sets and no helper pool.
    /// </summary>
    public static FSoundManager CreateFromXmlFile(string filename)
    {
        FSoundManager fsm = new FSoundManager();

        // Create a document and load the XML data.
        XmlDocument doc = new XmlDocument();
        try
        {
            TextAsset xmlFile = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
            doc.LoadXml(xmlFile.text);
            XmlElement xmlRoot = doc.DocumentElement;

            if (xmlRoot == null)
            {
                Debug.LogError("Failed to load/parse sound set file");
                return fsm;
            }

            fsm.LoadXml(xmlRoot);
        }
        catch (Exception ex)
        {
            Debug.LogError("Failed to load/parse sound set file: " + ex);
        }

        return fsm;
    }



    /// <summary>
    /// Music volume
    /// </summary>
    public float MusicVolume
    {
        get
        {
            return mMusicVolume;
        }
        set
        {
            mMusicVolume = value;
            mMusic.SetVolume(mMusicVolume);
        }
    }

    protected float mMusicVolume = .5f;



    /// <summary>
    /// Sound effect volume
    /// </summary>
    public float EffectVolume
    {
        get
        {
            return mEffectVolume;
        }
        set
        {
            mEffectVolume = value;
            // The ambient bed is played and updated at the effect volume, so ambient and exist
            // sounds follow this level rather than the music one.
            mAmbientBed.SetVolume(mEffectVolume);
            foreach (KeyValuePair<string, ExistSoundEntry> pair in mExistSoundEntries)
            {
                pair.Value.VolumeChange();
            }
        }
    }

    protected float mEffectVolume = 1;



    protected List<FAudioHelper> mFreeHelpers = new List<FAudioHelper>();
    protected LoopingSoundCategory mMusic = new LoopingSoundCategory();
    protected LoopingSoundCategory mAmbientBed = new LoopingSoundCategory();
    protected Dictionary<string, ExistSoundEntry> mExistSoundEntries = new Dictionary<string, ExistSoundEntry>();



    public bool LoadXml(XmlElement root)
    {
        // Outside play mode nothing is loaded and success is reported, so editor callers get an
        // empty manager.
        if (!Application.isPlaying) return true;

        bool loadOk = true;

        foreach (XmlNode node in root.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element) continue;

            FSoundSet soundSet = new FSoundSet();
            bool soundSetLoaded = soundSet.LoadXml(node as XmlElement);
            // A set that fails to load marks the whole load as failed, but the remaining sets are
            // still read; when a name is duplicated, the first set keeps it.
            if (soundSetLoaded)
            {
                if (SoundSets.ContainsKey(soundSet.Name))
                {
                    Debug.LogError("Duplicate sound set name: " + soundSet.Name);
                }
                else
                {
                    SoundSets.Add(soundSet.Name, soundSet);
                }
            }
            else
            {
                loadOk = false;
            }
        }

        if (Application.isPlaying)
        {
            GameObject goHelper = Resources.Load("Prefabs/Misc/zzzzzzAudioHelper") as GameObject;
            if (goHelper == null)
            {
                Debug.LogError("Couldn't find sound helper prefab");
                // Returning here leaves the sound sets loaded but the helper pool empty.
                return false;
            }

            GameObject holder = new GameObject("zzzzzzAudioHelpers");
            GameObject.DontDestroyOnLoad(holder);

            // A fixed pool of 64 helpers kept across scene loads. Once all are in use,
            // GetAudioHelper returns null and play requests return null. Each helper passes
            // through ReleaseHelper, so it starts in the same state as a returned one.
            for (int i = 0; i < 64; ++i)
            {
                GameObject go = GameObject.Instantiate(goHelper) as GameObject;
                go.transform.parent = holder.transform;
                GameObject.DontDestroyOnLoad(go);

                FAudioHelper aud = go.GetComponent<FAudioHelper>();
                if (aud == null)
                {
                    Debug.LogError("Sound helper missing FAudioHelper");
                    return false;
                }

                ReleaseHelper(aud);
            }
        }

        return loadOk;
    }



    public FSoundSet GetSoundSet(string name)
    {
        FSoundSet soundSet = null;
        SoundSets.TryGetValue(name, out soundSet);
        return soundSet;
    }

    public FAudioHelper PlaySoundSet(string soundSetName)
    {
        return PlaySoundSetAtPoint(soundSetName, Vector3.zero, 1, 1, false, true);
    }

    public FAudioHelper PlaySoundSet(string soundSetName, float volume, float pitch, bool looping = false, bool selfDestruct = true)
    {
        return PlaySoundSetAtPoint(soundSetName, Vector3.zero, volume, pitch, looping, selfDestruct);
    }

    public FAudioHelper PlaySoundSetAtPoint(string soundSetName, Vector3 position, float volume = 1, float pitch = 1, bool looping = false, bool selfDestruct = true)
    {
        if (soundSetName == null) return null;

        FSoundSet soundSet = GetSoundSet(soundSetName);

        if (soundSet == null) return null;

        FAudioHelper aud = soundSet.PlayAtPoint(position, volume, pitch, looping, selfDestruct);
        return aud;
    }



    public FAudioHelper GetAudioHelper()
    {
        // Helpers are taken from the end of the free list, so the most recently released one is
        // reused first.
        int lastIndex = mFreeHelpers.Count - 1;
        if (lastIndex < 0) return null;

        FAudioHelper aud = mFreeHelpers[lastIndex];
        mFreeHelpers.RemoveAt(lastIndex);

        return aud;
    }



    public FAudioHelper PlayClipAtPoint(AudioClip clip, Vector3 position, float volume, float pitch, bool looping, bool selfDestruct)
    {
        FAudioHelper aud = GetAudioHelper();
        if (aud == null) return null;

        // The caller's volume is scaled by EffectVolume here; the EffectVolume setter does not
        // revisit helpers played this way.
        aud.PlayAtPoint(clip, position, volume * EffectVolume, pitch, looping, selfDestruct);
        return aud;
    }



    public void ReleaseHelper(FAudioHelper helper)
    {
        // The helper is reset through its OnReleaseObject before it becomes available to
        // GetAudioHelper again.
        helper.OnReleaseObject();
        mFreeHelpers.Add(helper);
    }



    public void PlayMusic(string soundsetName, float fadeOutTime = 1, float fadeInTime = .25f, bool fadeIfNotCrossFading = false, float fadeInStartDelay = 1)
    {
        // Music requests are ignored while FConfig.Music is off; this does not stop music that is
        // already playing.
        if (!FConfig.Music) return;

        mMusic.Play(soundsetName, MusicVolume, fadeOutTime, fadeInTime, fadeIfNotCrossFading, fadeInStartDelay);
    }

    public bool FadeOutMusic(float fadeTime)
    {
        return mMusic.FadeOut(fadeTime);
    }

    public bool IsMusicPlaying()
    {
        return mMusic.IsPlaying();
    }



    public void PlayAmbientBed(string soundsetName, float fadeOutTime = .25f, float fadeInTime = .25f, bool fadeIfNotCrossFading = false, float fadeInStartDelay = 0)
    {
        mAmbientBed.Play(soundsetName, EffectVolume, fadeOutTime, fadeInTime, fadeIfNotCrossFading, fadeInStartDelay);
    }

    public bool FadeOutAmbientBed(float fadeTime)
    {
        return mAmbientBed.FadeOut(fadeTime);
    }



    /// <summary>
    /// Entries are created on first use and stay in the dictionary even at zero references, so
    /// later calls reuse them.
    /// </summary>
    public void PlayExistSound(string soundSetName)
    {
        ExistSoundEntry entry;
        if (!mExistSoundEntries.TryGetValue(soundSetName, out entry))
        {
            entry = new ExistSoundEntry(soundSetName);
            mExistSoundEntries.Add(soundSetName, entry);
        }

        entry.AddRef();
    }



    public void StopExistSound(string soundSetName)
    {
        ExistSoundEntry entry;
        mExistSoundEntries.TryGetValue(soundSetName, out entry);

        if (entry == null)
        {
            // Only a name that was never played is reported here; releasing an existing entry too
            // often is reported by ReleaseRef instead.
            Debug.LogError("Tried to remove ref on sound set that had none: " + soundSetName);
            return;
        }

        entry.ReleaseRef();
    }
}
