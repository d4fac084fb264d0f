using Android.Content;
using Android.Content.PM;
using PELBERIO.Droid;
using Xunit;

namespace Tests
{
    public class DroidTests
    {
        static void Device(string package, string version)
        {
            // A new Context on each call means no installed package or display metrics carry over
            // from an earlier test.
            Context context = Android.App.Application.Context = new Context { PackageName = package };
            context.PackageManager.Installed[package] = new PackageInfo { VersionName = version, VersionCode = 100 };
            context.Resources.DisplayMetrics.WidthPixels = 1080;
            context.Resources.DisplayMetrics.HeightPixels = 1920;
            context.Resources.DisplayMetrics.Density = 3f;
        }

        [Fact]
        public void InfoServiceGivesTheScreenInDp()
        {
            Device("tw.edu.campus.givemefive", "1.1.0");
            var info = new InfoService();
            // Pixels divided by density: 1080 / 3 = 360 and 1920 / 3 = 640.
            Assert.Equal(360, info.DeviceScreenWidth);
            Assert.Equal(640, info.DeviceScreenHeight);
        }

        [Theory]
        [InlineData("1.1.0", true)]
        [InlineData("1.2.0", false)]
        [InlineData("1.3.0", false)]
        public void CheckVersionComparesWithTheStorePage(string installed, bool newer)
        {
            Assert.NotNull(Stage.Url);
            Device("tw.edu.campus.givemefive", installed);
            // The store gives 1.2.0 for this package, so only the older install, 1.1.0, reports a
            // newer version; the equal 1.2.0 and the higher 1.3.0 do not.
            Assert.Equal("1.2.0", new CheckVersion().GetLatestAppVersionFromOnlineStore());
            Assert.Equal(newer, new CheckVersion().HaveNewerAppVersionFromOnlineStore());
        }

        [Fact]
        public void CheckVersionGivesZeroWhenTheStoreHasNoPage()
        {
            Assert.NotNull(Stage.Url);
            Device("tw.edu.campus.unlisted", "1.0.0");
            // A package the store has no page for gives "0.0", and so no newer version.
            Assert.Equal("0.0", new CheckVersion().GetLatestAppVersionFromOnlineStore());
            Assert.False(new CheckVersion().HaveNewerAppVersionFromOnlineStore());
        }
    }
}
