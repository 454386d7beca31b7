/*
 * Copies the four-channel DSP settings held in the view data into protocol payload structs, and
 * turns them into byte images for preset files. GetPresetParameter walks channels 0–3, converting
 * each view value (booleans to 0/1 bytes, numbers to the fixed widths of the wire structs), and at
 * the end publishes the filled payloads to shared instance fields. GetPresetModeByte reads those
 * fields into one audio_db_t record, adds a length, a fixed header value and a CRC16, and
 * serializes it. GetPresetParameter therefore has to run first for that record to match the
 * current view. GetOutputChnnPreset packs one output channel's settings, plus a file name of up to
 * 20 encoded bytes, straight from the view data into a ChannelPresetCmdData image.
 */
using System;
using WpfApp;
using WpfApp.HelpParamter;
using static WpfApp.NetData.Protocal;
using WpfApp.View.SimpleView;
using Tiger.bas.DspParams;

namespace WpfApp.View.ViewDataModel
{
    public partial class MainViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Every payload is built in locals and the instance fields are assigned only at the end.
        /// If a conversion fails partway, for example Convert.ToInt16 throwing OverflowException on
        /// an out-of-range gain, the payloads published earlier stay as they were.
        /// </summary>
        public void GetPresetParameter()
        {
            mute_gain_phase_delay_cmd_payload mute_gain_phase_delay_cmd_payload = new mute_gain_phase_delay_cmd_payload(0);
            matrix_route_cmd_payload matrix_route_cmd_payload = new matrix_route_cmd_payload(0);
            xover_cmd_payload xover_cmd_payload = new xover_cmd_payload(0);
            limiter_cmd_payload limiter_ = new limiter_cmd_payload(0);
            compressor_cmd_payload compressor_ = new compressor_cmd_payload(0);
            // Each array holds one payload per channel, indices 0–3, and the elements are created
            // inside the loop. The loop bound of 4 must match these lengths and the size of every
            // view-data collection the loop indexes.
            eq_left_cmd_payload[] inEq_left_cmd_payload = new eq_left_cmd_payload[4];
            eq_right_cmd_payload[] in_eq_right_cmd_payload = new eq_right_cmd_payload[4];
            eq_left_cmd_payload[] outEq_left_cmd_payload = new eq_left_cmd_payload[4];
            eq_right_cmd_payload[] out_eq_right_cmd_payload = new eq_right_cmd_payload[4];
            eq_left_cmd_payload[] out9_eq_left_cmd_payload = new eq_left_cmd_payload[4];
            eq_right_cmd_payload[] Out9_eq_right_cmd_payload = new eq_right_cmd_payload[4];
            fir_control_cmd_payload fir_Control_ = new fir_control_cmd_payload(0);
            crossover_limiter_cmd_payload[] crossover_limiter_cmd_payload = new crossover_limiter_cmd_payload[4];
            dynamic_eq_cmd_payload[] dynamic_eq_cmd_payloads = new dynamic_eq_cmd_payload[4];
            crossover_eq_cmd_payload[] crossover_eq_cmd_payloads = new crossover_eq_cmd_payload[4];
            deq_parallel_mixer_cmd_payload[] deq_parallel_mixer_cmd_payloads = new deq_parallel_mixer_cmd_payload[4];
            crossover_mixer_cmd_payload[] crossover_mixer_cmd_payloads = new crossover_mixer_cmd_payload[4];
            // The signal generator payload is built once by GetSignGenDataStruct instead of per
            // channel, and is published with the rest at the end.
            signal_generator_cmd_payload signal_generator_cmd_payload = GetSignGenDataStruct();

            for (int index = 0; index < 4; index++)
            {
                // The channel byte is written on every pass, so after the loop it holds 3. The
                // per-channel FIR values go into the slots of the arrays indexed by the channel
                // number.
                fir_Control_.channel = Convert.ToByte(index);
                fir_Control_.fir_bypass[index] = Convert.ToByte(XoverViewDatas[index].XoverParam.Fir_ByPass.Value ? 1 : 0);
                fir_Control_.fir_link[index] = Convert.ToByte(XoverViewDatas[index].XoverParam.Fir_Latency_ByPass.Value ? 1 : 0);
                fir_Control_.fir_latency[index] = XoverViewDatas[index].XoverParam.Fir_Latency.Value;


                // The input route for each channel is copied unchanged from the configuration
                // view.
                matrix_route_cmd_payload.input_route[index] = configViewData.input_routeMode[index].Value;
                mute_gain_phase_delay_cmd_payload.input_mute[index] = Convert.ToByte(inputViewDatas[index].Mute.Value ? 1 : 0);
                mute_gain_phase_delay_cmd_payload.input_gain[index] = Convert.ToInt16(inputViewDatas[index].ChanGain.Value);
                mute_gain_phase_delay_cmd_payload.input_phase[index] = Convert.ToByte(inputViewDatas[index].Invert.Value ? 1 : 0);
                // Input delay comes from InDelayViewDatas, while output delay below comes from the
                // crossover view's DelayParam. Convert.ToUInt16 throws for values outside 0–65535.
                mute_gain_phase_delay_cmd_payload.input_delay[index] = Convert.ToUInt16(InDelayViewDatas[index].DelayParam.USec.Value);

                mute_gain_phase_delay_cmd_payload.output_mute[index] = Convert.ToByte(OutputViewDatas[index].Mute.Value ? 1 : 0);
                mute_gain_phase_delay_cmd_payload.output_gain[index] = Convert.ToInt16(OutputViewDatas[index].ChanGain.Value);
                // The output phase byte is taken from Invert_disable, where the input side above
                // uses Invert.
                mute_gain_phase_delay_cmd_payload.output_phase[index] = Convert.ToByte(OutputViewDatas[index].Invert_disable.Value ? 1 : 0);
                mute_gain_phase_delay_cmd_payload.output_delay[index] = Convert.ToUInt16(XoverViewDatas[index].DelayParam.USec.Value);
                // Delay lock and gain-phase are always written as 0 for every output.
                mute_gain_phase_delay_cmd_payload.output_delay_lock[index] = 0;
                mute_gain_phase_delay_cmd_payload.output_gain_phase[index] = 0;


                // In the limiter and FIR fields, a true bypass flag is written as 1.
                limiter_.peak_bypass[index] = (byte)(XoverViewDatas[index].LimParam.Bypass.Value ? 1 : 0);
                limiter_.peak_release[index] = XoverViewDatas[index].LimParam.LRelease.Value;
                limiter_.peak_threshold[index] = XoverViewDatas[index].LimParam.LThresHold.Value;
                limiter_.rms_attack[index] = Convert.ToUInt16(XoverViewDatas[index].LimParam.RMSAttack.Value);
                limiter_.rms_release[index] = Convert.ToUInt16(XoverViewDatas[index].LimParam.RMSRelease.Value);
                limiter_.rms_threshold[index] = Convert.ToInt16(XoverViewDatas[index].LimParam.RMSThresHold.Value);
                limiter_.rms_bypass[index] = (byte)(XoverViewDatas[index].LimParam.RMSBypass.Value ? 1 : 0);

                xover_cmd_payload.hpf_freq[index] = XoverViewDatas[index].XoverParam.HighCorner.Freq.Value;
                // The type byte combines filter type and order through
                // AddDeviceParameter.GetXoverType, so one byte carries both settings.
                xover_cmd_payload.hpf_type[index] = (byte)AddDeviceParameter.GetXoverType(XoverViewDatas[index].XoverParam.HighCorner.FType.Value, XoverViewDatas[index].XoverParam.HighCorner.FOrder.Value);
                xover_cmd_payload.lpf_freq[index] = XoverViewDatas[index].XoverParam.LowCorner.Freq.Value;
                xover_cmd_payload.lpf_type[index] = (byte)AddDeviceParameter.GetXoverType(XoverViewDatas[index].XoverParam.LowCorner.FType.Value, XoverViewDatas[index].XoverParam.LowCorner.FOrder.Value);
                // This bypass convention is inverted: a true ByPass becomes 0 and a false one
                // becomes 1. The compressor, the EQ bands and the dynamic-EQ bands use the same
                // inversion, so keep it when adding fields.
                xover_cmd_payload.hpf_bypass[index] = (byte)(XoverViewDatas[index].XoverParam.HighCorner.ByPass.Value ? 0 : 1);
                xover_cmd_payload.lpf_bypass[index] = (byte)(XoverViewDatas[index].XoverParam.LowCorner.ByPass.Value ? 0 : 1);

                compressor_.compressor_attack[index] = CompressViewDatas[index].ComParam.CAttack.Value;
                compressor_.compressor_bypass[index] = (byte)(CompressViewDatas[index].ComParam.Bypass.Value ? 0 : 1);
                compressor_.compressor_ratio[index] = Convert.ToUInt16(CompressViewDatas[index].ComParam.CRatio.Value);
                compressor_.compressor_release[index] = CompressViewDatas[index].ComParam.CDecay.Value;
                // The threshold is stored shifted by +220, so a view value of -30 is sent as 190.
                // The shifted result must still fit in Int16.
                compressor_.compressor_threshold[index] = Convert.ToInt16(CompressViewDatas[index].ComParam.CThresHold.Value + 220);

                // Each channel gets fresh EQ payloads with locked cleared and channel set to the
                // loop index. Only the left halves carry all_bypass.
                out_eq_right_cmd_payload[index] = new eq_right_cmd_payload(0);
                out_eq_right_cmd_payload[index].locked = 0;
                out_eq_right_cmd_payload[index].channel = Convert.ToByte(index);

                outEq_left_cmd_payload[index] = new eq_left_cmd_payload(0);
                outEq_left_cmd_payload[index].locked = 0;
                outEq_left_cmd_payload[index].channel = Convert.ToByte(index);
                // The output EQ payload and its eq9 counterpart both take all_bypass from the same
                // EqViewDatas entry.
                outEq_left_cmd_payload[index].all_bypass = Convert.ToByte(EqViewDatas[index].EqParam.ByPassAll.Value ? 1 : 0);

                in_eq_right_cmd_payload[index] = new eq_right_cmd_payload(0); in_eq_right_cmd_payload[index].locked = 0;
                in_eq_right_cmd_payload[index].locked = 0;
                in_eq_right_cmd_payload[index].channel = Convert.ToByte(index);

                Out9_eq_right_cmd_payload[index] = new eq_right_cmd_payload(0);
                Out9_eq_right_cmd_payload[index].locked = 0;
                Out9_eq_right_cmd_payload[index].channel = Convert.ToByte(index);

                inEq_left_cmd_payload[index] = new eq_left_cmd_payload(0);
                inEq_left_cmd_payload[index].locked = 0;
                inEq_left_cmd_payload[index].channel = Convert.ToByte(index);
                inEq_left_cmd_payload[index].all_bypass = Convert.ToByte(INPEQViewDatas[index].EqParam.ByPassAll.Value ? 1 : 0);

                crossover_eq_cmd_payloads[index] = new crossover_eq_cmd_payload(0);
                crossover_eq_cmd_payloads[index].channel = Convert.ToByte(index);

                // The value stored for this channel is whatever GetXoverLmtXoverStruck returns for
                // the channel's XoverLimtDatas entry. The same entry feeds the crossover mixer and
                // limiter bands below.
                var item = XoverLimtDatas[index];
                crossover_eq_cmd_payloads[index] = GetXoverLmtXoverStruck(item);


                crossover_limiter_cmd_payload[index] = new crossover_limiter_cmd_payload(0);
                crossover_limiter_cmd_payload[index].channel = Convert.ToByte(index);

                crossover_mixer_cmd_payloads[index] = new crossover_mixer_cmd_payload(0);
                crossover_mixer_cmd_payloads[index].channel = Convert.ToByte(index);


                //限幅器
                for (int filterindex = 0; filterindex < 3; filterindex++)
                {
                    // Each channel has three crossover bands, so MixerGains, RmsLimts and
                    // PeakLimts each need at least three entries.
                    crossover_mixer_cmd_payloads[index].mixer_gain[filterindex] = item.MixerGains[filterindex].Value;
                    crossover_limiter_cmd_payload[index].rms_attack[filterindex] = (UInt16)item.RmsLimts[filterindex].RMSAttack.Value;
                    crossover_limiter_cmd_payload[index].rms_bypass[filterindex] = Convert.ToByte(item.RmsLimts[filterindex].RMSBypass.Value ? 1 : 0);
                    crossover_limiter_cmd_payload[index].rms_release[filterindex] = (UInt16)item.RmsLimts[filterindex].RMSRelease.Value;
                    crossover_limiter_cmd_payload[index].rms_threshold[filterindex] = (short)item.RmsLimts[filterindex].RMSThresHold.Value;
                    crossover_limiter_cmd_payload[index].peak_threshold[filterindex] = item.PeakLimts[filterindex].LThresHold.Value;
                    crossover_limiter_cmd_payload[index].peak_release[filterindex] = item.PeakLimts[filterindex].LRelease.Value;
                    crossover_limiter_cmd_payload[index].peak_bypass[filterindex] = Convert.ToByte(item.PeakLimts[filterindex].Bypass.Value ? 1 : 0);
                }

                dynamic_eq_cmd_payloads[index] = new dynamic_eq_cmd_payload(0);
                dynamic_eq_cmd_payloads[index].channel = Convert.ToByte(index);
                var deqParam = InDEQ3ViewDatas[index];
                // The dynamic-EQ format comes from the view's Section value.
                dynamic_eq_cmd_payloads[index].deq_format = deqParam.DeqParam.Section.Value;

                deq_parallel_mixer_cmd_payloads[index] = new deq_parallel_mixer_cmd_payload(0);
                deq_parallel_mixer_cmd_payloads[index].channel = Convert.ToByte(index);
                // The loop runs for as many dynamic-EQ filters as the view holds. The payload
                // arrays must be at least that long, or the index throws.
                for (int DeqIndex = 0; DeqIndex < deqParam.DeqParam.dEQFilter.Count; DeqIndex++)
                {
                    var filter = deqParam.DeqParam.dEQFilter[DeqIndex];
                    deq_parallel_mixer_cmd_payloads[index].mixer_gain[DeqIndex] = filter.MixerGain.Value;


                    dynamic_eq_cmd_payloads[index].attack[DeqIndex] = (UInt16)filter.Attack.Value;
                    dynamic_eq_cmd_payloads[index].release[DeqIndex] = (UInt16)filter.Release.Value;
                    dynamic_eq_cmd_payloads[index].threshold[DeqIndex] = (short)filter.Threshold.Value;
                    dynamic_eq_cmd_payloads[index].ratio[DeqIndex] = filter.Ratio.Value;
                    dynamic_eq_cmd_payloads[index].mode[DeqIndex] = filter.Mode.Value;
                    dynamic_eq_cmd_payloads[index].q_value[DeqIndex] = (UInt16)filter.QValue.Value;
                    dynamic_eq_cmd_payloads[index].bypass[DeqIndex] = Convert.ToByte(filter.ByPass.Value ? 0 : 1);
                    dynamic_eq_cmd_payloads[index].freq[DeqIndex] = filter.Freq.Value;
                    dynamic_eq_cmd_payloads[index].type[DeqIndex] = filter.Filter.Value;
                    dynamic_eq_cmd_payloads[index].max_effect[DeqIndex] = (byte)filter.Max_Effect.Value;
                }

                out9_eq_left_cmd_payload[index] = new eq_left_cmd_payload(0);
                out9_eq_left_cmd_payload[index].locked = 0;
                out9_eq_left_cmd_payload[index].channel = Convert.ToByte(index);
                out9_eq_left_cmd_payload[index].all_bypass = Convert.ToByte(EqViewDatas[index].EqParam.ByPassAll.Value ? 1 : 0);
                // The loop over output EQ bands also fills the routing matrix and the input EQ.
                // The first four passes fill this channel's matrix row at index*4+filterindex; for
                // example, channel 2, column 3 lands in slot 11. A channel with fewer than four
                // bands leaves the rest of its row at 0.
                for (int filterindex = 0; filterindex < EqViewDatas[index].EqParam.EQFilter.Count; filterindex++)
                {
                    if (filterindex < 4)
                    {
                        matrix_route_cmd_payload.matrix[index * 4 + filterindex] = (byte)(configViewData.MixValue[index, filterindex].Value ? 1 : 0);
                    }

                    // Bands 0–7 are split into a left payload (bw, bypass, gain, type) and a right
                    // payload (freq), for both input and output EQ. The input EQ is read at the
                    // same band index, so INPEQViewDatas must have at least min(8, output band
                    // count) filters.
                    if (filterindex < 8)
                    {
                        inEq_left_cmd_payload[index].bw[filterindex] = Convert.ToUInt16(INPEQViewDatas[index].EqParam.EQFilter[filterindex].QValue.Value);
                        inEq_left_cmd_payload[index].bypass[filterindex] = (byte)(INPEQViewDatas[index].EqParam.EQFilter[filterindex].ByPass.Value ? 0 : 1);
                        inEq_left_cmd_payload[index].gain[filterindex] = Convert.ToInt16(INPEQViewDatas[index].EqParam.EQFilter[filterindex].Gain.Value);
                        inEq_left_cmd_payload[index].etype[filterindex] = (byte)AddDeviceParameter.GetFilterTypeIndex(INPEQViewDatas[index].EqParam.EQFilter[filterindex].SubType.Value.ToString());
                        in_eq_right_cmd_payload[index].freq[filterindex] = Convert.ToUInt32(INPEQViewDatas[index].EqParam.EQFilter[filterindex].Freq.Value);
                        outEq_left_cmd_payload[index].bw[filterindex] = Convert.ToUInt16(EqViewDatas[index].EqParam.EQFilter[filterindex].QValue.Value);
                        outEq_left_cmd_payload[index].bypass[filterindex] = (byte)(EqViewDatas[index].EqParam.EQFilter[filterindex].ByPass.Value ? 0 : 1);
                        outEq_left_cmd_payload[index].gain[filterindex] = Convert.ToInt16(EqViewDatas[index].EqParam.EQFilter[filterindex].Gain.Value);
                        outEq_left_cmd_payload[index].etype[filterindex] = (byte)AddDeviceParameter.GetFilterTypeIndex(EqViewDatas[index].EqParam.EQFilter[filterindex].SubType.Value.ToString());
                        out_eq_right_cmd_payload[index].freq[filterindex] = Convert.ToUInt32(EqViewDatas[index].EqParam.EQFilter[filterindex].Freq.Value);
                    }
                    else
                    {
                        // Bands from 8 upward go to the eq9 payloads at filterindex-8, so band 9
                        // fills slot 1. The input EQ has no counterpart for these bands.
                        out9_eq_left_cmd_payload[index].bw[filterindex - 8] = Convert.ToUInt16(EqViewDatas[index].EqParam.EQFilter[filterindex].QValue.Value);
                        out9_eq_left_cmd_payload[index].bypass[filterindex - 8] = (byte)(EqViewDatas[index].EqParam.EQFilter[filterindex].ByPass.Value ? 0 : 1);
                        out9_eq_left_cmd_payload[index].gain[filterindex - 8] = Convert.ToInt16(EqViewDatas[index].EqParam.EQFilter[filterindex].Gain.Value);
                        out9_eq_left_cmd_payload[index].etype[filterindex - 8] = (byte)AddDeviceParameter.GetFilterTypeIndex(EqViewDatas[index].EqParam.EQFilter[filterindex].SubType.Value.ToString());
                        Out9_eq_right_cmd_payload[index].freq[filterindex - 8] = Convert.ToUInt32(EqViewDatas[index].EqParam.EQFilter[filterindex].Freq.Value);
                    }
                }
            }

            // The current locked flag is read from the field before the assignment below replaces
            // matrix_route_cmd. Moving this line after that assignment would copy the flag from
            // the new payload instead.
            matrix_route_cmd_payload.locked = matrix_route_cmd.locked;
            xover_cmd_payload.locked = 0;
            // The FIR control is published with sub_cmd and input_or_output both fixed at 1.
            fir_Control_.sub_cmd = 1;
            fir_Control_.input_or_output = 1;

            // These assignments publish the snapshot that GetPresetModeByte reads.
            fir_control_cmd = fir_Control_;
            matrix_route_cmd = matrix_route_cmd_payload;
            this.Mute_gain_phase_delay = mute_gain_phase_delay_cmd_payload;
            in_eq_left_cmd = inEq_left_cmd_payload;
            in_eq_right_cmd = in_eq_right_cmd_payload;
            out_eq_left_cmd = outEq_left_cmd_payload;
            out_eq_right_cmd = out_eq_right_cmd_payload;
            out_eq9_left_cmd = out9_eq_left_cmd_payload;
            out_eq9_right_cmd = Out9_eq_right_cmd_payload;
            xover_cmd = xover_cmd_payload;
            compressor_cmd = compressor_;
            limiter_cmd = limiter_;
            crossover_limiter_cmds = crossover_limiter_cmd_payload;
            crossover_eq_cmds = crossover_eq_cmd_payloads;
            dynamic_eq_cmds = dynamic_eq_cmd_payloads;
            this.crossover_mixer_cmd_payloads = crossover_mixer_cmd_payloads;
            this.deq_parallel_mixer_cmd_payloads = deq_parallel_mixer_cmd_payloads;
            signal_Generator_Cmd_Payload = signal_generator_cmd_payload;
            return;
        }

