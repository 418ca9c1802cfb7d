/*
 * Holds the mission definitions behind a static Instance set by the first Awake. Each Mission has
 * a type, a first target value and, for LoadFruit missions, the fruit to count, which defaults to
 * FruitType.Any.
 */
using UnityEngine;
using System;

public class MissionDatabase : MonoBehaviour {

    public Mission[] Missions;

    public static MissionDatabase Instance;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogError("Please remove additional instance of MissionDatabase");
        }
    }
}

[Serializable]
public class Mission
{
    public MissionType MissionType;

    [Header("Infinite Mission Settings")]
    public int FirstTarget;

    [Header("Only if LoadFruit")]
    public FruitType FruitType = FruitType.Any;
}
