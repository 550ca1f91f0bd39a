// Stand-in for the Firebase SDK: FirebaseDatabase, written from what the game's cloud save needs.
namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        static FirebaseDatabase defaultInstance;

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                // Created here without any FirebaseApp, unlike the SDK, whose default instance
                // belongs to FirebaseApp.DefaultInstance.
                if (defaultInstance == null)
                    defaultInstance = new FirebaseDatabase();
                return defaultInstance;
            }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(new string[0]); }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(DatabaseStore.Split(path));
        }
    }
}
