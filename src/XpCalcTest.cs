/*
 * On Start, logs the sum of GetMaxXpOfLevel for levels 1 to 9; the loop stops before 10.
 */
using UnityEngine;

public class XpCalcTest : MonoBehaviour
{

	void Start ()
	{
                var totalXp = 0f;
                for (int i = 1; i < 10; i++)
                {
                    totalXp += ExperienceCalculator.GetMaxXpOfLevel(i);
                }
                Debug.Log(totalXp);
	}
}
