/*
 * Lets the user manage device presets in one of four modes chosen by PresetType: rename or lock a
 * preset, load a preset on the device, export selected presets to a .bck file, or restore selected
 * presets from such a file. Three panels are built here: a PresetMode row list (presetList) and a
 * checkbox list (presetList2), both filled once per preset id, and a checkbox list (presetList3)
 * rebuilt from each imported file. The OK button checks the inputs for the current mode and then
 * calls MainViewModel or raises StorePreset, LoadingPreset or UploadOrSavePreset for the host to
 * act on. Device packets arriving through the two DevManager handlers update the preset names and
 * the current selection, but only for packets from the address in IP.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tiger.bas.Core;
using WpfApp.Configuration;
using WpfApp.Dialog;
using WpfApp.HelpParamter;
using static WpfApp.NetData.Protocal;
using WpfApp.View.ViewDataModel;

namespace WpfApp.CustomControls
{
  public partial class PresetStoreMode : UserControl
  {
    /// <summary>
    /// Backs ViewIndex, which the PresetType setter sets to 0 for Upload, 1 for ModifyStore, 2 for
    /// Store and 3 for Backup; the default is 0.
    /// </summary>
    public static readonly DependencyProperty ViewIndexProperty = DependencyProperty.Register(nameof (ViewIndex), typeof (int), typeof (PresetStoreMode), (PropertyMetadata) new UIPropertyMetadata((object) 0));
    /// <summary>
    /// Set when the user presses the restore "All" checkbox, so its Checked handler can tell a user
    /// click from a change made in code; the handler clears it again.
    /// </summary>
    private bool backup_IsMouseDown;
    /// <summary>
    /// Same role as backup_IsMouseDown, for the export "All" checkbox chk_store.
    /// </summary>
    private bool chk_store_IsMouseDown;
    private preset_scene_name_cmd_payload _preset_scene_name;
    private int _PresetId;
    private ParamteEnum.PresetControlType presetControlType;
    /// <summary>
    /// Maps a scene id to the first imported record with that id; OK in Backup mode reads from it.
    /// </summary>
    private Dictionary<int, audio_db_t> loadPresetList = new Dictionary<int, audio_db_t>();
    /// <summary>
    /// Scene ids of the restore checkboxes now ticked, in the order they were ticked;
    /// BackUp_Checked adds or removes an id on every toggle.
    /// </summary>
    private List<int> loadPresetIdList = new List<int>();
    /// <summary>
    /// One row per preset id, so ModeList[id] is preset id; checkBoxes uses the same indexing.
    /// </summary>
    private List<PresetMode> ModeList = new List<PresetMode>();
    private List<CheckBox> checkBoxes = new List<CheckBox>();

    /// <summary>
    /// Address of the device this control serves; both DevManager handlers compare each packet's
    /// address with it, so it must be set before packets arrive.
    /// </summary>
    public IPAddress IP { get; set; }

    /// <summary>
    /// Raised with a null sender when Cancel is pressed.
    /// </summary>
    public event EventHandler Closed;

    /// <summary>
    /// Raised in Store mode with the List&lt;int&gt; of checked preset ids as sender, after
    /// MainViewModel.StorePath has been set.
    /// </summary>
    public event EventHandler StorePreset;

    /// <summary>
    /// Raised in Backup mode with the List&lt;audio_db_t&gt; of selected imported presets as
    /// sender.
    /// </summary>
    public event EventHandler LoadingPreset;

    public event EventHandler UploadOrSavePreset;

    public PresetStoreMode()
    {
      // The subscriptions and rows must exist before ChangeLanguage runs, because it writes to the
      // rows' labels.
      this.InitializeComponent();
      this.initEventHandle();
      this.initList();
      this.ChangeLanguage();
    }

    private void initEventHandle()
    {
      this.btn_cancel.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.Btn_cancel_PreviewMouseLeftButtonDown);
      this.btn_ok.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.Btn_ok_PreviewMouseLeftButtonDown);
      this.btn_storePath.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.btn_storePath_PreviewMouseLeftButtonDown);
      this.btn_backup.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.btn_backup_PreviewMouseLeftButtonDown);
      this.chk_store.Checked += new RoutedEventHandler(this.Chk_store_Checked);
      // Checked and Unchecked share one handler, which copies the current IsChecked state.
      this.chk_store.Unchecked += new RoutedEventHandler(this.Chk_store_Checked);
      this.chk_backup.Checked += new RoutedEventHandler(this.Chk_backup_Checked);
      this.chk_backup.Unchecked += new RoutedEventHandler(this.Chk_backup_Checked);
      // Preview mouse-down fires before the click changes IsChecked, so the flag is already set
      // when the Checked or Unchecked handler runs.
      this.chk_store.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.Chk_backup_PreviewMouseLeftButtonDown);
      this.chk_backup.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.Chk_backup_PreviewMouseLeftButtonDown);
      // SysConfig.LanguageChanged is static and keeps this control referenced; removing the
      // handler first keeps this instance subscribed at most once.
      SysConfig.LanguageChanged -= new EventHandler<EventArgs>(this.SysConfig_LanguageChanged);
      SysConfig.LanguageChanged += new EventHandler<EventArgs>(this.SysConfig_LanguageChanged);
      this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.PresetStoreMode_IsVisibleChanged);
    }

    private void Chk_backup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Only the two "All" checkboxes are wired here, so any sender other than chk_backup is
      // chk_store.
      if ((CheckBox) sender == this.chk_backup)
        this.backup_IsMouseDown = true;
      else
        this.chk_store_IsMouseDown = true;
    }

    private void PresetStoreMode_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Re-syncs the highlighted row with the view model's current preset each time visibility
      // changes; when CurrPresetID is out of range, every row is cleared instead.
      if (this.MainViewModel == null)
        return;
      if (this.MainViewModel.CurrPresetID < this.ModeList.Count)
      {
        this.PresetId = this.MainViewModel.CurrPresetID;
      }
      else
      {
        for (int index = 0; index < this.ModeList.Count; ++index)
          this.ModeList[index].IsChecked = false;
      }
    }

    private void SysConfig_LanguageChanged(object sender, EventArgs e)
    {
      this.ChangeLanguage();
    }

    private void ChangeLanguage()
    {
      // Rebuilds every visible caption from LanguageConfig tables indexed by LangCode.
      this.lbl_backup_name.Content = (object) LanguageConfig.backup_name[LanguageConfig.LangCode];
      this.btn_ok.Content = (object) LanguageConfig.OK[LanguageConfig.LangCode];
      this.lbl_restore.Content = (object) LanguageConfig.Restorepath[LanguageConfig.LangCode];
      this.chk_backup.Content = (object) LanguageConfig.All[LanguageConfig.LangCode];
      this.chk_store.Content = (object) LanguageConfig.All[LanguageConfig.LangCode];
      this.lbl_back_path.Content = (object) LanguageConfig.backupPath[LanguageConfig.LangCode];
      this.btn_storePath.ToolTip = (object) LanguageConfig.backupPath[LanguageConfig.LangCode];
      this.lbl_curr_preset.Content = (object) LanguageConfig.currPreset[LanguageConfig.LangCode];
      this.lbl_preset_name.Content = (object) LanguageConfig.presetName[LanguageConfig.LangCode];
      this.chk_locked.Content = (object) LanguageConfig.Locked[LanguageConfig.LangCode];
      this.btn_backup.ToolTip = (object) LanguageConfig.presetPath[LanguageConfig.LangCode];
      this.btn_ok.Content = (object) LanguageConfig.OK[LanguageConfig.LangCode];
      // Generic labels such as "3:Preset" replace preset names only while offline, so names read
      // from a connected device are kept.
      if (this.MainViewModel != null && !this.MainViewModel.IsOnline)
      {
        for (int index = 0; index < this.ModeList.Count; ++index)
        {
          this.ModeList[index].MyContent = string.Concat((object) (index + 1), (object) ":", (object) LanguageConfig.Preset[LanguageConfig.LangCode]);
          this.checkBoxes[index].Content = (object) (string.Concat((object) (index + 1), (object) ":", (object) LanguageConfig.Preset[LanguageConfig.LangCode]));
        }
      }
      // The tip label follows the active mode, the same text the PresetType setter assigns.
      switch (this.PresetType)
      {
        case ParamteEnum.PresetControlType.Store:
          this.lbl_tip.Content = (object) LanguageConfig.backup[LanguageConfig.LangCode];
          break;
        case ParamteEnum.PresetControlType.Backup:
          this.lbl_tip.Content = (object) LanguageConfig.RestorePreset[LanguageConfig.LangCode];
          break;
        case ParamteEnum.PresetControlType.ModifyStore:
          this.lbl_tip.Content = (object) LanguageConfig.StoragePreset[LanguageConfig.LangCode];
          break;
        case ParamteEnum.PresetControlType.Upload:
          this.lbl_tip.Content = (object) LanguageConfig.Downscene[LanguageConfig.LangCode];
          break;
      }
    }

    /// <summary>
    /// Handles a preset-name packet: it is decoded into preset_scene_name, whose setter refreshes
    /// that row's label and lock state. MainViewModel.presetName is replaced only when the packet's
    /// scene id matches the current one or equals byte.MaxValue.
    /// </summary>
    public void DevManager_PresetNameEventHandle(object sender, EventArgs e)
    {
      PackData packData = (PackData) sender;
      // Packets from other devices are ignored; the match compares the string forms of the two
      // addresses.
      if (!packData.IP.ToString().Equals(this.IP.ToString()))
        return;
      preset_scene_name_cmd_payload structure = (preset_scene_name_cmd_payload) DataPack.ToStruct(packData.DataMsg, typeof (preset_scene_name_cmd_payload));
      AddDeviceParameter.GetVaildData(structure.preset_scene_name);
      this.preset_scene_name = structure;
      if ((int) structure.scene_id != (int) this.MainViewModel.presetName.scene_id && (int) structure.scene_id != (int) byte.MaxValue)
        return;
      this.MainViewModel.presetName = structure;
    }

    /// <summary>
    /// Handles a load/save packet. Only sub_cmd 0 with a scene id inside the list is accepted; that
    /// preset then becomes the selection here and in MainViewModel.
    /// </summary>
    public void DevManager_PresetLoadSaveEventHandle(object sender, EventArgs e)
    {
      PackData packData = (PackData) sender;
      if (!packData.IP.ToString().Equals(this.IP.ToString()))
        return;
      preset_scene_load_save_cmd_payload structure = (preset_scene_load_save_cmd_payload) DataPack.ToStruct(packData.DataMsg, typeof (preset_scene_load_save_cmd_payload));
      if (structure.sub_cmd != (byte) 0)
        return;
      // Range check first, because the PresetId setter indexes ModeList and would throw on an id
      // past the end.
      if ((int) structure.scene_id >= this.ModeList.Count)
        return;
      this.PresetId = (int) structure.scene_id;
      this.CurrPresetID = this.PresetId;
      this.MainViewModel.CurrPresetID = this.PresetId;
      preset_scene_name_cmd_payload sceneNameCmdPayload = new preset_scene_name_cmd_payload(0);
      sceneNameCmdPayload.scene_id = Convert.ToByte(this.PresetId);
      sceneNameCmdPayload.locked = Convert.ToByte(this.ModeList[this.PresetId].IsLocked ? 1 : 0);
      // Recovers the name from the "n:name" label; for "3:Hall" the second part is "Hall".
      string[] strArray = this.ModeList[this.PresetId].MyContent.ToString().Split(':');
      byte[] nameBytes = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, strArray[1].Trim());
      // The payload name field takes at most 32 bytes, so a 40-byte GB2312 name keeps only its
      // first 32 bytes.
      Array.ConstrainedCopy((Array) nameBytes, 0, (Array) sceneNameCmdPayload.preset_scene_name, 0, nameBytes.Length > 32 ? 32 : nameBytes.Length);
      this.MainViewModel.presetName = sceneNameCmdPayload;
    }

    private void Chk_backup_Checked(object sender, RoutedEventArgs e)
    {
      // Copies the "All" state to every restore checkbox only when the user clicked it. Those
      // changes fire BackUp_Checked while the flag is still set, which stops them from writing
      // back to the "All" box.
      if (this.backup_IsMouseDown)
      {
        foreach (CheckBox child in this.presetList3.Children)
          child.IsChecked = this.chk_backup.IsChecked;
      }
      this.backup_IsMouseDown = false;
    }

    /// <summary>
    /// Preset records parsed from the last chosen .bck file.
    /// </summary>
    public List<audio_db_t> audio_Db_Ts { get; set; }

    /// <summary>
    /// Lets the user pick a .bck file, reads it whole into memory and parses it through
    /// MainViewModel.ImportPreset into a new restore list.
    /// </summary>
    private void btn_backup_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Filter = "(.bck)|*.bck";
      bool? nullable = openFileDialog.ShowDialog();
      bool flag = true;
      // Continues only when the dialog returned true; cancel or close returns null or false.
      if (!(nullable.GetValueOrDefault() == flag & nullable.HasValue))
        return;
      // Set in code while backup_IsMouseDown is false, so the children are not touched; the old
      // selection ids are dropped because the panel is rebuilt below.
      this.chk_backup.IsChecked = new bool?(false);
      this.loadPresetIdList.Clear();
      this.txt_backup.ToolTip = (object) openFileDialog.FileName;
      this.txt_backup.Text = openFileDialog.FileName;
      FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);
      byte[] buffer = new byte[fileStream.Length];
      fileStream.Read(buffer, 0, buffer.Length);
      fileStream.Close();
      fileStream.Dispose();
      // A file shorter than one preset (MainViewModel.PresetSize bytes) is rejected with a message
      // and is not parsed.
      if (buffer.Length < this.MainViewModel.PresetSize)
      {
        MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.presetFileWrong[LanguageConfig.LangCode], true);
        return;
      }
      this.audio_Db_Ts = this.MainViewModel.ImportPreset(buffer);
      this.GetImportPresetList();
    }

    /// <summary>
    /// Builds one checkbox per imported record, tagged with its scene id. If two records share an
    /// id, both get a checkbox but the dictionary keeps only the first, so both map to that record.
    /// </summary>
    private void GetImportPresetList()
    {
      this.loadPresetList.Clear();
      this.presetList3.Children.Clear();
      for (int index = 0; index < this.audio_Db_Ts.Count; ++index)
      {
        audio_db_t audioDbT = this.audio_Db_Ts[index];
        int scene_id = (int) audioDbT.preset_scene_name_cmd_payload.scene_id;
        CheckBox checkBox = this.GetCheckBox(scene_id, AddDeviceParameter.GetEncodingByteToString(AddDeviceParameter.Encoding_gb2312, audioDbT.preset_scene_name_cmd_payload.preset_scene_name));
        checkBox.Checked += new RoutedEventHandler(this.BackUp_Checked);
        checkBox.Unchecked += new RoutedEventHandler(this.BackUp_Checked);
        this.presetList3.Children.Add((UIElement) checkBox);
        if (!this.loadPresetList.ContainsKey(scene_id))
          this.loadPresetList.Add(scene_id, audioDbT);
      }
    }

    private void BackUp_Checked(object sender, RoutedEventArgs e)
    {
      // Tag holds the scene id set by GetCheckBox. The id is added when absent and removed when
      // present, so the list follows each toggle.
      int index = int.Parse(((CheckBox) sender).Tag.ToString());
      if (!this.loadPresetIdList.Contains(index))
        this.loadPresetIdList.Add(index);
      else
        this.loadPresetIdList.Remove(index);
      bool? isChecked = this.chk_backup.IsChecked;
      // When the user has not just clicked "All" and it is ticked, it is re-evaluated; unticking
      // any single preset therefore clears "All".
      if (!isChecked.Value || this.backup_IsMouseDown)
        return;
      CheckBox checkBox = this.chk_backup;
      isChecked = new bool?(this.IsAllChecked(this.presetList3));
      bool? nullable = isChecked;
      checkBox.IsChecked = nullable;
    }

    /// <summary>
    /// Same rule as BackUp_Checked for the export list: clears "All" once any single box is
    /// unticked, unless the user just clicked "All".
    /// </summary>
    private void Store_Checked(object sender, RoutedEventArgs e)
    {
      bool? isChecked = this.chk_store.IsChecked;
      if (!isChecked.Value || this.chk_store_IsMouseDown)
        return;
      CheckBox chkStore = this.chk_store;
      isChecked = new bool?(this.IsAllChecked(this.presetList2));
      bool? nullable = isChecked;
      chkStore.IsChecked = nullable;
    }

    private bool IsAllChecked(WrapPanel pnllist)
    {
      // Returns false when the restore panel is empty; otherwise true only if every child of the
      // given panel is ticked.
      if (this.presetList3.Children.Count == 0)
        return false;
      foreach (CheckBox child in pnllist.Children)
      {
        bool? isChecked = child.IsChecked;
        if (!isChecked.Value)
          return false;
      }
      return true;
    }

    private void Chk_store_Checked(object sender, RoutedEventArgs e)
    {
      // Copies the export "All" state to every per-preset checkbox only when the user clicked it.
      if (this.chk_store_IsMouseDown)
      {
        foreach (CheckBox checkBox in this.checkBoxes)
          checkBox.IsChecked = this.chk_store.IsChecked;
      }
      this.chk_store_IsMouseDown = false;
    }

    private void btn_storePath_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Chooses the folder for an export; the path is read from txt_store when OK is pressed.
      System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        return;
      this.txt_store.ToolTip = (object) folderBrowserDialog.SelectedPath;
      this.txt_store.Text = folderBrowserDialog.SelectedPath;
    }

    private void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Every mode needs the device online; offline, only a message is shown.
      if (!this.MainViewModel.IsOnline)
        MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.onecheck[LanguageConfig.LangCode], true);
      else if (this.PresetType == ParamteEnum.PresetControlType.ModifyStore)
      {
        bool? isChecked = this.chk_locked.IsChecked;
        // Changing a locked preset, or locking one, needs the Technician user type; others get a
        // permission message and nothing changes.
        if (this.ModeList[this.PresetId].IsLocked || isChecked.Value)
        {
          if ((ParamteEnum.UserType) this.MainViewModel.userType != ParamteEnum.UserType.Technician)
          {
            MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.pwd_lim_error[LanguageConfig.LangCode], true);
            return;
          }
        }
        // Nothing changes unless the user confirms.
        if (!MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.StoragePresetTip[LanguageConfig.LangCode], true))
          return;
        // Local row, lock state and export checkbox label are updated before
        // MainViewModel.SetPresetName sends the change.
        this.ModeList[this.PresetId].MyContent = string.Concat((object) (this.PresetId + 1), (object) ":", (object) this.txt_presetName.Text);
        PresetMode mode = this.ModeList[this.PresetId];
        isChecked = this.chk_locked.IsChecked;
        bool flag = isChecked.Value;
        mode.IsLocked = flag;
        this.checkBoxes[this.PresetId].Content = (object) this.ModeList[this.PresetId].MyContent;
        this.MainViewModel.SetPresetName(this.PresetId, this.txt_presetName.Text, isChecked.Value);
      }
      else
      {
        switch (this.PresetType)
        {
          case ParamteEnum.PresetControlType.Store:
            // Export needs a folder, a file name and at least one ticked preset, checked in that
            // order; the first that fails shows its message.
            if (string.IsNullOrEmpty(this.txt_store.Text))
            {
              MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.uncheck_preset_path[LanguageConfig.LangCode], true);
              break;
            }
            if (string.IsNullOrEmpty(this.txt_storeName.Text))
            {
              MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.uncheck_preset_name[LanguageConfig.LangCode], true);
              break;
            }
            List<int> presetCheckedId = this.GetPresetCheckedID();
            if (presetCheckedId.Count == 0)
            {
              MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.uncheck_preset[LanguageConfig.LangCode], true);
              break;
            }
            // Folder "D:\out" and name "hall" give the path "D:\out\hall.bck".
            this.MainViewModel.StorePath = this.txt_store.Text + "\\" + this.txt_storeName.Text + ".bck";
            this.StorePreset?.Invoke((object) presetCheckedId, (EventArgs) null);
            break;
          case ParamteEnum.PresetControlType.Upload:
            if (!MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.StoragePresetTip[LanguageConfig.LangCode], true))
              break;
            // Selects the chosen preset and builds its name payload from the row label, trimmed to
            // 32 bytes, before MainViewModel.LoadSavePreset is called with sub command 0.
            this.CurrPresetID = this.PresetId;
            this.MainViewModel.CurrPresetID = this.PresetId;
            preset_scene_name_cmd_payload nameCmdPayload = new preset_scene_name_cmd_payload(0);
            nameCmdPayload.scene_id = Convert.ToByte(this.PresetId);
            nameCmdPayload.locked = Convert.ToByte(this.ModeList[this.PresetId].IsLocked ? 1 : 0);
            string[] strArray = this.ModeList[this.PresetId].MyContent.Split(':');
            byte[] stringToByte = AddDeviceParameter.GetEncodingStringToByte(AddDeviceParameter.Encoding_gb2312, strArray[1]);
            Array.ConstrainedCopy((Array) stringToByte, 0, (Array) nameCmdPayload.preset_scene_name, 0, stringToByte.Length > 32 ? 32 : stringToByte.Length);
            this.MainViewModel.presetName = nameCmdPayload;
            this.MainViewModel.LoadSavePreset(this.PresetId, (byte) 0, null);
            this.UploadOrSavePreset((object) ParamteEnum.FileTye.UpLoad, (EventArgs) null);
            break;
          case ParamteEnum.PresetControlType.Backup:
            // Restore needs a chosen file, at least one ticked preset and a confirmation, in that
            // order.
            if (string.IsNullOrEmpty(this.txt_backup.Text))
            {
              MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.uncheck_preset_file[LanguageConfig.LangCode], true);
              break;
            }
            if (this.loadPresetIdList.Count == 0)
            {
              MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.uncheck_preset[LanguageConfig.LangCode], true);
              break;
            }
            if (!MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.StoragePresetTip[LanguageConfig.LangCode], true))
              break;
            List<audio_db_t> audioDbTList = new List<audio_db_t>();
            bool flag = false;
            // The lock flag stays set once any selected id has a locked row, so a non-Technician
            // is stopped at that point and no event is raised. Ids not below ModeList.Count are
            // not checked for locks.
            for (int index = 0; index < this.loadPresetIdList.Count; ++index)
            {
              int loadPresetId = this.loadPresetIdList[index];
              if (this.ModeList.Count > loadPresetId && this.ModeList[loadPresetId].IsLocked)
                flag = true;
              if (flag && (ParamteEnum.UserType) this.MainViewModel.userType != ParamteEnum.UserType.Technician)
              {
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.pwd_lim_error[LanguageConfig.LangCode], true);
                return;
              }
              audio_db_t audioDbT = this.loadPresetList[loadPresetId];
              audioDbTList.Add(audioDbT);
            }
            // Records follow loadPresetIdList, i.e. the order in which the boxes were ticked.
            this.LoadingPreset?.Invoke((object) audioDbTList, (EventArgs) null);
            break;
        }
      }
    }

    private void Btn_cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      this.Closed?.Invoke((object) null, (EventArgs) null);
    }

    public MainViewModel MainViewModel { get; set; }

    public int CurrPresetID { get; set; }

    public preset_scene_name_cmd_payload preset_scene_name
    {
      get
      {
        return this._preset_scene_name;
      }
      // Storing a payload whose name array is set also refreshes the matching row through
      // SetPreset.
      set
      {
        this._preset_scene_name = value;
        if (value.preset_scene_name == null)
          return;
        this.SetPreset();
      }
    }

    public int ViewIndex
    {
      get
      {
        return (int) this.GetValue(PresetStoreMode.ViewIndexProperty);
      }
      set
      {
        this.SetValue(PresetStoreMode.ViewIndexProperty, (object) value);
      }
    }

    /// <summary>
    /// Applies preset_scene_name to its row. Scene id 2 with name "Hall" gives the label "3:Hall"
    /// on both the row and its export checkbox, and the lock state comes from locked == 1. Ids past
    /// the list are ignored.
    /// </summary>
    private void SetPreset()
    {
      byte sceneId = this.preset_scene_name.scene_id;
      if ((int) sceneId >= this.ModeList.Count)
        return;
      string byteToString = AddDeviceParameter.GetEncodingByteToString(AddDeviceParameter.Encoding_gb2312, this.preset_scene_name.preset_scene_name);
      PresetMode presetMode = this.ModeList[(int) sceneId];
      presetMode.IsLocked = this.preset_scene_name.locked == (byte) 1;
      this.ModeList[(int) sceneId].MyContent = string.Concat((object) ((int) sceneId + 1), (object) ":", (object) byteToString);
      // The name box and the highlight change only when the view model already holds a name
      // payload; the row is highlighted only if it is that payload's scene.
      if (this.MainViewModel != null && this.MainViewModel.presetName.preset_scene_name != null)
      {
        PresetMode presetMode1 = this.ModeList[(int) sceneId];
        presetMode1.IsChecked = (int) sceneId == (int) this.MainViewModel.presetName.scene_id;
        this.txt_presetName.Text = byteToString;
      }
      this.checkBoxes[(int) sceneId].Content = (object) (string.Concat((object) ((int) sceneId + 1), (object) ":", (object) byteToString));
    }

    /// <summary>
    /// Rebuilds all rows and export checkboxes for AddDeviceParameter.PresetCount presets. Each row
    /// is first named with the localized preset word plus its number, so id 0 is labelled "1:"
    /// followed by that word and "1".
    /// </summary>
    private void initList()
    {
      this.ModeList.Clear();
      this.presetList.Children.Clear();
      this.checkBoxes.Clear();
      this.presetList2.Children.Clear();
      for (int id = 0; id < AddDeviceParameter.PresetCount; ++id)
      {
        this.GetPresetMode(id, LanguageConfig.Preset[LanguageConfig.LangCode] + (id + 1).ToString(), false);
        this.ModeList[id].IsChecked = true;
      }
    }

    /// <summary>
    /// Adds the row and its export checkbox at the same time, which keeps ModeList, checkBoxes and
    /// both panels indexed by preset id.
    /// </summary>
    private void GetPresetMode(int id, string name, bool islocked)
    {
      PresetMode presetMode = new PresetMode();
      presetMode.Margin = new Thickness(4.0, 0.0, 4.0, 0.0);
      presetMode.Height = 30.0;
      presetMode.Width = 200.0;
      presetMode.IsLocked = islocked;
      presetMode.PresetID = id;
      presetMode.MyContent = string.Concat((object) (id + 1), (object) ":", (object) name);
      presetMode.ValueChanged += new EventHandler(this.PresetMode_ValueChanged);
      this.presetList.Children.Add((UIElement) presetMode);
      this.ModeList.Add(presetMode);
      CheckBox checkBox = this.GetCheckBox(id, name);
      checkBox.Checked += new RoutedEventHandler(this.Store_Checked);
      checkBox.Unchecked += new RoutedEventHandler(this.Store_Checked);
      this.presetList2.Children.Add((UIElement) checkBox);
      this.checkBoxes.Add(checkBox);
    }

    /// <summary>
    /// Builds a checkbox whose Tag is the preset id and whose label is the 1-based "n:name"; both
    /// lists use this format.
    /// </summary>
    private CheckBox GetCheckBox(int id, string name)
    {
      CheckBox checkBox = new CheckBox();
      checkBox.Tag = (object) id;
      checkBox.Height = 30.0;
      checkBox.Width = 200.0;
      checkBox.Margin = new Thickness(4.0, 0.0, 0.0, 0.0);
      checkBox.Content = (object) (string.Concat((object) (id + 1), (object) ":", (object) name));
      checkBox.Style = (Style) AddDeviceParameter.dicStyle[(object) "CheckedBox"];
      return checkBox;
    }

    public int PresetId
    {
      get
      {
        return this._PresetId;
      }
      // Stores the id and marks that row. The id must be below ModeList.Count, or the List indexer
      // throws, so callers range-check first.
      set
      {
        this._PresetId = value;
        this.ModeList[value].IsChecked = true;
      }
    }

    /// <summary>
    /// A row selection matters only in Upload and ModifyStore mode. It fills the name box for that
    /// mode, and in ModifyStore also the lock box, then makes the row the current preset.
    /// </summary>
    private void PresetMode_ValueChanged(object sender, EventArgs e)
    {
      PresetMode presetMode = (PresetMode) sender;
      switch (this.PresetType)
      {
        case ParamteEnum.PresetControlType.Upload:
          string[] strArray1 = presetMode.MyContent.ToString().Split(':');
          this.txt_upload.Text = strArray1[1];
          this.PresetId = presetMode.PresetID;
          break;
        case ParamteEnum.PresetControlType.ModifyStore:
          this.chk_locked.IsChecked = new bool?(presetMode.IsLocked);
          string[] strArray2 = presetMode.MyContent.ToString().Split(':');
          this.txt_presetName.Text = strArray2[1];
          this.PresetId = presetMode.PresetID;
          break;
      }
    }

    public ParamteEnum.PresetControlType PresetType
    {
      get
      {
        return this.presetControlType;
      }
      set
      {
        // Each mode shows exactly one list: the row list for Upload and ModifyStore, the export
        // checkboxes for Store and the imported checkboxes for Backup.
        this.presetControlType = value;
        switch (value)
        {
          case ParamteEnum.PresetControlType.Store:
            this.ViewIndex = 2;
            this.presetListScrol.Visibility = Visibility.Collapsed;
            this.presetListScrol2.Visibility = Visibility.Visible;
            this.presetListScrol3.Visibility = Visibility.Collapsed;
            this.lbl_tip.Content = (object) LanguageConfig.backup[LanguageConfig.LangCode];
            // Entering Store mode starts with no preset ticked for export.
            for (int index = 0; index < this.checkBoxes.Count; ++index)
              this.checkBoxes[index].IsChecked = new bool?(false);
            break;
          case ParamteEnum.PresetControlType.Backup:
            this.lbl_tip.Content = (object) LanguageConfig.RestorePreset[LanguageConfig.LangCode];
            this.ViewIndex = 3;
            this.presetListScrol.Visibility = Visibility.Collapsed;
            this.presetListScrol2.Visibility = Visibility.Collapsed;
            this.presetListScrol3.Visibility = Visibility.Visible;
            break;
          case ParamteEnum.PresetControlType.ModifyStore:
            this.ViewIndex = 1;
            this.lbl_tip.Content = (object) LanguageConfig.StoragePreset[LanguageConfig.LangCode];
            this.presetListScrol.Visibility = Visibility.Visible;
            this.presetListScrol2.Visibility = Visibility.Collapsed;
            this.presetListScrol3.Visibility = Visibility.Collapsed;
            break;
          case ParamteEnum.PresetControlType.Upload:
            this.lbl_tip.Content = (object) LanguageConfig.Downscene[LanguageConfig.LangCode];
            this.ViewIndex = 0;
            this.presetListScrol.Visibility = Visibility.Visible;
            this.presetListScrol2.Visibility = Visibility.Collapsed;
            this.presetListScrol3.Visibility = Visibility.Collapsed;
            break;
        }
      }
    }

    /// <summary>
    /// Checkbox index equals preset id because GetPresetMode adds them in id order, so the returned
    /// indices are preset ids.
    /// </summary>
    private List<int> GetPresetCheckedID()
    {
      List<int> intList = new List<int>();
      for (int index = 0; index < this.checkBoxes.Count; ++index)
      {
        bool? isChecked = this.checkBoxes[index].IsChecked;
        if (isChecked.Value)
          intList.Add(index);
      }
      return intList;
    }
  }
}
