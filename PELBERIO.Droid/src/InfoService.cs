/*
 * Reads device and package details from the Android application context: the Android ID, package
 * name, installed version name and code, and screen size in density-independent pixels. Each
 * property queries the platform again on every access; nothing is cached between calls.
 */
using Android.OS;
using Android.App;
using Android.Net;
using Android.Content;
using Android.Runtime;
using Android.Content.PM;
using Android.Content.Res;

namespace PELBERIO.Droid
{
    public class InfoService : InfoServiceInterface
    {

        public InfoService()
        {

        }



        // Collect device info .
        public string DeviceId => Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

        // Collect device info .
        public string PackageName => Application.Context.PackageName;

        // Collect device info .
        public string AppVersionName
        {
            get
            {
                Context context = Application.Context;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;

            }
        }


        // Collect device info .
        public int AppVersionCode
        {
            get
            {
                Context context = Application.Context;
                // VersionCode is the integer build number, unlike the display string that
                // AppVersionName returns.
                return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;
            }

        }


        // Collect device info .
        public double DeviceScreenWidth
        {
            get
            {
                var displayMetrics = Application.Context.Resources.DisplayMetrics;
                // Dividing physical pixels by the density scale gives dp. For example, a
                // 1080-pixel-wide screen at density 2.75 yields about 392.7.
                double widthInDp = displayMetrics.WidthPixels / displayMetrics.Density;
                return widthInDp;
            }
        }

        // Collect device info .
        public double DeviceScreenHeight
        {
            get
            {
                var displayMetrics = Application.Context.Resources.DisplayMetrics;
                // This is the same pixel-to-dp conversion as the width, applied to the screen
                // height.
                double heightInDp = displayMetrics.HeightPixels / displayMetrics.Density;
                return heightInDp;
            }
        }
    }
}
