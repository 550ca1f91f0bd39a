/*
 * Spawn timing kinds; Both is 0 and so the default.
 */
namespace RenriLia.Game
{
    public enum MarkSpawnType
    {
        Both,
        OnStart,
        InProcess
    }
}
