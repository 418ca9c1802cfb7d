/*
 * Supplies Endless-mode tracks from a cycle of series. Each series keeps one pool per prefab and
 * hands tracks out in prefab order, moving to the next series after a full pass. Taken tracks are
 * queued in TracksInUse, and each track taken after the initial set first returns the oldest
 * queued one to its pool, so the queue keeps its size once filled. PlacedTracks records each
 * handed-out track, including the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SerialTrackGenerator : MonoBehaviour
{
    public static SerialTrackGenerator Instance;
    public TrackSerie[] TrackSeries;
    public Track FirstTrack;
    public List<TrackInUse> TracksInUse;
    public List<Track> PlacedTracks;
    int _currentSerieIndex;

    public virtual void Init()
    {
        foreach (var item in TrackSeries)
        {
            item.Init();
        }
        TracksInUse = new List<TrackInUse>();
    }

    public virtual Track[] TakeInitialTracks(int count)
    {
        var tracks = new Track[count];
        for (int i = 0; i < count; i++)
        {
            // Slot 0 gets a new instance of FirstTrack. It is kept out of TracksInUse, so it is
            // never returned to a pool.
            if (i == 0)
            {
                tracks[0] = Instantiate(FirstTrack);
                AddToPlacedTracks(tracks[0]);
                continue;
            }
            var serie = TrackSeries[_currentSerieIndex];
            var track = serie.TakeTrackFromPool();
            AddToPlacedTracks(track);
            // GetCurrentPool is read before NextCounter advances, so it names the pool this track
            // came from.
            TracksInUse.Add(new TrackInUse() { Track = track, TrackPool = serie.GetCurrentPool });

            tracks[i] = track;
            if (serie.NextCounter())
            {
                NextSerie();
            }
        }
        return tracks;
    }

    void NextSerie()
    {
        // With fewer than two series the index stays where it is.
        if (TrackSeries.Length < 2)
        {
            return;
        }
        // Wraps around: with 3 series the index runs 0, 1, 2, 0.
        _currentSerieIndex = _currentSerieIndex != TrackSeries.Length - 1 ? _currentSerieIndex + 1 : 0;
    }

    public virtual Track TakeTrackFromSerie()
    {
        ReboundOldestTrack();
        var serie = TrackSeries[_currentSerieIndex];
        var track = serie.TakeTrackFromPool();
        AddToPlacedTracks(track);
        TracksInUse.Add(new TrackInUse() { Track = track, TrackPool = serie.GetCurrentPool });
        if (serie.NextCounter())
        {
            NextSerie();
        }
        return track;
    }

    protected void ReboundOldestTrack()
    {
        // Index 0 is the earliest track taken, so tracks are recycled first in, first out.
        if (TracksInUse.Count > 0)
        {
            //Rebound the track in pool for reuse
            TracksInUse[0].ReboundTrackInPool();
            TracksInUse.RemoveAt(0);
        }
    }

    protected void AddToPlacedTracks(Track track)
    {
        PlacedTracks.Add(track);
    }

    public void RemoveFromPlacedTracks(int index)
    {
        PlacedTracks.RemoveAt(index);
    }

    public class TrackInUse
    {
        public Track Track;
        public TrackPool TrackPool;

        public void ReboundTrackInPool()
        {
            TrackPool.Rebound(Track.gameObject, false);
        }
    }

    [System.Serializable]
    public class TrackSerie
    {
        public TrackPool TrackPool;
        TrackPool[] _trackPools;
        int _counter;
        /// <summary>
        /// Pool for the next track to be taken; valid only after Init.
        /// </summary>
        public TrackPool GetCurrentPool { get { return _trackPools[_counter]; } }
        /// <summary>
        /// Create a poll for any track in this serie
        /// </summary>
        public void Init()
        {
            // Splits the serialized pool into one single-prefab pool per prefab, so tracks come
            // out in a fixed prefab order.
            var prefabCount = TrackPool.Prefabs.Length;
            _trackPools = new TrackPool[prefabCount];
            for (int i = 0; i < prefabCount; i++)
            {
                _trackPools[i] = new TrackPool();
                _trackPools[i].Prefabs = new Pool.PoolPrefab[1];
                _trackPools[i].Prefabs[0] = TrackPool.Prefabs[i];
                _trackPools[i].Init();
            }
        }

        public Track TakeTrackFromPool()
        {
            return _trackPools[_counter].TakeTrack();
        }

        public bool NextCounter()
        {
            // Returns true when a full pass ends; with 3 pools, successive calls return false,
            // false, true.
            _counter++;
            if (_counter == _trackPools.Length)
            {
                _counter = 0;
                return true;
            }
            return false;
        }
    }
}
