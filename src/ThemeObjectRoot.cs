using UnityEngine;

/// <summary>
/// این کامپوننت میدونه کی باید فعال و کی باید غیرفعال بشه
/// </summary>
public class ThemeObjectRoot : MonoBehaviour
{
    public GameThemeManager.Theme RelatedTheme;

	void Awake ()
    {
        gameObject.SetActive(GameThemeManager.Instance.CurrentTheme == RelatedTheme);
	}

}
