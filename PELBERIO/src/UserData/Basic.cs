/*
 * Fetches the signed-in user's department, name and account from the data service and keeps them
 * in the cross-platform settings store, so they survive restarts. Check, also run by the
 * constructor, calls get, which builds the request from Settings and, on any JSON array reply,
 * writes the first element's three fields through the private setters. CleanUp resets all three to
 * empty strings. The public getters read the stored values, falling back to empty strings.
 */
using Newtonsoft.Json.Linq;
using PELBERIO.Helpers;
using Refractored.Xam.Settings;
using Refractored.Xam.Settings.Abstractions;
using System;
using System.Net.Http;

namespace PELBERIO.UserData
{
    public class Basic
    {
        #region Constructor
        /// <summary>
        /// 建構子，USerData.Basic：
        /// 當外部呼叫USerData.Basic時，此建構子呼叫Check();
        /// </summary>
        public Basic()
        {
            Check();        
        }
        #endregion

        //以下靜態方法，靜態屬性，全屬於USerData.Basic這個類別中．

        public static void Check()
        {
            // With no stored account, errors thrown by get, such as a reply that is not valid
            // JSON, reach the caller; once an account is stored, they are swallowed and the stored
            // values stay as they were.
            if (string.IsNullOrEmpty(UserAccount))
            {
                get();
            }
            else
            {
                try
                {
                    get();
                }
                catch (Exception)
                {

                }
            }
        }

        private static void get()
        {
            var uri = string.Format(Settings.DataApiUrl + "/DataApi/userdata/{0}/{1}/basic"
                , Settings.ClientID
                , Settings.AccessToken);
            var client = new HttpClient();
            string tempjson = null;

            // Network failures and non-success status codes are swallowed here, leaving tempjson
            // null, so nothing is parsed or stored.
            try
            {
                var response = client.GetAsync(uri).Result;
                response.EnsureSuccessStatusCode();

                tempjson = response.Content.ReadAsStringAsync().Result;
            }
            catch (System.Net.Http.HttpRequestException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                client.Dispose();

                // Parsing runs in finally, after the client is disposed, so its exceptions are not
                // caught by the blocks above.
                if (tempjson != null)
                {
                    JToken jsonToken = JToken.Parse(tempjson.Trim());

                    // A reply that parses to an object or plain value leaves the stored fields
                    // unchanged.
                    if (jsonToken is JArray)
                    {
                        var userdept = jsonToken[0]["UserDept"].ToString().Trim();
                        var username = jsonToken[0]["UserName"].ToString().Trim();
                        var useraccount = jsonToken[0]["UserAccount"].ToString().Trim();

                        UserDept = userdept;
                        UserName = username;
                        UserAccount = useraccount;
                    }
                }
            }
        }

        /// <summary>
        /// Empty strings equal the defaults, so after this the next Check lets get's errors reach
        /// its caller.
        /// </summary>
        public static void CleanUp()
        {
            UserDept = string.Empty;
            UserName = string.Empty;
            UserAccount = string.Empty;
        }        

        private const string UserDept_Key = "User_Dept_key";
        private const string UserName_Key = "User_Name_key";
        private const string UserAccount_Key = "User_Account_key";

        private static readonly string UserDept_Default = string.Empty;
        private static readonly string UserName_Default = string.Empty;
        private static readonly string UserAccount_Default = string.Empty;

        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static string UserDept
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(UserDept_Key, UserDept_Default);
            }
            // The setters are private, so only get and CleanUp change the stored values.
            private set
            {
                AppSettings.AddOrUpdateValue<string>(UserDept_Key, value);
            }
        }

        public static string UserName
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(UserName_Key, UserName_Default);
            }
            private set
            {
                AppSettings.AddOrUpdateValue<string>(UserName_Key, value);
            }
        }

        public static string UserAccount
        {
            get
            {
                return AppSettings.GetValueOrDefault<string>(UserAccount_Key, UserAccount_Default);
            }
            private set
            {
                AppSettings.AddOrUpdateValue<string>(UserAccount_Key, value);
            }
        }        
    }
}
