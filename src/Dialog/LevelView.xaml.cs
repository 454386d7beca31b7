/*
 * Shows a draggable window with one MeterMode row for each device in
 * AddDeviceParameter.MainViewModelList. init builds the rows once in the constructor, and the hide
 * button hides the window rather than closing it.
 */
using System.Windows;
using System.Windows.Input;
using WpfApp.CustomControls;
using WpfApp.Configuration;
using WpfApp.HelpParamter;

namespace WpfApp.Dialog
{
    /// <summary>
    /// LevelView.xaml 的交互逻辑
    /// </summary>
    public partial class LevelView : winbase
    {
        public LevelView()
        {
            InitializeComponent();
            initEventHandle();
            init();
            ChangeLanuage();
        }
        /// <summary>
        /// Relabels the window and passes the change to each row. Every child of pnl_levelList must
        /// be a MeterMode, or the foreach cast throws.
        /// </summary>
        public void ChangeLanuage()
        {
            this.Title = LanguageConfig.levelView[LanguageConfig.LangCode];
            lbl_title.Content = LanguageConfig.levelView[LanguageConfig.LangCode];
            foreach (MeterMode mode in pnl_levelList.Children)
            {
                mode.ChangeLanuage();
            }
        }
        /// <summary>
        /// Clears and rebuilds the rows, so calling it again picks up devices added since. Rows
        /// follow the enumeration order of the model list's keys.
        /// </summary>
        public void init()
        {
            pnl_levelList.Children.Clear();
            foreach (System.Net.IPAddress ip in AddDeviceParameter.MainViewModelList.Keys)
            {
                View.ViewDataModel.MainViewModel viewModel = AddDeviceParameter.MainViewModelList[ip];
                MeterMode mode = new MeterMode();
                mode.MainViewModel = viewModel;
                pnl_levelList.Children.Add(mode);
            }
        }
        private void initEventHandle()
        {
            border_title.PreviewMouseMove += Border_title_PreviewMouseMove;
            btn_hide.PreviewMouseLeftButtonDown += Btn_hide_PreviewMouseLeftButtonDown;
        }
        private void Btn_hide_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hide keeps the window and its rows, so it can be shown again without rebuilding
            // them.
            Hide();
        }
        private void Border_title_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove needs the left button pressed, so moves without a press do nothing.
            if(e.LeftButton==MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
