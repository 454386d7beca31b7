/*
 * Holds the program's user-facing text as a set of public static string arrays, one array per
 * phrase. Each array lists the same phrase in simplified Chinese, English and traditional Chinese,
 * in that order. The static LangCode field gives the active language as 0, 1 or 2, matching those
 * positions, so reading an array at index LangCode gives the phrase in the current language. Every
 * member is static, so a change to LangCode or to any array element is seen by all code in the
 * process at once. The class has no methods and needs no setup: every array is filled by its
 * initializer before any field is first read.
 */
using System.Windows;

namespace WpfApp.Configuration
{
    /// <summary>
    /// Acts only as a container of static fields, so there is nothing to construct or dispose. A
    /// new phrase is added as another three-element array in the same language order.
    /// </summary>
    public class LanguageConfig
    {
        #region [ 语言代码 0 简体中文; 1 英文; 2 台湾;]


        /// <summary>
        /// Selects the language position for every array: 0 is simplified Chinese, 1 is English and
        /// 2 is traditional Chinese. It is a plain mutable field with no range check. With LangCode
        /// = 1, OK[1] yields "OK". A value of 3, or any negative value, throws
        /// IndexOutOfRangeException on access. It starts at 0, so text is in simplified Chinese
        /// until something assigns another value.
        /// </summary>
        public static int LangCode = 0;

        #endregion
        #region [ 语言程序文件定义（语言包）]
        #region 公共词汇
        /// <summary>
        /// Common vocabulary starts here. The simplified, English, traditional order is held only
        /// by convention. Swapping two elements in one array would show the wrong language for that
        /// phrase alone, and no other array would notice.
        /// </summary>
        public static string[] DisConnect = { "断开连接", "Disconnected", "斷開連接" };
        public static string[] Preset = { "预设", "Preset", "預設" };
        public static string[] SearchDevice = { "搜索设备", "Search device", "搜索設備" };
        public static string[] Downscene = { "加载预设", "Upload preset", "加載預設" };
        public static string[] Savcscene = { "保存场景", "Save Scene", "保存場景" };
        public static string[] Importscene = { "导入预设", "Import preset", "導入預設" };
        public static string[] Exportscene = { "导出预设", "Export preset", "導出預設" };
        /// <summary>
        /// A matched pair of messages for a device query that did or did not find a device. Both
        /// end in an exclamation mark in all three languages.
        /// </summary>
        public static string[] CheckDevSuccess = { "已查询到设备!", "The device has been queried!", "已查詢到設備!" };
        public static string[] CheckDevFail = { "未查询到设备!", "No device was queried!", "未查詢到設備!" };
        /// <summary>
        /// Short lock-state captions. LockSet and Locked further down are separate arrays with
        /// their own text.
        /// </summary>
        public static string[] LockView = { "锁屏", "Lock", "鎖屏" };
        public static string[] UnLockView = { "解锁", "Unlock", "解鎖" };
        public static string[] OK = { "确定", "OK", "確定" };
        public static string[] Cancel = { "取消", "Cancel", "取消" };
        public static string[] SelectedAll = { "全选", "All", "全選" };
        public static string[] SceneName = { "场景名称", "Scene name", "場景名稱" };
        public static string[] Chnnname = { "通道名称", "Channel name", "通道名稱" };
        /// <summary>
        /// Captions for the limiter blocks, followed by their parameters. In Chinese, Attack and
        /// Release read as start time and recovery time, while English uses the usual dynamics
        /// terms.
        /// </summary>
        public static string[] PEAKLimiter = { "峰值限幅器", "Peak Limiter", "峰值限幅器" };
        public static string[] RMSLimiter = { "RMS限幅器", "RMS Limiter", "RMS限幅器" };
        public static string[] Threshold = { "阈值", "Threshold", "閾值" };
        public static string[] Attack = { "启动时间", "Attack", "啟動時間" };
        public static string[] Release = { "恢复时间", "Release", "恢復時間" };
        public static string[] Ratio = { "比率", "Ratio", "比率" };
        /// <summary>
        /// Bypass holds the "on" caption and Unbypass the "off" caption in every language. Bypass2
        /// further down is the array whose English text is "Bypass".
        /// </summary>
        public static string[] Bypass = { "开启", "ON", "開啟" };
        public static string[] Unbypass = { "关闭", "OFF", "關閉" };

        /// <summary>
        /// Error text for a file whose format is not accepted. FileWrong and presetFileWrong
        /// further down are separate arrays with different wording.
        /// </summary>
        public static string[] FileFormatError = { "文件格式错误", "File format is error", "文件格式錯誤" };
        public static string[] Copy = { "复制", "Copy", "復製" };
        public static string[] Paste = { "粘贴", "Paste", "粘貼" };
        public static string[] Link = { "联动设置", "Link", "聯動設置" };
        /// <summary>
        /// Captions for the curve views: phase, amplitude, combined amplitude/phase, and impulse.
        /// Impulse gives the longer impulse-response heading, and Impulse2 further down gives the
        /// one-word form.
        /// </summary>
        public static string[] phasecurve = { "相位曲线", "Phase", "相位曲線" };
        public static string[] Ampcurve = { "幅频曲线", "Amplitude", "幅頻曲線" };
        public static string[] Amplitudecurve = { "幅相曲线", "Amplitude/phase", "幅相曲線" };
        public static string[] Impulsecurve = { "脉冲曲线", "Impulse", "脈沖曲線" };
        public static string[] Impulse = { "脉冲响应[标准脉压信号]", "Impulse response[normalized pressure signal]", "脈沖響應[標準脈壓信號]" };
        public static string[] Loaded = { "导入", "Load", "導入" };

