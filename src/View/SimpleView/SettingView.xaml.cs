/*
 * Shows and edits one device's settings: screen-off time, main and Dante network addressing,
 * channel names, function locks and the two passwords. Device reports come in through the two
 * public DevManager_* handlers. They drop packets whose IP differs from this view's IP, decode the
 * payload struct and fill the controls. Button handlers check the controls, pack a protocol
 * payload and raise one of the six events. The payload goes in the sender argument and the
 * EventArgs is null, so subscribers must cast sender back. currIP and currIP_dante keep the last
 * reported addresses, and the IP button compares against them before checking for an address
 * conflict.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WpfApp.HelpParamter;
using WpfApp.Dialog;
using WpfApp.NetData;
using Tiger.bas.Core;
using static WpfApp.NetData.Protocal;
using WpfApp.Configuration;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView: BaseView
    {
        /// <summary>
        /// Each of these hides a same-named BaseView member through new. Handlers read the data
        /// from sender: string[] for the two channel-name events, a boxed int for SetOffScreen, and
        /// a packed byte[] for the password, IP and lock events.
        /// </summary>
        public new event EventHandler SetAnalogChnnName;
        public new event EventHandler SetOutputChnnName;
        public new event EventHandler SetOffScreen;
        public new event EventHandler SetPassword;
        public new event EventHandler SetIP;
        public new event EventHandler SetLockState;

        /// <summary>
        /// TextBox集合
        /// </summary>
        private List<TextBox> AnalogText;
        /// <summary>
        /// AnalogText and OutputText hold the four name boxes in channel order, so index i in a
        /// list matches index i in the matching name array.
        /// </summary>
        private List<TextBox> OutputText;
        /// <summary>
        /// The six address boxes that get the key filter in IPFormat_PreviewKeyDown.
        /// </summary>
        private List<TextBox> IPFormatTextList;
        /// <summary>
        /// The screen-off choices. Each Tag string is parsed as the value that is sent, and matched
        /// when a value is received.
        /// </summary>
        private List<RadioButton> radioButtons;

        /// <summary>
        /// Last main-network address reported by the device. It stays null until the first report,
        /// and while it is null the IP button skips the address-in-use check.
        /// </summary>
        private IPAddress currIP = null;
        /// <summary>
        /// Same as currIP, but for the Dante address, which the Dante branch of the IP button
        /// compares against.
        /// </summary>
        private IPAddress currIP_dante = null;

        private byte[] dns = new byte[4];
        /// <summary>
        /// Four name slots per direction. The channel button writes into these arrays in place,
        /// while the property setters replace the whole array.
        /// </summary>
        private string[] _AnalogChnnName = new string[4];
        private string[] _OutputChnnName = new string[4];

        public string[] AnalogChnnName
        {
            get
            {
                return _AnalogChnnName;
            }
            set
            {
                // Keeps the reference exactly as given. A null array leaves the boxes unchanged.
                // Only the first four entries are shown and extra entries are ignored; with fewer
                // than four, the remaining boxes keep their old text.
                _AnalogChnnName = value;
                if (_AnalogChnnName != null)
                {
                    for (int i = 0; i < _AnalogChnnName.Length; i++)
                    {
                        if (i < 4)
                        {
                            this.AnalogText[i].Text = _AnalogChnnName[i];
                        }
                    }
                }
            }
        }

        public string[] OutputChnnName
        {
            get
            {
                return _OutputChnnName;
            }
            set
            {
                // Same rules as AnalogChnnName, applied to the output boxes.
                _OutputChnnName = value;
                if (_OutputChnnName != null)
                {
                    for (int i = 0; i < _OutputChnnName.Length; i++)
                    {
                        if (i < 4)
                        {
                            this.OutputText[i].Text = _OutputChnnName[i];
                        }
                    }
                }
            }
        }

        private int _OffScreenTime = 0;
        public int OffScreenTime
        {
            get
            {
                return _OffScreenTime;
            }
            set
            {
                // Acts only on a change. Because the field starts at 0, a first report of 0 leaves
                // the radio chosen in the constructor alone. Otherwise it checks the radio whose
                // Tag text equals the number, e.g. 5 matches Tag "5".
                if (_OffScreenTime != value)
                {
                    _OffScreenTime = value;
                    radioButtons.Find(v => { return v.Tag.ToString().Equals(_OffScreenTime.ToString()); }).IsChecked = true;
                }
            }
        }

        public SettingView()
        {
            // Must run first, because the lists below hold controls that InitializeComponent
            // creates.
            InitializeComponent();
            this.AnalogText = new List<TextBox>()
            {
                txt_analog1,txt_analog2,txt_analog3,txt_analog4
            };
            this.OutputText = new List<TextBox>()
            {
                txt_output1,txt_output2,txt_output3,txt_output4
            };
            this.IPFormatTextList = new List<TextBox>()
            {
                txt_ip,txt_mask,txt_gateway,
                txt_dante_ip,txt_dante_mask,txt_dante_gateway
            };
            this.radioButtons = new List<RadioButton>()
            {
                rad_off_screeen1,rad_off_screeen2,rad_off_screeen3,rad_off_screeen4
            };
            // Handlers are attached before the defaults below. Checking rad_manul and
            // rad_dante_manul therefore already runs Rad_auto_Checked and hides the tips.
            initEventHandle();
            rad_off_screeen1.IsChecked = true;
            rad_manul.IsChecked = true;
            rad_dante_manul.IsChecked = true;
            rad_off.IsChecked = true;
            // The Dante section stays hidden until the owner calls IsHaveDante(true).
            IsHaveDante(false);
            // MaxLength caps the names at 14 characters, while GetValueString applies a byte cap
            // on submit. Both lists have four boxes, so one loop covers both.
            for (int i = 0; i < AnalogText.Count; i++)
            {
                this.AnalogText[i].MaxLength = 14;
                this.OutputText[i].MaxLength = 14;
            }
            for(int i= 0;i< IPFormatTextList.Count;i++) {
                // Every address box, in both sections, shares one key filter.
                IPFormatTextList[i].PreviewKeyDown += IPFormat_PreviewKeyDown;
            }
        }

        private void IPFormat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Allowed keys are the top-row and numpad digits, the two period keys, Backspace,
            // Delete, Tab and the four arrows. Any other key is marked handled, so the text box
            // never receives it.
            if (e.Key != Key.NumPad0 && e.Key != Key.NumPad1 && e.Key != Key.NumPad2 && e.Key != Key.NumPad3 && e.Key != Key.NumPad4 &&
                e.Key != Key.NumPad5 && e.Key != Key.NumPad6 && e.Key != Key.NumPad7 && e.Key != Key.NumPad8 && e.Key != Key.NumPad9 &&
                e.Key != Key.Decimal && e.Key != Key.Back &&
                e.Key != Key.D0 && e.Key != Key.D1 && e.Key != Key.D2 && e.Key != Key.D3 && e.Key != Key.D4 &&
                e.Key != Key.D5 && e.Key != Key.D6 && e.Key != Key.D7 && e.Key != Key.D8 && e.Key != Key.D9 &&
                e.Key != Key.OemPeriod && e.Key != Key.Tab && e.Key != Key.Delete &&
                e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down)
            {
                e.Handled = true;
            }
        }

        public void IsHaveDante(bool isHave)
        {
            // Collapsed rather than Hidden, so the hidden grid also takes no layout space.
            grid_dante_set.Visibility = isHave ? Visibility.Visible : Visibility.Collapsed;
        }

        private string GetValueString(TextBox txt)
        {
            // Trims the text, then grows a prefix one character at a time until its length as
            // reported by AddDeviceParameter.GetStringToBytesLength reaches 14.
            string str = txt.Text.Trim();
            string value = "";
            for (int i = 0; i < str.Length; i++)
            {
                value = str.Substring(0, i + 1);
                // Trace with 20 characters counted at one byte each: the prefix reaches 14 at i =
                // 13, the loop breaks and 14 characters are returned. If a multi-byte character
                // moves the count from 13 past 14, that character is kept. If 14 is never reached,
                // the whole trimmed text is returned, and empty text returns "".
                if (AddDeviceParameter.GetStringToBytesLength(value).Length >= 14)
                {
                    break;
                }
            }
            return value;
        }

        private void initEventHandle()
        {
            // The handlers are shared and tell buttons apart by sender. Btn_chnn splits input from
            // output, Btn_ip splits main from Dante, and Btn_pwd splits btn_pwd from
            // btn_supper_pwd.
            btn_in_chnn.PreviewMouseLeftButtonDown += Btn_chnn_PreviewMouseLeftButtonDown;
            btn_out_chnn.PreviewMouseLeftButtonDown += Btn_chnn_PreviewMouseLeftButtonDown;

            btn_ip.PreviewMouseLeftButtonDown += Btn_ip_PreviewMouseLeftButtonDown;
            btn_dante_ip.PreviewMouseLeftButtonDown += Btn_ip_PreviewMouseLeftButtonDown;
            btn_lock.PreviewMouseLeftButtonDown += Btn_lock_PreviewMouseLeftButtonDown;
            btn_off_screen.PreviewMouseLeftButtonDown += Btn_off_screen_PreviewMouseLeftButtonDown;
            btn_pwd.PreviewMouseLeftButtonDown += Btn_pwd_PreviewMouseLeftButtonDown;
            btn_supper_pwd.PreviewMouseLeftButtonDown += Btn_pwd_PreviewMouseLeftButtonDown;
            // Any edit in the eight network boxes hides every validation tip.
            txt_name.TextChanged += Txt_TextChanged;
            txt_ip.TextChanged += Txt_TextChanged;
            txt_mask.TextChanged += Txt_TextChanged;
            txt_gateway.TextChanged += Txt_TextChanged;
            txt_dante_name.TextChanged += Txt_TextChanged;
            txt_dante_ip.TextChanged += Txt_TextChanged;
            txt_dante_mask.TextChanged += Txt_TextChanged;
            txt_dante_gateway.TextChanged += Txt_TextChanged;

            // Switching between automatic and static addressing in either section also clears the
            // tips.
            rad_auto.Checked += Rad_auto_Checked;
            rad_manul.Checked += Rad_auto_Checked;
            rad_dante_auto.Checked += Rad_auto_Checked;
            rad_dante_manul.Checked += Rad_auto_Checked;
        }

        private void Rad_auto_Checked(object sender, RoutedEventArgs e)
        {
            HideTip();
        }

        public void ChangeLanuage()
        {
            // Each text is looked up in a LanguageConfig table indexed by LangCode. Call this
            // again after LangCode changes to relabel the view.
            lbl_screen.Content = LanguageConfig.Screenouttime[LanguageConfig.LangCode];
            
            rad_off.Content = LanguageConfig.ScreenSet[LanguageConfig.LangCode];
            rad_Lan.Content = LanguageConfig.IPSet[LanguageConfig.LangCode];
            rad_chnn.Content = LanguageConfig.ChnnSet[LanguageConfig.LangCode];
            rad_lock.Content = LanguageConfig.LockSet[LanguageConfig.LangCode];
            rad_admin.Content = LanguageConfig.PWDSet[LanguageConfig.LangCode];

            rad_off_screeen1.Content = LanguageConfig.OFF[LanguageConfig.LangCode];
            // The minute counts are fixed text here. The value actually sent comes from the radio
            // Tags.
            rad_off_screeen2.Content = "1" + LanguageConfig.minutes[LanguageConfig.LangCode];
            rad_off_screeen3.Content = "5" + LanguageConfig.minutes[LanguageConfig.LangCode];
            rad_off_screeen4.Content = "10" + LanguageConfig.minutes[LanguageConfig.LangCode];
            btn_off_screen.Content = LanguageConfig.OK[LanguageConfig.LangCode];

            lbl_ip_modify.Content = LanguageConfig.Net[LanguageConfig.LangCode];
            // The Dante section title is not taken from LanguageConfig.
            lbl_dante_ip_modify.Content = "Dante";
            rad_auto.Content = LanguageConfig.autoIP[LanguageConfig.LangCode];
            rad_manul.Content = LanguageConfig.staticIP[LanguageConfig.LangCode];
            rad_dante_auto.Content = LanguageConfig.autoIP[LanguageConfig.LangCode];
            rad_dante_manul.Content = LanguageConfig.staticIP[LanguageConfig.LangCode];

            lbl_dev_name.Content = LanguageConfig.DeviceName[LanguageConfig.LangCode];
            lbl_ip.Content = LanguageConfig.DeviceIP[LanguageConfig.LangCode];
            lbl_ip_mask.Content = LanguageConfig.mask[LanguageConfig.LangCode];
            lbl_ip_gateway.Content = LanguageConfig.gateway[LanguageConfig.LangCode];

            lbl_dev_dante_name.Content = LanguageConfig.DanteName[LanguageConfig.LangCode];
            lbl_dante_ip.Content = LanguageConfig.DeviceIP[LanguageConfig.LangCode];
            lbl_dante_ip_mask.Content = LanguageConfig.mask[LanguageConfig.LangCode];
            lbl_ip_dante_gateway.Content = LanguageConfig.gateway[LanguageConfig.LangCode];

            btn_ip.Content = LanguageConfig.OK[LanguageConfig.LangCode];
            btn_dante_ip.Content = LanguageConfig.OK[LanguageConfig.LangCode];

            //设置通道名称
            lbl_chnn_name.Content = LanguageConfig.Chnnname[LanguageConfig.LangCode];
            // Each label joins the translated prefix with AddDeviceParameter.InputName entries 0
            // to 3, or OutputName below, so both lists need at least four entries.
            input_chn1.Content = LanguageConfig.InputChnn[LanguageConfig.LangCode] + AddDeviceParameter.InputName[0];
            input_chn2.Content = LanguageConfig.InputChnn[LanguageConfig.LangCode] + AddDeviceParameter.InputName[1];
            input_chn3.Content = LanguageConfig.InputChnn[LanguageConfig.LangCode] + AddDeviceParameter.InputName[2];
            input_chn4.Content = LanguageConfig.InputChnn[LanguageConfig.LangCode] + AddDeviceParameter.InputName[3];
            output_chn1.Content = LanguageConfig.OutputChnn[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[0];
            output_chn2.Content = LanguageConfig.OutputChnn[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[1];
            output_chn3.Content = LanguageConfig.OutputChnn[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[2];
            output_chn4.Content = LanguageConfig.OutputChnn[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[3];


            btn_in_chnn.Content = LanguageConfig.OK[LanguageConfig.LangCode];
            btn_out_chnn.Content = LanguageConfig.OK[LanguageConfig.LangCode];

            //锁定设置
            lbl_func.Content = LanguageConfig.func[LanguageConfig.LangCode];
            lbl_route.Content = LanguageConfig.route[LanguageConfig.LangCode];
            lbl_in_eq.Content = LanguageConfig.InEq[LanguageConfig.LangCode];
            lbl_comp.Content = LanguageConfig.COMP[LanguageConfig.LangCode];
            lbl_xover.Content = LanguageConfig.Xover[LanguageConfig.LangCode];
            lbl_out_eq.Content = LanguageConfig.OutEq[LanguageConfig.LangCode];
            btn_lock.Content = LanguageConfig.OK[LanguageConfig.LangCode];

            // Every lock checkbox gets the same caption, and the label beside it names the
            // function.
            chk_mixer.Content = LanguageConfig.Locked[LanguageConfig.LangCode];
            chk_in_eq.Content = LanguageConfig.Locked[LanguageConfig.LangCode];
            chk_comp.Content = LanguageConfig.Locked[LanguageConfig.LangCode];
            chk_xover.Content = LanguageConfig.Locked[LanguageConfig.LangCode];
            chk_out_eq.Content = LanguageConfig.Locked[LanguageConfig.LangCode];
            chk_dyEq.Content = LanguageConfig.Locked[LanguageConfig.LangCode];
            chk_XoverLmt.Content = LanguageConfig.Locked[LanguageConfig.LangCode];
            //动态eq
            lbl_dyEq.Content = LanguageConfig.dynamicEq[LanguageConfig.LangCode];
            lbl_XoverLmt.Content = LanguageConfig.xoverLimiter[LanguageConfig.LangCode];

            //设置密码
            lbl_modify_pwd.Content = LanguageConfig.PWDSet[LanguageConfig.LangCode];
            lbl_sunperadmin.Content = LanguageConfig.admin_pwd[LanguageConfig.LangCode];
            lbl_admin.Content = LanguageConfig.user_pwd[LanguageConfig.LangCode];
            lbl_old_super.Content = LanguageConfig.old_pwd[LanguageConfig.LangCode];
            lbl_new_super.Content = LanguageConfig.new_pwd[LanguageConfig.LangCode];
            lbl_old_admin.Content = LanguageConfig.old_pwd[LanguageConfig.LangCode];
            lbl_new_admin.Content = LanguageConfig.new_pwd[LanguageConfig.LangCode];
            btn_supper_pwd.Content = LanguageConfig.OK[LanguageConfig.LangCode];
            btn_pwd.Content = LanguageConfig.OK[LanguageConfig.LangCode];

            //dante
            lbl_name_dante_tip.Content = LanguageConfig.Input[LanguageConfig.LangCode] + LanguageConfig.DeviceName[LanguageConfig.LangCode];
            // The tips start with the format message. Btn_ip later switches the IP tips between
            // this message and the address-in-use message.
            lbl_ip_dante_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];
            lbl_mask_dante_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];
            lbl_gateway_dante_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];

            lbl_name_dante_tip.Content = LanguageConfig.Input[LanguageConfig.LangCode] + LanguageConfig.DanteName[LanguageConfig.LangCode];

            //设备IP
            lbl_ip_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];
            lbl_mask_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];
            lbl_gateway_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];

        }

        /// <summary>
        /// Hides all eight tips whichever box raised the event, so one edit clears errors in both
        /// sections.
        /// </summary>
        private void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            lbl_name_tip.Visibility = Visibility.Hidden;
            lbl_ip_tip.Visibility = Visibility.Hidden;
            lbl_mask_tip.Visibility = Visibility.Hidden;
            lbl_gateway_tip.Visibility = Visibility.Hidden;

            this.lbl_name_dante_tip.Visibility = Visibility.Hidden;
            lbl_ip_dante_tip.Visibility = Visibility.Hidden;
            lbl_mask_dante_tip.Visibility = Visibility.Hidden;
            lbl_gateway_dante_tip.Visibility = Visibility.Hidden;
        }

        public void initLockState(lock_fun_cmd_payload lock_Fun_Cmd_)
        {
            // A flag equal to 1 checks its box and any other value unchecks it. chk_dyEq is driven
            // by lock_comp, the same pairing Btn_lock uses when sending, so a read-back shows what
            // was sent.
            this.chk_dyEq.IsChecked = lock_Fun_Cmd_.lock_comp == 1 ? true : false;
            this.chk_in_eq.IsChecked = lock_Fun_Cmd_.lock_in_eq == 1 ? true : false;
            this.chk_mixer.IsChecked = lock_Fun_Cmd_.lock_mixer == 1 ? true : false;
            this.chk_out_eq.IsChecked = lock_Fun_Cmd_.lock_out_eq == 1 ? true : false;
            this.chk_xover.IsChecked = lock_Fun_Cmd_.lock_xover == 1 ? true : false;
            this.chk_XoverLmt.IsChecked = lock_Fun_Cmd_.crossover_limiter_lock == 1 ? true : false;
        }

        public void DevManager_NetworkNameEventHandle(Object sender, EventArgs e)
        {
            // The received packet arrives as sender, not in e.
            PackData p = (PackData)sender;
            // Drops packets for other devices by comparing the text form of the two addresses.
            if (!p.IP.ToString().Equals(this.IP.ToString()))
            {
                return;
            }
            // Skips the update for a device that MainViewModelList knows and marks offline. A
            // device missing from that list is still processed.
            if (AddDeviceParameter.MainViewModelList.ContainsKey(this.IP) && !AddDeviceParameter.MainViewModelList[IP].IsOnline)
            {
                return;
            }

            network_setup_cmd_payload pack = (network_setup_cmd_payload)p.DataMsg.ToStruct(typeof(network_setup_cmd_payload));
            // net_type 0 selects the main-network controls and any other value the Dante ones.
            // Btn_ip writes the same codes.
            bool isMonitorg = pack.net_type == 0;
            if (isMonitorg)
            {
                this.rad_auto.IsChecked = pack.dhcp == 1 ? true : false;
            }
            else
            {
                this.rad_dante_auto.IsChecked = pack.dhcp == 1 ? true : false;
            }

            string ip = string.Empty;
            string mask = string.Empty;
            string gateway = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                if (i < 3)
                {
                    ip += pack.ip[i] + ".";
                    mask += pack.netmask[i] + ".";
                    gateway += pack.gateway[i] + ".";
                }
                else
                {
                    ip += pack.ip[i];
                    mask += pack.netmask[i];
                    gateway += pack.gateway[i];
                }
            }
            if (isMonitorg)
            {
                // Remembers the reported address so Btn_ip can tell whether the user changed it.
                // If parsing fails, IPAddress.TryParse leaves currIP null.
                IPAddress.TryParse(ip, out currIP);
                this.txt_ip.Text = ip;
                this.txt_mask.Text = mask;
                this.txt_gateway.Text = gateway;
                // Both sections read the name from the dante_device_name field.
                this.txt_name.Text = AddDeviceParameter.GetValueDataToString(pack.dante_device_name);
                return;
            }
            // Dante branch: same steps as above, but stored in currIP_dante and the Dante boxes.
            IPAddress.TryParse(ip, out currIP_dante);
            this.txt_dante_ip.Text = ip;
            this.txt_dante_mask.Text = mask;
            this.txt_dante_gateway.Text = gateway;
            this.txt_dante_name.Text = AddDeviceParameter.GetValueDataToString(pack.dante_device_name);
        }

        private void Btn_pwd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // One payload serves both password buttons. passwordd_type is 1 for btn_pwd and 0 for
            // the other button, and password_state stays 0.
            password_set_cmd_payload pp = new password_set_cmd_payload(0);
            pp.password_state = 0;
            // Tells the buttons apart by comparing their Name strings.
            if (((Button)sender).Name.Equals(btn_pwd.Name))
            {
                // Checks run in this order: both boxes filled, both at least six characters, and
                // the new password differs from the old. The first failure shows a dialog and
                // nothing is sent.
                if (string.IsNullOrEmpty(txt_pwd_old.Password) || string.IsNullOrEmpty(txt_pwd_new.Password))
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.PWDSet[LanguageConfig.LangCode], LanguageConfig.pwd_empty[LanguageConfig.LangCode], true);
                    return;
                }
                if (txt_pwd_old.Password.Length < 6 || txt_pwd_new.Password.Length < 6)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.PWDSet[LanguageConfig.LangCode], LanguageConfig.pwd_len[LanguageConfig.LangCode], true);
                    return;
                }
                if (this.txt_pwd_old.Password == this.txt_pwd_new.Password)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.PWDSet[LanguageConfig.LangCode], LanguageConfig.samePwd[LanguageConfig.LangCode], true);
                    return;
                }
                pp.passwordd_type = 1;

                // Encodes with AddDeviceParameter.Encoding_gb2312, and only the first six bytes
                // are copied. A password that encodes to eight bytes sends its first six.
                byte[] old_pwd = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, txt_pwd_old.Password);
                byte[] new_pwd = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, txt_pwd_new.Password);
                
                Array.ConstrainedCopy(old_pwd, 0, pp.old_password, 0, old_pwd.Length > 6 ? 6 : old_pwd.Length);
                Array.ConstrainedCopy(new_pwd, 0, pp.new_password, 0, new_pwd.Length > 6 ? 6 : new_pwd.Length);
                // Both boxes are cleared after copying, before the event is raised.
                this.txt_pwd_old.Password = 
                this.txt_pwd_new.Password = string.Empty;
            }
            else
            {
                // Any sender other than btn_pwd lands here, with the same three checks on the
                // second pair of boxes.
                if (string.IsNullOrEmpty(txt_supper_old.Password) || string.IsNullOrEmpty(txt_supper_new.Password))
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.PWDSet[LanguageConfig.LangCode], LanguageConfig.pwd_empty[LanguageConfig.LangCode], true);
                    return;
                }
                if (txt_supper_old.Password.Length < 6 || txt_supper_new.Password.Length < 6)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.PWDSet[LanguageConfig.LangCode], LanguageConfig.pwd_len[LanguageConfig.LangCode], true);
                    return;
                }
                if (this.txt_supper_old.Password == this.txt_supper_new.Password)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.PWDSet[LanguageConfig.LangCode], LanguageConfig.samePwd[LanguageConfig.LangCode], true);
                    return;
                }
                pp.passwordd_type = 0;
                byte[] old_pwd = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312,txt_supper_old.Password);
                byte[] new_pwd = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, txt_supper_new.Password);

                Array.ConstrainedCopy(old_pwd, 0, pp.old_password, 0, old_pwd.Length > 6 ? 6 : old_pwd.Length);
                Array.ConstrainedCopy(new_pwd, 0, pp.new_password, 0, new_pwd.Length > 6 ? 6 : new_pwd.Length);
                this.txt_supper_old.Password =
                this.txt_supper_new.Password = string.Empty;
            }

            // Serialized with ToBytes and handed to subscribers as the sender.
            byte[] data = pp.ToBytes();
            SetPassword?.Invoke(data, null);
        }

        public void DevManager_SystemSetupCmdEventHandle(Object sender, EventArgs e)
        {
            PackData p = (PackData)sender;
            // Same device filter as the network handler, but without the online check.
            if (!p.IP.ToString().Equals(this.IP.ToString()))
            {
                return;
            }
            system_setup_cmd_payload pack = (system_setup_cmd_payload)p.DataMsg.ToStruct(typeof(system_setup_cmd_payload));
            // Goes through the OffScreenTime setter, which moves the radio selection.
            this.OffScreenTime = pack.lcd_standby_time;
        }


        private void Btn_off_screen_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The constructor checks rad_off_screeen1, so one radio is checked from the start. Its
            // Tag is parsed to the int that is sent.
            RadioButton rad = radioButtons.Find(v => { return v.IsChecked == true; });
            this.OffScreenTime = int.Parse(rad.Tag.ToString());
            // The int is boxed and passed as sender.
            SetOffScreen?.Invoke(OffScreenTime, null);
        }

        private void Btn_lock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each checkbox becomes a byte, 1 or 0, with chk_dyEq feeding lock_comp. reserve is
            // filled with eight zero bytes.
            lock_fun_cmd_payload pp = new lock_fun_cmd_payload()
            {
                lock_comp = Convert.ToByte(this.chk_dyEq.IsChecked.Value ? 1 : 0),
                lock_in_eq = Convert.ToByte(this.chk_in_eq.IsChecked.Value ? 1 : 0),
                lock_mixer = Convert.ToByte(this.chk_mixer.IsChecked.Value ? 1 : 0),
                lock_out_eq = Convert.ToByte(this.chk_out_eq.IsChecked.Value ? 1 : 0),
                lock_xover = Convert.ToByte(this.chk_xover.IsChecked.Value ? 1 : 0),
                crossover_limiter_lock = Convert.ToByte(this.chk_XoverLmt.IsChecked.Value ? 1 : 0),
                reserve = new byte[8]
            };
            byte[] data = pp.ToBytes();
            SetLockState?.Invoke(data, null);
        }

        private void Btn_ip_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reference comparison on sender picks the main (btn_ip) or Dante branch. Every later
            // step reads the matching boxes and tips.
            bool isMonitor = sender == btn_ip;
            if (isMonitor)
            {
                // Checks run in this order: name, address format, address in use, mask, gateway.
                // The first failure shows its tip and returns without sending.
                if (string.IsNullOrEmpty(txt_name.Text))
                {
                    lbl_name_tip.Visibility = Visibility.Visible;
                    return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txt_dante_name.Text))
                {
                    this.lbl_name_dante_tip.Visibility = Visibility.Visible;
                    return;
                }
            }

            IPAddress ip;
            // AddDeviceParameter.IsVaildNetwordAddress decides whether the trimmed text is
            // acceptable and yields the parsed address.
            if (!AddDeviceParameter.IsVaildNetwordAddress(isMonitor?txt_ip.Text.Trim():txt_dante_ip.Text.Trim(), out ip))
            {
                if (isMonitor)
                {
                    this.lbl_ip_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];
                    lbl_ip_tip.Visibility = Visibility.Visible;
                }
                else
                {
                    this.lbl_ip_dante_tip.Content = LanguageConfig.IPFomart[LanguageConfig.LangCode];
                    lbl_ip_dante_tip.Visibility = Visibility.Visible;
                }
                return;
            }
            if (isMonitor)
            {
                if (currIP != null && !currIP.ToString().Equals(ip.ToString()))
                {
                    if (!rad_auto.IsChecked.Value)
                    {
                        //ping当前ip
                        if (IPAddressHelper.Ping(ip.ToString()) || AddDeviceParameter.AddDeviceList.ContainsKey(ip))
                        {
                            this.lbl_ip_tip.Content = LanguageConfig.IPExist[LanguageConfig.LangCode];
                            lbl_ip_tip.Visibility = Visibility.Visible;
                            return;
                        }
                    }
                }
            }
            else
            {
                // The same in-use rule, applied against currIP_dante and the Dante radio.
                if (currIP_dante != null && !currIP_dante.ToString().Equals(ip.ToString()))
                {
                    if (!rad_dante_auto.IsChecked.Value)
                    {
                        //ping当前ip
                        if (IPAddressHelper.Ping(ip.ToString()) || AddDeviceParameter.AddDeviceList.ContainsKey(ip))
                        {
                            this.lbl_ip_dante_tip.Content = LanguageConfig.IPExist[LanguageConfig.LangCode];
                            lbl_ip_dante_tip.Visibility = Visibility.Visible;
                            return;
                        }
                    }
                }
            }

            IPAddress mask;
            // Mask and gateway use the same validator, each with its own tip.
            if (!AddDeviceParameter.IsVaildNetwordAddress(isMonitor ? txt_mask.Text.Trim() : txt_dante_mask.Text.Trim(), out mask))
            {
                if (isMonitor)
                {
                    lbl_mask_tip.Visibility = Visibility.Visible;
                    return;
                }
                this.lbl_mask_dante_tip.Visibility = Visibility.Visible;
                return;
            }
            IPAddress gateway;
            if (!AddDeviceParameter.IsVaildNetwordAddress(isMonitor ? txt_gateway.Text.Trim() : txt_dante_gateway.Text.Trim(), out gateway))
            {
                if (isMonitor)
                {
                    lbl_gateway_tip.Visibility = Visibility.Visible;
                    return;
                }
                this.lbl_gateway_dante_tip.Visibility = Visibility.Visible;
                return;
            }

            // net_type is 0 for main and 1 for Dante, matching the decoding in
            // DevManager_NetworkNameEventHandle. dhcp is 1 when the automatic radio of that
            // section is checked.
            network_setup_cmd_payload pp = new network_setup_cmd_payload(0);
            pp.net_type = (byte)(isMonitor ? 0 : 1);
            pp.dhcp = Convert.ToByte((isMonitor ? rad_auto.IsChecked.Value : rad_dante_auto.IsChecked.Value) ? 1 : 0);

            // Splits the trimmed text again instead of using the parsed IPAddress. Each of the
            // first four dot-separated parts is converted to a byte with Convert.ToByte.
            string[] ip_s = isMonitor ? txt_ip.Text.Trim().Split('.') : txt_dante_ip.Text.Trim().Split('.');
            string[] mask_s = isMonitor? txt_mask.Text.Trim().Split('.'): txt_dante_mask.Text.Trim().Split('.');
            string[] gateway_s = isMonitor ? txt_gateway.Text.Trim().Split('.') : txt_dante_gateway.Text.Trim().Split('.');
            for (int i = 0; i < 4; i++)
            {
                pp.ip[i] = Convert.ToByte(ip_s[i]);
                pp.netmask[i] = Convert.ToByte(mask_s[i]);
                pp.gateway[i] = Convert.ToByte(gateway_s[i]);
            }
            // The name is encoded with the same encoding as the passwords, and only its first 32
            // bytes are copied.
            byte[] dan = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, isMonitor? txt_name.Text: txt_dante_name.Text);
            Array.ConstrainedCopy(dan, 0, pp.dante_device_name, 0, dan.Length > 32 ? 32 : dan.Length);
            
            byte[] data = pp.ToBytes();
            // The tips are hidden, then the packed bytes are raised as the sender.
            HideTip();
            SetIP?.Invoke(data, null);
        }

        /// <summary>
        /// Hides the same eight tips as Txt_TextChanged. It runs on a mode switch and after a
        /// successful IP submit.
        /// </summary>
        private void HideTip() {
            this.lbl_name_dante_tip.Visibility = Visibility.Hidden;
            this.lbl_name_tip.Visibility = Visibility.Hidden;
            this.lbl_gateway_tip.Visibility = Visibility.Hidden;
            this.lbl_gateway_dante_tip.Visibility = Visibility.Hidden;
            this.lbl_ip_tip.Visibility = Visibility.Hidden;
            this.lbl_ip_dante_tip.Visibility = Visibility.Hidden;
            this.lbl_mask_tip.Visibility = Visibility.Hidden;
            this.lbl_mask_dante_tip.Visibility = Visibility.Hidden;
        }

        private void Btn_chnn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Loops over all four channels of the pressed direction, trimming each name to its
            // byte cap before the event is raised.
            Button btn = (Button)sender;
            for (int i = 0; i < 4; i++)
            {
                if (btn == btn_in_chnn)
                {
                    // An empty box ends the loop with a dialog and no event. Channels before it
                    // are already trimmed and stored.
                    if (string.IsNullOrEmpty(AnalogText[i].Text))
                    {
                        MsgBoxHelper.ShowDialog(LanguageConfig.ChnnSet[LanguageConfig.LangCode], LanguageConfig.chnnname_input[LanguageConfig.LangCode], true);
                        return;
                    }
                    //检查字节是否大于14
                    GetValueString(AnalogText[i]);
                    // The box gets the byte-capped value, which is then written into the array
                    // element in place, so the property setter does not run.
                    AnalogText[i].Text = GetValueString(AnalogText[i]);
                    AnalogChnnName[i] = AnalogText[i].Text;
                    continue;
                }

                // Output path, with the same empty check and trim.
                if (string.IsNullOrEmpty(OutputText[i].Text))
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.ChnnSet[LanguageConfig.LangCode], LanguageConfig.chnnname_input[LanguageConfig.LangCode], true);
                    return;
                }
                OutputText[i].Text = GetValueString(OutputText[i]);
                OutputChnnName[i] = OutputText[i].Text;
            }

            if (btn == btn_in_chnn)
            {
                // The whole array is raised as sender, after all four entries are filled.
                SetAnalogChnnName?.Invoke(AnalogChnnName, null);
                return;
            }
            SetOutputChnnName?.Invoke(OutputChnnName, null);
        }
    }

}
