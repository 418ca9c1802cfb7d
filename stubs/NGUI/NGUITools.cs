// Stand-in for NGUI (UI toolkit, not shipped): NGUITools, NGUIMath, BetterList and Localization.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static void DestroyChildren(this Transform t)
    {
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }
}

public static class NGUIMath
{
    // Projects a world point seen by worldCam onto uiCam's plane, in the space of relativeTo's parent.
    public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
    {
        worldPos = uiCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(worldPos));
        if (relativeTo == null || relativeTo.parent == null) return worldPos;
        return relativeTo.parent.InverseTransformPoint(worldPos);
    }

    // Puts trans over the point where worldPos shows on screen.
    public static void OverlayPosition(Transform trans, Vector3 worldPos, Camera worldCam, Camera myCam)
    {
        worldPos = myCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(worldPos));
        Transform parent = trans.parent;
        trans.localPosition = parent != null ? parent.InverseTransformPoint(worldPos) : worldPos;
    }
}

public class BetterList<T>
{
    public T[] buffer = new T[8];
    public int size;

    public T this[int i] { get { return buffer[i]; } }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public bool Remove(T item)
    {
        EqualityComparer<T> cmp = EqualityComparer<T>.Default;
        for (int i = 0; i < size; i++)
        {
            if (!cmp.Equals(buffer[i], item)) continue;
            --size;
            System.Array.Copy(buffer, i + 1, buffer, i, size - i);
            buffer[size] = default(T);
            return true;
        }
        return false;
    }

    public void Clear()
    {
        System.Array.Clear(buffer, 0, size);
        size = 0;
    }
}

// No text data ships with the game's scripts, so Get answers the key itself.
public static class Localization
{
    static string mLanguage;

    // The chosen language is kept in PlayerPrefs; setting it sends OnLocalize to every live object.
    public static string language
    {
        get
        {
            if (mLanguage == null) mLanguage = PlayerPrefs.GetString("Language", "English");
            return mLanguage;
        }
        set
        {
            if (language == value) return;
            mLanguage = value;
            PlayerPrefs.SetString("Language", value);
            HashSet<Transform> roots = new HashSet<Transform>();
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
                if (mb != null) roots.Add(mb.transform.root);
            foreach (Transform root in roots)
                if (root != null) root.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        }
    }

    public static string Get(string key) { return key; }
}
