/*
 * Holds the dynamics parameter sets (compressor, limiter, expander, gate and AGC) as NotifyValue
 * cells, each built with minimum, maximum and starting value in that order. Values are scaled
 * integers, so a threshold cell in 0.1 dB units with range -480 to 0 spans -48.0 dB to 0 dB.
 */
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// 压缩器：门限0.1dB，比率0.1，起动/释放ms，GR增益衰减
    /// </summary>
    public class Compress : BaseParam
    {
        /// <summary>
        /// Range -48.0 dB to 0 dB, starting at 0 dB.
        /// </summary>
        public NotifyValue<int> CThresHold = new NotifyValue<int>(-480, 0, 0);
        /// <summary>
        /// In 0.1 steps, 10 to 1000 gives ratios 1.0 to 100.0, starting at 1.0.
        /// </summary>
        public NotifyValue<int> CRatio = new NotifyValue<int>(10, 1000, 10);
        public NotifyValue<ushort> CAttack = new NotifyValue<ushort>(1, 200, 10);
        public NotifyValue<ushort> CDecay = new NotifyValue<ushort>(10, 5000, 100);
        /// <summary>
        /// Gain reduction from 0 to 48.0 dB in 0.1 dB units.
        /// </summary>
        public NotifyValue<int> GR = new NotifyValue<int>(0, 480, 0);
        public NotifyValue<bool> Bypass = new NotifyValue<bool>(false);
    }

    /// <summary>
    /// 限幅器：峰值与RMS，门限0.1dB，时间ms
    /// </summary>
    public class Limiter : BaseParam
    {
        public NotifyValue<short> LThresHold = new NotifyValue<short>(-400, 0, 0);
        public NotifyValue<ushort> LRelease = new NotifyValue<ushort>(10, 5000, 100);
        public NotifyValue<int> RMSThresHold = new NotifyValue<int>(-400, 0, 0);
        public NotifyValue<int> RMSAttack = new NotifyValue<int>(1, 200, 10);
        public NotifyValue<int> RMSRelease = new NotifyValue<int>(10, 5000, 500);
        /// <summary>
        /// Both limiter stages start bypassed, unlike the compressor.
        /// </summary>
        public NotifyValue<bool> Bypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> RMSBypass = new NotifyValue<bool>(true);

        /// <summary>
        /// 峰值释放时间(LRelease的旧名)
        /// </summary>
        public NotifyValue<ushort> LDecay
        {
            // Returns the same cell as LRelease, so writing through either name changes both and
            // raises a single PropertyChanged.
            get { return LRelease; }
        }
    }

    public class Expander : BaseParam
    {
        public NotifyValue<int> EThresHold = new NotifyValue<int>(-800, 0, -600);
        public NotifyValue<int> ERatio = new NotifyValue<int>(10, 100, 10);
    }

    public class Gate : BaseParam
    {
        public NotifyValue<int> GThresHold = new NotifyValue<int>(-800, 0, -700);
        public NotifyValue<int> GDepth = new NotifyValue<int>(0, 800, 0);
    }

    public class AGC : BaseParam
    {
        public NotifyValue<int> Threshold = new NotifyValue<int>(-800, 0, -400);
        public NotifyValue<int> TargetLevel = new NotifyValue<int>(-400, 0, -100);
        public NotifyValue<int> Ratio = new NotifyValue<int>(10, 100, 20);
    }
}
