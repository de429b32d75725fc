/*
 * Shows the connected device's firmware version and model number, read in one block of four
 * registers starting at the info address through the owning MainWindow's rwd object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Resources;
using System.Reflection;

namespace EnergyAnalyzer
{
    /// <summary>
    /// infoWindow.xaml etkileşim mantığı
    /// </summary>
    public partial class infoWindow : Window
    {
        private MainWindow mWin;
        private CultureInfo ci;
        private ResourceManager rm;
        /// <summary>
        /// Loaded by name each time the window is created; the language resources are looked up in
        /// it.
        /// </summary>
        Assembly asm = Assembly.Load("EnergyAnalyzer");

        public infoWindow()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mWin = (MainWindow)this.Owner;
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("EnergyAnalyzer.lang." + ci.TwoLetterISOLanguageName, asm);
            lblDeviceInfo.Content = rm.GetString("lblDeviceInfo", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
            lblDeviceFirmwareVersion.Content = rm.GetString("lblDeviceFirmwareVersion", ci);
            lblDeviceModel.Content = rm.GetString("lblDeviceModel", ci);

            this.Top = (this.Owner.Top + this.Owner.Height / 2) - this.Height / 4;
            this.Left = (this.Owner.Left + this.Owner.Width / 2) - this.Width / 4;

            // Reads four registers; the labels are filled only if the read succeeds, but the
            // status bar is reset either way.
            if (mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.INFO_ADRESI, 4))
            {
                // The shared UI culture is switched to a dot separator only while formatting, and
                // then restored to a comma only for tr-TR.
                ci.NumberFormat.NumberDecimalSeparator = ".";
                float firmware_version = mWin.rwd.floatRegs.ElementAt(0).Value;
                // With "0.0##", 3 shows as "3.0" and 2.25 as "2.25".
                lblDFV.Content = String.Format(ci, "{0:0.0##}", firmware_version);
                // The model is the second integer register; "{0:#}" prints a value of 0 as an
                // empty string.
                float devicemodel = mWin.rwd.intRegs.ElementAt(1).Value;
                lblDM.Content = String.Format(ci, "{0:#}", devicemodel);
                if (ci.Name == "tr-TR") { ci.NumberFormat.NumberDecimalSeparator = ","; }

            }

            Metodlar.StatusBarReset(mWin, null);
        }
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
