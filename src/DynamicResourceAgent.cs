/*
 * Loads Resources assets asynchronously in coroutines run on this behaviour and hands each result
 * to a callback. The returned Coroutine can be passed to StopLoading. A texture load reads a
 * RuntimeTexture asset, decodes its ImageBytes into a new Texture2D and compresses it before the
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class DynamicResourceAgent : MonoBehaviour
{
    public void StopLoading(Coroutine coroutine)
    {
        StopCoroutine(coroutine);
    }

    public void UnloadAssets()
    {
        StartCoroutine(Unload());
    }

    public Coroutine LoadAsync<T>(string path, Action<T> OnLoaded) where T : UnityEngine.Object
    {
        return StartCoroutine(Loading<T>(path, OnLoaded));
    }

    public Coroutine LoadAsyncTexture(string path, Action<Texture2D> OnLoaded)
    {
        return StartCoroutine(LoadingTexture(path, OnLoaded));
    }
    
    IEnumerator Loading<T>(string path, Action<T> OnLoaded) where T : UnityEngine.Object
    {
        var req = Resources.LoadAsync<T>(path);
        yield return req;
        // The cast yields null when no asset exists at the path or it is not a T, and the callback
        // still runs with that value.
        var asset = req.asset as T;
        OnLoaded(asset);
    }

    IEnumerator LoadingTexture(string path, Action<Texture2D> OnLoaded)
    {
        var req = Resources.LoadAsync<RuntimeTexture>(path);
        yield return req;
        var asset = req.asset as RuntimeTexture;

        var tex = new Texture2D(1,1);
        tex.LoadImage(asset.ImageBytes);
        tex.Compress(false);
        OnLoaded(tex);
    }

    IEnumerator Unload()
    {
        yield return Resources.UnloadUnusedAssets();
    }
}
