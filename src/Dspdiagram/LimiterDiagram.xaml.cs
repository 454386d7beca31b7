/*
 * Renders a limiter transfer curve and lets the user drag its knee to set the limiter threshold.
 * The LimitParam setter moves the LThresHold change subscription to the new parameter object, so a
 * change reported there triggers a redraw. OnRender rebuilds the three curve points from
 * LThresHold and records the knee's hit rectangle. The mouse handlers test that rectangle to
 * select the knee, and throttled mouse moves write a new threshold back into LThresHold.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// LimiterDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class LimiterDiagram : BaseDiagram
    {
        /// <summary>
        /// Default parameter object; its LThresHold events are subscribed only once a value goes
        /// through the LimitParam setter.
        /// </summary>
        Tiger.bas.DspParams.Limiter _limitParam = new Tiger.bas.DspParams.Limiter();
        /// <summary>
        /// Passed to GetMultiple to scale the raw threshold before plotting; nothing in this class
        /// changes it from 0.
        /// </summary>
        int _lThresHoldDecimalOffset = 0;

        PointParam pointParam_Threshold = new PointParam();
        PointParam pointParam_CurrCtrlPoint = new PointParam();

        public LimiterDiagram()
        {
            InitializeComponent();
            // The three points are the bottom-left corner, the knee, and the right end of the flat
            // segment.
            LinePointNumber = 3;
            // Both axes share the same -4800..0 scale, so a point with equal X and Y values lies
            // on the diagonal.
            HorMarkValues = new float[] { -4800, -4200, -3600, -3000, -2400, -1800, -1200, -600, 0 };
            VerMarkValues = new float[] { -4800, -4200, -3600, -3000, -2400, -1800, -1200, -600, 0 };
        }
        public Tiger.bas.DspParams.Limiter LimitParam
        {
            get
            {
                return _limitParam;
            }
            set
            {
                // Unbinding before the swap keeps the handler attached only to the current
                // object's LThresHold; BindToParam and UnBindToParam both skip null.
                if (_limitParam != value)
                {
                    this.UnBindToParam();
                    this._limitParam = value;
                    this.BindToParam();
                    this.InvalidateVisual();
                }
            }
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var rect = GetValueDrawRect();
            if (IsDrawMarkLineAndCtrlPoint) DrawMarkAndMarkLines(drawingContext, rect, 2);
            // The raw threshold divided by GetMultiple of the decimal offset gives the value used
            // for both coordinates of the knee.
            var top = (float)_limitParam.LThresHold.Value / (float)GetMultiple(_lThresHoldDecimalOffset);
            LinePoints = new Point[LinePointNumber];
            // Up to the knee the curve follows the diagonal from the bottom-left corner; the last
            // point keeps the knee's Y out to the right edge, so the curve is flat above the
            // threshold.
            LinePoints[0] = new Point(rect.Left, rect.Bottom);
            LinePoints[1] = GetPointByFreqGain(top, top, rect);
            LinePoints[2] = new Point(rect.Right, LinePoints[1].Y);
            drawingContext.DrawGeometry(new SolidColorBrush(Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)), new Pen(Brushes.Transparent, 1), GetFillPathGeometry(rect));
            // The hit square is 2 × CtrlPointRadius wide and centred on the knee; the mouse
            // handlers test against it, so it reflects the last render.
            pointParam_Threshold.Point = LinePoints[1];
            pointParam_Threshold.Rect = new Rect(LinePoints[1].X - CtrlPointRadius, LinePoints[1].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);
            if (IsDrawMarkLineAndCtrlPoint) drawingContext.DrawGeometry(Brushes.Transparent, new Pen(ConncteLineColor, 1), GetConnectLineGeometry());
            if (IsDrawMarkLineAndCtrlPoint)
            {
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[1], CtrlPointRadius, CtrlPointRadius);
            }
        }
        void UnBindToParam()
        {
            if (_limitParam != null)
            {
                _limitParam.LThresHold.PropertyChanged -= new PropertyChangedEventHandler(Limiter_PropertyChanged);
            }
        }
        void BindToParam()
        {
            if (_limitParam != null)
            {
                _limitParam.LThresHold.PropertyChanged += new PropertyChangedEventHandler(Limiter_PropertyChanged);
            }
        }
        void Limiter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsDrawMarkLineAndCtrlPoint)
            {
                // Dragging starts only when the control point is shown; otherwise the press is not
                // passed to the base handler either.
                IsMouseDown = true;
                Point currentPoint = e.GetPosition(this);
                // A press outside the square leaves pointParam_CurrCtrlPoint as it was.
                if (pointParam_Threshold.Rect.Contains(currentPoint)) pointParam_CurrCtrlPoint = pointParam_Threshold;
                // Capturing keeps move and release events arriving after the pointer leaves the
                // control.
                CaptureMouse();
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
            base.OnPreviewMouseLeftButtonUp(e);
        }
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The handling is queued on the dispatcher, so the position read and the base call
            // happen after this method returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsDrawMarkLineAndCtrlPoint) return;
                var currentPoint = e.GetPosition(this);
                if (pointParam_Threshold.Rect.Contains(currentPoint)) Cursor = Cursors.SizeAll;
                else Cursor = Cursors.Arrow;
                if (IsMouseDown)
                {
                    // TickCount is masked to a non-negative value; moves arriving less than
                    // MinTickNum milliseconds after the last accepted one are dropped.
                    if ((Environment.TickCount & Int32.MaxValue) - _tickCount < BaseDiagram.MinTickNum)
                        return;
                    _tickCount = Environment.TickCount & Int32.MaxValue;
                    Cursor = Cursors.SizeAll;
                    // GetByFreq maps the X position to an axis value, and the 4800 span between
                    // the first and last horizontal marks is subtracted before the cast to sbyte.
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold)) _limitParam.LThresHold.Value = (sbyte)(GetByFreq(currentPoint.X) - (int)System.Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1]));
                }
                base.OnPreviewMouseMove(e);
            }));
        }
    }
}
