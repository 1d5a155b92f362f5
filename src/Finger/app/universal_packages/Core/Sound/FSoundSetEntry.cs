/*
 * Describes one clip within a sound set. It loads the clip and its playback settings from an XML
 * element, then plays the clip through the sound manager's helper pool, applying its own settings
 * to the volume and pitch passed in.
 */
using System.Xml;
using UnityEngine;
using P31RestKit;



public class FSoundSetEntry
{
    public AudioClip Clip;

    public FSoundPlaybackInfo PlaybackInfo = new FSoundPlaybackInfo();

    public int Weight = 1;



    public bool LoadXml(XmlElement xmlRoot)
    {
        string clipName = xmlRoot.GetAttribute("Name");
        if (clipName == null) return false;

        Clip = Resources.Load("Sounds/" + clipName) as AudioClip;
        if (Clip == null)
        {
            Debug.LogError("failed to load sound: " + clipName);
            return false;
        }

        PlaybackInfo.LoadXml(xmlRoot);

        int attrInt;
        // Weight keeps its default of 1 when the attribute is missing or is not an integer.
        if (int.TryParse(xmlRoot.GetAttribute("Weight"), out attrInt))
        {
            Weight = attrInt;
        }

        return true;
    }



    public FAudioHelper PlayAtPoint(Vector3 position, float parentVolume, float parentPitch, bool looping, bool selfDestruct)
    {
        FAudioHelper aud = FApp.SoundManager.PlayClipAtPoint(Clip, position, PlaybackInfo.GetVolume(parentVolume), PlaybackInfo.GetPitch(parentPitch), looping, selfDestruct);
        return aud;
    }
}
