namespace BradaTo.Properties
{
    /// <summary>
    /// The program's maker, name and links, as the about window and the data folder use them.
    /// </summary>
    public static class AppInfo
    {
        public static readonly string ManufacturerLabel = "RENBENO LABS";
        public static readonly string ProductNameLabel = "BradaTo";

        /// <summary> No web site of the program is known: a placeholder. </summary>
        public static readonly string UrlToBeOpened = "https://example.com/bradato";
        public static readonly string FacebookLink = "https://www.facebook.com";
        public static readonly string TwitterLink = "https://twitter.com";
        public static readonly string LinkedinLink = "https://www.linkedin.com";
    }
}
