/*
 * Lists the courses of one category with pull-to-refresh and opens a two-tab page for a tapped
 * course. The two-argument constructor wires Refreshing to get, which downloads the given URL.
 * ReadJSONByGroup turns the JSON array into cellInfo rows. BeginRefresh at the end of that
 * constructor starts the first load. Appearance, refresh, taps and HTTP failure statuses are
 * reported through GMF_API_SetLog.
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
    /// 分類內容<資料列表>畫面
    /// </summary>
    public class GMF_ContentListPage2 : ContentPage
    {
        /// <summary>
        /// 列表資料
        /// </summary>
        ListView listView = new ListView { IsPullToRefreshEnabled = true };

        /// <summary>
        /// 預設畫面
        /// </summary>
        public GMF_ContentListPage2()
        {
            // This constructor wires no handlers, so its list stays empty.
            this.Title = "Content List";
            this.Content = listView;
        }

        /// <summary>
        /// 傳入分類名稱與Url
        /// </summary>
        public GMF_ContentListPage2(string title, string urlUrl)
        {
            this.Title = title;
            this.Content = listView;

            //Refreshing
            listView.Refreshing += (sender, e) => {

                // The log waits 1.5 s in the background; get starts without waiting for it.
                new GMF_API_SetLog().Set("Refreshing Page", "\"" + this.Title + "\" 分類 Page", 1.5);

                get(urlUrl);

                return;
            };

            //ItemSelected
            listView.ItemSelected += (sender, e) =>
            {
                // Clearing SelectedItem below raises ItemSelected again with null; returning here
                // avoids casting null.
                if (e.SelectedItem == null)
                    return;

                // The cast holds because ReadJSONByGroup sets ItemsSource to a List of cellInfo.
                cellInfo content = (cellInfo)e.SelectedItem;

                new GMF_API_SetLog().Set("Touch \"" + content.topic + "\"", "\"" + this.Title + "\" 分類 Page");

                // A new TabbedPage is built on every tap, titled with the course topic.
                TabbedPage mainPage = new TabbedPage
                {
                    Title = content.topic
                };

                // Logs with "content_id-topic" each time the tabbed page appears or disappears,
                // waiting 1.0 s and 0.5 s.
                mainPage.Appearing += (mainPage_sender, mainPage_e) =>
                {
                    new GMF_API_SetLog().Set("OnAppearing", "\"" + content.GMF_Content.content_id + "-" + content.topic + "\" 主題 Page", 1.0);
                };

                mainPage.Disappearing += (mainPage_sender, mainPage_e) =>
                {
                    new GMF_API_SetLog().Set("OnDisappearing", "\"" + content.GMF_Content.content_id + "-" + content.topic + "\" 主題 Page", 0.5);
                };

                // Both tabs receive the same course object and differ only in the number argument,
                // 1 or 2.
                mainPage.Children.Add(new GMF_ContentViewPage(content.GMF_Content, 1)
                {
                    Icon = "TB_Conversation.png"
                });


                mainPage.Children.Add(new GMF_ContentViewPage(content.GMF_Content, 2)
                {
                    Icon = "TB_Dictionary.png"
                });
                // The push is not awaited; clearing the selection right after lets the same row be
                // tapped again.
                this.Navigation.PushAsync(mainPage);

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
            // Sends the log after a 1.0 s wait; disappearing below uses 0.5 s.
            new GMF_API_SetLog().Set("OnAppearing", "\"" + this.Title + "\" 分類 Page", 1.0);
        }

        /// <summary>
        /// OnDisappearing
        /// </summary>
        protected override void OnDisappearing()
        {
            new GMF_API_SetLog().Set("OnDisappearing", "\"" + this.Title + "\" 分類 Page", 0.5);
        }

        /// <summary>
        /// 探索URL並填入資料
        /// </summary>
        protected async void get(string urlURL)
        {
            //建立URL
            HttpClient httpClient = new HttpClient();

            // The catch also covers bad JSON and errors thrown by Read. It shows an alert but
            // writes no log.
            try
            {
                // Get resource from url.
                var httpResponse = await httpClient.GetAsync(urlURL);

                if (httpResponse.IsSuccessStatusCode)
                {
                    // Get response bodys.
                    string httpContent = await httpResponse.Content.ReadAsStringAsync();

                    // 解析JSON
                    var json = JValue.Parse(httpContent);

                    // 資料填入
                    new ReadJSONByGroup(listView).Read(json);
                }
                else
                {
                    // Only a non-success status is logged; the location here is the bare title.
                    new GMF_API_SetLog().Set("Get Fail \"" + this.Title + "\" 分類 Page", this.Title);
                    this.DisplayAlert("Notice", "Get Fail: " + httpResponse.StatusCode, "確定");
                }
            }
            catch (Exception)
            {
                this.DisplayAlert("伺服器傳輸錯誤", "請稍候 5 至 10 分鐘後再試一次", "確定");
            }
            // Disposal and EndRefresh run on every path because the catch swallows errors, so the
            // refresh spinner always stops.
            httpClient.Dispose();

            // don't forget to tell the control your are done refreshing
            if (listView.IsRefreshing)
                listView.EndRefresh();

            return;
        }

        /// <summary>
        /// Class:cellInfo
        /// </summary>
        protected class cellInfo
        {
            /// <summary>
            /// Row model; topic and situation are the properties the cell template binds to by
            /// name.
            /// </summary>
            public cellInfo()
            {
            }

            public GMF_ContentModelsWithChilds2 GMF_Content { get; set; }

            public string topic { get; set; }
            public string situation { get; set; }
        }

        /// <summary>
        /// Class:ReadJSONByGroup
        /// 分類內容JSON（課程樹陣列）填入列表；無法解析時丟出例外
        /// </summary>
        protected class ReadJSONByGroup
        {
            /// <summary>
            /// 列表資料
            /// </summary>
            ListView listView;

            /// <summary>
            /// Keeps the page's ListView so Read can replace its template and items.
            /// </summary>
            public ReadJSONByGroup(ListView listView)
            {
                this.listView = listView;
            }

            /// <summary>
            /// 每個課程一列（topic、situation）
            /// </summary>
            public void Read(JToken json)
            {
                // Each array element becomes one row, in array order. A non-array root makes the
                // cast throw.
                var cells = new List<cellInfo>();
                foreach (JToken item in (JArray)json)
                {
                    GMF_ContentModelsWithChilds2 content = item.ToObject<GMF_ContentModelsWithChilds2>();
                    cells.Add(new cellInfo()
                    {
                        GMF_Content = content,
                        topic = description(content, "topic"),
                        situation = description(content, "situation")
                    });
                }

                // The template is rebuilt on each refresh. Text binds to "topic" and Detail to
                // "situation" by name, so renaming those properties silently empties the cells.
                listView.ItemTemplate = new DataTemplate(typeof(TextCell));
                listView.ItemTemplate.SetBinding(TextCell.TextProperty, "topic");
                listView.ItemTemplate.SetBinding(TextCell.DetailProperty, "situation");
                listView.ItemsSource = cells;
            }

            /// <summary>
            /// 第二層（1st）描述：eng、cht 依序以空白連接
            /// </summary>
            string description(GMF_ContentModelsWithChilds2 content, string type)
            {
                // First throws if no child has the given type. Example: eng "Ordering food" and
                // cht "點餐" join to "Ordering food 點餐" in list order; with neither language the
                // result is an empty string.
                GMF_ContentModelsWithChilds2 child = content.childs.First(c => c.type == type);
                return string.Join(" ", child.descriptions
                    .Where(d => d.lang == "eng" || d.lang == "cht")
                    .Select(d => d.content));
            }
        }
    }
}
