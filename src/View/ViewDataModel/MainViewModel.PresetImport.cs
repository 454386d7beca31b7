/*
 * Turns EQ edits on an output group into device commands and loads binary preset records into the
 * channel view models. EQ band values go out as two packets per command, segment 0 for bands 0–7
 * and segment 1 for bands 8–15. GetPresetSize must run before ImportPreset: it measures the
 * serialized record size that ImportPreset uses to split a file into records. SetPresetParameter
 * then copies one record into the input, output, crossover, dynamic EQ, matrix and EQ view data
 * with IsSendToDevice held false. After that it swaps in the remaining payloads and raises the
 * change events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WpfApp.HelpParamter;
using WpfApp.NetData;
using static WpfApp.NetData.Protocal;
using WpfApp.View.SimpleView;
using Tiger.bas.Core;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using WpfApp.Configuration;

namespace WpfApp.View.ViewDataModel
{
    public partial class MainViewModel: INotifyPropertyChanged
    {
        /// <summary>
        /// 分组EQ改变事件
        /// </summary>
        private void OutGroupEqLeft_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores sender and e and resends the whole EQ state of the group. It does nothing
            // when no output group is selected.
            if (this.OutputGroupParameter == null)
                return;
            // While the group's data is still being loaded, its property changes send nothing.
            if (this.OutputGroupParameter.isInitData)
                return;
            // One payload object is reused for both segments. The second packet therefore carries
            // the same group id, reset flag and all-bypass flag as the first.
            group_eq_left_cmd_payload payload = new group_eq_left_cmd_payload(0);
            payload.group_id = Convert.ToUInt32(this.OutputGroupParameter.GroupID);
            // group_InOrOut is always 1 here, which marks these packets as coming from the output
            // group.
            payload.group_InOrOut = 1;
            payload.seg_index = 0;
            // Both flags are encoded as 1 for true and 0 otherwise, so a null Value is sent as 0.
            payload.reset_flag = Convert.ToByte(this.OutputGroupParameter.EqViewData.EqParam.FlattenAll.Value == true ? 1 : 0);
            payload.allbypass = Convert.ToByte(this.OutputGroupParameter.EqViewData.EqParam.ByPassAll.Value == true ? 1 : 0);
            for(int i=0; i<8; i++)
            {
                payload.gain[i] = Convert.ToInt16(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i].Gain.Value);
                payload.BW[i] = Convert.ToInt16(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i].QValue.Value);
                // The bypass byte is inverted on the wire: a band with ByPass true is sent as 0,
                // and an active band as 1. SetPresetParameter reads EQ bypass bytes the same way.
                payload.bypass[i] = Convert.ToByte(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i].ByPass.Value == true ? 0 : 1);
                // The filter type string is mapped to its numeric index before being narrowed to a
                // byte. An index outside 0–255 makes Convert.ToByte throw.
                int index = AddDeviceParameter.GetFilterTypeIndex(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                payload.eq_type[i] = Convert.ToByte(index);
            }

            // The struct is serialized to bytes, and its length is sent as a ushort. A payload
            // over 65535 bytes would make Convert.ToUInt16 throw.
            byte[] buf = DataPack.ToBytes(payload);
            SendData(msg_cmd_type.group_eq_left_cmd, buf, Convert.ToUInt16(buf.Length));
            // The 5 ms pause blocks the calling thread between the two segment packets.
            System.Threading.Thread.Sleep(5);
            // Bands 8–15 are written into slots 0–7 of the same arrays.
            for(int i=0; i<8; i++)
            {
                // The loop stops at the last existing filter. With 12 filters, only slots 0–3 are
                // rewritten for segment 1.
                if (i + 8 >= this.OutputGroupParameter.EqViewData.EqParam.EQFilter.Count)
                    break;
                payload.gain[i] = Convert.ToInt16(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i + 8].Gain.Value);
                payload.BW[i] = Convert.ToInt16(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i + 8].QValue.Value);
                payload.bypass[i] = Convert.ToByte(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i + 8].ByPass.Value == true ? 0 : 1);
                int index = AddDeviceParameter.GetFilterTypeIndex(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i + 8].SubType.Value.ToString());
                payload.eq_type[i] = Convert.ToByte(index);
            }
            // seg_index is set only after the arrays are refilled, so the first packet has already
            // gone out as segment 0.
            payload.seg_index = 1;
            byte[] buf2 = DataPack.ToBytes(payload);
            SendData(msg_cmd_type.group_eq_left_cmd, buf2, Convert.ToUInt16(buf2.Length));
        }

        /// <summary>
        /// Sends only band frequencies, using the same two-segment scheme as the gain/Q/type
        /// packets above. As there, the event arguments are ignored.
        /// </summary>
        private void OutGroupEqRight_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.OutputGroupParameter == null)
                return;
            if (this.OutputGroupParameter.isInitData)
                return;
            group_eq_right_cmd_payload payload = new group_eq_right_cmd_payload(0);
            payload.group_id = Convert.ToUInt32(this.OutputGroupParameter.GroupID);
            payload.group_InOrOut = 1;
            payload.seg_index = 0;
            // Each frequency is converted to Int32. A value outside that range, or a null Value,
            // makes the conversion fail or yield 0.
            for(int i=0; i<8; i++)
            {
                payload.freq[i] = Convert.ToInt32(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i].Freq.Value);
            }
            byte[] buf = DataPack.ToBytes(payload);
            SendData(msg_cmd_type.group_eq_right_cmd, buf, Convert.ToUInt16(buf.Length));
            // The same 5 ms pause separates the two frequency packets.
            System.Threading.Thread.Sleep(5);
            // Here seg_index is switched to 1 before the second fill, which sends the same segment
            // numbering as the left-hand command.
            payload.seg_index = 1;
            for(int i=0; i<8; i++)
            {
                // With fewer than 16 filters, the loop stops early and only the first slots carry
                // segment-1 frequencies.
                if (i + 8 >= this.OutputGroupParameter.EqViewData.EqParam.EQFilter.Count)
                    break;
                payload.freq[i] = Convert.ToInt32(this.OutputGroupParameter.EqViewData.EqParam.EQFilter[i + 8].Freq.Value);
            }
            byte[] buf2 = DataPack.ToBytes(payload);
            SendData(msg_cmd_type.group_eq_right_cmd, buf2, Convert.ToUInt16(buf2.Length));
            
        }

        #region 预设页面管理

        /// <summary>
        /// 设置离屏时间
        /// </summary>
        public int OffScreenTime
        {
            get
            {
                return _OffScreenTime;
            }
            set
            {
                // Assigning the value already held is a no-op. Only a real change triggers the
                // device restore below.
                if (_OffScreenTime != value)
                {
                    _OffScreenTime = value;
                    // Each change of the off-screen time calls RestoreDevice(false).
                    RestoreDevice(false);
                }
            }
        }



        public string[] AnalogChnnName
        {
            get => _AnalogChnnName;
            // The array is stored by reference, even when null.
            set
            {
                _AnalogChnnName = value;
                // The change event is raised only for a non-null array with a subscriber. The
                // array itself is passed as the sender, with null event args.
                if (_AnalogChnnName != null)
                {
                    if (AnalogChnnName_Changed != null)
                    { 
                        AnalogChnnName_Changed(_AnalogChnnName, null);
                    }
                }
            }
        }


        public string[] OutputChnnName
        {
            get => _OutputChnnName;
            set
            {
                // The stored array is passed as the sender of OutputChnnName_Changed, under the
                // same null rules as AnalogChnnName.
                _OutputChnnName = value;
                if (_OutputChnnName != null)
                {
                    if (OutputChnnName_Changed != null)
                    {
                        OutputChnnName_Changed(_OutputChnnName, null);
                    }
                }
            }
        }

        /// <summary>
        /// 音频文件数据包大小
        /// </summary>
        public int PresetSize { get; set; }

        /// <summary>
        /// 获取预设名字
        /// </summary>
        public void GetPresetSize()
        {
            // Replaces the FIR control, FIR file, per-channel preset-description and
            // signal-generator payloads with fresh default instances, four of each per-channel
            // kind. A later SetPresetParameter call overwrites several of these with imported
            // ones.
            fir_control_cmd = new fir_control_cmd_payload(0);
            this.fir_file_cmd = new fir_file_cmd_payload[4];
            this.channel_preset_fd_payload = new channel_preset_fd_cmd_payload[4];
            this.signal_Generator_Cmd_Payload = new signal_generator_cmd_payload(0);

            for (int i= 0; i< 4; i++)
            {
                fir_file_cmd[i] = new fir_file_cmd_payload(0);
                this.channel_preset_fd_payload[i] = new channel_preset_fd_cmd_payload(0);
                // Each per-channel description records its own channel index, 0 through 3.
                this.channel_preset_fd_payload[i].channel = (byte)i;
                // The description is the localized preset prefix followed by the output's name,
                // encoded as GB2312.
                byte[] desbyteOut = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, LanguageConfig.Preset[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[i]);
                // Only as many bytes as fit are copied, at most 20, so a longer name is cut at
                // byte 20. That cut can fall in the middle of a two-byte GB2312 character.
                Array.ConstrainedCopy(desbyteOut, 0, this.channel_preset_fd_payload[i].description, 0, desbyteOut.Length > 20 ? 20 : desbyteOut.Length);

            }
            preset_scene_name_cmd_payload payload = new preset_scene_name_cmd_payload(0);
            byte[] desbyte = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, LanguageConfig.Preset[LanguageConfig.LangCode]);
            // The scene name is truncated to the 32-byte field in the same way. Shorter names
            // leave the rest of the field as created by the payload constructor.
            Array.ConstrainedCopy(desbyte, 0, payload.preset_scene_name, 0, desbyte.Length > 32 ? 32 : desbyte.Length);
            presetName = payload;
            audio_db_t _audio_Db_T = new audio_db_t(0);
            // A default audio_db_t is serialized only to measure its byte length. ImportPreset
            // divides by this value, so PresetSize stays 0 and importing fails until this method
            // has run.
            byte[] buttf= DataPack.ToBytes(_audio_Db_T);
            PresetSize = buttf.Length;

        }

        /// <summary>
        /// 从一个bin文件提取数据包
        /// </summary>
        /// <param name="presetData">bin文件</param>
        /// <returns></returns>
        public List<audio_db_t> ImportPreset(byte[] presetData)
        {
            List<audio_db_t> Audios = new List<audio_db_t>();
            // Integer division drops any trailing partial record. With PresetSize 1000 and a
            // 2500-byte file, two records are read and the last 500 bytes are ignored. An empty
            // file gives an empty list.
            int count = presetData.Length / this.PresetSize;
            for (int i = 0; i < count; i++)
            {
                byte[] reader = new byte[this.PresetSize];
                // Record i starts at byte i * PresetSize. It is copied into its own buffer so each
                // struct conversion sees exactly one record.
                Array.ConstrainedCopy(presetData, i * this.PresetSize, reader,0, this.PresetSize);
                audio_db_t audio_Db_T = (audio_db_t)DataPack.ToStruct(reader, typeof(audio_db_t));
                Audios.Add(audio_Db_T);
            }
            return Audios;
        }
        /// <summary>
        /// 对模型数据赋值
        /// </summary>
        /// <param name="audio_Db_T"></param>
        public void SetPresetParameter(audio_db_t audio_Db_T)
        {
            // Link state is initialized before any value is loaded. SetLink near the end then
            // applies the record's link settings.
            InitLink();
            // IsSendToDevice stays false while every field below is overwritten and is set back to
            // true only as the last step. An exception partway through leaves it false.
            this.IsSendToDevice = false;

            // The record stores four entries for each per-channel block, indexed by the same
            // channel number i.
            for (int i = 0; i < 4; i++)
            {
                //设置输入模块参数
                this.inputViewDatas[i].Mute.Value = audio_Db_T.mute_gain_phase_delay_cmd_payload.input_mute[i] == (byte)1 ? true : false;
                // A byte of 1 means true for input mute and phase. Any other value means false.
                this.inputViewDatas[i].Invert.Value = audio_Db_T.mute_gain_phase_delay_cmd_payload.input_phase[i] == (byte)1 ? true : false;
                this.inputViewDatas[i].ChanGain.Value = Convert.ToInt32(audio_Db_T.mute_gain_phase_delay_cmd_payload.input_gain[i]);
                this.InDelayViewDatas[i].DelayParam.USec.Value = Convert.ToUInt16(audio_Db_T.mute_gain_phase_delay_cmd_payload.input_delay[i]);

                //设置输出模块参数
                this.OutputViewDatas[i].Mute.Value = audio_Db_T.mute_gain_phase_delay_cmd_payload.output_mute[i] == (byte)1 ? true : false;
                // The output phase byte is loaded into Invert_disable, under the same 1-means-true
                // rule.
                this.OutputViewDatas[i].Invert_disable.Value = audio_Db_T.mute_gain_phase_delay_cmd_payload.output_phase[i] == (byte)1 ? true : false;
                this.OutputViewDatas[i].ChanGain.Value = Convert.ToInt32(audio_Db_T.mute_gain_phase_delay_cmd_payload.output_gain[i]);
                this.XoverViewDatas[i].DelayParam.USec.Value = Convert.ToUInt16(audio_Db_T.mute_gain_phase_delay_cmd_payload.output_delay[i]);

                //压缩器
                this.CompressViewDatas[i].ComParam.CThresHold.Value = Convert.ToInt32(audio_Db_T.compressor_cmd_payload.compressor_threshold[i]) - 220;
                this.CompressViewDatas[i].ComParam.CAttack.Value = Convert.ToUInt16(audio_Db_T.compressor_cmd_payload.compressor_attack[i]);
                this.CompressViewDatas[i].ComParam.CRatio.Value = Convert.ToInt32(audio_Db_T.compressor_cmd_payload.compressor_ratio[i]);
                this.CompressViewDatas[i].ComParam.CDecay.Value = Convert.ToUInt16(audio_Db_T.compressor_cmd_payload.compressor_release[i]);
                // Compressor bypass is inverted: a stored 0 sets Bypass true.
                this.CompressViewDatas[i].ComParam.Bypass.Value = audio_Db_T.compressor_cmd_payload.compressor_bypass[i] == (byte)0 ? true : false;

                //分频器
                int[] devType1 = WpfApp.NetData.Protocal.xover_type_list[audio_Db_T.xover_cmd_payload.hpf_type[i]];
                int[] devType2 = WpfApp.NetData.Protocal.xover_type_list[audio_Db_T.xover_cmd_payload.lpf_type[i]];
                this.XoverViewDatas[i].XoverParam.HighCorner.Freq.Value = audio_Db_T.xover_cmd_payload.hpf_freq[i];
                this.XoverViewDatas[i].XoverParam.HighCorner.FType.Value = devType1[0];
                this.XoverViewDatas[i].XoverParam.HighCorner.FOrder.Value = devType1[1];
                // Crossover corner bypass is inverted like the compressor's: 0 means bypassed.
                this.XoverViewDatas[i].XoverParam.HighCorner.ByPass.Value = audio_Db_T.xover_cmd_payload.hpf_bypass[i] == (byte)0 ? true : false;
                this.XoverViewDatas[i].XoverParam.LowCorner.Freq.Value = audio_Db_T.xover_cmd_payload.lpf_freq[i];
                this.XoverViewDatas[i].XoverParam.LowCorner.FType.Value = devType2[0];
                this.XoverViewDatas[i].XoverParam.LowCorner.FOrder.Value = devType2[1];
                this.XoverViewDatas[i].XoverParam.LowCorner.ByPass.Value = audio_Db_T.xover_cmd_payload.lpf_bypass[i] == (byte)0 ? true : false;

                //Fir滤波器
                this.XoverViewDatas[i].XoverParam.Fir_ByPass.Value = audio_Db_T.fir_control_cmd_payload.fir_bypass[i] == (byte)1 ? true : false;
                this.XoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value = audio_Db_T.fir_control_cmd_payload.fir_link[i] == (byte)1 ? true : false;
                this.XoverViewDatas[i].XoverParam.Fir_Latency.Value = audio_Db_T.fir_control_cmd_payload.fir_latency[i];

                //限幅器
                this.XoverViewDatas[i].LimParam.LThresHold.Value = Convert.ToInt16(audio_Db_T.limiter_cmd_payload.peak_threshold[i]);
                this.XoverViewDatas[i].LimParam.LRelease.Value = Convert.ToUInt16(audio_Db_T.limiter_cmd_payload.peak_release[i]);
                // Unlike the compressor and crossover, limiter peak and RMS bypass read 1 as true.
                this.XoverViewDatas[i].LimParam.Bypass.Value = (Convert.ToInt32(audio_Db_T.limiter_cmd_payload.peak_bypass[i]) == 1 ? true : false);
                this.XoverViewDatas[i].LimParam.RMSAttack.Value = Convert.ToInt32(audio_Db_T.limiter_cmd_payload.rms_attack[i]);
                this.XoverViewDatas[i].LimParam.RMSRelease.Value = Convert.ToInt32(audio_Db_T.limiter_cmd_payload.rms_release[i]);
                this.XoverViewDatas[i].LimParam.RMSThresHold.Value = Convert.ToInt32(audio_Db_T.limiter_cmd_payload.rms_threshold[i]);
                this.XoverViewDatas[i].LimParam.Bypass.Value = (Convert.ToInt32(audio_Db_T.limiter_cmd_payload.peak_bypass[i]) == 1 ? true : false);
                this.XoverViewDatas[i].LimParam.RMSBypass.Value = (Convert.ToInt32(audio_Db_T.limiter_cmd_payload.rms_bypass[i]) == 1 ? true : false);

                //分频限制器
                XoverLimtData xoverLimtData = this.XoverLimtDatas[i];
                SetXoverLmtStruckToXover(audio_Db_T.crossover_eq_cmd_payload[i], xoverLimtData);
                crossover_limiter_cmd_payload crossover_Limiter_Cmd_Payload = audio_Db_T.crossover_limiter_cmd_payload[i];
                // The band count 3 is fixed here, so MixerGains, PeakLimts and RmsLimts must each
                // hold at least three entries.
                for (int j = 0; j < 3; j++)
                {
                    xoverLimtData.MixerGains[j].Value = audio_Db_T.crossover_mixer_cmd_payload[i].mixer_gain[j];
                    xoverLimtData.PeakLimts[j].LRelease.Value = crossover_Limiter_Cmd_Payload.peak_release[j];
                    xoverLimtData.PeakLimts[j].LThresHold.Value = crossover_Limiter_Cmd_Payload.peak_threshold[j];
                    xoverLimtData.PeakLimts[j].Bypass.Value = crossover_Limiter_Cmd_Payload.peak_bypass[j] == 1 ? true : false;
                    xoverLimtData.RmsLimts[j].RMSAttack.Value = (int)crossover_Limiter_Cmd_Payload.rms_attack[j];
                    xoverLimtData.RmsLimts[j].RMSRelease.Value =(int) crossover_Limiter_Cmd_Payload.rms_release[j];
                    xoverLimtData.RmsLimts[j].RMSThresHold.Value = (int)crossover_Limiter_Cmd_Payload.rms_threshold[j];
                    xoverLimtData.RmsLimts[j].RMSBypass.Value = crossover_Limiter_Cmd_Payload.rms_bypass[j] == 1 ? true : false;
                }
                
                InDEQ3ViewData inDEQ3ViewData = this.InDEQ3ViewDatas[i];
                //动态均衡器设置
                dynamic_eq_cmd_payload deq = audio_Db_T.dynamic_eq_cmd_payload[i];
                // deq_format is loaded into the section selector before the three dynamic EQ
                // bands.
                inDEQ3ViewData.DeqParam.Section.Value = deq.deq_format;
                for (int j = 0; j < 3; j++)
                {
                    //动态参量均衡器
                    inDEQ3ViewData.DeqParam.dEQFilter[j].MixerGain.Value = audio_Db_T.deq_parallel_mixer_cmd_payload[i].mixer_gain[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Freq.Value = deq.freq[j];
					inDEQ3ViewData.DeqParam.dEQFilter[j].Mode.Value = deq.mode[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Filter.Value = deq.type[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].QValue.Value = (short)deq.q_value[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Max_Effect.Value = (sbyte)deq.max_effect[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Threshold.Value = deq.threshold[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Attack.Value = (short)deq.attack[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Release.Value = (short)deq.release[j];
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Ratio.Value = deq.ratio[j];
                    // Dynamic EQ bypass also reads 0 as true.
                    inDEQ3ViewData.DeqParam.dEQFilter[j].ByPass.Value = deq.bypass[j] == (byte)0 ? true : false;
                }
                

                //配置视图
                this.configViewData.input_routeMode[i].Value = Convert.ToByte(audio_Db_T.matrix_route_cmd_payload.input_route[i]);
                byte[] mixs = new byte[4];
                // The matrix is stored row by row, four bytes per channel. Channel 2, for example,
                // reads bytes 8–11.
                Array.ConstrainedCopy(audio_Db_T.matrix_route_cmd_payload.matrix, i * 4, mixs, 0, 4);

                //EQ模块设置

                this.INPEQViewDatas[i].EqParam.FlattenAll.Value = audio_Db_T.input_eq_left_cmd_payload[i].reset_flag == 1 ? true : false;
                this.INPEQViewDatas[i].EqParam.ByPassAll.Value = audio_Db_T.input_eq_left_cmd_payload[i].all_bypass == 1 ? true : false;

                this.EqViewDatas[i].EqParam.FlattenAll.Value = audio_Db_T.output_eq_left_cmd_payload[i].reset_flag == 1 ? true : false;
                this.EqViewDatas[i].EqParam.ByPassAll.Value = audio_Db_T.output_eq_left_cmd_payload[i].all_bypass == 1 ? true : false;
                
                // The loop runs over the output EQ's filter count. Matrix mixes and the input EQ
                // are filled within the same pass.
                for(int j=0; j< EqViewDatas[i].EqParam.EQFilter.Count; j++)
                {
                    // Only the first four iterations set the matrix mix flags, one per column.
                    if (j < 4)
                    {
                        this.configViewData.MixValue[i, j].Value = (mixs[j] == 1 ? true : false);
                    }
                    // Bands 0–7 come from the input and output EQ left/right payloads. The input
                    // EQ is filled only in this branch, so it receives at most eight bands.
                    if(j<8)
                    {
                        this.INPEQViewDatas[i].EqParam.EQFilter[j].Gain.Value = Convert.ToInt32(audio_Db_T.input_eq_left_cmd_payload[i].gain[j]);
                        this.INPEQViewDatas[i].EqParam.EQFilter[j].QValue.Value = Convert.ToInt32(audio_Db_T.input_eq_left_cmd_payload[i].bw[j]);
                        // The stored type code indexes typeVal, which gives the SubType value, the
                        // inverse of the name-to-index mapping used when sending.
                        this.INPEQViewDatas[i].EqParam.EQFilter[j].SubType.Value = AddDeviceParameter.typeVal[audio_Db_T.input_eq_left_cmd_payload[i].etype[j]];
                        // EQ band bypass reads 0 as true, matching the inverted encoding used when
                        // sending.
                        this.INPEQViewDatas[i].EqParam.EQFilter[j].ByPass.Value = audio_Db_T.input_eq_left_cmd_payload[i].bypass[j] == 0 ? true : false;
                        this.INPEQViewDatas[i].EqParam.EQFilter[j].Freq.Value = Convert.ToUInt32(audio_Db_T.input_eq_right_cmd_payload[i].freq[j]);

                        this.EqViewDatas[i].EqParam.EQFilter[j].Gain.Value = Convert.ToInt32(audio_Db_T.output_eq_left_cmd_payload[i].gain[j]);
                        this.EqViewDatas[i].EqParam.EQFilter[j].QValue.Value = Convert.ToInt32(audio_Db_T.output_eq_left_cmd_payload[i].bw[j]);
                        this.EqViewDatas[i].EqParam.EQFilter[j].SubType.Value = AddDeviceParameter.typeVal[audio_Db_T.output_eq_left_cmd_payload[i].etype[j]];
                        this.EqViewDatas[i].EqParam.EQFilter[j].ByPass.Value = audio_Db_T.output_eq_left_cmd_payload[i].bypass[j] == 0 ? true : false;
                        this.EqViewDatas[i].EqParam.EQFilter[j].Freq.Value = Convert.ToUInt32(audio_Db_T.output_eq_right_cmd_payload[i].freq[j]);
                    }
                    else
                    {
                        // Bands from 8 upward exist only on the output EQ and are read from the
                        // eq9 payloads at j - 8. Band 9, for example, comes from slot 1.
                        this.EqViewDatas[i].EqParam.EQFilter[j].Gain.Value = Convert.ToInt32(audio_Db_T.output_eq9_left_cmd_payload[i].gain[j-8]);
                        this.EqViewDatas[i].EqParam.EQFilter[j].QValue.Value = Convert.ToInt32(audio_Db_T.output_eq9_left_cmd_payload[i].bw[j-8]);
                        this.EqViewDatas[i].EqParam.EQFilter[j].SubType.Value = AddDeviceParameter.typeVal[audio_Db_T.output_eq9_left_cmd_payload[i].etype[j-8]];
                        this.EqViewDatas[i].EqParam.EQFilter[j].ByPass.Value = audio_Db_T.output_eq9_left_cmd_payload[i].bypass[j-8] == 0 ? true : false;
                        this.EqViewDatas[i].EqParam.EQFilter[j].Freq.Value = Convert.ToUInt32(audio_Db_T.output_eq9_right_cmd_payload[i].freq[j-8]);
                    }
                }
                
            }
            // These payloads replace the current ones wholesale. They include the per-channel
            // descriptions that GetPresetSize built.
            this.lock_Fun_Cmd_Payload = audio_Db_T.lock_fun_cmd_payload;
            this.channel_preset_fd_payload = audio_Db_T.channel_preset_fd_payload;
            this.analog_input_channel_name_cmd = audio_Db_T.analog_input_channel_name_cmd_payload;
            this.output_channel_name_cmd = audio_Db_T.output_channel_name_cmd_payload;

            // Assigning through the properties decodes the stored names and raises the
            // name-changed events when subscribed.
            AnalogChnnName = AddDeviceParameter.GetChnName(audio_Db_T.analog_input_channel_name_cmd_payload.channel_name);
            OutputChnnName = AddDeviceParameter.GetChnName(audio_Db_T.output_channel_name_cmd_payload.channel_name);
            
            // The signal generator data is applied to the view before its payload is stored.
            SetSignData(audio_Db_T.signal_Generator_Cmd_Payload);
            this.signal_Generator_Cmd_Payload = audio_Db_T.signal_Generator_Cmd_Payload;
            this.fir_file_cmd = audio_Db_T.fir_file_cmd_payload;
            presetName = audio_Db_T.preset_scene_name_cmd_payload;
            // The FIR view is refreshed with the file entry for the currently selected crossover
            // channel. CurrXoverChnIndex must lie within the imported fir_file_cmd array.
            if(SetFIRView!=null)
            {
                SetFIRView(fir_file_cmd[this.CurrXoverChnIndex], null);
            }
            // Link settings, the preset-name event and the lock event all come after every value
            // is loaded, so their subscribers see the finished state.
            SetLink(audio_Db_T.link_channel_cmd_payload);
            if (OutputPresetNameEventHandle != null)
            {
                OutputPresetNameEventHandle(this, null);
            }
            if(LockFunction!=null)
            {
                LockFunction(lock_Fun_Cmd_Payload,null);
            }
            // Sending to the device is re-enabled only after every field and event has been
            // processed.
            this.IsSendToDevice = true;
        }
        #endregion

    }
}
