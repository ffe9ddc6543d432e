namespace GarneBex.BusinessObjects.Provider
{
    /// <summary>
    /// Supplies the product name that the default error messages show.
    /// </summary>
    public static class AppNameProvider
    {
        public static string GetAfProductName()
        {
            return "Engagement Manager";
        }
    }
}
