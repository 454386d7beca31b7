/*
 * Applies a channel preset, received as raw bytes, to the output-side view models. It also
 * converts crossover-limiter settings between view models and the crossover command payload.
 * SetOutputChnnPreset decodes one ChannelPresetCmdData and copies it into every channel whose mask
 * byte is 1, covering output mute and gain, delay, three-band limiters, crossover, EQ, dynamic EQ
 * and FIR data. The three-way crossover fields pass through a crossover_eq_cmd_payload into
 * SetXoverLmtStruckToXover, and GetXoverLmtXoverStruck performs the reverse mapping with the same
 * index layout. StorePreset forwards a store request only while IsOnline is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Tiger.bas;
using Tiger.bas.Core;
using Tiger.bas.NetData;
using WpfApp.Configuration;
using WpfApp.Dialog;
using WpfApp.HelpParamter;
using static WpfApp.NetData.Protocal;
using WpfApp.View.SimpleView;

namespace WpfApp.View.ViewDataModel
{
	/// <summary>
	/// MainView的模型
	/// </summary>
	public partial class MainViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// 设置输出的Preset
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="chnn"></param>
		public void SetOutputChnnPreset(byte[] bytes, byte[] chnn)
		{
			// Any failure while decoding or copying, such as an index past the end of a view list
			// or lookup table, lands in the catch below. Channels already handled before the
			// failure keep their new values.
			try
			{
				// One decoded preset is applied to every selected channel, so a single byte array
				// configures several outputs identically.
				ChannelPresetCmdData command = (ChannelPresetCmdData)DataPack.ToStruct(bytes, typeof(ChannelPresetCmdData));
				//是否发送至设备，false表示不发送
				IsSendToDevice = false;
				// chnn is a mask indexed like the view-data lists. For example, chnn = {1,0,1}
				// updates channels 0 and 2 and leaves channel 1 untouched. Each list must hold at
				// least chnn.Length entries.
				for (int i = 0; i < chnn.Length; i++)
				{
					if (chnn[i] == 1)
					{
						//Output
						OutputViewDatas[i].Mute.Value = command.mute == 1 ? true : false;
						OutputViewDatas[i].Invert_disable.Value = command.invert == 1 ? true : false;
						OutputViewDatas[i].ChanGain.Value = command.gain;

						//Delay
						XoverViewDatas[i].DelayParam.USec.Value = command.delay;

						//Limts
						var xoverLmt = XoverLimtDatas[i];

						// Each channel has three bands, so every command array read here needs at
						// least three elements.
						for (int j = 0; j < 3; j++)
						{
							xoverLmt.MixerGains[j].Value = command.crossover_mixer_gain[j];
							xoverLmt.RmsLimts[j].RMSThresHold.Value = command.rms_threshold[j];
							xoverLmt.RmsLimts[j].RMSAttack.Value = command.rms_attack[j];
							xoverLmt.RmsLimts[j].RMSRelease.Value = command.rms_release[j];
							xoverLmt.RmsLimts[j].RMSBypass.Value = command.rms_bypass[j] == 1;

							xoverLmt.PeakLimts[j].LThresHold.Value = command.peak_threshold[j];
							xoverLmt.PeakLimts[j].LRelease.Value = command.peak_release[j];
							xoverLmt.PeakLimts[j].Bypass.Value = command.peak_bypass[j] == 1;
						}

						//生成一条命令
						crossover_eq_cmd_payload _crossover_eq_cmd_payload = new crossover_eq_cmd_payload(0);

						// This payload only carries the two-element crossover arrays into
						// SetXoverLmtStruckToXover; it is not sent anywhere here.
						_crossover_eq_cmd_payload.link_enable = command.crossover_link_enable;
						_crossover_eq_cmd_payload.hpf_type = command.crossover_hpf_type;
						_crossover_eq_cmd_payload.lpf_type = command.crossover_lpf_type;
						_crossover_eq_cmd_payload.hpf_freq = command.crossover_hpf_freq;
						_crossover_eq_cmd_payload.lpf_freq = command.crossover_lpf_freq;
						_crossover_eq_cmd_payload.lpf_bypass = command.crossover_lpf_bypass;
						_crossover_eq_cmd_payload.hpf_bypass = command.crossover_hpf_bypass;

						SetXoverLmtStruckToXover(_crossover_eq_cmd_payload, xoverLmt);


						// xover_type_list maps a stored type code to a pair: element 0 is the
						// filter type and element 1 is the order.
						int[] _hpf = xover_type_list[Convert.ToInt32(command.hpf_type)];
						int[] _lpf = xover_type_list[Convert.ToInt32(command.lpf_type)];
						XoverViewDatas[i].XoverParam.HighCorner.FType.Value = _hpf[0];
						XoverViewDatas[i].XoverParam.HighCorner.FOrder.Value = _hpf[1];
						XoverViewDatas[i].XoverParam.LowCorner.FType.Value = _lpf[0];
						XoverViewDatas[i].XoverParam.LowCorner.FOrder.Value = _lpf[1];
						XoverViewDatas[i].XoverParam.LowCorner.Freq.Value = command.lpf_freq;
						XoverViewDatas[i].XoverParam.HighCorner.Freq.Value = command.hpf_freq;
						// Bypass polarity differs by field. For the crossover corners, EQ filters
						// and dynamic EQ, a stored 0 sets ByPass true. RMS, peak, FIR, FIR latency
						// and EQ-all bypass become true on a stored 1.
						XoverViewDatas[i].XoverParam.LowCorner.ByPass.Value = command.lpf_bypass == 0;
						XoverViewDatas[i].XoverParam.HighCorner.ByPass.Value = command.hpf_bypass == 0;
						XoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value = command.Fir_latency_bypass == 1;
						XoverViewDatas[i].XoverParam.Fir_Latency.Value = command.Fir_latency_Time;
						XoverViewDatas[i].XoverParam.Fir_ByPass.Value = command.fir_bypass == 1;
						EqViewDatas[i].EqParam.ByPassAll.Value = command.eq_all_bypass == 1 ? true : false;
						// The loop bound comes from the view's filter count, so the command's EQ
						// arrays must be at least that long. eq_etype values are translated
						// through AddDeviceParameter.typeVal rather than stored directly.
						for (int j = 0; j < EqViewDatas[i].EqParam.EQFilter.Count; j++)
						{
							EqViewDatas[i].EqParam.EQFilter[j].ByPass.Value = command.eq_bypass[j] == 0 ? true : false;
							EqViewDatas[i].EqParam.EQFilter[j].SubType.Value = AddDeviceParameter.typeVal[command.eq_etype[j]];
							EqViewDatas[i].EqParam.EQFilter[j].Gain.Value = command.eq_gain[j];
							EqViewDatas[i].EqParam.EQFilter[j].QValue.Value = command.eq_bw[j];
							EqViewDatas[i].EqParam.EQFilter[j].Freq.Value = command.freq[j];
						}

						XoverViewDatas[i].XoverParam.Fir_ByPass.Value = command.fir_bypass == 1 ? true : false;

						if (fir_file_cmd != null)
						{
							fir_file_cmd[i].fir_data = command.fir_file_cmd_payload;
						}

						var deqVM = InDEQ3ViewDatas[i];
						// Here the bound is the command's mixer_gain length, so the view must have
						// at least that many dynamic EQ filters.
						for (int j = 0; j < command.deq_Parallel_Mixer_Cmd.mixer_gain.Length; j++)
						{
							deqVM.DeqParam.dEQFilter[j].MixerGain.Value = command.deq_Parallel_Mixer_Cmd.mixer_gain[j];
						}
						deqVM.DeqParam.Section.Value = command.dynamic_Eq_Cmd.deq_format;
						for (int j = 0; j < deqVM.DeqParam.dEQFilter.Count; j++)
						{
							deqVM.DeqParam.dEQFilter[j].Freq.Value = command.dynamic_Eq_Cmd.freq[j];
							// These narrowing casts reinterpret the stored values into the view's
							// signed types.
							deqVM.DeqParam.dEQFilter[j].Max_Effect.Value = (sbyte)command.dynamic_Eq_Cmd.max_effect[j];
							deqVM.DeqParam.dEQFilter[j].QValue.Value = (short)command.dynamic_Eq_Cmd.q_value[j];
							deqVM.DeqParam.dEQFilter[j].Filter.Value = command.dynamic_Eq_Cmd.type[j];
							deqVM.DeqParam.dEQFilter[j].Mode.Value = command.dynamic_Eq_Cmd.mode[j];
							deqVM.DeqParam.dEQFilter[j].Attack.Value = (short)command.dynamic_Eq_Cmd.attack[j];
							deqVM.DeqParam.dEQFilter[j].Release.Value = (short)command.dynamic_Eq_Cmd.release[j];
							deqVM.DeqParam.dEQFilter[j].Ratio.Value = command.dynamic_Eq_Cmd.ratio[j];
							deqVM.DeqParam.dEQFilter[j].Threshold.Value = command.dynamic_Eq_Cmd.threshold[j];
							deqVM.DeqParam.dEQFilter[j].ByPass.Value = command.dynamic_Eq_Cmd.bypass[j] == 0;
						}

						var item = new fir_file_cmd_payload(0);
						item.fir_data = command.fir_file_cmd_payload;
						// Copies at most 20 description bytes. A 32-byte description yields its
						// first 20 bytes; an 8-byte one is copied whole.
						Array.ConstrainedCopy(command.fir_description, 0, item.description, 0, command.fir_description.Length > 20 ? 20 : command.fir_description.Length);
						item.channel = (byte)i;
						item.Taps = command.Taps;

						if (fir_file_cmd != null)
						{
							// Replaces the whole entry, including the fir_data assigned earlier,
							// so description, channel and Taps also follow the preset.
							fir_file_cmd[i] = item;
						}
						// Raised once per selected channel, whether or not fir_file_cmd exists.
						SetFIRView?.Invoke(item, null);
					}
				}
				// Restored only after all channels are applied, so the flag stays false for the
				// whole loop.
				IsSendToDevice = true;
			}
			catch
			{
				// Reset here too, so a failed preset does not leave the flag false. The message
				// text is picked by the current language code.
				IsSendToDevice = true;
				MsgBoxHelper.ShowDialog(LanguageConfig.OutputChnnPreset[LanguageConfig.LangCode]
					, LanguageConfig.FileWrong[LanguageConfig.LangCode], true);
			}
		}

		/// <summary>
		/// For frequency and type, index [0] of hpf_freq and hpf_type feeds the MidXover low corner
		/// and [1] feeds the HighLowXover high corner. Index [0] of lpf_freq and lpf_type feeds the
		/// HighLowXover low corner and [1] feeds the MidXover high corner. The bypass arrays use a
		/// different pairing, listed below.
		/// </summary>
		private void SetXoverLmtStruckToXover(crossover_eq_cmd_payload _crossover_eq_cmd_payload, XoverLimtData xoverLmt)
		{
			xoverLmt.LowMidLinkEnable.Value = _crossover_eq_cmd_payload.link_enable[0] == 1;
			xoverLmt.MidHighLinkEnable.Value = _crossover_eq_cmd_payload.link_enable[1] == 1;
			xoverLmt.MidXover.LowCorner.Freq.Value = _crossover_eq_cmd_payload.hpf_freq[0];
			xoverLmt.HighLowXover.HighCorner.Freq.Value = _crossover_eq_cmd_payload.hpf_freq[1];
			xoverLmt.HighLowXover.LowCorner.Freq.Value = _crossover_eq_cmd_payload.lpf_freq[0];
			xoverLmt.MidXover.HighCorner.Freq.Value = _crossover_eq_cmd_payload.lpf_freq[1];

			int[] _hpf_1 = xover_type_list[_crossover_eq_cmd_payload.hpf_type[0]];
			int[] _hpf_2 = xover_type_list[_crossover_eq_cmd_payload.hpf_type[1]];
			int[] _lpf_1 = xover_type_list[_crossover_eq_cmd_payload.lpf_type[0]];
			int[] _lpf_2 = xover_type_list[_crossover_eq_cmd_payload.lpf_type[1]];
			xoverLmt.MidXover.LowCorner.FType.Value = _hpf_1[0];
			xoverLmt.MidXover.LowCorner.FOrder.Value = _hpf_1[1];
			xoverLmt.HighLowXover.HighCorner.FType.Value = _hpf_2[0];
			xoverLmt.HighLowXover.HighCorner.FOrder.Value = _hpf_2[1];
			xoverLmt.HighLowXover.LowCorner.FType.Value = _lpf_1[0];
			xoverLmt.HighLowXover.LowCorner.FOrder.Value = _lpf_1[1];
			xoverLmt.MidXover.HighCorner.FType.Value = _lpf_2[0];
			xoverLmt.MidXover.HighCorner.FOrder.Value = _lpf_2[1];


			// A bypass byte of 0 sets ByPass true. lpf_bypass[0] goes to the HighLowXover low
			// corner and lpf_bypass[1] to the MidXover low corner. hpf_bypass[0] goes to the
			// MidXover high corner and hpf_bypass[1] to the HighLowXover high corner.
			xoverLmt.HighLowXover.LowCorner.ByPass.Value = _crossover_eq_cmd_payload.lpf_bypass[0] == 0;
			xoverLmt.MidXover.LowCorner.ByPass.Value = _crossover_eq_cmd_payload.lpf_bypass[1] == 0;
			xoverLmt.MidXover.HighCorner.ByPass.Value = _crossover_eq_cmd_payload.hpf_bypass[0] == 0;
			xoverLmt.HighLowXover.HighCorner.ByPass.Value = _crossover_eq_cmd_payload.hpf_bypass[1] == 0;
		}

		/// <summary>
		/// Inverse of SetXoverLmtStruckToXover, using the same index pairing for every array, so
		/// converting one way and back restores the same view fields. The channel comes from
		/// ChanNumber truncated to a byte.
		/// </summary>
		private crossover_eq_cmd_payload GetXoverLmtXoverStruck(XoverLimtData xoverLmt)
		{
			crossover_eq_cmd_payload _crossover_eq_cmd_payload = new crossover_eq_cmd_payload(0);
			_crossover_eq_cmd_payload.channel = (byte)xoverLmt.ChanNumber;
			_crossover_eq_cmd_payload.link_enable[0] = Convert.ToByte(xoverLmt.LowMidLinkEnable.Value ? 1 : 0);
			_crossover_eq_cmd_payload.link_enable[1] = Convert.ToByte(xoverLmt.MidHighLinkEnable.Value ? 1 : 0);
			_crossover_eq_cmd_payload.hpf_freq[0] = xoverLmt.MidXover.LowCorner.Freq.Value;
			_crossover_eq_cmd_payload.hpf_freq[1] = xoverLmt.HighLowXover.HighCorner.Freq.Value;
			// GetXoverType turns the view's type and order back into the code that xover_type_list
			// decodes on the read side.
			_crossover_eq_cmd_payload.hpf_type[0] = (byte)AddDeviceParameter.GetXoverType(xoverLmt.MidXover.LowCorner.FType.Value, xoverLmt.MidXover.LowCorner.FOrder.Value);
			_crossover_eq_cmd_payload.hpf_type[1] = (byte)AddDeviceParameter.GetXoverType(xoverLmt.HighLowXover.HighCorner.FType.Value, xoverLmt.HighLowXover.HighCorner.FOrder.Value);
			_crossover_eq_cmd_payload.lpf_freq[0] = xoverLmt.HighLowXover.LowCorner.Freq.Value;
			_crossover_eq_cmd_payload.lpf_freq[1] = xoverLmt.MidXover.HighCorner.Freq.Value;
			_crossover_eq_cmd_payload.lpf_type[0] = (byte)AddDeviceParameter.GetXoverType(xoverLmt.HighLowXover.LowCorner.FType.Value, xoverLmt.HighLowXover.LowCorner.FOrder.Value);
			_crossover_eq_cmd_payload.lpf_type[1] = (byte)AddDeviceParameter.GetXoverType(xoverLmt.MidXover.HighCorner.FType.Value, xoverLmt.MidXover.HighCorner.FOrder.Value);
			// ByPass true is written as 0, matching the read side's polarity.
			_crossover_eq_cmd_payload.lpf_bypass[0] = (byte)(xoverLmt.HighLowXover.LowCorner.ByPass.Value ? 0 : 1);
			_crossover_eq_cmd_payload.lpf_bypass[1] = (byte)(xoverLmt.MidXover.LowCorner.ByPass.Value ? 0 : 1);
			_crossover_eq_cmd_payload.hpf_bypass[0] = (byte)(xoverLmt.MidXover.HighCorner.ByPass.Value ? 0 : 1);
			_crossover_eq_cmd_payload.hpf_bypass[1] = (byte)(xoverLmt.HighLowXover.HighCorner.ByPass.Value ? 0 : 1);
			return _crossover_eq_cmd_payload;
		}

		/// <summary>
		/// 存储Preset
		/// </summary>
		/// <param name="ts"></param>
		public void StorePreset(List<int> ts)
		{
			// Does nothing while offline. When online, an empty list throws, because its first
			// element is read as the first argument; the whole list is also passed along with the
			// constant 2.
			if (IsOnline)
			{
				LoadSavePreset(ts[0], 2, ts);
			}
		}

	}
}
