/*
 * Draws a crossover frequency-response plot. A high side and a low side, each Butterworth,
 * Linkwitz-Riley or Bessel with its own order and corner frequency, are designed as cascaded
 * second-order sections. Each design is evaluated at one frequency per unit of plot width. Every
 * property setter stores its value and invalidates the visual, so WPF calls OnRender, which draws
 * the base layer and then DrawXLine. DrawXLine calls UpdateXCurve, which designs each side whose
 * HBypass or LBypass flag is true, sums both magnitude curves in dB and both phase curves in
 * degrees, and converts them to screen points. Those points fill _mPtCurve for the shaded
 * magnitude area and the public _pointsCur and _pointsPhaseCur lists; when IsShowPhase is set, the
 * phase line is drawn instead of the fill.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// XoverDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class XoverDiagram : BaseDiagram
    {
        /// <summary>
        /// Read by UpdateXCurve: when true the high-side response is designed and added; when false
        /// that side contributes 0 dB and 0 degrees to the summed curves.
        /// </summary>
        private bool _hBypass;

        /// <summary>
        /// High-side family; UpdateXCurve maps Butterworth, LinkwitzRiley and Bessel to the codes
        /// 1, 2 and 3 that flt_design switches on.
        /// </summary>
        private FilterType _hFilterType;

        /// <summary>
        /// High-side corner frequency; UpdateXCurve passes it to the design divided by 10 and
        /// truncated to int, so 1000 is passed as 100.
        /// </summary>
        private double _highFrep;

        /// <summary>
        /// High-side order, read directly by flt_design and passed to GetHBessel; it must stay
        /// between 0 and 8 to fit _bhn and the four-row coefficient arrays.
        /// </summary>
        private int _highOct;

        /// <summary>
        /// Low-side counterpart of _hBypass: when false, lowGains and lowPhases stay at zero.
        /// </summary>
        private bool _lBypass;

        private FilterType _lFilterType;

        /// <summary>
        /// Low-side corner frequency, passed to the design divided by 10 and truncated, the same
        /// way as the high side.
        /// </summary>
        private double _lowFrep;

        /// <summary>
        /// Low-side order, read by flt_design and GetLBessel, with the same 0 to 8 limit as the
        /// high side.
        /// </summary>
        private int _lowOct;

        public XoverDiagram()
        {
            InitializeComponent();
            // Gain-axis ticks in dB, spanning the ±18 dB range that MaxDb and MinDb set below.
            VerMarkValues = new[]
                {-18f, -15f, -12f, -8f, -4f, 0f, 4f, 8f, 12f, 15f, 18f};
            // Frequency-axis ticks in Hz; the curve is clamped at GetX(20000), the last tick.
            HorMarkValues = new float[] {0, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000};
            MaxDb = 18;
            MinDb = -18;
        }

        /// <summary>
        /// Each setter below stores the value and calls InvalidateVisual without an equality check.
        /// Assigning even an unchanged value schedules a re-render, and therefore a full filter
        /// redesign in UpdateXCurve.
        /// </summary>
        public int LowOct
        {
            get => _lowOct;
            set
            {
                _lowOct = value;
                InvalidateVisual();
            }
        }

        public double LowFrep
        {
            get => _lowFrep;
            set
            {
                _lowFrep = value;
                InvalidateVisual();
            }
        }

        public int HighOct
        {
            get => _highOct;
            set
            {
                _highOct = value;
                InvalidateVisual();
            }
        }

        public double HighFrep
        {
            get => _highFrep;
            set
            {
                _highFrep = value;
                InvalidateVisual();
            }
        }

        public FilterType HFilterType
        {
            get => _hFilterType;
            set
            {
                _hFilterType = value;
                InvalidateVisual();
            }
        }

        public FilterType LFilterType
        {
            get => _lFilterType;
            set
            {
                _lFilterType = value;
                InvalidateVisual();
            }
        }

        public bool AllBypass
        {
            get => _allBypass;
            set
            {
                _allBypass = value;
                InvalidateVisual();
            }
        }

        public bool HBypass
        {
            get => _hBypass;
            set
            {
                _hBypass = value;
                InvalidateVisual();
            }
        }

        public bool LBypass
        {
            get => _lBypass;
            set
            {
                _lBypass = value;
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The base layer is drawn first so the fill or phase line painted by DrawXLine lands
            // on top of it.
            if (IsDrawMarkLineAndCtrlPoint)
                DrawBase(drawingContext, true);
            DrawXLine(drawingContext);
        }

        /// <summary>
        ///     绘制X曲线
        /// </summary>
        protected virtual void DrawXLine(DrawingContext g)
        {
            _mPtCurve[0] = new Point(BgMargin.Left, GetY(0));
            _mPtCurve[1] = new Point(BgMargin.Left + graphWidth, GetY(0));
            var streamGeometry = new StreamGeometry();
            // UpdateXCurve reallocates _mPtCurve to one point per sampled frequency, so it must
            // run before the figure below reads that array.
            UpdateXCurve();
            using (var streamGeometryContext = streamGeometry.Open())
            {
                // The figure runs through every curve point, drops to the bottom edge at the 20
                // kHz x position, runs left along the bottom and returns to the first point. This
                // gives a closed area under the magnitude curve.
                streamGeometryContext.BeginFigure(_mPtCurve.First(), true, true);
                streamGeometryContext.PolyLineTo(_mPtCurve.ToList(), true, true);
                streamGeometryContext.LineTo(new Point(GetX(20000), BgMargin.Top + graphHeight), false, true);
                streamGeometryContext.LineTo(new Point(BgMargin.Left, BgMargin.Top + graphHeight), false, true);
                streamGeometryContext.LineTo(_mPtCurve.First(), false, true);
            }

            // The pen is transparent, so only the fill shows; its alpha comes from Diaphaneity and
            // its color channels from FillPathColor.
            if (!IsShowPhase)
                g.DrawGeometry(
                    new SolidColorBrush(Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)),
                    new System.Windows.Media.Pen(System.Windows.Media.Brushes.Transparent, 1), streamGeometry);
            else if (_pointsPhaseCur.Count > 0)
            {
                // Phase mode draws only the red polyline; the Count check above matters because
                // PathGeometry reads element 0 without checking.
                g.DrawGeometry(System.Windows.Media.Brushes.Transparent,
                    new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 1), PathGeometry(_pointsPhaseCur));
            }
        }

        /// <summary>
        /// Builds one open figure of straight segments from a list whose elements must all be
        /// EqLinePoint. The list must hold at least one element, since element 0 supplies the start
        /// point.
        /// </summary>
        private PathGeometry PathGeometry(ArrayList pointF)
        {
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = new Point(((EqLinePoint)pointF[0]).X, ((EqLinePoint)pointF[0]).Y);
            for (var i = 1; i < pointF.Count; i++)
            {
                var lineSegment = new LineSegment();
                lineSegment.Point = new Point(((EqLinePoint)pointF[i]).X, ((EqLinePoint)pointF[i]).Y);
                pathFigure.Segments.Add(lineSegment);
            }

            return new PathGeometry(new PathFigureCollection { pathFigure });
        }

        /// <summary>
        ///     绘制X滤波器频响曲线
        /// </summary>
        private void UpdateXCurve()
        {
            long x, index;
            var step = 1;
            // One sample per unit of width plus _mFilterNum extra samples; for example, graphWidth
            // 600 gives 605 samples.
            var count = (int)Math.Ceiling((float)graphWidth / step);
            count += _mFilterNum;
            var freqs = new float[count];
            index = 0;
            for (x = BgMargin.Left; index < count; index++)
            {
                // Positions past the right edge are clamped. With graphWidth 600, samples 600 to
                // 604 all read the right-edge frequency, so the top of the range holds repeated
                // values.
                if (x > BgMargin.Left + graphWidth)
                    x = BgMargin.Left + graphWidth;
                freqs[index] = GetF(x);
                x += step;
            }

            // Sorting puts the frequencies in ascending order, whatever order GetF produced them
            // in, so later points follow rising frequency.
            Array.Sort(freqs);
            var gains = new float[count];
            // highGains and lowGains start at zero, so a side that is skipped adds 0 dB; freqz
            // adds into these arrays rather than overwriting them.
            var highGains = new float[count];
            var lowGains = new float[count];
            for (index = 0; index < gains.Length; index++)
            {
                gains[index] = 0f;
            }

            // Refresh the coefficient tables _bhn and _bln for the current orders; GetHy and GetLy
            // read them.
            GetHBessel(HighOct);
            GetLBessel(LowOct);
            cpxA = new Complex(0.0, 0.0);
            cpxB = new Complex(0.0, 0.0);
            // LPtype carries the family code (1 Butterworth, 2 LinkwitzRiley, 3 Bessel). LHtype
            // carries the side: 1 pairs with HighOct and 2 with LowOct inside flt_design. The low
            // block reuses both variables.
            var LPtype = 0;
            var LHtype = 0;
            var highPhases = new float[freqs.Length];
            var lowPhases = new float[freqs.Length];
            var Result3 = new float[freqs.Length];
            if (HBypass)
            {
                if (HFilterType == FilterType.Butterworth)
                    LPtype = 1;
                if (HFilterType == FilterType.LinkwitzRiley)
                    LPtype = 2;
                if (HFilterType == FilterType.Bessel)
                    LPtype = 3;
                LHtype = 1;
                // Four rows of b0 b1 b2 a0 a1 a2 each; flt_design resets every row before
                // designing, so rows the designer does not reach act as pass-through sections.
                var highSos = new float[4, 6];
                // Adds this side's dB magnitude into highGains and returns how many rows were
                // designed; the phase calculator needs that count to know how many rows to walk.
                var highSections = freqz_xover(LPtype, LHtype, (int)(HighFrep / 10.0), Sample_rate, freqs, highGains, count, highSos);
                // Accumulates this side's phase, in degrees, into highPhases at the same sorted
                // frequencies.
                IIR_spectrum_curve_band_complex_calculator(gains.Length, highSos, highSections, freqs, highPhases);
            }

            if (LBypass)
            {
                if (LFilterType == FilterType.Butterworth)
                    LPtype = 1;
                if (LFilterType == FilterType.LinkwitzRiley)
                    LPtype = 2;
                if (LFilterType == FilterType.Bessel)
                    LPtype = 3;
                LHtype = 2;
                var lowSos = new float[4, 6];
                // Low-side design; it reads the field _lowFrep directly, with the same
                // divide-by-10 truncation as the high side.
                var lowSections = freqz_xover(LPtype, LHtype, (int)(_lowFrep / 10.0), Sample_rate, freqs, lowGains, count, lowSos);
                IIR_spectrum_curve_band_complex_calculator(gains.Length, lowSos, lowSections, freqs, lowPhases);
            }

            for (index = 0; index < count; index++)
            {
                // Adding dB values equals multiplying the two linear magnitudes, which is the
                // response of the two filters in series.
                gains[index] = (float)(highGains[index] + lowGains[index]);
                Result3[index] = (float)(highPhases[index] + lowPhases[index]);
                // Integer division strips whole turns: 400 becomes 40 and -400 becomes -40.
                Result3[index] = Result3[index] - (int)Result3[index] / 360 * 360;
                // Values still outside ±180 are folded once more. For 250, (int)250 / 180 is 1, so
                // the result is -180 + 70 = -110. For -250 the result is 180 - 70 = 110.
                if (Result3[index] > 180.0)
                {
                    Result3[index] = -180f + (Result3[index] - (int)Result3[index] / 180 * 180);
                }
                else if (Result3[index] < -180.0)
                {
                    Result3[index] = 180f + (Result3[index] - (int)Result3[index] / 180 * 180);
                }
            }

            // The point array is reallocated and both lists are cleared, so every render rebuilds
            // the curves from scratch.
            _mPtCurve = new Point[count];
            _pointsCur.Clear();
            _pointsPhaseCur.Clear();
            var rightX = GetX(20000);
            for (index = 0; index < gains.Length; index++)
            {
                // x is truncated to whole units, except when it is clamped to the 20 kHz position;
                // that clamp pins samples above 20 kHz to the right edge.
                if ((int)GetX(freqs[index]) > GetX(20000))
                    _mPtCurve[index].X = GetX(20000);
                else
                    _mPtCurve[index].X = (int)GetX(freqs[index]);

                _mPtCurve[index].Y = (int)GetY(gains[index]);
                // y is clamped between the top margin and ActualHeight minus the bottom margin, so
                // gains beyond the axis range pin to the plot edge.
                if (_mPtCurve[index].Y < _bgMargin.Top)
                    _mPtCurve[index].Y = _bgMargin.Top;
                if (_mPtCurve[index].Y > ActualHeight - _bgMargin.Bottom)
                    _mPtCurve[index].Y = ActualHeight - _bgMargin.Bottom;
                // Points whose x equals the 20 kHz position stay in _mPtCurve but are left out of
                // both lists, so the clamped extra samples never reach _pointsCur or
                // _pointsPhaseCur.
                if (_mPtCurve[index].X != rightX)
                {
                    var value = new EqLinePoint
                    {
                        X = Convert.ToInt64(_mPtCurve[index].X),
                        Y = Convert.ToInt64(_mPtCurve[index].Y)
                    };
                    _pointsCur.Add(value);
                }

                if (_mPtCurve[index].X != rightX)
                {
                    // Phase points share the magnitude x and take their y from GetPhaseY applied
                    // to the folded degree value.
                    var value = new EqLinePoint
                    {
                        X = Convert.ToInt64(_mPtCurve[index].X),
                        Y = Convert.ToInt64(GetPhaseY(Result3[index]))
                    };
                    _pointsPhaseCur.Add(value);
                }
            }
        }

        /// <summary>
        /// Adds to py[j] the phase, in degrees, of rows 0 to q-1 of sos at freq[j]. py must
        /// therefore start at zero or hold a phase curve to add to. Each row is read as b0 b1 b2 a0
        /// a1 a2.
        /// </summary>
        private void IIR_spectrum_curve_band_complex_calculator(int outLen, float[,] sos, float q, float[] freq,
            float[] py)
        {
            // Constant factor that turns each frequency into the angle omega; it is fixed here
            // rather than computed from a sample-rate argument.
            var omegaScale = 0.00013089969f;
            var den = new float[3];
            var numer = new float[3];
            for (var section = 0; (float)section < q; section++)
            {
                numer[0] = sos[section, 0];
                numer[1] = sos[section, 1];
                numer[2] = sos[section, 2];
                den[0] = sos[section, 3];
                den[1] = sos[section, 4];
                den[2] = sos[section, 5];
                for (var j = 0; j < outLen; j++)
                {
                    var omega = freq[j] * omegaScale;
                    var numRe = numer[0];
                    var numIm = 0f;
                    var denRe = den[0];
                    var denIm = 0f;
                    // Evaluates b0 + b1·e^(-j·omega) + b2·e^(-2j·omega), and the same for the a
                    // terms; cos and sin of -k·omega give the real and imaginary parts.
                    for (var k = 1; k < 3; k++)
                    {
                        var cos = (float)Math.Cos(-k * (double)omega);
                        var sin = (float)Math.Sin(-k * (double)omega);
                        numRe += numer[k] * cos;
                        numIm += numer[k] * sin;
                        denRe += den[k] * cos;
                        denIm += den[k] * sin;
                    }

                    // Complex division N / D computed as N·conj(D) / |D|²; dividing by the
                    // positive |D|² does not change the angle taken next.
                    var re = (numRe * denRe + numIm * denIm) / (denRe * denRe + denIm * denIm);
                    var im = (numIm * denRe - numRe * denIm) / (denRe * denRe + denIm * denIm);
                    // Atan2 gives radians in -pi..pi and the factor converts them to degrees; the
                    // sum over rows can pass ±180, and UpdateXCurve folds that back.
                    py[j] = (float)(py[j] + Math.Atan2(im, re) * 57.29577951308232);
                }
            }
        }

        /// <summary>
        /// Designs one side into sos, then adds its dB response at the N frequencies in x into y.
        /// Returns the number of rows designed: 0 when lftype is not 1, 2 or 3, which leaves y
        /// unchanged.
        /// </summary>
        private int freqz_xover(int lftype, int lptype, int lfreq, int Sample_rate, float[] x, float[] y, int N,
            float[,] sos)
        {
            var result = flt_design(lftype, lptype, lfreq, Sample_rate, 1, sos);
            freqz(sos, result, Sample_rate, x, y, N);
            return result;
        }

        private int flt_design(int ftype, int lhtype, int freq, int Sample_rate, int gain, float[,] sos)
        {
            int result = 0;
            // Every row starts as a pass-through section (b0 = a0 = 1, the rest 0), so rows the
            // chosen designer does not write have no effect on magnitude or phase.
            for (var i = 0; i < 4; i++)
            {
                sos[i, 0] = 1f;
                sos[i, 1] = 0f;
                sos[i, 2] = 0f;
                sos[i, 3] = 1f;
                sos[i, 4] = 0f;
                sos[i, 5] = 0f;
            }

            // The order comes from HighOct or LowOct according to lhtype, not from a parameter;
            // the designers are called with a 0 dB gain.
            switch (ftype)
            {
                case 1:
                    if (lhtype == 1)
                    {
                        result = butters(HighOct, freq, Sample_rate, lhtype, sos, 0);
                    }
                    else if (lhtype == 2)
                    {
                        result = butters(LowOct, freq, Sample_rate, lhtype, sos, 0);
                    }

                    break;
                case 2:
                    if (lhtype == 1)
                    {
                        result = linkwitzs(HighOct, freq, Sample_rate, lhtype, sos, 0);
                    }
                    else if (lhtype == 2)
                    {
                        result = linkwitzs(LowOct, freq, Sample_rate, lhtype, sos, 0);
                    }

                    break;
                case 3:
                    if (lhtype == 1)
                    {
                        // Bessel design goes to Filters2.bessels with the high-pass biquad type
                        // for side 1 and the low-pass type for side 2; its return value is used as
                        // the row count.
                        result = Filters2.bessels(HighOct, freq, Sample_rate, Filters2.TBQType.bqHighPass, 0.0, sos);
                    }
                    else if (lhtype == 2)
                    {
                        result = Filters2.bessels(LowOct, freq, Sample_rate, Filters2.TBQType.bqLowPass, 0.0, sos);
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Butterworth design: places n analog poles of radius warped = tan(pi·fc/fs) in the left
        /// half-plane, then pairs pole i with pole n-i-1 into one biquad row. For odd n the middle
        /// real pole becomes a first-order row. Returns (n + 1) / 2 rows; for example, n = 3 gives
        /// 2 rows, the second first-order. n must be 1 to 8 because analogPoles holds eight
        /// entries.
        /// </summary>
        private int butters(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            var analogPoles = new complex_float[8];
            // Worked value: fc = 1000 and fs = 48000 give tan(pi/48) ≈ 0.0655.
            var warped = (float)Math.Tan(pi * (float)fc / fs);
            var sections = (n + 1) / 2;
            var i = 0;
            while (i < n)
            {
                // For n = 4 the angles are 5pi/8, 7pi/8, 9pi/8 and 11pi/8, so poles 0 and 3 form
                // one conjugate pair and poles 1 and 2 the other.
                var angle = pi * (n + 2 * i + 1) / (2f * n);
                analogPoles[i].re = (float)(warped * Math.Cos(angle));
                analogPoles[i].im = (float)(warped * Math.Sin(angle));
                i++;
            }

            i = 0;
            // Type 2 fills the rows used for the low side and type 1 the rows for the high side,
            // matching how flt_design pairs them with LowOct and HighOct.
            if (type == 2)
                while (i < sections)
                {
                    // True only at the middle index for odd n, where the angle is exactly pi and
                    // the pole is the real value -warped.
                    if (i == n - i - 1)
                    {
                        var norm = 1f - analogPoles[i].re;
                        // When IsShowPhase is set, every coefficient is multiplied back by norm,
                        // leaving a0 = norm instead of 1. The numerator-to-denominator ratio, and
                        // so the magnitude and phase, is the same either way.
                        sos[i, 0] = warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 1] = warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 2] = 0f;
                        sos[i, 3] = 1f * (IsShowPhase ? norm : 1f);
                        sos[i, 4] = (-analogPoles[i].re - 1f) / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 5] = 0f;
                    }
                    else
                    {
                        var product = cmul(analogPoles[i], analogPoles[n - i - 1]);
                        var sum = cadd(analogPoles[i], analogPoles[n - i - 1]);
                        // The product and sum of a conjugate pair are real (|p|² and 2·Re p), so
                        // only their re parts enter the coefficients.
                        var norm = 1f - sum.re + product.re;
                        sos[i, 0] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 1] = 2f * warped * warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 2] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 3] = 1f * (IsShowPhase ? norm : 1f);
                        sos[i, 4] = (2f * product.re - 2f) / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 5] = (product.re + sum.re + 1f) / norm * (IsShowPhase ? norm : 1f);
                    }

                    i++;
                }
            else if (type == 1)
                while (i < sections)
                {
                    if (i == n - i - 1)
                    {
                        var norm = warped * warped - analogPoles[i].re;
                        sos[i, 0] = warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 1] = -warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 2] = 0f;
                        sos[i, 3] = 1f * (IsShowPhase ? norm : 1f);
                        sos[i, 4] = (warped * warped + analogPoles[i].re) / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 5] = 0f;
                    }
                    else
                    {
                        var product = cmul(analogPoles[i], analogPoles[n - i - 1]);
                        var sum = cadd(analogPoles[i], analogPoles[n - i - 1]);
                        var norm = warped * warped * warped * warped - sum.re * warped * warped + product.re;

                        sos[i, 0] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 1] = -2f * warped * warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 2] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                        sos[i, 3] = 1f * (IsShowPhase ? norm : 1f);
                        sos[i, 4] = (2f * warped * warped * warped * warped - 2f * product.re) / norm *
                                    (IsShowPhase ? norm : 1f);
                        sos[i, 5] = (warped * warped * warped * warped + sum.re * warped * warped + product.re) / norm *
                                    (IsShowPhase ? norm : 1f);
                    }

                    i++;
                }

            // g is a dB gain converted to linear and applied to the first row's numerator only;
            // flt_design passes 0, giving a factor of 1.
            g = (float)Math.Pow(10.0, g / 20f);
            sos[0, 0] *= (float)g;
            sos[0, 1] *= (float)g;
            sos[0, 2] *= (float)g;
            return sections;
        }

        /// <summary>
        /// Linkwitz-Riley design: builds n / 2 biquad rows with a shared form, where only the
        /// per-row damping value d differs. Odd n drops to (n - 1) / 2 rows, and any n other than
        /// 2, 4, 6, 8 or 10 leaves every d at 0. sos must have at least n / 2 rows.
        /// </summary>
        private int linkwitzs(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            var damping = new float[5];
            var warped = (float)Math.Tan(pi * (float)fc / fs);
            int i;
            var sections = n / 2;
            // Damping values are fixed per order; n = 4 uses the same value for both rows.
            switch (n)
            {
                case 2:
                    damping[0] = 2f;
                    break;
                case 4:
                    damping[0] = 1.4084507f;
                    damping[1] = 1.4084507f;
                    break;
                case 6:
                    damping[0] = 2f;
                    damping[1] = 1f;
                    damping[2] = 1f;
                    break;
                case 8:
                    damping[0] = 1.8518518f;
                    damping[1] = 0.74626863f;
                    damping[2] = 1.8518518f;
                    damping[3] = 0.74626863f;
                    break;
                case 10:
                    damping[0] = 2f;
                    damping[1] = 1.6129032f;
                    damping[2] = 0.61728394f;
                    damping[3] = 1.6129032f;
                    damping[4] = 0.61728394f;
                    break;
            }

            float norm;
            if (type == 2)
            {
                i = 0;
                while (i < sections)
                {
                    // Both sides share the denominator 1 + d·w + w² (w = warped); only the
                    // numerator differs, being w², 2w², w² here and 1, -2, 1 for type 1.
                    norm = 1f + damping[i] * warped + warped * warped;
                    sos[i, 0] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 1] = 2f * warped * warped / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 2] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 3] = 1f * (IsShowPhase ? norm : 1f);
                    sos[i, 4] = (2f * warped * warped - 2f) / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 5] = (warped * warped - damping[i] * warped + 1f) / norm * (IsShowPhase ? norm : 1f);
                    i++;
                }
            }
            else if (type == 1)
            {
                i = 0;
                while (i < sections)
                {
                    norm = 1f + damping[i] * warped + warped * warped;
                    sos[i, 0] = 1f / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 1] = -2f / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 2] = 1f / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 3] = 1f * (IsShowPhase ? norm : 1f);
                    sos[i, 4] = (2f * warped * warped - 2f) / norm * (IsShowPhase ? norm : 1f);
                    sos[i, 5] = (warped * warped - damping[i] * warped + 1f) / norm * (IsShowPhase ? norm : 1f);
                    i++;
                }
            }

            g = (float)Math.Pow(10.0, g / 20f);
            sos[0, 0] *= (float)g;
            sos[0, 1] *= (float)g;
            sos[0, 2] *= (float)g;
            return sections;
        }

        /// <summary>
        /// Bessel design from the pole table. warped is divided (type 1) or multiplied (type 2) by
        /// constant[n - 1] before the rows are built. For odd n the real first pole forms a
        /// first-order row 0, and the remaining poles are taken in adjacent pairs. n must be 1 to 8
        /// to stay within constant and poles.
        /// </summary>
        private int bessels(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            var sections = (n + 1) / 2;
            var warped = (float)Math.Tan(pi * (float)fc / fs);
            var analogPoles = new complex_float[n];
            for (var i = 0; i < analogPoles.Length; i++)
            {
                // Order n starts at entry (n - 1)·n / 2: n = 1 uses entry 0, n = 3 entries 3 to 5,
                // and n = 8 entries 28 to 35.
                analogPoles[i] = poles[(n - 1) * n / 2 + i];
            }

            var row = 0;
            float norm;
            if (type == 1)
            {
                warped /= constant[n - 1];
                if ((n & 1) == 1)
                {
                    norm = warped - analogPoles[0].re;
                    sos[row, 0] = 1f / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 1] = -1f / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 2] = 0f;
                    sos[row, 3] = 1f * (IsShowPhase ? norm : 1f);
                    sos[row, 4] = (analogPoles[0].re + warped) / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 5] = 0f;
                    row = 1;
                }

                // k advances by two while row advances by one, so for n = 5 rows 1 and 2 take the
                // pole pairs (1,2) and (3,4).
                for (var k = row; k < n; k += 2)
                {
                    var product = cmul(analogPoles[k], analogPoles[k + 1]);
                    var sum = cadd(analogPoles[k], analogPoles[k + 1]);
                    norm = warped * warped - sum.re * warped + product.re;
                    sos[row, 0] = 1f / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 1] = -2f / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 2] = 1f / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 3] = 1f * (IsShowPhase ? norm : 1f);
                    sos[row, 4] = (2f * warped * warped - 2f * product.re) / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 5] = (warped * warped + sum.re * warped + product.re) / norm *
                                  (IsShowPhase ? norm : 1f);
                    row++;
                }
            }
            else if (type == 2)
            {
                warped *= constant[n - 1];
                if ((n & 1) == 1)
                {
                    norm = 1f - analogPoles[0].re * warped;
                    sos[row, 0] = warped / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 1] = warped / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 2] = 0f;
                    sos[row, 3] = 1f * (IsShowPhase ? norm : 1f);
                    sos[row, 4] = (-analogPoles[0].re * warped - 1f) / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 5] = 0f;
                    row = 1;
                }

                for (var k = row; k < n; k += 2)
                {
                    var product = cmul(analogPoles[k], analogPoles[k + 1]);
                    var sum = cadd(analogPoles[k], analogPoles[k + 1]);
                    norm = 1f - sum.re * warped + product.re * warped * warped;
                    sos[row, 0] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 1] = 2f * warped * warped / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 2] = warped * warped / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 3] = 1f * (IsShowPhase ? norm : 1f);
                    sos[row, 4] = (2f * product.re * warped * warped - 2f) / norm * (IsShowPhase ? norm : 1f);
                    sos[row, 5] = (product.re * warped * warped + sum.re * warped + 1f) / norm *
                                  (IsShowPhase ? norm : 1f);
                    row++;
                }
            }

            g = (float)Math.Pow(10.0, g / 20f);
            sos[0, 0] *= (float)g;
            sos[0, 1] *= (float)g;
            sos[0, 2] *= (float)g;
            return sections;
        }

        /// <summary>
        /// For each of N frequencies, multiplies the linear magnitudes of rows 0 to section-1 and
        /// adds 20·log10 of the product to gain[i]. gain must start at 0 or hold a curve to add to;
        /// with section = 0 the magnitude stays 1 and 0 dB is added.
        /// </summary>
        private void freqz(float[,] sos, int section, int fs, float[] f, float[] gain, int N)
        {
            for (var i = 0; i < N; i++)
            {
                // Cosine of the normalized angle 2·pi·f/fs; for example, f = 12000 at fs = 48000
                // gives cos(pi/2) = 0.
                var cosW = Math.Cos(6.2831853071795862 * f[i] / fs);
                double magnitude = 1;
                for (var j = 0; j < section; j++)
                {
                    double b0 = sos[j, 0];
                    double b1 = sos[j, 1];
                    double b2 = sos[j, 2];
                    double a0 = sos[j, 3];
                    double a1 = sos[j, 4];
                    double a2 = sos[j, 5];
                    // Squared magnitude of b0 + b1·e^(-jw) + b2·e^(-2jw), written with cos only by
                    // using cos 2w = 2cos²w - 1. At cosW = 0 it reduces to b0² + b1² + b2² -
                    // 2·b0·b2; the denominator uses the same form.
                    var numPower = b0 * b0 + b1 * b1 + b2 * b2 + 2.0 * b0 * b1 * cosW +
                                   2.0 * b1 * b2 * cosW + 2.0 * b0 * b2 * (2.0 * cosW * cosW - 1.0);
                    var denPower = a0 * a0 + a1 * a1 + a2 * a2 + 2.0 * a0 * a1 * cosW +
                                   2.0 * a1 * a2 * cosW + 2.0 * a0 * a2 * (2.0 * cosW * cosW - 1.0);
                    magnitude *= Math.Sqrt(numPower / denPower);
                }

                gain[i] += 20f * (float)Math.Log10(magnitude);
            }
        }

        /// <summary>
        /// Returns n! as a long, and 1 for n ≤ 0. A long holds factorials only up to 20!, and with
        /// orders up to 8 the callers ask for at most 16!.
        /// </summary>
        private static long Fact(int n)
        {
            long result = 1;
            for (var i = 1; i <= n; i++)
            {
                result *= i;
            }

            return result;
        }

        /// <summary>
        /// Fills _bln[i] = (2n - i)! / ((n - i)!·i!·2^(n - i)) for i = 0..n; n = 2 gives 3, 3, 1
        /// and n = 3 gives 15, 15, 6, 1. The integer division is exact for these values, and n must
        /// be at most 8 to fit _bln.
        /// </summary>
        private void GetLBessel(int n)
        {
            for (var i = 0; i < n + 1; i++)
            {
                var lLNum = Fact(2 * n - i);
                var l1 = Fact(n - i);
                var l2 = Fact(i);
                var lTwoNum = (long)Math.Pow(2, n - i);
                var coefficient = lLNum / (l1 * l2 * lTwoNum);

                _bln[i] = (int)coefficient;
            }
        }

        /// <summary>
        /// Same coefficients as GetLBessel, written to _bhn for the high side.
        /// </summary>
        private void GetHBessel(int n)
        {
            for (var i = 0; i < n + 1; i++)
            {
                var lLNum = Fact(2 * n - i);
                var l1 = Fact(n - i);
                var l2 = Fact(i);
                var lTwoNum = (long)Math.Pow(2, n - i);
                var coefficient = lLNum / (l1 * l2 * lTwoNum);

                _bhn[i] = (int)coefficient;
            }
        }

        /// <summary>
        ///     低通曲线滤波函数Ly
        /// </summary>
        private double GetLy(double frep, double cFrep, int n, FilterType ftype)
        {
            // Returns the low-side attenuation in dB at frep for corner cFrep as a closed form,
            // without biquads. Butterworth gives -20·log10 sqrt(1 + r^(2n)) with r = frep/cFrep.
            // For n = 2 and frep = 2·cFrep that is about -12.3 dB, and r = 1 gives about -3.01 dB
            // for any n.
            const int root = 2;
            var exponent = 1.0 / root;
            double order = 2 * n;
            // LinkwitzRiley rounds the order down to even (n = 3 gives 2) and doubles the
            // Butterworth dB below, so r = 1 gives about -6.02 dB.
            if (ftype == FilterType.LinkwitzRiley) order = n / 2 * 2;
            var ratio = frep / cFrep;
            double logValue = 0;
            double result = 0;
            switch (ftype)
            {
                case FilterType.Bessel:
                {
                    // Bessel evaluates the _bln polynomial at j·r. Even powers form the real part
                    // with signs +, -, +, … and odd powers form the imaginary part with the same
                    // sign pattern. The magnitude is divided by _bln[0], so r = 0 gives 0 dB. The
                    // ratio is rounded to 3 decimals here and to 4 in GetHy.
                    ratio = Math.Round(frep / cFrep, 3);
                    double realPart = 0;
                    double imagPart = 0;
                    for (var i = 0; i <= n; i += 2)
                    {
                        realPart = i % 4 == 0 ? realPart + _bln[i] * Math.Pow(ratio, i) : realPart - _bln[i] * Math.Pow(ratio, i);
                    }

                    for (var j = 1; j <= n; j += 2)
                    {
                        imagPart = (j - 1) % 4 == 0
                            ? imagPart + _bln[j] * Math.Pow(ratio, j)
                            : imagPart - _bln[j] * Math.Pow(ratio, j);
                    }

                    logValue = Math.Log(Math.Sqrt(Math.Pow(realPart, 2) + Math.Pow(imagPart, 2)) / _bln[0], 10.0);
                    result = -20.0 * logValue;
                    break;
                }
                case FilterType.Butterworth:
                    logValue = Math.Log(Math.Pow(1.0 + Math.Pow(ratio, order), exponent), 10.0);
                    result = -20.0 * logValue;
                    break;
                case FilterType.LinkwitzRiley:
                    logValue = Math.Log(Math.Pow(1.0 + Math.Pow(ratio, order), exponent), 10.0);
                    result = -20.0 * logValue * 2.0;
                    break;
            }

            return result;
        }

        /// <summary>
        ///     高通曲线滤波函数Hy
        /// </summary>
        private double GetHy(double frep, double cFrep, int n, FilterType ftype)
        {
            // Mirror of GetLy with r = cFrep/frep, so attenuation grows as frequency falls below
            // the corner; the Bessel terms use _bhn.
            const int root = 2;
            var exponent = 1.0 / root;
            double order = 2 * n;
            if (ftype == FilterType.LinkwitzRiley) order = n / 2 * 2;
            var ratio = cFrep / frep;
            double logValue = 0;
            double result = 0;
            switch (ftype)
            {
                case FilterType.Bessel:
                {
                    ratio = Math.Round(cFrep / frep, 4);
                    double realPart = 0;
                    double imagPart = 0;
                    for (var i = 0; i <= n; i += 2)
                    {
                        realPart = i % 4 == 0 ? realPart + _bhn[i] * Math.Pow(ratio, i) : realPart - _bhn[i] * Math.Pow(ratio, i);
                    }

                    for (var j = 1; j <= n; j += 2)
                    {
                        imagPart = (j - 1) % 4 == 0
                            ? imagPart + _bhn[j] * Math.Pow(ratio, j)
                            : imagPart - _bhn[j] * Math.Pow(ratio, j);
                    }

                    logValue = Math.Log(Math.Sqrt(Math.Pow(realPart, 2) + Math.Pow(imagPart, 2)) / _bhn[0], 10.0);
                    result = -20.0 * logValue;
                    break;
                }
                case FilterType.Butterworth:
                    logValue = Math.Log(Math.Pow(1.0 + Math.Pow(ratio, order), exponent), 10.0);
                    result = -20.0 * logValue;
                    break;
                case FilterType.LinkwitzRiley:
                    logValue = Math.Log(Math.Pow(1.0 + Math.Pow(ratio, order), exponent), 10.0);
                    result = -20.0 * logValue * 2.0;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Complex product (a + bi)(c + di) = (ac - bd) + (bc + ad)i.
        /// </summary>
        private static complex_float cmul(complex_float left, complex_float right)
        {
            complex_float result;
            result.re = left.re * right.re - left.im * right.im;
            result.im = left.im * right.re + left.re * right.im;
            return result;
        }

        private static complex_float cadd(complex_float left, complex_float right)
        {
            complex_float result;
            result.re = left.re + right.re;
            result.im = left.im + right.im;
            return result;
        }

        /// <summary>
        /// Scale factors for warped in bessels, indexed by n - 1 for orders 1 to 8.
        /// </summary>
        private static float[] constant =
            {1.0f, 1.272f, 1.413f, 1.533f, 1.613f, 1.735f, 1.804f, 1.956f};

        /// <summary>
        /// Coefficient tables for orders 0 to 8, filled by GetHBessel and GetLBessel and read by
        /// GetHy and GetLy.
        /// </summary>
        private readonly int[] _bhn = new int[9];

        private readonly int[] _bln = new int[9];

        /// <summary>
        /// Magnitude curve points in device units as EqLinePoint values, rebuilt on every
        /// UpdateXCurve; points at the 20 kHz x are excluded.
        /// </summary>
        public readonly ArrayList _pointsCur = new ArrayList();

        /// <summary>
        /// Phase curve points with the same x values as _pointsCur; DrawXLine draws them when
        /// IsShowPhase is set.
        /// </summary>
        public readonly ArrayList _pointsPhaseCur = new ArrayList();

        /// <summary>
        /// Screen points of the magnitude curve, one per sampled frequency, used to build the
        /// filled figure.
        /// </summary>
        private Point[] _mPtCurve = new Point[2];

        /// <summary>
        /// Extra samples added to the plot width in UpdateXCurve; they are clamped to the right
        /// edge.
        /// </summary>
        private int _mFilterNum = 5;

        private bool _allBypass;

        /// <summary>
        ///     过滤类型
        /// </summary>
        public enum FilterType
        {
            /// <summary>
            ///     巴特沃斯滤波器
            /// </summary>
            Butterworth,

            /// <summary>
            ///     贝塞尔滤波器
            /// </summary>
            Bessel,

            /// <summary>
            ///     LR滤波器
            /// </summary>
            LinkwitzRiley
        }

        /// <summary>
        /// Minimal complex value for pole arithmetic through cmul and cadd.
        /// </summary>
        private struct complex_float
        {
            public float re;

            public float im;
        }

        public Complex cpxA = new Complex(0.0, 0.0);

        public Complex cpxB = new Complex(0.0, 0.0);

        /// <summary>
        /// Single-precision pi, so the designers compute their angles and tan arguments in float.
        /// </summary>
        private float pi = (float)Math.PI;

        /// <summary>
        /// Sample rate in Hz passed to flt_design and freqz; it is a plain field, so changing it
        /// does not trigger a redraw.
        /// </summary>
        public int Sample_rate = 48000;

        /// <summary>
        /// Pole table for orders 1 to 8 laid out back to back, 36 entries in all: order n occupies
        /// n entries starting at (n - 1)·n / 2. For odd orders the first entry has im = 0, the real
        /// pole that bessels turns into a first-order row.
        /// </summary>
        private complex_float[] poles =
        {
            new complex_float
            {
                re = -1f,
                im = 0f
            },
            new complex_float
            {
                re = -0.8660254f,
                im = 0.5f
            },
            new complex_float
            {
                re = -0.8660254f,
                im = -0.5f
            },
            new complex_float
            {
                re = -0.9416f,
                im = 0f
            },
            new complex_float
            {
                re = -0.7456404f,
                im = -0.71136665f
            },
            new complex_float
            {
                re = -0.7456404f,
                im = 0.71136665f
            },
            new complex_float
            {
                re = -0.6572112f,
                im = -0.83016145f
            },
            new complex_float
            {
                re = -0.6572112f,
                im = 0.83016145f
            },
            new complex_float
            {
                re = -0.9047588f,
                im = -0.27091873f
            },
            new complex_float
            {
                re = -0.9047588f,
                im = 0.27091873f
            },
            new complex_float
            {
                re = -0.9264421f,
                im = 0f
            },
            new complex_float
            {
                re = -0.8515536f,
                im = -0.44271746f
            },
            new complex_float
            {
                re = -0.8515536f,
                im = 0.44271746f
            },
            new complex_float
            {
                re = -0.59057593f,
                im = -0.9072068f
            },
            new complex_float
            {
                re = -0.59057593f,
                im = 0.9072068f
            },
            new complex_float
            {
                re = -0.9093907f,
                im = -0.18569644f
            },
            new complex_float
            {
                re = -0.9093907f,
                im = 0.18569644f
            },
            new complex_float
            {
                re = -0.7996542f,
                im = -0.56217176f
            },
            new complex_float
            {
                re = -0.7996542f,
                im = 0.56217176f
            },
            new complex_float
            {
                re = -0.5385527f,
                im = -0.9616877f
            },
            new complex_float
            {
                re = -0.5385527f,
                im = 0.9616877f
            },
            new complex_float
            {
                re = -0.9194872f,
                im = 0f
            },
            new complex_float
            {
                re = -0.8800029f,
                im = -0.3216653f
            },
            new complex_float
            {
                re = -0.8800029f,
                im = 0.3216653f
            },
            new complex_float
            {
                re = -0.75273556f,
                im = -0.6504696f
            },
            new complex_float
            {
                re = -0.75273556f,
                im = 0.6504696f
            },
            new complex_float
            {
                re = -0.49669173f,
                im = -1.0025085f
            },
            new complex_float
            {
                re = -0.49669173f,
                im = 1.0025085f
            },
            new complex_float
            {
                re = -0.90968317f,
                im = -0.1412438f
            },
            new complex_float
            {
                re = -0.90968317f,
                im = 0.1412438f
            },
            new complex_float
            {
                re = -0.8473251f,
                im = -0.42590174f
            },
            new complex_float
            {
                re = -0.8473251f,
                im = 0.42590174f
            },
            new complex_float
            {
                re = -0.7111382f,
                im = -0.7186517f
            },
            new complex_float
            {
                re = -0.7111382f,
                im = 0.7186517f
            },
            new complex_float
            {
                re = -0.46217403f,
                im = -1.0343887f
            },
            new complex_float
            {
                re = -0.46217403f,
                im = 1.0343887f
            }
        };
    }
}