        /// <summary>
        /// Phase and Mag hold the same English axis label in all three slots, so these labels read
        /// the same for any LangCode value. Translating them means changing the elements at
        /// positions 0 and 2.
        /// </summary>
        public static string[] Phase = { "Phase[deg]", "Phase[deg]", "Phase[deg]" };
        public static string[] Mag = { "Magnitude[dB]", "Magnitude[dB]", "Magnitude[dB]" };
        /// <summary>
        /// Lower-case save and upload are distinct from Savcscene and Downscene above, because C#
        /// names are case-sensitive.
        /// </summary>
        public static string[] save = { "保存", "Save", "保存" };
        public static string[] upload = { "加载", "Upload", "加載" };
        public static string[] Impulse2 = { "脉冲", "Impulse", "脈沖" };
        public static string[] Mag_Phase = { "幅度/相位", "Magnitude/Phase", "幅度/相位" };
        public static string[] Dataload = { "数据导入", "Data import", "數據導入" };

        /// <summary>
        /// The error text states a ceiling of 512 taps in each language. The text only reports that
        /// number, so a different ceiling needs all three strings edited together. The taps array
        /// further down labels the same quantity.
        /// </summary>
        public static string[] FirDataError = { "Fir参数错误(最大抽头数为512)", "Fir parameter error (Max taps is 512)", "Fir參數錯誤(最大抽頭數為512)" };
        public static string[] FirData = { "Fir参数", "Fir parameter", "Fir參數" };
        /// <summary>
        /// FirBypass holds "FIR" in every slot, so this label does not change with LangCode.
        /// </summary>
        public static string[] FirBypass = { "FIR", "FIR", "FIR" };
        /// <summary>
        /// A success and failure pair for an executed operation.
        /// </summary>
        public static string[] ExecuteFail = { "执行失败", "Execute failure", "執行失敗" };
        public static string[] ExecuteSucced = { "执行成功", "Execute successfully", "執行成功" };
        /// <summary>
        /// Devicedisconnect holds the same three strings as onecheck further down. They are
        /// independent arrays, so editing one leaves the other unchanged.
        /// </summary>
        public static string[] Devicedisconnect = { "设备未连接", "Device disconnected", "設備未連接" };
        public static string[] CopySet = { "复制设置", "Copy setting", "復製設置" };
        public static string[] GroupSet = { "分组设置", "Group setting"};
        public static string[] Chnn = { "通道", "Chnn", "通道"};
        public static string[] CopyChnn = { "复制通道", "Copy", "復製通道" };
        public static string[] PasteChnn = { "粘贴通道", "Paste", "粘貼通道" };
        public static string[] Copyparameter = { "复制参数", "Copy parameter", "復製參數" };

        /// <summary>
        /// All repeats the text of SelectedAll. Each is its own array, so a change to one does not
        /// carry over.
        /// </summary>
        public static string[] All = { "全选", "All", "全選" };
        public static string[] Input = { "输入", "Input", "輸入" };
        public static string[] Output = { "输出", "Output", "輸出" };
        public static string[] Analog = { "模拟", "Analog", "模擬" };
        /// <summary>
        /// INPEQ and OUTPEQ hold identical text. The input and output equalizer captions look the
        /// same unless one of the arrays is changed.
        /// </summary>
        public static string[] Xover = { "分频器", "XOVER", "分頻器" };
        public static string[] INPEQ = { "均衡器", "PEQ", "均衡器" };
        public static string[] OUTPEQ = { "均衡器", "PEQ", "均衡器" };
        public static string[] Mute = { "静音", "Mute", "靜音" };
        public static string[] Gain = { "增益", "Gain", "增益" };
        /// <summary>
        /// Invert shows "Invert" in English but the Chinese word for phase in positions 0 and 2.
        /// Polarity near the end is a separate array with its own wording.
        /// </summary>
        public static string[] Invert = { "相位", "Invert", "相位" };
        /// <summary>
        /// High-pass labels come first, then low-pass labels, each as frequency, type and slope.
        /// The English forms use HPF and LPF prefixes.
        /// </summary>
        public static string[] Hfreq = { "高通频率", "HPF Freq", "高通頻率" };
        public static string[] HType = { "高通类型", "HPF Type", "高通類型" };
        public static string[] HSlope = { "高通斜率", "HPF Slope", "高通斜率" };
        public static string[] Lfreq = { "低通频率", "LPF Freq", "低通頻率" };
        public static string[] LType = { "低通类型", "LPF Type", "低通類型" };
        public static string[] LSlope = { "低通斜率", "LPF Slope", "低通斜率" };
        /// <summary>
        /// FIR reads as a general "filter" caption. Firter further down carries the FIR-specific
        /// wording.
        /// </summary>
        public static string[] FIR = { "滤波器", "Filter", "濾波器" };
        public static string[] Delay = { "延时器", "Delay", "延時器" };
        public static string[] Decay = { "衰减", "Decay", "衰減" };
        public static string[] BW = { "带宽", "BW", "帶寬" };

        /// <summary>
        /// A single on/off caption for the filter, combining both states in one string.
        /// </summary>
        public static string[] FirOnOff = { "滤波器开启/关闭", "Firter on/off", "濾波器開啟/關閉" };
        public static string[] Type = { "类型", " Type", "類型" };
        public static string[] Freq = { "频率", "Freq", "頻率" };

