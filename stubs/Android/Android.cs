// Stand-in for the Android device (Mono.Android), which this machine can neither build nor run:
// only the members that PELBERIO.Droid calls, compiled into its project. The device's values are
// set by whoever plays the device (the example, the tests).
using System.Collections.Generic;

namespace Android.OS { }

namespace Android.Net { }

namespace Android.Runtime { }

namespace Android.App
{
    public static class Application
    {
        public static Android.Content.Context Context { get; set; } = new Android.Content.Context();
    }
}

namespace Android.Content
{
    public class Context
    {
        public string PackageName { get; set; }

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Res.Resources Resources { get; } = new Res.Resources();
    }

    public class ContentResolver
    {
        /// <summary>
        /// Values read through Android.Provider.Settings.Secure.
        /// </summary>
        public Dictionary<string, string> Secure { get; } = new Dictionary<string, string>();
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
        /// <summary>
        /// Installed packages by name.
        /// </summary>
        public Dictionary<string, PackageInfo> Installed { get; } = new Dictionary<string, PackageInfo>();

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return Installed[packageName];
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }

        public int VersionCode { get; set; }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; } = 1f;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                string value;
                return resolver.Secure.TryGetValue(name, out value) ? value : null;
            }
        }
    }
}
