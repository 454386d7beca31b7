/*
 * Draws a gate's transfer curve with two draggable control points and writes drags back into the
 * bound Gate parameters. Assigning GateParam moves the PropertyChanged subscriptions from the old
 * Gate to the new one, and a GThresHold or GDepth change invalidates the visual. OnRender converts
 * the stored integers to scale values, builds four curve points, fills the area under them and
 * records a hit square around the threshold and depth points. The preview mouse handlers use those
 * squares: mouse-down picks the point to drag, mouse-move turns pixel positions into new values,
 * and mouse-up ends the drag.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Tiger.bas.DspParams;

namespace WpfApp.Dspdiagram
{
    public partial class GateDiagram : BaseDiagram
    {
        /// <summary>
        /// GDepth is stored as an integer with this many decimal places; it is divided by
        /// GetMultiple of it for drawing and multiplied by it again when dragged.
        /// </summary>
        private readonly int _gDepthDecimalOffset = 2;

        private Gate _gateParam = new Gate();
        /// <summary>
        /// Decimal offset passed to GetMultiple when GThresHold is converted for drawing.
        /// </summary>
        private readonly int _gThresHoldDecimalOffset = 0;
        public int RatioDecimalOffset = 2;
        public int ThresHoldDecimalOffset = 0;
        /// <summary>
        /// Centre and hit square of the depth point, LinePoints[2]; refreshed on every render.
        /// </summary>
        private PointParam pointParam_Ratio = new PointParam();

        /// <summary>
        /// Centre and hit square of the threshold point, LinePoints[1]; refreshed on every render.
        /// </summary>
        private PointParam pointParam_Threshold = new PointParam();


        /// <summary>
        /// Point chosen on mouse-down; mouse-move compares it with the two fields above to decide
        /// which parameter to change.
        /// </summary>
        private PointParam pointParam_CurrCtrlPoint = new PointParam();
        /// <summary>
        /// Vertical scale range: MinScale is the bottom of the curve, and MaxScale - MinScale, 48,
        /// converts a dragged pixel distance into depth.
        /// </summary>
        protected float MaxScale = 0;
        protected float MinScale = -48;
        protected float ScaleSetp = 6;
        public GateDiagram()
        {
            InitializeComponent();

            // The curve has four vertices, filled in by OnRender.
            LinePointNumber = 4;
            // Both axes carry nine marks from -4800 to 0 in steps of 600; the drag handler
            // subtracts their span, 4800, from the threshold position.
            HorMarkValues = new float[] { -4800, -4200, -3600, -3000, -2400, -1800, -1200, -600, 0 };
            VerMarkValues = new float[] { -4800, -4200, -3600, -3000, -2400, -1800, -1200, -600, 0 };
        }

        public Gate GateParam
        {
            set
            {
                if (_gateParam != value)
                {
                    // Old subscriptions are removed before the swap, so the previous Gate stops
                    // triggering redraws of this diagram.
                    UnBindToParam();

                    _gateParam = value;

                    BindToParam();

                    InvalidateVisual();
                }
            }
            get => _gateParam;
        }

        /// <summary>
        /// 重载绘制
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var rect = GetValueDrawRect();
            if (IsDrawMarkLineAndCtrlPoint) DrawMarkAndMarkLines(drawingContext, rect, 2);
            // Vertices: the top-right corner, the threshold on the diagonal, a drop by the depth,
            // then a slope-one run to the bottom edge.
            LinePoints = new Point[LinePointNumber];

            // Stored integers are divided by GetMultiple of their decimal offset to get scale
            // values.
            var gThresHold = ((float)_gateParam.GThresHold.Value / (float)GetMultiple(_gThresHoldDecimalOffset));
            var gDepth = ((float)_gateParam.GDepth.Value / (float)GetMultiple(_gDepthDecimalOffset));
            LinePoints[0] = new Point(rect.Right, rect.Top);
            LinePoints[1] = GetPointByFreqGain(gThresHold, gThresHold, rect);
            LinePoints[2] = GetPointByFreqGain(gThresHold, (gThresHold - gDepth), rect);
            // Example: threshold -30 and depth 10 give (-30,-30), (-30,-40) and, since -38 is
            // below -30, a last point (-38,-48) on the bottom edge; if MinScale + depth is not
            // below the threshold, the last point collapses onto the depth point.
            if (MinScale + gDepth < gThresHold)
                LinePoints[3] = GetPointByFreqGain((MinScale + gDepth), MinScale, rect);

            else
                LinePoints[3] = LinePoints[2];


            drawingContext.DrawGeometry(
                new SolidColorBrush(Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)),
                new Pen(Brushes.Transparent, 1), GetFillPathGeometry(rect));

            pointParam_Threshold.Point = LinePoints[1];
            // The hit square is 2 * CtrlPointRadius wide and centred on the point.
            pointParam_Threshold.Rect = new Rect(LinePoints[1].X - CtrlPointRadius, LinePoints[1].Y - CtrlPointRadius,
                2.0 * CtrlPointRadius, 2.0 * CtrlPointRadius);

            pointParam_Ratio.Point = LinePoints[2];
            pointParam_Ratio.Rect = new Rect(LinePoints[2].X - CtrlPointRadius, LinePoints[2].Y - CtrlPointRadius,
                2.0 * CtrlPointRadius, 2.0 * CtrlPointRadius);


            if (IsDrawMarkLineAndCtrlPoint)
            {
                drawingContext.DrawGeometry(Brushes.Transparent, new Pen(ConncteLineColor, 1),
                    GetConnectLineGeometry());
            }

            if (IsDrawMarkLineAndCtrlPoint)
            {
                // The depth point is drawn first, so the threshold point stays on top when the two
                // overlap.
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[2],
                    CtrlPointRadius, CtrlPointRadius);
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[1],
                    CtrlPointRadius, CtrlPointRadius);
            }
        }


        /// <summary>
        /// 解除绑定参数
        /// </summary>
        private void UnBindToParam()
        {
            if (_gateParam != null)
            {
                _gateParam.GThresHold.PropertyChanged -= Gate_PropertyChanged;
                _gateParam.GDepth.PropertyChanged -= Gate_PropertyChanged;
            }
        }

        /// <summary>
        /// 绑定参数
        /// </summary>
        private void BindToParam()
        {
            if (_gateParam != null)
            {
                _gateParam.GThresHold.PropertyChanged += Gate_PropertyChanged;
                _gateParam.GDepth.PropertyChanged += Gate_PropertyChanged;
            }
        }


        #region event

        /// <summary>
        /// 更新参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Gate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        private void GateStyle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        #endregion

        #region 拖动

        /// <summary>
        /// 预鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsDrawMarkLineAndCtrlPoint)
            {
                var newPoint = e.GetPosition(this);
                // When both squares contain the press, as with a depth near 0, the threshold point
                // is chosen.
                if (pointParam_Ratio.Rect.Contains(newPoint) && pointParam_Threshold.Rect.Contains(newPoint))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Threshold;
                }
                else
                {
                    if (pointParam_Ratio.Rect.Contains(newPoint))
                    {
                        IsMouseDown = true;
                        pointParam_CurrCtrlPoint = pointParam_Ratio;
                    }

                    if (pointParam_Threshold.Rect.Contains(newPoint))
                    {
                        IsMouseDown = true;
                        pointParam_CurrCtrlPoint = pointParam_Threshold;
                    }
                }

                // Capture is taken on every press while control points are shown, even one that
                // hits neither point; mouse-up releases it.
                CaptureMouse();
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }

        /// <summary>
        /// 鼠标左键抬起事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Ends any drag and restores the cursor, whether or not a point was grabbed.
            IsMouseDown = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// 鼠标move事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)

        {
            // The work runs later on the dispatcher instead of inside the event handler.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsDrawMarkLineAndCtrlPoint) return;
                var newPoint = e.GetPosition(this);
                if (pointParam_Ratio.Rect.Contains(newPoint) || pointParam_Threshold.Rect.Contains(newPoint))
                {
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }

                if (IsMouseDown)
                {
                    // Throttle: TickCount is masked to a non-negative value, and updates closer
                    // than MinTickNum milliseconds to the last one are skipped.
                    if ((Environment.TickCount & int.MaxValue) - _tickCount < MinTickNum) return;
                    _tickCount = Environment.TickCount & int.MaxValue;
                    Cursor = Cursors.SizeAll;
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // The threshold follows the horizontal position: the GetByFreq result
                        // minus the axis span of 4800.
                        _gateParam.GThresHold.Value = GetByFreq(newPoint.X) - (int)Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1]);
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_Ratio))
                    {
                        var rect = GetValueDrawRect();
                        // Depth is the pixel distance below the threshold point, scaled to the
                        // 48-unit range and then by GetMultiple(2); e.g. 50 pixels in a 240-pixel
                        // rect gives 50 / 240 * 48 = 10 before the multiple. At or above the
                        // threshold point it is 0.
                        if (newPoint.Y > LinePoints[1].Y)
                        {
                            _gateParam.GDepth.Value =
                                Convert.ToInt32(
                                    (newPoint.Y - LinePoints[1].Y) / rect.Height * (MaxScale - MinScale) *
                                    (float)GetMultiple(_gDepthDecimalOffset));
                        }
                        else
                        {
                            _gateParam.GDepth.Value = 0;
                        }
                    }
                }

                base.OnPreviewMouseMove(e);
            }

            ));
        }

        #endregion
    }
}
