/*
 * Holds the plugin's identity constants: its GUID, display name and version string.
 */
namespace Peltelix.HelperFarmer
{
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "Peltelix.HelperFarmer";
        public const string PLUGIN_NAME = "Helper Farmer";
        public const string PLUGIN_VERSION = "1.0.0";
    }
}
