/*
 * A WPF dialog that plots the combined magnitude or phase response of four input and four output
 * channels of one device, in either PEQ or crossover mode. The constructor stores the mode and, in
 * PEQ mode, fetches group bypass flags and group filters. It then builds the control lists and
 * wires handlers, sets the localized text, and assigns IPAddress last. That assignment queues the
 * curve computation on the UI dispatcher: per-channel diagram controls get the device parameters,
 * and their point lists are handed to dsp_Magn_phase. After that, the check boxes and radio
 * buttons push channel visibility and input-summing choices to dsp_Magn_phase as bool arrays and
 * indexes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Dspdiagram;
using WpfApp.HelpParamter;

namespace WpfApp.Dialog {
    /// <summary>
    /// MagnPhaseView.xaml 的交互逻辑
    /// </summary>
    public partial class MagnPhaseView : winbase {

        #region Field
        /// <summary>
        /// Per-channel group bypass flags, filled by ref in the constructor only in PEQ mode; they
        /// are applied only when the list holds more than three entries, one per channel.
        /// </summary>
        List<bool> Input_GroupBypass = new List<bool>();
        /// <summary>
        /// Group filters, applied only when the list holds more than three entries; the same list
        /// object is then given to all four input diagrams.
        /// </summary>
        List<Tiger.bas.DspParams.Filter> Input_GroupFilter = new List<Tiger.bas.DspParams.Filter>();
        List<bool> Output_GroupBypass = new List<bool>();
        List<Tiger.bas.DspParams.Filter> Output_GroupFilter = new List<Tiger.bas.DspParams.Filter>();

        /// <summary>
        /// Per-channel diagram controls whose computed point lists (_pointsCur, _pointsPhaseCur)
        /// are gathered and handed to dsp_Magn_phase for plotting.
        /// </summary>
        private List<XoverDiagram> xoverDiagrams;
        private List<PeqDiagram> Input_peqDiagrams;
        private List<PeqDiagram> Output_peqDiagrams;
        private List<StackPanel> panels;

        /// <summary>
        /// Index i in these check box lists is channel i, matching index i of the colour lists and
        /// the diagram lists.
        /// </summary>
        private List<CheckBox> InChnn;
        private List<CheckBox> OutChnn;

        /// <summary>
        /// Each radio button's Tag holds its index i within its list; the handler turns that into a
        /// summing choice.
        /// </summary>
        private List<RadioButton> NoAddInput;
        private List<RadioButton> AddInput1;
        private List<RadioButton> AddInput2;
        private List<RadioButton> AddInput3;
        private List<RadioButton> AddInput4;

        /// <summary>
        /// Index-aligned with InChnn/OutChnn; also given to dsp_Magn_phase so curve colours match
        /// the label colours.
        /// </summary>
        private List<SolidColorBrush> InputBrueshColor;
        private List<SolidColorBrush> OutputBrueshColor;

        /// <summary>
        /// Set once in the constructor; it selects the PEQ or XOVER branch and decides whether the
        /// input controls are collapsed.
        /// </summary>
        private HelpParamter.ParamteEnum.MagnPhase MagnPhase;

        #region Ip
        private System.Net.IPAddress iP;
        /// <summary>
        /// Key into AddDeviceParameter.MainViewModelList; assigning a non-null address recomputes
        /// every curve, while null only stores the value.
        /// </summary>
        private System.Net.IPAddress IPAddress
        {
            get => iP;
            set
            {
                iP = value;
                if (iP != null)
                {
                    // The thread does nothing but post to the Dispatcher with BeginInvoke, so the
                    // setter returns at once and the diagram work runs later on the UI thread,
                    // which the WPF controls touched here require.
                    Thread th = new Thread(() => {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            List<System.Collections.ArrayList> InputMagnitude = new List<System.Collections.ArrayList>();
                            List<System.Collections.ArrayList> InputPhase = new List<System.Collections.ArrayList>();

                            List<System.Collections.ArrayList> OutputMagnitude = new List<System.Collections.ArrayList>();
                            List<System.Collections.ArrayList> OutputPhase = new List<System.Collections.ArrayList>();

                            // PEQ branch: for each channel, assign EqParam and the group settings
                            // first, then collect that diagram's magnitude and phase point lists.
                            if (MagnPhase == HelpParamter.ParamteEnum.MagnPhase.PEQ)
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    // 输入
                                    Input_peqDiagrams[i].PeqParam = AddDeviceParameter.MainViewModelList[IPAddress].INPEQViewDatas[i].EqParam;
                                    // Below four entries the diagrams keep whatever group filter
                                    // list they already had.
                                    if (Input_GroupFilter.Count > 3)
                                    {
                                        Input_peqDiagrams[i].GroupFilterList = Input_GroupFilter;
                                    }
                                    if (Input_GroupBypass.Count > 3)
                                    {
                                        Input_peqDiagrams[i].IsDrawGroup = Input_GroupBypass[i];
                                    }
                                    // ArrayList is a reference type, so these entries are the
                                    // diagrams' own point lists, not snapshots.
                                    InputMagnitude.Add(Input_peqDiagrams[i]._pointsCur);
                                    InputPhase.Add(Input_peqDiagrams[i]._pointsPhaseCur);

                                    // 输出
                                    Output_peqDiagrams[i].PeqParam = AddDeviceParameter.MainViewModelList[IPAddress].EqViewDatas[i].EqParam;
                                    if (Output_GroupFilter.Count > 3)
                                    {
                                        Output_peqDiagrams[i].GroupFilterList = Output_GroupFilter;
                                    }
                                    if (Output_GroupBypass.Count > 3)
                                    {
                                        Output_peqDiagrams[i].IsDrawGroup = Output_GroupBypass[i];
                                    }
                                    OutputMagnitude.Add(Output_peqDiagrams[i]._pointsCur);
                                    OutputPhase.Add(Output_peqDiagrams[i]._pointsPhaseCur);
                                }
                                // Only the PEQ branch sets the input lists; the XOVER branch
                                // leaves them at whatever dsp_Magn_phase already held.
                                dsp_Magn_phase.InputMagnitudeList = InputMagnitude;
                                dsp_Magn_phase.InputPhaseList = InputPhase;
                                dsp_Magn_phase.OutputMagnitudeList = OutputMagnitude;
                                dsp_Magn_phase.OutputPhaseList = OutputPhase;
                            }
                            else if (MagnPhase == HelpParamter.ParamteEnum.MagnPhase.XOVER)
                            {
                                // Crossover branch: only output curves are produced, which matches
                                // init collapsing the input controls in this mode.
                                for (int i = 0; i < 4; i++)
                                {
                                    var Curr_xoverViewData = AddDeviceParameter.MainViewModelList[IPAddress].XoverViewDatas[i];
                                    // Copies the channel's crossover settings onto the diagram
                                    // before its points are read on the next lines.
                                    XOVERParam_Changed(xoverDiagrams[i], Curr_xoverViewData);

                                    OutputMagnitude.Add(xoverDiagrams[i]._pointsCur);
                                    OutputPhase.Add(xoverDiagrams[i]._pointsPhaseCur);
                                }
                                dsp_Magn_phase.OutputMagnitudeList = OutputMagnitude;
                                dsp_Magn_phase.OutputPhaseList = OutputPhase;
                            }
                        }));
                    });
                    th.Start();
                }
            }
        }
        #endregion

        #endregion
        #region Constructor
        /// <summary>
        /// The order matters: group data is fetched before init, and init must fill the diagram
        /// lists before IPAddress is assigned, because the queued work indexes them.
        /// </summary>
        public MagnPhaseView(HelpParamter.ParamteEnum.MagnPhase magnPhase,System.Net.IPAddress ip)
        {
            InitializeComponent();

            this.MagnPhase = magnPhase;
            // Only guards against an empty MainViewList; the lookup itself is by ip.
            if (AddDeviceParameter.MainViewList.Count > 0)
            {
                if (MagnPhase == HelpParamter.ParamteEnum.MagnPhase.PEQ)
                {
                    AddDeviceParameter.MainViewList[ip].GetEqGroupBypassAndGroupFilter(ref Input_GroupBypass, ref Output_GroupBypass, ref Input_GroupFilter, ref Output_GroupFilter);
                }
            }

            init();
            initEventHandle();
            ChangedLanguage();
            // Assigned last so that every list, handler and label exists before the curve
            // computation is queued.
            IPAddress = ip;
        }
        #endregion

        /// <summary>
        /// Builds parallel four-element lists from the XAML controls, so that one index i addresses
        /// the same channel in every list.
        /// </summary>
        private void init()
        {
            xoverDiagrams = new List<XoverDiagram>() { dsp_out_xover1, dsp_out_xover2, dsp_out_xover3, dsp_out_xover4 };
            Input_peqDiagrams = new List<PeqDiagram>() { dsp_peq1, dsp_peq2, dsp_peq3, dsp_peq4 };
            Output_peqDiagrams = new List<PeqDiagram>() { dsp_out_peq1, dsp_out_peq2, dsp_out_peq3, dsp_out_peq4 };

            panels = new List<StackPanel>() { pnl_input_add1, pnl_input_add2, pnl_input_add3, pnl_input_add4 };
            InChnn = new List<CheckBox>() { chk_in1, chk_in2, chk_in3, chk_in4};
            OutChnn = new List<CheckBox>()  { chk_out1, chk_out2, chk_out3, chk_out4 };

            InputBrueshColor = new List<SolidColorBrush>() { Brushes.Red, Brushes.Blue, Brushes.Fuchsia, Brushes.Olive };
            OutputBrueshColor = new List<SolidColorBrush>() { Brushes.Aqua, Brushes.DarkGreen, Brushes.Pink, Brushes.DarkViolet };

            NoAddInput = new List<RadioButton>() { rad_no_add1, rad_no_add2, rad_no_add3, rad_no_add4 };
            AddInput1 = new List<RadioButton>() { rad_chn1_add1, rad_chn1_add2, rad_chn1_add3, rad_chn1_add4 };
            AddInput2 = new List<RadioButton>() { rad_chn2_add1, rad_chn2_add2, rad_chn2_add3, rad_chn2_add4 };
            AddInput3 = new List<RadioButton>() { rad_chn3_add1, rad_chn3_add2, rad_chn3_add3, rad_chn3_add4 };
            AddInput4 = new List<RadioButton>() { rad_chn4_add1, rad_chn4_add2, rad_chn4_add3, rad_chn4_add4 };


            // Per channel: sets the check box colour, stores the index in each radio's Tag and
            // attaches the shared handlers.
            for (int i = 0; i < 4; i++)
            {
                Output_peqDiagrams[i].isGraph = false;
                Input_peqDiagrams[i].isGraph = false;

                InChnn[i].Foreground = InputBrueshColor[i];
                OutChnn[i].Foreground = OutputBrueshColor[i];

                NoAddInput[i].Tag = i;
                AddInput1[i].Tag = i;
                AddInput2[i].Tag = i;
                AddInput3[i].Tag = i;
                AddInput4[i].Tag = i;

                NoAddInput[i].Checked += Rad_no_add_Checked;
                AddInput1[i].Checked += Rad_no_add_Checked;
                AddInput2[i].Checked += Rad_no_add_Checked;
                AddInput3[i].Checked += Rad_no_add_Checked;
                AddInput4[i].Checked += Rad_no_add_Checked;

                InChnn[i].Checked += MagnPhaseView_Checked;
                OutChnn[i].Checked += MagnPhaseView_Checked;
                InChnn[i].Unchecked += MagnPhaseView_Checked;
                OutChnn[i].Unchecked += MagnPhaseView_Checked;

                // In crossover mode the input check boxes and add panels are hidden because only
                // output curves are produced.
                if (MagnPhase == HelpParamter.ParamteEnum.MagnPhase.XOVER)
                {
                    InChnn[i].Visibility = Visibility.Collapsed;
                    panels[i].Visibility = Visibility.Collapsed;
                }
            }
            dsp_Magn_phase.InputBrueshColor = InputBrueshColor;
            dsp_Magn_phase.OutputBrueshColor = OutputBrueshColor;
        }

        /// <summary>
        /// Handles both Checked and Unchecked of all eight boxes, rebuilding both visibility arrays
        /// in full on every change.
        /// </summary>
        private void MagnPhaseView_Checked(object sender, RoutedEventArgs e)
        {
            dsp_Magn_phase.InputChnnChecked = DataList(InChnn);
            dsp_Magn_phase.OutputChnnChecked = DataList(OutChnn);
        }

        /// <summary>
        /// Checking AddInputK[i] stores i in AddInputChnnIndex[K-1]; for example, AddInput3[1]
        /// checked sets AddInputChnnIndex[2] = 1. A NoAddInput button matches none of the lists, so
        /// only IsAddInputGraph is refreshed.
        /// </summary>
        private void Rad_no_add_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            // Tag was set to the int index in init; here it is round-tripped through its string
            // form.
            int index = int.Parse(radio.Tag.ToString());

            if (AddInput1.Contains(radio))
            {
                dsp_Magn_phase.AddInputChnnIndex[0] = index;
            }
            else if (AddInput2.Contains(radio))
            {
                dsp_Magn_phase.AddInputChnnIndex[1] = index;
            }
            else if (AddInput3.Contains(radio))
            {
                dsp_Magn_phase.AddInputChnnIndex[2] = index;
            }
            else if (AddInput4.Contains(radio))
            {
                dsp_Magn_phase.AddInputChnnIndex[3] = index;
            }

            // Recomputed on every radio change, so the "add" flags always mirror the current state
            // of the NoAddInput buttons.
            dsp_Magn_phase.IsAddInputGraph = DataList(NoAddInput);
        }

        #region DataList
        /// <summary>
        /// Returns one flag per check box in list order, true where the box is checked.
        /// </summary>
        private bool[] DataList(List<CheckBox> checks)
        {
            bool[] checkbox_chnn_data = new bool[checks.Count];
            for (int i = 0; i < checks.Count; i++)
            {
                checkbox_chnn_data[i] = checks[i].IsChecked.Value;
            }
            return checkbox_chnn_data;
        }
        /// <summary>
        /// Inverted: true means the "no add" button is not checked; for example, checked states
        /// [true, false, true, true] give [false, true, false, false].
        /// </summary>
        private bool[] DataList(List<RadioButton> radios)
        {
            bool[] checkbox_add_data = new bool[radios.Count];
            for (int i = 0; i < radios.Count; i++)
            {
                checkbox_add_data[i] = !radios[i].IsChecked.Value;
            }
            return checkbox_add_data;
        }
        #endregion
        #region Init
        private void initEventHandle()
        {
            // Removing before adding keeps this instance from being subscribed twice to
            // DialogWindow.
            MainWindow.DialogWindow -= MainWindow_DialogWindow;
            MainWindow.DialogWindow += MainWindow_DialogWindow;

            btn_close.PreviewMouseLeftButtonDown += Btn_close_PreviewMouseLeftButtonDown;

            // Both radios share one handler, which reads both buttons' states rather than the
            // sender.
            rad_magnitude.Checked += Rad_magnitude_Checked;
            rad_phase.Checked += Rad_magnitude_Checked;

            border_title.PreviewMouseMove += Border_title_PreviewMouseMove;
        }

        /// <summary>
        /// Lets the borderless title area drag the window while the left button is held.
        /// </summary>
        private void Border_title_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Brings this dialog to the front whenever MainWindow raises DialogWindow.
        /// </summary>
        private void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this != null)
            {
                Activate();
            }
        }

        /// <summary>
        /// Closes on the mouse press itself rather than on a full click.
        /// </summary>
        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        #endregion
        #region ChangedLanguage
        /// <summary>
        /// Each localized string array is indexed by LangCode; lbl_magn_phase follows whichever
        /// radio is currently checked.
        /// </summary>
        private void ChangedLanguage()
        {
            lbl_title.Content = Configuration.LanguageConfig.magnitudePhase[Configuration.LanguageConfig.LangCode];
            this.Title = Configuration.LanguageConfig.magnitudePhase[Configuration.LanguageConfig.LangCode];
            lbl_magn_phase.Content = (rad_magnitude.IsChecked.Value ? Configuration.LanguageConfig.magnitude : Configuration.LanguageConfig.phase)[Configuration.LanguageConfig.LangCode];
            rad_magnitude.Content = Configuration.LanguageConfig.magnitude[Configuration.LanguageConfig.LangCode];
            rad_phase.Content = Configuration.LanguageConfig.phase[Configuration.LanguageConfig.LangCode];

            for (int i = 0; i < 4; i++)
            {
                // Label is "+", the localized input word and InputName[i], so button i in every
                // add list names input i.
                AddInput1[i].Content = "+" + Configuration.LanguageConfig.Input[Configuration.LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];
                AddInput2[i].Content = "+" + Configuration.LanguageConfig.Input[Configuration.LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];
                AddInput3[i].Content = "+" + Configuration.LanguageConfig.Input[Configuration.LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];
                AddInput4[i].Content = "+" + Configuration.LanguageConfig.Input[Configuration.LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];

                InChnn[i].Content = Configuration.LanguageConfig.Input[Configuration.LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];
                OutChnn[i].Content = Configuration.LanguageConfig.Output[Configuration.LanguageConfig.LangCode] + AddDeviceParameter.OutputName[i];

                // Every NoAddInput button gets the same label, the localized "no" plus the input
                // word.
                NoAddInput[i].Content = Configuration.LanguageConfig.no[Configuration.LanguageConfig.LangCode] + Configuration.LanguageConfig.Input[Configuration.LanguageConfig.LangCode];
            }
        }
        #endregion

        #region Magn/Phase Selected
        /// <summary>
        /// Updates the caption, and turns phase display on exactly when rad_phase is checked.
        /// </summary>
        private void Rad_magnitude_Checked(object sender, RoutedEventArgs e)
        {
            lbl_magn_phase.Content = (rad_magnitude.IsChecked.Value ? Configuration.LanguageConfig.magnitude : Configuration.LanguageConfig.phase)[Configuration.LanguageConfig.LangCode];
            dsp_Magn_phase.IsShowPhase = rad_phase.IsChecked.Value;
        }
        #endregion
        #region XOVER设置图形
        // 设置XOVER图形曲线
        public void XOVERParam_Changed(XoverDiagram dsp_xover, View.SimpleView.XoverViewData CurrxoverViewData)
        {
            // The sample rate is fixed at 48000 for every crossover curve regardless of device
            // data.
            dsp_xover.Sample_rate = 48000;
            // The diagram's flag is the inverse of the stored ByPass value.
            dsp_xover.AllBypass = !CurrxoverViewData.XoverParam.ByPass.Value;

            // FType 0, 1 and 2 select Butterworth, Bessel and Linkwitz-Riley; any other value
            // leaves the previous filter type unchanged.
            switch (CurrxoverViewData.XoverParam.LowCorner.FType.Value)
            {
                case 0: dsp_xover.LFilterType = XoverDiagram.FilterType.Butterworth; break;
                case 1: dsp_xover.LFilterType = XoverDiagram.FilterType.Bessel; break;
                case 2: dsp_xover.LFilterType = XoverDiagram.FilterType.LinkwitzRiley; break;
            }

            dsp_xover.LowFrep = CurrxoverViewData.XoverParam.LowCorner.Freq.Value;
            // The stored order is zero-based, so a stored 1 gives LowOct 2.
            dsp_xover.LowOct = CurrxoverViewData.XoverParam.LowCorner.FOrder.Value + 1;
            // True only for the three recognized types; for example, FType 3 sets LBypass false
            // and keeps the old filter type.
            dsp_xover.LBypass = CurrxoverViewData.XoverParam.LowCorner.FType.Value < 3 ? true : false;

            // The high corner maps FType the same way as the low corner.
            switch (CurrxoverViewData.XoverParam.HighCorner.FType.Value)
            {
                case 0: dsp_xover.HFilterType = XoverDiagram.FilterType.Butterworth; break;
                case 1: dsp_xover.HFilterType = XoverDiagram.FilterType.Bessel; break;
                case 2: dsp_xover.HFilterType = XoverDiagram.FilterType.LinkwitzRiley; break;
            }

            dsp_xover.HighFrep = CurrxoverViewData.XoverParam.HighCorner.Freq.Value;
            // Same zero-based shift as the low corner, so a stored 3 gives HighOct 4.
            dsp_xover.HighOct = CurrxoverViewData.XoverParam.HighCorner.FOrder.Value + 1;
            // As with LBypass, only FType 0 to 2 give true.
            dsp_xover.HBypass = CurrxoverViewData.XoverParam.HighCorner.FType.Value < 3 ? true : false;
        }
        #endregion
    }
}
