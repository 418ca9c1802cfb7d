/*
 * Creates every prefab instance up front in Init and hands instances out and takes them back by
 * index. Objects holds all instances, _availableIndexes holds the indexes that are free, and
 * UsedIndexes maps each taken object to its index. Each Init claims the next row from a static
 * counter shared by all pools and parks that pool's objects at y = row × 120, x = slot × 120, z
 * -500. Take and Rebound throw unless Init has run, and Reset clears the pool and the shared
 * counter so pools can be initialized again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

[Serializable]
public class Pool {
    public PoolPrefab[] Prefabs;
    public bool IsInitialized { get; private set; }
    protected List<GameObject> Objects;
    private int _index;
    protected int _yAxis;
    protected List<int> _availableIndexes;
    public Dictionary<GameObject, int> UsedIndexes;
    /// <summary>
    /// Static, so it is shared by every Pool and subclass; the order of Init calls decides each
    /// pool's row.
    /// </summary>
    private static int _lastIndex = 0;
    public int ObjectCount {
        get {
            return Objects.Count;
        }
    }
    protected const int DISTANCE_BETWEEN_OBJECTS = 120;
    protected const int POOL_Z_AXIS = -500;

    public virtual void Init() {

        if (Prefabs == null || Prefabs.Length == 0) {
            throw new Exception("Pool System : Prefab list is empty.");
        }

        var stopWatch = new Stopwatch();
        stopWatch.Start();

        // Example: the third pool to initialize gets index 2 and parks its objects at y 240.
        _index = _lastIndex++;
        _yAxis = _index * DISTANCE_BETWEEN_OBJECTS;
        int allObjects = PoolPrefab.GetAllCount(Prefabs);
        Objects = new List<GameObject>(allObjects);
        _availableIndexes = new List<int>(allObjects);
        UsedIndexes = new Dictionary<GameObject, int>(allObjects);
        int iAll = 0;
        foreach (PoolPrefab prefab in Prefabs) {
            for (int i = 0; i < prefab.Count; i++) {
                // Example: two prefabs with counts 2 and 3 fill slots 0 to 4, placed at x 0, 120,
                // 240, 360 and 480.
                Vector3 pos = new Vector3(iAll * DISTANCE_BETWEEN_OBJECTS, _yAxis, POOL_Z_AXIS);
                Objects.Add(UnityEngine.Object.Instantiate(prefab.Prefab, pos, Quaternion.identity));
                _availableIndexes.Add(iAll);
                iAll++;
            }
        }
        IsInitialized = true;

        stopWatch.Stop();
        UnityEngine.Debug.Log("Initialization of pool operation duration : " + stopWatch.ElapsedMilliseconds + " milliseconds - " + Prefabs[0].Prefab.name);
    }

    /// <summary>
    /// If you want to create new <para/>
    /// pool object in runtime <para/>
    /// first reset your desired <para/>
    /// pool and assign new prefabs <para/>
    /// and then call Init for every pool <para/>
    /// </summary>
    public void Reset() {
        IsInitialized = false;
        Objects = null;
        UsedIndexes = null;
        _availableIndexes = null;
        _index = 0;
        _yAxis = 0;
        // Clearing the shared counter affects every pool: the next Init from any pool starts again
        // at row 0.
        _lastIndex = 0;
    }

    protected void CheckInitialize() {
        if (!IsInitialized) {
            throw new Exception("Pool System : pool is not initialized.");
        }
    }

    public virtual GameObject Take() {
        CheckInitialize();
        if (_availableIndexes.Count > 0) {
            // Picks a random free slot, so objects are not handed out in creation order; RemoveAt
            // shifts the later entries down.
            int availablePosition = UnityEngine.Random.Range(0, _availableIndexes.Count);
            GameObject obj = Objects[_availableIndexes[availablePosition]];
            UsedIndexes.Add(obj, _availableIndexes[availablePosition]);
            _availableIndexes.RemoveAt(availablePosition);
            return obj;
        } else {
            throw new Exception("Pool is empty : " + Prefabs[0].Prefab.name);
        }
    }

    public virtual void Rebound(GameObject obj, bool reposition = false) {
        CheckInitialize();
        // Objects.Contains is a linear scan. UsedIndexes[obj] throws if the object belongs to this
        // pool but is not currently taken.
        if (Objects.Contains(obj)) {
            int objIndex = UsedIndexes[obj];
            _availableIndexes.Add(objIndex);
            // Detaches the object first, so the repositioning below is in world space.
            obj.transform.parent = null;
            if (reposition) {
                // Returns the object to the parking spot it was given in Init.
                obj.transform.position = new Vector3(objIndex * DISTANCE_BETWEEN_OBJECTS, _yAxis, POOL_Z_AXIS);
            }
            UsedIndexes.Remove(obj);
        } else {
            UnityEngine.Debug.unityLogger.LogError("Pool System", "Invalid Game Object in rebound argument.");
        }
    }

    /// <summary>
    /// If fewer than count objects are free, Take throws partway through, and the objects already
    /// taken stay taken.
    /// </summary>
    public GameObject[] MultiTake(int count) {
        GameObject[] spreadObjects = new GameObject[count];

        for (int i = 0; i < count; i++) {
            spreadObjects[i] = Take();
        }

        return spreadObjects;
    }

    [Serializable]
    public class PoolPrefab {
        public GameObject Prefab;
        /// <summary>
        /// Count is limited to 1 to 500 only by the inspector attribute.
        /// </summary>
        [Range(1, 500)]
        public int Count = 1;
        public static int GetAllCount(PoolPrefab[] prefabs) {
            int count = 0;
            foreach (PoolPrefab prefab in prefabs) {
                count += prefab.Count;
            }
            return count;
        }
    }
}
