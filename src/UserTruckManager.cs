using System.Diagnostics;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class will instantiate and hold trucks of player (your own trucks)
/// This will help us to switch trucks quickly with very small cost
/// We can hide this script (by deactivating) and shows its selected child
/// And also we can get reference of any child for hide an show it even quickly, but it's not be efficient because we need to activate parent for hiding its children
/// </summary>
public class UserTruckManager : MonoBehaviour
{
    /// <summary>
    /// Each entry is loaded and instantiated once in Awake; the order of this array fixes each
    /// truck's parking slot on x.
    /// </summary>
    public DynamicGameObject[] Prefabs;
    public static UserTruckManager Instance;
    GameObject[] _trucks;

    void Awake()
    {
        // Outside Normal mode this component removes itself and Instance is never assigned, so
        // callers must not rely on it there.
        if (GameManager.Instance.GameMode != GameMode.Normal)
        {
            Destroy(this);
            return;
        }

        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        _trucks = new GameObject[Prefabs.Length];

        for (int i = 0; i < Prefabs.Length; i++)
        {
            // Every instantiated truck needs a PlayerTruck component, or the lookup in GetTruck
            // throws.
            _trucks[i] = Instantiate(Prefabs[i].Load());
            Vector3 pos = _trucks[i].transform.position;
            // Trucks are spread along x at 100, 200, 300 and so on, so pre-created trucks never
            // overlap one another.
            pos.x = (i + 1) * 100;
            _trucks[i].transform.position = pos;
        }

        stopwatch.Stop();

        UnityEngine.Debug.Log("Creation of user trucks operation duration : " + stopwatch.ElapsedMilliseconds + " milliseconds");
        Instance = this;
    }

    /// <summary>
    /// Get the truck we need to show and play with it 
    /// </summary>
    /// <param name="idInDatabase"></param>
    /// <returns></returns>
    public GameObject GetTruck(string idInDatabase)
    {
        // Returns null when no truck has a matching IdInDatabase.
        return _trucks.FirstOrDefault(x => x.GetComponent<PlayerTruck>().IdInDatabase == idInDatabase);
    }

    /// <summary>
    /// deactivate this truck
    /// </summary>
    /// <param name="truckObject">the truck to be hide</param>
    public void DeactivateTruck(GameObject truckObject)
    {
        // Detaches the truck before moving it so the new x is in world space, then parks it back in
        // its own slot on x.
        truckObject.transform.parent = null;
        Vector3 p = truckObject.transform.position;
        p.x = (System.Array.IndexOf(_trucks, truckObject) + 1) * 100;
        truckObject.transform.position = p;
    }

}
