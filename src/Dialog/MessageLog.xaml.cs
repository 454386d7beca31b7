/*
 * Shows message records raised by the device manager's test-search event in two lists: received
 * records in RecList and sent ones in sendList. The event passes each record as a string array in
 * sender. AddRecord queues the list update on the window's dispatcher and picks the list from the
 * record's first field. Each of the two buttons empties one list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Dialog
{
    /// <summary>
    /// MessageLog.xaml 的交互逻辑
    /// </summary>
    public partial class MessageLog : Window
    {
        public MessageLog()
        {
            InitializeComponent();

            NetData.DevManager.TestSearchEventHandler -= DevManager_TestSearchEventHandler;
            NetData.DevManager.TestSearchEventHandler += DevManager_TestSearchEventHandler;
        }

        private void DevManager_TestSearchEventHandler(object sender, EventArgs e)
        {
            // The record arrives in sender, not in e, so a sender of any other type makes this
            // cast throw InvalidCastException.
            AddRecord((string[])sender);
        }

        private void AddRecord(string[] log)
        {
            // BeginInvoke queues the update on the thread that owns the lists, because an
            // ItemsControl may only be changed from its own thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A record needs at least four fields (flag, IP, type, time), and shorter arrays
                // are dropped without notice. For example, {"0", ip, type, time} goes to RecList,
                // while any other first field, including an empty one, sends the record to
                // sendList.
                if (log.Length > 3)
                {
                    if (log[0] == "0")
                    {
                        RecList.Items.Add(new MsgLog() { DevIP = log[1], MsgType = log[2], MsgTime = log[3] });
                    }
                    else
                    {
                        sendList.Items.Add(new MsgLog() { DevIP = log[1], MsgType = log[2], MsgTime = log[3] });
                    }
                }
            }));
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            sendList.Items.Clear();
        }

        private void Button_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            RecList.Items.Clear();
        }

        /// <summary>
        /// A plain row object whose three properties take fields 1 to 3 of a record; field 0 only
        /// chooses the list.
        /// </summary>
        public class MsgLog
        {
            public string DevIP { get; set; }
            public string MsgType { get; set; }
            public string MsgTime { get; set; }
        }
    }
}
