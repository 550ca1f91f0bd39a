/*
 * Lists six target platforms, numbered Android 0 through WinStore 5.
 */
namespace DTDEditor
{
    [System.Serializable]
    public enum DTDPlatform
    {
        Android,
        iOS,
        MacOS,
        Windows,
        WebGL,
        WinStore
    }
}
