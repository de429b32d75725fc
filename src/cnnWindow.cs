/*
 * A WPF window for editing the connection settings for a TCP or serial (RTU) link. The settings
 * exist in three places: the persisted Properties settings, the in-memory Data settings, and the
 * window's controls. On load, DosyaOku copies the persisted settings into Data, PortStatus lists
 * the serial ports, and ResetData fills the controls. Edit handlers call ChangeCheck to compare
 * the controls with Data and turn Save and Cancel on or off. Save copies the controls into Data
 * and then persists them. The automatic button runs a BackgroundWorker that tries baud rate,
 * parity and address combinations until a device answers, and then loads the first hit into the
 * RTU controls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO.Ports;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace EnergyAnalyzer
{
    /// <summary>
    /// bağlantı ayarlarının yapıldığı pencere
    /// </summary>
    public partial class cnnWindow : Window
    {
        /// <summary>
        /// Main window, resolved in Window_Loaded. It is used to refresh the port status after a
        /// save, and it supplies the dispatcher and the rwd link used by the scan.
        /// </summary>
        private MainWindow mWin;

        /// <summary>
        /// Culture and resource manager are set in Window_Loaded and reused in the scan completion
        /// handler for its error text.
        /// </summary>
        private CultureInfo ci;
        private ResourceManager rm;
        /// <summary>
        /// Field initializers run before the constructor body, so the assembly is loaded by name
        /// before InitializeComponent.
        /// </summary>
        private Assembly asm = Assembly.Load("EnergyAnalyzer");

        /// <summary>
        /// Progress window shown during an automatic scan. A new one is created for each scan.
        /// </summary>
        private waitWindow w;
        /// <summary>
        /// A new worker is created for each scan. The drag handler checks it so the window cannot
        /// be moved while a scan runs.
        /// </summary>
        public BackgroundWorker workerWait;
        /// <summary>
        /// Scan results are written on the worker thread and read on the UI thread in the
        /// completion handler, after the worker has finished. Zero means nothing was found.
        /// </summary>
        private int tempBaudRate;
        private Parity tempParite;
        private int tempSlaveID;


        /// <summary>
        /// constructor
        /// </summary>
        public cnnWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bağlantı ayar penceresinin yüklenmesi için kullanılan fonksiyon
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //parent pencereden bilgi alma
            if (this.Owner.ToString() == "EnergyAnalyzer.MainWindow")
            {
                // The owner's string form is compared with the main window's type name. Any other
                // owner is treated as a window owned by the main window, so the main window is
                // then Owner.Owner.
                mWin = (MainWindow)this.Owner;
            }
            else
            {
                mWin = (MainWindow)this.Owner.Owner;
            }

            //resource manager fonksiyonu ile dil sınıfı oluşturuldu.
            ci = Thread.CurrentThread.CurrentUICulture;
            // The resource base name is built from the UI culture's two-letter code. For example,
            // "tr" gives EnergyAnalyzer.lang.tr. Every GetString below depends on a resource set
            // with that name being in the assembly.
            rm = new ResourceManager("EnergyAnalyzer.lang." + ci.TwoLetterISOLanguageName, asm);

            lblCnnSettings.Content = rm.GetString("lblCnnSettings", ci);
            btnRefresh.Content = rm.GetString("btnRefresh", ci);
            btnSave.Content = rm.GetString("btnSave", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            lblBaudRate.Content = rm.GetString("lblBaudRate", ci);
            lblParite.Content = rm.GetString("lblParite", ci);
            lblKoleID.Content = rm.GetString("lblSlaveID", ci);
            btnOtomatik.Content = rm.GetString("btnOtomatik", ci);
            cnnRTU.Content = rm.GetString("cnnRTU", ci);

            // The TCP slave ID label reuses the same "lblSlaveID" key as the RTU label.
            lblKoleID_tcp.Content = rm.GetString("lblSlaveID", ci);
            lblAdresIP.Content = rm.GetString("lblAdresIP", ci);
            lblCnnTimeout.Content = rm.GetString("lblCnnTimeout", ci);
            lblCnnTimeoutUnit.Content = rm.GetString("lblCnnTimeoutUnit", ci);
            lblResTimeout.Content = rm.GetString("lblResTimeout", ci);
            lblResTimeoutUnit.Content = rm.GetString("lblResTimeoutUnit", ci);


            float bolmeSayisi = 0;
            string[] sOwner = this.Owner.ToString().Split('.');
            // The owner's string is split on dots and its second part is checked. For example,
            // "EnergyAnalyzer.MainWindow" gives "MainWindow". That owner uses the divisor 2.75,
            // and any other owner uses 1.9.
            if (sOwner[1] == "MainWindow")
                bolmeSayisi = 2.75f;
            else
                bolmeSayisi = 1.9f;

            // Example: with an owner Top of 100 and Height of 600, this window's Height of 380 and
            // bolmeSayisi = 2.75, Top = 100 + 300 − 138.2 ≈ 261.8.
            this.Top = this.Owner.Top +
                   (this.Owner.Height / 2) -
                   ((this.Height) / bolmeSayisi);
            // Example: with an owner Left of 50 and Width of 1000, this window's Width of 500 and
            // a divisor of 1.9, Left = 50 + 500 − 263.2 ≈ 286.8.
            this.Left = this.Owner.Left +
                        (this.Owner.Width / 2) -
                        (this.Width / bolmeSayisi);

            //eventları ayarladım
            cnnRTU.Checked += new RoutedEventHandler(radioChecked);
            // Both radio buttons share one handler. Only the button that becomes checked raises
            // Checked.
            cnnTCP.Checked += new RoutedEventHandler(radioChecked);

            // The TCP and RTU slave ID controls share one handler.
            numKoleID.ValueChanged += new RoutedEventHandler(numKoleID_ValueChanged);
            numKoleID_tcp.ValueChanged += new RoutedEventHandler(numKoleID_ValueChanged);

            //IP değişti eventı
            txtIPAddress1.TextChanged += new TextChangedEventHandler(txtDegisti);
            // Every text box re-checks for changes on each edit so that Save and Cancel follow the
            // current state.
            txtIPAddress2.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtIPAddress3.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtIPAddress4.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtPort.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtCnnTimeout.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtResTimeout.TextChanged += new TextChangedEventHandler(txtDegisti);

            //textbox event tanımlamaları
            txtIPAddress1.KeyUp += new System.Windows.Input.KeyEventHandler(txtTusBasildi);
            // KeyUp reduces the text to its first run of digits.
            txtIPAddress2.KeyUp += new System.Windows.Input.KeyEventHandler(txtTusBasildi);
            txtIPAddress3.KeyUp += new System.Windows.Input.KeyEventHandler(txtTusBasildi);
            txtIPAddress4.KeyUp += new System.Windows.Input.KeyEventHandler(txtTusBasildi);
            txtPort.KeyUp += new System.Windows.Input.KeyEventHandler(txtTusBasildi);
            txtCnnTimeout.KeyUp += new System.Windows.Input.KeyEventHandler(txtTusBasildi);
            txtResTimeout.KeyUp += new System.Windows.Input.KeyEventHandler(txtTusBasildi);

            // Range clamping runs when a box gains focus and again when it loses focus (next
            // block).
            txtIPAddress1.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress2.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress3.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress4.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtPort.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtCnnTimeout.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtResTimeout.GotFocus += new RoutedEventHandler(txtFokuslandi);

            txtIPAddress1.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress2.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress3.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress4.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtPort.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtCnnTimeout.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtResTimeout.LostFocus += new RoutedEventHandler(txtFokuslandi);

            // portlar combovox'a aktarıldı
            lstPorts.SelectionChanged += new SelectionChangedEventHandler(Liste_Degisti);


            //slider event ataması
            SlBaudRate.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Degisti);
            numKoleID.ValueChanged += new RoutedEventHandler(numKoleID_ValueChanged);
            SlParite.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Degisti);

            // The order matters. Data must be loaded before PortStatus selects Data's stored port,
            // and before ResetData pushes values into the controls. ResetData raises change
            // handlers that compare against Data, and it ends with Save and Cancel disabled.
            DosyaOku();
            PortStatus();
            this.ResetData();

            // tcp açık mı rtu açık mı kontrolü
            if (Properties.tcpSettings.Default.cnnTCP)
            {
                // Enables the TCP group or the RTU group according to the persisted mode.
                AktifPasifYap(true);
            }
            else
            {
                AktifPasifYap(false);
            }
        }

        //PENCEREDE YAPILAN BİR ÇOOK İŞLEM

        //pencere sürükleme
        private void lblPortSettings_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The window cannot be dragged while a scan is running.
            if ((workerWait != null) && workerWait.IsBusy)
            {
                return;
            }

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // DragMove needs the left mouse button to be down, which the check above ensures.
                DragMove();
            }
        }

        //Escape tuşuna basıldığında pencere kapanır
        void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Escape closes the window without calling ResetData, unlike the exit button.
                this.Close();
            }
        }

        //port refresh edilir
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Re-enumerates the serial ports and reselects the stored port if it is present.
            PortStatus();
        } //btnRefresh_Click

        //bilgiler kaydedilir
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // FillData must run first. DosyaYaz persists from Data, so reversing the order would
            // save the old values.
            FillData();
            DosyaYaz();
            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }//btnSave_Click

        // bilgiler tersine çevrilir ve yazılır.
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // ResetData sets the radio buttons from the persisted mode. That raises radioChecked,
            // which brings Data's mode back in line before the enable state is reapplied.
            ResetData();

            // tcp açık mı rtu açık mı kontrolü
            if (Properties.tcpSettings.Default.cnnTCP)
            {
                AktifPasifYap(true);
            }
            else
            {
                AktifPasifYap(false);
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Controls are restored before closing. Data is not re-read from the persisted
            // settings here.
            ResetData();
            this.Close();
        }

        //bu butona basıldığında pencere açılır
        private void btnOtomatik_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the completion handler enables it again.
            btnOtomatik.IsEnabled = false; //buton basılınca diğer basılmasını engeller

            this.w = new waitWindow(false);
            this.w.Owner = this;
            // 5187 = 7 baud rates × 3 parities × 247 addresses. This matches the largest count the
            // worker reports.
            this.w.progWait.Maximum = 5187;
            this.w.progWait.Value = 0;
            this.w.progWait.Visibility = Visibility.Visible;
            this.w.lblESC.Visibility = Visibility.Visible;
            this.w.BorderBrush = System.Windows.Media.Brushes.DarkRed;
            this.w.Show();

            // A scan that finds nothing must not apply the previous scan's hit.
            tempBaudRate = 0;
            tempSlaveID = 0;

            // Handlers are attached to each new worker. The completion handler disposes the worker
            // and detaches DoWork.
            workerWait = new BackgroundWorker();
            workerWait.WorkerSupportsCancellation = true;
            workerWait.WorkerReportsProgress = true;

            workerWait.DoWork += new DoWorkEventHandler(workerWait_DoWork);
            workerWait.ProgressChanged += new ProgressChangedEventHandler(workerWait_ProgressChanged);
            workerWait.RunWorkerCompleted += new RunWorkerCompletedEventHandler(workerWait_RunWorkerCompleted);

            // A freshly created worker is never busy, so this always starts the scan.
            if (!(workerWait.IsBusy))
                workerWait.RunWorkerAsync();
        } //btnOtomatik_Click

        //veriler sıfırlanır
        public void ResetData()
        {
            //radio butons önceki haline getirilir
            if (Properties.tcpSettings.Default.cnnTCP)
            {
                // Setting IsChecked raises radioChecked, which sets Data's mode to match the
                // persisted mode.
                cnnTCP.IsChecked = true;
            }
            else
            {
                cnnRTU.IsChecked = true;
            }

            //bilgiler önceki haline sıfırlanır
            numKoleID_tcp.Value = Data.tcpSettings.slaveID_tcp;
            // The stored address must have at least four dot-separated parts. With fewer, the [3]
            // index throws.
            txtIPAddress1.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[0];
            txtIPAddress2.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[1];
            txtIPAddress3.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[2];
            txtIPAddress4.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[3];
            txtPort.Text = Properties.tcpSettings.Default.port_tcp.ToString();
            txtCnnTimeout.Text = Properties.tcpSettings.Default.cnnTimeout.ToString();
            txtResTimeout.Text = Properties.tcpSettings.Default.resTimeout.ToString();

            //eğer datanın icinde port bilgisi varsa listboxta seçer
            if (!String.IsNullOrEmpty(Data.portSettings.port))
            {
                lstPorts.SelectedItem = Data.portSettings.port;
            }
            else
            {
                lstPorts.SelectedItem = null;
            }

            //bilgiler önceki haline sıfırlanır
            SlBaudRate.Value = Metodlar.baudRateToIndeks(Data.portSettings.baudRate);
            SlParite.Value = Data.portSettings.parite;
            numKoleID.Value = Data.portSettings.slaveID;

            //save ve iptal disable
            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }//ResetData

        //bilgiler doldurulur dataya aktarılır
        void FillData()
        {
            //tcp seçilmişse
            if (Data.tcpSettings.cnnTCP)
            {
                Data.tcpSettings.slaveID_tcp = (byte)numKoleID_tcp.Value;
                Data.tcpSettings.ipAdresi = txtIPAddress1.Text + "." + txtIPAddress2.Text + "." +
                                            txtIPAddress3.Text + "." + txtIPAddress4.Text;
                // Convert.ToUInt16 throws on empty or non-numeric text, and on values above 65535.
                Data.tcpSettings.port_tcp = Convert.ToUInt16(txtPort.Text);
                Data.tcpSettings.cnnTimeout = Convert.ToUInt16(txtCnnTimeout.Text);
                Data.tcpSettings.resTimeout = Convert.ToUInt16(txtResTimeout.Text);
            }
            else //rtu seçilmisse
            {
                // RTU fields are copied only when a port is selected. Otherwise Data keeps its
                // earlier RTU values.
                if (lstPorts.SelectedItem != null)
                {
                    Data.portSettings.port = lstPorts.SelectedItem.ToString();
                    Data.portSettings.baudRate = Metodlar.indeksToBaudRate((int)SlBaudRate.Value);
                    Data.portSettings.parite = (int)(SlParite.Value);
                    Data.portSettings.slaveID = (byte)numKoleID.Value;
                }
            }

            //rtu tcp durumu ana forma actırılmak için
            if (mWin != null)
            {
                // The main window is told to refresh its display of the RTU or TCP state.
                mWin.PortDurumuGoster();
            }
        } //FillData

        //bilgiler dosyadan okunup dataya aktarılıyor
        public static void DosyaOku()
        {
            //rtu tcp durumu
            Data.tcpSettings.cnnTCP = Properties.tcpSettings.Default.cnnTCP;

            //tcp ayarları
            Data.tcpSettings.slaveID_tcp = Properties.tcpSettings.Default.slaveID_tcp;
            Data.tcpSettings.ipAdresi = Properties.tcpSettings.Default.ipAdresi;
            Data.tcpSettings.port_tcp = Properties.tcpSettings.Default.port_tcp;
            Data.tcpSettings.cnnTimeout = Properties.tcpSettings.Default.cnnTimeout;
            Data.tcpSettings.resTimeout = Properties.tcpSettings.Default.resTimeout;

            //rtu bilgileri
            Data.portSettings.port = Properties.portSettings.Default.port;
            Data.portSettings.baudRate = Properties.portSettings.Default.baudRate;
            Data.portSettings.parite = Properties.portSettings.Default.parite;
            Data.portSettings.slaveID = Properties.portSettings.Default.slaveID;
        }//DosyaOku

        //bilgiler dataya aktarılıp dosyaya kaydediliyor
        public static void DosyaYaz()
        {
            // Only the active mode's group is persisted. The other group's saved values stay as
            // they were.
            if (Data.tcpSettings.cnnTCP)
            {
                //tcp ayarları
                Properties.tcpSettings.Default.slaveID_tcp = Data.tcpSettings.slaveID_tcp;
                Properties.tcpSettings.Default.ipAdresi = Data.tcpSettings.ipAdresi;
                Properties.tcpSettings.Default.port_tcp = Data.tcpSettings.port_tcp;
                Properties.tcpSettings.Default.cnnTimeout = Data.tcpSettings.cnnTimeout;
                Properties.tcpSettings.Default.resTimeout = Data.tcpSettings.resTimeout;
                Properties.tcpSettings.Default.Save();
            }
            else
            {
                //rtu bilgileri
                Properties.portSettings.Default.port = Data.portSettings.port;
                Properties.portSettings.Default.baudRate = Data.portSettings.baudRate;
                Properties.portSettings.Default.parite = Data.portSettings.parite;
                Properties.portSettings.Default.slaveID = Data.portSettings.slaveID;
                Properties.portSettings.Default.Save();
            }

            //rtu tcp durumu
            Properties.tcpSettings.Default.cnnTCP = Data.tcpSettings.cnnTCP;
            Properties.tcpSettings.Default.Save();
        }//DosyaYaz

        // portlar okunup comboxa aktarılır
        private bool PortStatus()
        {
            // Lists the serial port names currently present on the machine.
            lstPorts.ItemsSource = SerialPort.GetPortNames();
            lstPorts.Items.Refresh();

            // Returns true when at least one port exists. In that case it also reselects Data's
            // port and enables the RTU sliders. Otherwise it clears the list and disables the
            // sliders.
            if (lstPorts.Items.Count > 0)
            {
                if (Data.portSettings.port != null)
                {
                    lstPorts.SelectedItem = Data.portSettings.port;
                }
                else
                {
                    lstPorts.SelectedIndex = -1;
                }

                SlBaudRate.IsEnabled = true;
                SlParite.IsEnabled = true;

                return true;
            }
            else
            {
                lstPorts.ItemsSource = null;

                SlBaudRate.IsEnabled = false;
                SlParite.IsEnabled = false;

                return false;
            }
        }//PortStatus

        //RTU VE TCP CHECKED OLDUĞUNDA OLAN DURUML
        private void radioChecked(object sender, RoutedEventArgs e)
        {
            // At this point Data's mode still holds the previous selection, because it is updated
            // only at the end. If the new selection matches it, Save and Cancel are turned off; if
            // it differs, they are turned on.
            if ((bool)cnnTCP.IsChecked)
            {
                if (Data.tcpSettings.cnnTCP)
                {
                    //başlangıçta true ise etkinliği varsayılan hale getirir
                    AktifPasifYap(true);
                    DuzenleIptalYap(false);
                }
                else
                {
                    //ilk defa yapılan değişiklik varsayılan durumdan
                    //sonraki ilk değişiklik etkin hale getirilir
                    AktifPasifYap(true);
                    DuzenleIptalYap(true);
                }
            }
            else
            {
                if (Data.tcpSettings.cnnTCP)
                {
                    //sonraki ilk değişiklik etkin hale getirilir
                    AktifPasifYap(false);

                    // In RTU mode, Save and Cancel are changed only when a port is selected,
                    // because without a port FillData would copy nothing.
                    if (lstPorts.SelectedItem != null)
                    {
                        DuzenleIptalYap(true);
                    }

                }
                else
                {
                    //başlangıçta false ise etkinliği varsayılan hale getirir
                    AktifPasifYap(false);

                    if (lstPorts.SelectedItem != null)
                    {
                        DuzenleIptalYap(false);
                    }

                }
            }

            // This must stay last, because the branches above read the previous mode.
            Data.tcpSettings.cnnTCP = (bool)cnnTCP.IsChecked;
        } //radioChecked

        //değişiklik kontrol edilir
        private bool ChangeCheck()
        {

            //rtu tcp durumu kontrol edilmiş se
            if (Data.tcpSettings.cnnTCP != Properties.tcpSettings.Default.cnnTCP)
            {
                return true;
            }

            //başlangıç durumu tcp ise
            if (Data.tcpSettings.cnnTCP)
            {
                // Fields are compared with Data, not the persisted settings, and the comparison is
                // text against text. For example, a stored port of 502 and a box holding "502"
                // count as unchanged.
                if (numKoleID_tcp.Value != Data.tcpSettings.slaveID_tcp)
                {
                    return true;
                }
                if (txtIPAddress1.Text != parcala(Data.tcpSettings.ipAdresi)[0])
                {
                    return true;
                }
                if (txtIPAddress2.Text != parcala(Data.tcpSettings.ipAdresi)[1])
                {
                    return true;
                }
                if (txtIPAddress3.Text != parcala(Data.tcpSettings.ipAdresi)[2])
                {
                    return true;
                }
                if (txtIPAddress4.Text != parcala(Data.tcpSettings.ipAdresi)[3])
                {
                    return true;
                }
                if (txtPort.Text != Data.tcpSettings.port_tcp.ToString())
                {
                    return true;
                }
                if (txtCnnTimeout.Text != Data.tcpSettings.cnnTimeout.ToString())
                {
                    return true;
                }
                if (txtResTimeout.Text != Data.tcpSettings.resTimeout.ToString())
                {
                    return true;
                }


                return false;
            }
            else
            {
                //eğer port boş değilse
                if (lstPorts.SelectedItem != null)
                {

                    if (lstPorts.SelectedItem.ToString() != Data.portSettings.port)
                    {
                        return true;
                    }
                    // The slider's position is compared with the stored baud rate converted to an
                    // index.
                    if (SlBaudRate.Value != Metodlar.baudRateToIndeks(Data.portSettings.baudRate))
                    {
                        return true;
                    }
                    if (SlParite.Value != Data.portSettings.parite)
                    {
                        return true;
                    }
                    if (numKoleID.Value != Data.portSettings.slaveID)
                    {
                        return true;
                    }

                }

            }
            return false;
        } //ChangeCheck

        //slider değiştiğimde olan olay
        public void Slider_Degisti(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            // A slider move enables Save and Cancel only while the controls differ from Data.
            if (ChangeCheck())
            {
                //değişiklik olmuşsa save ve iptal aktif olur
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }
        } //Slider_Degisti

        //listboxta seçim değiştiğimde olan olay
        public void Liste_Degisti(object sender, SelectionChangedEventArgs e)
        {
            if (ChangeCheck())
            {
                //değişiklik olmuşsa save ve iptal aktif olur
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }

            // The automatic scan needs a port, so its button follows the list selection.
            if (lstPorts.SelectedItems.Count > 0)
            {
                btnOtomatik.IsEnabled = true;
            }
            else
            {
                btnOtomatik.IsEnabled = false;
            }
        } //Liste_Degisti

        //numeric ID değiştiğimde olan olay
        public void numKoleID_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Both blocks set Save and Cancel to the same result of ChangeCheck.
            if (ChangeCheck())
            {
                //başlangıçtaki değerlerden farklı olduğunda butonlar aktif edilir
                DuzenleIptalYap(true);
            }
            else
            {
                DuzenleIptalYap(false);
            }

            if (ChangeCheck())
            {
                //değişiklik olmuşsa save ve iptal aktif olur
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }

            // Only the RTU control is clamped into its MinValue–MaxValue range, whichever control
            // raised the event.
            if (numKoleID.Value < numKoleID.MinValue)
            {
                numKoleID.Value = numKoleID.MinValue;
            }
            if (numKoleID.Value > numKoleID.MaxValue)
            {
                numKoleID.Value = numKoleID.MaxValue;
            }
        } //numKoleID_ValueChanged

        //IP değiştiğimde olan olay
        private void txtDegisti(object sender, TextChangedEventArgs e)
        {
            TextBox txt = (TextBox)sender;

            if (ChangeCheck())
            {
                //değişiklik olmuşsa save ve iptal aktif olur
                DuzenleIptalYap(true);
            }
            else
            {
                DuzenleIptalYap(false);
            }

            //imleç her zaman sondan girmeye başlar
            txt.Select(txt.Text.Length, 1);
        } //txtDegisti

        //kullanıcının textbox font girmesini engeller
        private void txtTusBasildi(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;
            string myStr = txt.Text;
            // Keeps only the first run of digits, parsed as an integer. For example, "12a34" gives
            // "12", "007" gives "7", and "abc" gives empty text. A run too large for Int32 makes
            // Convert.ToInt32 throw.
            Regex r = new Regex(@"[0-9]+");
            Match m = r.Match(myStr);
            if (string.IsNullOrEmpty(m.Value))
            {
                txt.Text = "";
            }
            else
            {
                int myInt = Convert.ToInt32(m.Value);
                txt.Text = myInt.ToString();
            }
        }//txtTusBasildi

        //kullanıcı textbox focuslandığında olan olay
        private void txtFokuslandi(object sender, RoutedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // Runs on both gaining and losing focus. The text is selected, then clamped according
            // to the box's name.
            txt.SelectAll();

            int tempText;
            // A failed parse, including empty text or a value beyond Int32, sets the box to its
            // lower bound.
            bool number = Int32.TryParse(txt.Text, out tempText);

            switch (txt.Name)
            {
                case "txtIPAddress1":
                case "txtIPAddress2":
                case "txtIPAddress3":
                case "txtIPAddress4":

                    // Octets are clamped to 0–255. For example, "300" becomes "255".
                    if (!number)
                    {
                        txt.Text = "0";
                    }
                    else
                    {
                        if ((Convert.ToInt32(txt.Text) < 0) || (String.IsNullOrEmpty(txt.Text)))
                        {
                            txt.Text = "0";

                        }
                        else if (Convert.ToInt32(txt.Text) > 255)
                        {
                            txt.Text = "255";
                        }
                    }

                    break;
                case "txtPort":

                    // The port is clamped to 1–65535, matching the later ToUInt16 conversion.
                    if (!number)
                    {
                        txt.Text = "1";
                    }
                    else
                    {
                        if (Convert.ToInt32(txt.Text) < 1)
                        {
                            txt.Text = "1";
                        }
                        else if (Convert.ToInt32(txt.Text) > 65535)
                        {
                            txt.Text = "65535";
                        }

                    }

                    break;

                case "txtCnnTimeout":
                    // Both timeouts are clamped to 300–30000. For example, "50" becomes "300" and
                    // "45000" becomes "30000".
                    if (!number)
                    {
                        txt.Text = "300";
                    }
                    else
                    {
                        if (Convert.ToInt32(txt.Text) < 300)
                        {
                            txt.Text = "300";
                        }
                        else if (Convert.ToInt32(txt.Text) > 30000)
                        {
                            txt.Text = "30000";
                        }
                    }

                    break;
                case "txtResTimeout":
                    if (!number)
                    {
                        txt.Text = "300";
                    }
                    else
                    {
                        if (Convert.ToInt32(txt.Text) < 300)
                        {
                            txt.Text = "300";
                        }
                        else if (Convert.ToInt32(txt.Text) > 30000)
                        {
                            txt.Text = "30000";
                        }
                    }

                    break;

            }
        } //txtFokuslandi

        //Tcp Rtu checkboxları
        private void AktifPasifYap(bool durum)
        {
            // True enables the TCP controls and disables the RTU controls, including the refresh
            // button. False does the opposite.
            numKoleID_tcp.IsEnabled = durum;
            txtIPAddress1.IsEnabled = durum;
            txtIPAddress2.IsEnabled = durum;
            txtIPAddress3.IsEnabled = durum;
            txtIPAddress4.IsEnabled = durum;
            txtPort.IsEnabled = durum;
            txtCnnTimeout.IsEnabled = durum;
            txtResTimeout.IsEnabled = durum;

            if (durum == true)
            {
                lstPorts.IsEnabled = false;
                btnRefresh.IsEnabled = false;
                numKoleID.IsEnabled = false;
                SlBaudRate.IsEnabled = false;
                SlParite.IsEnabled = false;
            }
            else
            {
                lstPorts.IsEnabled = true;
                btnRefresh.IsEnabled = true;
                numKoleID.IsEnabled = true;
                SlBaudRate.IsEnabled = true;
                SlParite.IsEnabled = true;
            }

        }//AktifPasifYap

        //ip adresini parçalamayı sağlar
        private string[] parcala(string ip)
        {
            string[] ipParcalanmis = ip.Split('.');
            return ipParcalanmis;
        } //parçalama

        //Save ve iptal butonlarını düzenler
        private void DuzenleIptalYap(bool durum)
        {
            // Save and Cancel are always enabled or disabled together.
            btnSave.IsEnabled = durum;
            btnCancel.IsEnabled = durum;
        } //DuzenleIptalYap

        //bağlantı ayarları otomatik moddan gelen fonksiyonlar

        // bu fonksiyon ana thread'den değişkenleri alır ve farklı ayarları dener
        private void workerWait_DoWork(object sender, DoWorkEventArgs e)
        {
            int indeks;
            int modelWaitTime = 10;
            // Receives the two registers read from address 0. Only the success flag of the read is
            // used.
            ushort[] temp = new ushort[2];
            String port = null;
            ArrayList baudRateT = new ArrayList { 57600, 38400, 19200, 9600, 4800, 2400, 1200 };
            int loopCount = 0;

            // Controls belong to the UI thread, so the selected port is read through the main
            // window's dispatcher. It is read once and then used for the whole scan.
            mWin.uiDispatcher.Invoke(new Action(() =>
            {
                if (lstPorts.SelectedItems.Count > 0)
                {
                    port = lstPorts.SelectedItem.ToString();
                }
                else
                {
                    port = null;
                }
            }));

            // With no port selected, the scan ends at once with the results still at zero, and the
            // completion handler shows the error message.
            if (port != null)
            {
                // Baud rates are tried from fastest to slowest. Slower rates get a larger value in
                // the last argument passed to Open.
                foreach (int baudRate in baudRateT)
                {
                    switch (baudRate)
                    {
                        case 1200:
                            modelWaitTime = 400;
                            break;
                        case 2400:
                            modelWaitTime = 300;
                            break;
                        case 4800:
                            modelWaitTime = 120;
                            break;
                        case 9600:
                            modelWaitTime = 60;
                            break;
                        case 19200:
                            modelWaitTime = 30;
                            break;
                        case 38400:
                            modelWaitTime = 30;
                            break;
                        case 57600:
                            modelWaitTime = 20;
                            break;
                    }
                    // Parity indexes 0 to 2 are mapped through indeksToParite. The port is
                    // reopened for each baud rate and parity pair.
                    for (indeks = 0; indeks <= 2; indeks++)
                    {
                        mWin.rwd.Open(port, baudRate, Metodlar.indeksToParite(indeks), modelWaitTime);
                        // Tries every address from 1 to 247. The byte counter stops when it
                        // reaches 248, so it does not wrap around.
                        for (byte adres = 1; adres <= 247; adres++)
                        {
                            // This counts attempts across all passes and reaches 5187 on a full
                            // scan that finds nothing.
                            loopCount++;
                            //bilgi alınabilirse port ayarlarını geri verir
                            if (mWin.rwd.SendFc3_DefaultSettings(
                                            adres,
                                            0,
                                            2,
                                            ref temp))
                            {
                                //cihaz cevap verdiyse portu kapatır
                                mWin.rwd.sp.Close();
                                // The first combination that answers wins. Later ones are never
                                // tried.
                                tempBaudRate = baudRate;
                                tempParite = Metodlar.indeksToParite(indeks);
                                tempSlaveID = adres;

                                return;
                            }
                            else
                            {
                                //yapılan denemeyi iptal edilirse return eder
                                if (workerWait.CancellationPending)
                                {
                                    mWin.rwd.sp.Close();
                                    e.Cancel = true;

                                    return;
                                }
                            }
                            // The attempt count is passed as the progress value, not a percentage,
                            // to match the progress bar's Maximum of 5187.
                            workerWait.ReportProgress(loopCount);
                        }
                        // The port is closed after each full address sweep, before it is reopened
                        // with the next parity.
                        mWin.rwd.sp.Close();
                    }
                }
            }
        } //workerWait_DoWork

        // bu fonksiyon yapılan denemeyi pencerede gösterir
        private void workerWait_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Raised on the UI thread, so the wait window's progress bar can be set directly.
            this.w.progWait.Value = e.ProgressPercentage;
        } //workerWait_ProgressChanged

        //otomatik fonksiyon bittiğinde gelen bilgileri portlara
        //atıyor enerji analizörünün otomatik bağlantı fonksiyonu
        private void workerWait_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            btnOtomatik.IsEnabled = true;

            // The wait window is closed here only when the scan was not cancelled.
            if (!(e.Cancelled))
            {
                this.w.Close();

                // Both values were zeroed before the scan, and addresses start at 1, so both being
                // positive means a device answered. The hit only fills the RTU controls. Those
                // changes enable Save, and nothing is persisted until Save is pressed.
                if (tempBaudRate > 0 && tempSlaveID > 0)
                {
                    SlBaudRate.Value = Metodlar.baudRateToIndeks(tempBaudRate);
                    SlParite.Value = Metodlar.pariteToIndeks(tempParite);
                    numKoleID.Value = tempSlaveID;
                }
                else
                {
                    // The modal alert shows the localized failure message, owned by this window.
                    alertWindow w2 = new alertWindow()
                    {
                        lblAlertMessage = { Text = "\n" + rm.GetString("msgOtomatikError", ci) },
                        BorderBrush = System.Windows.Media.Brushes.DarkRed,
                        Owner = this
                    };
                    w2.ShowDialog();
                }
            }
            // The worker is single-use: it is disposed, and the next click creates a new one.
            workerWait.Dispose();
            workerWait.DoWork -= workerWait_DoWork;
        } //workerWait_RunWorkerCompleted

    }//class
} //namespace
