/*
 * Each instance starts with its own empty dictionary of BaseParam lists, keyed by string.
 */
using System.Collections.Generic;
using Tiger.bas.DspParams;

namespace WpfApp.NetData
{
    /// <summary>
    /// 设备节点：按模块名保存的参数树(会议类设备使用；本程序不构建参数树)
    /// </summary>
    public class DeviceVertex
    {
        public Dictionary<string, List<BaseParam>> DspParamDic = new Dictionary<string, List<BaseParam>>();
    }
}