        public byte[] GetPresetModeByte()
        {

            audio_db_t audio_DB_T = new audio_db_t(0);
            // The header value is fixed. The length comes from PresetSize, and Convert.ToUInt16
            // throws if PresetSize is negative or above 65535.
            audio_DB_T.magic = 0x7447;
            audio_DB_T.length = Convert.ToUInt16(PresetSize);
            audio_DB_T.compressor_cmd_payload = compressor_cmd;
            audio_DB_T.input_eq_left_cmd_payload = in_eq_left_cmd;
            audio_DB_T.input_eq_right_cmd_payload = in_eq_right_cmd;
            audio_DB_T.limiter_cmd_payload = limiter_cmd;
            audio_DB_T.matrix_route_cmd_payload = matrix_route_cmd;
            audio_DB_T.mute_gain_phase_delay_cmd_payload = Mute_gain_phase_delay;
            audio_DB_T.output_eq_left_cmd_payload = out_eq_left_cmd;
            audio_DB_T.output_eq_right_cmd_payload = out_eq_right_cmd;
            audio_DB_T.output_eq9_left_cmd_payload = out_eq9_left_cmd;
            audio_DB_T.output_eq9_right_cmd_payload = out_eq9_right_cmd;
            // presetName, fir_file_cmd, channel_preset_fd_payload, the channel names, the link
            // data and the lock payload are not set by GetPresetParameter. They go into the record
            // as they currently stand.
            audio_DB_T.preset_scene_name_cmd_payload = presetName;
            audio_DB_T.xover_cmd_payload = xover_cmd;
            audio_DB_T.fir_control_cmd_payload = fir_control_cmd;
            audio_DB_T.fir_file_cmd_payload = fir_file_cmd;
            audio_DB_T.crossover_eq_cmd_payload = crossover_eq_cmds;
            audio_DB_T.crossover_limiter_cmd_payload = crossover_limiter_cmds;
            audio_DB_T.dynamic_eq_cmd_payload = dynamic_eq_cmds;
            audio_DB_T.crossover_mixer_cmd_payload = crossover_mixer_cmd_payloads;
            audio_DB_T.deq_parallel_mixer_cmd_payload = deq_parallel_mixer_cmd_payloads;
            audio_DB_T.channel_preset_fd_payload = channel_preset_fd_payload;
            audio_DB_T.signal_Generator_Cmd_Payload = signal_Generator_Cmd_Payload;
            audio_DB_T.analog_input_channel_name_cmd_payload = analog_input_channel_name_cmd;
            audio_DB_T.output_channel_name_cmd_payload = output_channel_name_cmd;
            audio_DB_T.link_channel_cmd_payload = link_channel_cmd;

            audio_DB_T.lock_fun_cmd_payload = lock_Fun_Cmd_Payload;

            // Serialization runs twice. The first pass only supplies bytes for the checksum, which
            // covers everything except the final two bytes. The second pass carries the computed
            // crc16.
            byte[] bytes = Tiger.bas.Core.DataPack.ToBytes(audio_DB_T);
            // The serialized record must be at least two bytes long for this buffer length to be
            // valid.
            byte[] buf = new byte[bytes.Length - 2];
            Array.ConstrainedCopy(bytes, 0, buf, 0, buf.Length);

            // The CRC is computed over the copied prefix and cast to short to fit the crc16 field.
            audio_DB_T.crc16 = (short)Tiger.bas.Core.DataPack.CalCRC16(buf, Convert.ToUInt16(buf.Length));

            // The returned image is the record serialized again, now including the checksum.
            return Tiger.bas.Core.DataPack.ToBytes(audio_DB_T);

        }


