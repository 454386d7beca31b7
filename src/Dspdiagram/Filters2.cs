/*
 * Designs digital biquad filters and computes their plotted magnitude response. The bessels,
 * butters and linkwitzs designers fill rows of a float array with second-order sections, and each
 * returns its row count. Each row is laid out as b0, b1, b2, a0, a1, a2, with a0 set to 1. eq
 * fills a single double row for one of the parametric types. filters_freqz reads a filter_t,
 * builds the eq section for parametric types, and hands the rows to freqz. freqz samples
 * log-spaced frequencies, sums each section's decibel magnitude from iirfreqz into the caller's
 * gain array, then clamps it; spectrum_transform rewrites section rows to move a cutoff frequency.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfApp.Dspdiagram
{
    public static class Filters2
    {
        /// <summary>
        /// Sequential layout with 4-byte packing fixes the field order and offsets for marshalling,
        /// so reordering or retyping fields changes the binary layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct filter_t
        {
            /// <summary>
            /// Selects the branch in filters_freqz; linkwitz_riley with an odd order is rejected
            /// there.
            /// </summary>
            public FilterType filter_type;
            public TBQType bandType;
            /// <summary>
            /// Centre or corner frequency in hertz, passed to eq as f0.
            /// </summary>
            public int freq;
            /// <summary>
            /// Quality factor for the eq types; filters_freqz also truncates it to an integer order
            /// for the linkwitz_riley parity check, so 4.0 gives order 4.
            /// </summary>
            public double q;
            /// <summary>
            /// Sampling rate in hertz; freqz plots up to about half of it.
            /// </summary>
            public int fs;
            /// <summary>
            /// Number of frequency points freqz computes; the f and gain arrays passed alongside
            /// must hold at least this many.
            /// </summary>
            public int smpl;
            /// <summary>
            /// Gain in decibels for the eq types, e.g. 6 gives a linear amplitude of 10^(6/40) ≈
            /// 1.41 in the peaking and shelf formulas.
            /// </summary>
            public double gain;
        }

        /// <summary>
        /// The eq_ values all reach eq through the default branch of filters_freqz; numeric values
        /// follow declaration order from 0, which matters when filter_t is marshalled.
        /// </summary>
        public enum FilterType
        {
            bessel,
            butterworth,
            linkwitz_riley,
            eq_lpf,
            eq_hpf,
            eq_bpf_pq,
            eq_bpf_zero,
            eq_notch,
            eq_apf,
            eq_peaking_eq,
            eq_lowshelf,
            eq_highshelf
        }

        /// <summary>
        /// Band selector for the three multi-section designers; a value other than these two leaves
        /// the sos rows untouched.
        /// </summary>
        public enum TBQType
        {
            bqHighPass,
            bqLowPass
        }

        /// <summary>
        /// Fills sos with (n+1)/2 sections built from a fixed pole table for n from 1 to 8, scaled
        /// by the prewarped cutoff. sos needs at least that many rows and six columns; n outside
        /// 1..8 leaves the poles zero and indexes scale out of range for either band.
        /// </summary>
        public static int bessels(int n, int fc, int fs, TBQType type, double g, float[,] sos)
        {
            int k;
            // Rounds up so an odd order gets one first-order section, e.g. n = 5 gives 3.
            int sections = (n + 1) / 2;
            double pi = 3.1415926535897931;
            // tan(pi·fc/fs) is the bilinear-transform prewarp, e.g. fc = 1000, fs = 48000 gives
            // about 0.0655.
            double warped = Math.Tan(2.0 * pi * (double)fc / (double)fs / 2.0);
            // Per-order factors indexed by n - 1, applied to the warped cutoff before the sections
            // are built.
            double[] scale = new double[] { 1.0, 1.272, 1.413, 1.533, 1.613, 1.735, 1.804, 1.956 };
            double[] poleRe = new double[8];
            double[] poleIm = new double[8];
            int section = 0;
            // Complex poles are stored as conjugate pairs in adjacent slots, and for odd n the
            // single real pole sits in slot 0; the section loops below rely on this layout.
            if (n == 1)
            {
                poleRe[0] = -1.0;
                poleIm[0] = 0.0;
            }
            else if (n == 2)
            {
                poleRe[0] = -0.86602540378443871;
                poleIm[0] = 0.5;
                poleRe[1] = -0.86602540378443871;
                poleIm[1] = -0.5;
            }
            else if (n == 3)
            {
                poleRe[0] = -0.9416000265332067;
                poleIm[0] = 0.0;
                poleRe[1] = -0.74564038584807669;
                poleIm[1] = -0.71136662497283527;
                poleRe[2] = -0.74564038584807669;
                poleIm[2] = 0.71136662497283527;
            }
            else if (n == 4)
            {
                poleRe[0] = -0.65721117167188293;
                poleIm[0] = -0.83016143500487336;
                poleRe[1] = -0.65721117167188293;
                poleIm[1] = 0.83016143500487336;
                poleRe[2] = -0.90475879678824503;
                poleIm[2] = -0.27091873300387465;
                poleRe[3] = -0.90475879678824503;
                poleIm[3] = 0.27091873300387465;
            }
            else if (n == 5)
            {
                poleRe[0] = -0.9264420773877602;
                poleIm[0] = 0.0;
                poleRe[1] = -0.85155361936883961;
                poleIm[1] = -0.44271746394433268;
                poleRe[2] = -0.85155361936883961;
                poleIm[2] = 0.44271746394433268;
                poleRe[3] = -0.59057594461191918;
                poleIm[3] = -0.90720675645745502;
                poleRe[4] = -0.59057594461191918;
                poleIm[4] = 0.90720675645745502;
            }
            else if (n == 6)
            {
                poleRe[0] = -0.90939068304722709;
                poleIm[0] = -0.18569643967930469;
                poleRe[1] = -0.90939068304722709;
                poleIm[1] = 0.18569643967930469;
                poleRe[2] = -0.79965418583282892;
                poleIm[2] = -0.56217173469373175;
                poleRe[3] = -0.79965418583282892;
                poleIm[3] = 0.56217173469373175;
                poleRe[4] = -0.53855268166931093;
                poleIm[4] = -0.96168768819542766;
                poleRe[5] = -0.53855268166931093;
                poleIm[5] = 0.96168768819542766;
            }
            else if (n == 7)
            {
                poleRe[0] = -0.919487155649029;
                poleIm[0] = 0.0;
                poleRe[1] = -0.88000293415233736;
                poleIm[1] = -0.32166527623077396;
                poleRe[2] = -0.88000293415233736;
                poleIm[2] = 0.32166527623077396;
                poleRe[3] = -0.75273554340932154;
                poleIm[3] = -0.650469630552255;
                poleRe[4] = -0.75273554340932154;
                poleIm[4] = 0.650469630552255;
                poleRe[5] = -0.49669172566723171;
                poleIm[5] = -1.0025085084544203;
                poleRe[6] = -0.49669172566723171;
                poleIm[6] = 1.0025085084544203;
            }
            else if (n == 8)
            {
                poleRe[0] = -0.90968315466529099;
                poleIm[0] = -0.14124379766714231;
                poleRe[1] = -0.90968315466529099;
                poleIm[1] = 0.14124379766714231;
                poleRe[2] = -0.84732508023593341;
                poleIm[2] = -0.42590175382729351;
                poleRe[3] = -0.84732508023593341;
                poleIm[3] = 0.42590175382729351;
                poleRe[4] = -0.71113818084853996;
                poleIm[4] = -0.71865173141084015;
                poleRe[5] = -0.71113818084853996;
                poleIm[5] = 0.71865173141084015;
                poleRe[6] = -0.46217404125321223;
                poleIm[6] = -1.0343886811269011;
                poleRe[7] = -0.46217404125321223;
                poleIm[7] = 1.0343886811269011;
            }
            if (type == TBQType.bqHighPass)
            {
                // High-pass divides the warped cutoff by the order's factor, where low-pass
                // multiplies by it.
                warped /= scale[n - 1];
                // Odd orders first turn the real pole in slot 0 into a first-order section in row
                // 0 (b2 and a2 zero), so the pair loop starts at slot 1 and row 1.
                if ((n & 1) == 1)
                {
                    double den = warped - poleRe[0];
                    sos[section, 0] = (float)(1.0 / den);
                    sos[section, 1] = (float)(-1.0 / den);
                    sos[section, 2] = 0f;
                    sos[section, 3] = 1f;
                    sos[section, 4] = (float)((poleRe[0] + warped) / den);
                    sos[section, 5] = 0f;
                    section = 1;
                }

                // Each step consumes one conjugate pair; because the imaginary parts have opposite
                // signs, prod is re² + im² and sum is 2·re, so the coefficients stay real.
                for (k = section; k < n; k += 2)
                {
                    double prod = poleRe[k] * poleRe[k + 1] - poleIm[k] * poleIm[k + 1];
                    double sum = poleRe[k] + poleRe[k + 1];
                    // The numerator 1, -2, 1 over den gives a double zero at z = 1 (DC).
                    double den = warped * warped - sum * warped + prod;
                    sos[section, 0] = (float)(1.0 / den);
                    sos[section, 1] = (float)(-2.0 / den);
                    sos[section, 2] = (float)(1.0 / den);
                    sos[section, 3] = 1f;
                    sos[section, 4] = (float)((2.0 * warped * warped - 2.0 * prod) / den);
                    sos[section, 5] = (float)((warped * warped + sum * warped + prod) / den);
                    section++;
                }
            }
            else if (type == TBQType.bqLowPass)
            {
                warped *= scale[n - 1];
                if ((n & 1) == 1)
                {
                    // Equal b0 and b1 put the first-order zero at z = -1.
                    double den = 1.0 - poleRe[0] * warped;
                    sos[section, 0] = (float)(warped / den);
                    sos[section, 1] = (float)(warped / den);
                    sos[section, 2] = 0f;
                    sos[section, 3] = 1f;
                    sos[section, 4] = (float)((-poleRe[0] * warped - 1.0) / den);
                    sos[section, 5] = 0f;
                    section = 1;
                }

                // Same pair walk as the high-pass branch; the numerator w², 2w², w² puts a double
                // zero at z = -1 (Nyquist).
                for (k = section; k < n; k += 2)
                {
                    double prod = poleRe[k] * poleRe[k + 1] - poleIm[k] * poleIm[k + 1];
                    double sum = poleRe[k] + poleRe[k + 1];
                    double den = 1.0 - sum * warped + prod * warped * warped;
                    sos[section, 0] = (float)(warped * warped / den);
                    sos[section, 1] = (float)(2.0 * warped * warped / den);
                    sos[section, 2] = (float)(warped * warped / den);
                    sos[section, 3] = 1f;
                    sos[section, 4] = (float)((2.0 * prod * warped * warped - 2.0) / den);
                    sos[section, 5] = (float)((prod * warped * warped + sum * warped + 1.0) / den);
                    section++;
                }
            }

            g = Math.Pow(10.0, g / 20.0);

            return sections;
        }

        /// <summary>
        /// Computes n poles on a circle of radius warped, pairs pole i with its mirror n - i - 1,
        /// and writes (n+1)/2 sections with a0 = 1 to sos. The pole buffers hold 8 entries, so n
        /// above 8 throws.
        /// </summary>
        public static int butters(int n, int fc, int fs, TBQType type, double g, float[,] sos)
        {
            double den;
            double prod;
            double sum;
            double pi = 3.1415926535897931;
            double warped = Math.Tan(2.0 * pi * (double)fc / (double)fs / 2.0);
            double[] poleRe = new double[8];
            double[] poleIm = new double[8];
            int sections = (n + 1) / 2;
            for (int i = 0; i < n; i++)
            {
                // Angles pi·(n + 2i + 1)/(2n) lie strictly in the left half-plane; for n = 3 they
                // are 120°, 180° and 240°, so slots 0 and 2 form a conjugate pair and slot 1 is
                // real.
                double angle = pi * (n + 2 * i + 1) / (2 * n);
                poleRe[i] = warped * Math.Cos(angle);
                poleIm[i] = warped * Math.Sin(angle);
            }

            if (type == TBQType.bqLowPass)
            {
                for (int i = 0; i < sections; i++)
                {
                    // The middle slot of an odd order pairs with itself and becomes a first-order
                    // section; with n = 3 that is i = 1, so row 0 holds the pair and row 1 the
                    // real pole.
                    if (i == n - i - 1)
                    {
                        den = 1.0 - poleRe[i];
                        sos[i, 0] = (float)(warped / den);
                        sos[i, 1] = (float)(warped / den);
                        sos[i, 2] = 0f;
                        sos[i, 3] = 1f;
                        sos[i, 4] = (float)((-poleRe[i] - 1.0) / den);
                        sos[i, 5] = 0f;
                    }
                    else
                    {
                        // Product and sum of the two mirrored poles, which already include the
                        // warped scale.
                        prod = poleRe[i] * poleRe[n - i - 1] - poleIm[i] * poleIm[n - i - 1];
                        sum = poleRe[i] + poleRe[n - i - 1];
                        den = 1.0 - sum + prod;
                        sos[i, 0] = (float)(warped * warped / den);
                        sos[i, 1] = (float)(2.0 * warped * warped / den);
                        sos[i, 2] = (float)(warped * warped / den);
                        sos[i, 3] = 1f;
                        sos[i, 4] = (float)((2.0 * prod - 2.0) / den);
                        sos[i, 5] = (float)((prod + sum + 1.0) / den);
                    }
                }
            }
            else if (type == TBQType.bqHighPass)
            {
                for (int i = 0; i < sections; i++)
                {
                    if (i == n - i - 1)
                    {
                        den = warped * warped - poleRe[i];
                        sos[i, 0] = (float)(warped / den);
                        sos[i, 1] = (float)(-warped / den);
                        sos[i, 2] = 0f;
                        sos[i, 3] = 1f;
                        sos[i, 4] = (float)((warped * warped + poleRe[i]) / den);
                        sos[i, 5] = 0f;
                    }
                    else
                    {
                        prod = poleRe[i] * poleRe[n - i - 1] - poleIm[i] * poleIm[n - i - 1];
                        sum = poleRe[i] + poleRe[n - i - 1];
                        // High-pass rows use a 1, -2, 1 numerator shape scaled by w² over den.
                        den = warped * warped * warped * warped - sum * warped * warped + prod;
                        sos[i, 0] = (float)(warped * warped / den);
                        sos[i, 1] = (float)(-2.0 * warped * warped / den);
                        sos[i, 2] = (float)(warped * warped / den);
                        sos[i, 3] = 1f;
                        sos[i, 4] = (float)((2.0 * warped * warped * warped * warped - 2.0 * prod) / den);
                        sos[i, 5] = (float)((warped * warped * warped * warped + sum * warped * warped + prod) / den);
                    }
                }
            }

            g = Math.Pow(10.0, g / 20.0);

            return sections;
        }

        /// <summary>
        /// Writes one unnormalized biquad into row 0 of sos for the selected parametric type and
        /// returns 1. a0 is left as computed rather than 1, which freqz accepts because iirfreqz
        /// uses only the ratio of numerator to denominator magnitude. A non-eq_ type leaves sos
        /// unchanged but still returns 1.
        /// </summary>
        public static int eq(FilterType type, int f0, double g, double q, int fs, double[,] sos)
        {
            // amp = 10^(g/40); for g = 6 it is about 1.41, the same value the peaking and shelf
            // cases recompute.
            double amp = Math.Sqrt(Math.Pow(10.0, g * 0.05));
            double w0 = 6.2831853071795862 * (double)f0 / (double)fs;
            // alpha sets the bandwidth: f0 = 1000, fs = 48000 and q = 0.707 give w0 ≈ 0.1309 and
            // alpha ≈ 0.0923, while q = 0 makes alpha infinite.
            double alpha = Math.Sin(w0) / (2.0 * q);
            double cosW0 = 0.0;
            double sqrtAmp = 0.0;

            switch (type)
            {
                // The lpf, hpf, both bpf, notch and apf cases share the denominator 1 + alpha,
                // -2·cos w0, 1 - alpha and differ only in the numerator.
                case FilterType.eq_lpf:
                    sos[0, 0] = (1.0 - Math.Cos(w0)) / 2.0;
                    sos[0, 1] = 1.0 - Math.Cos(w0);
                    sos[0, 2] = (1.0 - Math.Cos(w0)) / 2.0;
                    sos[0, 3] = 1.0 + alpha;
                    sos[0, 4] = -2.0 * Math.Cos(w0);
                    sos[0, 5] = 1.0 - alpha;
                    break;

                case FilterType.eq_hpf:
                    sos[0, 0] = (1.0 + Math.Cos(w0)) / 2.0;
                    sos[0, 1] = -(1.0 + Math.Cos(w0));
                    sos[0, 2] = (1.0 + Math.Cos(w0)) / 2.0;
                    sos[0, 3] = 1.0 + alpha;
                    sos[0, 4] = -2.0 * Math.Cos(w0);
                    sos[0, 5] = 1.0 - alpha;
                    break;

                // Numerator ±sin(w0)/2 equals q·alpha, so the peak gain grows with q.
                case FilterType.eq_bpf_pq:
                    sos[0, 0] = Math.Sin(w0) / 2.0;
                    sos[0, 1] = 0.0;
                    sos[0, 2] = -Math.Sin(w0) / 2.0;
                    sos[0, 3] = 1.0 + alpha;
                    sos[0, 4] = -2.0 * Math.Cos(w0);
                    sos[0, 5] = 1.0 - alpha;
                    break;

                // Numerator ±alpha matches the denominator's alpha term, which holds the peak at 0
                // dB.
                case FilterType.eq_bpf_zero:
                    sos[0, 0] = alpha;
                    sos[0, 1] = 0.0;
                    sos[0, 2] = -alpha;
                    sos[0, 3] = 1.0 + alpha;
                    sos[0, 4] = -2.0 * Math.Cos(w0);
                    sos[0, 5] = 1.0 - alpha;
                    break;

                // The numerator zeros sit on the unit circle at w0, so a sample exactly at f0
                // gives -infinity dB in iirfreqz.
                case FilterType.eq_notch:
                    sos[0, 0] = 1.0;
                    sos[0, 1] = -2.0 * Math.Cos(w0);
                    sos[0, 2] = 1.0;
                    sos[0, 3] = 1.0 + alpha;
                    sos[0, 4] = -2.0 * Math.Cos(w0);
                    sos[0, 5] = 1.0 - alpha;
                    break;

                // The numerator is the denominator reversed, which gives unit magnitude at every
                // frequency and a flat 0 dB curve.
                case FilterType.eq_apf:
                    sos[0, 0] = 1.0 - alpha;
                    sos[0, 1] = -2.0 * Math.Cos(w0);
                    sos[0, 2] = 1.0 + alpha;
                    sos[0, 3] = 1.0 + alpha;
                    sos[0, 4] = -2.0 * Math.Cos(w0);
                    sos[0, 5] = 1.0 - alpha;
                    break;

                // alpha is multiplied by amp in the numerator and divided by it in the
                // denominator; g = 0 gives amp = 1 and identical rows, so the section is flat.
                case FilterType.eq_peaking_eq:
                    amp = Math.Pow(10.0, g * 0.025);
                    sos[0, 0] = 1.0 + alpha * amp;
                    sos[0, 1] = -2.0 * Math.Cos(w0);
                    sos[0, 2] = 1.0 - alpha * amp;
                    sos[0, 3] = 1.0 + alpha / amp;
                    sos[0, 4] = -2.0 * Math.Cos(w0);
                    sos[0, 5] = 1.0 - alpha / amp;
                    break;

                // With g = 0, amp and sqrtAmp are 1, and the numerator and denominator both reduce
                // to 2 + 2·alpha, -4·cos w0, 2 - 2·alpha, giving a flat response.
                case FilterType.eq_lowshelf:
                    amp = Math.Pow(10.0, g * 0.025);
                    cosW0 = Math.Cos(w0);
                    sqrtAmp = Math.Sqrt(amp);
                    sos[0, 0] = amp * (amp + 1.0 - (amp - 1.0) * cosW0 + 2.0 * sqrtAmp * alpha);
                    sos[0, 1] = 2.0 * amp * (amp - 1.0 - (amp + 1.0) * cosW0);
                    sos[0, 2] = amp * (amp + 1.0 - (amp - 1.0) * cosW0 - 2.0 * sqrtAmp * alpha);
                    sos[0, 3] = amp + 1.0 + (amp - 1.0) * cosW0 + 2.0 * sqrtAmp * alpha;
                    sos[0, 4] = -2.0 * (amp - 1.0 + (amp + 1.0) * cosW0);
                    sos[0, 5] = amp + 1.0 + (amp - 1.0) * cosW0 - 2.0 * sqrtAmp * alpha;
                    break;

                // Mirror of the low shelf, with the signs of the cosine terms and of b1 and a1
                // swapped.
                case FilterType.eq_highshelf:
                    amp = Math.Pow(10.0, g * 0.025);
                    cosW0 = Math.Cos(w0);
                    sqrtAmp = Math.Sqrt(amp);
                    sos[0, 0] = amp * (amp + 1.0 + (amp - 1.0) * cosW0 + 2.0 * sqrtAmp * alpha);
                    sos[0, 1] = -2.0 * amp * (amp - 1.0 + (amp + 1.0) * cosW0);
                    sos[0, 2] = amp * (amp + 1.0 + (amp - 1.0) * cosW0 - 2.0 * sqrtAmp * alpha);
                    sos[0, 3] = amp + 1.0 - (amp - 1.0) * cosW0 + 2.0 * sqrtAmp * alpha;
                    sos[0, 4] = 2.0 * (amp - 1.0 - (amp + 1.0) * cosW0);
                    sos[0, 5] = amp + 1.0 - (amp - 1.0) * cosW0 - 2.0 * sqrtAmp * alpha;
                    break;
            }

            return 1;
        }

        /// <summary>
        /// Fills f and gain with the response of the described filter and returns the section
        /// count, or -1 for an odd-order linkwitz_riley. freqz runs only when the count is
        /// positive.
        /// </summary>
        public static int filters_freqz(ref filter_t filter, double[] f, double[] gain)
        {
            int section = 0;
            // Four rows of six coefficients; eq writes only row 0.
            double[,] sos = new double[4, 6];
            // q doubles as the order here, truncated toward zero.
            int order = (int)filter.q;

            switch (filter.filter_type)
            {
                case FilterType.bessel:
                    break;

                case FilterType.butterworth:
                    break;

                case FilterType.linkwitz_riley:
                    // An odd order returns -1 before any response is computed.
                    if ((order & 1) == 1)
                    {
                        return -1;
                    }
                    break;

                default:
                    // Every eq_ type lands here and yields one section.
                    section = eq(filter.filter_type, filter.freq, filter.gain, filter.q, filter.fs, sos);
                    break;
            }

            if (section > 0)
            {
                freqz(sos, section, filter.smpl, filter.fs, f, gain);
            }

            return section;
        }

        /// <summary>
        /// Computes N log-spaced frequencies from 10 Hz toward fs/2 into f, then adds the decibel
        /// response of row 0 into gain and folds in the remaining rows. Finally, gain is clamped to
        /// between -48 and 24 dB. f and gain need at least N entries, and gain should start at zero
        /// because iirfreqz adds to it.
        /// </summary>
        public static void freqz(double[,] sos, int section, int N, int fs, double[] f, double[] gain)
        {
            int k = 1;
            double[] a = new double[3];
            double[] b = new double[3];
            double[] w = new double[N];
            double[] m = new double[N];
            // step is the log10 span from 10 Hz to fs/2 divided by N, where fs/2 is integer
            // division; fs = 48000 and N = 100 give step ≈ 0.0338.
            double step = (Math.Log10((double)(fs / 2)) - Math.Log10(10.0)) * (1.0 / (double)N);

            for (int i = 0; i < N; i++)
            {
                // f[0] is 10 Hz and the last point stops one step short of fs/2, about 22.2 kHz in
                // that example. w stores the cosine of the angular frequency, because iirfreqz
                // works from cos ω.
                f[i] = Math.Pow(10.0, 1.0 + (double)i * step);
                w[i] = Math.Cos(6.2831853071795862 * f[i] / (double)fs);
            }

            b[0] = sos[0, 0];
            b[1] = sos[0, 1];
            b[2] = sos[0, 2];
            a[0] = sos[0, 3];
            a[1] = sos[0, 4];
            a[2] = sos[0, 5];

            iirfreqz(b, a, N, w, gain);

            for (int j = 1; j < section; j++)
            {
                b[0] = sos[j, 0];
                b[1] = sos[j, 1];
                b[2] = sos[j, 2];
                a[0] = sos[j, 3];
                a[1] = sos[j, 4];
                a[2] = sos[j, 5];

                iirfreqz(b, a, N, w, m);

                for (k = 0; k < N; k++)
                {
                    gain[k] *= m[k];
                }
            }

            // Keeps the plotted curve inside a fixed -48 to 24 dB window, which also pins a
            // -infinity from an exact zero to -48.
            for (int i = 0; i < N; i++)
            {
                if (gain[i] < -48.0)
                {
                    gain[i] = -48.0;
                }
                else if (gain[i] > 24.0)
                {
                    gain[i] = 24.0;
                }
            }
        }

        /// <summary>
        /// Adds 20·log10|B/A| for one biquad at each cosine in w into m, and returns the same m
        /// array. Each squared magnitude is expanded as c0² + c1² + c2² + 2(c0c1 + c1c2)cos ω +
        /// 2c0c2·cos 2ω, with cos 2ω written as 2cos²ω - 1.
        /// </summary>
        public static double[] iirfreqz(double[] b, double[] a, int N, double[] w, double[] m)
        {
            for (int i = 0; i < N; i++)
            {
                // Example: b = 1, 2, 1 and a = 1, 0, 0 at w = 1 (ω = 0) give 16 over 1, so |H| = 4
                // and about 12.04 dB is added.
                double numerator = b[0] * b[0] + b[1] * b[1] + b[2] * b[2] + 
                              2.0 * b[0] * b[1] * w[i] + 2.0 * b[1] * b[2] * w[i] + 
                              2.0 * b[0] * b[2] * (2.0 * w[i] * w[i] - 1.0);

                double denominator = a[0] * a[0] + a[1] * a[1] + a[2] * a[2] + 
                             2.0 * a[0] * a[1] * w[i] + 2.0 * a[1] * a[2] * w[i] + 
                             2.0 * a[0] * a[2] * (2.0 * w[i] * w[i] - 1.0);

                // The square root and log run in single precision, so results carry float
                // rounding; a zero numerator gives -infinity.
                float magnitude = (float)Math.Sqrt(numerator / denominator);
                magnitude = 20f * (float)Math.Log10((double)magnitude);
                m[i] += magnitude;
            }

            return m;
        }

        /// <summary>
        /// Writes n/2 sections with a0 = 1, each built from one damping value, for even orders 2 to
        /// 10. Other n leave the damping values zero, and n above 10 also indexes past the
        /// five-entry damping array.
        /// </summary>
        public static int linkwitzs(int n, int fc, int fs, TBQType type, double g, float[,] sos)
        {
            double den;
            double[] damping = new double[5];
            double pi = 3.1415926535897931;
            double warped = Math.Tan(2.0 * pi * (double)fc / (double)fs / 2.0);
            // Integer division drops an odd remainder, e.g. n = 5 gives 2; filters_freqz rejects
            // odd orders before this matters there.
            int sections = n / 2;

            // Per-order damping values, one per section in row order.
            switch (n)
            {
                case 2:
                    damping[0] = 2.0;
                    break;

                case 4:
                    damping[0] = 1.4084507042253522;
                    damping[1] = 1.4084507042253522;
                    break;

                case 6:
                    damping[0] = 2.0;
                    damping[1] = 1.0;
                    damping[2] = 1.0;
                    break;

                case 8:
                    damping[0] = 1.8518518518518516;
                    damping[1] = 0.74626865671641784;
                    damping[2] = 1.8518518518518516;
                    damping[3] = 0.74626865671641784;
                    break;

                case 10:
                    damping[0] = 2.0;
                    damping[1] = 1.6129032258064517;
                    damping[2] = 0.61728395061728392;
                    damping[3] = 1.6129032258064517;
                    damping[4] = 0.61728395061728392;
                    break;
            }

            if (type == TBQType.bqLowPass)
            {
                for (int i = 0; i < sections; i++)
                {
                    // Both bands share den = 1 + d·w + w² and the same a1 and a2; with n = 2, d =
                    // 2 makes den equal (1 + w)².
                    den = 1.0 + damping[i] * warped + warped * warped;
                    sos[i, 0] = (float)(warped * warped / den);
                    sos[i, 1] = (float)(2.0 * warped * warped / den);
                    sos[i, 2] = (float)(warped * warped / den);
                    sos[i, 3] = 1f;
                    sos[i, 4] = (float)((2.0 * warped * warped - 2.0) / den);
                    sos[i, 5] = (float)((warped * warped - damping[i] * warped + 1.0) / den);
                }
            }
            else if (type == TBQType.bqHighPass)
            {
                for (int i = 0; i < sections; i++)
                {
                    den = 1.0 + damping[i] * warped + warped * warped;
                    // High-pass replaces the w² numerator with 1, -2, 1 over den.
                    sos[i, 0] = (float)(1.0 / den);
                    sos[i, 1] = (float)(-2.0 / den);
                    sos[i, 2] = (float)(1.0 / den);
                    sos[i, 3] = 1f;
                    sos[i, 4] = (float)((2.0 * warped * warped - 2.0) / den);
                    sos[i, 5] = (float)((warped * warped - damping[i] * warped + 1.0) / den);
                }
            }

            g = Math.Pow(10.0, g / 20.0);

            return sections;
        }

        /// <summary>
        /// Maps the first section rows of sos into sos1 by substituting z⁻¹ → (z⁻¹ - α)/(1 -
        /// α·z⁻¹), which moves a response edge from fc0 to fc1 while keeping each row second order.
        /// Output rows are not renormalized, so sos1[i][3] is generally not 1, and each sos1[i]
        /// needs six entries.
        /// </summary>
        private static int spectrum_transform(double[,] sos, int section, int fc0, int fc1, int fs, double[][] sos1)
        {
            double pi = 3.1415926535897931;
            double w0 = (double)fc0 / (double)fs * 2.0 * pi;
            double w1 = (double)fc1 / (double)fs * 2.0 * pi;
            // Equal fc0 and fc1 give alpha = 0, which makes sos1 an exact copy of sos.
            double alpha = Math.Sin((w0 - w1) / 2.0) / Math.Sin((w0 + w1) / 2.0);

            for (int i = 0; i < section; i++)
            {
                double b0 = sos[i, 0];
                double b1 = sos[i, 1];
                double b2 = sos[i, 2];
                double a0 = sos[i, 3];
                double a1 = sos[i, 4];
                double a2 = sos[i, 5];

                // Expanding b0 + b1·x + b2·x², with x the substitution, and multiplying through by
                // (1 - α·z⁻¹)² yields these three coefficients; the denominator row follows the
                // same pattern.
                sos1[i][0] = b2 * alpha * alpha - b1 * alpha + b0;
                sos1[i][1] = b1 + b1 * alpha * alpha - 2.0 * b0 * alpha - 2.0 * b2 * alpha;
                sos1[i][2] = b0 * alpha * alpha - b1 * alpha + b2;
                sos1[i][3] = a2 * alpha * alpha - a1 * alpha + a0;
                sos1[i][4] = a1 + a1 * alpha * alpha - 2.0 * a0 * alpha - 2.0 * a2 * alpha;
                sos1[i][5] = a0 * alpha * alpha - a1 * alpha + a2;
            }

            return section;
        }
    }
}
