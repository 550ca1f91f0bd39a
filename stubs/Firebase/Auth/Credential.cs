// Stand-in for the Firebase SDK: Auth Credential and the Google and Facebook providers that make one.
namespace Firebase.Auth
{
    public class Credential
    {
        internal readonly string provider;
        internal readonly string token;

        internal Credential(string provider, string token)
        {
            this.provider = provider;
            this.token = token;
        }
    }

    public static class GoogleAuthProvider
    {
        /// <summary>The ID token names the player; the access token stands in when there is none.</summary>
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential("google.com", string.IsNullOrEmpty(idToken) ? accessToken : idToken);
        }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken)
        {
            return new Credential("facebook.com", accessToken);
        }
    }
}
