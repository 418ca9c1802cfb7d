/*
 * A marker for classes and structs that carries no data; BlazerAndFj40Promotion wears it.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class RecoveryAttribute:Attribute
{
}
