// Example of PELBERIO.Droid: plays the device on the Android stand-in, starts the stand-in server
// for the store page, and prints what InfoService and CheckVersion give.
using System;
using System.IO;
using Android.Content;
using Android.Content.PM;
using PELBERIO.Droid;
using Refractored.Xam.Settings;

class Example
{
    static void Main()
    {
        // The settings file is chosen and any copy left by an earlier run deleted before
        // CrossSettings.Current is first reached below.
        string settings = Path.Combine(Path.GetTempPath(), "pelberio-example-settings.json");
        Environment.SetEnvironmentVariable("GMF_SETTINGS_FILE", settings);
        File.Delete(settings);

        // Port 0 lets the server take a free port, so the address actually bound is read back from
        // server.Urls; the data file is the one beside the example's binary, and null asks for no
        // log file.
        var server = GiveMeFive.Server.StandInServer.Create("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"), null);
        server.StartAsync().Wait();
        CrossSettings.Current.AddOrUpdateValue("store_url_key", string.Join("", server.Urls));

        // Each pass makes a new Context and Application.Context, so nothing from the first package
        // carries into the second; the server answers 404 for any id missing from the store object
        // of data.json.
        foreach (string package in new[] { "tw.edu.campus.givemefive", "tw.edu.campus.unlisted" })
        {
            // The device: one installed package, 1080 × 1920 pixels at density 3.
            Context context = Android.App.Application.Context = new Context { PackageName = package };
            // The stub's GetPackageInfo looks the name up in Installed, so the package must be
            // installed under the same name as PackageName.
            context.PackageManager.Installed[package] = new PackageInfo { VersionName = "1.1.0", VersionCode = 110 };
            context.ContentResolver.Secure[Android.Provider.Settings.Secure.AndroidId] = "9774d56d682e549c";
            // At density 3, these 1080 × 1920 pixels are 360 × 640 dp.
            context.Resources.DisplayMetrics.WidthPixels = 1080;
            context.Resources.DisplayMetrics.HeightPixels = 1920;
            context.Resources.DisplayMetrics.Density = 3f;

            var info = new InfoService();
            Console.WriteLine("DeviceId: " + info.DeviceId);
            Console.WriteLine("PackageName: " + info.PackageName);
            Console.WriteLine("AppVersionName: " + info.AppVersionName + ", AppVersionCode: " + info.AppVersionCode);
            Console.WriteLine("DeviceScreenWidth: " + info.DeviceScreenWidth + " dp, DeviceScreenHeight: " + info.DeviceScreenHeight + " dp");

            var check = new CheckVersion();
            Console.WriteLine("GetCurrentAppVersion: " + check.GetCurrentAppVersion());
            Console.WriteLine("GetLatestAppVersionFromOnlineStore: " + check.GetLatestAppVersionFromOnlineStore());
            Console.WriteLine("HaveNewerAppVersionFromOnlineStore: " + check.HaveNewerAppVersionFromOnlineStore());
            Console.WriteLine();
        }

        server.StopAsync().Wait();
    }
}