        /// <summary>
        /// Messages for copy and paste attempts where no source channel, target channel or
        /// parameter has been chosen. The uncheck_ arrays further down carry similar text with
        /// different English wording.
        /// </summary>
        public static string[] CopyTip = { "未选择复制通道", "Can not select channel", "未選擇復製通道" };
        public static string[] PasteTip = { "未选择粘贴通道", "Can not select the paste channel", "未選擇粘貼通道" };
        public static string[] PasteParmTip = { "未选择复制参数", "Can not select the paste paramter", "未選擇復製參數" };
        public static string[] Firter = { "FIR滤波器", "FIRTER", "FIR濾波器" };
        /// <summary>
        /// Captions for linking channels and parameters. LinkTip is the message for a link attempt
        /// with no link format chosen.
        /// </summary>
        public static string[] LinkChnn = { "联动通道", "Link channel", "聯動通道" };
        public static string[] LinkParamter = { "联动参数", "Link paramter", "聯動參數" };
        public static string[] LinkTip = { "未选择联动方式", "Can not select the link format", "未選擇聯動方式" };

       

        //分组
        public static string[] GroupSelect = { "分组选择", "Select group", "分組選擇" };
        /// <summary>
        /// Captions for the grouping dialog's parameter choice and control. InputChnn and
        /// OutputChnn are the short channel-side labels.
        /// </summary>
        public static string[] GroupParamter = { "参数选择", "Select paramter", "參數選擇" };
        public static string[] GroupControl = { "参数控制", "Paramter control", "參數控製" };
        public static string[] InputChnn = { "输入通道", "Input", "輸入通道" };
        public static string[] OutputChnn = { "输出通道", "Output", "輸出通道" };

        /// <summary>
        /// Filter family names Butwrth, Bessel and Lnk_Ril, followed by OFF. The Chinese entries
        /// give full family names, while English keeps the abbreviated forms as written.
        /// </summary>
        public static string[] Butwrth = { "巴特沃斯", "Butwrth", "巴特沃斯" };
        public static string[] Bessel = { "贝塞尔", "Bessel", "貝塞爾" };
        public static string[] Lnk_Ril = { "林克威治-瑞利", "Lnk-Ril", "林克威治-瑞利" };
        public static string[] OFF = { "关闭", "OFF", "關閉" };

        /// <summary>
        /// Prompts for adding a group. They cover a missing name, a missing input/output type, no
        /// channels, no parameters, and a name that already exists.
        /// </summary>
        public static string[] AddGroupTip = { "请输入组名称", "Please input the group name" };
        public static string[] AddGroupTip2 = { "请选择组类型(输入/输出)", "Please select the group type(Input/Output)" };
        public static string[] AddGroupTip3 = { "请选择分组通道", "Please select the group channel" };
        public static string[] AddGroupTip4 = { "请选择分组参数", "Please select the group paramter" };
        public static string[] AddGroupTip5 = { "组名称已存在", "The group name has exist" };
        /// <summary>
        /// Actions on groups, with separate captions for input and output groups.
        /// </summary>
        public static string[] AddGroup = { "添加编组", "New group", "添加編組" };
        public static string[] ClearAll = { "清空", "Clear all", "清空" };
        public static string[] Remove = { "移除", "Remove", "移除" };
        public static string[] InputGroup = { "输入编组", "Input group", "輸入編組" };
        public static string[] OutputGroup = { "输出编组", "Output group", "輸出編組" };
        /// <summary>
        /// Confirmation questions before removing one group or clearing all groups. clearGroup and
        /// isRemoveGroup further down ask similar questions as separate arrays.
        /// </summary>
        public static string[] RemoveTip = { "是否移除此组?", "Whether to remove the group?" };
        public static string[] ClearTip = { "是否清空所有组?", "Whether to clear all groups?" };
 
       
        //菜单
        public static string[] MenuList = { "主页=输入均衡器=压缩器=分频器=输出均衡器=设置=关于", "HOME=INPUT PEQ=COMP=XOVER=OUTPUT PEQ=SETTING=ABOUT", "主頁=輸入均衡器=壓縮器=分頻器=輸出均衡器=設置=關於" };
        /// <summary>
        /// Home through About give one label per menu page. MenuList packs seven page names into a
        /// single string per language, joined by '='. For example, splitting MenuList[1] on '='
        /// yields HOME, INPUT PEQ, COMP, XOVER, OUTPUT PEQ, SETTING and ABOUT. The two forms are
        /// stored separately, so renaming a page means editing both.
        /// </summary>
        public static string[] Home = { "主页", "HOME", "主頁" };
        public static string[] InEq = { "输入均衡器", "INPUT EQ", "輸入均衡器" };
        public static string[] COMP = { "压缩器", "COMP", "壓縮器" };
        public static string[] OutEq = { "输出均衡器", "OUTPUT EQ", "輸出均衡器" };
        public static string[] Setting = { "设置", "SETTING", "設置" };
        public static string[] About = { "关于", "ABOUT", "關於" };

        /// <summary>
        /// Window-control captions. Normal is the restore caption, shown in English as "Reduction".
        /// </summary>
        public static string[] Reset = { "复位", "Reset", "復位" };
        public static string[] Minimum = { "最小化", "Minimize", "最小化" };
        public static string[] Close = { "关闭", "Close", "關閉" };
        public static string[] Maximum = { "最大化", "Maximum", "最大化" };
        public static string[] Normal = { "还原", "Reduction", "還原" };
        /// <summary>
        /// Display names of the three languages. CN names the language at position 0, EN the one at
        /// position 1 and CHT the one at position 2, even though they are declared in a different
        /// order here.
        /// </summary>
        public static string[] CN = { "简体中文", "Simplified", "簡體中文" };
        public static string[] CHT = { "繁体中文", "Traditional", "繁體中文" };
        public static string[] EN = { "英文(美国)", "English(US)", "英文(美國)" };
        /// <summary>
        /// Captions for device and maintenance actions. resetFactory pairs with the isResetFactory
        /// confirmation question further down.
        /// </summary>
        public static string[] AddDevice = { "添加设备", "Add device", "添加設備" };
        public static string[] Login = { "登录", "Login", "登錄" };
        public static string[] upgrade = { "升级", "Upgrade", "升級" };
        public static string[] resetFactory = { "恢复出厂设置", "Reset factory", "恢復出廠設置" };

