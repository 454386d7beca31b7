/*
 * Runs a panel for four inputs and four outputs. The constructor collects the named XAML controls
 * into indexed lists and wires their events. InitParameter needs inputViewDatas, outputViewDatas,
 * LinkParameter and both group parameters assigned before it runs. Route-mode controls and the 4x4
 * checkbox grid write user changes into ConfigViewData, and that data's change notifications are
 * copied back into the same controls. Channel-preset files are chosen and named here but passed on
 * through the DownLoadChnnPreset and SaveChnnPreset events. Status indicators update through the
 * dispatcher, and the twelve level bars update from the LevelDispaly array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using Tiger.bas;
using Tiger.bas.Core;
using Tiger.bas.NetData;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.HelpParamter;
using WpfApp.NetData;
using static WpfApp.NetData.Protocal;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// ConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigView : BaseView
    {
        /// <summary>
        /// 通道预设文件名称
        /// </summary>
        public string ChnnPresetName;
        /// <summary>
        /// 通道预设文件下标
        /// </summary>
        public int ChnnPresetIndex;
        /// <summary>
        /// 通道预设RadioButton集合
        /// </summary>
        private List<RadioButton> outpChnnPresetList;
        /// <summary>
        /// Deq
        /// </summary>
        private List<Border> inpDeqs;
        /// <summary>
        /// 输入参考信号接失效显示
        /// </summary>
        private List<Border> inpClips;
        /// <summary>
        /// 输出参考Limitter状态显示
        /// </summary>
        private List<Border> peakStates;
        /// <summary>
        /// 输出参考Limitter状态显示
        /// </summary>
        private List<Border> rmsStates;
        /// <summary>
        /// 输出参考信号接失效显示
        /// </summary>
        private List<Border> outpClips;
        /// <summary>
        /// Backing arrays for AnalogChnnName and OutputChnnName, stored exactly as assigned; NUL
        /// characters are stripped only from the label text, not from these arrays.
        /// </summary>
        private string[] _AnalogChnnName;
        private string[] _OutputChnnName;
        /// <summary>
        /// 标签集合
        /// </summary>
        public List<Label> outlabels;
        /// <summary>
        /// Checkbox grid indexed [row, column], matching ConfigViewData.MixValue[row, column]; each
        /// box's Tag holds "row,column" so one handler can serve all sixteen boxes.
        /// </summary>
        private CheckBox[,] mixChk;
        /// <summary>
        /// Route-mode radio buttons, visible and wired only when DevManager.IsUseDanteToSearch was
        /// true at construction; otherwise ComboxModeList carries the mode and these stay hidden.
        /// </summary>
        public List<RadioButton> inpModeList;
        public List<ComboBox> ComboxModeList;
        private List<RadioButton> danteModeList;
        private List<InputView> inputViews;
        private List<OutputView> outputViews;
        private ConfigViewData _ConfigViewData;
        /// <summary>
        /// Each flag stays true while the matching preset button still shows generated text. It
        /// turns false once a loaded preset name is written, and ChangeLanuage then stops
        /// overwriting that button. Default_Input and Default_Output do the same for input and
        /// output labels against names from the device. ResetFactoryChnnPreset sets all three
        /// arrays back to true.
        /// </summary>
        public bool[] Default_OutputPresetName = new[] { true, true, true, true };
        public bool[] Default_Input = new bool[] { true, true, true, true };
        public bool[] Default_Output = new bool[] { true, true, true, true };

        public List<string> OutputPresetName = new List<string>() { "PresetA", "PresetB", "PresetC", "PresetD" };
        private List<MarkDiagram> markDiagrams;
        private List<ProgressBar> progressBars;
        public ConfigView()
        {
            InitializeComponent();

            initEventHandle();

            inpDeqs = new List<Border>() { deq1, deq2, deq3, deq4 };
            inpClips = new List<Border>() { inp_clip1, inp_clip2, inp_clip3, inp_clip4 };
            peakStates = new List<Border>() { peak1, peak2, peak3, peak4 };
            rmsStates = new List<Border>() { rms1, rms2, rms3, rms4 };
            outpClips = new List<Border>() { outp_clip1, outp_clip2, outp_clip3, outp_clip4 };
            outpChnnPresetList = new List<RadioButton>() { rad_chnnPreset1, rad_chnnPreset2, rad_chnnPreset3, rad_chnnPreset4 };
            outlabels = new List<Label>() { lbl_outName1, lbl_outName2, lbl_outName3, lbl_outName4 };
            inputViews = new List<InputView>() { input1, input2, input3, input4 };
            outputViews = new List<OutputView>() { output1, output2, output3, output4 };
            inpModeList = new List<RadioButton>() { inp1, inp2, inp3, inp4 };
            danteModeList = new List<RadioButton>() { dante1, dante2, dante3, dante4 };
            ComboxModeList = new List<ComboBox>() { combox1, combox2, combox3, combox4 };
            markDiagrams = new List<MarkDiagram>() { gr_mark_inp, gr_mark_out, gr_mark_xover, gr_L1, gr_M1, gr_H1, gr_L2, gr_M2, gr_H2, gr_L3, gr_M3, gr_H3, gr_L4, gr_M4, gr_H4 };
            // Every mark diagram gets the same ten scale marks, from -50 to 22 in steps of 8.
            foreach (var runout in markDiagrams)
            {
                runout.MarkValues = new int[] { -50, -42, -34, -26, -18, -10, -2, 6, 14, 22 };
            }

            progressBars = new List<ProgressBar>() { pro_L1, pro_M1, pro_H1, pro_L2, pro_M2, pro_H2, pro_L3, pro_M3, pro_H3, pro_L4, pro_M4, pro_H4 };
            // Bars span -7200 to 0 and start at the minimum, so they look empty until LevelDispaly
            // supplies values.
            foreach (var runout in progressBars)
            {
                runout.Maximum = 0;
                runout.Minimum = -7200;
                runout.Value = -7200;
            }

            // The Dante flag is read only here. Each channel gets either the two radio buttons or
            // the combo box, and only the visible set is wired, so a later change of the flag does
            // not rewire this view. Each Tag holds the channel index that the handlers parse back.
            for (int i = 0; i < 4; i++)
            {
                if (DevManager.IsUseDanteToSearch)
                {
                    ComboxModeList[i].Visibility = Visibility.Hidden;
                    inpModeList[i].Visibility = Visibility.Visible;
                    danteModeList[i].Visibility = Visibility.Visible;
                    inpModeList[i].Tag = i;
                    danteModeList[i].Tag = i;
                    inpModeList[i].Checked += MixerMode_Checked;
                    danteModeList[i].Checked += MixerDanteMode_Checked;
                }
                else
                {
                    inpModeList[i].Visibility = Visibility.Hidden;
                    danteModeList[i].Visibility = Visibility.Hidden;
                    ComboxModeList[i].Visibility = Visibility.Visible;
                    ComboxModeList[i].Tag = i;
                    ComboxModeList[i].SelectionChanged += ConfigView_SelectionChanged;
                }
                outpChnnPresetList[i].Tag = i;
                outpChnnPresetList[i].Checked += ConfigView_Checked;
            }

            mixChk = new[,] {
                { row1_1, row1_2, row1_3, row1_4 },
                { row2_1, row2_2, row2_3, row2_4 },
                { row3_1, row3_2, row3_3, row3_4 },
                { row4_1, row4_2, row4_3, row4_4 }
            };
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // For example, the box in the second row and third column gets Tag "1,2".
                    // Checked and Unchecked go to the same handler, which reads IsChecked itself.
                    mixChk[i, j].Tag = i + "," + j;
                    mixChk[i, j].Checked += Mixer_Checked;
                    mixChk[i, j].Unchecked += Mixer_Checked;
                }
            }

            // Localized labels are set first, then the preset button texts. The last call applies
            // the current theme; its handler ignores both arguments, so passing null is fine.
            ChangeLanuage();
            ResetFactoryChnnPreset();
            AddDeviceParameter_StaticPropertyChanged(null, null);
        }
        /// <summary>
        /// Shows or hides the second entry of every combo box, which stands for route mode 1, the
        /// same value the Dante radio button writes. Has no effect in radio-button mode.
        /// </summary>
        public void CheckIsHaveDante(bool isHave)
        {
            if (!DevManager.IsUseDanteToSearch)
            {
                foreach (var item in ComboxModeList)
                {
                    ((ComboBoxItem)item.Items[1]).Visibility = isHave ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Writes the selected index as the route-mode byte. Then, when the AES link for this
        /// channel pair is on and either combo of the pair sits at index 2, it copies the selection
        /// to the partner. Example: link on, combo 1 at 2, user picks 0 on combo 0. Combo 0 is now
        /// 0 but combo 1 is still 2, so combo 1 is set to 0. That raises this handler for channel
        /// 1, which writes 0, finds neither combo at 2, and stops. LinkParameter must be assigned
        /// before any selection made while data is present.
        /// </summary>
        private void ConfigView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbb = (ComboBox)sender;
            int index = int.Parse(cbb.Tag.ToString());
            if (ConfigViewData != null)
            {
                ConfigViewData.input_routeMode[index].Value = Convert.ToByte(cbb.SelectedIndex);
                if (index == 0 || index == 1)
                {
                    if (LinkParameter.AesLink[0] && (ComboxModeList[0].SelectedIndex == 2 || ComboxModeList[1].SelectedIndex == 2))
                    {
                        //防止在dante模式下设定link导致其中一路Aes通道失效
                        if (index == 0) ComboxModeList[1].SelectedIndex = cbb.SelectedIndex;
                        else ComboxModeList[0].SelectedIndex = cbb.SelectedIndex;
                    }
                }
                else
                {
                    // Channels 2 and 3 are checked against AesLink[1]; any index other than 0 or 1
                    // lands in this branch.
                    if (LinkParameter.AesLink[1] && ((ComboxModeList[2].SelectedIndex == 2 || ComboxModeList[3].SelectedIndex == 2)))
                    {
                        if (index == 2) ComboxModeList[3].SelectedIndex = cbb.SelectedIndex;
                        else ComboxModeList[2].SelectedIndex = cbb.SelectedIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every label as default again and rewrites the four preset buttons as the localized
        /// preset word plus the output name. Input and output labels keep their current text until
        /// the next ChangeLanuage.
        /// </summary>
        public void ResetFactoryChnnPreset()
        {
            Default_OutputPresetName = new[] { true, true, true, true };
            Default_Input = new bool[] { true, true, true, true };
            Default_Output = new bool[] { true, true, true, true };
            for (int i = 0; i < outpChnnPresetList.Count; i++)
            {
                outpChnnPresetList[i].Content = LanguageConfig.Preset[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[i];
            }
        }
        /// <summary>
        /// The checked button's Tag becomes ChnnPresetIndex, which picks the single target slot
        /// when a file is loaded; the index stays 0 until some button is checked.
        /// </summary>
        private void ConfigView_Checked(object sender, RoutedEventArgs e)
        {
            var rad = sender as RadioButton;
            ChnnPresetIndex = int.Parse(rad.Tag.ToString());
        }
        /// <summary>
        /// Passing true enables the mixer panel and collapses the lock image; passing false
        /// disables the panel and shows the image.
        /// </summary>
        public void SetMixerLockState(bool isLocked)
        {
            border_mixer.IsEnabled = isLocked;
            img_lock.Visibility = !isLocked ? Visibility.Visible : Visibility.Collapsed;
        }
        public void initEventHandle()
        {
            // LanguageChanged is static. Removing the handler before adding it keeps at most one
            // subscription from this view, however often this method is called.
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;

            btn_chnn_load.PreviewMouseLeftButtonDown += Btn_chnnLoad_PreviewMouseLeftButtonDown;
            btn_chnn_save.PreviewMouseLeftButtonDown += Btn_chnnSave_PreviewMouseLeftButtonDown;
            AddDeviceParameter.StaticPropertyChanged += AddDeviceParameter_StaticPropertyChanged;
        }

        /// <summary>
        /// Applies the theme to the four output labels. Bright mode gives a black border on a
        /// transparent background; otherwise the border is transparent and the labels get a fixed
        /// fill color.
        /// </summary>
        private void AddDeviceParameter_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lbl_outName1.BorderBrush = AddDeviceParameter.IsBright ? Brushes.Black : Brushes.Transparent;
            lbl_outName2.BorderBrush = AddDeviceParameter.IsBright ? Brushes.Black : Brushes.Transparent;
            lbl_outName3.BorderBrush = AddDeviceParameter.IsBright ? Brushes.Black : Brushes.Transparent;
            lbl_outName4.BorderBrush = AddDeviceParameter.IsBright ? Brushes.Black : Brushes.Transparent;

            lbl_outName1.Background = AddDeviceParameter.IsBright ? Brushes.Transparent : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl_outName2.Background = AddDeviceParameter.IsBright ? Brushes.Transparent : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl_outName3.Background = AddDeviceParameter.IsBright ? Brushes.Transparent : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
            lbl_outName4.Background = AddDeviceParameter.IsBright ? Brushes.Transparent : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
        }

        private void Btn_chnnLoad_PreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = ".channel|*.channel"
            };
            var f = dlg.ShowDialog();
            // The dialog filter plus the extension check admit only .channel files. The whole file
            // is read into one buffer with a single Read call.
            if (f == true && dlg.FileName.EndsWith(".channel"))
            {
                FileStream fs = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read);
                var bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();
                fs.Dispose();

                var safeFileName = dlg.SafeFileName;
                // The preset name is the part before the first dot, so "Hall.main.channel" gives
                // "Hall". It is kept so that SetOutpChnnPresetName can display it.
                var dotIndex = safeFileName.IndexOf('.');
                var name = safeFileName.Substring(0, dotIndex);
                ChnnPresetName = name;
                // Builds a four-byte target mask with a single 1 at the selected slot; for
                // example, ChnnPresetIndex 2 gives {0,0,1,0}. This mask replaces the file's own
                // chnn field.
                var mixerIndex = new byte[4];
                mixerIndex[ChnnPresetIndex] = 1;
                // The rebuilt preset bytes travel as the event's sender, with null args; nothing
                // is raised if no handler is attached.
                DownLoadChnnPreset?.Invoke(GetChnnPreset(bytes, mixerIndex), null);
            }
        }
        /// <summary>
        /// 设置设备预设名称
        /// </summary>
        /// <param name="chnn"></param>
        public void SetOutpChnnPresetName(byte[] chnn)
        {
            // Each position holding 1 gets ChnnPresetName and loses its default flag, so later
            // language changes keep the name. chnn may have at most four entries, because its
            // positions index the four preset buttons.
            for (int i = 0; i < chnn.Length; i++)
            {
                if (chnn[i] == 1)
                {
                    Default_OutputPresetName[i] = false;
                    outpChnnPresetList[i].Content = ChnnPresetName;
                }
            }
        }

        /// <summary>
        /// Changes only the text. The default flag is left alone, so a later ChangeLanuage replaces
        /// this name if the flag is still true.
        /// </summary>
        public void SetOutpChnnPresetName2(int index, string name)
        {
            outpChnnPresetList[index].Content = name;
        }

        /// <summary>
        /// 从文件中获取预设
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private byte[] GetChnnPreset(byte[] bytes, byte[] chnn)
        {
            // Converts the file bytes into ChannelPresetCmdData with DataPack, overwrites its chnn
            // field with the target mask, and converts the result back to bytes. The file must
            // match the layout DataPack expects for that struct.
            ChannelPresetCmdData data = (ChannelPresetCmdData)DataPack.ToStruct(bytes, typeof(ChannelPresetCmdData));
            data.chnn = chnn;
            return DataPack.ToBytes(data);
        }
        /// <summary>
        /// 下载通道预设
        /// </summary>
        public event EventHandler DownLoadChnnPreset;
        /// <summary>
        /// Raised after a save path is chosen, with the full path as sender and null args.
        /// </summary>
        public event EventHandler SaveChnnPreset;
        /// <summary>
        /// 保存通道预设
        /// </summary>
        private void Btn_chnnSave_PreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            // This method writes no file itself. It records the chosen file name, extension
            // included, as ChnnPresetName and hands the path to SaveChnnPreset subscribers.
            SaveFileDialog dlg = new SaveFileDialog
            {
                Filter = "(.channel)|*.channel"
            };
            var f = dlg.ShowDialog();
            if (f == true)
            {
                string path = dlg.FileName;

                var cubb = outpChnnPresetList.Find(v => v.IsChecked.Value);

                ChnnPresetName = dlg.SafeFileName;

                SaveChnnPreset?.Invoke(path, null);
            }
        }
        /// <summary>
        /// 当语言改变时
        /// </summary>
        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            ChangeLanuage();
        }
        /// <summary>
        /// 切换语言
        /// </summary>
        public void ChangeLanuage()
        {
            // Rebuilds only the labels whose default flag is still true, as the localized word
            // plus the configured name, so names from the device or a loaded preset survive a
            // language switch. In Dante mode the text goes on the radio button; otherwise it goes
            // on the first combo item.
            for (int i = 0; i < 4; i++)
            {
                if (Default_Input[i])
                {
                    if (DevManager.IsUseDanteToSearch)
                    {
                        inpModeList[i].Content = LanguageConfig.Input[LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];
                    }
                    else
                    {
                        ((ComboBoxItem)ComboxModeList[i].Items[0]).Content = LanguageConfig.Analog[LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];
                    }
                }
                if (Default_Output[i])
                {
                    outlabels[i].Content = LanguageConfig.Output[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[i];
                }
            }

            txt_polarity1.Text = LanguageConfig.Polarity[LanguageConfig.LangCode];
            txt_polarity2.Text = LanguageConfig.Polarity[LanguageConfig.LangCode];
            btn_chnn_load.ToolTip = LanguageConfig.Importscene[LanguageConfig.LangCode];
            btn_chnn_save.ToolTip = LanguageConfig.Exportscene[LanguageConfig.LangCode];
            lbl_chnn_preset.Text = LanguageConfig.OutputChnnPreset[LanguageConfig.LangCode];
            for (int j = 0; j < outpChnnPresetList.Count; j++)
            {
                if (Default_OutputPresetName[j])
                {
                    outpChnnPresetList[j].Content = LanguageConfig.Preset[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[j];
                }
            }
        }
        #region 内外属性
        /// <summary>
        /// The setter uses at most the first four entries and removes NUL characters; for example,
        /// "Mic\0\0" shows as "Mic". A non-empty name replaces the default input label and clears
        /// its flag. An empty name leaves both the label and the flag as they were.
        /// </summary>
        public string[] AnalogChnnName
        {
            get => _AnalogChnnName;
            set
            {
                _AnalogChnnName = value;
                if (_AnalogChnnName != null)
                {
                    for (int i = 0; i < _AnalogChnnName.Length; i++)
                    {
                        if (i < 4)
                        {
                            string name = _AnalogChnnName[i];
                            if (name.Contains("\0"))
                            {
                                name = name.Replace("\0", "");
                            }
                            if (DevManager.IsUseDanteToSearch)
                            {
                                if (!string.IsNullOrEmpty(name))
                                {
                                    inpModeList[i].Content = name;
                                    Default_Input[i] = false;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(name))
                                {
                                    ((ComboBoxItem)ComboxModeList[i].Items[0]).Content = name;
                                    Default_Input[i] = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Works the same way for the four output labels: NULs are removed, and only non-empty
        /// names replace the label and clear Default_Output.
        /// </summary>
        public string[] OutputChnnName
        {
            get => _OutputChnnName;
            set
            {
                _OutputChnnName = value;
                if (_OutputChnnName != null)
                {
                    for (int i = 0; i < _OutputChnnName.Length; i++)
                    {
                        if (i < 4)
                        {
                            string name = _OutputChnnName[i];
                            if (name.Contains("\0"))
                            {
                                name = name.Replace("\0", "");
                            }
                            if (!string.IsNullOrEmpty(name))
                            {
                                outlabels[i].Content = name;
                                Default_Output[i] = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The input radio button writes route mode 0 and the Dante radio button writes 1, for the
        /// channel in its Tag. Both are ignored until ConfigViewData is assigned.
        /// </summary>
        private void MixerMode_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = (RadioButton)sender;
            if (ConfigViewData != null)
            {
                ConfigViewData.input_routeMode[int.Parse(rad.Tag.ToString())].Value = 0;
            }
        }
        private void MixerDanteMode_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = (RadioButton)sender;
            if (ConfigViewData != null)
            {
                ConfigViewData.input_routeMode[int.Parse(rad.Tag.ToString())].Value = 1;
            }
        }

        /// <summary>
        /// Splits the Tag "row,column" into indexes and stores the current IsChecked state in
        /// MixValue, so checking and unchecking take the same path.
        /// </summary>
        private void Mixer_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            var id = chk.Tag.ToString().Split(',');
            if (ConfigViewData != null)
            {
                ConfigViewData.MixValue[int.Parse(id[0]), int.Parse(id[1])].Value = (bool)chk.IsChecked;
            }
        }
        /// <summary>
        /// The setter first pushes the route modes and the grid into the controls, then subscribes
        /// each value so that any change calls GetMartrix. Setting IsChecked or SelectedIndex here
        /// raises this view's own handlers, which write the same values back. Removing a handler
        /// before adding it avoids double subscription when the same object is assigned again.
        /// </summary>
        public ConfigViewData ConfigViewData
        {
            get => _ConfigViewData;
            set
            {
                _ConfigViewData = value;
                if (_ConfigViewData != null)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (DevManager.IsUseDanteToSearch)
                        {
                            if (_ConfigViewData.input_routeMode[i].Value == 0)
                            {
                                inpModeList[i].IsChecked = true;
                            }
                            else
                            {
                                danteModeList[i].IsChecked = true;
                            }
                        }
                        else
                        {
                            ComboxModeList[i].SelectedIndex = _ConfigViewData.input_routeMode[i].Value;
                        }

                        _ConfigViewData.input_routeMode[i].PropertyChanged -= ConfigView_PropertyChanged;
                        _ConfigViewData.input_routeMode[i].PropertyChanged += ConfigView_PropertyChanged;
                        for (int j = 0; j < 4; j++)
                        {
                            mixChk[i, j].IsChecked = _ConfigViewData.MixValue[i, j].Value;

                            _ConfigViewData.MixValue[i, j].PropertyChanged -= ConfigView_PropertyChanged;
                            _ConfigViewData.MixValue[i, j].PropertyChanged += ConfigView_PropertyChanged;
                        }
                    }
                }
            }
        }

        public LinkParameter LinkParameter { get; set; }
        public List<InputViewData> inputViewDatas { get; set; }
        public List<OutputViewData> outputViewDatas { get; set; }
        public GroupParameter InputGroupParameter { get; set; }
        public GroupParameter OutputGroupParameter { get; set; }

        public void InitParameter()
        {
            // The loop count comes from inputViewDatas. outputViewDatas must have at least as many
            // entries, and there can be at most four, because only four child views exist. Each
            // child receives its index, the link and group parameters, the IP and its data. Status
            // values are unsubscribed before being subscribed again, so repeated calls leave one
            // subscription each.
            for (int i = 0; i < inputViewDatas.Count; i++)
            {
                inputViews[i].ChnIndex = i;
                outputViews[i].ChnIndex = i;
                inputViews[i].LinkParameter = LinkParameter;
                inputViews[i].IP = IP;
                inputViews[i].GroupParameter = InputGroupParameter;
                inputViews[i].InputViewData = inputViewDatas[i];


                outputViews[i].LinkParameter = LinkParameter;
                outputViews[i].IP = IP;
                outputViews[i].OutputViewData = outputViewDatas[i];
                outputViews[i].GroupParameter = OutputGroupParameter;

                #region 是否有接信号的显示
                inputViews[i].InputViewData.Clip.PropertyChanged -= Value_PropertyChanged;
                inputViews[i].InputViewData.CompState.PropertyChanged -= Value_PropertyChanged;
                outputViews[i].OutputViewData.Clip.PropertyChanged -= Value_PropertyChanged;
                outputViews[i].OutputViewData.RMSLimit.PropertyChanged -= Value_PropertyChanged;
                outputViews[i].OutputViewData.PeakLimit.PropertyChanged -= Value_PropertyChanged;

                inputViews[i].InputViewData.Clip.PropertyChanged += Value_PropertyChanged;
                inputViews[i].InputViewData.CompState.PropertyChanged += Value_PropertyChanged;
                outputViews[i].OutputViewData.Clip.PropertyChanged += Value_PropertyChanged;
                outputViews[i].OutputViewData.RMSLimit.PropertyChanged += Value_PropertyChanged;
                outputViews[i].OutputViewData.PeakLimit.PropertyChanged += Value_PropertyChanged;
                #endregion
            }
        }

        /// <summary>
        /// Queues the work on this view's Dispatcher, because WPF controls may only be changed on
        /// their own thread. The sender's Index picks the channel, and Equals against that
        /// channel's five values picks the indicator. A value of 0 gives the idle color and any
        /// other value an alert color; a sender that matches none of them changes nothing.
        /// </summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                INotifyValue notifyValue = (INotifyValue)sender;
                var n = notifyValue.Index;
                if (inputViews[n].InputViewData.CompState.Equals(notifyValue))
                {
                    inpDeqs[n].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(inputViews[n].InputViewData.CompState.Value == 0 ? "#333333" : "#EAC45B"));
                }
                else if (inputViews[n].InputViewData.Clip.Equals(notifyValue))
                {
                    inpClips[n].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(inputViews[n].InputViewData.Clip.Value == 0 ? "#333333" : "#FF0000"));
                }
                else if (outputViews[n].OutputViewData.PeakLimit.Equals(notifyValue))
                {
                    peakStates[n].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(outputViews[n].OutputViewData.PeakLimit.Value == 0 ? "#333333" : "#EAC45B"));
                }
                else if (outputViews[n].OutputViewData.RMSLimit.Equals(notifyValue))
                {
                    rmsStates[n].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(outputViews[n].OutputViewData.RMSLimit.Value == 0 ? "#333333" : "#EAC45B"));
                }
                else if (outputViews[n].OutputViewData.Clip.Equals(notifyValue))
                {
                    outpClips[n].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(outputViews[n].OutputViewData.Clip.Value == 0 ? "#333333" : "#FF0000"));
                }
            }));
        }

        /// <summary>
        /// Stores the new address and passes it to all eight child views.
        /// </summary>
        public void ChangedIP(IPAddress iPAddress)
        {
            IP = iPAddress;
            for (int i = 0; i < 4; i++)
            {
                inputViews[i].IP = iPAddress;
                outputViews[i].IP = iPAddress;
            }
        }
        #endregion


        #region 内部方法
        /// <summary>
        /// Copies the route modes and all sixteen grid values from ConfigViewData into the
        /// controls; ConfigViewData must not be null.
        /// </summary>
        private void UpMartrix()
        {
            for (int i = 0; i < 4; i++)
            {
                if (DevManager.IsUseDanteToSearch)
                {
                    if (ConfigViewData.input_routeMode[i].Value == 0)
                    {
                        inpModeList[i].IsChecked = true;
                    }
                    else
                    {
                        danteModeList[i].IsChecked = true;
                    }
                }
                else
                {
                    ComboxModeList[i].SelectedIndex = ConfigViewData.input_routeMode[i].Value;
                }
                for (int j = 0; j < 4; j++)
                {
                    mixChk[i, j].IsChecked = ConfigViewData.MixValue[i, j].Value;
                }
            }
        }

        /// <summary>
        /// Any single route-mode or mix change triggers a full refresh of all four modes and
        /// sixteen boxes.
        /// </summary>
        private void ConfigView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            GetMartrix();
        }

        /// <summary>
        /// Controls that already hold the incoming value raise no change event, so the write-back
        /// through this view's handlers ends after one round instead of looping. ConfigViewData
        /// must not be null.
        /// </summary>
        private void GetMartrix()
        {
            for (int i = 0; i < 4; i++)
            {
                if (DevManager.IsUseDanteToSearch)
                {
                    if (ConfigViewData.input_routeMode[i].Value == 0)
                    {
                        inpModeList[i].IsChecked = true;
                    }
                    else
                    {
                        danteModeList[i].IsChecked = true;
                    }
                }
                else
                {
                    ComboxModeList[i].SelectedIndex = ConfigViewData.input_routeMode[i].Value;
                }
                for (int j = 0; j < 4; j++)
                {
                    mixChk[i, j].IsChecked = ConfigViewData.MixValue[i, j].Value;
                }
            }
        }

        /// <summary>
        /// 电平显示
        /// </summary>
        private short[] _LevelDispaly;
        /// <summary>
        /// The setter refreshes only when a different array instance is assigned; refilling the
        /// same array and assigning it again changes nothing. For i below 4 and j below 3, j*4+i
        /// covers 0 to 11 once each, so element k goes to progressBars[k] in list order (pro_L1,
        /// pro_M1, pro_H1, pro_L2, ...). For example, i=1 and j=2 give 9, which is pro_L4. The
        /// array needs at least twelve elements.
        /// </summary>
        public short[] LevelDispaly
        {
            get => _LevelDispaly;
            set
            {
                if (_LevelDispaly != value)
                {
                    _LevelDispaly = value;
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            progressBars[j * 4 + i].Value = _LevelDispaly[j * 4 + i];
                        }
                    }
                }
            }
        }
        #endregion
    }
}
