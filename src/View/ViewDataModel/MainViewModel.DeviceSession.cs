/*
 * Builds command frames for the connected device, handles login and factory reset, and routes
 * decoded device packets into the four-channel view data. On the way out, a command type and
 * payload go through SendData, or straight through GetDataToQueue for the serial-number request,
 * which wraps them in a data_packet with a transport marker byte and a CRC16. On the way in,
 * DataProcessed subscribes handlers to DevManager and AddDeviceParameter events, and
 * CancelEventHandle removes the same set. Each handler casts sender to PackData and ignores
 * packets whose IP string differs from DeviceIP. The remaining packets are either forwarded
 * through this view model's own events or decoded with DataPack.ToStruct and written into the
 * per-channel view data. RestoreFactory resets all of that shared channel state in place while
 * IsSendToDevice is false.
 */
using System;
using System.Net.Sockets;
using WpfApp.NetData;
using WpfApp.View.SimpleView;
using WpfApp.Configuration;
using Tiger.bas.Core;
using Tiger.bas.DspParams;
using System.ComponentModel;
using static WpfApp.NetData.Protocal;
using WpfApp.HelpParamter;
using WpfApp.USBLib;

namespace WpfApp.View.ViewDataModel
{
  public partial class MainViewModel:INotifyPropertyChanged
  {
        /// <summary>
        /// Serializes the packet once to get the bytes the CRC covers, then serializes it again so
        /// the returned frame carries crc16. The payload is copied into a fixed 57-byte buffer, so
        /// a payload longer than 57 bytes makes ConstrainedCopy throw, and a shorter one is
        /// zero-padded. packet_length carries vaildPackLenth, not 57. For example, a 10-byte
        /// payload goes out as 10 real bytes plus 47 zero bytes, with packet_length 10.
        /// </summary>
        public byte[] GetDataToQueue(msg_cmd_type msg_Cmd_,byte[] payload,ushort vaildPackLenth) 
        {
            // The marker byte comes from the ConnectFormat property, not from any argument. It is
            // 'U' for UDP and 'D' for every other format.
            bool isUDP = ConnectFormat == ParamteEnum.ConnectFormat.UDP;
            data_packet dataPack = new data_packet(0);
            dataPack.head = Convert.ToByte(isUDP ? 'U' : 'D');
            dataPack.cmd_type = Convert.ToUInt16(msg_Cmd_);
            dataPack.packet_length = vaildPackLenth;
            dataPack.payload = new byte[57];
            Array.ConstrainedCopy(payload, 0, dataPack.payload, 0,payload.Length);
             var bytes = DataPack.ToBytes(dataPack);
            // If ToBytes yields N bytes, the CRC is computed over the first N-2 of them, and crc16
            // is still at its default value during that first pass.
            var crcBytes = new byte[bytes.Length - 2];
            Array.ConstrainedCopy(bytes, 0, crcBytes, 0, crcBytes.Length);
            dataPack.crc16 = DataPack.CalCRC16(crcBytes, Convert.ToUInt16(crcBytes.Length));
            return DataPack.ToBytes(dataPack);
        }


        /// <summary>
        /// Keeps its own copy of the payload, so later changes the caller makes to its array do not
        /// alter _lastBytes.
        /// </summary>
        private void SetLastCmd(msg_cmd_type msg_Cmd_, byte[] payload)
        {
            last_cmd = msg_Cmd_;
            _lastBytes = new byte[payload.Length];
            Array.ConstrainedCopy(payload, 0, _lastBytes, 0, payload.Length);
        }

        /// <summary>
        /// For USB, DevManager.USB_IP is set to DeviceIP before SetConnectFormat is raised. Login
        /// only runs after that, so subscribers see the chosen format first.
        /// </summary>
        public void LoginDevice(string pwd, ParamteEnum.ConnectFormat connectFormat)
        {
            loginPwd = pwd;
            if (connectFormat == ParamteEnum.ConnectFormat.USB)
            {
                DevManager.USB_IP = DeviceIP;
            }
            SetConnectFormat?.Invoke(null, null);
            Login(loginPwd,connectFormat);
        }

