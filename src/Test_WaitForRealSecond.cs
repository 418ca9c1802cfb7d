/*
 * Hides GameObject and sets timeScale to 0. Five real seconds later it shows GameObject again,
 * because WaitForSecondsRealtime ignores timeScale. timeScale stays at 0.
 */
using System.Collections;
using UnityEngine;

public class Test_WaitForRealSecond : MonoBehaviour
{
    public GameObject GameObject;

    private void Awake()
    {
        GameObject.SetActive(false);
        StartCoroutine(Test());
    }

    private IEnumerator Test()
    {
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(5);
        GameObject.SetActive(true);
    }
}
