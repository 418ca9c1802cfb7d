// Stand-in for the ScreenshotManager plugin: nothing is rendered, so a "screenshot" is a blank 1x1 PNG
// written at the end of the frame under persistentDataPath/<album>/.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    public static event Action<string> ScreenshotFinishedSaving;

    public static IEnumerator Save(string fileName, string albumName = "MyScreenshots", bool callback = false)
    {
        yield return new WaitForEndOfFrame();
        string dir = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, fileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".png");
        File.WriteAllBytes(path, new Texture2D(1, 1).EncodeToPNG());
        if (callback && ScreenshotFinishedSaving != null)
            ScreenshotFinishedSaving(path);
    }
}
