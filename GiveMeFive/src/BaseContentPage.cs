/*
 * Base page that, each time it appears, pushes a modal login page when App reports no stored
 * access token.
 */
using Xamarin.Forms;

namespace GiveMeFive
{
	public class BaseContentPage : ContentPage
	{
		public BaseContentPage()
            : base()
		{
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			if(!App.Instance.IsAuthenticated)
			{
				new GMF_API_SetLog().Set("Open Login Page", "App", 1d);
				Navigation.PushModalAsync(new LoginPage());
			}
		}
	}
}