        /// <summary>
        /// InitLink runs before anything is sent. The login payload has a zero permission, an empty
        /// 16-byte version, zero state and IsHaveDante set to 1.
        /// </summary>
        private void Login(string pwd, ParamteEnum.ConnectFormat connectFormat)
        {
            InitLink();
            byte[] bytes = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312,pwd);
            user_login_cmd_payload login = new user_login_cmd_payload();
            login.user_permission = (byte)0;
            login.version = new byte[16];
            login.password = new byte[6];
            login.state = 0;
            login.IsHaveDante = 1;
            // The password is encoded as GB2312 and cut to 6 bytes. "12345678" is sent as
            // "123456", and a 4-byte password leaves the last two bytes zero.
            Array.ConstrainedCopy(bytes, 0, login.password, 0,bytes.Length>6?6:bytes.Length);
            var login_bytes = Tiger.bas.Core.DataPack.ToBytes(login);
            SendData(msg_cmd_type.user_login_cmd,login_bytes, Convert.ToUInt16(login_bytes.Length));
        }

        /// <summary>
        /// Skips SendData and writes the frame directly. UDP sends to DeviceIP, and any other
        /// format goes to the USB HID writer. The frame's marker byte still follows the
        /// ConnectFormat property, as set in GetDataToQueue.
        /// </summary>
        public void RequestDevSerialNumber(ParamteEnum.ConnectFormat connectFormat)
        {
            byte[] payload = Tiger.bas.Core.DataPack.ToBytes(new serialNumberCmdData(0));
            byte[] bytes = GetDataToQueue(msg_cmd_type.request_serialNumber_cmd, payload, Convert.ToUInt16(payload.Length));
            if (connectFormat== ParamteEnum.ConnectFormat.UDP)
            {
                NetData.UDP.UdpSend(DeviceIP, ref bytes, bytes.Length);
            }
            else
            {
                USBHID.Instance.WriteUSBHidValue(bytes);
            }
        }

        /// <summary>
        /// When online, sends a system setup command carrying the reset flag and the current
        /// OffScreenTime as the standby time. Local state is reset only if isreset is true. When
        /// offline, nothing is sent and the local reset runs whatever isreset is.
        /// </summary>
        public void RestoreDevice(bool isreset)
        {
            if (IsOnline)
            {
                var reset_bytes = Tiger.bas.Core.DataPack.ToBytes(new system_setup_cmd_payload()
                {
                    factory_data_reset = Convert.ToByte(isreset ? 1 : 0),
                    language = (byte)0,
                    lcd_standby_time = Convert.ToByte(OffScreenTime),
                    lock_screen = (byte)0,
                });
                this.SendData(msg_cmd_type.system_setup_cmd, reset_bytes, Convert.ToUInt16(reset_bytes.Length));
                if (isreset)
                {
                    RestoreFactory();
                }
            }
            else { 
               RestoreFactory();
            }
          
        }

