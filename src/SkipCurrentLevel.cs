/*
 * Removes its own game object on wake unless the game mode is Career.
 */
using UnityEngine;


public class SkipCurrentLevel : MonoBehaviour
{
    void Awake()
    {
        if (GameManager.Instance.GameMode != GameMode.Career)
        {
            Destroy(gameObject);
            return;
        }
    }
}
