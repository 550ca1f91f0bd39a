/*
 * Sync failure kinds; NoConnection is 0 and so the default.
 */
namespace RenriLia.Game
{
    public enum SyncErrorType
    {
        NoConnection,
        NoSave,
        NoAuthorization
    }
}
