/*
 * Runs a dialog that either creates a new channel group or edits an existing one from the
 * GroupParameter passed in, with one tab for input channels and one for output channels. The
 * constructor first snapshots the group's channel maps. InitParameter then picks the visible tabs,
 * GetParameter shows the linked-parameter flags as disabled check boxes, and InitDeviceChnn builds
 * an input and an output GroupDevice view for each UDP device. Channel clicks in those views write
 * straight into CurrGroupParameter's bool arrays through GroupDevice_ChnnStateChanged. OK checks
 * that an edited group still has a selected channel, copies the check boxes and name back, raises
 * the static GroupSettingResult event and closes; Cancel restores the snapshot for edited groups.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.HelpParamter;

namespace WpfApp.Dialog
{
    /// <summary>
    /// GroupSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class GroupSettingView :  winbase
    {
        /// <summary>
        /// Becomes true only after OK passes its checks and the group has been written back, and is
        /// set to false by Cancel, so callers can tell a saved dialog from a dismissed one.
        /// </summary>
        public bool MsgResult = false;
        /// <summary>
        /// Deep copies of the input and output channel maps, keyed by device IP with one flag per
        /// channel. They are taken before any editing, because channel clicks change the live
        /// arrays in place and Cancel needs the old values. Both stay empty when a new group is
        /// being added.
        /// </summary>
        private Dictionary<IPAddress, bool[]> InputGroup = new Dictionary<IPAddress, bool[]>();
        private Dictionary<IPAddress, bool[]> OutputGroup = new Dictionary<IPAddress, bool[]>();
        /// <summary>
        /// True when the dialog adds a new group (InOrOut is None). InitParameter recomputes it
        /// before InitDeviceChnn reads it to choose between generating an ID with default names and
        /// loading the saved name.
        /// </summary>
        public bool IsAddGroup = true;
        public GroupSettingView(GroupParameter groupParameter)
        {
            InitializeComponent(); 

            // Subscribes to the static DialogWindow event so that raising it brings this window to
            // the front. The removal before the add keeps this handler from being attached twice
            // for this instance.
            MainWindow.DialogWindow -= new EventHandler(MainWindow_DialogWindow);
            MainWindow.DialogWindow += new EventHandler(MainWindow_DialogWindow);
            this.btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;
            this.btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown; 
            // The snapshot must be taken before anything edits the arrays. RecordOldGroup copies
            // from the incoming object, which then becomes CurrGroupParameter, whose arrays the
            // device views and channel clicks edit in place. InitParameter must run after the
            // assignment because it reads and fills CurrGroupParameter.
            RecordOldGroup(groupParameter); 
            CurrGroupParameter = groupParameter;
            InitParameter(); 
            ChangeLanguage();
        }
        /// <summary>
        /// Copies each device's channel flags into a fresh bool[4], so later in-place edits of the
        /// live arrays leave the copy unchanged. A shorter source leaves the remaining flags false;
        /// for example {true,false} becomes {true,false,false,false}, and a source longer than four
        /// flags would throw IndexOutOfRangeException. The copy is made only for an existing group,
        /// because a new group (None) has nothing to restore.
        /// </summary>
        private void RecordOldGroup(GroupParameter groupParameter)
        {
            if (groupParameter.InOrOut != GroupParameter.inOrout.None)
            { 
                foreach (var item in groupParameter.InputChnnGroup.Keys)
                { 
                    bool[] bool2 = new bool[4];
                    for (int j = 0; j < groupParameter.InputChnnGroup[item].Length; j++)
                    {
                        bool2[j] = groupParameter.InputChnnGroup[item][j];
                    } 
                    InputGroup.Add(item, bool2);
                }
                foreach (var item in groupParameter.OutputChnnGroup.Keys)
                {
                    bool[] bool2 = new bool[4];
                    for (int j = 0; j < groupParameter.OutputChnnGroup[item].Length; j++)
                    {
                        bool2[j] = groupParameter.OutputChnnGroup[item][j];
                    } 
                    OutputGroup.Add(item, bool2);
                }
            }
        }
        /// <summary>
        /// 改变语言
        /// </summary>
        private void ChangeLanguage()
        {
            // Every caption is read from a LanguageConfig table indexed by the current LangCode,
            // so the dialog shows the language that is active when the constructor calls this
            // method.
            tab_in.Header =  LanguageConfig.InputGroup[LanguageConfig.LangCode];
            tab_out.Header = LanguageConfig.OutputGroup[LanguageConfig.LangCode];

            this.lbl_groupName.Content = LanguageConfig.GroupName[LanguageConfig.LangCode];
            this.rad_chn.Content = LanguageConfig.GroupChnn[LanguageConfig.LangCode];
            this.rad_parameter.Content = LanguageConfig.Groupparam[LanguageConfig.LangCode];
            this.lbl_device.Content = LanguageConfig.Device[LanguageConfig.LangCode];
            this.lbl_chnn.Content = LanguageConfig.Chnn[LanguageConfig.LangCode];

            this.lbl_out_groupName.Content = LanguageConfig.GroupName[LanguageConfig.LangCode];
            this.rad_chn_out.Content = LanguageConfig.GroupChnn[LanguageConfig.LangCode];
            this.rad_parameter_out.Content = LanguageConfig.Groupparam[LanguageConfig.LangCode];
            this.lbl_out_device.Content = LanguageConfig.Device[LanguageConfig.LangCode];
            this.lbl_out_chnn.Content = LanguageConfig.Chnn[LanguageConfig.LangCode];

            this.btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.LangCode];
            this.btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];
             
            this.lbl_out.Content = LanguageConfig.Output[LanguageConfig.LangCode];
            this.lbl_out_eq.Content = LanguageConfig.OUTPEQ[LanguageConfig.LangCode];
            this.chk_in_compAttack.Content = LanguageConfig.Attack[LanguageConfig.LangCode];
            this.chk_in_compBypas.Content = LanguageConfig.Bypass[LanguageConfig.LangCode];
            this.chk_in_compRatio.Content = LanguageConfig.Ratio[LanguageConfig.LangCode];
            this.chk_in_compRelease.Content = LanguageConfig.Release[LanguageConfig.LangCode];
            this.chk_in_compThreshold.Content = LanguageConfig.Threshold[LanguageConfig.LangCode];
            this.chk_in_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode];
            this.chk_in_eqBw.Content = LanguageConfig.BW[LanguageConfig.LangCode];
            this.chk_in_eqBypass.Content = LanguageConfig.Bypass[LanguageConfig.LangCode];
            this.chk_in_eqFreq.Content = LanguageConfig.Freq[LanguageConfig.LangCode];
            this.chk_in_eqGain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            this.chk_in_eqType.Content = LanguageConfig.Type[LanguageConfig.LangCode];
            this.chk_in_gain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            this.chk_in_invert.Content = LanguageConfig.Invert[LanguageConfig.LangCode];
            this.chk_in_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            this.chk_out_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode];
            this.chk_out_eqBw.Content = LanguageConfig.BW[LanguageConfig.LangCode];
            this.chk_out_eqBypass.Content = LanguageConfig.Bypass[LanguageConfig.LangCode];
            this.chk_out_eqFreq.Content = LanguageConfig.Freq[LanguageConfig.LangCode];
            this.chk_out_eqGain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            this.chk_out_eqType.Content = LanguageConfig.Type[LanguageConfig.LangCode];
            this.chk_out_Fir.Content = LanguageConfig.FIR[LanguageConfig.LangCode];
            this.chk_out_gain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            this.chk_out_invert.Content = LanguageConfig.Invert[LanguageConfig.LangCode];
            this.chk_out_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            this.chk_out_peakLim_Decay.Content = LanguageConfig.Decay[LanguageConfig.LangCode];
            this.chk_out_peakLim_Threshold.Content = LanguageConfig.Threshold[LanguageConfig.LangCode];
            this.chk_out_RMSLim_Attack.Content = LanguageConfig.Attack[LanguageConfig.LangCode];
            this.chk_out_RMSLim_Release.Content = LanguageConfig.Release[LanguageConfig.LangCode];
            this.chk_out_RMSLim_Threshold.Content = LanguageConfig.Threshold[LanguageConfig.LangCode];
            // Each crossover type box covers both the filter type and its slope (the keys are
            // XoverHTypeSlope and XoverLTypeSlope), so its caption joins two table entries with a
            // slash.
            this.chk_out_xoverHTypeRaito.Content = LanguageConfig.HType[LanguageConfig.LangCode] +
                 "/" + LanguageConfig.Ratio[LanguageConfig.LangCode];
            this.chk_out_xoverHFreq.Content = LanguageConfig.Hfreq[LanguageConfig.LangCode];
            this.chk_out_xoverLTypeRaito.Content = LanguageConfig.LType[LanguageConfig.LangCode] +
                "/" + LanguageConfig.Ratio[LanguageConfig.LangCode];
            this.chk_out_xoverLFreq.Content = LanguageConfig.Lfreq[LanguageConfig.LangCode];
            this.lbl_input.Content = LanguageConfig.Input[LanguageConfig.LangCode];
            this.lbl_in_eq.Content = LanguageConfig.INPEQ[LanguageConfig.LangCode];
        }

        /// <summary>
        /// Brings this dialog to the front whenever the main window raises DialogWindow, so the
        /// dialog is not lost behind other windows.
        /// </summary>
        private void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this != null)
            {
                this.Activate();
            }
        }
        /// <summary>
        /// Raised once per successful OK, after SetParameter, with the edited GroupParameter as
        /// sender and null event args. Because the event is static, every subscriber hears it from
        /// every instance of this dialog.
        /// </summary>
        public static event EventHandler GroupSettingResult;

        #region //用户操作

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Collects, for each direction, the devices that have at least one channel selected.
            // Only the counts of these maps are used below, to refuse saving an edited group that
            // has been left without channels.
            Dictionary<IPAddress, bool[]> inDevice = new Dictionary<IPAddress, bool[]>();
            Dictionary<IPAddress, bool[]> outDevice = new Dictionary<IPAddress, bool[]>();
            foreach (var item in CurrGroupParameter.InputChnnGroup.Keys)
            {
                //通道切换状态
                bool[] boolstate = CurrGroupParameter.InputChnnGroup[item];
                //只要有一个通道是true,就表示选中了
                if (AddDeviceParameter.IsHaveTrue(boolstate))
                {
                    inDevice.Add(item, boolstate);
                }
            }

            foreach (var item in CurrGroupParameter.OutputChnnGroup.Keys)
            {
                //通道切换状态
                bool[] boolstate = CurrGroupParameter.OutputChnnGroup[item];
                //只要有一个通道是true,就表示选中了
                if (AddDeviceParameter.IsHaveTrue(boolstate))
                {
                    outDevice.Add(item, boolstate);
                }
            }
            // A group being edited must keep at least one selected channel in its own direction;
            // otherwise a tip box is shown and the dialog stays open with nothing saved. A new
            // group (None) skips this check, so it can be saved with no channels selected.
            if (CurrGroupParameter.InOrOut == GroupParameter.inOrout.In)
            {
                if (inDevice.Count == 0)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.upgroupFail[LanguageConfig.LangCode], true);
                    return;
                }
            }
            else if (CurrGroupParameter.InOrOut == GroupParameter.inOrout.Out)
            {
                if (outDevice.Count == 0)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.upgroupFail[LanguageConfig.LangCode], true);
                    return;
                }
            }
            // The order matters. SetParameter writes the flags, the name and the cleanup of the
            // other direction into CurrGroupParameter before GroupSettingResult subscribers read
            // it, and MsgResult is already true when the window closes.
            SetParameter();
            MsgResult = true;
            GroupSettingResult?.Invoke(CurrGroupParameter, null);
            this.Close();
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // For an edited group, the live channel maps are replaced with the snapshot taken in
            // the constructor, which undoes every channel click; the CurrGroupParameter object
            // itself stays the same, so holders of it see the restored maps. A new group keeps its
            // edited maps and is marked only by MsgResult being false. The check-box flags need no
            // restore because they are written only on OK.
            if (CurrGroupParameter.InOrOut != GroupParameter.inOrout.None)
            {
                CurrGroupParameter.InputChnnGroup = InputGroup;
                CurrGroupParameter.OutputChnnGroup = OutputGroup;
            }
            MsgResult = false;
            this.Close();
        }
        /// <summary>
        /// Moves the window with the mouse through the base DragMove, but only while the left
        /// button is held down during the move.
        /// </summary>
        private void Border_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                base.DragMove();
            }
        }
        #endregion
        #region //主页面逻辑
        /// <summary>
        /// Starts as an empty GroupParameter but is replaced in the constructor by the caller's
        /// object, which is then edited in place, so the caller's own reference sees every change.
        /// </summary>
        private GroupParameter _CurrGroupParameter = new GroupParameter();

        public GroupParameter CurrGroupParameter
        {
            get { return _CurrGroupParameter; }
            set { _CurrGroupParameter = value; }
        }
        /// <summary>
        /// 参数初始化和赋值
        /// </summary>
        private void InitParameter()
        {
            // Tab visibility follows the group's direction. A new group shows both tabs so the
            // user can pick one, while an edited group shows only its own. A new group also gets
            // CurrGroupParameter.InitParameter(true) before GetParameter reads its flags.
            switch (CurrGroupParameter.InOrOut)
            {
                case GroupParameter.inOrout.None:
                    this.tab_in.Visibility = Visibility.Visible;
                    tab_out.Visibility = Visibility.Visible;
                    CurrGroupParameter.InitParameter(true);
                    break;
                case GroupParameter.inOrout.In:
                    this.tab_in.Visibility = Visibility.Visible;

                    tab_out.Visibility = Visibility.Collapsed;
                    break;
                case GroupParameter.inOrout.Out:
                    this.tab_in.Visibility = Visibility.Collapsed;

                    tab_out.Visibility = Visibility.Visible;

                    break;
                default:
                    break;
            }
            // This must be set before InitDeviceChnn runs, because that method branches on it;
            // GetParameter and InitDeviceChnn then run in that order.
            IsAddGroup = CurrGroupParameter.InOrOut == GroupParameter.inOrout.None;
            GetParameter();
            InitDeviceChnn();
        }
        /// <summary>
        /// 参数赋值给控件
        /// </summary>
        public void GetParameter()
        {
            // All flag check boxes are disabled, so the dialog only displays the linked-parameter
            // choices. As a result, what SetParameter writes back is what was loaded here.
            this.chk_in_compAttack.IsEnabled = false;
            this.chk_in_compBypas.IsEnabled = false;
            this.chk_in_compRatio.IsEnabled = false;
            this.chk_in_compRelease.IsEnabled = false;
            this.chk_in_compThreshold.IsEnabled = false;
            this.chk_in_delay.IsEnabled = false;
            this.chk_in_eqBw.IsEnabled = false;
            this.chk_in_eqBypass.IsEnabled = false;
            this.chk_in_eqFreq.IsEnabled = false;
            this.chk_in_eqGain.IsEnabled = false;
            this.chk_in_eqType.IsEnabled = false;
            this.chk_in_gain.IsEnabled = false;
            this.chk_in_invert.IsEnabled = false;
            this.chk_in_mute.IsEnabled = false;

            this.chk_out_delay.IsEnabled = false;
            this.chk_out_eqBw.IsEnabled = false;
            this.chk_out_eqBypass.IsEnabled = false;
            this.chk_out_eqFreq.IsEnabled = false;
            this.chk_out_eqGain.IsEnabled = false;
            this.chk_out_eqType.IsEnabled = false;
            this.chk_out_Fir.IsEnabled = false;
            this.chk_out_gain.IsEnabled = false;
            this.chk_out_invert.IsEnabled = false;
            this.chk_out_mute.IsEnabled = false;
            this.chk_out_peakLim_Decay.IsEnabled = false;
            this.chk_out_peakLim_Threshold.IsEnabled = false;
            this.chk_out_RMSLim_Attack.IsEnabled = false;
            this.chk_out_RMSLim_Release.IsEnabled = false;
            this.chk_out_RMSLim_Threshold.IsEnabled = false;
            this.chk_out_xoverHTypeRaito.IsEnabled = false;
            this.chk_out_xoverHFreq.IsEnabled = false;
            this.chk_out_xoverLTypeRaito.IsEnabled = false;
            this.chk_out_xoverLFreq.IsEnabled = false;
            // Each box reads one LinkParamterTye key, and the names do not always match. The input
            // and output bandwidth boxes read InEQBand and EQBand, the FIR box reads FirBypass,
            // and the crossover type/ratio boxes read the slope keys. SetParameter uses the same
            // pairing in reverse.
            this.chk_in_compAttack.IsChecked = CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompAttack];
            this.chk_in_compBypas.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompBypass];
            this.chk_in_compRatio.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompRatio];
            this.chk_in_compRelease.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompRelease];
            this.chk_in_compThreshold.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompThreshold];
            this.chk_in_delay.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InDelay];
            this.chk_in_eqBw.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQBand];
            this.chk_in_eqBypass.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQBypass];
            this.chk_in_eqFreq.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQFreq];
            this.chk_in_eqGain.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQGain];
            this.chk_in_eqType.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQtype];
            this.chk_in_gain.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InputGain];
            this.chk_in_invert.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InputInvert];
            this.chk_in_mute.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InputMute];
            this.chk_out_delay.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutDelay];
            this.chk_out_eqBw.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQBand];
            this.chk_out_eqBypass.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQBypass];
            this.chk_out_eqFreq.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQFreq];
            this.chk_out_eqGain.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQGain];
            this.chk_out_eqType.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQtype];
            this.chk_out_Fir.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.FirBypass];
            this.chk_out_gain.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutputGain];
            this.chk_out_invert.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutputInvert];
            this.chk_out_mute.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutputMute];
            this.chk_out_peakLim_Decay.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.PeakLimiterDecay];
            this.chk_out_peakLim_Threshold.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.PeakLimiterThres];
            this.chk_out_RMSLim_Attack.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterAttack];
            this.chk_out_RMSLim_Release.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterRelease];
            this.chk_out_RMSLim_Threshold.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterThres];
            this.chk_out_xoverHTypeRaito.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverHTypeSlope];
            this.chk_out_xoverHFreq.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverHfreq];
            this.chk_out_xoverLTypeRaito.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLTypeSlope];
            this.chk_out_xoverLFreq.IsChecked =
                CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLfreq];
        }
        /// <summary>
        /// 把控件上的参数赋值给当前编组
        /// </summary>
        public void SetParameter()
        {
            if (CurrGroupParameter == null)
            {
                return;
            }
            // Writes each check box back under the same key GetParameter read it from, so the two
            // lists must stay in step when a flag is added. The (bool) casts expect two-state
            // boxes whose IsChecked is never null.
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompAttack] =
                (bool)this.chk_in_compAttack.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompBypass] =
                (bool)this.chk_in_compBypas.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompRatio] =
                (bool)this.chk_in_compRatio.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompRelease] =
                (bool)this.chk_in_compRelease.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.CompThreshold] =
                (bool)this.chk_in_compThreshold.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InDelay] =
                (bool)this.chk_in_delay.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQBand] =
                (bool)this.chk_in_eqBw.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQBypass] =
                (bool)this.chk_in_eqBypass.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQFreq] =
                (bool)this.chk_in_eqFreq.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQGain] =
                (bool)this.chk_in_eqGain.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InEQtype] =
                (bool)this.chk_in_eqType.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InputGain] =
                (bool)this.chk_in_gain.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InputInvert] =
                (bool)this.chk_in_invert.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.InputMute] =
                (bool)this.chk_in_mute.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutDelay] =
                (bool)this.chk_out_delay.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQBand] =
                (bool)this.chk_out_eqBw.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQBypass] =
                (bool)this.chk_out_eqBypass.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQFreq] =
                (bool)this.chk_out_eqFreq.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQGain] =
                (bool)this.chk_out_eqGain.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.EQtype] =
                (bool)this.chk_out_eqType.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.FirBypass] =
                (bool)this.chk_out_Fir.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutputGain] =
                (bool)this.chk_out_gain.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutputInvert] =
                (bool)this.chk_out_invert.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.OutputMute] =
                (bool)this.chk_out_mute.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.PeakLimiterDecay] =
                (bool)this.chk_out_peakLim_Decay.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.PeakLimiterThres] =
                (bool)this.chk_out_peakLim_Threshold.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterAttack] =
                (bool)this.chk_out_RMSLim_Attack.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterRelease] =
                (bool)this.chk_out_RMSLim_Release.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterThres] =
                (bool)this.chk_out_RMSLim_Threshold.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverHTypeSlope] =
                (bool)this.chk_out_xoverHTypeRaito.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverHfreq] =
                (bool)this.chk_out_xoverHFreq.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLTypeSlope] =
                (bool)this.chk_out_xoverLTypeRaito.IsChecked;
            CurrGroupParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLfreq] =
                (bool)this.chk_out_xoverLFreq.IsChecked;
            // The selected tab decides both the name and the direction: index 0 takes the input
            // name box, and any other index takes the output one. For example, saving on the
            // output tab (index 1) stores OutGroupName.Text, calls InitState on every input device
            // view and empties InputChnnGroup, so the group keeps channels of one direction only.
            CurrGroupParameter.GroupName = tab_set.SelectedIndex == 0 ? InGroupName.Text : OutGroupName.Text;
            if (tab_set.SelectedIndex == 0)
            {
                // The panel children are cast to GroupDevice, which holds because
                // AddDeviceToGroupList is the only code here that fills these panels.
                foreach (var item in Out_deviceList.Children)
                {
                    (item as GroupDevice).InitState();
                }
                CurrGroupParameter.OutputChnnGroup.Clear();
            }
            else
            {
                foreach (var item in In_deviceList.Children)
                {
                    (item as GroupDevice).InitState();
                }
                CurrGroupParameter.InputChnnGroup.Clear();
            }

        }
        /// <summary>
        /// 新设备通道编组
        /// </summary>
        public void InitDeviceChnn()
        {
            // For a new group, the ID is the CRC32 of the current local time, formatted to the
            // second and encoded as GB2312 bytes, turned into a string with ToString. The default
            // names append the shared counters to "Default"; for example, an InCount of 3 gives
            // "Default3".
            if (IsAddGroup)
            {
                var bytestr = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, DateTime.Now.ToString("yyyyMMddHHmmss"));
                CurrGroupParameter.GroupID =  Tiger.bas.Core.DataPack.CalCrc32(bytestr, Convert.ToUInt32(bytestr.Length)).ToString();
                //添加
                this.lbl_tip.Content = LanguageConfig.AddGroup[LanguageConfig.LangCode];
                this.InGroupName.Text = "Default" + AddDeviceParameter.InCount;
                this.OutGroupName.Text = "Default" + AddDeviceParameter.OutCount;
            }
            else
            {
                // For an edit, only the name box of the group's own direction is filled, because
                // the other tab is collapsed.
                this.lbl_tip.Content = LanguageConfig.SetGroup[LanguageConfig.LangCode];
                if (CurrGroupParameter.InOrOut == GroupParameter.inOrout.In)
                {
                    this.InGroupName.Text = CurrGroupParameter.GroupName;
                }
                else
                {
                    this.OutGroupName.Text = CurrGroupParameter.GroupName;
                }
            }

            // Only devices whose view model reports a UDP connection are offered for grouping, and
            // each of them gets one view on the input tab and one on the output tab.
            foreach (var item in AddDeviceParameter.AddDeviceList.Keys)
            {
                if (AddDeviceParameter.MainViewModelList[item].ConnectFormat == ParamteEnum.ConnectFormat.UDP)
                {
                    AddDeviceToGroupList(item);
                }

            }
            // Selects the output tab only for an output group. Input groups and new groups open on
            // the input tab, which SetParameter treats as index 0.
            tab_set.SelectedIndex = CurrGroupParameter.InOrOut == GroupParameter.inOrout.Out ? 1 : 0;
        }

        /// <summary>
        /// Makes sure the device has a four-flag channel array in both shared AddDeviceParameter
        /// maps and in the current group before its views are built, so the lookups in
        /// GetGroupDeviceView cannot miss. Existing arrays are kept, so an edited group's
        /// selections survive, while new arrays start all false. The isudp argument is true for
        /// every call here because InitDeviceChnn passes only UDP devices.
        /// </summary>
        void AddDeviceToGroupList(IPAddress key)
        {
            if (!AddDeviceParameter.InputChnnGroup.ContainsKey(key))
                AddDeviceParameter.InputChnnGroup.Add(key, new bool[4]);

            if (!AddDeviceParameter.OutputChnnGroup.ContainsKey(key))
                AddDeviceParameter.OutputChnnGroup.Add(key, new bool[4]);
            if (!CurrGroupParameter.InputChnnGroup.ContainsKey(key))
                CurrGroupParameter.InputChnnGroup.Add(key, new bool[4]);

            if (!CurrGroupParameter.OutputChnnGroup.ContainsKey(key))
                CurrGroupParameter.OutputChnnGroup.Add(key, new bool[4]);

            In_deviceList.Children.Add(GetGroupDeviceView(key, AddDeviceParameter.DeviceList[key][key], GroupParameter.inOrout.In,
                 AddDeviceParameter.MainViewModelList[key].ConnectFormat==ParamteEnum.ConnectFormat.UDP));
            Out_deviceList.Children.Add(GetGroupDeviceView(key, AddDeviceParameter.DeviceList[key][key], GroupParameter.inOrout.Out,
                AddDeviceParameter.MainViewModelList[key].ConnectFormat == ParamteEnum.ConnectFormat.UDP));
        }
        /// <summary>
        /// Hands the view the live bool[] from CurrGroupParameter for its direction and subscribes
        /// to the view's channel changes, so the group's map follows the user's clicks.
        /// </summary>
        GroupDevice GetGroupDeviceView(IPAddress ip, string name, GroupParameter.inOrout inOrout,bool isudp)
        {
            GroupDevice groupDevice = new GroupDevice();
            bool[] boolstate = inOrout == GroupParameter.inOrout.In ? CurrGroupParameter.InputChnnGroup[ip] : CurrGroupParameter.OutputChnnGroup[ip];
            groupDevice.InitParameter(ip, name, inOrout, boolstate,isudp);
            groupDevice.ChnnStateChanged += GroupDevice_ChnnStateChanged;
            return groupDevice;
        }

        /// <summary>
        /// The sender is a ChnnClass describing a single channel, not the GroupDevice itself. Its
        /// state is written into the live array, which RecordOldGroup's copies do not share, so
        /// Cancel can still restore them. For example, direction In, index 2 and state true set
        /// InputChnnGroup[ip][2] to true. For arrays created here the index must be 0 to 3, and a
        /// direction of None changes nothing.
        /// </summary>
        private void GroupDevice_ChnnStateChanged(object sender, EventArgs e)
        {
            ChnnClass chnnClass = (ChnnClass)sender;
            if (chnnClass.inOrout == GroupParameter.inOrout.In)
            {
                CurrGroupParameter.InputChnnGroup[chnnClass.IP][chnnClass.ChnnIndex] = chnnClass.Chnnstate;
            }
            else if (chnnClass.inOrout == GroupParameter.inOrout.Out)
            {
                CurrGroupParameter.OutputChnnGroup[chnnClass.IP][chnnClass.ChnnIndex] = chnnClass.Chnnstate;
            }
        }
        #endregion
    }
}