        /// <summary>
        /// StoragePresetTip is a yes/no question warning that the current settings will be
        /// overwritten, to be asked before storing a preset.
        /// </summary>
        public static string[] StoragePreset = { "存储预设", "Storage preset", "存儲預設" };
        public static string[] StoragePresetTip = { "系统将覆盖当前设置,你确认吗?", "The system will override the current settings, are you sure?", "系統將覆蓋當前設置,你確認嗎?" };
        public static string[] backup = { "备份预设", "Backup preset", "備份預設" };
        public static string[] RestorePreset = { "还原预设", "Restore preset", "還原預設" };
        public static string[] Restorepath = { "还原路径", "Path", "還原路徑" };

        /// <summary>
        /// A progress message shown while a device search runs. It ends with "please wait" like the
        /// other progress texts further down.
        /// </summary>
        public static string[] SearchWait = { "正在搜索设备,请稍后", "Searching for device, please wait", "正在搜索設備,請稍後" };
        public static string[] DeviceName = { "设备名称", "Device name", "設備名稱" };
        public static string[] DanteName = { "Dante名称", "Dante name", "Dante名稱" };
        /// <summary>
        /// A device IP caption with two validation messages: IPExist for an address that already
        /// exists, and IPFomart for a malformed network address.
        /// </summary>
        public static string[] DeviceIP = { "设备IP", "Device IP", "設備IP" };
        public static string[] IPExist = { "设备IP地址已存在", "The IP already exists", "設備IP地址已存在" };
        public static string[] Input_devName = { "输入设备名称", "Input device name", "輸入設備名稱" };
        public static string[] offline_ip = { "输入设备名称", "Input device name", "輸入設備名稱" };
        public static string[] IPFomart = { "网络地址格式错误", "The network format is incorrect", "網絡地址格式錯誤" };

        /// <summary>
        /// Grouping captions for the channel and parameter sides of a group.
        /// </summary>
        public static string[] SetGroup = { "设置编组", "Set group", "設置編組" };
        public static string[] GroupName = { "编组名称", "Group name", "編組名稱" };
        public static string[] GroupChnn = { "通道编组", "Channel", "通道編組" };
        public static string[] Groupparam = { "参数编组", "Parameter", "參數編組" };
        public static string[] Device = { "设备", "Device", "設備" };
        public static string[] EQGroup = { "编组", "Group", "編組" };
        /// <summary>
        /// AllBypass and unAllBypass follow the Bypass convention: they read ALL ON and ALL OFF.
        /// </summary>
        public static string[] AllBypass = { "全部开启", "ALL ON", "全部開啟" };
        public static string[] unAllBypass = { "全部关闭", "ALL OFF", "全部關閉" };
        /// <summary>
        /// Column headers with units. BWUnit1 expresses bandwidth in octaves and BWUnit2 as a Q
        /// value, two alternative ways of stating the same quantity.
        /// </summary>
        public static string[] FreqUnit = { "频率(Hz)", "Freq(Hz)", "頻率(Hz)" };
        public static string[] GainUnit = { "增益(dB)", "Gain(dB)", "增益(dB)" };
        public static string[] BWUnit1 = { "带宽(oct)", "BW(oct)", "帶寬(oct)" };
        public static string[] BWUnit2 = { "Q值", "Q Value", "Q值" };
        /// <summary>
        /// Settings page captions. Their English forms are single words, while the Chinese forms
        /// add the word for "settings".
        /// </summary>
        public static string[] ScreenSet = { "熄屏设置", "Screen", "熄屏設置" };
        public static string[] IPSet = { "IP设置", "IP", "IP設置" };
        public static string[] ChnnSet = { "通道设置", "Channel", "通道設置" };
        public static string[] LockSet = { "锁定设置", "Locked", "鎖定設置" };
        public static string[] PWDSet = { "密码设置", "Password", "密碼設置" };
        public static string[] minutes = { "分钟", "minutes", "分鐘" };

        /// <summary>
        /// Screen timeout caption, then the two IP modes: static and dynamic.
        /// </summary>
        public static string[] Screenouttime = { "熄屏时间", "Screen outtime", "熄屏時間" };
        public static string[] staticIP = { "静态IP", "Static IP", "靜態IP" };
        public static string[] autoIP = { "动态IP", "Dynamic IP", "動態IP" };

        /// <summary>
        /// Network settings fields: IP change, network, subnet mask and gateway.
        /// </summary>
        public static string[] modifyIP = { "修改IP", "Modify IP", "修改IP" };
        public static string[] Net = { "网络", "Network", "網絡" };
        public static string[] mask = { "子网掩码", "Subnet mask", "子網掩碼" };
        public static string[] gateway = { "网关", "Gateway", "網關" };
        public static string[] Locked = { "锁定", "Locked", "鎖定" };
        public static string[] route = { "路由", "Route", "路由" };
        public static string[] func = { "功能模块锁定", "Locked function module ", "功能模塊鎖定" };
        /// <summary>
        /// Password field captions. pwd_empty and pwd_len are their validation messages, and
        /// pwd_len states a length of six digits in each language.
        /// </summary>
        public static string[] admin_pwd = { "管理员密码", "Admin password", "管理員密碼" };
        public static string[] user_pwd = { "用户密码", "User password", "用戶密碼" };
        public static string[] old_pwd = { "旧密码", "Old password", "舊密碼" };
        public static string[] new_pwd = { "新密码", "New password", "新密碼" };
        public static string[] pwd_empty = { "密码不能为空", "Password cann't be empty", "密碼不能為空" };
        public static string[] pwd_len = { "密码长度6个数字", "The password contains six digits", "密碼長度6個數字" };

