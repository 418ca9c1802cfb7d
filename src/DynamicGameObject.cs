/*
 * Lets a DynamicGameObject convert implicitly to a GameObject by loading it synchronously from
 * Address.
 */
using UnityEngine;

[System.Serializable]
public class DynamicGameObject : DynamicResource<GameObject>
{
    public static implicit operator GameObject(DynamicGameObject go)
    {
        return go.Load();
    }
}