        /// <summary>
        /// Sets AddDeviceParameter.IsResetFactory and clears IsSendToDevice for the whole reset,
        /// then reverses both at the end. Every view value written here is changed while those two
        /// flags are held, and the flags are restored only after LinkHandle has been raised.
        /// </summary>
        private void RestoreFactory()
        {
            AddDeviceParameter.IsResetFactory = true;
            IsSendToDevice = false;
            LinkParameter = new LinkParameter();
            // A new array of four FIR entries replaces the old one, and each slot is filled with
            // an empty payload in the channel loop below.
            fir_file_cmd = new fir_file_cmd_payload[4];
            // Loops over the four channels. Each collection indexed here must therefore have at
            // least four entries.
            for (int i = 0; i < 4; i++)
            {
                //input
                inputViewDatas[i].InitParam();
                //output
                OutputViewDatas[i].InitParam();
                //indelay
                InDelayViewDatas[i].initParam();
                //compress
                CompressViewDatas[i].ComParam.InitParam();
                //indeq3
                InDEQ3ViewDatas[i].DeqParam.Section.Value = (byte)0;
                // Resets three dynamic EQ filters per input channel and sets the section value to
                // 0.
                for (int indeq3 = 0; indeq3 < 3; indeq3++)
                {
                    InDEQ3ViewDatas[i].DeqParam.dEQFilter[indeq3].InitParam();
                }
                //xoverlimiter
                XoverLimtDatas[i].InitParam();
                //InPeq
                AddDeviceParameter.InitFilter(INPEQViewDatas[i].EqParam.EQFilter);
                // After the PEQ filters are reset, the whole input EQ is bypassed. The output EQ
                // is handled the same way further down.
                INPEQViewDatas[i].EqParam.ByPassAll.Value = true;
                //xover
                XoverViewDatas[i].XoverParam.InitParam();
                XoverViewDatas[i].LimParam.InitParam();
                XoverViewDatas[i].initDelayParam();
                //fir
                fir_file_cmd[i] = new fir_file_cmd_payload(0);
                // Each output preset name is the preset word for the current language followed by
                // that output's name, and GetChannel_preset_fd limits it to 20 encoded bytes.
                channel_preset_fd_payload[i] = GetChannel_preset_fd(i, LanguageConfig.Preset[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[i]);
                //outpeq
                AddDeviceParameter.InitFilter(EqViewDatas[i].EqParam.EQFilter);
                EqViewDatas[i].EqParam.ByPassAll.Value = true;
                //configview
                configViewData.input_routeMode[i].Value = 0;
                // Rebuilds the mix matrix as an identity: MixValue[i, m] is true only when m == i.
                // For example, channel 2 keeps only mix 2 on, and mixes 0, 1 and 3 off.
                for (int mixIndex = 0; mixIndex < 4; mixIndex++)
                {
                    if (i == 0)
                    {
                        if (mixIndex== 0)
                        {
                            configViewData.MixValue[i, mixIndex].Value = true;
                        }
                        else
                        {
                            configViewData.MixValue[i, mixIndex].Value = false;
                        }
                    }
                    else if (i == 1)
                    {
                        if (mixIndex == 1)
                        {
                            configViewData.MixValue[i, mixIndex].Value = true;
                        }
                        else
                        {
                            configViewData.MixValue[i, mixIndex].Value = false;
                        }
                    }
                    else if (i == 2)
                    {
                        if (mixIndex == 2)
                        {
                            configViewData.MixValue[i, mixIndex].Value = true;
                        }
                        else
                        {
                            configViewData.MixValue[i, mixIndex].Value = false;
                        }
                    }
                    else if (i == 3)
                    {
                        if (mixIndex == 3)
                        {
                            configViewData.MixValue[i, mixIndex].Value = true;
                        }
                        else
                        {
                            configViewData.MixValue[i, mixIndex].Value = false;
                        }
                    }
                    
                }
            }
            lock_Fun_Cmd_Payload = new lock_fun_cmd_payload(0);
            // Refreshes the FIR view with the freshly emptied entry of the current crossover
            // channel. CurrXoverChnIndex must therefore be 0 to 3.
            SetFIRView?.Invoke(fir_file_cmd[CurrXoverChnIndex], null);
            CurrPresetID = 0;
            //Empty Signal Generate
            SignGenData.InitParamter();
            LinkHandle?.Invoke(null, null);
            IsSendToDevice = true;
            AddDeviceParameter.IsResetFactory = false;
        }

        /// <summary>
        /// Encodes the name as GB2312 and copies at most 20 bytes into description. A 25-byte
        /// encoding keeps its first 20 bytes, and a shorter one leaves the remaining bytes as the
        /// constructor set them.
        /// </summary>
        public channel_preset_fd_cmd_payload GetChannel_preset_fd(int chnIndex,string outpChnnPresetName)
        {
            var data = new channel_preset_fd_cmd_payload(0);
            data.channel = Convert.ToByte(chnIndex);
            byte[] bytes = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312,outpChnnPresetName);
            Array.ConstrainedCopy(bytes, 0, data.description, 0, bytes.Length > 20 ? 20 :bytes.Length);

            return data;
        }

