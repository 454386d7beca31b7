/*
 * Window message codes; the USB hook in WndProc compares incoming messages against DEVICECHANGE.
 */
namespace WpfApp {
    
    public partial class MainWindow {
        private enum WM : int {
            DEVICECHANGE = 537,
            DEVICEARRIVAL = 32768,
            DEVICEREMOVE = 32772
        }
    }
}
