using System;
using System.IO;
using System.Linq;
using GiveMeFive;
using GiveMeFive.Phone;
using Refractored.Xam.Settings;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One phone for all tests: a fresh settings file pointing at the stand-in server (started on a
    /// free loopback port), and the console head started on App.
    /// </summary>
    static class Stage
    {
        public static readonly string Url;
        public static readonly string LogPath = Path.GetTempFileName();
        public static readonly Head Head = new Head(TextWriter.Null);
        public static readonly Page FirstPage;

        static Stage()
        {
            string settings = Path.GetTempFileName();
            File.Delete(settings);
            Environment.SetEnvironmentVariable("GMF_SETTINGS_FILE", settings);
            var server = GiveMeFive.Server.StandInServer.Create("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"), LogPath);
            server.StartAsync().Wait();
            Url = server.Urls.Single();
            foreach (string key in new[] { "server_url_key", "platform_url_key", "data_api_url_key", "store_url_key" })
                CrossSettings.Current.AddOrUpdateValue(key, Url);
            CrossSettings.Current.AddOrUpdateValue("client_id_key", "tests");

            PlatformServices.Init();
            Do(Head.Start);
            FirstPage = Head.VisiblePage;
        }

        /// <summary>
        /// Runs the main loop until done() holds.
        /// </summary>
        public static void Run(Func<bool> done)
        {
            Assert.True(MainLoop.RunUntil(done, TimeSpan.FromSeconds(15), Head.Update), "timed out");
        }

        public static void Do(Action action)
        {
            bool done = false;
            MainLoop.Post(() => { action(); done = true; });
            Run(() => done);
        }

        public static void Type(params string[] commands)
        {
            foreach (string command in commands)
                Do(() => Head.Command(command));
        }

        /// <summary>
        /// Signs in on LoginPage when it shows, then goes back to the profile.
        /// </summary>
        public static void Home()
        {
            if (Head.VisiblePage is LoginPage)
                Type("s1021001", "five-5");
            Do(() => ((NavigationPage)App.Instance.MainPage).PopToRootAsync());
            Run(() => Head.VisiblePage is ProfilePage page && page.Content is TableView);
        }

        public static T Visible<T>() where T : Page
        {
            Run(() => Head.VisiblePage is T);
            return (T)Head.VisiblePage;
        }

        public static ListView Loaded(ContentPage page)
        {
            var list = (ListView)page.Content;
            Run(() => !list.IsRefreshing);
            return list;
        }

        /// <summary>
        /// Text and detail of each row, as the list's template makes them.
        /// </summary>
        public static string[] Rows(ListView list)
        {
            return list.TemplatedItems.Cast<TextCell>().Select(c => c.Text + "|" + c.Detail).ToArray();
        }

        public static string[] Cells(TableView table)
        {
            return table.Root.SelectMany(s => s).Cast<TextCell>().Select(c => c.Text).ToArray();
        }

        /// <summary>
        /// Runs the loop until the stand-in server has logged a line holding all the parts.
        /// </summary>
        public static void Logged(params string[] parts)
        {
            Run(() => File.ReadAllLines(LogPath).Any(l => parts.All(l.Contains)));
        }
    }
}
