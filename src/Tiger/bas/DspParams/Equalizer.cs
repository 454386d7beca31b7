/*
 * Holds the equalizer parameters: single PEQ bands, the multi-band parametric EQ, the 31-band
 * graphic EQ and the three-band dynamic EQ. Each Filter keeps bandwidth in two forms, octaves x100
 * in QValue and Q x10000 in Q_Value. Handlers attached in its constructor and again in Clone
 * recompute one form whenever the other changes. Equalizer_P resizes its band list to MaxSection
 * when InitParam runs.
 */
using System;
using System.Collections.Generic;
using Tiger.bas.Core;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// PEQ的一段：频率0.1Hz，增益0.1dB，带宽(倍频程x100)，Q值(x10000)
    /// </summary>
    public class Filter : BaseParam
    {
        public int ChnnIndex;
        public NotifyValue<uint> Freq = new NotifyValue<uint>(200, 200000, 10000);
        public NotifyValue<int> Gain = new NotifyValue<int>(-150, 150, 0);
        /// <summary>
        /// Bandwidth in octaves x100: 100 is one octave.
        /// </summary>
        public NotifyValue<int> QValue = new NotifyValue<int>(2, 400, 100);
        /// <summary>
        /// Q x10000, default 14142 = Q 1.4142, which is the value one octave converts to.
        /// </summary>
        public NotifyValue<int> Q_Value = new NotifyValue<int>(3000, 1440000, 14142);
        public NotifyValue<Topo_S.EqFilterType> SubType = new NotifyValue<Topo_S.EqFilterType>(Topo_S.EqFilterType.Peak);
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);
        /// <summary>
        /// Set while one Q form is being written from the other; read only by SyncQ.
        /// </summary>
        private bool syncing;

        public Filter()
        {
            JoinQ();
        }

        public override object Clone()
        {
            // JoinQ runs on the copy so that the copy's own QValue and Q_Value cells update each
            // other.
            Filter copy = (Filter)base.Clone();
            copy.JoinQ();
            return copy;
        }

        /// <summary>
        /// Q值与带宽同步：Q = sqrt(2^N)/(2^N-1)，N为倍频程带宽
        /// </summary>
        private void JoinQ()
        {
            Q_Value.PropertyChanged += (s, e) => SyncQ(() =>
            {
                // Converts Q back to octaves with N = 2*log2(1/(2q) + sqrt(1/(4q^2) + 1)); for q =
                // 1.4142: 0.35355 + sqrt(1.125) = 1.41421, log2 gives 0.5, so N = 1 and QValue
                // becomes 100.
                double q = Q_Value.Value / 10000.0;
                QValue.Value = (int)Math.Round(2 * Math.Log(1 / (2 * q) + Math.Sqrt(1 / (4 * q * q) + 1), 2) * 100);
            });
            QValue.PropertyChanged += (s, e) => SyncQ(() =>
            {
                // For QValue 200: n = 2^2 = 4, sqrt(4)/(4-1) = 0.6667, so Q_Value becomes 6667.
                double n = Math.Pow(2, QValue.Value / 100.0);
                Q_Value.Value = (int)Math.Round(Math.Sqrt(n) / (n - 1) * 10000);
            });
        }

        private void SyncQ(Action sync)
        {
            // Writing one cell inside the handler fires the other cell's handler; returning here
            // stops that echo, so rounding cannot make the two values chase each other.
            if (syncing)
            {
                return;
            }
            syncing = true;
            sync();
            syncing = false;
        }
    }

    /// <summary>
    /// 参数均衡：MaxSection段(输入8段，输出10段)
    /// </summary>
    public class Equalizer_P : BaseParam
    {
        /// <summary>
        /// The field initializer runs before the constructor, so the constructor always builds 8
        /// bands; a different MaxSection set afterwards takes effect only in InitParam.
        /// </summary>
        public int MaxSection = 8;
        public List<Filter> EQFilter = new List<Filter>();
        public NotifyValue<bool> ByPassAll = new NotifyValue<bool>(false);
        public NotifyValue<bool> FlattenAll = new NotifyValue<bool>(false);

        public Equalizer_P()
        {
            for (int i = 0; i < MaxSection; i++)
            {
                EQFilter.Add(new Filter());
            }
        }

        public override void InitParam()
        {
            // Pads with default bands or trims the tail so exactly MaxSection bands remain; bands
            // below MaxSection keep their settings.
            while (EQFilter.Count < MaxSection)
            {
                EQFilter.Add(new Filter());
            }
            if (EQFilter.Count > MaxSection)
            {
                EQFilter.RemoveRange(MaxSection, EQFilter.Count - MaxSection);
            }
            // Runs after the resize, so the base step sees the final band list.
            base.InitParam();
        }
    }

    /// <summary>
    /// 图示均衡：31段增益(0.1dB)
    /// </summary>
    public class Equalizer_G : BaseParam
    {
        public List<NotifyValue<int>> GEQGain = new List<NotifyValue<int>>();
        public NotifyValue<int> Bandwidth = new NotifyValue<int>(0, 2, 0);
        public NotifyValue<bool> ByPassAll = new NotifyValue<bool>(false);
        public NotifyValue<bool> FlattenAll = new NotifyValue<bool>(false);

        public Equalizer_G()
        {
            for (int i = 0; i < 31; i++)
            {
                // Section records the band number, 0 to 30, on each gain cell.
                GEQGain.Add(new NotifyValue<int>(-150, 150, 0) { Section = i });
            }
        }
    }

    /// <summary>
    /// 动态均衡：3段，Section 0串联 1并联
    /// </summary>
    public class Equalizer_D : BaseParam
    {
        public NotifyValue<byte> Section = new NotifyValue<byte>(0, 1, 0);
        /// <summary>
        /// Always three bands, created with their defaults.
        /// </summary>
        public List<DEQFilter> dEQFilter = new List<DEQFilter> { new DEQFilter(), new DEQFilter(), new DEQFilter() };
    }

    /// <summary>
    /// 动态均衡的一段：频率0.1Hz，Q(x100)，门限/增益dB
    /// </summary>
    public class DEQFilter : BaseParam
    {
        /// <summary>
        /// 动态模式：1、3为反向(增益取反)
        /// </summary>
        public enum DEQMode
        {
            Extender = 0,
            /// <summary>
            /// Each alias has the same number as the name before it, so both names compare equal.
            /// </summary>
            Compressor = 1, Reciprocativity = 1,
            E_Gate = 2,
            E_Limiter = 3, Reciprocativity_Pro = 3
        }

        /// <summary>
        /// 滤波器：0钟形，1低架，2高架，3全频
        /// </summary>
        public enum DEQFilterType
        {
            Reciprocativity = 0,
            Low_Pass_Filter = 1,
            High_Pass = 2,
            Reciprocativity_Pro = 3
        }

        public NotifyValue<uint> Freq = new NotifyValue<uint>(200, 200000, 10000);
        public NotifyValue<short> QValue = new NotifyValue<short>(40, 1000, 141);
        public NotifyValue<short> Threshold = new NotifyValue<short>(-60, 0, 0);
        public NotifyValue<short> Ratio = new NotifyValue<short>(10, 200, 10);
        public NotifyValue<short> Attack = new NotifyValue<short>(1, 200, 10);
        public NotifyValue<short> Release = new NotifyValue<short>(10, 5000, 100);
        public NotifyValue<short> Max_Effect = new NotifyValue<short>(-15, 15, 0);
        public NotifyValue<short> MixerGain = new NotifyValue<short>(-150, 150, 0);
        /// <summary>
        /// Mode and Filter hold the DEQMode and DEQFilterType numbers as plain bytes from 0 to 3,
        /// not as enum values.
        /// </summary>
        public NotifyValue<byte> Mode = new NotifyValue<byte>(0, 3, 0);
        public NotifyValue<byte> Filter = new NotifyValue<byte>(0, 3, 0);
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(true);
    }
}