        /// <summary>
        /// Sends the data unchanged, using its length as the packet length. Convert.ToUInt16 throws
        /// OverflowException on data longer than 65535 bytes.
        /// </summary>
        public void SendFileData(msg_cmd_type msg_Cmd_Type, byte[] data)
        {
            SendData(msg_Cmd_Type,data, Convert.ToUInt16(data.Length));
        }

        /// <summary>
        /// Same as SendFileData, but with the network-name command type fixed.
        /// </summary>
        public void SetNetworkName(byte[] datat)
        {
            SendData(msg_cmd_type.network_name_parma_cmd,datat, Convert.ToUInt16(datat.Length));
        }


        /// <summary>
        /// Removes exactly the handlers that DataProcessed adds. When an event is added to one of
        /// these two methods, it should be added to the other as well. Removing a handler that is
        /// not attached leaves a standard C# event unchanged, so calling this twice is harmless.
        /// </summary>
        public void CancelEventHandle()
        {
           
            AddDeviceParameter.Request_Group_Parameter -= AddDeviceParameter_Request_Group_Parameter;
            AddDeviceParameter.RemoveOneGroup -= AddDeviceParameter_RemoveGroup;
            AddDeviceParameter.RemoveAllGroup -= AddDeviceParameter_RemoveAllGroup;
            AddDeviceParameter.SendGroupInfo -= AddDeviceParameter_SendGroupInfo;
            //Event handle
            DevManager.LockedFuncEventHandle -= DevManager_LockedFuncEventHandle;
            DevManager.NetworkNameEventHandle -= DevManager_NetworkNameEventHandle;
            DevManager.LoginEventHandle -= DevManager_LoginEventHandle;
            DevManager.MuteGainInvertDelayEventHandle -= DevManager_MuteGainInvertDelayEventHandle;
            DevManager.MatrixRouteEventHandle -= DevManager_MatrixRouteEventHandle;
            DevManager.InEqLeftEventHandle -= DevManager_InEqLeftEventHandle;
            DevManager.InEqRightEventHandle -= DevManager_InEqRightEventHandle;
            DevManager.OutEqLeftEventHandle -= DevManager_OutEqLeftEventHandle;
            DevManager.OutEqRightEventHandle -= DevManager_OutEqRightEventHandle;
            DevManager.ComprosserEventHandle -= DevManager_ComprosserEventHandle;
            DevManager.LimiterEventHandle -= DevManager_LimiterEventHandle;
            DevManager.LevelEventHandle -= DevManager_LevelEventHandle;
            DevManager.SystemSetupCmdEventHandle -= DevManager_SystemSetupCmdEventHandle;
            DevManager.XoverEventHandle -= DevManager_XoverEventHandle;
            DevManager.LoadDataEventHandle -= DevManager_LoadDataEventHandle;
            DevManager.AnalogInputChnnNameEventHandle -= DevManager_AnalogInputChnnNameEventHandle;
            DevManager.OutputChnnNameEventHandle -= DevManager_OutputChnnNameEventHandle;
            DevManager.FirDataEventHandle -= DevManager_FirDataEventHandleEventHandle;
            DevManager.LinkChnnEventHandle -= DevManager_LinkChnnEventHandle;
            DevManager.BackupEventHandle -= DevManager_BackupEventHandle;
            DevManager.PasswordEventHandle -= DevManager_PasswordEventHandle;
            DevManager.SerialNumberEventHandle -= DevManager_SerialNumberEventHandle;
            DevManager.DynamicEQEventHandle -= DevManager_DynamicEQEventHandle;
            DevManager.XoverLmt_Lmt_EventHandle -= DevManager_XoverLmt_Lmt_EventHandle;
            DevManager.XoverLmt_Xover_EventHandle -= DevManager_XoverLmt_Xover_EventHandle;
            DevManager.Dynamic_MixerGain_EventHandle -= DevManager_Dynamic_MixerGain_EventHandle;
            DevManager.XoverLmt_MixerGain_EventHandle -= DevManager_XoverLmt_MixerGain_EventHandle;
            DevManager.Config_ChnnPresetName_EventHandle -= DevManager_Config_ChnnPresetName_EventHandle;
            DevManager.PresetLoadSaveEventHandle -= DevManager_PresetLoadSaveEventHandle;
            DevManager.PresetNameEventHandle -= DevManager_PresetNameEventHandle;
            DevManager.FirFileEventHandle -= DevManager_FirFileEventHandle;
            DevManager.SignGenData_EventHandle -= DevManager_SignGenData_EventHandle;
        }

       

