/*
 * Shakes the player's camera by ShakeScale when a Player-tagged collider hits this object.
 * CommitShake can also be called directly.
 */
using UnityEngine;

public class OnCollideShakeCamera : MonoBehaviour
{
    public float ShakeScale = 1;

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.tag == "Player")
        {
            CommitShake(col.collider.GetComponent<PlayerCar>());
        }
    }

    public void CommitShake(PlayerCar player)
    {
        if (player != null)
        {
            player.ShakeCamera(ShakeScale);
        }
    }
}
