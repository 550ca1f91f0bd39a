/*
 * Sync success kinds; SuccessSaving is 0 and so the default.
 */
namespace RenriLia.Game
{
    public enum SyncSuccessType
    {
        SuccessSaving,
        SuccessLoading
    }
}
