/*
 * A configuration section that exposes its GeneralSettings child element, read-only, as
 * GlobalSettings.
 */
using System.Configuration;

namespace Framework.Configuration
{
    class SettingsConfig : ConfigurationSection
    {
        [ConfigurationProperty("GeneralSettings")]
        public GeneralSettings GlobalSettings
        {
            get
            {
                return (GeneralSettings)this["GeneralSettings"];
            }
        }
    }
}