        /// <summary>
        /// A validation message for an empty channel name.
        /// </summary>
        public static string[] chnnname_input = { "通道名称不能为空!", "Channel name can't be empty!", "通道名稱不能為空!" };
        public static string[] backupPath = { "备份路径", "Path", "備份路徑" };
        /// <summary>
        /// Version captions: pc_version for the software and hard_version for the firmware.
        /// </summary>
        public static string[] pc_version = { "软件版本", "Software version", "軟件版本" };
        public static string[] hard_version = { "固件版本", "Firmware Version", "固件版本" };
        /// <summary>
        /// Captions for linking on the input side and the output side.
        /// </summary>
        public static string[] inLink = { "输入联动", "Input link", "輸入聯動" };
        public static string[] outLink = { "输出联动", "Output link", "輸出聯動" };

        /// <summary>
        /// Caption for the preset currently in use.
        /// </summary>
        public static string[] currPreset = { "当前预设", "Current", "當前預設" };
        /// <summary>
        /// 预设名称
        /// </summary>
        public static string[] presetName = { "预设名称", "Preset name", "預設名稱" };
        /// <summary>
        /// Caption for a preset file path. tip is a generic title reading "Tip".
        /// </summary>
        public static string[] presetPath = { "预设路径", "Path", "預設路徑" };
        public static string[] tip = { "提示", "Tip", "提示" };
        //密码权限错误
        public static string[] pwd_lim_error = { "密码权限错误", "Incorrect password permission", "密碼權限錯誤" };
        /// <summary>
        /// 未选择预设
        /// </summary>
        public static string[] uncheck_preset = { "未选择预设", "Preset is not selected", "未選擇預設" };
        /// <summary>
        /// 未选择还原预设文件
        /// </summary>
        public static string[] uncheck_preset_file = { "未选择还原预设文件", "Preset file is not selected", "未選擇還原預設文件" };
        /// <summary>
        /// 未选择备份预设路径
        /// </summary>
        public static string[] uncheck_preset_path = { "未选择备份预设路径", "Preset path is not selected", "未選擇備份預設路徑" };
        /// <summary>
        /// 未选择填写备份预设名称
        /// </summary>
        public static string[] uncheck_preset_name = { "未选择填写备份预设名称", "The backup name is not selected", "未選擇填寫備份預設名稱" };
        /// <summary>
        /// 设备未连接
        /// </summary>
        public static string[] onecheck = { "设备未连接", "Device disconnected", "設備未連接" };
        /// <summary>
        /// 未选择复制通道
        /// </summary>
        public static string[] uncheck_copy_chnn = { "未选择复制通道", "Unselected copy channel", "未選擇復製通道" };
        /// <summary>
        /// 未选择粘贴通道
        /// </summary>
        public static string[] uncheck_paste_chnn = { "未选择粘贴通道", "Unselected paste channel", "未選擇粘貼通道" };
        /// <summary>
        /// 未选择复制参数
        /// </summary>
        public static string[] uncheck_copy_param = { "未选择复制参数", "Unselected copy parameter", "未選擇復製參數" };
        /// <summary>
        /// 是否恢复出厂设置?
        /// </summary>
        public static string[] isResetFactory = { "是否恢复出厂设置?", "Whether to restore factory Settings?", "是否恢復出廠設置?" };
        /// <summary>
        /// 是否移除设备:
        /// </summary>
        public static string[] isRemoveDev = { "是否移除设备:", "Whether to remove the device:", "是否移除設備:" };
        /// <summary>
        /// 是否复位所有参数?
        /// </summary>
        public static string[] isResetParamter = { "是否复位所有参数?", "Whether to reset the all parameters?", "是否復位所有參數?" };

       /// <summary>
       /// Reported when a device cannot be removed because it belongs to a group. logining further
       /// down covers a device that cannot be removed because it is online.
       /// </summary>
       public static string[] removeDev_fail = { "移除失败,设备已在分组中!", "Failed to remove the device. The device is already in the group!", "移除失敗,設備已在分組中!" };

        /// <summary>
        /// isRemoveGroup ends in a colon in each language, like isRemoveDev, so it reads as a
        /// lead-in to the name that follows it.
        /// </summary>
        public static string[] USBHaveConn = { "USB已连接设备", "USB device have been connected", "USB已連接設備" };
        public static string[] isRemoveGroup = { "是否删除编组:", "Whether to remove the group:", "是否刪除編組:" };
        public static string[] uncheck_device = { "未添加分组设备!", "Unselected device", "未添加分組設備!" };

        /// <summary>
        /// Login messages: a wrong password, a session already held elsewhere, and prompts for
        /// login and unlock passwords.
        /// </summary>
        public static string[] pwd_error = { "密码错误!", "Password wrong!", "密碼錯誤!" };
        public static string[] login_again = { "设备已在其他地方登录", "The device has been logged in elsewhere", "設備已在其他地方登錄" };
        public static string[] login_pwd = { "登录密码:", "Login password:", "登錄密碼:" };
        public static string[] unlock_pwd = { "解锁密码:", "Unlocked password", "解鎖密碼:" };
        public static string[] admin = { "管理", "Administration", "管理" };
        public static string[] input_pwd = { "输入密码:", "input password:" , "輸入密碼:" };


        /// <summary>
        /// Captions for the connection mode, the backup name and the level.
        /// </summary>
        public static string[] connectFormat = { "连接方式", "Connected mode", "連接方式" };
        public static string[] backup_name = { "备份名称", "Name", "備份名稱" };
        public static string[] level = { "电平", "Level", "電平" };

