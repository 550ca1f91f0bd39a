// Stand-in for the Firebase SDK: Auth FirebaseUser.
namespace Firebase.Auth
{
    public class FirebaseUser
    {
        internal FirebaseUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }
    }
}
