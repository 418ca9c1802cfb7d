/*
 * Returns pooled objects that fall behind the track. Init clears the registered pools and
 * subscribes Rebound to the track creator's placement event. Each time a track is placed, Rebound
 * drops the oldest entry from the generator's placed-track list and returns to its pool every used
 * object whose z is below that track's z plus 120. Null pool entries are removed as they are met.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PoolRebounder
{
    private static readonly List<Pool> Pools = new List<Pool>();

    /// <summary>
    /// Not used.
    /// </summary>
    private const int OUT_OF_POSITION_OFFSET = 0;

    public static void Init()
    {
        Pools.Clear();
        SeamlessTrackCreator.Instance.OnTrackPlaced += Rebound;
    }

    public static void AddPool(Pool pool)
    {
        Pools.Add(pool);
    }

    private static void Rebound(Track track)
    {
        // z is read before entry 0 is removed. Example: an oldest track at z 1000 gives a cutoff
        // of 1120.
        var z = SerialTrackGenerator.Instance.PlacedTracks[0].transform.position.z + 120;
        SerialTrackGenerator.Instance.RemoveFromPlacedTracks(0);
        for (int i = 0; i < Pools.Count; i++)
        {
            var pool = Pools[i];
            if (pool != null)
                ReboundOutOfPositionObjects(z, pool);
            else
            {
                Pools.RemoveAt(i);
                // Steps back so the entry shifted into slot i is not skipped.
                i--;
            }
        }
    }

    /// <summary>
    /// this method is called when the last track is placed
    /// </summary>
    /// <param name="zAxis"></param>
    public static void ReboundOutOfPositionObjects(float zAxis, Pool pool)
    {
        // Walks from the last entry down while Rebound removes keys; ElementAt scans from the
        // start on each call.
        for (int i = pool.UsedIndexes.Count - 1; i >= 0; i--)
        {
            var key = pool.UsedIndexes.ElementAt(i).Key;
            if (key.transform.position.z < zAxis)
            {
                // Rebound is called without reposition, so the object stays where it is and is
                // only marked free.
                pool.Rebound(key);
            }
        }
    }
}
