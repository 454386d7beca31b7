/*
 * Builds the view-data objects (IViewData) that screens bind to. It reads DSP parameter objects
 * out of a dictionary keyed by module name, such as "InputSource", "Output", "AllMixer" or
 * "AutoMixer", where each key holds a list of BaseParam indexed by channel. A static table maps
 * each view-data type to a private builder delegate of one of three shapes: dictionary only,
 * dictionary plus channel, or dictionary plus channel plus input/output side. The public
 * GetViewData overloads run the builder against the current device's parameters
 * (DevManager.CurrentVertex.DspParamDic), and GetBackUpViewData runs the same builder against
 * ParamResetService.DspParamBackupDic. Several builders remap hardware mixer-matrix indices into
 * the row and column layout their view data uses.
 */
using System;
using System.Collections.Generic;
using Tiger.bas;
using Tiger.bas.Configuration;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using WpfApp.NetData;
using WpfApp.View.SimpleView;

namespace WpfApp.Service
{
    /// <summary>
    /// Every member is static, and the only state they share is the builder table, which the static
    /// constructor fills once.
    /// </summary>
    public class ViewDataService
    {
        /// <summary>
        /// Maps a view-data type to its builder. Values are stored as plain Delegate, so each
        /// lookup must cast to the exact Func shape the builder was registered with; an as cast to
        /// any other shape yields null.
        /// </summary>
        private static readonly Dictionary<Type, Delegate> _viewDataFuncDic;
        /// <summary>
        /// Runs once before the class is first used, so the table is complete before any
        /// GetViewData call. Dictionary.Add throws ArgumentException on a repeated key, so each
        /// view-data type can be registered only once.
        /// </summary>
        static ViewDataService()
        {
            _viewDataFuncDic = new Dictionary<Type, Delegate>();
            // The input and output strips are per-channel but do not depend on side, so they use
            // the (dictionary, channel) shape. They are reached through GetViewData(Type, int) and
            // GetBackUpViewData<T>(int).
            _viewDataFuncDic.Add(typeof(InputViewData), new Func<Dictionary<string, List<BaseParam>>, int, IViewData>(GetInputViewData));
            _viewDataFuncDic.Add(typeof(OutputViewData), new Func<Dictionary<string, List<BaseParam>>, int, IViewData>(GetOutputViewData));
            // The (dictionary, channel, side) shape serves the processing-block views below,
            // through GetViewData(Type, int, EViewType, int) and GetBackUpViewData<T>(int,
            // EViewType). Many of these builders use the side only to choose which list supplies
            // ChannelName.
            _viewDataFuncDic.Add(typeof(InputSourceViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetInputSourceViewData));
            _viewDataFuncDic.Add(typeof(EqViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetEqViewData));
            _viewDataFuncDic.Add(typeof(INPEQViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetINEqViewData));
            _viewDataFuncDic.Add(typeof(ExpanderViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetExpanderViewData));
            _viewDataFuncDic.Add(typeof(CompressViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetCompressViewData));
            _viewDataFuncDic.Add(typeof(AgcViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetAgcViewData));
            _viewDataFuncDic.Add(typeof(XoverViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetXoverViewData));
            _viewDataFuncDic.Add(typeof(DelayViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetDelayViewData));
            _viewDataFuncDic.Add(typeof(LimiterViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetLimiterViewData));
            _viewDataFuncDic.Add(typeof(OutputSensitivityViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetOutputSensitivityViewData));
            _viewDataFuncDic.Add(typeof(GeqViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetGeqViewData));
            _viewDataFuncDic.Add(typeof(InDEQ3ViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetInDEQ3ViewData));
            // The mixer, AEC, Dante and meter views span all channels, so they take the dictionary
            // alone and are reached through GetViewData(Type) and GetBackUpViewData<T>().
            _viewDataFuncDic.Add(typeof(InAfcMixerViewData), new Func<Dictionary<string, List<BaseParam>>, IViewData>(GetInAfcMixerViewData));
            _viewDataFuncDic.Add(typeof(InAnsMixerViewData), new Func<Dictionary<string, List<BaseParam>>, IViewData>(GetInAnsMixerViewData));
            _viewDataFuncDic.Add(typeof(AecViewData), new Func<Dictionary<string, List<BaseParam>>, IViewData>(GetAecViewData));
            _viewDataFuncDic.Add(typeof(AllMixerViewData), new Func<Dictionary<string, List<BaseParam>>, IViewData>(GetAllMixerViewData));
            _viewDataFuncDic.Add(typeof(DanteChnViewData), new Func<Dictionary<string, List<BaseParam>>, IViewData>(GetDanteChnViewData));
            _viewDataFuncDic.Add(typeof(MeterViewData), new Func<Dictionary<string, List<BaseParam>>, IViewData>(GetMeterViewData));
            // Config is registered with the side-aware shape, so it must be fetched through the
            // side-aware overloads even though its builder reads only the channel number and the
            // dictionary.
            _viewDataFuncDic.Add(typeof(ConfigViewData), new Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>(GetConfigViewData));
        }
        /// <summary>
        /// Collects 16 Dante channels. Names come from positions 18..33 of the InputSource and
        /// Output lists, and meter levels from LevelValue positions 16..31 of the "InMeter" and
        /// "OutMeter3" meters. All four arrays are sized BasicConfig.MaxDanteChannelCount, which
        /// must be at least 16 or the loop throws IndexOutOfRangeException; any slots past 15 stay
        /// null.
        /// </summary>
        private static DanteChnViewData GetDanteChnViewData(Dictionary<string, List<BaseParam>> dspParamDic)
        {
            var result = new DanteChnViewData();

            var Inmeter = dspParamDic["InMeter"][0] as Meter;
            var Outmeter = dspParamDic["OutMeter3"][0] as Meter;
            result.DanteInChanName = new NotifyValue<string>[BasicConfig.MaxDanteChannelCount];
            result.DanteOutChanName = new NotifyValue<string>[BasicConfig.MaxDanteChannelCount];
            result.InMeterValues = new NotifyValue<float>[BasicConfig.MaxDanteChannelCount];
            result.OutMeterValues = new NotifyValue<float>[BasicConfig.MaxDanteChannelCount];

            // Worked example: j = 0 reads InputSource[18] and Output[18] for the names but
            // LevelValue[16] for the meters. The name lists and the meters therefore use different
            // offsets (18 versus 16) for the same Dante channel.
            for (int j = 0; j < 16; j++)
            {
                result.DanteInChanName[j] = (dspParamDic["InputSource"][j + 18] as Inputter).Alias;
                result.DanteOutChanName[j] = (dspParamDic["Output"][j + 18] as Outputter).Alias;
                result.InMeterValues[j] = Inmeter.LevelValue[(j + 16)];
                result.OutMeterValues[j] = Outmeter.LevelValue[(j + 16)];
            }

            return result;
        }
        /// <summary>
        /// Copies a fixed 4 by 8 block of the "Mixer" module's MixMatrix into the view, keeping the
        /// [i, j] orientation. MixMatrix must be at least 4 by 8 or the copy throws; chanNumber is
        /// only recorded on the result.
        /// </summary>
        private static ConfigViewData GetConfigViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            var param_mixer = (Mixer)dspParamDic["Mixer"][0];
            var result = new ConfigViewData();
            result.ChanNumber = chanNumber;
            result.MixValue = new NotifyValue<bool>[4, 8];
            for(int i=0;i<4;i++)
            {
                for(int j=0;j<8;j++)
                {
                    result.MixValue[i,j] = param_mixer.MixMatrix[i,j];
                }
            }

