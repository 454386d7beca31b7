/*
 * Handles one device's replies for login and for channel renames, and sends the search
 * confirmation. Each handler casts the sender to PackData and ignores packets whose IP differs
 * from DeviceIP. It then decodes DataMsg into the matching protocol struct. A passed login sets
 * the permission, online state and password, starts the heartbeat timer and requests the serial
 * number. The channel-name handlers apply only while the device is online.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Net.Sockets;
using Tiger.bas.Core;
using WpfApp.Configuration;
using WpfApp.Dialog;
using WpfApp.NetData;
using WpfApp.HelpParamter;
using System.ComponentModel.Design;

namespace WpfApp.View.ViewDataModel
{
    /// <summary>
    /// 主界面数据对象类
    /// </summary>
    public partial class MainViewModel : INotifyPropertyChanged
    {
        #region 数据绑定

        /// <summary>
        /// 登录权限回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_LoginEventHandle(object sender, EventArgs e)
        {
            NetData.Protocal.PackData packData = (NetData.Protocal.PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
                return;
            var user_login_cmd = (NetData.Protocal.user_login_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(NetData.Protocal.user_login_cmd_payload));
            // Any state other than the three handled here changes nothing, but LoginPermission
            // below is still raised.
            switch (user_login_cmd.state)
            {
                case (int)NetData.Protocal.login_status_type.password_passed:

                    userType = user_login_cmd.user_permission;
                    IsOnline = true;
                    // The password bytes echoed by the device are decoded as GB2312 text.
                    CurrPassword = AddDeviceParameter.GetEncodingByteToString(AddDeviceParameter.Encoding_gb2312, user_login_cmd.password);
              
                        // A reply that did not arrive over UDP is treated as coming over the USB
                        // link, so that link is marked connected.
                        if (!packData.isUdp)
                            DevManager.USB_IsConnected = true;
                    // The timer starts only if it is not running, so a repeated passed reply does
                    // not reset HeartCount.
                    if (!OnlineTime.Enabled)
                    {
                        this.HeartCount = 0;
                        OnlineTime.Enabled = true;
                        OnlineTime.Start();
                    }
                    // After a successful login the device is asked for its serial number over the
                    // same connection format.
                    RequestDevSerialNumber(ConnectFormat);
                    break;
                case (int)NetData.Protocal.login_status_type.password_error:
                    MsgBoxHelper.ShowDialog(LanguageConfig.Login[LanguageConfig.LangCode], LanguageConfig.pwd_error[LanguageConfig.LangCode], true);
                    break;
                case (int)NetData.Protocal.login_status_type.other_user_is_login:
                    // The dialog appears only on the transition from online to offline, so
                    // repeated replies of this kind do not stack message boxes.
                    if (IsOnline)
                    {
                        IsOnline = false;
                        MsgBoxHelper.ShowDialog(LanguageConfig.Login[LanguageConfig.LangCode], LanguageConfig.login_again[LanguageConfig.LangCode], true);
                    }
                    break;
            }
            // Subscribers get the decoded login struct as sender for every reply state.
            if (LoginPermission != null) LoginPermission(user_login_cmd, null);
        }
        /// <summary>
        /// 输出通道名称改名回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_OutputChnnNameEventHandle(object sender, EventArgs e)
        {
            NetData.Protocal.PackData packData = (NetData.Protocal.PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
                return;
            if (!this.IsOnline)
                return;
            // The decoded struct is kept in a field, and the display names are parsed separately
            // from the raw payload bytes.
            output_channel_name_cmd = (NetData.Protocal.output_channel_name_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(NetData.Protocal.output_channel_name_cmd_payload));
            OutputChnnName = AddDeviceParameter.GetChnName(packData.DataMsg);
        }

        /// <summary>
        /// 模拟输入通道名称改名回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_AnalogInputChnnNameEventHandle(object sender, EventArgs e)
        {
            NetData.Protocal.PackData packData = (NetData.Protocal.PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
                return;
            if (!this.IsOnline)
                return;
            analog_input_channel_name_cmd = (NetData.Protocal.analog_input_channel_name_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(NetData.Protocal.analog_input_channel_name_cmd_payload));
            AnalogChnnName = AddDeviceParameter.GetChnName(packData.DataMsg);
        }

        /// <summary>
        /// 搜索确认设备
        /// </summary>
        /// <param name="isConfirm"></param>
        public void SearchConfirmDevice(bool isConfirm)
        {
            // Subscribers are told the choice before anything is sent, whether or not the device
            // is online.
            if (SearchConfirmDeviceHandle != null) SearchConfirmDeviceHandle(isConfirm, null);
            if (isConfirm && IsOnline)
            {
                var sdata = new NetData.Protocal.searchCmdData
                {
                    Confirm = (byte)0
                };
                var dateBytes = DataPack.ToBytes(sdata);
                // The payload length is sent as a 16-bit count beside the search command type.
                this.SendData(NetData.Protocal.msg_cmd_type.search_cmd, dateBytes, Convert.ToUInt16(dateBytes.Length));
            }
        }
        #endregion
    }
}
