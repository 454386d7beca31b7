/*
 * Shows level meters and status flags for four input and four output channels of the connected
 * device, along with a device label and a search overlay, all fed from a MainViewModel. Assigning
 * MainViewModel sets the meter ranges and current values. It then subscribes to change events on
 * each channel's meter, clip, compressor and limiter data, and any such change repaints all eight
 * channels. The view model's own PropertyChanged refreshes the device label, and its
 * SearchConfirmDeviceHandle event shows or hides grid_confirm. The lists built in the constructor
 * are index-aligned with the view model's channel arrays.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using WpfApp.Configuration;
using WpfApp.View.ViewDataModel;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// metermode.xaml 的交互逻辑
    /// </summary>
    public partial class MeterMode : UserControl
    {
        /// <summary>
        /// Element i of each list belongs to channel i+1 and matches inputViewDatas[i] or
        /// OutputViewDatas[i]. All loops assume four entries in every list and array.
        /// </summary>
        private List<ProgressBar> inputPros;
        private List<ProgressBar> outputPros;
        private List<Border> inputClips;
        private List<Border> inputComps;
        private List<Border> outputClips;
        private List<Border> outputPeakLimits;
        private List<Border> outputRMSLimits;

        private MainViewModel _MainViewModel;

        /// <summary>
        /// 构造
        /// </summary>
        public MeterMode()
        {
            InitializeComponent();


            // This only sets label text, so it can run before the control lists below are built.
            ChangeLanuage();

            inputPros = new List<ProgressBar>() { input_meter1, input_meter2, input_meter3, input_meter4 };
            outputPros = new List<ProgressBar>() { output_meter1, output_meter2, output_meter3, output_meter4 };

            inputClips= new List<Border>() { input_clip_flg1, input_clip_flg2 ,input_clip_flg3,input_clip_flg4};
            inputComps= new List<Border>() { input_comp1, input_comp2,input_comp3,input_comp4 };

            outputClips = new List<Border>() { output_clip_flg1, output_clip_flg2,output_clip_flg3,output_clip_flg4 };
            outputPeakLimits = new List<Border>() { output_limit_flg1, output_limit_flg2,output_limit_flg3,output_limit_flg4 };
            outputRMSLimits = new List<Border>() { output_limit_rms1, output_limit_rms2 ,output_limit_rms3,output_limit_rms4};
        }

        /// <summary>
        /// 切换语言
        /// </summary>
        public void ChangeLanuage()
        {
            lbl_input.Content = LanguageConfig.inputMeter[LanguageConfig.LangCode];
            lbl_output.Content = LanguageConfig.outputMeter[LanguageConfig.LangCode];
        }

        /// <summary>
        /// 主视图模型
        /// </summary>
        public MainViewModel MainViewModel
        {
            get { return _MainViewModel; }
            set
            {
                _MainViewModel = value;
                // A null model is stored without changing the labels or meters.
                if (_MainViewModel != null)
                {
                    // Each handler is removed before it is added, so assigning the same model
                    // twice does not attach it twice.
                    _MainViewModel.SearchConfirmDeviceHandle -= MainViewModel_SearchConfirmDeviceHandle;
                    _MainViewModel.SearchConfirmDeviceHandle += MainViewModel_SearchConfirmDeviceHandle;


                    _MainViewModel.PropertyChanged -= MainViewModel_PropertyChanged2;
                    _MainViewModel.PropertyChanged += MainViewModel_PropertyChanged2;


                    // UDP connections show the device IP and any other connection format shows
                    // USB; for example, a device named Mixer on USB appears as Mixer-USB.
                    lbl_device.Content = _MainViewModel.DeviceName + "-" + (_MainViewModel.ConnectFormat == HelpParamter.ParamteEnum.ConnectFormat.UDP ? _MainViewModel.DeviceIP.ToString() : "USB");
                    for (int i = 0; i < 4; i++)
                    {
                        // The per-channel handlers are detached here and reattached at the end of
                        // the loop body, so reassigning the same model never stacks them.
                        _MainViewModel.inputViewDatas[i].Clip.PropertyChanged -= MainViewModel_PropertyChanged;
                        _MainViewModel.inputViewDatas[i].CompState.PropertyChanged -= MainViewModel_PropertyChanged;
                        _MainViewModel.inputViewDatas[i].MeterValue.PropertyChanged -= MainViewModel_PropertyChanged;

                        _MainViewModel.OutputViewDatas[i].MeterValue.PropertyChanged -= MainViewModel_PropertyChanged;
                        _MainViewModel.OutputViewDatas[i].Clip.PropertyChanged -= MainViewModel_PropertyChanged;
                        _MainViewModel.OutputViewDatas[i].RMSLimit.PropertyChanged -= MainViewModel_PropertyChanged;
                        _MainViewModel.OutputViewDatas[i].PeakLimit.PropertyChanged -= MainViewModel_PropertyChanged;

                        // Maximum and Minimum are set only here, so a later change to max or min
                        // in the model is not shown until the model is assigned again.
                        inputPros[i].Maximum = _MainViewModel.inputViewDatas[i].MeterValue.max;
                        inputPros[i].Minimum = _MainViewModel.inputViewDatas[i].MeterValue.min;
                        inputPros[i].Value = _MainViewModel.inputViewDatas[i].MeterValue.Value;
                        // A flag value of 0 paints the neutral #f0f0f5 background; any other value
                        // paints red for clip and yellow for compressor or limiter activity.
                        inputClips[i].Background = _MainViewModel.inputViewDatas[i].Clip.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Red;
                        inputComps[i].Background = _MainViewModel.inputViewDatas[i].CompState.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;


                        outputPros[i].Maximum = _MainViewModel.OutputViewDatas[i].MeterValue.max;
                        outputPros[i].Minimum = _MainViewModel.OutputViewDatas[i].MeterValue.min;
                        outputPros[i].Value = _MainViewModel.OutputViewDatas[i].MeterValue.Value;

                        outputClips[i].Background = _MainViewModel.OutputViewDatas[i].Clip.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Red;
                        outputPeakLimits[i].Background = _MainViewModel.OutputViewDatas[i].PeakLimit.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;
                        outputRMSLimits[i].Background = _MainViewModel.OutputViewDatas[i].RMSLimit.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;


                        // All seven sources per channel share one handler, which cannot tell which
                        // one changed and therefore refreshes every channel.
                        _MainViewModel.inputViewDatas[i].Clip.PropertyChanged += MainViewModel_PropertyChanged;
                        _MainViewModel.inputViewDatas[i].CompState.PropertyChanged += MainViewModel_PropertyChanged;
                        _MainViewModel.inputViewDatas[i].MeterValue.PropertyChanged += MainViewModel_PropertyChanged;

                        _MainViewModel.OutputViewDatas[i].MeterValue.PropertyChanged += MainViewModel_PropertyChanged;
                        _MainViewModel.OutputViewDatas[i].Clip.PropertyChanged += MainViewModel_PropertyChanged;
                        _MainViewModel.OutputViewDatas[i].RMSLimit.PropertyChanged += MainViewModel_PropertyChanged;
                        _MainViewModel.OutputViewDatas[i].PeakLimit.PropertyChanged += MainViewModel_PropertyChanged;
                    }
                }
            }
        }


        /// <summary>
        /// 搜索遮挡层
        /// </summary>
        private void MainViewModel_SearchConfirmDeviceHandle(object sender, EventArgs e)
        {
            // The view model passes a bool as the sender: true shows the overlay and false
            // collapses it. A sender of any other type makes the cast throw.
            grid_confirm.Visibility = (bool)sender == true ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// 主视图模型属性改变
        /// </summary>
        private void MainViewModel_PropertyChanged2(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (MainViewModel == null) return;
            // The view model passes the changed ParameterName as the sender rather than itself, so
            // a sender of another type makes this cast throw.
            HelpParamter.ParamteEnum.ParameterName item = (HelpParamter.ParamteEnum.ParameterName)sender;
            // UnKnow and DeviceName both rebuild the label as DeviceName-DeviceIP; other
            // parameters leave it unchanged.
            if (item == HelpParamter.ParamteEnum.ParameterName.UnKnow)
            {
                lbl_device.Content = MainViewModel.DeviceName + "-" + MainViewModel.DeviceIP;
            }
            else if (item == HelpParamter.ParamteEnum.ParameterName.DeviceName)
            {
                lbl_device.Content = MainViewModel.DeviceName + "-" + MainViewModel.DeviceIP;
            }
        }
        /// <summary>
        /// 音频模型属性改变
        /// </summary>
        private void MainViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change on any one channel, such as output 3's meter value, rewrites the values and
            // flag brushes of all four inputs and all four outputs, and creates a new neutral
            // brush for each flag at 0.
            for (int i = 0; i < 4; i++)
            {
                // Only Value is refreshed here; ProgressBar clamps it to the Minimum and Maximum
                // set when the model was assigned.
                inputPros[i].Value = _MainViewModel.inputViewDatas[i].MeterValue.Value;
                inputClips[i].Background = _MainViewModel.inputViewDatas[i].Clip.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Red;
                inputComps[i].Background = _MainViewModel.inputViewDatas[i].CompState.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;


                outputPros[i].Value =_MainViewModel.OutputViewDatas[i].MeterValue.Value;
                outputClips[i].Background = _MainViewModel.OutputViewDatas[i].Clip.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Red;
                outputPeakLimits[i].Background = _MainViewModel.OutputViewDatas[i].PeakLimit.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;
                outputRMSLimits[i].Background = _MainViewModel.OutputViewDatas[i].RMSLimit.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;
            }
        }

        public void init()
        {

        }
    }
}
