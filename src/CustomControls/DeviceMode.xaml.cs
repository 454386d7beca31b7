/*
 * A selectable device entry that shows a name and an address and mirrors its checkbox into
 * IsChecked. It raises CheckedChanged whenever the box is checked or unchecked, whether by the
 * user or through the IsChecked setter.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// DeviceMode.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceMode : UserControl
    {
        public event EventHandler CheckedChanged;

        public DeviceMode()
        {
            InitializeComponent();
            this.chk_isCheck.Checked += new RoutedEventHandler(Chk_isCheck_Checked);
            this.chk_isCheck.Unchecked += new RoutedEventHandler(Chk_isCheck_Unchecked);
        }

        private void Chk_isCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            _isChecked = false;
            CheckedChanged?.Invoke(this, null);
        }

        private void Chk_isCheck_Checked(object sender, RoutedEventArgs e)
        {
            _isChecked = true;
            CheckedChanged?.Invoke(this, null);
        }

        private string _DeviceName;

        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {

                _DeviceName = value;

                // A null name leaves the previous label text in place.
                if (value != null)
                {

                    this.lbl_name.Content = value;
                }
            }
        }

        private string _DeviceIP;

        public string DeviceIP
        {
            get { return _DeviceIP; }
            set
            {

                _DeviceIP = value;

                if (value != null)
                {

                    this.lbl_ip.Content = value;
                }
            }
        }

        /// <summary>
        /// Defaults to true, so the address label shows DeviceIP until IsUdp is set to false, which
        /// replaces it with USB; setting it back to true shows DeviceIP again, even if that is
        /// still null.
        /// </summary>
        private bool _isUdp = true;

        public bool IsUdp
        {
            get { return _isUdp; }
            set
            {

                _isUdp = value;

                this.lbl_ip.Content = value ? DeviceIP : "USB";
            }
        }


        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {

                _isChecked = value;

                // Writing the checkbox raises Checked or Unchecked when its state changes, so the
                // handlers above store the value again and raise CheckedChanged.
                this.chk_isCheck.IsChecked = value;
            }
        }

    }
}
