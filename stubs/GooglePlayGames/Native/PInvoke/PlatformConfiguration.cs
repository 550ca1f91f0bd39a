// Stand-in for the Google Play Games plugin: PlatformConfiguration, named by src/GooglePlayGames/IClientImpl.cs (nothing reads it).
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
