/*
 * Shows the about page for one device: the PC software version read from the running assembly,
 * localized captions, the device firmware version and serial number, and the device network name
 * and IP taken from a network-setup reply. Callers push the version and serial through GetVersion,
 * and ChangeLanuage relabels the captions. The network reply handler drops packets meant for other
 * devices, and also drops them when the device's registered view model is offline. It then decodes
 * the payload and hands a dotted IP string and the name to GetIPAndName.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// AboutView.xaml 的交互逻辑
    /// </summary>
    public partial class AboutView : BaseView
    {
        public AboutView()
        {
            InitializeComponent();
            lbl_pc_version.Content = "V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        /// <summary>
        /// 切换语言
        /// </summary>
        public void ChangeLanuage()
        {
            // Only the caption labels ending in 1 are relabelled. Each text comes from a
            // per-language array indexed by the current LangCode, and the value labels keep their
            // content.
            lbl_pc_version1.Content = Configuration.LanguageConfig.pc_version[Configuration.LanguageConfig.LangCode];//PC软件版本
            lbl_device_version1.Content = Configuration.LanguageConfig.hard_version[Configuration.LanguageConfig.LangCode];//硬件版本
            lbl_device_name1.Content = Configuration.LanguageConfig.DeviceName[Configuration.LanguageConfig.LangCode];//设备端口
            lbl_dev_ip1.Content = Configuration.LanguageConfig.DeviceIP[Configuration.LanguageConfig.LangCode];//设备IP
            lbl_dev_serial1.Content = Configuration.LanguageConfig.serialNumber[Configuration.LanguageConfig.LangCode];//序列号
        }
        /// <summary>
        /// 版本和序列号
        /// </summary>
        /// <param name="version"></param>
        /// <param name="serial"></param>
        public void GetVersion(string version, string serial)
        {
            lbl_device_version.Content = version;
            lbl_dev_serial.Content = serial;
        }
        /// <summary>
        /// 网口名称和IP地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DevManager_NetworkNameEventHandle(object sender, EventArgs e)
        {
            NetData.Protocal.PackData packData = (NetData.Protocal.PackData)sender;
            // The comparison uses the string forms of both addresses, so the IP inherited from
            // BaseView must be set before replies arrive.
            if (!packData.IP.ToString().Equals(IP.ToString()))
                return;

            // If no view model is registered for this IP, the reply is still applied; only a known
            // offline device stops it.
            if (HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                var md = HelpParamter.AddDeviceParameter.MainViewModelList[IP];
                if (!md.IsOnline) return;
            }
            var network_setup_cmd = (NetData.Protocal.network_setup_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(packData.DataMsg, typeof(NetData.Protocal.network_setup_cmd_payload));
            string ipStr = string.Empty;
            // The four address bytes are joined with dots between them and no trailing dot, e.g.
            // bytes 192, 168, 1, 10 become 192.168.1.10.
            for (int i = 0; i < 4; i++) {
                if (i < 3) ipStr = ipStr + network_setup_cmd.ip[i] + ".";
                else ipStr = ipStr + network_setup_cmd.ip[i];
            }
            string name = HelpParamter.AddDeviceParameter.GetValueDataToString(network_setup_cmd.dante_device_name);
            GetIPAndName(ipStr, name);
        }
        /// <summary>
        /// 获取IP和网口名称
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="name"></param>
        public void GetIPAndName(string ip,string name)
        {
            lbl_device_name.Content = name;
            lbl_dev_ip.Content = ip;
        }
    }
}
