/*
 * Tutorial version of the generator. The series is chosen by the current tutorial step, NextStep
 * moves to the next series, and within a series tracks repeat in prefab order without the series
 * changing. Unlike the base, it uses no FirstTrack and queues every initial track in TracksInUse,
 * so those are recycled as new tracks are taken.
 */
using System.Collections.Generic;

public class TutorialTrackGenerator : SerialTrackGenerator
{
    public TrackObjectManager TrackObjectManager;

    int _currentStepIndex;

    public override void Init()
    {
        foreach (var item in TrackSeries)
        {
            item.Init();
        }
        TracksInUse = new List<TrackInUse>();
    }
    public void NextStep()
    {
        _currentStepIndex++;
    }
    public override Track[] TakeInitialTracks(int count)
    {
        var tracks = new Track[count];
        for (int i = 0; i < count; i++)
        {
            var serie = TrackSeries[_currentStepIndex];
            var track = serie.TakeTrackFromPool();
            TracksInUse.Add(new TrackInUse() { Track = track, TrackPool = serie.GetCurrentPool });
            AddToPlacedTracks(track);
            tracks[i] = track;
            // The end-of-pass result is ignored; only NextStep changes the series.
            serie.NextCounter();
        }
        return tracks;
    }

    public override Track TakeTrackFromSerie()
    {
        ReboundOldestTrack();
        var serie = TrackSeries[_currentStepIndex];
        var track = serie.TakeTrackFromPool();
        TracksInUse.Add(new TrackInUse() { Track = track, TrackPool = serie.GetCurrentPool });
        AddToPlacedTracks(track);
        serie.NextCounter();
        return track;
    }
}
