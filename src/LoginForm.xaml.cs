using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using BkLogger;

namespace BumPlate
{
    /// <summary>
    /// LoginForm.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginForm : Window
    {
        /// <summary>
        /// Modal login dialog. App exits when DialogResult is false, so DialogResult is set to true
        /// only after the ID passes CheckId.
        /// </summary>
        MainWindow mainWindow;
        DBConf dbConf = new DBConf();
        public LoginForm(MainWindow wnd)
        {
            mainWindow = wnd;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtID.Focus();
            this.txtLineNo.Text = mainWindow.config.LineNo;
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {

            if (this.txtID.Text == "")
            {
                BKMessageBox.ShowDialog("Please fill required fields.");
                return;
            }
            // CheckId shows its own message on failure, so nothing more is shown here.
            if (!CheckId(this.txtID.Text)) return; //해당 사번이 일치하지 않으면 로그인 불가.
            // The ID is stored before DialogResult is set, so it is already in place when
            // ShowDialog returns.
            mainWindow.loginInfo.ID = this.txtID.Text;
            
            DialogResult = true;
        }

        /// <summary>
        /// The ID file is read again on every attempt, so edits made in OptionForm apply without a
        /// restart.
        /// </summary>
        private bool CheckId(string id) //id.xml을 읽어 등록된 ID에 대해서만 로그인 가능.
        {
            string file = mainWindow.IDInfoFile;
            if (File.Exists(file))
            {
                DataSet mainData = new DataSet();
                mainData.ReadXml(file);
                // Only the first table in the XML is used. A file that yields no table makes this
                // index throw.
                DataTable IdTable = mainData.Tables[0];
                // Single quotes are doubled to fit DataTable.Select filter syntax, so an ID
                // containing ' cannot end the literal. Case matching follows the table's
                // CaseSensitive setting.
                if (IdTable.Select("ID = '" + this.txtID.Text.Replace("'", "''") + "'").Count() <= 0)
                {
                    BKMessageBox.ShowDialog("Only registered IDs can log in.");
                    return false;
                }

            }
            else
            {
                BKMessageBox.ShowDialog("'Id' file could not be found!");
                return false;
            }

            return true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {

            DialogResult = false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #region "Window Style commands"
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = true; }
        private void CommandBinding_Minimize(object sender, ExecutedRoutedEventArgs e) { SystemCommands.MinimizeWindow(this); }
        private void CommandBinding_Close(object sender, ExecutedRoutedEventArgs e) { SystemCommands.CloseWindow(this); }
        #endregion
    }
}
