/*
 * Partial view model that holds the device connection state, the per-module view data lists, the
 * last protocol payloads and the group parameters, and sends group and signal-generator edits to
 * the device. Property setters report changes through NotifyChanged, passing a ParameterName value
 * as the sender so listeners can tell which parameter moved. Two WinForms timers are created at
 * the end of construction: OnlineTime counts heartbeat ticks and raises TimeOutOffEvent when too
 * many pass, and DateTimer re-queues the last command once after a delay. Assigning
 * InputGroupParameter or OutputGroupParameter wires the group's controls to handlers here, which
 * pack a payload with DataPack.ToBytes and pass it to SendData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using Tiger.bas.Core;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using WpfApp.Configuration;
using WpfApp.HelpParamter;
using WpfApp.NetData;
using static WpfApp.NetData.Protocal;
using WpfApp.View.SimpleView;

namespace WpfApp.View.ViewDataModel
{
    public partial class MainViewModel:INotifyPropertyChanged
    {
        
        /// <summary>
        /// Public delegate field rather than an event, so holders of this object can invoke or
        /// replace it directly.
        /// </summary>
        public EventHandler SetConnectFormat;

        private System.Windows.Forms.Timer OnlineTime;      //设备在线显示时间
        private System.Windows.Forms.Timer DateTimer;      //时间
        public int AllMuteState;
        /// <summary>
        /// Default address used until a real device address is assigned through DeviceIP.
        /// </summary>
        private IPAddress _DeviceIP = IPAddress.Parse("192.168.1.200");
        private string _DeviceSerialNumber;
        private  string _DeviceName = AddDeviceParameter.DeviceType;
        public string dev_version;
        public string loginPwd;

        /// <summary>
        /// Counts OnlineTime ticks; OnlineTime_Tick increments it and StopHeartTime clears it to 0.
        /// </summary>
        public int HeartCount;
        public bool IsSendToDevice;//是否所有操作都发送到硬件上
        public ParamteEnum.ConnectFormat ConnectFormat = ParamteEnum.ConnectFormat.UDP;

        private bool _IsOnline;

        public bool IsFileSend;
        public int userType;
        private int _CurrPresetID;
        public string CurrPassword = "000000";
        public string StorePath;

        private GroupParameter _InputGroupParameter;
        private GroupParameter _OutputGroupParameter;
        public preset_scene_name_cmd_payload _presetName;
        private int _OffScreenTime;

        private string[] _AnalogChnnName;
        private string[] _OutputChnnName;

        public int CurrXoverChnIndex;
        public int CurrInEqChnIndex;
        public int CurrOutEqChnIndex;
        public int CurrDEQChnIndex;
        public int CurrXoverLmtChnIndex;

        /// <summary>
        /// Command type and payload that DateTimer_Tick re-queues; the IsOnline setter clears
        /// _lastBytes so nothing is re-sent across a connection change.
        /// </summary>
        private msg_cmd_type last_cmd;
        private byte[] _lastBytes;
        private byte[] BackupBytes;


        public LinkParameter LinkParameter = new LinkParameter();

        public event EventHandler AnalogChnnName_Changed;
        public event EventHandler OutputChnnName_Changed;
        public event EventHandler BackUpRateEventHandler;     //备份采样率变化事件
        public event EventHandler OutputPresetNameEventHandle;      //输出预设名称变化事件
        public event EventHandler SearchConfirmDeviceHandle;      //完成搜索设备事件
        public event EventHandler LinkHandle;      //Link变化事件
        public event EventHandler LockFunction;       //锁定功能事件
        public event EventHandler LoginPermission;        //权限发生变化
        public event EventHandler SetFIRView;       //FIR加载状态
        public event EventHandler PresetNameEvent;          //预设名称称变化事件
        public event EventHandler PresetLoadSaveEvent;         //预设加载保存
        public event EventHandler NetworkNameEvent;        //网络设置状态
        public event EventHandler SystemSetupCmdEvent;       //切换到系统设置
        public event EventHandler FirFileEvent;       //FIR文件转换
        public event EventHandler TimeOutOffEvent;       //超时下线
 

        public ConfigViewData configViewData = new ConfigViewData();     //配置界面
        public List<InputViewData> inputViewDatas = new List<InputViewData>();      //输入界面模块数据--InputViewData  
        public List<InDelayViewData> InDelayViewDatas = new List<InDelayViewData>();      //输入界面模块数据--InDelayViewData 
        public List<XoverViewData> XoverViewDatas = new List<XoverViewData>();      //输入界面模块数据--XoverViewData          
        public List<INPEQViewData> INPEQViewDatas = new List<INPEQViewData>();      //输入界面模块数据--INPEQViewData  
        public List<EqViewData> EqViewDatas = new List<EqViewData>();      //输入界面模块数据--EqViewData
        public List<OutputViewData> OutputViewDatas = new List<OutputViewData>();     //输出界面模块数据--OutputViewData         
        public List<CompressViewData> CompressViewDatas = new List<CompressViewData>();           //输出界面模块数据--CompressViewData
        public List<InDEQ3ViewData> InDEQ3ViewDatas = new List<InDEQ3ViewData>();            //输出界面模块数据--InDEQ3ViewData
        public List<XoverLimtData> XoverLimtDatas = new List<XoverLimtData>();            //输出界面模块数据--XoverLimtData

        private DateTime _lastTime = DateTime.Now;
        /// <summary>
        /// The call order matters: the timers are created last, and the IsOnline setter touches
        /// DateTimer, so IsOnline must not change value before initTime has run.
        /// </summary>
        public MainViewModel()
        {
            InitConfigData();

            GetPresetSize();
              
            DataProcessed();

            initTime();
            
        }

        /// <summary>
        /// Both timers start disabled. DateTimer (300 ms) acts as a one-shot because its tick
        /// disables it; OnlineTime (1000 ms) repeats until StopHeartTime stops it.
        /// </summary>
        private void initTime()
        {
            DateTimer = new Timer();
            DateTimer.Interval = 300;
            DateTimer.Enabled = false;
            DateTimer.Tick += DateTimer_Tick;
            
            
            OnlineTime = new Timer();
            OnlineTime.Interval = 1000;
            OnlineTime.Enabled = false;
            OnlineTime.Tick += OnlineTime_Tick;
        }

        /// <summary>
        /// Each second without a reset adds one to HeartCount. Starting from 0, ticks 1 to 6 raise
        /// it to 6, and the seventh tick finds it at 6, stops the timer and raises TimeOutOffEvent,
        /// so the timeout comes about seven seconds after the last reset.
        /// </summary>
        private void OnlineTime_Tick(object sender, EventArgs e)
        {//在指定的时间范围内未收到心跳消息则退出
            
            if (HeartCount < 6)
            {   
                HeartCount +=1; 
            }
            else
            {
                StopHeartTime();
                // Raised with null sender and args; subscribers get no detail about the timeout.
                TimeOutOffEvent?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Setting IsOnline to false here also runs the setter's offline path: DateTimer is
        /// stopped, the pending resend is dropped, the first four meters are reset and
        /// DevManager.USB_IsConnected is cleared. That only happens if the model was online.
        /// </summary>
        public void StopHeartTime()
        {
            OnlineTime.Enabled = false;
            OnlineTime.Stop();
            HeartCount = 0;
            IsOnline = false; 
        } 

        /// <summary>
        /// Disables itself first so the resend happens once per start. If _lastBytes was cleared in
        /// the meantime (for example by the IsOnline setter), nothing is queued.
        /// </summary>
        private void DateTimer_Tick(object sender, EventArgs e)
        {
            DateTimer.Enabled = false;
            DateTimer.Stop();
            if (_lastBytes != null)
            {
                // Convert.ToUInt16 throws OverflowException for a payload longer than 65535 bytes.
                AddDataToQueue(last_cmd, _lastBytes, Convert.ToUInt16(_lastBytes.Length));                
            }
        }

        #region 通知事件

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The enum value, not this object, is passed as the event sender, so handlers must cast
        /// the sender to ParameterName to learn which parameter changed.
        /// </summary>
        public void NotifyChanged(ParamteEnum.ParameterName paramterType,string propertyName)
        {
            PropertyChanged?.Invoke(paramterType,new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region 数据属性

        /// <summary>
        /// 设备序列号
        /// </summary>
        public string DeviceSerialNumber
        {
            get { return _DeviceSerialNumber; }
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                _DeviceSerialNumber = value;
                NotifyChanged(ParamteEnum.ParameterName.SerialNumber,"DeviceSerialNumber");
            }
        }

        /// <summary>
        /// 设备IP地址
        /// </summary>
        public IPAddress DeviceIP
        {
            get { return this._DeviceIP; }
            // Like DeviceSerialNumber, this raises a change notification even when the same
            // address is assigned again.
            set {
                this._DeviceIP = value;
                NotifyChanged(ParamteEnum.ParameterName.DeviceIP, "DeviceIP");
            }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return this._DeviceName; }
            set { this._DeviceName = value;
                NotifyChanged(ParamteEnum.ParameterName.DeviceName,"DeviceName");

            }
        }


        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline
        {
            get { return this._IsOnline; }
            // Acts only on a real change, so repeated assignments of the same value raise no
            // notification and do not reset the meters.
            set
            {
                if (this._IsOnline != value)
                {
                    this._IsOnline = value;

                    // Any pending one-shot resend is cancelled and its payload dropped, so a
                    // command saved before the change is never re-sent afterwards.
                    DateTimer.Enabled = false;
                    DateTimer.Stop();
                    _lastBytes = null; 

                    NotifyChanged(ParamteEnum.ParameterName.IsOnline,"IsOnline");

                    if (!value)
                    {
                        // Resets exactly the first four input and output meters to their minimum,
                        // which requires both lists to hold at least four entries.
                        for (var i = 0; i < 4; i++)
                        {
                            inputViewDatas[i].MeterValue.Value = inputViewDatas[i].MeterValue.min;
                            OutputViewDatas[i].MeterValue.Value = OutputViewDatas[i].MeterValue.min;
                        }

                        DevManager.USB_IsConnected = false;
                        
                    }
                }
                
            }
        }

        /// <summary>
        /// 预设ID
        /// </summary>

        public int CurrPresetID
        {
            get { return _CurrPresetID; }
            // Notifies unconditionally; the presetName setter relies on this to report the preset
            // ID as well.
            set {
                _CurrPresetID = value;
                NotifyChanged(ParamteEnum.ParameterName.PresetID,"CurrPresetID");
            }
        }

        /// <summary>
        /// 输入组
        /// </summary>
        public GroupParameter InputGroupParameter
        {
            get { return _InputGroupParameter; }
            set {
                // Group info is re-sent only when the reference changes and the device is online;
                // assigning the same object again skips the send.
                if (_InputGroupParameter != value)
                {
                    _InputGroupParameter = value;

                    if (IsOnline)
                    {
                        AddDeviceParameter_SendGroupInfo(null, null);
                    }
                }
                // The wiring runs even when the same object is assigned again. Each handler is
                // removed before it is added, so one object never ends up with duplicate
                // subscriptions. A null value leaves the field null (if it changed) and wires
                // nothing.
                if (value != null)
                {
                    _InputGroupParameter.Delay_Gain_MouseUp -= InputGroup_Delay_gain_MouseUp;
                    _InputGroupParameter.EQ_MouseUp -= InputGroupEqViewData_MouseUp;
                    _InputGroupParameter.inputViewData.Mute.PropertyChanged -= InputGroupInputViewData_PropertyChanged;
                    _InputGroupParameter.inputViewData.ChanGain.PropertyChanged -= InputGroupInputViewData_PropertyChanged;
                    _InputGroupParameter.inputViewData.Invert.PropertyChanged -= InputGroupInputViewData_PropertyChanged;
                    _InputGroupParameter.inDelayViewData.DelayParam.USec.PropertyChanged -= InputGroupInputViewData_PropertyChanged;
                    // Bypass-all and flatten-all feed the left EQ handler, which carries these
                    // flags in its payload.
                    _InputGroupParameter.INPEQViewData.EqParam.ByPassAll.PropertyChanged -= InGroupEqLeft_PropertyChanged;
                    _InputGroupParameter.INPEQViewData.EqParam.FlattenAll.PropertyChanged -= InGroupEqLeft_PropertyChanged;
                    _InputGroupParameter.Delay_Gain_MouseUp += InputGroup_Delay_gain_MouseUp;
                    _InputGroupParameter.EQ_MouseUp += InputGroupEqViewData_MouseUp;
                    _InputGroupParameter.inputViewData.Mute.PropertyChanged += InputGroupInputViewData_PropertyChanged;
                    _InputGroupParameter.inputViewData.ChanGain.PropertyChanged += InputGroupInputViewData_PropertyChanged;
                    _InputGroupParameter.inputViewData.Invert.PropertyChanged += InputGroupInputViewData_PropertyChanged;
                    _InputGroupParameter.inDelayViewData.DelayParam.USec.PropertyChanged += InputGroupInputViewData_PropertyChanged;
                    _InputGroupParameter.INPEQViewData.EqParam.ByPassAll.PropertyChanged += InGroupEqLeft_PropertyChanged;
                    _InputGroupParameter.INPEQViewData.EqParam.FlattenAll.PropertyChanged += InGroupEqLeft_PropertyChanged;

                    // Per filter, bypass, gain, Q and subtype go to the left handler and frequency
                    // goes to the right handler, matching the two group EQ payloads.
                    for (var i = 0; i < _InputGroupParameter.INPEQViewData.EqParam.EQFilter.Count; i++)
                    {
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].ByPass.PropertyChanged -= InGroupEqLeft_PropertyChanged;
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].Gain.PropertyChanged -= InGroupEqLeft_PropertyChanged;
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].QValue.PropertyChanged -= InGroupEqLeft_PropertyChanged;
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].SubType.PropertyChanged -= InGroupEqLeft_PropertyChanged;

                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].Freq.PropertyChanged -= InGroupEqRight_PropertyChanged;
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].ByPass.PropertyChanged += InGroupEqLeft_PropertyChanged;
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].Gain.PropertyChanged += InGroupEqLeft_PropertyChanged;
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].QValue.PropertyChanged += InGroupEqLeft_PropertyChanged;
                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].SubType.PropertyChanged += InGroupEqLeft_PropertyChanged;

                        _InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].Freq.PropertyChanged += InGroupEqRight_PropertyChanged;

                    }

                   
                }
            }
        }

        /// <summary>
        /// 输出组
        /// </summary>
        public GroupParameter OutputGroupParameter
        {
            get { return _OutputGroupParameter; }
            set
            {
                // Mirrors InputGroupParameter: group info is re-sent only on a reference change
                // while online, and the handlers are re-wired on every non-null assignment.
                if (_OutputGroupParameter != value)
                {
                    _OutputGroupParameter = value;
                    if (IsOnline)
                    {
                        AddDeviceParameter_SendGroupInfo(null, null);
                    }
                }

                if (value != null)
                {
                    _OutputGroupParameter.Delay_Gain_MouseUp -= OutputGroup_Delay_gain_MouseUp;
                    _OutputGroupParameter.EQ_MouseUp -= OutputGroupEqViewData_MouseUp;
                    _OutputGroupParameter.OutputViewData.Mute.PropertyChanged -= OutputGroupInputViewData_PropertyChanged;
                    _OutputGroupParameter.OutputViewData.ChanGain.PropertyChanged -= OutputGroupInputViewData_PropertyChanged;
                    // For output groups the invert value comes from Invert_disable and the delay
                    // from XoverViewData, not from the fields the input group uses.
                    _OutputGroupParameter.OutputViewData.Invert_disable.PropertyChanged -= OutputGroupInputViewData_PropertyChanged;
                    _OutputGroupParameter.XoverViewData.DelayParam.USec.PropertyChanged -= OutputGroupInputViewData_PropertyChanged;
                    _OutputGroupParameter.EqViewData.EqParam.ByPassAll.PropertyChanged -= OutGroupEqLeft_PropertyChanged;
                    _OutputGroupParameter.EqViewData.EqParam.FlattenAll.PropertyChanged -= OutGroupEqLeft_PropertyChanged;
                    _OutputGroupParameter.Delay_Gain_MouseUp += OutputGroup_Delay_gain_MouseUp;
                    _OutputGroupParameter.EQ_MouseUp += OutputGroupEqViewData_MouseUp;
                    _OutputGroupParameter.OutputViewData.Mute.PropertyChanged += OutputGroupInputViewData_PropertyChanged;
                    _OutputGroupParameter.OutputViewData.ChanGain.PropertyChanged += OutputGroupInputViewData_PropertyChanged;
                    _OutputGroupParameter.OutputViewData.Invert_disable.PropertyChanged += OutputGroupInputViewData_PropertyChanged;
                    _OutputGroupParameter.XoverViewData.DelayParam.USec.PropertyChanged += OutputGroupInputViewData_PropertyChanged;
                    _OutputGroupParameter.EqViewData.EqParam.ByPassAll.PropertyChanged += OutGroupEqLeft_PropertyChanged;
                    _OutputGroupParameter.EqViewData.EqParam.FlattenAll.PropertyChanged += OutGroupEqLeft_PropertyChanged;
                    // Same split as the input group: Freq changes go to the right handler and the
                    // other filter fields go to the left handler.
                    for (var i = 0; i < _OutputGroupParameter.EqViewData.EqParam.EQFilter.Count; i++)
                    {
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged -= OutGroupEqLeft_PropertyChanged;
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].Gain.PropertyChanged -= OutGroupEqLeft_PropertyChanged;
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].QValue.PropertyChanged -= OutGroupEqLeft_PropertyChanged;
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].SubType.PropertyChanged -= OutGroupEqLeft_PropertyChanged;

                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].Freq.PropertyChanged -= OutGroupEqRight_PropertyChanged;
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged += OutGroupEqLeft_PropertyChanged;
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].Gain.PropertyChanged += OutGroupEqLeft_PropertyChanged;
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].QValue.PropertyChanged += OutGroupEqLeft_PropertyChanged;
                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].SubType.PropertyChanged += OutGroupEqLeft_PropertyChanged;

                        _OutputGroupParameter.EqViewData.EqParam.EQFilter[i].Freq.PropertyChanged += OutGroupEqRight_PropertyChanged;

                    }
                }
            }
        }

        /// <summary>
        /// 信号发生器数据
        /// </summary>
        public SignGenData SignGenData { get; set; }

        /// <summary>
        /// 预设协议
        /// </summary>
        public preset_scene_name_cmd_payload presetName
        {
            get
            { return _presetName; }
            // The payload is always stored. The preset ID and name notifications fire only when
            // preset_scene_name is non-null, so a payload without a name updates the field
            // silently. When they fire, CurrPresetID raises its own PresetID notification before
            // the PresetName notification.
            set
            {
                _presetName = value;
                if (_presetName.preset_scene_name != null)
                {
                    CurrPresetID = value.scene_id;
                    NotifyChanged(ParamteEnum.ParameterName.PresetName,"presetName");
                }
            }
        }

        public mute_gain_phase_delay_cmd_payload Mute_gain_phase_delay { get; set; }

        public matrix_route_cmd_payload matrix_route_cmd{ get; set; }

        public eq_left_cmd_payload[] in_eq_left_cmd { get; set; }

        public eq_right_cmd_payload[] in_eq_right_cmd { get; set; }

        public eq_left_cmd_payload[] out_eq_left_cmd { get; set; }

        public eq_right_cmd_payload[] out_eq_right_cmd { get; set; }        

        public eq_left_cmd_payload[] out_eq9_left_cmd { get; set; }

        public eq_right_cmd_payload[] out_eq9_right_cmd { get; set; }

        public compressor_cmd_payload compressor_cmd { get; set; }

        public xover_cmd_payload xover_cmd { get; set; }

        public limiter_cmd_payload limiter_cmd { get; set; }

        public fir_control_cmd_payload fir_control_cmd { get; set; }

        public fir_file_cmd_payload[] fir_file_cmd { get; set; }

        public dynamic_eq_cmd_payload[] dynamic_eq_cmds { get; set; }

        public crossover_eq_cmd_payload[] crossover_eq_cmds { get; set; }

        public crossover_limiter_cmd_payload[] crossover_limiter_cmds { get; set; }

        public deq_parallel_mixer_cmd_payload[] deq_parallel_mixer_cmd_payloads { get; set; }

        public crossover_mixer_cmd_payload[] crossover_mixer_cmd_payloads { get; set; }

        public channel_preset_fd_cmd_payload[] channel_preset_fd_payload { get; set; }

        public signal_generator_cmd_payload signal_Generator_Cmd_Payload { get; set; }

        public link_channel_cmd_payload link_channel_cmd { get; set; }

        public analog_input_channel_name_cmd_payload analog_input_channel_name_cmd { get; set; }

        public output_channel_name_cmd_payload output_channel_name_cmd { get; set; }

        public lock_fun_cmd_payload lock_Fun_Cmd_Payload { get; set; }



        #endregion
        #region 信号发生数据修改

        /// <summary>
        /// 信号发数据修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignGenData_ValueChanged(object sender, EventArgs e)
        {
            if (SignGenData.IsInitParamter)
            {
                return;
            }

            byte[] temp = DataPack.ToBytes(GetSignGenDataStruct());
            SendData(msg_cmd_type.signal_generator_cmd, temp, Convert.ToUInt16(temp.Length));
        }

        /// <summary>
        /// Booleans are sent as bytes, true as 1 and false as 0. Gain is cast to short, and the
        /// channel array is always four bytes long, so SignGenData.Channel must have at least four
        /// entries.
        /// </summary>
        private signal_generator_cmd_payload GetSignGenDataStruct()
        {
            signal_generator_cmd_payload signalGenCmd = new signal_generator_cmd_payload(0);
             signalGenCmd.bypass = (byte)(SignGenData.Bypass ? 1 : 0);
            signalGenCmd.channel = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                signalGenCmd.channel[i] = (byte)(SignGenData.Channel[i] ? 1 : 0);
            }
            signalGenCmd.gain = (short)SignGenData.Gain;
            signalGenCmd.reserve1 = SignGenData.Reserve1;
           signalGenCmd.reserve2 = SignGenData.Reserve2;
            signalGenCmd.signal_type = (byte)SignGenData.Signal_type;
            signalGenCmd.sine_freq = SignGenData.Sine_freq;
            signalGenCmd.sweep_cycles = SignGenData.Sweep_cycles;
            signalGenCmd.sweep_on_off = (byte)(SignGenData.Sweep_on_off ? 1 : 0);
            signalGenCmd.sweep_start_freq = SignGenData.Sweep_start_freq;
            signalGenCmd.sweep_steps = SignGenData.Sweep_steps;
            signalGenCmd.sweep_stop_freq = SignGenData.Sweep_stop_freq;
            return signalGenCmd;
        }

        /// <summary>
        /// Sets IsInitParamter for the whole copy so SignGenData_ValueChanged ignores the property
        /// changes the copy triggers. Only a byte value of exactly 1 reads as true; 0, 2 or any
        /// other value becomes false. If an assignment throws, the flag stays true and later edits
        /// are not sent.
        /// </summary>
        private void SetSignData(signal_generator_cmd_payload signal_Generator_Cmd)
        {//初始化数据
            SignGenData.IsInitParamter = true;
            SignGenData.Bypass = signal_Generator_Cmd.bypass == 1;
            for (int i = 0; i < 4; i++)
            {
                SignGenData.Channel[i] = signal_Generator_Cmd.channel[i] == 1;
            }
            SignGenData.Gain = signal_Generator_Cmd.gain;
            SignGenData.Reserve1 = signal_Generator_Cmd.reserve1;
            SignGenData.Reserve2 = signal_Generator_Cmd.reserve2;
            SignGenData.Signal_type = signal_Generator_Cmd.signal_type;
            SignGenData.Sine_freq = signal_Generator_Cmd.sine_freq;
            SignGenData.Sweep_cycles = signal_Generator_Cmd.sweep_cycles;
            SignGenData.Sweep_on_off = signal_Generator_Cmd.sweep_on_off == 1;
            SignGenData.Sweep_start_freq = signal_Generator_Cmd.sweep_start_freq;
            SignGenData.Sweep_steps = signal_Generator_Cmd.sweep_steps;
            SignGenData.Sweep_stop_freq = signal_Generator_Cmd.sweep_stop_freq;
            SignGenData.IsInitParamter = false;
        }
        #endregion
        #region 发送给设备
        //输入组输入页面发给设备
        private void InputGroupInputViewData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InputGroupParameter == null)
            {
                return;
            }

            // Skipped while the group is loading its initial data, so filling in values from the
            // device does not trigger sends.
            if (InputGroupParameter.isInitData)
            {
                return;
            }

            group_mute_gain_invert_delay_cmd_payload data = default(group_mute_gain_invert_delay_cmd_payload);
            data.group_id = Convert.ToUInt32(InputGroupParameter.GroupID);
            data.group_InOrOut = 0;
            // When isAllMuteInvert is false, mute and invert are sent as 2 instead of the 0/1 used
            // for actual states.
            if (InputGroupParameter.isAllMuteInvert)
            {
                data.invert = Convert.ToByte(InputGroupParameter.inputViewData.Invert.Value ? 1 : 0);
                data.mute = Convert.ToByte(InputGroupParameter.inputViewData.Mute.Value ? 1 : 0);
            }
            else
            {
                data.invert = Convert.ToByte(2);
                data.mute = Convert.ToByte(2);
            }
            // Convert.ToUInt16 and Convert.ToInt16 throw OverflowException if the delay is outside
            // 0 to 65535 or the gain is outside the short range.
            data.delay = Convert.ToUInt16(InputGroupParameter.inDelayViewData.DelayParam.USec.Value);
            data.gain = Convert.ToInt16(InputGroupParameter.inputViewData.ChanGain.Value);
            byte[] temp = DataPack.ToBytes(data);
            SendData(msg_cmd_type.group_mute_gain_phase_delay_cmd, temp, Convert.ToUInt16(temp.Length));
        }

        /// <summary>
        /// Output-group counterpart of the handler above; it sets group_InOrOut to 1 and reads
        /// invert from Invert_disable and delay from XoverViewData.
        /// </summary>
        private void OutputGroupInputViewData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (OutputGroupParameter == null)
            {
                return;
            }

            if (OutputGroupParameter.isInitData)
            {
                return;
            }

            group_mute_gain_invert_delay_cmd_payload data = default(group_mute_gain_invert_delay_cmd_payload);
            data.group_id = Convert.ToUInt32(OutputGroupParameter.GroupID);
            data.group_InOrOut = 1;
            if (OutputGroupParameter.isAllMuteInvert)
            {
                data.invert = Convert.ToByte(OutputGroupParameter.OutputViewData.Invert_disable.Value ? 1 : 0);
                data.mute = Convert.ToByte(OutputGroupParameter.OutputViewData.Mute.Value ? 1 : 0);
            }
            else
            {
                // As for inputs, 2 is sent for both flags when isAllMuteInvert is false.
                data.invert = Convert.ToByte(2);
                data.mute = Convert.ToByte(2);
            }
            data.delay = Convert.ToUInt16(OutputGroupParameter.XoverViewData.DelayParam.USec.Value);
            data.gain = Convert.ToInt16(OutputGroupParameter.OutputViewData.ChanGain.Value);
            byte[] temp = DataPack.ToBytes(data);
            SendData(msg_cmd_type.group_mute_gain_phase_delay_cmd, temp, Convert.ToUInt16(temp.Length));
        }
        //输入组EQ界面发送到设备
        private void InputGroupEqViewData_MouseUp(object sender, EventArgs e)
        {
            Thread.Sleep(20);
            InGroupEqLeft_PropertyChanged(null, null);
            InGroupEqRight_PropertyChanged(null, null);
        }

        /// <summary>
        /// Builds the left group EQ payload: reset and all-bypass flags plus gain, Q, bypass and
        /// filter type for exactly eight filters. EQFilter must therefore hold at least eight
        /// entries.
        /// </summary>
        private void InGroupEqLeft_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InputGroupParameter == null)
            {
                return;
            }

            if (InputGroupParameter.isInitData)
            {
                return;
            }

            group_eq_left_cmd_payload data = new group_eq_left_cmd_payload(0);
            data.group_id = Convert.ToUInt32(InputGroupParameter.GroupID);
            data.group_InOrOut = 0;
            data.reset_flag = Convert.ToByte(InputGroupParameter.INPEQViewData.EqParam.FlattenAll.Value ? 1 : 0);
            data.allbypass = Convert.ToByte(InputGroupParameter.INPEQViewData.EqParam.ByPassAll.Value ? 1 : 0);
            for (int i = 0; i < 8; i++)
            {
                data.gain[i] = Convert.ToInt16(InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].Gain.Value);
                data.BW[i] = Convert.ToInt16(InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].QValue.Value);
                // The bypass byte is inverted relative to the view: a filter with ByPass true is
                // sent as 0, and one with ByPass false is sent as 1.
                data.bypass[i] = Convert.ToByte(InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].ByPass.Value ? 0 : 1);
                // The filter type is sent as the index AddDeviceParameter.GetFilterTypeIndex
                // returns for the subtype's string form, converted to a byte.
                int index = AddDeviceParameter.GetFilterTypeIndex(InputGroupParameter.INPEQViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                data.eq_type[i] = Convert.ToByte(index);
            }
            byte[] temp = DataPack.ToBytes(data);
            SendData(msg_cmd_type.group_eq_left_cmd, temp, Convert.ToUInt16(temp.Length));
        }

        /// <summary>
        /// Builds the right group EQ payload, which carries only the eight filter frequencies as
        /// 32-bit integers. It uses the same null and init guards as the left handler.
        /// </summary>
        private void InGroupEqRight_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InputGroupParameter == null)
            {
                return;
            }

            if (InputGroupParameter.isInitData)
            {
                return;
            }

            group_eq_right_cmd_payload data = new group_eq_right_cmd_payload(0);
            data.group_id = Convert.ToUInt32(InputGroupParameter.GroupID);
            data.group_InOrOut = 0;
            for (int j = 0; j < 8; j++)
            {
                data.freq[j] = Convert.ToInt32(InputGroupParameter.INPEQViewData.EqParam.EQFilter[j].Freq.Value);
            }

            byte[] temp = DataPack.ToBytes(data);
            SendData(msg_cmd_type.group_eq_right_cmd, temp, Convert.ToUInt16(temp.Length));
        }
        //输出页面
        private void OutputGroup_Delay_gain_MouseUp(object sender, EventArgs e)
        {
            OutputGroupInputViewData_PropertyChanged(null, null);
        }

        /// <summary>
        /// Input-side counterpart, sending the input group's mute, gain, invert and delay payload
        /// on mouse release.
        /// </summary>
        private void InputGroup_Delay_gain_MouseUp(object sender, EventArgs e)
        {
            InputGroupInputViewData_PropertyChanged(null, null);
        }

        /// <summary>
        /// Output-side counterpart of InputGroupEqViewData_MouseUp: it waits 20 ms on the calling
        /// thread, then sends the left EQ payload followed by the right one for the output group.
        /// </summary>
        private void OutputGroupEqViewData_MouseUp(object sender, EventArgs e)
        {
                Thread.Sleep(20);
                OutGroupEqLeft_PropertyChanged(null, null);
             OutGroupEqRight_PropertyChanged(null, null);
        }
        #endregion
    }
}
