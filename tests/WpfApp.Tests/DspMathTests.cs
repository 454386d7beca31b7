/*
 * Checks the EQ frequency response from the native Win32 EQ calls and from the managed Butterworth
 * design in Filters2. Band sets up one EQ section on a native handle, and Response reads its level
 * in dB at chosen frequencies at a 48 kHz rate. The asserts treat type 1 as a peak, types 2 and 3
 * as low and high shelves, and type 4 as a flat gain.
 */
using System;
using Tiger.gui.Lib;
using WpfApp.Dspdiagram;
using Xunit;

namespace WpfApp.Tests
{
    public class DspMathTests
    {
        /// <summary>
        /// eq_freqz fills one dB value for each frequency, in the same order as freqs.
        /// </summary>
        private static double[] Response(int handle, params double[] freqs)
        {
            double[] db = new double[freqs.Length];
            Win32.eq_freqz(handle, freqs.Length, db, freqs, 48000);
            return db;
        }

        /// <summary>
        /// Each eq_control call passes a letter that picks the setting, plus a two-element array
        /// whose second element is the value. The section is switched on or off last, after its
        /// shape is set.
        /// </summary>
        private static int Band(int type, double freq, double gain, double q, bool on)
        {
            int h = 0;
            Win32.eq_create(ref h, 3);
            Win32.eq_control(h, 'E', new double[] { 1, type });
            Win32.eq_control(h, 'F', new double[] { 1, freq });
            Win32.eq_control(h, 'G', new double[] { 1, gain });
            Win32.eq_control(h, 'Q', new double[] { 1, q });
            Win32.eq_control(h, 'C', new double[] { 1, on ? 1 : 0 });
            return h;
        }

        [Fact]
        public void PeakBandReachesItsGainAtTheCentreAndFadesAway()
        {
            double[] db = Response(Band(1, 1000, 6, 2, true), 1000, 20, 18000);
            Assert.Equal(6, db[0], 2);
            Assert.InRange(db[1], -0.1, 0.1);
            Assert.InRange(db[2], -0.1, 0.1);
        }

        [Fact]
        public void FlatOrSwitchedOffBandGivesZeroDb()
        {
            // A peak with 0 dB gain is flat. A switched-off band ignores its 9 dB gain. Type 4
            // moves every frequency by its gain, so each point reads -4.
            Assert.All(Response(Band(1, 1000, 0, 1, true), 50, 1000, 10000), v => Assert.Equal(0, v, 6));
            Assert.All(Response(Band(1, 1000, 9, 1, false), 50, 1000, 10000), v => Assert.Equal(0, v, 6));
            Assert.All(Response(Band(4, 1000, -4, 1, true), 50, 1000, 10000), v => Assert.Equal(-4, v, 6));
        }

        [Fact]
        public void ShelvesLiftOnlyTheirOwnSide()
        {
            // Sampling at 20 Hz and 20 kHz, far from the 1 kHz corner, shows each shelf at full
            // gain on its own side and about 0 dB on the other.
            double[] low = Response(Band(2, 1000, 6, 0.707, true), 20, 20000);
            double[] high = Response(Band(3, 1000, 6, 0.707, true), 20, 20000);
            Assert.Equal(6, low[0], 1);
            Assert.Equal(0, low[1], 1);
            Assert.Equal(0, high[0], 1);
            Assert.Equal(6, high[1], 1);
        }

        [Fact]
        public void ButterworthLowPassIsThreeDbDownAtItsCorner()
        {
            // Each row of sos is one section: the first three values are numerator coefficients
            // and the last three are denominator coefficients, split apart at the iirfreqz call.
            // butters returns how many rows it used.
            float[,] sos = new float[4, 6];
            int sections = Filters2.butters(2, 1000, 48000, Filters2.TBQType.bqLowPass, 0, sos);
            // iirfreqz takes each point as the cosine of its angular frequency, 2π·f/48000, here
            // for 1 kHz and 20 Hz.
            double[] w = { Math.Cos(2 * Math.PI * 1000 / 48000), Math.Cos(2 * Math.PI * 20 / 48000) };
            double[] db = new double[2];
            for (int s = 0; s < sections; s++)
            {
                Filters2.iirfreqz(new double[] { sos[s, 0], sos[s, 1], sos[s, 2] }, new double[] { sos[s, 3], sos[s, 4], sos[s, 5] }, 2, w, db);
            }
            // -3.01 dB is 20·log10(1/√2), the Butterworth level at the corner.
            Assert.Equal(-3.01, db[0], 1);
            Assert.Equal(0, db[1], 2);
        }
    }
}
