using System;
using Tiger.bas.Manager;

namespace WpfApp.Configuration
{
    /// <summary>
    /// Settings persisted by DeviceConfig.SaveSysConfig. The initializers below are the defaults of
    /// a new instance, which is used when no file exists.
    /// </summary>
    public class SysConfig
    {       
        private string _language;
        public string Language
        {
            get { return _language; }
            set
            {
                if (_language != value)
                {
                    _language = value;
                }
            }
        }

        private string _mode_id;
        public string ModelId
        {
            get { return _mode_id; }
            set
            {
                if (_mode_id != value)
                {
                    _mode_id = value;
                }
            }
        }

        private string _mode_id2;
        public string ModelId2
        {
            get { return _mode_id2; }
            set
            {
                if (_mode_id2 != value)
                {
                    _mode_id2 = value;
                }
            }
        }
        
        public string UserPassword { get; set; }
        public string AdminPassword { get; set; }
        public string SuperAdmin { get; set; }
        /// <summary>
        /// The event is static, so one raise reaches every subscriber whichever instance raised it.
        /// </summary>
        public static event EventHandler<EventArgs> LanguageChanged;


        public bool IsBright { get; set; }
        public string DevMainVersion { get; set; }

        public string MainViewConfig { get; set; }

        /// <summary>
        /// 设备UDP端口
        /// </summary>
        public int DevicePort { get; set; } = 6000;
        /// <summary>
        /// 搜索设备的广播地址
        /// </summary>
        public string SearchAddress { get; set; } = "255.255.255.255";
        /// <summary>
        /// USB-HID设备的VID/PID
        /// </summary>
        public ushort UsbVendorId { get; set; } = 0x0483;
        public ushort UsbProductId { get; set; } = 0x5750;

        /// <summary>
        /// Setting Language does not raise LanguageChanged. Callers call this afterwards. The
        /// sender and the args are both null.
        /// </summary>
        public void ChangeLanuage()
        {
            EventHelper.RaiseNetEvent(LanguageChanged, null, null);
        }
    }
}
