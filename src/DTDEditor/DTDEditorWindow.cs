/*
 * Lists the editor window choices: Choise 0, Analytics 1, Notifications 2.
 */
namespace DTDEditor
{
    [System.Serializable]
    public enum DTDEditorWindow
    {
        Choise,
        Analytics,
        Notifications
    }
}
