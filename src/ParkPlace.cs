using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spot on a track where a truck parks to sell its load. A story level numbers its places by
/// the step they serve, and finds each by that number.
/// </summary>
public class ParkPlace : MonoBehaviour
{
    public static Dictionary<int, ParkPlace> ParkPlaces = new Dictionary<int, ParkPlace>();

    private int _storyStepIndex;

    public int StoryStepIndex
    {
        get { return _storyStepIndex; }
        set
        {
            _storyStepIndex = value;
            ParkPlaces[value] = this;
        }
    }

    public static void ResetParkPlaceDictionary()
    {
        ParkPlaces.Clear();
    }
}
