/*
 * Turns edits to the device's bound parameters into protocol commands. Each method fills a payload
 * struct, turns it into bytes with DataPack.ToBytes and passes the bytes to SendData with a
 * command type and the byte count. The property-changed handlers return at once while IsFileSend
 * is set. When a channel and the sender's channel are both in the same link group, the handlers
 * send the sender's values in the linked channel's slot as well. Some payloads are kept in fields
 * (link_channel_cmd, the channel-name commands, presetName), and the routing handler reads its
 * lock flag back from the cached matrix_route_cmd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tiger.bas.NetData;
using System.ComponentModel;
using System.Timers;
using WpfApp.View.SimpleView;
using WpfApp.HelpParamter;
using static WpfApp.NetData.Protocal;
using Tiger.bas.Core;
using Tiger.bas.Helper;
using Convert = System.Convert;

namespace WpfApp.View.ViewDataModel
{
    /// <summary>
    /// 类名：MainViewModel.cs
    /// 有限空间视图模型类，用于数据绑定，提供修改数据节点。
    /// </summary>
    public partial class MainViewModel : INotifyPropertyChanged
    {
        #region 发送指令
        /// <summary>
        /// 链接指令
        /// </summary>
        public void LinkChnnChanged()
        {
            // (1)构建发送数据结构体
            link_channel_cmd_payload link_channel_cmd_payload = new link_channel_cmd_payload(0);
            // Four channels are packed into each link array, and every flag is sent as a byte:
            // true becomes 1 and false becomes 0.
            for (int i = 0; i < 4; i++)
            {
                link_channel_cmd_payload.inputLink[i] = Convert.ToByte(LinkParameter.inputLink[i] == true ? 1 : 0);
                link_channel_cmd_payload.outputLink[i] = Convert.ToByte(LinkParameter.outputLink[i] == true ? 1 : 0);
                // Only the first two AES link flags are copied, so AESLink slots with index 2 and
                // 3 keep their constructor values.
                if (i < 2) link_channel_cmd_payload.AESLink[i] = Convert.ToByte(LinkParameter.AesLink[i] == true ? 1 : 0);
            }
            // 缓存发送的数据
            link_channel_cmd = link_channel_cmd_payload;
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(link_channel_cmd_payload);
            // (3)发送指令
            SendData(msg_cmd_type.link_channel_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }
        /// <summary>
        /// 上传用户已编辑好的Xover Fir数据
        /// </summary>
        /// <param name="chnindex"></param>
        public void UploadXoverFir(int chnindex)
        {
            // (1)构建发送数据结构体
            fir_control_cmd_payload fir_control_cmd_payload = new fir_control_cmd_payload(0);
            // sub_cmd 0 is used here, while the bypass handler below sends sub_cmd 1 with channel
            // 0. Both paths set input_or_output to 1.
            fir_control_cmd_payload.sub_cmd = 0;
            // Convert.ToByte throws OverflowException when chnindex is outside 0..255.
            fir_control_cmd_payload.channel = Convert.ToByte(chnindex);
            fir_control_cmd_payload.input_or_output = Convert.ToByte(1);
            for (int i = 0; i < 4; i++)
            {
                // The bypass flags of all four xover channels are sent whatever chnindex is.
                // fir_link and fir_latency are not set here, so they keep their constructor
                // values.
                fir_control_cmd_payload.fir_bypass[i] = Convert.ToByte(XoverViewDatas[i].XoverParam.Fir_ByPass.Value ? 1 : 0);
            }
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(fir_control_cmd_payload);
            // (3)发送指令
            SendData(msg_cmd_type.fir_control_parma_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }
        /// <summary>
        /// 发送FIR 指令的传送数据 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Fir_ByPass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // While IsFileSend is true, changes to the bound values produce no command.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的FIR的值
            var vm = (INotifyValue)sender;
            // (1)构建发送数据结构体
            fir_control_cmd_payload fir_control_cmd_payload = new fir_control_cmd_payload(0);
            fir_control_cmd_payload.sub_cmd = 1;
            fir_control_cmd_payload.channel = 0;
            fir_control_cmd_payload.input_or_output = Convert.ToByte(1);
            for (int i = 0; i < 4; i++)
            {
                // Channel i takes the sender's value only when i and the sender's channel are both
                // output-linked and i is not the sender. Example: with outputLink
                // {true,false,true,false} and vm.Index 0, slot 2 gets channel 0's bypass flag, and
                // slots 1 and 3 keep their own.
                bool ChnnIslink = (LinkParameter.outputLink[i] && i != vm.Index && LinkParameter.outputLink[vm.Index]);
                fir_control_cmd_payload.fir_bypass[i] = Convert.ToByte(XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.Fir_ByPass.Value ? 1 : 0);
                // fir_link and fir_latency always come from each channel's own data and are never
                // mirrored from the sender.
                fir_control_cmd_payload.fir_link[i] = Convert.ToByte(XoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value ? 1 : 0);
                fir_control_cmd_payload.fir_latency[i] = XoverViewDatas[i].XoverParam.Fir_Latency.Value;
            }
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(fir_control_cmd_payload);
            // (3)发送指令
            SendData(msg_cmd_type.fir_control_parma_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }
        /// <summary>
        /// 加载,保存场景指令
        /// </summary>
        /// <param name="presetid"></param>
        /// <param name="sub_cmd"></param>
        /// <param name="scene_list"></param>
        public void LoadSavePreset(int presetid, int sub_cmd, List<int> scene_list = null)
        {
            // (1)构建发送数据结构体
            var preset_scene_load_save_cmd_payload = new preset_scene_load_save_cmd_payload();
            // Convert.ToByte throws for a preset id above 255. The value 0xFF also turns off the
            // scene bitmask below.
            preset_scene_load_save_cmd_payload.scene_id = Convert.ToByte(presetid);
            preset_scene_load_save_cmd_payload.sub_cmd = Convert.ToByte(sub_cmd);
            // Sixteen bytes hold 128 scene flags, one bit per scene.
            preset_scene_load_save_cmd_payload.scene_list = new byte[16];//128个场景
            // The bitmask is filled only when a list is given and the preset id is not 0xFF.
            // Otherwise all 16 bytes are sent as created.
            if (scene_list != null && presetid != 0xFF)
            {
                foreach (var ele in scene_list)
                {
                    // Scene 10, for example, gives byte index 1 and bit offset 2. Scene numbers
                    // must be 0..127 so that the index stays inside the 16-byte array, and a
                    // repeated scene just sets the same bit again.
                    int index = ele / 8;
                    int offset = ele % 8;
                    // The current byte goes through BitHelper.SetBitValue with the offset and
                    // true, and the result is written back. Earlier bits in the same byte are
                    // carried along.
                    preset_scene_load_save_cmd_payload.scene_list[index] = Convert.ToByte(BitHelper.SetBitValue(Convert.ToInt32(preset_scene_load_save_cmd_payload.scene_list[index]),
                                                                          Convert.ToUInt16(offset), true));
                }
            }
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(preset_scene_load_save_cmd_payload);
            // (3)发送指令
            SendData(msg_cmd_type.preset_scene_load_save_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }

        /// <summary>
        /// 设置场景名称
        /// </summary>
        /// <param name="presetid"></param>
        /// <param name="PresetName"></param>
        /// <param name="islocked"></param>
        public void SetPresetName(int presetid, string PresetName, bool islocked)
        {
            // (1)构建发送数据结构体
            var preset_scene_name_cmd_payload = new preset_scene_name_cmd_payload(0);
            preset_scene_name_cmd_payload.scene_id = Convert.ToByte(presetid);
            preset_scene_name_cmd_payload.locked = Convert.ToByte(islocked ? 1 : 0);
            // The name is encoded with the GB2312 helper before it is copied into the fixed-size
            // field.
            var sendstr = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, PresetName);
            int destlen = preset_scene_name_cmd_payload.preset_scene_name.Length;
            // The copy length is the smaller of the encoded length and the field length, so a
            // longer name is cut at the field size.
            Array.ConstrainedCopy(sendstr, 0, preset_scene_name_cmd_payload.preset_scene_name, 0, sendstr.Length > destlen ? destlen : sendstr.Length);
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(preset_scene_name_cmd_payload);
            // 保存当前场景名称
            if (presetid == CurrPresetID)
            {
                // The payload is kept only when the renamed preset is the current one. Renaming
                // other presets leaves presetName as it was.
                presetName = preset_scene_name_cmd_payload;
            }

            // (3)发送指令
            SendData(msg_cmd_type.preset_scene_name_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }
        /// <summary>
        /// 输入通道名称发送
        /// </summary>
        /// <param name="names"></param>
        public void SetAnalogChnnName_PropertyChanged(string[] names)
        {
            // (1)构建发送数据结构体
            var analog_input_channel_name_cmd_payload = new analog_input_channel_name_cmd_payload(0);
            // Name i goes into a 14-byte slot that starts at byte i*14. For example, name 2 starts
            // at byte 28. names.Length must not be more than the slots channel_name can hold.
            for (int i = 0; i < names.Length; i++)
            {
                var sendstr = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, names[i]);
                // Encoded names longer than 14 bytes are cut to 14 bytes. Shorter names leave the
                // rest of their slot as created.
                Array.ConstrainedCopy(sendstr, 0, analog_input_channel_name_cmd_payload.channel_name, i * 14, sendstr.Length > 14 ? 14 : sendstr.Length);
            }

            // The payload sent last is kept in analog_input_channel_name_cmd.
            analog_input_channel_name_cmd = analog_input_channel_name_cmd_payload;
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(analog_input_channel_name_cmd_payload);
            // (3)发送指令
            SendData(msg_cmd_type.analog_input_channel_name_cmd, senddata, Convert.ToUInt16(senddata.Length));

        }
        /// <summary>
        /// 输出通道名称发送
        /// </summary>
        /// <param name="names"></param>
        public void SetOutChnnName_PropertyChanged(string[] names)
        {
            // (1)构建发送数据结构体
            var output_channel_name_cmd_payload = new output_channel_name_cmd_payload(0);
            // This uses the same 14-byte slot layout as the input names: output name i starts at
            // byte i*14.
            for (int i = 0; i < names.Length; i++)
            {
                var sendstr = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, names[i]);
                Array.ConstrainedCopy(sendstr, 0, output_channel_name_cmd_payload.channel_name, i * 14, sendstr.Length > 14 ? 14 : sendstr.Length);
            }
            // The payload sent last is kept in output_channel_name_cmd.
            output_channel_name_cmd = output_channel_name_cmd_payload;
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(output_channel_name_cmd_payload);
            // (3)发送指令
            SendData(msg_cmd_type.output_channel_name_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }

        /// <summary>
        /// The xover_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        void Xover_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Crossover edits are ignored while IsFileSend is set.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            // (1)构建发送数据结构体
            xover_cmd_payload xover_cmd = new xover_cmd_payload(0);
            for (int i = 0; i < 4; i++)
            {
                // The link test uses the output link group, as the FIR and limiter handlers do.
                bool ChnnIslink = (LinkParameter.outputLink[i] && i != vm.Index && LinkParameter.outputLink[vm.Index]);
                xover_cmd.hpf_freq[i] = XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.HighCorner.Freq.Value;
                // GetXoverType turns the filter type and its order into one type byte, separately
                // for the high and the low corner.
                xover_cmd.hpf_type[i] = (byte)AddDeviceParameter.GetXoverType(XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.HighCorner.FType.Value,
                                        XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.HighCorner.FOrder.Value);
                xover_cmd.lpf_freq[i] = XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.LowCorner.Freq.Value;
                xover_cmd.lpf_type[i] = (byte)AddDeviceParameter.GetXoverType(XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.LowCorner.FType.Value,
                                        XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.LowCorner.FOrder.Value);
                // The bypass flag is inverted on the wire: a view value of true sends 0 and false
                // sends 1. The FIR and limiter bypass flags are sent without inversion.
                xover_cmd.lpf_bypass[i] = (byte)(XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.LowCorner.ByPass.Value ? 0 : 1);
                xover_cmd.hpf_bypass[i] = (byte)(XoverViewDatas[ChnnIslink ? vm.Index : i].XoverParam.HighCorner.ByPass.Value ? 0 : 1);
            }
            // The locked field is always sent as 0.
            xover_cmd.locked = Convert.ToByte(0);

            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(xover_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.xover_cmd, senddata, Convert.ToUInt16(senddata.Length));

        }
        /// <summary>
        /// The mute_gain_phase_delay_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public void Mute_gain_phase_delay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // While IsFileSend is set, nothing is sent and the delay ceilings are not changed.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            // (1)构建发送数据结构体
            mute_gain_phase_delay_cmd_payload mute_gain_phase_delay_cmd = new mute_gain_phase_delay_cmd_payload(0);
            // Despite their names, these two values hold running maxima of the delays of channels
            // in a group. They start at 0.
            ushort minInMax = 0, minOutMax = 0;
            for (int i = 0; i < 4; i++)
            {
                // Input and output use separate link groups, so one channel can mirror the sender
                // on inputs but not on outputs.
                bool ChnnIslink = (LinkParameter.inputLink[i] && i != vm.Index && LinkParameter.inputLink[vm.Index]);
                bool ChnnOutIslink = (LinkParameter.outputLink[i] && i != vm.Index && LinkParameter.outputLink[vm.Index]);
                mute_gain_phase_delay_cmd.input_mute[i] = (byte)(inputViewDatas[ChnnIslink ? vm.Index : i].Mute.Value == true ? 1 : 0);
                mute_gain_phase_delay_cmd.input_gain[i] = (short)(inputViewDatas[ChnnIslink ? vm.Index : i].ChanGain.Value);
                mute_gain_phase_delay_cmd.input_phase[i] = (byte)(inputViewDatas[ChnnIslink ? vm.Index : i].Invert.Value == true ? 1 : 0);
                // The group maximum uses each channel's own delay, not the mirrored value, and
                // counts only channels marked in InputChnnGroup for DeviceIP.
                ushort currInMaxTime = InDelayViewDatas[i].DelayParam.USec.Value;
                if (InputGroupParameter != null && InputGroupParameter.InputChnnGroup[DeviceIP][i])
                {
                    if (currInMaxTime > minInMax)
                    {
                        minInMax = currInMaxTime;
                    }
                }
                // The delay that is sent does use the mirrored value when the channel is linked.
                mute_gain_phase_delay_cmd.input_delay[i] = Convert.ToUInt16(InDelayViewDatas[ChnnIslink ? vm.Index : i].DelayParam.USec.Value);
                mute_gain_phase_delay_cmd.output_mute[i] = (byte)(OutputViewDatas[ChnnOutIslink ? vm.Index : i].Mute.Value == true ? 1 : 0);
                mute_gain_phase_delay_cmd.output_gain[i] = Convert.ToInt16(OutputViewDatas[ChnnOutIslink ? vm.Index : i].ChanGain.Value);
                // The output phase byte is taken from Invert_disable, while the input phase byte
                // comes from Invert.
                mute_gain_phase_delay_cmd.output_phase[i] = (byte)(OutputViewDatas[ChnnOutIslink ? vm.Index : i].Invert_disable.Value == true ? 1 : 0);
                ushort currOutMaxTime = XoverViewDatas[i].DelayParam.USec.Value;
                if (OutputGroupParameter != null && OutputGroupParameter.OutputChnnGroup[DeviceIP][i])
                {
                    if (currOutMaxTime > minOutMax)
                    {
                        minOutMax = currOutMaxTime;
                    }
                }
                mute_gain_phase_delay_cmd.output_delay[i] = Convert.ToUInt16(XoverViewDatas[ChnnOutIslink ? vm.Index : i].DelayParam.USec.Value);
                // output_delay_lock and output_gain_phase are always sent as 0.
                mute_gain_phase_delay_cmd.output_delay_lock[i] = Convert.ToByte(0);
                mute_gain_phase_delay_cmd.output_gain_phase[i] = Convert.ToByte(0);
            }
            if (InputGroupParameter != null)//改变输入的最大延时范围
            {
                // The group's input delay ceiling becomes the device maximum minus the largest
                // grouped delay. Example: a maximum of 1000 with grouped delays of 200 and 350
                // gives 650. With no grouped channel the ceiling is the full maximum.
                InputGroupParameter.inDelayViewData.DelayParam.USec.Max = Convert.ToUInt16(AddDeviceParameter.MaxInDelayTime - minInMax);
            }
            if (OutputGroupParameter != null)//改变输出的最大延时范围
            {
                // The output delay ceiling is worked out in the same way from the crossover delays
                // of the grouped output channels.
                OutputGroupParameter.XoverViewData.DelayParam.USec.Max = Convert.ToUInt16(AddDeviceParameter.MaxOutDelayTime - minOutMax);
            }

            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(mute_gain_phase_delay_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.mute_gain_phase_delay_cmd, senddata, Convert.ToUInt16(senddata.Length));

        }
        /// <summary>
        /// The configview data property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ConfigViewData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The routing command does not depend on the sender, so the whole matrix is rebuilt on
            // every change.
            if (IsFileSend) return;
            matrix_route_cmd_payload matrix_route_cmd = new matrix_route_cmd_payload(0);
            // The number of input route entries copied comes from configViewData.input_routeMode.
            for (int i = 0; i < configViewData.input_routeMode.Length; i++)
            {
                matrix_route_cmd.input_route[i] = configViewData.input_routeMode[i].Value;
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // The 4x4 mix grid is flattened row by row. For example, MixValue[2,1] goes to
                    // matrix[9].
                    matrix_route_cmd.matrix[i * 4 + j] = (byte)(configViewData.MixValue[i, j].Value == true ? 1 : 0);
                }

            }
            // The lock byte is copied from the cached matrix_route_cmd field, so this handler
            // keeps the lock state stored there and never sets its own.
            matrix_route_cmd.locked = this.matrix_route_cmd.locked;

            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(matrix_route_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.matrix_route_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Comp_thres_release_ratio_bypass_decay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Comp_thres_release_ratio_bypass_decay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Compressor edits are ignored while IsFileSend is set.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            // (1)构建发送数据结构体

            compressor_cmd_payload compressor_cmd = new compressor_cmd_payload(0);

            for (int i = 0; i < 4; i++)
            {
                // The compressor follows the input link group.
                bool ChnnIslink = (LinkParameter.inputLink[i] && i != vm.Index && LinkParameter.inputLink[vm.Index]);
                compressor_cmd.compressor_attack[i] = CompressViewDatas[ChnnIslink ? vm.Index : i].ComParam.CAttack.Value;
                // As with the crossover, a bypass value of true is sent as 0.
                compressor_cmd.compressor_bypass[i] = (byte)(CompressViewDatas[ChnnIslink ? vm.Index : i].ComParam.Bypass.Value == true ? 0 : 1);
                compressor_cmd.compressor_ratio[i] = Convert.ToUInt16(CompressViewDatas[ChnnIslink ? vm.Index : i].ComParam.CRatio.Value);
                compressor_cmd.compressor_release[i] = CompressViewDatas[ChnnIslink ? vm.Index : i].ComParam.CDecay.Value;
                // The threshold is shifted up by 220 (160 + 60) before sending. For example, -20
                // becomes 200. Convert.ToInt16 throws if the sum does not fit in a short.
                compressor_cmd.compressor_threshold[i] = Convert.ToInt16((CompressViewDatas[ChnnIslink ? vm.Index : i].ComParam.CThresHold.Value) + 160 + 60);
            }

            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(compressor_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.compressor_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Limiter_Bypass_thres_release control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Limiter_Bypass_thres_release_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Limiter edits are ignored while IsFileSend is set.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            // (1)构建发送数据结构体
            limiter_cmd_payload limiter_cmd = new limiter_cmd_payload(0);

            for (int i = 0; i < 4; i++)
            {
                // 判断是否被link
                bool ChnnIslink = (LinkParameter.outputLink[i] && i != vm.Index && LinkParameter.outputLink[vm.Index]);
                // Unlike the compressor and crossover, the peak and RMS bypass flags are sent
                // uninverted: true becomes 1.
                limiter_cmd.peak_bypass[i] = Convert.ToByte(XoverViewDatas[ChnnIslink ? vm.Index : i].LimParam.Bypass.Value == true ? 1 : 0);
                limiter_cmd.peak_release[i] = XoverViewDatas[ChnnIslink ? vm.Index : i].LimParam.LRelease.Value;
                limiter_cmd.peak_threshold[i] = XoverViewDatas[ChnnIslink ? vm.Index : i].LimParam.LThresHold.Value;
                // The RMS values go through Convert, which throws OverflowException if a value
                // does not fit the target type.
                limiter_cmd.rms_attack[i] = Convert.ToUInt16(XoverViewDatas[ChnnIslink ? vm.Index : i].LimParam.RMSAttack.Value);
                limiter_cmd.rms_release[i] = Convert.ToUInt16(XoverViewDatas[ChnnIslink ? vm.Index : i].LimParam.RMSRelease.Value);
                limiter_cmd.rms_threshold[i] = Convert.ToInt16(XoverViewDatas[ChnnIslink ? vm.Index : i].LimParam.RMSThresHold.Value);
                limiter_cmd.rms_bypass[i] = Convert.ToByte(XoverViewDatas[ChnnIslink ? vm.Index : i].LimParam.RMSBypass.Value == true ? 1 : 0);
            }

            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(limiter_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.limiter_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }

        /// <summary>
        /// The inpeq_ gain_ b w_ q value_ bypass_ type_ all pass_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public void INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Input EQ edits are ignored while IsFileSend is set.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            // Mirroring happens only when the EQ channel being edited (CurrInEqChnIndex) and the
            // sender's channel are both input-linked and differ. The band values then come from
            // the sender's channel, but the channel byte stays CurrInEqChnIndex.
            bool linkState = LinkParameter.inputLink[CurrInEqChnIndex] && CurrInEqChnIndex != vm.Index && LinkParameter.inputLink[vm.Index];
            // (1)构建发送数据结构体
            eq_left_cmd_payload eq_left_cmd = new eq_left_cmd_payload(0);
            eq_left_cmd.channel = (byte)CurrInEqChnIndex;
            // all_bypass is always read from the edited channel and is never mirrored.
            eq_left_cmd.all_bypass = (byte)(INPEQViewDatas[CurrInEqChnIndex].EqParam.ByPassAll.Value ? 1 : 0);
            // Eight bands are sent. Gain, Q, bypass and type go in this command, and the
            // frequencies go in the separate right-hand command.
            for (int i = 0; i < 8; i++)
            {
                eq_left_cmd.bw[i] = Convert.ToUInt16(INPEQViewDatas[linkState ? vm.Index : CurrInEqChnIndex].EqParam.EQFilter[i].QValue.Value);
                // A band bypass value of true is sent as 0.
                eq_left_cmd.bypass[i] = (byte)(INPEQViewDatas[linkState ? vm.Index : CurrInEqChnIndex].EqParam.EQFilter[i].ByPass.Value ? 0 : 1);
                eq_left_cmd.gain[i] = Convert.ToInt16(INPEQViewDatas[linkState ? vm.Index : CurrInEqChnIndex].EqParam.EQFilter[i].Gain.Value);
                // The filter subtype's string name is mapped to its index by GetFilterTypeIndex.
                eq_left_cmd.etype[i] = (byte)(AddDeviceParameter.GetFilterTypeIndex(INPEQViewDatas[linkState ? vm.Index : CurrInEqChnIndex].EqParam.EQFilter[i].SubType.Value.ToString()));
            }
            // reset_flag carries the FlattenAll state of the channel whose bands were sent.
            eq_left_cmd.reset_flag = Convert.ToByte(INPEQViewDatas[linkState ? vm.Index : CurrInEqChnIndex].EqParam.FlattenAll.Value ? 1 : 0);

            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(eq_left_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.input_eq_left_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }

        /// <summary>
        /// The inpeq_ freq_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public void INPEQ_Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Frequency edits are ignored while IsFileSend is set.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            // This uses the same link rule as the gain handler, so the frequencies and the other
            // band values come from the same channel.
            bool linkState = LinkParameter.inputLink[CurrInEqChnIndex] && CurrInEqChnIndex != vm.Index && LinkParameter.inputLink[vm.Index];

            // (1)构建发送数据结构体
            eq_right_cmd_payload eq_right_cmd = new eq_right_cmd_payload(0);
            eq_right_cmd.channel = (byte)CurrInEqChnIndex;
            for (int i = 0; i < 8; i++)
            {
                // All eight band frequencies of the chosen channel are copied, not just the one
                // that changed.
                eq_right_cmd.freq[i] = INPEQViewDatas[linkState ? vm.Index : CurrInEqChnIndex].EqParam.EQFilter[i].Freq.Value;
            }
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(eq_right_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.input_eq_right_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }
        /// <summary>
        /// 出EQ 编辑的数值改变传输数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Output EQ edits are ignored while IsFileSend is set.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            // Mirroring between output channels follows the output link group and the edited
            // channel CurrOutEqChnIndex.
            bool linkState = LinkParameter.outputLink[CurrOutEqChnIndex] && CurrOutEqChnIndex != vm.Index &&
                LinkParameter.outputLink[vm.Index];
            // (1)构建发送数据结构体
            eq_left_cmd_payload eq_left_cmd = new eq_left_cmd_payload(0);
            // The sender's Section chooses the half of the band list: sections below 8 give
            // seg_index 0 (bands 0..7), and others give 1 (bands 8..15). For example, Section 10
            // sends bands 8..15.
            eq_left_cmd.seg_index = Convert.ToByte(vm.Section < 8 ? 0 : 1);
            eq_left_cmd.channel = (byte)CurrOutEqChnIndex;
            // all_bypass always comes from the edited output channel, whatever the link state.
            eq_left_cmd.all_bypass = (byte)(EqViewDatas[CurrOutEqChnIndex].EqParam.ByPassAll.Value ? 1 : 0);
            for (int i = 0; i < 8; i++)
            {
                if (vm.Section < 8)
                {
                    // In the first half, the eight slots map directly to bands 0..7, with bypass
                    // inverted as on the input EQ.
                    eq_left_cmd.bw[i] = Convert.ToUInt16(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i].QValue.Value);
                    eq_left_cmd.bypass[i] = (byte)(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i].ByPass.Value ? 0 : 1);
                    eq_left_cmd.gain[i] = Convert.ToInt16(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i].Gain.Value);
                    eq_left_cmd.etype[i] = (byte)(AddDeviceParameter.GetFilterTypeIndex(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i].SubType.Value.ToString()));
                }
                else if ((i + 8) < EqViewDatas[0].EqParam.EQFilter.Count)
                {
                    // In the second half, slot i takes band i+8, but only while that band exists
                    // in channel 0's filter list. With 12 filters, slots 0..3 get bands 8..11 and
                    // slots 4..7 keep their constructor values.
                    eq_left_cmd.bw[i] = Convert.ToUInt16(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i + 8].QValue.Value);
                    eq_left_cmd.bypass[i] = (byte)(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i + 8].ByPass.Value ? 0 : 1);
                    eq_left_cmd.gain[i] = Convert.ToInt16(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i + 8].Gain.Value);
                    eq_left_cmd.etype[i] = (byte)(AddDeviceParameter.GetFilterTypeIndex(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i + 8].SubType.Value.ToString()));
                }
            }
            // reset_flag is sent with both halves and comes from the same channel as the band
            // data.
            eq_left_cmd.reset_flag = Convert.ToByte(EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.FlattenAll.Value ? 1 : 0);
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(eq_left_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.output_eq_left_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }
        /// <summary>
        /// 出EQ点击的数值改变传输数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OUTPEQ_Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Output frequency edits are ignored while IsFileSend is set.
            if (IsFileSend) return;
            // 从相应的view数据找到相应的的值
            var vm = (INotifyValue)sender;
            bool linkState = LinkParameter.outputLink[CurrOutEqChnIndex] && CurrOutEqChnIndex != vm.Index &&
                LinkParameter.outputLink[vm.Index];
            // (1)构建发送数据结构体
            eq_right_cmd_payload eq_right_cmd = new eq_right_cmd_payload(0);
            // The half is chosen by Section exactly as in the gain handler, so both commands for
            // one edit carry the same seg_index.
            eq_right_cmd.seg_index = Convert.ToByte(vm.Section < 8 ? 0 : 1);
            eq_right_cmd.channel = (byte)CurrOutEqChnIndex;
            for (int i = 0; i < 8; i++)
            {
                if (vm.Section < 8)
                {
                    eq_right_cmd.freq[i] = EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i].Freq.Value;
                }
                else if ((i + 8) < EqViewDatas[0].EqParam.EQFilter.Count)
                {
                    // In the second half, slot i takes band i+8's frequency, under the same count
                    // check against channel 0's filter list.
                    eq_right_cmd.freq[i] = EqViewDatas[linkState ? vm.Index : CurrOutEqChnIndex].EqParam.EQFilter[i + 8].Freq.Value;
                }
            }
            // (2)把结构体转换成byte数组
            byte[] senddata = DataPack.ToBytes(eq_right_cmd);
            // (3)发送指令
            SendData(msg_cmd_type.output_eq_right_cmd, senddata, Convert.ToUInt16(senddata.Length));
        }
        #endregion
    }
}
