/*
 * Top-level category list. Pull-to-refresh downloads GetGroup, keeps the JSON children whose type
 * is "group", and shows each one's value in a TextCell. Tapping a row logs it and pushes
 * GMF_ContentListPage2 with the group's value as the title and a per-group content URL.
 * BeginRefresh in the constructor triggers the first load; appearance, refresh and failure
 * statuses go to GMF_API_SetLog.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;

namespace GiveMeFive
{
    /// <summary>
    /// 分類列表<資料列表>畫面
    /// </summary>
    public class GMF_GroupListPage2 : ContentPage
    {
        /// <summary>
        /// 列表資料
        /// </summary>
        ListView listView = new ListView { IsPullToRefreshEnabled = true };

        /// <summary>
        /// ListItemShow
        /// </summary>
        public GMF_GroupListPage2()
        {
            this.Title = "主題分類";
            this.Content = listView;

            //Refreshing
            listView.Refreshing += (sender, e) => {
                // The log waits 1.5 s in the background, and get runs at once.
                new GMF_API_SetLog().Set("Refreshing Page", "主題分類 Page", 1.5);

                get();

                return;
            };

            //ItemSelected
            listView.ItemSelected += (sender, e) =>
            {
                // A null selection arrives after the selection is cleared below; skip it.
                if (e.SelectedItem == null)
                    return;

                // The cast holds because get sets ItemsSource to a List of GMF_GroupModel2.
                GMF_GroupModel2 group = (GMF_GroupModel2)e.SelectedItem;

                new GMF_API_SetLog().Set("Touch \"" + group.group_id + "-" + group.value  + "\" 分類 Button", "主題分類 Page");

                // Example: group_id 3 gives ServerUrl followed by
                // "/GiveMe5API/api/GiveMeFive/GetContentFromGroup/3".
                string urlURL = string.Format(Helpers.Settings.ServerUrl + "/GiveMe5API/api/GiveMeFive/GetContentFromGroup/{0}", group.group_id);
                // The pushed page starts its own first load from its constructor.
                this.Navigation.PushAsync(new GMF_ContentListPage2(group.value, urlURL));
                ((ListView)sender).SelectedItem = null;
            };

            //BeginRefresh
            listView.BeginRefresh();
        }

        /// <summary>
        /// OnAppearing
        /// </summary>
        protected override void OnAppearing()
        {
            new GMF_API_SetLog().Set("OnAppearing", "主題分類 Page", 1.0);
        }

        /// <summary>
        /// OnDisappearing
        /// </summary>
        protected override void OnDisappearing()
        {
            new GMF_API_SetLog().Set("OnDisappearing", "主題分類 Page", 0.5);
        }

        /// <summary>
        /// 探索URL並填入資料
        /// </summary>
        protected async void get()
        { 
            // Create an HTTP client object
            HttpClient httpClient = new HttpClient();
            string urlJSON = Helpers.Settings.ServerUrl + "/GiveMe5API/api/GiveMeFive/GetGroup";

            // The catch also covers JSON parse and ToObject errors; it shows an alert without
            // logging.
            try
            {
                // Get resource from url.
                var httpResponse = await httpClient.GetAsync(urlJSON);

                if (httpResponse.IsSuccessStatusCode)
                {
                    // Get response bodys.
                    string httpContent = await httpResponse.Content.ReadAsStringAsync();

                    // 解析JSON
                    var json = JValue.Parse(httpContent);

                    // 資料填入
                    var datas = json.Children()
                        .Where(m => (string)m.SelectToken("type") == "group")
                        .Select(m => m);

                    // Example: three children typed "group", "other" and "group" yield two rows,
                    // in the original order.
                    var groups = new List<GMF_GroupModel2>();
                    foreach (var item in datas)
                    {
                        // Maps JSON fields to properties by name; fields that are absent keep
                        // their default values.
                        groups.Add(item.ToObject<GMF_GroupModel2>());
                    }
                    // Each row shows only the group's value.
                    listView.ItemTemplate = new DataTemplate(typeof(TextCell));
                    listView.ItemTemplate.SetBinding(TextCell.TextProperty, "value");
                    listView.ItemsSource = groups;
                }
                else
                {
                    // Only a non-success status is logged.
                    new GMF_API_SetLog().Set("Get Fail 主題分類 Page", "主題分類");
                    this.DisplayAlert("Notice", "Get Fail: " + httpResponse.StatusCode, "確定");
                }
            }
            catch (Exception)
            {
                this.DisplayAlert("伺服器傳輸錯誤", "請稍候 5 至 10 分鐘後再試一次", "確定");
            }
            // Runs after every path, so the refresh indicator is always cleared.
            httpClient.Dispose();

            // don't forget to tell the control your are done refreshing
            if (listView.IsRefreshing)
                listView.EndRefresh();
        }
    }
}
