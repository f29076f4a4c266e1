/*
 * Frame animation data: each frame pairs an index with a duration, and CalcMax sums those
 * durations into maxTime, which GetFrame and UpdateTime both rely on.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Ferr2D_Frame
{
    public int index;
    public float duration;
}
[System.Serializable]
public class Ferr2D_Animation
{
    public string name;
    public string next;
    public float maxTime;

    public List<Ferr2D_Frame> frames;

    public Ferr2D_LoopMode loop;

    public Ferr2D_Animation(string aName)
    {
        name = aName;
        next = string.Empty;
        frames = new List<Ferr2D_Frame>();
    }

    /// <summary>
    /// Finds the first frame whose running duration total exceeds the time; e.g. durations 0.1 and
    /// 0.2 with time 0.25 give the second frame. Later times give the last frame.
    /// </summary>
    public int GetFrame(float aTime)
    {
        if (loop == Ferr2D_LoopMode.Loop)
            aTime = aTime % maxTime;

        float dur = 0;
        for (int i = 0; i < frames.Count; i++)
        {
            dur += frames[i].duration;
            if (aTime < dur)
                return frames[i].index;
        }
        return frames[frames.Count - 1].index;
    }
    /// <summary>
    /// Returns true once time passes maxTime: Loop subtracts one maxTime, PauseAtEnd clamps to
    /// maxTime, and other modes leave the time as it is.
    /// </summary>
    public bool UpdateTime(ref float aTime)
    {
        if (aTime > maxTime)
        {
            if (loop == Ferr2D_LoopMode.Loop)
                aTime = aTime - maxTime;
            if (loop == Ferr2D_LoopMode.PauseAtEnd)
                aTime = maxTime;

            return true;
        }
        return false;
    }

    public void CalcMax()
    {
        maxTime = 0;
        for (int i = 0; i < frames.Count; i++)
            maxTime += frames[i].duration;
    }
}
