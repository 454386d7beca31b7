/*
 * Plots a magnitude response in dB on a logarithmic frequency axis from 20 Hz to 20 kHz. Each
 * render draws the grid with DrawBase2 and parses PonitList as time samples. It runs them through
 * the FirBase FFT calculator with eight output points per input sample. It keeps the log-frequency
 * magnitude points that fall inside -120..20 dB and 20–20000 Hz. The kept points become a polyline
 * that the PathGeometry setter hands to the pathCurve element.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Dspdiagram;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// 幅频响应曲线
    /// </summary>
    public partial class FirMagnitude : FirBase
    {
        private PathGeometry geometry = new PathGeometry();

        public FirMagnitude()
        {
            InitializeComponent();


            // Grid rows every 20 dB from -120 to 20, matching MinDb and MaxDb below. Columns fall
            // at steps of 1 to 9 within each decade, from 20 Hz up to 20 kHz.
            VerMarkValues = new float[] { -120.0f, -100.0f, -80.0f, -60.0f, -40.0f, -20.0f, 0, 20 };
            HorMarkValues = new float[] { 20.0f, 40.0f, 60f, 80f, 100f, 200f, 300f, 400f, 500f, 600f, 700f, 800f, 900f, 1000f, 2000f, 3000f, 4000f, 5000f, 6000f, 7000f, 8000f, 9000f, 10000f, 20000f };
            MinDb = -120;
            MaxDb = 20;

            pathCurve.DataContext = PathGeometry;
        }

        /// <summary>
        /// Setting it pushes the geometry straight to pathCurve.Data, so the curve is drawn by the
        /// XAML path and not by the drawing context.
        /// </summary>
        public PathGeometry PathGeometry
        {
            get
            {
                return geometry;
            }
            set
            {
                geometry = value;
                pathCurve.Data = value;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // DrawBase2 must run first because it sets graphHeight, which GetY uses to place the
            // curve points.
            this.DrawBase2(drawingContext);

            if (PonitList.Length > 0)
            {
                float[] sb2 = new float[PonitList.Length];

                for (int i = 0; i < PonitList.Length; i++)
                {
                    sb2[i] = float.Parse(PonitList[i]);
                }


                // N input samples give 8·N output points. Example: 512 samples give 4096 points,
                // placed at 20·2^(10i/4095) Hz on the log grid.
                FirBase.spectrogramCalculatorStr converterStrStr = this.spectrogram_calculator_create(sb2, sb2.Length, sb2.Length * 8);
                this.spectrogram_calculator_process(converterStrStr);

                var point = new List<Point>();

                for (int i = 0; i < converterStrStr.magnitudeLog.Length; i++)
                {
                    // Points outside the dB range or the drawn frequency span are dropped, not
                    // clamped, so the remaining points are joined directly across any gap.
                    if (converterStrStr.magnitudeLog[i] >= MinDb && converterStrStr.magnitudeLog[i] <= MaxDb &&
                        converterStrStr.FreqLog[i] <= 20000 && converterStrStr.FreqLog[i] >= 20)
                    {
                        point.Add(new Point(GetX(converterStrStr.FreqLog[i]), GetY(converterStrStr.magnitudeLog[i])));
                    }
                }

                // With nothing in range, the curve is cleared instead of keeping the previous one.
                if (point.Count == 0)
                {
                    PathGeometry = new PathGeometry();
                    return;
                }

                var points = new Point[point.Count];

                for (int i = 0; i < point.Count; i++)
                {
                    points[i] = point[i];
                }

                var pathTmp = new PathFigure();
                pathTmp.StartPoint = points[0];

                for (int i = 1; i < points.Length; i++)
                {
                    LineSegment lineSegment = new LineSegment();
                    lineSegment.Point = points[i];
                    pathTmp.Segments.Add(lineSegment);
                }

                var pathCollection = new PathFigureCollection();
                pathCollection.Add(pathTmp);


                PathGeometry = new PathGeometry(pathCollection);

            }
        }


        /// <summary>
        /// 绘制坐标网格
        /// </summary>
        /// <param name="g"></param>
        public void DrawBase2(DrawingContext g)
        {
            // Checks the guard set below; a call made while a draw is in progress returns without
            // drawing.
            if (blnBusi)
            {
                return;
            }

            // Derives the plot size from the current control size minus padding; GetY depends on
            // graphHeight.
            graphHeight = (int)this.ActualHeight - padding.Bottom - padding.Top;
            graphWidth = (int)this.ActualWidth - padding.Left - padding.Right;

            blnBusi = true;

            if (isDrawRectBackColor) //绘制背景颜色
            {
                // The fill spans horizontally from the 20 Hz line to the 20 kHz line and
                // vertically over the full plot height.
                g.DrawRectangle(new SolidColorBrush(GridBackColor), new Pen(Brushes.Transparent, 1d), new Rect(GetX(20), padding.Top, GetX(20000) - GetX(20), graphHeight));
            }

            //水平线
            long i = 0;
            for (; i < VerMarkValues.Length; i++)
            {
                float iX = GetY(VerMarkValues[(int)i]);
                g.DrawLine(new Pen(GridColor, 1d),
                     new Point(GetX(20), iX), new Point(GetX(20000), iX));

                string strTmp = VerMarkValues[(int)i].ToString();
                double widthTmp = MeasureTextWidth(strTmp);

                g.DrawText(DrawText(strTmp), new Point(GetX(20) - widthTmp - 2, iX - MeasureTextHeight() / 2));
            }


            //垂直row线
            i = 0;
            for (; i < HorMarkValues.Length; i++)
            {
                float icol = GetX(HorMarkValues[(int)i]);
                g.DrawLine(new Pen(GridColor, 1d),
                       new Point(icol, padding.Top), new Point(icol, graphHeight + padding.Top));

                // Only 20, 100, 1000, 10000 and 20000 get labels. Values of 1000 and up are shown
                // in thousands with K, and 20000 also gets Hz, so it reads 20KHz.
                if (HorMarkValues[(int)i] == 20 || HorMarkValues[(int)i] == 100 || HorMarkValues[(int)i] == 1000
                    || HorMarkValues[(int)i] == 10000 || HorMarkValues[(int)i] == 20000)
                {
                    string strTmp = HorMarkValues[(int)i] >= 1000 ? (HorMarkValues[(int)i] / 1000f).ToString() + "K" : HorMarkValues[(int)i].ToString();
                    double widthTmp = MeasureTextWidth(strTmp);

                    g.DrawText(DrawText(HorMarkValues[(int)i] == 20000 ? strTmp + "Hz" : strTmp), new Point(icol - widthTmp / 2, graphHeight + padding.Top + 4));
                }
            }

            blnBusi = false;
        }

    }
}
