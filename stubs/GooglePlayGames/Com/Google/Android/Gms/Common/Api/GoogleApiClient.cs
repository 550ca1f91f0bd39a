// Stand-in for the Google Play services Java API: GoogleApiClient, named by src/Com/.../Stats (nothing reads it).
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }
}
