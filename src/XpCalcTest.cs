using UnityEngine;

public class XpCalcTest : MonoBehaviour
{

	/// <summary>
	/// Logs the total of the max XP for levels 1 to 9.
	/// </summary>
	void Start ()
	{
                var a = 0f;
                for (int i = 1; i < 10; i++)
                {
                    a += ExperienceCalculator.GetMaxXpOfLevel(i);
                }
                Debug.Log(a);
	}
}
