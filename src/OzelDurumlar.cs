/*
 * Holds device register addresses, block sizes and version limits as static fields, and fills them
 * for the connected device model. Getir first writes a default layout into every field except
 * DEVICE_FIRMWARE. It then overwrites part or all of that layout according to
 * Data.portSettings.deviceModel, so it must run after the model is known and before Sabitler is
 * read. The defaults are rewritten on every call, so calling it again after the model changes
 * keeps nothing from the previous model.
 */
namespace EnergyAnalyzer
{
    class OzelDurumlar
    {
        public static void Getir()
        {
            // By default the communication and password addresses lie inside the settings block
            // read at AYARLAR_ADRES (534 to 647), as do the relay addresses 540 and 542.
            Sabitler.BAUDRATE_ADRES = 552;
            Sabitler.KOLE_ID_ADRES = 554;
            Sabitler.PARITE_ADRES = 556;
            Sabitler.SIFRE_ADRESI = 550;

            Sabitler.SIFRE_DEGERI = 65535;
            Sabitler.SIFRE_MASKE = "N/A";
            // Passed through Utils.shortAdres, 40349 becomes 348, the same value as
            // MIN_DEGERLER_ADRES below; the 606351/606352 layout keeps that match, with 40105 and
            // 104.
            Sabitler.MIN_BASLANGIC_ADRESI = 40349;
            Sabitler.MIN_BITIS_ADRESI = 40425;
            Sabitler.MIN_DEGERI = 1000000000;
            Sabitler.MIN_MASKE = "N/A";
            Sabitler.FLAG_BASLANGIC_ADRESI = 4042700;

            Sabitler.FLAG_ROLE1_INDEKS = 28;
            Sabitler.FLAG_ROLE2_INDEKS = 29;
            Sabitler.FLAG_REGISTER_INDEKS = 79;

            Sabitler.ROLE_VARMI = true;
            Sabitler.ROLE1_ADRESI = 540;
            Sabitler.ROLE2_ADRESI = 542;

            Sabitler.DO1_PARAM_ADRESI = 570;
            Sabitler.DO2_PARAM_ADRESI = 576;
            Sabitler.DO1_ORAN_ADRESI = 574;
            Sabitler.DO2_ORAN_ADRESI = 580;
            Sabitler.AYAR_KORUMASI_ADRESI = 652;
            Sabitler.INFO_ADRESI = 648;
            Sabitler.SAYAC_KWH_VERSIYON_SINIRI_GECERLIMI = false;
            Sabitler.SAYAC_CTVT_VERSIYON_SINIRI = 2.12f;

            // The read blocks sit back to back, each address being the previous address plus its
            // count: 0+78=78, 78+124=202, 202+68=270, 270+78=348, 348+78=426, 426+2=428,
            // 428+32=460, 460+74=534, and 534+114=648, which is INFO_ADRESI.
            Sabitler.ANLIK_DEGERLER_ADRES = 0;
            Sabitler.ANLIK_DEGERLER_MIKTAR = 78;
            Sabitler.HARMONIK1_ADRES = 78;
            Sabitler.HARMONIK2_ADRES = 202;
            Sabitler.HARMONIK1_MIKTAR = 124;
            Sabitler.HARMONIK2_MIKTAR = 68;

            Sabitler.MAKS_DEGERLER_ADRES = 270;
            Sabitler.MAKS_DEGERLER_MIKTAR = 78;
            Sabitler.MIN_DEGERLER_ADRES = 348;
            Sabitler.MIN_DEGERLER_MIKTAR = 78;

            Sabitler.BAYRAK_ADRES = 426;
            Sabitler.BAYRAK_MIKTAR = 2;

            Sabitler.DEMAND_ADRES = 428;
            Sabitler.DEMAND_MIKTAR = 32;

            Sabitler.SAYACLAR_ADRES = 460;
            Sabitler.SAYACLAR_MIKTAR = 74;

            Sabitler.AYARLAR_ADRES = 534;
            Sabitler.AYARLAR_MIKTAR = 114;

            // A model string that matches no case keeps the default layout set above.
            switch (Data.portSettings.deviceModel)
            {
                case "607610":
                case "606161":
                    Sabitler.SAYAC_KWH_VERSIYON_SINIRI_GECERLIMI = true;
                    // Only these two models raise the CT/VT limit from its default 2.12.
                    Sabitler.SAYAC_CTVT_VERSIYON_SINIRI = 2.2f;
                    break;

                // These four models only turn on the kWh version flag and keep the default CT/VT
                // limit of 2.12.
                case "606305":
                case "606306":
                case "606307":
                case "606308":
                    Sabitler.SAYAC_KWH_VERSIYON_SINIRI_GECERLIMI = true;
                    break;

                // These two models replace every address and count, while the kWh flag and the
                // CT/VT limit stay at their defaults of false and 2.12.
                case "606351":
                case "606352":
                    Sabitler.BAUDRATE_ADRES = 160;
                    Sabitler.KOLE_ID_ADRES = 162;
                    Sabitler.PARITE_ADRES = 164;
                    Sabitler.SIFRE_ADRESI = 158;

                    Sabitler.SIFRE_DEGERI = 65535;
                    Sabitler.SIFRE_MASKE = "N/A";
                    Sabitler.MIN_BASLANGIC_ADRESI = 40105;
                    Sabitler.MIN_BITIS_ADRESI = 40123;
                    Sabitler.MIN_DEGERI = 1000000000;
                    Sabitler.MIN_MASKE = "N/A";
                    Sabitler.FLAG_BASLANGIC_ADRESI = 4012500;

                    // The relay flag indexes are -1 here, together with ROLE_VARMI false and relay
                    // addresses of 0.
                    Sabitler.FLAG_ROLE1_INDEKS = -1;
                    Sabitler.FLAG_ROLE2_INDEKS = -1;
                    Sabitler.FLAG_REGISTER_INDEKS = 41;

                    Sabitler.ROLE_VARMI = false;
                    Sabitler.ROLE1_ADRESI = 0;
                    Sabitler.ROLE2_ADRESI = 0;

                    Sabitler.DO1_PARAM_ADRESI = 170;
                    Sabitler.DO2_PARAM_ADRESI = 176;
                    Sabitler.DO1_ORAN_ADRESI = 174;
                    Sabitler.DO2_ORAN_ADRESI = 180;
                    Sabitler.AYAR_KORUMASI_ADRESI = 236;
                    Sabitler.INFO_ADRESI = 232;

                    // These blocks are also contiguous: 0+20=20, 20+64=84, 84+20=104, 104+20=124,
                    // 124+2=126, 126+8=134, 134+14=148, and 148+84=232, which is INFO_ADRESI. The
                    // second harmonic block has address 0 and count 0.
                    Sabitler.ANLIK_DEGERLER_ADRES = 0;
                    Sabitler.ANLIK_DEGERLER_MIKTAR = 20;
                    Sabitler.HARMONIK1_ADRES = 20;
                    Sabitler.HARMONIK2_ADRES = 0;
                    Sabitler.HARMONIK1_MIKTAR = 64;
                    Sabitler.HARMONIK2_MIKTAR = 0;

                    Sabitler.MAKS_DEGERLER_ADRES = 84;
                    Sabitler.MAKS_DEGERLER_MIKTAR = 20;
                    Sabitler.MIN_DEGERLER_ADRES = 104;
                    Sabitler.MIN_DEGERLER_MIKTAR = 20;

                    Sabitler.DEMAND_ADRES = 126;
                    Sabitler.DEMAND_MIKTAR = 8;

                    Sabitler.BAYRAK_ADRES = 124;
                    Sabitler.BAYRAK_MIKTAR = 2;

                    Sabitler.SAYACLAR_ADRES = 134;
                    Sabitler.SAYACLAR_MIKTAR = 14;

                    Sabitler.AYARLAR_ADRES = 148;
                    Sabitler.AYARLAR_MIKTAR = 84;
                    break;
            }
        }

