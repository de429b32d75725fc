/*
 * Lets the user pick the connected device's model from a list, either by hand or by querying the
 * device, and stores the choice. Window_Loaded fills the list from Data.modeller and preselects
 * the stored model through FillDataModel. Each selection change swaps the picture and uses the
 * boolSaveChangedModel flag to decide whether Save and Cancel are enabled. The Query button opens
 * a TCP or serial link through the owning MainWindow, reads each model address in turn until one
 * matches, then closes the link. Save writes the model to Data.portSettings and to the application
 * settings, then asks MainWindow to reconfigure.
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
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Resources;
using System.Reflection;
using System.Windows.Threading;

namespace EnergyAnalyzer
{
    /// <summary>
    /// deviceWindow.xaml etkileşim mantığı
    /// </summary>
    /// 
    public partial class deviceWindow : Window
    {
        /// <summary>
        /// The owning main window; its rwd object holds the connection and the registers read from
        /// the device.
        /// </summary>
        private MainWindow mWin;
        private CultureInfo ci;
        private ResourceManager rm;
        Assembly asm = Assembly.Load("EnergyAnalyzer");
        /// <summary>
        /// Set by ChangeCheck or SaveDataModel and read and cleared by Liste_Degisti, so it carries
        /// a change from one of these to the next.
        /// </summary>
        private bool boolSaveChangedModel;
        public deviceWindow()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mWin = (MainWindow)this.Owner;
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("EnergyAnalyzer.lang."+ci.TwoLetterISOLanguageName, asm);
            lblDeviceModel.Content = rm.GetString("lblDeviceModel", ci);
            btnSorgula.Content = rm.GetString("btnSorgula", ci);
            btnSave.Content = rm.GetString("btnSave", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
            btnCnnType.Content = rm.GetString("btnCnnType", ci);

            // Offsets from the owner's centre by a quarter of this window's size, e.g. owner Top
            // 100 and Height 600 with own Height 200 give Top 350.
            this.Top = (this.Owner.Top + this.Owner.Height / 2) - this.Height / 4;
            this.Left = (this.Owner.Left + this.Owner.Width / 2) - this.Width / 4;

            lstModel.ItemsSource = Data.modeller;
            // The handler is attached before FillDataModel runs, so the initial preselection fires
            // it too; that selection matches the stored model and leaves Save and Cancel disabled.
            lstModel.SelectionChanged += new SelectionChangedEventHandler(Liste_Degisti);

            if(!string.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                FillDataModel();
                ImageDevice.Source = new BitmapImage(new Uri("/EnergyAnalyzer;component/images/model/" + Data.portSettings.deviceModel + ".jpg", UriKind.Relative));
            }
        }

        private void btnSorgula_Click(object sender, RoutedEventArgs e)
        {
            btnSorgula.IsEnabled = false;
            waitWindow wW = new waitWindow(false);
            wW.Owner = this;
            wW.progWait.Visibility = Visibility.Visible;
            wW.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            wW.BorderBrush = Brushes.DarkRed;
            wW.Show();

            // The TCP and serial branches differ only in how the link is checked, opened and
            // closed.
            if (Properties.tcpSettings.Default.cnnTCP)
            {
                // Opens the link only if needed; if it still fails to open, the next block is
                // skipped and no model is searched for.
                if(!mWin.rwd.connected)
                {
                    btnSorgula.IsEnabled = true;
                    mWin.OpenCnnTCP(false, wW);
                }

                if (mWin.rwd.connected)
                {
                    Array modelAdresleri = Enum.GetValues(typeof(Data.MODEL_ADRESLERI));

                    // Addresses are tried in enum order and the first one giving a known model
                    // wins; selecting it fires Liste_Degisti.
                    foreach (int adres in modelAdresleri)
                    {
                        if (ModelGetir(Convert.ToUInt16(adres)))
                        {
                            wW.Close();
                            mWin.CloseCnnTCP();
                            btnSorgula.IsEnabled = true;
                            return;
                        }
                    }

                    // No address matched, so the link is closed, an alert is shown and the
                    // connection settings dialog opens.
                    wW.Close();
                    mWin.CloseCnnTCP();
                    Metodlar.AlertGoster(rm.GetString("msgModel", ci), Brushes.DarkRed, this);
                    btnSorgula.IsEnabled = true;
                    cnnWindow cW = new cnnWindow();
                    cW.Owner = this;
                    cW.ShowDialog();
                }
            }
            else
            {
                if(!mWin.rwd.sp.IsOpen)
                {
                    btnSorgula.IsEnabled = true;
                    mWin.OpenCnn(false, wW);
                }

                if(mWin.rwd.sp.IsOpen)
                {
                    Array modelAdresleri = Enum.GetValues(typeof(Data.MODEL_ADRESLERI));

                    foreach (int adres in modelAdresleri)
                    {
                        if (ModelGetir(Convert.ToUInt16(adres)))
                        {
                            wW.Close();
                            mWin.CloseCnn();
                            btnSorgula.IsEnabled = true;
                            return;
                        }
                    }

                    wW.Close();
                    mWin.CloseCnn();
                    Metodlar.AlertGoster(rm.GetString("msgModel", ci), Brushes.DarkRed, this);
                    btnSorgula.IsEnabled = true;
                    cnnWindow cW = new cnnWindow();
                    cW.Owner = this;
                    cW.ShowDialog();
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The model goes into Data before DosyaYaz copies it to the persisted settings, so the
            // order matters.
            SaveDataModel();
            DosyaYaz();
            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
            // SaveDataModel always sets the flag, so MainWindow is reconfigured after every save.
            if (boolSaveChangedModel)
            {
                mWin.ModelAyarla();
                mWin.DeviceSettings.IsEnabled = false;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reselecting the stored model fires Liste_Degisti, which disables the buttons again.
            FillDataModel();
            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }
         
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // With no model stored, closing this window shuts the whole application down instead
            // of returning to the owner.
            if(string.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                Application.Current.Shutdown();
            }
            Close();
        }
        private void btnCnnType_Click(object sender, RoutedEventArgs e)
        {
            cnnWindow cW = new cnnWindow();
            cW.Owner = this;
            cW.ShowDialog();
        }
        /// <summary>
        /// Loads the persisted model into Data; it is the reverse of DosyaYaz and needs no window
        /// instance.
        /// </summary>
        public static void DosyaOku()
        {
            Data.portSettings.deviceModel = Properties.portSettings.Default.deviceModel;
        }
        private void DosyaYaz()
        {
            Properties.portSettings.Default.deviceModel = Data.portSettings.deviceModel;
            Properties.portSettings.Default.Save();
        }
        public void FillDataModel()
        {
            if (!string.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                // The list index comes from the model code; any mapping rules are those of
                // Metodlar.modelSiraGetir.
                lstModel.SelectedIndex = Metodlar.modelSiraGetir(Data.portSettings.deviceModel);
            }
            else
            {
                lstModel.SelectedIndex = -1;
            }
        }
        private void SaveDataModel()
        {
            // The first six characters of the item text are taken as the model code, the same rule
            // used in ChangeCheck and Liste_Degisti; Substring throws if the item has no selection
            // or shorter text.
            Data.portSettings.deviceModel = lstModel.SelectedItem.ToString().Substring(0, 6);
            this.boolSaveChangedModel = true;
        }

        private bool ModelGetir(ushort startAdres)
        {
            // Reads two registers starting at startAdres; an empty intRegs means nothing came back
            // from this address.
            mWin.rwd.ReadDefaultSettings(startAdres, 2);
            if (mWin.rwd.intRegs.Count == 0)
            {
                return false;
            }
            else
            {
                // The first register value is turned into a decimal string such as 123 into "123"
                // and looked up; -1 means no such model in the list.
                uint model_3_rakam = mWin.rwd.intRegs.ElementAt(0).Value;
                int secilenModelIndeksi = Metodlar.modelSiraGetir(model_3_rakam.ToString());
                if (secilenModelIndeksi > -1)
                {
                    lstModel.SelectedIndex = secilenModelIndeksi;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        private void ChangeCheck()
        {
            // Only a non-null selection whose six-character code differs from the stored model
            // counts as a change.
            if ((lstModel.SelectedItem != null) && (lstModel.SelectedItem.ToString().Substring(0, 6) != Data.portSettings.deviceModel))
            {
                boolSaveChangedModel = true;
            }
        }

        private void Liste_Degisti(object sender, SelectionChangedEventArgs e)
        {
            string selectedModel = String.Empty;
            ListBox lb = (ListBox)sender;
            // A cleared selection shows no picture.
            ImageDevice.Source = null;
            if (lb.SelectedItem != null)
            {
                selectedModel = lb.SelectedItem.ToString().Substring(0, 6);
                ImageDevice.Source = new BitmapImage(new Uri("/EnergyAnalyzer;component/images/model/" + selectedModel + ".jpg", UriKind.Relative));
            }

            this.ChangeCheck();
            // The flag is cleared after enabling the buttons so the next change is judged again; a
            // true flag left by SaveDataModel also enables them on the next change.
            if (boolSaveChangedModel)
            {
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
                boolSaveChangedModel = false;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }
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
