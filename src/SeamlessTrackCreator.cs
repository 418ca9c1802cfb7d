/*
 * Singleton for Endless mode that lays tracks end to end along z. On Start it creates either the
 * tutorial generator or a generator matching the game quality, then places the initial tracks
 * around the origin. After that, each SeamlessMover trigger calls NextTrack, which takes a track
 * from the generator, moves it to the next slot and schedules traffic for its span. Placement is
 * announced through OnInitialTrackPlaced and OnTrackPlaced, which TrackObjectManager uses to fill
 * tracks with objects.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class SeamlessTrackCreator : MonoBehaviour
{
    public static SeamlessTrackCreator Instance { get; private set; }
    TrafficManager _trafficManager;
    public int NumberOfTracksInuse;
    public DynamicGameObject SerialTrackGeneratorLow;
    public DynamicGameObject SerialTrackGeneratorMedium;
    public DynamicGameObject SerialTrackGeneratorHigh;
    public DynamicGameObject TutorialTrackGeneratorPrefab;
    public TrackObjectManager TrackObjectManager;

    public int CurrentTrackIndex { get; private set; }

    /// <summary>
    /// Slot of the next track to place. Example: with NumberOfTracksInuse 5, MidTrackIndex 1 and
    /// CurrentTrackIndex 0, the slot is 5 + 0 - 1 = 4, at z = 4 * 120 = 480, directly after the
    /// initial tracks at z -120 to 360.
    /// </summary>
    public int TrackIndexFromZero { get { return CurrentTrackIndex + NumberOfTracksInuse - MidTrackIndex; } }
    public int MidTrackIndex = 1;
    public const int TRACKS_LENGTH = 120;
    public const float TRACKS_Y_OFFSET = -0.16f;

    public Action<Track> OnTrackPlaced;
    public Action<Track> OnInitialTrackPlaced = (Track a) => { };

    public void Awake()
    {
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            Destroy(this);
        }
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            UnityEngine.Debug.LogWarning("There are two or more SeamlessTrackCreator in this scene. plz add only one");
            Destroy(this);
            return;
        }
        if (!GameManager.Instance.IsTutorialLevel)
        {
            // In tutorial levels _trafficManager stays null, so PlaceTraffic places no cars.
            _trafficManager = GetComponent<TrafficManager>();
        }
        CurrentTrackIndex = 0;
        PoolRebounder.Init();
    }
    void Start()
    {
        GameObject serialTrackGenerator = null;
        if (GameManager.Instance.IsTutorialLevel)
        {
            serialTrackGenerator = Instantiate(TutorialTrackGeneratorPrefab.Load());
            serialTrackGenerator.GetComponent<TutorialTrackGenerator>().TrackObjectManager = TrackObjectManager;
        }
        else
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            switch (GameManager.Instance.GameQuality)
            {
                case QualityDefineHelper.Quality.Low:
                    serialTrackGenerator = Instantiate(SerialTrackGeneratorLow.Load());
                    break;
                case QualityDefineHelper.Quality.Medium:
                    serialTrackGenerator = Instantiate(SerialTrackGeneratorMedium.Load());
                    break;
                default:
                    serialTrackGenerator = Instantiate(SerialTrackGeneratorHigh.Load());
                    break;
            }
            sw.Stop();
            UnityEngine.Debug.unityLogger.Log("Load endless mode tracks operation duration : " + sw.ElapsedMilliseconds + " milliseconds. current quality: " + GameManager.Instance.GameQuality);

        }
        // The generator is published as the static instance before PlaceInitialTracks and
        // NextTrack read it.
        SerialTrackGenerator.Instance = serialTrackGenerator.GetComponent<SerialTrackGenerator>();
        SerialTrackGenerator.Instance.Init();
        serialTrackGenerator.transform.parent = transform.parent;
        PlaceInitialTracks();
    }

    public void PlaceInitialTracks()
    {
        // Resets the shared mover indices so the new tracks are numbered from 0 and the first
        // mover the player enters can fire.
        SeamlessMover.LastMoverIndex = -1;
        SeamlessMover.LastIndex = -1;
        Track[] tracks = SerialTrackGenerator.Instance.TakeInitialTracks(NumberOfTracksInuse);
        for (int i = 0; i < tracks.Length; i++)
        {
            // Example: track 0 sits at z = -120, track 1 at 0 and track 2 at 120, each lowered by
            // 0.16.
            Vector3 position = Vector3.forward * (i - MidTrackIndex) * TRACKS_LENGTH + Vector3.up * TRACKS_Y_OFFSET;
            PlaceInitialTrack(tracks[i], position);
            // Only tracks from index 2 onward, at z 120 and beyond, get traffic. The bounds carry
            // only the z span; x and y stay zero.
            if (i > 1)
            {

                var bound = new Bounds();
                bound.SetMinMax(new Vector3(0, 0, position.z), new Vector3(0, 0, position.z + TRACKS_LENGTH));
                StartCoroutine(PlaceTraffic(bound));
            }
        }
    }

    public void PlaceNewTrack(Track track)
    {
        // Reads TrackIndexFromZero before NextTrack increments CurrentTrackIndex, so the first new
        // track lands in slot NumberOfTracksInuse - MidTrackIndex.
        Vector3 position = Vector3.forward * TrackIndexFromZero * TRACKS_LENGTH + Vector3.up * TRACKS_Y_OFFSET;
        StartCoroutine(PlaceTrack(track, position));
        var bound = new Bounds();
        bound.SetMinMax(new Vector3(0, 0, position.z), new Vector3(0, 0, position.z + TRACKS_LENGTH));
        StartCoroutine(PlaceTraffic(bound));
    }

    void InitTrack(Track track)
    {
        track.SeamlessMover.Init();
    }

    void PlaceInitialTrack(Track track, Vector3 pos)
    {
        track.RepositionByTransform(pos);
        InitTrack(track);
        if (OnInitialTrackPlaced != null)
        {
            OnInitialTrackPlaced(track);
        }
    }

    IEnumerator PlaceTrack(Track track, Vector3 pos)
    {
        // Moves the kinematic body through its Rigidbody. The transform follows after the next
        // physics step, so the code waits a fixed update and a frame before indexing the mover and
        // letting listeners place objects.
        track.RepositionByRigidbody(pos);
        yield return new WaitForFixedUpdate();
        yield return null;
        InitTrack(track);
        if (OnTrackPlaced != null)
        {
            OnTrackPlaced(track);
        }
        else
        {
            UnityEngine.Debug.LogError("There is no listener for on track placed");
        }
    }

    IEnumerator PlaceTraffic(Bounds bound)
    {
        // Waits like PlaceTrack, so cars are placed after the track has moved.
        yield return new WaitForFixedUpdate();
        yield return null;
        if (_trafficManager != null)
        {
            _trafficManager.PlaceCars(bound);
        }
    }

    public void NextTrack()
    {
        // The generator returns the oldest track to its pool before handing out the one placed
        // here.
        PlaceNewTrack(SerialTrackGenerator.Instance.TakeTrackFromSerie());
        ++CurrentTrackIndex;
    }
}
