/*
 * Shows one device channel as a tile: a label with the device name and either its address or
 * "USB", the channel direction and name, a mute checkbox and a level bar. InitParameter looks up
 * the IP in AddDeviceParameter.MainViewModelList, binds the input or output view data of that
 * channel, copies its current mute and meter values and subscribes to their changes so the tile
 * follows them. Ticking the checkbox writes back to the bound Mute. While the control is loaded it
 * also listens to the static DevManager network-name event, and a matching packet from the current
 * IP rewrites the label and can move IP to the address the packet reports.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using WpfApp.NetData;
using Tiger.bas.Core;
using static WpfApp.NetData.Protocal;
using WpfApp.HelpParamter;
using System.Net.Sockets;
using WpfApp.View.SimpleView;
using WpfApp.Converts;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// GroupMode.xaml 的交互逻辑
    /// </summary>
    public partial class GroupMode : UserControl
    {
        /// <summary>
        /// Null until InitParameter runs; while it is null every network-name packet is ignored.
        /// </summary>
        IPAddress IP;
        public InputViewData InputViewData { get; set; }
        public OutputViewData OutputViewData { get; set; }
        public GroupMode()
        {
            InitializeComponent();
            this.chk_mute.Checked += Chk_mute_Checked;
            this.chk_mute.Unchecked += Chk_mute_Checked;
            // Removing before adding keeps a single subscription even when both the constructor
            // and Loaded run.
            DevManager.NetworkNameEventHandle -= DevManager_NetworkNameEventHandle;
            DevManager.NetworkNameEventHandle += DevManager_NetworkNameEventHandle;
            this.Loaded += GroupMode_Loaded;
            this.Unloaded += GroupMode_Unloaded;
        }

        private void GroupMode_Loaded(object sender, RoutedEventArgs e)
        {
            DevManager.NetworkNameEventHandle -= DevManager_NetworkNameEventHandle;
            DevManager.NetworkNameEventHandle += DevManager_NetworkNameEventHandle;
        }

        private void GroupMode_Unloaded(object sender, RoutedEventArgs e)
        {
            // The event is static, so without this it would keep calling this control after it
            // leaves the visual tree; Loaded subscribes it again.
            DevManager.NetworkNameEventHandle -= DevManager_NetworkNameEventHandle;
        }

        private void DevManager_NetworkNameEventHandle(object sender, EventArgs e)
        {
            if (IP == null)
            {
                return;
            }
            PackData pack = (PackData)sender;
            // Addresses are compared as strings, so only packets sent from the currently bound
            // address pass.
            if (!pack.IP.ToString().Equals(IP?.ToString()))
            {
                return;
            }
            network_setup_cmd_payload netdata = (network_setup_cmd_payload)DataPack.ToStruct(pack.DataMsg, typeof(network_setup_cmd_payload));
            // Only a 4-byte address can be turned into a dotted IPv4 string below; anything else
            // is dropped.
            if (netdata.ip.Length != 4)
            {
                return;
            }
            if (netdata.net_type == 1)
            {
                return;
            }
            string netIP = string.Empty;
            var devName = AddDeviceParameter.GetValueDataToString(netdata.dante_device_name);
            for (int i = 0; i < 4; i++)
            {
                if (i < 3)
                {
                    netIP += netdata.ip[i] + ".";
                }
                else
                {
                    netIP += netdata.ip[i];
                }
            }
            IPAddress ip;
            if (!IPAddress.TryParse(netIP, out ip))
            {
                return;
            }
            // Later packets are matched against this new address rather than the one given to
            // InitParameter.
            IP = ip;
            this.lbl_group.Content = devName + "-" + (pack.isUdp ? ip.ToString() : "USB");
        }

        /// <summary>
        /// Handles both Checked and Unchecked, and also runs when the mute handlers below set
        /// IsChecked, writing the same state back to every bound view data.
        /// </summary>
        private void Chk_mute_Checked(object sender, RoutedEventArgs e)
        {
            if (InputViewData != null)
            {
                InputViewData.Mute.Value = (bool)this.chk_mute.IsChecked;
            }
            if (OutputViewData != null)
            {
                OutputViewData.Mute.Value = (bool)this.chk_mute.IsChecked;
            }
        }

        /// <summary>
        /// Chnindex indexes both the name table and the channel list. If the IP has no entry, only
        /// the labels change and any earlier binding stays in place.
        /// </summary>
        public void InitParameter(IPAddress ip, string name, bool isInputType, int Chnindex, bool isudp)
        {
            IP = ip;
            this.lbl_group.Content = name + "-" + (isudp ? ip.ToString() : "USB");
            this.lbl_chnType.Content = isInputType ? "IN" : "OUT";
            this.lbl_chn.Content = isInputType ? AddDeviceParameter.InputName[Chnindex] : AddDeviceParameter.OutputName[Chnindex];
            if (isInputType)
            {
                if (AddDeviceParameter.MainViewModelList.ContainsKey(ip))
                {
                    // Detaches the handlers from the previously bound view data before the
                    // reference is replaced, so the old channel stops driving this tile.
                    UnBandingEvent();
                    InputViewData = AddDeviceParameter.MainViewModelList[ip].inputViewDatas[Chnindex];
                    // PropertyChanged only reports later changes, so the current values are copied
                    // in first.
                    chk_mute.IsChecked = InputViewData.Mute.Value;
                    pro_level.Maximum = InputViewData.MeterValue.max;
                    pro_level.Minimum = InputViewData.MeterValue.min;
                    pro_level.Value = InputViewData.MeterValue.Value;
                    BandingEvent();
                }
            }
            else
            {
                if (AddDeviceParameter.MainViewModelList.ContainsKey(ip))
                {
                    UnBandingEvent();
                    OutputViewData = AddDeviceParameter.MainViewModelList[ip].OutputViewDatas[Chnindex];
                    chk_mute.IsChecked = OutputViewData.Mute.Value;
                    pro_level.Maximum = OutputViewData.MeterValue.max;
                    pro_level.Minimum = OutputViewData.MeterValue.min;
                    pro_level.Value = OutputViewData.MeterValue.Value;
                    BandingEvent();
                }
            }
        }

        /// <summary>
        /// These handlers ignore sender and e and reread the value from the bound view data.
        /// </summary>
        private void InMute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            chk_mute.IsChecked = InputViewData.Mute.Value;
        }
        private void OutMute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            chk_mute.IsChecked = OutputViewData.Mute.Value;
        }
        private void InMeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            pro_level.Value = InputViewData.MeterValue.Value;
        }

        private void OutMeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            pro_level.Value = OutputViewData.MeterValue.Value;
        }

        /// <summary>
        /// Must run before a view data reference is replaced, because the handlers can only be
        /// removed from the object they were added to.
        /// </summary>
        private void UnBandingEvent()
        {
            if (InputViewData != null)
            {
                InputViewData.MeterValue.PropertyChanged -= InMeterValue_PropertyChanged;
                InputViewData.Mute.PropertyChanged -= InMute_PropertyChanged;
            }

            if (OutputViewData != null)
            {
                OutputViewData.MeterValue.PropertyChanged -= OutMeterValue_PropertyChanged;
                OutputViewData.Mute.PropertyChanged -= OutMute_PropertyChanged;
            }
        }

        /// <summary>
        /// Subscribes whichever of the two view data objects is non-null; calling it twice without
        /// UnBandingEvent would add each handler twice.
        /// </summary>
        private void BandingEvent()
        {
            if (InputViewData != null)
            {
                InputViewData.MeterValue.PropertyChanged += InMeterValue_PropertyChanged;
                InputViewData.Mute.PropertyChanged += InMute_PropertyChanged;
            }

            if (OutputViewData != null)
            {
                OutputViewData.MeterValue.PropertyChanged += OutMeterValue_PropertyChanged;
                OutputViewData.Mute.PropertyChanged += OutMute_PropertyChanged;
            }
        }
    }
}
