/*
 * Abstract component whose subclasses report whether the promotion was purchased.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Promotion : MonoBehaviour {
    public abstract bool IsPurchased();
}
