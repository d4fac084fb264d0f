/*
 * Sends usage records to the server's SetLog endpoint in the background. Each Set overload fills
 * in an empty note or a zero wait and passes the account captured at construction to post. post
 * builds a four-field JSON object, waits if asked, then posts it. Because post is async void, Set
 * returns at the first await, and failures during the post are swallowed.
 */
using Newtonsoft.Json.Linq;
using PELBERIO;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace GiveMeFive
{
	/// <summary>
	/// 瀏覽紀錄
	/// </summary>
	public class GMF_API_SetLog
	{
        /// <summary>
        /// URL網址
        /// </summary>
        private string _urlURL;

        /// <summary>
        /// 帳號
        /// </summary>
        private string _UserAccount;

		/// <summary>
		/// 基礎
		/// </summary>
		public GMF_API_SetLog()
		{
            // The URL is fixed per instance; pages create a new instance for each event, so each
            // record uses the server setting current at that moment.
            this._urlURL = Helpers.Settings.ServerUrl + "/GiveMe5API/api/GiveMeFive/SetLog";
            // The account is read once, here, not at send time.
            this._UserAccount = PELBERIO.UserData.Basic.UserAccount;
		}

        public void Set(string app_event, string location)
        {
            post(app_event, location, string.Empty, this._UserAccount, 0);
        }

        public void Set(string app_event, string location, double waitSec)
        {
            post(app_event, location, string.Empty, this._UserAccount, waitSec);
        }

        public void Set(string app_event, string location, string note)
        {
            post(app_event, location, note, this._UserAccount, 0);
        }

        public void Set(string app_event, string location, string note, double waitSec)
        {
            post(app_event, location, note, this._UserAccount, waitSec);
        }

        /// <summary>
        /// 發送
        /// </summary>
        /// <param name="app_event">事件記號(60 Byte)</param>
        /// <param name="location">位置(ex.
        ///     Main Page
        ///     管理者名稱 \"{我的內容}\" 主題 Page
        ///     \"{全部回應}\" 回應主題Page</param>
        /// <param name="sleepSec">訪問秒數紀錄</param>
        protected async void post(string app_event, string location, string note, string UserAccount, double sleepSec)
        {
            HttpClient httpClient = new HttpClient();
            JObject jo = new JObject();
            jo.Add("app_event", app_event);
            jo.Add("location", location);
            jo.Add("note", note);
            jo.Add("UserAccount", UserAccount);
            // The body is built before the wait, so the values given at call time are sent even
            // after a delay.
            HttpContent c = new StringContent(jo.ToString());

            // Example: 1.5 becomes a 1500 ms wait. Zero or a negative value sends at once.
            if (sleepSec > 0)
            {
                // 轉換秒數 * 1000
                await Task.Delay((int)(sleepSec * 1000));
            }

            // 離線或伺服器無回應時，此筆紀錄不送出
            try
            {
                // The body is read and discarded, and the status code is not checked, so a server
                // error is treated like success.
                HttpResponseMessage response = await httpClient.PostAsync(this._urlURL, c);
                await response.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
            }
            // Runs after both success and a caught failure.
            httpClient.Dispose();

            return;
        }
    }
}
