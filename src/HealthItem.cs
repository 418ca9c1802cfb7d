/*
 * Adds one to the current health when the bonus is obtained.
 */
using UnityEngine;

public class HealthItem : Bonus
{
    protected override void Obtain(Collider catcher)
    {
        GameManager.Instance.CurrentHealth += 1;
    }
}
