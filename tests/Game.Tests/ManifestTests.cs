/*
 * Checks that AndroidManifestHelper adds a permission, the version name and code, a billing
 * activity and a meta-data entry, and that Save writes them to Plugins/Android/AndroidManifest.xml
 * under Application.dataPath. The saved file is read back with XmlDocument and checked through
 * XPath.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ManifestTests
    {
        [Fact]
        public void TheBaseManifestIsEditedIntoTheAndroidManifest()
        {
            AndroidManifestHelper manifest = new AndroidManifestHelper();
            manifest.AddUsesPermission("android.permission.INTERNET");
            manifest.SetVersionName("2.3");
            manifest.SetVersionCode(23);
            manifest.AddBillingActivity("com.example.BillingActivity", "@android:style/Theme.Translucent");
            manifest.AddMetaData("billing.service", "bazaar.BazaarIabService");
            manifest.Save();

            XmlDocument saved = new XmlDocument();
            saved.Load(Path.Combine(Application.dataPath, "Plugins/Android/AndroidManifest.xml"));
            XmlNamespaceManager ns = new XmlNamespaceManager(saved.NameTable);
            // XPath can only match the android:-prefixed attributes once this prefix is registered
            // with the namespace manager.
            ns.AddNamespace("android", "http://schemas.android.com/apk/res/android");
            XmlNode root = saved.SelectSingleNode("/manifest");
            // The root's attributes are looked up by qualified name, so no namespace manager is
            // needed here. The int 23 passed to SetVersionCode is read back as the text "23".
            Assert.Equal("2.3", root.Attributes["android:versionName"].Value);
            Assert.Equal("23", root.Attributes["android:versionCode"].Value);
            Assert.NotNull(saved.SelectSingleNode("/manifest/uses-permission[@android:name='android.permission.INTERNET']", ns));
            Assert.NotNull(saved.SelectSingleNode("/manifest/application/activity[@android:name='com.example.BillingActivity' and @android:theme='@android:style/Theme.Translucent']", ns));
            Assert.NotNull(saved.SelectSingleNode("/manifest/application/meta-data[@android:name='billing.service' and @android:value='bazaar.BazaarIabService']", ns));
        }
    }
}
