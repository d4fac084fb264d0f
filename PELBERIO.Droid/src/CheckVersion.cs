using System;
using System.Linq;
using Android.OS;
using Android.App;
using Android.Net;
using Android.Content;
using Android.Runtime;
using Android.Content.PM;
using Android.Content.Res;

using System.Net.Http;
using HtmlAgilityPack;



namespace PELBERIO.Droid
{
    public class CheckVersion : CheckVersionInterface
    {

        public CheckVersion()
        {

        }

        public string GetCurrentAppVersion()
        {
            Context context = Application.Context;
            string getAppVersion = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            return getAppVersion;
        }

        public string GetLatestAppVersionFromOnlineStore()
        {
            string appVersion = "0.0";
            string languageCode = "TW";
            string appId_ = Application.Context.PackageName;
            string appPlayStoreUrl = string.Format(Helpers.Settings.StoreUrl + "/store/apps/details?id={0}&hl={1}",appId_,languageCode);
            string url = appPlayStoreUrl;

            var client = new HttpClient();
            string html = null;

            try
            {
                HttpResponseMessage response = client.GetAsync(url).Result;
                response.EnsureSuccessStatusCode();
                html = response.Content.ReadAsStringAsync().Result;
                   


            }
            catch (HttpRequestException e)
            {


            }
            catch (Exception e)
            {

            }

            finally
            {
                client.Dispose();
                if (html != null)
                {
                    HtmlDocument doc = new HtmlDocument();
                    doc.LoadHtml(html);


                    var AppVersionNode = doc.DocumentNode.Descendants("div").Where(d => d.Attributes.Contains("itemprop"));
                    foreach (var node in AppVersionNode)
                    {
                        if (node.Attributes["itemprop"].Value == "softwareVersion")
                        {

                            appVersion = node.InnerText;
                            break;
                        }
                    }

                }
            }



            return appVersion;
        }

        public bool HaveNewerAppVersionFromOnlineStore()
        {
            bool haveNewerVersion = false;

            Version currentVersion = Version.Parse(GetCurrentAppVersion());
            Version onlineVersion = Version.Parse(GetLatestAppVersionFromOnlineStore());

            haveNewerVersion = (onlineVersion.CompareTo(currentVersion) > 0);
          

            return haveNewerVersion;
        }



    }
}
