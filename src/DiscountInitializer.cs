/*
 * On awake, spawns a DiscountManager copy when both profile flags hold, then self-destructs.
 */
using UnityEngine;

public class DiscountInitializer : MonoBehaviour
{
	public DiscountManager DiscountManager;

	private void Awake()
	{
		if (UserManager.Instance.userProfile.BasicLearnsCompleted && GameManager.Instance.NotPlayedYet)
			Instantiate(DiscountManager);

		// Runs in every case, so this initializer acts only once.
		Destroy(gameObject);
	}
}