        /// <summary>
        /// A struct with only static members, used as a process-wide table. Its ushort and byte
        /// fields that have no initializer read as 0 until Getir runs.
        /// </summary>
        public struct Sabitler
        {
            //kwh
            public const float SAYAC_KWH_VERSIYON_SINIRI = 2.12f;
            public static ushort BAUDRATE_ADRES;
            public static ushort KOLE_ID_ADRES;
            public static ushort PARITE_ADRES;
            public static ushort SIFRE_ADRESI;

            public static int SIFRE_DEGERI = 65535;
            public static string SIFRE_MASKE = "N/A";
            public static int MIN_BASLANGIC_ADRESI = 40349;
            public static int MIN_BITIS_ADRESI = 40425;
            public static int MIN_DEGERI = 1000000000;
            public static string MIN_MASKE = "N/A";
            public static int FLAG_BASLANGIC_ADRESI = 4042700;

            public static int FLAG_ROLE1_INDEKS = 28;
            public static int FLAG_ROLE2_INDEKS = 29;
            public static int FLAG_REGISTER_INDEKS = 79;

            public static bool ROLE_VARMI = true;
            public static ushort ROLE1_ADRESI;
            public static ushort ROLE2_ADRESI;

            public static ushort DO1_PARAM_ADRESI;
            public static ushort DO2_PARAM_ADRESI;
            public static ushort DO1_ORAN_ADRESI;
            public static ushort DO2_ORAN_ADRESI;
            public static ushort AYAR_KORUMASI_ADRESI;
            public static ushort INFO_ADRESI;
            public static bool SAYAC_KWH_VERSIYON_SINIRI_GECERLIMI = false;

            public static float SAYAC_CTVT_VERSIYON_SINIRI = 2.12f;
            /// <summary>
            /// Getir never writes this field, so it keeps its value across calls.
            /// </summary>
            public static float DEVICE_FIRMWARE;

            public static ushort ANLIK_DEGERLER_ADRES;
            /// <summary>
            /// Counts are bytes, so no block can be larger than 255 registers; the largest count
            /// Getir sets is 124.
            /// </summary>
            public static byte ANLIK_DEGERLER_MIKTAR;

            public static ushort HARMONIK1_ADRES;
            public static ushort HARMONIK2_ADRES;
            public static byte HARMONIK1_MIKTAR;
            public static byte HARMONIK2_MIKTAR;

            public static ushort MAKS_DEGERLER_ADRES;
            public static byte MAKS_DEGERLER_MIKTAR;
            public static ushort MIN_DEGERLER_ADRES;
            public static byte MIN_DEGERLER_MIKTAR;

            public static ushort DEMAND_ADRES;
            public static byte DEMAND_MIKTAR;

            public static ushort BAYRAK_ADRES;
            public static byte BAYRAK_MIKTAR;

            public static ushort SAYACLAR_ADRES;
            public static byte SAYACLAR_MIKTAR;

            public static ushort AYARLAR_ADRES;
            public static byte AYARLAR_MIKTAR;
        }
    }
}
