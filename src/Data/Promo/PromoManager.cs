namespace RenriLia.Data.Promo
{
    /// <summary>
    /// Keeps the runtime state of local promos in the saved promo history.
    /// </summary>
    public static class PromoManager
    {
        /// <summary>
        /// Adds the promo to the history, or replaces its entry by name; the history file is saved
        /// at once.
        /// </summary>
        public static void SaveToHistory(LocalPromoSettings settings)
        {
            Configurations.GetPromoHistory().AddOrReplace(settings);
        }
    }
}
