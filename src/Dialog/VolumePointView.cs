/*
 * Edits the name and volume of a volume point on one channel, in create or modify mode as set in
 * the parameter object. In create mode a new default name is generated from the channel's point
 * names and master volume and appended to the shared names list. In modify mode the existing point
 * name and volume are shown. OK writes the name and parsed volume back into the same parameter
 * object and sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Configuration;
using WpfApp.HelpParamter;
using static WpfApp.NetData.Protocal;
using WpfApp.View.ViewDataModel;

namespace WpfApp.Dialog
{
    /// <summary>
    /// VolumePointView.xaml 的交互逻辑
    /// </summary>
    public partial class VolumePointView : winbase
    {
        AddVolumePointParameter helpparamter;
        List<TextBox> txtValues = new List<TextBox>();
        int chnnIndex;
        List<string> pointnames;
        /// <summary>
        /// The names list is shared with the caller, so a name added in create mode is visible to
        /// it.
        /// </summary>
        public VolumePointView(AddVolumePointParameter _helpparamter, int selectedChnn, List<string> names)
        {
            InitializeComponent();
            chnnIndex = selectedChnn;
            helpparamter = _helpparamter;
            pointnames = names;
            initEvent();
            ReadValue();
        }
        void ReadValue()
        {
            if (helpparamter.viewType == ParamteEnum.WindowType.Create)
            {
                initVoicePoint();
            }
            else
            {
                txt_name.Text = helpparamter.pointIndex.ToString();
                // The name cannot be edited in either mode; only the volume box takes user input.
                txt_name.IsEnabled = false;
                txt_Volume.Text = helpparamter.Volume.ToString();
            }
        }
        private void initVoicePoint()
        {
            string newName =
                VoicePointHelper.GetNewDefultName(helpparamter.multiViewModel.netConnection.vmData.vmDataModel.pointName[chnnIndex], helpparamter.multiViewModel.netConnection.vmData.vmDataModel.masterVolume[chnnIndex], LanguageConfig.VoicePoint[LanguageConfig.LangCode], pointnames);
            txt_name.Text = newName;
            txt_name.IsEnabled = false;
            // The generated name stays in the list even if the dialog is later cancelled.
            pointnames.Add(newName);
        }
        private void initEvent()
        {
            MainWindow.DialogWindow -= new EventHandler(MainWindow_DialogWindow);
            MainWindow.DialogWindow += new EventHandler(MainWindow_DialogWindow);
            btn_Cancel.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Btn_Cancel_PreviewMouseLeftButtonDown);
            btn_Insure.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Btn_Insure_PreviewMouseLeftButtonDown);
        }

        private void Btn_Insure_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            helpparamter.pointIndex = txt_name.Text.Trim();
            int vol = 0;
            // If the volume text cannot be parsed, vol stays 0 and is saved as volume 0.
            int.TryParse(txt_Volume.Text.Trim(), out vol);
            // In modify mode the entry is rejected when it equals the channel's current master
            // volume in the model, not the Volume first shown. For example, with master volume 12
            // an entry of '12' shows the unchanged tip and keeps the dialog open.
            if (helpparamter.multiViewModel.netConnection.vmData.vmDataModel.masterVolume[chnnIndex] == vol && helpparamter.viewType == ParamteEnum.WindowType.Modify)
            {
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.unchanVolume[LanguageConfig.LangCode], true);
                return;
            }
            // The parsed int is narrowed to short here.
            helpparamter.Volume = (short)vol;
            // WPF allows DialogResult to be set only on a window opened with ShowDialog.
            DialogResult = true;
            Close();
        }
        private void Btn_Cancel_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this != null)
            {
                this.Activate();
            }
        }
        private void Border_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
