// Stand-in for the Google Play services Java API: PendingResult, named by src/Com/.../Stats (nothing reads it).
namespace Com.Google.Android.Gms.Common.Api
{
    public class PendingResult<R>
    {
    }
}
