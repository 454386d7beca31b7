/*
 * Copies the chosen DSP settings from one source channel to a set of target channels, both on the
 * device and in the local view models, then frames and queues device commands. CopyParameter first
 * calls SetCopyCmd, which packs the paste-channel mask and one 0/1 flag per parameter group into a
 * copy command and sends it. It then clears IsSendToDevice, copies the same groups between the
 * view-model collections by channel index, and sets the flag again. SendData drops every non-login
 * command while the device is offline, IsSendToDevice is false, or a factory reset is flagged.
 * AddDataToQueue wraps each surviving command in a fixed 57-byte payload packet, adds a CRC16 and
 * hands it to DevManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tiger.bas.DspParams;
using WpfApp.HelpParamter;
using static WpfApp.NetData.Protocal;
using WpfApp.View.SimpleView;
using static WpfApp.HelpParamter.ParamteEnum;

namespace WpfApp.View.ViewDataModel
{
    public partial class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Applies a copy request to the local view data. ParamterList maps each LinkParamterTye
        /// group to a bool that picks what is copied, and PasteChnList marks the target channels by
        /// index. The same index i addresses every per-channel collection (inputs, delays, EQs,
        /// compressors, crossovers, limiters, DEQs, outputs), so each collection needs an entry for
        /// every index in PasteChnList and for CopyChnIndex. A few fields are copied whatever the
        /// flags say; those are noted where they occur.
        /// </summary>
        public void CopyParameter(CopyParameter parameter)
        {
            // Sent first, while IsSendToDevice still holds the caller's value, so the single copy
            // command can pass the SendData gate before per-field sending is switched off below.
            SetCopyCmd(parameter);
            // From here until the end of the method, SendData discards every non-login command.
            // Any messages that the property assignments below route through SendData are dropped,
            // so the device gets only the one copy command built above.
            IsSendToDevice = false;
            XoverLimtData SrcLimtData;
            XoverLimtData DestLimtData;
            // i is the target channel. If PasteChnList also marks CopyChnIndex, that channel is
            // copied onto itself and its values do not change. Example: CopyChnIndex 0 with
            // PasteChnList {false,true,false,true} writes channels 1 and 3 only.
            for (int i = 0; i < parameter.PasteChnList.Length; i++)
            {
                if (parameter.PasteChnList[i])
                {
                    // Each input field is copied only when its own flag is set, so mute, gain,
                    // invert and input delay can be copied independently.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InputMute])
                        inputViewDatas[i].Mute.Value = inputViewDatas[parameter.CopyChnIndex].Mute.Value;
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InputGain])
                        inputViewDatas[i].ChanGain.Value = inputViewDatas[parameter.CopyChnIndex].ChanGain.Value;
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InputInvert])
                        inputViewDatas[i].Invert.Value = inputViewDatas[parameter.CopyChnIndex].Invert.Value;
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InDelay])
                        InDelayViewDatas[i].DelayParam.USec.Value = InDelayViewDatas[parameter.CopyChnIndex].DelayParam.USec.Value;
                    // The input EQ master bypass is copied to every target channel, even when all
                    // input EQ flags are false.
                    INPEQViewDatas[i].EqParam.ByPassAll.Value = INPEQViewDatas[parameter.CopyChnIndex].EqParam.ByPassAll.Value;
                    // The band count comes from the source channel's filter list, so the target
                    // must have at least as many bands. The flags are checked once per band, which
                    // means a set flag copies that field for every band.
                    for (int j = 0; j < INPEQViewDatas[parameter.CopyChnIndex].EqParam.EQFilter.Count; j++)
                    {
                        // One flag, InEQBand, covers both QValue and Q_Value, so the two Q
                        // representations stay in step on the target.
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQBand])
                        {
                            INPEQViewDatas[i].EqParam.EQFilter[j].QValue.Value = INPEQViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].QValue.Value;
                            INPEQViewDatas[i].EqParam.EQFilter[j].Q_Value.Value = INPEQViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].Q_Value.Value;
                        }
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQFreq])
                            INPEQViewDatas[i].EqParam.EQFilter[j].Freq.Value = INPEQViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].Freq.Value;
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQGain])
                            INPEQViewDatas[i].EqParam.EQFilter[j].Gain.Value = INPEQViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].Gain.Value;
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQtype])
                            INPEQViewDatas[i].EqParam.EQFilter[j].SubType.Value = INPEQViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].SubType.Value;
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQBypass])
                            INPEQViewDatas[i].EqParam.EQFilter[j].ByPass.Value = INPEQViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].ByPass.Value;
                    }

                    // Output EQ mirrors the input EQ block above: the master bypass is always
                    // copied, and the per-band fields use the EQ* flags rather than the InEQ*
                    // flags.
                    EqViewDatas[i].EqParam.ByPassAll.Value = EqViewDatas[parameter.CopyChnIndex].EqParam.ByPassAll.Value;
                    for (int j = 0; j < EqViewDatas[parameter.CopyChnIndex].EqParam.EQFilter.Count; j++)
                    {
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQBand])
                        {
                            EqViewDatas[i].EqParam.EQFilter[j].QValue.Value = EqViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].QValue.Value;
                            EqViewDatas[i].EqParam.EQFilter[j].Q_Value.Value = EqViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].Q_Value.Value;
                        }
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQFreq])
                            EqViewDatas[i].EqParam.EQFilter[j].Freq.Value = EqViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].Freq.Value;
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQGain])
                            EqViewDatas[i].EqParam.EQFilter[j].Gain.Value = EqViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].Gain.Value;
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQtype])
                            EqViewDatas[i].EqParam.EQFilter[j].SubType.Value = EqViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].SubType.Value;
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQBypass])
                            EqViewDatas[i].EqParam.EQFilter[j].ByPass.Value = EqViewDatas[parameter.CopyChnIndex].EqParam.EQFilter[j].ByPass.Value;
                    }

                    // Each compressor value has its own flag. CompRelease writes the CDecay field.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompAttack])
                        CompressViewDatas[i].ComParam.CAttack.Value = CompressViewDatas[parameter.CopyChnIndex].ComParam.CAttack.Value;
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompBypass])
                        CompressViewDatas[i].ComParam.Bypass.Value = CompressViewDatas[parameter.CopyChnIndex].ComParam.Bypass.Value;
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompRatio])
                        CompressViewDatas[i].ComParam.CRatio.Value = CompressViewDatas[parameter.CopyChnIndex].ComParam.CRatio.Value;
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompRelease])
                        CompressViewDatas[i].ComParam.CDecay.Value = CompressViewDatas[parameter.CopyChnIndex].ComParam.CDecay.Value;
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompThreshold])
                        CompressViewDatas[i].ComParam.CThresHold.Value = CompressViewDatas[parameter.CopyChnIndex].ComParam.CThresHold.Value;

                    // High and low crossover corner frequencies are copied separately from each
                    // corner's type and slope.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverHfreq])
                        XoverViewDatas[i].XoverParam.HighCorner.Freq.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.HighCorner.Freq.Value;

                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLfreq])
                        XoverViewDatas[i].XoverParam.LowCorner.Freq.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.LowCorner.Freq.Value;

                    // Filter type and order are copied together under one flag, so a corner never
                    // receives a new type with its old slope.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverHTypeSlope])
                    {
                        XoverViewDatas[i].XoverParam.HighCorner.FType.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.HighCorner.FType.Value;
                        XoverViewDatas[i].XoverParam.HighCorner.FOrder.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.HighCorner.FOrder.Value;

                    }


                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLTypeSlope])
                    {
                        XoverViewDatas[i].XoverParam.LowCorner.FType.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.LowCorner.FType.Value;
                        XoverViewDatas[i].XoverParam.LowCorner.FOrder.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.LowCorner.FOrder.Value;
                    }
                    // The OutDelay flag copies the delay held on the crossover view data
                    // (XoverViewDatas), not on InDelayViewDatas.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutDelay])
                        XoverViewDatas[i].DelayParam.USec.Value = XoverViewDatas[parameter.CopyChnIndex].DelayParam.USec.Value;
                    // These are refetched for each target channel. The limiter and mixer loops
                    // below read and write through these two references.
                    SrcLimtData = XoverLimtDatas[parameter.CopyChnIndex];
                    DestLimtData = XoverLimtDatas[i];
                    // Every RMS limiter stage is copied. The stage count comes from the source, so
                    // the target needs at least as many stages.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterAttack])
                    {
                        for (int j = 0; j < SrcLimtData.RmsLimts.Count; j++)
                        {
                            DestLimtData.RmsLimts[j].RMSAttack.Value = SrcLimtData.RmsLimts[j].RMSAttack.Value;
                        }
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterRelease])
                    {
                        for (int j = 0; j < SrcLimtData.RmsLimts.Count; j++)
                        {
                            DestLimtData.RmsLimts[j].RMSRelease.Value = SrcLimtData.RmsLimts[j].RMSRelease.Value;
                        }
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterThres])
                    {
                        for (int j = 0; j < SrcLimtData.RmsLimts.Count; j++)
                        {
                            DestLimtData.RmsLimts[j].RMSThresHold.Value = SrcLimtData.RmsLimts[j].RMSThresHold.Value;
                        }
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterBypass])
                    {
                        for (int j = 0; j < SrcLimtData.RmsLimts.Count; j++)
                        {
                            DestLimtData.RmsLimts[j].RMSBypass.Value = SrcLimtData.RmsLimts[j].RMSBypass.Value;
                        }
                    }

                    // PeakLimiterDecay copies the LRelease field. As with the RMS stages, the loop
                    // count comes from the source list.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.PeakLimiterDecay])
                    {
                        for (int j = 0; j < SrcLimtData.PeakLimts.Count; j++)
                        {
                            DestLimtData.PeakLimts[j].LRelease.Value = SrcLimtData.PeakLimts[j].LRelease.Value;
                        }
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.PeakLimiterThres])
                    {
                        for (int j = 0; j < SrcLimtData.PeakLimts.Count; j++)
                        {
                            DestLimtData.PeakLimts[j].LThresHold.Value = SrcLimtData.PeakLimts[j].LThresHold.Value;
                        }
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.PeakLimiterBypass])
                    {
                        for (int j = 0; j < SrcLimtData.PeakLimts.Count; j++)
                        {
                            DestLimtData.PeakLimts[j].Bypass.Value = SrcLimtData.PeakLimts[j].Bypass.Value;
                        }
                    }
                    // The mixer gains are copied element by element across the whole length of the
                    // source array.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverMixer])
                    {
                        for (int j = 0; j < SrcLimtData.MixerGains.Length; j++)
                        {
                            DestLimtData.MixerGains[j].Value = SrcLimtData.MixerGains[j].Value;
                        }
                    }
                    // One bypass flag covers both crossover corners.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverBypass])
                    {
                        XoverViewDatas[i].XoverParam.HighCorner.ByPass.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.HighCorner.ByPass.Value;
                        XoverViewDatas[i].XoverParam.LowCorner.ByPass.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.LowCorner.ByPass.Value;
                    }
                    // FirBypass copies more than bypass: it also copies the latency settings and
                    // the FIR file record (description, tap count and coefficient data) that
                    // belongs to the target channel.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.FirBypass])
                    {
                        XoverViewDatas[i].XoverParam.Fir_ByPass.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.Fir_ByPass.Value;
                        XoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.Fir_Latency_ByPass.Value;
                        XoverViewDatas[i].XoverParam.Fir_Latency.Value = XoverViewDatas[parameter.CopyChnIndex].XoverParam.Fir_Latency.Value;
                        // pitem is read from the source entry, and its fields are then assigned
                        // onto the target entry of fir_file_cmd one by one.
                        fir_file_cmd_payload pitem = fir_file_cmd[parameter.CopyChnIndex];
                        fir_file_cmd[i].description = pitem.description;
                        fir_file_cmd[i].Taps = pitem.Taps;
                        fir_file_cmd[i].fir_data = pitem.fir_data;

                    }
                    // Output gain, mute and invert each have their own flag.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutputGain])
                    {
                        OutputViewDatas[i].ChanGain.Value = OutputViewDatas[parameter.CopyChnIndex].ChanGain.Value;
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutputMute])
                    {
                        OutputViewDatas[i].Mute.Value = OutputViewDatas[parameter.CopyChnIndex].Mute.Value;
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutputInvert])
                    {
                        // The OutputInvert flag writes the Invert_disable field.
                        OutputViewDatas[i].Invert_disable.Value = OutputViewDatas[parameter.CopyChnIndex].Invert_disable.Value;
                    }
                    // The DEQ section setting is copied only under DEQFormat. The DEQ filter loop
                    // below runs regardless of this flag.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.DEQFormat])
                    {
                        InDEQ3ViewDatas[i].DeqParam.Section.Value = InDEQ3ViewDatas[parameter.CopyChnIndex].DeqParam.Section.Value;
                    }
                    // The loop reads SrcDeqList.Count, so DestDeqList must hold at least that many
                    // filters.
                    List<DEQFilter> SrcDeqList = InDEQ3ViewDatas[parameter.CopyChnIndex].DeqParam.dEQFilter;
                    List<DEQFilter> DestDeqList = InDEQ3ViewDatas[i].DeqParam.dEQFilter;
                    for (int k = 0; k < SrcDeqList.Count; k++)
                    {
                        // DEQLimt copies the dynamics values (attack, release, ratio, threshold).
                        // DEQParamer copies the filter shape (frequency, Q, filter type).
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.DEQLimt])
                        {
                            DestDeqList[k].Attack.Value = SrcDeqList[k].Attack.Value;
                            DestDeqList[k].Release.Value = SrcDeqList[k].Release.Value;
                            DestDeqList[k].Ratio.Value = SrcDeqList[k].Ratio.Value;
                            DestDeqList[k].Threshold.Value = SrcDeqList[k].Threshold.Value;
                        }
                        if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.DEQParamer])
                        {
                            DestDeqList[k].Freq.Value = SrcDeqList[k].Freq.Value;
                            DestDeqList[k].QValue.Value = SrcDeqList[k].QValue.Value;
                            DestDeqList[k].Filter.Value = SrcDeqList[k].Filter.Value;
                        }
                        // These four DEQ fields are copied to every target channel on every call,
                        // whatever the DEQ flags say.
                        DestDeqList[k].ByPass.Value = SrcDeqList[k].ByPass.Value;
                        DestDeqList[k].Mode.Value = SrcDeqList[k].Mode.Value;
                        DestDeqList[k].Max_Effect.Value = SrcDeqList[k].Max_Effect.Value;
                        DestDeqList[k].MixerGain.Value = SrcDeqList[k].MixerGain.Value;
                    }
                    // Both link switches are copied together under XoverLink.
                    if(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLink])
                    {
                        XoverLimtDatas[i].LowMidLinkEnable.Value = XoverLimtDatas[parameter.CopyChnIndex].LowMidLinkEnable.Value;
                        XoverLimtDatas[i].MidHighLinkEnable.Value = XoverLimtDatas[parameter.CopyChnIndex].MidHighLinkEnable.Value;
                    }
                    // XoverLimtLow copies the HighLowXover low corner. XoverLimtHigh, further
                    // down, copies the high corner of the same HighLowXover object.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLimtLow])
                    {
                        XoverLimtDatas[i].HighLowXover.LowCorner.ByPass.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.LowCorner.ByPass.Value;
                        XoverLimtDatas[i].HighLowXover.LowCorner.Freq.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.LowCorner.Freq.Value;
                        XoverLimtDatas[i].HighLowXover.LowCorner.FType.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.LowCorner.FType.Value;
                        XoverLimtDatas[i].HighLowXover.LowCorner.FOrder.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.LowCorner.FOrder.Value;
                    }
                    // XoverLimtMid copies all four settings of both MidXover corners.
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLimtMid])
                    {
                        XoverLimtDatas[i].MidXover.LowCorner.ByPass.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.LowCorner.ByPass.Value;
                        XoverLimtDatas[i].MidXover.LowCorner.Freq.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.LowCorner.Freq.Value;
                        XoverLimtDatas[i].MidXover.LowCorner.FType.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.LowCorner.FType.Value;
                        XoverLimtDatas[i].MidXover.LowCorner.FOrder.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.LowCorner.FOrder.Value;
                        XoverLimtDatas[i].MidXover.HighCorner.ByPass.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.HighCorner.ByPass.Value;
                        XoverLimtDatas[i].MidXover.HighCorner.Freq.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.HighCorner.Freq.Value;
                        XoverLimtDatas[i].MidXover.HighCorner.FType.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.HighCorner.FType.Value;
                        XoverLimtDatas[i].MidXover.HighCorner.FOrder.Value = XoverLimtDatas[parameter.CopyChnIndex].MidXover.HighCorner.FOrder.Value;
                    }
                    if (parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLimtHigh])
                    {
                        XoverLimtDatas[i].HighLowXover.HighCorner.ByPass.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.HighCorner.ByPass.Value;
                        XoverLimtDatas[i].HighLowXover.HighCorner.Freq.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.HighCorner.Freq.Value;
                        XoverLimtDatas[i].HighLowXover.HighCorner.FType.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.HighCorner.FType.Value;
                        XoverLimtDatas[i].HighLowXover.HighCorner.FOrder.Value = XoverLimtDatas[parameter.CopyChnIndex].HighLowXover.HighCorner.FOrder.Value;
                    }


                }
            }
            // After all targets are written, the FIR view is refreshed from the entry for
            // CurrXoverChnIndex, so the view shows any FIR data just pasted onto the visible
            // channel. This still runs with sending suppressed, so anything the handler sends
            // through SendData is dropped.
            SetFIRView?.Invoke(fir_file_cmd[CurrXoverChnIndex], null);
            // Per-field sending resumes. Values already copied are not sent again; the device
            // applies them from the copy command.
            IsSendToDevice = true;
        }

        /// <summary>
        /// Builds and sends the device-side copy command, with the same selection that
        /// CopyParameter applies locally.
        /// </summary>
        private void SetCopyCmd(CopyParameter parameter)
        {
            copy_channel_cmd_payload payload;
            payload = new copy_channel_cmd_payload();
            // Convert.ToByte throws OverflowException for an index outside 0–255.
            payload.CopyChnIndex = Convert.ToByte(parameter.CopyChnIndex);
            // The mask always has four bytes, so PasteChnList must have at least four entries.
            // Entries beyond the fourth are applied locally by CopyParameter but are not included
            // in this command.
            payload.Paste = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Example: PasteChnList {false,true,true,false} gives Paste {0,1,1,0}.
                payload.Paste[i] = Convert.ToByte(parameter.PasteChnList[i] ? 1 : 0);
            }
            // Each group flag becomes one byte, 1 when set and 0 otherwise. The EQ* flags fill the
            // OutEQ* fields.
            payload.CompAttack = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompAttack] ? 1 : 0);
            payload.CompBypass = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompBypass] ? 1 : 0);
            payload.CompRatio = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompRatio] ? 1 : 0);
            payload.CompRelease = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompRelease] ? 1 : 0);
            payload.CompThreshold = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.CompThreshold] ? 1 : 0);
            payload.OutEQBand = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQBand] ? 1 : 0);
            payload.OutEQBypass = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQBypass] ? 1 : 0);
            payload.OutEQFreq = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQFreq] ? 1 : 0);
            payload.OutEQGain = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQGain] ? 1 : 0);
            payload.OutEQtype = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.EQtype] ? 1 : 0);
            payload.FirBypass = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.FirBypass] ? 1 : 0);
            payload.InDelay = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InDelay] ? 1 : 0);
            payload.InEQBand = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQBand] ? 1 : 0);
            payload.InEQBypass = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQBypass] ? 1 : 0);
            payload.InEQFreq = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQFreq] ? 1 : 0);
            payload.InEQGain = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQGain] ? 1 : 0);
            payload.InEQtype = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InEQtype] ? 1 : 0);
            payload.InputGain = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InputGain] ? 1 : 0);
            payload.InputInvert = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InputInvert] ? 1 : 0);
            payload.InputMute = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.InputMute] ? 1 : 0);
            payload.OutDelay = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutDelay] ? 1 : 0);
            payload.OutputGain = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutputGain] ? 1 : 0);
            payload.OutputInvert = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutputInvert] ? 1 : 0);
            payload.OutputMute = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.OutputMute] ? 1 : 0);
            // The limiter flags go through the reused local b, using the same 0/1 mapping as the
            // fields above.
            var b = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.PeakLimiterBypass] ? 1 : 0);
            payload.PeakLimiterBypass = b;
            b = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.PeakLimiterDecay] ? 1 : 0);
            payload.PeakLimiterDecay = b;
            b = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.PeakLimiterThres] ? 1 : 0);
            payload.PeakLimiterThres = b;
            b = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterAttack] ? 1 : 0);
            payload.RMSLimiterAttack = b;
            b = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterRelease] ? 1 : 0);
            payload.RMSLimiterRelease = b;
            b = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterThres] ? 1 : 0);
            payload.RMSLimiterThres = b;
            b = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.RMSLimiterBypass] ? 1 : 0);
            payload.RMSLimiterBypass = b;
            payload.XoverHfreq = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverHfreq] ? 1 : 0);
            payload.XoverHTypeSlope = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverHTypeSlope] ? 1 : 0);
            payload.XoverLfreq = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLfreq] ? 1 : 0);
            payload.XoverLTypeSlope = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLTypeSlope] ? 1 : 0);
            // All three DEQ fields take the single DEQParamer flag, so they are always equal.
            payload.Deq1 = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.DEQParamer] ? 1 : 0);
            payload.Deq2 = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.DEQParamer] ? 1 : 0);
            payload.Deq3 = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.DEQParamer] ? 1 : 0);
            payload.DeqFormat = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.DEQFormat] ? 1 : 0);
            // The XoverLimt* and XoverLink/XoverMixer flags fill the Crossover* fields of the
            // payload.
            payload.CrossoverLow= Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLimtLow] ? 1 : 0);
            payload.CrossoverMid = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLimtMid] ? 1 : 0);
            payload.CrossoverHigh = Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLimtHigh] ? 1 : 0);
            payload.CrossoverLink= Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverLink] ? 1 : 0);
            payload.CrossoverMixer= Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverMixer] ? 1 : 0);
            payload.XoverBypass= Convert.ToByte(parameter.ParamterList[HelpParamter.CopyParameter.LinkParamterTye.XoverBypass] ? 1 : 0);

            // The serialized struct is sent with its full length as the valid length.
            // AddDataToQueue copies it into a 57-byte buffer, so it must not be longer than 57
            // bytes.
            var payloads = Tiger.bas.Core.DataPack.ToBytes(payload);
            SendData(msg_cmd_type.copy_channel_parma_cmd,payloads, Convert.ToUInt16(payloads.Length));
        }
        #region 设备数据

        /// <summary>
        /// Gate for every outgoing command: it decides whether a command is queued or silently
        /// discarded. Nothing is buffered for later, so a dropped command is lost.
        /// </summary>
        private void SendData(msg_cmd_type msg_Cmd_,byte[] payload,ushort vaildPackLenth)
        {     
            // A login command always passes, because it is sent before the device is online and
            // ignores the suppression flags.
            if (msg_Cmd_ != msg_cmd_type.user_login_cmd)
            {
                if (!IsOnline)
                    return;
                // Other commands are dropped while per-field sending is suppressed (as during
                // CopyParameter) or while a factory reset is flagged.
                if (!IsSendToDevice || AddDeviceParameter.IsResetFactory)
                    return;
            }
            AddDataToQueue(msg_Cmd_, payload,vaildPackLenth);
        }
        /// <summary>
        /// Frames one command into a data_packet, adds a CRC16 and queues it for DeviceIP over the
        /// current transport.
        /// </summary>
        private void AddDataToQueue(msg_cmd_type msg_Cmd_, byte[] payload, ushort vaildPackLenth)
        {
            // A login clears the shared send list, so commands still pending from before the login
            // are discarded rather than sent after it.
            if (msg_Cmd_ == msg_cmd_type.user_login_cmd)
            {
                NetData.DevManager._sendMsgList.Clear();
            }
            // Every queued command resets HeartCount to 0.
            HeartCount = 0;
            // Logs the command and the milliseconds since the previous queued command. For
            // example, a command queued 120 ms after the last one prints about 120.
            Console.WriteLine("msg_Cmd_===={0},t==========={1}", msg_Cmd_, (DateTime.Now- _lastTime).TotalMilliseconds);
            _lastTime = DateTime.Now;

            // The command is recorded through SetLastCmd before it is framed.
            SetLastCmd(msg_Cmd_, payload);
            // The transport choice sets both the head byte and the send path passed to DevManager.
            bool IsUdp = ConnectFormat == ConnectFormat.UDP;
            data_packet objPayload = new data_packet(0);
            // The head byte is 0x55 for UDP and 0x44 for any other connection format.
            objPayload.head =Convert.ToByte( IsUdp? 0x55 : 0x44);
            objPayload.cmd_type = Convert.ToUInt16(msg_Cmd_);
            // packet_length carries the caller's valid byte count, not the padded buffer size.
            objPayload.packet_length = vaildPackLenth;
         
            // The payload field is always 57 bytes. A 40-byte payload leaves bytes 40–56 as zero.
            // ConstrainedCopy throws for a payload longer than 57 bytes, and in that case nothing
            // is queued.
            objPayload.payload = new byte[57];
            Array.ConstrainedCopy(payload, 0, objPayload.payload, 0, payload.Length);
         
       
            // The packet is serialized twice. This first pass exists only to compute the checksum,
            // so the value of crc16 at this point does not matter.
            byte[] datas = Tiger.bas.Core.DataPack.ToBytes(objPayload);
            // The CRC covers every byte except the last two, which are where the serialized crc16
            // goes. For example, a 64-byte packet is checksummed over its first 62 bytes.
            byte[] datacrc16 = new byte[datas.Length - 2];
            Array.ConstrainedCopy(datas, 0, datacrc16, 0, datacrc16.Length);
            objPayload.crc16 = Tiger.bas.Core.DataPack.CalCRC16(datacrc16, Convert.ToUInt16(datacrc16.Length));
            // The second serialization produces the final bytes, with the computed CRC in place.
            byte[] data = Tiger.bas.Core.DataPack.ToBytes(objPayload);
            // The framed bytes are handed to DevManager's send list along with the target address
            // and the UDP flag.
            NetData.DevManager.AddDataToSendList(DeviceIP, data, IsUdp);
        }

        #endregion



    }
}
