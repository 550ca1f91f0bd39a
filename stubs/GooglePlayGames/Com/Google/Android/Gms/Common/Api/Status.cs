// Stand-in for the Google Play services Java API: Status, named by src/Com/.../Common.Api (nothing reads it).
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
