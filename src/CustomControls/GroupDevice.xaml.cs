/*
 * Shows one device, labelled with its name and either its IP or USB, with four channel checkboxes
 * for its inputs or its outputs. InitParameter must run first: it builds one ChnnClass per
 * checkbox, names the boxes, sets their checked and enabled state and attaches the toggle handler.
 * Each toggle copies the box's state into its ChnnClass and raises ChnnStateChanged with that
 * ChnnClass as the sender.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WpfApp.HelpParamter;
using System.Net;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// GroupDevice.xaml 的交互逻辑
    /// </summary>
    public partial class GroupDevice : UserControl
    {

        public event EventHandler ChnnStateChanged;     //通道切换事件




        private List<CheckBox> checkBoxes;              //通道list
        /// <summary>
        /// Indexed by the same position as checkBoxes; each box's Tag holds that index.
        /// </summary>
        private List<ChnnClass> chnnClasses = new List<ChnnClass>();        //chnn类list
        private string[] OutChnnName = { "CH.A", "CH.B", "CH.C", "CH.D" };      //输出chnn的固定名称
        private string[] InChnnName = { "CH.1", "CH.2", "CH.3", "CH.4" };       //输入chnn的固定名称
        private GroupParameter.inOrout _InOrout;    //输入Or输出
        private IPAddress IP;   //ip地址



        /// <summary>
        /// 构造函数
        /// </summary>
        public GroupDevice()
        {
            InitializeComponent();
            checkBoxes = new List<CheckBox>() { chnn_1, chnn_2, chnn_3, chnn_4 };
        }


        /// <summary>
        /// 初始化默认参数
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="name">设备名称</param>
        /// <param name="InOrOut">输入Or输出</param>
        /// <param name="States">chnn状态list</param>
        /// <param name="isUdp">是否是网络ip</param>
        public void InitParameter(IPAddress ip, string name, GroupParameter.inOrout InOrOut, bool[] States, bool isUdp)
        {
            IP = ip;
            _InOrout = InOrOut;

            // Both lookups are keyed by IP. For each channel they give the flags that decide
            // whether the box can be changed.
            var OutGroup = _InOrout == GroupParameter.inOrout.In ? AddDeviceParameter.InputChnnGroup[ip] : AddDeviceParameter.OutputChnnGroup[ip];
            var GetState = AddDeviceParameter.GetChnnState(InOrOut, ip);

            for (int i = 0; i < checkBoxes.Count; i++)
            {
                ChnnClass chnnClass = new ChnnClass(IP, i, States[i], InOrOut);
                chnnClasses.Add(chnnClass);
                checkBoxes[i].Tag = i;
                checkBoxes[i].Content = InOrOut == GroupParameter.inOrout.In ? InChnnName[i] : OutChnnName[i];
                // Handlers are attached before IsChecked is set, so a channel that starts checked
                // raises ChnnStateChanged during this call. Its ChnnClass was added just above, so
                // the index lookup finds it.
                checkBoxes[i].Checked += GroupDevice_Checked;
                checkBoxes[i].Unchecked += GroupDevice_Checked;
                checkBoxes[i].IsChecked = States[i];

                // The box is enabled when the group flag is false. Otherwise it is enabled if the
                // channel starts checked, and failing that only if GetState is false. Example:
                // flag true, state false and GetState true give a disabled box.
                if (!OutGroup[i])
                {
                    //没有被选中
                    checkBoxes[i].IsEnabled = !OutGroup[i];
                }
                else
                {
                    checkBoxes[i].IsEnabled = States[i] ? States[i] : !GetState[i];
                }
            }

            lbl_ip.Content = isUdp ? ip.ToString() : "USB";
            lbl_name.Content = name;
        }


        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupDevice_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // InitParameter sets Tag to the box index; before that call Tag is null and this line
            // would throw.
            int tag = int.Parse(checkBox.Tag.ToString());
            chnnClasses[tag].Chnnstate = checkBox.IsChecked.Value;
            ChnnStateChanged?.Invoke(chnnClasses[tag], null);
        }


        /// <summary>
        /// 初始化状态（都是没有的状态）
        /// </summary>
        public void InitState()
        {
            // Each box that was checked raises Unchecked, so ChnnStateChanged fires once for each
            // channel that changes.
            foreach (var v in checkBoxes)
            {
                v.IsChecked = false;
            }
        }
    }
}
