/*
 * Tracks which of one device's four output channels are ticked. init stores the address, tags each
 * check box with its index and routes both Checked and Unchecked to one handler. That handler
 * copies the box state into ChnnState and raises ChnnStateChanged. reset unticks every box, so the
 * handler fires once for each box that was ticked.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// ChannelPresetMode.xaml 的交互逻辑：一台设备的输出通道选择
    /// </summary>
    public partial class ChannelPresetMode : UserControl
    {
        public event EventHandler ChnnStateChanged;     //通道切换事件

        private List<CheckBox> checkBoxes;              //通道list

        /// <summary>
        /// 设备ip
        /// </summary>
        public IPAddress address;

        /// <summary>
        /// 4个输出通道的选中状态
        /// </summary>
        public bool[] ChnnState = new bool[4];

        public ChannelPresetMode()
        {
            InitializeComponent();
            // The order here fixes the index each box writes in ChnnState: chnn_1 is 0 and chnn_4
            // is 3.
            checkBoxes = new List<CheckBox>() { chnn_1, chnn_2, chnn_3, chnn_4 };
        }

        /// <summary>
        /// 初始化设备
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="name">设备名称</param>
        /// <param name="isUdp">是否是网络ip</param>
        public void init(IPAddress ip, string name, bool isUdp)
        {
            address = ip;
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                // The handler reads this index back from Tag to know which ChnnState entry to
                // update.
                checkBoxes[i].Tag = i;
                checkBoxes[i].Checked += ChannelPresetMode_Checked;
                checkBoxes[i].Unchecked += ChannelPresetMode_Checked;
            }
            // A USB device shows the text USB instead of its address.
            lbl_ip.Content = isUdp ? ip.ToString() : "USB";
            lbl_name.Content = name;
        }

        private void ChannelPresetMode_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            ChnnState[(int)checkBox.Tag] = checkBox.IsChecked.Value;
            // The event carries null arguments, so subscribers read ChnnState from the sender.
            ChnnStateChanged?.Invoke(this, null);
        }

        /// <summary>
        /// 清除选择
        /// </summary>
        public void reset()
        {
            foreach (var v in checkBoxes)
            {
                v.IsChecked = false;
            }
        }
    }
}
