/*
 * Holds per-group settings and the enums shared by the application. GroupParameter owns one set of
 * view data each for input, input delay, crossover delay, input EQ, EQ and output, and initialises
 * all of it on construction. Changes to mute, gain, invert and delay are funnelled into four
 * coarse group events, which are raised with null sender and arguments. LinkParameter keeps
 * channel link flags, and ParamteEnum collects enums used elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ComponentModel;
using Tiger.bas.DspParams;


namespace WpfApp.HelpParamter
{
    public class GroupParameter//群组参数
    {
        public bool isAllMuteInvert = true;
        public bool isInitData = true;
        public enum inOrout
        {
            None = 0,
            In = 1,
            Out = 2
        }
        public GroupParameter()
        {
            // ParamterList already exists here because field initializers run before the
            // constructor body. Every link type starts selected.
            InitParameter(true);//防止配置文件无法解析时无法初始化
            inputViewData.InitParam();
            inDelayViewData.initParam();
            XoverViewData.initDelayParam();
            ((BaseParam)INPEQViewData.EqParam).InitParam();
            // MaxSection is set to 10 before InitParam runs for this EQ; the input EQ's InitParam
            // is called without changing it.
            EqViewData.EqParam.MaxSection = 10;
            ((BaseParam)EqViewData.EqParam).InitParam();

            // Both EQs start with their bypass-all flag set.
            INPEQViewData.EqParam.ByPassAll.Value = true;
            EqViewData.EqParam.ByPassAll.Value= true;

            AddDeviceParameter.InitFilter(INPEQViewData.EqParam.EQFilter);//初始化disable值
            AddDeviceParameter.InitFilter(EqViewData.EqParam.EQFilter);

            //outputviewData初始化
            OutputViewData.InitParam();

            //将对应的输入输出通道与视图界面VIewData数据进行绑定修改
            inputViewData.Mute.PropertyChanged += new PropertyChangedEventHandler(Mute_PropertyChanged);
            // Input and output mute share one handler, and so do input and output gain, so group
            // listeners cannot tell which side changed. The output invert notification comes from
            // Invert_disable, not Invert.
            inputViewData.ChanGain.PropertyChanged += new PropertyChangedEventHandler(ChanGain_PropertyChanged);
            inputViewData.Invert.PropertyChanged += new PropertyChangedEventHandler(Invert_PropertyChanged);

            // Both delay sources raise GroupDelay_PropertyChanged.
            inDelayViewData.DelayParam.USec.PropertyChanged += USec_PropertyChanged;
            XoverViewData.DelayParam.USec.PropertyChanged += USec_PropertyChanged;

            OutputViewData.Mute.PropertyChanged += Mute_PropertyChanged;
            OutputViewData.ChanGain.PropertyChanged += ChanGain_PropertyChanged;
            OutputViewData.Invert_disable.PropertyChanged += Invert_PropertyChanged;
        }

        private void USec_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised with null sender and args, so handlers must read the group's view data rather
            // than the event arguments.
            GroupDelay_PropertyChanged?.Invoke(null, null);
        }

        private void Invert_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            GroupInvert_PropertyChanged?.Invoke(null, null);
        }

        private void ChanGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            GroupChan_PropertyChanged?.Invoke(null, null);
        }

        private void Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            GroupMute_PropertyChanged?.Invoke(null, null);
        }

        public event EventHandler GroupMute_PropertyChanged;
        public event EventHandler GroupChan_PropertyChanged;
        public event EventHandler GroupInvert_PropertyChanged;
        public event EventHandler GroupDelay_PropertyChanged;

        /// <summary>
        /// These are plain delegate fields, not events, so any holder of the group can invoke or
        /// replace them.
        /// </summary>
        public EventHandler Delay_Gain_MouseUp;
        public EventHandler EQ_MouseUp;
        /// <summary>
        /// 初始化所有参数
        /// </summary>
        /// <param name="isChecked">bool类型，复制的时候有用</param>
        public void InitParameter(bool isChecked)
        {
            // Adds each link type the first time and overwrites it on later calls. Repeated calls
            // therefore never throw on duplicate keys, and every entry ends up equal to isChecked.
            foreach (var item in Enum.GetValues(typeof(CopyParameter.LinkParamterTye)))
            {
                if(!ParamterList.ContainsKey((CopyParameter.LinkParamterTye)item))
                {
                    ParamterList.Add((CopyParameter.LinkParamterTye)item, isChecked);
                }
                else
                {
                    ParamterList[(CopyParameter.LinkParamterTye)item] = isChecked;
                }
            }
        }

        //群组ID
        public string GroupID;
        //群组名称
        public string GroupName = "Default";
        //本地群组
        public Boolean IsLocalGroup = true;
        //通道群组
        public Dictionary<IPAddress, bool[]> InputChnnGroup = new Dictionary<IPAddress, bool[]>();

        /// <summary>
        /// Maps a device IP to a flag array, like InputChnnGroup.
        /// </summary>
        public Dictionary<IPAddress, bool[]> OutputChnnGroup = new Dictionary<IPAddress, bool[]>();
        //复制粘贴部分
        public Dictionary<CopyParameter.LinkParamterTye, bool> ParamterList = new Dictionary<CopyParameter.LinkParamterTye, bool>();

        //输入输出
        public inOrout InOrOut = inOrout.None;

        /// <summary>
        /// These view data objects are created by field initializers, so they exist before the
        /// constructor initialises and subscribes to them.
        /// </summary>
        public WpfApp.View.SimpleView.InputViewData inputViewData = new View.SimpleView.InputViewData();
        public WpfApp.View.SimpleView.InDelayViewData inDelayViewData = new View.SimpleView.InDelayViewData();
        public WpfApp.View.SimpleView.XoverViewData XoverViewData = new View.SimpleView.XoverViewData();
        public WpfApp.View.SimpleView.INPEQViewData INPEQViewData = new View.SimpleView.INPEQViewData();
        public WpfApp.View.SimpleView.EqViewData EqViewData = new View.SimpleView.EqViewData();
        public WpfApp.View.SimpleView.OutputViewData OutputViewData = new View.SimpleView.OutputViewData();
    }



    public class LinkParameter
    {
        /// <summary>
        /// The four input and four output link flags start off, and the two AES flags start on.
        /// </summary>
        public List<bool> inputLink = new List<bool>() { false, false, false, false };
        public List<bool> outputLink = new List<bool>() { false, false, false, false };
        public List<bool> AesLink = new List<bool>() { true, true };

        /// <summary>
        /// A plain delegate field, so any holder can invoke or replace it.
        /// </summary>
        public EventHandler LinkEventHandle;
    }

    /// <summary>
    /// 枚举类型
    /// </summary>
    public class ParamteEnum
    {
        /// <summary>
        /// 网络连接方式
        /// </summary>
        public enum ConnectFormat
        {
            /// <summary>
            /// NONE is 0, which is the value an unset ConnectFormat field holds, for example
            /// AddDeviceMsg.ConnectFormat before init.
            /// </summary>
            NONE = 0,
            UDP = 1,
            USB = 2
        };

        //弹窗文件类型
        public enum FileTye
        {
            Loading,
            Fir,
            Upgrade,
            Preset,
            ChnnPreset,
            Save,
            UpLoad,
            Import,
            Export,
        }
        //权限
        public enum PasswordLimiter
        {
            User,
            Admin,
            SuperAdmin
        };
        //修改密码类型
        public enum passwordType
        {
            Login,
            UnLock,
            Admin,
            PresetStore
        }
        //图形曲线类型
        public enum MagnPhase
        {
            PEQ,
            XOVER
        }
        //通道预设类型
        public enum PresetControlType
        {
            Upload,
            Import,
            Export,
            Backup,
            Store,
            ModifyStore
        }
        public enum ParameterName
        {
            DeviceIP,
            DeviceName,
            IsOnline,
            PresetID,
            PresetName,
            SerialNumber,
            None,
            /// <summary>
            /// UnKnow has the same underlying value as None, so the two compare equal and ToString
            /// may print either name.
            /// </summary>
            UnKnow = None,
        }
        //登录用户的权限(user_login_cmd_payload.user_permission)
        public enum UserType
        {
            /// <summary>
            /// Permission levels carried in user_login_cmd_payload.user_permission.
            /// </summary>
            User,
            Admin,
            Technician
        }

    }
}
