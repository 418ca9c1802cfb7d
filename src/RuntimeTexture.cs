/*
 * ScriptableObject asset that holds raw image data as a serialized byte array.
 */
using System;
using UnityEngine;

[Serializable]
public class RuntimeTexture : ScriptableObject
{
    public byte[] ImageBytes;
}
