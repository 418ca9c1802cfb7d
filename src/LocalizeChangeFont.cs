/*
 * Sets the UILabel's bitmap font to the Farsi font when the current language is "Farsi" and to the
 * English font otherwise, on awake, enable and language change.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[DisallowMultipleComponent]
public class LocalizeChangeFont : MonoBehaviour
{
    private void Awake()
    {
        OnLocalize();
    }

    private void OnEnable()
    {
        OnLocalize();
    }

    void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        label.bitmapFont = Localization.language == "Farsi" ? FontHolder.Instance.FarsiFont : FontHolder.Instance.EnglishFont;
    }
}
