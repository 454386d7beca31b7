/*
 * Draws a time-domain plot of the PonitList samples: a grid of 10 columns and 20 rows labelled
 * from -1 to 1, then a polyline passed to the pathCurve element through the PathGeometry property.
 * Each render rebuilds the grid and the curve from the current size and data. Samples are placed
 * around the vertical centre, so +1 reaches the top and -1 the bottom.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Dspdiagram;

namespace WpfApp.Dspdiagram
{
    public partial class FirImpulse : FirBase
    {
        private PathGeometry geometry = new PathGeometry();

        public FirImpulse()
        {
            InitializeComponent();

            // Twenty-one row marks from -1 to 1 and eleven column marks 0..10; the grid uses each
            // count minus one as its number of intervals.
            this.VerMarkValues = new float[] { -1.0f, -0.9f, -0.8f, -0.7f, -0.6f, -0.5f, -0.4f, -0.3f, -0.2f, -0.1f, 0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1.0f };
            this.HorMarkValues = new float[] { 0f, 1.0f, 2.0f, 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 8.0f, 9.0f, 10f };
            // MaxDb - MinDb = 2 is the value range the curve scaling spreads over the full plot
            // height.
            MinDb = -1;
            MaxDb = 1;

            pathCurve.DataContext = PathGeometry;

        }

        /// <summary>
        /// Setting it pushes the geometry straight to pathCurve.Data, so the curve is drawn by the
        /// XAML path and not in OnRender.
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
            this.DrawMarkLines(drawingContext);
        }

        public void DrawMarkLines(DrawingContext g)
        {

            // Remainders that shrink the plot so its width and height divide evenly into grid
            // cells. Example: ActualWidth 505 with 30 px padding on each side leaves 445; 445 % 10
            // = 5, so the plot is 440 wide with 44 px columns.
            int heightTmp = (int)(this.ActualWidth - padding.Left - padding.Right) % (HorMarkValues.Length - 1);
            int heightTmp2 = (int)(this.ActualHeight - padding.Top - padding.Bottom) % (VerMarkValues.Length - 1);

            var rect = new Rect(padding.Left, padding.Top, this.ActualWidth - padding.Left - padding.Right - heightTmp, this.ActualHeight - padding.Top - padding.Bottom - heightTmp2);
            double widthStep = rect.Width / (HorMarkValues.Length - 1);
            double heightStep = rect.Height / (VerMarkValues.Length - 1);

            if (isDrawRectBackColor) //绘制背景颜色
            {
                g.DrawRectangle(new SolidColorBrush(GridBackColor), new Pen(Brushes.Transparent, 1d), rect);
            }

            //垂直row线
            for (int i = 0; i < HorMarkValues.Length; i++)
            {
                double tmpRow = i * widthStep;
                double xpos = rect.Left + tmpRow;

                g.DrawLine(new Pen(GridColor, 1d),
                    new Point(xpos, rect.Top), new Point(xpos, rect.Height + rect.Top));

                // Column labels sit under the grid, centred on their line.
                string strTmp = HorMarkValues[i].ToString();
                double widthTmp = this.MeasureTextWidth(strTmp);

                g.DrawText(DrawText(strTmp), new Point(xpos - widthTmp / 2, rect.Height + padding.Top));

            }

            //水平线
            for (int i = 0; i < VerMarkValues.Length; i++)
            {
                double tmpCol = i * heightStep;
                double ypos = rect.Top + tmpCol;

                g.DrawLine(new Pen(GridColor, 1d),
                    new Point(padding.Left, ypos), new Point(rect.Right, ypos));

                // Labels only rows whose mark is a multiple of 0.5, which is every fifth row. The
                // text comes from the mirrored index because rows are drawn top-down, so the top
                // row reads 1 and the bottom row -1.
                if ((VerMarkValues[i] % 0.5) == 0)
                {
                    string strTmp = VerMarkValues[VerMarkValues.Length - 1 - i].ToString();
                    double widthTmp = this.MeasureTextWidth(strTmp);

                    g.DrawText(DrawText(strTmp), new Point(padding.Left - widthTmp - 2, ypos - this.MeasureTextHeight() / 2));
                }
            }



            //曲线点
            if (PonitList.Length > 0)
            {
                float x = padding.Left;
                Point[] PonitListResult = new Point[PonitList.Length];

                int rangeDb = MaxDb - MinDb;
                double yStep = rect.Height / rangeDb;

                // Value 0 maps to the vertical centre, and a value v moves up by v·rect.Height/2,
                // so 1 lands on the top edge.
                double HalfYTop = rect.Height / 2 + padding.Top;
                float pixXStep = (float)rect.Width / PonitListResult.Length;

                for (int i = 0; i < PonitListResult.Length; i++)
                {
                    double y;
                    double db2 = float.Parse(PonitList[i]) * yStep;
                    y = HalfYTop - db2;

                    // Values outside the range are clamped 3 px inside the plot edge rather than
                    // dropped.
                    if (y > padding.Top + rect.Height)
                    {
                        y = padding.Top + rect.Height - 3;
                    }

                    if (y < padding.Top)
                    {
                        y = padding.Top + 3;
                    }

                    PonitListResult[i] = new Point(x, y);
                    // x advances by rect.Width / count per sample and stops advancing once it
                    // reaches rect.Right, so the points spread across the grid width.
                    if (x < rect.Right)
                    {
                        x = x + pixXStep;
                    }
                }

                if (PonitListResult.Length == 0)
                {
                    PathGeometry = new PathGeometry();
                    return;
                }


                // Builds one open polyline from the first point through all the others in order.
                var pathTmp = new PathFigure();
                pathTmp.StartPoint = PonitListResult[0];

                for (int i = 1; i < PonitListResult.Length; i++)
                {
                    LineSegment lineSegment = new LineSegment();
                    lineSegment.Point = PonitListResult[i];
                    pathTmp.Segments.Add(lineSegment);
                }

                var pathCollection = new PathFigureCollection();
                pathCollection.Add(pathTmp);

                PathGeometry = new PathGeometry(pathCollection);
            }
        }
    }
}
