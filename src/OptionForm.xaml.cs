/*
 * Edits the operator ID list and the station settings. On load the ID table is read from
 * Config\Id.xml and bound to the grid, and the settings controls are filled from the configuration
 * MainWindow holds after a fresh ReadConfig. Adds and deletes change only the in-memory table.
 * Submit writes the table back to the XML file, serializes a new Config to MainWindow's config
 * file and makes MainWindow reload it, while Cancel only closes the window.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using BkLogger;

namespace BumPlate
{
    public partial class OptionForm : Window
    {
        MainWindow mainWindow;
        public string IDInfoFile = System.Environment.CurrentDirectory + "\\Config\\Id.xml";
        
        DataTable IdTable;
        /// <summary>
        /// A fresh instance filled in SaveOption; any setting this form does not set is written
        /// with Config's own default.
        /// </summary>
        Config config = new Config();
        public OptionForm(MainWindow wnd)
        {
            mainWindow = wnd;
            InitializeComponent();
        }
        

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DataSet mainData = new DataSet();
                mainData.ReadXml(IDInfoFile);
                IdTable = mainData.Tables[0];
                DataView viewData = new DataView(IdTable);
                this.dataGridId.ItemsSource = viewData;
            }
            catch (Exception)
            {
                // If the file is missing or unreadable, an empty Id table with ID and Level
                // columns is created and bound. A superusr account with su level is then added so
                // the table has at least one row.
                if (IdTable == null)
                {
                    IdTable = new DataTable("Id");
                    IdTable.Columns.Add("ID");
                    IdTable.Columns.Add("Level");
                    this.dataGridId.ItemsSource = new DataView(IdTable);
                }
                DataRow newRow = IdTable.NewRow();
                newRow["ID"] = "superusr";
                newRow["Level"] = "su";
                IdTable.Rows.Add(newRow);
            }
            mainWindow.ReadConfig();
            UseDB.IsChecked = mainWindow.config.UseDB;
            txtLineNo.Text = mainWindow.config.LineNo;
            txtBaudrate.Text = mainWindow.config.Baudrate.ToString();
            chkSkipVerifyResult.IsChecked = mainWindow.config.SkipVerifyResult;
            chkRePrintLabel.IsChecked = mainWindow.config.RePrintEnable;
            DeviceList.Items.Clear();
            foreach (string port in SerialPort.GetPortNames())
                DeviceList.Items.Add(port);
            DeviceList.Text = mainWindow.config.COMMPORT;

        }

        private void AddId_Click(object sender, RoutedEventArgs e)
        {
            DoAddId();
        }

        private void SaveOption()
        {
            config.LineNo = txtLineNo.Text;
            config.UseDB = (bool)UseDB.IsChecked;
            config.COMMPORT = DeviceList.Text;
            // An empty baud rate box is saved as 9600.
            config.Baudrate = txtBaudrate.Text == "" ? 9600 : int.Parse(txtBaudrate.Text);
            config.SkipVerifyResult = (bool)chkSkipVerifyResult.IsChecked;
            config.RePrintEnable = (bool)chkRePrintLabel.IsChecked;
            string file = mainWindow.ConfigFile;
            using (StreamWriter writer = new StreamWriter(file))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Config));
                serializer.Serialize(writer, config);
            }
            // Reloading makes MainWindow pick up the values just written.
            mainWindow.ReadConfig();
        }

        private void DoAddId()
        {
            if (this.txtId.Text == "")
                return;

            // Only IDs of exactly eight characters are accepted; an ID already in the table is
            // added again as another row.
            if (this.txtId.Text.Length != 8)
            {
                BKMessageBox.ShowDialog("ID must be entered in 8 digits!");
                return;
            }
            DataRow newRow = IdTable.NewRow();
            newRow["ID"] = txtId.Text;
            newRow["Level"] = this.bSu.IsChecked == true ? "su" : "user";
            IdTable.Rows.Add(newRow);
            this.txtId.Text = "";

        }

        private void DeleteID_Click(object sender, RoutedEventArgs e)
        {
            int index = this.dataGridId.SelectedIndex;
            if (index < 0)
                return;

            DataRow row = ((DataRowView)this.dataGridId.SelectedItem).Row;
            // Stops the user who is currently logged in from removing their own ID.
            if (row["ID"].ToString() == mainWindow.loginInfo.ID)
            {
                BKMessageBox.ShowDialog("You cannot delete yourself!");
                return;
            }

            // Delete only marks the row; the file changes only when Submit writes the table.
            row.Delete();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // The ID table is saved before the options, and the window closes only after both
            // writes finish.
            IdTable.WriteXml(IDInfoFile);
            SaveOption(); //옵션도 변경되었다면 XML에 저장.
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void txtId_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                DoAddId();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the last character of the incoming text is checked, and non-digit input is
            // rejected by marking the event handled.
            if (!char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        #region "Window Style commands"
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }
        private void CommandBinding_Minimize(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Close(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }
        #endregion

    }
}
