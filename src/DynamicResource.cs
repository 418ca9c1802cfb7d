/*
 * Wraps a Resources path so an asset is loaded on demand rather than referenced directly. Load
 * calls Resources.Load synchronously, while async loading, unloading and stopping go through a
 * hidden DynamicResourceAgent. Each of these creates the agent lazily and keeps it across scene
 * loads. Because the field is static in a generic class, each asset type T gets its own agent
 * object.
 */
using System;
using UnityEngine;

[Serializable]
public class DynamicResource<T> where T : UnityEngine.Object
{
    public string name;
    [SerializeField]
    private T Obj;
    [SerializeField]
    public string Address;

    protected static DynamicResourceAgent agent;

    public virtual T Load()
    {
        return Resources.Load<T>(Address);
    }

    public virtual Coroutine LoadAsync(Action<T> OnLoaded)
    {
        if (agent == null)
        {
            SetUpAgent();
        }

        return agent.LoadAsync<T>(Address, OnLoaded);
    }

    public static void UnloadUnusedAssets()
    {

        if (agent == null)
        {
            SetUpAgent();
        }

        agent.UnloadAssets();

    }

    public static void StopLoading(Coroutine coroutine)
    {
        if (agent == null)
        {
            SetUpAgent();
        }

        agent.StopLoading(coroutine);
    }

    protected static void SetUpAgent()
    {
        // This guard stops a second call from creating another agent GameObject for the same T.
        if (agent != null) return;

        var go = new GameObject("DynamicResourceAgent");
        agent = go.AddComponent<DynamicResourceAgent>();
        GameObject.DontDestroyOnLoad(go);
    }

    public override bool Equals(object obj)
    {
        if (obj is DynamicResource<T>)
        {
            var dynamicResource = (obj as DynamicResource<T>);
            // Wrappers of the same T count as equal when their Address strings match, regardless
            // of name or Obj.
            return Address.Equals(dynamicResource.Address);
        }
        return base.Equals(obj);
    }
}
