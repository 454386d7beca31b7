// Stand-in for the 4-in/4-out audio DSP processor that this program controls (the real device is hardware that these
// machines lack). It answers the program over UDP as the device does: search, login, heartbeat and session, levels,
// parameters, copy channel, passwords, presets (store, recall, backup, restore), file transfers, FIR read-back, network,
// groups, factory reset and the serial number. Usage: DspDevice.exe PORT [BIND_ADDRESS=127.0.0.1]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Tiger.bas.Core;
using static WpfApp.NetData.Protocal;

namespace DspDevice
{
    public static class Program
    {
        private static readonly object locker = new object();
        private static UdpClient udp;
        private static IPAddress address;
        private static IPEndPoint client;
        private static byte head = (byte)'U';
        private static DateTime heard;
        // 出厂EQ各段的频率(0.1Hz)，与程序的 AddDeviceParameter.freq 相同
        private static readonly uint[] Freqs = { 310, 620, 1250, 2500, 5000, 10000, 20000, 40000, 80000, 160000 };
        // 当前参数：一个场景映像(audio_db_t，装箱后按字段就地修改)
        private static object db = Factory();
        private static readonly Dictionary<byte, object> presets = new Dictionary<byte, object>();
        private static byte[] setup = new system_setup_cmd_payload().ToBytes();
        // 网络设置：程序设置之前按本机地址给出
        private static byte[] network;
        // 组信息(键：组号、输入/输出、设备地址)与组参数(键：命令、组号、输入/输出、EQ段)
        private static readonly SortedDictionary<string, byte[]> groups = new SortedDictionary<string, byte[]>();
        private static readonly SortedDictionary<string, byte[]> groupParams = new SortedDictionary<string, byte[]>();
        // 正在接收的文件，按文件类型
        private static readonly Dictionary<byte, byte[]> files = new Dictionary<byte, byte[]>();
        // 密码：类型1为用户(登录)密码，类型0为超级密码
        private static readonly string[] passwords = { "888888", "000000" };
        private static readonly int PresetSize = Marshal.SizeOf(typeof(audio_db_t));
        // 会话：这么久收不到已登录客户端的任何数据即断开(程序约7秒判设备离线)
        private static readonly TimeSpan SessionTimeout = TimeSpan.FromSeconds(7);

        // 参数命令与场景映像中的字段；按通道的数组以负载首字节(通道号)为下标，输出EQ第2段存于eq9
        private static readonly (msg_cmd_type cmd, string name)[] fields =
        {
            (msg_cmd_type.mute_gain_phase_delay_cmd, "mute_gain_phase_delay_cmd_payload"),
            (msg_cmd_type.matrix_route_cmd, "matrix_route_cmd_payload"),
            (msg_cmd_type.input_eq_left_cmd, "input_eq_left_cmd_payload"),
            (msg_cmd_type.input_eq_right_cmd, "input_eq_right_cmd_payload"),
            (msg_cmd_type.output_eq_left_cmd, "output_eq_left_cmd_payload"),
            (msg_cmd_type.output_eq_left_cmd, "output_eq9_left_cmd_payload"),
            (msg_cmd_type.output_eq_right_cmd, "output_eq_right_cmd_payload"),
            (msg_cmd_type.output_eq_right_cmd, "output_eq9_right_cmd_payload"),
            (msg_cmd_type.limiter_cmd, "limiter_cmd_payload"),
            (msg_cmd_type.compressor_cmd, "compressor_cmd_payload"),
            (msg_cmd_type.analog_input_channel_name_cmd, "analog_input_channel_name_cmd_payload"),
            (msg_cmd_type.output_channel_name_cmd, "output_channel_name_cmd_payload"),
            (msg_cmd_type.xover_cmd, "xover_cmd_payload"),
            (msg_cmd_type.fir_control_parma_cmd, "fir_control_cmd_payload"),
            (msg_cmd_type.link_channel_cmd, "link_channel_cmd_payload"),
            (msg_cmd_type.lock_func_cmd, "lock_fun_cmd_payload"),
            (msg_cmd_type.dynamic_eq_cmd, "dynamic_eq_cmd_payload"),
            (msg_cmd_type.crossover_eq_cmd, "crossover_eq_cmd_payload"),
            (msg_cmd_type.crossover_limiter_cmd, "crossover_limiter_cmd_payload"),
            (msg_cmd_type.deq_parallel_mixer_cmd, "deq_parallel_mixer_cmd_payload"),
            (msg_cmd_type.crossover_mixer_cmd, "crossover_mixer_cmd_payload"),
            (msg_cmd_type.output_channel_preset_fd_cmd, "channel_preset_fd_payload"),
            (msg_cmd_type.signal_generator_cmd, "signal_Generator_Cmd_Payload"),
        };

