/*
 * Holds fixed plugin metadata. PluginScriptPath is built from PluginName, so a new PluginName also
 * moves the expected script path.
 */
namespace MiriTec {
    public static class PluginInfo {
		public static readonly string UpdateJsonURL = string.Empty;
		public static readonly string PluginName = "SelladorAnalytics";
		public static readonly string PluginDisplayName = "Sellador Analytics";
		public static readonly string PluginScriptPath = "Assets/" + PluginName + "/Scripts/" + PluginName + ".cs";
    }
}
