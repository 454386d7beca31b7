/*
 * A tile that shows one device's name, address and online state from a MainViewModel, and lets the
 * user open the device or remove it. Assigning MainViewModel fills the labels and subscribes to
 * the model's format, property and search-confirm events, which then drive the labels, LED, format
 * checkbox and confirm grid. Double-click raises AddMainView. The close button and
 * MainView_RemoveDevice both run RemoveDev, which refuses while any of the device's channel flags
 * are set, and otherwise asks for confirmation, disconnects and reports the removal. The static
 * RemoveAllDevice event removes the tile without those checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Configuration;
using WpfApp.Dialog;
using WpfApp.HelpParamter;
using WpfApp.NetData;
using WpfApp.View.ViewDataModel;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// Device.xaml 的交互逻辑
    /// </summary>
    public partial class Device : UserControl
    {
        /// <summary>
        /// Set only through the MainViewModel property, which also wires this control to the
        /// model's events.
        /// </summary>
        private MainViewModel _MainViewModel;

        public event EventHandler AddMainView;
        /// <summary>
        /// Raised with this control as sender when a removal is carried out, and with a null sender
        /// when removal is refused or cancelled, so the sender tells the two outcomes apart.
        /// </summary>
        public event EventHandler RemoveDevice;
        public Device()
        {
            InitializeComponent();
            this.MouseDoubleClick += new MouseButtonEventHandler(Device_MouseDoubleClick);
            this.btn_close.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_close_PreviewMouseLeftButtonDown);
            this.chk_connect_format.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Chk_connect_format_PreviewMouseLeftButtonDown);
            // This subscribes to a static event, so that event holds a reference to this control
            // until the handler unsubscribes itself.
            WpfApp.HelpParamter.AddDeviceParameter.RemoveAllDevice += new EventHandler(AddDeviceParameter_RemoveAllDevice);
        }

        public void MainView_RemoveDevice(object sender , EventArgs e)
        {
            RemoveDev();
        }

        private void Device_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            AddMainView?.Invoke(this, null);

        }
        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RemoveDev();

        }

        private void RemoveDev()
        {
            // Taken before any disconnect, so the prompt text and the USB reset below use the
            // format the device had when removal began.
            bool isUSB = MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB;
           
            // Channel groups are keyed by device IP and hold one bool per channel; any true entry
            // in either the input or the output group blocks removal with a message.
            if (AddDeviceParameter.InputChnnGroup.Count > 0 && AddDeviceParameter.InputChnnGroup.ContainsKey(MainViewModel.DeviceIP))
            {
                foreach (bool item in AddDeviceParameter.InputChnnGroup[MainViewModel.DeviceIP])
                {
                    if (item)
                    {
                        WpfApp.Dialog.MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.removeDev_fail[LanguageConfig.LangCode], true);
                        RemoveDevice?.Invoke(null, null);
                        return;
                    }
                }

            }
            if (AddDeviceParameter.OutputChnnGroup.Count > 0 && AddDeviceParameter.OutputChnnGroup.ContainsKey(MainViewModel.DeviceIP))
            {
                foreach (bool item in AddDeviceParameter.OutputChnnGroup[MainViewModel.DeviceIP])
                {
                    if (item)
                    {
                        WpfApp.Dialog.MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.removeDev_fail[LanguageConfig.LangCode], true);
                        RemoveDevice?.Invoke(null, null);
                        return;
                    }
                }
            }

            // For example, a USB device named X gets the prompt text followed by X(USB)?, while a
            // network device shows its IP inside the parentheses.
            if (WpfApp.Dialog.MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.isRemoveDev[LanguageConfig.LangCode] + MainViewModel.DeviceName + "(" + (isUSB ? "USB" : MainViewModel.DeviceIP.ToString()) + ")?", true))
            {
                // Order: disconnect if online, clear the shared USB IP for USB devices, stop the
                // heartbeat, mark offline, then notify the container and finally the static
                // RemoveOneDevice listeners, with the device IP as sender.
                if (MainViewModel.IsOnline)
                {
                    MainViewModel.DisconnectDevice();
                }
                if (isUSB)
                {
                    AddDeviceParameter.USB_NET_IP = null;
                    DevManager.USB_IP = null;
                }
                MainViewModel.StopHeartTime();
                MainViewModel.IsOnline = false;
                RemoveDevice?.Invoke(this, null);
                AddDeviceParameter.RemoveOneDevice?.Invoke(MainViewModel.DeviceIP, null);
            }
            else
            {
                RemoveDevice?.Invoke(null, null);
            }
        }

        private void AddDeviceParameter_RemoveAllDevice(object sender, EventArgs e)
        {
            // Unsubscribing first makes the static event drop its reference and makes this control
            // react only once; the removal is then reported without the channel checks or the
            // confirmation that RemoveDev performs.
            AddDeviceParameter.RemoveAllDevice -= new EventHandler(AddDeviceParameter_RemoveAllDevice);
            RemoveDevice?.Invoke(this, null);
        }


        protected override void OnMouseEnter(MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeAll;
            border.BorderBrush = Brushes.Red;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.ArrowCD;
            // Restores the grey idle border that OnMouseEnter replaced with red.
            border.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5c5c5c")); ;
        }

        public MainViewModel MainViewModel
        {
            get { return _MainViewModel; }
            set
            {

                _MainViewModel = value;

                if (value != null)
                {
                    // Removing each handler before adding it keeps one subscription when the same
                    // model is assigned more than once; the labels are filled at once so they are
                    // correct before any change notification arrives.
                    _MainViewModel.SetConnectFormat -= new EventHandler(MainViewModel_SetConnectFormat);
                    _MainViewModel.SetConnectFormat += new EventHandler(MainViewModel_SetConnectFormat);
                    this.lbl_name.Content = _MainViewModel.DeviceName;
                    this.lbl_ip.Content = _MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB ? "USB" : _MainViewModel.DeviceIP.ToString();

                    _MainViewModel.PropertyChanged -= _MainViewModel_PropertyChanged;
                    _MainViewModel.SearchConfirmDeviceHandle -= new EventHandler(MainViewModel_SearchConfirmDeviceHandle);
                    _MainViewModel.PropertyChanged += _MainViewModel_PropertyChanged;
                    _MainViewModel.SearchConfirmDeviceHandle += new EventHandler(MainViewModel_SearchConfirmDeviceHandle);



                }
            }
        }

        private void Chk_connect_format_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops the checkbox from toggling itself; its check state
            // is set only by MainViewModel_SetConnectFormat, from the model's ConnectFormat, after
            // the dialog returns true.
            e.Handled = true;
            if (MsgBoxHelper.GetConnectViewResult(MainViewModel))
            {
                MainViewModel.SetConnectFormat?.Invoke(null, null);
            }
        }

        private void MainViewModel_SetConnectFormat(object sender, EventArgs e)
        {
            // The checkbox is made visible on the first format notification, and checked means
            // USB.
            if (chk_connect_format.Visibility == Visibility.Collapsed)
            {
                chk_connect_format.Visibility = Visibility.Visible;
            }
            chk_connect_format.IsChecked = MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB;
        }

        private void MainViewModel_SearchConfirmDeviceHandle(object sender, EventArgs e)
        {
            // The model passes a bool as the sender rather than a source object; true shows the
            // confirm grid.
            grid_confirm.Visibility = (bool)sender ? Visibility.Visible : Visibility.Collapsed;
        }

        private void _MainViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The model sends a ParamteEnum.ParameterName value as the sender instead of using the
            // PropertyName in the event args, so any other sender makes this cast throw.
            ParamteEnum.ParameterName parameterName = (ParamteEnum.ParameterName)sender;
            switch (parameterName)
            {
                case ParamteEnum.ParameterName.IsOnline:
                    this.lbl_name.Content = MainViewModel.DeviceName;
                    this.lbl_ip.Content = MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB ? "USB" : MainViewModel.DeviceIP.ToString();
                    // When online, both labels and the LED are green; when offline, the labels
                    // turn white and the LED grey.
                    this.lbl_ip.Foreground = this.lbl_name.Foreground = MainViewModel.IsOnline ? Brushes.LightGreen : Brushes.White;
                    this.state_led.Fill = MainViewModel.IsOnline ? Brushes.LightGreen : Brushes.Gray;

                    break;
                default:
                    // Parameters numbered 0 or 1 refresh only the name and address labels; higher
                    // values are ignored here.
                    if ((int)parameterName <= 1)
                    {
                        this.lbl_name.Content = MainViewModel.DeviceName;
                        this.lbl_ip.Content = MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB ? "USB" : MainViewModel.DeviceIP.ToString();
                    }
                    break;
            }
        }
    }
}
