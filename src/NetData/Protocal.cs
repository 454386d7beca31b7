/*
 * Defines the exact byte layouts of the messages exchanged with a multi-channel audio device, plus
 * a few shared helpers. Every struct uses sequential layout with Pack = 1, so marshalled fields
 * sit back to back with no padding. Each fixed array gets its length from ByValArray and SizeConst
 * rather than from the managed array. Most payload structs fit inside the 57-byte payload of the
 * 64-byte data_packet frame, whose 16-bit cmd_type can hold any msg_cmd_type code from 0 to 47.
 * ChannelPresetCmdData, fir_file_cmd_payload and audio_db_t are far larger and embed smaller
 * payloads by value. Structs that hold arrays depend on their int constructor, which ignores its
 * argument, to allocate those arrays at the declared lengths before marshalling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace WpfApp.NetData
{
    /// <summary>
    /// Has no instance state: every member is static or a nested type, so callers reach each one
    /// through the class name, such as Protocal.data_packet.
    /// </summary>
    public class Protocal
    {
        /// <summary>
        /// Returns the 16-byte binary form that BinaryWriter writes for a decimal. That form is
        /// four little-endian 32-bit integers: the low, middle and high parts of the 96-bit
        /// integer, then the sign-and-scale flags. For example, 1.5m is the integer 15 with scale
        /// 1, so its first byte is 0x0F and its last four bytes are 00 00 01 00. The result has
        /// length 16 for every input, zero included.
        /// </summary>
        public static byte[] DecimalToByteArray(decimal src)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(src);
                    // The array is taken while the writer is still open. This works because
                    // Write(decimal) passes its bytes straight through to the MemoryStream, so all
                    // 16 bytes are already in the stream at this point.
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// These are mutable static fields, not constants. Every four-element array in this file
        /// gets its length from a literal SizeConst and a literal new T[4], so changing either
        /// value resizes no marshalled layout and no array that the constructors allocate.
        /// </summary>
        public static int INPUT_CHANNEL_NUM = 4;
        public static int OUTPUT_CHANNEL_NUM = 4;

        /// <summary>
        /// Maps an integer key to a two-element int pair. The first element ranges from 0 to 3 and
        /// the second is 1, 3, 5 or 7. Keys are sparse: 1, 3, 5, 7, 10, 12, 14, 17, 19 and 21 are
        /// absent, so the indexer throws KeyNotFoundException for them, while TryGetValue returns
        /// false. The dictionary is public, static and mutable, so any change made by one caller is
        /// seen by all of them.
        /// </summary>
        public static Dictionary<int, int[]> xover_type_list = new Dictionary<int, int[]>()
        {
            { 0, new int[] { 3, 1 } },
            { 2, new int[] { 0, 1 } },
            { 4, new int[] { 0, 3 } },
            { 6, new int[] { 0, 5 } },
            { 8, new int[] { 0, 7 } },
            { 9, new int[] { 1, 1 } },
            { 11, new int[] { 1, 3 } },
            { 13, new int[] { 1, 5 } },
            { 15, new int[] { 1, 7 } },
            { 16, new int[] { 2, 1 } },
            { 18, new int[] { 2, 3 } },
            { 20, new int[] { 2, 5 } },
            { 22, new int[] { 2, 7 } },
        };

        /// <summary>
        /// The codes run without gaps from 0 to 47. The enum's underlying type is int, but
        /// data_packet.cmd_type is UInt16, so storing a code there needs an explicit cast; every
        /// value fits. system_setup_cmd is 0, which is also the value of a cmd_type field that has
        /// never been set.
        /// </summary>
        public enum msg_cmd_type
        {
            system_setup_cmd = 0,
            mute_gain_phase_delay_cmd = 0x01,
            matrix_route_cmd = 0x02,
            input_eq_left_cmd = 0x03,
            input_eq_right_cmd = 0x04,
            output_eq_left_cmd = 0x05,
            output_eq_right_cmd = 0x06,
            limiter_cmd = 0x07,
            compressor_cmd = 0x08,
            level_cmd = 0x09,
            analog_input_channel_name_cmd = 10,
            output_channel_name_cmd = 11,
            preset_scene_name_cmd = 12,
            preset_scene_load_save_cmd = 13,
            user_login_cmd = 14,
            xover_cmd = 15,
            data_loading_progress = 16,
            group_setup_information = 17,
            group_eq_left_cmd = 18,
            group_eq_right_cmd = 19,
            group_output_eq_left_cmd = 20,
            group_output_eq_right_cmd = 21,
            group_mute_gain_phase_delay_cmd = 22,
            scene_send_cmd = 23,
            scene_backup_send_cmd = 24,
            fir_file_send_cmd = 25,
            fir_control_parma_cmd = 26,
            upgrade_send_cmd = 27,
            copy_channel_parma_cmd = 28,
            network_name_parma_cmd = 29,
            link_channel_cmd = 30,
            lock_func_cmd = 31,
            pwd_modify_cmd = 32,
            request_groupParameter_cmd = 33,
            request_heartbeat_cmd = 34,
            request_serialNumber_cmd = 35,
            search_cmd = 36,
            outputChnn_file_preset_cmd = 37,
            production_filter_cmd = 38,
            File_Respone_cmd = 39,
            dynamic_eq_cmd = 40,
            crossover_eq_cmd = 41,
            crossover_limiter_cmd=42,
            deq_parallel_mixer_cmd=43,
            crossover_mixer_cmd=44,
            output_channel_preset_fd_cmd=45,
            xover_limiter_level_cmd =46,
            signal_generator_cmd =47,
        }

        /// <summary>
        /// Marshals to a single byte. Under Pack = 1, Marshal.SizeOf reports 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct request_heartbeat_cmd_payload
        {
            public byte connect_state;
        }

        /// <summary>
        /// Has the same one-byte shape as request_heartbeat_cmd_payload, so the byte image alone
        /// does not tell the two apart; the surrounding command code has to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct searchCmdData
        {
            public byte Confirm;
        }

        /// <summary>
        /// Marshals to 25 bytes: 1 + 6 + 16 + 1 + 1. It has no constructor that allocates password
        /// and version, so new user_login_cmd_payload() leaves both arrays null. A caller must
        /// assign arrays of 6 and 16 bytes before marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct user_login_cmd_payload
        {
            public byte user_permission;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] password;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] version;
            /// <summary>
            /// Carries one of the three login_status_type values, stored as a byte.
            /// </summary>
            public byte state;
            public byte IsHaveDante;
        }

        /// <summary>
        /// 登录结果(user_login_cmd_payload.state)
        /// </summary>
        public enum login_status_type
        {
            password_passed = 0,
            password_error = 1,
            other_user_is_login = 2
        }

        /// <summary>
        /// Four one-byte settings, 4 bytes in total. It has no arrays, so a default instance can be
        /// marshalled as it is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct system_setup_cmd_payload
        {
            public byte language;
            public byte lcd_standby_time;
            public byte lock_screen;
            public byte factory_data_reset;
        }

        /// <summary>
        /// The frame marshals to 64 bytes: head 1, cmd_type 2, packet_length 2, payload 57 and
        /// crc16 2. The marshaller writes multi-byte fields in the host's byte order, which is
        /// little-endian on x86 and x64.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct data_packet
        {
            public byte head;
            public UInt16 cmd_type;
            public UInt16 packet_length;
            /// <summary>
            /// Any payload struct here of 57 bytes or fewer can be copied into this array.
            /// file_send_cmd_payload fills it exactly: 4 + 4 + 1 + 1 + 47 = 57.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 57)] //填入put的数据大小
            public byte[] payload;
            public UInt16 crc16;
            /// <summary>
            /// The argument is unused. data_packet(0) sets head to 0xFE and crc16 to a fixed
            /// starting value, while new data_packet() leaves every field zero and payload null.
            /// </summary>
            public data_packet(int v)
            {
                head = 0xFE;
                // payload starts as null, so a 57-byte array must be assigned before the frame is
                // marshalled.
                payload = null;
                cmd_type = 0x00;
                packet_length = 0x00;
                crc16 = 0xd65;
            }
        }

        /// <summary>
        /// Marshals to 33 bytes: 1 + 4 + 1 + 2 + 4 + 4 + 4 + 2 + 2 + 1 + 4 + 4. The two reserve
        /// fields add eight bytes at the end, which the constructor sets to zero. The channel array
        /// is the only array, so the int constructor has to be used for it to exist.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct signal_generator_cmd_payload
        {
            public byte bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] channel;
            public byte signal_type;
            public Int16 gain;
            public uint sine_freq;
            public uint sweep_start_freq;
            public uint sweep_stop_freq;
            public UInt16 sweep_steps;
            public UInt16 sweep_cycles;
            public byte sweep_on_off;
            public uint reserve1;
            public uint reserve2;
            /// <summary>
            /// Sets sine_freq to 1000, a sweep from 20 to 20000 over 4 steps and 5 cycles, and
            /// leaves bypass, gain, signal_type and sweep_on_off at 0.
            /// </summary>
            public signal_generator_cmd_payload(int v)
            {
                bypass = 0;
                channel = new byte[4];
                signal_type = 0;
                gain = 0;
                sine_freq = 1000;
                sweep_start_freq = 20;
                sweep_stop_freq = 20000;
                sweep_steps = 4;
                sweep_cycles = 5;
                sweep_on_off = 0;
                reserve1 = 0;
                reserve2 = 0;
            }
        }

        /// <summary>
        /// Marshals to 50 bytes: 4 + 1 + 1 + 4 + 4 + 4 + 32. The three address fields are four raw
        /// bytes each, and DeviceName is a 32-byte buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ProductionTypeCmdData
        {
            public int ProId;
            public byte InputChnnCount;
            public byte OutputChnnCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] IP;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] NetMask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] Gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] DeviceName;
            /// <summary>
            /// Sets ProId to a fixed number and both channel counts to 4. It allocates every
            /// address and name buffer at its declared length.
            /// </summary>
            public ProductionTypeCmdData(int v)
            {
                ProId = 20230210;
                InputChnnCount = 4;
                OutputChnnCount = 4;
                IP = new byte[4];
                NetMask = new byte[4];
                Gateway = new byte[4];
                DeviceName = new byte[32];
            }
        }

        /// <summary>
        /// Gathers one complete set of channel settings. Its FIR table alone is 512 floats, or 2048
        /// bytes, so the struct is far beyond the 57-byte data_packet payload. The three-element
        /// limiter and crossover_mixer_gain arrays have the same counts as those in
        /// crossover_limiter_cmd_payload and crossover_mixer_cmd_payload. The two-element crossover
        /// arrays match crossover_eq_cmd_payload. The sixteen EQ entries are twice the eight held
        /// by one eq_left_cmd_payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ChannelPresetCmdData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] chnn;
            public byte mute;
            public Int16 gain;
            public byte invert;
            public UInt16 delay;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] rms_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] rms_attack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] rms_release;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] rms_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] peak_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] peak_release;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] peak_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] crossover_mixer_gain;
            public byte lpf_bypass;
            public byte hpf_bypass;
            public byte lpf_type;
            public byte hpf_type;
            public uint lpf_freq;
            public uint hpf_freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] crossover_lpf_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] crossover_hpf_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] crossover_lpf_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] crossover_hpf_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public uint[] crossover_lpf_freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public uint[] crossover_hpf_freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] crossover_link_enable;
            public byte eq_all_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] eq_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] eq_etype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public Int16[] eq_gain;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public UInt16[] eq_bw;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public uint[] freq;
            public byte fir_bypass;
            /// <summary>
            /// This field is a float array, not the struct type of the same name. Its 512 entries
            /// line up with Taps, which the constructor sets to 512.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public float[] fir_file_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)] public byte[] description;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)] public byte[] fir_description;
            public Int16 Taps;
            /// <summary>
            /// The nested payloads are laid out inline at this point: dynamic_eq_cmd_payload adds
            /// 56 bytes and deq_parallel_mixer_cmd_payload adds 7. Reordering or resizing either of
            /// them shifts Fir_latency_bypass and Fir_latency_Time.
            /// </summary>
            public dynamic_eq_cmd_payload dynamic_Eq_Cmd;
            public deq_parallel_mixer_cmd_payload deq_Parallel_Mixer_Cmd;
            public byte Fir_latency_bypass;
            public UInt16 Fir_latency_Time;
            /// <summary>
            /// Allocates each array at its SizeConst length and builds both nested payloads through
            /// their own int constructors, so no inner array is left null.
            /// </summary>
            public ChannelPresetCmdData(int v)
            {
                chnn = new byte[4];
                mute = 0;
                gain = 0;
                invert = 0;
                delay = 0;
                rms_threshold = new Int16[3];
                rms_attack = new UInt16[3];
                rms_release = new UInt16[3];
                rms_bypass = new byte[3];
                peak_threshold = new Int16[3];
                peak_release = new UInt16[3];
                peak_bypass = new byte[3];
                crossover_mixer_gain = new Int16[3];
                lpf_type = 0;
                hpf_type = 0;
                lpf_freq = 0;
                hpf_freq = 0;
                crossover_lpf_type = new byte[2];
                crossover_hpf_type = new byte[2];
                crossover_lpf_freq = new uint[2];
                crossover_hpf_freq = new uint[2];
                crossover_link_enable = new byte[2];
                eq_all_bypass = 0;
                eq_bypass = new byte[16];
                eq_etype = new byte[16];
                eq_gain = new Int16[16];
                eq_bw = new UInt16[16];
                freq = new uint[16];
                fir_bypass = 0;
                fir_file_cmd_payload = new float[512];
                description = new byte[20];
                fir_description = new byte[20];
                lpf_bypass = 0;
                hpf_bypass = 0;
                crossover_lpf_bypass = new byte[2];
                crossover_hpf_bypass = new byte[2];
                Taps = 512;
                deq_Parallel_Mixer_Cmd = new deq_parallel_mixer_cmd_payload(0);
                dynamic_Eq_Cmd = new dynamic_eq_cmd_payload(0);
                Fir_latency_bypass = 0;
                Fir_latency_Time = 0;
            }
        }

        /// <summary>
        /// A single 32-byte buffer. The int constructor is needed because new serialNumberCmdData()
        /// leaves the array null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct serialNumberCmdData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] serialNumber;
            public serialNumberCmdData(int v)
            {
                serialNumber = new byte[32];
            }
        }

        /// <summary>
        /// Marshals to 48 bytes: two arrays of twelve Int16 values, 24 bytes each.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct xover_limiter_level_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] public Int16[] output_level;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] public Int16[] comp_level;
            public xover_limiter_level_cmd_payload(int v)
            {
                output_level = new Int16[12];
                comp_level = new Int16[12];
            }
        }

        /// <summary>
        /// Marshals to 15 bytes: seven one-byte flags followed by eight reserve bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct lock_fun_cmd_payload
        {
            public byte lock_mixer;
            public byte lock_in_eq;
            public byte lock_comp;
            public byte lock_xover;
            public byte lock_out_eq;
            public byte hide_lock_param;
            public byte crossover_limiter_lock;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] reserve;
            /// <summary>
            /// By default lock_mixer and lock_in_eq are 0, and the other five flags are 1.
            /// </summary>
            public lock_fun_cmd_payload(int v)
            {
                lock_mixer = 0;
                lock_in_eq = 0;
                lock_comp = 1;
                lock_xover = 1;
                lock_out_eq = 1;
                hide_lock_param = 1;
                crossover_limiter_lock = 1;
                reserve = new byte[8];
            }
        }

        /// <summary>
        /// Marshals to 46 bytes: 4 + 1 + 1 + 32 + 4 + 4. group_id comes first as a 32-bit value,
        /// followed by the one-byte sub_cmd and group_InOrOut.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct group_cmd_payload
        {
            public UInt32 group_id;
            public byte sub_cmd;
            public byte group_InOrOut;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] groupName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] dev_ip;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] group_chnn;
            public group_cmd_payload(int v)
            {
                group_id = 0;
                group_InOrOut = 0;
                sub_cmd = 0;
                groupName = new byte[32];
                dev_ip = new byte[4];
                group_chnn = new byte[4];
            }
        }

        /// <summary>
        /// Marshals to 56 bytes and holds eight bands. It opens with group_id, group_InOrOut and
        /// seg_index in the same order as group_eq_right_cmd_payload, so both halves of one group
        /// EQ share that header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct group_eq_left_cmd_payload
        {
            public UInt32 group_id;
            public byte group_InOrOut;
            public byte seg_index;
            public byte reset_flag;
            public byte allbypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public Int16[] gain;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public Int16[] BW;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] eq_type;
            public group_eq_left_cmd_payload(int v)
            {
                group_id = 0;
                seg_index = 0;
                group_InOrOut = 0;
                reset_flag = 0;
                allbypass = 0;
                bypass = new byte[8];
                gain = new Int16[8];
                BW = new Int16[8];
                eq_type = new byte[8];
            }
        }

        /// <summary>
        /// Marshals to 38 bytes: the shared six-byte header plus eight 32-bit frequencies. Together
        /// with the left half's 56 bytes, the two would not fit one 57-byte payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct group_eq_right_cmd_payload
        {
            public UInt32 group_id;
            public byte group_InOrOut;
            public byte seg_index;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public int[] freq;
            public group_eq_right_cmd_payload(int v)
            {
                group_id = 0;
                seg_index = 0;
                group_InOrOut = 0;
                freq = new int[8];
            }
        }

        /// <summary>
        /// Marshals to exactly 57 bytes, the whole data_packet payload. file_data is a fixed
        /// 47-byte chunk.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct file_send_cmd_payload
        {
            public int file_size;
            public int file_position;
            public byte valid_data_len;
            public byte ack_flag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 47)] public byte[] file_data;
            /// <summary>
            /// valid_data_len starts at 47, the full chunk length. file_size starts at a fixed
            /// number that has to be overwritten for a real transfer.
            /// </summary>
            public file_send_cmd_payload(int v)
            {
                file_size = 1021;
                file_position = 0;
                valid_data_len = 47;
                ack_flag = 0;
                file_data = new byte[47];
            }
        }

        /// <summary>
        /// Marshals to 2073 bytes: 1 + 1 + 1 + 2048 + 20 + 2. That is far more than one data_packet
        /// payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct fir_file_cmd_payload
        {
            public byte input_or_output;
            public byte channel;
            public byte bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public float[] fir_data;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)] public byte[] description;
            public Int16 Taps;
            /// <summary>
            /// Sets Taps to 512 to match the 512-entry fir_data array. input_or_output starts at 1
            /// and channel at 0.
            /// </summary>
            public fir_file_cmd_payload(int v)
            {
                input_or_output = 1;
                channel = 0;
                bypass = 0;
                fir_data = new float[512];
                description = new byte[20];
                Taps = 512;
            }
        }

        /// <summary>
        /// Marshals to 21 bytes: one channel byte and a 20-byte description, the same length as the
        /// description fields in the FIR structs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct channel_preset_fd_cmd_payload
        {
            public byte channel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)] public byte[] description;
            public channel_preset_fd_cmd_payload(int v)
            {
                channel = 0;
                description = new byte[20];
            }
        }

        /// <summary>
        /// Marshals to 19 bytes: three header bytes, two four-byte flag arrays and four UInt16
        /// latency values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct fir_control_cmd_payload
        {
            public byte sub_cmd;
            public byte input_or_output;
            public byte channel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] fir_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] fir_link;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] fir_latency;
            /// <summary>
            /// sub_cmd and input_or_output both start at 1. Each four-entry array is allocated
            /// here, because new fir_control_cmd_payload() would leave them null.
            /// </summary>
            public fir_control_cmd_payload(int v)
            {
                sub_cmd = 1;
                input_or_output = 1;
                channel = 0;
                fir_bypass = new byte[4];
                fir_link = new byte[4];
                fir_latency = new UInt16[4];
            }
        }

        /// <summary>
        /// Marshals to 56 bytes and fits one payload. Each array has four entries, indexed 0 to 3.
        /// Inputs and outputs are laid out as separate arrays rather than interleaved.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct mute_gain_phase_delay_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] input_mute;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] output_mute;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Int16[] input_gain;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Int16[] output_gain;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] input_phase;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] output_phase;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] input_delay;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] output_delay;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] output_delay_lock;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] output_gain_phase;
            public mute_gain_phase_delay_cmd_payload(int v)
            {
                input_mute = new byte[4];
                output_mute = new byte[4];
                input_gain = new Int16[4];
                output_gain = new Int16[4];
                input_phase = new byte[4];
                output_phase = new byte[4];
                input_delay = new UInt16[4];
                output_delay = new UInt16[4];
                output_delay_lock = new byte[4];
                output_gain_phase = new byte[4];
            }
        }

        /// <summary>
        /// Marshals to 53 bytes: 4 + 16 + 32 + 1. The 16 matrix entries equal INPUT_CHANNEL_NUM
        /// times OUTPUT_CHANNEL_NUM at their defaults. matrix_gain carries one Int16 for each
        /// matrix entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct matrix_route_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] input_route;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] matrix;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public Int16[] matrix_gain;
            public byte locked;
            public matrix_route_cmd_payload(int v)
            {
                locked = 0;
                input_route = new byte[4];
                matrix = new byte[16];
                matrix_gain = new Int16[16];
            }
        }

        /// <summary>
        /// Marshals to 53 bytes and carries eight bands of bypass, type, gain and bandwidth.
        /// Frequencies are carried separately in eq_right_cmd_payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct eq_left_cmd_payload
        {
            public byte channel;
            public byte seg_index;
            public byte all_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] etype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public Int16[] gain;
            /// <summary>
            /// Unsigned, so bandwidth values span 0 to 65535, while gain beside it is signed.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public UInt16[] bw;
            public byte reset_flag;
            public byte locked;
            public eq_left_cmd_payload(int v)
            {
                channel = 0;
                seg_index = 0;
                all_bypass = 0;
                bypass = new byte[8];
                etype = new byte[8];
                gain = new Int16[8];
                bw = new UInt16[8];
                reset_flag = 0;
                locked = 0;
            }
        }

        /// <summary>
        /// Marshals to 35 bytes. Adding its 32 frequency bytes to the 53-byte left half would give
        /// 85, which exceeds the 57-byte payload; split this way, each half fits.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct eq_right_cmd_payload
        {
            public byte channel;
            public byte seg_index;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public uint[] freq;
            public byte locked;
            public eq_right_cmd_payload(int v)
            {
                channel = 0;
                seg_index = 0;
                freq = new uint[8];
                locked = 0;
            }
        }

        /// <summary>
        /// Marshals to 37 bytes: four 16-bit arrays of four entries, four bypass bytes and locked.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct compressor_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Int16[] compressor_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] compressor_ratio;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] compressor_attack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] compressor_release;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] compressor_bypass;
            public byte locked;
            public compressor_cmd_payload(int v)
            {
                compressor_threshold = new Int16[4];
                compressor_ratio = new UInt16[4];
                compressor_attack = new UInt16[4];
                compressor_release = new UInt16[4];
                compressor_bypass = new byte[4];
                locked = 0;
            }
        }

        /// <summary>
        /// Marshals to 49 bytes. Frequencies are 32-bit per channel, and types and bypass flags are
        /// one byte each.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct xover_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] lpf_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] hpf_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public uint[] lpf_freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public uint[] hpf_freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] lpf_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] hpf_bypass;
            public byte locked;
            public xover_cmd_payload(int v)
            {
                lpf_type = new byte[]{0,0,0,0};
                hpf_type = new byte[]{0, 0, 0, 0 };
                lpf_freq = new uint[]{0, 0, 0, 0 };
                hpf_freq = new uint[]{0, 0, 0, 0 };
                locked = 0;
                hpf_bypass = new byte[] { 0, 0, 0, 0 };
                lpf_bypass = new byte[] { 0, 0, 0, 0 };
            }
        }



        /// <summary>
        /// Marshals to 49 bytes. The peak section has threshold and release but no attack array, so
        /// it is 8 bytes shorter than the RMS section.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct limiter_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Int16[] rms_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] rms_attack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] rms_release;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] rms_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Int16[] peak_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public UInt16[] peak_release;   //attack part is fixed, just 0ms.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] peak_bypass;
            public byte locked;
            public limiter_cmd_payload(int v)
            {
                rms_threshold = new Int16[4] { 0, 0, 0, 0 };
                rms_attack = new UInt16[4] { 0, 0, 0, 0 };
                rms_release = new UInt16[4] { 0, 0, 0, 0 };
                rms_bypass = new byte[4] { 0, 0, 0, 0 };
                peak_release = new UInt16[4] { 0, 0, 0, 0 };
                peak_bypass = new byte[4] { 0, 0, 0, 0 };
                peak_threshold = new Int16[4] { 0, 0, 0, 0 };
                locked = 0;
            }
        }


        /*
         * the value of output_level & input_level & output_rms_limiter_state  is
         0:          signal not detected;
         1:          signal < -21 dB;
         2:          -21 <= signal < -18 dB
         3:          -18 <= signal < -15 dB
         4:          -15 <= signal < -12 dB
         5:          -12 <= signal < -9 dB
         6:          -9 <= signal < -6 dB
         7:          -6 <= signal < -3 dB
         8:          -3 <= signal <= 0 dB
         9:          clip;
                    
        */
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct level_cmd_payload
        {
            /// <summary>
            /// Marshals to 36 bytes. The level arrays are Int16, so a reading on the 0 to 9 scale
            /// above takes two bytes per channel, while the five state arrays take one byte each.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Int16[] input_level;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public Int16[] output_level;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] input_comp_state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] input_clip_state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] output_peak_limiter_state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] output_rms_limiter_state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] output_clip_state;
            public level_cmd_payload(int v)
            {
                input_level=new Int16[4] { 0, 0, 0, 0 };
                output_level = new Int16[4] { 0, 0, 0, 0 };
                input_comp_state = new byte[4] { 0, 0, 0, 0 };
                input_clip_state = new byte[4] { 0, 0, 0, 0 };
                output_peak_limiter_state = new byte[4] { 0, 0, 0, 0 };
                output_rms_limiter_state = new byte[4] { 0, 0, 0, 0 };
                output_clip_state = new byte[4] { 0, 0, 0, 0 };
             }
        }

        /// <summary>
        /// A 56-byte name buffer, one byte short of the full payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct analog_input_channel_name_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)] public byte[] channel_name;
            public analog_input_channel_name_cmd_payload(int v)
            {
                channel_name = new byte[56];

            }
        }

        /// <summary>
        /// Same 56-byte layout as the analog input name payload, so the command code is what tells
        /// the two apart.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct output_channel_name_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)] public byte[] channel_name;
            public output_channel_name_cmd_payload(int v)
            {
                channel_name = new byte[56];
            }
        }

        /// <summary>
        /// Marshals to 14 bytes. Both password fields are six bytes, the same length as the
        /// password in user_login_cmd_payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct password_set_cmd_payload
        {
            public byte passwordd_type;
            public byte password_state;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] old_password;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] new_password;
            public password_set_cmd_payload(int v)
            {
                passwordd_type = 0;
                password_state = 0;
                old_password = new byte[6];
                new_password = new byte[6];

            }
        }
        /// <summary>
        /// Marshals to 34 bytes: scene_id, locked and a 32-byte name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct preset_scene_name_cmd_payload
        {
            public byte scene_id;
            public byte locked;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] preset_scene_name;
            public preset_scene_name_cmd_payload(int v)
            {
                scene_id = 0;
                locked = 0;
                preset_scene_name = new byte[32];
            }
        }

        /// <summary>
        /// Marshals to 18 bytes. scene_list has 16 one-byte entries after the two header bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct preset_scene_load_save_cmd_payload
        {
            public byte scene_id;
            public byte sub_cmd;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] scene_list;
            public preset_scene_load_save_cmd_payload(int v)
            {
                scene_id = 0;
                sub_cmd = 0;
                scene_list = new byte[16];
            }
        }

        /// <summary>
        /// Marshals to 10 bytes: four input flags, four output flags and two AES flags.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct link_channel_cmd_payload
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] inputLink;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] outputLink;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] AESLink;
            public link_channel_cmd_payload(int v)
            {
                inputLink = new byte[] { 0, 0, 0, 0 };
                outputLink = new byte[] { 0, 0, 0, 0 };
                AESLink = new byte[] { 0, 0 };
            }
        }

        /// <summary>
        /// Marshals to 46 bytes. The constructor sets net_type to 1, dhcp to 0 and the three
        /// address fields to zero bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct network_setup_cmd_payload
        {
            public byte net_type;
            public byte dhcp;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] ip;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] netmask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] gateway;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] dante_device_name;
            public network_setup_cmd_payload(int v)
            {
                net_type = 0x01;
                dhcp = 0x00;
                ip = new byte[4] { 0, 0, 0, 0 };
                netmask = new byte[4] { 0, 0, 0, 0 };
                gateway = new byte[4] { 0, 0, 0, 0 };
                dante_device_name = new byte[32];

            }

        }

        /// <summary>
        /// Marshals to 7 bytes: one channel byte and three Int16 gains.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct deq_parallel_mixer_cmd_payload
        {
            public byte channel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] mixer_gain;
            public deq_parallel_mixer_cmd_payload(int v)
            {
                channel = 0;
                mixer_gain = new Int16[3];
       
            }
        }


        /// <summary>
        /// Matches deq_parallel_mixer_cmd_payload field for field, so the 7-byte image of one reads
        /// correctly as the other.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct crossover_mixer_cmd_payload
        {
            public byte channel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] mixer_gain;
            public crossover_mixer_cmd_payload(int v)
            {
                channel = 0;
                mixer_gain = new Int16[3];
            }
        }


        /// <summary>
        /// Groups the whole device state in one record. It opens with magic and length, ends with
        /// crc16, and in between holds one of each device-wide payload and four-element arrays of
        /// per-channel payloads. The marshaller lays nested structs and struct arrays out inline in
        /// declaration order, so adding, removing or reordering a field here moves every later byte
        /// of the image.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct audio_db_t
        {
            public Int16 magic;
            public UInt16 length;
            public preset_scene_name_cmd_payload preset_scene_name_cmd_payload;
            public mute_gain_phase_delay_cmd_payload mute_gain_phase_delay_cmd_payload;
            public matrix_route_cmd_payload matrix_route_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public eq_left_cmd_payload[] input_eq_left_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public eq_right_cmd_payload[] input_eq_right_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public eq_left_cmd_payload[] output_eq_left_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public eq_left_cmd_payload[] output_eq9_left_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public eq_right_cmd_payload[] output_eq_right_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public eq_right_cmd_payload[] output_eq9_right_cmd_payload;
            public compressor_cmd_payload compressor_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public dynamic_eq_cmd_payload[] dynamic_eq_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public deq_parallel_mixer_cmd_payload[] deq_parallel_mixer_cmd_payload;
            public xover_cmd_payload xover_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public crossover_eq_cmd_payload[] crossover_eq_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public crossover_limiter_cmd_payload[] crossover_limiter_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public crossover_mixer_cmd_payload[] crossover_mixer_cmd_payload;
            public limiter_cmd_payload limiter_cmd_payload;
            public fir_control_cmd_payload fir_control_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public channel_preset_fd_cmd_payload[] channel_preset_fd_payload;
            public signal_generator_cmd_payload signal_Generator_Cmd_Payload;
            public link_channel_cmd_payload link_channel_cmd_payload;
            public analog_input_channel_name_cmd_payload analog_input_channel_name_cmd_payload;
            public output_channel_name_cmd_payload output_channel_name_cmd_payload;
            public lock_fun_cmd_payload lock_fun_cmd_payload;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public fir_file_cmd_payload[] fir_file_cmd_payload;
            public Int16 crc16;

            /// <summary>
            /// Builds the single nested payloads and the four-element arrays through their int
            /// constructors, so their inner arrays exist at their declared lengths. magic gets a
            /// fixed value, and length and crc16 start at 0.
            /// </summary>
            public audio_db_t(int v)
            {
                magic = 0x7447;
                length = 0;
                preset_scene_name_cmd_payload = new preset_scene_name_cmd_payload(0);
                mute_gain_phase_delay_cmd_payload = new mute_gain_phase_delay_cmd_payload(0);
                matrix_route_cmd_payload = new matrix_route_cmd_payload(0);
                input_eq_left_cmd_payload = new eq_left_cmd_payload[4];
                input_eq_right_cmd_payload = new eq_right_cmd_payload[4];

				output_eq_left_cmd_payload = new eq_left_cmd_payload[4];
				output_eq_right_cmd_payload = new eq_right_cmd_payload[4];

				output_eq9_left_cmd_payload = new eq_left_cmd_payload[4];
				output_eq9_right_cmd_payload = new eq_right_cmd_payload[4];

				dynamic_eq_cmd_payload = new dynamic_eq_cmd_payload[4];
                crossover_eq_cmd_payload = new crossover_eq_cmd_payload[4];
                crossover_limiter_cmd_payload = new crossover_limiter_cmd_payload[4];
                fir_file_cmd_payload = new fir_file_cmd_payload[4];
                channel_preset_fd_payload = new channel_preset_fd_cmd_payload[4];
                deq_parallel_mixer_cmd_payload = new deq_parallel_mixer_cmd_payload[4];
                crossover_mixer_cmd_payload = new crossover_mixer_cmd_payload[4];
                signal_Generator_Cmd_Payload = new signal_generator_cmd_payload(0);
				analog_input_channel_name_cmd_payload = new analog_input_channel_name_cmd_payload(0);
				output_channel_name_cmd_payload = new output_channel_name_cmd_payload(0);
                link_channel_cmd_payload = new link_channel_cmd_payload(0);
                lock_fun_cmd_payload = new lock_fun_cmd_payload(0);

                // The count 4 matches SizeConst = 4 on each array field. Elements made by new T[4]
                // start as default structs with null inner arrays, and this loop replaces those
                // elements.
                for (int i = 0; i < 4; i++)
                {
                    crossover_mixer_cmd_payload[i]= new crossover_mixer_cmd_payload(0);
                    deq_parallel_mixer_cmd_payload[i] = new deq_parallel_mixer_cmd_payload(0);
                    input_eq_left_cmd_payload[i] = new eq_left_cmd_payload(0);
                    input_eq_right_cmd_payload[i] = new eq_right_cmd_payload(0);

					output_eq_left_cmd_payload[i] = new eq_left_cmd_payload(0);
					output_eq_right_cmd_payload[i] = new eq_right_cmd_payload(0);

					output_eq9_left_cmd_payload[i] = new eq_left_cmd_payload(0);
					output_eq9_right_cmd_payload[i] = new eq_right_cmd_payload(0);

					fir_file_cmd_payload[i] = new fir_file_cmd_payload(0);
                    dynamic_eq_cmd_payload[i] = new dynamic_eq_cmd_payload(0);
                    crossover_eq_cmd_payload[i] = new crossover_eq_cmd_payload(0);
                    crossover_limiter_cmd_payload[i]= new crossover_limiter_cmd_payload(0);
                }
                // These are assigned after the loop only as a matter of order. Each field is
                // independent, and a struct constructor must assign every field before it returns.
                compressor_cmd_payload  = new compressor_cmd_payload(0);
                xover_cmd_payload = new xover_cmd_payload(0);
                limiter_cmd_payload = new limiter_cmd_payload(0);
                fir_control_cmd_payload = new fir_control_cmd_payload(0);

     			crc16 = 0x00;
            }
        }

        /// <summary>
        /// Marshals to 56 bytes and fits one payload: 1 + 6 + 6 + 6 + 6 + 3 + 3 + 12 + 6 + 3 + 3 +
        /// 1. Each array has three entries, one per dynamic band.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct dynamic_eq_cmd_payload
        {
            public byte channel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] ratio;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] attack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] release;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] max_effect;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public uint[] freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] q_value;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] mode;
            public byte deq_format;
            public dynamic_eq_cmd_payload(int v)
            {
                channel = 0;
                deq_format = 0x00;
                threshold = new Int16[]{0,0,0};
                ratio = new Int16[] { 0, 0, 0 };
                attack = new UInt16[] { 0, 0, 0 };
                release = new UInt16[] { 0, 0, 0 };
                freq = new uint[] { 0, 0, 0 };
                max_effect = new byte[] { 0, 0, 0 };
                mode = new byte[] { 0, 0, 0 };
                bypass = new byte[] { 0, 0, 0 };
                q_value = new UInt16[] { 0, 0, 0 };
                type = new byte[] { 0, 0, 0 };
            }

        }

        /// <summary>
        /// Marshals to 27 bytes. Each array has two entries, the same count as the crossover arrays
        /// in ChannelPresetCmdData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct crossover_eq_cmd_payload
        {
            public byte channel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] lpf_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] hpf_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public uint[] lpf_freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public uint[] hpf_freq;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] link_enable;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] lpf_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] hpf_bypass;
            public crossover_eq_cmd_payload(int v)
            {
                channel = 0;
                lpf_type = new byte[] { 0, 0 };
                hpf_type = new byte[] { 0, 0 };
                lpf_freq = new uint[] { 0, 0 };
                hpf_freq = new uint[] { 0, 0 };
                link_enable = new byte[] { 0, 0 };
                lpf_bypass = new byte[] { 0, 0 };
                hpf_bypass = new byte[] { 0, 0 };
            }
        }

        /// <summary>
        /// Marshals to 37 bytes. It has the same RMS and peak sections as limiter_cmd_payload, but
        /// with three entries each after a channel byte instead of four entries and a trailing
        /// locked byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct crossover_limiter_cmd_payload
        {
            public byte channel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] rms_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] rms_attack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] rms_release;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] rms_bypass;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public Int16[] peak_threshold;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public UInt16[] peak_release;   //attack part is fixed, just 0ms.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public byte[] peak_bypass;
            public crossover_limiter_cmd_payload(int v)
            {
                channel = 0;
                rms_threshold = new Int16[3]{0, 0, 0 };
                rms_attack = new UInt16[3]{ 0, 0, 0 };
                rms_bypass = new byte[3] { 0, 0, 0 };
                rms_release = new UInt16[3]{0, 0, 0};
                peak_bypass = new byte[3] { 0, 0, 0 };
                peak_release = new UInt16[3]{ 0, 0, 0};
                peak_threshold = new Int16[3]{0, 0, 0};
            }
        }

        /// <summary>
        /// A reference type, unlike the structs above, so copies of a PackData variable share one
        /// object. It pairs a destination address and transport flag with an index and a byte
        /// message.
        /// </summary>
        public class PackData
		{
			public IPAddress IP;
            public bool isUdp;  //是否是Udp
            public int SourceIndex;  //请求目标索引 0 ：预设1，默认输出通道


            public byte[] DataMsg;

			/// <summary>
			/// Fills every field of this object from the arguments. index defaults to 0 and _isUdp
			/// to true.
			/// </summary>
			public void DantePackData(IPAddress ip, byte[] data, int index = 0,bool _isUdp = true)
			{
                isUdp = _isUdp;
				IP = ip;
                SourceIndex = index;
                // A fresh array means the caller can reuse or change its buffer after the call
                // without altering DataMsg. If data is null, the call throws at data.Length after
                // isUdp, IP and SourceIndex have already been overwritten.
                DataMsg = new byte[data.Length];
 				// Source and destination have the same length, so the range always fits, and
 				// ConstrainedCopy copies either the whole array or nothing.
 				Array.ConstrainedCopy(data, 0, DataMsg, 0, data.Length);
		    }
				
 
		}

        /// <summary>
        /// Marshals to two bytes: a file type code followed by an acknowledgement flag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FileResponeCmdData  //文件接收响应数据
        {
            //文件类型 0x01  XML文件 （接收）
            //0x02  功放参数文件  （接收）
            //0x03  固件烧写文件  （接收）
            //0x04  FIR文件   （发送）
            //0x05  System log 日志文件  (发送)

            public byte file_type;   //0x01 XML
            public byte ack_flag;     //0  PC发送完一整个文件响应

        }

        /// <summary>
        /// A single byte holding the language code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LangCmdData  //语言
        {
            public byte lang;   //语言  0x01中文，0x02英文
                               

        }


        /// <summary>
        /// Marshals to 50 bytes: CopyChnIndex, four Paste bytes and 45 one-byte selection flags. It
        /// has no constructor, so new copy_channel_cmd_payload() leaves Paste null, and a caller
        /// must assign a four-byte array before marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct copy_channel_cmd_payload
        {
            //复制时的目标通道
            public byte CopyChnIndex;
            /// <summary>
            /// Four entries, the same width as the four-channel arrays in the other payloads.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] Paste;
            /***     是否选中某项      0 : no      1: yes      ***/
            /*   Input  */
            public byte InputMute;
            public byte InputGain;
            public byte InputInvert;
            public byte InDelay;
            public byte InEQBypass;
            public byte InEQFreq;
            public byte InEQGain;
            public byte InEQBand;
            public byte InEQtype;
            /*   Comp    */
            public byte CompThreshold;
            public byte CompAttack;
            public byte CompRelease;
            public byte CompBypass;
            public byte CompRatio;
            /*   Xover      */
            public byte XoverHfreq;
            public byte XoverHTypeSlope;
            public byte XoverLfreq;
            public byte XoverLTypeSlope;
            /*   Output     */
            public byte OutDelay;
            public byte PeakLimiterBypass;
            public byte PeakLimiterThres;
            public byte PeakLimiterDecay;
            public byte RMSLimiterThres;
            public byte RMSLimiterAttack;
            public byte RMSLimiterRelease;
            public byte RMSLimiterBypass;
            public byte FirBypass;
            public byte OutEQBypass;
            public byte OutEQFreq;
            public byte OutEQGain;
            public byte OutEQBand;
            public byte OutEQtype;
            public byte OutputMute;
            public byte OutputGain;
            public byte OutputInvert;
            public byte Deq1;
            public byte Deq2;
            public byte Deq3;
            public byte DeqFormat;
            public byte CrossoverLow;
            public byte CrossoverMid;
            public byte CrossoverHigh;
            public byte CrossoverLink;
            public byte CrossoverMixer;
            public byte XoverBypass;
        }


		/// <summary>
		/// A single byte, so progress ranges from 0 to 255.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct data_loading_progress
		{
			public byte progress;
		}


        /// <summary>
        /// Marshals to 11 bytes: 4 + 1 + 1 + 2 + 1 + 2. It opens with group_id and group_InOrOut,
        /// like the group EQ payloads. It has no arrays, so a default instance marshals without
        /// further setup.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct group_mute_gain_invert_delay_cmd_payload
        {
            public UInt32 group_id;                         
            public byte group_InOrOut;                      //0x00:Input~相应通道,  0x01: !Input~相应通道
            public byte mute;                               //0x00:not effect, 0x01:select
            public Int16 gain;                              //范围：-6 ~ +36dB
            public byte invert;                             //0x00:not effect, 0x01:select
            public UInt16 delay;                            //范围：0 ~ 300ms  OutputDelay

        }

 

    }
}
