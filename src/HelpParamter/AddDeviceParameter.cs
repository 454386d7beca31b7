/*
 * Holds the application-wide static state for connected devices and their channel groups, plus
 * helpers for theming, value formatting, text encoding and packet building. Per-device data lives
 * in several dictionaries keyed by IPAddress (DeviceList, AddDeviceList, InputChnnGroup,
 * OutputChnnGroup, MainViewModelList, MainViewList), so ChangedDevIP and RemoveDevice work on all
 * of them together to keep them in step. Group definitions sit in InputGroupNames and
 * OutputGroupNames. AddGroupToList registers a group, SetChnnState merges its channel bits into
 * the per-device arrays through GetChnnState, SetMainViewGroup points each member's view model at
 * it, and RemoveGroup undoes these steps. Property setters raise StaticPropertyChanged so bound
 * windows can react, and IsBright also rewrites the theme brushes and saves the system config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Tiger.bas;
using Tiger.bas.Core;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.Dialog;
using WpfApp.NetData;
using WpfApp.View.ViewDataModel;
namespace WpfApp.HelpParamter
{
    /// <summary>
    /// 添加备显示所用参数状态
    /// </summary>
    public class AddDeviceParameter
    {
        /// <summary>
        /// 最大输入延时值
        /// </summary>
        public static int MaxInDelayTime = 10500;
        /// <summary>
        /// 最大输出延时值
        /// </summary>
        public static int MaxOutDelayTime = 3000;
        /// <summary>
        /// 是否出厂复位
        /// </summary>
        public static bool IsResetFactory = false;

        /// <summary>
        /// Backing field for IsLoackView. It starts as true, and within this class it is changed
        /// only through the property setter, which raises the change notification.
        /// </summary>
        private static bool _IsLoackView = true;
        /// <summary>
        /// Backing field for IsBright. It starts as false, and the setter acts only when a
        /// different value arrives, so assigning false first does nothing.
        /// </summary>
        private static bool _IsBright = false;
        /// <summary>
        /// Read once from DeviceConfig.CompanyInfo when the class is first used. Later changes to
        /// that setting do not show here unless this field is reassigned.
        /// </summary>
        public static string DeviceType = WpfApp.Configuration.DeviceConfig.CompanyInfo.SoftwareName;
        /// <summary>
        /// 标识当前编码方式为GB2312
        /// </summary>
        public static string Encoding_gb2312 = "gb2312";
        /// <summary>
        /// 标识当前编码方式为UTF_8
        /// </summary>
        public static string Encoding_UTF8 = "UTF-8";
        /// <summary>
        /// 标识当前打开的输入组个数
        /// </summary>
        public static int InCount = 1;
        /// <summary>
        /// 标识当前打开的输出组个数
        /// </summary>
        public static int OutCount = 1;
        /// <summary>
        /// 输入默认名称
        /// </summary>
        public static string[] InputName = new string[] { "1", "2", "3", "4" };
        /// <summary>
        /// 输出默认名称
        /// </summary>
        public static string[] OutputName = new string[] { "A", "B", "C", "D" };
        /// <summary>
        /// 存放备显示列表
        /// </summary>
        public static Dictionary<IPAddress, Dictionary<IPAddress,string>> DeviceList = new Dictionary<IPAddress, Dictionary<IPAddress, string>>();
        /// <summary>
        /// 标识该备显示是否已经添加
        /// </summary>
        public static Dictionary<IPAddress, bool> AddDeviceList = new Dictionary<IPAddress, bool>();
        /// <summary>
        /// 存放各备显示中输入选入或单选通道的状态
        /// </summary>
        public static Dictionary<IPAddress, bool[]> InputChnnGroup = new Dictionary<IPAddress, bool[]>();
        /// <summary>
        /// 存放各备显示中输出选入或单选通道的状态
        /// </summary>
        public static Dictionary<IPAddress, bool[]> OutputChnnGroup =new Dictionary<IPAddress, bool[]>();
        /// <summary>
        /// 标识备显示主界面List集合
        /// </summary>
        public static Dictionary<IPAddress,MainViewModel> MainViewModelList = new Dictionary<IPAddress, MainViewModel>();
        /// <summary>
        /// 标识备显示主界面集合
        /// </summary>
        public static Dictionary<IPAddress,MainView> MainViewList = new Dictionary<IPAddress, MainView>();
        /// <summary>
        /// 标识输入组信息
        /// </summary>
        public static Dictionary<string, GroupParameter> InputGroupNames = new Dictionary<string, GroupParameter>();
        /// <summary>
        /// 标识输出组信息
        /// </summary>
        public static Dictionary<string, GroupParameter> OutputGroupNames = new Dictionary<string, GroupParameter>();
        
        #region  静态属性的获取和设置
        /// <summary>
        /// 通知各个窗口有更改
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        /// <summary>
        /// 设置/取消数据同步
        /// </summary>
        public static EventHandler Request_Group_Parameter;
        /// <summary>
        /// 加载选中组的数据
        /// </summary>
        public static EventHandler FilterGroup;
        /// <summary>
        /// 发送组信息
        /// </summary>
        public static EventHandler SendGroupInfo;
        /// <summary>
        /// 移除所有的组
        /// </summary>
        public static EventHandler RemoveAllGroup;
        /// <summary>
        /// 移除一个组
        /// </summary>
        public static EventHandler RemoveOneGroup;
        /// <summary>
        /// 移除所有设备
        /// </summary>
        public static EventHandler RemoveAllDevice;
        /// <summary>
        /// 移除一个设备
        /// </summary>
        public static EventHandler RemoveOneDevice;

        /// <summary>
        /// 告诉UI改变
        /// </summary>
        /// <param name="propertyName"></param>
        public static void NotifyChanged(string propertyName)
        {
            // The event is static, so the sender is null and handlers must use PropertyName to
            // tell which property changed.
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(propertyName));

            // Only IsBright is persisted here. The IsBright setter writes
            // DeviceConfig.SysConfig.IsBright before calling NotifyChanged, so SaveSysConfig
            // stores the new value.
            if ("IsBright" == propertyName)
            {
                DeviceConfig.SaveSysConfig();
            }
        }

        /// <summary>
        /// 获取/释放窗口锁定
        /// </summary>
        public static bool IsLoackView
        {
            get
            {
                return _IsLoackView;
            }
            set
            {
                _IsLoackView = value;
                // Notifies on every assignment, even when the value is unchanged, unlike IsBright.
                NotifyChanged("IsLoackView");
            }
        }


        /// <summary>
        /// 设置界面颜色是否为白色 true为是  false为否
        /// </summary>
        public static bool IsBright
        {
            get
            {
                return _IsBright;
            }
            set
            {
                // The guard makes assigning the same value again a no-op: there is no save, no
                // notification and no new resource dictionary.
                if (_IsBright != value)
                {
                    _IsBright = value;
                    // Must come before NotifyChanged, which saves the system config when it
                    // receives this property name.
                    DeviceConfig.SysConfig.IsBright = value;
                    NotifyChanged("IsBright");
                    // Runs after _IsBright is updated because SetDictionaryResources reads
                    // IsBright to choose each brush.
                    SetDictionaryResources();
                }
            }
        }

        /// <summary>
        /// Rebuilds the colour brushes for the current IsBright value. A fresh ResourceDictionary
        /// is loaded from Colors.xaml, its keys are overwritten with bright or dark brushes, and it
        /// is appended to the application's merged dictionaries. WPF resolves a key from the last
        /// merged dictionary that defines it, so the appended values win for dynamic resource
        /// lookups. The local dicColor hides the static field of the same name.
        /// </summary>
        private static void SetDictionaryResources()
        {

            var dicColor = new ResourceDictionary { Source = new Uri("/app;component/Styles/Colors.xaml", UriKind.RelativeOrAbsolute) };
            dicColor["WindowBackColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#bdcede" : "#272727"));
            // BaseForeColor and BlackBackColor use the predefined Brushes in dark mode and a
            // parsed hex brush in bright mode. Every other key in this method parses a hex string
            // in both modes.
            dicColor["BaseForeColor"] = IsBright ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#332c2b")) : Brushes.White;
            dicColor["BlackBackColor"] = IsBright ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fefefe")) : Brushes.Black;
            dicColor["MainMenuColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#fefefe" : "#272727"));
            dicColor["TextBoxBackColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#fefefe" : "#000000"));
            dicColor["TabBaseBackColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#e7e7ef" : "#333333"));
            dicColor["ChkFlagColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#000000" : "#EAC45B"));
            dicColor["TabBaseBackColor2"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#bdcede" : "#333333"));
            dicColor["TabSelectBackColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#e7e7ef" : "#5C5C5C"));
            dicColor["TipLableColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#e7e7ef" : "#5C5C5C"));
            dicColor["WhiteForeColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#000000" : "#fefefe"));
            dicColor["KnobRingColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#696969" : "#EAC45B"));
            dicColor["ChkBackColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#e7e7ef" : "#131313"));
            dicColor["BtnBackColor"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(IsBright ? "#e7e7ef" : "#272727"));
            Application.Current.Resources.MergedDictionaries.Add(dicColor);
        }

        #region  读取Resource文件
        /// <summary>
        /// 背景颜色
        /// </summary>
        public static ResourceDictionary dicColor = new ResourceDictionary { Source = new Uri("/app;component/Styles/Colors.xaml", UriKind.RelativeOrAbsolute) };
        /// <summary>
        /// 主题格式
        /// </summary>
        public static ResourceDictionary dicStyle = new ResourceDictionary { Source = new Uri("/app;component/Styles/Styles.xaml", UriKind.RelativeOrAbsolute) };
        #endregion
        #endregion

        #region  静态数组定义

        /// <summary>
        /// Auto-property with no initializer, so it is null until assigned.
        /// </summary>
        public static IPAddress USB_NET_IP { get; set; }

        /// <summary>
        /// 滤波器截止频率
        /// </summary>
        public static uint[] freq = new uint[]{ 310,
                                                620,
                                                1250,
                                                2500,
                                                5000,
                                                10000,
                                                20000,
                                                40000,
                                                80000,
                                                160000};

        /// <summary>
        /// 滤波器类型
        /// </summary>
        public static readonly Topo_S.EqFilterType[] typeVal = { Topo_S.EqFilterType.LowShelf,
                                                                 Topo_S.EqFilterType.Peak,
                                                                 Topo_S.EqFilterType.LowPassCrossover,
                                                                 Topo_S.EqFilterType.LowPassBessel,
                                                                 Topo_S.EqFilterType.LowPassBw,
                                                                 Topo_S.EqFilterType.LowPassLR,
                                                                 Topo_S.EqFilterType.HighShelf,
                                                                 Topo_S.EqFilterType.HighPassCrossover,
                                                                 Topo_S.EqFilterType.HighPassBessel,
                                                                 Topo_S.EqFilterType.HighPassBw,
                                                                 Topo_S.EqFilterType.HighPassLR,
                                                                 Topo_S.EqFilterType.All};

        /// <summary>
        /// 滤波器类型名称(与 typeVal 顺序一致，EQ类型下拉框的选项)
        /// </summary>
        public static readonly string[] typeName = { "Low Shelf", "Peak", "LP Crossover", "LP Bessel", "LP Butterworth", "LP Linkwitz-Riley",
                                                     "High Shelf", "HP Crossover", "HP Bessel", "HP Butterworth", "HP Linkwitz-Riley", "All Pass" };
       



        /// <summary>
        /// 预制器数量
        /// </summary>
        public static readonly int PresetCount = 50;
        #endregion
        /// <summary>
        /// 更改当前的IP
        /// </summary>
        /// <param name="sourceIP"></param>
        /// <param name="newIP"></param>
        public static void ChangedDevIP(IPAddress sourceIP, IPAddress newIP,string devName)
        {
            // The addresses are compared as strings, so two IPAddress instances for the same
            // address count as equal, and only the device name is updated. This path requires
            // DeviceList to contain sourceIP. The inner key newIP equals sourceIP here, so the
            // entry is added or overwritten.
            if (sourceIP.ToString().Equals(newIP.ToString()))
            {
                DeviceList[sourceIP][newIP]=devName;
            }
            else
            {
                // From here each per-IP dictionary is re-keyed: the entry under sourceIP is
                // removed and its value is stored under newIP, overwriting any entry already
                // there. A dictionary that lacks sourceIP is left unchanged.
                if (DeviceList.ContainsKey(sourceIP))
                {
                    DeviceList.Remove(sourceIP);
                    Dictionary<IPAddress, string>  newDevice=new Dictionary<IPAddress, string>();
                    newDevice.Add(newIP, devName);
                    if (!DeviceList.ContainsKey(newIP))
                    {
                        DeviceList.Add(newIP, newDevice);
                    }
                    else
                    {
                        DeviceList[newIP] = newDevice;
                    }
                }
                if (AddDeviceList.ContainsKey(sourceIP))
                {
                    AddDeviceList.Remove(sourceIP);
                    if (!AddDeviceList.ContainsKey(newIP))
                    {
                        // The flag under newIP is set to true whatever value was held under
                        // sourceIP.
                        AddDeviceList.Add(newIP, true);
                    }
                    else
                    {
                        AddDeviceList[newIP] = true;
                    }
                }
                if (InputChnnGroup.ContainsKey(sourceIP))
                {
                    // The same bool[] instance is moved to the new key, so any other holder of
                    // that array still sees later edits.
                    bool[] values = InputChnnGroup[sourceIP];
                    InputChnnGroup.Remove(sourceIP);
                    if (!InputChnnGroup.ContainsKey(newIP))
                    {
                        InputChnnGroup.Add(newIP, values);
                    }
                    else
                    {
                        InputChnnGroup[newIP] = values;
                    }
                }
                if (OutputChnnGroup.ContainsKey(sourceIP))
                {
                    bool[] values = OutputChnnGroup[sourceIP];
                    OutputChnnGroup.Remove(sourceIP);
                    if (!OutputChnnGroup.ContainsKey(newIP))
                    {
                        OutputChnnGroup.Add(newIP, values);
                    }
                    else
                    {
                        OutputChnnGroup[newIP] = values;
                    }
                }
                if(MainViewModelList.ContainsKey(sourceIP))
                {
                    MainViewModel mainViewModel = MainViewModelList[sourceIP];
                    MainViewModelList.Remove(sourceIP);
                    if (!MainViewModelList.ContainsKey(newIP))
                    {
                        MainViewModelList.Add(newIP, mainViewModel);
                    }
                    else
                    {
                        MainViewModelList[newIP] = mainViewModel;
                    }
                }
                // Here the new key is added before the old one is removed. The outcome matches the
                // other blocks because the value is read first.
                if (MainViewList.ContainsKey(sourceIP))
                {
                    MainView mainView = MainViewList[sourceIP];
                    if (!MainViewList.ContainsKey(newIP))
                    {
                        MainViewList.Add(newIP, mainView);
                    }
                    else
                    {
                        MainViewList[newIP] = mainView;
                    }
                    MainViewList.Remove(sourceIP);
                }
                // Each group definition also keys its channel bits by device IP, so group
                // membership follows the device to its new address. Only the inner dictionaries
                // change, so InputGroupNames.Keys is not modified while it is enumerated.
                foreach (var item in InputGroupNames.Keys)
                {
                    var groupInfo = InputGroupNames[item];
                    // Groups whose InputChnnGroup is null are skipped.
                    if (groupInfo.InputChnnGroup!=null&&groupInfo.InputChnnGroup.ContainsKey(sourceIP))
                    {
                        bool[] values = groupInfo.InputChnnGroup[sourceIP];
                        groupInfo.InputChnnGroup.Remove(sourceIP);
                        if (!groupInfo.InputChnnGroup.ContainsKey(newIP))
                        {
                            groupInfo.InputChnnGroup.Add(newIP, values);
                        }
                        else
                        {
                            groupInfo.InputChnnGroup[newIP] = values;
                        }
                    }
                }
                // The same re-keying is applied to output group definitions, skipping groups whose
                // OutputChnnGroup is null.
                foreach (var item in OutputGroupNames.Keys)
                {
                    var groupInfo = OutputGroupNames[item];
                    if (groupInfo.OutputChnnGroup!=null&&groupInfo.OutputChnnGroup.ContainsKey(sourceIP))
                    {
                        bool[] values = groupInfo.OutputChnnGroup[sourceIP];
                        groupInfo.OutputChnnGroup.Remove(sourceIP);
                        if (!groupInfo.OutputChnnGroup.ContainsKey(newIP))
                        {
                            groupInfo.OutputChnnGroup.Add(newIP, values);
                        }
                        else
                        {
                            groupInfo.OutputChnnGroup[newIP] = values;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 移除设备
        /// </summary>
        /// <param name="ip"></param>
        public static void RemoveDevice(IPAddress ip)
        {
            // Each dictionary is checked before removal, so an IP that is unknown or already
            // removed is ignored. Group definitions in InputGroupNames and OutputGroupNames are
            // not edited, so they keep any channel bits for this IP.
            if (DeviceList.ContainsKey(ip))
            {
                DeviceList.Remove(ip);
            }
            if (AddDeviceList.ContainsKey(ip))
            {
                AddDeviceList.Remove(ip);
            }
            if (MainViewModelList.ContainsKey(ip))
            {
                MainViewModelList.Remove(ip);
            }
            if (InputChnnGroup.ContainsKey(ip))
            {
                InputChnnGroup.Remove(ip);
            }
            if (OutputChnnGroup.ContainsKey(ip))
            {
                OutputChnnGroup.Remove(ip);
            }
            if (MainViewList.ContainsKey(ip))
            {
                // The window is closed while its entry is still in MainViewList, and the entry is
                // dropped afterwards.
                MainViewList[ip].Close();
                MainViewList.Remove(ip);
            }
        }
        /// <summary>
        /// Detaches a group from its member devices and deletes its definition. A null argument or
        /// an unregistered ID returns with no change. For each member IP that has a view model,
        /// every channel the group had set is cleared in the global channel array for its
        /// direction. Example: group bits [T,F,T,F] on a device whose global array is [T,T,T,F]
        /// leave [F,T,F,F]. This requires InputChnnGroup, or OutputChnnGroup, and MainViewList to
        /// hold every such IP.
        /// </summary>
        public static void RemoveGroup(GroupParameter groupParameter)
        {
            if (groupParameter == null) return;
            // The direction picks the dictionaries: In uses the input ones, and any other value
            // uses the output ones.
            if(groupParameter.InOrOut == GroupParameter.inOrout.In)
            {
                if (!InputGroupNames.ContainsKey(groupParameter.GroupID)) return;
                var tempGroup = InputGroupNames[groupParameter.GroupID].InputChnnGroup;
                foreach (var ip in tempGroup.Keys)
                {
                    // Member IPs without a view model are skipped, but the group definition is
                    // still removed after the loop.
                    if (MainViewModelList.ContainsKey(ip))
                    {
                        var temp = tempGroup[ip];
                        for (int i = 0; i < temp.Length; i++)
                        {
                            if (temp[i])
                            {
                                InputChnnGroup[ip][i] = false;                                
                            }
                        }
                        // The view model's group reference is cleared, and the view's
                        // MainViewModel is then set again to that same object.
                        MainViewModelList[ip].InputGroupParameter = null;
                        MainViewList[ip].MainViewModel = MainViewModelList[ip];
                    }
                }
                InputGroupNames.Remove(groupParameter.GroupID);
            }
            else
            {
                if (!OutputGroupNames.ContainsKey(groupParameter.GroupID)) return;
                var tempGroup = OutputGroupNames[groupParameter.GroupID].OutputChnnGroup;
                foreach (var ip in tempGroup.Keys)
                {
                    if (MainViewModelList.ContainsKey(ip))
                    {
                        var temp = tempGroup[ip];
                        for (int i = 0; i < temp.Length; i++)
                        {
                            if (temp[i])
                            {
                                OutputChnnGroup[ip][i] = false;
                            }
                        }
                        MainViewModelList[ip].OutputGroupParameter = null;
                        MainViewList[ip].MainViewModel = MainViewModelList[ip];
                    }
                }
                OutputGroupNames.Remove(groupParameter.GroupID);
            }
        }
        /// <summary>
        /// 添加组名
        /// </summary>
        /// <param name="group"></param>
        public static void AddGroupToList(GroupParameter group)
        {
            // Registers or replaces a group by GroupID in the dictionary for its direction.
            // InCount or OutCount is incremented only for a new ID, so replacing keeps the count.
            // Example: with InCount 1, adding new input group "3" makes it 2, and adding "3" again
            // leaves it at 2.
            if(group.InOrOut == GroupParameter.inOrout.In)
            {
                if (!InputGroupNames.ContainsKey(group.GroupID))
                {
                    InputGroupNames.Add(group.GroupID, group);
                    ++InCount;
                }
                else
                {
                    InputGroupNames[group.GroupID] = group;
                }
            }
            else
            {
                if (!OutputGroupNames.ContainsKey(group.GroupID))
                {
                    OutputGroupNames.Add(group.GroupID, group);
                    ++OutCount;
                }
                else
                {
                    OutputGroupNames[group.GroupID] = group;
                }
            }
        }

        /// <summary>
        /// 设置当前通道的状态
        /// </summary>
        /// <param name="group"></param>
        public static void SetChnnState(GroupParameter group)
        {
            // Merges a group's channel selections into the per-device global arrays. For a device
            // already present, the array is rebuilt as the OR of every registered group's bits
            // (GetChnnState) plus this group's bits, which covers a group not yet in the name
            // dictionaries. Bits in the old array that belong to no group are not carried over.
            // Example: old [T,F,F,F] from no group, other groups [F,F,T,F], this group [F,T,F,F]
            // gives [F,T,T,F].
            if (group.InOrOut == GroupParameter.inOrout.In)
            {
                foreach (var ip in group.InputChnnGroup.Keys)
                {
                    if (InputChnnGroup.ContainsKey(ip))
                    {
                        var arryTemp = group.InputChnnGroup[ip];
                        var tempVal = GetChnnState(group.InOrOut, ip);
                        for (int i = 0; i < arryTemp.Length; i++)
                        {
                            if (arryTemp[i])
                            {
                                tempVal[i] = true;
                            }
                        }
                        InputChnnGroup[ip] = tempVal;
                    }
                    else
                    {
                        // A device not yet tracked gets a fresh four-element copy, so later edits
                        // to the group's array do not change it. The group's array must have at
                        // least four entries.
                        bool[] tempVal = new bool[4];
                        for (int i = 0; i < 4; i++)
                        {
                            tempVal[i] = group.InputChnnGroup[ip][i];
                        }
                        InputChnnGroup.Add(ip, tempVal);
                    }
                }
            }
            else
            {
                foreach (var ip in group.OutputChnnGroup.Keys)
                {
                    if (OutputChnnGroup.ContainsKey(ip))
                    {
                        var tempVal = group.OutputChnnGroup[ip];
                        var tempVals = GetChnnState(group.InOrOut, ip);
                        for (int i = 0; i < tempVal.Length; i++)
                        {
                            if (tempVal[i])
                            {
                                tempVals[i] = true;
                            }
                        }
                        OutputChnnGroup[ip] = tempVals;
                    }
                    else
                    {
                        bool[] tempVal = new bool[4];
                        for (int i = 0; i < 4; i++)
                        {
                            tempVal[i] = group.OutputChnnGroup[ip][i];
                        }
                        OutputChnnGroup.Add(ip, tempVal);
                    }
                }
            }
        }
         /// <summary>
        /// 获取指定设备在所有组中选中的通道
        /// </summary>
        /// <param name="inOrout"></param>
        /// <param name="targetIp"></param>
        /// <returns></returns>
       public static bool[] GetChnnState(GroupParameter.inOrout inOrout,IPAddress targetIp)
        {
            // The result always has four channels. Every group array for the IP must have at most
            // four entries, and every group's channel dictionary must be non-null. Example: groups
            // holding [T,F,F,F] and [F,F,T,F] for the same IP give [T,F,T,F]. An IP that appears
            // in no group gives all false.
            bool[] ChnnVal = new bool[4];
            if (inOrout == GroupParameter.inOrout.In)
            {
                 foreach (var item in InputGroupNames.Keys)
                {
                    var groupValue = InputGroupNames[item];
                    if (groupValue.InputChnnGroup.ContainsKey(targetIp))
                    {
                        var values=groupValue.InputChnnGroup[targetIp];
                        for(int i = 0; i < values.Length;i++)
                        {
                            if (values[i])
                            {
                                ChnnVal[i] = true;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var item in OutputGroupNames.Keys)
                {
                    var groupValue = OutputGroupNames[item];
                    if (groupValue.OutputChnnGroup.ContainsKey(targetIp))
                    {
                        var values = groupValue.OutputChnnGroup[targetIp];
                        for (int i = 0; i < values.Length; i++)
                        {
                            if (values[i])
                            {
                                ChnnVal[i] = true;
                            }
                        }
                    }
                }
            }

            return ChnnVal;
        }

        /// <summary>
        /// 设置界面当前组的设备
        /// </summary>
        /// <param name="parameter"></param>
        public static void SetMainViewGroup(GroupParameter  parameter)
        {
            // Points each member device's view model at this group for its direction, then sets
            // the view's MainViewModel again. Both MainViewList and MainViewModelList are indexed
            // for each member, so both must contain its IP.
            if(parameter.InOrOut==GroupParameter.inOrout.In)
            {
                foreach (var ip in parameter.InputChnnGroup.Keys)
                {
                    if (MainViewList.ContainsKey(ip))
                    {
                        MainViewModelList[ip].InputGroupParameter = parameter;
                        MainViewList[ip].MainViewModel = MainViewModelList[ip];
                    }
                }
            }
            else
            {
                foreach (var ip in parameter.OutputChnnGroup.Keys)
                {
                    if (MainViewModelList.ContainsKey(ip))
                    {
                        MainViewModelList[ip].OutputGroupParameter = parameter;
                        MainViewList[ip].MainViewModel = MainViewModelList[ip];
                    }
                }
            }
        }
        #region  数据格式转换

        /// <summary>
        /// 将数值按小数位数格式化为字符串
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="offset"></param>
        /// <param name="realDot"></param>
        /// <returns></returns>
        public static string GetStringFarmat(int Value,int offset,int realDot=0)
        {
            // Builds the custom format "0." followed by offset zeros, then divides Value by
            // 10^offset. Example: Value 1234 with offset 2 gives format "0.00", then 12.34, then
            // "12.34".
            string strFarmat = "0.";
            for (int i = 0; i < offset; i++)
            {
                strFarmat += "0";
            }
            var result= (Value / Math.Pow(10, offset)).ToString(strFarmat);
            // With a non-zero realDot the fraction is padded or cut to two digits, and realDot
            // sets the digit count only when the fraction is empty. Example: Value 125, offset 1
            // gives "12.5", then "12.50". Value 12345, offset 3 gives "12.345", then "12.34", cut
            // and not rounded. The split needs offset > 0 and a '.' decimal separator in the
            // formatted text.
            if(realDot!=0)
            {
                string[] str = result.Split('.');
                string str2=string.Empty;
                if (str[1].Length ==0 || string.IsNullOrEmpty(str[1])){
                    for (int i = 0; i < realDot; i++)
                    {
                        str2 += "0";
                    }
                }else if(str[1].Length == 1)
                {
                    str2 =str[1]+"0";
                }
                else {
                    str2 = str[1].Substring(0,2);
                }
                return str[0] + "." + str2;
                       
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// 根据滤波器的类型获取索引值
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetFilterTypeIndex(string str)
        {
            // Matches the enum's name text, so "Peak" gives 1. An unknown string gives 0, the
            // LowShelf entry, which cannot be told apart from a real LowShelf match.
            int indexVal = 0;
            for (int i = 0; i < typeVal.Length; i++)
            {
                if (typeVal[i].ToString() == str)
                {
                    indexVal = i;
                    break;
                }
            }
            return indexVal;
        }
        /// <summary>
        /// 获取旋转按钮的值
        /// </summary>
        /// <param name="knob"></param>
        /// <param name="text"></param>
        /// <param name="va"></param>
        /// <param name="realDot"></param>
        public static void GetKnobValue(Knob knob, TextBox text, int va,int realDot=0)
        {
            // Parses the text, scales it by 10^va to the knob's integer units, clamps it to the
            // knob range, and writes the knob value back as formatted text. Example: text "3.456"
            // with va 2 gives 345.6, which Convert.ToInt32 rounds to 346, so the text becomes
            // "3.46". Unparseable text leaves the knob as it is and resets the text from its
            // current value. A scaled value beyond the int range makes Convert.ToInt32 throw.
            double tmp;
            if (Double.TryParse(text.Text, out tmp))
            {
                double tmpDou=Math.Pow(10,va);
                int tmpVal = System.Convert.ToInt32(tmp * tmpDou);
                if (tmpVal > knob.Maximum)
                {
                    knob.Value = knob.Maximum;
                }
                else if (tmpVal < knob.Minimum)
                {
                    knob.Value = knob.Minimum;
                }
                else
                {
                    knob.Value = tmpVal;
                }
                if (knob.Value != tmpVal && tmpVal <= knob.Maximum && tmpVal >= knob.Minimum)
                {
                    knob.Value = tmpVal;
                }
            }
            // realDot is passed through, so a non-zero realDot shows two decimals, as
            // GetStringFarmat describes.
            text.Text = GetStringFarmat(Convert.ToInt32(knob.Value), va,realDot);
        }

        /// <summary>
        /// 获取滑块控件的值
        /// </summary>
        /// <param name="slider"></param>
        /// <param name="text"></param>
        /// <param name="va"></param>
        public static void GetSliderValue(Slider slider, TextBox text, int va)
        {
            // Uses the same parse, scale and clamp as GetKnobValue, without the second assignment
            // check, and always rewrites the text with realDot 0. Example: text "-7", va 1 and
            // range -100..100 give -70, shown as "-7.0".
            double tmp;
            if (Double.TryParse(text.Text, out tmp))
            {
                double tmpDou = Math.Pow(10, va);
                int tmpVal = System.Convert.ToInt32(tmp * tmpDou);
                if (tmpVal > slider.Maximum)
                {
                    slider.Value = slider.Maximum;
                }
                else if (tmpVal < slider.Minimum)
                {
                    slider.Value = slider.Minimum;
                }
                else
                {
                    slider.Value = tmpVal;
                }
            }
            text.Text = GetStringFarmat(Convert.ToInt32(slider.Value), va,0);
        }

        /// <summary>
        /// 将EQ中滤波器与通道进行关联
        /// </summary>
        /// <param name="EQFilter"></param>
        public static void InitFilter(List<Tiger.bas.DspParams.Filter> EQFilter)
        {
            // Resets each filter to defaults and binds its parameters to section index j. EQFilter
            // may hold at most ten entries, since freq supplies the j-th default frequency.
            // Example: the fourth filter (j = 3) gets Freq 2500 and Section 3.
            for (int j = 0; j < EQFilter.Count; j++)
            {
                EQFilter[j].Gain.Value = 0;
                EQFilter[j].QValue.Value = 100;
                EQFilter[j].Freq.Value = freq[j];
                EQFilter[j].ByPass.Value = false;
                // sqrt(2) / (2 − 1) × 10000 ≈ 14142.1, which the int cast truncates to 14142.
                EQFilter[j].Q_Value.Value = (int)(Math.Sqrt(Math.Pow(2, 1)) / (Math.Pow(2, 1) - 1) * 10000);
                
                // typeVal[0] is LowShelf, so every filter starts with that type.
                EQFilter[j].SubType.Value = typeVal[0];

                // Section ties every parameter of this filter to the same index j.
                EQFilter[j].Gain.Section = j;
                EQFilter[j].QValue.Section = j;
                EQFilter[j].Freq.Section = j;
                EQFilter[j].ByPass.Section = j;
                EQFilter[j].Q_Value.Section = j;
                EQFilter[j].SubType.Section = j;
            }
        }
        /// <summary>
        /// 查找已经选中的通道
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<int> IsHaveLink(List<bool> list)
        {
            // Example: [F,T,T,F] gives [1,2]. An empty or all-false list gives an empty list.
            List<int> tempInt = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i])
                {
                    tempInt.Add(i);
                }
            }
            return tempInt;
        }
        /// <summary>
        /// 根据滤波器类型与斜率得到滤波器类型值
        /// </summary>
        /// <param name="Ftype"></param>
        /// <param name="Forder"></param>
        /// <returns></returns>
        public static int GetXoverType(int Ftype,int Forder)
        {
            // Returns the key of the first entry in Protocal.xover_type_list whose array holds
            // Ftype at [0] and Forder at [1]. With no match it returns 0.
            foreach (var item in Protocal.xover_type_list.Keys)
            {
                var array = Protocal.xover_type_list[item];
                if (array[0]==Ftype&&array[1]==Forder)
                {
                    return item;
                }
            }
            return 0;
        }

        /// <summary>
        /// 根据编码方式解析字节数组
        /// </summary>
        /// <param name="encode"></param>
        /// <param name="bytes"></param>
        public static string GetEncodingByteToString(string encode, byte[] bytes)
        {
            // Decodes the whole array, then cuts the text at the first NUL. A NUL at index 0 is
            // not cut, because the check needs index > 0, so a buffer starting with a zero byte
            // keeps its NUL characters.
            string str = System.Text.Encoding.GetEncoding(encode).GetString(bytes);
            var index = str.IndexOf('\0');
            if (index > 0)
            {
                str = str.Substring(0, index);
            }
            return str;
        }

        /// <summary>
        /// 根据编码方式将字符串转为字节
        /// </summary>
        /// <param name="encode"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static byte[] GetEncodingStringToByte(string encode, string values)
        {
            // No terminator or padding is added. Callers apply any length limit, as
            // GetGroupInfoBytes does by copying at most 32 bytes.
            return System.Text.Encoding.GetEncoding(encode).GetBytes(values);
        }

        /// <summary>
        /// 获取输入组中各通道名称与默认不带编码的值
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string[] GetChnName(byte[] bytes)
        {
            // Reads four fixed 14-byte name slots, so bytes needs at least 56 bytes. For example,
            // slot 2 starts at offset 28. Each slot is trimmed at its first zero byte by
            // GetVaildData and decoded as GB2312.
            string[] InputStr = new string[4];
            for (int i = 0; i < InputStr.Length; i++)
            {
                byte[] values = new byte[14];
                Array.ConstrainedCopy(bytes, i * 14, values, 0, 14);
                string temp= GetEncodingByteToString(Encoding_gb2312, GetVaildData(values));
                int index = temp.IndexOf('\0');
                if (index > 0)
                {
                    temp = temp.Substring(0, index);
                }
                InputStr[i]= temp;
            }
            return InputStr;
        }

        /// <summary>
        /// 将bt中不为0的值赋值给byte[] 
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        public static byte[] GetVaildData(byte[] bt)
        {
            // Returns the bytes before the first zero byte. If there is no zero byte, or the first
            // byte is zero, temp stays 0 and the input array itself is returned. Example: {0x41,
            // 0x42, 0, …} gives a two-byte array.
            byte[] bytes = new byte[14];
            int temp = 0;
            for (int i = 0; i < bt.Length; i++)
            {
                if (bt[i] == '\0')
                {
                    temp = i;
                    bytes = new byte[i];
                    Array.ConstrainedCopy(bt, 0, bytes, 0, bytes.Length);
                    break;
                }
            }
            if (temp == 0)
            {
                return bt;
            }
            return bytes;
        }

        /// <summary>
        /// 以GB2312编码解析字节数组
        /// </summary>
        /// <param name="bytes"></param>
        public static string GetValueDataToString(byte[] bytes)
        {
            // Cuts at the first zero byte before decoding as GB2312. When no zero is found, or the
            // first byte is zero, bs is empty and the whole array is decoded instead.
            int temp = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == '\0')
                {
                    temp = i;
                    break;
                }
            }
            byte[] bs = new byte[temp];
            Array.ConstrainedCopy(bytes, 0, bs, 0, bs.Length);
            var str = System.Text.Encoding.GetEncoding(Encoding_gb2312).GetString(bs.Length == 0 ? bytes : bs);

            var index = str.IndexOf('\0');
            if (index > 0)
            {
                str = str.Substring(0, index);
            }
            return str;
        }
       
        /// <summary>
        /// 设备发送过来的字节数组格式化为IPAddress
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static IPAddress GetIPFormat(Byte[] bytes)
        {
            string strIP = string.Empty;
            IPAddress ip = null;
            for (int i = 0; i < 4; i++)
            {
                if (i < 3)
                {
                    strIP += bytes[i].ToString() + ".";
                }
                else
                {
                    strIP += bytes[i].ToString();
                }
            }
            IPAddress.TryParse(strIP, out ip);
            return ip;
        }
        /// <summary>
        /// 获取设备组字节信息
        /// </summary>
        /// <param name="InOrOut"></param>
        /// <param name="sub_cmd"></param>
        /// <param name="ip"></param>
        /// <param name="GroupID"></param>
        /// <param name="GroupName"></param>
        /// <param name="ChnnGroup"></param>
        /// <returns></returns>
        public static byte[] GetGroupInfoBytes(int InOrOut,int sub_cmd,IPAddress ip,string GroupID,string GroupName,bool[] ChnnGroup)
        {
            // Fills a group_cmd_payload and packs it with DataPack.ToBytes. GroupID must parse as
            // an unsigned 32-bit number, ip must be dotted IPv4, and ChnnGroup must hold at least
            // four entries, or a Convert call or an index throws.
            NetData.Protocal.group_cmd_payload dev_group_name = new Protocal.group_cmd_payload(0);
            dev_group_name.sub_cmd = Convert.ToByte(sub_cmd);
            dev_group_name.group_InOrOut = Convert.ToByte(InOrOut);
            dev_group_name.group_id = Convert.ToUInt32(GroupID);
            byte[] b_groupName = GetEncodingStringToByte(Encoding_gb2312, GroupName);
            // The GB2312 name is copied into groupName up to 32 bytes. Longer names are cut at
            // byte 32, which can fall inside a two-byte character.
            Array.ConstrainedCopy(b_groupName, 0, dev_group_name.groupName, 0, b_groupName.Length>32?32: b_groupName.Length);
            string[] str_ip = ip.ToString().Split('.');
            for (int i = 0; i < 4; i++)
            {
                dev_group_name.dev_ip[i] = Convert.ToByte(str_ip[i]);
                // Each channel flag becomes 1 or 0, so [T,F,T,F] gives 1,0,1,0.
                dev_group_name.group_chnn[i] =Convert.ToByte(ChnnGroup[i]==true?1:0);
            }
            return DataPack.ToBytes(dev_group_name);
        }
           
        /// <summary>
        /// 是否有本地组
        /// </summary>
        /// <returns></returns>
        public static bool IsHaveLocalGroup()
        {
            // Input groups are checked before output groups, and the first group with IsLocalGroup
            // set ends the search.
            foreach (var groupParameter in InputGroupNames.Values)
            {
                if (groupParameter.IsLocalGroup)
                {
                    return true;
                }
            }
            foreach (var groupParameter in OutputGroupNames.Values)
            {
                if (groupParameter.IsLocalGroup)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 是否存在已经添加设备
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="iPAddress"></param>
        /// <returns></returns>
        public static bool  IsHaveDeviceSerial(string serial,ref System.Net.IPAddress iPAddress)
        {
            // Returns at the first view model whose DeviceSerialNumber equals serial and writes
            // its DeviceIP to iPAddress. When none matches, iPAddress keeps the caller's value. If
            // two devices report the same serial, dictionary enumeration order decides which one
            // is found.
            foreach (var val in MainViewModelList.Values)
            {
                if (val.DeviceSerialNumber!=null&& val.DeviceSerialNumber ==serial)
                {
                    iPAddress = val.DeviceIP;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 检测数组中是否存在true
        /// </summary>
        /// <param name="bs"></param>
        /// <returns></returns>
        public static bool IsHaveTrue(bool[] bs)
        {
            // An empty array gives false.
            bool Ishave = false;
            for (int i = 0; i < bs.Length; i++)
            {
                if (bs[i])
                {
                    Ishave = true;
                    break;
                }
            }
            return Ishave;
        }
        /// <summary>
        /// 将对象转回字节方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] Object2Bytes(object obj)
        {
            // BinaryFormatter writes the whole object graph, so obj and every object it references
            // must be serializable, or Serialize throws.
            byte[] buff;
            using (MemoryStream ms = new MemoryStream())
            {
                IFormatter iFormatter = new BinaryFormatter();
                iFormatter.Serialize(ms, obj);
                buff = ms.GetBuffer();
            }
            return buff;
        }

        /// <summary>
        ///  将字节流转回对象方法
        /// </summary>
        /// <param name="buff"></param>
        /// <returns></returns>
        public static object Bytes2Object(byte[] buff)
        {
            // Expects bytes written by BinaryFormatter, as Object2Bytes produces. The caller casts
            // the returned object to the expected type.
            object obj;
            using (MemoryStream ms = new MemoryStream(buff))
            {
                IFormatter iFormatter = new BinaryFormatter();
                obj = iFormatter.Deserialize(ms);
            }
            return obj;
        }

        /// <summary>
        /// 获取字符串的长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] GetStringToBytesLength(string str)
        {
            // Returns a zero-filled buffer sized from the text, not an encoded copy. Each
            // character up to 127 counts one byte and each other character counts four. Example:
            // "ab中" gives 2 + 4 = 6 bytes.
            int chineseCount = 0;
            int englishCount = 0;
            foreach (char ch in str)
            {
                if (ch <= 127)
                {
                    //字符是英文
                    englishCount++;
                }
                else
                {
                    //字符不是英文
                    chineseCount++;
                }
            }
            return new byte[chineseCount * 4 + englishCount];
        }
        /// <summary>
        /// 判断ip是否合法
        /// </summary>
        /// <param name="strIP"></param>
        /// <returns></returns>
        public static bool IsVaildNetwordAddress(string strIP, out IPAddress ip)
        {
            // ip is preset so the out value is defined on every false return.
            ip = IPAddress.Parse("0.0.0.0");
            if (!strIP.Contains("."))
            {
                return false;
            }
            string[] ips = strIP.Split('.');
            if (ips.Length != 4)
            {
                return false;
            }
            for (int i = 0; i < 4; i++)
            {
                int part;
                if (!int.TryParse(ips[i], out part) || part < 0 || part > 255)
                {
                    return false;
                }
            }
            ip = IPAddress.Parse(strIP);
            return true;
        }
        #endregion

    }
    

}
