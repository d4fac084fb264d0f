// Stand-in for the phone itself: a console head that starts GiveMeFive, draws the visible page as
// text, sends Appearing and Disappearing, takes taps, pulls, tabs, back, sleep and resume from
// standard input, shows alerts, and does the campus sign-in for LoginPage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GiveMeFive.Phone
{
    public class Head
    {
        readonly TextWriter _Out;
        readonly Queue<AlertArguments> _Alerts = new Queue<AlertArguments>();
        readonly List<Action> _Taps = new List<Action>();
        App _App;
        Page _Visible;
        string _Shown;
        string _Account;
        bool _SigningIn;
        bool _Quitting;

        public Head(TextWriter output)
        {
            _Out = output;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => _Alerts.Enqueue(alert));
        }

        public bool Ended { get; private set; }

        /// <summary>
        /// The alert waiting for an answer, if any.
        /// </summary>
        public AlertArguments Alert => _Alerts.Count > 0 ? _Alerts.Peek() : null;

        public static void Main(string[] args)
        {
            PlatformServices.Init();
            var head = new Head(Console.Out);
            MainLoop.Post(head.Start);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string command = line.Trim();
                    MainLoop.Post(() => head.Command(command));
                }
                MainLoop.Post(() => head.Command("quit"));
            }) { IsBackground = true }.Start();
            MainLoop.RunUntil(() => head.Ended, TimeSpan.MaxValue, head.Update);
        }

        /// <summary>
        /// As the phone starts the app.
        /// </summary>
        public void Start()
        {
            var app = App.Instance;
            app.MainPage = app.GetMainPage();
            app.SendStart();
            _App = app;
        }

        /// <summary>
        /// The top of the modal stack, else the navigation page's current page.
        /// </summary>
        public Page VisiblePage
        {
            get
            {
                IReadOnlyList<Page> modals = _App.MainPage.Navigation.ModalStack;
                if (modals.Count > 0)
                    return modals[modals.Count - 1];
                return (_App.MainPage as NavigationPage)?.CurrentPage ?? _App.MainPage;
            }
        }

        /// <summary>
        /// Sends Disappearing and Appearing when the visible page changes, and draws it when what
        /// it shows changes.
        /// </summary>
        public void Update()
        {
            if (_App == null || Ended)
                return;
            Page page = VisiblePage;
            if (page != _Visible)
            {
                Page old = _Visible;
                _Visible = page;
                old?.SendDisappearing();
                page.IsPlatformEnabled = true;
                page.SendAppearing();
                if (VisiblePage != page)
                {
                    Update();
                    return;
                }
            }
            string screen = Draw(page);
            if (screen != _Shown)
            {
                _Shown = screen;
                _Out.Write(screen);
                if (page is LoginPage && _Alerts.Count == 0 && !_SigningIn)
                {
                    _Out.WriteLine(_App.OAuthSettings.Title);
                    _Out.Write(_Account == null ? "帳號: " : "密碼: ");
                }
            }
        }

        public void Command(string command)
        {
            int number;
            AlertArguments alert = Alert;
            if (alert != null)
            {
                if (int.TryParse(command, out number) && number >= 1 && number <= (alert.Accept == null ? 1 : 2))
                {
                    _Alerts.Dequeue();
                    alert.SetResult(alert.Accept != null && number == 1);
                    _Shown = null;
                }
                return;
            }
            if (command == "quit")
            {
                if (_Quitting)
                    return;
                _Quitting = true;
                _App.SendSleep();
                // A moment for the app's last posts, as a phone does not end it at once.
                System.Threading.Tasks.Task.Delay(1000).ContinueWith(t => MainLoop.Post(() => Ended = true));
                return;
            }
            if (command == "sleep")
            {
                _App.SendSleep();
                return;
            }
            if (command == "resume")
            {
                _App.SendResume();
                return;
            }
            if (_Visible is LoginPage)
            {
                SignIn(command);
                return;
            }
            // The back command calls PopAsync on the navigation page directly, and only while the
            // stack is deeper than one. The Android back button instead goes through the main
            // page's SendBackButtonPressed, where an OnBackButtonPressed override can keep the
            // page and an open modal page is popped first. At the root, the Android button leaves
            // the activity. Here an override is never asked, modal pages stay, and a back at the
            // root is answered with "?".
            if (int.TryParse(command, out number) && number >= 1 && number <= _Taps.Count)
                _Taps[number - 1]();
            else if (command.StartsWith("tab ") && _Visible is TabbedPage tabs && int.TryParse(command.Substring(4), out number)
                && number >= 1 && number <= tabs.Children.Count)
            {
                tabs.CurrentPage.SendDisappearing();
                tabs.CurrentPage = tabs.Children[number - 1];
                tabs.CurrentPage.SendAppearing();
            }
            else if (command == "back" && _App.MainPage is NavigationPage nav && nav.StackDepth > 1)
                nav.PopAsync();
            else if (command == "refresh" && (Shown(_Visible) as ContentPage)?.Content is ListView list && list.IsPullToRefreshEnabled && !list.IsRefreshing)
                ((IListViewController)list).SendRefreshing();
            else
                _Out.WriteLine("? " + command);
        }

        /// <summary>
        /// The campus sign-in: account, then password, posted to OAuthSettings.AuthorizeUrl; the
        /// token in the redirect's fragment goes to App.
        /// </summary>
        async void SignIn(string line)
        {
            if (_SigningIn)
                return;
            if (_Account == null)
            {
                _Account = line;
                _Out.Write("密碼: ");
                return;
            }
            OAuthSettings oauth = _App.OAuthSettings;
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["client_id"] = oauth.ClientId,
                ["redirect_uri"] = oauth.RedirectUrl,
                ["response_type"] = "token",
                ["scope"] = oauth.Scope,
                ["account"] = _Account,
                ["password"] = line
            });
            _Account = null;
            _SigningIn = true;
            string fragment;
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                HttpResponseMessage response = await client.PostAsync(oauth.AuthorizeUrl, form);
                fragment = response.Headers.Location?.Fragment ?? string.Empty;
            }
            _SigningIn = false;
            string token = fragment.TrimStart('#').Split('&')
                .Where(p => p.StartsWith("access_token=")).Select(p => Uri.UnescapeDataString(p.Substring(13))).FirstOrDefault();
            if (token == null)
            {
                _Out.WriteLine("登入被拒絕");
                _Shown = null;
                return;
            }
            _App.SaveToken(token);
            _App.SuccessfulLoginAction();
        }

        /// <summary>
        /// The page as text, with numbered cells, rows and tabs; fills the taps that the numbers
        /// stand for.
        /// </summary>
        string Draw(Page page)
        {
            var text = new StringBuilder();
            _Taps.Clear();
            text.AppendLine("==== " + page.Title + " ====");
            if (page is TabbedPage tabs)
            {
                for (int i = 0; i < tabs.Children.Count; i++)
                    text.AppendLine((tabs.Children[i] == tabs.CurrentPage ? "*" : " ") + "tab " + (i + 1) + ": "
                        + tabs.Children[i].Title + " (" + tabs.Children[i].IconImageSource + ")");
            }
            if (Shown(page) is ContentPage content)
                Draw(content.Content, text);
            foreach (AlertArguments alert in _Alerts.Take(1))
            {
                text.AppendLine("[" + alert.Title + "] " + alert.Message);
                if (alert.Accept != null)
                    text.AppendLine("  1. " + alert.Accept);
                text.AppendLine("  " + (alert.Accept == null ? 1 : 2) + ". " + alert.Cancel);
            }
            return text.ToString();
        }

        void Draw(View view, StringBuilder text)
        {
            switch (view)
            {
                case TableView table:
                    ITableModel model = ((ITableViewController)table).Model;
                    for (int section = 0; section < model.GetSectionCount(); section++)
                    {
                        text.AppendLine("[" + model.GetSectionTitle(section) + "]");
                        for (int row = 0; row < model.GetRowCount(section); row++)
                        {
                            int s = section, r = row;
                            _Taps.Add(() => model.RowSelected(s, r));
                            text.AppendLine("  " + _Taps.Count + ". " + Describe((Cell)model.GetItem(section, row)));
                        }
                    }
                    break;
                case ListView list:
                    foreach (Cell cell in list.TemplatedItems)
                    {
                        object item = cell.BindingContext;
                        _Taps.Add(() => list.SelectedItem = item);
                        text.AppendLine("  " + _Taps.Count + ". " + Describe(cell));
                    }
                    if (list.IsRefreshing)
                        text.AppendLine("  (refreshing)");
                    break;
                case ScrollView scroll:
                    Draw(scroll.Content, text);
                    break;
                case Layout<View> layout:
                    foreach (View child in layout.Children)
                        Draw(child, text);
                    break;
                case Label label:
                    text.AppendLine(label.Text);
                    break;
            }
        }

        /// <summary>
        /// A cell in one line: a TextCell's text and detail, a ViewCell's labels.
        /// </summary>
        string Describe(Cell cell)
        {
            switch (cell)
            {
                case TextCell textCell:
                    return textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " | " + textCell.Detail);
                case ViewCell viewCell:
                    var labels = new StringBuilder();
                    Draw(viewCell.View, labels);
                    return string.Join(" ", labels.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
                default:
                    return cell.ToString();
            }
        }

        /// <summary>
        /// The page whose content is shown: a TabbedPage's current tab, else the page itself.
        /// </summary>
        static Page Shown(Page page)
        {
            return page is TabbedPage tabs ? tabs.CurrentPage : page;
        }
    }
}
