/*
 * Draws a compressor transfer curve and lets the user drag its two control points to edit a
 * Compress parameter object's threshold and ratio. Setting CompParam moves the PropertyChanged
 * subscriptions to the new object so that any value change repaints the control. OnRender rebuilds
 * the three-point line, the fill and the grid, and stores each control point's hit rectangle. The
 * mouse handlers read those rectangles and the last rendered LinePoints, then write new values
 * back into the parameters, which triggers the next render.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// Interaction logic for CompDiagram.xaml
    /// </summary>
    public partial class CompDiagram : BaseDiagram
    {
        #region pars
        /// <summary>
        /// Never assigned, so it keeps the default 0 and the threshold value is divided by
        /// GetMultiple(0).
        /// </summary>
        private readonly int _cThresHoldDecimalOffset;
        private readonly int _cRatioDecimalOffset = 1;
        private Tiger.bas.DspParams.Compress _compParam = new Tiger.bas.DspParams.Compress();
        private PointParam pointParam_Threshold = new PointParam();
        private PointParam pointParam_Ratio = new PointParam();
        private PointParam pointParam_CurrCtrlPoint = new PointParam();

        /// <summary>
        /// 比率函数
        /// </summary>
        private float[] HorMarkValues2 = new float[] { -260, -200, -140, -80, -20, 40, 100, 160, 220 };

        /// <summary>
        /// These arrays supply only the label text; the label positions come from HorMarkValues and
        /// VerMarkValues, so each label at index i sits at the position of the mark at index i.
        /// </summary>
        private float[] VerMarkValues2 = new float[] { -260, -200, -140, -80, -20, 40, 100, 160, 220 };
        #endregion

        public CompDiagram()
        {
            InitializeComponent();
            // Three points: the bottom-left origin, the threshold knee and the ratio end point on
            // the right edge.
            LinePointNumber = 3;
            HorMarkValues = new float[] { -480, -420, -360, -300, -240, -180, -120, -60, 0 };
            VerMarkValues = new float[] { -480, -420, -360, -300, -240, -180, -120, -60, 0 };
        }

        /// <summary>
        /// 数据
        /// </summary>
        public Tiger.bas.DspParams.Compress CompParam
        {
            get
            {
                return _compParam;
            }
            set
            {
                // Unbinding before the swap detaches the old object's events, so later changes to
                // the old object no longer repaint this diagram; a null value leaves nothing
                // bound.
                if (_compParam != value)
                {
                    UnBindToParam();
                    _compParam = value;
                    BindToParam();
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// relesae
        /// </summary>
        private void UnBindToParam()
        {
            if (_compParam != null)
            {
                _compParam.CThresHold.PropertyChanged -= COMP_PropertyChanged;
                _compParam.CRatio.PropertyChanged -= COMP_PropertyChanged;
            }
        }

        /// <summary>
        /// Bind to parmeter
        /// </summary>
        private void BindToParam()
        {
            if (_compParam != null)
            {
                _compParam.CThresHold.PropertyChanged += COMP_PropertyChanged;
                _compParam.CRatio.PropertyChanged += COMP_PropertyChanged;
            }
        }

        /// <summary>
        /// 图下值改变时，重绘图像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void COMP_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }


        /// <summary>
        /// 画图
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="ValueRect"></param>
        public void DrawMarkAndMarkLines2(DrawingContext drawingContext, Rect ValueRect, int offSet = 2)
        {
            //第四部分;画出刻度值与刻度对应的横、竖线
            ValueRect = GetValueDrawRect();

            // Both mark ranges span 480 units, so each unit maps to Height/480 or Width/480
            // pixels.
            double ratioY = ValueRect.Height / (Math.Abs(VerMarkValues[0] - VerMarkValues[VerMarkValues.Length - 1])); //纵坐标点之间的步长转换
            double ratioX = ValueRect.Width / (Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1])); //横坐标点之间的步长转换
            for (int i = 0; i < HorMarkValues.Length; i++)   //横坐标部分数据转换
            {
                double labelWidth = MeasureTextWidth((HorMarkValues[i] / Math.Pow(10, offSet)).ToString()); //横坐标上的数据的宽度

                // Shifting by |HorMarkValues[0]| makes -480 land on Left and 0 land on Left +
                // 480*ratioX, which is Right.
                double virtualPointX = ratioX * Math.Abs(HorMarkValues[i] + Math.Abs(HorMarkValues[0])) + ValueRect.Left;
                string str = (HorMarkValues2[i] / Math.Pow(10, offSet)).ToString();
                drawingContext.DrawText(DrawText(str), new Point(virtualPointX - labelWidth / 2, ValueRect.Bottom + 5));  //画出横坐标
                drawingContext.DrawLine(new Pen(MarkLineColor, 1), new Point(virtualPointX, ValueRect.Top), new Point(virtualPointX, ValueRect.Bottom));     //画出横坐标对于竖线
            }

            for (int i = 0; i < VerMarkValues.Length; i++)   //纵坐标部分数据转换
            {
                double labelHeight = MeasureTextHeight(); //纵坐标坐标上的数据的高度
                // Only the absolute value is used, so -480 maps to Bottom and 0 to Top; the first
                // label, -260, is therefore drawn at the bottom.
                double virtualPointY = ratioY * Math.Abs(VerMarkValues[i]) + ValueRect.Top;
                string str = (VerMarkValues2[i] / Math.Pow(10, offSet)).ToString();
                // With offSet 1 the labels are -26 … 22; a one-character label such as "4" gets
                // four spaces and a two-character one such as "-8" gets two, to line them up at x
                // = 0.
                if (str.Length == 1)
                {
                    str = "    " + str;
                }
                else if (str.Length == 2)
                {
                    str = "  " + str;
                }
                drawingContext.DrawText(DrawText(str), new Point(0, virtualPointY - labelHeight / 2));  //画出纵坐标
                drawingContext.DrawLine(new Pen(MarkLineColor, 1), new Point(ValueRect.Left, virtualPointY), new Point(ValueRect.Right, virtualPointY));     //画出纵坐标对于横线
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            //第三部分 绘制价值区域图形(压缩,限幅,均衡)
            base.OnRender(drawingContext);
            Rect ValueRect = GetValueDrawRect();  //获取价值区域图

            if (IsDrawMarkLineAndCtrlPoint)
            {
                DrawMarkAndMarkLines2(drawingContext, ValueRect, 1);     //画图
            }

            if (_compParam == null)
            {
                return;
            }

            // A new array is built on every render, and the mouse-move handler reads it, so a drag
            // works from the positions drawn last.
            LinePoints = new Point[LinePointNumber];   //各点集合

            float ratio = ((float)_compParam.CRatio.Value) / (float)GetMultiple(_cRatioDecimalOffset);
            float thresHold = (float)_compParam.CThresHold.Value / (float)GetMultiple(_cThresHoldDecimalOffset);

            LinePoints[0] = new Point(ValueRect.Left, ValueRect.Bottom);
            // The knee uses the threshold for both coordinates, so below threshold the line
            // follows input equals output.
            LinePoints[1] = GetPointByFreqGain(thresHold, thresHold, ValueRect);

            // When CRatio is at its max the end point sits just CtrlPointRadius above the knee,
            // giving an almost flat line; otherwise the slope is 1/ratio. Example: knee at (100,
            // 200), Right 300, ratio 4 gives Y = 200 - 200/4 = 150.
            LinePoints[2] = new Point(
                ValueRect.Right,
                _compParam.CRatio.Value == _compParam.CRatio.max
                    ? LinePoints[1].Y - CtrlPointRadius
                    : (int)(LinePoints[1].Y - (ValueRect.Right - LinePoints[1].X) / ratio)
                );

            drawingContext.DrawGeometry(
                new SolidColorBrush(Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)),
                new Pen(Brushes.Transparent, 1),
                GetFillPathGeometry(ValueRect) //添加填充色
                );

            // These hit rectangles are refreshed on each render and are the only areas the mouse
            // handlers test.
            pointParam_Threshold.Point = LinePoints[1];
            pointParam_Threshold.Rect =
                new Rect(
                    LinePoints[1].X - CtrlPointRadius,
                    LinePoints[1].Y - CtrlPointRadius,
                    2 * CtrlPointRadius,
                    2 * CtrlPointRadius
                    );
            pointParam_Ratio.Point = LinePoints[2];
            pointParam_Ratio.Rect =
                new Rect(
                    LinePoints[2].X - CtrlPointRadius,
                    LinePoints[2].Y - CtrlPointRadius,
                    2 * CtrlPointRadius,
                    2 * CtrlPointRadius
                    );
            if (IsDrawMarkLineAndCtrlPoint)
            {
                drawingContext.DrawGeometry(
                    Brushes.Transparent,
                    new Pen(ConncteLineColor, 1)  //连线
                    , GetConnectLineGeometry()
                    );
            }

            if (IsDrawMarkLineAndCtrlPoint)
            {
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[2], CtrlPointRadius, CtrlPointRadius);
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderColor, 1), LinePoints[1], CtrlPointRadius, CtrlPointRadius);
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsDrawMarkLineAndCtrlPoint)
            {
                Point point = e.GetPosition(this);
                // When both rectangles overlap the pointer, the threshold point is chosen.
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
                // Capture is taken even when no point was hit, so moves outside the control still
                // arrive here until the button is released.
                CaptureMouse();
                base.OnPreviewMouseLeftButtonDown(e);
            }            
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Ending the drag here stops the mouse-move handler from writing values.
            IsMouseDown = false;
            Cursor = Cursors.Arrow;

            ReleaseMouseCapture();
            base.OnPreviewMouseLeftButtonUp(e);
        }


        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The whole handler is queued on the dispatcher, so it runs after the event and reads
            // the position from the saved event args at that time.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsDrawMarkLineAndCtrlPoint)
                {
                    return;
                }

                //鼠标移动
                Point point = e.GetPosition(this);
                if (pointParam_Ratio.Rect.Contains(point) || pointParam_Threshold.Rect.Contains(point))
                {
                    Cursor = Cursors.SizeAll;   //修改光标
                }
                else
                {
                    Cursor = Cursors.Arrow;   //修改光标  
                }
                if (IsMouseDown)
                {
                    // Masking with Int32.MaxValue keeps the tick count non-negative; updates
                    // closer together than MinTickNum milliseconds are dropped, limiting how often
                    // values change and repaint.
                    if (((Environment.TickCount) & Int32.MaxValue) - _tickCount < MinTickNum)   //限流
                    {
                        return;
                    }
                    _tickCount = (Environment.TickCount) & Int32.MaxValue;
                    Cursor = Cursors.SizeAll;   //修改光标    
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // GetByFreq turns the pointer X into a value, and the 480-unit axis span
                        // is then subtracted before it is stored as the threshold.
                        _compParam.CThresHold.Value = GetByFreq(point.X) - (int)Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1]);
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_Ratio))
                    {
                        Rect ValueRect = GetValueDrawRect();
                        // Dragging the ratio point level with or below the knee cannot give a
                        // positive slope, so the ratio is pinned to its max.
                        if (point.Y >= LinePoints[1].Y)
                        {
                            _compParam.CRatio.Value = _compParam.CRatio.max;
                        }
                        else
                        {
                            // This inverts the render formula: ratio = horizontal run / vertical
                            // rise, scaled by the multiple. Example: run 200, rise 50 gives 4
                            // times GetMultiple(1).
                            _compParam.CRatio.Value = Convert.ToInt32((ValueRect.Right - LinePoints[1].X) * GetMultiple(_cRatioDecimalOffset) / (LinePoints[1].Y - point.Y));
                        }
                    }
                }
                base.OnPreviewMouseMove(e);
                return;
            }));
        }
    }
}
