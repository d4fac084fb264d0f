/*
 * Page listing activity groups from the platform's item endpoint. The constructor starts a refresh
 * at once, and each pull calls get again. get fetches a JSON object and keeps rows only when its
 * first table is named "GetMiniGameGroupTable". It then binds the list to group names and ids.
 * Picking a row builds that group's content address and opens a GMF_ContentListPage, which loads
 * it.
 */
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Collections.Generic;
using Xamarin.Forms;
using PELBERIO;
using Newtonsoft.Json.Linq;

namespace GiveMeFive
{
    public class GMF_GroupListPage : ContentPage
    {
        ListView listView = new ListView { IsPullToRefreshEnabled = true };

        public GMF_GroupListPage() : base()
        {
            Title = "Group List";
            Content = listView;

            listView.Refreshing += delegate
            {
                get();
            };

            // The null check ends the second ItemSelected event that clearing the selection
            // raises.
            listView.ItemSelected += (sender, e) =>
            {
                if (e.SelectedItem == null)
                    return;

                var selected = (GMF_GroupModel)e.SelectedItem;
                // PlatformUrl becomes part of the format pattern, and {0} takes the group id. For
                // example, group_id 7 gives PlatformUrl + "/api/Activity/GetContentFromGroup/7".
                string urlUrl = string.Format(Helpers.Settings.PlatformUrl + "/api/Activity/GetContentFromGroup/{0}", selected.group_id);
                this.Navigation.PushAsync(new GMF_ContentListPage(selected.name, urlUrl));
                ((ListView)sender).SelectedItem = null;
            };

            // BeginRefresh raises Refreshing, so the groups load as soon as the page is built.
            listView.BeginRefresh();
        }

        /// <summary>
        /// pull json from gamification platform
        /// </summary>
        protected async void get()
        {
            string urlURL = Helpers.Settings.PlatformUrl + "/api/Item/100";

            HttpClient client= new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

            // A failed request or a reply that cannot be read leaves the list as it was.
            try
            {
                HttpResponseMessage response = await client.GetAsync(urlURL);
                if (response.IsSuccessStatusCode)
                {
                    string jsonResp = await response.Content.ReadAsStringAsync();
                    // JObject.Parse needs the reply to be a JSON object. Anything else throws, the
                    // exception is caught, and the old rows stay.
                    JObject parseResponse = JObject.Parse(jsonResp);

                    var items = new List<GMF_GroupModel>();
                    // A successful reply whose first table has another name leaves items empty,
                    // and ItemsSource is still replaced, so the list is cleared.
                    if ((string)parseResponse.SelectToken("datatable.tables[0].name") == "GetMiniGameGroupTable")
                    {
                        // Each data entry needs name and group_id. A group_id that int.Parse
                        // rejects throws, and the whole refresh is dropped with the previous rows
                        // kept.
                        int count = parseResponse["datatable"]["data"].Count();
                        for (int i = 0; i < count; i++)
                        {
                            items.Add(new GMF_GroupModel()
                            {
                                name = parseResponse["datatable"]["data"][i]["name"].ToString(),
                                group_id = int.Parse(parseResponse["datatable"]["data"][i]["group_id"].ToString())
                            });
                        }
                    }

                    listView.ItemTemplate = new DataTemplate(typeof(TextCell));
                    listView.ItemTemplate.SetBinding(TextCell.TextProperty, "name");
                    // The detail line shows the numeric group id under the name.
                    listView.ItemTemplate.SetBinding(TextCell.DetailProperty, "group_id");
                    listView.ItemsSource = items;
                }
            }
            catch (Exception)
            {
            }
            // Runs after the try block on every path, then the refresh indicator is stopped.
            client.Dispose();

            // don't forget to tell the control your are done refreshing
            if (listView.IsRefreshing)
                listView.EndRefresh();
        }
    }
}
