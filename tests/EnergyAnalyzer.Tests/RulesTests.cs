/*
 * Checks rules that need no device. It covers how OzelDurumlar.Getir resets and sets the Sabitler
 * map per model, the index conversions in Metodlar, and the address and byte conversions in Utils.
 * It also checks that both language resources hold every key the source reads by name. The static
 * Data and OzelDurumlar fields changed here are the same ones LinkTests uses, hence the
 * assembly-wide switch to run tests one at a time.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

// The register map and the link settings are static fields shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EnergyAnalyzer.Tests
{
    public class RulesTests
    {
        [Fact]
        public void Getir_MovesTheMapWithTheModelAndBack()
        {
            // For 606351 the info and AYAR_KORUMASI addresses drop to 232 and 236, ROLE_VARMI
            // turns off and HARMONIK2_MIKTAR becomes 0.
            Data.portSettings.deviceModel = "606351";
            OzelDurumlar.Getir();
            Assert.Equal(232, OzelDurumlar.Sabitler.INFO_ADRESI);
            Assert.Equal(236, OzelDurumlar.Sabitler.AYAR_KORUMASI_ADRESI);
            Assert.False(OzelDurumlar.Sabitler.ROLE_VARMI);
            Assert.Equal(0, OzelDurumlar.Sabitler.HARMONIK2_MIKTAR);

            // 607610 raises the CT/VT limit, and the next model gets 2.12 back.
            Data.portSettings.deviceModel = "607610";
            OzelDurumlar.Getir();
            Assert.Equal(2.2f, OzelDurumlar.Sabitler.SAYAC_CTVT_VERSIYON_SINIRI);

            // A model with no case of its own gets every default back.
            Data.portSettings.deviceModel = "606305";
            OzelDurumlar.Getir();
            Assert.Equal(648, OzelDurumlar.Sabitler.INFO_ADRESI);
            Assert.Equal(652, OzelDurumlar.Sabitler.AYAR_KORUMASI_ADRESI);
            Assert.True(OzelDurumlar.Sabitler.ROLE_VARMI);
            Assert.Equal(68, OzelDurumlar.Sabitler.HARMONIK2_MIKTAR);
            Assert.Equal(40349, OzelDurumlar.Sabitler.MIN_BASLANGIC_ADRESI);
            Assert.True(OzelDurumlar.Sabitler.SAYAC_KWH_VERSIYON_SINIRI_GECERLIMI);
            Assert.Equal(2.12f, OzelDurumlar.Sabitler.SAYAC_CTVT_VERSIYON_SINIRI);

            // An empty deviceModel still runs Getir and turns SAYAC_KWH_VERSIYON_SINIRI_GECERLIMI
            // off.
            Data.portSettings.deviceModel = "";
            OzelDurumlar.Getir();
            Assert.False(OzelDurumlar.Sabitler.SAYAC_KWH_VERSIYON_SINIRI_GECERLIMI);
        }

        [Fact]
        public void Metodlar_IndexRules()
        {
            // Index i maps to rates[i] both ways, for example 57600 and 6; 115200 is not in the
            // list and gives -1.
            int[] rates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600 };
            for (int i = 0; i < rates.Length; i++)
            {
                Assert.Equal(i, Metodlar.baudRateToIndeks(rates[i]));
                Assert.Equal(rates[i], Metodlar.indeksToBaudRate(i));
            }
            Assert.Equal(-1, Metodlar.baudRateToIndeks(115200));

            // The parity order is None, Odd, Even for indexes 0, 1, 2, checked in both directions.
            Parity[] parities = { Parity.None, Parity.Odd, Parity.Even };
            for (int i = 0; i < parities.Length; i++)
            {
                Assert.Equal(parities[i], Metodlar.indeksToParite(i));
                Assert.Equal(i, Metodlar.pariteToIndeks(parities[i]));
            }

            // Every model that the register map knows is in the list, once.
            string[] models = { "607610", "606161", "606305", "606306", "606307", "606308", "606351", "606352" };
            // The length check plus the per-position check means the list holds exactly these
            // models in this order.
            Assert.Equal(models.Length, Data.modeller.Length);
            for (int i = 0; i < models.Length; i++)
            {
                Assert.Equal(i, Metodlar.modelSiraGetir(models[i]));
            }
            // A value that is not a model gives -1, which the model scan in LinkTests treats as
            // not found.
            Assert.Equal(-1, Metodlar.modelSiraGetir("0"));
        }

        [Fact]
        public void Utils_Conversions()
        {
            // Bytes combine first-most-significant: 0·16777216 + 1·65536 + 2·256 + 3 = 66051, and
            // 0xFF in first place gives 0xFF000000.
            Assert.Equal(66051u, new Utils().ByteToUint(0, 1, 2, 3));
            Assert.Equal(0xFF000000u, new Utils().ByteToUint(0xFF, 0, 0, 0));
            // strAdres adds 40001, so 348 becomes "40349"; shortAdres subtracts it, so "40001"
            // becomes 0.
            Assert.Equal("40349", Utils.strAdres(348));
            Assert.Equal(348, Utils.shortAdres("40349"));
            Assert.Equal(0, Utils.shortAdres("40001"));
        }

        [Fact]
        public void BothLanguages_HoldEveryKeyTheWindowsRead()
        {
            string src = Path.Combine(Kok(), "src");
            var keys = new HashSet<string>();
            // GetFiles searches only the top level of src, and the pattern catches only keys
            // passed to GetString as string literals.
            foreach (string file in Directory.GetFiles(src, "*.cs"))
            {
                foreach (Match m in Regex.Matches(File.ReadAllText(file), "GetString\\(\"(\\w+)\""))
                {
                    keys.Add(m.Groups[1].Value);
                }
            }
            // This guards against an empty key set, which would let the loop below pass without
            // checking anything.
            Assert.Contains("lblDeviceFirmwareVersion", keys);

            foreach (string lang in new[] { "en", "tr" })
            {
                // Resources are looked up as EnergyAnalyzer.lang.en or .tr in the assembly that
                // holds Data, with culture tr-TR or en-US.
                var rm = new ResourceManager("EnergyAnalyzer.lang." + lang, typeof(Data).Assembly);
                CultureInfo ci = new CultureInfo(lang == "tr" ? "tr-TR" : "en-US");
                foreach (string key in keys)
                {
                    // A null or empty string fails the test, and the message names the language
                    // and the key.
                    Assert.False(string.IsNullOrEmpty(rm.GetString(key, ci)), lang + ": " + key);
                }
            }
        }

        // The checkout's root, found above the test's output folder.
        internal static string Kok()
        {
            string dir = System.AppContext.BaseDirectory;
            // Walks up one folder at a time until a folder holds src/EnergyAnalyzer.csproj, then
            // returns that folder.
            while (!File.Exists(Path.Combine(dir, "src", "EnergyAnalyzer.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