        /// <summary>
        /// Each handler is removed before it is added. Repeated calls therefore leave one
        /// subscription per handler, rather than stacking copies that would process every packet
        /// several times.
        /// </summary>
        private void DataProcessed()
        {
            AddDeviceParameter.Request_Group_Parameter -= AddDeviceParameter_Request_Group_Parameter;
            AddDeviceParameter.Request_Group_Parameter += AddDeviceParameter_Request_Group_Parameter;
            AddDeviceParameter.RemoveOneGroup -= AddDeviceParameter_RemoveGroup;
            AddDeviceParameter.RemoveOneGroup += AddDeviceParameter_RemoveGroup;
            AddDeviceParameter.RemoveAllGroup -= AddDeviceParameter_RemoveAllGroup;
            AddDeviceParameter.RemoveAllGroup += AddDeviceParameter_RemoveAllGroup;
            AddDeviceParameter.SendGroupInfo -= AddDeviceParameter_SendGroupInfo;
            AddDeviceParameter.SendGroupInfo += AddDeviceParameter_SendGroupInfo;

            //Event handle
            DevManager.LockedFuncEventHandle -= DevManager_LockedFuncEventHandle;
            DevManager.LockedFuncEventHandle += DevManager_LockedFuncEventHandle;
            DevManager.NetworkNameEventHandle -= DevManager_NetworkNameEventHandle;
            DevManager.NetworkNameEventHandle += DevManager_NetworkNameEventHandle;
            DevManager.LoginEventHandle -= DevManager_LoginEventHandle;
            DevManager.LoginEventHandle += DevManager_LoginEventHandle;
            DevManager.MuteGainInvertDelayEventHandle -= DevManager_MuteGainInvertDelayEventHandle;
            DevManager.MuteGainInvertDelayEventHandle += DevManager_MuteGainInvertDelayEventHandle;
            DevManager.MatrixRouteEventHandle -= DevManager_MatrixRouteEventHandle;
            DevManager.MatrixRouteEventHandle += DevManager_MatrixRouteEventHandle;
            DevManager.InEqLeftEventHandle -= DevManager_InEqLeftEventHandle;
            DevManager.InEqLeftEventHandle += DevManager_InEqLeftEventHandle;
            DevManager.InEqRightEventHandle -= DevManager_InEqRightEventHandle;
            DevManager.InEqRightEventHandle += DevManager_InEqRightEventHandle;
            DevManager.OutEqLeftEventHandle -= DevManager_OutEqLeftEventHandle;
            DevManager.OutEqLeftEventHandle += DevManager_OutEqLeftEventHandle;
            DevManager.OutEqRightEventHandle -= DevManager_OutEqRightEventHandle;
            DevManager.OutEqRightEventHandle += DevManager_OutEqRightEventHandle;
            DevManager.ComprosserEventHandle -= DevManager_ComprosserEventHandle;
            DevManager.ComprosserEventHandle += DevManager_ComprosserEventHandle;
            DevManager.LimiterEventHandle -= DevManager_LimiterEventHandle;
            DevManager.LimiterEventHandle += DevManager_LimiterEventHandle;
            DevManager.LevelEventHandle -= DevManager_LevelEventHandle;
            DevManager.LevelEventHandle += DevManager_LevelEventHandle;
            DevManager.SystemSetupCmdEventHandle -= DevManager_SystemSetupCmdEventHandle;
            DevManager.SystemSetupCmdEventHandle += DevManager_SystemSetupCmdEventHandle;
            DevManager.XoverEventHandle -= DevManager_XoverEventHandle;
            DevManager.XoverEventHandle += DevManager_XoverEventHandle;
            DevManager.LoadDataEventHandle -= DevManager_LoadDataEventHandle;
            DevManager.LoadDataEventHandle += DevManager_LoadDataEventHandle;
            // In this pair and the mixer-gain pair below, both removals come before both
            // additions. The outcome is still one subscription each.
            DevManager.AnalogInputChnnNameEventHandle -= DevManager_AnalogInputChnnNameEventHandle;
            DevManager.OutputChnnNameEventHandle -= DevManager_OutputChnnNameEventHandle;
            DevManager.AnalogInputChnnNameEventHandle += DevManager_AnalogInputChnnNameEventHandle;
            DevManager.OutputChnnNameEventHandle += DevManager_OutputChnnNameEventHandle;
            DevManager.FirDataEventHandle -= DevManager_FirDataEventHandleEventHandle;
            DevManager.FirDataEventHandle += DevManager_FirDataEventHandleEventHandle;
            DevManager.LinkChnnEventHandle -= DevManager_LinkChnnEventHandle;
            DevManager.LinkChnnEventHandle += DevManager_LinkChnnEventHandle;
            DevManager.BackupEventHandle -= DevManager_BackupEventHandle;
            DevManager.BackupEventHandle += DevManager_BackupEventHandle;
            DevManager.PasswordEventHandle -= DevManager_PasswordEventHandle;
            DevManager.PasswordEventHandle += DevManager_PasswordEventHandle;
            DevManager.SerialNumberEventHandle -= DevManager_SerialNumberEventHandle;
            DevManager.SerialNumberEventHandle += DevManager_SerialNumberEventHandle;
            DevManager.DynamicEQEventHandle -= DevManager_DynamicEQEventHandle;
            DevManager.DynamicEQEventHandle += DevManager_DynamicEQEventHandle;
            DevManager.XoverLmt_Lmt_EventHandle -= DevManager_XoverLmt_Lmt_EventHandle;
            DevManager.XoverLmt_Lmt_EventHandle += DevManager_XoverLmt_Lmt_EventHandle;
            DevManager.XoverLmt_Xover_EventHandle -= DevManager_XoverLmt_Xover_EventHandle;
            DevManager.XoverLmt_Xover_EventHandle += DevManager_XoverLmt_Xover_EventHandle;
            DevManager.Dynamic_MixerGain_EventHandle -= DevManager_Dynamic_MixerGain_EventHandle;
            DevManager.XoverLmt_MixerGain_EventHandle -= DevManager_XoverLmt_MixerGain_EventHandle;
            DevManager.Dynamic_MixerGain_EventHandle += DevManager_Dynamic_MixerGain_EventHandle;
            DevManager.XoverLmt_MixerGain_EventHandle += DevManager_XoverLmt_MixerGain_EventHandle;
            DevManager.Config_ChnnPresetName_EventHandle -= DevManager_Config_ChnnPresetName_EventHandle;
            DevManager.Config_ChnnPresetName_EventHandle += DevManager_Config_ChnnPresetName_EventHandle;
            DevManager.PresetLoadSaveEventHandle -= DevManager_PresetLoadSaveEventHandle;
            DevManager.PresetLoadSaveEventHandle += DevManager_PresetLoadSaveEventHandle;
            DevManager.PresetNameEventHandle -= DevManager_PresetNameEventHandle;
            DevManager.PresetNameEventHandle += DevManager_PresetNameEventHandle;
            DevManager.FirFileEventHandle -= DevManager_FirFileEventHandle;
            DevManager.FirFileEventHandle += DevManager_FirFileEventHandle;
            DevManager.SignGenData_EventHandle -= DevManager_SignGenData_EventHandle;
            DevManager.SignGenData_EventHandle += DevManager_SignGenData_EventHandle;
        }

