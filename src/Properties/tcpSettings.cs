namespace EnergyAnalyzer.Properties
{
    /// <summary>
    /// The stored TCP link, and which link type is in use, per user.
    /// </summary>
    internal sealed partial class tcpSettings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// One synchronized instance, shared by every caller of Default.
        /// </summary>
        private static tcpSettings defaultInstance = ((tcpSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new tcpSettings())));

        public static tcpSettings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool cnnTCP
        {
            // The default False makes mnuBaglan_Click open the serial link.
            get { return ((bool)(this["cnnTCP"])); }
            set { this["cnnTCP"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public byte slaveID_tcp
        {
            get { return ((byte)(this["slaveID_tcp"])); }
            set { this["slaveID_tcp"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string ipAdresi
        {
            get { return ((string)(this["ipAdresi"])); }
            set { this["ipAdresi"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("502")]
        public ushort port_tcp
        {
            // A ushort covers the full TCP port range, 0..65535, which is why no range check is
            // needed.
            get { return ((ushort)(this["port_tcp"])); }
            set { this["port_tcp"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public ushort cnnTimeout
        {
            // OpenTCP waits this many milliseconds for the connect to finish, so the default 1000
            // gives up after one second.
            get { return ((ushort)(this["cnnTimeout"])); }
            set { this["cnnTimeout"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public ushort resTimeout
        {
            // OpenTCP sets this as the socket's receive and send timeouts in milliseconds, so each
            // read in one exchange waits up to 1000 ms by default.
            get { return ((ushort)(this["resTimeout"])); }
            set { this["resTimeout"] = value; }
        }
    }
}
