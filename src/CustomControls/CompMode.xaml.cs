/*
 * Binds one compressor channel's attack, ratio, release, threshold, bypass and gain-reduction
 * meter to sliders, text boxes, plus/minus buttons and a check box. Assigning CompressViewData
 * copies ranges and values into the controls and subscribes to each parameter's PropertyChanged.
 * Edits then flow both ways: slider moves write into the parameters, and parameter changes move
 * the sliders. Holding a plus or minus button repeats the step from a 400 ms timer. When this
 * channel is flagged in a shared LinkParameter, each parameter change is broadcast through
 * LinkEventHandle, and linked receivers paste the sender's data into their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WpfApp.HelpParamter;
using WpfApp.View.SimpleView;
using static WpfApp.Dspdiagram.CompDiagram;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// CompMode.xaml 的交互逻辑
    /// </summary>
    public partial class CompMode : UserControl
    {
        #region 字段 
        /// <summary>
        /// Paired by position with DelBtn. SetSubValue uses membership in this list to choose
        /// between stepping up and stepping down.
        /// </summary>
        private List<Button> AddBtn;
        private List<Button> DelBtn;
        /// <summary>
        /// These are the initial captions. ChangeLanuage, run from the constructor, replaces the
        /// button and check box text with language-table entries, and the ResetString and
        /// BypassString setters replace it again.
        /// </summary>
        private string _ResetString = "复位";
        private string _BypassString = "直通";
        /// <summary>
        /// 当前选中的 +- 按钮
        /// </summary>
        private Button CurrSubBtn;
        /// <summary>
        /// 用于 + - 按钮 按下 修改通道数据 
        /// </summary>
        private System.Windows.Forms.Timer timerHelp;
        /// <summary>
        /// Key into AddDeviceParameter.MainViewModelList that Link_EventHandle uses to toggle
        /// IsSendToDevice. If the key is absent, those toggles are skipped.
        /// </summary>
        public System.Net.IPAddress IP;
        /// <summary>
        /// 通道link参数
        /// </summary>
        public LinkParameter _LinkParameter;
        /// <summary>
        /// Zero-based channel position. It is used as the index into LinkParameter.inputLink and,
        /// plus one, as the channel label.
        /// </summary>
        private int _ChnIndex;
        private CompressViewData _CompressViewData;
        /// <summary>
        /// True while the CompressViewData setter rewrites slider ranges and values. During that
        /// window, ValueChanged skips writing back to the parameters.
        /// </summary>
        private bool _IsSettingRange;
        #endregion

        #region 构造函数
        public CompMode()
        {
            InitializeComponent();

            // The handlers are wired after InitializeComponent because the named controls exist
            // only from that point.
            slider_thres.ValueChanged += ValueChanged;
            slider_attack.ValueChanged += ValueChanged;
            slider_ratio.ValueChanged += ValueChanged;
            slider_release.ValueChanged += ValueChanged;
            // Both lists must keep the same length and order (attack, ratio, release, threshold),
            // because the loop below indexes both with the same i.
            AddBtn = new List<Button>() { btn_add_attack, btn_add_ratio, btn_add_release, btn_add_thres, };
            DelBtn = new List<Button>() { btn_del_attack, btn_del_ratio, btn_del_release, btn_del_thres };
            for (int i = 0; i < AddBtn.Count; i++)
            {
                AddBtn[i].Click += SubValue_Click;
                // Each plus/minus button gets three handlers: press starts the repeat timer,
                // release stops it, and Click applies one step. A quick tap moves one unit, while
                // a hold adds a further step on every timer tick.
                AddBtn[i].PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
                AddBtn[i].PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;
                DelBtn[i].PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
                DelBtn[i].PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;
                DelBtn[i].Click += SubValue_Click;
            }
            chk_bypass.Checked += Chk_bypass_Checked;
            // Both transitions share one handler, which reads IsChecked to pick the caption and
            // the stored value.
            chk_bypass.Unchecked += Chk_bypass_Checked;
            txt_attack.KeyDown += Value_KeyDown;
            txt_release.KeyDown += Value_KeyDown;
            txt_ratio.KeyDown += Value_KeyDown;
            txt_thres.KeyDown += Value_KeyDown;
            // Reset runs on the tunnelling press rather than on Click, so it acts as soon as the
            // mouse button goes down.
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            // A WinForms timer raises Tick on the UI thread that created it, so TimerHelp_Tick can
            // change slider values without dispatching.
            timerHelp = new System.Windows.Forms.Timer();
            timerHelp.Interval = 400;
            timerHelp.Enabled = false;
            timerHelp.Tick += TimerHelp_Tick;

            ChangeLanuage();
        }
        #endregion

        #region 语言切换
        public void ChangeLanuage()
        {
            // Every caption is looked up by the current LangCode, so calling this again after a
            // language switch refreshes the labels. The bypass caption also depends on the current
            // check state.
            lbl_attack.Content = Configuration.LanguageConfig.Attack[Configuration.LanguageConfig.LangCode];
            lbl_ratio.Content = Configuration.LanguageConfig.Ratio[Configuration.LanguageConfig.LangCode];
            lbl_release.Content = Configuration.LanguageConfig.Release[Configuration.LanguageConfig.LangCode];
            lbl_thres.Content = Configuration.LanguageConfig.Threshold[Configuration.LanguageConfig.LangCode];
            chk_bypass.Content = (bool)chk_bypass.IsChecked ? Configuration.LanguageConfig.Bypass[Configuration.LanguageConfig.LangCode] : Configuration.LanguageConfig.Unbypass[Configuration.LanguageConfig.LangCode];
            btn_reset.Content = Configuration.LanguageConfig.Reset[Configuration.LanguageConfig.LangCode];
        }
        #endregion

        #region 重置 + - 事件
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // InitParam changes values on ComParam. The PropertyChanged subscriptions made in the
            // CompressViewData setter then update the sliders and may broadcast over the link.
            CompressViewData.ComParam.InitParam();
        }
        private void Chk_bypass_Checked(object sender, RoutedEventArgs e)
        {
            chk_bypass.Content = (bool)chk_bypass.IsChecked ? Configuration.LanguageConfig.Bypass[Configuration.LanguageConfig.LangCode] : Configuration.LanguageConfig.Unbypass[Configuration.LanguageConfig.LangCode];
            if (CompressViewData != null)
            {
                // The check box is inverted relative to the stored flag: checked writes Bypass
                // false and unchecked writes true. The setter and CBypass_PropertyChanged apply
                // the same inversion in the other direction.
                CompressViewData.ComParam.Bypass.Value = (bool)chk_bypass.IsChecked ? false : true;
            }
        }
        /// <summary>
        /// 监听文本框回车输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Value_KeyDown(object sender, KeyEventArgs e)
        {
            if (CompressViewData != null)
            {
                // Only Return commits a typed value. The last argument to GetSliderValue is 0 for
                // attack and release and 1 for ratio and threshold, the same figure ValueChanged
                // passes to GetStringFarmat for those two.
                if (e.Key == Key.Return)
                {
                    TextBox txt = (TextBox)sender;
                    if (txt == txt_attack)
                    {
                        AddDeviceParameter.GetSliderValue(slider_attack, txt, 0);
                    }
                    else if (txt == txt_ratio)
                    {
                        AddDeviceParameter.GetSliderValue(slider_ratio, txt, 1);
                    }
                    else if (txt == txt_release)
                    {
                        AddDeviceParameter.GetSliderValue(slider_release, txt, 0);
                    }
                    else if (txt == txt_thres)
                    {
                        AddDeviceParameter.GetSliderValue(slider_thres, txt, 1);
                    }
                }
            }
        }
        /// <summary>
        /// 抬起加减时 停止计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing CurrSubBtn turns any tick that is already queued into a no-op.
            CurrSubBtn = null;
            timerHelp.Enabled = false;
            timerHelp.Stop();
        }
        /// <summary>
        /// 按下加减时 开始计时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button btn = (Button)sender;
            CurrSubBtn = btn;
            // For this timer, Enabled = true and Start() have the same effect. The first repeat
            // comes 400 ms after the press.
            timerHelp.Enabled = true;
            timerHelp.Start();
        }
        /// <summary>
        /// 设置点击加减的值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubValue_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            SetSubValue(btn);
        }
        /// <summary>
        /// 按钮加减定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerHelp_Tick(object sender, EventArgs e)
        {
            // The null test covers ticks that arrive after release has cleared the button.
            if (CurrSubBtn != null)
            {
                SetSubValue(CurrSubBtn);
            }
        }
        /// <summary>
        /// 设置slider 值
        /// </summary>
        private void SetSubValue(Button btn)
        {
            if (CompressViewData != null)
            {
                // A button not in AddBtn falls to the decrement branch. A button in neither list
                // matches none of the inner tests and changes nothing.
                if (AddBtn.Contains(btn))//add
                {
                    if (btn == btn_add_attack)
                    {
                        // Each step is one slider unit. Slider coerces Value into
                        // Minimum..Maximum, so holding past a limit leaves the value pinned there.
                        // When the value does change, ValueChanged writes the parameter.
                        slider_attack.Value += 1;
                    }
                    else if (btn == btn_add_ratio)
                    {
                        slider_ratio.Value += 1;
                    }
                    else if (btn == btn_add_release)
                    {
                        slider_release.Value += 1;
                    }
                    else if (btn == btn_add_thres)
                    {
                        slider_thres.Value += 1;
                    }
                }
                else//dec
                {
                    if (btn == btn_del_attack)
                    {
                        slider_attack.Value -= 1;
                    }
                    else if (btn == btn_del_ratio)
                    {
                        slider_ratio.Value -= 1;
                    }
                    else if (btn == btn_del_release)
                    {
                        slider_release.Value -= 1;
                    }
                    else if (btn == btn_del_thres)
                    {
                        slider_thres.Value -= 1;
                    }
                }
            }
        }
        #endregion

        #region SliderValueChange 
        /// <summary>
        /// 改变压缩器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = (Slider)sender;
            // Skipped while the setter loads ranges. Changing Maximum or Minimum can coerce Value
            // and raise this event, and the guard keeps half-loaded values out of ComParam.
            if (CompressViewData != null && !_IsSettingRange)
            {
                if (slider == slider_attack)
                {
                    // Convert.ToUInt16 and ToInt32 round to the nearest integer with ties to even,
                    // so 2.5 becomes 2 and 3.5 becomes 4.
                    CompressViewData.ComParam.CAttack.Value = Convert.ToUInt16(slider.Value);
                    txt_attack.Text = slider.Value.ToString();
                }
                else if (slider == slider_ratio)
                {
                    CompressViewData.ComParam.CRatio.Value = Convert.ToInt32(slider.Value);
                    txt_ratio.Text = AddDeviceParameter.GetStringFarmat(CompressViewData.ComParam.CRatio.Value, 1);
                }
                else if (slider == slider_release)
                {
                    CompressViewData.ComParam.CDecay.Value = Convert.ToUInt16(slider.Value);
                    txt_release.Text = slider.Value.ToString();
                }
                else if (slider == slider_thres)
                {
                    // The threshold slider runs 220 above the stored threshold, so slider 200
                    // stores -20. The text box shows the slider figure, not the stored one.
                    CompressViewData.ComParam.CThresHold.Value = Convert.ToInt32(slider.Value)-220;
                    txt_thres.Text = AddDeviceParameter.GetStringFarmat(Convert.ToInt32(slider.Value),1);
                }
            }
        }
        #endregion

        #region       实体属性 
        public LinkParameter LinkParameter
        {
            get => _LinkParameter;
            set
            {
                // Removing the handler before adding it keeps a repeated assignment of the same
                // object from attaching the handler twice.
                _LinkParameter = value;
                if (_LinkParameter != null)
                {
                    _LinkParameter.LinkEventHandle -= Link_EventHandle;
                    _LinkParameter.LinkEventHandle += Link_EventHandle;
                }
            }
        }
        /// <summary>
        /// 第几通道
        /// </summary>
        public int ChnIndex
        {
            get => _ChnIndex;
            set
            {
                _ChnIndex = value;
                // ChnIndex 0 is shown as "1".
                lbl_chn.Content = (ChnIndex + 1).ToString();
            }
        }
        /// <summary>
        /// 复位按钮string
        /// </summary>
        public string ResetString
        {
            get => _ResetString;
            set
            {
                _ResetString = value;
                btn_reset.Content = value;
            }
        }
        /// <summary>
        /// 旁路按钮string
        /// </summary>
        public string BypassString
        {
            get => _BypassString;
            set
            {
                _BypassString = value;
                chk_bypass.Content = value;
            }
        }
        public CompressViewData CompressViewData
        {
            get => _CompressViewData;
            set
            {
                // Detaching from the previous parameters first means a control rebound to another
                // channel stops reacting to the old one's changes.
                if (_CompressViewData != null)
                {
                    _CompressViewData.ComParam.GR.PropertyChanged -= GR_PropertyChanged;
                    _CompressViewData.ComParam.CAttack.PropertyChanged -= CAttack_PropertyChanged;
                    _CompressViewData.ComParam.CRatio.PropertyChanged -= CRatio_PropertyChanged;
                    _CompressViewData.ComParam.CDecay.PropertyChanged -= CDecay_PropertyChanged;
                    _CompressViewData.ComParam.CThresHold.PropertyChanged -= CThresHold_PropertyChanged;
                    _CompressViewData.ComParam.Bypass.PropertyChanged -= CBypass_PropertyChanged;
                }
                _CompressViewData = value;
                if (_CompressViewData != null)
                {
                    //新值
                    dsp_comp.CompParam = _CompressViewData.ComParam;
                    _CompressViewData.ComParam.GR.PropertyChanged += GR_PropertyChanged;
                    _CompressViewData.ComParam.CAttack.PropertyChanged += CAttack_PropertyChanged;
                    _CompressViewData.ComParam.CRatio.PropertyChanged += CRatio_PropertyChanged;
                    _CompressViewData.ComParam.CDecay.PropertyChanged += CDecay_PropertyChanged;
                    _CompressViewData.ComParam.CThresHold.PropertyChanged += CThresHold_PropertyChanged;
                    _CompressViewData.ComParam.Bypass.PropertyChanged += CBypass_PropertyChanged;
                    //值
                    txt_attack.Text = _CompressViewData.ComParam.CAttack.Value.ToString();
                    txt_release.Text = _CompressViewData.ComParam.CDecay.Value.ToString();
                    txt_ratio.Text = AddDeviceParameter.GetStringFarmat(_CompressViewData.ComParam.CRatio.Value,1);
                    // Uses the same 220 offset as the slider, so a stored -40 appears as 180.
                    txt_thres.Text = AddDeviceParameter.GetStringFarmat(_CompressViewData.ComParam.CThresHold.Value+220, 1);
                    // Setting IsChecked raises Chk_bypass_Checked. Because the new data is already
                    // assigned, that handler writes the same inverted value back into Bypass.
                    chk_bypass.IsChecked = !_CompressViewData.ComParam.Bypass.Value;
                    //范围
                    pro_dr.Maximum = _CompressViewData.ComParam.GR.max;
                    pro_dr.Minimum = _CompressViewData.ComParam.GR.min;
                    pro_dr.Value = _CompressViewData.ComParam.GR.Value;
                    // Set after the meter and before the sliders. The guard covers only the
                    // sliders, since pro_dr has no value handler here.
                    _IsSettingRange = true;
                    // On each slider, Maximum is set before Minimum and then Value. Slider coerces
                    // Value into whatever range holds at each step, so the final Value assignment
                    // decides the position.
                    slider_attack.Maximum = _CompressViewData.ComParam.CAttack.max;
                    slider_attack.Minimum = _CompressViewData.ComParam.CAttack.min;
                    slider_attack.Value = _CompressViewData.ComParam.CAttack.Value;
                    slider_ratio.Maximum = _CompressViewData.ComParam.CRatio.max;
                    slider_ratio.Minimum = _CompressViewData.ComParam.CRatio.min;
                    slider_ratio.Value = _CompressViewData.ComParam.CRatio.Value;
                    slider_release.Maximum = _CompressViewData.ComParam.CDecay.max;
                    slider_release.Minimum = _CompressViewData.ComParam.CDecay.min;
                    slider_release.Value = _CompressViewData.ComParam.CDecay.Value;
                    slider_thres.Maximum = _CompressViewData.ComParam.CThresHold.max + 220;
                    slider_thres.Minimum = _CompressViewData.ComParam.CThresHold.min + 220;
                    slider_thres.Value = _CompressViewData.ComParam.CThresHold.Value+220;
                    // Cleared afterwards so that later user moves write through again.
                    _IsSettingRange = false;
                }
            }
        }

        private void GR_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only moves the meter; gain reduction is not broadcast over the link.
            pro_dr.Value = CompressViewData.ComParam.GR.Value;
        }
        /// <summary>
        /// 压缩器参数发生 改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CAttack_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the slider value actually changes, ValueChanged writes it back into the parameter
            // and refreshes the text box.
            slider_attack.Value = CompressViewData.ComParam.CAttack.Value;
            if (this.LinkParameter == null)
            {
                return;
            }
            // Broadcasts only when IsHaveLink returns more than one entry and this channel's own
            // inputLink flag is set. The sender is this control's CompressViewData, which each
            // subscriber receives in Link_EventHandle.
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    this.LinkParameter.LinkEventHandle?.Invoke(CompressViewData, null);
                }
            }
        }
        private void CRatio_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            slider_ratio.Value = CompressViewData.ComParam.CRatio.Value;
            if (this.LinkParameter == null)
            {
                return;
            }
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    this.LinkParameter.LinkEventHandle?.Invoke(CompressViewData, null);
                }
            }
        }
        private void CDecay_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            slider_release.Value = CompressViewData.ComParam.CDecay.Value;
            if (this.LinkParameter == null)
            {
                return;
            }
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    this.LinkParameter.LinkEventHandle?.Invoke(CompressViewData, null);
                }
            }
        }
        private void CThresHold_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Applies the same 220 offset as the setter. Otherwise it matches the attack handler,
            // including the link broadcast.
            slider_thres.Value = CompressViewData.ComParam.CThresHold.Value+220;
            if (this.LinkParameter == null)
            {
                return;
            }
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    this.LinkParameter.LinkEventHandle?.Invoke(CompressViewData, null);
                }
            }
        }
        private void CBypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Inverted like the setter, so a stored Bypass of true leaves the box unchecked.
            chk_bypass.IsChecked = !CompressViewData.ComParam.Bypass.Value;
            if (this.LinkParameter == null)
            {
                return;
            }
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    this.LinkParameter.LinkEventHandle?.Invoke(CompressViewData, null);
                }
            }
        }
        #endregion

        #region 链接 link
        private void Link_EventHandle(object sender, EventArgs e)
        {
            try
            {
                if (this.LinkParameter != null)
                {
                    // Each CompMode subscribed to this LinkParameter runs this handler, and it
                    // acts only if its own channel is linked.
                    if (LinkParameter.inputLink[ChnIndex] == true)
                    {
                        if (sender is CompressViewData)
                        {
                            if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                            {
                                // IsSendToDevice is cleared before Paste and restored after it, so
                                // the copy is made with that flag off. If IP is not in the list,
                                // both toggles are skipped.
                                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                            }
                            CompressViewData ef = (CompressViewData)sender; CompressViewData.Paste(ef);
                            if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                            {
                                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception, for example a ChnIndex outside inputLink, is swallowed here. The
                // flag is restored only when the device reports IsOnline; otherwise this block
                // leaves it unchanged.
                if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                {
                    if (AddDeviceParameter.MainViewModelList[IP].IsOnline)
                    {
                        AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                    }
                }
            }
        }
        #endregion

    }
}