            return result;
        }


        /// <summary>
        /// Uses the current device's parameter set. Precondition: t must be registered with the
        /// dictionary-only shape, because the result of the as cast is invoked without a null
        /// check. A type with no entry returns null.
        /// </summary>
        public static IViewData GetViewData(Type t)
        {
            if (_viewDataFuncDic.ContainsKey(t))
            {
                return (_viewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, IViewData>)(DevManager.CurrentVertex.DspParamDic);
            }
            return null;
        }
        /// <summary>
        /// This overload checks the cast result, so a type registered with a different delegate
        /// shape returns null instead of being invoked.
        /// </summary>
        public static IViewData GetViewData(Type t, int ch)
        {
            if (_viewDataFuncDic.ContainsKey(t))
            {
                var func = _viewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, int, IViewData>;

                if (func != null)
                {
                    return func(DevManager.CurrentVertex.DspParamDic, ch);
                }
            }
            return null;
        }

        /// <summary>
        /// Passes ch and inOrOut to a side-aware builder against the current device's parameters. t
        /// must be registered with that shape, because the cast result is invoked directly; a type
        /// with no entry returns null.
        /// </summary>
        public static IViewData GetViewData(Type t, int ch, EViewType inOrOut, int rerver)
        {
            if (_viewDataFuncDic.ContainsKey(t))
            {
                return (_viewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, int, EViewType, IViewData>)(DevManager.CurrentVertex.DspParamDic, ch, inOrOut);
            }
            return null;
        }

        /// <summary>
        /// 从备份的参数集合里获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetBackUpViewData<T>() where T : class,IViewData,new()
        {
            // Runs the same builders as GetViewData, but feeds them
            // ParamResetService.DspParamBackupDic. typeof(T) is the lookup key, so T must be
            // exactly a registered type, not a base type or interface.
            return GetViewData<T>(ParamResetService.DspParamBackupDic);
        }

        /// <summary>
        /// 从备份的参数集合里获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="chanNumber"></param>
        /// <returns></returns>
        public static T GetBackUpViewData<T>(int chanNumber) where T : class,IViewData,new()
        {
            // Runs a per-channel builder against the backup set. Nothing here checks chanNumber,
            // so any range check is left to the builder.
            return GetViewData<T>(ParamResetService.DspParamBackupDic, chanNumber);
        }

        /// <summary>
        /// 从备份的参数集合里获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="chanNumber"></param>
        /// <returns></returns>
        public static T GetBackUpViewData<T>(int chanNumber, EViewType inOrOut) where T : class, IViewData, new()
        {
            // Forwards the channel and side against the backup set through the private side-aware
            // overload.
            return GetViewData<T>(ParamResetService.DspParamBackupDic, chanNumber, inOrOut, 0);
        }

        /// <summary>
        /// 根据传入参数集合，获取viewdata实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dspParamDic"></param>
        /// <returns></returns>
        private static T GetViewData<T>(Dictionary<string, List<BaseParam>> dspParamDic) where T : class, IViewData, new()
        {
            // T must be registered with the dictionary-only shape, since the cast delegate is
            // invoked unchecked. The trailing as T turns a builder result of another type into
            // null.
            var type = typeof(T);
            if (ViewDataService._viewDataFuncDic.ContainsKey(type))
            {
                return (_viewDataFuncDic[type] as Func<Dictionary<string, List<BaseParam>>, IViewData>)(dspParamDic) as T;
            }
            return null;
        }
        /// <summary>
        /// 根据传入参数集合，获取viewdata实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dspParamDic"></param>
        /// <param name="chanNumber"></param>
        /// <returns></returns>
        private static T GetViewData<T>(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber) where T : class, IViewData, new()
        {
            // Same lookup as the dictionary-only version, but for builders registered with the
            // (dictionary, channel) shape.
            var type = typeof(T);
            if (ViewDataService._viewDataFuncDic.ContainsKey(type))
            {
                return (_viewDataFuncDic[type] as Func<Dictionary<string, List<BaseParam>>, int, IViewData>)(dspParamDic, chanNumber) as T;
            }
            return null;
        }
        /// <summary>
        /// 根据传入参数集合，获取viewdata实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dspParamDic"></param>
        /// <param name="chanNumber"></param>
        /// <returns></returns>
        private static T GetViewData<T>(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber,EViewType inOrOut,int rer) where T : class, IViewData, new()
        {
            // Same lookup for builders registered with the (dictionary, channel, side) shape; only
            // channel and side reach the builder.
            var type = typeof(T);
            if (ViewDataService._viewDataFuncDic.ContainsKey(type))
            {
                return (_viewDataFuncDic[type] as Func<Dictionary<string, List<BaseParam>>, int,EViewType, IViewData>)(dspParamDic, chanNumber,inOrOut) as T;
            }
            return null;
        }