        /// <summary>
        /// Four progress messages, for upgrading, downloading, importing and exporting. Each ends
        /// with a request to wait.
        /// </summary>
        public static string[] upgrading = { "正在升级中,请稍后", "The upgrade is under way, please wait", "正在升級中,請稍後" };
        public static string[] loading = { "正在下载文件,请稍后", "The file is loading way, please wait", "正在下載文件,請稍後" };
        public static string[] Impoting = { "正在导入文件,请稍后", "The file is importing way, please wait", "正在導入文件,請稍後" };
        public static string[] Exporting = { "正在导出文件,请稍后", "The file is exporting way, please wait", "正在導出文件,請稍後" };

        public static string[] logining = { "设备处于在线状态,不能移除", "The device is online,cann't to be remove", "設備處於在線狀態,不能移除" };
        /// <summary>
        /// Group loading captions. localGroup and devGroup name two sources for loading groups, and
        /// selectGroup is the message when none is chosen.
        /// </summary>
        public static string[] clearGroup = { "是否移除所有编组?", "Remove all groups?", "是否移除所有編組?" };
        public static string[] removeGroup = { "移除编组", "Remove groups", "移除編組" };
        public static string[] uploadGroup = { "加载编组", "Upload groups", "加載編組" };
        public static string[] localGroup = { "加载本地编组", "Upload local group", "加載本地編組" };
        public static string[] devGroup = { "加载设备编组", "Upload device group", "加載設備編組" };
        public static string[] selectGroup = { "未选择加载编组", "The group is not selected", "未選擇加載編組" };
        /// <summary>
        /// Error texts for a bad preset file and for password changes: a wrong old password, a
        /// password that already exists, and samePwd when the old and new passwords are the same.
        /// </summary>
        public static string[] presetFileWrong= { "预设文件错误", "Preset file is wrong", "預設文件錯誤" };
        public static string[] oldPwdError= { "旧密码错误", "The old password is wrong", "舊密碼錯誤" };
        public static string[] newPwdAgain= { "密码已存在", "The password already exists", "密碼已存在" };
        /// <summary>
        /// Texts for a device serial number conflict, with captions for the conflicting device and
        /// its serial number.
        /// </summary>
        public static string[] serialNumberAgain = { "设备序列号冲突", "The serial number conflicted", "設備序列號沖突" };
        public static string[] conflictedDev = { "冲突设备", "The conflicted", "沖突設備" };
        public static string[] serialNumber = { "序列号", "Serial number", "序列號" };
        public static string[] isDisconnect = { "是否断开连接?", "Whether to disconnect?", "是否斷開連接?" };
        public static string[] samePwd = { "新旧密码重复", "Duplicate old and new passwords", "新舊密碼重復" };
        /// <summary>
        /// Project file actions, followed by channel preset captions.
        /// </summary>
        public static string[] saveProject= { "保存项目", "Save project", "保存項目" };
        public static string[] openProject = { "打开项目", "Open project", "打開項目" };
        public static string[] loadChnnPreset = { "加载通道预设", "Load channel preset", "加載通道預設" };
        public static string[] ChnnPreset = { "通道预设", "Channel preset", "通道預設" };
        public static string[] OutputChnnPreset = { "输出通道预设", "Output channel preset", "輸出通道預設" };
        /// <summary>
        /// Latency caption with milliseconds as the unit. latency_link further down is the linked
        /// form.
        /// </summary>
        public static string[] latency = { "延迟(ms)", "Latency(ms)", "延遲(ms)" };

        /// <summary>
        /// Labels the tap ceiling that FirDataError above states as 512.
        /// </summary>
        public static string[] taps = { "最大抽头数", " Max Taps", "最大抽頭數" };

        public static string[] latency_link = { "延迟联动(ms)", "Latency link(ms)", "延遲聯動(ms)" };

        /// <summary>
        /// Messages for loading an output channel preset with no channel or no preset file chosen.
        /// </summary>
        public static string[] unSelectedChnn = { "未选择输出通道", "No output channel is selected", "未選擇輸出通道" };
        public static string[] unSelectedPresetFile = { "未选择输出通道预设文件", "No output channel preset file is selected", "未選擇輸出通道預設文件" };

        /// <summary>
        /// List titles for channel presets and devices.
        /// </summary>
        public static string[] chnnList = { "通道预设列表", "Channel preset list", "通道預設列表" };
        public static string[] devList = { "设备列表", "Device list", "設備列表" };

