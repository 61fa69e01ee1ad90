/*
 * Shows a dialog where the operator scans a product label, then looks that label up in SQL Server
 * and keeps the matching EOL test record and model data. Pressing Enter runs ReadEolData, which
 * opens a connection, reads the newest EOL row for the label, checks that its result is PASS
 * unless the main window's config skips that check, and then reads the Model_Info row for the part
 * number found. Success sets DialogResult to true, which closes the dialog, and the caller then
 * takes the filled objects through GetEolData. Every failure leaves the window open and shows its
 * reason in Notice.
 */
using BkLogger;
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Input;

namespace BumPlate
{
    /// <summary>
    /// BarcodeScan.xaml에 대한 상호 작용 논리
    /// 제품 바코드(Process Label)를 스캔하여 EOL 검사 데이터와 모델 정보를 읽는다.
    /// </summary>
    public partial class BarcodeScan : Window
    {
        MainWindow mainWindow;
        public bool Canceled;
        /// <summary>
        /// ReadEolData fills these two objects field by field as each query succeeds, so a failed
        /// read can leave them partly filled.
        /// </summary>
        ModelInfo eolModelInfo = new ModelInfo();
        LabelData eolLabelData = new LabelData();

        public BarcodeScan(MainWindow wnd)
        {
            mainWindow = wnd;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtBarcode.Focus();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Canceled tells an operator cancel apart from other ways the dialog can close, since
            // DialogResult alone is false in both cases.
            Canceled = true;
            DialogResult = false;
        }

        private void txtBarcode_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // An empty scan only shows a prompt and runs no query.
                if (txtBarcode.Text == "")
                {
                    this.Notice.Content = "Please scan the product barcode.";
                    return;
                }
                // On failure the dialog stays open with the reason in Notice, so the operator can
                // scan again.
                if (ReadEolData(txtBarcode.Text))
                    DialogResult = true;
            }
        }

        /// <summary>
        /// The ref parameters are overwritten with references to this window's own objects, not
        /// with copies, so later changes by either side are seen by both.
        /// </summary>
        public void GetEolData(ref ModelInfo modelInfo, ref LabelData labelData)
        {
            modelInfo = eolModelInfo;
            labelData = eolLabelData;
        }

        private bool ReadEolData(string processLabel)
        {
            DBConf dbConf = mainWindow.dbConf;
            // The port is fixed at 1433, and SQL Server authentication uses the user and password
            // from DBConf.
            string connStr = String.Format(@"server = {0},1433; uid = {1}; pwd = {2}; database = {3}", dbConf.IP, dbConf.UserID, dbConf.Pwd, dbConf.RenritecMasterDB);
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception e)
                {
                    // The main window gets status 2 when the connection fails to open and status 1
                    // once it is open.
                    mainWindow.SetIconDbStatus(2);
                    Logger.Instance.Error("DB connecting error : " + dbConf.IP + " " + e.Message);
                    this.Notice.Content = "Failed to open DB!";
                    return false;
                }
                mainWindow.SetIconDbStatus(1);

                try
                {
                    string result;
                    // TOP 1 with ORDER BY Production_Date DESC picks the newest record when the
                    // same label was tested more than once.
                    SqlCommand cmd = new SqlCommand("SELECT TOP 1 Process_Label, PCB_Barcode, Lot_No, Serial_No, Part_No, SW_Ver, HW_Ver, Result " +
                        "FROM EOL WHERE Process_Label = @processLabel ORDER BY Production_Date DESC", conn);
                    cmd.Parameters.AddWithValue("@processLabel", processLabel);
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (!rdr.Read())
                        {
                            Logger.Instance.Warn("No EOL data : " + processLabel);
                            this.Notice.Content = "No EOL data : " + processLabel;
                            // Only the not-found case clears the text box, which makes it ready
                            // for the next scan.
                            txtBarcode.Text = "";
                            return false;
                        }
                        eolLabelData.ProcessLabel = rdr["Process_Label"].ToString();
                        eolLabelData.PCBABarcode = rdr["PCB_Barcode"].ToString();
                        eolLabelData.LotNo = rdr["Lot_No"].ToString();
                        eolLabelData.SerialNo = rdr["Serial_No"].ToString();
                        // PartNo comes from the EOL row and is the key for the Model_Info query
                        // below.
                        eolModelInfo.PartNo = rdr["Part_No"].ToString();
                        eolLabelData.SwVersion = rdr["SW_Ver"].ToString();
                        eolLabelData.HwVersion = rdr["HW_Ver"].ToString();
                        result = rdr["Result"].ToString();
                    }

                    // A result that is not exactly "PASS" is rejected, for example "FAIL", "Pass"
                    // or an empty value from a NULL column.
                    if (!mainWindow.config.SkipVerifyResult && result != "PASS")
                    {
                        Logger.Instance.Warn("EOL result : " + result);
                        this.Notice.Content = "EOL result is not PASS : " + result;
                        return false;
                    }

                    // This reuses the same connection. The first reader is already disposed here,
                    // which the connection needs before it can run another command while multiple
                    // active result sets are off. If several rows match, only the first is read.
                    cmd = new SqlCommand("SELECT Car, Model, Type, PCB_Part_No, EO_No, ALC_Code, Code, Model_4M, Special_Info, CAN_Version " +
                        "FROM Model_Info WHERE Part_No = @partNo", conn);
                    cmd.Parameters.AddWithValue("@partNo", eolModelInfo.PartNo);
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (!rdr.Read())
                        {
                            Logger.Instance.Warn("No model info : " + eolModelInfo.PartNo);
                            this.Notice.Content = "No model info for part no " + eolModelInfo.PartNo;
                            return false;
                        }
                        eolModelInfo.Car = rdr["Car"].ToString();
                        eolModelInfo.Model = rdr["Model"].ToString();
                        eolModelInfo.Type = rdr["Type"].ToString();
                        eolModelInfo.PCBAPartNo = rdr["PCB_Part_No"].ToString();
                        eolModelInfo.EONo = rdr["EO_No"].ToString();
                        eolModelInfo.AlcCode = rdr["ALC_Code"].ToString();
                        eolModelInfo.Code = rdr["Code"].ToString();
                        eolModelInfo.Model_4M = rdr["Model_4M"].ToString();
                        eolModelInfo.SpecialInfo = rdr["Special_Info"].ToString();
                        eolModelInfo.CAN_Version = rdr["CAN_Version"].ToString();
                    }
                }
                catch (Exception e)
                {
                    // Any error in either query or in reading a column ends up here. The objects
                    // keep whatever fields were already set.
                    Logger.Instance.Error("BarcodeScan:ReadEolData : " + e.Message);
                    this.Notice.Content = "Failed to read EOL data : " + e.Message;
                    return false;
                }
            }
            return true;
        }
    }
}