        /// <summary>
        /// Reads the view data directly instead of the published payload fields, so it does not
        /// depend on GetPresetParameter having run. chn_index must be a valid index into every view
        /// collection used here and into fir_file_cmd when that field is set.
        /// </summary>
        public byte[] GetOutputChnnPreset(int chn_index, string fileName)
        {


           
            ChannelPresetCmdData channelPresetCmd = new ChannelPresetCmdData(0);
            // The bypass flags follow the same conventions as the full preset: mute, invert,
            // limiter and FIR write true as 1, while the crossover, EQ and dynamic-EQ bypasses
            // write true as 0.
            channelPresetCmd.mute = Convert.ToByte(OutputViewDatas[chn_index].Mute.Value ? 1 : 0);
            channelPresetCmd.invert = Convert.ToByte(OutputViewDatas[chn_index].Invert_disable.Value ? 1 : 0);
            channelPresetCmd.gain = Convert.ToInt16(OutputViewDatas[chn_index].ChanGain.Value);
            channelPresetCmd.delay = Convert.ToUInt16(XoverViewDatas[chn_index].DelayParam.USec.Value);

            var item = XoverLimtDatas[chn_index];
            // Each channel has three crossover bands, as in the full preset. Here the values go
            // through Convert, which throws on out-of-range input.
            for (int filterindex = 0; filterindex < 3; filterindex++)
            {



                channelPresetCmd.crossover_mixer_gain[filterindex] = Convert.ToInt16(item.MixerGains[filterindex].Value);
                channelPresetCmd.rms_threshold[filterindex] = Convert.ToInt16(item.RmsLimts[filterindex].RMSThresHold.Value);
                channelPresetCmd.rms_attack[filterindex] = Convert.ToUInt16(item.RmsLimts[filterindex].RMSAttack.Value);
                channelPresetCmd.rms_release[filterindex] = Convert.ToUInt16(item.RmsLimts[filterindex].RMSRelease.Value);
                channelPresetCmd.rms_bypass[filterindex] = (byte)(item.RmsLimts[filterindex].RMSBypass.Value ? 1 : 0);

                channelPresetCmd.peak_threshold[filterindex] = Convert.ToInt16(item.PeakLimts[filterindex].LThresHold.Value);
                channelPresetCmd.peak_release[filterindex] = Convert.ToUInt16(item.PeakLimts[filterindex].LRelease.Value);
                channelPresetCmd.peak_bypass[filterindex] = (byte)(item.PeakLimts[filterindex].Bypass.Value ? 1 : 0);

            }

            // The crossover link, HPF and LPF fields are copied from the struct
            // GetXoverLmtXoverStruck returns for this channel.
            var crossover_eq_cmd_payloads = GetXoverLmtXoverStruck(item);

            channelPresetCmd.crossover_link_enable = crossover_eq_cmd_payloads.link_enable;
            channelPresetCmd.crossover_hpf_freq = crossover_eq_cmd_payloads.hpf_freq;
            channelPresetCmd.crossover_hpf_type = crossover_eq_cmd_payloads.hpf_type;
            channelPresetCmd.crossover_hpf_bypass = crossover_eq_cmd_payloads.hpf_bypass;
            channelPresetCmd.crossover_lpf_freq = crossover_eq_cmd_payloads.lpf_freq;
            channelPresetCmd.crossover_lpf_type = crossover_eq_cmd_payloads.lpf_type;
            channelPresetCmd.crossover_lpf_bypass = crossover_eq_cmd_payloads.lpf_bypass;

            // The main crossover type bytes combine type and order through GetXoverType, as in
            // GetPresetParameter.
            channelPresetCmd.lpf_type = Convert.ToByte(AddDeviceParameter.GetXoverType(XoverViewDatas[chn_index].XoverParam.LowCorner.FType.Value, XoverViewDatas[chn_index].XoverParam.LowCorner.FOrder.Value));
            channelPresetCmd.hpf_type = Convert.ToByte(AddDeviceParameter.GetXoverType(XoverViewDatas[chn_index].XoverParam.HighCorner.FType.Value, XoverViewDatas[chn_index].XoverParam.HighCorner.FOrder.Value));
            channelPresetCmd.lpf_freq = Convert.ToUInt32(XoverViewDatas[chn_index].XoverParam.LowCorner.Freq.Value);
            channelPresetCmd.hpf_freq = Convert.ToUInt32(XoverViewDatas[chn_index].XoverParam.HighCorner.Freq.Value);
            channelPresetCmd.lpf_bypass = Convert.ToByte(XoverViewDatas[chn_index].XoverParam.LowCorner.ByPass.Value ? 0 : 1);
            channelPresetCmd.hpf_bypass = Convert.ToByte(XoverViewDatas[chn_index].XoverParam.HighCorner.ByPass.Value ? 0 : 1);

            channelPresetCmd.fir_bypass = Convert.ToByte(XoverViewDatas[chn_index].XoverParam.Fir_ByPass.Value ? 1 : 0);
            channelPresetCmd.Fir_latency_Time = XoverViewDatas[chn_index].XoverParam.Fir_Latency.Value;
            channelPresetCmd.Fir_latency_bypass = Convert.ToByte(XoverViewDatas[chn_index].XoverParam.Fir_Latency_ByPass.Value ? 1 : 0);


            channelPresetCmd.eq_all_bypass = Convert.ToByte(EqViewDatas[chn_index].EqParam.ByPassAll.Value ? 1 : 0);

            // There is no 8-band split here: every output EQ band goes into one set of arrays, so
            // those arrays must hold the channel's full band count.
            for (int filterindex = 0; filterindex < EqViewDatas[chn_index].EqParam.EQFilter.Count; filterindex++)
            {
                channelPresetCmd.eq_bypass[filterindex] = Convert.ToByte(EqViewDatas[chn_index].EqParam.EQFilter[filterindex].ByPass.Value ? 0 : 1);
                channelPresetCmd.eq_etype[filterindex] = Convert.ToByte(AddDeviceParameter.GetFilterTypeIndex(EqViewDatas[chn_index].EqParam.EQFilter[filterindex].SubType.Value.ToString()));
                channelPresetCmd.eq_gain[filterindex] = Convert.ToInt16(EqViewDatas[chn_index].EqParam.EQFilter[filterindex].Gain.Value);
                channelPresetCmd.eq_bw[filterindex] = Convert.ToUInt16(EqViewDatas[chn_index].EqParam.EQFilter[filterindex].QValue.Value);
                channelPresetCmd.freq[filterindex] = Convert.ToUInt32(EqViewDatas[chn_index].EqParam.EQFilter[filterindex].Freq.Value);
            }


            // FIR data is copied only when fir_file_cmd exists; otherwise these fields keep their
            // constructor values. The description is capped at 20 bytes, so a 32-byte description
            // keeps its first 20 bytes and a shorter one is copied whole.
            if (fir_file_cmd != null)
            {
                channelPresetCmd.fir_file_cmd_payload = fir_file_cmd[chn_index].fir_data;
                channelPresetCmd.Taps = fir_file_cmd[chn_index].Taps;
                Array.ConstrainedCopy(fir_file_cmd[chn_index].description, 0, channelPresetCmd.fir_description, 0
                , fir_file_cmd[chn_index].description.Length > 20 ? 20 : fir_file_cmd[chn_index].description.Length);
            }

            var value = InDEQ3ViewDatas[chn_index];

            // The channel byte comes from ChanNumber on the dynamic-EQ view, not from chn_index.
            channelPresetCmd.deq_Parallel_Mixer_Cmd.channel = (byte)value.ChanNumber;
            // Exactly three dynamic-EQ filters are read, so dEQFilter must have at least three
            // entries.
            for (int index = 0; index < 3; index++)
            {
                channelPresetCmd.deq_Parallel_Mixer_Cmd.mixer_gain[index] = value.DeqParam.dEQFilter[index].MixerGain.Value;
            }

            channelPresetCmd.dynamic_Eq_Cmd.channel = (byte)value.ChanNumber;
            channelPresetCmd.dynamic_Eq_Cmd.deq_format = value.DeqParam.Section.Value;

            for (int index = 0; index < 3; index++)
            {
                channelPresetCmd.dynamic_Eq_Cmd.attack[index] = (UInt16)value.DeqParam.dEQFilter[index].Attack.Value;
                channelPresetCmd.dynamic_Eq_Cmd.bypass[index] = (byte)(value.DeqParam.dEQFilter[index].ByPass.Value ? 0 : 1);
                channelPresetCmd.dynamic_Eq_Cmd.freq[index] = value.DeqParam.dEQFilter[index].Freq.Value;
                channelPresetCmd.dynamic_Eq_Cmd.max_effect[index] = (byte)value.DeqParam.dEQFilter[index].Max_Effect.Value;
                channelPresetCmd.dynamic_Eq_Cmd.mode[index] = value.DeqParam.dEQFilter[index].Mode.Value;
                channelPresetCmd.dynamic_Eq_Cmd.q_value[index] = (UInt16)value.DeqParam.dEQFilter[index].QValue.Value;
                channelPresetCmd.dynamic_Eq_Cmd.ratio[index] = value.DeqParam.dEQFilter[index].Ratio.Value;
                channelPresetCmd.dynamic_Eq_Cmd.release[index] = (UInt16)value.DeqParam.dEQFilter[index].Release.Value;
                channelPresetCmd.dynamic_Eq_Cmd.threshold[index] = value.DeqParam.dEQFilter[index].Threshold.Value;
                channelPresetCmd.dynamic_Eq_Cmd.type[index] = value.DeqParam.dEQFilter[index].Filter.Value;
            }

            // The file name is encoded as GB2312 through AddDeviceParameter and capped at 20
            // bytes, so a name that encodes to 25 bytes keeps only its first 20.
            var fileEncoding = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, fileName);
            Array.ConstrainedCopy(fileEncoding, 0, channelPresetCmd.description, 0,
                fileEncoding.Length > 20 ? 20 : fileEncoding.Length);


            // The channel preset is serialized as it stands, with no checksum step like the one in
            // GetPresetModeByte.
            return Tiger.bas.Core.DataPack.ToBytes(channelPresetCmd);
        }
    }
}
