/*
 * Draws an automatic gain control curve inside the value rectangle supplied by BaseDiagram, and
 * lets the user drag its control points to edit the bound AGC parameters. Assigning AgcParam moves
 * the PropertyChanged subscriptions on Ratio, Threshold and TargetLevel to the new object, so any
 * later parameter change reaches OnRender through InvalidateVisual. OnRender rebuilds the
 * four-point polyline and stores each control point with a square hit area in the PointParam
 * fields. The mouse handlers read those hit areas: button down picks the point to drag, move turns
 * the cursor position back into a parameter value (which causes the next render), and button up
 * ends the drag.
 */
using Tiger.bas.DspParams;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// AGC（Automatic Gain Control）
    /// </summary>
    public partial class AgcDiagram : BaseDiagram
    {
        #region 构造函数

        public AgcDiagram()
        {
            // LinePointNumber must stay at least 4, because OnRender sizes LinePoints from it and
            // then writes indexes 0 to 3.
            InitializeComponent();
            //初始时画笔数
            LinePointNumber = 4;
        }

        #endregion

        #region 属性/字段

        /// <summary>
        /// agc的静态信息
        /// </summary>
        private AGC _agcParam = new AGC();
        /// <summary>
        /// Both offsets are readonly and never set, so they stay 0, and OnRender divides threshold
        /// and target level by GetMultiple(0).
        /// </summary>
        private readonly int _thresHoldDecimalOffset;
        private readonly int _targetLevelDecimalOffset;
        /// <summary>
        /// Decimal offset for Ratio, which matches the drag code: it writes the ratio multiplied by
        /// 100 back into Ratio.Value.
        /// </summary>
        private readonly int _ratioDecimalOffset = 2;
        /// <summary>
        /// 当前操作点的属性
        /// </summary>
        private PointParam pointParam_Threshold = new PointParam();
        /// <summary>
        /// Each render refreshes these with the latest point and hit area, so hit tests always use
        /// the positions of the last drawn frame.
        /// </summary>
        private PointParam pointParam_Ratio = new PointParam();
        private PointParam pointParam_TargetLevel = new PointParam();
        /// <summary>
        /// Refers to whichever of the three points is being dragged; OnPreviewMouseMove compares it
        /// against them to pick the parameter to write.
        /// </summary>
        private PointParam pointParam_CurrCtrlPoint = new PointParam();

        /// <summary>
        /// 对应的agc参数
        /// </summary>
        public AGC AgcParam
        {
            get { return _agcParam; }
            set
            {
                // Unsubscribe first so the old AGC no longer causes redraws, then subscribe the
                // new one and redraw once to show its current values.
                if (_agcParam != value)
                {
                    UnBindToParam();
                    _agcParam = value;
                    BindToParam();
                    AGC_PropertyChanged(null, null);
                }
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 取消绑定
        /// </summary>
        private void UnBindToParam()
        {
            // The null check lets a null AgcParam be replaced without throwing here.
            if (_agcParam != null)
            {
                _agcParam.Ratio.PropertyChanged -= AGC_PropertyChanged;
                _agcParam.Threshold.PropertyChanged -= AGC_PropertyChanged;
                _agcParam.TargetLevel.PropertyChanged -= AGC_PropertyChanged;
            }
        }

        /// <summary>
        /// 绑定
        /// </summary>
        private void BindToParam()
        {
            if (_agcParam != null)
            {
                _agcParam.Ratio.PropertyChanged += AGC_PropertyChanged;
                _agcParam.Threshold.PropertyChanged += AGC_PropertyChanged;
                _agcParam.TargetLevel.PropertyChanged += AGC_PropertyChanged;
            }
        }

        /// <summary>
        /// 参数变化委托实现
        /// </summary>
        void AGC_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only marks the control for redraw; OnRender later reads the current values again.
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var rectScreen = GetValueDrawRect();

            if (IsDrawMarkLineAndCtrlPoint)
            {
                //画坐标纵横轴刻度线
                DrawMarkAndMarkLines(drawingContext, rectScreen, 2);
            }

            /**
         * ___________
         *           \
         *            \
         *             \
         *              \
         *               \
         *                \
         *                 \
         */
            //实际的点
            float threshold = (float)AgcParam.Threshold.Value / GetMultiple(_thresHoldDecimalOffset);
            float targetLevel = (float)AgcParam.TargetLevel.Value / GetMultiple(_targetLevelDecimalOffset);
            float ratio = (float)AgcParam.Ratio.Value / GetMultiple(_ratioDecimalOffset);
            // Threshold and target level are placed on the diagonal, using the same value for both
            // axes. Point 2 shares the threshold point's X, and its Y is offset from the target
            // point by their horizontal distance divided by ratio. Point 3 continues at slope
            // 1/ratio to the right edge.
            LinePoints = new Point[LinePointNumber];
            //底部左端点
            LinePoints[0] = new Point(rectScreen.Left, rectScreen.Bottom);
            //右上端点
            LinePoints[1] = GetPointByFreqGain(threshold, threshold, rectScreen);
            var p = GetPointByFreqGain(targetLevel, targetLevel, rectScreen);
            // Convert.ToInt32 rounds the pixel offset to the nearest whole number, ties to even.
            // Example: with ratio 2 and the target point 40 px right of the threshold point, point
            // 2 is 20 px below p.Y.
            LinePoints[2] = new Point(LinePoints[1].X, p.Y + Convert.ToInt32((p.X - LinePoints[1].X) / ratio));
            //向下延伸，与x轴相交
            LinePoints[3] = new Point(rectScreen.Right, LinePoints[2].Y - Convert.ToInt32((rectScreen.Right - LinePoints[2].X) / ratio));

            //画阴影背景
            var colorFill = Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B);
            // Drawn before the line and points so they appear on top; the fill colour is
            // FillPathColor with its alpha replaced by Diaphaneity.
            drawingContext.DrawGeometry(new SolidColorBrush(colorFill), new Pen(Brushes.Transparent, 1), GetFillPathGeometry(rectScreen));

            //记录控制点
            pointParam_Threshold.Point = LinePoints[1];
            // The hit area is a square of side 2 × CtrlPointRadius centred on the point; for
            // example, radius 5 gives a 10 × 10 box, which includes the corners outside the drawn
            // circle.
            pointParam_Threshold.Rect = new Rect(LinePoints[1].X - CtrlPointRadius, LinePoints[1].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            pointParam_Ratio.Point = LinePoints[2];
            pointParam_Ratio.Rect = new Rect(LinePoints[2].X - CtrlPointRadius, LinePoints[2].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            // p is not a polyline vertex, so it is recorded separately to keep the target level
            // draggable.
            pointParam_TargetLevel.Point = p;
            pointParam_TargetLevel.Rect = new Rect(p.X - CtrlPointRadius, p.Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            if (IsDrawMarkLineAndCtrlPoint)
            {
                // 绘制曲线
                drawingContext.DrawGeometry(Brushes.Transparent, new Pen(ConncteLineColor, 1), GetConnectLineGeometry());
            }

            // 绘制控制点
            if (IsDrawMarkLineAndCtrlPoint)
            {
                // Drawn ratio, then target, then threshold, so where circles overlap the threshold
                // point is on top.
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[2], CtrlPointRadius, CtrlPointRadius);//比例

                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), p, CtrlPointRadius, CtrlPointRadius);//对数

                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[1], CtrlPointRadius, CtrlPointRadius);//AGC
            }
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Presses are handled only while control points are shown.
            if (IsDrawMarkLineAndCtrlPoint)
            {
                Point point = e.GetPosition(this);

                //鼠标点在控制点范围内
                if (pointParam_Ratio.Rect.Contains(point) && pointParam_Threshold.Rect.Contains(point) && pointParam_TargetLevel.Rect.Contains(point))
                {
                    // If all three hit areas contain the click, threshold wins. Otherwise the
                    // order ratio, threshold, target level decides between two overlapping areas.
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Threshold;
                }
                else if (pointParam_Ratio.Rect.Contains(point))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Ratio;
                }
                else if (pointParam_Threshold.Rect.Contains(point))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Threshold;
                }
                else if (pointParam_TargetLevel.Rect.Contains(point))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_TargetLevel;
                }

                // The mouse is captured on any press while points are shown, even when no point
                // was hit, so moves and the release keep arriving until button up.
                this.CaptureMouse();
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }

        /// <summary>
        /// 鼠标左键弹起
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // A release always clears the drag state and cursor, whether or not a drag started.
            IsMouseDown = false;
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            this.ReleaseMouseCapture();
            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The body runs later through Dispatcher.BeginInvoke, and base.OnPreviewMouseMove is
            // called from inside that deferred action.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsDrawMarkLineAndCtrlPoint)
                    return;
                Point point = e.GetPosition(this);
                //鼠标在曲线控制点上，更改鼠标的默认样式
                if (pointParam_Ratio.Rect.Contains(point) || pointParam_TargetLevel.Rect.Contains(point) || pointParam_Threshold.Rect.Contains(point))
                {
                    this.Cursor = Cursors.SizeAll;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }

                if (IsMouseDown)
                {
                    // Masking with Int32.MaxValue keeps the tick count non-negative after it
                    // wraps. Moves arriving less than MinTickNum ms after the last accepted one
                    // are dropped, and so is the base call.
                    if ((Environment.TickCount & Int32.MaxValue) - _tickCount < MinTickNum)
                    {
                        return;
                    }
                    else
                    {
                        _tickCount = (Environment.TickCount & Int32.MaxValue);
                    }

                    this.Cursor = Cursors.SizeAll;
                    // Writing a Value raises PropertyChanged on the bound parameter, which
                    // invalidates the control and redraws the curve from the new value.
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // Threshold is the horizontal value under the cursor minus the full span
                        // of the horizontal marks. Example: a span of 100 and GetByFreq returning
                        // 70 give -30.
                        AgcParam.Threshold.Value = GetByFreq(point.X) - (int)Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1]);
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_TargetLevel))
                    {
                        // TargetLevel is the negated vertical value under the cursor.
                        AgcParam.TargetLevel.Value = -GetByGain(point.Y);
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_Ratio))
                    {
                        var gain = GetByGain(point.Y);
                        // Zero gain is skipped so there is no division by it. Example: span 100,
                        // GetByFreq 60 and gain 20 give (100 - 60) / 20 × 100 = 200.
                        if (gain != 0)
                        {
                            AgcParam.Ratio.Value = (int)((Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1]) - GetByFreq(point.X)) / gain * 100);
                        }
                    }
                }

                base.OnPreviewMouseMove(e);
            }));
        }

        #endregion
    }
}
