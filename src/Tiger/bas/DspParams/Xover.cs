/*
 * Holds crossover and delay parameters: XOVER has two XoverCorner cut points plus bypass and FIR
 * settings, and its constructor moves the defaults to a full-range, bypassed state.
 */
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// 分频的一个截止点：频率0.1Hz，FType 0巴特沃斯 1贝塞尔 2林克维茨 3关闭，FOrder 1/3/5/7
    /// </summary>
    public class XoverCorner : BaseParam
    {
        /// <summary>
        /// 200 in 0.1 Hz units is 20 Hz, the lowest allowed frequency and the default.
        /// </summary>
        public NotifyValue<uint> Freq = new NotifyValue<uint>(200, 200000, 200);
        public NotifyValue<int> FType = new NotifyValue<int>(0, 3, 0);
        public NotifyValue<int> FOrder = new NotifyValue<int>(1, 7, 1);
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);
    }

    /// <summary>
    /// 分频器与FIR
    /// </summary>
    public class XOVER : BaseParam
    {
        public XoverCorner HighCorner = new XoverCorner();
        public XoverCorner LowCorner = new XoverCorner();
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);
        public NotifyValue<bool> Fir_ByPass = new NotifyValue<bool>(false);
        public NotifyValue<ushort> Fir_Latency = new NotifyValue<ushort>(0, 10000, 0);
        public NotifyValue<bool> Fir_Latency_ByPass = new NotifyValue<bool>(false);

        /// <summary>
        /// 出厂状态：高通(HighCorner) 20Hz，低通(LowCorner) 20kHz，两者旁通
        /// </summary>
        public XOVER()
        {
            // 200000 in 0.1 Hz units puts the low-pass corner at 20 kHz, the top of the range.
            LowCorner.Freq.Value = 200000;
            HighCorner.ByPass.Value = true;
            LowCorner.ByPass.Value = true;
        }
    }

    /// <summary>
    /// 延时：单位0.01ms
    /// </summary>
    public class Delay : BaseParam
    {
        /// <summary>
        /// Up to 10500 x 0.01 ms = 105 ms.
        /// </summary>
        public NotifyValue<ushort> USec = new NotifyValue<ushort>(0, 10500, 0);
    }
}