        /// <summary>
        /// The browse caption and the option to remove FIR latency.
        /// </summary>
        public static string[] browse = { "浏览", "Browse", "瀏覽" };
        public static string[] removeFirLatency = { "移除FIR迟滞", "Remove FIR latency", "移除FIR遲滯" };
        /// <summary>
        /// Monitor view titles and meter captions for the input and output sides.
        /// </summary>
        public static string[] muteView = { "静音监控", "Mute Monitor", "靜音監控" };
        public static string[] levelView = { "电平监控", "Meter Monitor", "電平監控" };
        public static string[] inputMeter = { "输入电平", "Input meter", "輸入電平" };
        public static string[] outputMeter = { "输出电平", "Output meter", "輸出電平" };
        /// <summary>
        /// Bypass2 is the caption that reads "Bypass" in English. Bypass above reads "ON".
        /// </summary>
        public static string[] Bypass2= { "直通", "Bypass", "直通" };
        public static string[] Slope = { "斜率", "Slope", "斜率" };
        /// <summary>
        /// ConnDevice is an action caption. unCheckConnFormat is the message when no connection
        /// mode is chosen.
        /// </summary>
        public static string[] ConnDevice = { "连接设备", "Connect device", "連接設備" };
        public static string[] unCheckConnFormat = { "请选择连接方式", "Please select a connection mode" , "請選擇連接方式" };
        /// <summary>
        /// View captions for magnitude, phase and the combined magnitude/phase view.
        /// </summary>
        public static string[] magnitudePhase = { "频响/相位视图", "Magnitude/Phase View", "頻響/相位視圖" };
        public static string[] magnitude = { "频响", "Magnitude", "頻響" };
        public static string[] phase = { "相位", "Phase", "相位" };
        public static string[] view = { "视图", "View", "視圖" };
        /// <summary>
        /// no reads "No" in English but uses the same Chinese word as Cancel.
        /// </summary>
        public static string[] no = { "取消", "No", "取消" };
        public static string[] allMute = { "全部静音", "Mute All", "全部靜音" };
        /// <summary>
        /// Progress messages for loading and saving, in the same "please wait" form as the ones
        /// above.
        /// </summary>
        public static string[] uploading = { "正在加载中,请稍后" , "The uploading is under way, please wait", "正在加載中,請稍後" };
        public static string[] saving = { "正在保存中,请稍后", "The saving is under way, please wait", "正在保存中,請稍後" };
        /// <summary>
        /// Message when a group cannot be updated because its list has no channel.
        /// </summary>
        public static string[] upgroupFail = { "不能更新编组,请在编组列表中添加通道!", "Can't update group,please insert a channel in the group list!", "不能更新編組,請在編組列表中添加通道!" };
        public static string[] AESLink = { "AES联动", "AES Link", "AES聯動" };
        /// <summary>
        /// Short one-word captions with the tip_ prefix. Each is a shorter form of a longer phrase
        /// above; for example, tip_store reads "Store" while StoragePreset reads "Storage preset".
        /// </summary>
        public static string[] tip_conn = { "连接", "Connect", "連接" };
        public static string[] tip_disconn = { "断开", "Disconn", "斷開" };
        public static string[] tip_search = { "搜索", "Search", "搜索" };
        public static string[] tip_copy = { "复制", "Copy", "復製" };
        public static string[] tip_link = { "联动", "Link", "聯動" };
        public static string[] tip_upload = { "加载", "Upload", "加載" };
        public static string[] tip_store = { "储存", "Store", "儲存" };
        public static string[] tip_import = { "导入", "Import", "導入" };
        public static string[] tip_export = { "导出", "Export", "導出" };
        public static string[] tip_backup = { "备份", "Backup", "備份" };
        public static string[] tip_restore = { "还原", "Restore", "還原" };
        public static string[] tip_upgade = { "升级", "Upgrade", "升級" };
        public static string[] tip_login = { "登录", "Login", "登錄" };
        /// <summary>
        /// signGen reads "SGN GEN" in English, while SignGen further down reads "Signal Generator".
        /// They are distinct fields because C# names are case-sensitive.
        /// </summary>
        public static string[] signGen = { "信号发生器", "SGN GEN", "信號發生器" };
        public static string[] usbHave = { "USB连接设备已添加", "A USB connected device has been added", "USB連接設備已添加" };

        /// <summary>
        /// Names of the bright and dark display modes.
        /// </summary>
        public static string[] brightMode = { "明亮模式", "Bright mode", "明亮模式" };
        public static string[] darkMode = { "暗色模式", "Dark mode", "暗色模式" };

        /// <summary>
        /// Captions for the dynamic equalizer and the crossover limiter.
        /// </summary>
        public static string[] dynamicEq = { "动态EQ", "DYNAMIC EQ", "動態EQ" };
        public static string[] xoverLimiter = { "分频限幅器", "XOVER-LIMT", "分頻限幅器" };
        /// <summary>
        /// The note explains that in sequential format DEQ2 can be affected by DEQ1, and DEQ3 by
        /// both. Sequential and Parallel further down name the two format options, and Section
        /// labels the choice between them.
        /// </summary>
        public static string[] deqNote = { "注意:在顺序格式中，DEQ2可能受到DEQ1的影响。DEQ3同时受到DEQ1和DEQ2的影响。", "Note:In Sequential Format DEQ2 could be affected by DEQ1. And DEQ3 could be affected by both DEQ1 & DEQ2.", "注意:在順序格式中，DEQ2可能受到DEQ1的影響。DEQ3同時受到DEQ1和DEQ2的影響。" };
        public static string[] Section = { "DEQ格式", "DEQ Section Format", "DEQ格式" };
        public static string[] Mode = { "模式", "Mode", "模式" };
        public static string[] MaxEffect = { "最大效果", "Max Effect", "最大效果" };
        /// <summary>
        /// Band names for linking low-mid and mid-high, followed by the low, mid and high band
        /// labels.
        /// </summary>
        public static string[] LinkLowMid = { "低-中", "Low-Mid", "低-中" };
        public static string[] LinkMidHigh = { "中-高", "Mid-High", "中-高" };
        public static string[] LowFreq = { "低段", "Low", "低段" };
        public static string[] MidFreq = { "中段", "Mid", "中段" };
        public static string[] HighFreq = { "高段", "High", "高段" };

        public static string[] Sequential = { "串联", "Sequential", "串聯" };
        public static string[] Parallel = { "并联", "Parallel", "並聯" };
        public static string[] DEQParamer = { "DEQ参数", "DEQ parameter", "DEQ參數" };

        /// <summary>
        /// Caption for the mix control.
        /// </summary>
        public static string[] XoverMixer = { "混音", "Mix", "混音" };
        /// <summary>
        /// FirFileTip is a yes/no question about saving an imported FIR file. FileWrong is the
        /// error text for a bad file.
        /// </summary>
        public static string[] FileWrong = { "文件错误", "File is wrong", "文件錯誤" };
        public static string[] FirFileTip = { "是否保存导入FIR文件?", "Do you want to save the imported FIR file?", "是否保存導入FIR文件?" };


        /// <summary>
        /// Polarity is a caption separate from Invert above, with different wording in every
        /// language.
        /// </summary>
        public static string[] Polarity= { "极性", "Polarity", "極性" };

