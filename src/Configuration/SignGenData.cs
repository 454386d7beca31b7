/*
 * Holds a signal generator's settings: bypass, signal type, gain, sine frequency, sweep range,
 * steps, cycles and on/off, and channel selection. Each property setter stores the new value and
 * raises ValueChanged only when the value differs. InitParamter restores the defaults and is
 * called from the constructor, before any handler can subscribe, so construction raises no events.
 */
using System;

namespace WpfApp.Configuration
{
    /// <summary>
    /// 信号发生器
    /// </summary>
    public class SignGenData
    {
        private bool _bypass;

        private int _signal_type;

        private int _gain;

        private uint _sine_freq;

        /// <summary>
        /// InitParamter sets this to 20 during construction, so the value 1 here is never observed.
        /// </summary>
        private uint _sweep_start_freq = 1u;

        private uint _sweep_stop_freq = 20000u;

        private uint _reserve1;

        private uint _reserve2;

        private ushort _sweep_steps = 4;

        private ushort _sweep_cycles = 5;
        
        private bool _sweep_on_off;

        /// <summary>
        /// Four channel flags, all false by default.
        /// </summary>
        private bool[] _channel = new bool[4];

        public bool IsInitParamter;

        /// <summary>
        /// Sets up a new instance with the same defaults that a later InitParamter call restores.
        /// </summary>
        public SignGenData()
        {
            InitParamter();
        }
        /// <summary>
        /// Raised with this as the sender and null event data, so handlers cannot tell which
        /// property changed and must reread the values they need.
        /// </summary>
        public event EventHandler ValueChanged;

        public bool Bypass
        {
            get
            {
                return _bypass;
            }
            set
            {
                // The equality check suppresses events for no-op assignments; for example, setting
                // Bypass to false when it is already false raises nothing.
                if(_bypass!=value)
                {
                    _bypass = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// 通道
        /// </summary>
        public bool[] Channel
        {
            get { return _channel; }
            set
            {
                // Compares array references: assigning a new array always raises ValueChanged,
                // even when its contents are identical, while writing an element of the current
                // array raises nothing.
                if (_channel != value)
                {
                    _channel = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// 信号源类型: 0-Mute, 1-Sine, 2-White noise, 3-Pink noise
        /// </summary>
        public int Signal_type
        {
            get
            {
                return _signal_type;
            }
            set
            {
                if (_signal_type != value)
                {
                    _signal_type = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public int Gain
        {
            get
            {
                return _gain;
            }
            set
            {
                if (_gain != value)
                {
                    _gain = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// 信号源为sine波时的频率
        /// </summary>
        public uint Sine_freq
        {
            get { return _sine_freq; }
            set
            {
                if (_sine_freq != value)
                {
                    _sine_freq = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// Sweep开始频率
        /// </summary>
        public uint Sweep_start_freq
        {
            get { return _sweep_start_freq; }
            set
            {
                if (_sweep_start_freq != value)
                {
                    _sweep_start_freq = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// Sweep结束频率
        /// </summary>
        public uint Sweep_stop_freq
        {
            get { return _sweep_stop_freq; }
            set
            {
                if (_sweep_stop_freq != value)
                {
                    _sweep_stop_freq = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        public uint Reserve1
        {
            get { return _reserve1; }
            set
            {
                if (_reserve1 != value)
                {
                    _reserve1 = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        public uint Reserve2
        {
            get { return _reserve2; }
            set
            {
                if (_reserve2 != value)
                {
                    _reserve2 = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// Sweep双边对数频率步进个数(扫频效果=1)
        /// </summary>
        public ushort Sweep_steps
        {
            get { return _sweep_steps; }
            set
            {
                if (_sweep_steps != value)
                {
                    _sweep_steps = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// sweep循环次数(bit15==1表示无限次循环)
        /// </summary>
        public ushort Sweep_cycles
        {
            get { return _sweep_cycles; }
            set
            {
                if (_sweep_cycles != value)
                {
                    _sweep_cycles = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        /// <summary>
        /// 禁用0,启用1
        /// </summary>
        public bool Sweep_on_off
        {
            get { return _sweep_on_off; }
            set
            {
                if (_sweep_on_off != value)
                {
                    _sweep_on_off = value;
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Called again after handlers have subscribed, this raises one ValueChanged for each
        /// property that differs from its default, plus one for Channel, which always receives a
        /// new array.
        /// </summary>
        public void InitParamter()
        {
            Bypass = false;
            Channel = new bool[4];
            Signal_type = 0;
            Gain = 0;
            Sine_freq = 1000u;
            Sweep_start_freq = 20u;
            Sweep_stop_freq = 20000u;
            Sweep_steps = 4;
            Sweep_cycles = 5;
            Sweep_on_off = false;
            Reserve1 = 0u;
            Reserve2 = 0u;
        }
    }
}
