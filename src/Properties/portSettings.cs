/*
 * Stores the serial link's settings per user through ApplicationSettingsBase. Each property casts
 * the object kept under its own name in the base indexer, and a property with nothing stored gets
 * its attribute's default. The properties have the same names as the fields of Data.portSettings,
 * and an empty deviceModel is what MainWindow.Window_Loaded treats as no model chosen.
 */
namespace EnergyAnalyzer.Properties
{
    /// <summary>
    /// The stored serial link and device model, per user.
    /// </summary>
    internal sealed partial class portSettings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one instance so every caller of Default shares it under a lock.
        /// </summary>
        private static portSettings defaultInstance = ((portSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new portSettings())));

        public static portSettings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string port
        {
            get { return ((string)(this["port"])); }
            set { this["port"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9600")]
        public int baudRate
        {
            // The default 9600 is index 3 in Metodlar's baud rate list.
            get { return ((int)(this["baudRate"])); }
            set { this["baudRate"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int parite
        {
            // The default 0 maps to Parity.None through Metodlar.indeksToParite.
            get { return ((int)(this["parite"])); }
            set { this["parite"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public byte slaveID
        {
            // The default 1 is NumericUpDown2's MinValue and default value.
            get { return ((byte)(this["slaveID"])); }
            set { this["slaveID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string deviceModel
        {
            get { return ((string)(this["deviceModel"])); }
            set { this["deviceModel"] = value; }
        }
    }
}
