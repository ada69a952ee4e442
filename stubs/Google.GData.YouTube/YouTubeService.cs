// Stand-in for the Google GData YouTube client library (Google.GData.YouTube), which no package
// registry serves; the ClientLogin sign-in service it spoke to no longer exists. It holds only the
// members DravoNia.Uploading calls and signs in locally: any user name and password that are both
// non-empty are taken, an empty one is refused as the service refused a bad login.
using System;
using System.Security.Authentication;

namespace Google.GData.YouTube
{
	public class YouTubeService
	{
		private string _user;
		private string _password;
		private string _token;

		public YouTubeService(string applicationName, string developerKey)
		{
		}

		public void setUserCredentials(string username, string password)
		{
			_user = username;
			_password = password;
		}

		/// <summary>
		/// A new token for each sign-in.
		/// </summary>
		public string QueryClientLoginToken()
		{
			if (string.IsNullOrEmpty(_user) || string.IsNullOrEmpty(_password))
				throw new AuthenticationException("Invalid credentials");
			return Guid.NewGuid().ToString("N");
		}

		public void SetAuthenticationToken(string token)
		{
			_token = token;
		}

		/// <summary>
		/// The signed-in user's profile: the first name is the user name up to any '@'.
		/// </summary>
		public object Get(string uri)
		{
			if (string.IsNullOrEmpty(_token))
				throw new AuthenticationException("Not signed in");
			var at = _user.IndexOf('@');
			return new ProfileEntry { Firstname = at > 0 ? _user.Substring(0, at) : _user, Lastname = string.Empty };
		}
	}

	public class ProfileEntry
	{
		public string Firstname { get; set; }
		public string Lastname { get; set; }
	}
}

namespace Google.YouTube
{
	/// <summary>
	/// The library's request namespace, which the uploading code imports but does not use.
	/// </summary>
	public static class YouTubeNamespace
	{
	}
}
