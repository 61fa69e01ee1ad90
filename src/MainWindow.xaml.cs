/*
 * Drives one workstation's label cycle from a WPF window: after a jig barcode is accepted, Start
 * runs DoWork on a background task that loops over units. Each pass scans a product barcode into
 * modelInfo and labelData, then runs a serial handshake with a PLC. On success it fills a printer
 * template, copies it to the LPT1 mapping and asks the operator to verify the printed code. Every
 * outcome is written to the Plate_Assy table by inserting or updating the row keyed by the PCB
 * barcode, and the lot's total, pass and fail counts are read back and shown. Worker-side UI
 * changes go through Dispatcher.Invoke, and ReadDBInfo must load the database settings before any
 * query.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;

using BkLogger;
using BumPlateKr.Properties;
using System.Windows.Threading;

namespace BumPlate
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// These paths are built from the current working directory when the window is constructed,
        /// so the program must be started with its own folder as the working directory.
        /// </summary>
        readonly public string IDInfoFile = Environment.CurrentDirectory + @"\Config\Id.xml";
        readonly public string dbInfoFile = Environment.CurrentDirectory + @"\Config\db.xml";
        readonly public string ConfigFile = Environment.CurrentDirectory + @"\Config\Config.xml";
        readonly public string PrnConfFile = Environment.CurrentDirectory + @"\Config\PrnConfig.xml";

        /// <summary>
        /// Shared state: dialogs and DoWork fill these objects, and MakePrn, SaveToDb and the count
        /// queries read them, so their contents always describe the unit currently in the cycle.
        /// </summary>
        public Config config = new Config();
        public DBConf dbConf = new DBConf();
        public LoginInfo loginInfo = new LoginInfo();
        public ModelInfo modelInfo = new ModelInfo();
        public LabelData labelData = new LabelData();
        bool bActivated;
        /// <summary>
        /// Opened at the start of each PlcStart call and closed when its polling loop runs out.
        /// </summary>
        private SerialComm serialComm = new SerialComm();
        public bool AlreadyDonePlateAssy = false;
        /// <summary>
        /// Kept by IsOpenedDBConnection and closed in Window_Closing; the query methods here open
        /// their own short-lived connections instead.
        /// </summary>
        SqlConnection sqlConnection;
        /// <summary>
        /// Jig code accepted by the startup jig dialog; it is written to the JIG_No column of every
        /// saved row.
        /// </summary>
        public string strJig;

        /// <summary>
        /// Lot, car and model of the first successful scan in this session; GetLotTotalCount
        /// filters its counts by this lot number.
        /// </summary>
        public string LotNo1st = "";
        public string Car1st = "";
        public string Model1st = "";

        /// <summary>
        /// Pieces of the control-character payload built in MakePrn: the separator is the U+001D
        /// character and the header places U+001E before and U+001D after 06. TRAILER is empty, so
        /// the last field ends the string.
        /// </summary>
        public static class DataMatrix
        {
            public const string HEADER = "[)>\u001E06\u001D";
            public const string SEPERATOR = "\u001D";
            public const string TRAILER = "";        
        }

        public MainWindow()
        {
            InitializeComponent();

            Logger.Instance.Info("-------- 프로그램을 시작합니다 --------");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Config values shown here come from the config instance as constructed. The DB
            // settings must load, or the process exits with code 0 before anything else runs.
            SetLableBackground(Result, Colors.Gainsboro, "");

            txtID.Text = loginInfo.ID;
            txtLineNo.Text = config.LineNo;            
            if (!ReadDBInfo())
            {
                BKMessageBox.ShowDialog("Failed to read db info!");
                System.Environment.Exit(0);
            }

            //network path mapping
            string cmd = string.Format(@"net use LPT1 \\{0}\ZD /yes", Environment.MachineName);
            // Maps LPT1 to the ZD share on this machine with net use so that PrintPrn can copy
            // label files to it; /yes answers any prompt.
            RunCmd(cmd);
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The jig dialog runs after the window first renders. Start stays disabled unless the
            // dialog returns true, and its strJig is kept for the JIG_No column.
            JigBarcodeScan jigBarcodeScan = new JigBarcodeScan(this);        
            jigBarcodeScan.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            jigBarcodeScan.ShowDialog();

            if (jigBarcodeScan.DialogResult == true)
            {
                SetActivate(true);
                strJig = jigBarcodeScan.strJig;
            }                
            else
                SetActivate(false);
      
            txtID.Text = loginInfo.ID;
        }
        public bool ShowMessageBox(string msg)
        {
            bool bResult = false;
            // Invoke is synchronous, so a caller on the worker thread waits until the dialog
            // closes and then gets its result; the message is also copied into Notice and the log.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                bResult = BKMessageBox.ShowDialog(msg);
            }));
            DisplayText(Notice, msg);

            return bResult;
        }

        public void DisplayText(TextBox textbox, string msg)
        {
            // Can be called from the worker thread: the text is set through the dispatcher, and
            // the message is also logged at debug level.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                textbox.Text = msg;
            }));

            Logger.Instance.Debug(msg);
        }
        DispatcherTimer blinkTimer = null;
        bool blinkOn = false;
        public void DisplayBlinkMessage(string msg)
        {
            // Empty text stops blinking; the foreground keeps whichever colour the last tick set.
            if(msg == "")
            {
                if(blinkTimer != null)
                {
                    blinkTimer.Stop();
                }                       
            }
            else
            {
                // Created once on first use and reused, so Tick is attached only once. A
                // DispatcherTimer ticks on the dispatcher of the thread that creates it, so the
                // first call with text should come from the UI thread.
                if (blinkTimer == null)
                {
                    blinkTimer = new DispatcherTimer();
                    blinkTimer.Tick += DispatcherTimer_Tick;
                    blinkTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                }
                blinkTimer.Start();
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {                
                Notice.Text = msg;
            }));          
        }
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {            
            // Alternates Notice between blue and black, flipping blinkOn after each 500 ms tick.
            if(blinkOn)
                Notice.Foreground = System.Windows.Media.Brushes.Blue;
            else
                Notice.Foreground = System.Windows.Media.Brushes.Black;

            blinkOn = !blinkOn;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closes the shared connection only if one was ever created.
            if (sqlConnection != null)
                sqlConnection.Close();
        }
        public void SetActivate(bool bAct)
        {
            // Start is enabled only while a jig has been accepted; DoWork also disables and
            // re-enables Start around a run.
            bActivated = bAct;

            if(bActivated)
                Start.IsEnabled = true;
            else
                Start.IsEnabled = false;
        }       
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            // The cycle runs on a thread-pool task so the serial polling and sleeps in PlcStart
            // don't freeze the window. Every UI access inside DoWork therefore goes through the
            // Dispatcher.
            Task task = new Task(this.DoWork);
            task.Start();
        }
        public void DoWork()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // Disabling Start keeps a second worker from being started while this one runs.
                Start.IsEnabled = false;
            }));

            // Each pass handles one unit. The loop ends on a cancelled or NG scan, a serial-port
            // failure, a template failure, a database failure, or when the operator cancels the
            // label check; otherwise it goes back to the next scan.
            while (true)
            {
                AlreadyDonePlateAssy = false;
                this.SetLableBackground(this.Result, Colors.Gainsboro, "");
                bool bResult = false;
                bool bCanceled = false;
                
                // The worker waits here until the scan dialog closes. GetEolData receives
                // modelInfo and labelData by ref, and those objects then feed the template, the DB
                // row and the count queries.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    BarcodeScan barcodeScan = new BarcodeScan(this);
                    barcodeScan.Owner = this;
                    barcodeScan.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    barcodeScan.ShowDialog();
                    bResult = barcodeScan.DialogResult == true;
                    bCanceled = barcodeScan.Canceled;

                    if (bResult)
                    {
                        barcodeScan.GetEolData(ref modelInfo, ref labelData);
                        // These are set only by the first successful scan while LotNo1st and
                        // Car1st are still empty. Nothing shown clears them, so the counts keep
                        // following the first lot seen even when later scans carry another lot
                        // number.
                        if (LotNo1st == "" && Car1st=="")
                        {
                            LotNo1st = labelData.LotNo;
                            Car1st = modelInfo.Car;
                            Model1st = modelInfo.Model;
                        }
                        this.txtLotNo.Text = labelData.LotNo;
                        this.txtCar.Text = modelInfo.Car;
                        this.txtModel.Text = modelInfo.Model;
                        this.txtType.Text = modelInfo.Type;
                        this.txtPcbaPN.Text = modelInfo.PCBAPartNo;
                        this.txtPartNo.Text = modelInfo.PartNo;
                        this.txtEONo.Text = modelInfo.EONo;
                        this.txtALCCode.Text = modelInfo.AlcCode;
                    }
                    Logger.Instance.Debug(string.Format("lot :{0},car:{1},model:{2},type:{3},pcbapartno:{4},partno:{5},eoNo:{6},AlcCode:{7}", labelData.LotNo, modelInfo.Car, modelInfo.Model, modelInfo.Type, modelInfo.PCBAPartNo, modelInfo.PartNo,
                       modelInfo.EONo, modelInfo.AlcCode));
                }));

                // A cancelled scan clears the result label and stops quietly; a failed scan that
                // wasn't cancelled shows NG.
                if (bResult == false)
                {
                    if (bCanceled)
                    {
                        this.SetLableBackground(this.Result, Colors.Gainsboro, "");
                        break;
                    }
                }

                if (!bResult && !bCanceled)
                {
                    this.SetLableBackground(this.Result, Colors.Salmon, "NG");
                    break;
                }

                string strError = "";
                bool LabelCheckCanceled = false;
                Logger.Instance.Info("PLC Start... ");
                // PlcStart returns 1 for a completed exchange, -1 for an alarm or time-out, and -3
                // when the port can't be opened; only -3 skips the DB upload and the counts.
                int rt = this.PlcStart(ref strError);
                if (rt == -3)
                {
                    ShowMessageBox(strError);
                    DisplayText(this.Notice, strError);
                    this.SetLableBackground(Result, Colors.Salmon, "Error");
                    break;
                }

                if (rt == 1) //success
                {
                    //make prn
                    string prnFile = System.Environment.CurrentDirectory + @"\toPrint.prn";
                    // MakePrn also fills labelData.QRDataMatrix and QRCodeString, which the label
                    // check and SaveToDb read, so it must run before both.
                    if (!MakePrn(prnFile))
                    {
                        Logger.Instance.Error("MakePrn returned false.");
                        break;
                    }
                    PrintPrn(prnFile);

                    bool bCheckResult = false;
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                   
                        // The form receives the control-character payload built by MakePrn. Its
                        // DialogResult decides PASS or FAIL, and IsCanceled ends the loop only
                        // after this unit has been saved and counted.
                        LabelCheckForm labelCheckForm = new LabelCheckForm(this, labelData.QRDataMatrix);
                        labelCheckForm.Owner = this;
                        labelCheckForm.WindowStartupLocation = WindowStartupLocation.CenterOwner;                                                      
                        labelCheckForm.ShowDialog();
                        bCheckResult = labelCheckForm.DialogResult.Value;
                        LabelCheckCanceled = labelCheckForm.IsCanceled;   
                     
                    }));

                    string resultStr = "";
                    if (bCheckResult)
                        resultStr = "PASS";
                    else
                        resultStr = "FAIL";
                    // A completed PLC exchange always uploads error code E00; PASS or FAIL comes
                    // only from the label check and is written to both the scan and the result
                    // columns.
                    string saveError = "";

                    //db upload
                    if (!SaveToDb(labelData.QRDataMatrix, resultStr, resultStr, "E00", ref saveError))
                    {
                        ShowMessageBox(saveError);
                        DisplayText(this.Notice, saveError);
                        SetLableBackground(Result, Colors.Salmon, "NG");
                        break;
                    }
                    else
                    {
                        DisplayText(this.Notice, "DB Upload completed.");
                        SetLableBackground(Result, bCheckResult ? Colors.MediumSeaGreen : Colors.Salmon, bCheckResult ? "OK" : "NG");
                    }
                }
                else if (rt < 0)
                {
                    string err = "";
                    // Maps the PLC code left in strError to a DB code: 01 to 04 become E01 to E04,
                    // and anything else becomes E05. Example: an emergency stop leaves 02 and
                    // uploads E02, while a time-out with no alarm leaves time out! and uploads
                    // E05.
                    switch (strError)
                    {
                        case "01":
                            err = "E" + strError;
                            break;
                        case "02":
                            err = "E" + strError;
                            break;
                        case "03":
                            err = "E" + strError;
                            break;
                        case "04":
                            err = "E" + strError;
                            break;
                        default:
                            err = "E05";
                            break;
                    }
                    // The notice box shows the raw PLC code, while the E-prefixed code goes to the
                    // database.
                    DisplayText(this.Notice, strError);
                    SetLableBackground(Result, Colors.Salmon, "NG");

                    //db upload
                    if (!SaveToDb(labelData.QRDataMatrix, "FAIL", "FAIL", err, ref strError))
                    {
                        ShowMessageBox(strError);
                        DisplayText(this.Notice, strError);
                        SetLableBackground(Result, Colors.Salmon, "NG");
                        break;
                    }
                    else
                    {
                        DisplayText(this.Notice, "DB Upload completed.");
                    }
                }

                // Counts are refreshed after every unit, including failed exchanges, so the
                // display includes the row just saved.
                int totalCount = 0, passCount = 0, failCount = 0;
                if (GetLotTotalCount(ref totalCount, ref passCount, ref failCount, ref strError) == false)
                {
                    ShowMessageBox(strError);
                    break;
                }
                DisplayText(this.txtTotalCount, totalCount.ToString());
                DisplayText(this.txtPassCount, passCount.ToString());
                DisplayText(this.txtFailCount, failCount.ToString());

                // LabelCheckCanceled is set only on the success path, so a cancelled check still
                // uploads and counts the unit before the loop ends.
                if(LabelCheckCanceled)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        Start.IsEnabled = true;
                    }));
                    break;
                }
                   
                // Brief yield before the next unit's scan dialog opens.
                Thread.Sleep(1);
            }      

            // Re-enables Start whichever way the loop ended.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                Start.IsEnabled = true;
            }));
        }

        private int PlcStart(ref string error)
        {
            // The port is opened on every cycle with the port name and baud rate from config;
            // failure returns -3 with COMM OPEN ERROR.
            serialComm.Connect(config.COMMPORT, config.Baudrate, 1000);
            if(serialComm.IsOpen() == false)
            {
                error = "COMM OPEN ERROR";
                return -3;
            }

            // Start sequence: one 0x00 byte, then three 0x01 bytes, with 100 ms pauses between
            // writes.
            byte[] value = { 0x00 };
            byte[] send = { 0x01 };
            serialComm.Send(value, value.Length);
            Thread.Sleep(100);

            serialComm.Send(send, send.Length);
            Thread.Sleep(100);
            serialComm.Send(send, send.Length);
            Thread.Sleep(100);
            serialComm.Send(send, send.Length);
            Thread.Sleep(100);

            this.DisplayText(this.Notice, "Push the two hand control switches.");

            int bResult = 0;
            bool bDataReady = false;
            // buff starts at 0xFF so it can't equal the all-zero wait pattern before the PLC has
            // sent anything.
            Byte[] buff = { 0xFF, 0xFF, 0xFF, 0xFF };
            Byte[] wait = { 0x00, 0x00, 0x00, 0x00 };

            Byte sig1 = 0x01, sig2 = 0x02, sig3 = 0x03, sig4 = 0x04;
            // max counts loop iterations, not milliseconds: each pass sleeps 1 ms plus whatever
            // Receive takes. An alarm raises the budget from 100 to 1500 so the operator has time
            // to clear the fault.
            int count = 0, max = 100;
            bool midAlarm = false;
            for (; count < max; count++)
            {
                // All four received bytes are checked for each code, so a code can appear at any
                // position in a read.
                if (serialComm.Receive(buff, 4) > 0)
                {
                    //Step 2 set 1.
                    if (sig1.CompareTo(buff[0]) == 0 ||
                        sig1.CompareTo(buff[1]) == 0 ||
                        sig1.CompareTo(buff[2]) == 0 ||
                        sig1.CompareTo(buff[3]) == 0)
                    {
                        // A 0x01 anywhere arms the handshake; until then zeros and alarm codes are
                        // ignored. error is set back to 01 each time a read still contains 0x01.
                        bDataReady = true;
                        error = "01";
                        Logger.Instance.Debug("PLC started.");
                        DisplayText(this.Notice, error);
                    }

                    //Step 8. Received 0.
                    if (bDataReady)
                    {                        
                        // Once armed, an all-zero read ends the exchange. With no alarm seen, the
                        // result becomes 1; otherwise the -1 and the alarm code are kept. Example:
                        // reads of 01 00 00 00 then 00 00 00 00 return 1 with error ok, while 01
                        // 02 00 00 then zeros return -1 with error 02.
                        if (Enumerable.SequenceEqual(buff, wait))
                        {
                            if (bResult == 0)
                            {
                                bResult = 1;
                                error = "ok";
                                Logger.Instance.Warn("ok");
                            }
                            else
                            {
                                Logger.Instance.Warn("ready ");
                            }

                            //step11
                            Thread.Sleep(100);
                            // Three 0x00 writes with 100 ms gaps close the exchange before
                            // returning.
                            serialComm.Send(value, value.Length);
                            //step18
                            Thread.Sleep(100);
                            serialComm.Send(value, value.Length);
                            //step21
                            Thread.Sleep(100);
                            serialComm.Send(value, value.Length);
                            return bResult;
                        }
                        //비상해지 후 ready
                        else if (bResult == -1 && Enumerable.SequenceEqual(buff, wait))
                        {
                            error = "ready";
                            Logger.Instance.Warn("비상 해지 후 ready ");

                            //step11
                            Thread.Sleep(100);
                            serialComm.Send(value, value.Length);
                            //step18
                            Thread.Sleep(100);
                            serialComm.Send(value, value.Length);
                            //step21
                            Thread.Sleep(100);
                            serialComm.Send(value, value.Length);
                            return bResult;
                        }

                        //step12    
                        if (bDataReady)
                        {
                            // Codes 02, 03 and 04 are the emergency stop, motion sensor and empty
                            // plate alarms. Each one marks the result -1 and keeps polling for the
                            // zero read that follows clearing.
                            if (sig2.CompareTo(buff[0]) == 0 ||
                                sig2.CompareTo(buff[1]) == 0 ||
                                sig2.CompareTo(buff[2]) == 0 ||
                                sig2.CompareTo(buff[3]) == 0)
                            {
                                bResult = -1;
                                error = "02";
                                Logger.Instance.Debug("PLC returned 02.");
                                // The alarm dialog blocks this worker until it is dismissed;
                                // midAlarm suppresses further dialogs only when ShowMessageBox
                                // returned true.
                                if (!midAlarm)
                                {
                                    if (ShowMessageBox("Emergency stop!\r\nPlease clearing the error and restart."))
                                    {
                                        midAlarm = true;
                                    }
                                }
                                max = 1500;
                            }
                        }

                        //step13
                        if (bDataReady)
                        {
                            if (sig3.CompareTo(buff[0]) == 0 ||
                                sig3.CompareTo(buff[1]) == 0 ||
                                sig3.CompareTo(buff[2]) == 0 ||
                                sig3.CompareTo(buff[3]) == 0)
                            {
                                bResult = -1;
                                error = "03";
                                Logger.Instance.Debug("PLC returned 03.");
                                if (!midAlarm)
                                {
                                    if (ShowMessageBox("Motion sensor detection!\r\nPlease clearing the error and restart."))
                                    {
                                        midAlarm = true;
                                    }
                                }
                                max = 1500;
                            }
                        }

                        //step14
                        if (bDataReady)
                        {
                            if (sig4.CompareTo(buff[0]) == 0 ||
                                sig4.CompareTo(buff[1]) == 0 ||
                                sig4.CompareTo(buff[2]) == 0 ||
                                sig4.CompareTo(buff[3]) == 0)
                            {
                                bResult = -1;
                                error = "04";
                                Logger.Instance.Debug("PLC returned 04.");
                                if (!midAlarm)
                                {
                                    if (ShowMessageBox("Plate is empty!\r\nPlease clearing the error and restart."))
                                    {
                                        midAlarm = true;
                                    }
                                }
                                max = 1500;
                            }
                        }
                    }
                }
                Thread.Sleep(1);
            }

            // When the budget runs out with the result still 0, the outcome becomes -1 with error
            // time out!. After an alarm, the -1 and its code are kept.
            if (bResult == 0)
            {
                bResult = -1;
                error = "time out!";
            }

            serialComm.Close();
            Logger.Instance.Debug("PlcStart return " + bResult.ToString());
            return bResult;
        }  
        
        private bool IsOpenedDBConnection()
        {
            // Reuses the shared sqlConnection while it is open. Otherwise it builds a new
            // connection from dbConf on port 1433, logs the message and returns false if Open
            // throws.
            if (sqlConnection != null)
            {
                if (sqlConnection.State == ConnectionState.Open)
                {
                    return true;
                }
            }

            string connStr = String.Format(@"server = {0},1433; uid = {1}; pwd = {2}; database = {3}", dbConf.IP, dbConf.UserID, dbConf.Pwd, dbConf.RenritecMasterDB);
            sqlConnection = new SqlConnection(connStr);

            try
            {
                sqlConnection.Open();
            }
            catch (Exception e)
            {
                Logger.Instance.Error("failed to open DB! : " + e.Message);
                return false;
            }

            return true;
        }       
        public void SetIconDbStatus(int status)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // 0 shows gray, 1 green and 2 red; any other value leaves the icon unchanged. Each
                // case converts the resource icon to a bitmap, encodes it as PNG into memory and
                // wraps it as a WPF BitmapFrame.
                switch (status)
                {
                    case 0:
                        using (Bitmap bitmap = BumPlateKr.Properties.Resources.gray.ToBitmap())
                        {
                            MemoryStream stream = new MemoryStream();
                            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                            BitmapFrame frame = BitmapFrame.Create(stream);
                            ImgDBStatus.Source = frame;
                        }                       
                        break;
                    case 1:
                        using (Bitmap bitmap = BumPlateKr.Properties.Resources.green.ToBitmap())
                        {
                            MemoryStream stream = new MemoryStream();
                            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                            BitmapFrame frame = BitmapFrame.Create(stream);
                            ImgDBStatus.Source = frame;
                        }                        
                        break;
                    case 2:
                        using (Bitmap bitmap = BumPlateKr.Properties.Resources.red.ToBitmap())
                        {
                            MemoryStream stream = new MemoryStream();
                            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                            BitmapFrame frame = BitmapFrame.Create(stream);
                            ImgDBStatus.Source = frame;
                        }                       
                        break;
                }
            }));            
        }
        private void SetLableBackground(Label component, Object colorValue, string text)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // BrushConverter turns colour text, such as a name or a hex string, into a brush;
                // that brush's colour is then copied into a new SolidColorBrush.
                SolidColorBrush brush = new SolidColorBrush(((SolidColorBrush)(new BrushConverter().ConvertFrom(colorValue))).Color);

                component.Background = brush;
                component.Content = text;
            }));
        }
        private void SetLableBackground(Label component, System.Windows.Media.Color color, string text)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // Overload chosen for Colors values, which DoWork passes; the background and the
                // shown text change in one dispatcher call.
                SolidColorBrush brush = new SolidColorBrush(color);
                component.Background = brush;
                component.Content = text;
            }));
        }
        private bool GetLotTotalCount(ref int total, ref int pass, ref int fail, ref string errorMsg)
        {
            //open db
            string connStr = String.Format(@"server = {0},1433; uid = {1}; pwd = {2}; database = {3}", dbConf.IP, dbConf.UserID, dbConf.Pwd, dbConf.RenritecMasterDB);
            // Each call opens its own connection instead of the shared one. If it can't open, the
            // DB icon turns red and the method returns false.
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = connStr;
            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                SetIconDbStatus(2);
                Logger.Instance.Error("DB connecting error : " + dbConf.IP);
                return false;
            }

            //get total count
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            // COUNT over a CASE without ELSE counts only the rows where the condition holds, and
            // it returns 0 rather than no row when none match. The filter pairs LotNo1st with the
            // current part number.
            cmd.CommandText = "SELECT COUNT(CASE WHEN Lot_No = @lotNo and Part_No=@partNo THEN 1 END) FROM Plate_Assy";
            cmd.Parameters.AddWithValue("@lotNo", LotNo1st ?? "");
            cmd.Parameters.AddWithValue("@partNo", modelInfo.PartNo ?? "");
                            
            if (conn.State == ConnectionState.Open)
            {
                SetIconDbStatus(1);

                try
                {
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            total = rdr.GetInt32(0);
                            Logger.Instance.Debug("total : " + total.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any query failure closes the connection and returns false with errorMsg set;
                    // the remaining counts keep the values the caller passed in.
                    errorMsg ="Failed to get total count : " + e.Message;
                    Logger.Instance.Warn(errorMsg);
                    conn.Close();
                    return false;
                }

                //get pass
                SqlCommand cmd2 = new SqlCommand();
                cmd2.Connection = conn;
                // Pass and fail use the same filter plus the Result text that SaveToDb writes,
                // PASS or FAIL.
                cmd2.CommandText = "SELECT COUNT(CASE WHEN Lot_No = @lotNo and Part_No=@partNo and Result='PASS' THEN 1 END) FROM Plate_Assy";
                cmd2.Parameters.AddWithValue("@lotNo", LotNo1st ?? "");
                cmd2.Parameters.AddWithValue("@partNo", modelInfo.PartNo ?? "");

                SetIconDbStatus(1);
                try
                {
                    using (SqlDataReader rdr = cmd2.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            pass = rdr.GetInt32(0);
                            Logger.Instance.Debug("pass : " + pass.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    errorMsg = "Failed to get pass count : " + e.Message;
                    Logger.Instance.Warn(errorMsg);                   
                    conn.Close();
                    return false;
                }

                //get fail        
                SqlCommand cmd3 = new SqlCommand();
                cmd3.Connection = conn;
                cmd3.CommandText = "SELECT COUNT(CASE WHEN Lot_No = @lotNo and Part_No=@partNo and Result='FAIL' THEN 1 END) FROM Plate_Assy";
                cmd3.Parameters.AddWithValue("@lotNo", LotNo1st ?? "");
                cmd3.Parameters.AddWithValue("@partNo", modelInfo.PartNo ?? "");

                SetIconDbStatus(1);
                try
                {
                    using (SqlDataReader rdr = cmd3.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            fail = rdr.GetInt32(0);
                            Logger.Instance.Debug("fail : " + fail.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    errorMsg = "Failed to get fail count : " + e.Message;
                    Logger.Instance.Warn(errorMsg);                  
                    conn.Close();
                    return false;
                }               
                conn.Close();
            }
            return true;
        }
        private bool MakePrn(string toPrnFile)
        {
            // SwVersion and HwVersion need at least four characters and LotNo at least two, or
            // Substring throws. Example: SwVersion 1.23.4 gives 1.23 and then 123; PCBA barcode
            // AB-12-34 gives AB1234.
            string strSwVer = labelData.SwVersion.Substring(0, 4).Replace(".", "");
            string strpcbaBarcode = labelData.PCBABarcode.Replace("-", "");
            Logger.Instance.Debug(String.Format("swver : {0}, pcbaBarcode :{1}", strSwVer, strpcbaBarcode));

            // Datamatrix String. CRLF을 제거한 문자열
            // datamatrix를 한줄 문자 데이터로 처리할 경우
            var dmSb = new StringBuilder();
            // First payload: the fields V, P, S, E, T, 1A and C, each followed by the real
            // control-character separator except the last. It becomes labelData.QRDataMatrix,
            // which is passed to the label check and stored by SaveToDb as QR_Code.
            dmSb.Append(DataMatrix.HEADER);
            dmSb.Append('V' + modelInfo.Code + DataMatrix.SEPERATOR);
            dmSb.Append('P' + modelInfo.PartNo + DataMatrix.SEPERATOR);
            dmSb.Append('S' + modelInfo.AlcCode + DataMatrix.SEPERATOR);
            dmSb.Append('E' + modelInfo.EONo + DataMatrix.SEPERATOR);
            // The T field drops the first two characters of the lot number, then appends Model_4M,
            // the letter A and the serial number. Example: lot 2401A12, Model_4M X and serial 0007
            // give T01A12XA0007.
            dmSb.Append('T' + labelData.LotNo.Substring(2) + modelInfo.Model_4M + "A" + labelData.SerialNo + DataMatrix.SEPERATOR);
            dmSb.Append("1A" + modelInfo.SpecialInfo + strSwVer + DataMatrix.SEPERATOR);
            dmSb.Append('C' + strpcbaBarcode + DataMatrix.TRAILER);
            labelData.QRDataMatrix = dmSb.ToString();
            Logger.Instance.Debug(labelData.QRDataMatrix);

            //datamatrix를 한자리에 qrcode문자열 CRLF가 들어가지 않게끔            

            var sbQR = new StringBuilder();
            // Second payload: the same fields with no separators, stored as labelData.QRCodeString
            // and written to QR_Code_String.
            sbQR.Append("[)>06"); //Ver2.5 20190709
            sbQR.Append('V' + modelInfo.Code);
            sbQR.Append('P' + modelInfo.PartNo);
            sbQR.Append('S' + modelInfo.AlcCode);
            sbQR.Append('E' + modelInfo.EONo);
            sbQR.Append('T' + labelData.LotNo.Substring(2) + modelInfo.Model_4M + "A" + labelData.SerialNo);
            sbQR.Append("1A" + modelInfo.SpecialInfo + strSwVer);
            sbQR.Append('C' + strpcbaBarcode);
            labelData.QRCodeString = sbQR.ToString();
            Logger.Instance.Debug(labelData.QRCodeString);

            // Third payload, for the printer template: the same fields, but each separator is
            // literal text, a backslash followed by two hex digits. Every field, including C, ends
            // with one, and \1E\04 is appended at the end.
            string dataMatrix = "[)>\\1E06\\1D";
            dataMatrix += "V" + modelInfo.Code + "\\1D";
            dataMatrix += "P" + modelInfo.PartNo + "\\1D";
            dataMatrix += "S" + modelInfo.AlcCode + "\\1D";
            dataMatrix += "E" + modelInfo.EONo + "\\1D";
            dataMatrix += "T" + labelData.LotNo.Substring(2) + modelInfo.Model_4M + "A" + labelData.SerialNo + "\\1D";
            dataMatrix += "1A" + modelInfo.SpecialInfo + strSwVer + "\\1D";
            dataMatrix += "C" + strpcbaBarcode + "\\1D";
            dataMatrix += "\\1E\\04"; //Ver2.5
            Logger.Instance.Debug(dataMatrix);

            // The template is chosen by part number from the Config folder; a missing file shows a
            // message and returns false, which stops DoWork.
            string strCodeFile = Environment.CurrentDirectory + @"\Config\" + modelInfo.PartNo + ".prn";
            Logger.Instance.Debug("prn src : " + strCodeFile);

            if (File.Exists(strCodeFile) == false)
            {
                ShowMessageBox(strCodeFile + " 파일이 없습니다!");                                
                return false;
            }
            try
            {
                using (StreamReader sr = new StreamReader(strCodeFile))
                {
                    string strText = sr.ReadToEnd();
                    // Each [BP_...] placeholder is replaced wherever it occurs; a placeholder the
                    // template lacks is simply not used.
                    strText = strText.Replace("[BP_DATAMATRIX]", dataMatrix);
                    strText = strText.Replace("[BP_PART_NO]", modelInfo.PartNo);
                    strText = strText.Replace("[BP_CAR_TYPE]", modelInfo.Car);
                    strText = strText.Replace("[BP_HW_VERSION]", labelData.HwVersion.Substring(0, 4));
                    strText = strText.Replace("[BP_SW_VERSION]", labelData.SwVersion.Substring(0, 4));
                    strText = strText.Replace("[BP_T_SERIAL]", labelData.SerialNo);
                    strText = strText.Replace("[BP_PRN_CODE]", modelInfo.AlcCode);
                    strText = strText.Replace("[BP_CAN]", modelInfo.CAN_Version);

                    // The output file is overwritten on each cycle, so PrintPrn always sends the
                    // newest label.
                    using (StreamWriter sw = new StreamWriter(toPrnFile, false))
                    {
                        sw.Write(strText);
                        sw.Close();
                        Logger.Instance.Info("label 파일 생성 완료.");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
                ShowMessageBox("prn 파일 작성 오류 : " + e.Message);                
                return false;
            }
            return true;
        }
        public bool SaveToDb(string ScannedQR, string qrScanResult, string makeResult, string error_code, ref string errorMsg)
        {
            bool bSaveResult = false;
            Logger.Instance.Info("Save to DB ... ");          
            // Opens a fresh connection; on failure the icon turns red and the method returns false
            // with a message.
            string connStr = String.Format(@"server = {0},1433; uid = {1}; pwd = {2}; database = {3}", dbConf.IP, dbConf.UserID, dbConf.Pwd, dbConf.RenritecMasterDB);
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = connStr;

            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                errorMsg = "Failed to open DB!";
                Logger.Instance.Error("DB connecting error : " + dbConf.IP);
                SetIconDbStatus(2);
                return false;
            }

            bool isExistData = false;
            if (conn.State == ConnectionState.Open)
            {
                SetIconDbStatus(1);
                //small/medium lot
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;             
                // Existence is keyed only on PCB_Barcode. A unit already in the table is updated
                // in place, so a retest replaces its earlier result instead of adding a row.
                cmd.CommandText = "select * from Plate_Assy where PCB_Barcode = @param1 ";
                cmd.Parameters.AddWithValue("@param1", labelData.PCBABarcode);              

                try
                {
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.Read())
                            isExistData = true;
                    }
                }
                catch (Exception e)
                {
                    // A failed lookup records errorMsg but leaves isExistData false, so execution
                    // continues to the insert path.
                    errorMsg = "Failed to get data from DB. \r\nPlease check DB table or fields. " + e.Message;
                    Logger.Instance.Error("DB execute error : " + cmd.CommandText);                                       
                }
                                
                if (isExistData == false)
                {
                    Logger.Instance.Debug("insert data ... ");
                    if (!InsertDb(conn, ScannedQR, qrScanResult, makeResult, error_code, ref errorMsg))
                    {
                        Logger.Instance.Error(errorMsg);
                    }
                    else
                        bSaveResult = true;
                }
                else
                {
                    Logger.Instance.Debug("update data ... ");
                    //for retest
                    if (!UpdateDb(conn, ScannedQR, qrScanResult, makeResult, error_code, ref errorMsg))
                    {
                        Logger.Instance.Error(errorMsg);
                    }
                    else
                        bSaveResult = true;
                }

                conn.Close();
            }

            // True only when InsertDb or UpdateDb succeeded.
            return bSaveResult;
        }

        private bool InsertDb(SqlConnection sqlConnection, string ScannedQR, string qrScanResult, string result, string error_code, ref string errorMsg)
        {
            bool bResult = false;
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = sqlConnection;
            // The twenty positional parameters map to the listed columns in order. Production_Date
            // is sent as yyyy-MM-dd HH:mm:ss text under en-US culture, so the format doesn't
            // depend on the machine's regional settings.
            cmd.CommandText = "insert into Plate_Assy" +
                    "(Maker,Worker, Production_Date, Line_No, Lot_No,Car, PCB_Part_No, Type, Part_No, EO_No," +
                    "Process_Label, PCB_Barcode, SW_Ver, HW_Ver,QR_Code,QR_Code_String , QR_Scan, Result, Error_Code, JIG_No) " +
                    " values (@param1,@param2,@param3, @param4, @param5, @param6, @param7, @param8, @param9,@param10, @param11, @param12,@param13, @param14,@param15, @param16, @param17, @param18, @param19, @param20)";

            cmd.Parameters.AddWithValue("@param1", "PRITEVIK");
            cmd.Parameters.AddWithValue("@param2", loginInfo.ID);
            cmd.Parameters.AddWithValue("@param3", DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture(@"en-US")));
            cmd.Parameters.AddWithValue("@param4", config.LineNo);
            cmd.Parameters.AddWithValue("@param5", labelData.LotNo);
            cmd.Parameters.AddWithValue("@param6", modelInfo.Car);
            cmd.Parameters.AddWithValue("@param7", modelInfo.PCBAPartNo);         
            cmd.Parameters.AddWithValue("@param8", modelInfo.Type);
            cmd.Parameters.AddWithValue("@param9", modelInfo.PartNo);
            cmd.Parameters.AddWithValue("@param10", modelInfo.EONo);
            cmd.Parameters.AddWithValue("@param11", labelData.ProcessLabel);
            cmd.Parameters.AddWithValue("@param12", labelData.PCBABarcode);
            cmd.Parameters.AddWithValue("@param13", labelData.SwVersion);
            cmd.Parameters.AddWithValue("@param14", labelData.HwVersion);
            cmd.Parameters.AddWithValue("@param15", ScannedQR);
            cmd.Parameters.AddWithValue("@param16", labelData.QRCodeString);
            cmd.Parameters.AddWithValue("@param17", qrScanResult);
            cmd.Parameters.AddWithValue("@param18", result);
            cmd.Parameters.AddWithValue("@param19", error_code);
            // strJig is the jig code accepted in Window_ContentRendered.
            cmd.Parameters.AddWithValue("@param20", strJig);

            try
            {
                // Exactly one affected row counts as success. Any other count triggers up to three
                // more executes of the same command, each reopening the connection first if it
                // isn't open; after the fourth miss a dialog reports the upload failure.
                if (cmd.ExecuteNonQuery() == 1)
                {
                    bResult = true;
                    Logger.Instance.Info("DB에 저장 성공");
                }
                else
                {
                    Logger.Instance.Warn("execute returned " + result.ToString());

                    Logger.Instance.Info("DB 저장 재시도 ...1");
                    if (cmd.Connection.State != ConnectionState.Open)
                    {
                        Logger.Instance.Info("DB를 재연결합니다.");
                        sqlConnection.Open();
                    }
                    int retry = cmd.ExecuteNonQuery();
                    Logger.Instance.Info("DB 저장 재시도 결과 : " + result.ToString());
                    if (retry == 1)
                    {
                        bResult = true;
                    }
                    else
                    {
                        Logger.Instance.Info("DB 저장 재시도 ...2");
                        Logger.Instance.Warn("execute returned " + result.ToString());

                        if (cmd.Connection.State != ConnectionState.Open)
                        {
                            Logger.Instance.Info("DB를 재연결합니다.");
                            sqlConnection.Open();
                        }
                        int retry2 = cmd.ExecuteNonQuery();
                        Logger.Instance.Info("DB 저장 재시도 결과 : " + result.ToString());
                        if (retry2 == 1)
                        {
                            bResult = true;
                        }
                        else
                        {
                            Logger.Instance.Info("DB 저장 재시도 ...3");
                            Logger.Instance.Warn("execute returned " + result.ToString());

                            if (cmd.Connection.State != ConnectionState.Open)
                            {
                                Logger.Instance.Info("DB를 재연결합니다.");
                                sqlConnection.Open();
                            }
                            int retry3 = cmd.ExecuteNonQuery();
                            Logger.Instance.Info("DB 저장 재시도 결과 : " + result.ToString());
                            if (retry3 == 1)
                            {
                                bResult = true;
                            }
                            else
                            {
                                BKMessageBox.ShowDialog("D/B Uploading is failed!");
                                bResult = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {   
                // Any exception returns false with errorMsg set; this path shows no dialog.
                errorMsg = "Failed to get data from DB. \r\nPlease check DB table or fields. " + e.Message;
                Logger.Instance.Error("DB execute error : " + cmd.CommandText);
            }
            return bResult;
        }
        private bool UpdateDb(SqlConnection sqlConnection, string ScannedQR, string qrScanResult, string result, string error_code, ref string errorMsg)
        {
            bool bResult = false;
            // Start a local transaction
            SqlTransaction transaction = sqlConnection.BeginTransaction();

            // Must assign both transaction object and connection
            // to Command object for a pending local transaction
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = sqlConnection;
            cmd.Transaction = transaction;
            string strUpdate = "update Plate_Assy set Maker='PRITEVIK', Worker=@worker,";
            strUpdate += "Production_Date=@productionDate,";
            strUpdate += "Car=@car, Line_No=@lineNo" +
                ",Lot_No=@lotNo,";
            strUpdate += "Type=@type,Part_No =@partNo, EO_No=@eoNo,";
            strUpdate += "Process_Label=@processLabel,PCB_Part_No=@pcbPartNo,";
            strUpdate += "SW_Ver=@swVer,HW_Ver=@hwVer,QR_Code=@qrCode,";
            strUpdate += "QR_Code_String=@qrCodeString,QR_Scan=@qrScan,Result=@result,Error_Code=@errorCode,";
            strUpdate += "JIG_No=@jigNo where PCB_Barcode =@pcbBarcode";
            cmd.CommandText = strUpdate;
            // Null fields are sent as empty strings.
            cmd.Parameters.AddWithValue("@worker", loginInfo.ID ?? "");
            cmd.Parameters.AddWithValue("@productionDate", DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss", CultureInfo.CreateSpecificCulture(@"en-US")));
            cmd.Parameters.AddWithValue("@car", modelInfo.Car ?? "");
            cmd.Parameters.AddWithValue("@lineNo", config.LineNo ?? "");
            cmd.Parameters.AddWithValue("@lotNo", labelData.LotNo ?? "");
            cmd.Parameters.AddWithValue("@type", modelInfo.Type ?? "");
            cmd.Parameters.AddWithValue("@partNo", modelInfo.PartNo ?? "");
            cmd.Parameters.AddWithValue("@eoNo", modelInfo.EONo ?? "");
            cmd.Parameters.AddWithValue("@processLabel", labelData.ProcessLabel ?? "");
            cmd.Parameters.AddWithValue("@pcbPartNo", modelInfo.PCBAPartNo ?? "");
            cmd.Parameters.AddWithValue("@swVer", labelData.SwVersion ?? "");
            cmd.Parameters.AddWithValue("@hwVer", labelData.HwVersion ?? "");
            cmd.Parameters.AddWithValue("@qrCode", ScannedQR ?? "");
            cmd.Parameters.AddWithValue("@qrCodeString", labelData.QRCodeString ?? "");
            cmd.Parameters.AddWithValue("@qrScan", qrScanResult ?? "");
            cmd.Parameters.AddWithValue("@result", result ?? "");
            cmd.Parameters.AddWithValue("@errorCode", error_code ?? "");
            cmd.Parameters.AddWithValue("@jigNo", strJig ?? "");
            cmd.Parameters.AddWithValue("@pcbBarcode", labelData.PCBABarcode ?? "");
            Logger.Instance.Debug(strUpdate);

            // Execute the commands to write the rows.
            try
            {
                // The affected-row count is not read; SaveToDb reaches this only after its lookup
                // found the barcode.
                cmd.ExecuteNonQuery();
                // Commit the transaction.
                transaction.Commit();
                Logger.Instance.Debug("Updated successfully.");
                bResult = true;
            }
            catch (Exception e)
            {
                transaction.Rollback();
                errorMsg = "Failed to update Laser_Marking! : " + e.Message;
                Logger.Instance.Debug(errorMsg);
            }
            return bResult;
        }
        private void Option_Click(object sender, RoutedEventArgs e)
        {
            PasswordWindow passwordWindow = new PasswordWindow();
            passwordWindow.Owner = this;
            passwordWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            passwordWindow.ShowDialog();
            // The options form opens only after the password window reports bSuccess, and it
            // receives this window.
            if (passwordWindow.bSuccess)
            {
                OptionForm optionWindow = new OptionForm(this);
                optionWindow.Owner = this;
                optionWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                optionWindow.ShowDialog();
                return;
            }     
        }

        private void RunCmd(string cmd)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            Process p = new Process();

            // Runs the command by writing it to a hidden cmd.exe's standard input; closing the
            // input makes cmd exit after that line. Standard output is read to the end before
            // WaitForExit so a full pipe can't stall the child.
            psi.FileName = @"cmd.exe";
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;

            p.StartInfo = psi;
            p.Start();

            p.StandardInput.WriteLine(cmd);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();

            Logger.Instance.Info(cmd);
            Logger.Instance.Info(output);
        }

        // 프린터로 출력
        public void PrintPrn(string targetFile)
        {
            // Raw copy to LPT1, which Window_Loaded maps to a share on this machine; the path is
            // quoted so spaces in it survive.
            string cmd = "copy \"" + targetFile + "\" LPT1";
            RunCmd(cmd);
        }
        public bool ReadConfig()
        {
            // Replaces config with the deserialized Config.xml. A missing file or any
            // deserialization error shows a dialog and returns false, leaving the previous config
            // in place.
            string strFilePath = ConfigFile;
            if (File.Exists(strFilePath))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(strFilePath))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(Config));
                        config = (Config)serializer.Deserialize(reader);
                    }
                }
                catch (Exception)
                {
                    BKMessageBox.ShowDialog("Failed to read config.");
                    return false;
                }
            }
            else
            {
                BKMessageBox.ShowDialog("Config file could not be found!");
                return false;
            }
            return true;
        }
        public bool ReadDBInfo()
        {
            // Needs a DBInfo root with Addr, User and Pwd children; the database-name child is
            // optional and falls back to the built-in name. Returns false if the file, the root or
            // a required child is missing, or if loading throws.
            if (File.Exists(this.dbInfoFile))
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.Load(this.dbInfoFile);

                    XmlNode xmlDBInfo = xmlDoc.SelectSingleNode("/DBInfo");
                    if (xmlDBInfo != null)
                    {
                        if (xmlDBInfo["Addr"] == null || xmlDBInfo["User"] == null ||
                            xmlDBInfo["Pwd"] == null)
                        {
                            return false;
                        }

                        this.dbConf.IP = xmlDBInfo["Addr"].InnerText;
                        this.dbConf.UserID = xmlDBInfo["User"].InnerText;
                        this.dbConf.Pwd = xmlDBInfo["Pwd"].InnerText;
                        this.dbConf.RenritecMasterDB = xmlDBInfo["RenritecMasterDB"] != null ? xmlDBInfo["RenritecMasterDB"].InnerText : "DB_Renritec_Master";

                        Logger.Instance.Debug("Addr : " + this.dbConf.IP);
                        Logger.Instance.Debug("RenritecMasterDB : " + this.dbConf.RenritecMasterDB);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("MainWindow:ReadDBInfo : " + e.Message + " ---" + this.dbInfoFile);
                    return false;
                }
            }
            return false;
        }
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Shows the restore button only while maximized and the maximize button otherwise.
            if (this.WindowState.Equals(WindowState.Maximized))
            {
                RestoreWindow.Visibility = System.Windows.Visibility.Visible;
                MaximizeWindow.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                RestoreWindow.Visibility = System.Windows.Visibility.Collapsed;
                MaximizeWindow.Visibility = System.Windows.Visibility.Visible;
            }
        }
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // All window commands are always enabled.
            e.CanExecute = true;
        }

        private void CommandBinding_Minimize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void CommandBinding_Maximize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void CommandBinding_Restore(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        private void CommandBinding_Close(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }
    }
}
