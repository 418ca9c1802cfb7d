/*
 * Exposes experience with a read-only Level of experience / 750 using integer division, so 1499
 * gives 1.
 */
using UnityEngine;

public class Test_CustomeInspector : MonoBehaviour
{
    public int experience;

    public int Level
    {
        get
        {
            return experience/750;
        }
    }
}
