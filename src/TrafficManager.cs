using UnityEngine;

/// <summary>
/// Puts traffic cars from its pool on the road: for each new stretch a number of cars from
/// NumberOfCarsPerTracks, spread along it, each on a random lane.
/// </summary>
public class TrafficManager : MonoBehaviour
{
    public Pool CarPool;
    public IntRange NumberOfCarsPerTracks = new IntRange(1, 3);

    void Start()
    {
        if (!CarPool.IsInitialized)
        {
            CarPool.Init();
            PoolRebounder.AddPool(CarPool);
        }
    }

    public void PlaceCars(Bounds bound)
    {
        PlaceCars(bound, Random.Range(NumberOfCarsPerTracks.Min, NumberOfCarsPerTracks.Max + 1));
    }

    /// <summary>
    /// Each car gets its own equal slice of the stretch, so no two cars are placed on one spot.
    /// </summary>
    public void PlaceCars(Bounds bound, int count)
    {
        float[] lines = TrafficChangeLineAI.LinesX;
        float slice = bound.size.z / Mathf.Max(count, 1);
        for (int i = 0; i < count; i++)
        {
            GameObject car = CarPool.Take();
            float z = bound.min.z + slice * (i + Random.Range(0.25f, 0.75f));
            car.transform.position = new Vector3(lines[Random.Range(0, lines.Length)], 0, z);
            DamageOnHit damage = car.GetComponent<DamageOnHit>();
            if (damage != null)
                damage.Reset();
            car.GetComponent<TrafficAI>().ResetObject();
        }
    }
}
