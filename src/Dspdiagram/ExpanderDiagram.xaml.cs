/*
 * Draws a three-point line for an Expander and lets the user drag two of its points to edit the
 * threshold and ratio. OnRender turns EThresHold and ERatio into LinePoints, fills the area, draws
 * the line and control circles, and records each circle's hit square. Mouse down picks a square
 * and captures the mouse. Queued mouse moves then write a new threshold or ratio into ExpParam,
 * and that value's PropertyChanged invalidates the control so the line follows. Mouse up ends the
 * drag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Tiger.bas;
using Tiger.bas.DspParams;
using Tiger.gui.Lib;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// ExpanderDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class ExpanderDiagram : BaseDiagram
    {
        /// <summary>
        /// Centers and hit squares of the two control points, rewritten on every render;
        /// pointParam_CurrCtrlPoint is set to one of them when a drag starts.
        /// </summary>
        PointParam pointParam_Threshold = new PointParam();
        PointParam pointParam_Ratio = new PointParam();
        PointParam pointParam_CurrCtrlPoint = new PointParam();

        /// <summary>
        /// Raw values are divided by GetMultiple of these offsets before drawing; the threshold
        /// offset defaults to 0 and the ratio offset to 2.
        /// </summary>
        public int ThresHoldDecimalOffset;

        public int RatioDecimalOffset = 2;


        /// <summary>
        /// Created without BindToParam, so changes to this default instance are not watched until
        /// ExpParam is assigned.
        /// </summary>
        private Expander _expParam = new Expander();

        public ExpanderDiagram()
        {
            InitializeComponent();
            // The three points are the top-right corner, the threshold point, and the point where
            // the ratio line meets the bottom edge.
            LinePointNumber = 3;
        }

        public Expander ExpParam
        {
            get
            {
                return _expParam;
            }
            set
            {
                if (_expParam != value)
                {
                    // The old object is unsubscribed before the swap so it stops invalidating this
                    // control.
                    UnBindToParam();
                    _expParam = value;
                    BindToParam();
                    this.InvalidateVisual();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rect gridRect = GetValueDrawRect();
            if (IsDrawMarkLineAndCtrlPoint)
            {
                DrawMarkAndMarkLines(drawingContext, gridRect, 2);
            }
            // A fresh array is built on each render; the ratio drag reads LinePoints[1] from the
            // latest render.
            LinePoints = new Point[LinePointNumber];
            float threshold = ((float)_expParam.EThresHold.Value) / GetMultiple(ThresHoldDecimalOffset);
            float ratio = ((float)_expParam.ERatio.Value) / GetMultiple(RatioDecimalOffset);
            // Above the threshold, the line runs along the diagonal to the top-right corner.
            LinePoints[0] = new Point(gridRect.Right, gridRect.Top);
            LinePoints[1] = GetPointByFreqGain(threshold, threshold, gridRect);
            // Below the threshold, the line drops at slope ratio in pixels: 80 px of height over
            // ratio 2 puts the bottom point 40 px left of the threshold point. Past the left edge,
            // X is clamped while Y stays on the bottom edge.
            LinePoints[2] = new Point(LinePoints[1].X - Convert.ToInt32((gridRect.Bottom - LinePoints[1].Y) / ratio), gridRect.Bottom);
            if (LinePoints[2].X < gridRect.Left)
            {
                LinePoints[2].X = gridRect.Left;
            }
            // Translucent fill in FillPathColor with alpha Diaphaneity and an invisible border.
            drawingContext.DrawGeometry(new SolidColorBrush(Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)), new Pen(Brushes.Transparent, 1), GetFillPathGeometry(gridRect));

            // Each hit square is 2*CtrlPointRadius wide, centered on its point, and is stored even
            // when control points are hidden.
            pointParam_Threshold.Point = LinePoints[1];
            pointParam_Threshold.Rect = new Rect(LinePoints[1].X - CtrlPointRadius, LinePoints[1].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);
            pointParam_Ratio.Point = LinePoints[2];
            pointParam_Ratio.Rect = new Rect(LinePoints[2].X - CtrlPointRadius, LinePoints[2].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            if (IsDrawMarkLineAndCtrlPoint)
            {
                drawingContext.DrawGeometry(Brushes.Transparent, new Pen(ConncteLineColor, 1), GetConnectLineGeometry());
            }
            if (IsDrawMarkLineAndCtrlPoint)
            {
                // The ratio circle is drawn first so the threshold circle sits on top, matching
                // mouse-down's preference for the threshold when both squares contain the cursor.
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[2], CtrlPointRadius, CtrlPointRadius);
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[1], CtrlPointRadius, CtrlPointRadius);
            }
        }
        /// <summary>
        /// 解绑前面变量
        /// </summary>
        private void UnBindToParam()
        {
            if (_expParam != null)
            {
                _expParam.EThresHold.PropertyChanged -= Expander_PropertyChanged;
                _expParam.ERatio.PropertyChanged -= Expander_PropertyChanged;
            }
        }
        /// <summary>
        /// 绑定当前变量
        /// </summary>
        private void BindToParam()
        {
            if (_expParam != null)
            {
                _expParam.EThresHold.PropertyChanged += Expander_PropertyChanged;
                _expParam.ERatio.PropertyChanged += Expander_PropertyChanged;
            }
        }

        private void Expander_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }
        private void ExpanderStyle_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }
        /// <summary>
        /// IsMouseDown stays false when neither square is hit, so later moves only change the
        /// cursor. The mouse is captured either way.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsDrawMarkLineAndCtrlPoint)
            {
                Point point = e.GetPosition(this);
                if (pointParam_Ratio.Rect.Contains(point) && pointParam_Threshold.Rect.Contains(point))
                {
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
                this.CaptureMouse();
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            this.Cursor = Cursors.Arrow;
            this.ReleaseMouseCapture();
            base.OnPreviewMouseLeftButtonUp(e);
        }
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The work is queued on the dispatcher, so the position is read when the queued action
            // runs, and the base handler runs inside it too.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsDrawMarkLineAndCtrlPoint)
                {
                    return;
                }
                Point point = e.GetPosition(this);
                if (pointParam_Ratio.Rect.Contains(point) || pointParam_Threshold.Rect.Contains(point))
                {
                    this.Cursor = Cursors.SizeAll;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }
                if (IsMouseDown)
                {
                    // Drag updates are throttled to one per MinTickNum milliseconds. Masking with
                    // Int32.MaxValue keeps tick values non-negative after Environment.TickCount
                    // wraps.
                    if (((Environment.TickCount & Int32.MaxValue) - _tickCount) < MinTickNum)
                    {
                        return;
                    }
                    _tickCount = Environment.TickCount & Int32.MaxValue;
                    this.Cursor = Cursors.SizeAll;
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // The threshold comes from the cursor's X through GetByFreq, minus the
                        // width of the horizontal mark range.
                        ExpParam.EThresHold.Value = GetByFreq(point.X) - (int)(Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1]));
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_Ratio))
                    {
                        // The result is discarded; GridValueRect is read below.
                        GetValueDrawRect();
                        // The ratio is the threshold point's height above the bottom divided by
                        // the cursor's distance to its left, scaled by
                        // GetMultiple(RatioDecimalOffset); 100 px over 50 px gives 2 before
                        // scaling. At or right of the threshold point that distance would be zero
                        // or negative, so the maximum ratio is set instead.
                        if (point.X < LinePoints[1].X)
                        {
                            _expParam.ERatio.Value = Convert.ToInt32((GridValueRect.Bottom - LinePoints[1].Y) / ((float)(LinePoints[1].X - point.X)) * GetMultiple(RatioDecimalOffset));
                        }
                        else
                        {
                            _expParam.ERatio.Value = _expParam.ERatio.max;
                        }
                    }
                }
                base.OnPreviewMouseMove(e);
            }));
        }
    }
}
