/*
 * Draws a FIR filter's phase response as one polyline over a frequency grid from 20 Hz to 20 kHz.
 * On each render, OnRender sets the vertical range from PhaseType and has DrawBase3 paint the grid
 * and labels. It then parses the string samples in PonitList, runs them through the spectrogram
 * calculator and takes one frequency array and one phase array from the result. Points inside the
 * grid range become pixels, through GetX or a linear pixels-per-hertz scale, and GetGeometry joins
 * them into the PathGeometry that pathCurve shows. Changing PhaseType or IsRemoveLatency
 * invalidates the visual, so the whole chain runs again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace WpfApp.Dspdiagram
{
    public partial class FirPhans : FirBase
    {
        /// <summary>
        /// Selects the vertical range, grid labels, data arrays and x mapping used by OnRender and
        /// DrawBase3; as an enum field it starts as WrappedLog, the first member.
        /// </summary>
        private phaseType _PhaseType;

        /// <summary>
        /// Frequency array of the last render; it refers to an array inside the calculator result,
        /// so the clamp in the UnwarppedLog case writes into that result.
        /// </summary>
        private float[] freq;

        /// <summary>
        /// Backing geometry for PathGeometry; replaced on every render that has samples.
        /// </summary>
        private PathGeometry geometry = new PathGeometry();

        /// <summary>
        /// When true, OnRender splits the response at its largest sample and plots the phase
        /// difference of the two halves instead of the phase of the whole.
        /// </summary>
        private bool isRemoveLatency;

        /// <summary>
        /// Phase array of the last render, paired index by index with freq and range-checked
        /// against MinDb and MaxDb.
        /// </summary>
        private float[] Gain;

        public FirPhans()
        {
            InitializeComponent();

            // Vertical grid frequencies; DrawBase3 labels only some of them, and the linear plots
            // take their pixels-per-hertz scale from the first and last entries, 20 and 20000.
            HorMarkValues = new float[24] { 20, 40, 60, 80, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 20000 };
            // pathCurve.Data is set only through the PathGeometry setter, so every new curve must
            // be assigned through that property to appear.
            pathCurve.DataContext = PathGeometry;
        }

        public PathGeometry PathGeometry
        {
            get => geometry;
            set
            {
                // Assigning the field alone would leave the old curve on screen; the next line is
                // what updates pathCurve.
                geometry = value;
                pathCurve.Data = value;
            }
        }

        public bool IsRemoveLatency
        {
            get => isRemoveLatency;
            set
            {
                // Any assignment forces a redraw, even when the value does not change.
                isRemoveLatency = value;
                InvalidateVisual();
            }
        }

        public phaseType PhaseType
        {
            set
            {
                // Equal assignments are ignored, so setting the same type again does not redraw.
                if (_PhaseType != value)
                {
                    _PhaseType = value;
                    InvalidateVisual();
                }
            }
            get => _PhaseType;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Wrapped phase lies within ±180 degrees, so the axis is fixed there; unwrapped phase
            // accumulates, so the wide -50000 to 10000 range is used and points outside it are
            // dropped later.
            if (PhaseType == phaseType.WrappedLine || PhaseType == phaseType.WrappedLog)
            {
                MinDb = -180;
                MaxDb = 180;
                VerMarkValues = new float[7] { -180, -120, -60, 0, 60, 120, 180 };
            }
            else
            {
                MaxDb = 10000;
                MinDb = -50000;
                VerMarkValues = new float[] { -50000, -45000, -40000, -35000, -30000, -25000, -20000, -15000, -10000, -5000, 0, 5000, 10000 };
            }

            // The grid is drawn before any early exit, so axes still appear when the curve is
            // empty or out of range.
            DrawBase3(drawingContext);


            // With no samples the previous curve stays, because PathGeometry is not touched.
            if (PonitList.Length != 0)
            {
                spectrogramCalculatorStr reales = new spectrogramCalculatorStr();
                if (IsRemoveLatency)
                {
                    // Finds the first index of the largest sample; since maxvalue starts at 0, a
                    // response with no positive sample keeps index 0, and the left half then stays
                    // all zeros.
                    var maxindex = 0;
                    var maxvalue = 0.0f;
                    for (var i = 0; i < PonitList.Length; i++)
                    {
                        var res = float.Parse(PonitList[i]);
                        if (res > maxvalue)
                        {
                            maxvalue = res;
                            maxindex = i;
                        }
                    }

                    // Both halves are as long as the input and zero-filled past their data.
                    // Example with samples a, b, P, c and the peak P at index 2: left becomes P,
                    // b, 0, 0 (walking backwards from the peak; index 0 never enters it) and right
                    // becomes P, c, 0, 0.
                    var left = new float[PonitList.Length];
                    var right = new float[PonitList.Length];
                    for (var i = 0; i < PonitList.Length; i++)
                        if (i < maxindex)
                            left[i] = float.Parse(PonitList[maxindex - i]);
                        else
                            right[i - maxindex] = float.Parse(PonitList[i]);

                    // Each half is passed eight times its sample count, and the result arrays
                    // below are sized the same way, left.Length * 8, which equals right.Length *
                    // 8.
                    var xx = spectrogram_calculator_create(left, left.Length, left.Length * 8);
                    var yy = spectrogram_calculator_create(right, right.Length, right.Length * 8);
                    spectrogram_calculator_process(xx);
                    spectrogram_calculator_process(yy);
                    reales.FreqLinearPhase = new float[left.Length * 8];
                    reales.phaseWrapLine = new float[left.Length * 8];
                    reales.phaseUnwrapLine = new float[left.Length * 8];
                    reales.FreqLog = new float[left.Length * 8];
                    reales.phaseUnwrapLog = new float[left.Length * 8];
                    // Phase of the right half minus the left half, bin by bin, with frequencies
                    // taken from the left half's result; the loop follows
                    // xx.FreqLinearPhase.Length, which must not exceed the left.Length * 8 arrays
                    // allocated above.
                    for (var i = 0; i < xx.FreqLinearPhase.Length; i++)
                    {
                        reales.FreqLinearPhase[i] = xx.FreqLinearPhase[i];
                        reales.phaseWrapLine[i] = yy.phaseWrapLine[i] - xx.phaseWrapLine[i];
                        // One ±360 correction folds the difference back into range, e.g. 250
                        // becomes -110 and -200 becomes 160; the unwrapped differences are kept as
                        // they are.
                        if (reales.phaseWrapLine[i] > 180) reales.phaseWrapLine[i] -= 360;
                        else if (reales.phaseWrapLine[i] < -180) reales.phaseWrapLine[i] += 360;
                        reales.phaseUnwrapLine[i] = yy.phaseUnwrapLine[i] - xx.phaseUnwrapLine[i];
                        reales.FreqLog[i] = xx.FreqLog[i];
                        reales.phaseUnwrapLog[i] = yy.phaseUnwrapLog[i] - xx.phaseUnwrapLog[i];
                    }
                }
                else
                {
                    // Without latency removal the whole response is analysed as one block.
                    var doubles = new float[PonitList.Length];
                    for (var i = 0; i < PonitList.Length; i++) doubles[i] = float.Parse(PonitList[i]);
                    reales = spectrogram_calculator_create(doubles, doubles.Length, doubles.Length * 8);
                    spectrogram_calculator_process(reales);
                }

                var valuePoint = new Point[PonitList.Length * 4];
                switch (PhaseType)
                {
                    // Log-frequency wrapped plot: x comes from GetX, and a point is kept only when
                    // its phase is within the axis range and its frequency lies in 20..20000 Hz.
                    case phaseType.WrappedLog:
                        freq = reales.FreqLinearPhase;
                        Gain = reales.phaseWrapLine;
                        var linePointsList1 = new List<Point>();
                        for (var i = 0; i < Gain.Length; i++)
                            if (Gain[i] >= MinDb && Gain[i] <= MaxDb && freq[i] <= 20000 && freq[i] >= 20)
                                linePointsList1.Add(new Point(GetX(freq[i]), GetY(Gain[i])));
                        // With nothing in range the curve is cleared rather than left stale;
                        // GetGeometry also needs at least one point as its start.
                        if (linePointsList1.Count == 0)
                        {
                            PathGeometry = new PathGeometry();
                            return;
                        }

                        valuePoint = new Point[linePointsList1.Count];
                        for (var i = 0; i < linePointsList1.Count; i++) valuePoint[i] = linePointsList1[i];
                        PathGeometry = GetGeometry(valuePoint);
                        return;
                    // Linear-frequency plot: x grows in proportion to frequency from the left
                    // edge. Example: if GetX(20) is 50 and GetX(20000) is 1048, horSp3 is 998 /
                    // 19980, about 0.05 pixels per hertz, so 1000 Hz lands near x 100. Frequencies
                    // past the right edge are clamped onto it, not dropped.
                    case phaseType.WrappedLine:
                        freq = reales.FreqLinearPhase;
                        Gain = reales.phaseWrapLine;
                        var horSp3 = (GetX(20000) - GetX(20)) / (HorMarkValues[HorMarkValues.Length - 1] - HorMarkValues[0]);
                        var linePointsList2 = new List<Point>();
                        for (var i = 0; i < Gain.Length; i++)
                        {
                            var x = GetX(20) + freq[i] * horSp3;
                            if (x > GetX(20000)) x = GetX(20000);
                            if (Gain[i] >= MinDb && Gain[i] <= MaxDb)
                                linePointsList2.Add(new Point(x, GetY(Gain[i])));
                        }

                        if (linePointsList2.Count == 0)
                        {
                            PathGeometry = new PathGeometry();
                            return;
                        }

                        valuePoint = new Point[linePointsList2.Count];
                        for (var i = 0; i < linePointsList2.Count; i++) valuePoint[i] = linePointsList2[i];
                        PathGeometry = GetGeometry(valuePoint);
                        return;
                    // Unwrapped phase on the log axis uses the log frequency array; frequencies
                    // above 20000 are clamped in place, which rewrites reales.FreqLog itself, and
                    // no lower frequency bound is applied.
                    case phaseType.UnwarppedLog:
                        freq = reales.FreqLog;
                        Gain = reales.phaseUnwrapLog;
                        var linePointsList3 = new List<Point>();
                        for (var i = 0; i < Gain.Length; i++)
                        {
                            if (freq[i] > 20000) freq[i] = 20000;
                            if (Gain[i] >= MinDb && Gain[i] <= MaxDb)
                                linePointsList3.Add(new Point(GetX(freq[i]), GetY(Gain[i])));
                        }

                        if (linePointsList3.Count == 0)
                        {
                            PathGeometry = new PathGeometry();
                            return;
                        }

                        valuePoint = new Point[linePointsList3.Count];
                        for (var i = 0; i < linePointsList3.Count; i++) valuePoint[i] = linePointsList3[i];
                        PathGeometry = GetGeometry(valuePoint);
                        return;
                    // Same linear mapping and right-edge clamp as WrappedLine, applied to the
                    // unwrapped phase.
                    case phaseType.UnwrappedLine:
                        freq = reales.FreqLinearPhase;
                        Gain = reales.phaseUnwrapLine;
                        var horSpace = (GetX(20000) - GetX(20)) /
                                       (HorMarkValues[HorMarkValues.Length - 1] - HorMarkValues[0]);
                        var linePointsList4 = new List<Point>();
                        for (var i = 0; i < Gain.Length; i++)
                        {
                            var x = GetX(20) + freq[i] * horSpace;
                            if (x > GetX(20000)) x = GetX(20000);
                            if (Gain[i] >= MinDb && Gain[i] <= MaxDb)
                                linePointsList4.Add(new Point(x, GetY(Gain[i])));
                        }

                        if (linePointsList4.Count == 0)
                        {
                            PathGeometry = new PathGeometry();
                            return;
                        }

                        valuePoint = new Point[linePointsList4.Count];
                        for (var i = 0; i < linePointsList4.Count; i++) valuePoint[i] = linePointsList4[i];
                        PathGeometry = GetGeometry(valuePoint);
                        return;
                    default:
                        return;
                }
            }
        }


        /// <summary>
        /// Joins the points with straight segments in one open figure; pointF must hold at least
        /// one point, which the render cases ensure by returning early on empty lists.
        /// </summary>
        private PathGeometry GetGeometry(Point[] pointF)
        {
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = pointF[0];
            for (var j = 1; j < pointF.Length; ++j)
            {
                var lineSegment = new LineSegment();
                lineSegment.Point = pointF[j];
                pathFigure.Segments.Add(lineSegment);
            }

            return new PathGeometry(new PathFigureCollection()
            {
                pathFigure
            });
        }

        /// <summary>
        /// Builds a Path whose points after the first go into one PolyBezierSegment, which WPF
        /// reads in groups of three: two control points, then an end point.
        /// </summary>
        private Path GetGeometry2(Point[] pointF)
        {
            var path = new Path();
            var pathGeometry = new PathGeometry();
            path.Data = pathGeometry;
            var pathFigure = new PathFigure();
            pathGeometry.Figures.Add(pathFigure);
            pathFigure.StartPoint = pointF[0];
            var pathSegmentCollection = new PathSegmentCollection();
            pathFigure.Segments = pathSegmentCollection;

            var pointCollection = new PointCollection(pointF.Length - 1);
            for (var j = 1; j < pointF.Length; ++j) pointCollection.Add(pointF[j]);

            var polyBezierSegment = new PolyBezierSegment();
            polyBezierSegment.Points = pointCollection;
            pathSegmentCollection.Add(polyBezierSegment);
            return path;
        }


        /// <summary>
        /// 坐标系
        /// </summary>
        /// <param name="g"></param>
        public void DrawBase3(DrawingContext g)
        {
            // blnBusi keeps a second call from drawing while one is in progress; it is set after
            // the size calculation and cleared at the end.
            if (blnBusi) return;
            graphHeight = (int)ActualHeight - padding.Bottom - padding.Top; //图像的高
            graphWidth = (int)ActualWidth - padding.Left - padding.Right;

            blnBusi = true;
            // The background spans the 20 Hz to 20 kHz columns and overhangs the plot by 5 pixels
            // above and below, matching the vertical grid lines.
            if (isDrawRectBackColor)
                g.DrawRectangle(new SolidColorBrush(GridBackColor), new Pen(Brushes.Transparent, 1),
                    new Rect(GetX(20), padding.Top - 5, GetX(20000) - GetX(20), graphHeight + 10));

            for (long i = 0; i < VerMarkValues.Length; i++) //绘制横线
            {
                var h = GetY(VerMarkValues[i]);
                // The first and last grid lines are shifted 5 pixels, in opposite directions, from
                // their computed positions.
                if (i == 0) h += 5;
                else if (i == VerMarkValues.Length - 1) h -= 5;
                g.DrawLine(new Pen(GridColor, 1), new Point(GetX(20), h), new Point(GetX(20000), h));
                var text = VerMarkValues[i].ToString();
                // Wrapped types label every line with its plain number.
                if (PhaseType == phaseType.WrappedLine || PhaseType == phaseType.WrappedLog)
                {
                    double sp = MeasureTextWidth(text);
                    g.DrawText(DrawText(text), new Point(GetX(20) - sp - 2, h - sp / 2));
                }
                else
                {
                    // Unwrapped types label only multiples of 10000, in thousands: -50000 shows as
                    // -50K, 10000 as 10K and 0 as 0, while lines such as -45000 stay unlabelled.
                    if (VerMarkValues[i] % 10000 == 0)
                    {
                        text = VerMarkValues[i] == 0 ? "0" : VerMarkValues[i] / 1000 + "K";
                        double sp = MeasureTextWidth(text);
                        g.DrawText(DrawText(text), new Point(GetX(20) - sp - 2, h - sp / 2));
                    }
                }
            }

            ///绘制垂线
            for (long i = 0; i < HorMarkValues.Length; i++)
                if (PhaseType == phaseType.UnwarppedLog || PhaseType == phaseType.WrappedLog)
                {
                    // Log types place each line with GetX and label 20, 100, 1K, 10K and 20K; the
                    // last label gets Hz appended, giving 20KHz.
                    var w = GetX(HorMarkValues[i]);
                    g.DrawLine(new Pen(GridColor, 1), new Point(w, padding.Top - 5),
                        new Point(w, graphHeight + padding.Top + 5));
                    if (HorMarkValues[i] == 20 || HorMarkValues[i] == 100 || HorMarkValues[i] == 1000 ||
                        HorMarkValues[i] == 10000 || HorMarkValues[i] == 20000)
                    {
                        // Values of 1000 and above are shown in thousands, e.g. 1000 becomes 1K.
                        var text1 = HorMarkValues[i] >= 1000 ? HorMarkValues[i] / 1000 + "K" : HorMarkValues[i].ToString();
                        double sp = MeasureTextWidth(text1);
                        g.DrawText(DrawText(HorMarkValues[i] == 20000 ? text1 + "Hz" : text1),
                            new Point(w - sp / 2, graphHeight + padding.Top + 10));
                    }
                }
                else
                {
                    // Linear types reuse the pixels-per-hertz scale from OnRender, so grid lines
                    // and curve points share one mapping; labels go on 20, 1K, 10K and 20K only.
                    float horSpace = (GetX(20000) - GetX(20)) / Math.Abs(
                                         HorMarkValues[HorMarkValues.Length - 1] - HorMarkValues[0]);
                    var w = GetX(20) + horSpace * HorMarkValues[i];
                    g.DrawLine(new Pen(GridColor, 1), new Point(w, padding.Top - 5),
                        new Point(w, graphHeight + padding.Top + 5));
                    if (HorMarkValues[i] == 20 || HorMarkValues[i] == 1000 || HorMarkValues[i] == 10000 ||
                        HorMarkValues[i] == 20000)
                    {
                        var text1 = HorMarkValues[i] >= 1000 ? HorMarkValues[i] / 1000 + "K" : HorMarkValues[i].ToString();
                        double sp = MeasureTextWidth(text1);
                        g.DrawText(DrawText(HorMarkValues[i] == 20000 ? text1 + "Hz" : text1),
                            new Point(w - sp / 2, graphHeight + padding.Top + 10));
                    }
                }

            // Cleared so the next render can draw the grid again.
            blnBusi = false;
        }

        /// <summary>
        /// 相位类别
        /// </summary>
        public enum phaseType
        {
            /// <summary>
            /// Log variants place frequencies with GetX and Line variants with the linear
            /// pixels-per-hertz scale; Wrapped variants plot phase folded into ±180, the others
            /// accumulated phase.
            /// </summary>
            WrappedLog,
            WrappedLine,
            UnwarppedLog,
            UnwrappedLine
        }
    }
}
