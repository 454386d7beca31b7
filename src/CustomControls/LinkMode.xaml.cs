/*
 * Lets the user choose which of four input and four output channels are linked, and whether AES
 * pairs 1-2 and 3-4 are linked, with checkboxes mirrored from a shared LinkParameter object.
 * Assigning LinkParameter copies its arrays into the checkboxes. OK checks the selection through
 * SetLink, writes it back, raises LinkChnn and then Closed. The AES button writes only the AES
 * flags before raising LinkChnn and Closed. Cancel copies the stored arrays back into the
 * checkboxes and raises Closed. LinkParameter must be assigned before any button is pressed,
 * because all three handlers read or write it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using WpfApp.Configuration;
using WpfApp.HelpParamter;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// linkmode.xaml 的交互逻辑
    /// </summary>
    public partial class LinkMode : UserControl
    {
        /// <summary>
        /// Index-aligned with LinkParameter.inputLink and outputLink: element i stands for channel
        /// i+1, and every loop assumes exactly four entries.
        /// </summary>
        private List<CheckBox> InputList;
        private List<CheckBox> OutputList;

        private LinkParameter _LinkParameter;



        #region 事件
        /// <summary>
        /// 分配通道 开始结束通道映射
        /// </summary>
        public event EventHandler LinkChnn;

        /// <summary>
        /// 关闭控件
        /// </summary>
        public event EventHandler Closed;
        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public LinkMode()
        {
            InitializeComponent();

            // Preview (tunneling) mouse-down is handled, so these handlers run before the buttons
            // process the press themselves.
            btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;
            btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown;

            btn_aes_ok.PreviewMouseLeftButtonDown += Btn_aes_ok_PreviewMouseLeftButtonDown;

            InputList = new List<CheckBox>() { chk_input1, chk_input2, chk_input3, chk_input4 };
            OutputList = new List<CheckBox>() { chk_output1, chk_output2, chk_output3, chk_output4 };

            for (int i = 0; i < 4; i++)
            {
                // Checking or unchecking any box hides both warning tips, so a warning from a
                // rejected OK disappears as soon as the user changes the selection.
                InputList[i].Checked += Chk_Checked;
                InputList[i].Unchecked += Chk_Checked;
                OutputList[i].Checked += Chk_Checked;
                OutputList[i].Unchecked += Chk_Checked;
            }

            // Removing before adding keeps this instance's handler attached only once to the
            // static event.
            SysConfig.LanguageChanged -= SysConfig_LanguageChanged;
            SysConfig.LanguageChanged += SysConfig_LanguageChanged;
            ChangeLanguage();

        }

        /// <summary>
        /// 切换语言
        /// </summary>
        private void SysConfig_LanguageChanged(object sender, EventArgs e)
        {
            ChangeLanguage();
        }
        /// <summary>
        /// 切语言
        /// </summary>
        private void ChangeLanguage()
        {
            lbl_tip.Content = LanguageConfig.Link[LanguageConfig.LangCode];
            btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];

            lbl_outlink.Content = LanguageConfig.outLink[LanguageConfig.LangCode];
            lbl_inlink.Content = LanguageConfig.inLink[LanguageConfig.LangCode];
            lbl_AESlink.Content = LanguageConfig.AESLink[LanguageConfig.LangCode];
        }

        private void Chk_Checked(object sender, RoutedEventArgs e)
        {
            lbl_inlink_tip.Visibility = Visibility.Collapsed;
            lbl_outlink_tip.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When SetLink rejects the selection, a tip stays visible, the control stays open and
            // Closed is not raised.
            if (!SetLink())
            {
                return;
            }
            Closed?.Invoke(null, null);
        }
        /// <summary>
        /// AES编解码
        /// </summary>
        private void Btn_aes_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the AES flags are written here; the input and output checkboxes are neither
            // checked against the one-channel rule nor saved by this button.
            LinkParameter.AesLink[0] = chk_AES12.IsChecked.Value;
            LinkParameter.AesLink[1] = chk_AES34.IsChecked.Value;
            LinkChnn?.Invoke(null, null);//发送
            Closed?.Invoke(null, null);
        }


        /// <summary>
        /// 取消
        /// </summary>
        private void Btn_cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //取消时，重置为原本音频界面上的状态
            for (int i = 0; i < 4; i++)
            {
                // Unsaved checkbox changes are thrown away by re-reading the stored arrays, so the
                // control shows the last confirmed state again.
                InputList[i].IsChecked = LinkParameter.inputLink[i];
                OutputList[i].IsChecked = LinkParameter.outputLink[i];
            }
            chk_AES12.IsChecked = LinkParameter.AesLink[0];
            chk_AES34.IsChecked = LinkParameter.AesLink[1];
            Closed?.Invoke(null, null);
        }
        /// <summary>
        /// 输入输出映射
        /// </summary>
        public LinkParameter LinkParameter
        {
            get { return _LinkParameter; }
            set
            {
                _LinkParameter = value;
                // A null value is stored, but the checkboxes keep whatever they showed before.
                if(_LinkParameter!=null)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        InputList[i].IsChecked = _LinkParameter.inputLink[i];
                        OutputList[i].IsChecked = _LinkParameter.outputLink[i];
                    }
                    chk_AES12.IsChecked = _LinkParameter.AesLink[0];
                    chk_AES34.IsChecked = _LinkParameter.AesLink[1];
                }
            }
        }

        /// <summary>
        /// 映射关系配置
        /// </summary>
        private bool SetLink()
        {
            int inputCount = 0;
            int outputCount = 0;
            for (int i = 0; i < 4; i++)
            {
                // IsChecked is a nullable bool, so .Value needs each box to be checked or
                // unchecked rather than indeterminate.
                if (InputList[i].IsChecked.Value)
                {
                    inputCount++;
                }

                if (OutputList[i].IsChecked.Value)
                {
                    outputCount++;
                }
            }

            // A group may link zero channels or two to four channels, but not exactly one. With
            // only input 2 checked, inputCount is 1, the input tip appears and nothing is saved.
            // Inputs are tested before outputs, so at most one tip is shown per press.
            if (inputCount == 1)
            {
                lbl_inlink_tip.Visibility = Visibility.Visible;
                return false;
            }

            if (outputCount == 1)
            {
                lbl_outlink_tip.Visibility = Visibility.Visible;
                return false;
            }

            // The arrays are written in place, so any other holder of this LinkParameter sees the
            // new mapping before LinkChnn fires.
            for (int i = 0; i < 4; i++)
            {
                LinkParameter.inputLink[i] = InputList[i].IsChecked.Value;
                LinkParameter.outputLink[i] = OutputList[i].IsChecked.Value;
            }

            LinkChnn?.Invoke(null, null);

            return true;
        }



    }
}