        /// <summary>
        /// Unlike the other handlers here, failures are caught. Any exception while casting,
        /// decoding or applying the signal-generator data is swallowed, and
        /// SignGenData.IsInitParamter is cleared.
        /// </summary>
        private void DevManager_SignGenData_EventHandle(object sender, EventArgs e)
        {
            try
            {
                var packData = (PackData)sender;
                // Compares the addresses by their string forms, so packets from any other device
                // are dropped.
                if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
                {
                    return;
                }
                var sign = (signal_generator_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(signal_generator_cmd_payload));
                SetSignData(sign);
            }
            catch 
            {
                SignGenData.IsInitParamter = false;
            }
            
            
        }

        /// <summary>
        /// Passes the whole PackData on to FirFileEvent subscribers without decoding it. The
        /// preset-name and preset load/save handlers below do the same with their own events.
        /// </summary>
        private void DevManager_FirFileEventHandle(object sender, EventArgs e)
        {
            if (!((PackData)sender).IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            FirFileEvent?.Invoke(sender, null);
        }

        private void DevManager_PresetNameEventHandle(object sender, EventArgs e)
        {
            if (!((PackData)sender).IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            PresetNameEvent?.Invoke(sender, null);
        }

        private void DevManager_PresetLoadSaveEventHandle(object sender, EventArgs e)
        {
            if (!((PackData)sender).IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            PresetLoadSaveEvent?.Invoke(sender, null);
        }

        /// <summary>
        /// Channel numbers of 4 or more are ignored. The loop runs over the payload's mixer_gain
        /// length and indexes dEQFilter, so that list needs at least as many entries.
        /// </summary>
        private void DevManager_Dynamic_MixerGain_EventHandle(object sender, EventArgs e)
        {
            var packData = (PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            var gain = (deq_parallel_mixer_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(deq_parallel_mixer_cmd_payload));
            if (gain.channel >= 4)
            {
                return;
            }
            var indeq3 = InDEQ3ViewDatas[gain.channel];
            for (int gainIndex = 0; gainIndex < gain.mixer_gain.Length; gainIndex++)
            {
                indeq3.DeqParam.dEQFilter[gainIndex].MixerGain.Value = gain.mixer_gain[gainIndex];
            }
        }

        /// <summary>
        /// Stores the received preset name for channels 0 to 3 and raises
        /// OutputPresetNameEventHandle only when something was stored. A higher channel number is
        /// dropped silently.
        /// </summary>
        private void DevManager_Config_ChnnPresetName_EventHandle(object sender, EventArgs e)
        {
            var packData = (PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            var mixerGain = (channel_preset_fd_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(channel_preset_fd_cmd_payload));
            if (mixerGain.channel < 4)
            {
                channel_preset_fd_payload[mixerGain.channel] = mixerGain;
                OutputPresetNameEventHandle?.Invoke(this, null);
            }
        }

        /// <summary>
        /// For channels 0 to 3, copies each mixer gain into the matching MixerGains entry.
        /// MixerGains must hold at least mixer_gain.Length entries.
        /// </summary>
        private void DevManager_XoverLmt_MixerGain_EventHandle(object sender, EventArgs e)
        {
            var packData = (PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            var mixerGain = (crossover_mixer_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(crossover_mixer_cmd_payload));
            if (mixerGain.channel >= 4)
            {
                return;
            }
            var limiter = XoverLimtDatas[mixerGain.channel];
            for (int gainIndex = 0; gainIndex < mixerGain.mixer_gain.Length; gainIndex++)
            {
                limiter.MixerGains[gainIndex].Value = mixerGain.mixer_gain[gainIndex];
            }
        }

        /// <summary>
        /// Copies three bands of peak and RMS limiter values for channels 0 to 3. A bypass byte of
        /// 1 gives true, and any other value gives false. The RMS fields are cast to int before
        /// they are assigned.
        /// </summary>
        private void DevManager_XoverLmt_Lmt_EventHandle(object sender, EventArgs e)
        {
            var packData = (PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            var xoverLimter = (crossover_limiter_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(crossover_limiter_cmd_payload));
            if (xoverLimter.channel >= 4)
            {
                return;
            }
            var limiter = XoverLimtDatas[xoverLimter.channel];
            for (int limterIndex = 0; limterIndex < 3; limterIndex++)
            {
                limiter.PeakLimts[limterIndex].LRelease.Value = xoverLimter.peak_release[limterIndex];
                limiter.PeakLimts[limterIndex].LThresHold.Value = xoverLimter.peak_threshold[limterIndex];
                limiter.PeakLimts[limterIndex].Bypass.Value = xoverLimter.peak_bypass[limterIndex] == 1;
                limiter.RmsLimts[limterIndex].RMSAttack.Value = (int)xoverLimter.rms_attack[limterIndex];
                limiter.RmsLimts[limterIndex].RMSRelease.Value = (int)xoverLimter.rms_release[limterIndex];
                limiter.RmsLimts[limterIndex].RMSThresHold.Value = (int)xoverLimter.rms_threshold[limterIndex];
                limiter.RmsLimts[limterIndex].RMSBypass.Value = xoverLimter.rms_bypass[limterIndex] == 1;

            }
        }

        /// <summary>
        /// Decodes the crossover EQ for channels 0 to 3 and leaves the field mapping to
        /// SetXoverLmtStruckToXover.
        /// </summary>
        private void DevManager_XoverLmt_Xover_EventHandle(object sender, EventArgs e)
        {
            var packData = (PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            var xoverLimter = (crossover_eq_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(crossover_eq_cmd_payload));
            if (xoverLimter.channel >= 4)
            {
                return;
            }
            var limiter = XoverLimtDatas[xoverLimter.channel];
            SetXoverLmtStruckToXover(xoverLimter, limiter);
        }

        /// <summary>
        /// The loop is bounded by the view's dEQFilter.Count, which RestoreFactory treats as three.
        /// Every payload array must be at least that long.
        /// </summary>
        private void DevManager_DynamicEQEventHandle(object sender, EventArgs e)
        {
            var packData = (PackData)sender;
            if (!packData.IP.ToString().Equals(DeviceIP.ToString()))
            {
                return;
            }
            var dyanmicEQData = (dynamic_eq_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(dynamic_eq_cmd_payload));
            if (dyanmicEQData.channel >= 4)
            {
                return;
            }
            var indeq3 = InDEQ3ViewDatas[dyanmicEQData.channel];
            indeq3.DeqParam.Section.Value = dyanmicEQData.deq_format;
            for (int dyaIndex = 0; dyaIndex < indeq3.DeqParam.dEQFilter.Count; dyaIndex++)
            {
                indeq3.DeqParam.dEQFilter[dyaIndex].Freq.Value = dyanmicEQData.freq[dyaIndex];
                
                indeq3.DeqParam.dEQFilter[dyaIndex].Max_Effect.Value =(sbyte)dyanmicEQData.max_effect[dyaIndex];
                indeq3.DeqParam.dEQFilter[dyaIndex].QValue.Value =(Int16) dyanmicEQData.q_value[dyaIndex];
                indeq3.DeqParam.dEQFilter[dyaIndex].Filter.Value = dyanmicEQData.type[dyaIndex];
                indeq3.DeqParam.dEQFilter[dyaIndex].Mode.Value = dyanmicEQData.mode[dyaIndex];
                indeq3.DeqParam.dEQFilter[dyaIndex].Attack.Value =(Int16) dyanmicEQData.attack[dyaIndex];
                indeq3.DeqParam.dEQFilter[dyaIndex].Release.Value =(Int16) dyanmicEQData.release[dyaIndex];
                indeq3.DeqParam.dEQFilter[dyaIndex].Ratio.Value = dyanmicEQData.ratio[dyaIndex];
                indeq3.DeqParam.dEQFilter[dyaIndex].Threshold.Value = dyanmicEQData.threshold[dyaIndex];
                // The bypass flag is inverted here, unlike the limiter handler: a byte of 0 sets
                // ByPass true, and any other value sets it false.
                indeq3.DeqParam.dEQFilter[dyaIndex].ByPass.Value = dyanmicEQData.bypass[dyaIndex] == 0;
            }
        }
    }
}
