namespace EnergyAnalyzer
{
    /// <summary>
    /// Values shared by the windows. cnnWindow.DosyaOku and deviceWindow.DosyaOku fill them from
    /// the stored settings, and their DosyaYaz methods store them again.
    /// </summary>
    class Data
    {
        public struct portSettings
        {
            public static string port;
            public static int baudRate;
            /// <summary>
            /// An index 0..2, as on SlParite: Metodlar.indeksToParite turns it into a Parity.
            /// </summary>
            public static int parite;
            public static byte slaveID;
            public static string deviceModel;
        }

        public struct tcpSettings
        {
            public static bool cnnTCP;
            public static byte slaveID_tcp;
            public static string ipAdresi;
            public static ushort port_tcp;
            public static ushort cnnTimeout;
            public static ushort resTimeout;
        }

        /// <summary>
        /// Registers where a device keeps its model number: the second register pair at
        /// INFO_ADRESI, 648 + 2 on the default map and 232 + 2 on 606351/606352.
        /// Enum.GetValues gives them in ascending order.
        /// </summary>
        public enum MODEL_ADRESLERI
        {
            MODEL_ADRESI = 650,
            MODEL_ADRESI_606351 = 234
        }

        /// <summary>
        /// The models that OzelDurumlar.Getir knows, in the order lstModel shows them.
        /// </summary>
        public static string[] modeller = { "607610", "606161", "606305", "606306", "606307", "606308", "606351", "606352" };
    }
}
