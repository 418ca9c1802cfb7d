/*
 * Trigger on each track that asks SeamlessTrackCreator for the next track when the player enters
 * it. The static indices let a mover fire only if it is newer than the last one that fired.
 */
using UnityEngine;

public class SeamlessMover : MonoBehaviour
{
    public static int LastMoverIndex = -1;

    public static int LastIndex = -1;
    int _index;

    void Start()
    {
        if (GameManager.Instance.GameMode == GameMode.Career)
        {
            Destroy(gameObject);
        }
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

    }

    public void Init()
    {
        // LastIndex is shared, so movers are numbered 0, 1, 2 in the order their tracks are
        // initialised.
        ++LastIndex;
        _index = LastIndex;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && LastMoverIndex < _index)
        {
            SeamlessTrackCreator.Instance.NextTrack();
            LastMoverIndex = _index;
        }
    }
}
