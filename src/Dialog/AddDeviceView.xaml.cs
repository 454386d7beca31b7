/*
 * Dialog that finds devices to add. SearchDevice lists the open USB device, unless a USB device
 * has already been added, and then broadcasts a production_filter_cmd. A two-second timer then
 * reports whether anything was found. Each UDP reply adds a row for a device that is not yet added
 * or listed, and the dialog asks that device for its serial number. A serial that matches an added
 * device disables the row. OK groups the ticked rows by connection type and raises AddDevice once
 * per non-empty group. Closing unhooks the static events the constructor hooked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Input;
using System.Windows.Threading;
using Tiger.bas.Core;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.HelpParamter;
using WpfApp.NetData;
using WpfApp.USBLib;
using static WpfApp.NetData.Protocal;

namespace WpfApp.Dialog
{
    /// <summary>
    /// AddDeviceView.xaml 的交互逻辑：UDP搜索设备(production_filter_cmd)并列出已打开的USB设备，勾选后添加
    /// </summary>
    public partial class AddDeviceView : winbase
    {
        /// <summary>
        /// 添加设备事件，sender 为 AddDeviceMsg
        /// </summary>
        public static event EventHandler AddDevice;

        public bool MsgResult = false;

        private readonly List<DeviceMode> deviceModes = new List<DeviceMode>();
        private readonly DispatcherTimer searchTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };

        public AddDeviceView()
        {
            InitializeComponent();

            // Removing the handler before adding it keeps a repeated subscription to this static
            // event from running Activate twice.
            MainWindow.DialogWindow -= MainWindow_DialogWindow;
            MainWindow.DialogWindow += MainWindow_DialogWindow;
            DevManager.ProductionFilterEventHandle += DevManager_ProductionFilterEventHandle;
            DevManager.SerialNumberEventHandle += DevManager_SerialNumberEventHandle;
            Closed += AddDeviceView_Closed;
            btn_search.PreviewMouseLeftButtonDown += Btn_search_PreviewMouseLeftButtonDown;
            btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown;
            btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;
            boder_title.PreviewMouseMove += Boder_title_PreviewMouseMove;
            searchTimer.Tick += SearchTimer_Tick;

            ChangeLanguage();
            SearchDevice();
        }

        private void ChangeLanguage()
        {
            this.txt_title.Content = LanguageConfig.AddDevice[LanguageConfig.LangCode];
            this.btn_search.Content = LanguageConfig.SearchDevice[LanguageConfig.LangCode];
            this.btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.LangCode];
            this.btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];
        }

        /// <summary>
        /// 列出USB设备，并向搜索地址广播 production_filter_cmd
        /// </summary>
        private void SearchDevice()
        {
            deviceModes.Clear();
            pnl_devList.Children.Clear();
            lbl_tip.Content = LanguageConfig.SearchWait[LanguageConfig.LangCode];
            if (USBHID.Instance.IsConnect)
            {
                // Only one USB device can be added, so an existing USB entry hides the USB row and
                // explains why in the tip.
                if (AddDeviceParameter.MainViewModelList.Values.Any(m => m.ConnectFormat == ParamteEnum.ConnectFormat.USB))
                    lbl_tip.Content = LanguageConfig.usbHave[LanguageConfig.LangCode];
                else
                    AddDeviceMode(IPAddress.Any, AddDeviceParameter.DeviceType, false);
            }

            byte[] payload = DataPack.ToBytes(new ProductionTypeCmdData(0));
            data_packet pack = new data_packet(0);
            pack.head = Convert.ToByte('U');
            pack.cmd_type = Convert.ToUInt16(msg_cmd_type.production_filter_cmd);
            pack.packet_length = Convert.ToUInt16(payload.Length);
            // The frame payload is always 57 bytes. ConstrainedCopy throws if the packed search
            // data is longer and leaves the buffer unchanged.
            pack.payload = new byte[57];
            Array.ConstrainedCopy(payload, 0, pack.payload, 0, payload.Length);
            UDP.Search(Frame(pack));
            searchTimer.Start();
        }

        /// <summary>
        /// Packs the frame once to compute the CRC over every byte except the last two, then packs
        /// it again with the CRC set. For an N-byte frame the CRC covers bytes 0 to N-3.
        /// </summary>
        private static byte[] Frame(data_packet pack)
        {
            byte[] bytes = DataPack.ToBytes(pack);
            pack.crc16 = DataPack.CalCRC16(bytes, Convert.ToUInt16(bytes.Length - 2));
            return DataPack.ToBytes(pack);
        }

        private void SearchTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires only once per search. Replies that arrive later still add rows, but
            // they do not update this tip.
            searchTimer.Stop();
            // The USB row counts as a found device, so a search with no UDP replies still reports
            // success when USB is listed.
            lbl_tip.Content = deviceModes.Count > 0 ? LanguageConfig.CheckDevSuccess[LanguageConfig.LangCode] : LanguageConfig.CheckDevFail[LanguageConfig.LangCode];
        }

        private void AddDeviceMode(IPAddress ip, string name, bool isUdp)
        {
            DeviceMode mode = new DeviceMode
            {
                DeviceName = name,
                DeviceIP = ip.ToString(),
                IsUdp = isUdp,
                Tag = ip
            };
            deviceModes.Add(mode);
            pnl_devList.Children.Add(mode);
        }

        /// <summary>
        /// 设备回复搜索：列出未添加的设备，并查询其序列号
        /// </summary>
        private void DevManager_ProductionFilterEventHandle(object sender, EventArgs e)
        {
            PackData packData = (PackData)sender;
            // Ignores USB packets, devices already added, and repeat replies from an address
            // already listed, so each device shows at most once.
            if (!packData.isUdp || AddDeviceParameter.AddDeviceList.ContainsKey(packData.IP) || deviceModes.Any(m => packData.IP.Equals(m.Tag)))
                return;
            ProductionTypeCmdData data = (ProductionTypeCmdData)DataPack.ToStruct(packData.DataMsg, typeof(ProductionTypeCmdData));
            string name = AddDeviceParameter.GetEncodingByteToString(AddDeviceParameter.Encoding_gb2312, data.DeviceName);
            // An empty device name falls back to the default device type.
            AddDeviceMode(packData.IP, string.IsNullOrEmpty(name) ? AddDeviceParameter.DeviceType : name, true);

            data_packet pack = new data_packet(0);
            pack.head = Convert.ToByte('U');
            pack.cmd_type = Convert.ToUInt16(msg_cmd_type.request_serialNumber_cmd);
            pack.packet_length = 32;
            pack.payload = new byte[57];
            byte[] bytes = Frame(pack);
            UDP.UdpSend(packData.IP, ref bytes, bytes.Length);
        }

        /// <summary>
        /// 序列号与已添加的设备相同：该设备已在另一个IP下添加
        /// </summary>
        private void DevManager_SerialNumberEventHandle(object sender, EventArgs e)
        {
            PackData packData = (PackData)sender;
            // Serial replies from addresses that have no row are ignored.
            DeviceMode mode = deviceModes.FirstOrDefault(m => packData.IP.Equals(m.Tag));
            if (mode == null)
                return;
            serialNumberCmdData serial = (serialNumberCmdData)DataPack.ToStruct(packData.DataMsg, typeof(serialNumberCmdData));
            IPAddress conflicted = null;
            // On a match, the tip shows the address that IsHaveDeviceSerial writes into
            // conflicted.
            if (AddDeviceParameter.IsHaveDeviceSerial(AddDeviceParameter.GetEncodingByteToString(AddDeviceParameter.Encoding_gb2312, serial.serialNumber), ref conflicted))
            {
                // Unticking and disabling the row keeps it out of the IsChecked selection that OK
                // uses.
                mode.IsChecked = false;
                mode.IsEnabled = false;
                lbl_tip.Content = LanguageConfig.serialNumberAgain[LanguageConfig.LangCode] + ", " + LanguageConfig.conflictedDev[LanguageConfig.LangCode] + ": " + conflicted;
            }
        }

        void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Dictionary<IPAddress, string> udpList = new Dictionary<IPAddress, string>();
            Dictionary<IPAddress, string> usbList = new Dictionary<IPAddress, string>();
            // Rows are keyed by address through the indexer, so a second row with the same address
            // overwrites the first instead of throwing.
            foreach (DeviceMode mode in deviceModes.Where(m => m.IsChecked))
            {
                IPAddress ip = (IPAddress)mode.Tag;
                (mode.IsUdp ? udpList : usbList)[ip] = mode.DeviceName;
                AddDeviceParameter.DeviceList[ip] = new Dictionary<IPAddress, string> { { ip, mode.DeviceName } };
            }
            // The UDP group is raised before the USB group. Each raise carries its own
            // AddDeviceMsg as sender, and MsgResult stays false when nothing was ticked.
            foreach (var list in new[] { udpList, usbList })
            {
                if (list.Count > 0)
                {
                    AddDeviceMsg msg = new AddDeviceMsg();
                    msg.init(list == udpList ? ParamteEnum.ConnectFormat.UDP : ParamteEnum.ConnectFormat.USB, list);
                    AddDevice?.Invoke(msg, null);
                    MsgResult = true;
                }
            }
            // Closing always follows, which fires AddDeviceView_Closed and unhooks the static
            // handlers.
            Close();
        }

        void Btn_search_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SearchDevice();
        }

        void Btn_cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        void Boder_title_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Dragging starts only while the left button is held on the title area.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            // Brings this dialog back to the front whenever the main window raises DialogWindow.
            this.Activate();
        }

        private void AddDeviceView_Closed(object sender, EventArgs e)
        {
            // The static events hold a reference to this window. Without unhooking them, replies
            // would keep reaching a closed dialog and its list.
            searchTimer.Stop();
            MainWindow.DialogWindow -= MainWindow_DialogWindow;
            DevManager.ProductionFilterEventHandle -= DevManager_ProductionFilterEventHandle;
            DevManager.SerialNumberEventHandle -= DevManager_SerialNumberEventHandle;
        }
    }
}
