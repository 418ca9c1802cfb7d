/*
 * Adds the pickup prefabs to the shared ObjectPool and places at most one pooled item per track
 * root, at a chance set by Setting.GetPercent. Start appends one powerup or lock prefab per
 * season, plus HealthPrefab outside special levels, before ObjectPool.Init, so it does nothing
 * once the pool is initialized. SetPowerupState(false) moves already placed truck items to x = 100
 * and makes PlaceObject send newly taken ones back to the pool.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// place big coins and powerups on levels objects
/// </summary>
public class BigCoinPlacer : ObjectPlacer {
  public static BigCoinPlacer Instance;
  public Pool.PoolPrefab HealthPrefab;
  public Pool.PoolPrefab[] PowerupItems;
  public Pool.PoolPrefab[] PowerupLocks;

  private bool _powerupEnabled = true;

  private void Awake() {
    if (GameManager.Instance.GameMode == GameMode.Career) {
      Destroy(this);
      return;
    }


    Instance = this;
  }


  protected override void Start() {
    if (ObjectPool.IsInitialized) {
      return;
    }

    int lastSeasonUnlocked = UserManager.Instance.userProfile.LastSeasonUnlocked;
    int seasonCount = LevelDatabase.Instance.SeasonPrefabs.Length;
    for (int i = 0; i < seasonCount; i++) {
      Pool.PoolPrefab prefab;
      // Seasons past the last unlocked one take a lock prefab one index lower: with
      // LastSeasonUnlocked = 1 and four seasons, items 0 and 1 and then locks 1 and 2 are
      // appended.
      if (i >= lastSeasonUnlocked + 1) {
        prefab = PowerupLocks[i - 1];
      }
      else {
        prefab = PowerupItems[i];
      }

      System.Array.Resize(ref ObjectPool.Prefabs, ObjectPool.Prefabs.Length + 1);
      ObjectPool.Prefabs[ObjectPool.Prefabs.Length - 1] = prefab;
    }

    if (!GameManager.Instance.IsSpecialLevel) {
      System.Array.Resize(ref ObjectPool.Prefabs, ObjectPool.Prefabs.Length + 1);
      ObjectPool.Prefabs[ObjectPool.Prefabs.Length - 1] = HealthPrefab;
    }

    // Only the first Start gets here: the prefabs above are appended, then the pool registered.
    ObjectPool.Init();

    PoolRebounder.AddPool(ObjectPool);
  }

  public void SetPowerupState(bool state) {
    _powerupEnabled = state;

    if (state) {
      return;
    }


    for (var i = 0; i < ObjectPool.UsedIndexes.Count; i++) {
      var item = ObjectPool.UsedIndexes.ElementAt(i);
      var usedItem = item.Key;


      // Only BecomeTruckItem pickups are moved; other used items keep their position.
      if (usedItem.GetComponent<BecomeTruckItem>() == null) {
        continue;
      }


      // Only x changes; the item keeps its y and z.
      var pos = usedItem.transform.position;
      pos.x = 100;

      usedItem.transform.position = pos;
    }
  }

  public override void PlaceObjectsOnTrack(Track track) {
    if (track.BigCoinPlacesRoot == null) {
      return;
    }


    PlaceObjectsOnRoot(track.BigCoinPlacesRoot);
  }

  protected override void PlaceObjectsOnRoot(Transform root) {
    var count = root.childCount;
    if (count <= 0) {
      return;
    }


    // With a percent of 30 the test needs Random.value above 0.7, about a 30% chance; only the
    // first child of the root is ever used.
    var instantiationChance = Random.value > (1 - Setting.GetPercent() / 100f);
    if (!instantiationChance) {
      return;
    }

    PlaceObject(root.GetChild(0));
  }

  protected override void PlaceObject(Transform parent) {
    var spawnedBigCoinObj = ObjectPool.Take().GetComponent<TrackObject>();
    var bonus = spawnedBigCoinObj.GetComponent<Bonus>();

    // The item has already been taken from the pool when this check fails, so it goes back.
    if (bonus == null || (!_powerupEnabled && bonus.GetType() == typeof(BecomeTruckItem))) {
      ObjectPool.Rebound(spawnedBigCoinObj.gameObject);
      return;
    }



    spawnedBigCoinObj.Place(parent);

    if (bonus != null) {
      bonus.Reset();
    }
  }
}