        // 复制通道：标志(copy_channel_cmd_payload 的字段，空为总是复制)与它复制的字段。
        // "结构.数组" 复制数组中源通道的元素；"通道数组.字段" 复制源通道结构的该字段，"#n" 只复制其第n项
        private static readonly string[][] copies =
        {
            new[] { "InputMute", "mute_gain_phase_delay_cmd_payload.input_mute" },
            new[] { "InputGain", "mute_gain_phase_delay_cmd_payload.input_gain" },
            new[] { "InputInvert", "mute_gain_phase_delay_cmd_payload.input_phase" },
            new[] { "InDelay", "mute_gain_phase_delay_cmd_payload.input_delay" },
            new[] { "OutputMute", "mute_gain_phase_delay_cmd_payload.output_mute" },
            new[] { "OutputGain", "mute_gain_phase_delay_cmd_payload.output_gain" },
            new[] { "OutputInvert", "mute_gain_phase_delay_cmd_payload.output_phase" },
            new[] { "OutDelay", "mute_gain_phase_delay_cmd_payload.output_delay" },
            new[] { "", "input_eq_left_cmd_payload.all_bypass", "output_eq_left_cmd_payload.all_bypass", "output_eq9_left_cmd_payload.all_bypass",
                "dynamic_eq_cmd_payload.bypass", "dynamic_eq_cmd_payload.mode", "dynamic_eq_cmd_payload.max_effect", "deq_parallel_mixer_cmd_payload.mixer_gain" },
            new[] { "InEQBand", "input_eq_left_cmd_payload.bw" },
            new[] { "InEQFreq", "input_eq_right_cmd_payload.freq" },
            new[] { "InEQGain", "input_eq_left_cmd_payload.gain" },
            new[] { "InEQtype", "input_eq_left_cmd_payload.etype" },
            new[] { "InEQBypass", "input_eq_left_cmd_payload.bypass" },
            new[] { "OutEQBand", "output_eq_left_cmd_payload.bw", "output_eq9_left_cmd_payload.bw" },
            new[] { "OutEQFreq", "output_eq_right_cmd_payload.freq", "output_eq9_right_cmd_payload.freq" },
            new[] { "OutEQGain", "output_eq_left_cmd_payload.gain", "output_eq9_left_cmd_payload.gain" },
            new[] { "OutEQtype", "output_eq_left_cmd_payload.etype", "output_eq9_left_cmd_payload.etype" },
            new[] { "OutEQBypass", "output_eq_left_cmd_payload.bypass", "output_eq9_left_cmd_payload.bypass" },
            new[] { "CompThreshold", "compressor_cmd_payload.compressor_threshold" },
            new[] { "CompAttack", "compressor_cmd_payload.compressor_attack" },
            new[] { "CompRelease", "compressor_cmd_payload.compressor_release" },
            new[] { "CompBypass", "compressor_cmd_payload.compressor_bypass" },
            new[] { "CompRatio", "compressor_cmd_payload.compressor_ratio" },
            new[] { "XoverHfreq", "xover_cmd_payload.hpf_freq" },
            new[] { "XoverHTypeSlope", "xover_cmd_payload.hpf_type" },
            new[] { "XoverLfreq", "xover_cmd_payload.lpf_freq" },
            new[] { "XoverLTypeSlope", "xover_cmd_payload.lpf_type" },
            new[] { "XoverBypass", "xover_cmd_payload.hpf_bypass", "xover_cmd_payload.lpf_bypass" },
            new[] { "PeakLimiterBypass", "crossover_limiter_cmd_payload.peak_bypass" },
            new[] { "PeakLimiterThres", "crossover_limiter_cmd_payload.peak_threshold" },
            new[] { "PeakLimiterDecay", "crossover_limiter_cmd_payload.peak_release" },
            new[] { "RMSLimiterThres", "crossover_limiter_cmd_payload.rms_threshold" },
            new[] { "RMSLimiterAttack", "crossover_limiter_cmd_payload.rms_attack" },
            new[] { "RMSLimiterRelease", "crossover_limiter_cmd_payload.rms_release" },
            new[] { "RMSLimiterBypass", "crossover_limiter_cmd_payload.rms_bypass" },
            new[] { "FirBypass", "fir_control_cmd_payload.fir_bypass", "fir_control_cmd_payload.fir_link", "fir_control_cmd_payload.fir_latency",
                "fir_file_cmd_payload.fir_data", "fir_file_cmd_payload.description", "fir_file_cmd_payload.Taps" },
            new[] { "Deq1", "dynamic_eq_cmd_payload.freq#0", "dynamic_eq_cmd_payload.q_value#0", "dynamic_eq_cmd_payload.type#0" },
            new[] { "Deq2", "dynamic_eq_cmd_payload.freq#1", "dynamic_eq_cmd_payload.q_value#1", "dynamic_eq_cmd_payload.type#1" },
            new[] { "Deq3", "dynamic_eq_cmd_payload.freq#2", "dynamic_eq_cmd_payload.q_value#2", "dynamic_eq_cmd_payload.type#2" },
            new[] { "DeqFormat", "dynamic_eq_cmd_payload.deq_format" },
            new[] { "CrossoverLow", "crossover_eq_cmd_payload.lpf_bypass#0", "crossover_eq_cmd_payload.lpf_freq#0", "crossover_eq_cmd_payload.lpf_type#0" },
            new[] { "CrossoverMid", "crossover_eq_cmd_payload.hpf_bypass#0", "crossover_eq_cmd_payload.hpf_freq#0", "crossover_eq_cmd_payload.hpf_type#0",
                "crossover_eq_cmd_payload.lpf_bypass#1", "crossover_eq_cmd_payload.lpf_freq#1", "crossover_eq_cmd_payload.lpf_type#1" },
            new[] { "CrossoverHigh", "crossover_eq_cmd_payload.hpf_bypass#1", "crossover_eq_cmd_payload.hpf_freq#1", "crossover_eq_cmd_payload.hpf_type#1" },
            new[] { "CrossoverLink", "crossover_eq_cmd_payload.link_enable" },
            new[] { "CrossoverMixer", "crossover_mixer_cmd_payload.mixer_gain" },
        };

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            address = IPAddress.Parse(args.Length > 1 ? args[1] : "127.0.0.1");
            udp = new UdpClient(new IPEndPoint(address, port));
            new Thread(Tick) { IsBackground = true }.Start();
            Console.WriteLine("DSP stand-in listening on " + address + ":" + port);
            while (true)
            {
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = udp.Receive(ref remote);
                }
                catch (SocketException)
                {
                    continue;
                }
                if (data.Length < Marshal.SizeOf(typeof(data_packet)))
                {
                    continue;
                }
                data_packet frame = (data_packet)DataPack.ToStruct(data, typeof(data_packet));
                lock (locker)
                {
                    if (remote.Equals(client))
                    {
                        heard = DateTime.Now;
                    }
                    Handle(remote, frame);
                }
            }
        }

        private static void Handle(IPEndPoint remote, data_packet frame)
        {
            byte[] p = frame.payload;
            msg_cmd_type cmd = (msg_cmd_type)frame.cmd_type;
            switch (cmd)
            {
                case msg_cmd_type.production_filter_cmd:
                    ProductionTypeCmdData info = new ProductionTypeCmdData(0);
                    info.IP = Local(remote).GetAddressBytes();
                    info.NetMask = new byte[] { 255, 255, 255, 0 };
                    Encoding.ASCII.GetBytes("DSP44 Stand-in").CopyTo(info.DeviceName, 0);
                    Send(remote, frame.head, cmd, info.ToBytes());
                    break;
                case msg_cmd_type.user_login_cmd:
                    user_login_cmd_payload login = (user_login_cmd_payload)DataPack.ToStruct(p, typeof(user_login_cmd_payload));
                    string pwd = Encoding.ASCII.GetString(login.password).TrimEnd('\0');
                    int type = pwd == passwords[1] ? 1 : pwd == passwords[0] ? 0 : -1;
                    if (type < 0)
                    {
                        login.state = (byte)login_status_type.password_error;
                    }
                    else if (client != null && !client.Equals(remote))
                    {
                        login.state = (byte)login_status_type.other_user_is_login;
                    }
                    else
                    {
                        login.state = (byte)login_status_type.password_passed;
                        login.user_permission = (byte)(type == 1 ? 0 : 2);
                    }
                    login.version = new byte[16];
                    Encoding.ASCII.GetBytes("V1.0.0").CopyTo(login.version, 0);
                    login.IsHaveDante = 0;
                    Send(remote, frame.head, cmd, login.ToBytes());
                    if (login.state == (byte)login_status_type.password_passed)
                    {
                        client = remote;
                        head = frame.head;
                        heard = DateTime.Now;
                        SendAll();
                    }
                    break;
                case msg_cmd_type.request_heartbeat_cmd:
                    if (p[0] == 1 && remote.Equals(client))
                    {
                        client = null;
                    }
                    break;
                case msg_cmd_type.request_serialNumber_cmd:
                    serialNumberCmdData serial = new serialNumberCmdData(0);
                    Encoding.ASCII.GetBytes("DSP44-000001").CopyTo(serial.serialNumber, 0);
                    Send(remote, frame.head, cmd, serial.ToBytes());
                    break;
                case msg_cmd_type.pwd_modify_cmd:
                    password_set_cmd_payload set = (password_set_cmd_payload)DataPack.ToStruct(p, typeof(password_set_cmd_payload));
                    int which = set.passwordd_type == 0 ? 0 : 1;
                    string oldPwd = Encoding.ASCII.GetString(set.old_password).TrimEnd('\0');
                    string newPwd = Encoding.ASCII.GetString(set.new_password).TrimEnd('\0');
                    set.password_state = (byte)(oldPwd != passwords[which] ? 1 : newPwd == oldPwd ? 2 : 0);
                    if (set.password_state == 0)
                    {
                        passwords[which] = newPwd;
                    }
                    Send(remote, frame.head, cmd, set.ToBytes());
                    break;
                case msg_cmd_type.system_setup_cmd:
                    // 恢复出厂：参数复位并应答，存下的设置不再带复位标志
                    if (p[3] == 1)
                    {
                        db = Factory();
                    }
                    setup = p.Take(4).ToArray();
                    Send(remote, frame.head, cmd, setup);
                    setup[3] = 0;
                    break;
                case msg_cmd_type.network_name_parma_cmd:
                    network = Take(p, frame.packet_length);
                    Send(remote, frame.head, cmd, network);
                    break;
                case msg_cmd_type.preset_scene_name_cmd:
                    // 存储：当前参数连同名字存入该预设
                    preset_scene_name_cmd_payload name = (preset_scene_name_cmd_payload)DataPack.ToStruct(p, typeof(preset_scene_name_cmd_payload));
                    presets[name.scene_id] = Clone(db);
                    Field("preset_scene_name_cmd_payload").SetValue(presets[name.scene_id], name);
                    Send(remote, frame.head, cmd, Take(p, frame.packet_length));
                    break;
                case msg_cmd_type.preset_scene_load_save_cmd:
                    byte[] answer = Take(p, frame.packet_length);
                    if (p[1] == 0 && presets.ContainsKey(p[0]))
                    {
                        // 调用：发送全部参数后以 sub_cmd 3 表示完成；从未存储的预设不调用
                        db = Clone(presets[p[0]]);
                        Send(remote, frame.head, cmd, answer);
                        SendImage(remote, frame.head, db);
                        answer[1] = 3;
                        Send(remote, frame.head, cmd, answer);
                    }
                    else if (p[1] == 2)
                    {
                        // 备份：所选预设的场景映像连成一个文件；预设号 0xFF(在线导出)为当前参数
                        List<byte> backup = new List<byte>();
                        IEnumerable<int> ids = p[0] == 0xFF ? new[] { 0xFF } : Enumerable.Range(0, 128).Where(id => (p[2 + id / 8] >> (id % 8) & 1) == 1);
                        foreach (int id in ids)
                        {
                            object image = id == 0xFF ? Clone(db) : presets.ContainsKey((byte)id) ? Clone(presets[(byte)id]) : Factory();
                            preset_scene_name_cmd_payload scene = (preset_scene_name_cmd_payload)Field("preset_scene_name_cmd_payload").GetValue(image);
                            scene.scene_id = (byte)id;
                            Field("preset_scene_name_cmd_payload").SetValue(image, scene);
                            backup.AddRange(ImageBytes(image));
                        }
                        SendFile(remote, frame.head, msg_cmd_type.scene_backup_send_cmd, backup.ToArray());
                    }
                    break;
                case msg_cmd_type.upgrade_send_cmd:
                case msg_cmd_type.fir_file_send_cmd:
                case msg_cmd_type.scene_send_cmd:
                case msg_cmd_type.outputChnn_file_preset_cmd:
                    file_send_cmd_payload chunk = (file_send_cmd_payload)DataPack.ToStruct(p, typeof(file_send_cmd_payload));
                    byte fileType = (byte)(cmd == msg_cmd_type.upgrade_send_cmd ? 0 : cmd == msg_cmd_type.fir_file_send_cmd ? 1 : cmd == msg_cmd_type.scene_send_cmd ? 2 : 3);
                    if (chunk.file_size <= 0 || chunk.file_position < 0 || chunk.file_position >= chunk.file_size)
                    {
                        Send(remote, frame.head, msg_cmd_type.File_Respone_cmd, new byte[] { fileType, 1 });
                        break;
                    }
                    if (chunk.file_position == 0 || !files.ContainsKey(fileType) || files[fileType].Length != chunk.file_size)
                    {
                        files[fileType] = new byte[chunk.file_size];
                    }
                    int length = Math.Min(Math.Min((int)chunk.valid_data_len, chunk.file_data.Length), chunk.file_size - chunk.file_position);
                    Array.Copy(chunk.file_data, 0, files[fileType], chunk.file_position, length);
                    bool whole = chunk.file_position + length >= chunk.file_size;
                    if (whole)
                    {
                        Received(cmd, files[fileType]);
                    }
                    // 场景文件可含多个预设，只有 ack_flag 2 表示整个文件结束
                    bool last = cmd == msg_cmd_type.scene_send_cmd ? chunk.ack_flag == 2 : whole;
                    Send(remote, frame.head, msg_cmd_type.File_Respone_cmd, new byte[] { fileType, (byte)(last ? 2 : 0) });
                    break;
                case msg_cmd_type.copy_channel_parma_cmd:
                    CopyChannel((copy_channel_cmd_payload)DataPack.ToStruct(p, typeof(copy_channel_cmd_payload)));
                    break;
                case msg_cmd_type.group_setup_information:
                    group_cmd_payload group = (group_cmd_payload)DataPack.ToStruct(p, typeof(group_cmd_payload));
                    string id8 = group.group_id.ToString("X8") + ":" + group.group_InOrOut;
                    if (group.sub_cmd == 0)
                    {
                        groups[id8 + ":" + new IPAddress(group.dev_ip)] = Take(p, frame.packet_length);
                    }
                    else
                    {
                        // 1 删除一个组，2 清除全部
                        Func<string, bool> gone = key => group.sub_cmd == 2 || key.Contains(id8);
                        foreach (string key in groups.Keys.Where(gone).ToList())
                        {
                            groups.Remove(key);
                        }
                        foreach (string key in groupParams.Keys.Where(gone).ToList())
                        {
                            groupParams.Remove(key);
                        }
                    }
                    break;
                case msg_cmd_type.group_eq_left_cmd or msg_cmd_type.group_output_eq_left_cmd when p[6] == 1:
                    // 组均衡复位(reset_flag)：该组该段的EQ回到出厂值，存下并发回
                    group_eq_left_cmd_payload groupLeft = (group_eq_left_cmd_payload)DataPack.ToStruct(p, typeof(group_eq_left_cmd_payload));
                    group_eq_right_cmd_payload groupRight = new group_eq_right_cmd_payload(0) { group_id = groupLeft.group_id, group_InOrOut = groupLeft.group_InOrOut, seg_index = groupLeft.seg_index };
                    groupLeft = new group_eq_left_cmd_payload(0) { group_id = groupLeft.group_id, group_InOrOut = groupLeft.group_InOrOut, seg_index = groupLeft.seg_index, allbypass = 1 };
                    for (int i = 0; i < 8 && groupLeft.seg_index * 8 + i < Freqs.Length; i++)
                    {
                        groupLeft.bypass[i] = 1;
                        groupLeft.BW[i] = 100;
                        groupRight.freq[i] = (int)Freqs[groupLeft.seg_index * 8 + i];
                    }
                    StoreGroup(remote, frame.head, cmd, groupLeft.ToBytes());
                    StoreGroup(remote, frame.head, cmd + 1, groupRight.ToBytes());
                    break;
                case msg_cmd_type.group_eq_left_cmd:
                case msg_cmd_type.group_eq_right_cmd:
                case msg_cmd_type.group_output_eq_left_cmd:
                case msg_cmd_type.group_output_eq_right_cmd:
                case msg_cmd_type.group_mute_gain_phase_delay_cmd:
                    StoreGroup(remote, frame.head, cmd, Take(p, frame.packet_length));
                    break;
                case msg_cmd_type.request_groupParameter_cmd:
                    foreach (KeyValuePair<string, byte[]> item in groupParams)
                    {
                        Send(remote, frame.head, (msg_cmd_type)int.Parse(item.Key.Split(':')[0]), item.Value);
                    }
                    break;
                case msg_cmd_type.fir_control_parma_cmd when p[0] == 0:
                    // sub_cmd 0：读回该通道的FIR系数文件
                    if (p[2] < 4)
                    {
                        SendFile(remote, frame.head, msg_cmd_type.fir_file_send_cmd, ((Array)Field("fir_file_cmd_payload").GetValue(db)).GetValue(p[2]).ToBytes());
                    }
                    break;
                case msg_cmd_type.input_eq_left_cmd or msg_cmd_type.output_eq_left_cmd when p[0] < 4 && ((eq_left_cmd_payload)DataPack.ToStruct(p, typeof(eq_left_cmd_payload))).reset_flag == 1:
                    // 均衡复位：该通道的EQ(输出为两段)回到出厂值并发回
                    object factory = Factory();
                    foreach ((msg_cmd_type eqCmd, string eqName) in fields.Where(f => f.name.StartsWith(cmd == msg_cmd_type.input_eq_left_cmd ? "input_eq" : "output_eq")))
                    {
                        Array eqs = (Array)Field(eqName).GetValue(db);
                        eqs.SetValue(((Array)Field(eqName).GetValue(factory)).GetValue(p[0]), p[0]);
                        Send(remote, frame.head, eqCmd, eqs.GetValue(p[0]).ToBytes());
                    }
                    break;
                default:
                    FieldInfo field = Field(cmd, p);
                    if (field == null || (field.FieldType.IsArray && p[0] >= 4))
                    {
                        break;
                    }
                    Store(db, field, p);
                    Send(remote, frame.head, cmd, Take(p, frame.packet_length));
                    break;
            }
        }

        // 组参数按命令、组号、输入/输出(EQ还有段号)存下并发回
        private static void StoreGroup(IPEndPoint remote, byte head, msg_cmd_type cmd, byte[] p)
        {
            string groupKey = ((int)cmd).ToString("D2") + ":" + BitConverter.ToUInt32(p, 0).ToString("X8") + ":" + p[4]
                + (cmd == msg_cmd_type.group_mute_gain_phase_delay_cmd ? "" : ":" + p[5]);
            groupParams[groupKey] = p;
            Send(remote, head, cmd, p);
        }

        // 收完一个文件：FIR系数存入该通道(及与它联动的输出)，场景映像存入其预设(255为当前参数)
        private static void Received(msg_cmd_type cmd, byte[] file)
        {
            if (cmd == msg_cmd_type.fir_file_send_cmd)
            {
                fir_file_cmd_payload fir = (fir_file_cmd_payload)DataPack.ToStruct(file, typeof(fir_file_cmd_payload));
                link_channel_cmd_payload link = (link_channel_cmd_payload)Field("link_channel_cmd_payload").GetValue(db);
                for (byte ch = 0; ch < 4 && fir.channel < 4; ch++)
                {
                    if (ch == fir.channel || (link.outputLink[ch] == 1 && link.outputLink[fir.channel] == 1))
                    {
                        fir_file_cmd_payload copy = (fir_file_cmd_payload)DataPack.ToStruct(file, typeof(fir_file_cmd_payload));
                        copy.channel = ch;
                        ((Array)Field("fir_file_cmd_payload").GetValue(db)).SetValue(copy, ch);
                    }
                }
            }
            else if (cmd == msg_cmd_type.scene_send_cmd && file.Length == PresetSize)
            {
                object image = DataPack.ToStruct(file, typeof(audio_db_t));
                byte id = ((preset_scene_name_cmd_payload)Field("preset_scene_name_cmd_payload").GetValue(image)).scene_id;
                if (id == 255)
                {
                    db = image;
                }
                else
                {
                    presets[id] = image;
                }
            }
        }

        // 复制通道：按标志把源通道的参数复制到各目标通道(输入与输出同号)
        private static void CopyChannel(copy_channel_cmd_payload copy)
        {
            for (int to = 0; to < 4 && copy.CopyChnIndex < 4; to++)
            {
                if (copy.Paste[to] != 1 || to == copy.CopyChnIndex)
                {
                    continue;
                }
                foreach (string[] item in copies)
                {
                    if (item[0] != "" && (byte)typeof(copy_channel_cmd_payload).GetField(item[0]).GetValue(copy) != 1)
                    {
                        continue;
                    }
                    foreach (string path in item.Skip(1))
                    {
                        string[] part = path.Split('.', '#');
                        object value = Field(part[0]).GetValue(db);
                        if (value is Array chans)
                        {
                            FieldInfo inner = chans.GetType().GetElementType().GetField(part[1]);
                            object src = chans.GetValue(copy.CopyChnIndex), dst = chans.GetValue(to);
                            if (inner.GetValue(src) is Array from)
                            {
                                Array into = (Array)inner.GetValue(dst);
                                int first = part.Length > 2 ? int.Parse(part[2]) : 0;
                                Array.Copy(from, first, into, first, part.Length > 2 ? 1 : from.Length);
                            }
                            else
                            {
                                inner.SetValue(dst, inner.GetValue(src));
                                chans.SetValue(dst, to);
                            }
                        }
                        else
                        {
                            Array array = (Array)value.GetType().GetField(part[1]).GetValue(value);
                            array.SetValue(array.GetValue(copy.CopyChnIndex), to);
                        }
                    }
                }
            }
        }

        // 每秒：向已登录的客户端发送心跳和电平；客户端长时间无数据则结束会话
        private static void Tick()
        {
            while (true)
            {
                Thread.Sleep(1000);
                lock (locker)
                {
                    if (client != null && DateTime.Now - heard > SessionTimeout)
                    {
                        client = null;
                    }
                    if (client == null)
                    {
                        continue;
                    }
                    Send(client, head, msg_cmd_type.request_heartbeat_cmd, new byte[] { 0 });
                    Levels(out level_cmd_payload level, out xover_limiter_level_cmd_payload bands);
                    Send(client, head, msg_cmd_type.level_cmd, level.ToBytes());
                    Send(client, head, msg_cmd_type.xover_limiter_level_cmd, bands.ToBytes());
                }
            }
        }

        // 电平(0.01dB，表头 -50..+22dB)：信号假定为 +10dB，加上存储的增益，静音为 -50dB；到表头顶端为削波。
        // 压缩器/限幅器在未旁路且电平超过门限(0.1dB)时亮灯。分频限幅各段电平以满度(+22dB)为0，增益衰减为负值
        private static void Levels(out level_cmd_payload level, out xover_limiter_level_cmd_payload bands)
        {
            mute_gain_phase_delay_cmd_payload gains = (mute_gain_phase_delay_cmd_payload)Field("mute_gain_phase_delay_cmd_payload").GetValue(db);
            compressor_cmd_payload comp = (compressor_cmd_payload)Field("compressor_cmd_payload").GetValue(db);
            limiter_cmd_payload lim = (limiter_cmd_payload)Field("limiter_cmd_payload").GetValue(db);
            level = new level_cmd_payload(0);
            bands = new xover_limiter_level_cmd_payload(0);
            for (int ch = 0; ch < 4; ch++)
            {
                int input = gains.input_mute[ch] != 0 ? -5000 : 1000 + gains.input_gain[ch] * 10;
                int output = gains.output_mute[ch] != 0 ? -5000 : 1000 + gains.output_gain[ch] * 10;
                level.input_level[ch] = (short)Math.Max(-5000, Math.Min(2200, input));
                level.output_level[ch] = (short)Math.Max(-5000, Math.Min(2200, output));
                level.input_clip_state[ch] = (byte)(input >= 2200 ? 1 : 0);
                level.output_clip_state[ch] = (byte)(output >= 2200 ? 1 : 0);
                level.input_comp_state[ch] = (byte)(comp.compressor_bypass[ch] != 0 && input > comp.compressor_threshold[ch] * 10 ? 1 : 0);
                level.output_peak_limiter_state[ch] = (byte)(lim.peak_bypass[ch] != 0 && output > lim.peak_threshold[ch] * 10 ? 1 : 0);
                level.output_rms_limiter_state[ch] = (byte)(lim.rms_bypass[ch] != 0 && output > lim.rms_threshold[ch] * 10 ? 1 : 0);
                crossover_mixer_cmd_payload mixer = (crossover_mixer_cmd_payload)((Array)Field("crossover_mixer_cmd_payload").GetValue(db)).GetValue(ch);
                crossover_limiter_cmd_payload limits = (crossover_limiter_cmd_payload)((Array)Field("crossover_limiter_cmd_payload").GetValue(db)).GetValue(ch);
                for (int band = 0; band < 3; band++)
                {
                    int bandLevel = Math.Max(-7200, Math.Min(0, output - 2200 + mixer.mixer_gain[band] * 10));
                    int peak = limits.peak_bypass[band] != 0 ? Math.Min(0, limits.peak_threshold[band] * 10 - bandLevel) : 0;
                    int rms = limits.rms_bypass[band] != 0 ? Math.Min(0, limits.rms_threshold[band] * 10 - bandLevel) : 0;
                    bands.output_level[ch * 3 + band] = (short)bandLevel;
                    bands.comp_level[ch * 3 + band] = (short)Math.Min(peak, rms);
                }
            }
        }

        // 登录后：全部参数、系统设置、网络、各预设名、组信息，最后 data_loading_progress 1
        private static void SendAll()
        {
            SendImage(client, head, db);
            Send(client, head, msg_cmd_type.system_setup_cmd, setup);
            Send(client, head, msg_cmd_type.network_name_parma_cmd, network ?? Network(Local(client)));
            foreach (object preset in presets.Values)
            {
                Send(client, head, msg_cmd_type.preset_scene_name_cmd, Field("preset_scene_name_cmd_payload").GetValue(preset).ToBytes());
            }
            foreach (byte[] group in groups.Values)
            {
                Send(client, head, msg_cmd_type.group_setup_information, group);
            }
            Send(client, head, msg_cmd_type.data_loading_progress, new byte[] { 1 });
        }

        private static void SendImage(IPEndPoint to, byte head, object image)
        {
            foreach ((msg_cmd_type cmd, string name) in fields)
            {
                object value = Field(name).GetValue(image);
                foreach (object item in value is Array array ? array : (System.Collections.IEnumerable)new[] { value })
                {
                    Send(to, head, cmd, item.ToBytes());
                }
            }
        }

        private static void SendFile(IPEndPoint to, byte head, msg_cmd_type cmd, byte[] file)
        {
            for (int position = 0; position < file.Length; position += 47)
            {
                file_send_cmd_payload chunk = new file_send_cmd_payload(0) { file_size = file.Length, file_position = position };
                chunk.valid_data_len = (byte)Math.Min(47, file.Length - position);
                Array.Copy(file, position, chunk.file_data, 0, chunk.valid_data_len);
                Send(to, head, cmd, chunk.ToBytes());
                Thread.Sleep(1);
            }
        }

        // 本机地址：监听所有地址(0.0.0.0)时为发往该客户端所用的本地地址，即程序收到的应答的源地址
        private static IPAddress Local(IPEndPoint remote)
        {
            if (!address.Equals(IPAddress.Any))
            {
                return address;
            }
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(remote);
                return ((IPEndPoint)socket.LocalEndPoint).Address;
            }
        }

        private static byte[] Network(IPAddress ip)
        {
            network_setup_cmd_payload net = new network_setup_cmd_payload(0) { net_type = 0, ip = ip.GetAddressBytes(), netmask = new byte[] { 255, 255, 255, 0 } };
            net.gateway = net.ip.Take(3).Concat(new byte[] { 1 }).ToArray();
            Encoding.ASCII.GetBytes("DSP44 Stand-in").CopyTo(net.dante_device_name, 0);
            return net.ToBytes();
        }

        private static FieldInfo Field(string name)
        {
            return typeof(audio_db_t).GetField(name);
        }

        // 命令在映像中的字段；输出EQ按段号(负载第2字节)区分
        private static FieldInfo Field(msg_cmd_type cmd, byte[] p)
        {
            bool seg9 = (cmd == msg_cmd_type.output_eq_left_cmd || cmd == msg_cmd_type.output_eq_right_cmd) && p[1] == 1;
            string name = fields.Where(f => f.cmd == cmd).Select(f => f.name).FirstOrDefault(n => n.Contains("eq9") == seg9);
            return name == null ? null : Field(name);
        }

        private static void Store(object image, FieldInfo field, byte[] p)
        {
            if (field.FieldType.IsArray)
            {
                ((Array)field.GetValue(image)).SetValue(DataPack.ToStruct(p, field.FieldType.GetElementType()), p[0]);
            }
            else
            {
                field.SetValue(image, DataPack.ToStruct(p, field.FieldType));
            }
        }

        private static object Clone(object image)
        {
            return DataPack.ToStruct(image.ToBytes(), typeof(audio_db_t));
        }

        // 场景文件中的映像：带标识、长度与CRC
        private static byte[] ImageBytes(object image)
        {
            audio_db_t scene = (audio_db_t)image;
            scene.magic = 0x7447;
            scene.length = (ushort)PresetSize;
            byte[] bytes = scene.ToBytes();
            scene.crc16 = (short)DataPack.CalCRC16(bytes, (ushort)(bytes.Length - 2));
            return scene.ToBytes();
        }

        // 出厂参数(与程序复位后的界面一致)：EQ各段为低架滤波(类型0，1倍频程，增益0，段开启，整体旁路)，
        // 分频器关闭(类型2：巴特沃斯一阶)，压缩器与动态EQ开启，限幅器关闭(各开关字节1为开)，通道名与通道预设名为默认名，不锁定
        private static object Factory()
        {
            audio_db_t image = new audio_db_t(0);
            string[] outputs = { "A", "B", "C", "D" };
            compressor_cmd_payload comp = image.compressor_cmd_payload;
            limiter_cmd_payload lim = image.limiter_cmd_payload;
            xover_cmd_payload xover = image.xover_cmd_payload;
            for (byte ch = 0; ch < 4; ch++)
            {
                comp.compressor_threshold[ch] = 220;
                comp.compressor_ratio[ch] = 10;
                comp.compressor_attack[ch] = 10;
                comp.compressor_release[ch] = 100;
                comp.compressor_bypass[ch] = 1;
                lim.peak_release[ch] = 100;
                lim.rms_attack[ch] = 10;
                lim.rms_release[ch] = 500;
                xover.hpf_type[ch] = xover.lpf_type[ch] = 2;
                xover.hpf_freq[ch] = 200;
                xover.lpf_freq[ch] = 200000;
                foreach (eq_left_cmd_payload[] lefts in new[] { image.input_eq_left_cmd_payload, image.output_eq_left_cmd_payload, image.output_eq9_left_cmd_payload })
                {
                    byte seg = (byte)(lefts == image.output_eq9_left_cmd_payload ? 1 : 0);
                    eq_right_cmd_payload[] rights = lefts == image.input_eq_left_cmd_payload ? image.input_eq_right_cmd_payload
                        : seg == 0 ? image.output_eq_right_cmd_payload : image.output_eq9_right_cmd_payload;
                    lefts[ch] = new eq_left_cmd_payload(0) { channel = ch, seg_index = seg, all_bypass = 1 };
                    rights[ch] = new eq_right_cmd_payload(0) { channel = ch, seg_index = seg };
                    for (int i = 0; i < 8 && seg * 8 + i < Freqs.Length; i++)
                    {
                        lefts[ch].bypass[i] = 1;
                        lefts[ch].bw[i] = 100;
                        rights[ch].freq[i] = Freqs[seg * 8 + i];
                    }
                }
                dynamic_eq_cmd_payload deq = new dynamic_eq_cmd_payload(0) { channel = ch };
                crossover_limiter_cmd_payload crossLim = new crossover_limiter_cmd_payload(0) { channel = ch };
                for (int i = 0; i < 3; i++)
                {
                    deq.freq[i] = Freqs[2 + 2 * i];
                    deq.q_value[i] = 141;
                    deq.ratio[i] = 10;
                    deq.attack[i] = 10;
                    deq.release[i] = 100;
                    deq.bypass[i] = 1;
                    crossLim.peak_release[i] = 100;
                    crossLim.rms_attack[i] = 10;
                    crossLim.rms_release[i] = 500;
                }
                image.dynamic_eq_cmd_payload[ch] = deq;
                image.crossover_limiter_cmd_payload[ch] = crossLim;
                image.crossover_eq_cmd_payload[ch] = new crossover_eq_cmd_payload(0) { channel = ch, lpf_freq = new uint[] { 2500, 40000 }, hpf_freq = new uint[] { 2500, 40000 },
                    lpf_type = new byte[] { 2, 2 }, hpf_type = new byte[] { 2, 2 } };
                image.deq_parallel_mixer_cmd_payload[ch].channel = ch;
                image.crossover_mixer_cmd_payload[ch].channel = ch;
                image.fir_file_cmd_payload[ch].channel = ch;
                image.channel_preset_fd_payload[ch] = new channel_preset_fd_cmd_payload(0) { channel = ch };
                Encoding.ASCII.GetBytes("Preset" + outputs[ch]).CopyTo(image.channel_preset_fd_payload[ch].description, 0);
                Encoding.ASCII.GetBytes("Analog" + (ch + 1)).CopyTo(image.analog_input_channel_name_cmd_payload.channel_name, ch * 14);
                Encoding.ASCII.GetBytes("Output" + outputs[ch]).CopyTo(image.output_channel_name_cmd_payload.channel_name, ch * 14);
            }
            image.lock_fun_cmd_payload = new lock_fun_cmd_payload { reserve = new byte[8] };
            return image;
        }

        private static byte[] Take(byte[] payload, int length)
        {
            return payload.Take(Math.Min(Math.Max(length, 1), payload.Length)).ToArray();
        }

        private static void Send(IPEndPoint to, byte head, msg_cmd_type cmd, byte[] payload)
        {
            data_packet frame = new data_packet(0)
            {
                head = head,
                cmd_type = (ushort)cmd,
                packet_length = (ushort)payload.Length,
                payload = new byte[57]
            };
            Array.Copy(payload, frame.payload, Math.Min(payload.Length, 57));
            byte[] bytes = frame.ToBytes();
            frame.crc16 = DataPack.CalCRC16(bytes, (ushort)(bytes.Length - 2));
            bytes = frame.ToBytes();
            udp.Send(bytes, bytes.Length, to);
        }
    }
}
