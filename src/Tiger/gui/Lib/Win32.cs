/*
 * Computes the magnitude response of a multi-band equalizer for plotting. eq_create registers an
 * array of bands under an integer handle, eq_control sets one field of one band, and eq_freqz sums
 * the dB response of every enabled band over a list of frequencies. Bands are looked up only by
 * handle, so eq_create must come before the other two calls.
 */
using System;
using System.Collections.Generic;
using WpfApp.Dspdiagram;

namespace Tiger.gui.Lib
{
    /// <summary>
    /// 多段均衡的频率响应计算(托管实现，基于 Filters2.eq 与 Filters2.iirfreqz)
    /// </summary>
    public static class Win32
    {
        private class EqBand
        {
            public int Type = 1;
            public double Freq = 1000;
            public double Gain;
            public double Q = 0.707;
            public bool Enable;
        }

        /// <summary>
        /// Maps each handle to its bands; eq_create locks it, while eq_control and eq_freqz read it
        /// without locking.
        /// </summary>
        private static readonly Dictionary<int, EqBand[]> eqs = new Dictionary<int, EqBand[]>();

        /// <summary>
        /// 创建bands段均衡，返回句柄
        /// </summary>
        public static void eq_create(ref int handle, int bands)
        {
            lock (eqs)
            {
                // Handles start at 1; this class never removes entries, so each new handle is one
                // past the last.
                handle = eqs.Count + 1;
                EqBand[] list = new EqBand[bands];
                for (int i = 0; i < bands; i++)
                {
                    list[i] = new EqBand();
                }
                eqs[handle] = list;
            }
        }

        /// <summary>
        /// 设置一段：args = {段号, 值}；command 'E'类型(1钟形 2低架 3高架 4全频) 'F'频率Hz 'G'增益dB 'Q'品质因数 'C'开关
        /// </summary>
        public static void eq_control(int handle, int command, double[] args)
        {
            // args[0] is the band index, truncated to int; an unknown handle or out-of-range index
            // throws.
            EqBand band = eqs[handle][(int)args[0]];
            // Unknown command letters change nothing.
            switch ((char)command)
            {
                case 'E': band.Type = (int)args[1]; break;
                case 'F': band.Freq = args[1]; break;
                case 'G': band.Gain = args[1]; break;
                case 'Q': band.Q = args[1]; break;
                case 'C': band.Enable = args[1] != 0; break;
            }
        }

        /// <summary>
        /// 在 inFreq 的n个频率上计算所有开启段的幅度响应(dB)
        /// </summary>
        public static void eq_freqz(int handle, int n, double[] outDb, double[] inFreq, double sampleRate)
        {
            double[] w = new double[n];
            for (int i = 0; i < n; i++)
            {
                // Cosine of the normalized angle; 1000 Hz at 48000 Hz gives cos(0.1309) = 0.9914.
                w[i] = Math.Cos(2 * Math.PI * inFreq[i] / sampleRate);
                // Cleared first because every enabled band adds its dB into outDb.
                outDb[i] = 0;
            }
            foreach (EqBand band in eqs[handle])
            {
                if (!band.Enable)
                {
                    continue;
                }
                // A full-band section adds its gain equally at every frequency, with no filter
                // needed.
                if (band.Type == 4)
                {
                    for (int i = 0; i < n; i++)
                    {
                        outDb[i] += band.Gain;
                    }
                    continue;
                }
                // Type 2 maps to low shelf and 3 to high shelf; 1 and any other value fall back to
                // peaking.
                Filters2.FilterType type = band.Type == 2 ? Filters2.FilterType.eq_lowshelf
                    : band.Type == 3 ? Filters2.FilterType.eq_highshelf : Filters2.FilterType.eq_peaking_eq;
                double[,] sos = new double[1, 6];
                // Frequency and sample rate are truncated to whole numbers before the coefficients
                // are computed.
                Filters2.eq(type, (int)band.Freq, band.Gain, band.Q, (int)sampleRate, sos);
                // The single six-coefficient row is passed as two arrays, the first three values
                // and then the last three.
                Filters2.iirfreqz(new[] { sos[0, 0], sos[0, 1], sos[0, 2] }, new[] { sos[0, 3], sos[0, 4], sos[0, 5] }, n, w, outDb);
            }
        }
    }
}
