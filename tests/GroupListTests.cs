using System.Net;
using System.Net.Sockets;
using GiveMeFive;
using Refractored.Xam.Settings;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class GroupListTests
    {
        /// <summary>
        /// Stage.Home makes the same cast; tests push extra pages straight onto this root.
        /// </summary>
        static NavigationPage Navigation => (NavigationPage)App.Instance.MainPage;

        [Fact]
        public void TopicGroupsListOnlyGroupsByNameAndReloadOnAPull()
        {
            Stage.Home();
            Stage.Type("1");
            ListView list = Stage.Loaded(Stage.Visible<GMF_GroupListPage2>());
            // Group rows have no detail, which is why each ends in a bare bar.
            Assert.Equal(new[] { "日常對話|", "校園生活|" }, Stage.Rows(list));

            // Keeping the first source lets the test show that a pull replaces the source instead
            // of reusing it.
            object first = list.ItemsSource;
            Stage.Type("refresh");
            // IsRefreshing is set as soon as the pull starts. Loaded then waits for it to clear
            // once the reply arrives.
            Assert.True(list.IsRefreshing);
            Stage.Loaded((ContentPage)Stage.Head.VisiblePage);
            Assert.NotSame(first, list.ItemsSource);
            Assert.Equal(2, Stage.Rows(list).Length);
        }

        [Fact]
        public void AGroupListsItsLessonsAndALessonOpensItsTabs()
        {
            Stage.Home();
            Stage.Type("1");
            Stage.Loaded(Stage.Visible<GMF_GroupListPage2>());
            Stage.Type("1");
            ListView lessons = Stage.Loaded(Stage.Visible<GMF_ContentListPage2>());
            // The lesson list takes its title from the group row that opened it.
            Assert.Equal("日常對話", Stage.Head.VisiblePage.Title);
            Assert.Equal(new[] { "Greeting 打招呼|Meeting a classmate 遇見同學", "Saying goodbye 道別|After class 下課後" }, Stage.Rows(lessons));

            Stage.Type("1");
            TabbedPage lesson = Stage.Visible<TabbedPage>();
            Assert.Equal("Greeting 打招呼", lesson.Title);
            // The TabbedPage takes its title from the lesson row's text and has a dialogue tab and
            // an explanations tab.
            Assert.Equal(new[] { "對話", "解釋" }, new[] { lesson.Children[0].Title, lesson.Children[1].Title });
        }

        [Fact]
        public void FailingRepliesAreShownInAnAlert()
        {
            Stage.Home();
            // Paths under /down answer NotFound, and that status name shows up in the alert
            // message.
            CrossSettings.Current.AddOrUpdateValue("server_url_key", Stage.Url + "/down");
            try
            {
                Stage.Type("1");
                Stage.Run(() => Stage.Head.Alert != null);
                Assert.Equal("Get Fail: NotFound", Stage.Head.Alert.Message);
                Stage.Type("1");
                // After the alert is answered, the failed load must still have ended its refresh.
                Assert.False(((ListView)Stage.Visible<GMF_GroupListPage2>().Content).IsRefreshing);
            }
            finally
            {
                CrossSettings.Current.AddOrUpdateValue("server_url_key", Stage.Url);
            }

            // A reply that is not a list of lessons.
            Stage.Do(() => Navigation.PushAsync(new GMF_ContentListPage2("壞資料", Stage.Url + "/api/Item/100")));
            Stage.Run(() => Stage.Head.Alert != null);
            Assert.Equal("伺服器傳輸錯誤", Stage.Head.Alert.Title);
            Stage.Type("1");
            Assert.False(((ListView)Stage.Visible<GMF_ContentListPage2>().Content).IsRefreshing);

            Stage.Do(() => Navigation.PushAsync(new GMF_ContentListPage2("沒有", Stage.Url + "/down")));
            Stage.Run(() => Stage.Head.Alert != null);
            Assert.Equal("Get Fail: NotFound", Stage.Head.Alert.Message);
            // The alert is answered so the next test does not start with it still open.
            Stage.Type("1");
        }

        [Fact]
        public void OlderPlatformListsGroupsThenEachContentWithEachExplanation()
        {
            Stage.Home();
            // The older group page is pushed straight onto the navigation stack.
            Stage.Do(() => Navigation.PushAsync(new GMF_GroupListPage()));
            ListView groups = Stage.Loaded(Stage.Visible<GMF_GroupListPage>());
            // Here the detail holds each group's number.
            Assert.Equal(new[] { "Warm-up|100", "Review|101" }, Stage.Rows(groups));

            Stage.Type("1");
            ListView contents = Stage.Loaded(Stage.Visible<GMF_ContentListPage>());
            // There is one row per explanation, so content 1, which has two explanations, shows up
            // twice.
            Assert.Equal(new[]
            {
                "1. Greeting\nGood morning, teacher!|早安，老師！",
                "1. Greeting\nGood morning, teacher!|a polite greeting",
                "2. Thanks\nThank you very much.|非常謝謝你。"
            }, Stage.Rows(contents));

            Stage.Type("3");
            // The third row opens content "2. Thanks", and its page title drops the number prefix.
            Assert.Equal("Thanks", Stage.Visible<GMF_ContentViewPage>().Title);
        }

        [Fact]
        public void AServerThatIsDownEndsEachRefreshAndTheAppGoesOn()
        {
            Stage.Home();
            // Binding to port 0 gets a free port, and stopping the listener leaves nothing there,
            // so connections to this URL are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string down = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            CrossSettings.Current.AddOrUpdateValue("server_url_key", down);
            // The platform URL is changed as well, so the log post described below fails too.
            CrossSettings.Current.AddOrUpdateValue("platform_url_key", down);
            try
            {
                // Touching 主題 also posts its log entry to the server that is down.
                Stage.Type("1");
                Stage.Run(() => Stage.Head.Alert != null);
                // A refused connection gives the transfer-error title, not the Get Fail message a
                // NotFound reply gives.
                Assert.Equal("伺服器傳輸錯誤", Stage.Head.Alert.Title);
                Stage.Type("1");
                Assert.False(((ListView)Stage.Visible<GMF_GroupListPage2>().Content).IsRefreshing);

                Stage.Do(() => Navigation.PushAsync(new GMF_ContentListPage2("沒有", down)));
                Stage.Run(() => Stage.Head.Alert != null);
                Stage.Type("1");
                Assert.False(((ListView)Stage.Visible<GMF_ContentListPage2>().Content).IsRefreshing);

                Stage.Do(() => Navigation.PushAsync(new GMF_GroupListPage()));
                // When its fetch fails, the older group page leaves ItemsSource null instead of
                // raising an alert.
                Assert.Null(Stage.Loaded(Stage.Visible<GMF_GroupListPage>()).ItemsSource);
            }
            finally
            {
                CrossSettings.Current.AddOrUpdateValue("server_url_key", Stage.Url);
                CrossSettings.Current.AddOrUpdateValue("platform_url_key", Stage.Url);
            }

            // A reply that is not a list of contents.
            Stage.Do(() => Navigation.PushAsync(new GMF_ContentListPage("壞資料", Stage.Url + "/api/Item/100")));
            // The older content list also leaves ItemsSource null when the reply cannot be parsed.
            Assert.Null(Stage.Loaded(Stage.Visible<GMF_ContentListPage>()).ItemsSource);
        }

        [Fact]
        public void GroupCellShowsTheNameAndItsButtonAlertsFromThePage()
        {
            Stage.Home();
            // Using GroupCell as the template of a plain list tests it apart from the page it
            // normally sits on.
            var list = new ListView { ItemTemplate = new DataTemplate(typeof(GroupCell)), ItemsSource = new[] { new GMF_GroupModel { name = "Warm-up" } } };
            Stage.Do(() => Navigation.PushAsync(new ContentPage { Content = list }));
            Stage.Visible<ContentPage>();

            var row = (StackLayout)((ViewCell)list.TemplatedItems[0]).View;
            Assert.Equal("Warm-up", ((Label)((StackLayout)row.Children[0]).Children[0]).Text);
            // SendClicked fires the button just as a tap would.
            Stage.Do(() => ((IButtonController)row.Children[1]).SendClicked());
            Assert.Equal("Clicked", Stage.Head.Alert.Title);
            // The message carries the type name of the row's bound item.
            Assert.Equal("GiveMeFive.GMF_GroupModel button was clicked", Stage.Head.Alert.Message);
            // The alert is answered so the next test starts without it.
            Stage.Type("1");
        }
    }
}
