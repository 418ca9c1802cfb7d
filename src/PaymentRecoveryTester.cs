/*
 * An empty MonoBehaviour: it declares no fields or methods, so adding it to an object changes
 * nothing.
 */
using UnityEngine;
using Soomla.Store;

public class PaymentRecoveryTester : MonoBehaviour
{
}
