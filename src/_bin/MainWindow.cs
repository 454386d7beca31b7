namespace WpfApp {
    
    public partial class MainWindow {
        private enum WM : int {
            DEVICECHANGE = 537,
            DEVICEARRIVAL = 524288,
            DEVICEREMOVE = 32772
        }
    }
}