        /// <summary>
        /// A title and message pair for a communication failure. The message says the device has
        /// been disconnected.
        /// </summary>
        public static string[] CommunicationFailure = { "通信故障", "Communication Failure", "通訊故障" };
        public static string[] FailureMsg = { "通信故障,系统与这个设备已断开连接!", "Communication failure, The system has been disconnected from this device", "通訊故障,系统与这个设备已断开连接!" };
       
        /// <summary>
        /// Channel assignment caption.
        /// </summary>
        public static string[] ChnnAssign= { "通道指派", "Channel Assignment"  ,"通道指派"};
        /// <summary>
        /// Signal generator captions: its state, then the signal types white noise, pink noise,
        /// sine and sweep sine.
        /// </summary>
        public static string[] SignGen = { "信号发生器", "Signal Generator" , "信號發生器"};
        public static string[] State= { "状态", "State" , "狀態"};
        public static string[] White= { "白噪声", "White", "白噪聲" };
        public static string[] Pink= { "粉红噪声", "Pink","粉紅噪聲" };
        public static string[] Sine= { "正弦波", "Sine" ,"正弦波"};
        public static string[] SweepSine= { "扫频正弦波", "Sweep Sine","掃頻正弦波" };
        /// <summary>
        /// Sweep parameters: start frequency, stop frequency, number of steps, and cycles per step.
        /// </summary>
        public static string[] StartFreq= { "起始频率", "Start Freq", "起始頻率" };
        public static string[] EndFreq= { "终止频率", "Stop Freq","終止頻率" };
        public static string[] Steps= { "步进数", "Steps","步進數" };
        public static string[] StepCycle= { "周期数/步", "Cycles/Step", "周期數/步" };
        /// <summary>
        /// Caption for a switch control.
        /// </summary>
        public static string[] Switch= { "转换开关", "Switch" ,"轉換開關" };

        /// <summary>
        /// Signal flow view title. sign_flow below gives the longer audio processing heading.
        /// </summary>
        public static string[] SignalFlow= { "信号流程", "Signal Flow", "信號流程" };

        /// <summary>
        /// From here on, each array ends with a comma after its last element. C# allows a trailing
        /// comma in an array initializer, so each array still has exactly three elements and
        /// LangCode positions are unchanged.
        /// </summary>
        public static string[] sign_flow= { "音频处理算法流程", "Audio Processing Algorithm Flow", "音頻處理算法流程" ,};
        public static string[] signRoute= { "信号源路由", "Signal Route", "信號源路由" ,};


        /// <summary>
        /// Captions for the output-side processing blocks, prefixed outp_, with the English text in
        /// upper case.
        /// </summary>
        public static string[] outp_XoverLimit = { "输出分频限幅器", "OUTPUT XOVER/LIMITER" , "輸出分頻限幅器" ,};
        public static string[] outp_Xover = { "输出分频器", "OUTPUT XOVER", "輸出分頻器" ,};
        public static string[] outp_PEQ = { "输出均衡器", "OUTPUT PEQ" , "輸出均衡器" ,};
        public static string[] outp_Mute = { "输出静音", "OUTPUT MUTE"  , "輸出靜音" ,};
        public static string[] outp_invert = { "输出反相器", "OUTPUT INVERT" , "輸出反相器" ,};
        public static string[] outp_G_PEQ = { "输出分组均衡器", "OUTPUT GROUP PEQ", "輸出分組均衡器" ,};
        public static string[] outp_Gain = { "输出增益", "OUTPUT GAIN" , "輸出增益" ,};
        public static string[] outp_FIR = { "输出FIR", "OUTPUT FIR" , "輸出FIR" ,};
        public static string[] outp_DEQ = { "输出动态均衡器", "OUTPUT DEQ" , "輸出動態均衡器" ,};
        public static string[] outp_Delay = { "输出延时器", "OUTPUT DELAY"  , "輸出延時器" ,};
        /// <summary>
        /// Captions for the Dante and analog outputs.
        /// </summary>
        public static string[] outp_Dante = { "Dante输出", "OUTPUT DANTE" , "Dante輸出" ,};
        public static string[] outp_Analog = { "模拟输出", "OUTPUT ANALOG" , "模擬輸出" ,};

        /// <summary>
        /// Captions for the input-side processing blocks, written in the same style as the outp_
        /// set.
        /// </summary>
        public static string[] inp_PEQ = { "输入均衡器", "INPUT PEQ" , "輸入均衡器" ,};
        public static string[] inp_Mute = { "输入静音", "INPUT MUTE" , "輸入靜音" ,};
        public static string[] inp_Invert = { "输入反相器", "INPUT INVERT" , "輸入反相器" ,};
        public static string[] inp_G_PEQ = { "输入分组均衡器", "INPUT GROUP PEQ" , "輸入分組均衡器" ,};
        public static string[] inp_Gain = { "输入增益", "INPUT GAIN" , "輸入增益" ,};
        public static string[] inp_Delay = { "输入延时器", "INPUT DELAY"  , "輸入延時器" ,};
        /// <summary>
        /// Captions for the Dante, analog and AES3 input sources.
        /// </summary>
        public static string[] dante_inp = { "Dante输入", "INPUT DANTE" , "Dante輸入" ,};
        public static string[] analog_inp = { "模拟输入", "INPUT ANALOG" , "模擬輸入" ,};
        public static string[] AES_inp = { "AES3输入", "INPUT AES3" , "AES3輸入" ,};
        /// <summary>
        /// Caption for matrix routing, under the field name MaritxRoute as written.
        /// </summary>
        public static string[] MaritxRoute = { "矩阵路由", "MATRIX ROUTE" , "矩陣路由" ,};
    }
    #endregion
    #endregion
}
