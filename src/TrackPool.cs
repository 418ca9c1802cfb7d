/*
 * Pool variant that takes from the front of the free list instead of a random slot. Init fills the
 * list in order and Rebound appends to it, so objects come out first in, first out.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackPool : Pool
{
    public Track TakeTrack()
    {
        // GetComponent returns null when the taken object has no Track component.
        return Take().GetComponent<Track>();
    }

    public override GameObject Take()
    {
        CheckInitialize();
        if (_availableIndexes.Count > 0)
        {
            GameObject obj = Objects[_availableIndexes[0]];
            UsedIndexes.Add(obj, _availableIndexes[0]);
            _availableIndexes.RemoveAt(0);
            return obj;
        }
        else
        {
            throw new Exception("Pool is empty : " + Prefabs[0].Prefab.name);
        }
    }
}
