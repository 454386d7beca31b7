/*
 * Handles replies from the connected device. Each DevManager_ handler receives the incoming
 * PackData as its sender. It drops packets whose source IP does not match DeviceIP, turns DataMsg
 * into a protocol struct with DataPack.ToStruct, and copies the fields into the per-channel view
 * data the UI binds to. All of these handlers except the serial-number one also drop packets while
 * IsOnline is false. Some handlers keep state across calls: BackupBytes collects a multi-packet
 * backup, and a network reply can change DeviceIP. The EQ handlers copy values to linked channels
 * using the link state last stored by SetLink, and the group handlers send setup commands back
 * through SendData.
 */
using System;
using System.Net;
using System.Linq;
using Tiger.bas.Core;
using Tiger.bas.NetData;
using System.ComponentModel;
using WpfApp.HelpParamter;
using static WpfApp.NetData.Protocal;
using WpfApp.View.SimpleView;
using System.IO;

namespace WpfApp.View.ViewDataModel
{
    public partial class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stores the device serial number. This handler checks only the source IP, not IsOnline,
        /// so the serial number is still taken while the device is flagged offline.
        /// </summary>
        private void DevManager_SerialNumberEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            // The IP check compares string forms. A reply from any other device on the network is
            // ignored here, and so is a reply that arrives after DeviceIP has changed but still
            // carries the old address.
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()))
                return;

            serialNumberCmdData serialNumberCmd = (serialNumberCmdData)DataPack.ToStruct(receMsg.DataMsg, typeof(serialNumberCmdData));
            // The serial number field is a byte array, which is decoded with the GB2312 encoding.
            string serialNumber =
                AddDeviceParameter.GetEncodingByteToString(AddDeviceParameter.Encoding_gb2312, serialNumberCmd.serialNumber);

            DeviceSerialNumber = serialNumber;
        }
        /// <summary>
        /// Shows the result of a password change as a dialog in the current language.
        /// </summary>
        private void DevManager_PasswordEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            password_set_cmd_payload password = (password_set_cmd_payload)DataPack.ToStruct(
                receMsg.DataMsg, typeof(password_set_cmd_payload));
            // password_state selects the message: 0 shows success, 1 shows the old-password error,
            // and 2 shows the new-password-again message. Any other value shows no dialog.
            if (password.password_state == 0)
                Dialog.MsgBoxHelper.ShowDialog(Configuration.LanguageConfig.tip[Configuration.LanguageConfig.LangCode],
                    Configuration.LanguageConfig.ExecuteSucced[Configuration.LanguageConfig.LangCode], true);
            else if (password.password_state == 1)
                Dialog.MsgBoxHelper.ShowDialog(Configuration.LanguageConfig.tip[Configuration.LanguageConfig.LangCode],
                    Configuration.LanguageConfig.oldPwdError[Configuration.LanguageConfig.LangCode], true);
            else if (password.password_state == 2)
                Dialog.MsgBoxHelper.ShowDialog(Configuration.LanguageConfig.tip[Configuration.LanguageConfig.LangCode],
                    Configuration.LanguageConfig.newPwdAgain[Configuration.LanguageConfig.LangCode], true);
        }
        /// <summary>
        /// Keeps the last lock-function payload in lock_Fun_Cmd_Payload and passes it on to
        /// LockFunction listeners.
        /// </summary>
        private void DevManager_LockedFuncEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            lock_fun_cmd_payload lockFun = (lock_fun_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(lock_fun_cmd_payload));
            lock_Fun_Cmd_Payload = lockFun;
            // Subscribers receive the decoded struct as the sender argument, not the PackData.
            LockFunction?.Invoke(lockFun, null);
        }

        /// <summary>
        /// Reacts to a system setup reply. A factory reset flag triggers RestoreFactory before
        /// listeners are told.
        /// </summary>
        private void DevManager_SystemSetupCmdEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;
            system_setup_cmd_payload system = (system_setup_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(system_setup_cmd_payload));
            // Only the value 1 counts as a reset request. RestoreFactory runs first, so
            // SystemSetupCmdEvent handlers already see the restored state.
            if (system.factory_data_reset == 1)
            {
                RestoreFactory();
            }
            // Unlike LockFunction, this event forwards the original PackData as sender.
            SystemSetupCmdEvent?.Invoke(sender, null);
        }

        /// <summary>
        /// Applies a network setup reply: it may move the device to a new static IP and rename it.
        /// Any exception inside is logged rather than thrown back to the event source.
        /// </summary>
        private void DevManager_NetworkNameEventHandle(object sender, EventArgs e)
        {
            try
            {
                PackData receMsg = (PackData)sender;
                if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                    return;
                WpfApp.NetData.Protocal.network_setup_cmd_payload net_setup = (WpfApp.NetData.Protocal.network_setup_cmd_payload)DataPack.ToStruct(
                    receMsg.DataMsg, typeof(WpfApp.NetData.Protocal.network_setup_cmd_payload));

                // The address must have exactly four octets. Anything else is dropped before
                // string building, so the loop below can index 0 to 3 without further checks.
                if (net_setup.ip.Length != 4)
                    return;
                if (net_setup.net_type == 1) return;//Dhcp 网络是1
                string ip_changer = string.Empty;
                string devName = AddDeviceParameter.GetValueDataToString(net_setup.dante_device_name);
                for (int i = 0; i < 4; i++)
                {
                    if (i < 3)
                        ip_changer += net_setup.ip[i] + ".";
                    else
                        ip_changer += net_setup.ip[i];
                }

                // A string that does not parse ends the handler. In that case neither the name nor
                // the address is changed and NetworkNameEvent is not raised.
                if (!IPAddress.TryParse(ip_changer, out var newIpAddress))
                    return;

                // A reply that did not come over UDP is taken as the USB link, and its address is
                // recorded in USB_NET_IP.
                if (!receMsg.isUdp)
                {
                    AddDeviceParameter.USB_NET_IP = newIpAddress;
                }

                // The address is switched only for UDP connections and only when it really
                // changed. ChangedDevIP is called before DeviceIP is reassigned, so it receives
                // the old address and the new one. After this, the IP filter in every handler
                // matches the new address.
                if (!DeviceIP.ToString().Equals(ip_changer) && ConnectFormat == HelpParamter.ParamteEnum.ConnectFormat.UDP)
                {
                    AddDeviceParameter.ChangedDevIP(DeviceIP, newIpAddress, devName);
                    DeviceIP = newIpAddress;
                    DeviceName = devName;
                }
                else if (DeviceName != devName)
                {
                    DeviceName = devName;
                    AddDeviceParameter.ChangedDevIP(DeviceIP,
                                                 DeviceIP, devName);
                }
                // Raised after a static-address reply that passed every check, whether or not the
                // address or name changed.
                NetworkNameEvent?.Invoke(sender, null);
            }
            catch (Exception ex)
            {
                Log.PLogs.Error("DevManager_NetworkNameEventHandle", ex.ToString());
            }

        }
        /// <summary>
        /// Builds a backup file from a series of file_send packets. The assembled result is written
        /// to StorePath.
        /// </summary>
        private void DevManager_BackupEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            file_send_cmd_payload backUp = (file_send_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(file_send_cmd_payload));
            // BackupBytes persists across calls. The first packet sizes the buffer from file_size,
            // and every later packet reuses it until the file is written and the buffer is reset
            // to null.
            if (this.BackupBytes == null)
            {//备份文件的大小知道
                this.BackupBytes = new byte[backUp.file_size];
            }

            // A packet whose data ends before file_size is a middle chunk. For example, with
            // file_size 1000, a packet at position 900 with valid_data_len 100 reaches 1000, which
            // is not less than 1000, so it is treated as the last chunk.
            if (backUp.file_position + backUp.valid_data_len < backUp.file_size)//文件尾数据量判断
            {
                // A middle chunk copies the whole file_data array, while the last chunk copies
                // only valid_data_len bytes. The copy starts at file_position, so chunks can be
                // placed by position rather than by arrival order.
                System.Array.ConstrainedCopy(backUp.file_data, 0, BackupBytes, backUp.file_position, backUp.file_data.Length);
                // Passing false as sender tells listeners a chunk arrived but the file is not
                // finished.
                this.BackUpRateEventHandler?.Invoke(false, null);
            }
            else//文件尾数据量
            {
                System.Array.ConstrainedCopy(backUp.file_data, 0, BackupBytes, backUp.file_position, (int)backUp.valid_data_len);

                // Any earlier file at StorePath is replaced, and the whole buffer is written,
                // including parts no chunk filled.
                if (File.Exists(StorePath))
                    File.Delete(StorePath);
                FileStream stream = new FileStream(StorePath, FileMode.Create);

                stream.Write(BackupBytes, 0, BackupBytes.Length);
                stream.Close();
                stream.Dispose();
                // Clearing the buffer lets the next backup allocate a new one sized by its own
                // file_size.
                BackupBytes = null;

                // Passing true signals that the backup file is complete on disk.
                BackUpRateEventHandler?.Invoke(true, null);
            }


        }

        /// <summary>
        /// Decodes a channel-link reply and applies it through SetLink.
        /// </summary>
        private void DevManager_LinkChnnEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            link_channel_cmd_payload link = (link_channel_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(link_channel_cmd_payload));

            this.SetLink(link);
        }
        /// <summary>
        /// Converts a raw link payload into LinkParameter flags and stores the payload in
        /// link_channel_cmd. The flags cover four input links, four output links and two AES links,
        /// and a byte counts as linked only when it equals 1. The EQ handlers below read these
        /// flags to mirror values onto linked channels. LinkHandle is raised afterwards so
        /// listeners see the updated flags.
        /// </summary>
        public void SetLink(link_channel_cmd_payload link_channel_cmd_payload)
        {
            for (int i = 0; i < 4; i++)
            {
                this.LinkParameter.inputLink[i] = link_channel_cmd_payload.inputLink[i] == 1 ? true : false; ;
                this.LinkParameter.outputLink[i] = link_channel_cmd_payload.outputLink[i] == 1 ? true : false; ;
                // The AES link array has only two entries, so it is filled only for the first two
                // channels.
                if (i < 2)
                    this.LinkParameter.AesLink[i] = link_channel_cmd_payload.AESLink[i] == 1 ? true : false;
            }
            this.link_channel_cmd = link_channel_cmd_payload;
            this.LinkHandle?.Invoke(null, null);
        }

        /// <summary>
        /// Applies FIR settings to the four crossover view data entries.
        /// </summary>
        private void DevManager_FirDataEventHandleEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            WpfApp.NetData.Protocal.fir_control_cmd_payload fir = (WpfApp.NetData.Protocal.fir_control_cmd_payload)
                Tiger.bas.Core.DataPack.ToStruct(receMsg.DataMsg, typeof(WpfApp.NetData.Protocal.fir_control_cmd_payload));
            // Only sub_cmd 1 is applied. Replies with any other sub command are decoded and then
            // ignored.
            if (fir.sub_cmd == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    this.XoverViewDatas[i].XoverParam.Fir_Latency.Value = fir.fir_latency[i];
                    // fir_link feeds Fir_Latency_ByPass and fir_bypass feeds Fir_ByPass, and a
                    // value of 1 means true in both.
                    this.XoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value = fir.fir_link[i] == 1 ? true : false;
                    this.XoverViewDatas[i].XoverParam.Fir_ByPass.Value = fir.fir_bypass[i] == 1 ? true : false;
                }
            }
        }

        /// <summary>
        /// Tracks whether the device reports that data loading is done, and restarts the heartbeat
        /// timer when it does.
        /// </summary>
        private void DevManager_LoadDataEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            data_loading_progress isSend = (data_loading_progress)Tiger.bas.Core.DataPack.ToStruct(receMsg.DataMsg, typeof(data_loading_progress));
            // Any progress value other than 1 sets IsSendToDevice to false and leaves the timer as
            // it is.
            this.IsSendToDevice = isSend.progress == 1 ? true : false;
            if (IsSendToDevice)
            {
                // The timer is started only if it is stopped. HeartCount is reset first so the
                // heartbeat count starts from zero, and a timer that is already running is not
                // restarted.
                if (!this.OnlineTime.Enabled)
                {
                    this.HeartCount = 0;
                    this.OnlineTime.Enabled = true;
                    this.OnlineTime.Start();
                }
            }
        }

        /// <summary>
        /// Asks the device for its group parameters, but only while online and only if an input or
        /// output group is defined. The request carries a single zero byte.
        /// </summary>
        private void AddDeviceParameter_Request_Group_Parameter(object sender, EventArgs e)
        {
            if (IsOnline)
            {
                if (this.InputGroupParameter != null || this.OutputGroupParameter != null)
                    this.SendData(
                     msg_cmd_type.request_groupParameter_cmd, new byte[1], 1);
            }
        }

        /// <summary>
        /// Sends a remove command for one group. The sender must be a GroupParameter.
        /// </summary>
        private void AddDeviceParameter_RemoveGroup(object sender, EventArgs e)
        {
            GroupParameter parameter = (GroupParameter)sender;
            if (parameter == null)
                return;
            int in_out = -1;
            // In maps to 0 and Out maps to 1. Any other direction leaves in_out at -1, and the
            // method returns without sending.
            if (parameter.InOrOut == GroupParameter.inOrout.In)
            {
                in_out = 0;
            }
            else if (parameter.InOrOut == GroupParameter.inOrout.Out)
                in_out = 1;
            if (in_out < 0)
                return;
            // The channel mask is all false, and the call passes 1 as the second argument to
            // GetGroupInfoBytes. Adding a group uses 0 in SendGroupInfo, and removing all groups
            // uses 2.
            bool[] groupChnn = new bool[4];

            string groupID = parameter.GroupID;
            string groupName = parameter.GroupName;

            byte[] groupRst =
                AddDeviceParameter.GetGroupInfoBytes(in_out, 1, this.DeviceIP, groupID, groupName, groupChnn);
            this.SendData(WpfApp.NetData.Protocal.msg_cmd_type.group_setup_information, groupRst, Convert.ToUInt16(groupRst.Length));
        }

        /// <summary>
        /// Clears every group on the device with one command. It uses in_out 0, the second argument
        /// 2, the "0" placeholders for ID and name, and an all-false channel mask.
        /// </summary>
        private void AddDeviceParameter_RemoveAllGroup(object sender, EventArgs e)
        {
            bool[] AllGroupChnn = new bool[4];
            byte[] allgroupRst = AddDeviceParameter.GetGroupInfoBytes(0, 2, this.DeviceIP, "0", "0", AllGroupChnn);
            this.SendData(WpfApp.NetData.Protocal.msg_cmd_type.group_setup_information, allgroupRst, Convert.ToUInt16(allgroupRst.Length));
        }

        /// <summary>
        /// Pushes the current input and output groups to the device, one command per device IP in
        /// each group's channel map. It then refreshes the group gain and EQ so the group's values
        /// are applied.
        /// </summary>
        private void AddDeviceParameter_SendGroupInfo(object sender, EventArgs e)
        {
            //当输入组存在时，就发，否则不发
            if (sender != null)
                this.AddDeviceParameter_RemoveAllGroup(null, null);
            // A non-null sender first clears all groups on the device, so the commands below
            // rebuild the groups from scratch. A null sender only adds to the groups already
            // there.
            if (this.InputGroupParameter != null)
            {
                foreach (var ip in this.InputGroupParameter.InputChnnGroup.Keys)
                {
                    bool[] groupChnn = this.InputGroupParameter.InputChnnGroup[ip];
                    string groupName = this.InputGroupParameter.GroupName;
                    string groupID = this.InputGroupParameter.GroupID;
                    byte[] groupRst =
                        AddDeviceParameter.GetGroupInfoBytes(0, 0, ip, groupID, groupName, groupChnn);
                    this.SendData(WpfApp.NetData.Protocal.msg_cmd_type.group_setup_information, groupRst, Convert.ToUInt16(groupRst.Length));
                    // A 20 ms pause follows each command, so a group spanning several devices
                    // takes about 20 ms per IP to send, and the calling thread is blocked during
                    // that time.
                    System.Threading.Thread.Sleep(20);
                }
                // These calls re-run the input group's gain and EQ handlers with null arguments,
                // which pushes the group's current values after its membership has been sent.
                this.InputGroupInputViewData_PropertyChanged(null, null);
                this.InputGroupEqViewData_MouseUp(null, null);
            }
            if (this.OutputGroupParameter != null)
            {
                // Output groups are sent the same way, with in_out 1.
                foreach (var ip in this.OutputGroupParameter.OutputChnnGroup.Keys)
                {
                    bool[] groupChnn = this.OutputGroupParameter.OutputChnnGroup[ip];
                    string groupName = this.OutputGroupParameter.GroupName;
                    string groupID = this.OutputGroupParameter.GroupID;
                    byte[] groupRst =
                        AddDeviceParameter.GetGroupInfoBytes(1, 0, ip, groupID, groupName, groupChnn);
                    this.SendData(WpfApp.NetData.Protocal.msg_cmd_type.group_setup_information, groupRst, Convert.ToUInt16(groupRst.Length));
                    System.Threading.Thread.Sleep(20);
                }
                this.OutputGroupInputViewData_PropertyChanged(null, null);
                this.OutputGroupEqViewData_MouseUp(null, null);
            }
        }


        /// <summary>
        /// Copies the high-pass and low-pass settings of the four crossovers into XoverViewDatas.
        /// </summary>
        private void DevManager_XoverEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            xover_cmd_payload xover = (xover_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(xover_cmd_payload));
            for (int i = 0; i < 4; i++)
            {
                //高通低通的滤波器类型使用int型表达，结合起来，通过查找一维表分离出滤波器类型和滤波器阶数
                int[] temp_hpfArray = NetData.Protocal.xover_type_list[xover.hpf_type[i]];
                int[] temp_lpfArray = NetData.Protocal.xover_type_list[xover.lpf_type[i]];
                this.XoverViewDatas[i].XoverParam.HighCorner.Freq.Value = xover.hpf_freq[i];
                this.XoverViewDatas[i].XoverParam.HighCorner.FType.Value = temp_hpfArray[0];
                this.XoverViewDatas[i].XoverParam.HighCorner.FOrder.Value = temp_hpfArray[1];
                this.XoverViewDatas[i].XoverParam.LowCorner.Freq.Value = xover.lpf_freq[i];
                this.XoverViewDatas[i].XoverParam.LowCorner.FType.Value = temp_lpfArray[0];
                this.XoverViewDatas[i].XoverParam.LowCorner.FOrder.Value = temp_lpfArray[1];

                // Here a bypass byte of 0 becomes true in the view, so the device value and the
                // view flag have opposite polarity. The limiter handler maps 0 to false.
                this.XoverViewDatas[i].XoverParam.LowCorner.ByPass.Value = xover.lpf_bypass[i] == 0 ? true : false;
                this.XoverViewDatas[i].XoverParam.HighCorner.ByPass.Value = xover.hpf_bypass[i] == 0 ? true : false;
            }
        }


        /// <summary>
        /// Updates the live meters on four input and four output channels. No state is kept between
        /// level packets, so each packet overwrites the previous readings.
        /// </summary>
        private void DevManager_LevelEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            level_cmd_payload levelMsg =
                (level_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(receMsg.DataMsg, typeof(level_cmd_payload));

            for (int i = 0; i < 4; i++)
            {
                // Levels are converted to float for the meter. Clip, compressor and limiter states
                // are copied as the device sends them.
                this.inputViewDatas[i].MeterValue.Value = Convert.ToSingle(levelMsg.input_level[i]);
                this.inputViewDatas[i].Clip.Value = levelMsg.input_clip_state[i];
                this.inputViewDatas[i].CompState.Value = levelMsg.input_comp_state[i];
                this.OutputViewDatas[i].MeterValue.Value = Convert.ToSingle(levelMsg.output_level[i]);
                this.OutputViewDatas[i].Clip.Value = levelMsg.output_clip_state[i];
                this.OutputViewDatas[i].PeakLimit.Value = levelMsg.output_peak_limiter_state[i];
                this.OutputViewDatas[i].RMSLimit.Value = levelMsg.output_rms_limiter_state[i];
            }
        }

        /// <summary>
        /// Copies the four channel compressor settings into CompressViewDatas.
        /// </summary>
        private void DevManager_ComprosserEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            compressor_cmd_payload comp = (compressor_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(compressor_cmd_payload));
            for (int i = 0; i < 4; i++)
            {
                // A bypass byte of 0 becomes true, with the same inverted polarity as the
                // crossover filters.
                this.CompressViewDatas[i].ComParam.Bypass.Value = comp.compressor_bypass[i] == 0 ? true : false;
                //输入数据有符号有减量，因为发送的数据为正数，所以在此添加数据同步
                this.CompressViewDatas[i].ComParam.CThresHold.Value = comp.compressor_threshold[i] - 220;
                this.CompressViewDatas[i].ComParam.CDecay.Value = comp.compressor_release[i];
                this.CompressViewDatas[i].ComParam.CRatio.Value = comp.compressor_ratio[i];
                this.CompressViewDatas[i].ComParam.CAttack.Value = comp.compressor_attack[i];
            }
        }

        /// <summary>
        /// Copies the peak and RMS limiter settings of the four output channels into the limiter
        /// part of XoverViewDatas.
        /// </summary>
        private void DevManager_LimiterEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            limiter_cmd_payload limiter = (limiter_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(limiter_cmd_payload));
            for (int i = 0; i < 4; i++)
            {
                // Here a bypass byte of 0 becomes false and any other value becomes true. This is
                // the opposite mapping to the crossover and compressor bypass flags.
                this.XoverViewDatas[i].LimParam.Bypass.Value = limiter.peak_bypass[i] == 0 ? false : true;
                this.XoverViewDatas[i].LimParam.LThresHold.Value = limiter.peak_threshold[i];
                this.XoverViewDatas[i].LimParam.LRelease.Value = limiter.peak_release[i];

                this.XoverViewDatas[i].LimParam.RMSBypass.Value = limiter.rms_bypass[i] == 0 ? false : true;
                this.XoverViewDatas[i].LimParam.RMSRelease.Value = limiter.rms_release[i];
                this.XoverViewDatas[i].LimParam.RMSAttack.Value = limiter.rms_attack[i];
                this.XoverViewDatas[i].LimParam.RMSThresHold.Value = limiter.rms_threshold[i];
            }
        }

        /// <summary>
        /// Applies frequencies for one block of up to eight output EQ bands to one output channel.
        /// If that channel is linked, it copies the same frequencies to every other linked output
        /// channel.
        /// </summary>
        private void DevManager_OutEqRightEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            eq_right_cmd_payload eqRight = (eq_right_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(eq_right_cmd_payload));

            //顺序设置内存
            byte chn = eqRight.channel;
            // seg_index selects which block of eight filters this packet fills. For example,
            // seg_index 2 targets filters 16 to 23. If the channel has only 20 filters, the loop
            // writes 16 to 19 and stops.
            for (int i = 0; i < 8; i++)
            {
                //如果组设置了节数，那么与数组的数量不匹配，跳出循环操作
                if (eqRight.seg_index * 8 + i >= this.EqViewDatas[chn].EqParam.EQFilter.Count)
                    break;
                this.EqViewDatas[chn].EqParam.EQFilter[eqRight.seg_index * 8 + i].Freq.Value = eqRight.freq[i];
            }
            //通道编辑
            if (this.LinkParameter != null && this.LinkParameter.outputLink[chn])
            {
                for (int i = 0; i < this.LinkParameter.outputLink.Count; i++)
                {
                    if (this.LinkParameter.outputLink[i] && i != chn)
                        for (int j = 0; j < 8; j++)
                        {
                            // The stop point for mirrored channels is taken from the reporting
                            // channel's filter count, not from the target channel's count.
                            if (eqRight.seg_index * 8 + j >= this.EqViewDatas[chn].EqParam.EQFilter.Count)
                                break;
                            this.EqViewDatas[i].EqParam.EQFilter[eqRight.seg_index * 8 + j].Freq.Value = eqRight.freq[j];
                        }
                }
            }
        }

        /// <summary>
        /// Applies bypass, gain, Q and filter subtype for one block of up to eight output EQ bands.
        /// The channel-wide ByPassAll flag is also set, and all of these values are mirrored to the
        /// other linked output channels.
        /// </summary>
        private void DevManager_OutEqLeftEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            eq_left_cmd_payload eqLeft = (eq_left_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(eq_left_cmd_payload));

            byte chn = eqLeft.channel;

            // ByPassAll is true only for all_bypass 1. This is set even if the band loop below
            // writes nothing because seg_index points past the filter list.
            this.EqViewDatas[chn].EqParam.ByPassAll.Value = eqLeft.all_bypass == 1 ? true : false;
            for (int i = 0; i < 8; i++)
            {
                //如果组设置了节数，那么与数组的数量不匹配，跳出循环操作
                if (eqLeft.seg_index * 8 + i >= this.EqViewDatas[chn].EqParam.EQFilter.Count)
                    break;
                // Per-band bypass uses the inverted mapping, where 0 means true. etype is an index
                // into typeVal, which gives the view's subtype.
                this.EqViewDatas[chn].EqParam.EQFilter[eqLeft.seg_index * 8 + i].ByPass.Value = eqLeft.bypass[i] == 0 ? true : false;
                this.EqViewDatas[chn].EqParam.EQFilter[eqLeft.seg_index * 8 + i].Gain.Value = eqLeft.gain[i];
                this.EqViewDatas[chn].EqParam.EQFilter[eqLeft.seg_index * 8 + i].QValue.Value = eqLeft.bw[i];
                this.EqViewDatas[chn].EqParam.EQFilter[eqLeft.seg_index * 8 + i].SubType.Value = AddDeviceParameter.typeVal[eqLeft.etype[i]];
            }

            //通道编辑
            if (this.LinkParameter != null && this.LinkParameter.outputLink[chn])
            {
                for (int i = 0; i < this.LinkParameter.outputLink.Count; i++)
                {
                    if (this.LinkParameter.outputLink[i] && i != chn)
                    {
                        // Linked channels receive ByPassAll before their bands. The band loop is
                        // bounded by the reporting channel's filter count, as in the right-hand
                        // handler.
                        this.EqViewDatas[i].EqParam.ByPassAll.Value = eqLeft.all_bypass == 1 ? true : false;
                        for (int j = 0; j < 8; j++)
                        {
                            if (eqLeft.seg_index * 8 + j >= this.EqViewDatas[chn].EqParam.EQFilter.Count)
                                break;
                            this.EqViewDatas[i].EqParam.EQFilter[eqLeft.seg_index * 8 + j].ByPass.Value = eqLeft.bypass[j] == 0 ? true : false;
                            this.EqViewDatas[i].EqParam.EQFilter[eqLeft.seg_index * 8 + j].Gain.Value = eqLeft.gain[j];
                            this.EqViewDatas[i].EqParam.EQFilter[eqLeft.seg_index * 8 + j].QValue.Value = eqLeft.bw[j];
                            this.EqViewDatas[i].EqParam.EQFilter[eqLeft.seg_index * 8 + j].SubType.Value = AddDeviceParameter.typeVal[eqLeft.etype[j]];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the eight input EQ band frequencies for one input channel. There is no
        /// seg_index, so bands 0 to 7 are always written.
        /// </summary>
        private void DevManager_InEqRightEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            eq_right_cmd_payload eqRight = (eq_right_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(eq_right_cmd_payload));

            //顺序设置内存
            byte chn = eqRight.channel;
            for (int i = 0; i < 8; i++)
            {
                this.INPEQViewDatas[chn].EqParam.EQFilter[i].Freq.Value = eqRight.freq[i];
            }

            //通道编辑
            if (this.LinkParameter != null && this.LinkParameter.inputLink[chn])
            {
                for (int i = 0; i < this.LinkParameter.inputLink.Count; i++)
                {
                    if (this.LinkParameter.inputLink[i] && i != chn)
                        for (int j = 0; j < 8; j++)
                        {
                            this.INPEQViewDatas[i].EqParam.EQFilter[j].Freq.Value = eqRight.freq[j];
                        }
                }
            }

        }

        /// <summary>
        /// Applies bypass, gain, Q and subtype for the eight input EQ bands and the channel's
        /// ByPassAll flag. It then copies them to the other linked input channels.
        /// </summary>
        private void DevManager_InEqLeftEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            eq_left_cmd_payload eqLeft = (eq_left_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(eq_left_cmd_payload));

            byte chn = eqLeft.channel;
            this.INPEQViewDatas[chn].EqParam.ByPassAll.Value = eqLeft.all_bypass == 1 ? true : false;
            for (int i = 0; i < 8; i++)
            {
                // The value mappings match the output EQ: per-band bypass 0 means true, and etype
                // is looked up in typeVal.
                this.INPEQViewDatas[chn].EqParam.EQFilter[i].ByPass.Value = eqLeft.bypass[i] == 0 ? true : false;
                this.INPEQViewDatas[chn].EqParam.EQFilter[i].Gain.Value = eqLeft.gain[i];
                this.INPEQViewDatas[chn].EqParam.EQFilter[i].QValue.Value = eqLeft.bw[i];
                this.INPEQViewDatas[chn].EqParam.EQFilter[i].SubType.Value = AddDeviceParameter.typeVal[eqLeft.etype[i]];
            }
            //通道编辑
            if (this.LinkParameter != null && this.LinkParameter.inputLink[chn])
            {
                for (int i = 0; i < this.LinkParameter.inputLink.Count; i++)
                {
                    if (this.LinkParameter.inputLink[i] && i != chn)
                    {
                        this.INPEQViewDatas[i].EqParam.ByPassAll.Value = eqLeft.all_bypass == 1 ? true : false;
                        for (int j = 0; j < 8; j++)
                        {
                            this.INPEQViewDatas[i].EqParam.EQFilter[j].ByPass.Value = eqLeft.bypass[j] == 0 ? true : false;
                            this.INPEQViewDatas[i].EqParam.EQFilter[j].Gain.Value = eqLeft.gain[j];
                            this.INPEQViewDatas[i].EqParam.EQFilter[j].QValue.Value = eqLeft.bw[j];
                            this.INPEQViewDatas[i].EqParam.EQFilter[j].SubType.Value = AddDeviceParameter.typeVal[eqLeft.etype[j]];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets each input's route mode and the 4 by 4 mixing matrix from a flat array of 16 bytes.
        /// </summary>
        private void DevManager_MatrixRouteEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            matrix_route_cmd_payload route = (matrix_route_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(matrix_route_cmd_payload));
            for (int i = 0; i < 4; i++)
            {
                this.configViewData.input_routeMode[i].Value = route.input_route[i];
                for (int j = 0; j < 4; j++)
                {
                    // The matrix is stored row by row, four entries per input. For example, input
                    // 2 and output 1 read index 2 * 4 + 1 = 9, and only the value 1 counts as a
                    // connection.
                    this.configViewData.MixValue[i, j].Value = route.matrix[i * 4 + j] == 1 ? true : false;
                }
            }
        }

        /// <summary>
        /// Copies mute, phase, gain and delay for the four inputs and four outputs into their view
        /// data.
        /// </summary>
        private void DevManager_MuteGainInvertDelayEventHandle(object sender, EventArgs e)
        {
            PackData receMsg = (PackData)sender;
            if (!receMsg.IP.ToString().Equals(DeviceIP.ToString()) || !IsOnline)
                return;

            mute_gain_phase_delay_cmd_payload mgiP =
                (mute_gain_phase_delay_cmd_payload)DataPack.ToStruct(receMsg.DataMsg, typeof(mute_gain_phase_delay_cmd_payload));
            for (int i = 0; i < 4; i++)
            {
                this.inputViewDatas[i].Mute.Value = mgiP.input_mute[i] == 1 ? true : false;
                this.inputViewDatas[i].Invert.Value = mgiP.input_phase[i] == 1 ? true : false;
                this.inputViewDatas[i].ChanGain.Value = mgiP.input_gain[i];
                // Input delays go to InDelayViewDatas, while output delays are stored in
                // XoverViewDatas.
                this.InDelayViewDatas[i].DelayParam.USec.Value = mgiP.input_delay[i];

                this.OutputViewDatas[i].Mute.Value = mgiP.output_mute[i] == 1 ? true : false;
                // Output phase is written to Invert_disable, not to an Invert property as it is
                // for the inputs.
                this.OutputViewDatas[i].Invert_disable.Value = mgiP.output_phase[i] == 1 ? true : false;
                this.OutputViewDatas[i].ChanGain.Value = mgiP.output_gain[i];
                this.XoverViewDatas[i].DelayParam.USec.Value = mgiP.output_delay[i];
            }
        }

    }
}
