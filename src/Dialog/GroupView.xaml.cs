/*
 * Hosts one channel group in a floating window. InitParameter takes a GroupParameter, adds one
 * GroupMode row for each selected channel of each device in the group, and hooks each member
 * channel's mute so the group mute checkbox shows none, all or mixed. Shared events from
 * GroupSettingView, SysConfig, AddDeviceParameter and DevManager are wired in the constructor, so
 * the window reacts to setting results, language changes, device removal and incoming group
 * packets. Each packet is decoded into a payload struct and copied into the group's gain, delay
 * and EQ view data only when its in/out flag and group id match this window's group. The close
 * button, a filter change and a remove-all request all end in CloseGroup, which removes the group
 * from the shared list and tells the main view before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Net;
using WpfApp.NetData;
using WpfApp.HelpParamter;
using WpfApp.View;
using WpfApp.Configuration;
using WpfApp.View.ViewDataModel;
using WpfApp.CustomControls;
using WpfApp.View.SimpleView;

namespace WpfApp.Dialog
{
    /// <summary>
    /// GroupView.xaml 的交互逻辑
    /// </summary>
    public partial class GroupView : winbase
    {
        
        /// <summary>
        /// The group this window shows. It stays null until InitParameter or a matching setting
        /// result assigns it, and GroupView_Closed sets it back to null, so handlers that can fire
        /// after closing check it before use.
        /// </summary>
        public GroupParameter GroupParameter { get; set; }

        /// <summary>
        /// Tracks whether the window is at full height. Btn_min_PreviewMouseLeftButtonDown flips it
        /// and then picks MaxHeight or MinHeight from it.
        /// </summary>
        private bool isMax = true;

        /// <summary>
        /// 保存组的输入数据的数组
        /// </summary>
        List<InputViewData> inGroupInputViewData = new List<InputViewData>();

        /// <summary>
        /// 保存组的输出数据的数组
        /// </summary>
        List<OutputViewData> outGroupOutputViewData = new List<OutputViewData>();

        /// <summary>
        /// Events are wired before ChangeLanuage so the fixed labels get the current language. The
        /// group title stays empty here because GroupParameter is still null until InitParameter
        /// runs.
        /// </summary>
        public GroupView()
        {
            InitializeComponent();
            initEventHandle();
            ChangeLanuage();
        }
        /// <summary>
        /// The shared events are removed before being added, so running this again still leaves one
        /// handler per window. GroupView_Closed removes the same handlers when the window closes.
        /// </summary>
        private void initEventHandle()
        {
            btn_editGroup.PreviewMouseLeftButtonDown += Btn_editGroup_PreviewMouseLeftButtonDown;
            btn_setGroup.PreviewMouseLeftButtonDown += Btn_setGroup_PreviewMouseLeftButtonDown;
            GroupSettingView.GroupSettingResult -= GroupSettingView_GroupSettingResult;
            GroupSettingView.GroupSettingResult += GroupSettingView_GroupSettingResult;
            // Checked and Unchecked share one handler, which reads IsChecked rather than which of
            // the two events fired.
            chk_mute.Checked += Chk_mute_Checked;
            chk_mute.Unchecked += Chk_mute_Checked;
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;
            AddDeviceParameter.RemoveAllGroup -= AddDeviceParameter_RemoveAllGroup;
            AddDeviceParameter.RemoveAllGroup += AddDeviceParameter_RemoveAllGroup;
            AddDeviceParameter.RemoveOneDevice += AddDeviceParameter_RemoveOneDevice;
            AddDeviceParameter.FilterGroup -= AddDeviceParameter_FilterGroup;
            AddDeviceParameter.FilterGroup += AddDeviceParameter_FilterGroup;
            // A left click anywhere in the window makes this group the main view's current group;
            // the handler skips the close and minimise buttons.
            PreviewMouseLeftButtonDown += GroupView_PreviewMouseLeftButtonDown;
            Closed += GroupView_Closed;
            //设备组响应的消息
            DevManager.GroupMuteGainInvetDelayEventHandle -= DevManager_GroupMuteGainInvetDelayEventHandle;
            // Packets for every group arrive through these three handlers, and each handler
            // filters them by in/out flag and group id.
            DevManager.GroupMuteGainInvetDelayEventHandle += DevManager_GroupMuteGainInvetDelayEventHandle;
            DevManager.GroupEqLeftEventHandle -= DevManager_GroupEqLeftEventHandle;
            DevManager.GroupEqLeftEventHandle += DevManager_GroupEqLeftEventHandle;
            DevManager.GroupEqRightEventHandle -= DevManager_GroupEqRightEventHandle;
            DevManager.GroupEqRightEventHandle += DevManager_GroupEqRightEventHandle;
        }
        /// <summary>
        /// 删除一个设备时的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddDeviceParameter_RemoveOneDevice(object sender, EventArgs e)
        {
            // The removed device's address arrives as the sender.
            IPAddress ip = (IPAddress)sender;
            if (this.GroupParameter != null)
            {
                // Drops that device's channel flags from both the input and output maps. The rows
                // already shown in this window are not rebuilt here.
                if (this.GroupParameter.InputChnnGroup.ContainsKey(ip))
                {
                    this.GroupParameter.InputChnnGroup.Remove(ip);
                }
                if (this.GroupParameter.OutputChnnGroup.ContainsKey(ip))
                {
                    this.GroupParameter.OutputChnnGroup.Remove(ip);
                }
            }
        }
        /// <summary>
        /// 关闭组窗口时的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupView_Closed(object sender, EventArgs e)
        {
            GroupSettingView.GroupSettingResult -= GroupSettingView_GroupSettingResult;
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            AddDeviceParameter.RemoveAllGroup -= AddDeviceParameter_RemoveAllGroup;
            AddDeviceParameter.RemoveOneDevice -= AddDeviceParameter_RemoveOneDevice;
            AddDeviceParameter.FilterGroup -= AddDeviceParameter_FilterGroup;
            DevManager.GroupMuteGainInvetDelayEventHandle -= DevManager_GroupMuteGainInvetDelayEventHandle;
            DevManager.GroupEqLeftEventHandle -= DevManager_GroupEqLeftEventHandle;
            DevManager.GroupEqRightEventHandle -= DevManager_GroupEqRightEventHandle;
            // Clears the channel rows and drops the group, so any later mute or packet callback
            // sees null and returns early.
            groupModeList.Children.Clear();
            this.GroupParameter = null;
        }
        private void AddDeviceParameter_FilterGroup(object sender, EventArgs e)
        {
            // Only groups flagged as local close themselves when a filter request arrives; other
            // groups stay open.
            if (this.GroupParameter != null && this.GroupParameter.IsLocalGroup)
            {
                CloseGroup();
            }
        }
        /// <summary>
        /// 关闭一个组
        /// </summary>
        private void CloseGroup()
        {
            //调用静态方法移除组
            AddDeviceParameter.RemoveGroup(this.GroupParameter);
            //为组移除组参数，用于移除在界面中显示的图表
            AddDeviceParameter.RemoveOneGroup?.Invoke(this.GroupParameter, null);
            // Close raises Closed, which detaches the handlers and sets GroupParameter to null.
            // Both notifications above must therefore run first, while the group is still set.
            Close();
        }
        /// <summary>
        /// 激活组窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // e.Source is the element that raised the click. Close and minimise are skipped, so
            // removing or collapsing a group does not first make it the main view's group.
            object obj = e.Source;
            if (obj.Equals(btn_close) || obj.Equals(btn_min))
                return;
            AddDeviceParameter.SetMainViewGroup(this.GroupParameter);
        }
        /// <summary>
        /// 当设备的语言发生改变时，组窗口语言进行修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            ChangeLanuage();
        }
        /// <summary>
        /// 改变语言
        /// </summary>
        public void ChangeLanuage()
        {
            // Each label text is looked up by LangCode in a per-language table in LanguageConfig.
            lbl_device.Content = LanguageConfig.Device[LanguageConfig.LangCode];
            lbl_level.Content = LanguageConfig.level[LanguageConfig.LangCode];
            lbl_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            lbl_chnn.Content = LanguageConfig.Chnn[LanguageConfig.LangCode];
            lbl_Type.Content = LanguageConfig.Type[LanguageConfig.LangCode];
            // The title needs the group, so before InitParameter only the fixed labels change.
            if (this.GroupParameter != null)
            {
                string str = this.GroupParameter.InOrOut == GroupParameter.inOrout.In ? LanguageConfig.InputGroup[LanguageConfig.LangCode] : LanguageConfig.OutputGroup[LanguageConfig.LangCode];
                string name = this.GroupParameter.GroupName;
                // For example, an input group named A shows the InputGroup text, a colon, then A.
                lbl_groupname.Content = str + @":" + name;
            }
        }
        /// <summary>
        /// mute按钮点击是响应的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_mute_Checked(object sender, RoutedEventArgs e)
        {
            // Writes the checkbox state into the group-level mute value for the group's direction,
            // not into each member channel.
            if (this.GroupParameter != null)
            {
                if (this.GroupParameter.InOrOut == GroupParameter.inOrout.In)
                {
                    this.GroupParameter.inputViewData.Mute.Value = this.chk_mute.IsChecked.Value;
                }
                else
                {
                    this.GroupParameter.OutputViewData.Mute.Value = this.chk_mute.IsChecked.Value;
                }
            }
        }
        /// <summary>
        /// 当组设置窗口改变设置时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupSettingView_GroupSettingResult(object sender, EventArgs e)
        {
            // The setting dialog's result arrives as the sender. It is ignored if this window has
            // no group yet, if the result has no direction (None), or if its GroupID belongs to
            // another window.
            GroupParameter group = (GroupParameter)sender;
            if ((this.GroupParameter == null) || (group.InOrOut == GroupParameter.inOrout.None) || (this.GroupParameter.GroupID != group.GroupID))
            {
                return;
            }
            //把计算的值赋予组
            this.GroupParameter = group;
            //初始化组窗口
            InitParameter(this.GroupParameter);
            //3. 把组添加到静态类组集合里面
            AddDeviceParameter.AddGroupToList(this.GroupParameter);
            //4. 设置主界面上点出现框框
            AddDeviceParameter.SetChnnState(this.GroupParameter);
            // Marks the group's channels on the main view and makes it the current group there,
            // then asks listeners to send the group info to the device.
            AddDeviceParameter.SetMainViewGroup(this.GroupParameter);
            //5.发送给设备

            AddDeviceParameter.SendGroupInfo?.Invoke(null, null);
        }
        /// <summary>
        /// 在GroupView窗口点击设置图标的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_setGroup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes this group to the settings helper. Results are applied in
            // GroupSettingView_GroupSettingResult, which only accepts a result whose GroupID
            // matches this window's group.
            MsgBoxHelper.GetGroupSettingResult(this.GroupParameter);
        }
        /// <summary>
        /// 在GroupView窗口点击编辑图标的响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_editGroup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The editors receive the same list objects that InitParameter filled, so they work on
            // the channel view data held in MainViewModelList. ShowDialog blocks until the editor
            // closes.
            if (this.GroupParameter.InOrOut == GroupParameter.inOrout.In)
            {
                new EditGroupView()
                {
                    GroupParameter = this.GroupParameter,
                    InputGroupList = inGroupInputViewData
                }.ShowDialog();
            }
            else
            {
                new EditOutGroupView()
                {
                    GroupParameter = this.GroupParameter,
                    OutputGroupList = outGroupOutputViewData
                }.ShowDialog();
            }
        }
        /// <summary>
        /// 拖动组窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove only works while the left button is pressed, so mouse moves without a press
            // are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// 点击最小化按钮此方法被调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_min_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles between full and collapsed height. For example, the first click sets isMax
            // to false and the window shrinks to MinHeight.
            if (isMax)
            {
                isMax = false;
            }
            else
            {
                isMax = true;
            }
            this.Height = isMax ?this.MaxHeight:this.MinHeight;
        }
        /// <summary>
        /// 当将被关闭时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddDeviceParameter_RemoveAllGroup(object sender, EventArgs e)
        {
            // Each open group window receives this event and closes itself through CloseGroup, the
            // same path as the close button, without asking the user.
            CloseGroup();
        }
        /// <summary>
        /// 点击关闭按钮响应的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closes only after the user confirms a prompt that ends with the group name and a
            // question mark.
            if (MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.isRemoveGroup[LanguageConfig.LangCode] + this.GroupParameter.GroupName + "?", true))
            {
                CloseGroup();
            }
        }
        /// <summary>
        /// 初始化组窗口
        /// </summary>
        /// <param name="group"></param>
        public void InitParameter(GroupParameter group)
        {
            // Can be called again after a setting result. The rows and the member list for the
            // group's direction are cleared first, so they hold only the current selection.
            this.GroupParameter = group;
            groupModeList.Children.Clear();
            if (this.GroupParameter != null)
            {
                bool isInOrOut = group.InOrOut == GroupParameter.inOrout.In;//如果为true则为输入组，否则为输出组
                string str = isInOrOut ? LanguageConfig.InputGroup[LanguageConfig.LangCode] : LanguageConfig.OutputGroup[LanguageConfig.LangCode];
                string name = this.GroupParameter.GroupName;
                lbl_groupname.Content = str + @":" + name;
                // The checkbox starts from the group-level mute value. The member tally at the end
                // of this method may then change both its background and that value.
                chk_mute.IsChecked = isInOrOut ? GroupParameter.inputViewData.Mute.Value : GroupParameter.OutputViewData.Mute.Value;
                if (isInOrOut)
                {
                    // Keeps the checkbox in step whenever the group-level input mute changes
                    // elsewhere.
                    GroupParameter.inputViewData.Mute.PropertyChanged += Mute_PropertyChanged;
                    inGroupInputViewData.Clear();
                    // InputChnnGroup maps each device address to one flag per input channel. A
                    // true flag at index i adds that device's input i as a row and as a member;
                    // for example, flags {true, false, true} add channels 0 and 2.
                    foreach (IPAddress ip in GroupParameter.InputChnnGroup.Keys)
                    {
                        string dev = AddDeviceParameter.DeviceList[ip][ip];
                        bool[] chnn = GroupParameter.InputChnnGroup[ip];
                        for (int i = 0; i < chnn.Length; i++)
                        {
                            if (chnn[i])
                            {
                                // The last argument tells the row whether the device's
                                // ConnectFormat is UDP.
                                GroupMode gMode = new GroupMode();
                                //1. 初始化数据
                                gMode.InitParameter(ip, AddDeviceParameter.DeviceList[ip][ip], isInOrOut, i, AddDeviceParameter.MainViewModelList[ip].ConnectFormat == ParamteEnum.ConnectFormat.UDP);
                                // These lookups expect every grouped address to be present in both
                                // DeviceList and MainViewModelList.
                                InputViewData data = AddDeviceParameter.MainViewModelList[ip].inputViewDatas[i];
                                //2. groupModel把组数据存到输入组的列表体
                                data.Mute.PropertyChanged += InGroup_MuteChanged;//把输入全体的mute改变的时间注册了
                                // Each member's mute change reruns the tally in
                                // InGroup_MuteChanged.
                                inGroupInputViewData.Add(data);

                                //3. 在组窗口添加grupmode
                                groupModeList.Children.Add(gMode);
                            }
                        }
                    }
                    // Runs the tally once now, so the checkbox background and the group mute
                    // reflect the members as loaded.
                    InGroup_MuteChanged(null, null);
                }
                else
                {
                    GroupParameter.OutputViewData.Mute.PropertyChanged += Mute_PropertyChanged;
                    outGroupOutputViewData.Clear();
                    // Mirrors the input branch, using OutputChnnGroup, each device's
                    // OutputViewDatas and OutGroup_MuteChanged.
                    foreach (IPAddress ip in GroupParameter.OutputChnnGroup.Keys)
                    {
                        string dev = AddDeviceParameter.DeviceList[ip][ip];
                        bool[] chnn = GroupParameter.OutputChnnGroup[ip];
                        for (int i = 0; i < chnn.Length; i++)
                        {
                            if (chnn[i])
                            {
                                GroupMode gMode = new GroupMode();
                                gMode.InitParameter(ip, AddDeviceParameter.DeviceList[ip][ip], isInOrOut, i, AddDeviceParameter.MainViewModelList[ip].ConnectFormat == ParamteEnum.ConnectFormat.UDP);
                                groupModeList.Children.Add(gMode);
                                OutputViewData data = AddDeviceParameter.MainViewModelList[ip].OutputViewDatas[i];
                                data.Mute.PropertyChanged += OutGroup_MuteChanged;//把输出全体的mute改变的时间注册了
                                outGroupOutputViewData.Add(data);
                                
                            }
                        }
                    }
                    // Runs the output tally once so the checkbox reflects the loaded members.
                    OutGroup_MuteChanged(null, null);

                }

            }
        }
        /// <summary>
        /// 当输入或输出组参数发生变化时，触发的委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fired when the group-level mute value changes; copies it to the checkbox for the
            // group's direction. A group whose direction is None leaves the checkbox unchanged.
            if (this.GroupParameter == null)
                return;
            if (this.GroupParameter.InOrOut == GroupParameter.inOrout.In)
                this.chk_mute.IsChecked = this.GroupParameter.inputViewData.Mute.Value;
            if (this.GroupParameter.InOrOut == GroupParameter.inOrout.Out)
                this.chk_mute.IsChecked = this.GroupParameter.OutputViewData.Mute.Value;
        }
        /// <summary>
        /// 当前面板mute的状态发生改变时对引用的GroupParameter中的Mute参数进行改变，为主面板使用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InGroup_MuteChanged(object sender, EventArgs e)
        {
            // Counts muted members and picks one of three states. For example, 0 of 4 muted shows
            // unchecked and sets the group mute to false, 4 of 4 shows checked and sets it to
            // true, and 2 of 4 uses the mixed background and leaves the group mute as it was.
            if (this.GroupParameter == null)
                return;
            int totalNum = inGroupInputViewData.Count;
            int muteNum = 0;
            //计算当前组里面mute的数量
            for (int i = 0; i < inGroupInputViewData.Count; i++)
            {
                if (inGroupInputViewData[i].Mute.Value)
                {
                    muteNum++;
                }
            }
            // isAllMuteInvert is true whenever all members agree. This includes an empty group,
            // where 0 muted equals the total of 0.
            if (muteNum == 0 || muteNum == totalNum)
                this.GroupParameter.isAllMuteInvert = true;
            else
                this.GroupParameter.isAllMuteInvert = false;
            // With no members, muteNum is 0, so an empty group counts as unmuted.
            if (muteNum == 0)
            {
                this.chk_mute.Background = this.chk_mute.UnCheckedBackgroud;
                this.GroupParameter.inputViewData.Mute.Value = false;
            }
            else if (muteNum == totalNum)
            {
                this.chk_mute.Background = this.chk_mute.CheckedBackgroud;
                this.GroupParameter.inputViewData.Mute.Value = true;
            }
            else
            {
                this.chk_mute.Background = this.chk_mute.MidCheckedBackgroud;
            }
        }
        /// <summary>
        /// OutGroup_MuteChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutGroup_MuteChanged(object sender, EventArgs e)
        {
            // Same tally as InGroup_MuteChanged, but over the output members, and it writes the
            // output group mute.
            if (this.GroupParameter == null)
                return;
            int totalNum = outGroupOutputViewData.Count;
            int muteNum = 0;
            //计算当前组里面mute的数量
            for (int i = 0; i < outGroupOutputViewData.Count; i++)
            {
                if (outGroupOutputViewData[i].Mute.Value)
                {
                    muteNum++;
                }
            }
            if (muteNum == 0 || muteNum == totalNum)
                this.GroupParameter.isAllMuteInvert = true;
            else
                this.GroupParameter.isAllMuteInvert = false;
            // Zero muted members, including an empty group, gives the unchecked background and an
            // unmuted output group.
            if (muteNum == 0)
            {
                this.chk_mute.Background = this.chk_mute.UnCheckedBackgroud;
                this.GroupParameter.OutputViewData.Mute.Value = false;
            }
            else if (muteNum == totalNum)
            {
                this.chk_mute.Background = this.chk_mute.CheckedBackgroud;
                this.GroupParameter.OutputViewData.Mute.Value = true;
            }
            else
            {
                this.chk_mute.Background = this.chk_mute.MidCheckedBackgroud;
            }
        }
        /// <summary>
        /// 当组增益、静音、反相和DELAY发生变化是触发的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_GroupMuteGainInvetDelayEventHandle(object sender, EventArgs e)
        {
            // The sender is a received packet whose DataMsg bytes are converted into the payload
            // struct.
            if (this.GroupParameter == null)
                return;
            Protocal.group_mute_gain_invert_delay_cmd_payload gain = (Protocal.group_mute_gain_invert_delay_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(((Protocal.PackData)sender).DataMsg, typeof(Protocal.group_mute_gain_invert_delay_cmd_payload));
            // A group_InOrOut of 0 updates the input gain and input delay, and 1 updates the
            // output gain and crossover delay. A packet for another group id matches neither
            // branch.
            if (gain.group_InOrOut == 0 && gain.group_id == Convert.ToUInt32(this.GroupParameter.GroupID))
            {
                this.GroupParameter.inputViewData.ChanGain.Value = Convert.ToInt32(gain.gain);
                // Convert.ToUInt16 throws OverflowException if the delay is outside 0 to 65535.
                this.GroupParameter.inDelayViewData.DelayParam.USec.Value = Convert.ToUInt16(gain.delay);
            }
            else if (gain.group_InOrOut == 1 && gain.group_id == Convert.ToUInt32(this.GroupParameter.GroupID))
            {
                this.GroupParameter.OutputViewData.ChanGain.Value = Convert.ToInt32(gain.gain);
                this.GroupParameter.XoverViewData.DelayParam.USec.Value = Convert.ToUInt16(gain.delay);
            }
        }
        /// <summary>
        /// 当EQ中左边的信号发生变化时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_GroupEqLeftEventHandle(object sender, EventArgs e)
        {
            if (this.GroupParameter == null)
                return;
            // This packet carries allbypass plus bypass, gain, bandwidth and type for eight
            // filters; the filter frequencies come in the right-hand packet.
            Protocal.group_eq_left_cmd_payload eqLeft = (Protocal.group_eq_left_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(((Protocal.PackData)sender).DataMsg, typeof(Protocal.group_eq_left_cmd_payload));
            if (eqLeft.group_InOrOut == 0 && eqLeft.group_id == Convert.ToUInt32(this.GroupParameter.GroupID))
            {
                // An allbypass of 1 sets bypass-all. For each filter, a bypass byte of 0 sets
                // ByPass to true.
                this.GroupParameter.INPEQViewData.EqParam.ByPassAll.Value = (eqLeft.allbypass == 1 ? true : false);
                // Input groups write filters 0 to 7 directly and do not use seg_index.
                for (int i = 0; i < 8; i++)
                {
                    this.GroupParameter.INPEQViewData.EqParam.EQFilter[i].ByPass.Value = (eqLeft.bypass[i] == 0 ? true : false);
                    this.GroupParameter.INPEQViewData.EqParam.EQFilter[i].Gain.Value = Convert.ToInt32(eqLeft.gain[i]);
                    this.GroupParameter.INPEQViewData.EqParam.EQFilter[i].QValue.Value = Convert.ToInt32(eqLeft.BW[i]);
                    // eq_type is used as an index into AddDeviceParameter.typeVal to get the
                    // filter subtype.
                    this.GroupParameter.INPEQViewData.EqParam.EQFilter[i].SubType.Value = AddDeviceParameter.typeVal[Convert.ToInt32(eqLeft.eq_type[i])];
                }
            }
            else if (eqLeft.group_InOrOut == 1 && eqLeft.group_id == Convert.ToUInt32(this.GroupParameter.GroupID))
            {
                this.GroupParameter.EqViewData.EqParam.ByPassAll.Value = (eqLeft.allbypass == 1 ? true : false);
                for (int i = 0; i < 8; i++)
                {
                    // Output EQ packets carry eight filters per segment, so seg_index 2 writes
                    // filters 16 to 23. The loop stops at the end of the EQFilter list; for
                    // example, with 20 filters only 16 to 19 are written.
                    if (eqLeft.seg_index * 8 + i >= this.GroupParameter.EqViewData.EqParam.EQFilter.Count)
                        break;
                    this.GroupParameter.EqViewData.EqParam.EQFilter[eqLeft.seg_index * 8 + i].ByPass.Value = (eqLeft.bypass[i] == 0 ? true : false);
                    this.GroupParameter.EqViewData.EqParam.EQFilter[eqLeft.seg_index * 8 + i].Gain.Value = Convert.ToInt32(eqLeft.gain[i]);
                    this.GroupParameter.EqViewData.EqParam.EQFilter[eqLeft.seg_index * 8 + i].QValue.Value = Convert.ToInt32(eqLeft.BW[i]);
                    this.GroupParameter.EqViewData.EqParam.EQFilter[eqLeft.seg_index * 8 + i].SubType.Value = AddDeviceParameter.typeVal[Convert.ToInt32(eqLeft.eq_type[i])];
                }
            }
        }
        /// <summary>
        /// 当EQ中右边湖港信号发生变化时出发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_GroupEqRightEventHandle(object sender, EventArgs e)
        {
            if (this.GroupParameter == null)
                return;
            // This packet carries only frequencies, which go to the same filter slots as the
            // matching left-hand packet.
            Protocal.group_eq_right_cmd_payload eqright = (Protocal.group_eq_right_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(((Protocal.PackData)sender).DataMsg, typeof(Protocal.group_eq_right_cmd_payload));
            if (eqright.group_InOrOut == 0 && eqright.group_id == Convert.ToInt64(this.GroupParameter.GroupID))
            {
                for (int i = 0; i < 8; i++)
                {
                    this.GroupParameter.INPEQViewData.EqParam.EQFilter[i].Freq.Value = Convert.ToUInt32(eqright.freq[i]);
                }
            }
            else if (eqright.group_InOrOut == 1 && eqright.group_id == Convert.ToUInt32(this.GroupParameter.GroupID))
            {
                for (int i = 0; i < 8; i++)
                {
                    // Uses the same segment offset and end-of-list stop as the output branch of
                    // the left-hand handler.
                    if (eqright.seg_index * 8 + i >= this.GroupParameter.EqViewData.EqParam.EQFilter.Count)
                        break;
                    this.GroupParameter.EqViewData.EqParam.EQFilter[eqright.seg_index * 8 + i].Freq.Value = Convert.ToUInt32(eqright.freq[i]);
                }
            }
        }

    }
}
