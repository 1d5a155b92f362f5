/*
 * Holds volume and pitch ranges read from XML attributes and, on each play, draws a value from
 * each range and scales it by a parent value.
 */
using System.Xml;
using UnityEngine;
using P31RestKit;



public class FSoundPlaybackInfo
{
    public float MinVolume = 1;

    public float MaxVolume = 1;

    public float MinPitch = 1;

    public float MaxPitch = 1;



    /// <summary>
    /// A single Volume or Pitch attribute sets both ends, and the Min and Max attributes read
    /// afterwards override one end each. For example, Volume="0.5" with MaxVolume="0.8" yields 0.5
    /// to 0.8. When TryFloat fails, the current value is kept.
    /// </summary>
    public void LoadXml(XmlElement xmlRoot)
    {
        float attrFloat;

        if (FParse.TryFloat(xmlRoot.GetAttribute("Volume"), out attrFloat))
        {
            MinVolume = attrFloat;
            MaxVolume = attrFloat;
        }

        if (FParse.TryFloat(xmlRoot.GetAttribute("MinVolume"), out attrFloat))
        {
            MinVolume = attrFloat;
        }

        if (FParse.TryFloat(xmlRoot.GetAttribute("MaxVolume"), out attrFloat))
        {
            MaxVolume = attrFloat;
        }

        // The swap keeps the minimum no greater than the maximum before values are drawn from the
        // range.
        if (MinVolume > MaxVolume)
        {
            FUtil.Swap(ref MinVolume, ref MaxVolume);
        }

        if (FParse.TryFloat(xmlRoot.GetAttribute("Pitch"), out attrFloat))
        {
            MinPitch = attrFloat;
            MaxPitch = attrFloat;
        }

        if (FParse.TryFloat(xmlRoot.GetAttribute("MinPitch"), out attrFloat))
        {
            MinPitch = attrFloat;
        }

        if (FParse.TryFloat(xmlRoot.GetAttribute("MaxPitch"), out attrFloat))
        {
            MaxPitch = attrFloat;
        }

        if (MinPitch > MaxPitch)
        {
            FUtil.Swap(ref MinPitch, ref MaxPitch);
        }
    }



    /// <summary>
    /// The drawn value is multiplied by the parent, so a 0.5 to 1 range with a parent of 0.8 gives
    /// a volume between 0.4 and 0.8.
    /// </summary>
    public float GetVolume(float parentVolume)
    {
        float v = FApp.Random.RangeFloat(MinVolume, MaxVolume);
        v *= parentVolume;
        return v;
    }

    public float GetPitch(float parentPitch)
    {
        float p = FApp.Random.RangeFloat(MinPitch, MaxPitch);
        p *= parentPitch;
        return p;
    }
}
