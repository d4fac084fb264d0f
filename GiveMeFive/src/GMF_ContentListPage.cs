/*
 * Page listing content items fetched as JSON from an address given by the caller. Creating it with
 * a title and address starts a refresh at once, and each later pull-to-refresh calls get again.
 * get downloads the reply, expects a JSON array, and flattens it into title and explanation pairs.
 * It then rebinds the list to those pairs. Picking a row opens a GMF_ContentViewPage for that pair
 * and clears the selection.
 */
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Collections.Generic;
using Xamarin.Forms;
using PELBERIO;
using Newtonsoft.Json.Linq;

namespace GiveMeFive
{
    public class GMF_ContentListPage : ContentPage
    {
        /// <summary>
        /// Pull-to-refresh is on. Both constructors make this the page's content, but only the
        /// two-argument constructor reacts to a pull.
        /// </summary>
        ListView listView = new ListView { IsPullToRefreshEnabled = true };

        /// <summary>
        /// No Refreshing handler is attached and no load is started, so this list stays empty.
        /// </summary>
        public GMF_ContentListPage()
            : base()
        {
            Title = "Content List";
            Content = listView;
        }

        /// <summary>
        /// urlUrl is captured by the Refreshing handler and fetched again on every refresh.
        /// </summary>
        public GMF_ContentListPage(string title, string urlUrl) : base()
        {
            Title = title;
            Content = listView;

            listView.Refreshing += delegate
            {
                get(urlUrl);
            };

            // Clearing SelectedItem at the end raises ItemSelected again with null, and the null
            // check ends that second call.
            listView.ItemSelected += (sender, e) =>
            {
                if (e.SelectedItem == null)
                    return;

                var selected = (GMF_ContentModel)e.SelectedItem;
                // The page's title comes from text after the first '.' of the content's first
                // line, so content without a '.' there makes that constructor throw.
                this.Navigation.PushAsync(new GMF_ContentViewPage(selected.content, selected.explain));
                ((ListView)sender).SelectedItem = null;
            };

            // BeginRefresh raises Refreshing, so the first load runs without the user pulling.
            listView.BeginRefresh();
        }

        /// <summary>
        /// pull json from gamification platform
        /// </summary>
        protected async void get(string urlURL)
        {
            // A new client is made for each refresh and is disposed after the try block, whether
            // the request succeeded or failed.
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

            // On a failed status, a failed request or a reply that cannot be read the previous
            // items stay, and only the refresh indicator is stopped.
            try
            {
                HttpResponseMessage response = await client.GetAsync(urlURL);
                if (response.IsSuccessStatusCode)
                {
                    string jsonResp = await response.Content.ReadAsStringAsync();
                    // The text must be a JSON array, or JArray.Parse throws.
                    jsonResp = jsonResp.Trim();
                    JArray contents = JArray.Parse(jsonResp);

                    var items = new List<GMF_ContentModel>();
                    foreach (var c in contents)
                    {
                        // "..content" and "..value" are recursive-descent paths, so they match
                        // properties with those names at any depth inside the element, not only
                        // direct ones.
                        var contentTokens = c.SelectTokens("..content");
                        var explainTokens = c.SelectTokens("..value");
                  
                        // Every content token is paired with every value token. For example, 2
                        // content matches and 3 value matches give 6 rows, and an element with no
                        // value match adds no row.
                        foreach (var contentToken in contentTokens) 
                        {
                            foreach (var explainToken in explainTokens) 
                            {
                                items.Add(new GMF_ContentModel()
                                {
                                    content = contentToken.ToString(),
                                    explain = explainToken.ToString(),
                                });
                            }
                        }
                    }

                    // The template is rebuilt on each successful load. Cell text binds to content
                    // and the detail line binds to explain.
                    listView.ItemTemplate = new DataTemplate(typeof(TextCell));
                    listView.ItemTemplate.SetBinding(TextCell.TextProperty, "content");
                    listView.ItemTemplate.SetBinding(TextCell.DetailProperty, "explain");
                    // Replacing ItemsSource swaps out the previous rows completely. An empty array
                    // therefore empties the list.
                    listView.ItemsSource = items;
                }
            }
            catch (Exception)
            {
            }
            // Exceptions are swallowed above, so execution always reaches here, and the refresh
            // indicator is then stopped.
            client.Dispose();

            // don't forget to tell the control your are done refreshing
            if (listView.IsRefreshing)
                listView.EndRefresh();
        }
    }
}
