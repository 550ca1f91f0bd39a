// Stand-in for the Firebase SDK: FirebaseAuth, written from what the game's Firebase sign-in needs.
// Signing in accepts the token it is given: the user's id is a stable hash of the provider and the token
// (28 hex digits), so the same player gets the same id on every device. A null or empty token fails.
// Tasks complete at once.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        static FirebaseAuth defaultInstance;

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                    defaultInstance = new FirebaseAuth();
                return defaultInstance;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.token))
                return Task.FromException<FirebaseUser>(new FirebaseException("The credential holds no token."));

            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(credential.provider + ":" + credential.token));
            CurrentUser = new FirebaseUser(Convert.ToHexString(hash).ToLowerInvariant().Substring(0, 28));
            return Task.FromResult(CurrentUser);
        }

        public void SignOut()
        {
            CurrentUser = null;
        }
    }
}
