/*
 * Builds the device's editable parameter model for four channels and turns later edits into
 * network commands. InitConfigData creates the mix matrix and, for each channel, nine view-data
 * objects; it tags every parameter with its channel number as Index and subscribes change handlers
 * before appending the objects to the per-channel lists. Each handler shown here does nothing
 * while IsFileSend is set. Otherwise it picks which channel's data to read from the link flags,
 * copies that channel's values into a protocol payload, serializes it with DataPack.ToBytes and
 * passes it to SendData with a command type. The remaining methods send disconnect, lock and
 * password commands and clear all channel links.
 */
using System;
using Tiger.bas.Core;
using Tiger.bas.NetData;
using WpfApp.NetData;

namespace WpfApp.View.ViewDataModel
{
    public partial class MainViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 初始化配置信息
        /// </summary>
        public void InitConfigData()
        {
           
            // A fresh SignGenData object is created on every call, and its ValueChanged event is
            // routed to SignGenData_ValueChanged.
            SignGenData = new Configuration.SignGenData();
            SignGenData.ValueChanged += SignGenData_ValueChanged;
            // The mix matrix is 4×4, indexed [k, j] with k from the outer loop. Only the diagonal
            // starts true, so each k is mixed only to the j with the same number. For example,
            // [2,2] is true and [2,0] is false. The input_routeMode array is not created here,
            // only filled, so it must already exist with at least four slots.
            configViewData.MixValue = new NotifyValue<bool>[4, 4];
            for (int k = 0; k < 4; k++)
            {
                //通道通道为1对1
                configViewData.input_routeMode[k] = new NotifyValue<byte>();
                // Each route mode starts at 0x00 before its handler is attached.
                configViewData.input_routeMode[k].Value = 0x00;
                // The handler is attached after the initial value is written, so setting up the
                // defaults does not call ConfigViewData_PropertyChanged.
                configViewData.input_routeMode[k].PropertyChanged += ConfigViewData_PropertyChanged;
                for (int j = 0; j < 4; j++)
                {
                    configViewData.MixValue[k, j] = new NotifyValue<bool>();
                    // These four branches together amount to k == j: they set true on the diagonal
                    // and false elsewhere.
                    if (k == 0 && j == 0)
                    {
                        configViewData.MixValue[k, j].Value = true;
                    }
                    else if (k == 1 && j == 1)
                    {
                        configViewData.MixValue[k, j].Value = true;
                    }
                    else if (k == 2 && j == 2)
                    {
                        configViewData.MixValue[k, j].Value = true;
                    }
                    else if (k == 3 && j == 3)
                    {
                        configViewData.MixValue[k, j].Value = true;
                    }
                    else
                        configViewData.MixValue[k, j].Value = false;

                    // As with the route modes, the subscription comes after the default is set, so
                    // the starting matrix is not reported as a change.
                    configViewData.MixValue[k, j].PropertyChanged += ConfigViewData_PropertyChanged;
                }
            }

            // There is one pass per channel, 0 to 3. Each pass builds every per-channel view
            // object and appends it to its list at the end of the pass.
            for (int i = 0; i < 4; i++)
            {
                // InitParam runs before any Index is assigned. If it creates the parameter
                // objects, assigning Index or subscribing before it would be lost when those
                // objects are replaced.
                WpfApp.View.SimpleView.InputViewData inputViewData = new WpfApp.View.SimpleView.InputViewData();
                inputViewData.ChanNumber = i;
                inputViewData.InitParam();
                // Index records which channel a parameter belongs to. The send handlers compare
                // the sender's Index with the currently shown channel to decide whose data to
                // send.
                inputViewData.ChanGain.Index = (i);
                inputViewData.Invert.Index = (i);
                inputViewData.Mute.Index = (i);
                inputViewData.Clip.Index = (i);
                inputViewData.MeterValue.Index = (i);
                inputViewData.CompState.Index = (i);
                // Gain, mute and phase invert of the input share one handler with the delay values
                // and the output gain, mute and invert.
                inputViewData.ChanGain.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;
                inputViewData.Mute.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;
                inputViewData.Invert.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;

                // The input delay object is initialised by its own initParam before its
                // microsecond value gets an Index and a handler.
                WpfApp.View.SimpleView.InDelayViewData inDelayViewData = new View.SimpleView.InDelayViewData();
                inDelayViewData.ChanNumber = i;
                inDelayViewData.initParam();
                inDelayViewData.DelayParam.USec.Index = (i);
                inDelayViewData.DelayParam.USec.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;

                // The crossover object needs three initialisations before its parameters are
                // touched: initDelayParam, XoverParam.InitParam and LimParam.InitParam.
                WpfApp.View.SimpleView.XoverViewData xoverViewData = new WpfApp.View.SimpleView.XoverViewData();
                xoverViewData.ChanNumber = i;
                xoverViewData.initDelayParam();
                xoverViewData.XoverParam.InitParam();
                xoverViewData.LimParam.InitParam();
                //Initialize the delay value for the fast link
                xoverViewData.DelayParam.USec.Index = (i);
                //Initialize IIR Parameter
                xoverViewData.XoverParam.Fir_Latency_ByPass.Index = (i);
                xoverViewData.XoverParam.Fir_Latency.Index = (i);
                xoverViewData.XoverParam.Fir_ByPass.Index = (i);
                xoverViewData.XoverParam.ByPass.Index = (i);
                // Both corners, high and low, get the same four fields indexed: frequency, bypass,
                // filter type and order.
                xoverViewData.XoverParam.HighCorner.Freq.Index = (i);
                xoverViewData.XoverParam.HighCorner.ByPass.Index = (i);
                xoverViewData.XoverParam.HighCorner.FType.Index = (i);
                xoverViewData.XoverParam.HighCorner.FOrder.Index = (i);
                xoverViewData.XoverParam.LowCorner.Freq.Index = (i);
                xoverViewData.XoverParam.LowCorner.ByPass.Index = (i);
                xoverViewData.XoverParam.LowCorner.FType.Index = (i);
                xoverViewData.XoverParam.LowCorner.FOrder.Index = (i);

                //Init Limit Parameter
                xoverViewData.LimParam.LThresHold.Index = (i);
                // The limiter fields that get an Index here are not exactly the set subscribed
                // further down. LDecay is indexed, and LRelease is subscribed.
                xoverViewData.LimParam.LDecay.Index = (i);
                xoverViewData.LimParam.RMSAttack.Index = (i);
                xoverViewData.LimParam.RMSRelease.Index = (i);
                xoverViewData.LimParam.RMSThresHold.Index = (i);
                xoverViewData.LimParam.Bypass.Index = (i);
                xoverViewData.LimParam.RMSBypass.Index = (i);


               //事件绑定
                xoverViewData.DelayParam.USec.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;

                // Bypass and all eight corner fields go to Xover_PropertyChanged. The FIR fields
                // use a separate handler.
                xoverViewData.XoverParam.ByPass.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.HighCorner.Freq.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.HighCorner.ByPass.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.HighCorner.FType.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.HighCorner.FOrder.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.LowCorner.ByPass.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.LowCorner.FType.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.LowCorner.FOrder.PropertyChanged += Xover_PropertyChanged;
                xoverViewData.XoverParam.LowCorner.Freq.PropertyChanged += Xover_PropertyChanged;

                // All seven limiter fields subscribed here share one handler, whether they belong
                // to the peak stage or the RMS stage.
                xoverViewData.LimParam.LThresHold.PropertyChanged += Limiter_Bypass_thres_release_PropertyChanged;
                xoverViewData.LimParam.LRelease.PropertyChanged += Limiter_Bypass_thres_release_PropertyChanged;
                xoverViewData.LimParam.RMSAttack.PropertyChanged += Limiter_Bypass_thres_release_PropertyChanged;
                xoverViewData.LimParam.RMSRelease.PropertyChanged += Limiter_Bypass_thres_release_PropertyChanged;
                xoverViewData.LimParam.RMSThresHold.PropertyChanged += Limiter_Bypass_thres_release_PropertyChanged;
                xoverViewData.LimParam.Bypass.PropertyChanged += Limiter_Bypass_thres_release_PropertyChanged;
                xoverViewData.LimParam.RMSBypass.PropertyChanged += Limiter_Bypass_thres_release_PropertyChanged;

           

                // FIR latency, FIR bypass and the combined latency-bypass flag all share
                // Fir_ByPass_PropertyChanged.
                xoverViewData.XoverParam.Fir_Latency.PropertyChanged += Fir_ByPass_PropertyChanged;
                xoverViewData.XoverParam.Fir_ByPass.PropertyChanged += Fir_ByPass_PropertyChanged;
                xoverViewData.XoverParam.Fir_Latency_ByPass.PropertyChanged += Fir_ByPass_PropertyChanged;

                // The input parametric EQ is set up in this order: InitParam, Index on ByPassAll,
                // then InitFilter to populate EQFilter. The per-filter loop below reads
                // EQFilter.Count, so it only covers filters that exist once InitFilter has run.
                WpfApp.View.SimpleView.INPEQViewData inpeqViewData = new WpfApp.View.SimpleView.INPEQViewData();
                inpeqViewData.ChanNumber = i;
                inpeqViewData.EqParam.InitParam();
                inpeqViewData.EqParam.ByPassAll.Index = (i);
                HelpParamter.AddDeviceParameter.InitFilter(inpeqViewData.EqParam.EQFilter);
                // ByPassAll is set to true before its handler is attached, so every input EQ
                // starts bypassed without sending a command.
                inpeqViewData.EqParam.ByPassAll.Value = true;
                inpeqViewData.EqParam.ByPassAll.PropertyChanged += INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                inpeqViewData.EqParam.FlattenAll.PropertyChanged += INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;

                // Every filter band gets the channel Index on all six fields. Freq has its own
                // handler, and the other five share the generic input-EQ handler.
                for (int j = 0; j < inpeqViewData.EqParam.EQFilter.Count; j++)
                {
                    inpeqViewData.EqParam.EQFilter[j].Freq.Index = (i);
                    inpeqViewData.EqParam.EQFilter[j].Gain.Index = (i);
                    inpeqViewData.EqParam.EQFilter[j].QValue.Index = (i);
                    inpeqViewData.EqParam.EQFilter[j].SubType.Index = (i);
                    inpeqViewData.EqParam.EQFilter[j].Q_Value.Index = (i);
                    inpeqViewData.EqParam.EQFilter[j].ByPass.Index = (i);

                    inpeqViewData.EqParam.EQFilter[j].Freq.PropertyChanged += INPEQ_Freq_PropertyChanged;
                    inpeqViewData.EqParam.EQFilter[j].Gain.PropertyChanged += INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    inpeqViewData.EqParam.EQFilter[j].QValue.PropertyChanged += INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    inpeqViewData.EqParam.EQFilter[j].SubType.PropertyChanged += INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    inpeqViewData.EqParam.EQFilter[j].Q_Value.PropertyChanged += INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    inpeqViewData.EqParam.EQFilter[j].ByPass.PropertyChanged += INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                }


                // The output EQ mirrors the input EQ, with two differences. It sets MaxSection to
                // 10 before InitParam, and it runs InitFilter before indexing ByPassAll. The input
                // EQ above leaves MaxSection untouched.
                WpfApp.View.SimpleView.EqViewData eqViewData = new WpfApp.View.SimpleView.EqViewData();
                eqViewData.ChanNumber = i;
                eqViewData.EqParam.MaxSection = 10;
                eqViewData.EqParam.InitParam();
                HelpParamter.AddDeviceParameter.InitFilter(eqViewData.EqParam.EQFilter);
                eqViewData.EqParam.ByPassAll.Index = (i);
                // The output EQ also starts fully bypassed, again set before its handler is
                // attached.
                eqViewData.EqParam.ByPassAll.Value = true;

                eqViewData.EqParam.ByPassAll.PropertyChanged += OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                eqViewData.EqParam.FlattenAll.PropertyChanged += OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                for (int j = 0; j < eqViewData.EqParam.EQFilter.Count; j++)
                {
                    eqViewData.EqParam.EQFilter[j].Freq.Index = (i);
                    eqViewData.EqParam.EQFilter[j].Gain.Index = (i);
                    eqViewData.EqParam.EQFilter[j].QValue.Index = (i);
                    eqViewData.EqParam.EQFilter[j].SubType.Index = (i);
                    eqViewData.EqParam.EQFilter[j].Q_Value.Index = (i);
                    eqViewData.EqParam.EQFilter[j].ByPass.Index = (i);

                    eqViewData.EqParam.EQFilter[j].Freq.PropertyChanged += OUTPEQ_Freq_PropertyChanged;
                    eqViewData.EqParam.EQFilter[j].Gain.PropertyChanged += OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    eqViewData.EqParam.EQFilter[j].QValue.PropertyChanged += OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    eqViewData.EqParam.EQFilter[j].SubType.PropertyChanged += OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    eqViewData.EqParam.EQFilter[j].Q_Value.PropertyChanged += OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                    eqViewData.EqParam.EQFilter[j].ByPass.PropertyChanged += OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged;
                }


                // Output PeakLimit and RMSLimit receive an Index but no handler here, so changing
                // them triggers none of the sends in this file. The same is true of MeterValue and
                // Clip on both input and output.
                WpfApp.View.SimpleView.OutputViewData outputViewData = new WpfApp.View.SimpleView.OutputViewData();
                outputViewData.ChanNumber = i;
                outputViewData.InitParam();
                outputViewData.ChanGain.Index = (i);
                outputViewData.Mute.Index = (i);

                outputViewData.Invert_disable.Index = (i);
                outputViewData.MeterValue.Index = (i);
                outputViewData.Clip.Index = (i);
                outputViewData.PeakLimit.Index = (i);
                outputViewData.RMSLimit.Index = (i);


                outputViewData.ChanGain.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;
                outputViewData.Mute.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;
                outputViewData.Invert_disable.PropertyChanged += Mute_gain_phase_delay_PropertyChanged;

                // All five compressor fields (threshold, decay, ratio, attack and bypass) are
                // indexed and routed to one compressor handler.
                WpfApp.View.SimpleView.CompressViewData compressViewData = new WpfApp.View.SimpleView.CompressViewData();
                compressViewData.ChanNumber = i;
                compressViewData.ComParam.InitParam();
                compressViewData.ComParam.CThresHold.Index = (i);
                compressViewData.ComParam.CDecay.Index = (i);
                compressViewData.ComParam.CRatio.Index = (i);
                compressViewData.ComParam.CAttack.Index = (i);
                compressViewData.ComParam.Bypass.Index = (i);
                compressViewData.ComParam.CThresHold.PropertyChanged += Comp_thres_release_ratio_bypass_decay_PropertyChanged;
                compressViewData.ComParam.CDecay.PropertyChanged += Comp_thres_release_ratio_bypass_decay_PropertyChanged;
                compressViewData.ComParam.CRatio.PropertyChanged += Comp_thres_release_ratio_bypass_decay_PropertyChanged;
                compressViewData.ComParam.CAttack.PropertyChanged += Comp_thres_release_ratio_bypass_decay_PropertyChanged;
                compressViewData.ComParam.Bypass.PropertyChanged += Comp_thres_release_ratio_bypass_decay_PropertyChanged;

                // For the dynamic EQ, Section and every band field except MixerGain go to
                // DEQ3View_PropertyChanged, which sends the full dynamic-EQ payload. MixerGain
                // goes to a separate handler that sends only mixer gains. Both handlers read bands
                // 0 to 2, so dEQFilter must hold at least three entries.
                WpfApp.View.SimpleView.InDEQ3ViewData inDEQ3ViewData = new WpfApp.View.SimpleView.InDEQ3ViewData();
                inDEQ3ViewData.ChanNumber = i;
                inDEQ3ViewData.DeqParam.InitParam();
                inDEQ3ViewData.DeqParam.Section.Index = (i);
                inDEQ3ViewData.DeqParam.Section.PropertyChanged += DEQ3View_PropertyChanged;
                for (int j = 0; j < inDEQ3ViewData.DeqParam.dEQFilter.Count; j++)
                {
                    inDEQ3ViewData.DeqParam.dEQFilter[j].MixerGain.PropertyChanged += DEQ3View_MixerGain_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Freq.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Max_Effect.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].QValue.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Filter.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].ByPass.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Mode.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Threshold.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Ratio.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Attack.PropertyChanged += DEQ3View_PropertyChanged;
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Release.PropertyChanged += DEQ3View_PropertyChanged;
                    // Within each band, Index is assigned after the handlers are attached. That is
                    // harmless because no value changes in between.
                    inDEQ3ViewData.DeqParam.dEQFilter[j].MixerGain.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Freq.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Max_Effect.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].QValue.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Filter.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].ByPass.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Mode.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Threshold.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Ratio.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Attack.Index = (i);
                    inDEQ3ViewData.DeqParam.dEQFilter[j].Release.Index = (i);
                }

                // The crossover-limiter object has a high/low crossover pair, a mid crossover pair
                // and two link-enable flags. All of them report through
                // XoverLimtData_Xover_PropertyChanged, which rebuilds and sends the whole
                // crossover command.
                WpfApp.View.SimpleView.XoverLimtData xoverLimtData = new View.SimpleView.XoverLimtData();
                xoverLimtData.ChanNumber = i;
                xoverLimtData.InitParam();
                xoverLimtData.HighLowXover.HighCorner.Freq.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.HighLowXover.HighCorner.FType.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.HighLowXover.HighCorner.FOrder.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.HighLowXover.HighCorner.ByPass.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.HighLowXover.LowCorner.ByPass.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.HighLowXover.LowCorner.Freq.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.HighLowXover.LowCorner.FType.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.HighLowXover.LowCorner.FOrder.PropertyChanged += XoverLimtData_Xover_PropertyChanged;

                xoverLimtData.LowMidLinkEnable.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidHighLinkEnable.PropertyChanged += XoverLimtData_Xover_PropertyChanged;

                xoverLimtData.MidXover.HighCorner.Freq.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidXover.HighCorner.FType.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidXover.HighCorner.FOrder.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidXover.HighCorner.ByPass.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidXover.LowCorner.ByPass.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidXover.LowCorner.Freq.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidXover.LowCorner.FType.PropertyChanged += XoverLimtData_Xover_PropertyChanged;
                xoverLimtData.MidXover.LowCorner.FOrder.PropertyChanged += XoverLimtData_Xover_PropertyChanged;

                // The count of three is fixed rather than read from the collections, so
                // MixerGains, PeakLimts and RmsLimts must each have at least three entries.
                for (int j = 0; j < 3; j++)
                {
                    xoverLimtData.MixerGains[j].PropertyChanged += XoverLimtData_MixerGain_PropertyChanged;

                    xoverLimtData.PeakLimts[j].Bypass.PropertyChanged += XoverLimtData_Lmt_PropertyChanged;
                    xoverLimtData.PeakLimts[j].LRelease.PropertyChanged += XoverLimtData_Lmt_PropertyChanged;
                    xoverLimtData.PeakLimts[j].LThresHold.PropertyChanged += XoverLimtData_Lmt_PropertyChanged;

                    xoverLimtData.RmsLimts[j].RMSBypass.PropertyChanged += XoverLimtData_Lmt_PropertyChanged;
                    xoverLimtData.RmsLimts[j].RMSRelease.PropertyChanged += XoverLimtData_Lmt_PropertyChanged;
                    xoverLimtData.RmsLimts[j].RMSAttack.PropertyChanged += XoverLimtData_Lmt_PropertyChanged;
                    xoverLimtData.RmsLimts[j].RMSThresHold.PropertyChanged += XoverLimtData_Lmt_PropertyChanged;
                }

                // The objects are appended in channel order, so list position i holds channel i
                // while the lists start empty. The handlers rely on this when they index a list by
                // a channel number.
                inputViewDatas.Add(inputViewData);
                InDelayViewDatas.Add(inDelayViewData);
                XoverViewDatas.Add(xoverViewData);
                INPEQViewDatas.Add(inpeqViewData);
                EqViewDatas.Add(eqViewData);
                OutputViewDatas.Add(outputViewData);
                CompressViewDatas.Add(compressViewData);
                InDEQ3ViewDatas.Add(inDEQ3ViewData);
                XoverLimtDatas.Add(xoverLimtData);
            }
        }

        /// <summary>
        /// Sends the three crossover mixer gains of one output channel as a single
        /// crossover_mixer_cmd.
        /// </summary>
        private void XoverLimtData_MixerGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // While IsFileSend is true, the handler returns before reading anything, so changes
            // made during that time produce no command.
            if (IsFileSend)
                return;
            INotifyValue notifyValue = (INotifyValue)sender;
            // IsLink is true only if the shown channel and the sender's channel are both linked on
            // the output side and are different channels. For example, with CurrXoverLmtChnIndex
            // 0, sender Index 2 and outputLink[0] and outputLink[2] both true, channel 2's data is
            // sent. If outputLink[2] is false, channel 0's data is sent instead.
            bool IsLink = LinkParameter.outputLink[CurrXoverLmtChnIndex] && CurrXoverLmtChnIndex != notifyValue.Index && LinkParameter.outputLink[notifyValue.Index];
            WpfApp.View.SimpleView.XoverLimtData xoverViewData = XoverLimtDatas[IsLink ? notifyValue.Index : CurrXoverLmtChnIndex];
            NetData.Protocal.crossover_mixer_cmd_payload xoverMixer = new NetData.Protocal.crossover_mixer_cmd_payload(0);
            // The channel byte comes from the chosen object's ChanNumber, not from the sender. In
            // a linked case, this is what makes the command target the linked channel.
            xoverMixer.channel = (byte)xoverViewData.ChanNumber;
            // All three gains are copied every time, so one edit resends the complete mixer state
            // for that channel.
            for (int j = 0; j < 3; j++)
            {
                xoverMixer.mixer_gain[j] = xoverViewData.MixerGains[j].Value;
            }
            byte[] data = DataPack.ToBytes(xoverMixer);
            // Convert.ToUInt16 throws OverflowException if the serialized payload is longer than
            // 65535 bytes.
            SendData(NetData.Protocal.msg_cmd_type.crossover_mixer_cmd, data, Convert.ToUInt16(data.Length));
        }

        /// <summary>
        /// Sends the peak and RMS limiter settings of all three bands of one output channel as one
        /// crossover_limiter_cmd. It uses the same IsFileSend guard and output-link channel choice
        /// as the mixer handler.
        /// </summary>
        private void XoverLimtData_Lmt_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsFileSend)
                return;
            INotifyValue notifyValue = (INotifyValue)sender;
            bool IsLink = LinkParameter.outputLink[CurrXoverLmtChnIndex] && CurrXoverLmtChnIndex != notifyValue.Index && LinkParameter.outputLink[notifyValue.Index];
            WpfApp.View.SimpleView.XoverLimtData xoverViewData = XoverLimtDatas[IsLink ? notifyValue.Index : CurrXoverLmtChnIndex];
            NetData.Protocal.crossover_limiter_cmd_payload xoverLimiter = new NetData.Protocal.crossover_limiter_cmd_payload(0);
            xoverLimiter.channel = (byte)xoverViewData.ChanNumber;
            for (int j = 0; j < 3; j++)
            {
                // RMS attack, release and threshold are narrowed with explicit casts to the
                // payload's integer field types. Bypass flags are sent as 1 when bypassed and 0
                // otherwise.
                xoverLimiter.rms_attack[j] = (ushort)xoverViewData.RmsLimts[j].RMSAttack.Value;
                xoverLimiter.rms_bypass[j] = Convert.ToByte(xoverViewData.RmsLimts[j].RMSBypass.Value ? 1 : 0);
                xoverLimiter.rms_release[j] = (ushort)xoverViewData.RmsLimts[j].RMSRelease.Value;
                xoverLimiter.rms_threshold[j] = (short)xoverViewData.RmsLimts[j].RMSThresHold.Value;
               
                // Peak threshold and release are copied without a cast, so their view values
                // already match the payload field types.
                xoverLimiter.peak_threshold[j] = xoverViewData.PeakLimts[j].LThresHold.Value;
                xoverLimiter.peak_release[j] = xoverViewData.PeakLimts[j].LRelease.Value;
                xoverLimiter.peak_bypass[j] = Convert.ToByte(xoverViewData.PeakLimts[j].Bypass.Value ? 1 : 0);
            }
            byte[] data = DataPack.ToBytes(xoverLimiter);
            SendData(NetData.Protocal.msg_cmd_type.crossover_limiter_cmd, data, Convert.ToUInt16(data.Length));
        }

        /// <summary>
        /// Rebuilds the whole crossover payload of the chosen output channel through
        /// GetXoverLmtXoverStruck and sends it as crossover_eq_cmd, whichever single field changed.
        /// </summary>
        private void XoverLimtData_Xover_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsFileSend)
                return;
            INotifyValue notifyValue = (INotifyValue)sender;
            bool IsLink = LinkParameter.outputLink[CurrXoverLmtChnIndex] && CurrXoverLmtChnIndex != notifyValue.Index && LinkParameter.outputLink[notifyValue.Index];
            WpfApp.View.SimpleView.XoverLimtData xoverViewData = XoverLimtDatas[IsLink ? notifyValue.Index : CurrXoverLmtChnIndex];
            WpfApp.NetData.Protocal.crossover_eq_cmd_payload xover = GetXoverLmtXoverStruck(xoverViewData);
            byte[] data = DataPack.ToBytes(xover);
            SendData(NetData.Protocal.msg_cmd_type.crossover_eq_cmd, data, Convert.ToUInt16(data.Length));
        }
        /// <summary>
        /// Sends the three parallel mixer gains of one input channel's dynamic EQ as
        /// deq_parallel_mixer_cmd.
        /// </summary>
        private void DEQ3View_MixerGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsFileSend)
                return;
            INotifyValue notifyValue = (INotifyValue)sender;
            // Channel choice follows the same rule as the crossover handlers but uses the input
            // link flags and CurrDEQChnIndex. For example, with current channel 1 and sender 3
            // both linked, InDEQ3ViewDatas[3] is sent.
            bool IsLink = LinkParameter.inputLink[CurrDEQChnIndex] && CurrDEQChnIndex != notifyValue.Index && LinkParameter.inputLink[notifyValue.Index];
            WpfApp.View.SimpleView.InDEQ3ViewData viewData = InDEQ3ViewDatas[IsLink ? notifyValue.Index : CurrDEQChnIndex];

            NetData.Protocal.deq_parallel_mixer_cmd_payload cmd_Payload = new NetData.Protocal.deq_parallel_mixer_cmd_payload(0);
            cmd_Payload.channel = (byte)viewData.ChanNumber;
            for (int i = 0; i < 3; i++)
            {
                cmd_Payload.mixer_gain[i] = viewData.DeqParam.dEQFilter[i].MixerGain.Value;
            }
            byte[] por = DataPack.ToBytes(cmd_Payload);

            SendData(NetData.Protocal.msg_cmd_type.deq_parallel_mixer_cmd, por, Convert.ToUInt16(por.Length));
        }

        /// <summary>
        /// Sends the complete three-band dynamic EQ of one input channel as dynamic_eq_cmd,
        /// whichever band field or Section changed.
        /// </summary>
        private void DEQ3View_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsFileSend)
                return;
            INotifyValue notifyValue = (INotifyValue)sender;
            bool IsLink = LinkParameter.inputLink[CurrDEQChnIndex] && CurrDEQChnIndex != notifyValue.Index && LinkParameter.inputLink[notifyValue.Index];
            WpfApp.View.SimpleView.InDEQ3ViewData viewData = InDEQ3ViewDatas[IsLink ? notifyValue.Index : CurrDEQChnIndex];
            WpfApp.NetData.Protocal.dynamic_eq_cmd_payload dynamic_Eq_ = new NetData.Protocal.dynamic_eq_cmd_payload(0);
            dynamic_Eq_.channel = (byte)viewData.ChanNumber;
            // The format byte sent to the device is taken from the Section value.
            dynamic_Eq_.deq_format = viewData.DeqParam.Section.Value;
            for (int i = 0; i < 3; i++)
            {
                dynamic_Eq_.attack[i] = (ushort)viewData.DeqParam.dEQFilter[i].Attack.Value;
                // The bypass encoding here is the reverse of the limiter handlers: ByPass true is
                // sent as 0, and false as 1.
                dynamic_Eq_.bypass[i] = (byte)(viewData.DeqParam.dEQFilter[i].ByPass.Value ? 0 : 1);
                dynamic_Eq_.freq[i] = viewData.DeqParam.dEQFilter[i].Freq.Value;
                // Max effect, Q, attack and release are narrowed with explicit casts. Frequency,
                // mode, ratio, threshold and filter type are copied without one.
                dynamic_Eq_.max_effect[i] = (byte)viewData.DeqParam.dEQFilter[i].Max_Effect.Value;
                dynamic_Eq_.mode[i] = viewData.DeqParam.dEQFilter[i].Mode.Value;
                dynamic_Eq_.q_value[i] = (ushort)viewData.DeqParam.dEQFilter[i].QValue.Value;
                dynamic_Eq_.ratio[i] = viewData.DeqParam.dEQFilter[i].Ratio.Value;
                dynamic_Eq_.release[i] = (ushort)viewData.DeqParam.dEQFilter[i].Release.Value;
                dynamic_Eq_.threshold[i] = viewData.DeqParam.dEQFilter[i].Threshold.Value;
                dynamic_Eq_.type[i] = viewData.DeqParam.dEQFilter[i].Filter.Value;
            }
            byte[] por = DataPack.ToBytes(dynamic_Eq_);

            SendData(NetData.Protocal.msg_cmd_type.dynamic_eq_cmd, por, Convert.ToUInt16(por.Length));
        }

        /// <summary>
        /// 断开设备
        /// </summary>
        public void DisconnectDevice()
        {
            // Disconnecting sends a heartbeat request with connect_state set to 1 and only then
            // stops the heartbeat timer. The command goes out before the timer is stopped.
            NetData.Protocal.request_heartbeat_cmd_payload request_Heartbeat_CMD_ = new NetData.Protocal.request_heartbeat_cmd_payload();
            request_Heartbeat_CMD_.connect_state = 1;
            byte[] data = DataPack.ToBytes(request_Heartbeat_CMD_);

            SendData(NetData.Protocal.msg_cmd_type.request_heartbeat_cmd, data, Convert.ToUInt16(data.Length));
            StopHeartTime();
        }

        /// <summary>
        /// 上锁
        /// </summary>
        public void LockedFunc(byte[] data)
        {
            // The caller's bytes are sent unchanged. The same bytes are then parsed back into
            // lock_Fun_Cmd_Payload so that the model keeps the lock state that was sent. For that,
            // they must match the layout of lock_fun_cmd_payload.
            SendData(NetData.Protocal.msg_cmd_type.lock_func_cmd, data, Convert.ToUInt16(data.Length));
            lock_Fun_Cmd_Payload = (WpfApp.NetData.Protocal.lock_fun_cmd_payload)DataPack.ToStruct(data, typeof(WpfApp.NetData.Protocal.lock_fun_cmd_payload));
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public void ModifyPassword(byte[] data)
        {
            // The password bytes are forwarded as given, with no parsing or local copy kept. The
            // caller must supply the complete payload.
            SendData(NetData.Protocal.msg_cmd_type.pwd_modify_cmd, data, Convert.ToUInt16(data.Length));

        }
        /// <summary>
        /// 初始化链接
        /// </summary>
        public void InitLink()
        {
            // The loop count comes from inputLink, but the same index is used on outputLink, so
            // outputLink needs at least as many entries. Every input and output channel ends up
            // unlinked.
            for (int i = 0; i < LinkParameter.inputLink.Count; i++)
            {
                LinkParameter.inputLink[i] = false;
                LinkParameter.outputLink[i] = false;
            }
            // Listeners to LinkHandle are told of the reset with null sender and args. If nothing
            // is subscribed, the ?. operator skips the call.
            LinkHandle?.Invoke(null, null);
        }
    }
}
