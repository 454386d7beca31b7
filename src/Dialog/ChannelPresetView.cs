/*
 * Lets the user apply a channel preset file to chosen channels on connected devices. Construction
 * builds one ChannelPresetMode control per added device and subscribes to its channel-state event,
 * which keeps DevChnnList holding per-device channel selections. Browsing a folder lists its
 * .channel files with their bytes, and picking one stores a copy of the bytes plus the file name
 * without its extension. OK needs both a picked file and at least one tracked device. It then
 * rewrites the file's channel mask for each device, hands the result to that device's MainView and
 * closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Forms;
using WpfApp.Configuration;
using static WpfApp.NetData.Protocal;
using Tiger.bas.Core;
using WpfApp.CustomControls;
using System.Net;
using WpfApp.HelpParamter;
using WpfApp.View.ViewDataModel;

namespace WpfApp.Dialog
{
    /// <summary>
    /// ChannelPresetView.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelPresetView : winbase
    {
        /// <summary>
        /// Channel selection per device address, maintained by ChannelPresetMode_ChnnStateChanged
        /// and walked by the OK handler.
        /// </summary>
        Dictionary<IPAddress, bool[]> DevChnnList = new Dictionary<IPAddress, bool[]>();
        /// <summary>
        /// One control per added device, in panel order; used by reset and by OK's empty check.
        /// </summary>
        List<ChannelPresetMode> channelPresets = new List<ChannelPresetMode>();
        /// <summary>
        /// Chosen preset file name with its extension stripped, passed on to each
        /// MainView.LoadChannelPreset.
        /// </summary>
        string outpChnnPresetName;
        /// <summary>
        /// Copy of the chosen .channel file's bytes; stays null until a list entry raises
        /// ValueChanged, which OK checks first.
        /// </summary>
        byte[] PresetBytes;
        public ChannelPresetView()
        {
            // Named controls exist only after InitializeComponent, so the calls that fill panels
            // and captions must follow it.
            InitializeComponent();
            initEventHandle();
            initChannelpreset();
            ChangedLanguage();
        }
        void ChangedLanguage()
        {
            // Each caption is looked up by the current LangCode in LanguageConfig's per-language
            // tables.
            this.btn_reset.Content = LanguageConfig.Reset[LanguageConfig.LangCode];
            this.btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];
            this.Title = LanguageConfig.ChnnPreset[LanguageConfig.LangCode];
            this.txt_title.Content = LanguageConfig.ChnnPreset[LanguageConfig.LangCode];
            this.lbl_presetList.Content = LanguageConfig.chnnList[LanguageConfig.LangCode];
            this.lbl_devList.Content = LanguageConfig.devList[LanguageConfig.LangCode];
            this.btn_scan.Content = LanguageConfig.browse[LanguageConfig.LangCode];
        }
        void initChannelpreset()
        {
            // Builds one control per added device; DeviceList is indexed by the address twice, and
            // the flag tells the control whether that device connects over UDP.
            foreach (var item in AddDeviceParameter.AddDeviceList.Keys)
            {
                ChannelPresetMode channelPreset = new ChannelPresetMode();
                channelPreset.init(item, AddDeviceParameter.DeviceList[item][item], AddDeviceParameter.MainViewModelList[item].ConnectFormat == ParamteEnum.ConnectFormat.UDP);
                channelPreset.ChnnStateChanged += new EventHandler(ChannelPresetMode_ChnnStateChanged);
                this.channelPresets.Add(channelPreset);
                this.pnl_devList.Children.Add(channelPreset);
            }
        }
        void initEventHandle()
        {
            // Removing before adding keeps this window from being subscribed twice to the static
            // DialogWindow event.
            MainWindow.DialogWindow -= new EventHandler(MainWindow_DialogWindow);
            MainWindow.DialogWindow += new EventHandler(MainWindow_DialogWindow);

            this.btn_close.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Btn_close_PreviewMouseLeftButtonDown);
            this.btn_scan.PreviewMouseLeftButtonDown += Btn_Scane_PreviewMouseLeftButtonDown;
            this.btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            this.btn_ok.PreviewMouseLeftButtonDown += Btn_OK_PreviewMouseLeftButtonDown;
        }
        void Btn_reset_PreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            // Resets every device control, then clears DevChnnList so that OK reports no channel
            // selected until new ticks arrive.
            foreach (var item in channelPresets)
            {
                item.reset();
            }
            this.DevChnnList.Clear();
        }
        void Btn_OK_PreviewMouseLeftButtonDown(object sender, EventArgs e)
        {
            // A preset file must be chosen first, and at least one device must be tracked with a
            // channel state.
            if (this.PresetBytes == null)
            {
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.unSelectedPresetFile[LanguageConfig.LangCode], true);
                return;
            }
            if (channelPresets.Count == 0 || DevChnnList.Count == 0)
            {
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.unSelectedChnn[LanguageConfig.LangCode], true);
                return;
            }

            foreach (var item in DevChnnList.Keys)
            {
                bool[] chnn = DevChnnList[item];
                // Devices without a MainView entry are skipped silently.
                if (AddDeviceParameter.MainViewList.ContainsKey(item))
                {
                    MainViewModel main = AddDeviceParameter.MainViewModelList[item];
                    MainView view = AddDeviceParameter.MainViewList[item];
                    // Flags are built for four channels, and index i of the selection maps to byte
                    // i.
                    byte[] linkChnnFlag = new byte[4];
                    bool LinkChnSelected = false;
                    var linkChnnIndexList = GetLinkChnIndex(main.LinkParameter.outputLink);//得到链路通道输出
                    for (int i = 0; i < chnn.Length; i++)
                    {
                        // LinkChnSelected turns true as soon as any link output index lies within
                        // the selection's length, whether or not that channel was ticked. Example:
                        // selection {true,false,false,false} with outputLink
                        // {false,true,true,false} gives link indices [1,2]; i=1 matches, so the
                        // flags end as {1,1,1,0} after the loop below. With no link outputs the
                        // flags simply mirror the ticks.
                        if (LinkChnSelected == false && linkChnnIndexList.Contains(i))
                        {
                            LinkChnSelected = true;
                        }
                        linkChnnFlag[i] = Convert.ToByte(chnn[i] ? 1 : 0);//获取被选中的通道数
                    }
                    if (LinkChnSelected)
                        //刷新链路
                        foreach (var i in linkChnnIndexList)
                        {
                            linkChnnFlag[i] = 1;
                        }
                    // The preset is rebuilt separately for each device so that each one gets its
                    // own channel mask.
                    view.LoadChannelPreset(GetChnnPreset(this.PresetBytes, linkChnnFlag), linkChnnFlag, outpChnnPresetName);
                }
            }
            Close();
        }
        /// <summary>
        /// Parses the file bytes into ChannelPresetCmdData, replaces only its chnn mask and
        /// serializes the struct back; no other field is touched here.
        /// </summary>
        private byte[] GetChnnPreset(byte[] bytes, byte[] chnn)
        {
            ChannelPresetCmdData predata = (ChannelPresetCmdData)DataPack.ToStruct(bytes, typeof(ChannelPresetCmdData));
            predata.chnn = chnn;
            return DataPack.ToBytes(predata);
        }
        /// <summary>
        /// Returns the positions of true entries. For example, {false,true,true,false} gives [1,2],
        /// and an empty or all-false list gives an empty list.
        /// </summary>
        private List<int> GetLinkChnIndex(List<bool> vs)
        {
            List<int> vs_temp = new List<int>();
            for (int i = 0; i < vs.Count; i++)
            {
                if (vs[i])
                {
                    vs_temp.Add(i);
                }
            }
            return vs_temp;
        }
        void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            // Brings this dialog to the front whenever the main window raises DialogWindow.
            if (this != null)
            {
                this.Activate();
            }
        }

        private void Btn_close_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }
        void ChannelPresetMode_ChnnStateChanged(object sender, EventArgs e)
        {
            ChannelPresetMode mode = (ChannelPresetMode)sender;
            // A tracked device keeps its latest state while any channel is ticked and is dropped
            // otherwise. An untracked device is added with whatever state it reports, even an
            // all-false one.
            if (this.DevChnnList.ContainsKey(mode.address))
            {
                if (IsHaveChnnSelected(mode.ChnnState))
                {
                    DevChnnList[mode.address] = mode.ChnnState;
                }
                else
                {
                    DevChnnList.Remove(mode.address);
                }
            }
            else
            {
                DevChnnList.Add(mode.address, mode.ChnnState);
            }
        }
        /// <summary>
        /// Stops at the first ticked channel; an empty array yields false.
        /// </summary>
        bool IsHaveChnnSelected(bool[] vs)
        {
            bool isHave = false;
            for (int i = 0; i < vs.Length; i++)
            {
                if (vs[i])
                {
                    isHave = true;
                    break;
                }
            }
            return isHave;
        }
        private void Btn_Scane_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FolderBrowserDialog browserDialog = new FolderBrowserDialog();
            var dilogresult = browserDialog.ShowDialog();
            // Only Cancel aborts; any other result goes on to read the chosen folder.
            if (dilogresult == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            string path = browserDialog.SelectedPath.Trim();
            this.txt_path.Text = path;
            DirectoryInfo folder = new DirectoryInfo(path);
            var filelist = folder.GetFiles("*.channel");
            // Rebuilds the list from scratch. An earlier file's bytes in PresetBytes stay in
            // effect until another entry raises ValueChanged.
            this.pnl_presetList.Children.Clear();
            for (int i = 0; i < filelist.Length; i++)
            {
                PresetMode presetMode = new PresetMode();
                presetMode.IsLocked = false;
                presetMode.MyContent = filelist[i].Name;
                // PresetID is the file's position in this folder listing.
                presetMode.PresetID = i;
                presetMode.ValueChanged += PresetMode_ValueChanged;
                //读取文件信息
                var stream = new FileStream(filelist[i].FullName, FileMode.Open, FileAccess.Read);
                byte[] filebytes = new byte[stream.Length];
                stream.Read(filebytes, 0, filebytes.Length);
                stream.Close();
                stream.Dispose();
                presetMode.Tag = filebytes;
                this.pnl_presetList.Children.Add(presetMode);
            }
        }

        void PresetMode_ValueChanged(object sender, EventArgs e)
        {
            PresetMode mode = (PresetMode)sender;
            byte[] chnnPreset = (byte[])mode.Tag;
            // Copies the bytes, so later changes to the entry's Tag array do not reach
            // PresetBytes.
            PresetBytes = new byte[chnnPreset.Length];
            Array.ConstrainedCopy(chnnPreset, 0, PresetBytes, 0, chnnPreset.Length);
            // The listing filter ensures the name has a '.', so for example 'Hall.channel' becomes
            // 'Hall'.
            int lastIndex = mode.MyContent.LastIndexOf('.');
            outpChnnPresetName = mode.MyContent.Substring(0, lastIndex);//去掉后缀
        }

        private void Border_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // WPF's DragMove requires the left button to be down, so it is called only while the
            // left button is pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
