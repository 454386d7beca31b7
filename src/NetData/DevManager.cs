/*
 * Moves device messages between the transports and the UI. Outgoing packets are queued and then
 * written one at a time over UDP or USB-HID by a send thread. Incoming packets are parsed only far
 * enough to read their command type, then placed on either a level queue or a general queue. Two
 * more background threads drain those queues and post each packet to DataProcess on the WPF
 * dispatcher, which raises the static event for that command type with only the payload and
 * answers heartbeats directly. Run starts all three threads; until it is called, queued packets
 * wait and nothing is sent or processed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using static WpfApp.NetData.Protocal;
using Tiger.bas.Core;
using WpfApp.HelpParamter;
using WpfApp.Log;
using WpfApp.USBLib;

namespace WpfApp.NetData
{
    /// <summary>
    /// Static hub: the three queues, their two locks and the stop flag are shared between the
    /// threads that enqueue and the worker threads started by Run.
    /// </summary>
    public class DevManager
    {
        /// <summary>
        /// Target for BeginInvoke in both processing loops; while it is null, dequeued incoming
        /// packets are discarded instead of processed.
        /// </summary>
        public static Dispatcher dispatcher = null;
        public static Thread _procThread;
        public static Thread _sendThread;
        public static Thread _LevelThread;
        /// <summary>
        /// Raised for the message log only while IsShowMsgLog is true; the sender is a string array
        /// of direction ("1" sent, "0" received), IP text, command type name and the hex dump from
        /// MsgString, and the args are null.
        /// </summary>
        public static EventHandler TestSearchEventHandler = null;
        public static List<string> devString = null;

        //dante网关发送消息队列
        public static Queue<PackData> _sendMsgList = new Queue<PackData>();

        //USB-HID设备接收的消息队列
        private static Queue<PackData> _usbMsgList = new Queue<PackData>();

        /// <summary>
        /// Incoming level meter packets (level_cmd and xover_limiter_level_cmd) kept apart from the
        /// general queue so LevelDataProc can drain them in bursts; it is guarded by _usblocker,
        /// not by a lock of its own.
        /// </summary>
        private static Queue<PackData> _LevelMsgList = new Queue<PackData>();

        //接收和发送的锁
        private static object _usblocker = new object();
        /// <summary>
        /// Guards _sendMsgList between AddDataToSendList and the send thread.
        /// </summary>
        private static object _sendlocker = new object();

        //程序结束线程处理标识
        public static bool _threadEnd = true;

        //true:搜索dante设备 false:搜索HID设备
        public static bool IsUseDanteToSearch = false;

        //是否USB连接
        public static bool USB_IsConnected = false;

        //是否app显示发送命令log
        public static bool IsShowMsgLog = false;

        //当前设备节点的参数树(会议类设备的视图数据使用)
        public static DeviceVertex CurrentVertex = new DeviceVertex();

        /// <summary>
        /// Sets the dispatcher and clears _threadEnd before starting any thread, so each loop sees
        /// both from its first pass; every loop exits at once while _threadEnd is true. All three
        /// are background threads, so they do not keep the process alive on exit.
        /// </summary>
        public static void Run(Dispatcher _dispatcher)
        {
            dispatcher = _dispatcher;
            _threadEnd = false;
            _procThread = new Thread(DataProc)
            {
                Name = "USBMsgThread ",
                IsBackground = true
            };

            _procThread.Start();
            _sendThread = new Thread(SendDataProc)
            {
                Name = "SendThread ",
                IsBackground = true
            };
            _sendThread.Start();

            _LevelThread = new Thread(LevelDataProc)
            {
                Name = "LevelThread ",
                IsBackground = true
            };
            _LevelThread.Start();
        }



        //发送处理线程
        public static void SendDataProc()
        {
            // Send loop: takes at most one packet per pass, with a 3 ms pause before the dequeue
            // and 1 ms after, so outgoing packets are spaced out rather than burst to the device.
            // The count is read without the lock; within this class only this loop removes from
            // _sendMsgList, so a non-zero count still has an item when Dequeue runs. It stops
            // after the current pass once _threadEnd becomes true.
            while (!_threadEnd)
            {
                if (_sendMsgList.Count > 0)
                {
                    Thread.Sleep(3);

                    PackData sendData;
                    lock (_sendlocker)
                        sendData = _sendMsgList.Dequeue();
                    // Null entries are skipped rather than sent.
                    if (sendData != null)
                    {
                        SendToDeivce(sendData);
                    }
                }
                Thread.Sleep(1);
            }
        }


        public static IPAddress USB_IP { get; set; } = null;

        /// <summary>
        /// BeginInvoke takes a Delegate plus arguments, so DataProcess is wrapped in this typed
        /// delegate to be queued onto the dispatcher.
        /// </summary>
        private delegate void DataProcDelegate(PackData usbData);

        //处理线程
        public static void DataProc()
        {
            // General processing loop: dequeues one packet per pass and posts DataProcess to the
            // dispatcher asynchronously, so parsing and event handlers run on the dispatcher
            // thread, not here. Packets without data, or dequeued while dispatcher is null, are
            // dropped for good.
            DataProcDelegate delproc = DataProcess;
            while (!_threadEnd)
            {
                if (_usbMsgList.Count > 0)
                {
                    PackData usbData;
                    lock (_usblocker)
                        usbData = _usbMsgList.Dequeue();
                    if (usbData != null && usbData.DataMsg != null && dispatcher != null)
                    {
                        if (dispatcher != null)
                            dispatcher.BeginInvoke(delproc, usbData);
                    }
                }
                Thread.Sleep(1);
            }
        }


        //处理Level数据
        public static void LevelDataProc()
        {
            // Level loop: unlike DataProc it empties the whole level queue before sleeping 3 ms,
            // so a backlog of meter updates is posted to the dispatcher in one burst. It shares
            // _usblocker with the general queue because PackData enqueues to either queue under
            // that one lock.
            DataProcDelegate delproc = DataProcess;
            while (!_threadEnd)
            {
                while (_LevelMsgList.Count > 0)
                {
                    PackData usbData;
                    lock (_usblocker)
                        usbData = _LevelMsgList.Dequeue();
                    if (usbData != null && usbData.DataMsg != null && dispatcher != null)
                    {
                        dispatcher.BeginInvoke(delproc, usbData);
                    }
                    
                }
                Thread.Sleep(3);
            }
        }


        //发送数据
        public static void SendToDeivce(PackData usbData)
        {
            // Logs the outgoing packet when IsShowMsgLog is set: heartbeats are logged only when
            // their first payload byte is 1, and every other type always. The header is parsed
            // with DataPack.ToStruct just to get the command type for the log.
            if (IsShowMsgLog)
            {
                data_packet sendpack = new data_packet();
                sendpack = (data_packet)DataPack.ToStruct(usbData.DataMsg, typeof(data_packet));
                msg_cmd_type type = (msg_cmd_type)sendpack.cmd_type;
                if (type != msg_cmd_type.request_heartbeat_cmd || (type == msg_cmd_type.request_heartbeat_cmd &&  sendpack.payload[0] == 1))
                    TestSearchEventHandler?.Invoke(new string[] { "1", usbData.IP.ToString(), type.ToString(), MsgString(usbData.DataMsg) }, null);
            }

            // isUdp picks the transport: UDP to the packet's IP, otherwise the USB-HID device,
            // which takes no address.
            if (usbData.isUdp)//Udp下发
                UDP.UdpSend(usbData.IP, ref usbData.DataMsg, usbData.DataMsg.Length);
            else//Usb下发
            {
                USBHID.Instance.WriteUSBHidValue(usbData.DataMsg);
            }

        }

        //添加数据到发送队列
        public static void AddDataToSendList(IPAddress ipinf, byte[] data, bool isUdp)
        {
            // Outgoing packets carry source index 0; the packet is only queued here, and
            // SendDataProc sends it later.
            PackData sendData = new PackData();
            sendData.DantePackData(ipinf, data, 0, isUdp);
            lock (_sendlocker)
                _sendMsgList.Enqueue(sendData);
        }

        //添加数据到处理队列
        public static void AddDataToProcessList(IPAddress ipinf, byte[] data, int sourceIndex, bool isudp)
        {
            // Called for each received packet; a packet without a source IP is ignored before
            // parsing. The command type in the header decides the queue: level_cmd and
            // xover_limiter_level_cmd go to the level queue, and everything else goes to the
            // general queue. For example, a level_cmd packet lands in _LevelMsgList and is never
            // logged, while an xover_limiter_level_cmd packet also uses the level queue but is
            // still logged.
            if (ipinf == null)
                return;

            // This parse only serves routing and logging; DataProcess parses the frame again when
            // it handles it.
            data_packet recvpack = (data_packet)DataPack.ToStruct(data, typeof(data_packet));
            msg_cmd_type type = (msg_cmd_type)recvpack.cmd_type;

            //Level处理队列
            if (type == msg_cmd_type.level_cmd || type == msg_cmd_type.xover_limiter_level_cmd)
            {
                PackData(ipinf, data, true, sourceIndex,isudp);
            }
            else
            {
                PackData(ipinf, data, false, sourceIndex, isudp);
            }

            // Logging (direction "0") skips only heartbeats and level_cmd, and it happens here on
            // the receiving thread, before the packet is processed.
            if (type != msg_cmd_type.request_heartbeat_cmd && type != msg_cmd_type.level_cmd && IsShowMsgLog)
                TestSearchEventHandler?.Invoke(new string[] { "0", ipinf.ToString(), type.ToString(), MsgString(data) }, null);
        }


        //打包增加到队列
        private static void PackData(IPAddress ipinf, byte[] data, bool isLevel, int sourceIndex,bool isudp)
        {
            // Wraps the raw bytes with their IP, source index and transport, then enqueues them
            // under _usblocker, the lock both consumer loops also take.
            PackData p = new PackData();
            p.DantePackData(ipinf, data, sourceIndex, isudp);

            lock (_usblocker)
            {
                if (isLevel)
                    _LevelMsgList.Enqueue(p);
                else
                    _usbMsgList.Enqueue(p);
            }
        }

        //数据转字符串
        public static string MsgString(byte[] data)
        {
            // Hex dump with a trailing space after each byte: {0x0A, 0xFF} gives "0A FF ", and an
            // empty array gives an empty string.
            string str = string.Empty;
            for (int i = 0; i < data.Length; i++)
            {
                str += data[i].ToString("X2") + " ";
            }
            return str;
        }
        /// <summary>
        /// 密码修改
        /// </summary>
        public static event EventHandler PasswordEventHandle = null;
        /// <summary>
        /// 分组基础信息
        /// </summary>
        public static event EventHandler GroupSetupInfoEventHandle = null;
        /// <summary>
        /// 序列号请求
        /// </summary>
        public static event EventHandler SerialNumberEventHandle = null;
        /// <summary>
        /// 锁定LCD和物理按键
        /// </summary>
        public static event EventHandler LockedFuncEventHandle = null;
        /// <summary>
        /// BackUp
        /// </summary>
        public static event EventHandler BackupEventHandle = null;
        /// <summary>
        /// 网关名
        /// </summary>
        public static event EventHandler NetworkNameEventHandle = null;
        /// <summary>
        /// LinkSetup
        /// </summary>
        public static event EventHandler LinkChnnEventHandle = null;
        /// <summary>
        /// 分组GpEqLeft
        /// </summary>
        public static event EventHandler GroupEqLeftEventHandle = null;
        /// <summary>
        /// 分组GpEqRight
        /// </summary>
        public static event EventHandler GroupEqRightEventHandle = null;
        /// <summary>
        /// 分组GroupMuteGain invert delay
        /// </summary>
        public static event EventHandler GroupMuteGainInvetDelayEventHandle = null;
        /// <summary>
        /// FileManagement
        /// </summary>
        public static event EventHandler FileResponeEventHandle = null;
        /// <summary>
        /// 滤波器Fir参数修改
        /// </summary>
        public static event EventHandler FirFileEventHandle = null;
        /// <summary>
        /// 滤波器Fir数据
        /// </summary>
        public static event EventHandler FirDataEventHandle = null;
        /// <summary>
        /// 预设load + save
        /// </summary>
        public static event EventHandler PresetLoadSaveEventHandle = null;
        /// <summary>
        /// 预设名
        /// </summary>
        public static event EventHandler PresetNameEventHandle = null;
        /// <summary>
        /// 正在下载数据
        /// </summary>
        public static event EventHandler LoadDataEventHandle = null;
        /// <summary>
        /// xover
        /// </summary>
        public static event EventHandler XoverEventHandle = null;
        /// <summary>
        /// level
        /// </summary>
        public static event EventHandler LevelEventHandle = null;
        /// <summary>
        ///system setup
        /// </summary>
        public static event EventHandler SystemSetupCmdEventHandle = null;
        /// <summary>
        /// 输入通道名
        /// </summary>
        public static event EventHandler AnalogInputChnnNameEventHandle = null;
        /// <summary>
        /// 输出通道名
        /// </summary>
        public static event EventHandler OutputChnnNameEventHandle = null;
        /// <summary>
        /// comprosser
        /// </summary>
        public static event EventHandler ComprosserEventHandle = null;
        /// <summary>
        /// limiter
        /// </summary>
        public static event EventHandler LimiterEventHandle = null;
        /// <summary>
        /// output EQ left
        /// </summary>
        public static event EventHandler OutEqLeftEventHandle = null;
        /// <summary>
        ///output EQ right
        /// </summary>
        public static event EventHandler OutEqRightEventHandle = null;
        /// <summary>
        /// input EQ left
        /// </summary>
        public static event EventHandler InEqLeftEventHandle = null;
        /// <summary>
        ///input EQ  right
        /// </summary>
        public static event EventHandler InEqRightEventHandle = null;
        /// <summary>
        /// 增益 反向 延迟
        /// </summary>
        public static event EventHandler MuteGainInvertDelayEventHandle = null;
        /// <summary>
        /// 登陆
        /// </summary>
        public static event EventHandler LoginEventHandle = null;
        /// <summary>
        /// 矩阵路由
        /// </summary>
        public static event EventHandler MatrixRouteEventHandle = null;

        /// <summary>
        /// Like the documented events above, each of these is raised by DataProcess for one command
        /// type, with a payload-only PackData as sender and null args.
        /// </summary>
        public static event EventHandler ProductionFilterEventHandle = null;

        public static event EventHandler UpgradeEventHandle = null;

        public static event EventHandler DynamicEQEventHandle = null;

        public static event EventHandler XoverLmt_Xover_EventHandle = null;
        public static event EventHandler XoverLmt_Lmt_EventHandle = null;
        public static event EventHandler Dynamic_MixerGain_EventHandle = null;
        public static event EventHandler XoverLmt_MixerGain_EventHandle = null;
        public static event EventHandler Config_ChnnPresetName_EventHandle = null;
        public static event EventHandler XoverLmt_Level_EventHandle = null;

        public static event EventHandler SignGenData_EventHandle = null;

        //数据处理
        public static void DataProcess(PackData packData)
        {
            // Runs on the dispatcher thread. Handlers are invoked synchronously inside the try, so
            // an exception from any handler, or from parsing, lands in the catch below.
            try
            {
                data_packet pack = new data_packet();
                pack = (data_packet)DataPack.ToStruct(packData.DataMsg, typeof(data_packet));
                msg_cmd_type type = (msg_cmd_type)pack.cmd_type;

                PackData p = new PackData();

                // Marks the device busy while a non-meter, non-heartbeat message is handled; the
                // flag is set back to true after the switch.
                if (WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(packData.IP) && type != msg_cmd_type.level_cmd && type != msg_cmd_type.request_heartbeat_cmd && type != msg_cmd_type.xover_limiter_level_cmd)
                    WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList[packData.IP].IsSendToDevice = false;

                // Any packet from a known device, heartbeats and meters included, resets its
                // HeartCount to 0.
                if (WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(packData.IP))
                    WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList[packData.IP].HeartCount = 0;

                // Handlers receive only pack.payload, with the original IP, source index and
                // transport, not the full frame with header and CRC.
                p.DantePackData(packData.IP, pack.payload, packData.SourceIndex, packData.isUdp);
                switch (type)
                {
                    case msg_cmd_type.analog_input_channel_name_cmd://输入通道命名
                        AnalogInputChnnNameEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.compressor_cmd://压限
                        ComprosserEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.input_eq_left_cmd://输入EQ
                        InEqLeftEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.input_eq_right_cmd:
                        InEqRightEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.level_cmd://电平计
                        LevelEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.limiter_cmd://限幅
                        LimiterEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.matrix_route_cmd://矩阵路由
                        MatrixRouteEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.mute_gain_phase_delay_cmd://增益 静音 延迟
                        MuteGainInvertDelayEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.output_channel_name_cmd://输出通道命名
                        OutputChnnNameEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.output_eq_left_cmd://输出EQ
                        OutEqLeftEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.output_eq_right_cmd:
                        OutEqRightEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.preset_scene_load_save_cmd://预设
                        PresetLoadSaveEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.preset_scene_name_cmd://预设名
                        PresetNameEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.system_setup_cmd://系统
                        SystemSetupCmdEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.user_login_cmd://用户登陆
                        LoginEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.xover_cmd://分频器
                        XoverEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.data_loading_progress:
                        LoadDataEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.fir_control_parma_cmd://fir滤波器数据
                        FirDataEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.fir_file_send_cmd://fir发送文件
                        FirFileEventHandle?.Invoke(p, null);
                        break;

                    case msg_cmd_type.group_setup_information://组合信息
                        GroupSetupInfoEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.group_eq_left_cmd://组合eq
                        GroupEqLeftEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.group_eq_right_cmd:
                        GroupEqRightEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.group_mute_gain_phase_delay_cmd://组合 增益 反向 延迟
                        GroupMuteGainInvetDelayEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.network_name_parma_cmd://网关名
                        NetworkNameEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.link_channel_cmd://链接通道
                        LinkChnnEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.scene_backup_send_cmd:
                        BackupEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.lock_func_cmd://锁定
                        LockedFuncEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.pwd_modify_cmd://密码更改
                        PasswordEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.request_serialNumber_cmd://序列号
                        SerialNumberEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.request_heartbeat_cmd://回复心跳
                        // Heartbeats get a reply only from devices present in MainViewModelList
                        // and marked online. Returning here skips the final flag update, which
                        // heartbeats do not take anyway.
                        if (!WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(packData.IP))
                            return;
                        if (!WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList[packData.IP].IsOnline)
                            return;

                        // Builds the reply by reusing the request's head and cmd_type, with
                        // packet_length 1 and a 57-byte payload whose first byte is 0x02.
                        data_packet backpack = new data_packet(0);
                        backpack.head = pack.head;
                        backpack.cmd_type = pack.cmd_type;
                        backpack.packet_length = 1;
                        backpack.payload = new byte[57];
                        backpack.payload[0] = 0x02;
                        // The CRC covers the serialized frame minus its last two bytes, so the
                        // packet is serialized once to compute it and again with crc16 filled in.
                        byte[] backpackdata = DataPack.ToBytes(backpack);
                        byte[] crcdata = new byte[backpackdata.Length - 2];
                        Array.ConstrainedCopy(backpackdata, 0, crcdata, 0, crcdata.Length);
                        backpack.crc16 = DataPack.CalCRC16(crcdata, Convert.ToUInt16(crcdata.Length));
                        byte[] db = DataPack.ToBytes(backpack);
                        // The reply goes straight to the transport the heartbeat came on,
                        // bypassing the send queue, its pacing and the message log.
                        if (packData.isUdp)
                            UDP.UdpSend(packData.IP, ref db, db.Length);
                        else
                            USBHID.Instance.WriteUSBHidValue(db);
                        break;
                    case msg_cmd_type.production_filter_cmd:
                        ProductionFilterEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.File_Respone_cmd:
                        FileResponeEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.dynamic_eq_cmd:
                        DynamicEQEventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.crossover_eq_cmd:
                        XoverLmt_Xover_EventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.crossover_limiter_cmd:
                        XoverLmt_Lmt_EventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.deq_parallel_mixer_cmd:
                        Dynamic_MixerGain_EventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.crossover_mixer_cmd:
                        XoverLmt_MixerGain_EventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.output_channel_preset_fd_cmd:
                        Config_ChnnPresetName_EventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.xover_limiter_level_cmd:
                        XoverLmt_Level_EventHandle?.Invoke(p, null);
                        break;
                    case msg_cmd_type.signal_generator_cmd: //信号发生器
                        SignGenData_EventHandle?.Invoke(p, null);
                        break;
                    // Unknown command types raise no event but still reset HeartCount and have
                    // IsSendToDevice cleared and restored.
                    default:
                        break;
                }

                // Restores IsSendToDevice for every type except level_cmd and heartbeats.
                // xover_limiter_level_cmd is not excluded here, so it sets the flag true even
                // though the check above left it untouched.
                if (WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(packData.IP) && type != msg_cmd_type.level_cmd && type != msg_cmd_type.request_heartbeat_cmd)
                    WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList[packData.IP].IsSendToDevice = true;
            }
            catch (Exception ex)
            {
                // On failure the device stays flagged false and the error is written to the log.
                // The exception is not rethrown, so the dispatcher keeps running.
                if (WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(packData.IP))
                    WpfApp.HelpParamter.AddDeviceParameter.MainViewModelList[packData.IP].IsSendToDevice = false;

                PLogs.Error("DataProcess", ex.ToString());
            }
        }
    }
}
