/*
 * Gives plot controls two coordinate systems inside the BgMargin padding: a log-frequency grid
 * with dB or phase on the vertical axis, drawn by DrawBase, and a linear value grid spanned by the
 * HorMarkValues and VerMarkValues arrays. DrawBase recomputes graphWidth and graphHeight from the
 * control's actual size, and GetX, GetF, GetY, GetD and GetPhaseY all scale by those fields, so
 * they reflect the size at the last DrawBase call. The linear helpers instead rebuild
 * GridValueRect through GetValueDrawRect, which GetByFreq and GetByGain call each time. The text
 * helpers format and measure tick labels, and the protected fields at the end are working state
 * for subclasses.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// 指示图基类：坐标换算(对数频率/dB/线性值)、网格与刻度、控制点和曲线的公共属性
    /// </summary>
    public class BaseDiagram : UserControl
    {
        #region 拖动
        /// <summary>
        /// 鼠标移动处理的最小间隔(ms)
        /// </summary>
        public const int MinTickNum = 30;
        protected int _tickCount;
        public bool IsMouseDown;
        #endregion

        #region 坐标
        /// <summary>
        /// Plot area size in pixels inside the margins; only DrawBase sets it, so it is 0 before
        /// the first DrawBase and keeps the old size after a resize until the next one.
        /// </summary>
        public int graphHeight;
        public int graphWidth;
        /// <summary>
        /// Vertical dB range used by GetY and GetD; the defaults give a 36 dB span with 0 dB at
        /// mid-height.
        /// </summary>
        public int MinDb = -18;
        public int MaxDb = 18;

        /// <summary>
        /// 图表边距，默认30px
        /// </summary>
        protected System.Windows.Forms.Padding _bgMargin = new System.Windows.Forms.Padding(30, 30, 30, 30);
        /// <summary>
        /// Padding is the Windows Forms struct; assigning it forces a re-render, so DrawBase
        /// recomputes the plot size with the new margins.
        /// </summary>
        public System.Windows.Forms.Padding BgMargin
        {
            get { return _bgMargin; }
            set
            {
                _bgMargin = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// GetPointByFreqGain takes the span from the first and last elements and puts the largest
        /// value at the top, so the default -6000..0 spans 6000 with 0 at the top. The setter does
        /// not invalidate, so a new array shows only at the next render.
        /// </summary>
        private float[] _verMarkValues = new float[] { -6000f, -5400f, -4800f, -4200f, -3600f, -3000f, -2400f, -1800f, -1200f, -600f, 0f };
        public float[] VerMarkValues
        {
            get { return _verMarkValues; }
            set
            {
                _verMarkValues = value;
            }
        }

        private float[] _horMarkValues = new float[] { -6000f, -5400f, -4800f, -4200f, -3600f, -3000f, -2400f, -1800f, -1200f, -600f, 0f };
        /// <summary>
        /// Read the same way for the horizontal axis: the span runs from the first to the last
        /// element, and the smallest value sits at the left edge.
        /// </summary>
        public float[] HorMarkValues
        {
            get { return _horMarkValues; }
            set
            {
                _horMarkValues = value;
            }
        }

        private bool _isShowPhase;
        /// <summary>
        /// 显示相位(纵轴 ±180°)或幅度
        /// </summary>
        public bool IsShowPhase
        {
            get { return _isShowPhase; }
            // Re-rendering switches DrawBase's tick labels between dB values and degrees.
            set
            {
                _isShowPhase = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 对数频率轴：10Hz 在左边距处，20kHz 在右端
        /// </summary>
        public float GetX(double freq)
        {
            // Maps log10(freq/10) onto 0..1 of the width, since 20000/10 = 2000: 10 Hz lands on
            // the left margin and 20 kHz on the right edge. For 1 kHz, log10(100)/log10(2000) =
            // 2/3.301 ≈ 0.606 of graphWidth. Frequencies below 10 Hz fall left of the margin.
            return (float)(Math.Log10(freq / 10.0) / Math.Log10(2000.0) * graphWidth) + BgMargin.Left;
        }

        public float GetF(double x)
        {
            // Inverse of GetX: an x on the left margin gives 10 Hz, and the left margin plus
            // graphWidth gives 20000 Hz.
            return (float)(10.0 * Math.Pow(2000.0, (x - BgMargin.Left) / graphWidth));
        }

        public float GetY(double db)
        {
            // MaxDb sits on the top margin and MinDb on the bottom; with ±18, 0 dB gives (18-0)/36
            // = 0.5 of graphHeight below the top.
            return (float)((MaxDb - db) / (MaxDb - MinDb) * graphHeight) + BgMargin.Top;
        }

        public float GetD(double y)
        {
            // Inverse of GetY; DrawBase uses it to label each grid line with its dB value.
            return (float)(MaxDb - (y - BgMargin.Top) / graphHeight * (MaxDb - MinDb));
        }

        /// <summary>
        /// 相位(度)的Y坐标：±180°占满纵轴，0°与0dB同高
        /// </summary>
        public float GetPhaseY(double degrees)
        {
            // Scales degrees so that 360° covers the dB span (36 dB by default): 180° becomes 18
            // dB, which is the top, and -90° becomes -9 dB. The axis is filled end to end only
            // when MinDb equals -MaxDb.
            return GetY(degrees * (MaxDb - MinDb) / 360.0);
        }

        /// <summary>
        /// 绘制背景、对数频率网格与刻度(幅度为dB，显示相位时为度)；drawLabels为false时不标注刻度
        /// </summary>
        public void DrawBase(DrawingContext g, bool drawLabels)
        {
            // Both sizes are refreshed on every draw and clamped at 0 when the margins are larger
            // than the control.
            graphHeight = Math.Max(0, (int)ActualHeight - BgMargin.Top - BgMargin.Bottom);
            graphWidth = Math.Max(0, (int)ActualWidth - BgMargin.Left - BgMargin.Right);
            Pen gridPen = new Pen(MarkLineColor, 1d);
            g.DrawRectangle(Brushes.Transparent, gridPen, new Rect(BgMargin.Left, BgMargin.Top, graphWidth, graphHeight));

            // Draws seven evenly spaced horizontal lines. With ±18 dB they fall 6 dB apart and are
            // labelled 18, 12, ..., -18; in phase mode the labels are 180 - 60·i, which runs from
            // 180 to -180.
            int steps = 6;
            for (int i = 0; i <= steps; i++)
            {
                double y = BgMargin.Top + graphHeight * i / (double)steps;
                g.DrawLine(gridPen, new Point(BgMargin.Left, y), new Point(BgMargin.Left + graphWidth, y));
                if (drawLabels)
                {
                    double value = IsShowPhase ? 180 - 360.0 * i / steps : GetD(y);
                    // Rounded to one decimal and formatted with the invariant culture, so the
                    // decimal mark is a dot.
                    string text = Math.Round(value, 1).ToString(CultureInfo.InvariantCulture);
                    // The label ends 2 px left of the plot and is centred vertically on its line.
                    g.DrawText(DrawText(text), new Point(BgMargin.Left - MeasureTextWidth(text) - 2, y - MeasureTextHeight() / 2));
                }
            }

            // Vertical lines fall at 1–9 times each decade and stop above 20000: 10..90, 100..900,
            // 1000..9000, then only 10000 and 20000.
            foreach (int decade in new[] { 10, 100, 1000, 10000 })
            {
                for (int k = 1; k <= 9 && decade * k <= 20000; k++)
                {
                    float x = GetX(decade * k);
                    g.DrawLine(gridPen, new Point(x, BgMargin.Top), new Point(x, BgMargin.Top + graphHeight));
                    // Only the multiples 1, 2 and 5 get labels: 10, 20, 50, 100, 200, 500, 1K, 2K,
                    // 5K, 10K and 20K.
                    if (drawLabels && (k == 1 || k == 2 || k == 5))
                    {
                        int f = decade * k;
                        // Integer division gives whole kilohertz, so 2000 becomes 2K; only the
                        // last line, 20000, also gets the Hz suffix.
                        string text = f >= 1000 ? f / 1000 + "K" : f.ToString();
                        g.DrawText(DrawText(f == 20000 ? text + "Hz" : text), new Point(x - MeasureTextWidth(text) / 2, BgMargin.Top + graphHeight + 4));
                    }
                }
            }
        }
        #endregion

        #region 线性值矩形(动态类指示图)
        public int LinePointNumber { get; set; } = 3;
        public Point[] LinePoints { get; set; }
        /// <summary>
        /// Overwritten on every GetValueDrawRect call, including the calls made inside GetByFreq
        /// and GetByGain.
        /// </summary>
        public Rect GridValueRect { get; private set; }

        /// <summary>
        /// 边距内的绘图矩形，并保存为 GridValueRect
        /// </summary>
        public Rect GetValueDrawRect()
        {
            // Unlike DrawBase, this uses the unrounded double ActualWidth and ActualHeight,
            // clamped at 0.
            GridValueRect = new Rect(BgMargin.Left, BgMargin.Top,
                Math.Max(0, ActualWidth - BgMargin.Left - BgMargin.Right), Math.Max(0, ActualHeight - BgMargin.Top - BgMargin.Bottom));
            return GridValueRect;
        }

        /// <summary>
        /// 在刻度值处画网格线与刻度(值/10^decimalOffset)
        /// </summary>
        public void DrawMarkAndMarkLines(DrawingContext g, Rect valueRect, int decimalOffset)
        {
            Pen pen = new Pen(MarkLineColor, 1);
            foreach (float hor in HorMarkValues)
            {
                // Draws one vertical line per horizontal mark; only the X of the mapped point is
                // used here. Labels are divided by 10^decimalOffset, so -6000 with offset 2 reads
                // -60.
                Point p = GetPointByFreqGain(hor, VerMarkValues[0], valueRect);
                string text = (hor / GetMultiple(decimalOffset)).ToString(CultureInfo.InvariantCulture);
                g.DrawLine(pen, new Point(p.X, valueRect.Top), new Point(p.X, valueRect.Bottom));
                g.DrawText(DrawText(text), new Point(p.X - MeasureTextWidth(text) / 2, valueRect.Bottom + 4));
            }
            foreach (float ver in VerMarkValues)
            {
                // Draws one horizontal line per vertical mark, with its label right-aligned 2 px
                // left of the rectangle.
                Point p = GetPointByFreqGain(HorMarkValues[0], ver, valueRect);
                string text = (ver / GetMultiple(decimalOffset)).ToString(CultureInfo.InvariantCulture);
                g.DrawLine(pen, new Point(valueRect.Left, p.Y), new Point(valueRect.Right, p.Y));
                g.DrawText(DrawText(text), new Point(valueRect.Left - MeasureTextWidth(text) - 2, p.Y - MeasureTextHeight() / 2));
            }
        }

        /// <summary>
        /// 线性坐标：x 在 HorMarkValues 范围内，y 在 VerMarkValues 范围内
        /// </summary>
        public Point GetPointByFreqGain(float x, float y, Rect rect)
        {
            // With the default arrays, x = -3000 maps to Left + 3000·Width/6000, the middle, and y
            // = -1800 maps to Top + 1800·Height/6000, 0.3 of the height down.
            double horRange = Math.Abs(HorMarkValues[HorMarkValues.Length - 1] - HorMarkValues[0]);
            double verRange = Math.Abs(VerMarkValues[VerMarkValues.Length - 1] - VerMarkValues[0]);
            return new Point(rect.Left + (x - HorMarkValues.Min()) * rect.Width / horRange,
                             rect.Top + (VerMarkValues.Max() - y) * rect.Height / verRange);
        }

        /// <summary>
        /// 距左边的横向值(0..横轴范围)
        /// </summary>
        public int GetByFreq(double x)
        {
            // Returns the distance from the left edge in value units, not the mark value itself:
            // the middle of the default range gives 3000, not -3000. Math.Round uses its default
            // round-half-to-even.
            Rect rect = GetValueDrawRect();
            return (int)Math.Round((x - rect.Left) / rect.Width * Math.Abs(HorMarkValues[HorMarkValues.Length - 1] - HorMarkValues[0]));
        }

        /// <summary>
        /// 距上边的纵向值(0..纵轴范围)
        /// </summary>
        public int GetByGain(double y)
        {
            Rect rect = GetValueDrawRect();
            // Works the same way for y, measured down from the top: a point 0.3 of the height down
            // gives 1800 with the default marks.
            return (int)Math.Round((y - rect.Top) / rect.Height * Math.Abs(VerMarkValues[VerMarkValues.Length - 1] - VerMarkValues[0]));
        }

        public float GetMultiple(int decimalOffset)
        {
            // Computes 10^decimalOffset: 0 gives 1, 2 gives 100, and a negative offset gives a
            // fraction, which enlarges the label.
            return (float)Math.Pow(10, decimalOffset);
        }

        /// <summary>
        /// 曲线下方的填充区域
        /// </summary>
        public Geometry GetFillPathGeometry(Rect rect)
        {
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                // Builds a closed, filled outline that starts on the bottom edge under the first
                // point, runs through every point and drops to the bottom under the last. Closing
                // the figure runs it back along the bottom. LinePoints must hold at least one
                // point.
                ctx.BeginFigure(new Point(LinePoints[0].X, rect.Bottom), true, true);
                ctx.PolyLineTo(LinePoints, true, true);
                ctx.LineTo(new Point(LinePoints[LinePoints.Length - 1].X, rect.Bottom), true, true);
            }
            return geometry;
        }

        /// <summary>
        /// 连接各点的折线
        /// </summary>
        public Geometry GetConnectLineGeometry()
        {
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                // Builds an open, unfilled polyline; the first point is the figure start, so
                // PolyLineTo skips it.
                ctx.BeginFigure(LinePoints[0], false, false);
                ctx.PolyLineTo(LinePoints.Skip(1).ToList(), true, true);
            }
            return geometry;
        }
        #endregion

        #region 外观
        public bool IsDrawMarkLineAndCtrlPoint { get; set; } = true;
        public byte Diaphaneity { get; set; } = 80;
        public Color FillPathColor { get; set; } = Colors.Orange;
        public Brush ConncteLineColor { get; set; } = Brushes.Orange;
        public double ConncteLineWidth { get; set; } = 1.5;
        public double CtrlPointRadius { get; set; } = 5;
        public Brush CtrlPointFillColor { get; set; } = Brushes.White;
        public Brush CtrlPointBorderColor { get; set; } = Brushes.Orange;
        public Brush MarkLineColor { get; set; } = Brushes.Gray;
        #endregion

        #region 文字
        private SolidColorBrush markColor = Brushes.White;
        public SolidColorBrush MarkForeColor
        {
            get { return markColor; }
            set
            {
                markColor = value;
            }
        }

        private double markFontsize = 10;
        public double MarkFontsize
        {
            get { return markFontsize; }
            set
            {
                markFontsize = value;
            }
        }

        /// <summary>
        /// Builds label text in MarkFontsize and MarkForeColor; SetText builds the same kind of
        /// text with an explicit size and brush.
        /// </summary>
        public FormattedText DrawText(string s)
        {
            return new FormattedText(s, new CultureInfo("en-us"), FlowDirection.LeftToRight,
                        new Typeface(new System.Windows.Media.FontFamily(), FontStyles.Normal, FontWeights.Normal, new FontStretch()), MarkFontsize, MarkForeColor);
        }

        public FormattedText SetText(string s, double _Fontsize, SolidColorBrush _ForeColor)
        {
            return new FormattedText(s, new CultureInfo("en-us"), FlowDirection.LeftToRight,
                        new Typeface(new System.Windows.Media.FontFamily(), FontStyles.Normal, FontWeights.Normal, new FontStretch()), _Fontsize, _ForeColor);
        }

        public double MeasureTextWidth(string text)
        {
            // The width includes trailing whitespace; the label placement in this class subtracts
            // it for right alignment or halves it for centring.
            FormattedText formattedText = new FormattedText(
            text,
            System.Globalization.CultureInfo.InvariantCulture,
            FlowDirection.LeftToRight,
            new System.Windows.Media.Typeface(""),
            MarkFontsize,
            MarkForeColor);

            return formattedText.WidthIncludingTrailingWhitespace;
        }

        public double MeasureTextHeight()
        {
            var typeface = new System.Windows.Media.FontFamily();
            // Rounds up the font size times the family's line spacing: size 10 with a line spacing
            // of 1.15 gives ceil(11.5) = 12.
            return Math.Ceiling(MarkFontsize * typeface.LineSpacing);
        }
        #endregion

        #region 双二阶滤波器计算的公共变量
        protected const double TWO_PI = 2 * Math.PI;
        protected double fs = 48000;
        protected double omega_c, sin_omega_c, cos_omega_c, denom;
        protected double a0, a1, a2, b0, b1, b2;
        protected double real1, imag1, real2, imag2;
        protected float gain_lin;
        #endregion
    }
}
