/*
 * Builds a row of buildings whose lengths add up to at least a requested length, drawing from the
 * scene's BuildingDatabase list through a static entry point. GenerateBuildings finds the instance
 * on first use, then repeatedly asks GetRandomIndexFromDatabase for an index. That method keeps
 * the last two picks on the instance, so the no-repeat memory carries over between separate
 * GenerateBuildings calls. When a required type is given, one copy of the first entry of that type
 * is inserted once the running length reaches the requested position, and that copy is flagged as
 * the goal park place.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingDatabase : MonoBehaviour {

    public static BuildingDatabase instance;
    
    public List<BuildingObject> BuildingList = new List<BuildingObject>();

    /// <summary>
    /// Ring buffer of the last two picked indexes; -1 matches no valid index, so the first two
    /// picks are unrestricted.
    /// </summary>
    private int[] LastBuildingIndexes = new int[] {-1, -1};
    /// <summary>
    /// Slot last written in LastBuildingIndexes; it starts at -1 so the first write goes to slot 0,
    /// then 1, 0, 1 and so on.
    /// </summary>
    private int CurrentLastIndexPos = -1;

    public static List<BuildingObject> GenerateBuildings(int Len, BuildingType MustType = BuildingType.All, int MustTypePosition = 0)
    {
        if (!instance)
        {
            instance = FindObjectOfType<BuildingDatabase>();
        }

        List<BuildingObject> buildings = new List<BuildingObject>();
        int len = 0;
        if (instance.BuildingList.Count > 0)
        {
            // The loop ends only once the summed length reaches Len; a pick too long for the
            // remaining space is dropped and another is drawn.
            while (true)
            {
                
                if (MustType == BuildingType.All)
                {
                    int rndBld = instance.GetRandomIndexFromDatabase(instance);
                    if (Len - len >= instance.BuildingList[rndBld].BuildingLength)
                    {
                        buildings.Add(instance.BuildingList[rndBld]);
                        len += instance.BuildingList[rndBld].BuildingLength;
                    }
                }
                else
                {
                    BuildingObject mustBld = instance.BuildingList.Find((BuildingObject bld) => bld.Type == MustType);
                    if (len >= MustTypePosition)
                    {
                        mustBld = new BuildingObject { Type = mustBld.Type, BuildingLength = mustBld.BuildingLength };
                        buildings.Add(mustBld);
                        // The flag is set on a copy, so the shared database entry stays unmarked
                        // for later calls.
                        mustBld.GoalParkPlaceHere = true;
                        len += mustBld.BuildingLength;
                        // Switching to All makes every remaining pick random, so the required
                        // building is added only once.
                        MustType = BuildingType.All;
                    }
                    else
                    {
                        int rndBld = instance.GetRandomIndexFromDatabase(instance);
                        if (Len - len >= instance.BuildingList[rndBld].BuildingLength)
                        {
                            // Fillers placed before the required building must leave room for it.
                            // With Len 10, fillers of length 3, a required length of 2 and
                            // MustTypePosition 5, fillers bring len to 3 and then 6, the required
                            // copy is added at 6 to make 8, and the rest is filled by random
                            // picks.
                            if (Len - (len + instance.BuildingList[rndBld].BuildingLength) >= mustBld.BuildingLength)
                            {
                                buildings.Add(instance.BuildingList[rndBld]);
                                len += instance.BuildingList[rndBld].BuildingLength;
                            }
                            else
                            {
                                // A filler that would leave no room moves the required position to
                                // the current length, so the next pass places the required
                                // building here.
                                MustTypePosition = len;
                            }
                        }
                    }                    
                }

                if (len >= Len)
                {
                    break;
                }
            }
        }

        return buildings;
    }

    /// <summary>
    /// Re-rolls until the index differs from the last two picks, so the same building never shows
    /// up within three picks in a row. With two or fewer buildings in the list any pick is taken.
    /// </summary>
    private int GetRandomIndexFromDatabase(BuildingDatabase DatabaseInstance)
    {
        int index = -1;

        bool isSucceed = false;
        while (!isSucceed)
        {
            isSucceed = true;
            index = Random.Range(0, DatabaseInstance.BuildingList.Count);

            foreach (var i in LastBuildingIndexes)
            {
                if (index == i && DatabaseInstance.BuildingList.Count > LastBuildingIndexes.Length)
                {
                    isSucceed = false;
                    break;
                }
            }
        }



        CurrentLastIndexPos++;

        if (CurrentLastIndexPos > LastBuildingIndexes.Length - 1)
        {
            CurrentLastIndexPos = 0;
        }

        LastBuildingIndexes[CurrentLastIndexPos] = index;

        return index;
    }
    
}
