/*
 * Sync warning kinds; DangerousSaving is 0 and so the default.
 */
namespace RenriLia.Game
{
    public enum SyncWarningType
    {
        DangerousSaving,
        DangerousLoading
    }
}
