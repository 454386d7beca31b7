/*
 * Wraps a radio button (rad) and an image (img) so that presets act as one exclusive group. All
 * instances share the static EventHandler_Changed. Setting IsChecked to true broadcasts on it, and
 * every instance with a different PresetID unchecks itself. When the user checks rad, ValueChanged
 * is raised and the text turns light green. When rad is unchecked, the text goes back to the
 * BaseForeColor brush from AddDeviceParameter.dicColor. IsEnabled is mirrored onto rad.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Configuration;
using WpfApp.HelpParamter;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// PresetMode.xaml 的交互逻辑
    /// </summary>
    public partial class PresetMode : UserControl
    {
        public PresetMode()
        {
            InitializeComponent();
            rad.Checked += PresetMode_Checked;
            rad.Unchecked += PresetMode_Checked;
            IsEnabledChanged += PresetMode_IsEnabledChanged;
            // Every constructed instance adds its handler to the one static event, so one
            // broadcast reaches all of them.
            EventHandler_Changed += Changed;
        }



        private void Changed(object sender, EventArgs e)
        {
            // Instances with the same PresetID as the sender, the sender included, keep their
            // state.
            if (((PresetMode)sender).PresetID != PresetID)
            {
                if (this.IsChecked == true)
                {
                    // This goes through the setter, which also unchecks rad. Because the value is
                    // false, there is no new broadcast.
                    IsChecked = false;
                }
            }
        }


        private void PresetMode_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            rad.IsEnabled = IsEnabled;
        }

        public int PresetID
        {
            get; set;
        }

        public event EventHandler ValueChanged;

        bool _IsChecked = false;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                // Setting rad.IsChecked can raise rad's Checked or Unchecked event, which
                // re-enters PresetMode_Checked and this setter before the broadcast below runs.
                _IsChecked = value;
                rad.IsChecked = value;

                if (value)
                {
                    EventHandler_Changed?.Invoke(this, null);
                }

            }
        }


        bool _IsLocked = false;
        public bool IsLocked
        {
            get
            {
                return _IsLocked;
            }
            set
            {
                _IsLocked = value;
                // Hidden rather than Collapsed, so the lock image keeps its layout space when not
                // shown.
                img.Visibility = value ? Visibility.Visible : Visibility.Hidden;

            }
        }


        string _MyContent;
        public String MyContent
        {
            get
            {
                return _MyContent;
            }
            set
            {
                _MyContent = value;
                // A null value leaves rad's current content as it was.
                if (value != null)
                {
                    rad.Content = value;
                }

            }
        }

        private void PresetMode_Checked(object sender, RoutedEventArgs e)
        {

            IsChecked = rad.IsChecked.Value;
            if (IsChecked)
                ValueChanged?.Invoke(this, null);

            rad.Foreground = IsChecked ? Brushes.LightGreen : (SolidColorBrush)AddDeviceParameter.dicColor["BaseForeColor"];



        }



        static EventHandler EventHandler_Changed;

    }
}
