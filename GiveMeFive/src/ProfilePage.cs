/*
 * Home page whose content is built only when App sends the "Authenticated" message. App sends it
 * from the IsAuthenticated getter and from SaveToken, and the base page's OnAppearing reads that
 * getter. Each message rebuilds the whole table with a topics entry, the user's name and student
 * number, and a logout item.
 */
using System;
using Xamarin.Forms;
using PELBERIO;
using PELBERIO.UserData;

namespace GiveMeFive
{
    public class ProfilePage : BaseContentPage
    {
        public ProfilePage()
            : base()
        {
            // Until the first "Authenticated" message arrives the page has no content. Each later
            // message replaces Content with a newly built table.
            MessagingCenter.Subscribe<App>(this, "Authenticated", (sender) =>
            {
                Title = "Give Me Five";

                TableView tb = new TableView()
                {
                    Intent = TableIntent.Menu,
                };
                TableRoot tr = new TableRoot();

                TableSection ModuleSection = new TableSection("功能");
                ModuleSection.Add(new ImageCell
                {
                    Text = "主題",
                    Command = new Command(() =>
                    {
                        new GMF_API_SetLog().Set("Touch \"主題\" Button", "ProfilePage");
                        // Opens the topic list page and logs the touch first.
                        Navigation.PushAsync(new GMF_GroupListPage2());
                    })
                });
                tr.Add(ModuleSection);

                TableSection infoSection = new TableSection("使用者");
                // Name and account are read when the message arrives, so they show the values as
                // of the latest authentication.
                infoSection.Add(new TextCell { Text = "名字：" + Basic.UserName });
                infoSection.Add(new TextCell { Text = "學號：" + Basic.UserAccount });
                tr.Add(infoSection);

                TableSection listSection = new TableSection("設定");
                listSection.Add(new TextCell()
                {
                    Text = "登出",
                    Command = new Command<Type>(async (Type pageType) =>
                    {
                        new GMF_API_SetLog().Set("Touch \"登出\" Button", "ProfilePage");
                        // DisplayAlert returns true only for the "確認" button. Only then does
                        // App.Instance.logout clear the stored data and push the login page.
                        if (await DisplayAlert("登出", "請問確定要登出嗎？", "確認", "取消"))
                        {
                            new GMF_API_SetLog().Set("Touch \"確認\" Button", "登出 Alert", 1d);
                            App.Instance.logout();
                        }
                        else
                        {
                            new GMF_API_SetLog().Set("Touch \"取消\" Button", "登出 Alert", 1d);
                        }
                    })

                });
                tr.Add(listSection);

                tb.Root = tr;
                Content = tb;
            });
        }

        protected override void OnAppearing()
        {
            // Calling the base runs BaseContentPage's check. That check reads IsAuthenticated,
            // which sends "Authenticated" when a token is stored and so builds this page's table.
            base.OnAppearing();
            new GMF_API_SetLog().Set("OnAppearing", "ProfilePage", 1d);
        }

        protected override void OnDisappearing()
        {
            new GMF_API_SetLog().Set("OnDisappearing", "ProfilePage", 0.5);
        }
    }
}
