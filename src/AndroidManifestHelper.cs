/*
 * Loads a base manifest XML from the project's Plugins/Android folder into one in-memory
 * XmlDocument. Callers can append uses-permission, activity and meta-data elements or overwrite
 * the version attributes, and the result is written to AndroidManifest.xml in the same folder. The
 * constructor must run first, nothing reaches disk until Save, and each Save writes out the
 * current document. New elements carry no namespace, while their attributes use the android prefix
 * and namespace URI. The XPath lookups expect /manifest and /manifest/application in the base
 * file; if either is missing, SelectSingleNode returns null and the call throws.
 */
using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// 안드로이드 매니페스트를 간단하게 조작할수 있도록 해주는 도우미 클래스 (버전 1.0)
/// </summary>
public class AndroidManifestHelper
{
    public AndroidManifestHelper()
    {
        // With no resolver, external DTDs or entities referenced by the base file are not fetched
        // while loading.
        _doc.XmlResolver = null;
        _doc.Load(Application.dataPath + "/Plugins/Android/BaseAndroidManifest.xml");
    }

    public void Save()
    {
        // The output goes to a different file than the one loaded, so the base template stays
        // unchanged and every run starts from it again.
        _doc.Save(Application.dataPath + "/Plugins/Android/AndroidManifest.xml");
    }

    /// <summary>
    /// Field initializers run before the constructor body, so the document already exists when the
    /// constructor loads into it.
    /// </summary>
    XmlDocument _doc = new XmlDocument();

    /// <summary>
    /// 안드로이드 권한을 추가합니다
    /// </summary>    
    /// <param name="permission">권한 문자열</param>    
    public void AddUsesPermission(string permission)
    {
        XmlAttribute xmlAttribute = _doc.CreateAttribute("android", "name", "http://schemas.android.com/apk/res/android");
        xmlAttribute.Value = permission;

        XmlNode xmlNode = _doc.CreateNode(XmlNodeType.Element, "uses-permission", null);
        xmlNode.Attributes.Append(xmlAttribute);

        // Appended as the last child of the root with no duplicate check, so adding the same
        // permission twice yields two elements.
        _doc.SelectSingleNode("/manifest").AppendChild(xmlNode);
    }

    /// <summary>
    /// Sets the version name.
    /// </summary>
    /// <param name="versionName">Version name.</param>

    public void SetVersionName(string versionName)
    {
        // The indexer matches the qualified name as written in the base file; if that attribute is
        // absent it returns null and the assignment throws.
        _doc.SelectSingleNode("/manifest").Attributes["android:versionName"].Value = versionName;
    }

    /// <summary>
    /// Sets the android version code.
    /// https://developer.android.com/studio/publish/versioning.html
    /// </summary>
    /// <param name="versionCode">Version code.</param>
    public void SetVersionCode(int versionCode)
    {
        _doc.SelectSingleNode("/manifest").Attributes["android:versionCode"].Value = versionCode.ToString();
    }

    /// <summary>
    /// Adds the billing activity.
    /// </summary>
    /// <param name="androidName">Android name.</param>
    /// <param name="androidTheme">Android theme.</param>
    public void AddBillingActivity(string androidName, string androidTheme)
    {
        XmlAttribute attrAndroidName = _doc.CreateAttribute("android", "name", "http://schemas.android.com/apk/res/android");
        attrAndroidName.Value = androidName;

        XmlAttribute attrAndroidTheme = _doc.CreateAttribute("android", "theme", "http://schemas.android.com/apk/res/android");
        attrAndroidTheme.Value = androidTheme;

        XmlNode xmlNode = _doc.CreateNode(XmlNodeType.Element, "activity", null);
        xmlNode.Attributes.Append(attrAndroidName);
        xmlNode.Attributes.Append(attrAndroidTheme);

        // Activity and meta-data elements go under application, not under the root element.
        _doc.SelectSingleNode("/manifest/application").AppendChild(xmlNode);
    }

    public void AddMetaData(string androidName, string androidValue)
    {
        XmlAttribute attrAndroidName = _doc.CreateAttribute("android", "name", "http://schemas.android.com/apk/res/android");
        attrAndroidName.Value = androidName;

        XmlAttribute attrAndroidValue = _doc.CreateAttribute("android", "value", "http://schemas.android.com/apk/res/android");
        attrAndroidValue.Value = androidValue;

        XmlNode xmlNode = _doc.CreateNode(XmlNodeType.Element, "meta-data", null);
        xmlNode.Attributes.Append(attrAndroidName);
        xmlNode.Attributes.Append(attrAndroidValue);

        _doc.SelectSingleNode("/manifest/application").AppendChild(xmlNode);
    }
}
