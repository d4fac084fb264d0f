/*
 * Compares the installed app's version name with a version scraped from the store details page for
 * the same package, and reports whether the store's version is newer.
 * HaveNewerAppVersionFromOnlineStore calls the other two methods in turn, and the store lookup
 * waits synchronously for its HTTP request.
 */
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
            // VersionName is the display string (such as "1.2") that
            // HaveNewerAppVersionFromOnlineStore later hands to Version.Parse.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public string GetLatestAppVersionFromOnlineStore()
        {
            // Returned unchanged when the request fails or no matching div exists, so a failed
            // lookup never counts as a newer version.
            string appVersion = "0.0";
            string languageCode = "TW";
            string appId = Application.Context.PackageName;
            string appPlayStoreUrl = string.Format(Helpers.Settings.StoreUrl + "/store/apps/details?id={0}&hl={1}",appId,languageCode);

            var client = new HttpClient();
            string html = null;

            try
            {
                HttpResponseMessage response = client.GetAsync(appPlayStoreUrl).Result;
                response.EnsureSuccessStatusCode();
                // html is assigned only after a success status, so any exception leaves it null
                // and the parsing in finally is skipped.
                html = response.Content.ReadAsStringAsync().Result;
                   


            }
            catch (HttpRequestException)
            {


            }
            catch (Exception)
            {

            }

            finally
            {
                client.Dispose();
                if (html != null)
                {
                    HtmlDocument doc = new HtmlDocument();
                    doc.LoadHtml(html);


                    // The first div whose itemprop value is exactly softwareVersion supplies the
                    // version text.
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
            Version currentVersion = Version.Parse(GetCurrentAppVersion());
            Version onlineVersion = Version.Parse(GetLatestAppVersionFromOnlineStore());

            // Version.Parse throws if either string lacks major.minor form. For example, online
            // "1.2.1" against installed "1.2" compares build 1 to undefined build -1, so the
            // result is true.
            return onlineVersion.CompareTo(currentVersion) > 0;
        }



    }
}
