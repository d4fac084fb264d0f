using GiveMeFive;
using PELBERIO.UserData;
using Xamarin.Forms;
using Xunit;
using Settings = GiveMeFive.Helpers.Settings;

namespace Tests
{
    public class AppTests
    {
        [Fact]
        public void WithoutAStoredTokenTheAppStartsOnLoginPageAndSignInShowsTheProfile()
        {
            // FirstPage is taken in Stage's static constructor right after Head.Start, before any
            // test signs in, when the settings file is new and holds no token.
            Assert.IsType<LoginPage>(Stage.FirstPage);

            Stage.Home();

            var profile = (ProfilePage)Stage.Head.VisiblePage;
            Assert.Empty(App.Instance.MainPage.Navigation.ModalStack);
            // These are the cells for the account that Stage.Home types in, s1021001.
            Assert.Equal(new[] { "主題", "名字：王小明", "學號：s1021001", "登出" }, Stage.Cells((TableView)profile.Content));
        }

        [Fact]
        public void LogoutAsksAndOnlyConfirmClearsTheToken()
        {
            Stage.Home();

            // Command "4" brings up the confirmation alert checked on the next line.
            Stage.Type("4");
            Assert.Equal("請問確定要登出嗎？", Stage.Head.Alert.Message);
            // Answering "2" closes the alert and keeps the stored token.
            Stage.Type("2");
            Assert.NotEmpty(Settings.AccessToken);

            // Opening the alert again and answering "1" is what signs out and empties the token
            // and the cached user.
            Stage.Type("4", "1");
            Stage.Visible<LoginPage>();
            Assert.False(App.Instance.IsAuthenticated);
            Assert.Empty(Settings.AccessToken);
            Assert.Empty(Basic.UserName);

            // Signing in again leaves the app signed in for the tests that follow.
            Stage.Home();
            Assert.Equal("王小明", Basic.UserName);
        }

        [Fact]
        public void SaveTokenStoresItFillsBasicAndAnnouncesIt()
        {
            Stage.Home();
            string token = Settings.AccessToken;
            // With Basic emptied, the values asserted below can only have been filled in by
            // SaveToken.
            Basic.CleanUp();
            int announced = 0;
            // This counts App's "Authenticated" messages; it is unsubscribed right after the call
            // so later tests don't bump the counter.
            MessagingCenter.Subscribe<App>(this, "Authenticated", app => announced++);

            Stage.Do(() => App.Instance.SaveToken(token));
            MessagingCenter.Unsubscribe<App>(this, "Authenticated");

            Assert.Equal(token, Settings.AccessToken);
            Assert.Equal(new[] { "應用外語系", "王小明", "s1021001" }, new[] { Basic.UserDept, Basic.UserName, Basic.UserAccount });
            Assert.Equal(1, announced);

            // A token that the service refuses leaves the cached user as it was.
            Settings.AccessToken = "refused";
            Basic.Check();
            Assert.Equal("王小明", Basic.UserName);
            // Putting the good token back keeps later tests signed in.
            Stage.Do(() => App.Instance.SaveToken(token));
        }

        [Fact]
        public void PageEventsAreLoggedWithTheSignedInAccount()
        {
            Stage.Home();
            Stage.Type("1");
            // Logged waits until one server log line holds both parts; the escaped quotes match
            // the JSON text as it is written.
            Stage.Logged("\"app_event\":\"Touch \\\"主題\\\" Button\"", "\"UserAccount\":\"s1021001\"");
        }

    }
}
