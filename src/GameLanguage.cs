/*
 * Sets the game's localization language to Farsi when the component starts.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameLanguage : MonoBehaviour
{
    void Start()
    {
        SetLanguage();
    }

    public void SetLanguage()
    {
        // Any exception from the Java locale calls is swallowed, so the language assignment below
        // always runs.
        try
        {
            AndroidJavaClass javaLangClass = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject theLang = javaLangClass.CallStatic<AndroidJavaObject>("getDefault");
            string lang = theLang.Call<string>("getLanguage");
        }
        catch (Exception)
        {
        }
        Localization.language = "Farsi"; // تنظیم زبان بازی به پارسی
    }
}
