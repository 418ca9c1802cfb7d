/*
 * Hands the gem's Value to ItemMaster as an int.
 */
using UnityEngine;

public class Gem : Bonus
{
    public safeInt Value = 1;

    protected override void Obtain(Collider catcher)
    {
        ItemMaster.GiveGem((int)Value);
    }
}
