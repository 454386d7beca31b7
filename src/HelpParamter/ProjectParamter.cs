/*
 * Defines the serializable data saved to a project file: input and output group settings keyed by
 * string, and per-device information keyed by IP address. GroupInfo flattens a group's mute, gain,
 * invert, delay and EQ into simple fields. MainInfo stores the device's identity, link flags,
 * channel names and its parameters as raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using WpfApp.HelpParamter;

namespace WpfApp.HelpParamter
{
    /// <summary>
    /// 工程参数用于直接保存在工程文件
    /// </summary>
    [Serializable]
    public class ProjectParameter
    {
        public Dictionary<string, GroupInfo> InputGroups = new Dictionary<string, GroupInfo>();

        public Dictionary<string, GroupInfo> OutputGroups = new Dictionary<string, GroupInfo>();

        //<设备IP，参数>
        public Dictionary<IPAddress, MainInfo> MainInfo = new Dictionary<IPAddress, MainInfo>();
    }//总工程参数

    [Serializable]
    public class GroupInfo
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Stored as an int, which can hold the GroupParameter.inOrout values 0 to 2.
        /// </summary>
        public int InOrOut { get; set; }
        public Boolean IsLocalGroup { get; set; }
        public Dictionary<IPAddress, bool[]> GroupChnn { get; set; }
        public Boolean mute { get; set; }
        public int gain { get; set; }
        public bool invert  { get; set; }
        public UInt16 delay { get; set; }
        /// <summary>
        /// Each EQ array starts with eight entries at default values (false or 0).
        /// </summary>
        public bool[] eq_bypass = new bool[8];
        public short[] eq_gain = new short[8];
        public short[] eq_BW = new short[8];
        public int[] eq_type = new int[8];
        public int[] eq_freq = new int[8];
        public bool allbypass = false;
    }//群组参数

    [Serializable]
    public class MainInfo
    {
        public IPAddress DevIP { get; set; }
        public string DevName { get; set; }
        public List<bool> inputLink { get; set; }
        public List<bool> outputLink { get; set; }
        public string[] AnalogChnnName { get; set; }
        public string[] OutputChnnName { get; set; }
        public HelpParamter.ParamteEnum.ConnectFormat ConnectFormat { get; set; }
        public Dictionary<IPAddress, bool[]> GroupChnn { get; set; }
        /// <summary>
        /// Device parameters are kept as an opaque byte array.
        /// </summary>
        public Byte[] BytesParamer { get; set; }
    }
}
