namespace GooglePlayGames
{
    /// <summary>
    /// Build constants only; nothing in these files reads them.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// A version int of the plugin.
        /// </summary>
        /// <value>The version int.</value>
        public const int VersionInt = 2306;

        /// <summary>
        /// A semantic version string of the plugin.
        /// </summary>
        /// <value>The version string.</value>
        public const string VersionString = "0.9.02";

        /// <summary>
        /// Minimum required GMS Core version code.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4452000;
    }
}
