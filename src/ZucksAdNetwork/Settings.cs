/*
 * Holds the plugin version string as a compile-time constant.
 */
namespace ZucksAdNetwork
{
    class Settings
    {
        public const string PluginVersion = "2.1.7"; // プラグインバージョン。プラグインアップデート時に変更してください
    }
}
