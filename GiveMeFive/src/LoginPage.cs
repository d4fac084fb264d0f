/*
 * Page pushed modally when no access token is stored. It has no content.
 */
using Xamarin.Forms;

namespace GiveMeFive
{
	public class LoginPage : ContentPage
	{
		public LoginPage() : base ()
		{

		}
	}
}
