// Stand-in for the 4-in/4-out audio DSP processor that this program controls (the real device is hardware that these
// machines lack). It answers the program over UDP as the device does: search, login, heartbeat, levels, parameters,
// passwords, presets, file transfers and the serial number. Usage: DspDevice.exe PORT [BIND_ADDRESS=127.0.0.1]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
        // 当前参数：键为命令号(及通道/段号)，值为负载
        private static SortedDictionary<string, byte[]> current = Defaults();
        private static readonly Dictionary<byte, SortedDictionary<string, byte[]>> presets = new Dictionary<byte, SortedDictionary<string, byte[]>>();
        private static readonly Dictionary<byte, byte[]> presetNames = new Dictionary<byte, byte[]>();
        // 密码：类型1为用户(登录)密码，类型0为超级密码
        private static readonly string[] passwords = { "000000", "000000" };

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
                    info.IP = address.GetAddressBytes();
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
                    Send(remote, frame.head, cmd, login.ToBytes());
                    if (login.state == (byte)login_status_type.password_passed)
                    {
                        client = remote;
                        head = frame.head;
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
                case msg_cmd_type.preset_scene_name_cmd:
                    // 存储：当前参数存入该预设
                    presets[p[0]] = new SortedDictionary<string, byte[]>(current);
                    presetNames[p[0]] = Take(p, frame.packet_length);
                    Send(remote, frame.head, cmd, presetNames[p[0]]);
                    break;
                case msg_cmd_type.preset_scene_load_save_cmd:
                    byte[] answer = Take(p, frame.packet_length);
                    if (p[1] == 0 && presets.ContainsKey(p[0]))
                    {
                        current = new SortedDictionary<string, byte[]>(presets[p[0]]);
                        Send(remote, frame.head, cmd, answer);
                        SendAll();
                        break;
                    }
                    answer[1] = 3;
                    Send(remote, frame.head, cmd, answer);
                    break;
                case msg_cmd_type.upgrade_send_cmd:
                case msg_cmd_type.fir_file_send_cmd:
                case msg_cmd_type.scene_send_cmd:
                case msg_cmd_type.outputChnn_file_preset_cmd:
                    file_send_cmd_payload chunk = (file_send_cmd_payload)DataPack.ToStruct(p, typeof(file_send_cmd_payload));
                    byte fileType = (byte)(cmd == msg_cmd_type.upgrade_send_cmd ? 0 : cmd == msg_cmd_type.fir_file_send_cmd ? 1 : cmd == msg_cmd_type.scene_send_cmd ? 2 : 3);
                    bool last = chunk.ack_flag == 2 || chunk.file_position + chunk.valid_data_len >= chunk.file_size;
                    Send(remote, frame.head, msg_cmd_type.File_Respone_cmd, new byte[] { fileType, (byte)(last ? 2 : 0) });
                    break;
                case msg_cmd_type.level_cmd:
                case msg_cmd_type.search_cmd:
                    break;
                default:
                    if (cmd == msg_cmd_type.system_setup_cmd && p[3] == 1)
                    {
                        current = Defaults();
                    }
                    current[Key(cmd, p)] = Take(p, frame.packet_length);
                    Send(remote, frame.head, cmd, current[Key(cmd, p)]);
                    break;
            }
        }

        // 每秒：向已登录的客户端发送心跳和电平
        private static void Tick()
        {
            while (true)
            {
                Thread.Sleep(1000);
                lock (locker)
                {
                    if (client == null)
                    {
                        continue;
                    }
                    Send(client, head, msg_cmd_type.request_heartbeat_cmd, new byte[] { 0 });
                    Send(client, head, msg_cmd_type.level_cmd, Levels().ToBytes());
                }
            }
        }

        // 电平：由存储的增益与静音算出 (0 无信号，1..8 每3dB一级，9 削波)，信号假定为 -12dB
        private static level_cmd_payload Levels()
        {
            mute_gain_phase_delay_cmd_payload gains = (mute_gain_phase_delay_cmd_payload)DataPack.ToStruct(current[Key(msg_cmd_type.mute_gain_phase_delay_cmd, null)], typeof(mute_gain_phase_delay_cmd_payload));
            level_cmd_payload level = new level_cmd_payload(0);
            for (int i = 0; i < 4; i++)
            {
                level.input_level[i] = Step(gains.input_mute[i], gains.input_gain[i]);
                level.output_level[i] = Step(gains.output_mute[i], gains.output_gain[i]);
            }
            return level;
        }

        private static short Step(byte mute, short gain)
        {
            double db = -12 + gain / 10.0;
            return (short)(mute != 0 ? 0 : db > 0 ? 9 : db < -21 ? 1 : 8 - (int)Math.Floor(-db / 3));
        }

        private static void SendAll()
        {
            foreach (KeyValuePair<string, byte[]> item in current)
            {
                Send(client, head, (msg_cmd_type)int.Parse(item.Key.Split(':')[0]), item.Value);
            }
            foreach (KeyValuePair<byte, byte[]> name in presetNames)
            {
                Send(client, head, msg_cmd_type.preset_scene_name_cmd, name.Value);
            }
            Send(client, head, msg_cmd_type.data_loading_progress, new byte[] { 1 });
        }

        // 按通道(及EQ段)保存的命令带上通道号
        private static string Key(msg_cmd_type cmd, byte[] p)
        {
            switch (cmd)
            {
                case msg_cmd_type.input_eq_left_cmd:
                case msg_cmd_type.input_eq_right_cmd:
                case msg_cmd_type.output_eq_left_cmd:
                case msg_cmd_type.output_eq_right_cmd:
                    return ((int)cmd).ToString("D2") + ":" + p[0] + ":" + p[1];
                case msg_cmd_type.dynamic_eq_cmd:
                case msg_cmd_type.crossover_eq_cmd:
                case msg_cmd_type.crossover_limiter_cmd:
                case msg_cmd_type.deq_parallel_mixer_cmd:
                case msg_cmd_type.crossover_mixer_cmd:
                    return ((int)cmd).ToString("D2") + ":" + p[0];
                default:
                    return ((int)cmd).ToString("D2");
            }
        }

        // 出厂参数：EQ各段为峰值滤波(1倍频程)，分频器关闭，动态处理器旁路
        private static SortedDictionary<string, byte[]> Defaults()
        {
            SortedDictionary<string, byte[]> list = new SortedDictionary<string, byte[]>();
            void Add(msg_cmd_type cmd, object payload)
            {
                byte[] p = payload.ToBytes();
                list[Key(cmd, p)] = p;
            }
            uint[] freqs = { 310, 620, 1250, 2500, 5000, 10000, 20000, 40000, 80000, 160000 };
            Add(msg_cmd_type.system_setup_cmd, new system_setup_cmd_payload());
            Add(msg_cmd_type.mute_gain_phase_delay_cmd, new mute_gain_phase_delay_cmd_payload(0));
            Add(msg_cmd_type.matrix_route_cmd, new matrix_route_cmd_payload(0));
            Add(msg_cmd_type.link_channel_cmd, new link_channel_cmd_payload(0));
            Add(msg_cmd_type.signal_generator_cmd, new signal_generator_cmd_payload(0));
            compressor_cmd_payload comp = new compressor_cmd_payload(0);
            limiter_cmd_payload lim = new limiter_cmd_payload(0);
            xover_cmd_payload xover = new xover_cmd_payload(0);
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
                lim.peak_bypass[ch] = lim.rms_bypass[ch] = 1;
                xover.hpf_freq[ch] = 200;
                xover.lpf_freq[ch] = 200000;
                for (byte seg = 0; seg < 2; seg++)
                {
                    eq_left_cmd_payload left = new eq_left_cmd_payload(0) { channel = ch, seg_index = seg, all_bypass = 1 };
                    eq_right_cmd_payload right = new eq_right_cmd_payload(0) { channel = ch, seg_index = seg };
                    for (int i = 0; i < 8 && seg * 8 + i < freqs.Length; i++)
                    {
                        left.etype[i] = 1;
                        left.bw[i] = 100;
                        right.freq[i] = freqs[seg * 8 + i];
                    }
                    if (seg == 0)
                    {
                        Add(msg_cmd_type.input_eq_left_cmd, left);
                        Add(msg_cmd_type.input_eq_right_cmd, right);
                    }
                    Add(msg_cmd_type.output_eq_left_cmd, left);
                    Add(msg_cmd_type.output_eq_right_cmd, right);
                }
                dynamic_eq_cmd_payload deq = new dynamic_eq_cmd_payload(0) { channel = ch };
                crossover_eq_cmd_payload cross = new crossover_eq_cmd_payload(0) { channel = ch };
                crossover_limiter_cmd_payload crossLim = new crossover_limiter_cmd_payload(0) { channel = ch };
                for (int i = 0; i < 3; i++)
                {
                    deq.freq[i] = freqs[2 + 2 * i];
                    deq.q_value[i] = 141;
                    deq.ratio[i] = 10;
                    deq.attack[i] = 10;
                    deq.release[i] = 100;
                    deq.bypass[i] = 1;
                    crossLim.peak_release[i] = 100;
                    crossLim.rms_attack[i] = 10;
                    crossLim.rms_release[i] = 500;
                    crossLim.peak_bypass[i] = crossLim.rms_bypass[i] = 1;
                }
                cross.lpf_freq = new uint[] { 2500, 40000 };
                cross.hpf_freq = new uint[] { 2500, 40000 };
                Add(msg_cmd_type.dynamic_eq_cmd, deq);
                Add(msg_cmd_type.crossover_eq_cmd, cross);
                Add(msg_cmd_type.crossover_limiter_cmd, crossLim);
                Add(msg_cmd_type.deq_parallel_mixer_cmd, new deq_parallel_mixer_cmd_payload(0) { channel = ch });
                Add(msg_cmd_type.crossover_mixer_cmd, new crossover_mixer_cmd_payload(0) { channel = ch });
            }
            Add(msg_cmd_type.compressor_cmd, comp);
            Add(msg_cmd_type.limiter_cmd, lim);
            Add(msg_cmd_type.xover_cmd, xover);
            return list;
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
