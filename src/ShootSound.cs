/*
 * Plays one random clip on Awake and destroys its object after one second, whatever the clip's
 * length.
 */
using UnityEngine;

public class ShootSound : MonoBehaviour
{

    public AudioClip[] clips;

    public AudioSource source;
    public float HideDelay = 0.1f;

    private void Awake()
    {

        source.clip = clips[Random.Range(0, clips.Length)];
        source.Play();

        Destroy(gameObject, 1f);
    }

}
