/*
 * Main window that labels its menu from the current UI culture's resource set, loads the stored
 * settings into Data, and opens or closes one Modbus link, serial RTU or TCP, through the shared
 * ReadWriteData in rwd. mnuBaglan_Click chooses by the link's state: an open link is closed, and a
 * closed one is opened with the stored type. Every open and close ends in BaglantiAcildi,
 * BaglantiKapandi or BaglantiHatasi, which set the DeviceSettings menu, refresh the status bar
 * through PortDurumuGoster and, on failure, show an alert. Dialogs call OpenCnn and OpenCnnTCP
 * with anaBaglanti false and their waitWindow.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace EnergyAnalyzer
{
    /// <summary>
    /// Ana pencere: bağlantı, ayar pencereleri ve durum çubuğu
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// rwd.connected is true only for an open TCP link, and rwd.sp.IsOpen only for RTU, so
        /// PortDurumuGoster counts either one as open.
        /// </summary>
        public ReadWriteData rwd = new ReadWriteData();
        // The scan's worker in cnnWindow invokes on it.
        public Dispatcher uiDispatcher;

        /// <summary>
        /// ci and rm are set only in Window_Loaded, and PortDurumuGoster, BaglantiHatasi and
        /// mnuDeviceInfo_Click read rm, so these run only after the window has loaded.
        /// </summary>
        private CultureInfo ci;
        private ResourceManager rm;
        private Assembly asm = Assembly.Load("EnergyAnalyzer");

        public MainWindow()
        {
            InitializeComponent();
            uiDispatcher = this.Dispatcher;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            // The set's base name is "EnergyAnalyzer.lang." plus "tr" or "en", the two languages
            // App.OnStartup can set.
            rm = new ResourceManager("EnergyAnalyzer.lang." + ci.TwoLetterISOLanguageName, asm);
            mnuCnnSettings.Header = rm.GetString("lblCnnSettings", ci);
            mnuDeviceModel.Header = rm.GetString("lblDeviceModel", ci);
            DeviceSettings.Header = rm.GetString("mnuDeviceSettings", ci);
            mnuDeviceInfo.Header = rm.GetString("lblDeviceInfo", ci);

            // Both must fill Data before PortDurumuGoster reads the port and before deviceModel is
            // tested below.
            cnnWindow.DosyaOku();
            deviceWindow.DosyaOku();
            PortDurumuGoster();

            // With no stored model the model is chosen first; the dialog's Exit then shuts the
            // program down.
            if (string.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                PencereAc(new deviceWindow());
            }
            // This also runs after the dialog above, so a model chosen there is shown in sbModel.
            ModelAyarla();
        }

        private void mnuBaglan_Click(object sender, RoutedEventArgs e)
        {
            // TCP is tested first because connected is set only by OpenTCP. For example, with no
            // link open and cnnTCP false, the serial port is opened.
            if (rwd.connected)
            {
                CloseCnnTCP();
            }
            else if (rwd.sp.IsOpen)
            {
                CloseCnn();
            }
            else if (Data.tcpSettings.cnnTCP)
            {
                // true enables DeviceSettings; with no wait window, an error alert is owned by
                // this window.
                OpenCnnTCP(true, null);
            }
            else
            {
                OpenCnn(true, null);
            }
        }

        private void mnuCnnSettings_Click(object sender, RoutedEventArgs e)
        {
            PencereAc(new cnnWindow());
        }

        private void mnuDeviceModel_Click(object sender, RoutedEventArgs e)
        {
            PencereAc(new deviceWindow());
        }

        private void mnuDeviceInfo_Click(object sender, RoutedEventArgs e)
        {
            // infoWindow clears the message once it has read the device.
            Metodlar.StatusBarReset(this, rm.GetString("msgWait", ci));
            PencereAc(new infoWindow());
        }

        private void PencereAc(Window pencere)
        {
            pencere.Owner = this;
            pencere.ShowDialog();
        }

        /// <summary>
        /// Opens the serial link with Data.portSettings. anaBaglanti is true for the main
        /// window's own Connect, false for a dialog's one-off query.
        /// </summary>
        public void OpenCnn(bool anaBaglanti, waitWindow w)
        {
            // The filter catches failures of the port setup or Open, such as an empty port name
            // (ArgumentException) or a port in use (UnauthorizedAccessException); any other
            // exception propagates to the caller.
            try
            {
                // parite must be 0..2, and both read and write time out after 1000 ms.
                rwd.Open(Data.portSettings.port, Data.portSettings.baudRate,
                         Metodlar.indeksToParite(Data.portSettings.parite), 1000);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException ||
                                       ex is UnauthorizedAccessException || ex is System.IO.IOException)
            {
                BaglantiHatasi(w);
                return;
            }
            BaglantiAcildi(anaBaglanti);
        }

        public void OpenCnnTCP(bool anaBaglanti, waitWindow w)
        {
            // false when the connect is refused or does not finish within cnnTimeout milliseconds.
            if (!rwd.OpenTCP(Data.tcpSettings.ipAdresi, Data.tcpSettings.port_tcp,
                             Data.tcpSettings.cnnTimeout, Data.tcpSettings.resTimeout))
            {
                BaglantiHatasi(w);
                return;
            }
            BaglantiAcildi(anaBaglanti);
        }

        public void CloseCnn()
        {
            // The menu and status bar are reset even when the port is already closed.
            if (rwd.sp.IsOpen)
            {
                rwd.sp.Close();
            }
            BaglantiKapandi();
        }

        public void CloseCnnTCP()
        {
            rwd.CloseTCP();
            BaglantiKapandi();
        }

        private void BaglantiAcildi(bool anaBaglanti)
        {
            // A dialog's one-off query leaves DeviceSettings as it was.
            if (anaBaglanti)
            {
                DeviceSettings.IsEnabled = true;
            }
            PortDurumuGoster();
        }

        private void BaglantiKapandi()
        {
            DeviceSettings.IsEnabled = false;
            PortDurumuGoster();
        }

        // The wait window of the caller is closed, and the alert is owned by that caller.
        private void BaglantiHatasi(waitWindow w)
        {
            Window sahip = this;
            if (w != null)
            {
                // The owner is read before w is closed, so the alert sits over the dialog that
                // started the wait.
                sahip = w.Owner;
                w.Close();
            }
            Metodlar.AlertGoster(rm.GetString("msgCnnError", ci), Brushes.DarkRed, sahip);
        }

        public void PortDurumuGoster()
        {
            bool acik = rwd.connected || rwd.sp.IsOpen;
            string durum = rm.GetString(acik ? "lblAcik" : "lblKapali", ci);
            mnuBaglan.Header = rm.GetString(acik ? "mnuBaglantiKes" : "mnuBaglan", ci);

            // The prefix follows the stored link type, not the type of the link that is actually
            // open.
            if (Data.tcpSettings.cnnTCP)
            {
                sbPort.Content = "TCP " + Data.tcpSettings.ipAdresi + ":" + Data.tcpSettings.port_tcp + " " + durum;
            }
            else
            {
                sbPort.Content = "RTU " + Data.portSettings.port + " " + Data.portSettings.baudRate + " " + durum;
            }
        }

        public void ModelAyarla()
        {
            OzelDurumlar.Getir();
            sbModel.Content = Data.portSettings.deviceModel;
        }
    }
}
