/*
 * Draws a line for one dynamic-EQ band on a grid running from -20 to 20 on both axes, passing
 * through the band's threshold on the grid diagonal. DEQParam supplies the bands and CurrentPoint
 * picks the one shown. A change to either property, or to a watched band value through the
 * PropertyChanged subscriptions, invalidates the control. OnRender draws the grid, calls
 * UpdataCtrlPoint to turn the band's Max_Effect, Threshold, Ratio and Mode into four LinePoints,
 * then draws the connect line clipped to the grid. ff, juge and f are line and segment geometry
 * helpers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Tiger.bas;
using Tiger.bas.DspParams;
using Tiger.gui.Lib;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// DEQThresholddiagram.xaml 的交互逻辑
    /// </summary>
    public partial class DEQThresholdDiagram : BaseDiagram
    {
        /// <summary>
        /// Created here without BindToParam, so value changes on this default instance do not
        /// trigger redraws; only an instance assigned through DEQParam is subscribed.
        /// </summary>
        private Equalizer_D deqParam = new Tiger.bas.DspParams.Equalizer_D();

        /// <summary>
        /// Index into deqParam.dEQFilter of the band being drawn; starts at 0.
        /// </summary>
        private int _CurrentPoint;

        /// <summary>
        /// The extended corners built in UpdataCtrlPoint reach 12 units below MinScale and 2 units
        /// above MaxScale, which gives -32 and 22, the same values as these two.
        /// </summary>
        private const float maxdB = 22f;
        private const float mindB = -32f;
        /// <summary>
        /// Visible grid bounds on both axes; the constructor's marks run from MinScale to MaxScale
        /// in steps of 5, nine marks per axis.
        /// </summary>
        private const float MaxScale = 20f;
        private const float MinScale = -20f;
        public DEQThresholdDiagram()
        {
            InitializeComponent();
            // Four points, P1 to P4, filled by UpdataCtrlPoint.
            LinePointNumber = 4;
            LinePoints = new Point[4];
            HorMarkValues = new float[] { MinScale, -15, -10, -5, 0, 5, 10, 15, MaxScale };
            VerMarkValues = new float[] { MinScale, -15, -10, -5, 0, 5, 10, 15, MaxScale };
        }

        /// <summary>
        /// Must be a valid index into DEQParam.dEQFilter, because UpdataCtrlPoint and OnRender
        /// index the list with it directly. Setting the same value does not redraw.
        /// </summary>
        public int CurrentPoint
        {
            get
            {
                return _CurrentPoint;
            }
            set
            {
                if (_CurrentPoint != value)
                {
                    _CurrentPoint = value;
                    this.InvalidateVisual();
                }
            }
        }

        public Equalizer_D DEQParam
        {
            get { return deqParam; }
            set
            {
                // The old object is unsubscribed before the swap so its filters stop invalidating
                // this control; the new one is then subscribed and the diagram redrawn once.
                if (deqParam != value)
                {
                    UnBindToParam();
                    deqParam = value;
                    BindToParam();
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 解绑前面变量
        /// </summary>
        private void UnBindToParam()
        {
            if (deqParam != null)
            {
                for (int i = 0; i < deqParam.dEQFilter.Count; i++)
                {
                    deqParam.dEQFilter[i].Max_Effect.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Ratio.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Threshold.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Mode.PropertyChanged -= DEQ_PropertyChanged;
                }

            }
        }
        /// <summary>
        /// 绑定当前变量
        /// </summary>
        private void BindToParam()
        {
            if (deqParam != null)
            {
                for (int i = 0; i < deqParam.dEQFilter.Count; i++)
                {
                    // Only these four values are watched for each filter; a ByPass change alone
                    // does not invalidate the control.
                    deqParam.dEQFilter[i].Max_Effect.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Ratio.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Threshold.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Mode.PropertyChanged += DEQ_PropertyChanged;
                }

            }

        }

        private void DEQ_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {

            Rect gridRect = GetValueDrawRect();

            if (IsDrawMarkLineAndCtrlPoint)
            {
                //画背景和网格
                DrawMarkAndMarkLines(drawingContext, gridRect, 0);
            }
            // DottedLine is laid along the grid diagonal from bottom-left to top-right on every
            // render, so it follows size changes.
            DottedLine.X1 = gridRect.Left;
            DottedLine.Y1 = gridRect.Bottom;
            DottedLine.X2 = gridRect.Right;
            DottedLine.Y2 = gridRect.Top;
           
            // Must run before GetConnectLineGeometry so LinePoints holds the current band's
            // points.
            UpdataCtrlPoint();
            if (IsDrawMarkLineAndCtrlPoint)
            {
                RectangleGeometry rectGeometry = new RectangleGeometry(gridRect);
                // Clipping to the grid hides the parts of the line that run into the extended area
                // beyond the visible -20..20 range.
                drawingContext.PushClip(rectGeometry);
                drawingContext.DrawGeometry(Brushes.Transparent, new Pen(ConncteLineColor, 2), GetConnectLineGeometry());
                // A bypassed band gets a thick dark gray diagonal drawn over its line.
                if (deqParam.dEQFilter[CurrentPoint].ByPass.Value)
                {
                    drawingContext.DrawLine(new Pen(Brushes.DarkGray, 4), new Point(gridRect.Left, gridRect.Bottom), new Point(gridRect.Right, gridRect.Top));
                }
            }
        }

        /// <summary>
        /// Fills LinePoints with P1 to P4 for the selected band. With no parameter object it
        /// returns before writing, which leaves the previous points in place.
        /// </summary>
        private void UpdataCtrlPoint()
        {
            Point P1 = new Point();
            Point P2 = new Point();
            Point P3 = new Point();
            Point P4 = new Point();
            if (deqParam == null)
            {
                return;
            }
            Rect gridRect = GetValueDrawRect();
            short gain = deqParam.dEQFilter[CurrentPoint].Max_Effect.Value;
            short threshold = deqParam.dEQFilter[CurrentPoint].Threshold.Value;
            // Ratio is stored scaled by 100, so a stored 200 gives 2.0.
            float ratio = deqParam.dEQFilter[CurrentPoint].Ratio.Value / 100.0f;
            DEQFilter.DEQMode type = (DEQFilter.DEQMode)deqParam.dEQFilter[CurrentPoint].Mode.Value;
            // At the minimum ratio the first three points sit at the grid's bottom-left corner and
            // P4 at its top-right, giving a single corner-to-corner diagonal.
            if (deqParam.dEQFilter[CurrentPoint].Ratio.Value == deqParam.dEQFilter[CurrentPoint].Ratio.min)
            {
                P1 = new Point(gridRect.Left, gridRect.Bottom);
                P2 = new Point(gridRect.Left, gridRect.Bottom);
                P3 = new Point(gridRect.Left, gridRect.Bottom);
                P4 = new Point(gridRect.Right, gridRect.Top);
            }
            else
            {
                Point maxDB = GetPointByFreqGain(MaxScale, MaxScale, gridRect);
                Point scale20Point = GetPointByFreqGain(20 - 1, MaxScale, gridRect);
                // Pixels per unit on the horizontal axis: the X distance between values 20 and 19.
                // The same amount is used for vertical offsets below.
                double scale = maxDB.X - scale20Point.X;
                // These screen points are the grid corners pushed out 12 units left and down and 2
                // units right and up. The working area therefore spans -32 to 22 instead of -20 to
                // 20.
                Point leftScreenPoint = new Point(gridRect.Left - (int)(12 * scale), gridRect.Top - (int)(2 * scale));
                Point leftBottomScreenPoint = new Point(gridRect.Left - (int)(12 * scale), gridRect.Bottom + (int)(12 * scale));
                Point bottomScreenPoint = new Point(gridRect.Right + (int)(2 * scale), gridRect.Bottom + (int)(12 * scale));
                Point topScreenPoint = new Point(gridRect.Right + (int)(2 * scale), gridRect.Top - (int)(2 * scale));
                // The threshold sits on the diagonal at (threshold, threshold).
                Point thresholdPoint = GetPointByFreqGain(threshold, threshold, gridRect);
                // Outside -20..20 the point is placed by hand, extending the diagonal past the
                // corner. For example, threshold -26 is 6 units past MinScale, so it lands 6*scale
                // left of and below the bottom-left corner.
                if (threshold < MinScale)
                {
                    thresholdPoint = new Point(gridRect.Left - (int)(Math.Abs(threshold - MinScale) * scale), gridRect.Bottom + (int)(Math.Abs(threshold - MinScale) * scale));
                }
                else if (threshold > MaxScale)
                {
                    thresholdPoint = new Point(gridRect.Right + (int)(Math.Abs(threshold - MaxScale) * scale), gridRect.Top - (int)(Math.Abs(threshold - MaxScale) * scale));
                }
                switch (type)
                {
                    case DEQFilter.DEQMode.Compressor://压缩
                        // Max_Effect is negated, so a positive effect puts P00 below 0 on the
                        // vertical axis.
                        gain = (short)-gain;
                        Point P00 = GetPointByFreqGain(0, gain, gridRect);
                        float CompressorEndAngle = (float)(Math.Atan(ratio) * 180.0 / Math.PI - 45);
                        // P1 is where a line from P00 with equal X and Y pixel steps meets the
                        // extended bottom edge.
                        P1 = new Point(P00.X - (bottomScreenPoint.Y - P00.Y), bottomScreenPoint.Y);
                        P3 = thresholdPoint;
                        // The X value is the extended left edge plus h*(1-1/ratio), where h is the
                        // threshold's pixel height above the extended bottom. With h=100 and ratio
                        // 2 it is 50 px right of that edge. If it lies at or left of P1, P1 moves
                        // there and P2 collapses onto it.
                        int acceptbonduarypoint = (int)(leftScreenPoint.X + (bottomScreenPoint.Y - P3.Y - (bottomScreenPoint.Y - P3.Y) / ratio));
                        if (acceptbonduarypoint <= P1.X)
                        {
                            P1 = new Point(acceptbonduarypoint, bottomScreenPoint.Y);
                            P2 = P1;
                        }
                        else
                        {
                            // Otherwise P2 is placed up and right of P1 by equal X and Y offsets.
                            // The offset starts from the threshold height turned into a 45°
                            // length, minus P1's 45° distance from the left edge and that distance
                            // divided by tan of CompressorEndAngle, then projected back by sin
                            // 45°. At ratio 1 the angle is 0, and the tangent term is set to 0
                            // rather than dividing by tan 0.
                            double P00_P11_Dis = (Math.Sin((45f).ConvertToRadian()) * Math.Abs(P1.X - leftScreenPoint.X));
                            double P11_Tangent_Circle_Dis = CompressorEndAngle == 0 ? 0 : (double)P00_P11_Dis / Math.Tan((float)CompressorEndAngle.ConvertToRadian());
                            double P00_P3_Max_Dis = ((Math.Abs(P3.Y - bottomScreenPoint.Y) / Math.Sin((45f).ConvertToRadian())) - P00_P11_Dis - P11_Tangent_Circle_Dis) * Math.Sin((45f).ConvertToRadian());
                            P2 = new Point((int)(P1.X + P00_P3_Max_Dis), (int)(bottomScreenPoint.Y - P00_P3_Max_Dis));
                        }
                        // P4 is the extended top-right corner.
                        P4 = new Point(bottomScreenPoint.X, leftScreenPoint.Y);

                        break;
                    case DEQFilter.DEQMode.Extender://拓展
                        // P1 starts on the grid's top edge at horizontal value 20 minus
                        // Max_Effect; its Y is fetched a second time with the same arguments.
                        Point acceptDistPoint = GetPointByFreqGain(MaxScale - gain, MaxScale, gridRect);
                        P1 = new Point(acceptDistPoint.X, GetPointByFreqGain(MaxScale - gain, MaxScale, gridRect).Y);
                        P3 = thresholdPoint;
                        P4 = new Point(leftScreenPoint.X, bottomScreenPoint.Y);
                        // X where a line rising from P3 at slope ratio in pixels reaches the
                        // extended top edge. If this lies at or right of P1, it replaces P1 and P2
                        // collapses onto it.
                        acceptbonduarypoint = (int)(P3.X + (P3.Y - leftScreenPoint.Y) / ratio);
                        if (acceptbonduarypoint >= P1.X)
                        {
                            P1 = new Point(acceptbonduarypoint, leftScreenPoint.Y);
                            P2 = P1;
                        }
                        else
                        {
                            double P11_Tangent_Circle_Dis = (bottomScreenPoint.X - P1.X) * Math.Sin((45f).ConvertToRadian());
                            // This is atan(ratio) minus 45 degrees; ratio 2 gives about 18.43.
                            // Adding 45 back gives about 63.43 degrees from horizontal, so P2 lies
                            // on the line from P3 with slope ratio. At ratio 1 the angle is 0 and
                            // the distance is set to 0 rather than dividing by sin 0.
                            float P3P11_P00_Angle = (float)(Math.Atan(ratio) * 180.0 / Math.PI - 45);
                            double P00_P11_Dis = P3P11_P00_Angle == 0 ? 0 : (double)P11_Tangent_Circle_Dis / Math.Sin((float)P3P11_P00_Angle.ConvertToRadian());
                            double P00_P3_Y = P00_P11_Dis * Math.Sin((float)(P3P11_P00_Angle + 45).ConvertToRadian());
                            double P00_P3_X = P00_P11_Dis * Math.Cos((float)(P3P11_P00_Angle + 45).ConvertToRadian());
                            P2 = new Point((int)(P3.X + P00_P3_X), (int)(P3.Y - P00_P3_Y));
                        }
                        break;
                    case DEQFilter.DEQMode.E_Gate://扩展门
                        // P1 starts at horizontal -20 and vertical Max_Effect minus 20, pushed 12
                        // units left and down into the extended area.
                        Point B1 = GetPointByFreqGain(MinScale, gain - MaxScale, gridRect);
                        Point B1Screen = new Point(B1.X - (int)(12 * scale), B1.Y + (int)(12 * scale));
                        P1 = B1Screen;
                        P3 = thresholdPoint;
                        P4 = new Point(bottomScreenPoint.X, leftScreenPoint.Y);
                        // Y where a line from P3 reaches the extended left edge, dropping 1/ratio
                        // pixel for each pixel moved left. If this lies at or below P1, it
                        // replaces P1 and P2 collapses onto it.
                        acceptbonduarypoint = (int)(P3.Y + (P3.X - leftScreenPoint.X) / ratio);
                        if (acceptbonduarypoint >= P1.Y)
                        {
                            P1 = new Point(leftScreenPoint.X, acceptbonduarypoint);
                            P2 = P1;
                        }
                        else
                        {
                            double P11_Tangent_Circle_Dis = (bottomScreenPoint.Y - P1.Y) * Math.Sin((45f).ConvertToRadian());
                            float P3P11_P00_Angle = (float)(Math.Atan(ratio) * 180.0 / Math.PI - 45);
                            double P00_P11_Dis = P3P11_P00_Angle == 0 ? 0 : (double)P11_Tangent_Circle_Dis / Math.Sin((float)P3P11_P00_Angle.ConvertToRadian());
                            double P00_P3_X = P00_P11_Dis * Math.Cos((float)(P3P11_P00_Angle + 45).ConvertToRadian());
                            double P00_P3_Y = P00_P11_Dis * Math.Sin((float)(P3P11_P00_Angle + 45).ConvertToRadian());
                            // The sine and cosine offsets are applied in swapped order compared
                            // with the Extender case, so P2 lies left of and below P3.
                            P2 = new Point((int)(P3.X - P00_P3_Y), (int)(P3.Y + P00_P3_X));
                        }
                        break;
                    case DEQFilter.DEQMode.E_Limiter://扩展限幅器
                        // P1 starts at horizontal 20 and vertical 20 minus Max_Effect, pushed 2
                        // units right and up into the extended area.
                        Point B0 = GetPointByFreqGain(MaxScale, MaxScale - gain, gridRect);
                        Point B0Screen = new Point(B0.X + (int)(2 * scale), B0.Y - (int)(2 * scale));
                        P1 = B0Screen;
                        P3 = thresholdPoint;
                        P4 = new Point(leftScreenPoint.X, bottomScreenPoint.Y);
                        // Y where a line from P3 reaches the extended right edge, rising 1/ratio
                        // pixel for each pixel moved right. If this lies at or above P1, it
                        // replaces P1 and P2 collapses onto it.
                        acceptbonduarypoint = (int)(P3.Y - (topScreenPoint.X - P3.X) / ratio);
                        if (acceptbonduarypoint <= P1.Y)
                        {
                            P1 = new Point(topScreenPoint.X, acceptbonduarypoint);
                            P2 = P1;
                        }
                        else
                        {
                            double P11_Tangent_Circle_Dis = (P1.Y - leftScreenPoint.Y) * Math.Sin((45f).ConvertToRadian());
                            float P3P11_P00_Angle = (float)(Math.Atan(ratio) * 180.0 / Math.PI - 45);
                            double P00_P11_Dis = P3P11_P00_Angle == 0 ? 0 : (double)P11_Tangent_Circle_Dis / Math.Sin((float)P3P11_P00_Angle.ConvertToRadian());
                            double P00_P3_Y = P00_P11_Dis * Math.Cos((float)(P3P11_P00_Angle + 45).ConvertToRadian());
                            double P00_P3_X = P00_P11_Dis * Math.Sin((float)(P3P11_P00_Angle + 45).ConvertToRadian());
                            P2 = new Point((int)(P3.X + P00_P3_X), (int)(P3.Y - P00_P3_Y));
                        }
                        break;
                    // Any other mode leaves all four points at (0,0).
                    default:
                        break;
                }

            }
            LinePoints[0] = P1;
            LinePoints[1] = P2;
            LinePoints[2] = P3;
            LinePoints[3] = P4;
        }

        /// <summary>
        /// Returns the cross product of (p1-p2) and (p3-p1), truncated to int. Its sign tells which
        /// side of line p1-p2 the point p3 lies on, and 0 means collinear. For example, p1(0,0),
        /// p2(1,0), p3(0,1) gives -1.
        /// </summary>
        private int ff(Point p1, Point p2, Point p3)
        {
            int x1, y1;
            x1 = (int)(p1.X - p2.X);
            y1 = (int)(p1.Y - p2.Y);

            return (int)(x1 * (p3.Y - p1.Y) - y1 * (p3.X - p1.X));
        }

        /// <summary>
        /// True when segments p1-p2 and p3-p4 cross or touch: each segment's endpoints must lie on
        /// opposite sides of the other's line, or on it.
        /// </summary>
        private bool juge(Point p1, Point p2, Point p3, Point p4)
        {
            if (ff(p1, p2, p3) * ff(p1, p2, p4) <= 0 && ff(p3, p4, p1) * ff(p3, p4, p2) <= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Intersection of the infinite lines through p1-p2 and p3-p4, with each coordinate solved
        /// separately and truncated to int. For example, (0,0)-(2,2) with (0,2)-(2,0) gives X = 8/8
        /// = 1 and Y = -8/-8 = 1. Parallel lines make both denominators 0.
        /// </summary>
        public Point f(Point p1, Point p2, Point p3, Point p4)
        {
            Point point = new Point();
            double x1 = (p2.Y - p1.Y) * (p4.X - p3.X) - (p4.Y - p3.Y) * (p2.X - p1.X);
            double x2 = (p3.Y - p1.Y) * (p2.X - p1.X) * (p4.X - p3.X) + (p2.Y - p1.Y) * (p4.X - p3.X) * p1.X - (p4.Y - p3.Y) * (p2.X - p1.X) * p3.X;
            point.X = (int)(x2 / x1);
            x1 = (p2.X - p1.X) * (p4.Y - p3.Y) - (p4.X - p3.X) * (p2.Y - p1.Y);
            x2 = (p3.X - p1.X) * (p2.Y - p1.Y) * (p4.Y - p3.Y) + p1.Y * (p2.X - p1.X) * (p4.Y - p3.Y) - p3.Y * (p4.X - p3.X) * (p2.Y - p1.Y);
            point.Y = (int)(x2 / x1);
            return point;
        }
    }
}
