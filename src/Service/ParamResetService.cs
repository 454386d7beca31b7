/*
 * Holds, for the whole process, lists of default parameters keyed by name, from which parameters
 * can be restored later.
 */
using System.Collections.Generic;
using Tiger.bas.DspParams;

namespace WpfApp.Service
{
    /// <summary>
    /// 参数复位：默认参数的备份(由会议类设备的参数树填充；本程序不构建参数树)
    /// </summary>
    public static class ParamResetService
    {
        public static Dictionary<string, List<BaseParam>> DspParamBackupDic = new Dictionary<string, List<BaseParam>>();
    }
}
