/*
 * Code-behind for the main window. At construction it picks a language index from the saved
 * config, wires UI and DevManager events, then starts DevManager on the window's dispatcher and
 * opens UDP. Devices chosen in the add-device dialog, or announced by UDP group packets, become
 * Device tiles on canvas_bg. Each tile is backed by a MainViewModel/MainView pair kept in
 * AddDeviceParameter's shared dictionaries, keyed by IP. Groups reported by devices are buffered
 * until a load-progress message signals success, and then the user decides whether to adopt them.
 * Projects serialize groups and per-device presets to a .project file and rebuild the session from
 * it, and a window hook rescans USB HID devices on every device-change message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WpfApp.CustomControls;
using WpfApp.Dialog;
using WpfApp.Configuration;
using WpfApp.HelpParamter;
using WpfApp.NetData;
using static WpfApp.NetData.Protocal;
using WpfApp.USBLib;
using WpfApp.View.ViewDataModel;
using Microsoft.Win32;
using System.Windows.Interop;
using Tiger.bas.Manager;
using Tiger.bas.Core;

namespace WpfApp
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : winbase
    {
        /// <summary>
        /// Static event raised with a null sender and null args each time this window is activated,
        /// so other windows can react to the main window regaining focus.
        /// </summary>
        public static event EventHandler DialogWindow;
        private MuteView muteView;
        private LevelView levelView;
        private MessageLog messageLog;
        /// <summary>
        /// Input groups reported by devices, keyed by group id.
        /// DevManager_GroupSetupInfoEventHandle fills it; the load-progress handler, project open
        /// and group clear empty it.
        /// </summary>
        Dictionary<string, GroupParameter> dev_inp_groups = new Dictionary<string, GroupParameter>();
        /// <summary>
        /// Output counterpart of dev_inp_groups, filled and emptied at the same points.
        /// </summary>
        Dictionary<string, GroupParameter> dev_outp_groups = new Dictionary<string, GroupParameter>();
        /// <summary>
        /// Canvas position where GetDevice places the next Device tile. X advances by each tile's
        /// MinWidth and wraps to a new row once it passes the scroll viewer's width.
        /// </summary>
        private double startPosX = 8.0, startPosY = 0;
        /// <summary>
        /// True only between a tile mouse-down on an unlocked view and the next mouse-up;
        /// ScrollViewer_PreviewMouseMove moves a tile only while it is set.
        /// </summary>
        private bool IsMouseDown = false;
        /// <summary>
        /// Last pointer position relative to canvas_bg, used to turn each mouse move into an
        /// incremental offset.
        /// </summary>
        private Point mousePoint;
        /// <summary>
        /// The Device tile currently being dragged, stored as the event sender.
        /// </summary>
        private object mouseCtrl;
        public MainWindow()
        {

            // Maps the saved culture to the language index used for comb_lang and for every
            // LanguageConfig string array: "en-US" gives 1, "zh-CN" gives 0, and any other value
            // gives 2.
            if (DeviceConfig.SysConfig.Language == "en-US")
            {
                LanguageConfig.LangCode = 1;
            }
            else if (DeviceConfig.SysConfig.Language == "zh-CN")
            {
                LanguageConfig.LangCode = 0;
            }
            else
            {
                LanguageConfig.LangCode = 2;
            }

            InitializeComponent();
            initLogoAndTitle();
             initEventHandle();
          
            // The selection handler is already attached, so if this changes the index,
            // Comb_lang_SelectionChanged runs as well; ChangeLanuage then refreshes all captions
            // explicitly either way.
            this.comb_lang.SelectedIndex = LanguageConfig.LangCode;
            ChangeLanuage();
            // Communication starts only after initEventHandle has subscribed the load-progress and
            // group-info handlers, so messages that arrive early still reach this window.
            DevManager.Run(Dispatcher);
            UDP.Start(DeviceConfig.SysConfig.DevicePort, DeviceConfig.SysConfig.SearchAddress);

        }
        /// <summary>
        /// 初始化Logo和Title
        /// </summary>
        private void initLogoAndTitle()
        {
            // The message-log button appears only when DevManager.IsShowMsgLog is set.
            this.btn_msg_log.Visibility = DevManager.IsShowMsgLog ? Visibility.Visible : Visibility.Collapsed;
            this.lbl_title.Content = DeviceConfig.CompanyInfo.SoftwareName;
            this.Title = DeviceConfig.CompanyInfo.SoftwareName;
            // Logo and icon are optional files in the Config folder under the current working
            // directory; when a file is missing, the matching property is left unchanged.
            string currentDir = Environment.CurrentDirectory;
            string logo_path = currentDir + @"\Config\logo.png";
            string ico_path = currentDir + @"\Config\ico.ico";
            if (System.IO.File.Exists(logo_path))
            {
                this.img_logo.Source = GetImage(logo_path);
            }

            if (System.IO.File.Exists(ico_path))
            {
                this.Icon = GetImage(ico_path);
            }
        }
        /// <summary>
        /// 获取图片Image
        /// </summary>
        /// <param name="image_path"></param>
        /// <returns></returns>
        private BitmapImage GetImage(string image_path)
        {
            // File.ReadAllBytes closes the file before decoding, so the image is built from an
            // in-memory stream rather than an open file handle.
            MemoryStream msImage = new MemoryStream(File.ReadAllBytes(image_path));
            BitmapImage ret = new BitmapImage();
            ret.BeginInit();
            ret.StreamSource = msImage;
            ret.EndInit();
            return ret;
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void initEventHandle()
        {
            // Removing and then adding keeps exactly one subscription on each static DevManager
            // event, even if this method runs more than once.
            DevManager.LoadDataEventHandle -= DevManager_LoadDataEventHandle;
            DevManager.LoadDataEventHandle += DevManager_LoadDataEventHandle;

            DevManager.GroupSetupInfoEventHandle -= DevManager_GroupSetupInfoEventHandle;
            DevManager.GroupSetupInfoEventHandle += DevManager_GroupSetupInfoEventHandle;


            // Unlike the two DevManager events above, these are plain additions, so each call to
            // this method adds another subscription.
            this.Loaded += MainWindow_Loaded;
            this.Activated += MainWindow_Activated;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;
            this.btn_min.PreviewMouseLeftButtonDown += Btn_min_PreviewMouseLeftButtonDown;
            this.btn_close.PreviewMouseLeftButtonDown += Btn_close_PreviewMouseLeftButtonDown;

            this.btn_max.PreviewMouseLeftButtonDown += Btn_max_PreviewMouseLeftButtonDown;

            this.btn_save_pro.PreviewMouseLeftButtonDown += Btn_saveProject_PreviewMouseLeftButtonDown;
            this.btn_open_pro.PreviewMouseLeftButtonDown += Btn_openProject_PreviewMouseLeftButtonDown;

            this.btn_load_chnnPreset.PreviewMouseLeftButtonDown += Btn_loadChnn_PreviewMouseLeftButtonDown;

            AddDeviceView.AddDevice += AddDeviceView_AddDevice;
            GroupSettingView.GroupSettingResult += GroupSettingView_GroupSettingResult;
            this.comb_lang.SelectionChanged += Comb_lang_SelectionChanged;
            this.btn_mute_view.PreviewMouseLeftButtonDown += Btn_mute_view_PreviewMouseLeftButtonDown;
            this.btn_level_view.PreviewMouseLeftButtonDown += Btn_level_view_PreviewMouseLeftButtonDown;
            this.btn_msg_log.PreviewMouseLeftButtonDown += Btn_msg_log_PreviewMouseLeftButtonDown;
            // Both check boxes are initialised from the shared AddDeviceParameter flags before
            // their Checked/Unchecked handlers are attached, so setting them here does not run
            // Chk_mode_Changed.
            this.chk_mode.IsChecked = AddDeviceParameter.IsBright;
            this.chk_lock.IsChecked = AddDeviceParameter.IsLoackView;
            // Mouse-down on the lock box flips AddDeviceParameter.IsLoackView; the
            // Checked/Unchecked handlers attached below only update tooltips.
            this.chk_lock.PreviewMouseLeftButtonDown += ButtonLock_PreviewMouseLeftButtonDown;
            this.chk_mode.Checked += Chk_mode_Changed;
            this.chk_mode.Unchecked += Chk_mode_Changed;
            this.chk_lock.Checked += Chk_mode_Changed;
            this.chk_lock.Unchecked += Chk_mode_Changed;

        }

        /// <summary>
        /// Shared Checked/Unchecked handler for both boxes; it identifies the box by comparing the
        /// sender. For chk_lock it only changes the tooltip. For chk_mode it also stores the new
        /// state in AddDeviceParameter.IsBright.
        /// </summary>
        private void Chk_mode_Changed(object sender, RoutedEventArgs e)
        {
            object isMode = sender;
            if (isMode.Equals(this.chk_lock))
            {
                chk_lock.ToolTip = this.chk_lock.IsChecked.Value ? LanguageConfig.LockView[LanguageConfig.LangCode] : LanguageConfig.UnLockView[LanguageConfig.LangCode];
            }
            else if (isMode.Equals(this.chk_mode))
            {
                chk_mode.ToolTip = this.chk_mode.IsChecked.Value ? LanguageConfig.brightMode[LanguageConfig.LangCode] : LanguageConfig.darkMode[LanguageConfig.LangCode];
                AddDeviceParameter.IsBright = this.chk_mode.IsChecked.Value;
            }
        }

        /// <summary>
        /// Keeps at most one log window. Its Closed handler clears the field so the next click
        /// builds a fresh window, because a closed WPF Window cannot be shown again.
        /// </summary>
        private void Btn_msg_log_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (messageLog == null)
            {
                messageLog = new MessageLog();
                messageLog.Closed += MessageLog_Closed;
            }
            messageLog.Owner = this;
            messageLog.Show();

        }
        private void MessageLog_Closed(object sender, EventArgs e)
        {
            messageLog = null;
        }

        /// <summary>
        /// The level window is created once and reused; init() runs on every click so it is
        /// refreshed before being shown.
        /// </summary>
        private void Btn_level_view_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (levelView == null)
            {
                levelView = new LevelView();
            }
            levelView.init();
            levelView.Owner = this;
            levelView.Show();
        }

        /// <summary>
        /// Same reuse pattern as the level view, except that Owner is set before init().
        /// </summary>
        private void Btn_mute_view_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (muteView == null)
            {
                muteView = new MuteView();
            }
            muteView.Owner = this;
            muteView.init();
            muteView.Show();
        }
        /// <summary>
        /// load 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Initial USB scan once the window has loaded; later scans are triggered by WndProc on
            // device-change messages.
            SearchUsbDevice();
        }

        private void Comb_lang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo box index becomes the language index directly, so the item order must
            // match the 0/1/2 mapping used in the constructor and the close handler.
            LanguageConfig.LangCode = this.comb_lang.SelectedIndex;
            DeviceConfig.SysConfig.ChangeLanuage();
        }
        private void MainWindow_Activated(object sender, EventArgs e)
        {
            DialogWindow?.Invoke(null, null);
        }

        private void Btn_max_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Toggles between Normal and Maximized; the tooltip afterwards names the state the
            // next click will switch to.
            if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
            }
            else
            {
               
                this.WindowState = WindowState.Normal;
            }
            this.btn_max.ToolTip = this.WindowState == WindowState.Maximized ? LanguageConfig.Normal[LanguageConfig.LangCode] : LanguageConfig.Maximum[LanguageConfig.LangCode];
        }

        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Writes the language index back as a culture string (0 zh-CN, 1 en-US, 2 zh-CHT)
            // before saving the config, so the next start maps it to the same index.
            switch (LanguageConfig.LangCode)
            {
                case 0:
                    DeviceConfig.SysConfig.Language = "zh-CN";
                    break;
                case 1:
                    DeviceConfig.SysConfig.Language = "en-US";
                    break;
                case 2:
                    DeviceConfig.SysConfig.Language = "zh-CHT";
                    break;
            }
            DeviceConfig.SaveSysConfig();
            // Sets _threadEnd first, then aborts and nulls each DevManager worker thread that
            // exists, closes UDP and ends the process with exit code 0 through Environment.Exit.
            DevManager._threadEnd = true;
            if (DevManager._procThread != null)
            {
                DevManager._procThread.Abort();
                DevManager._procThread = null;
            }
            if (DevManager._sendThread != null)
            {
                DevManager._sendThread.Abort();
                DevManager._sendThread = null;
            }
            if (DevManager._LevelThread != null)
            {
                DevManager._LevelThread.Abort();
                DevManager._LevelThread = null;
            }

            UDP.Close();
            Environment.Exit(0);
        }

        private void Btn_min_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 获取当前工程数据 
        /// </summary>
        /// <returns></returns>
        private ProjectParameter GetProjectParamer()
        {
            // Snapshot of the current session. Every registered input group (InOrOut 0) and output
            // group (InOrOut 1) becomes a GroupInfo under its dictionary key, and every added
            // device becomes a MainInfo under its IP.
            var project = new ProjectParameter();
            foreach (var key in AddDeviceParameter.InputGroupNames.Keys)
            {
                GroupParameter parameter = AddDeviceParameter.InputGroupNames[key];
                var group = new GroupInfo();
                group.GroupId = parameter.GroupID;
                group.GroupName = parameter.GroupName;
                group.InOrOut = 0;
                group.IsLocalGroup = parameter.IsLocalGroup;
                // GroupChnn is the group's map from device IP to per-channel selection flags.
                group.GroupChnn = parameter.InputChnnGroup;

                group.invert = parameter.inputViewData.Invert.Value;
                group.mute = parameter.inputViewData.Mute.Value;
                group.delay = parameter.inDelayViewData.DelayParam.USec.Value;
                group.gain = parameter.inputViewData.ChanGain.Value;
                group.allbypass = parameter.INPEQViewData.EqParam.ByPassAll.Value;

                // Exactly eight EQ bands are copied. Frequency, gain and bandwidth go through
                // Convert.ToInt32/ToInt16, which round fractional values to the nearest integer
                // (ties to even). The filter type is stored as the index GetFilterTypeIndex
                // returns for the SubType text, and AddProject maps it back through typeVal.
                for (int i = 0; i < 8; i++)
                {
                    group.eq_freq[i] = Convert.ToInt32(parameter.INPEQViewData.EqParam.EQFilter[i].Freq.Value);
                    group.eq_gain[i] = Convert.ToInt16(parameter.INPEQViewData.EqParam.EQFilter[i].Gain.Value);
                    group.eq_BW[i] = Convert.ToInt16(parameter.INPEQViewData.EqParam.EQFilter[i].QValue.Value);
                    group.eq_bypass[i] = parameter.INPEQViewData.EqParam.EQFilter[i].ByPass.Value;
                    group.eq_type[i] = AddDeviceParameter.GetFilterTypeIndex(parameter.INPEQViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                }
                project.InputGroups.Add(key, group);
            }

            foreach (var key in AddDeviceParameter.OutputGroupNames.Keys)
            {
                GroupParameter parameter = AddDeviceParameter.OutputGroupNames[key];
                var group = new GroupInfo();
                group.GroupId = parameter.GroupID;
                group.GroupName = parameter.GroupName;
                group.InOrOut = 1;
                group.IsLocalGroup = parameter.IsLocalGroup;
                group.GroupChnn = parameter.OutputChnnGroup;

                // Output groups take polarity from Invert_disable and delay from XoverViewData;
                // AddProject writes the same fields back, so both sides must stay in step.
                group.invert = parameter.OutputViewData.Invert_disable.Value;
                group.mute = parameter.OutputViewData.Mute.Value;
                group.delay = parameter.XoverViewData.DelayParam.USec.Value;
                group.gain = parameter.OutputViewData.ChanGain.Value;
                group.allbypass = parameter.EqViewData.EqParam.ByPassAll.Value;

                for (int i = 0; i < 8; i++)
                {
                    group.eq_freq[i] = Convert.ToInt32(parameter.EqViewData.EqParam.EQFilter[i].Freq.Value);
                    group.eq_gain[i] = Convert.ToInt16(parameter.EqViewData.EqParam.EQFilter[i].Gain.Value);
                    group.eq_BW[i] = Convert.ToInt16(parameter.EqViewData.EqParam.EQFilter[i].QValue.Value);
                    group.eq_bypass[i] = parameter.EqViewData.EqParam.EQFilter[i].ByPass.Value;
                    group.eq_type[i] = AddDeviceParameter.GetFilterTypeIndex(parameter.EqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                }
                project.OutputGroups.Add(key, group);
            }
            // Keys come from AddDeviceList but the model is read from MainViewModelList, so a key
            // missing from the latter throws KeyNotFoundException.
            foreach (var key in AddDeviceParameter.AddDeviceList.Keys)
            {
                MainViewModel mainModel = AddDeviceParameter.MainViewModelList[key];
                MainInfo mainInfo = new MainInfo();
                mainInfo.DevIP = mainModel.DeviceIP;
                mainInfo.DevName = mainModel.DeviceName;
                // The channel map comes from the device's input group if it has one, otherwise
                // from its output group; with neither, it keeps MainInfo's default.
                if (mainModel.InputGroupParameter != null)
                {
                    mainInfo.GroupChnn = mainModel.InputGroupParameter.InputChnnGroup;
                }
                else if (mainModel.OutputGroupParameter != null)
                {
                    mainInfo.GroupChnn = mainModel.OutputGroupParameter.OutputChnnGroup;
                }
                mainInfo.inputLink = mainModel.LinkParameter.inputLink;
                mainInfo.outputLink = mainModel.LinkParameter.outputLink;
                mainInfo.ConnectFormat = mainModel.ConnectFormat;
                mainInfo.AnalogChnnName = mainModel.AnalogChnnName;
                mainInfo.OutputChnnName = mainModel.OutputChnnName;

                // GetPresetParameter runs before GetPresetModeByte. The resulting bytes are what
                // AddProject later reinterprets as an audio_db_t through DataPack.ToStruct.
                mainModel.GetPresetParameter();
                mainInfo.BytesParamer = mainModel.GetPresetModeByte();

                project.MainInfo.Add(key, mainInfo);
            }

            return project;
        }
        /// <summary>
        /// 保存工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_saveProject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With no added devices, the click is ignored without any message.
            if (AddDeviceParameter.AddDeviceList.Count == 0)
            {
                return;
            }
            // The project is serialised through AddDeviceParameter.Object2Bytes and written with
            // FileMode.Create, which overwrites an existing file.
            Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog();
            saveFileDlg.Filter = "(.project)|*.project";
            var result = saveFileDlg.ShowDialog();
            if (result == true)
            {
                var savaFileName = saveFileDlg.FileName;
                var project = GetProjectParamer();
                var fileStream = new FileStream(savaFileName, FileMode.Create);
                var data = AddDeviceParameter.Object2Bytes(project);
                fileStream.Write(data, 0, data.Length);
                fileStream.Close();
                fileStream.Dispose();
            }
        }
        /// <summary>
        /// 打开工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_openProject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = "(.project)|*.project";

            Nullable<bool> result = openFileDlg.ShowDialog();
            if (result == true)
            {
                // A name typed into the dialog can bypass the filter, so the suffix is checked
                // again; the comparison is case-sensitive, so ".PROJECT" is rejected.
                if (!openFileDlg.FileName.EndsWith(".project"))
                {
                    MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.FileFormatError[LanguageConfig.LangCode], true);
                    return;
                }
                var fileStream = new FileStream(openFileDlg.FileName, FileMode.Open, FileAccess.Read);
                // The whole file is read into one buffer; Bytes2Object reverses Object2Bytes, and
                // the result is cast to ProjectParameter.
                byte[] data = new byte[fileStream.Length];
                fileStream.Read(data, 0, data.Length);
                fileStream.Close();
                fileStream.Dispose();
                ProjectParameter project = (ProjectParameter)AddDeviceParameter.Bytes2Object(data);
                AddProject(project);
            }
        }
        /// <summary>
        /// 添加工程
        /// </summary>
        /// <param name="project"></param>
        private void AddProject(ProjectParameter project)
        {
            // Opening a project replaces the session. Pending device groups are dropped and the
            // RemoveAllGroup and RemoveAllDevice listeners are notified before the project's
            // devices and groups are added.
            dev_inp_groups.Clear();
            dev_outp_groups.Clear();
            AddDeviceParameter.RemoveAllGroup?.Invoke(null, null);
            AddDeviceParameter.RemoveAllDevice?.Invoke(null, null);
            foreach (var key in project.MainInfo.Keys)
            {
                MainInfo mainInfo = project.MainInfo[key];

                Dictionary<IPAddress, string> devDic = new Dictionary<IPAddress, string>();
                // DeviceList maps each IP to a one-entry IP→name dictionary, the same shape the
                // group-info handler builds. Dictionary.Add throws ArgumentException if the IP is
                // already present.
                devDic.Add(key, mainInfo.DevName);
                AddDeviceParameter.DeviceList.Add(key, devDic);
                // The key is added here, and AddDevice then takes its ContainsKey branch and sets
                // the same value again.
                AddDeviceParameter.AddDeviceList.Add(key, true);
                AddDevice(key, mainInfo.DevName, mainInfo.ConnectFormat);
                // If the IP already had a model, GetDevice kept that one, and it is the model
                // updated here; the fields saved in the file overwrite what GetDevice set.
                MainViewModel main_model = AddDeviceParameter.MainViewModelList[key];
                main_model.DeviceIP = key;
                main_model.ConnectFormat = mainInfo.ConnectFormat;
                main_model.DeviceName = mainInfo.DevName;
                main_model.LinkParameter.inputLink = mainInfo.inputLink;
                main_model.LinkParameter.outputLink = mainInfo.outputLink;
                main_model.AnalogChnnName = mainInfo.AnalogChnnName;
                main_model.OutputChnnName = mainInfo.OutputChnnName;
                // The stored preset bytes are reinterpreted as an audio_db_t and applied to the
                // model.
                var data = (audio_db_t)DataPack.ToStruct(mainInfo.BytesParamer, typeof(audio_db_t));

                main_model.SetPresetParameter(data);
            }
            // Each saved input group is rebuilt with direction In. It is then registered with
            // AddGroupToList, its channels are marked by SetChnnState, and it is opened in its own
            // GroupView window.
            foreach (var key in project.InputGroups.Keys)
            {
                GroupInfo groupinfo = project.InputGroups[key];
                GroupParameter parameter = new GroupParameter();
                parameter.GroupID = groupinfo.GroupId;
                parameter.GroupName = groupinfo.GroupName;
                parameter.InOrOut = GroupParameter.inOrout.In;
                parameter.InputChnnGroup = groupinfo.GroupChnn;
                parameter.IsLocalGroup = groupinfo.IsLocalGroup;

                parameter.inputViewData.Mute.Value = groupinfo.mute;
                parameter.inputViewData.Invert.Value = groupinfo.invert;
                parameter.inputViewData.ChanGain.Value = groupinfo.gain;
                parameter.inDelayViewData.DelayParam.USec.Value = groupinfo.delay;

                parameter.INPEQViewData.EqParam.ByPassAll.Value = groupinfo.allbypass;

                for (int i = 0; i < 8; i++)
                {
                    parameter.INPEQViewData.EqParam.EQFilter[i].ByPass.Value = groupinfo.eq_bypass[i];
                    parameter.INPEQViewData.EqParam.EQFilter[i].Freq.Value = Convert.ToUInt32(groupinfo.eq_freq[i]);
                    parameter.INPEQViewData.EqParam.EQFilter[i].Gain.Value = groupinfo.eq_gain[i];
                    parameter.INPEQViewData.EqParam.EQFilter[i].QValue.Value = groupinfo.eq_BW[i];
                    // typeVal is indexed by the saved type index; an index outside typeVal throws.
                    parameter.INPEQViewData.EqParam.EQFilter[i].SubType.Value = AddDeviceParameter.typeVal[groupinfo.eq_type[i]];
                }
                AddDeviceParameter.AddGroupToList(parameter);
                AddDeviceParameter.SetChnnState(parameter);
                BuildGroupView(parameter);
            }

            // Output groups are rebuilt the same way with direction Out, using the output-side
            // view data.
            foreach (var key in project.OutputGroups.Keys)
            {
                GroupInfo groupinfo = project.OutputGroups[key];
                GroupParameter parameter = new GroupParameter();
                parameter.GroupID = groupinfo.GroupId;
                parameter.GroupName = groupinfo.GroupName;
                parameter.InOrOut = GroupParameter.inOrout.Out;
                parameter.OutputChnnGroup = groupinfo.GroupChnn;
                parameter.IsLocalGroup = groupinfo.IsLocalGroup;

                parameter.OutputViewData.Mute.Value = groupinfo.mute;
                parameter.OutputViewData.Invert_disable.Value = groupinfo.invert;
                parameter.OutputViewData.ChanGain.Value = groupinfo.gain;
                parameter.XoverViewData.DelayParam.USec.Value = groupinfo.delay;

                parameter.EqViewData.EqParam.ByPassAll.Value = groupinfo.allbypass;

                for (int i = 0; i < 8; i++)
                {
                    parameter.EqViewData.EqParam.EQFilter[i].ByPass.Value = groupinfo.eq_bypass[i];
                    parameter.EqViewData.EqParam.EQFilter[i].Freq.Value = Convert.ToUInt32(groupinfo.eq_freq[i]);
                    parameter.EqViewData.EqParam.EQFilter[i].Gain.Value = groupinfo.eq_gain[i];
                    parameter.EqViewData.EqParam.EQFilter[i].QValue.Value = groupinfo.eq_BW[i];
                    parameter.EqViewData.EqParam.EQFilter[i].SubType.Value = AddDeviceParameter.typeVal[groupinfo.eq_type[i]];
                }
                AddDeviceParameter.AddGroupToList(parameter);
                AddDeviceParameter.SetChnnState(parameter);
                BuildGroupView(parameter);
            }

        }
        /// <summary>
        /// 加载通道预案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_loadChnn_PreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            // Opens the channel preset window modally; this handler continues only after that
            // window closes.
            ChannelPresetView channelPresetView = new ChannelPresetView();
            channelPresetView.ShowDialog();

        }


        /// <summary>
        /// Decodes a language packet. A lang value of 0 selects "en-US" and any other value selects
        /// "zh-CN"; the culture is stored in the config and the captions are refreshed from
        /// LanguageConfig.LangCode.
        /// </summary>
        private void ChangedLanguage_Handle(object sender, USBEventArgs e)
        {
            var datalang = (LangCmdData)DataPack.ToStruct(e.USBMsg.Payload, typeof(LangCmdData));
            string lang = datalang.lang == 0 ? "en-US" : "zh-CN";
            DeviceConfig.SysConfig.Language = lang;
            ChangeLanuage();
        }
        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            ChangeLanuage();
        }
        /// <summary>
        /// Every caption and tooltip is read from LanguageConfig at the current index. Toggle
        /// tooltips are chosen from the current checked or window state, and the mute and level
        /// windows are refreshed if they exist.
        /// </summary>
        private void ChangeLanuage()
        {
            btn_load_chnnPreset.Content = LanguageConfig.loadChnnPreset[LanguageConfig.LangCode];
            chk_lock.ToolTip = this.chk_lock.IsChecked.Value ? LanguageConfig.LockView[LanguageConfig.LangCode] : LanguageConfig.UnLockView[LanguageConfig.LangCode];
            this.chk_mode.ToolTip = this.chk_mode.IsChecked.Value ? LanguageConfig.brightMode[LanguageConfig.LangCode] : LanguageConfig.darkMode[LanguageConfig.LangCode];
            this.lang_CHT.Content = LanguageConfig.CHT[LanguageConfig.LangCode];
            this.lang_CN.Content = LanguageConfig.CN[LanguageConfig.LangCode];
            this.lang_EN.Content = LanguageConfig.EN[LanguageConfig.LangCode];
            btn_add_dev.Content = LanguageConfig.AddDevice[LanguageConfig.LangCode];
            btn_add_group.Content = LanguageConfig.AddGroup[LanguageConfig.LangCode];
            btn_close.ToolTip = LanguageConfig.Close[LanguageConfig.LangCode];
            btn_min.ToolTip = LanguageConfig.Minimum[LanguageConfig.LangCode];
            btn_max.ToolTip = this.WindowState == WindowState.Maximized ? LanguageConfig.Normal[LanguageConfig.LangCode] : LanguageConfig.Maximum[LanguageConfig.LangCode];
            btn_clear_group.Content = LanguageConfig.removeGroup[LanguageConfig.LangCode];
            this.btn_save_pro.Content = LanguageConfig.saveProject[LanguageConfig.LangCode];
            this.btn_open_pro.Content = LanguageConfig.openProject[LanguageConfig.LangCode];
            this.btn_mute_view.Content = LanguageConfig.muteView[LanguageConfig.LangCode];
            this.btn_level_view.Content = LanguageConfig.levelView[LanguageConfig.LangCode];
            if(muteView != null)
            {
                muteView.ChangeLanuage();
            }
            if(levelView != null)
            {
                levelView.ChangeLanuage();
            }
        }

        /// <summary>
        /// DragMove needs the left button to be down, so the window moves only while it is pressed
        /// over the title area.
        /// </summary>
        private void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// When the add-device dialog reports success, any open mute and level windows re-run
        /// init() to reload their contents.
        /// </summary>
        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MsgBoxHelper.GetAddDeviceResult())
            {
                if(muteView!= null)
                {
                    muteView.init();
                }
                if(levelView != null)
                {
                    levelView.init();
                }
                
            }
        }

        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddDeviceView_AddDevice(object sender, EventArgs e)
        {
            // The dialog passes its AddDeviceMsg as the sender rather than in e. Each checked
            // IP/name pair is added with the dialog's single connect format.
            AddDeviceMsg msg = (AddDeviceMsg)sender;
            Dictionary<IPAddress, string> dic = msg.CheckList;
            foreach (var key in dic.Keys)
            {
                AddDevice(key, dic[key], msg.ConnectFormat);
            }
        }
        /// <summary>
        /// 添加设备
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="format"></param>
        private void AddDevice(IPAddress key, string name, ParamteEnum.ConnectFormat format)
        {
            // Marks the IP as added and builds a tile. GetDevice creates a new tile on every call,
            // even for an IP that is already present; only the view and model dictionaries skip
            // duplicates.
            if (AddDeviceParameter.AddDeviceList.ContainsKey(key))
            {
                AddDeviceParameter.AddDeviceList[key] = true;
            }
            else
            {
                AddDeviceParameter.AddDeviceList.Add(key, true);
            }
            GetDevice(key, name, format);
        }

        /// <summary>
        /// 添加分组按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            // Creating a group needs at least one added device. The return value is ignored here;
            // groups are built in GroupSettingView_GroupSettingResult.
            if (AddDeviceParameter.AddDeviceList.Count == 0)
            {
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.uncheck_device[LanguageConfig.LangCode], true);
                return;
            }
            MsgBoxHelper.GetGroupSettingResult(new GroupParameter());
        }

        /// <summary>
        /// 清空组列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Clear_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // After confirmation, clears pending device groups, registered group names and channel
            // maps; devices and their tiles are kept.
            if (MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.clearGroup[LanguageConfig.LangCode], true))
            {
                dev_inp_groups.Clear();
                dev_outp_groups.Clear();
                AddDeviceParameter.RemoveAllGroup?.Invoke(null, null);
                AddDeviceParameter.InputGroupNames.Clear();
                AddDeviceParameter.OutputGroupNames.Clear();
                AddDeviceParameter.InputChnnGroup.Clear();
                AddDeviceParameter.OutputChnnGroup.Clear();
            }
        }
        /// <summary>
        /// 解锁上锁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonLock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Flips the shared lock flag; while it is true, Device_PreviewMouseLeftButtonDown
            // refuses to start a drag.
            if (AddDeviceParameter.IsLoackView)
            {
                AddDeviceParameter.IsLoackView = false;
            }
            else
            {
                AddDeviceParameter.IsLoackView = true;
            }
        }

        /// <summary>
        /// Handles a load-progress message: progress 1 counts as success and is stored as the
        /// device's IsSendToDevice. Buffered groups are processed only for a successful UDP load.
        /// If any buffered key already exists in the registered names, that buffer is cleared and
        /// the method returns at once, skipping the other buffer and Request_Group_Parameter. For
        /// example, an input clash leaves dev_outp_groups untouched.
        /// </summary>
        private void DevManager_LoadDataEventHandle(object sender, EventArgs e)
        {
            PackData data = (PackData)sender;
            var msg1 = (data_loading_progress)DataPack.ToStruct(data.DataMsg, typeof(data_loading_progress));
            bool isSuccess = msg1.progress == 1;
            if (AddDeviceParameter.MainViewModelList.ContainsKey(data.IP))
            {
                AddDeviceParameter.MainViewModelList[data.IP].IsSendToDevice = isSuccess;
            }

            if (isSuccess && data.isUdp)
            {
                //1、先检查是否有重名的组
                foreach (var key in dev_inp_groups.Keys)
                {
                    if (AddDeviceParameter.InputGroupNames.ContainsKey(key))
                    {
                        dev_inp_groups.Clear();
                        return;
                    }
                }
                foreach (var key in dev_outp_groups.Keys)
                {
                    if (AddDeviceParameter.OutputGroupNames.ContainsKey(key))
                    {
                        dev_outp_groups.Clear();
                        return;
                    }
                }
                //检查是否有本地组
                bool isHaveLocal = AddDeviceParameter.IsHaveLocalGroup();
                //检查是否有设备组信息
                bool isHaveInput = dev_inp_groups.Count > 0 || dev_outp_groups.Count > 0;

                // The choice dialog appears only when a local group exists or a device reported
                // groups. If it returns true, returnIn picks either sending local groups back to
                // devices or adopting device groups; a false dialog result does neither.
                if (isHaveLocal || isHaveInput)
                {
                    //1、有设备组信息提示
                    if (MsgBoxHelper.GetSelectGroupViewResult(isHaveLocal, isHaveInput, out bool returnIn))
                    {
                        if (returnIn)
                        {
                            AddDeviceParameter.SendGroupInfo?.Invoke(true, null);
                        }
                        else
                        {
                            
                            //2、读取列表信息
                            foreach (var key in dev_inp_groups.Keys)
                            {
                                GroupParameter parameter = dev_inp_groups[key];
                                AddDeviceParameter.FilterGroup?.Invoke(parameter, null);
                                AddDeviceParameter.AddGroupToList(parameter);
                                AddDeviceParameter.SetChnnState(parameter);
                                //创建分组界面
                                BuildGroupView(parameter);
                            }
                            foreach (var key in dev_outp_groups.Keys)
                            {
                                GroupParameter parameter = dev_outp_groups[key];
                                AddDeviceParameter.FilterGroup?.Invoke(parameter, null);
                                AddDeviceParameter.AddGroupToList(parameter);
                                AddDeviceParameter.SetChnnState(parameter);
                                //创建分组界面
                                BuildGroupView(parameter);
                            }
                        }
                    }
                }
                // Reached after every successful UDP load that had no name clash, whatever the
                // dialog outcome. Buffers are emptied and the group parameters are requested
                // again.
                dev_inp_groups.Clear();
                dev_outp_groups.Clear();
                AddDeviceParameter.Request_Group_Parameter?.Invoke(null,null);
            }
        }

        /// <summary>
        /// Collects one group-setup packet, but only from UDP. Each of the four channel flags
        /// counts as selected only when it equals 1, so {1,0,2,1} gives {true,false,false,true}.
        /// Packets with no selected channel are dropped. An unknown IP is registered under
        /// DeviceType and added as a UDP tile. Packets sharing a group id merge into one buffered
        /// group, and a repeat from the same IP is ignored.
        /// </summary>
        private void DevManager_GroupSetupInfoEventHandle(object sender, EventArgs e)
        {
            PackData packData = (PackData)sender;

            if (!packData.isUdp)
            {
                return;
            }
            var data = (group_cmd_payload)DataPack.ToStruct(packData.DataMsg, typeof(group_cmd_payload));
            IPAddress ip = AddDeviceParameter.GetIPFormat(data.dev_ip);
            bool[] Chnns = new bool[4];
            string group_id = data.group_id.ToString();
            string group_name = AddDeviceParameter.GetValueDataToString(data.groupName);
            for (int i = 0; i < 4; i++)
            {
                Chnns[i] = (data.group_chnn[i] == 1) ? true : false;
            }
            //如果没有选中的通道则放弃
            if (!AddDeviceParameter.IsHaveTrue(Chnns))
            {
                return;
            }

            if (!AddDeviceParameter.DeviceList.ContainsKey(ip))
            {
                Dictionary<IPAddress, string> dic = new Dictionary<IPAddress, string>();
                dic.Add(ip, AddDeviceParameter.DeviceType);

                AddDeviceParameter.DeviceList.Add(ip, dic);
            }
            // AddDeviceList.Add runs first, and AddDevice then sets the same key again through its
            // ContainsKey branch.
            if (!AddDeviceParameter.AddDeviceList.ContainsKey(ip))
            {
                AddDeviceParameter.AddDeviceList.Add(ip, true);
                AddDevice(ip, AddDeviceParameter.DeviceType, ParamteEnum.ConnectFormat.UDP);
            }
            // group_InOrOut 0 buffers an input group; any other value buffers an output group.
            if (data.group_InOrOut == 0)
            {
                if (!dev_inp_groups.ContainsKey(group_id))
                {
                    var group = new GroupParameter();
                    group.IsLocalGroup = false;
                    group.GroupID = group_id;
                    group.GroupName = group_name;
                    group.InOrOut = GroupParameter.inOrout.In;
                    group.InputChnnGroup.Add(ip, Chnns);
                    dev_inp_groups.Add(group_id, group);
                }
                else
                {
                    var group = dev_inp_groups[group_id];
                    if (!group.InputChnnGroup.ContainsKey(ip))
                    {
                        group.InputChnnGroup.Add(ip, Chnns);
                    }
                }
            }
            else
            {
                if (!dev_outp_groups.ContainsKey(group_id))
                {
                    var group = new GroupParameter();
                    group.IsLocalGroup = false;
                    group.GroupID = group_id;
                    group.GroupName = group_name;
                    group.InOrOut = GroupParameter.inOrout.Out;
                    group.OutputChnnGroup.Add(ip, Chnns);
                    dev_outp_groups.Add(group_id, group);
                }
                else
                {
                    var group = dev_outp_groups[group_id];
                    if (!group.OutputChnnGroup.ContainsKey(ip))
                    {
                        group.OutputChnnGroup.Add(ip, Chnns);
                    }
                }
            }
        }

        /// <summary>
        /// 设置分组信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupSettingView_GroupSettingResult(object sender, EventArgs e)
        {
            // Acts only when InOrOut is None. The dialog's selection is split into input and
            // output maps, and devices with no checked channel are dropped. When both maps are
            // non-empty, the same parameter object is registered and shown twice, first as In and
            // then mutated to Out.
            GroupParameter parameter = (GroupParameter)sender;
            if (parameter.InOrOut == GroupParameter.inOrout.None)
            {
                Dictionary<IPAddress, bool[]> InputChnnGroup = new Dictionary<IPAddress, bool[]>();
                Dictionary<IPAddress, bool[]> OutputChnnGroup = new Dictionary<IPAddress, bool[]>();

                foreach (var key in parameter.InputChnnGroup.Keys)
                {
                    var Ip = key;
                    var Chnn = parameter.InputChnnGroup[key];
                    if (AddDeviceParameter.IsHaveTrue(Chnn))
                    {
                        InputChnnGroup.Add(Ip, Chnn);
                    }
                }
                foreach (var key in parameter.OutputChnnGroup.Keys)
                {
                    var Ip = key;
                    var Chnn = parameter.OutputChnnGroup[key];
                    if (AddDeviceParameter.IsHaveTrue(Chnn))
                    {
                        OutputChnnGroup.Add(Ip, Chnn);
                    }
                }
                if (InputChnnGroup.Count > 0)
                {
                    parameter.InOrOut = GroupParameter.inOrout.In;
                    parameter.InputChnnGroup = InputChnnGroup; ;
                    AddDeviceParameter.AddGroupToList(parameter);
                    AddDeviceParameter.SetChnnState(parameter);
                    //创建分组界面
                    BuildGroupView(parameter);
                }
                if (OutputChnnGroup.Count > 0)
                {
                    parameter.InOrOut = GroupParameter.inOrout.Out;
                    parameter.OutputChnnGroup = OutputChnnGroup;
                    AddDeviceParameter.AddGroupToList(parameter);
                    AddDeviceParameter.SetChnnState(parameter);
                    //创建分组界面
                    BuildGroupView(parameter);
                }
            }
        }


        //创建互动UI界面
        private void BuildGroupView(GroupParameter parameter)
        {
            // isInitData is true only while SetMainViewGroup, InitParameter and Show run, and is
            // reset once the window is shown.
            if (parameter != null)
            {
                parameter.isInitData = true;
            }
            AddDeviceParameter.SetMainViewGroup(parameter);
            GroupView groupView = new GroupView();
            groupView.GroupParameter = parameter;
            groupView.InitParameter(parameter);
            groupView.Owner = this;
            groupView.Show();
            parameter.isInitData = false;
        }
        /// <summary>
        /// 获取设备
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="name"></param>
        private void GetDevice(IPAddress ip, string name, ParamteEnum.ConnectFormat format)
        {
            // Builds a model, a main view and a tile for the IP. The view/model pair is stored
            // only for a new IP; for a known IP the tile is bound to this new model, while the
            // dictionaries keep the earlier pair.
            Device device = new Device();
            MainViewModel main_model = new MainViewModel();
            main_model.DeviceIP = ip;
            main_model.DeviceName = name;
            main_model.ConnectFormat = format;


            MainView mainView = new MainView();
            if (!AddDeviceParameter.MainViewModelList.ContainsKey(ip))
            {
                AddDeviceParameter.MainViewList.Add(ip, mainView);
                AddDeviceParameter.MainViewModelList.Add(ip, main_model);
            }
            mainView.MainViewModel = main_model;
            device.MainViewModel = main_model;
            device.RemoveDevice += Device_RemoveDevice;
            device.AddMainView += Device_AddMainView;
            device.PreviewMouseLeftButtonDown += Device_PreviewMouseLeftButtonDown;
            // Tiles fill rows left to right. For example, with MinWidth 200 and a viewer 500 wide,
            // starting at X 8, tiles land at 8, 208 and 408. X then becomes 608, so the next tile
            // goes to X 0, one MinHeight lower.
            Canvas.SetLeft(device, startPosX);
            Canvas.SetTop(device, startPosY);
            canvas_bg.Children.Add(device);
            startPosX += device.MinWidth;
            if (startPosX > scrollViewer.ActualWidth)
            {
                startPosX = 0;
                startPosY += device.MinHeight;
            }
            //发送查询
            main_model.SetConnectFormat?.Invoke(null, null);
        }

        /// <summary>
        /// Shows the device's main view looked up by IP. Setting Topmost to true and back to false
        /// brings it to the front without keeping it above other windows. An offline device is
        /// logged in with its stored password, or a fixed default when none is stored.
        /// </summary>
        private void Device_AddMainView(object sender, EventArgs e)
        {
            //打开从视图必须先检测发现、视图信息
            Device model = (Device)sender;
            MainView mainView = AddDeviceParameter.MainViewList[model.MainViewModel.DeviceIP];
            mainView.Show();
            mainView.Owner = this;
            mainView.Topmost = true;
            mainView.Topmost = false;
            if (!mainView.MainViewModel.IsOnline)
            {
                if (string.IsNullOrEmpty(mainView.MainViewModel.loginPwd))
                {
                    mainView.MainViewModel.LoginDevice("000000", mainView.MainViewModel.ConnectFormat);
                }
                else
                {
                    mainView.MainViewModel.LoginDevice(mainView.MainViewModel.loginPwd, mainView.MainViewModel.ConnectFormat);
                }
            }
        }

        /// <summary>
        /// A null sender only ends any drag. Otherwise the tile is removed, the device is dropped
        /// from AddDeviceParameter, and the mute and level views are updated. startPosX is not
        /// moved back, so freed slots are not reused by later tiles.
        /// </summary>
        private void Device_RemoveDevice(object sender, EventArgs e)
        {
            if (sender == null)
            {
                IsMouseDown = false;
                return;
            }
            Device model = (Device)sender;
            canvas_bg.Children.Remove(model);
            AddDeviceParameter.RemoveDevice(model.MainViewModel.DeviceIP);
            if(muteView != null)
            {
                muteView.ChangedMuteList(model.MainViewModel.DeviceIP, false);
            }
            if(levelView!= null)
            {
                levelView.init();
            }
            if (startPosX < 0.0)
            {
                startPosX = 0.0;
            }
        }
        /// <summary>
        /// 画布拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Moves the dragged tile by the pointer's change since the last move. X at or below 40
            // snaps the tile to the left edge, and X at or past the viewer's ActualWidth pins it
            // there. Otherwise the new left is newX − (oldX − left): with left 100, old 150 and
            // new 170 it becomes 120. Y does the same against scrollViewer.Height.
            if (IsMouseDown && (e.LeftButton == MouseButtonState.Pressed))
            {
                //计算拖拽到的最终位置
                Point newPoint = e.GetPosition(canvas_bg);
                if (newPoint.X <= 40)
                {
                    Canvas.SetLeft((UIElement)mouseCtrl, 0);
                }
                else if (newPoint.X >= scrollViewer.ActualWidth)
                {
                    Canvas.SetLeft((UIElement)mouseCtrl, scrollViewer.ActualWidth);
                }
                else
                {
                    Canvas.SetLeft((UIElement)mouseCtrl, newPoint.X - (mousePoint.X - Canvas.GetLeft((UIElement)mouseCtrl)));
                }
                if (newPoint.Y <= 40)
                {
                    Canvas.SetTop((UIElement)mouseCtrl, 0);
                }
                else if (newPoint.Y >= scrollViewer.Height)
                {
                    Canvas.SetTop((UIElement)mouseCtrl, scrollViewer.Height);
                }
                else
                {
                    Canvas.SetTop((UIElement)mouseCtrl, newPoint.Y - (mousePoint.Y - Canvas.GetTop((UIElement)mouseCtrl)));
                }
                // Storing the new point makes the next move apply only the further offset.
                mousePoint = newPoint;
            }
        }

        /// <summary>
        /// Releasing any mouse button over the viewer ends the drag.
        /// </summary>
        private void ScrollViewer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMouseDown)
            {
                IsMouseDown = false;
            }
        }

        private void Device_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A locked view ignores mouse-down, so no drag starts and tiles stay where they are.
            if (AddDeviceParameter.IsLoackView)
            {
                return;
            }
            IsMouseDown = true;
            mousePoint = e.GetPosition(canvas_bg);
            mouseCtrl = sender;
        }

        /// <summary>
        /// The hook is added here because OnSourceInitialized is the first point at which the
        /// window's HwndSource exists.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var mainWindow = PresentationSource.FromVisual(this) as HwndSource;
            mainWindow?.AddHook(WndProc);
        }
        /// <summary>
        /// USB 设备插入插入事件
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wparam"></param>
        /// <param name="lparam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            // Any DEVICECHANGE message triggers a full rescan, whether it signals arrival or
            // removal. Returning zero without setting handled lets the message continue to normal
            // processing.
            if (msg == (Int32)WM.DEVICECHANGE)
            {
                SearchUsbDevice();
            }

            return IntPtr.Zero;
        }
        /// <summary>
        /// 查找USB设备
        /// </summary>
        private void SearchUsbDevice()
        {
            // Replaces devString with a fresh list from USBHID. When devices are present and USB
            // is not connected, each path is tried in order until one opens, but only if there is
            // no HID device or it cannot write. When the list is empty, the model at USB_IP is
            // marked offline if its connect format is USB.
            if(DevManager.devString != null)
            {
                DevManager.devString.Clear();
            }
            DevManager.devString = USBHID.Instance.GetDeviceList();
            if (DevManager.devString.Count > 0)
            {
                if (!DevManager.USB_IsConnected)
                {
                    if((USBHID.Instance.hidDevice != null && !USBHID.Instance.hidDevice.CanWrite) || (USBHID.Instance.hidDevice == null))
                    {
                        for (int i = 0; i < DevManager.devString.Count; i++)
                        {
                            if (USBHID.Instance.OpenUSBHid(DevManager.devString[i]))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                if (AddDeviceParameter.MainViewModelList.Count > 0 && DevManager.USB_IP != null)
                {
                    if (AddDeviceParameter.MainViewModelList.ContainsKey(DevManager.USB_IP))
                    {
                        if (AddDeviceParameter.MainViewModelList[DevManager.USB_IP].ConnectFormat == ParamteEnum.ConnectFormat.USB)
                        {
                            AddDeviceParameter.MainViewModelList[DevManager.USB_IP].IsOnline = false;
                        }
                    }
                }
            }
        }
    }

}
