/*
 * Relays trigger entries and exits of colliders tagged Goods to FruitBoxFound and
 * FruitBoxRejected. It passes each collider's FruitBox component, which is null when the collider
 * has none.
 */
using System;
using UnityEngine;

public class FruitBoxFinder : MonoBehaviour
{
    public Action<FruitBox> FruitBoxFound = a => { };
    public Action<FruitBox> FruitBoxRejected = a => { };

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Goods"))
        {
            FruitBoxFound.Invoke(col.GetComponent<FruitBox>());
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Goods"))
        {
            FruitBoxRejected.Invoke(col.GetComponent<FruitBox>());
        }
    }
}