        /// <summary>
        /// Looks up a (dictionary, int, int) builder and checks the cast, so any type whose
        /// delegate has a different shape returns null.
        /// </summary>
        public static IViewData GetViewData(Type t,int ch,int och)
        {
            if (_viewDataFuncDic.ContainsKey(t))
            {
                var func = _viewDataFuncDic[t] as Func<Dictionary<string, List<BaseParam>>, int, int, IViewData>;

                if (func != null)
                {
                    return func(DevManager.CurrentVertex.DspParamDic, ch, och);
                }
            }

            return null;
        }

        /// <summary>
        /// Per-channel input strip: reads InputSource[chanNumber] and the chanNumber-th level of
        /// the single "InMeter" meter. There is no range check, so chanNumber must be a valid index
        /// into both the input list and LevelValue.
        /// </summary>
        private static InputViewData GetInputViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber)
        {
            var param = dspParamDic["InputSource"][chanNumber] as Inputter;
            var param_meter = dspParamDic["InMeter"][0] as Meter;
            InputViewData data = new InputViewData()
            {
                MeterValue = param_meter.LevelValue[chanNumber],
                ChanName = param.Alias,
                ChanGain = param.ChanGain,
                Sensitivity = param.Sensitivity,
                DisSensitivity = param.DisSensitivity,
                IsPreMeter = param.IsPre,
                ChanNumber = chanNumber,
                Mute = param.Mute,
                ShowTip = param.ShowTip,
                Phant=param.Phant,
                Invert = param.Invert,
            };
            return data;
        }
        /// <summary>
        /// Output counterpart of the input strip, reading the "Output" list and the "OutMeter3"
        /// meter. It exposes the output's Invert under Invert_disable and adds ValidChanGain, and
        /// it has no Phant or DisSensitivity.
        /// </summary>
        private static OutputViewData GetOutputViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber)
        {
            var param = dspParamDic["Output"][chanNumber] as Outputter;
            var param_meter = dspParamDic["OutMeter3"][0] as Meter;
            OutputViewData data = new OutputViewData()
            {
                MeterValue = param_meter.LevelValue[chanNumber],
                ChanName = param.Alias,
                ChanGain = param.ChanGain,
                Sensitivity = param.Sensitivity,
                IsPreMeter = param.IsPre,
                ChanNumber = chanNumber,
                ValidChanGain = param.ValidChanGain,
                Mute = param.Mute,
                ShowTip = param.ShowTip,
                Invert_disable = param.Invert
            };
            return data;
        }
        private static InputSourceViewData GetInputSourceViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // The cast runs before the channel check, so chanNumber must index InputSource even
            // when the result is the empty view returned below.
            var param_input = (Inputter)dspParamDic["InputSource"][chanNumber];
            // Channels from 16 upward skip the generator and router reads and get a blank
            // InputSourceViewData with default fields.
            if (chanNumber > 15)
            {
                return new InputSourceViewData();
            }
            var param_gen = (GEN)dspParamDic["GEN"][chanNumber];
            // The single "InRouter" router holds per-channel entries in RouterOuterArray. Position
            // chanNumber feeds MeterRefInRouterValue and position chanNumber + MaxChannelCount
            // feeds OutputRefInRouterValue; for example, channel 2 reads entries 2 and 2 +
            // MaxChannelCount.
            var param_router = (Router)dspParamDic["InRouter"][0];
            var param_meter_outer = param_router.RouterOuterArray[chanNumber];
            var param_outputter_outer = param_router.RouterOuterArray[chanNumber + BasicConfig.MaxChannelCount];
            InputSourceViewData data = new InputSourceViewData()
            {
                Invert = param_input.Invert,
                Phant = param_input.Phant,
                Mute = param_input.Mute,
                Sensitivity = param_input.Sensitivity,
                DisSensitivity = param_input.DisSensitivity,
                GLevel = param_gen.SignalGenAttr.Level,
                GFreq = param_gen.SignalGenAttr.Freq,
                GAvail = param_gen.Avail,
                GType = param_gen.SignalGenType,
                MeterRefInRouterValue = param_meter_outer,
                OutputRefInRouterValue = param_outputter_outer,
                ChanNumber = chanNumber,
                ChannelName = param_input.Alias,
            };

            return data;
        }

        private static InDEQ3ViewData GetInDEQ3ViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // A direct cast with no range check, so chanNumber must index "INDEQ3"; the side
            // argument is not consulted.
            var param = (Equalizer_D)dspParamDic["INDEQ3"][chanNumber];
            InDEQ3ViewData data = new InDEQ3ViewData()
            {
                DeqParam = param,
                ChanNumber = chanNumber,
            };
            return data;
        }

        private static INPEQViewData GetINEqViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // Only the input side is served. Output requests, and channels beyond the InputSource
            // list, get an empty INPEQViewData. The guard checks InputSource's length, so "INPEQ8"
            // must be at least as long or the index throws.
            if (inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
            {
                var param = (Equalizer_P)dspParamDic["INPEQ8"][chanNumber];
                INPEQViewData data = new INPEQViewData()
                {
                    EqParam = param,
                    ChanNumber = chanNumber,
                    ChannelName = ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias
                };
                return data;
            }
            return new INPEQViewData();
        }

        private static EqViewData GetEqViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
            {
                // Inputs read the "INPEQ5" list and outputs read "OUTPEQ8". The guard checks only
                // the InputSource or Output length, so these lists must be at least as long. A
                // side other than Ipt or Out falls through to an empty EqViewData.
                var param = inOrOut == EViewType.Ipt ? (Equalizer_P)dspParamDic["INPEQ5"][chanNumber] : (Equalizer_P)dspParamDic["OUTPEQ8"][chanNumber];
                EqViewData data = new EqViewData()
                {
                    EqParam = param,
                    ChanNumber = chanNumber,
                    ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias
                };
                return data;
            }
            return new EqViewData();
        }
        private static GeqViewData GetGeqViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // There are two guards: the 31-band list must hold chanNumber, and so must the name
            // list of the requested side. Both sides read "OUTPEQ31"; the side only chooses which
            // alias becomes ChannelName.
            if (dspParamDic["OUTPEQ31"].Count > chanNumber)
            {
                if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
                {
                    var param = (Equalizer_G)dspParamDic["OUTPEQ31"][chanNumber];
                    GeqViewData data = new GeqViewData()
                    {
                        GEqParam = param,
                        ChanNumber = chanNumber,
                        ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias,
                    };

                    // The crossover at the same channel index is attached without its own length
                    // check, so "XOVER" must have at least as many entries as "OUTPEQ31".
                    data.XoverParam = (XOVER)dspParamDic["XOVER"][chanNumber];

                    // Adds one Filter per GEQ band. All of them use the module's single Bandwidth
                    // as Q and are marked not bypassed, so a 31-entry GEQGain adds 31 filters. The
                    // ByPass initializer sets Value on the Filter's existing ByPass object, and
                    // GeqFilter must already exist after GeqViewData is constructed.
                    for (int i = 0; i < param.GEQGain.Count; i++)
                    {
                        var filter = new Filter
                        {
                            ChnnIndex = chanNumber,
                            Gain = param.GEQGain[i],
                            QValue = param.Bandwidth,
                            ByPass = { Value = false }
                        };
                        data.GeqFilter.Add(filter);
                    }
                    return data;
                }
            }
            return new GeqViewData();
        }
        private static ExpanderViewData GetExpanderViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // This guard pattern is shared by the Expander, Compress, AGC, Delay and Limiter
            // builders. The module's own list must hold chanNumber and so must the requested
            // side's name list; otherwise a default-constructed view data is returned instead of
            // throwing.
            if (dspParamDic["Expander"].Count > chanNumber)
            {
                if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
                {
                    var param = (Expander)dspParamDic["Expander"][chanNumber];
                    ExpanderViewData data = new ExpanderViewData()
                    {
                        ExpParam = param,
                        ChanNumber = chanNumber,
                        ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias
                    };

                    return data;
                }
            }
            return new ExpanderViewData();
        }
        private static CompressViewData GetCompressViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // Uses the same two guards as the expander, with the "Compress" list, and exposes the
            // module as ComParam.
            if (dspParamDic["Compress"].Count > chanNumber)
            {
                if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
                {
                    var param = (Compress)dspParamDic["Compress"][chanNumber];
                    CompressViewData data = new CompressViewData()
                    {
                        ComParam = param,
                        ChanNumber = chanNumber,
                        ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias
                    };

                    return data;
                }
            }
            return new CompressViewData();
        }
        private static AgcViewData GetAgcViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // Uses the same two guards with the "AGC" list, and exposes the module as AgcParam.
            if (dspParamDic["AGC"].Count > chanNumber)
            {
                if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
                {
                    var param = (AGC)dspParamDic["AGC"][chanNumber];
                    AgcViewData data = new AgcViewData()
                    {
                        AgcParam = param,
                        ChanNumber = chanNumber,
                        ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias
                    };

                    return data;
                }
            }
            return new AgcViewData();
        }
        /// <summary>
        /// Flattens the "AllMixer" matrix into a jagged layout of 22 output rows by 26 input
        /// columns for both MixerValues and Gain. It also builds an extension section of three
        /// INAFCMixer columns plus the AutoMixer's per-channel AutoMix flags. MixMatrix and
        /// InputGain are indexed [input, output], so every copy swaps the indices. Matrix inputs
        /// 20, 22 and 24 and outputs 17 and 19 are never read.
        /// </summary>
        private static AllMixerViewData GetAllMixerViewData(Dictionary<string, List<BaseParam>> dspParamDic)
        {
            var result = new AllMixerViewData();
            var param = (Mixer)dspParamDic["AllMixer"][0];
            var InAFCMixer = (Mixer)dspParamDic["INAFCMixer"][0];
            var AutoMixer = (AutoMixer)dspParamDic["AutoMixer"][0];
            // ExtBypass must already be allocated by AllMixerViewData with at least four slots.
            // The first three get fresh false values; only the fourth follows the AutoMixer's
            // bypass.
            result.ExtBypass[0] = new NotifyValue<bool>(false);
            result.ExtBypass[1] = new NotifyValue<bool>(false);
            result.ExtBypass[2] = new NotifyValue<bool>(false);
            result.ExtBypass[3] = AutoMixer.ByPass;
            result.MixerValues = new NotifyValue<bool>[22][];
            result.Gain = new NotifyValue<short>[22][];
            // The three INAFCMixer extension rows hold 18 flags (inputs 0..17, filled partly in
            // the loop and partly at the end). The AutoMix row holds only 16.
            result.ExtMixer = new NotifyValue<bool>[4][];
            result.ExtMixer[0] = new NotifyValue<bool>[18];
            result.ExtMixer[1] = new NotifyValue<bool>[18];
            result.ExtMixer[2] = new NotifyValue<bool>[18];
            result.ExtMixer[3] = new NotifyValue<bool>[16];

            // Each side has 20 names. Positions 0..MaxChannelCount-1 come straight from the lists,
            // and positions 16..19 come from list positions 20..23; for example, name 17 is
            // InputSource[21]. This layout holds only if MaxChannelCount is at most 16: a larger
            // value is partly overwritten by the second loop, and above 20 the first loop throws.
            result.InputChanName = new NotifyValue<string>[20];
            result.OutputChanName = new NotifyValue<string>[20];

            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                result.InputChanName[i] = (dspParamDic["InputSource"][i] as Inputter).Alias;
                result.OutputChanName[i] = (dspParamDic["Output"][i] as Outputter).Alias;
            }

            for (int i = 16; i < 20; i++)
            {
                result.InputChanName[i] = (dspParamDic["InputSource"][i + 4] as Inputter).Alias;
                result.OutputChanName[i] = (dspParamDic["Output"][i + 4] as Outputter).Alias;
            }
            // Rows 0..15 are matrix outputs 0..15. Within each row, columns 0..19 map to matrix
            // inputs 0..19, columns 22..25 to inputs 25..28 (j + 3), column 21 to input 23, and
            // column 20 to input 21. For example, row 4, column 24 reads MixMatrix[27, 4].
            for (int i = 0; i < 16; i++)
            {
                result.MixerValues[i] = new NotifyValue<bool>[26];
                result.Gain[i] = new NotifyValue<short>[26];
                for (int j = 0; j < 20; j++)
                {
                    result.MixerValues[i][j] = param.MixMatrix[j, i];
                    result.Gain[i][j] = param.InputGain[j, i];
                }

                for (int j = 22; j < 26; j++)
                {
                    result.MixerValues[i][j] = param.MixMatrix[j + 3, i];
                    result.Gain[i][j] = param.InputGain[j + 3, i];
                }

                result.MixerValues[i][21] = param.MixMatrix[23, i];
                result.Gain[i][21] = param.InputGain[23, i];
                result.MixerValues[i][20] = param.MixMatrix[21, i];
                result.Gain[i][20] = param.InputGain[21, i];

                // The same loop fills the extension rows for inputs 0..15: INAFCMixer columns 0, 1
                // and 2, and the AutoMix flag of ChanList[i]. ChanList must have at least 16
                // entries.
                result.ExtMixer[0][i] = InAFCMixer.MixMatrix[i, 0];
                result.ExtMixer[1][i] = InAFCMixer.MixMatrix[i, 1];
                result.ExtMixer[2][i] = InAFCMixer.MixMatrix[i, 2];
                result.ExtMixer[3][i] = AutoMixer.ChanList[i].AutoMix;

            }

            // Rows 16 and 17 come from matrix outputs 16 and 18, skipping output 17, and use the
            // same column remapping as rows 0..15.
            result.MixerValues[16] = new NotifyValue<bool>[26];
            result.Gain[16] = new NotifyValue<short>[26];
            int danteOutIndex = 16;

            result.MixerValues[17] = new NotifyValue<bool>[26];
            result.Gain[17] = new NotifyValue<short>[26];
            int danteOutIndex2 = 18;

            for (int j = 0; j < 20; j++)
            {
                result.MixerValues[16][j] = param.MixMatrix[j, danteOutIndex];
                result.Gain[16][j] = param.InputGain[j, danteOutIndex];

                result.MixerValues[17][j] = param.MixMatrix[j, danteOutIndex2];
                result.Gain[17][j] = param.InputGain[j, danteOutIndex2];
            }
            result.MixerValues[16][21] = param.MixMatrix[23, danteOutIndex];
            result.Gain[16][21] = param.InputGain[23, danteOutIndex];

            result.MixerValues[17][21] = param.MixMatrix[23, danteOutIndex2];
            result.Gain[17][21] = param.InputGain[23, danteOutIndex2];

            result.MixerValues[17][20] = param.MixMatrix[21, danteOutIndex2];
            result.Gain[17][20] = param.InputGain[21, danteOutIndex2];

            result.MixerValues[16][20] = param.MixMatrix[21, danteOutIndex];
            result.Gain[16][20] = param.InputGain[21, danteOutIndex];

            for (int j = 22; j < 26; j++)
            {
                result.MixerValues[16][j] = param.MixMatrix[j + 3, danteOutIndex];
                result.Gain[16][j] = param.InputGain[j + 3, danteOutIndex];

                result.MixerValues[17][j] = param.MixMatrix[j + 3, danteOutIndex2];
                result.Gain[17][j] = param.InputGain[j + 3, danteOutIndex2];
            }
            // Rows 18..21 map to matrix outputs 20..23 (k + 2); for example, row 19 reads output
            // 21. The columns use the same remapping as the earlier rows.
            for (int k = 18; k < 22; k++)
            {
                result.MixerValues[k] = new NotifyValue<bool>[26];
                result.Gain[k] = new NotifyValue<short>[26];
                for (int j = 0; j < 20; j++)
                {
                    result.MixerValues[k][j] = param.MixMatrix[j, k + 2];
                    result.Gain[k][j] = param.InputGain[j, k + 2];
                }

                for (int j = 22; j < 26; j++)
                {
                    result.MixerValues[k][j] = param.MixMatrix[j + 3, k + 2];
                    result.Gain[k][j] = param.InputGain[j + 3, k + 2];
                }

                result.MixerValues[k][21] = param.MixMatrix[23, k + 2];
                result.Gain[k][21] = param.InputGain[23, k + 2];

                result.MixerValues[k][20] = param.MixMatrix[21, k + 2];
                result.Gain[k][20] = param.InputGain[21, k + 2];
            }
            // INAFCMixer inputs 16 and 17 complete the three 18-wide extension rows; the AutoMix
            // row stops at 16 entries.
            result.ExtMixer[0][16] = InAFCMixer.MixMatrix[16, 0];
            result.ExtMixer[1][16] = InAFCMixer.MixMatrix[16, 1];
            result.ExtMixer[2][16] = InAFCMixer.MixMatrix[16, 2];

            result.ExtMixer[0][17] = InAFCMixer.MixMatrix[17, 0];
            result.ExtMixer[1][17] = InAFCMixer.MixMatrix[17, 1];
            result.ExtMixer[2][17] = InAFCMixer.MixMatrix[17, 2];
            return result;
        }
        /// <summary>
        /// Builds the sensitivity view for one output and adds TelValues, the Tel flag of outputs
        /// 0..15, whatever chanNumber is. The Output list needs at least 16 entries, chanNumber is
        /// used without a range check, and the side argument is not consulted.
        /// </summary>
        private static OutputSensitivityViewData GetOutputSensitivityViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            var param_outputter = (Outputter)dspParamDic["Output"][chanNumber];

            OutputSensitivityViewData result = new OutputSensitivityViewData()
            {
                SensitivityValue = param_outputter.Sensitivity,
                MuteValue = param_outputter.Mute,
                TelValue = param_outputter.Tel,
                InvertValue = param_outputter.Invert,
                ChanNumber = chanNumber,
                ChannelName = ((Outputter)dspParamDic["Output"][chanNumber]).Alias,
            };
            result.TelValues = new NotifyValue<bool>[16];
            for (int i = 0; i < 16; i++)
            {
                result.TelValues[i] = ((Outputter)dspParamDic["Output"][i]).Tel;
            }
            return result;
        }
        private static DelayViewData GetDelayViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // Uses the same two guards with the "Delay" list, and exposes the module as
            // DelayParam.
            if (dspParamDic["Delay"].Count > chanNumber)
            {
                if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
                {
                    var param = (Delay)dspParamDic["Delay"][chanNumber];
                    DelayViewData data = new DelayViewData()
                    {
                        DelayParam = param,
                        ChanNumber = chanNumber,
                        ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias
                    };

                    return data;
                }
            }
            return new DelayViewData();
        }
        private static XoverViewData GetXoverViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // The guard checks "XOVER" and the side's name list. The builder also reads "Limiter",
            // "OUTDelay" and Output's Invert at chanNumber without checks, so those lists must
            // cover chanNumber even for an input-side request.
            if (dspParamDic["XOVER"].Count > chanNumber)
            {
                if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
                {
                    XoverViewData data = new XoverViewData()
                    {
                        XoverParam = (XOVER)dspParamDic["XOVER"][chanNumber],
                        LimParam = (Limiter)dspParamDic["Limiter"][chanNumber],
                        DelayParam = (Delay)dspParamDic["OUTDelay"][chanNumber],
                        ChanNumber = chanNumber,
                        ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias,
                        InvertValue = ((Outputter)dspParamDic["Output"][chanNumber]).Invert
                    };

                    return data;
                }
            }
            return new XoverViewData();
        }
        private static LimiterViewData GetLimiterViewData(Dictionary<string, List<BaseParam>> dspParamDic, int chanNumber, EViewType inOrOut)
        {
            // Uses the same two guards with the "Limiter" list, and exposes the module as
            // LimParam.
            if (dspParamDic["Limiter"].Count > chanNumber)
            {
                if ((inOrOut == EViewType.Ipt && dspParamDic["InputSource"].Count > chanNumber)
                || (inOrOut == EViewType.Out && dspParamDic["Output"].Count > chanNumber))
                {
                    var param = (Limiter)dspParamDic["Limiter"][chanNumber];
                    LimiterViewData data = new LimiterViewData()
                    {
                        LimParam = param,
                        ChanNumber = chanNumber,
                        ChannelName = inOrOut == EViewType.Ipt ? ((Inputter)dspParamDic["InputSource"][chanNumber]).Alias : ((Outputter)dspParamDic["Output"][chanNumber]).Alias
                    };

                    return data;
                }
            }
            return new LimiterViewData();
        }
        /// <summary>
        /// Builds the AFC routing view. From "INAFCMixer" it takes the EValidValuesOfMixType.AFC
        /// column for analog inputs 0..15, for Dante inputs 18..33, and for rows 16 and 17
        /// (DuckerMixerValues and SplMixerValues). From "AllMixer" it takes row 16 across output
        /// columns 18..33.
        /// </summary>
        private static InAfcMixerViewData GetInAfcMixerViewData(Dictionary<string, List<BaseParam>> dspParamDic)
        {
            var paramAfc = dspParamDic["AFC"][0] as AFC;
            var param = (Mixer)dspParamDic["INAFCMixer"][0];
            var param_all = (Mixer)dspParamDic["AllMixer"][0];

            InAfcMixerViewData data = new InAfcMixerViewData()
            {
                InputChanName = new NotifyValue<string>[BasicConfig.MaxChannelCount]
            };
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.InputChanName[i] = ((Inputter)dspParamDic["InputSource"][i]).Alias;
            }
            // MixerValues is sized MaxChannelCount, but only 16 entries are written.
            // MaxChannelCount must therefore be at least 16, and any extra slots stay null.
            data.MixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.DanteMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.DanteOutMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            for (int i = 0; i < 16; i++)
            {
                data.MixerValues[i] = param.MixMatrix[i, (int)EValidValuesOfMixType.AFC];
            }

            // The Dante block is read only when the mixer reports at least 34 inputs; otherwise
            // DanteMixerValues stays all null. For example, i = 18 fills slot 0 and i = 33 fills
            // slot 15.
            if (param.InputNum.Value >= 34)
            {
                for (int i = 18; i < 34; i++)
                {
                    data.DanteMixerValues[i - 18] = param.MixMatrix[i, (int)EValidValuesOfMixType.AFC];
                }
            }
            // Dante outputs take AllMixer input row 16 across output columns 18..33, again only
            // when at least 34 outputs exist.
            if (param_all.OutputNum.Value >= 34)
            {
                for (int i = 18; i < 34; i++)
                {
                    data.DanteOutMixerValues[i - 18] = param_all.MixMatrix[16, i];
                }
            }
            data.DuckerMixerValues = param.MixMatrix[16, (int)EValidValuesOfMixType.AFC];
            data.SplMixerValues = param.MixMatrix[17, (int)EValidValuesOfMixType.AFC];

            // Exposes RouterOuterArray entries 48 and 65 of the single "InAGCRouter" router. It
            // also takes each channel's AFC and Ducker columns from "INDuckerMixer" and the
            // AutoMix flag from "AutoMixer"; ChanList must have at least MaxChannelCount entries.
            var router = (Router)dspParamDic["InAGCRouter"][0];
            var INDuckermixer = (Mixer)dspParamDic["INDuckerMixer"][0];
            var AutoMixer = (AutoMixer)dspParamDic["AutoMixer"][0];
            data.InAncMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.InAutoMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.DanteInAutoMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.InDuckerMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.InDuckerrouter = router.RouterOuterArray[48];
            data.InAnCrouter = router.RouterOuterArray[65];
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.InAncMixerValues[i] = INDuckermixer.MixMatrix[i, (int)EValidValuesOfAMixWayType.AFC];
                data.InDuckerMixerValues[i] = INDuckermixer.MixMatrix[i, (int)EValidValuesOfAMixWayType.Ducker];
                data.InAutoMixerValues[i] = AutoMixer.ChanList[i].AutoMix;
            }

            // The Dante AutoMix flags are ChanList entries 16..31 and are read only when the list
            // holds at least 32 entries; otherwise DanteInAutoMixerValues stays null-filled.
            if (AutoMixer.ChanList.Count >= 32)
            {
                for (int i = 0; i < 16; i++)
                {
                    data.DanteInAutoMixerValues[i] = AutoMixer.ChanList[i + 16].AutoMix;
                }
            }
            data.ByPass = AutoMixer.ByPass;

            return data;
        }
        /// <summary>
        /// Mirrors the AFC builder, using the ANS column of INAFCMixer and AllMixer row 17 for
        /// Dante outputs, and adds the "InANS" level. The router, ducker-mixer and AutoMix parts
        /// match the AFC builder, including InAncMixerValues being read from the AFC way-type
        /// column.
        /// </summary>
        private static InAnsMixerViewData GetInAnsMixerViewData(Dictionary<string, List<BaseParam>> dspParamDic)
        {
            var param = (Mixer)dspParamDic["INAFCMixer"][0];
            var param_all = (Mixer)dspParamDic["AllMixer"][0];
            var paramAns = (ANS)dspParamDic["InANS"][0];
            InAnsMixerViewData data = new InAnsMixerViewData();
            data.DanteMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.DanteOutMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.InputChanName = new NotifyValue<string>[BasicConfig.MaxChannelCount];
            data.AnsLevel = paramAns.ANSLevel;
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.InputChanName[i] = ((Inputter)dspParamDic["InputSource"][i]).Alias;
            }
            data.MixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            // As in the AFC builder, only 16 entries of this MaxChannelCount-sized array are
            // written.
            for (int i = 0; i < 16; i++)
            {
                data.MixerValues[i] = param.MixMatrix[i, (int)EValidValuesOfMixType.ANS];
            }

            // Dante inputs 18..33 fill slots 0..15, but only when the mixer reports at least 34
            // inputs.
            if (param.InputNum.Value >= 34)
            {
                for (int i = 18; i < 34; i++)
                {
                    data.DanteMixerValues[i - 18] = param.MixMatrix[i, (int)EValidValuesOfMixType.ANS];
                }
            }
            // Dante outputs take AllMixer input row 17 across output columns 18..33 when at least
            // 34 outputs exist.
            if (param_all.OutputNum.Value >= 34)
            {
                for (int i = 18; i < 34; i++)
                {
                    data.DanteOutMixerValues[i - 18] = param_all.MixMatrix[17, i];
                }
            }
            data.DuckerMixerValues = param.MixMatrix[16, (int)EValidValuesOfMixType.ANS];
            data.SplMixerValues = param.MixMatrix[17, (int)EValidValuesOfMixType.ANS];

            var router = (Router)dspParamDic["InAGCRouter"][0];
            var INDuckermixer = (Mixer)dspParamDic["INDuckerMixer"][0];
            var AutoMixer = (AutoMixer)dspParamDic["AutoMixer"][0];
            data.InAncMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.InAutoMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.InDuckerMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.DanteInAutoMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.InDuckerrouter = router.RouterOuterArray[48];
            data.InAnCrouter = router.RouterOuterArray[65];
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.InAncMixerValues[i] = INDuckermixer.MixMatrix[i, (int)EValidValuesOfAMixWayType.AFC];
                data.InDuckerMixerValues[i] = INDuckermixer.MixMatrix[i, (int)EValidValuesOfAMixWayType.Ducker];
                data.InAutoMixerValues[i] = AutoMixer.ChanList[i].AutoMix;
            }

            // Dante AutoMix flags come from ChanList 16..31, and only when the list has at least
            // 32 entries.
            if (AutoMixer.ChanList.Count >= 32)
            {
                for (int i = 0; i < 16; i++)
                {
                    data.DanteInAutoMixerValues[i] = AutoMixer.ChanList[i + 16].AutoMix;
                }
            }
            data.ByPass = AutoMixer.ByPass;
            return data;
        }
        /// <summary>
        /// Builds the AEC view from the AEC and RemoteAEC columns of "INAFCMixer", AllMixer row 18
        /// for Dante outputs, the level settings of the "AEC" module, and the same router,
        /// ducker-mixer and AutoMixer sources as the AFC and ANS builders.
        /// </summary>
        private static AecViewData GetAecViewData(Dictionary<string, List<BaseParam>> dspParamDic)
        {
            var param = (Mixer)dspParamDic["INAFCMixer"][0];
            var router = (Router)dspParamDic["InAGCRouter"][0];
            var INDuckermixer = (Mixer)dspParamDic["INDuckerMixer"][0];
            var AutoMixer = (AutoMixer)dspParamDic["AutoMixer"][0];
            var param_all = (Mixer)dspParamDic["AllMixer"][0];
            var paramAEC = (AEC)dspParamDic["AEC"][0];
            AecViewData data = new AecViewData();
            data.AecLevel = paramAEC.AECLevel;
            data.AecNsLevel = paramAEC.AECNsLevel;
            data.InDuckerrouter = router.RouterOuterArray[48];
            data.InAnCrouter = router.RouterOuterArray[65];
            data.DanteMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.DanteOutMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.DanteRemoteMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            data.InputChanName=new NotifyValue<string>[BasicConfig.MaxChannelCount];
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.InputChanName[i] = ((Inputter)dspParamDic["InputSource"][i]).Alias;
            }
            // Both Dante blocks, local (AEC column) and remote (RemoteAEC column), require at
            // least 34 mixer inputs; i = 18..33 fills slots 0..15 in each.
            if (param.InputNum.Value >= 34)
            {
                for (int i = 18; i < 34; i++)
                {
                    data.DanteMixerValues[i - 18] = param.MixMatrix[i, (int)EValidValuesOfMixType.AEC];
                }
                for (int i = 18; i < 34; i++)
                {
                    data.DanteRemoteMixerValues[i - 18] = param.MixMatrix[i, (int)EValidValuesOfMixType.RemoteAEC];
                }
            }
            // Dante outputs take AllMixer input row 18 across output columns 18..33 when at least
            // 34 outputs exist.
            if (param_all.OutputNum.Value >= 34)
            {
                for (int i = 18; i < 34; i++)
                {
                    data.DanteOutMixerValues[i - 18] = param_all.MixMatrix[18, i];
                }
            }
            // LocalMixerValues has MaxChannelCount + 3 slots. The channel slots come from the AEC
            // column; slot 16 comes from row 16 of the AEC column; the last two come from rows
            // MaxChannelCount and MaxChannelCount + 1 of the DANTEAEC column. With MaxChannelCount
            // at 16, the extras are slots 16, 17 and 18.
            data.LocalMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount + 3];
            data.RemoteMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            // ExtMixerValues must already be allocated by AecViewData with at least three slots.
            // Here slot 0 holds AutoMix flags, slot 1 the Ducker column and slot 2 the AFC
            // way-type column, which is a different order from AllMixer's ExtMixer.
            data.ExtMixerValues[0] = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.ExtMixerValues[1] = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.ExtMixerValues[2] = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            // ExtBypass is created here with three slots. Slot 0 follows the AutoMixer bypass,
            // matching ExtMixerValues[0], and the other two are fixed false.
            data.ExtBypass = new NotifyValue<bool>[3];
            data.ExtBypass[1] = new NotifyValue<bool>(false);
            data.ExtBypass[2] = new NotifyValue<bool>(false);
            data.ExtBypass[0] = AutoMixer.ByPass;
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.LocalMixerValues[i] = param.MixMatrix[i, (int)EValidValuesOfMixType.AEC];
            }
            data.LocalMixerValues[16] = param.MixMatrix[16, (int)EValidValuesOfMixType.AEC];
            data.LocalMixerValues[BasicConfig.MaxChannelCount + 1] = param.MixMatrix[BasicConfig.MaxChannelCount, (int)EValidValuesOfMixType.DANTEAEC];
            data.LocalMixerValues[BasicConfig.MaxChannelCount + 2] = param.MixMatrix[BasicConfig.MaxChannelCount+1, (int)EValidValuesOfMixType.DANTEAEC];

            data.InAutoMixerValues = new NotifyValue<bool>[BasicConfig.MaxChannelCount];
            data.DanteInAutoMixerValues = new NotifyValue<bool>[BasicConfig.MaxDanteChannelCount];
            // Per analog channel, this fills the RemoteAEC column and the AutoMix flag. ChanList
            // must have at least MaxChannelCount entries.
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.RemoteMixerValues[i] = param.MixMatrix[i, (int)EValidValuesOfMixType.RemoteAEC];
                data.InAutoMixerValues[i] = AutoMixer.ChanList[i].AutoMix;
            }
            for (int i = 0; i < BasicConfig.MaxChannelCount; i++)
            {
                data.ExtMixerValues[2][i] = INDuckermixer.MixMatrix[i, (int)EValidValuesOfAMixWayType.AFC];
                data.ExtMixerValues[1][i] = INDuckermixer.MixMatrix[i, (int)EValidValuesOfAMixWayType.Ducker];
                data.ExtMixerValues[0][i] = AutoMixer.ChanList[i].AutoMix;
            }
            data.DuckerMixerValues = param.MixMatrix[16, (int)EValidValuesOfMixType.AEC];
            data.SplMixerValues = param.MixMatrix[17, (int)EValidValuesOfMixType.AEC];

            // Dante AutoMix flags come from ChanList 16..31 and are read only when the list has at
            // least 32 entries.
            if (AutoMixer.ChanList.Count >= 32)
            {
                for (int i = 0; i < 16; i++)
                {
                    data.DanteInAutoMixerValues[i] = AutoMixer.ChanList[i + 16].AutoMix;
                }
            }
            return data;
        }
        /// <summary>
        /// Exposes the ShowValue setting of "InMeter" and "OutMeter3", the same two meters the
        /// input and output strips take their levels from.
        /// </summary>
        private static MeterViewData GetMeterViewData(Dictionary<string, List<BaseParam>> dspParamDic)
        {
            MeterViewData result = new MeterViewData();
            var param_meter_in = dspParamDic["InMeter"][0] as Meter;
            var param_meter_out = dspParamDic["OutMeter3"][0] as Meter;
            result.ShowInText = param_meter_in.ShowValue;
            result.ShowOutText = param_meter_out.ShowValue;
            return result;
        }
    }
}
