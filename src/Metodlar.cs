using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Media;

namespace EnergyAnalyzer
{
    /// <summary>
    /// Helpers that several windows call.
    /// </summary>
    static class Metodlar
    {
        // SlBaudRate's value is the position in this list, and the scan tries these rates.
        private static readonly int[] baudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600 };
        // SlParite's value is the position in this list.
        private static readonly Parity[] pariteler = { Parity.None, Parity.Odd, Parity.Even };

        public static void AlertGoster(string mesaj, Brush renk, Window sahip)
        {
            alertWindow w = new alertWindow()
            {
                lblAlertMessage = { Text = mesaj },
                BorderBrush = renk,
                Owner = sahip
            };
            w.ShowDialog();
        }

        public static int baudRateToIndeks(int baudRate)
        {
            return Array.IndexOf(baudRates, baudRate);
        }

        public static int indeksToBaudRate(int indeks)
        {
            return baudRates[indeks];
        }

        public static Parity indeksToParite(int indeks)
        {
            return pariteler[indeks];
        }

        public static int pariteToIndeks(Parity parite)
        {
            return Array.IndexOf(pariteler, parite);
        }

        /// <summary>
        /// The model's index in Data.modeller, -1 when it is not there.
        /// </summary>
        public static int modelSiraGetir(string model)
        {
            return Array.IndexOf(Data.modeller, model);
        }

        /// <summary>
        /// Puts mesaj into the main window's status message; null clears it.
        /// </summary>
        public static void StatusBarReset(MainWindow mWin, string mesaj)
        {
            mWin.sbMesaj.Content = mesaj;
        }
    }
}
