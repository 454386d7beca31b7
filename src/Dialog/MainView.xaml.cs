/*
 * Code-behind for a device window that hosts a set of DSP editor views, routes their events to a
 * shared MainViewModel, and sends files to the device in chunks behind a progress overlay.
 * Assigning MainViewModel wires the view-model events and hands its data objects and device IP to
 * each child view. Device replies arrive through static DevManager events and are filtered by the
 * device IP before use. A transfer starts in ShowProgressBar or ShowPresetProgressBar, which split
 * the data into queued packets; SendUpdataMsg then sends one packet over UDP or USB HID and starts
 * a one-second timer. Each acknowledgement sends the next packet and advances the bar, and
 * initProbar ends the transfer on failure, success, completion or timeout and clears the shared
 * transfer state.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Timer = System.Windows.Forms.Timer;
using Tiger.bas.DspParams;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.HelpParamter;
using WpfApp.NetData;
using static WpfApp.NetData.Protocal;
using WpfApp.USBLib;
using WpfApp.View.SimpleView;
using WpfApp.View.ViewDataModel;

namespace WpfApp.Dialog
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : winbase
    {
        /// <summary>
        /// Counts one-second timer ticks since the last sign of progress. It is reset to 0 by each
        /// ack_flag 0 reply, each backup-rate event and initProbar; once a tick sees it above 5,
        /// the transfer is abandoned.
        /// </summary>
        private int UpdataTimeoutCount;//更新超时计数
        /// <summary>
        /// A Windows Forms timer created in the constructor with a 1000 ms interval. It stays
        /// disabled until StartTimer runs, and initProbar disables it again.
        /// </summary>
        private Timer UpdataTimer;//更新定时器
        /// <summary>
        /// Holds the serialized packets of the current transfer in send order. GetUpdata fills it,
        /// SendUpdataMsg removes one packet per send, and initProbar clears it.
        /// </summary>
        private Queue<byte[]> updataQueue = new Queue<byte[]>();//更新队列
        private ParamteEnum.FileTye FileTye;//文件类型
        public event EventHandler RemoveDevice;
        /// <summary>
        /// Set to true by initProbar and to false when a progress bar is shown. While it is true,
        /// DevManager_FileResponeEventHandle ignores file replies, so late acknowledgements after a
        /// transfer has ended send nothing.
        /// </summary>
        private bool IsUpdataEnd = false;
        /// <summary>
        /// A private copy of the bytes being sent in a non-preset transfer. GetUpdata slices it
        /// into packets, and initProbar sets it to null.
        /// </summary>
        private byte[] SendPackByte;
        /// <summary>
        /// The number of packets expected. It is used as the progress bar maximum and, for
        /// non-preset transfers, as the loop count in GetUpdata.
        /// </summary>
        private int sendCount;
        /// <summary>
        /// Tracks whether the window is at MaxHeight (true) or MinHeight (false). Btn_min flips it.
        /// </summary>
        private bool isMax = true;
        /// <summary>
        /// Created on the first signal-generator click and reused afterwards. The language change
        /// handler and the close handler also act on it when it is not null.
        /// </summary>
        private SignGENView signGEN;
        private View.ViewDataModel.MainViewModel _MainViewModel;
        /// <summary>
        /// Re-entry guard for the communication-failure dialog in MainViewModel_TimeOutOffEvent.
        /// </summary>
        private bool IsShowTipMsg = false;
        /// <summary>
        /// Backing field for ViewIndex. It must be written before SetView runs, because SetView
        /// reads the property, not its argument.
        /// </summary>
        private int _viewIndex;

        public MainView()
        {
            // Events are wired and labels are translated before MainViewModel is assigned, so
            // ChangeLanuage takes its null-model branch here and shows the connect text.
            this.InitializeComponent();
            this.initEventHandle();
            this.ChangeLanuage();
            // The timer is created last and left disabled. It only begins counting once StartTimer
            // is called at the start of a transfer.
            UpdataTimer = new Timer();
            UpdataTimer.Interval = 1000;
            UpdataTimer.Enabled = false;
            UpdataTimer.Tick += UpdataTimer_Tick;
        }

        /// <summary>
        /// 更新计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdataTimer_Tick(object sender, EventArgs e)
        {
            // With a 1000 ms interval, the count goes from 1 to 6 over six ticks without progress.
            // The seventh tick sees 6 > 5 and fails the transfer, so about seven seconds of
            // silence end it. initProbar stops the timer before the failure dialog is shown.
            if (UpdataTimeoutCount > 5)
            {
                this.initProbar();
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.ExecuteFail[LanguageConfig.LangCode], true);
                return;
            }
            UpdataTimeoutCount++;
        }

        /// <summary>
        /// 关闭界面时 恢复全局视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainView_Closed(object sender, EventArgs e)
        {
            // Closes the signal generator window and lets the view model remove its handlers. This
            // runs only on a real close; the close button only hides the window.
            if (signGEN != null)
                signGEN.Close();
            MainViewModel.CancelEventHandle();
        }

        /// <summary>
        /// 初始化事件关联
        /// </summary>
        private void initEventHandle()
        {
            // Each static DevManager and SysConfig event is unsubscribed before it is subscribed.
            // A repeat call therefore still leaves exactly one subscription of this instance's
            // handler.
            this.Closed += MainView_Closed;
            this.PreviewKeyDown += MainView_PreviewKeyDown;
            DevManager.PresetLoadSaveEventHandle -= DevManager_PresetLoadSaveEventHandle;
            DevManager.PresetLoadSaveEventHandle += DevManager_PresetLoadSaveEventHandle;
            DevManager.FileResponeEventHandle -= DevManager_FileResponeEventHandle;
            DevManager.FileResponeEventHandle += DevManager_FileResponeEventHandle;
            DevManager.XoverLmt_Level_EventHandle -= DevManager_XoverLmt_Level_EventHandle;
            DevManager.XoverLmt_Level_EventHandle += DevManager_XoverLmt_Level_EventHandle;
            this.btn_disconnect.PreviewMouseLeftButtonDown += Btn_disconnect_PreviewMouseLeftButtonDown;
            this.btn_min.PreviewMouseLeftButtonDown += Btn_min_PreviewMouseLeftButtonDown;
            this.btn_close.PreviewMouseLeftButtonDown += Btn_close_PreviewMouseLeftButtonDown;
            this.btn_login.PreviewMouseLeftButtonDown += BtnLogin_PreviewMouseLeftButtonDown;
            this.btn_upload.PreviewMouseLeftButtonDown += BtnUpload_PreviewMouseLeftButtonDown;
            this.btn_copy.PreviewMouseLeftButtonDown += BtnCopy_PreviewMouseLeftButtonDown;
            this.btn_export.PreviewMouseLeftButtonDown += BtnExport_PreviewMouseLeftButtonDown;
            this.btn_store.PreviewMouseLeftButtonDown += BtnStore_PreviewMouseLeftButtonDown;
            this.btn_backup.PreviewMouseLeftButtonDown += BtnBackup_PreviewMouseLeftButtonDown;
            this.btn_import.PreviewMouseLeftButtonDown += BtnImport_PreviewMouseLeftButtonDown;
            this.btn_modifyStore.PreviewMouseLeftButtonDown += BtnModifyStore_PreviewMouseLeftButtonDown;
            this.btn_link.PreviewMouseLeftButtonDown += BtnLink_PreviewMouseLeftButtonDown;
            this.btn_resetStore.PreviewMouseLeftButtonDown += Btn_resetStore_PreviewMouseLeftButtonDown;
            this.btn_signGen.PreviewMouseLeftButtonDown += Btn_SignGen_PreviewMouseLeftButtonDown;
            this.btn_upgrade.PreviewMouseLeftButtonDown += Btn_upgrade_PreviewMouseLeftButtonDown;
            // The search button sends true on press and false on release. MouseLeave also sends
            // false, so moving the pointer off the button while it is held still ends the signal.
            this.btn_search.PreviewMouseLeftButtonDown += Btn_search_PreviewMouseLeftButtonDown;
            this.btn_search.PreviewMouseLeftButtonUp += Btn_search_PreviewMouseLeftButtonUp;
            btn_search.MouseLeave += Btn_search_MouseLeave;
            this.copyMode.EventHandler_CopyParameter += EventHandler_CopyParameter;
            this.presetMode.Closed += PresetMode_Closed;
            this.linkMode.Closed += LinkMode_Closed;
            this.linkMode.LinkChnn += LinkMode_LinkChnn;
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;
        }

        private void MainView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Tab as handled in the preview phase stops WPF from moving keyboard focus
            // between controls with Tab.
            if (e.Key == Key.Tab)//键盘上的tab键和其他键传递时，禁止tab得以执行
                e.Handled = true;
        }

        /// <summary>
        /// 语言改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            this.ChangeLanuage();
        }

        /// <summary>
        /// 更改语言
        /// </summary>
        private void ChangeLanuage()
        {
            // The connect button label depends on the model's state. When IsOnline is false, the
            // preset label is rebuilt from CurrPresetID plus one, so ID 0 shows as "P1:" followed
            // by the translated preset word.
            if (MainViewModel != null)
            {
                lbl_connect.Content = MainViewModel.IsOnline ?
                    LanguageConfig.tip_disconn[LanguageConfig.LangCode] : LanguageConfig.tip_conn[LanguageConfig.LangCode];
                if (!MainViewModel.IsOnline)
                    lbl_preset.Content = "P" + (MainViewModel.CurrPresetID + 1).ToString() + ":"
                    + LanguageConfig.Preset[LanguageConfig.LangCode];
            }
            else
            {
                lbl_connect.Content = LanguageConfig.tip_conn[LanguageConfig.LangCode];
            }
            tab_home.Header = LanguageConfig.Home[LanguageConfig.LangCode];
            tab_comp.Header = LanguageConfig.COMP[LanguageConfig.LangCode];
            tab_InDeq.Header = LanguageConfig.dynamicEq[LanguageConfig.LangCode];
            tab_xoverLimiter.Header = LanguageConfig.xoverLimiter[LanguageConfig.LangCode];
            tab_inpeq.Header = LanguageConfig.InEq[LanguageConfig.LangCode];
            tab_outpeq.Header = LanguageConfig.OutEq[LanguageConfig.LangCode];
            tab_setting.Header = LanguageConfig.Setting[LanguageConfig.LangCode];
            tab_xover.Header = LanguageConfig.Xover[LanguageConfig.LangCode];
            tab_about.Header = LanguageConfig.About[LanguageConfig.LangCode];
            tab_signFlow.Header = LanguageConfig.SignalFlow[LanguageConfig.LangCode];
            lbl_search.Content = LanguageConfig.tip_search[LanguageConfig.LangCode];
            lbl_copy.Content = LanguageConfig.tip_copy[LanguageConfig.LangCode];
            lbl_link.Content = LanguageConfig.tip_link[LanguageConfig.LangCode];
            lbl_upload.Content = LanguageConfig.tip_upload[LanguageConfig.LangCode];
            lbl_store.Content = LanguageConfig.tip_store[LanguageConfig.LangCode];
            lbl_import.Content = LanguageConfig.tip_import[LanguageConfig.LangCode];
            lbl_export.Content = LanguageConfig.tip_export[LanguageConfig.LangCode];
            lbl_restore.Content = LanguageConfig.tip_restore[LanguageConfig.LangCode];
            lbl_backup.Content = LanguageConfig.tip_backup[LanguageConfig.LangCode];
            lbl_reset.Content = LanguageConfig.Reset[LanguageConfig.LangCode];
            lbl_signGen.Content = LanguageConfig.signGen[LanguageConfig.LangCode];
            lbl_upgrade.Content = LanguageConfig.tip_upgade[LanguageConfig.LangCode];
            lbl_login.Content = LanguageConfig.tip_login[LanguageConfig.LangCode];
            // After its own labels, each child view is asked to translate itself. The signal
            // generator is included only if it has already been created.
            configView.ChangeLanuage();
            xoverLimiter.ChangeLanuage();
            xoverView.ChangeLanuage();
            inEqView.ChangeLanuage();
            dynaMicEQ.ChangeLanuage();
            compView.ChangeLanuage();
            outEqView.ChangeLanuage();
            setView.ChangeLanuage();
            aboutView.ChangeLanuage();
            copyMode.ChangeLanguage();
            signalFlow.ChangeLanuage();
            if (signGEN != null)
                signGEN.ChangeLanguage();
        }

        /// <summary>
        /// 发送更新消息
        /// </summary>
        private void SendUpdataMsg(msg_cmd_type cmd_type)
        {
            // An empty queue means there is nothing left to send. In that case the method returns
            // without sending and without touching the timer.
            if (updataQueue.Count == 0)
                return;
            byte[] data = updataQueue.Dequeue();
            // The raw packet is wrapped by the view model into a command frame for the given
            // command type, with its length cast to ushort, and only then sent.
            byte[] send_SendData = MainViewModel.GetDataToQueue(cmd_type, data, (ushort)data.Length);
            // The transport follows ConnectFormat: UDP sends to DeviceIP, and any other format
            // writes to the shared USB HID instance.
            if (MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.UDP)
            {
                UDP.UdpSend(MainViewModel.DeviceIP, ref send_SendData, send_SendData.Length);
            }
            else
            {
                USBHID.Instance.WriteUSBHidValue(send_SendData);
            }
            // The timer is started after every send. Because StartTimer does nothing while the
            // timer is already running, the count is not reset here; it is reset only by replies.
            this.StartTimer();
        }

        /// <summary>
        /// 启动定时计数器
        /// </summary>
        private void StartTimer()
        {
            // Checking Enabled first means repeated calls during one transfer leave the running
            // timer and its tick phase as they are.
            if (!UpdataTimer.Enabled)
            {
                //开启计数器
                UpdataTimer.Enabled = true;
                UpdataTimer.Start();
            }
        }

        private void SetPercentage()
        {
            // The bar update is queued to the window's dispatcher rather than run directly, so
            // callers on other threads can still advance the bar.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                pro_loading.Value += 1;
                // The label shows Value / Maximum as a percentage rounded to one decimal. For
                // example, 2 of 3 packets gives 66.7%.
                lbl_rate.Content = (Math.Round(pro_loading.Value / pro_loading.Maximum * 100, 1)).ToString() + "%";
            }));
        }

        /// <summary>
        /// 文件命令响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_FileResponeEventHandle(object sender, EventArgs e)
        {
            // Replies that arrive after initProbar has ended the transfer are dropped here.
            if (this.IsUpdataEnd)
                return;
            PackData data1 = sender as PackData;

            // DevManager events are shared by all windows, so replies from any other device are
            // ignored by comparing the IP strings.
            if (!data1.IP.ToString().Equals(MainViewModel.DeviceIP.ToString()))
                return;
            FileResponeCmdData data = (FileResponeCmdData)Tiger.bas.Core.DataPack.ToStruct(data1.DataMsg, typeof(FileResponeCmdData));
            // ack_flag 0 acknowledges a packet. The handler resets the timeout count, advances the
            // bar by one and sends the next queued packet. It uses the command type that matches
            // the reply's file_type: upgrade, filter, scene or output-channel preset.
            if (data.ack_flag == 0)
            {
                //开始发送
                UpdataTimeoutCount = 0; SetPercentage();
                // An unknown file_type sends nothing. The timer keeps running, so the transfer
                // then ends through the timeout unless another reply arrives.
                switch (data.file_type)
                {
                    case 0://升级文件
                        this.SendUpdataMsg(msg_cmd_type.upgrade_send_cmd);
                        break;
                    case 1://滤波器文件
                        this.SendUpdataMsg(msg_cmd_type.fir_file_send_cmd);
                        break;
                    case 2://场景文件
                        this.SendUpdataMsg(msg_cmd_type.scene_send_cmd);
                        break;
                    case 3://输出通道Preset
                        this.SendUpdataMsg(msg_cmd_type.outputChnn_file_preset_cmd);
                        break;
                    default:
                        break;
                }
            }
            else if (data.ack_flag == 1)
            {
                this.initProbar();
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.ExecuteFail[LanguageConfig.LangCode], true);
            }
            else if (data.ack_flag == 2)
            {
                this.initProbar();
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.ExecuteSucced[LanguageConfig.LangCode], true);
            }
        }

        private void MainViewModel_OutputPresetNameEventHandle(object sender, EventArgs e)
        {
            // Decodes the four channel preset descriptions from the view model as GB2312 text and
            // pushes them to the config view. Each channel's default-name flag is cleared first.
            for (int i = 0; i < 4; i++)
            {
                configView.Default_OutputPresetName[i] = false;
                configView.SetOutpChnnPresetName2(i, AddDeviceParameter.GetEncodingByteToString(
                    AddDeviceParameter.Encoding_gb2312, MainViewModel.channel_preset_fd_payload[i].description));
            }
        }

        private void MainViewModel_BackUpRateEventHandler(object sender, EventArgs e)
        {
            // The view model passes a bool as sender: true means the backup has finished. Each
            // event counts as progress, so the timeout count is reset and the bar moves by one
            // step; on the final event the overlay is closed.
            bool IsEnd = (bool)sender;
            UpdataTimeoutCount = 0;
            this.SetPercentage();
            if (IsEnd)
            {
                this.initProbar();
            }
        }

        /// <summary>
        /// list 场景读取和储存命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_PresetLoadSaveEventHandle(object sender, EventArgs e)
        {
            // Reads scene load and save replies for this window's device only. When sub_cmd is 3,
            // the running progress overlay is closed.
            PackData data1 = sender as PackData; ;
            if (!data1.IP.ToString().Equals(MainViewModel.DeviceIP.ToString()))
                return;
            preset_scene_load_save_cmd_payload data = (preset_scene_load_save_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(data1.DataMsg, typeof(preset_scene_load_save_cmd_payload));
            if (data.sub_cmd == 3)
            {
                //命令完成
                this.initProbar();
            }
        }

        #region 升级/备份
        /// <summary>
        /// 获取更新数据
        /// </summary>
        /// <param name="isPreset">是否为场景模式</param>
        private void GetUpdata(bool isPreset = false)
        {
            // Non-preset mode slices SendPackByte into sendCount packets. Each packet's offset is
            // i times the file_data capacity k. A packet whose end would pass the data length gets
            // only the remainder (length % k); every other packet carries k bytes.
            if (!isPreset)
            {
                for (int i = 0; i < sendCount; i++)
                {
                    var sendMsgStrc = new file_send_cmd_payload(0);
                    int k = sendMsgStrc.file_data.Length;
                    sendMsgStrc.file_size = SendPackByte.Length;
                    // Offsets count from the start of the whole file, and file_size is the total
                    // length, so each packet states where its bytes belong. For example, if
                    // file_data held 47 bytes, a 100-byte file would go out as three packets at
                    // offsets 0, 47 and 94, carrying 47, 47 and 6 bytes.
                    sendMsgStrc.file_position = i * k;
                    sendMsgStrc.ack_flag = 0;
                    int length = 0;
                    if ((i + 1) * k > SendPackByte.Length)
                    {
                        length = SendPackByte.Length % k;
                        // valid_data_len is a byte, so the chunk length must fit in 0 to 255 to be
                        // reported unchanged.
                        sendMsgStrc.valid_data_len = (byte)length;
                        Array.ConstrainedCopy(SendPackByte, i * k, sendMsgStrc.file_data, 0, length);
                    }
                    else
                    {
                        sendMsgStrc.valid_data_len = (byte)k;
                        Array.ConstrainedCopy(SendPackByte, i * k, sendMsgStrc.file_data, 0, k);
                    }
                    byte[] buffer = Tiger.bas.Core.DataPack.ToBytes(sendMsgStrc);
                    updataQueue.Enqueue(buffer);
                }
            }
            else
            {
                // Preset mode serializes each audio_db_t in turn and slices it the same way.
                // file_size is the configured PresetSize, and offsets restart at 0 for every
                // preset.
                for (int t = 0; t < audio_Db_s.Count; t++)
                {
                    var sendMsgStrc = new file_send_cmd_payload(0);
                    int k = sendMsgStrc.file_data.Length;
                    sendMsgStrc.file_size = MainViewModel.PresetSize;
                    sendMsgStrc.ack_flag = 0;
                    byte[] preset = Tiger.bas.Core.DataPack.ToBytes(audio_Db_s[t]);
                    // The packet count per preset is a ceiling division of the serialized length
                    // by 47. For example, 100 bytes gives 2 whole packets plus a remainder of 6,
                    // so 3 packets.
                    var j = preset.Length % 47;
                    var c = preset.Length / 47;
                    if (j > 0)
                        c += 1;
                    for (int i = 0; i < c; i++)
                    {
                        sendMsgStrc.file_position = i * k;
                        int length = 0;
                        if ((i + 1) * k > preset.Length)
                        {
                            // On the last preset, the packet that takes the shorter remainder
                            // branch is marked with ack_flag 2. All other packets keep ack_flag 0.
                            if (t == audio_Db_s.Count - 1)
                                sendMsgStrc.ack_flag = 2;
                            length = preset.Length % k;
                            sendMsgStrc.valid_data_len = (byte)length;
                            Array.ConstrainedCopy(preset, i * k, sendMsgStrc.file_data, 0, length);
                        }
                        else
                        {
                            sendMsgStrc.valid_data_len = (byte)k;
                            Array.ConstrainedCopy(preset, i * k, sendMsgStrc.file_data, 0, k);
                        }
                        // The same payload struct is reused for every packet of a preset, so each
                        // field that changes is set again before the struct is serialized and
                        // queued.
                        byte[] buffer = Tiger.bas.Core.DataPack.ToBytes(sendMsgStrc);
                        updataQueue.Enqueue(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// The presets of the current preset transfer. ShowPresetProgressBar sets them, and
        /// GetUpdata(true) reads them.
        /// </summary>
        private List<audio_db_t> audio_Db_s { get; set; }

        /// <summary>
        /// 隐藏进度条
        /// </summary>
        private void initProbar()
        {
            // Ends any transfer. It marks the transfer finished so late replies are ignored, stops
            // and resets the timeout, drops unsent packets and clears the send buffer. It also
            // resets the bar and label to zero and hides the overlay. Every success, failure,
            // completion and timeout path calls it.
            this.IsUpdataEnd = true;
            this.UpdataTimer.Enabled = false;
            this.UpdataTimer.Stop();
            this.UpdataTimeoutCount = 0;
            this.updataQueue.Clear();
            pro_loading.Value = 0;
            this.sendCount = 0;
            this.SendPackByte = null;
            this.grid_loading.Visibility = Visibility.Hidden;
            this.lbl_rate.Content = "0%";
        }
        #endregion

        #region 升级相关事件
        /// <summary>
        /// 系统升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_upgrade_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // An upgrade needs the model to report IsOnline; otherwise a prompt is shown and
                // no file dialog opens.
                if (!MainViewModel.IsOnline)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.onecheck[LanguageConfig.LangCode], true);
                    return;
                }
                Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                ofd.Filter = "(.bin)|*.bin";
                // The whole selected .bin file is read into memory before anything is sent.
                if (ofd.ShowDialog() == true)
                {
                    FileStream fileStream = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read);
                    byte[] bytes = new byte[fileStream.Length];
                    fileStream.Read(bytes, 0, bytes.Length);
                    fileStream.Close();
                    fileStream.Dispose();
                    // IsOnline is checked again after the file dialog closes, so no transfer
                    // starts if the state changed while the dialog was open. The first packet is
                    // sent straight away, and later packets follow the device's acknowledgements.
                    if (MainViewModel.IsOnline)
                    {
                        this.ShowProgressBar(ParamteEnum.FileTye.Upgrade, bytes);
                        this.SendUpdataMsg(msg_cmd_type.upgrade_send_cmd);
                    }
                }
            }
            catch
            {
                // Any exception in reading or starting the upgrade only hides the overlay. No
                // error message is shown.
                this.grid_loading.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region 查找设备命令
        /// <summary>
        /// 查找设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_search_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handled is set on press so the button does not take the press itself; the release
            // and leave handlers still send false.
            MainViewModel.SearchConfirmDevice(true);
            e.Handled = true;
        }

        private void Btn_search_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MainViewModel.SearchConfirmDevice(false);
        }

        private void Btn_search_MouseLeave(object sender, MouseEventArgs e)
        {
            MainViewModel.SearchConfirmDevice(false);
        }

        private void PresetMode_LoadingPreset(object sender, EventArgs e)
        {
            // The preset panel passes its list of presets as the event sender.
            this.SetPresetProgressBar((List<audio_db_t>)sender);
        }

        private void SetPresetProgressBar(List<audio_db_t> list)
        {
            // Preset loading sends only while IsOnline is true. It uses the scene_send_cmd
            // command, and each later packet follows a file_type 2 acknowledgement.
            if (MainViewModel.IsOnline)
            {
                this.ShowPresetProgressBar(ParamteEnum.FileTye.Preset, list);
                this.SendUpdataMsg(msg_cmd_type.scene_send_cmd);
            }
        }

        private void ShowPresetProgressBar(ParamteEnum.FileTye fileTye, List<audio_db_t> audio_db_ts)
        {
            // Clears the ended flag so replies are handled again, and stores the presets for
            // GetUpdata.
            IsUpdataEnd = false;
            this.FileTye = fileTye;
            this.audio_Db_s = audio_db_ts;
            this.lbl_load_Tip.Content = LanguageConfig.loading[LanguageConfig.LangCode];
            // The bar maximum is the per-preset packet count times the number of presets. For
            // example, a PresetSize of 470 gives 470 / 47 = 10 with no remainder, so two presets
            // give 20 steps.
            int a = MainViewModel.PresetSize % 47;
            int c = MainViewModel.PresetSize / 47;
            this.sendCount = (a > 0 ? c + 1 : c) * audio_db_ts.Count;
            this.pro_loading.Maximum = sendCount;
            this.grid_loading.Visibility = Visibility.Visible;
            this.lbl_rate.Visibility = Visibility.Visible;
            this.pro_loading.IsIndeterminate = false;
            // The packets are queued here, before the caller sends the first one.
            this.GetUpdata(true);
        }
        private void XoverView_DownLoadChnnPreset(object sender, EventArgs e)
        {
            // Builds a four-byte channel mask in which 1 marks each channel to receive the preset.
            // If the selected channel is linked, every linked output is marked. For example, links
            // [true, false, true, false] with channel 2 selected give [1, 0, 1, 0]; an unlinked
            // channel 1 gives [0, 1, 0, 0].
            byte[] chnn = new byte[4];
            if (MainViewModel.LinkParameter.outputLink[configView.ChnnPresetIndex])
            {
                for (int i = 0; i < MainViewModel.LinkParameter.outputLink.Count; i++)
                {
                    if (MainViewModel.LinkParameter.outputLink[i])
                        chnn[i] = 0x01;
                }
            }
            else
            {
                chnn[configView.ChnnPresetIndex] = 0x01;
            }

            // The preset file bytes arrive as the event sender.
            byte[] bytes = (byte[])sender;
            LoadChannelPreset(bytes, chnn, configView.ChnnPresetName);
        }

        /// <summary>
        /// Applies an output-channel preset to every channel marked 1 in chnn. It updates the
        /// stored name payloads, then applies the bytes in the view model with IsFileSend raised
        /// only for that call. If IsOnline is true, it also starts a chunked send of the same
        /// bytes.
        /// </summary>
        public void LoadChannelPreset(byte[] bytes, byte[] chnn, string outpChnnPresetName)
        {
            configView.ChnnPresetName = outpChnnPresetName;
            configView.SetOutpChnnPresetName(chnn);
            for (int i = 0; i < chnn.Length; i++)
            {
                if (chnn[i] == 1)
                    MainViewModel.channel_preset_fd_payload[i] = MainViewModel.GetChannel_preset_fd(i, outpChnnPresetName);
            }
            MainViewModel.IsFileSend = true;
            MainViewModel.SetOutputChnnPreset(bytes, chnn);
            MainViewModel.IsFileSend = false;
            if (MainViewModel.IsOnline)
            {

                this.ShowProgressBar(ParamteEnum.FileTye.ChnnPreset, bytes);
                this.SendUpdataMsg(msg_cmd_type.outputChnn_file_preset_cmd);
            }

        }

        /// <summary>
        /// 下载滤波器文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XoverView_LoadXoverFir(object sender, EventArgs e)
        {
            byte[] bytes = (byte[])sender;
            // The downloaded bytes are parsed as a filter file payload. Its data, description and
            // tap count are then stored per channel, along with the name and tap text shown in the
            // crossover view.
            fir_file_cmd_payload fir_file_cmdpayload = (fir_file_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(bytes, typeof(fir_file_cmd_payload));
            // When the current crossover channel is linked, every other linked channel among the
            // first four receives the same filter before the current channel does.
            if (MainViewModel.LinkParameter != null && MainViewModel.LinkParameter.outputLink[MainViewModel.CurrXoverChnIndex])
            {
                for (int i = 0; i < 4; i++)
                {
                    if (MainViewModel.LinkParameter.outputLink[i] && i != MainViewModel.CurrXoverChnIndex)
                    {
                        MainViewModel.fir_file_cmd[i].fir_data = fir_file_cmdpayload.fir_data;
                        MainViewModel.fir_file_cmd[i].description = fir_file_cmdpayload.description;
                        MainViewModel.fir_file_cmd[i].Taps = fir_file_cmdpayload.Taps;
                        xoverView.FirFileNameList[i] = xoverView.FirFileName;
                        xoverView.FirFileTapsList[i] = fir_file_cmdpayload.Taps.ToString();
                    }
                }
            }
            MainViewModel.fir_file_cmd[MainViewModel.CurrXoverChnIndex].fir_data = fir_file_cmdpayload.fir_data;
            MainViewModel.fir_file_cmd[MainViewModel.CurrXoverChnIndex].description = fir_file_cmdpayload.description;
            MainViewModel.fir_file_cmd[MainViewModel.CurrXoverChnIndex].Taps = fir_file_cmdpayload.Taps;
            xoverView.FirFileNameList[MainViewModel.CurrXoverChnIndex] = xoverView.FirFileName;
            xoverView.FirFileTapsList[MainViewModel.CurrXoverChnIndex] = fir_file_cmdpayload.Taps.ToString();
            // The raw file bytes, not the parsed payload, are what is sent when IsOnline is true.
            // Each later packet follows a file_type 1 acknowledgement.
            if (MainViewModel.IsOnline)
            {
                this.ShowProgressBar(ParamteEnum.FileTye.Fir, bytes);
                this.SendUpdataMsg(msg_cmd_type.fir_file_send_cmd);
            }
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        /// <param name="bytes"></param>
        private void ShowProgressBar(ParamteEnum.FileTye fileTye, byte[] bytes)
        {
            // Starts a non-preset transfer. It clears the ended flag, copies the data so later
            // changes to the caller's array have no effect, and sets sendCount to the data length
            // divided by 47, rounded up. For example, 100 bytes gives 3 packets.
            IsUpdataEnd = false;
            this.FileTye = fileTye;
            this.SendPackByte = new byte[bytes.Length];
            Array.ConstrainedCopy(bytes, 0, this.SendPackByte, 0, bytes.Length);
            this.sendCount = this.SendPackByte.Length / 47;
            if (this.SendPackByte.Length % 47 > 0)
            {
                sendCount += 1;
            }
            // Only the overlay caption depends on the file type here. Loading, channel preset,
            // preset, filter and any other type all show the loading text.
            switch (this.FileTye)
            {
                case ParamteEnum.FileTye.Upgrade:
                    this.lbl_load_Tip.Content = LanguageConfig.upgrading[LanguageConfig.LangCode];
                    break;
                case ParamteEnum.FileTye.UpLoad:
                    this.lbl_load_Tip.Content = LanguageConfig.uploading[LanguageConfig.LangCode];
                    break;
                case ParamteEnum.FileTye.Save:
                    this.lbl_load_Tip.Content = LanguageConfig.saving[LanguageConfig.LangCode];
                    break;
                case ParamteEnum.FileTye.Loading:
                case ParamteEnum.FileTye.ChnnPreset:
                case ParamteEnum.FileTye.Preset:
                case ParamteEnum.FileTye.Fir:
                default:
                    this.lbl_load_Tip.Content = LanguageConfig.loading[LanguageConfig.LangCode];
                    break;
            }
            this.pro_loading.Maximum = sendCount;
            this.grid_loading.Visibility = Visibility.Visible;
            // Save and UpLoad show an indeterminate bar with no percentage and queue no packets.
            // Their progress comes from the view model's backup events instead of
            // acknowledgements.
            if (this.FileTye == ParamteEnum.FileTye.Save || this.FileTye == ParamteEnum.FileTye.UpLoad)
            {
                this.lbl_rate.Visibility = Visibility.Hidden;
                this.pro_loading.IsIndeterminate = true;
            }
            else
            {
                this.lbl_rate.Visibility = Visibility.Visible;
                this.pro_loading.IsIndeterminate = false;
                // All other types show a determinate bar and queue their packets here.
                this.GetUpdata(false);
            }
        }
        #endregion

        #region 恢复出厂值命令
        /// <summary>
        /// 重置设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_resetStore_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing is reset unless the confirmation dialog returns true.
            if (MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.isResetFactory[LanguageConfig.LangCode], true))
            {
                // Channel names are reset only when both name arrays already exist. The four
                // default names are the translated prefix plus the fixed input or output suffix.
                // When IsOnline is true, language index 1 is used instead of the current language.
                if (MainViewModel.AnalogChnnName != null && MainViewModel.OutputChnnName != null)
                {
                    string[] inchnname = new string[4];
                    string[] outchnname = new string[4];
                    for (int i = 0; i < 4; i++)
                    {
                        if (!MainViewModel.IsOnline)
                        {
                            inchnname[i] = LanguageConfig.Analog[LanguageConfig.LangCode] + AddDeviceParameter.InputName[i];
                            outchnname[i] = LanguageConfig.Output[LanguageConfig.LangCode] + AddDeviceParameter.OutputName[i];
                        }
                        else
                        {
                            inchnname[i] = LanguageConfig.Analog[1] + AddDeviceParameter.InputName[i];
                            outchnname[i] = LanguageConfig.Output[1] + AddDeviceParameter.OutputName[i];
                        }
                    }
                    MainViewModel.AnalogChnnName = inchnname;
                    MainViewModel.OutputChnnName = outchnname;
                }
                // After restoring the device defaults and the factory channel presets, the preset
                // label shows either a fixed factory caption or the numbered local preset,
                // depending on IsOnline.
                MainViewModel.RestoreDevice(true);
                configView.ResetFactoryChnnPreset();
                if (MainViewModel.IsOnline)
                    lbl_preset.Content = "FACTORY PRESET";
                else
                    lbl_preset.Content = "P" + (MainViewModel.CurrPresetID + 1).ToString() + ":" + LanguageConfig.Preset[LanguageConfig.LangCode];
                // The current lock payload is re-applied through the same handler the view model
                // raises, so tab access matches the lock state again.
                this.MainViewModel_LockFunction(MainViewModel.lock_Fun_Cmd_Payload, null);
                // When IsOnline is false, every tab except the dynamic-EQ tab is enabled
                // explicitly and the mixer is unlocked, after the lock handler has run.
                if (!MainViewModel.IsOnline)
                {
                    tab_comp.IsEnabled = true;
                    tab_inpeq.IsEnabled = true;
                    tab_xover.IsEnabled = true;
                    tab_outpeq.IsEnabled = true;
                    tab_setting.IsEnabled = true;
                    tab_xoverLimiter.IsEnabled = true;
                    tab_InDeq.IsEnabled = true;
                    configView.SetMixerLockState(true);
                }
            }
        }
        #endregion

        #region 信号发生器
        private void Btn_SignGen_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The generator window is built once, from the shared SignGenData and a caption of
            // either the device IP or "USB". Later clicks show the same instance, and it is
            // brought to the top each time.
            if (signGEN == null)
            {
                signGEN = new SignGENView(MainViewModel.SignGenData,MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.UDP? MainViewModel.DeviceIP.ToString():"USB");
                signGEN.Owner = Application.Current.MainWindow;
                signGEN.Show();
            }
            else
            {
                signGEN.Show();
            }
            signGEN.Topmost = true;
        }

        private void SignGenData_ValueChanged(object sender, EventArgs e)
        {
            // The generator label turns light green while SignGenData.Bypass is true and white
            // otherwise. An open generator window also reloads its values.
            if (MainViewModel.SignGenData.Bypass)
                lbl_signGen.Foreground = Brushes.LightGreen;
            else
                lbl_signGen.Foreground = Brushes.White;
            if (signGEN != null)
                signGEN.InitParamter();
        }

        #endregion

        #region 关联界面相关事件

        /// <summary>
        /// 发送关联通道命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LinkMode_LinkChnn(object sender, EventArgs e)
        {
            // The link panel only signals the change; the view model sends the link command.
            MainViewModel.LinkChnnChanged();
        }

        private void LinkMode_Closed(object sender, EventArgs e)
        {
            // Closing the link panel returns to the main view (index 0).
            this.ViewIndex = 0;
        }
        #endregion

        #region 预设界面相关事件

        private void PresetMode_UpLoadOrSavePreset(object sender, EventArgs e)
        {
            // The panel passes the FileTye as the event sender. Because Save and UpLoad queue no
            // packets, the bar is sized from a zero buffer of one PresetSize, and the timeout is
            // started here by hand.
            ParamteEnum.FileTye FileTye = (ParamteEnum.FileTye)sender;
            ShowProgressBar(FileTye, new byte[MainViewModel.PresetSize]);
            StartTimer();
        }

        private void PresetMode_StorePreset(object sender, EventArgs e)
        {
            // The sender is the list of preset ids to store. The bar is sized from a zero buffer
            // of count × PresetSize bytes, which is 47-byte steps rounded up. For example, two
            // presets of 470 bytes give 20 steps. The view model then starts the store, and
            // StartTimer begins the timeout.
            this.ShowProgressBar(ParamteEnum.FileTye.Loading, new byte[((List<int>)sender).Count * MainViewModel.PresetSize]);
            MainViewModel.StorePreset((List<int>)sender);
            this.StartTimer();
        }

        private void PresetMode_Closed(object sender, EventArgs e)
        {
            // Closing the preset panel returns to the main view (index 0).
            this.ViewIndex = 0;
        }
        #endregion

        #region 鼠标按下相关事件

        private void BtnCopy_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ViewIndex 1 shows the copy panel.
            this.ViewIndex = 1;
        }

        /// <summary>
        /// 备份
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnBackup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Backup, store, modify-store and upload all open the same preset panel (ViewIndex 2).
            // Only its PresetType differs.
            this.presetMode.PresetType = ParamteEnum.PresetControlType.Backup;
            this.ViewIndex = 2;
        }

        /// <summary>
        /// 存储
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnStore_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.presetMode.PresetType = ParamteEnum.PresetControlType.Store;
            this.ViewIndex = 2;
        }

        /// <summary>
        /// 修改及存储
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnModifyStore_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.presetMode.PresetType = ParamteEnum.PresetControlType.ModifyStore;
            this.ViewIndex = 2;
        }

        /// <summary>
        /// 上传预设
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUpload_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            presetMode.PresetType = ParamteEnum.PresetControlType.Upload;
            ViewIndex = 2;
        }

        private void BtnLink_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ViewIndex 3 shows the link panel.
            this.ViewIndex = 3;
        }

        /// <summary>
        /// 导入场景
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnImport_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Imports a single preset from a .d4 file into the model, then sends it to the device
            // when IsOnline is true.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "(.d4)|*.d4";
            if (ofd.ShowDialog() == true)
            {
                FileStream fileStream = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read);
                byte[] presetData = new byte[fileStream.Length];
                fileStream.Read(presetData, 0, presetData.Length);
                fileStream.Close();
                fileStream.Dispose();
                // Integer division rejects only files of at least twice PresetSize. For example,
                // with a PresetSize of 1000, a 1999-byte file passes and a 2000-byte file is
                // refused.
                if (presetData.Length / MainViewModel.PresetSize > 1)
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.presetFileWrong[LanguageConfig.LangCode], true);
                    return;
                }
                audio_db_t audio_Db = (audio_db_t)Tiger.bas.Core.DataPack.ToStruct(presetData, typeof(audio_db_t));
                // The imported preset gets scene_id 255. SetGlobalPresetName treats 0xFF as having
                // no number and shows the name without a "P" prefix.
                audio_Db.preset_scene_name_cmd_payload.scene_id = Convert.ToByte(255);
                string filestr = ofd.SafeFileName;
                // The preset name is the file name up to its first dot, so "Show.v2.d4" becomes
                // "Show". It is encoded as GB2312 into a new 32-byte field and cut off at 32
                // bytes.
                int kk = filestr.IndexOf('.');
                string str_name = filestr.Substring(0, kk);
                byte[] aaa = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, str_name);
                audio_Db.preset_scene_name_cmd_payload.preset_scene_name = new byte[32];
                Array.ConstrainedCopy(aaa, 0, audio_Db.preset_scene_name_cmd_payload.preset_scene_name, 0, aaa.Length > 32 ? 32 : aaa.Length);
                // IsFileSend is raised only while the imported preset is applied to the model, the
                // same way LoadChannelPreset brackets SetOutputChnnPreset.
                MainViewModel.IsFileSend = true;
                MainViewModel.SetPresetParameter(audio_Db);
                MainViewModel.IsFileSend = false;
                List<audio_db_t> audio_Db_s = new List<audio_db_t>();
                audio_Db_s.Add(audio_Db);

                // The preset is wrapped in a one-item list so it can use the same chunked preset
                // send as the preset panel.
                this.SetPresetProgressBar(audio_Db_s);
            }
        }

        /// <summary>
        /// 导出场景
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "(.d4)|*.d4";
            if (sfd.ShowDialog() == true)
            {
                byte[] inpmode = new byte[4 * 14];
                byte[] outlabe = new byte[4 * 14];
                // The exported file is exactly PresetSize bytes.
                byte[] scene_content = new byte[MainViewModel.PresetSize];
                for (int i = 0; i < 4; i++)
                {
                    byte[] outlavle = AddDeviceParameter.GetEncodingStringToByte(
                        AddDeviceParameter.Encoding_gb2312, this.configView.outlabels[i].Content.ToString());
                    byte[] inputmode = AddDeviceParameter.GetEncodingStringToByte(
                        AddDeviceParameter.Encoding_gb2312, Convert.ToString(this.configView.inpModeList[i].Content));
                    Array.ConstrainedCopy(inputmode, 0, inpmode, i * 14, inputmode.Length > 14 ? 14 : inputmode.Length);
                    Array.ConstrainedCopy(outlavle, 0, outlabe, i * 14, outlavle.Length > 14 ? 14 : outlavle.Length);
                }
                // When IsOnline is false, the preset is built from the model's current parameters
                // and written to the chosen path, replacing any existing file.
                if (!MainViewModel.IsOnline)
                {
                    MainViewModel.GetPresetParameter();
                    Array.ConstrainedCopy(MainViewModel.GetPresetModeByte(), 0, scene_content, 0, MainViewModel.PresetSize);
                    string fileName = sfd.FileName;
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                    FileStream fileStream = new FileStream(fileName, FileMode.Create);
                    fileStream.Write(scene_content, 0, scene_content.Length);
                    fileStream.Dispose();
                }
                else
                {
                    // When IsOnline is true, the path goes to the view model through StorePath,
                    // and the store flow runs with the single id 0xFF behind a loading overlay.
                    MainViewModel.StorePath = sfd.FileName;
                    List<int> ps = new List<int>();
                    ps.Add(0xFF);
                    this.PresetMode_StorePreset(ps, null);
                }
            }
        }
        #endregion

        #region 复制界面相关事件
        private void EventHandler_CopyParameter(object sender, EventArgs e)
        {
            // Any result from the copy panel returns to the main view first. A null sender means
            // nothing is copied.
            this.ViewIndex = 0;
            if (sender == null)
                return;
            MainViewModel.CopyParameter((CopyParameter)sender);
        }

        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The window is only hidden, so the Closed handler does not run and the window and its
            // state remain for reuse.
            this.Hide();
        }
        #endregion

        #region 断开连接/登录界面相关事件

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_disconnect_PreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            // For USB, the device address is recorded in DevManager first. If no HID connection
            // exists, the device list is rebuilt and each device is tried until one opens. This
            // happens only when no writable handle is held yet.
            if (MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB)
            {
                DevManager.USB_IP = MainViewModel.DeviceIP;
                if (!USBHID.Instance.IsConnect)
                {
                    if (DevManager.devString != null)
                    {
                        DevManager.devString.Clear();
                    }
                    DevManager.devString = USBHID.Instance.GetDeviceList();
                    if (DevManager.devString.Count > 0)
                    {
                        if (USBHID.Instance.hidDevice == null || !USBHID.Instance.hidDevice.CanWrite)
                        {
                            for (int i = 0; i < DevManager.devString.Count; i++)
                            {
                                //防止还未查找到usb设备，就可以点击disconnect或者login方法。
                                if (USBHID.Instance.OpenUSBHid(DevManager.devString[i]))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // When IsOnline is true, the button disconnects after confirmation. Otherwise it logs
            // in at once with a fixed password string instead of asking for one.
            if (MainViewModel.IsOnline)
            {
                bool sss = MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.isDisconnect[LanguageConfig.LangCode], true);
                if (sss)
                    MainViewModel.DisconnectDevice();
            }
            else
            {
                MainViewModel.LoginDevice("000000", MainViewModel.ConnectFormat);
            }
        }
        #endregion

        #region 窗体控制按钮相关事件

        private void Btn_min_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click switches between the full and reduced height and swaps the button style
            // to match, using the MinButton and MaxButton resources.
            if (isMax)
                isMax = false;
            else
                isMax = true;
            btn_min.Style = isMax ? Application.Current.Resources["MinButton"] as Style : Application.Current.Resources["MaxButton"] as Style;
            Height = (isMax ? MaxHeight : MinHeight);
        }

        #endregion

        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The window can be dragged by this border only while the left button is held.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        #region 登录界面区域操作事件

        /// <summary>
        /// 登录设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLogin_PreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            string password = string.Empty;
            // The password dialog returns false on cancel, and then nothing happens. On success, a
            // USB connection is prepared the same way as in the disconnect handler before the
            // login is sent.
            bool result = MsgBoxHelper.GetPasswordViewResult(ParamteEnum.passwordType.Login, MainViewModel.ConnectFormat, out password, MainViewModel.IsOnline);
            if (result)
            {
                if (MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB)
                {
                    DevManager.USB_IP = MainViewModel.DeviceIP;
                    if (!USBHID.Instance.IsConnect)
                    {
                        if (DevManager.devString != null)
                        {
                            DevManager.devString.Clear();
                        }
                        DevManager.devString = USBHID.Instance.GetDeviceList();
                        if (DevManager.devString.Count > 0)
                        {
                            if (USBHID.Instance.hidDevice == null || !USBHID.Instance.hidDevice.CanWrite)
                            {
                                for (int i = 0; i < DevManager.devString.Count; i++)
                                {
                                    //防止还未查找到usb设备，就可以点击disconnect或者login方法。
                                    if (USBHID.Instance.OpenUSBHid(DevManager.devString[i]))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                MainViewModel.LoginDevice(password, MainViewModel.ConnectFormat);
            }
        }
        #endregion
        /// <summary>
        /// 主页标题数据模型
        /// </summary>
        public MainViewModel MainViewModel
        {
            get { return _MainViewModel; }
            set
            {
                // Assigning a non-null model immediately updates the connection checkbox and wires
                // every view to it. Assigning null only stores null.
                _MainViewModel = value;
                if (value != null)
                {
                    chk_connect_format.IsChecked = MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB;
                    this.UpdataParameter();
                }
            }
        }

        private void UpdataParameter()
        {
            // Each view-model event is unsubscribed before it is subscribed, so assigning the same
            // model again does not double any handler.
            MainViewModel.SignGenData.ValueChanged -= SignGenData_ValueChanged;
            MainViewModel.SignGenData.ValueChanged += SignGenData_ValueChanged;
            MainViewModel.OutputPresetNameEventHandle -= MainViewModel_OutputPresetNameEventHandle;
            MainViewModel.OutputPresetNameEventHandle += MainViewModel_OutputPresetNameEventHandle;
            MainViewModel.BackUpRateEventHandler -= MainViewModel_BackUpRateEventHandler;
            MainViewModel.BackUpRateEventHandler += MainViewModel_BackUpRateEventHandler;
            MainViewModel.AnalogChnnName_Changed -= AnalogChnnName_Changed;
            MainViewModel.OutputChnnName_Changed -= OutputChnnName_Changed;
            MainViewModel.AnalogChnnName_Changed += AnalogChnnName_Changed;
            MainViewModel.OutputChnnName_Changed += OutputChnnName_Changed;
            MainViewModel.LoginPermission -= MainViewModel_LoginPermission;
            MainViewModel.LoginPermission += MainViewModel_LoginPermission;
            MainViewModel.PropertyChanged -= MainViewModel_PropertyChanged;
            MainViewModel.PropertyChanged += MainViewModel_PropertyChanged;
            MainViewModel.LockFunction -= MainViewModel_LockFunction;
            MainViewModel.LockFunction += MainViewModel_LockFunction;
            MainViewModel.LinkHandle -= MainViewModel_LinkHandle;
            MainViewModel.LinkHandle += MainViewModel_LinkHandle;
            MainViewModel.SetFIRView -= MainViewModel_SetFIRView;
            MainViewModel.SetFIRView += MainViewModel_SetFIRView;
            MainViewModel.PresetNameEvent -= MainViewModel_PresetNameEvent;
            MainViewModel.PresetNameEvent += MainViewModel_PresetNameEvent;
            MainViewModel.PresetLoadSaveEvent -= MainViewModel_PresetLoadSaveEvent;
            MainViewModel.PresetLoadSaveEvent += MainViewModel_PresetLoadSaveEvent;
            MainViewModel.NetworkNameEvent -= MainViewModel_NetworkNameEvent;
            MainViewModel.NetworkNameEvent += MainViewModel_NetworkNameEvent;
            MainViewModel.SystemSetupCmdEvent -= MainViewModel_SystemSetupCmdEvent;
            MainViewModel.SystemSetupCmdEvent += MainViewModel_SystemSetupCmdEvent;
            MainViewModel.FirFileEvent -= MainViewModel_FirFileEvent;
            MainViewModel.FirFileEvent += MainViewModel_FirFileEvent;
            MainViewModel.TimeOutOffEvent -= MainViewModel_TimeOutOffEvent;
            MainViewModel.TimeOutOffEvent += MainViewModel_TimeOutOffEvent;
            // The title is the device name followed by the IP for UDP, or "USB" otherwise. It is
            // written to both the label and the window Title.
            this.lbl_title.Content = Title = MainViewModel.DeviceName + "-"
                + (MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.UDP ? MainViewModel.DeviceIP.ToString() : "USB");
            // After the title, the preset label and every child view are given the model's data
            // objects, link settings and device IP.
            SetGlobalPresetName();
            SetConfigView();
            SetInEqView();
            SetcompView();
            SetDeqView();
            SetxoverView();
            SetXoverLimt();
            SetOutEqView();
            this.SetPresetModeView();
            this.SetLinkView();
            this.SetSetView();
            aboutView.IP = MainViewModel.DeviceIP;
        }
        /// <summary>
        /// 超时检测事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainViewModel_TimeOutOffEvent(object sender, EventArgs e)
        {
            // Only one communication-failure dialog is shown at a time. The flag is cleared only
            // after ShowDialog returns, so failures reported while it is open are dropped. The
            // dynamic-EQ timer is stopped before the dialog appears.
            if (IsShowTipMsg)
                return;
            dynaMicEQ.StopTimer();
            IsShowTipMsg = true;
            MsgBoxHelper.ShowDialog(LanguageConfig.CommunicationFailure[LanguageConfig.LangCode],
                LanguageConfig.FailureMsg[LanguageConfig.LangCode]+"("+(MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.UDP ?
                MainViewModel.DeviceIP.ToString() : "USB")+")", false);
            IsShowTipMsg = false;
        }

        private void MainViewModel_FirFileEvent(object sender, EventArgs e)
        {
            // The next handlers forward the model's device events to the child views that own
            // them, passing the sender on and null as the event arguments.
            xoverView.DevManager_FirFileEventHandle(sender, null);
        }

        private void MainViewModel_SystemSetupCmdEvent(object sender, EventArgs e)
        {
            setView.DevManager_SystemSetupCmdEventHandle(sender, null);
        }

        private void MainViewModel_NetworkNameEvent(object sender, EventArgs e)
        {
            this.aboutView.DevManager_NetworkNameEventHandle(sender, null);
            this.setView.DevManager_NetworkNameEventHandle(sender, null);
        }

        private void MainViewModel_PresetLoadSaveEvent(object sender, EventArgs e)
        {
            this.presetMode.DevManager_PresetLoadSaveEventHandle(sender, null);
        }

        private void MainViewModel_PresetNameEvent(object sender, EventArgs e)
        {
            this.presetMode.DevManager_PresetNameEventHandle(sender, null);
        }

        private void DevManager_XoverLmt_Level_EventHandle(object sender, EventArgs e)
        {
            // The level update is queued to the window's dispatcher. The packet is checked for
            // this device's IP and for IsOnline only when the queued update runs.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                PackData data1 = sender as PackData; ;
                if (!data1.IP.ToString().Equals(MainViewModel.DeviceIP.ToString()) || !MainViewModel.IsOnline)
                    return;
                xover_limiter_level_cmd_payload data = (xover_limiter_level_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(data1.DataMsg, typeof(xover_limiter_level_cmd_payload));

                // The meter arrays are replaced only when they differ in content from the
                // displayed ones, so unchanged readings do not reset the displays.
                if (configView.LevelDispaly == null || !configView.LevelDispaly.SequenceEqual(data.output_level))
                {
                    configView.LevelDispaly = data.output_level;
                }
                if (xoverLimiter.LevelDispaly == null || !xoverLimiter.LevelDispaly.SequenceEqual(data.comp_level))
                {
                    xoverLimiter.LevelDispaly = data.comp_level;
                }
            }));
        }

        private void MainViewModel_SetFIRView(object sender, EventArgs e)
        {
            // Refreshes the filter name (decoded as GB2312) and tap count text for all four output
            // channels. The filter payload passed as sender is then shown.
            for (int i = 0; i < 4; i++)
            {
                xoverView.FirFileNameList[i] = AddDeviceParameter.GetEncodingByteToString(
                    AddDeviceParameter.Encoding_gb2312, MainViewModel.fir_file_cmd[i].description);
                xoverView.FirFileTapsList[i] = MainViewModel.fir_file_cmd[i].Taps.ToString();
            }
            fir_file_cmd_payload fir_File_Cmd_Payload = (fir_file_cmd_payload)sender;
            xoverView.SetFIRView(fir_File_Cmd_Payload);
        }

        private void SetLink()
        {
            // Hands the model's shared link settings to every view that uses them. The config view
            // and the compressor view also re-apply them right away.
            linkMode.LinkParameter = MainViewModel.LinkParameter;
            configView.LinkParameter = MainViewModel.LinkParameter;
            configView.InitParameter();
            inEqView.LinkParameter = MainViewModel.LinkParameter;
            compView.LinkParameter = MainViewModel.LinkParameter;
            compView.SetLink();
            xoverView.LinkParameter = MainViewModel.LinkParameter;
            outEqView.LinkParameter = MainViewModel.LinkParameter;
            dynaMicEQ.LinkParameter = MainViewModel.LinkParameter;
            xoverLimiter.LinkParameter = MainViewModel.LinkParameter;
        }

        private void MainViewModel_LinkHandle(object sender, EventArgs e)
        {
            SetLink();
        }

        private void MainViewModel_LockFunction(object sender, EventArgs e)
        {
            // Applies a lock payload to the tabs, where a lock value of 0x00 means unlocked. For
            // userType 1 or 2, with IsOnline true, every tab and the mixer are enabled. In all
            // other cases each tab follows its lock flag and the settings tab is disabled. The
            // dynamic-EQ tab follows lock_comp, the same flag as the compressor tab.
            lock_fun_cmd_payload Lock = (lock_fun_cmd_payload)sender;
            if(MainViewModel.userType == 2 || MainViewModel.userType == 1)
            {
                if(MainViewModel.IsOnline)
                {
                    tab_comp.IsEnabled = true;
                    tab_inpeq.IsEnabled = true;
                    tab_xover.IsEnabled = true;
                    tab_outpeq.IsEnabled = true;
                    tab_setting.IsEnabled = true;
                    tab_xoverLimiter.IsEnabled = true;
                    tab_InDeq.IsEnabled = true;
                    configView.SetMixerLockState(true);
                }
                else
                {
                    tab_xoverLimiter.IsEnabled = Lock.crossover_limiter_lock == 0x00 ? true : false;
                    tab_InDeq.IsEnabled = Lock.lock_comp == 0x00 ? true : false;
                    tab_comp.IsEnabled = Lock.lock_comp == 0x00 ? true : false;
                    tab_inpeq.IsEnabled = Lock.lock_in_eq == 0x00 ? true : false;
                    tab_xover.IsEnabled = Lock.lock_xover == 0x00 ? true : false;
                    tab_outpeq.IsEnabled = Lock.lock_out_eq == 0x00 ? true : false;
                    tab_setting.IsEnabled = false;
                    configView.SetMixerLockState(Lock.lock_mixer == 0x00 ? true : false);
                }
            }
            else
            {
                tab_xoverLimiter.IsEnabled = Lock.crossover_limiter_lock == 0x00 ? true : false;
                tab_InDeq.IsEnabled = Lock.lock_comp == 0x00 ? true : false;
                tab_comp.IsEnabled = Lock.lock_comp == 0x00 ? true : false;
                tab_inpeq.IsEnabled = Lock.lock_in_eq == 0x00 ? true : false;
                tab_xover.IsEnabled = Lock.lock_xover == 0x00 ? true : false;
                tab_outpeq.IsEnabled = Lock.lock_out_eq == 0x00 ? true : false;
                tab_setting.IsEnabled = false;
                configView.SetMixerLockState(Lock.lock_mixer == 0x00 ? true : false);
            }
            // The settings view also receives the lock payload, and the tab control returns to the
            // first page.
            this.setView.initLockState(Lock);
            this.tabPage.SelectedIndex = 0;
        }

        private void MainViewModel_LoginPermission(object sender, EventArgs e)
        {
            // The login reply is passed as sender. Its version text is decoded as GB2312 and
            // trimmed before it is stored and shown, and a Dante flag of 0x01 is read as true.
            user_login_cmd_payload LoginPayload = (user_login_cmd_payload)sender;
            tabPage.SelectedIndex = 0;
            MainViewModel.dev_version = AddDeviceParameter.GetEncodingByteToString(AddDeviceParameter.Encoding_gb2312, LoginPayload.version).Trim();
            aboutView.GetVersion(MainViewModel.dev_version, MainViewModel.DeviceSerialNumber);
            configView.CheckIsHaveDante(LoginPayload.IsHaveDante == 0x01 ? true : false);
            setView.IsHaveDante(LoginPayload.IsHaveDante == 0x01 ? true : false);
            xoverLimiter.ClearBtnDataContent();
        }

        private void SetPresetModeView()
        {
            // The preset panel gets the current preset id, name, model and IP. Its three events
            // are re-wired with the remove-then-add pattern.
            this.presetMode.CurrPresetID = this.MainViewModel.CurrPresetID;
            this.presetMode.preset_scene_name = this.MainViewModel.presetName;
            this.presetMode.MainViewModel = this.MainViewModel;
            this.presetMode.IP = this.MainViewModel.DeviceIP;
            this.presetMode.LoadingPreset -= PresetMode_LoadingPreset;
            this.presetMode.LoadingPreset += PresetMode_LoadingPreset;
            this.presetMode.StorePreset -= PresetMode_StorePreset;
            this.presetMode.StorePreset += PresetMode_StorePreset;
            this.presetMode.UploadOrSavePreset -= PresetMode_UpLoadOrSavePreset;
            this.presetMode.UploadOrSavePreset += PresetMode_UpLoadOrSavePreset;
        }

        private void SetConfigView()
        {
            // The channel preset events are wired before the data is assigned. InitParameter is
            // called only after every data object has been set.
            this.configView.DownLoadChnnPreset -= XoverView_DownLoadChnnPreset;
            this.configView.DownLoadChnnPreset += XoverView_DownLoadChnnPreset;
            this.configView.SaveChnnPreset -= XoverView_SaveChnnPreset;
            this.configView.SaveChnnPreset += XoverView_SaveChnnPreset;
            this.configView.LinkParameter = MainViewModel.LinkParameter;
            this.configView.IP = MainViewModel.DeviceIP;
            this.configView.ConfigViewData = MainViewModel.configViewData;
            this.configView.inputViewDatas = MainViewModel.inputViewDatas;
            this.configView.outputViewDatas = MainViewModel.OutputViewDatas;
            configView.InputGroupParameter = MainViewModel.InputGroupParameter;
            configView.OutputGroupParameter = MainViewModel.OutputGroupParameter;
            this.configView.InitParameter();
        }

        private void SetInEqView()
        {
            // The input-EQ view shares the model's data lists and input group settings. Its
            // channel changes and diagram mouse-up events are routed back through the handlers
            // below.
            this.inEqView.LinkParameter = this.MainViewModel.LinkParameter;
            this.inEqView.IP = this.MainViewModel.DeviceIP;
            this.inEqView.iNPEQViewDatas = this.MainViewModel.INPEQViewDatas;
            this.inEqView.InDelayViewDatas = this.MainViewModel.InDelayViewDatas;
            this.inEqView.GroupParameter = MainViewModel.InputGroupParameter;

            this.inEqView.ChnIndexChanged -= InEqView_ChnIndexChanged;
            this.inEqView.ChnIndexChanged += InEqView_ChnIndexChanged;
            this.inEqView.dsp_Diagram.MouseUpSendData -= IN_Dsp_Diagram_MouseUpSendData;
            this.inEqView.dsp_Diagram.MouseUpSendData += IN_Dsp_Diagram_MouseUpSendData;
        }

        private void IN_Dsp_Diagram_MouseUpSendData(object sender, EventArgs e)
        {
            // Blocks the calling thread for 20 ms. It then passes the frequency and gain of the
            // filter being edited to the view model's change handlers, with the value as sender
            // and null arguments.
            Thread.Sleep(20);
            this.MainViewModel.INPEQ_Freq_PropertyChanged(inEqView.CurrInEqViewData.EqParam.EQFilter[inEqView.dsp_Diagram.GdCurrentEqIndex].Freq, null);
            this.MainViewModel.INPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged(inEqView.CurrInEqViewData.EqParam.EQFilter[inEqView.dsp_Diagram.GdCurrentEqIndex].Gain, null);
        }

        private void Out_Dsp_Diagram_MouseUpSendData(object sender, EventArgs e)
        {
            // The same sequence as the input diagram, applied to the output EQ's current filter.
            Thread.Sleep(20);
            this.MainViewModel.OUTPEQ_Freq_PropertyChanged(outEqView.CurrEqViewData.EqParam.EQFilter[outEqView.dsp_Diagram.GdCurrentEqIndex].Freq, null);
            this.MainViewModel.OUTPEQ_Gain_BW_QValue_Bypass_Type_AllPass_PropertyChanged(outEqView.CurrEqViewData.EqParam.EQFilter[outEqView.dsp_Diagram.GdCurrentEqIndex].Gain, null);
        }

        private void InEqView_ChnIndexChanged(object sender, EventArgs e)
        {
            // The child views pass the newly selected channel index as the event sender. Here it
            // is stored as the model's current channel for that editor.
            int chindex = (int)sender;
            this.MainViewModel.CurrInEqChnIndex = chindex;
        }

        private void OutEqView_ChnIndexChanged(object sender, EventArgs e)
        {
            this.MainViewModel.CurrOutEqChnIndex = (int)(sender);
        }

        private void SetcompView()
        {
            // The compressor view gets the shared link settings, IP and data list.
            this.compView.LinkParameter = this.MainViewModel.LinkParameter;
            this.compView.IP = this.MainViewModel.DeviceIP;
            this.compView.CompressViewDatas = this.MainViewModel.CompressViewDatas;
        }

        private void SetDeqView()
        {
            // The dynamic-EQ view reports channel changes through its Chnindex property rather
            // than the sender.
            this.dynaMicEQ.ChnIndexChanged -= DynaMicEQ_ChnIndexChanged;
            this.dynaMicEQ.ChnIndexChanged += DynaMicEQ_ChnIndexChanged;
            this.dynaMicEQ.LinkParameter = this.MainViewModel.LinkParameter;
            this.dynaMicEQ.IP = this.MainViewModel.DeviceIP;
            this.dynaMicEQ.InDEQ3ViewDatas = this.MainViewModel.InDEQ3ViewDatas;
        }

        private void SetxoverView()
        {
            // Besides data, the crossover view's filter download, upload, filter-file and channel
            // events are wired here.
            this.xoverView.GroupParameter = MainViewModel.OutputGroupParameter;
            this.xoverView.LinkParameter = MainViewModel.LinkParameter;
            this.xoverView.IP = MainViewModel.DeviceIP;
            this.xoverView.XoverViewDatas = this.MainViewModel.XoverViewDatas;
            this.xoverView.DownLoadXoverFir -= XoverView_LoadXoverFir;
            this.xoverView.DownLoadXoverFir += XoverView_LoadXoverFir;
            this.xoverView.UploadFirData -= XoverView_UploadFirData;
            this.xoverView.UploadFirData += XoverView_UploadFirData;
            this.xoverView.GetFirFile -= XoverView_GetFirFile;
            this.xoverView.GetFirFile += XoverView_GetFirFile;
            this.xoverView.ChnIndexChanged -= XoverView_ChnIndexChanged;
            this.xoverView.ChnIndexChanged += XoverView_ChnIndexChanged;
        }

        /// <summary>
        /// set xlimt界面数据
        /// </summary>
        public void SetXoverLimt()
        {
            // Limiter channel changes are read from the view's Chnindex property.
            this.xoverLimiter.ChnIndexChanged -= XoverLimiter_ChnIndexChanged;
            this.xoverLimiter.ChnIndexChanged += XoverLimiter_ChnIndexChanged;
            this.xoverLimiter.LinkParameter = this.MainViewModel.LinkParameter;
            this.xoverLimiter.IP = this.MainViewModel.DeviceIP;
            this.xoverLimiter.XoverLimtDatas = this.MainViewModel.XoverLimtDatas;
        }

        private void XoverLimiter_ChnIndexChanged(object sender, EventArgs e)
        {
            this.MainViewModel.CurrXoverLmtChnIndex = xoverLimiter.Chnindex;
        }

        private void DynaMicEQ_ChnIndexChanged(object sender, EventArgs e)
        {
            this.MainViewModel.CurrDEQChnIndex = dynaMicEQ.Chnindex;
        }

        private void XoverView_ChnIndexChanged(object sender, EventArgs e)
        {
            // Selecting a crossover channel also shows that channel's filter, once the model holds
            // filter payloads.
            int chindex = (int)sender;
            this.MainViewModel.CurrXoverChnIndex = chindex;
            if (MainViewModel.fir_file_cmd != null)
                this.xoverView.SetFIRView(MainViewModel.fir_file_cmd[chindex]);
        }

        private void XoverView_SaveChnnPreset(object sender, EventArgs e)
        {
            // The sender is the target path, and FileMode.Create overwrites an existing file. The
            // channel preset is named after the selected preset name up to its first dot.
            FileStream fileStream = new FileStream(sender.ToString(), FileMode.Create);
            byte[] buffer = MainViewModel.GetOutputChnnPreset(this.configView.ChnnPresetIndex, this.configView.ChnnPresetName.Split('.')[0]);
            fileStream.Write(buffer, 0, buffer.Length);
            fileStream.Dispose();
        }

        private void XoverView_GetFirFile(object sender, EventArgs e)
        {
            // A filter payload from the crossover view is stored under the channel number it
            // carries. Calls without a payload or before the model holds filter data are ignored.
            if (sender == null || MainViewModel.fir_file_cmd == null)
                return;
            fir_file_cmd_payload fir_File_Cmd_Payload = (fir_file_cmd_payload)sender;
            MainViewModel.fir_file_cmd[fir_File_Cmd_Payload.channel] = fir_File_Cmd_Payload;
        }

        private void XoverView_UploadFirData(object sender, EventArgs e)
        {
            // The sender is the channel index whose filter data the model should upload.
            MainViewModel.UploadXoverFir((int)sender);
        }
        private void SetOutEqView()
        {
            // The output-EQ view is wired like the input-EQ view, using the output data lists and
            // output group settings.
            this.outEqView.LinkParameter = this.MainViewModel.LinkParameter;
            this.outEqView.IP = this.MainViewModel.DeviceIP;
            this.outEqView.OUTPEQViewDatas = this.MainViewModel.EqViewDatas;
            this.outEqView.GroupParameter = MainViewModel.OutputGroupParameter;
            this.outEqView.ChnIndexChanged -= OutEqView_ChnIndexChanged;
            this.outEqView.ChnIndexChanged += OutEqView_ChnIndexChanged;
            this.outEqView.dsp_Diagram.MouseUpSendData -= Out_Dsp_Diagram_MouseUpSendData;
            this.outEqView.dsp_Diagram.MouseUpSendData += Out_Dsp_Diagram_MouseUpSendData;
        }

        private void SetLinkView()
        {
            linkMode.LinkParameter = MainViewModel.LinkParameter;
        }

        private void SetSetView()
        {
            // All six settings-view events are removed first and then added, so each handler stays
            // subscribed exactly once.
            setView.IP = MainViewModel.DeviceIP;
            setView.SetAnalogChnnName -= SetView_SetAnalogChnnName;
            setView.SetLockState -= SetView_SetLockState;
            setView.SetOffScreen -= SetView_SetOffScreen;
            setView.SetOutputChnnName -= SetView_SetOutputChnnName;
            setView.SetPassword -= SetView_SetPassword;
            setView.SetIP -= SetView_SetIP;
            setView.SetAnalogChnnName += SetView_SetAnalogChnnName;
            setView.SetLockState += SetView_SetLockState;
            setView.SetOffScreen += SetView_SetOffScreen;
            setView.SetOutputChnnName += SetView_SetOutputChnnName;
            setView.SetPassword += SetView_SetPassword;
            setView.SetIP += SetView_SetIP;
        }

        private void SetView_SetIP(object sender, EventArgs e)
        {
            // Each settings handler below casts the sender to the type its view-model call needs:
            // raw bytes, an int or a string array.
            byte[] data = (byte[])sender;
            this.MainViewModel.SetNetworkName(data);
        }

        private void SetView_SetPassword(object sender, EventArgs e)
        {
            MainViewModel.ModifyPassword((byte[])(sender));
        }

        private void SetView_SetOffScreen(object sender, EventArgs e)
        {
            MainViewModel.OffScreenTime = (int)(sender);
        }

        private void SetView_SetLockState(object sender, EventArgs e)
        {
            MainViewModel.LockedFunc((byte[])(sender));
        }

        private void SetView_SetOutputChnnName(object sender, EventArgs e)
        {
            MainViewModel.SetOutChnnName_PropertyChanged((System.String[])(sender));
        }

        private void SetView_SetAnalogChnnName(object sender, EventArgs e)
        {
            MainViewModel.SetAnalogChnnName_PropertyChanged((String[])(sender));
        }

        private void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The model passes a ParamteEnum.ParameterName value as sender, and the handler
            // switches on that value rather than on e.PropertyName.
            ParamteEnum.ParameterName name = (ParamteEnum.ParameterName)sender;
            switch (name)
            {
                case ParamteEnum.ParameterName.IsOnline:
                    // A change of IsOnline sets the default flags of all four inputs and outputs,
                    // then updates the connect label, title colour and disconnect style. A true
                    // value returns to the main view.
                    for (int i = 0; i < 4; i++)
                    {
                        this.configView.Default_Input[i] = MainViewModel.IsOnline;
                        this.configView.Default_Output[i] = MainViewModel.IsOnline;
                    }
                    lbl_connect.Content = !MainViewModel.IsOnline ?
                        LanguageConfig.tip_conn[LanguageConfig.LangCode] : LanguageConfig.tip_disconn[LanguageConfig.LangCode];
                    lbl_title.Foreground = MainViewModel.IsOnline ? Brushes.LightGreen : Brushes.White;
                    btn_disconnect.Style = MainViewModel.IsOnline ?
                        (Style)(AddDeviceParameter.dicStyle["disConnectBtn2"]) :
                        (Style)(AddDeviceParameter.dicStyle["disConnectBtn"]);
                    if (MainViewModel.IsOnline)
                        ViewIndex = 0;
                    // When IsOnline becomes false, the tabs and mixer are unlocked and every
                    // meter, clip and limit indicator goes back to its minimum or 0. The generator
                    // is reset, the about view shows "--", and the model runs
                    // RestoreDevice(false).
                    if (!MainViewModel.IsOnline)
                    {
                        tab_comp.IsEnabled = true;
                        tab_inpeq.IsEnabled = true;
                        tab_xover.IsEnabled = true;
                        tab_outpeq.IsEnabled = true;
                        tab_setting.IsEnabled = true;
                        tab_xoverLimiter.IsEnabled = true;
                        configView.SetMixerLockState(true);
                        // The level arrays hold 3 rows of 4 channels, indexed row × 4 + channel.
                        // For example, channel 1 in row 2 is slot 9. Every level slot is set to
                        // -72 × 100 and every limiter slot to 0.
                        short[] levelDispaly = new short[4 * 3];
                        short[] xlmt = new short[4 * 3];
                        for (int j = 0; j < 4; j++)
                        {
                            MainViewModel.inputViewDatas[j].MeterValue.Value = MainViewModel.inputViewDatas[j].MeterValue.min;
                            MainViewModel.inputViewDatas[j].Clip.Value = 0;
                            MainViewModel.inputViewDatas[j].CompState.Value = 0;
                            MainViewModel.OutputViewDatas[j].MeterValue.Value = MainViewModel.OutputViewDatas[j].MeterValue.min;
                            MainViewModel.OutputViewDatas[j].Clip.Value = 0;
                            MainViewModel.OutputViewDatas[j].PeakLimit.Value = 0;
                            MainViewModel.OutputViewDatas[j].RMSLimit.Value = 0;
                            for (int k = 0; k < 3; k++)
                            {
                                levelDispaly[k * 4 + j] = -72 * 100;
                                xlmt[k * 4 + j] = 0;
                            }
                        }
                        this.MainViewModel.SignGenData.InitParamter();
                        configView.LevelDispaly = levelDispaly;
                        xoverLimiter.LevelDispaly = xlmt;
                        aboutView.GetVersion("--", "--");
                        aboutView.GetIPAndName("--", "--");
                        MainViewModel.RestoreDevice(false);
                    }
                    break;
                // A change of IP or device name rebuilds the title and passes the new IP to every
                // child view. The compressor view also gets its data list again.
                case ParamteEnum.ParameterName.DeviceIP:
                case ParamteEnum.ParameterName.DeviceName:
                    this.lbl_title.Content = Title = MainViewModel.DeviceName + "-"
                        + (MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.UDP ? _MainViewModel.DeviceIP.ToString() : "USB");
                    this.configView.ChangedIP(this._MainViewModel.DeviceIP);
                    this.aboutView.IP = this._MainViewModel.DeviceIP;
                    this.xoverView.IP = this._MainViewModel.DeviceIP;
                    this.outEqView.IP = this._MainViewModel.DeviceIP;
                    this.inEqView.IP = this._MainViewModel.DeviceIP;
                    this.compView.IP = this._MainViewModel.DeviceIP;
                    this.compView.CompressViewDatas = this._MainViewModel.CompressViewDatas;
                    this.dynaMicEQ.IP = this._MainViewModel.DeviceIP;
                    this.xoverLimiter.IP = this._MainViewModel.DeviceIP;
                    this.setView.IP = this._MainViewModel.DeviceIP;
                    this.presetMode.IP = MainViewModel.DeviceIP;
                    break;
                case ParamteEnum.ParameterName.PresetName:
                    SetGlobalPresetName();
                    break;
                case ParamteEnum.ParameterName.SerialNumber:
                    aboutView.GetVersion(MainViewModel.dev_version, MainViewModel.DeviceSerialNumber);
                    break;
                default:
                    break;
            }
        }

        private void SetGlobalPresetName()
        {
            // Builds "P" plus scene_id + 1, a colon and the decoded name. For example, scene_id 2
            // with the name "Live" gives "P3:Live". A scene_id of 0xFF drops the prefix and shows
            // only the name.
            String Numstr = "P" ;
            Numstr += (MainViewModel.presetName.scene_id + 1).ToString();
            string namestr = AddDeviceParameter.GetValueDataToString(MainViewModel.presetName.preset_scene_name);
            if(MainViewModel.presetName.scene_id == 0xFF)
            {
                Numstr = "";
            }
            else
            {
                Numstr += ":";
            }
            lbl_preset.Content = (Numstr.ToString()+namestr);
        }

        /// <summary>
        /// 获取Groupvolue,groupbypass,eqbypass
        /// </summary>
        /// <param name="inputGroupBypass"></param>
        /// <param name="outputGroupBypass"></param>
        public void GetEqGroupBypassAndGroupFilter(ref List<bool> inputGroupBypass, ref List<bool> outputGroupBypass, ref List<Filter> inputGroupFilter, ref List<Filter> outputGroupFilter)
        {
            // The bypass lists are always replaced. Each filter list is replaced only when the
            // matching view has group settings; otherwise the caller's list is left unchanged.
            inputGroupBypass = inEqView.GroupEqBypass;
            outputGroupBypass = outEqView.GroupEqBypass;
            if (inEqView.GroupParameter != null)
            {
                inputGroupFilter = inEqView.GroupParameter.INPEQViewData.EqParam.EQFilter;
            }
            if (outEqView.GroupParameter != null)
            {
                outputGroupFilter = outEqView.GroupParameter.EqViewData.EqParam.EQFilter;
            }
        }

        /// <summary>
        /// 将模拟通道名发送到其他界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnalogChnnName_Changed(object sender, EventArgs e)
        {
            // The channel-name array from the model is given to both the config view and the
            // settings view.
            this.configView.AnalogChnnName = (string[])sender;
            this.setView.AnalogChnnName = (string[])sender;
        }

        /// <summary>
        /// 将输出通道名发送到其他界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputChnnName_Changed(object sender, EventArgs e)
        {
            this.configView.OutputChnnName = (string[])sender;
            this.setView.OutputChnnName = (string[])sender;
        }

        public int ViewIndex
        {
            get { return _viewIndex; }
            set
            {
                // The field is set before SetView runs because SetView reads the ViewIndex
                // property. Index 0 shows the main content, 1 the copy panel, 2 the preset panel
                // and 3 the link panel.
                _viewIndex = value;
                this.SetView(value);
            }
        }

        private void SetView(int index)
        {
            // Exactly one panel is visible for an index from 0 to 3. Any other value collapses all
            // four panels.
            this.grid_theme.Visibility = ViewIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
            this.grid_copy.Visibility = ViewIndex == 1 ? Visibility.Visible : Visibility.Collapsed;
            this.grid_presetStore.Visibility = ViewIndex == 2 ? Visibility.Visible : Visibility.Collapsed;
            this.grid_link.Visibility = ViewIndex == 3 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
