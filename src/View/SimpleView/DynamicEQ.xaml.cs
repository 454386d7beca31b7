/*
 * Edits the dynamic EQ settings of one of four output channels. Picking a channel radio button
 * selects that channel's entry in InDEQ3ViewDatas. UpdateParam then binds its DeqParam to the
 * three DyEqMode panels, the gain text boxes, the section combo and the two diagram controls.
 * Holding an add or delete button steps one filter's MixerGain by one when pressed and again on
 * each 200 ms timer tick. Section and filter-selection edits are raised on
 * LinkParameter.LinkEventHandle, and Link_EventHandle copies the current data into every linked
 * channel with Paste. IsInitParamter blocks that copy while controls are being loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.Dspdiagram;
using WpfApp.HelpParamter;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// DynamicEQ.xaml 的交互逻辑
    /// </summary>
    public partial class DynamicEQ : BaseView
    {

        /// <summary>
        /// Repeats the gain step while a button is held; ticks do nothing once CurrBtn is cleared.
        /// </summary>
        private  System.Windows.Forms.Timer Timer;
        /// <summary>
        /// Index into both InDEQ3ViewDatas and LinkParameter.outputLink; radio button tags set it
        /// to 0 to 3.
        /// </summary>
        public int Chnindex = 0;
        public event EventHandler ChnIndexChanged;
        public Button CurrBtn { get; set; }
        List<RadioButton> chnnRadBt;
        List<DyEqMode> dyEqModes;
        List<customTextBox> gainTextBoxes;
        List<Button> delBtns;
        List<Button> addBtns;
        public LinkParameter _LinkParameter;
        /// <summary>
        /// 联动参数
        /// </summary>
        public LinkParameter LinkParameter
        {
            // Removing the handler before adding it means assigning the same LinkParameter twice
            // still subscribes Link_EventHandle only once.
            get => _LinkParameter; set
            {
                _LinkParameter = value;
                if (_LinkParameter!=null)
                {
                    _LinkParameter.LinkEventHandle -= Link_EventHandle;
                    _LinkParameter.LinkEventHandle += Link_EventHandle;
                }
            }
        }
        List<InDEQ3ViewData> _InDEQ3ViewDatas;
        public DynamicEQ()
        {
            InitializeComponent();
            // The four lists are parallel: position i in each refers to the same filter slot, and
            // the Tag i set below is how handlers recover that slot.
            dyEqModes = new List<DyEqMode>() { deq1, deq2, deq3 };
            gainTextBoxes = new List<customTextBox>() { txt_deq_gain1, txt_deq_gain2, txt_deq_gain3 };
            delBtns = new List<Button>() { btn_del_deq1, btn_del_deq2, btn_del_deq3 };
            addBtns = new List<Button>() { btn_add_deq1, btn_add_deq2, btn_add_deq3 };
            for (int i = 0; i < dyEqModes.Count; i++)
            {
                gainTextBoxes[i].Tag = i;
                delBtns[i].Tag = i;
                addBtns[i].Tag = i;
                delBtns[i].PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
                addBtns[i].PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
                delBtns[i].PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;
                addBtns[i].PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;
                dyEqModes[i].SelectedChanged += DynamicEQ_SelectedChanged;
                gainTextBoxes[i].ValueChanged += DynamicEQ_ValueChanged;
            }
            chnnRadBt = new List<RadioButton>() { rad_chn1, rad_chn2, rad_chn3, rad_chn4 };
            for (int i = 0; i < chnnRadBt.Count; i++)
            {
                chnnRadBt[i].Checked += DynamicEQ_Checked;
                chnnRadBt[i].Tag = i;
            }
            com_section.SelectionChanged += Com_section_SelectionChanged;
            dsp_Diagram.CurrentEQIndexChanged += CurrentEQIndexChanged;
            // ChangeLanuage also calls SetCurrDeqLabel, so the label is built here before any
            // channel data is assigned.
            ChangeLanuage();

            // The timer is created stopped; only a press on an add or delete button starts it.
            Timer = new System.Windows.Forms.Timer();
            Timer.Interval = 200;
            Timer.Tick += Timer_Tick;
            Timer.Enabled = false;
            Timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (CurrBtn == null)
            {
                return;
            }
            ChangeValueData();
        }
        /// <summary>
        /// The button's Tag gives the filter slot; add buttons add one to MixerGain and any other
        /// button subtracts one. For example, holding add on slot 1 from gain 3 gives 4 on press,
        /// then 5, 6 and so on every 200 ms.
        /// </summary>
        private void ChangeValueData()
        {

            var sBtn = addBtns.Contains(CurrBtn);
            var inedex = int.Parse(CurrBtn.Tag.ToString());
            if (sBtn)
            {
                CurrInDEQ3ViewData.DeqParam.dEQFilter[inedex].MixerGain.Value++;
            }
            else
            {
                CurrInDEQ3ViewData.DeqParam.dEQFilter[inedex].MixerGain.Value--;
            }
        }
        /// <summary>
        /// 停止鼠标按下增加
        /// </summary>
        public void StopTimer()
        {
            // Reuses the mouse-up handler with null arguments, which it never reads, to stop the
            // timer and clear CurrBtn. It then stops each panel's own timer.
            Btn_PreviewMouseLeftButtonUp(null, null);
            foreach(var d in dyEqModes)
            {
                d.StartOrStopTimer(false);
            }
        }

        /// <summary>
        /// Writes the typed value, cast to short, into the model. The model's PropertyChanged then
        /// refreshes the text boxes through MixerGain_PropertyChanged.
        /// </summary>
        private void DynamicEQ_ValueChanged(object sender, EventArgs e)
        {
            customTextBox tb = (customTextBox)sender;
            var index = int.Parse(tb.Tag.ToString());
            CurrInDEQ3ViewData.DeqParam.dEQFilter[index].MixerGain.Value = (short)tb.Value;
        }

        private void Btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Stopping the timer and nulling CurrBtn ends the repeat, and any late Tick returns
            // early.
            Timer.Enabled = false;
            Timer.Stop();
            CurrBtn = null;
        }

        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var btn = (Button)sender;
            CurrBtn = btn;
            // Steps once immediately, so a short click changes the gain by one even if the button
            // is released before the first tick.
            ChangeValueData();
            if (!Timer.Enabled)
            {
                Timer.Enabled = true;
                Timer.Start();
            }
        }

        private void Com_section_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // SelectedIndex is stored as a byte, so the combo's order must match the device's
            // section values.
            CurrInDEQ3ViewData.DeqParam.Section.Value = (byte)com_section.SelectedIndex;
            grid_gain.Visibility = Visibility.Collapsed;
            // Linked copying is requested only when IsHaveLink reports more than one entry for
            // outputLink and the current channel's own link flag is set.
            if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1 && LinkParameter.outputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInDEQ3ViewData, null);
            }
        }

        private void DynamicEQ_Checked(object sender, RoutedEventArgs e)
        {
            var rad = (RadioButton)sender;
            // Chnindex must be set before the lookup so CurrInDEQ3ViewData and ChnIndexChanged use
            // the new channel; the index itself is passed as the event sender.
            Chnindex = int.Parse(rad.Tag.ToString());
            CurrInDEQ3ViewData = InDEQ3ViewDatas[Chnindex];
            ChnIndexChanged?.Invoke(Chnindex, null);
            UpdateParam();
            SetCurrDeqLabel();
        }
        private void SetCurrDeqLabel()
        {
            // Takes the checked channel's caption and the caption of the panel at the diagram's
            // current EQ index. It colours the label and the threshold diagram's connecting line
            // with that index's entry in EqColorList.
            var n = chnnRadBt.Find(d => d.IsChecked.Value) as RadioButton;
            dsp_ThresDeq.CurrentPoint = dsp_Diagram.GdCurrentEqIndex;
            dsp_ThresDeq.ConncteLineColor=new System.Windows.Media.SolidColorBrush(  dsp_Diagram.EqColorList[dsp_Diagram.GdCurrentEqIndex]);
            lbl_currIndex.Content = $"{LanguageConfig.Output[LanguageConfig.LangCode]} {n.Content}-> {dyEqModes[dsp_Diagram.GdCurrentEqIndex].DeqContent}";
            lbl_currIndex.Background =new System.Windows.Media.SolidColorBrush (dsp_Diagram.EqColorList[dsp_Diagram.GdCurrentEqIndex]);
        }

        public InDEQ3ViewData CurrInDEQ3ViewData { get; set; }

        public List<InDEQ3ViewData> InDEQ3ViewDatas
        {
            get => _InDEQ3ViewDatas; set
            {
                _InDEQ3ViewDatas = value;
                // A null or empty list leaves CurrInDEQ3ViewData unchanged. Chnindex is kept, so
                // replacing the list stays on the same channel.
                if (_InDEQ3ViewDatas != null && _InDEQ3ViewDatas.Count > 0)
                {
                    CurrInDEQ3ViewData = _InDEQ3ViewDatas[Chnindex];
                    UpdateParam();

                }
            }
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        private void UpdateParam()
        {
            if (CurrInDEQ3ViewData != null)
            {
                // Setting controls below raises their change events, for example
                // com_section.SelectionChanged. The flag makes Link_EventHandle ignore those
                // events so loading a channel does not copy it to linked channels.
                IsInitParamter = true;
                // Removing then adding keeps one Section subscription on this object no matter how
                // often the channel is revisited.
                CurrInDEQ3ViewData.DeqParam.Section.PropertyChanged -= Section_PropertyChanged;
                CurrInDEQ3ViewData.DeqParam.Section.PropertyChanged += Section_PropertyChanged;
                dsp_ThresDeq.DEQParam = CurrInDEQ3ViewData.DeqParam;
                dsp_Diagram.DeqParam = CurrInDEQ3ViewData.DeqParam;
                for (int i = 0; i < CurrInDEQ3ViewData.DeqParam.dEQFilter.Count; i++)
                {
                    // Only as many filters as there are panels (three) get bound to controls.
                    if (i < dyEqModes.Count)
                    {
                        CurrInDEQ3ViewData.DeqParam.dEQFilter[i].MixerGain.PropertyChanged -= MixerGain_PropertyChanged;
                        CurrInDEQ3ViewData.DeqParam.dEQFilter[i].MixerGain.PropertyChanged += MixerGain_PropertyChanged;
                        gainTextBoxes[i].MaxValue = CurrInDEQ3ViewData.DeqParam.dEQFilter[i].MixerGain.max;
                        gainTextBoxes[i].MinValue = CurrInDEQ3ViewData.DeqParam.dEQFilter[i].MixerGain.min;
                        gainTextBoxes[i].Value = CurrInDEQ3ViewData.DeqParam.dEQFilter[i].MixerGain.Value;
                        dyEqModes[i].EQFilter = CurrInDEQ3ViewData.DeqParam.dEQFilter[i];
                        // The panel matching the diagram's current EQ index is marked selected,
                        // and each panel gets its colour from EqColorList.
                        dyEqModes[i].IsSelected = i == dsp_Diagram.GdCurrentEqIndex;
                        dyEqModes[i].init(new SolidColorBrush(dsp_Diagram.EqColorList[i]), i);
                    }
                }
                com_section.SelectedIndex = (int)CurrInDEQ3ViewData.DeqParam.Section.Value;
                SetCurrDeqLabel();
                IsInitParamter = false;
            }
        }

        private void MixerGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refreshes every gain text box from the model, whichever filter's gain changed.
            for (int i = 0; i < CurrInDEQ3ViewData.DeqParam.dEQFilter.Count; i++)
            {
                gainTextBoxes[i].Value = CurrInDEQ3ViewData.DeqParam.dEQFilter[i].MixerGain.Value;
            }
        }
        private void Section_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps the combo in step when Section changes outside this view, such as through
            // Paste.
            com_section.SelectedIndex = (int)CurrInDEQ3ViewData.DeqParam.Section.Value;
        }
        private void DynamicEQ_SelectedChanged(object sender, EventArgs e)
        {
            // The clicked panel's DeqIndex becomes the diagram's current EQ. The link check below
            // mirrors Com_section_SelectionChanged but first returns if no LinkParameter is set.
            dsp_Diagram.GdCurrentEqIndex = ((DyEqMode)sender).DeqIndex;
            if (LinkParameter == null)
            {
                return;
            }
            if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1 && LinkParameter.outputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInDEQ3ViewData, null);
            }
        }
        private void CurrentEQIndexChanged(object sender, EventArgs e)
        {
            // Leaves exactly the panel at GdCurrentEqIndex selected.
            for (int i = 0; i < dyEqModes.Count; i++)
            {
                dyEqModes[i].IsSelected = i == dsp_Diagram.GdCurrentEqIndex;
            }
            SetCurrDeqLabel();
        }
        public void ChangeLanuage()
        {
            SetCurrDeqLabel();
            format_Sequential.Content = LanguageConfig.Sequential[LanguageConfig.LangCode];
            format_Parallel.Content = LanguageConfig.Parallel[LanguageConfig.LangCode];
            lbl_Note.Text = LanguageConfig.deqNote[LanguageConfig.LangCode];
            lbl_format.Content = LanguageConfig.Section[LanguageConfig.LangCode];
            lbl_deq_mix.Content=LanguageConfig.XoverMixer[LanguageConfig.LangCode]+ "(dB)";
            for (int i = 0; i < dyEqModes.Count; i++)
            {
                dyEqModes[i].ChangeLanuage();
            }
        }
        /// <summary>
        /// 联动发送
        /// </summary>
        private void Link_EventHandle(object sender, EventArgs e)
        {
            try
            {
                // Acts only after a link is set, outside UpdateParam's loading, and when the
                // sender is channel data.
                if (LinkParameter != null && IsInitParamter == false && sender is InDEQ3ViewData)
                {

                    if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                    {
                        // Sending to the device is switched off while channels are pasted and
                        // switched back on after the loop.
                        AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                    }
                    var sData = (InDEQ3ViewData)sender;
                    for (int k = 0; k < LinkParameter.outputLink.Count; k++)
                    {
                        if (LinkParameter.outputLink[k] == true)
                        {

                            // Every channel whose link flag is true receives a copy of the
                            // sender's data, including the sending channel if its own flag is set.
                            InDEQ3ViewDatas[k].Paste(sData);

                        }
                    }
                    if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                    {
                        AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                    }
                }
            }
            catch
            {
                // On an exception, sending is re-enabled only for a device marked online, and the
                // loading flag is cleared.
                if (AddDeviceParameter.MainViewModelList.ContainsKey(IP) && AddDeviceParameter.MainViewModelList[IP].IsOnline==true)
                {
                    AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                }
                    IsInitParamter = false;
            }
        }
    }

}
