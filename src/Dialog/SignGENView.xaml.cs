/*
 * Edits a SignGenData object in place. Each control writes one field through Update, which does
 * nothing while isInit is set. This lets InitParamter and ChangeLanguage fill the controls from
 * the data without writing back. Text boxes commit on Enter or lost focus, parsing each field as
 * its own numeric type, and then always redraw from the data. Closing only hides the window, so
 * the same instance and its handlers can be shown again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Configuration;

namespace WpfApp.Dialog
{
    /// <summary>
    /// SignGENView.xaml 的交互逻辑：信号发生器(开关、通道指派、信号类型、增益、正弦频率、扫频)
    /// </summary>
    public partial class SignGENView : winbase
    {
        private readonly SignGenData signGenData;
        private readonly string deviceLabel;
        private readonly CheckBox[] chnnBoxes;
        private bool isInit;

        public SignGENView(SignGenData data, string label)
        {
            InitializeComponent();
            signGenData = data;
            deviceLabel = label;
            chnnBoxes = new[] { chk_ch1, chk_ch2, chk_ch3, chk_ch4 };

            // IsChecked == true maps the indeterminate (null) state to false.
            chk_switch.Click += (s, e) => Update(() => signGenData.Bypass = chk_switch.IsChecked == true);
            chk_sweep.Click += (s, e) => Update(() => signGenData.Sweep_on_off = chk_sweep.IsChecked == true);
            foreach (CheckBox box in chnnBoxes)
            {
                box.Click += Chnn_Click;
            }
            com_type.SelectionChanged += (s, e) => Update(() => signGenData.Signal_type = com_type.SelectedIndex);
            foreach (TextBox txt in new[] { txt_gain, txt_freq, txt_start, txt_stop, txt_steps, txt_cycles })
            {
                txt.KeyDown += Txt_KeyDown;
                txt.LostFocus += Txt_LostFocus;
            }
            // Cancelling the close and hiding keeps the window object alive for reuse.
            Closing += (s, e) => { e.Cancel = true; Hide(); };
            ChangeLanguage();
            InitParamter();
        }

        public void ChangeLanguage()
        {
            int code = LanguageConfig.LangCode;
            Title = LanguageConfig.SignGen[code] + " - " + deviceLabel;
            lbl_state.Content = LanguageConfig.State[code];
            chk_switch.Content = LanguageConfig.Switch[code];
            lbl_chnn.Content = LanguageConfig.ChnnAssign[code];
            lbl_type.Content = LanguageConfig.SignGen[code];
            lbl_gain.Content = LanguageConfig.Gain[code];
            lbl_freq.Content = LanguageConfig.Sine[code] + " " + LanguageConfig.Freq[code];
            lbl_sweep.Content = LanguageConfig.SweepSine[code];
            lbl_start.Content = LanguageConfig.StartFreq[code];
            lbl_stop.Content = LanguageConfig.EndFreq[code];
            lbl_steps.Content = LanguageConfig.Steps[code];
            lbl_cycles.Content = LanguageConfig.StepCycle[code];
            // Replacing ItemsSource resets the selection and raises SelectionChanged. The guard
            // stops that interim index from being written into Signal_type before the stored value
            // is selected again.
            isInit = true;
            com_type.ItemsSource = new[] { LanguageConfig.Mute[code], LanguageConfig.Sine[code], LanguageConfig.White[code], LanguageConfig.Pink[code] };
            com_type.SelectedIndex = signGenData.Signal_type;
            isInit = false;
        }

        /// <summary>
        /// 由信号发生器数据刷新界面
        /// </summary>
        public void InitParamter()
        {
            isInit = true;
            chk_switch.IsChecked = signGenData.Bypass;
            for (int i = 0; i < chnnBoxes.Length; i++)
            {
                // Channel must hold at least four entries, one per check box, or this indexing
                // throws.
                chnnBoxes[i].IsChecked = signGenData.Channel[i];
            }
            com_type.SelectedIndex = signGenData.Signal_type;
            txt_gain.Text = signGenData.Gain.ToString();
            txt_freq.Text = signGenData.Sine_freq.ToString();
            chk_sweep.IsChecked = signGenData.Sweep_on_off;
            txt_start.Text = signGenData.Sweep_start_freq.ToString();
            txt_stop.Text = signGenData.Sweep_stop_freq.ToString();
            txt_steps.Text = signGenData.Sweep_steps.ToString();
            txt_cycles.Text = signGenData.Sweep_cycles.ToString();
            isInit = false;
        }

        private void Update(Action action)
        {
            if (!isInit)
            {
                action();
            }
        }

        private void Chnn_Click(object sender, RoutedEventArgs e)
        {
            // Builds a fresh array from all four boxes and assigns it whole, so Channel is set as
            // a property rather than changed element by element.
            bool[] channel = new bool[chnnBoxes.Length];
            for (int i = 0; i < channel.Length; i++)
            {
                channel[i] = chnnBoxes[i].IsChecked == true;
            }
            Update(() => signGenData.Channel = channel);
        }

        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter runs the same commit as losing focus. The null arguments are never read.
                Txt_LostFocus(sender, null);
            }
        }

        private void Txt_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            // Each box parses to its field's type. Text that does not parse, such as "-5" for the
            // frequency or 70000 for steps (above the ushort maximum of 65535), changes nothing.
            // Gain alone accepts negative values.
            if (sender == txt_gain && int.TryParse(text, out int gain))
                Update(() => signGenData.Gain = gain);
            else if (sender == txt_freq && uint.TryParse(text, out uint freq))
                Update(() => signGenData.Sine_freq = freq);
            else if (sender == txt_start && uint.TryParse(text, out uint start))
                Update(() => signGenData.Sweep_start_freq = start);
            else if (sender == txt_stop && uint.TryParse(text, out uint stop))
                Update(() => signGenData.Sweep_stop_freq = stop);
            else if (sender == txt_steps && ushort.TryParse(text, out ushort steps))
                Update(() => signGenData.Sweep_steps = steps);
            else if (sender == txt_cycles && ushort.TryParse(text, out ushort cycles))
                Update(() => signGenData.Sweep_cycles = cycles);
            // Always redraws from the data, so rejected text reverts to the stored value, and
            // accepted text such as " 12" is shown again as "12".
            InitParamter();
        }
    }
}
