using UnityEngine;

/// <summary>
/// The object that the Invoker's delayed calls run on.
/// </summary>
public class InvokerAgent : MonoBehaviour
{
}
