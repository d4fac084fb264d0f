/*
 * Holds OAuth sign-in parameters. They are set once in the constructor and have private setters.
 * When not passed, Title defaults to "Authenticate" and AllowCancel to true.
 */
namespace GiveMeFive
{
	public class OAuthSettings
	{
		public OAuthSettings(string clientId, string scope, string authorizeUrl, string redirectUrl, string title = "Authenticate", bool allowCancel = true)
		{
			ClientId = clientId;
			Scope = scope;
			AuthorizeUrl = authorizeUrl;
			RedirectUrl = redirectUrl;
			Title = title;
			AllowCancel = allowCancel;
		}

		public string ClientId { get; private set; }

		public string Scope { get; private set; }

		public string AuthorizeUrl { get; private set; }

		public string RedirectUrl { get; private set; }

		public string Title { get; private set; }

		public bool AllowCancel { get; private set; }
	}
}
