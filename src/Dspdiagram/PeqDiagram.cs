/*
 * Draws a parametric-equalizer response chart. For each filter that is not bypassed, and
 * optionally for a matching group filter, it adds magnitude in dB and phase in degrees into shared
 * arrays over the frequencies that GetF gives for each pixel column. It then turns those sums into
 * screen points and draws either a filled area or a red phase line, plus numbered control points.
 * Setting PeqParam rebinds PropertyChanged handlers, so any change to frequency, gain, Q, bypass
 * or subtype invalidates the control and the whole curve is recomputed in OnRender. OnRender runs
 * GetEqLines, which fills _pointsCur and _pointsPhaseCur, before UpdateCtrlPoints, DrawCurve and
 * DrawCtrlPoint read them. Pressing the mouse picks a control point, dragging writes frequency and
 * gain back into that filter, and releasing raises MouseUpSendData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// 参数均衡指示图总控件,派生自基础指示图控件
    /// </summary>
    public partial class PeqDiagram : BaseDiagram
    {
        // 是否绘制附件控制点
        private bool _IsShowSubCtrlPoint;

        // 颜色列表控制点集合
        private List<SolidColorBrush> CtrlPointColor = new List<SolidColorBrush>();

        // 当前PEQ参数
        private Equalizer_P _peqParam = new Equalizer_P();

        // 当前均衡器曲线点
        public readonly ArrayList _pointsCur = new ArrayList();
        /// <summary>
        /// Phase points in screen coordinates. GetEqLines fills this list in the same loop as
        /// _pointsCur, one sample at a time, and DrawCurve draws it as a red line when IsShowPhase
        /// is set.
        /// </summary>
        public readonly ArrayList _pointsPhaseCur = new ArrayList();

        // 当前中均衡序号
        protected EqCircularPointS CurrentMidEq;

        // 是否显示文字,小点或者圆圈
        private bool _isDrawText = true;

        /// <summary>
        /// Number of interpolation steps per segment in RefreshGraph. With 1, each spline segment
        /// ends exactly on the next curve point, so the line is drawn as straight pieces.
        /// </summary>
        private readonly int _precision = 1;

        /// <summary>
        /// GetEqLines sets this to false on every pass.
        /// </summary>
        protected bool ChangeAll;

        // 所有均衡ByPass状态
        protected bool BypassAll;

        // 所有均衡颜色(磁场界面下使用颜色对应各自均衡)
        public List<Color> EqColorList = new List<Color>();

        // PEQ控制点列表颜色集合
        protected EqCircularPointS[] EqCircularPointList;

        // Eq参数列表 
        public List<Filter> FilterParamList = new List<Filter>();

        // group参数列表
        private List<Filter> _GroupFilterList = new List<Filter>();

        // group控制点列表颜色集合
        protected EqCircularPointS[] GroupPointList;

        // Level(增益)小数点显示位数
        protected int LevelDecimalOffset = 1;

        /// <summary>
        /// Vertical offsets merged into the magnitude curve by MergeEqLines. Each point's Y minus
        /// the 0 dB row is added to the matching curve point. When it is null or empty, the curve
        /// is left unchanged.
        /// </summary>
        protected Point[] LinePoints;

        // 鼠标点击控制点属性
        protected EqCircularPointS MouseEq;

        // QValue小数点显示位数
        protected int QValueDecimalOffset = 2;

        // 上下2点灰色控制点半径
        protected int SidePointRadius = 4;

        /// <summary>
        /// 滤波器类型(协议类型字节 0~11) 对应 UpdatePoints 的曲线类型：0钟形 6全通 8高通 9低通 10低架 11高架
        /// </summary>
        private static readonly byte[] CurveType = { 10, 0, 9, 9, 9, 9, 11, 8, 8, 8, 8, 6 };
        /// <summary>
        /// Copied from PeqParam.ByPassAll in InitEqCircularPointList. GetCtrlPoints reads its
        /// Value, so it must be set before control points are computed.
        /// </summary>
        public NotifyValue<bool> ParamByPassAll;
        /// <summary>
        /// Starts false. Group filters add to the curve only while its Value is true. BindToParam
        /// subscribes it so that toggling it triggers a redraw.
        /// </summary>
        public NotifyValue<bool> GroupByPassAll = new NotifyValue<bool>(false, true, true);
        /// <summary>
        /// The drag throttle in OnPreviewMouseMove reads and writes _tickCount, not this field.
        /// </summary>
        protected int TickCount;
        // 是否画GROUP线
        public bool _isDrawGroup;


        /// <summary>
        /// Index into FilterParamList of the selected filter. Dragging writes to this filter, and
        /// GetEqLines reads it. Assign it through GdCurrentEqIndex so that CurrentEQIndexChanged
        /// fires.
        /// </summary>
        private int _gdCurrentEqIndex;
        /// <summary>
        /// A public delegate field, not an event. It is invoked with this control and null
        /// arguments on every assignment of GdCurrentEqIndex, even when the value does not change.
        /// </summary>
        public EventHandler CurrentEQIndexChanged;

        /// <summary>
        /// 功放均衡器)
        /// </summary>
        public event EventHandler MouseUpSendData;

        /// <summary>
        /// Sets the axis layout and the per-filter colors. UpdateCtrlPoints takes EqColorList[i]
        /// for filter i, so the list must hold at least as many colors as there are filters;
        /// fifteen are set here.
        /// </summary>
        public PeqDiagram()
        {
            InitializeComponent();
            // The Y marks and MaxDb/MinDb both span -30 to +30 dB. The X marks end at 20000, the
            // same upper frequency that GetEqLines uses.
            VerMarkValues = new[] { -30, -20, -10, 0.0f, 10, 20, 30f };
            HorMarkValues = new[] { 0.0f, 20f, 50f, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            MaxDb = 30;
            MinDb = -30;
            CtrlPointRadius = 7.5;
            // The last five entries repeat the five before them, so filters 6 and 11 (and 7 and
            // 12, and so on) share a color.
            EqColorList = new List<Color>
            {
                Color.FromArgb(255, 220, 20, 60),
                Color.FromArgb(255, 0, 0, 255),
                Color.FromArgb(255, 255, 255, 0),
                Color.FromArgb(255, 0, 255, 255),
                Color.FromArgb(255, 255, 0, 255),
                Color.FromArgb(255, 255, 105, 180),
                Color.FromArgb(255, 112, 128, 144),
                Color.FromArgb(255, 65, 105, 225),
                Color.FromArgb(255, 218, 165, 32),
                Color.FromArgb(255, 139, 69, 19),
                Color.FromArgb(255, 255, 105, 180),
                Color.FromArgb(255, 112, 128, 144),
                Color.FromArgb(255, 65, 105, 225),
                Color.FromArgb(255, 218, 165, 32),
                Color.FromArgb(255, 139, 69, 19)
            };
        }

        /// <summary>
        /// PEQ参数(是否ByPass,Q值,Gain值,均衡分频值,均衡个数,类型个数(BellType = 0,Low_Shelf=1,High_Shelf=2,LPF=3,HPF=4))
        /// </summary>
        public Equalizer_P PeqParam
        {
            get { return _peqParam; }
            set
            {
                // Compares references, so assigning the object already held does nothing and
                // causes no rebinding.
                if (_peqParam != value)
                {
                    // Unsubscribes first so that filters of the previous parameter set no longer
                    // invalidate this control.
                    UnBindToParam();
                    _peqParam = value;
                    // The filter list and the control-point slots are rebuilt before binding and
                    // invalidating, because the next OnRender indexes both.
                    InitEqCircularPointList();
                    BindToParam();
                    InvalidateVisual();
                }
            }
        }


        /// <summary>
        /// 保存控制点(EqCircularPointS[]类型)数组
        /// </summary>
        protected void InitEqCircularPointList()
        {
            // With a null parameter set, ParamByPassAll becomes null and FilterParamList stays
            // empty. OnRender then returns before GetCtrlPoints would read ParamByPassAll.Value.
            ParamByPassAll = _peqParam?.ByPassAll;
            FilterParamList.Clear();
            // The loop condition rechecks _peqParam on every pass, so a null set simply adds
            // nothing. Only the filter references are copied into the list.
            for (var i = 0; _peqParam != null && i < PeqParam.EQFilter.Count; i++)
            {
                FilterParamList.Add(PeqParam.EQFilter[i]);
            }
            // Keeps the selection inside the new list. For example, index 7 with a new list of 5
            // filters falls back to 0, and the setter fires CurrentEQIndexChanged. With an empty
            // list, the index stays 0 and OnRender's guard keeps it from being used.
            if (GdCurrentEqIndex >= FilterParamList.Count)
            {
                GdCurrentEqIndex = 0;
            }
            // Uses three slots per filter: the main point at i*3 and side points at i*3+1 and
            // i*3+2. The mouse handlers divide a slot index by 3 to get the filter index.
            EqCircularPointList = new EqCircularPointS[FilterParamList.Count*3];
            for (var i = 0; i < EqCircularPointList.Length; i++)
            {
                EqCircularPointList[i] = new EqCircularPointS();
            }
        }

        /// <summary>
        /// Groups的filters列表的UI显示类型
        /// </summary>
        public List<Filter> GroupFilterList
        {
            get { return _GroupFilterList; }
            set
            {
                // A null list is stored as is and leaves GroupPointList unchanged. A non-empty
                // list is indexed with FilterParamList indices in GetEqLines and UpdateCtrlPoints,
                // so it must be at least as long as FilterParamList.
                _GroupFilterList = value;
                if(_GroupFilterList != null)
                {
                    {
                        // Same three-slot layout as EqCircularPointList, sized from the group
                        // list.
                        GroupPointList = new EqCircularPointS[_GroupFilterList.Count * 3];
                        for (var i = 0; i < GroupPointList.Length; i++)
                        {
                            GroupPointList[i] = new EqCircularPointS();
                        }
                    }

                    // Each handler is removed before it is added, so assigning the same list again
                    // does not stack extra subscriptions on its filters.
                    for (int i = 0; i < _GroupFilterList.Count; i++)
                    {
                        var filter = _GroupFilterList[i];
                        filter.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                        filter.Freq.PropertyChanged -= PEQ_PropertyChanged;
                        filter.Gain.PropertyChanged -= PEQ_PropertyChanged;
                        filter.QValue.PropertyChanged -= PEQ_PropertyChanged;
                        filter.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                        filter.SubType.PropertyChanged -= PEQ_PropertyChanged;

                        filter.ByPass.PropertyChanged += PEQ_PropertyChanged;
                        filter.Freq.PropertyChanged += PEQ_PropertyChanged;
                        filter.Gain.PropertyChanged += PEQ_PropertyChanged;
                        filter.QValue.PropertyChanged += PEQ_PropertyChanged;
                        filter.ByPass.PropertyChanged += PEQ_PropertyChanged;
                        filter.SubType.PropertyChanged += PEQ_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// 父类参数,绑定方法
        /// </summary>
        private void UnBindToParam()
        {
            // Mirrors BindToParam, including GroupByPassAll, so a swap leaves no stale
            // subscriptions on the previous parameter set.
            if (_peqParam != null)
            {
                GroupByPassAll.PropertyChanged -= PEQ_PropertyChanged;
                _peqParam.ByPassAll.PropertyChanged -= PEQ_PropertyChanged;
                foreach (Filter filter in _peqParam.EQFilter)
                {
                    filter.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                    filter.Freq.PropertyChanged -= PEQ_PropertyChanged;
                    filter.Gain.PropertyChanged -= PEQ_PropertyChanged;
                    filter.QValue.PropertyChanged -= PEQ_PropertyChanged;
                    filter.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                    filter.SubType.PropertyChanged -= PEQ_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// 父类参数绑定方法
        /// </summary>
        private void BindToParam()
        {
            if (_peqParam != null)
            {
                // GroupByPassAll is bound here as well, so it only triggers redraws while a
                // parameter set is attached.
                GroupByPassAll.PropertyChanged += PEQ_PropertyChanged;
                _peqParam.ByPassAll.PropertyChanged += PEQ_PropertyChanged;
                for (int i = 0; i < _peqParam.EQFilter.Count; i++)
                {
                    _peqParam.EQFilter[i].ByPass.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].Freq.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].Gain.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].QValue.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].ByPass.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].SubType.PropertyChanged += PEQ_PropertyChanged;
                }
            }
        }

        
        /// <summary>
        /// 鼠标左键按下事件
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // With marking disabled, the press is neither hit-tested nor passed to the base class.
            if (IsDrawMarkLineAndCtrlPoint)
            {
                var ptCurrent = e.GetPosition(this);
                // Scans main and side slots alike, and the first hit wins. The filter index is the
                // slot index divided by 3: slot 7 (a side point) selects filter 2.
                for (var i = 0; EqCircularPointList != null && i < EqCircularPointList.Length; i++)
                {
                    if (EqCircularPointList[i].MainRect.Contains(ptCurrent))
                    {
                        // The drag flag is set only when a slot contains the pointer. A press on
                        // empty space leaves it false, so moves do not change any filter.
                        IsMouseDown = true;
                        GdCurrentEqIndex = i/3;
                        break;
                    }
                }
                // The mouse is captured even without a hit, so moves and the release still reach
                // this control after the pointer leaves it.
                CaptureMouse();
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }

        /// <summary>
        /// 鼠标左键弹起事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Runs on every left release, with or without a drag. It clears the drag, restores the
            // cursor, releases capture and raises MouseUpSendData with null sender and arguments.
            IsMouseDown = false;
            Cursor = Cursors.Arrow;
            this.ReleaseMouseCapture();
            base.OnPreviewMouseLeftButtonUp(e);
            MouseUpSendData?.Invoke(null, null);
        }
       
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The whole body, including the base call, is queued to the UI dispatcher and runs
            // after this method returns. The pointer position is read when the queued action runs.
            this.Dispatcher.BeginInvoke(new Action(() => //主UI线程异步执行
             {
                if (IsDrawMarkLineAndCtrlPoint == false)
                {
                    return;
                }
                var ptCurrent = e.GetPosition(this);
                if (IsMouseDown)
                {
                    // Masking with int.MaxValue keeps the tick value non-negative after
                    // Environment.TickCount wraps. Moves arriving less than MinTickNum
                    // milliseconds after the last accepted one are dropped.
                    if(((System.Environment.TickCount & int.MaxValue) - _tickCount) < MinTickNum)
                    {
                        return;
                    }
                    _tickCount = System.Environment.TickCount & int.MaxValue;

                    Cursor = Cursors.SizeAll;
                    // Values are stored as tenths. A pointer at 1000.0 Hz becomes 10000, and -3.57
                    // dB becomes -35 because of truncation toward zero. Each assignment raises
                    // PropertyChanged, which invalidates the chart.
                    PeqParam.EQFilter[GdCurrentEqIndex].Freq.Value = (uint)(GetF(ptCurrent.X)*10);
                    PeqParam.EQFilter[GdCurrentEqIndex].Gain.Value = (int)(GetD(ptCurrent.Y)*10);
                }
                else
                {
                    // Without slots there is nothing to hover, and the base handler is not called.
                    if (EqCircularPointList == null) return;
                    // The cursor is reset to Arrow after each miss and set to SizeAll on the first
                    // hit. It ends as SizeAll only when some main or side slot contains the
                    // pointer.
                    for (var i = 0; i < EqCircularPointList.Length; i++)
                    {
                        if ((EqCircularPointList[i]).MainRect.Contains(ptCurrent))
                        {
                        Cursor = Cursors.SizeAll;
                        break;
                        }
                        Cursor = Cursors.Arrow;
                    }
                    
                }
                base.OnPreviewMouseMove(e);
             }));
        }

       
        /// <summary>
        /// calculate magnitude response at f
        /// </summary>
        protected void UpdateBiquad(double fc, double gain, double q,
            double[] ax, ref double[] ay, ref double[] py)
        {
            // Adds one peaking response to the running sums for every frequency in ax. A =
            // 10^(gain/40), so 6 dB gives A of about 1.413. At the centre frequency, dividend and
            // m_b are both 0, the ratio becomes A², and 20·log10(A²) equals the gain exactly. Far
            // from fc, dividend dominates and the ratio tends to 1 (0 dB). Callers pass the
            // reciprocal of the filter's Q as q.
            double omega_c = 2*Math.PI*fc;
            double omega_c2 = omega_c*omega_c;
            double omega_c3 = omega_c*omega_c2;
            double A = Math.Pow(10.0, gain/40.0);
            double A2 = A*A;
            double q2 = q*q;
            double w0Square = omega_c2/q2;
            double K = (A*A - 1)/(A*q);

            for (long k = 0; k < ax.Length; k++)
            {
                double m_f, w, w2, w3;
                m_f = ax[k];
                w = 2*Math.PI*m_f;
                w2 = w*w;
                w3 = w*w2;

                double dividend = (omega_c2 - w2)*(omega_c2 - w2);
                double m_a = dividend + w0Square*w2;
                double m_b = K*(omega_c3*w - omega_c*w3);
                double m_c = dividend + w0Square*w2/A2;

                // The sum is taken in dB, which matches multiplying the linear gains of filters in
                // cascade. Phase is added in degrees in the same way.
                ay[k] = ay[k] + 20*Math.Log10(Math.Sqrt(m_a*m_a + m_b*m_b)/m_c); // 表示频响
                py[k] = py[k] + Math.Atan2(m_b, m_a) * 180.0 / Math.PI; // 表示相频
            }
        }


        /// <summary>
        /// Every bound parameter change only invalidates the control. The curve and control points
        /// are rebuilt in full on the next OnRender.
        /// </summary>
        private void PEQ_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// 绘制曲线
        /// </summary>
        /// <param name="g"></param>
        protected void DrawCurve(DrawingContext g)
        {
            // Returns before polyline.First(), which would throw on an empty list.
            if (_pointsCur.Count == 0)
            {
                return;
            }
            var tmp = GridValueRect;


            StreamGeometry geometry = new StreamGeometry();
            Point[] polyline = new Point[_pointsCur.Count];

            for (var i = 0; i < _pointsCur.Count; i++)
            {
                // Clamps Y into the plot. With a top margin of 20 and a graph height of 300, Y is
                // kept within 20..320, so peaks beyond ±30 dB flatten at the edge.
                int yyy =
                    (int) ((EqLinePoint) (_pointsCur[i])).Y;
                if (yyy < BgMargin.Top)
                {
                    yyy = BgMargin.Top;
                }
                else if (yyy > BgMargin.Top + graphHeight)
                {
                    yyy = BgMargin.Top + graphHeight;
                }
                polyline[i] = new Point(
                    (int) ((EqLinePoint) (_pointsCur[i])).X, yyy);
            }
            using (StreamGeometryContext ctx = geometry.Open())
            {
                // The figure follows the curve and is then closed by unstroked lines to half the
                // plot height at the 20 kHz column and at the left margin. Only the area between
                // the curve and that line is filled; no outline is drawn.
                ctx.BeginFigure(polyline.First(), true /* is filled */, true /* is closed */);
                ctx.PolyLineTo(polyline.ToList(), true /* is stroked */, true /* is smooth join */);

                ctx.LineTo(new Point(GetX(20000), BgMargin.Top + graphHeight/2), false /* is stroked */,
                    true /* is smooth join */);
                ctx.LineTo(new Point(BgMargin.Left, BgMargin.Top + graphHeight/2), false, true);
                ctx.LineTo(polyline.First(), false, true);
            }

            // Phase mode draws only the red phase line, not the fill. GetEqLines fills both lists
            // in the same loop, so the phase list is not empty here.
            if (IsShowPhase)
            {
                g.DrawGeometry(Brushes.Transparent,
                    new Pen(Brushes.Red, 1), // Main color is here:
                    PathGeometry(_pointsPhaseCur));
            }
            else
            {
                // The fill uses FillPathColor's RGB with Diaphaneity as alpha.
                g.DrawGeometry(
                    new SolidColorBrush(
                        Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)),
                    new Pen(Brushes.Transparent, 1), geometry);
            }
        }

        /// <summary>
        /// Builds an open polyline from the first point through the rest. It needs at least one
        /// point, since element 0 is read unconditionally.
        /// </summary>
        private PathGeometry PathGeometry(ArrayList pointF)
        {
            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(((EqLinePoint)pointF[0]).X, ((EqLinePoint)pointF[0]).Y);
            for (int i = 1; i < pointF.Count; i++)
            {
                LineSegment segment = new LineSegment();
                segment.Point = new Point(((EqLinePoint)pointF[i]).X, ((EqLinePoint)pointF[i]).Y);
                figure.Segments.Add(segment);
            }
            return new PathGeometry(new PathFigureCollection() { figure });
        }


        /// <summary>
        /// 指示图绘制重载方法
        /// </summary>
        /// <param name="drawingContext">指示图绘制上下文</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The base class draws first. DrawBase adds grid and marks only when marking is
            // enabled, while the curve is still drawn when it is not.
            base.OnRender(drawingContext);
            if (IsDrawMarkLineAndCtrlPoint)
            {
                DrawBase(drawingContext, true);
            }
            // Without filters or parameters nothing beyond the grid is drawn. GetEqLines,
            // UpdateCtrlPoints and GetCtrlPoints all rely on this guard.
            if (FilterParamList == null || FilterParamList.Count == 0 || PeqParam == null)
            {
                return;
            }
            // Update the graph points
            GetEqLines(drawingContext);
            // Refresh the graph , according that point data
            if (isGraph)
            {
                // GetEqLines has already pushed a clip to the plot rectangle and not popped it, so
                // the curve and control points are clipped to it. UpdateCtrlPoints must run before
                // DrawCtrlPoint because it sets the slot positions and colors.
                UpdateCtrlPoints();
                DrawCurve(drawingContext);
                DrawCtrlPoint(drawingContext);
            }
        }

        //UI显示参数，频率，增益G,Q值
        public int GdCurrentEqIndex
        {
            get { return _gdCurrentEqIndex; }
            set
            {
                // Accepts any integer without a range check. GetEqLines and dragging index
                // FilterParamList with it, so it must stay below the filter count.
                _gdCurrentEqIndex = value;
                CurrentEQIndexChanged?.Invoke(this,null);
            }
        }

        /// <summary>
        /// When false, OnRender still computes the curve points but skips merging, clipping and all
        /// drawing of curve and control points.
        /// </summary>
        public bool isGraph = true;

        /// <summary>
        /// cpxA and cpxB are reset in each GetEqLines pass and overwritten per frequency by
        /// UpdatePoints in its branch for types up to 4.
        /// </summary>
        public Complex cpxA = new Complex(0, 0);
        public Complex cpxB = new Complex(0, 0);

        private void GetEqLines(DrawingContext drawingContext)
        {
            // Sets the plotted range to 10 Hz .. 20 kHz. The buffers hold 2048 samples, so no more
            // than 2048 pixel columns are evaluated.
            int minVFreq = 10;
            //limit the max frequency to 20K
            int maxVFreq = 20000;

            int m_nGraphPoints;
            m_nGraphPoints = 2048;
            double[] m_SumModul = new double[m_nGraphPoints]; // sum of modulus
            double[] m_SumPhase = new double[m_nGraphPoints]; // sum of phases
            double[] m_Freq = new double[m_nGraphPoints]; // frequency point

            int x0 = (int)GetX(minVFreq);
            int x1 = (int)GetX(maxVFreq);
            int y0 = (int)GetY(0.0f);


            // Gives one frequency per pixel column from the 10 Hz column onward. With x0 = 50 and
            // x1 = 850, entries 0..799 are filled and 800..2047 stay 0. The tracing loop below
            // stops at the first 0. If x1 is not greater than x0, no points are produced.
            for (int i = 0; i < x1 - x0 && i < m_Freq.Length; i++)
            {
                m_Freq[i] = GetF(x0 + i);
            }

            double[] input = new double[2];
            input[0] = FilterParamList.Count;
            // Reads the selected filter, so GdCurrentEqIndex must be a valid index into
            // FilterParamList at this point.
            input[1] = (int)FilterParamList[GdCurrentEqIndex].Freq.Value / 10;
            TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].Gain.Value, LevelDecimalOffset);
            float q = TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].QValue.Value, QValueDecimalOffset);
            bool bypass = FilterParamList[GdCurrentEqIndex].ByPass.Value;
            cpxA = new Complex(0, 0);
            cpxB = new Complex(0, 0);
            // All filters add into the same two arrays, so the drawn line is the combined response
            // of every contributing filter.
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                // A filter is considered when it is not bypassed itself or when the group filter
                // at the same index is not bypassed. GroupFilterList is indexed with i here.
                if (!FilterParamList[i].ByPass.Value ||
                    (GroupFilterList != null && GroupFilterList.Count > 0 && !GroupFilterList[i].ByPass.Value))
                {
                    input[0] = i;
                    input[1] = FilterParamList[i].Freq.Value/10;

                    input[1] = TransferValueToRealValue(FilterParamList[i].Gain.Value, LevelDecimalOffset);
                    // Gain in dB is the raw integer divided by GetMultiple(LevelDecimalOffset).
                    // The division is done in float, so fractions are kept.
                    var gain = TransferValueToRealValue(FilterParamList[i].Gain.Value, LevelDecimalOffset);
                    q = TransferValueToRealValue(FilterParamList[i].QValue.Value, QValueDecimalOffset);
                    input[1] = 1.0/q;

                    // if Bypass all is applied the final diag will be flat
                    input[1] = FilterParamList[i].ByPass.Value ? 0 : 1;
                    // setup coefficients of filter i
                    if (CurveType[(int)FilterParamList[i].SubType.Value] == 0)
                    {
                        // Both branches add a filter only when it is not bypassed and
                        // _peqParam.ByPassAll.Value is true. A false ByPassAll leaves the sums at
                        // zero, which draws a flat 0 dB line. CurveType maps SubType 0..11 to a
                        // curve type; a SubType above 11 indexes past the table and throws.
                        if (FilterParamList[i].ByPass.Value == false && _peqParam.ByPassAll.Value)
                        {
                            // Curve type 0 goes to UpdateBiquad with 1/q. A Q of 2.00 is passed as
                            // 0.5.
                            UpdateBiquad(FilterParamList[i].Freq.Value/10.0, // freq
                                gain, // gain factor
                                1f/q, // bandwith
                                m_Freq, ref m_SumModul, ref m_SumPhase);
                        }
                    }
                    else
                    {
                        if (FilterParamList[i].ByPass.Value == false && _peqParam.ByPassAll.Value)
                        {
                            // Other curve types take their Q from Q_Value divided by 10000, so
                            // 7100 becomes 0.71. The type selects the coefficient case in
                            // UpdatePoints.
                            UpdatePoints(FilterParamList[i].Freq.Value/10.0, // freq
                                gain, // gain factor
                                FilterParamList[i].Q_Value.Value/10000d,
                                m_Freq, ref m_SumModul, ref m_SumPhase, CurveType[(int)FilterParamList[i].SubType.Value]);
                        }
                    }

                    // A group filter at index i adds into the same sums, so the drawn curve
                    // combines channel and group responses. Grouping follows the same CurveType
                    // table.
                    if (GroupFilterList != null && GroupFilterList.Count > 0)
                    {
                        if (CurveType[(int)GroupFilterList[i].SubType.Value] == 0)
                        {
                            // A group filter contributes only when group drawing is on, the group
                            // filter is not bypassed and GroupByPassAll is true.
                            if (IsDrawGroup && GroupFilterList.Count > 0 &&
                                GroupFilterList[i].ByPass.Value == false && GroupByPassAll.Value)
                            {
                                // Converted with the same decimal offsets as the channel filters,
                                // so group and channel values share the same scaling.
                                float mq = TransferValueToRealValue(GroupFilterList[i].QValue.Value,
                                    QValueDecimalOffset);
                                float gain2 = TransferValueToRealValue(GroupFilterList[i].Gain.Value, LevelDecimalOffset);
                                UpdateBiquad(GroupFilterList[i].Freq.Value/10.0, // freq
                                    gain2, // gain factor
                                    1f/mq, // bandwith
                                    m_Freq, ref m_SumModul, ref m_SumPhase);
                            }
                        }
                        else
                        {
                            // Same conditions as the bell branch, applied to the non-bell group
                            // curve types.
                            if (IsDrawGroup && GroupFilterList.Count > 0 &&
                                GroupFilterList[i].ByPass.Value == false && GroupByPassAll.Value)
                            {
                                // Q for UpdateBiquad-style scaling is read here, but UpdatePoints
                                // below takes the group's Q_Value/10000 instead.
                                float mq = TransferValueToRealValue(GroupFilterList[i].QValue.Value,
                                    QValueDecimalOffset);
                                float groupGain = TransferValueToRealValue(GroupFilterList[i].Gain.Value, LevelDecimalOffset);
                                UpdatePoints(GroupFilterList[i].Freq.Value/10.0, // freq
                                    groupGain, // gain factor
                                    GroupFilterList[i].Q_Value.Value/10000d,
                                    m_Freq, ref m_SumModul, ref m_SumPhase, CurveType[(int)GroupFilterList[i].SubType.Value]);
                            }
                        }
                    }
                }
            }

            // Both flags are cleared on every pass. GetCtrlPoints sets BypassAll again afterwards
            // during the same render.
            ChangeAll = false;
            BypassAll = false;
            // Points from the previous render are discarded; both lists are rebuilt from scratch.
            _pointsCur.Clear();
            _pointsPhaseCur.Clear();

            //Pre calculate the pairs of Y-axis points.
            // only place one EValue as a graph point
            var firstXAndLastYList = new List<Point>();
            EqLinePoint firstXAndLastY = new EqLinePoint();
            var firstXAndLastYList1 = new List<Point>();
            EqLinePoint firstXAndLastY1 = new EqLinePoint();
            // Reduces the samples to at most one point per pixel column. When a sample lands on
            // the previous sample's column, it replaces the last stored point only if it lies
            // further from y0 in the same direction. For example, with y0 = 200 and a previous Y
            // of 140, a new Y of 130 replaces it. Consecutive stored points never share an X,
            // which RefreshGraph's divisions by h rely on.
            for (var i = 0; i < m_SumModul.Length; i++)
            {
                // we run till the end of graph scale
                if (m_Freq[i] == 0)
                {
                    // A zero frequency marks the unused tail of the buffers, so tracing ends
                    // there.
                    break;
                }
                // Phase uses GetPhaseY, but the replace test still compares against y0, the 0 dB
                // row of the magnitude axis.
                EqLinePoint tmp = new EqLinePoint((long) (int) GetX(m_Freq[i]),
                    (long) (int) GetPhaseY(m_SumPhase[i]));
                if (tmp.X == firstXAndLastY1.X)
                {
                    if (tmp.Y < y0)
                    {
                        if (tmp.Y < firstXAndLastY1.Y)
                        {
                            // replace to put the best values
                            _pointsPhaseCur.RemoveAt(_pointsPhaseCur.Count - 1);
                            _pointsPhaseCur.Add(tmp);
                            firstXAndLastYList1.Add(new Point((int)tmp.X, (int)tmp.Y));
                        }
                    }
                    else
                    {
                        if (tmp.Y > firstXAndLastY1.Y)
                        {
                            // replace to put the best value
                            _pointsPhaseCur.RemoveAt(_pointsPhaseCur.Count - 1);
                            _pointsPhaseCur.Add(tmp);
                            firstXAndLastYList1.Add(new Point((int)tmp.X, (int)tmp.Y));
                        }
                    }
                }
                else
                {
                    _pointsPhaseCur.Add(tmp);
                    firstXAndLastYList1.Add(new Point((int) tmp.X, (int) tmp.Y));
                }
                // The tracker becomes the latest sample even when that sample was not stored, so
                // the next same-column test compares against it rather than against the kept
                // point.
                firstXAndLastY1 = tmp;

                EqLinePoint tmp1 = new EqLinePoint((long) (int) GetX(m_Freq[i]),
                    (long) (int) GetY(m_SumModul[i]));
                if (tmp1.X == firstXAndLastY.X)
                {
                    if (tmp1.Y < y0)
                    {
                        if (tmp1.Y < firstXAndLastY.Y)
                        {
                            // replace to put the best values
                            _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(tmp1);

                            firstXAndLastYList.Add(new Point((int)tmp1.X, (int)tmp1.Y));
                        }
                    }
                    else
                    {
                        if (tmp1.Y > firstXAndLastY.Y)
                        {
                            // replace to put the best value
                            _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(tmp1);
                            firstXAndLastYList.Add(new Point((int)tmp1.X, (int)tmp1.Y));
                        }
                    }
                }
                else
                {
                    _pointsCur.Add(tmp1);
                    firstXAndLastYList.Add(new Point((int)tmp1.X, (int)tmp1.Y));
                }
                // Same tracking rule as for phase: the comparison basis is always the previous
                // sample.
                firstXAndLastY = tmp1;
            }
            if (isGraph)
            {
                // Offsets are merged before drawing. The clip pushed next is not popped here, so
                // it stays active for the rest of OnRender.
                MergeEqLines();
                Geometry clipping = new RectangleGeometry(new Rect(BgMargin.Left, BgMargin.Top,
                    ActualWidth - BgMargin.Left - BgMargin.Right, ActualHeight - BgMargin.Top - BgMargin.Bottom));
                drawingContext.PushClip(clipping);
                if (!IsShowPhase)
                {
                    // Phase mode skips the spline line, and DrawCurve draws the phase line
                    // instead.
                    RefreshGraph(drawingContext);
                }
            }
        }



        /// <summary>
        /// Computes coefficients for one filter of type ftype, then adds its magnitude and phase at
        /// each frequency in ax into ay and py. Coefficients are held in class fields such as
        /// a0..b2, omega_c and gain_lin, so a case that does not set some of them leaves earlier
        /// values in place. Types 2 and 4 are evaluated through Filters2.iirfreqz; types above 4
        /// are evaluated directly on the unit circle.
        /// </summary>
        protected void UpdatePoints(double fc, double gain, double Q,
            double[] ax, ref double[] ay, ref double[] py, int ftype)
        {
            int i;
            double omega;
            double mag_db;
            float phi = 0;

            // calculate coefficients

            double A = Math.Pow(10.0, (gain/40.0));
            // Normalised centre frequency in radians per sample. If fs were 48000, fc = 1000 Hz
            // would give about 0.1309.
            omega_c = TWO_PI*fc/fs;
            Complex cwc = new Complex(0, 0);
            long ia;
            double[,] m_parambiquad = new double[6, 6];

            // Cases 2 and 4 use a fixed shelf Q of 0.71 through omg_c, not the Q argument.
            double shelfQ = 0.71;
            double mul = Math.Sqrt(Math.Pow(10.0, gain*0.05));
            double f_omega = 2*Math.PI*fc/fs;
            double omg_c = Math.Sin(f_omega)/(2*shelfQ);

            double d1;
            double cs_omega;

            switch (ftype)
            {
                // First-order section: a2 and b2 are 0. gain_lin is fixed at 10^0.3 (about 1.995)
                // and does not depend on the gain argument.
                case 1:
                    gain_lin = (float) (Math.Pow(10.0, 30.0/100.0));
                    sin_omega_c = Math.Sin(omega_c);
                    cos_omega_c = Math.Cos(omega_c);
                    denom = sin_omega_c + cos_omega_c + 1.0;
                    a0 = 1.0;
                    a1 = (sin_omega_c - cos_omega_c - 1.0)/denom;
                    b0 = ((gain_lin*sin_omega_c) + cos_omega_c + 1.0)/denom;
                    b1 = ((gain_lin*sin_omega_c) - cos_omega_c - 1.0)/denom;
                    a2 = 0.0;
                    b2 = 0.0;
                    break;

                // The gain becomes 10^(gain/40), about 1.413 for 6 dB, and d1 is its square root.
                // Row 0 of m_parambiquad holds six coefficients: the first three go to AA and the
                // last three to BB below.
                case 2:
                    gain = Math.Pow(10.0, gain*0.5/20.0);

                    cs_omega = Math.Cos(f_omega);
                    d1 = Math.Sqrt(gain);

                    m_parambiquad[0, 0] = gain*(gain + 1.0 - ((gain - 1.0)*cs_omega) + (2.0*d1*omg_c));
                    m_parambiquad[0, 1] = 2.0*gain*(gain - 1.0 - ((gain + 1.0)*cs_omega));
                    m_parambiquad[0, 2] = gain*(gain + 1.0 - ((gain - 1.0)*cs_omega) - (2.0*d1*omg_c));
                    m_parambiquad[0, 3] = (gain + 1.0) + ((gain - 1.0)*cs_omega) + (2.0*d1*omg_c);
                    m_parambiquad[0, 4] = -2.0*((gain - 1.0) + ((gain + 1.0)*cs_omega));
                    m_parambiquad[0, 5] = (gain + 1.0) + ((gain - 1.0)*cs_omega) - (2.0*d1*omg_c);
                    break;

                // Same first-order form as case 1, with the fixed gain_lin applied to the cosine
                // terms instead of the sine terms.
                case 3:
                    gain_lin = (float) (Math.Pow(10.0, 30.0/100.0));
                    sin_omega_c = Math.Sin(omega_c);
                    cos_omega_c = Math.Cos(omega_c);
                    denom = sin_omega_c + cos_omega_c + 1.0;
                    a0 = 1.0;
                    a1 = (sin_omega_c - cos_omega_c - 1.0)/denom;
                    b0 = (sin_omega_c + (gain_lin*cos_omega_c) + gain_lin)/denom;
                    b1 = (sin_omega_c - (gain_lin*cos_omega_c) - gain_lin)/denom;
                    a2 = 0.0;
                    b2 = 0.0;
                    break;

                // Same layout as case 2, with the signs of the cosine terms swapped.
                case 4:
                    gain = Math.Pow(10.0, gain*0.5/20.0);

                    cs_omega = Math.Cos(f_omega);
                    d1 = Math.Sqrt(gain);

                    m_parambiquad[0, 0] = gain*(gain + 1.0 + ((gain - 1.0)*cs_omega) + 2.0*d1*omg_c);
                    m_parambiquad[0, 1] = -2.0*gain*((gain - 1.0) + ((gain + 1.0)*cs_omega));
                    m_parambiquad[0, 2] = gain*(gain + 1.0 + ((gain - 1.0)*cs_omega) - 2.0*d1*omg_c);
                    m_parambiquad[0, 3] = (gain + 1.0) - ((gain - 1.0)*cs_omega) + 2.0*d1*omg_c;
                    m_parambiquad[0, 4] = 2.0*((gain - 1.0) - ((gain + 1.0)*cs_omega));
                    m_parambiquad[0, 5] = (gain + 1.0) - ((gain - 1.0)*cs_omega) - 2.0*d1*omg_c;
                    break;

                // First-order all-pass. With numerator K1 + z^-1 over 1 + K1·z^-1 and a real K1,
                // the magnitude is 1 at every frequency, so only phase changes.
                case 5:
                {
                    double K1 = (Math.Tan(Math.PI*fc/fs) - 1.0)/(Math.Tan(Math.PI*fc/fs) + 1.0);

                    b0 = K1;
                    b1 = 1.0;
                    b2 = 0.0;
                    a0 = 1.0;
                    a1 = K1;
                    a2 = 0.0;
                    break;
                }

                // Second-order all-pass: the numerator is the denominator reversed, so the
                // magnitude is 1 (0 dB) everywhere and only phase is added. CurveType maps type
                // byte 11 here.
                case 6:
                {
                    double omg_c1 = Math.Sin(omega_c)/(2.0*Q);
                    double cs_omega1 = Math.Cos(omega_c);
                    b0 = (1.0 - omg_c1);
                    b1 = (-2.0*cs_omega1);
                    b2 = (1.0 + omg_c1);
                    a0 = (1.0 + omg_c1);
                    a1 = (-2.0*cs_omega1);
                    a2 = (1.0 - omg_c1);

                    break;
                }
                // The gain argument is overridden with 0, so second_odr_mul is 1 and the result
                // does not depend on the requested gain.
                case 7:
                {
                    double cs_omega2 = Math.Cos(omega_c);
                    double omg_c1 = Math.Sin(omega_c)/(2.0*Q);
                    gain = 0.0;
                    double second_odr_mul = Math.Pow(10.0, gain*0.05);
                    b0 = second_odr_mul*omg_c1;
                    b1 = 0.0;
                    b2 = -second_odr_mul*omg_c1;
                    a0 = 1.0 + omg_c1;
                    a1 = -2.0*cs_omega2;
                    a2 = 1.0 - omg_c1;
                    break;
                }
                // Q is forced to 0.71, ignoring the argument. The numerator coefficients sum to 0,
                // so the response is zero at 0 Hz and rises toward higher frequencies.
                case 8:
                {
                    Q = 0.71;
                    double omg_c1 = Math.Sin(omega_c)/(2.0*Q);
                    b0 = (1.0 + Math.Cos(omega_c))/2.0;
                    b1 = -(1.0 + Math.Cos(omega_c));
                    b2 = (1.0 + Math.Cos(omega_c))/2.0;
                    a0 = 1.0 + omg_c1;
                    a1 = -2.0*Math.Cos(omega_c);
                    a2 = 1.0 - omg_c1;
                    break;
                }

                // Q is forced to 0.71. At 0 Hz the numerator and denominator both sum to 2(1 − cos
                // ω), which gives 0 dB. At the Nyquist frequency the numerator sums to 0.
                case 9:
                {
                    Q = 0.71;
                    double omg_c1 = Math.Sin(omega_c)/(2.0*Q);
                    b0 = (1.0 - Math.Cos(omega_c))/2.0;
                    b1 = 1.0 - Math.Cos(omega_c);
                    b2 = (1.0 - Math.Cos(omega_c))/2.0;
                    a0 = 1.0 + omg_c1;
                    a1 = -2.0*Math.Cos(omega_c);
                    a2 = 1.0 - omg_c1;
                    break;
                }
                // d2 = 10^(gain/40), so 6 dB gives about 1.413. This case uses the Q argument
                // passed by GetEqLines (Q_Value/10000).
                case 10:
                {
                    double b = omega_c;


                    double omg_c2 = Math.Sin(b)/(2.0*Q);

                    double d2 = Math.Sqrt(Math.Pow(10.0, gain/20.0));
                    b0 = d2*((d2 + 1.0 - ((d2 - 1.0)*Math.Cos(b))) + (2.0*Math.Sqrt(d2)*omg_c2));
                    b1 = 2.0*d2*((d2 - 1.0) - ((d2 + 1.0)*Math.Cos(b)));
                    b2 = d2*((d2 + 1.0 - ((d2 - 1.0)*Math.Cos(b))) - (2.0*Math.Sqrt(d2)*omg_c2));
                    a0 = (d2 + 1.0) + ((d2 - 1.0)*Math.Cos(b)) + (2.0*Math.Sqrt(d2)*omg_c2);
                    a1 = -2.0*((d2 - 1.0) + ((d2 + 1.0)*Math.Cos(b)));
                    a2 = (d2 + 1.0) + ((d2 - 1.0)*Math.Cos(b)) - (2.0*Math.Sqrt(d2)*omg_c2);
                    break;
                }
                // Same form as case 10 with the cosine signs swapped. It also uses the Q argument.
                case 11:
                {
                    double omg_c3 = Math.Sin(omega_c)/(2.0*Q);

                    double d2 = Math.Sqrt(Math.Pow(10.0, gain/20.0));
                    b0 = d2*((d2 + 1.0 + ((d2 - 1.0)*Math.Cos(omega_c))) + (2.0*Math.Sqrt(d2)*omg_c3));
                    b1 = -2.0*d2*((d2 - 1.0) + ((d2 + 1.0)*Math.Cos(omega_c)));
                    b2 = d2*((d2 + 1.0 + ((d2 - 1.0)*Math.Cos(omega_c))) - (2.0*Math.Sqrt(d2)*omg_c3));
                    a0 = (d2 + 1.0) - ((d2 - 1.0)*Math.Cos(omega_c)) + (2.0*Math.Sqrt(d2)*omg_c3);
                    a1 = 2.0*((d2 - 1.0) - ((d2 + 1.0)*Math.Cos(omega_c)));
                    a2 = (d2 + 1.0) - ((d2 - 1.0)*Math.Cos(omega_c)) - (2.0*Math.Sqrt(d2)*omg_c3);
                    break;
                }

                // Uses the same coefficients as case 1 for any type without its own case.
                default:
                    gain_lin = (float) (Math.Pow(10.0, 30.0/100.0));
                    sin_omega_c = Math.Sin(omega_c);
                    cos_omega_c = Math.Cos(omega_c);
                    denom = sin_omega_c + cos_omega_c + 1.0;
                    a0 = 1.0;
                    a1 = (sin_omega_c - cos_omega_c - 1.0)/denom;
                    b0 = ((gain_lin*sin_omega_c) + cos_omega_c + 1.0)/denom;
                    b1 = ((gain_lin*sin_omega_c) - cos_omega_c - 1.0)/denom;
                    a2 = 0.0;
                    b2 = 0.0;
                    break;
            }
            // to get the maginitud for each freq do :  h(w) = N(w)/D(w)
            //方式1: 【结果跳不正常回调频率敏感(20-20kHz)】
            if (ftype == 2 || ftype == 4)
            {
                // Types 2 and 4 pass numerator AA, denominator BB, the point count and
                // cos(2π·f/fs) for each frequency to Filters2.iirfreqz together with ay.
                int m = ax.Length;
                double[] BB = new double[3];
                double[] AA = new double[3];
                double[] fax = new double[m];
                double[] ay2 = new double[m];
                double ftl = Math.Log10(fs/2.0);
                double aftl = Math.Log10(10);
                double afi = 1.0/(double) m;
                for (int i3 = 0; i3 < m; i3++)
                {
                    fax[i3] = (Math.Cos((2*Math.PI*ax[i3])/fs));
                }
                AA[0] = m_parambiquad[0, 0];
                AA[1] = m_parambiquad[0, 1];
                AA[2] = m_parambiquad[0, 2];

                BB[0] = m_parambiquad[0, 3];
                BB[1] = m_parambiquad[0, 4];
                BB[2] = m_parambiquad[0, 5];

                //滤波计算
                Filters2.iirfreqz(AA, BB, m, fax, ay);
                // Returns before the direct evaluation, so these types add nothing to the phase
                // array py.
                return;
            }
            //方式2: 【复数进行d运算-效果未知】
            for (ia = 0; ia < ax.Length; ia++)
            {
                // Evaluates H = (b0 + b1·e^-jω + b2·e^-2jω)/(a0 + a1·e^-jω + a2·e^-2jω) with ω =
                // 2π·f/fs. For the all-pass cases, |H| = 1 and 0 dB is added.
                if (ftype > 4)
                {
                    int z = ax.Length;
                    int bb;
                    omega = TWO_PI/fs;
                    double sumReal2,
                        sumImage2,
                        paramReal,
                        paramImage,
                        cosine,
                        sine,
                        quotientReal,
                        quotientImage;
                    double[] BB = new double[3];
                    double[] AA = new double[3];
                    double sum2;
                    BB[0] = b0;
                    BB[1] = b1;
                    BB[2] = b2;
                    AA[0] = a0;
                    AA[1] = a1;
                    AA[2] = a2;
                    sum2 = ax[ia]*omega;
                    sumReal2 = BB[(long) 0];
                    sumImage2 = 0;
                    paramReal = AA[(long) 0];
                    paramImage = 0;
                    for (bb = 1; bb < 3; bb++)
                    {
                        cosine = (double) Math.Cos(-bb*sum2);
                        sine = (double) Math.Sin(-bb*sum2);
                        sumReal2 += BB[bb]*cosine;
                        sumImage2 += BB[bb]*sine;
                        paramReal += AA[bb]*cosine;
                        paramImage += AA[bb]*sine;
                    }

                    // Complex division computed as numerator times the conjugate of the
                    // denominator, over the squared denominator magnitude.
                    quotientReal = (sumReal2*paramReal + sumImage2*paramImage)/(paramReal*paramReal + paramImage*paramImage);
                    quotientImage = (sumImage2*paramReal - sumReal2*paramImage)/(paramReal*paramReal + paramImage*paramImage);
                    // Zero frequencies in the unused tail give a zero numerator for some types and
                    // a log of 0. The tracing loop in GetEqLines never reads those entries.
                    ay[ia] += 20.0*Math.Log10(Math.Sqrt(quotientReal*quotientReal + quotientImage*quotientImage));
                    py[ia] += Math.Atan2(quotientImage, quotientReal)*180/Math.PI;
                }
                else
                {
                    // Branch for types up to 4 other than 2 and 4. The frequency is truncated to
                    // whole hertz, and e^-jφ and e^-j2φ are stored in the shared cpxA and cpxB.
                    i = (int) ax[ia];
                    phi = (float) (TWO_PI*((int) i)/fs);
                    real1 = Math.Cos(phi);
                    imag1 = -Math.Sin(phi);
                    cpxA.Real = real1;
                    cpxA.Imaginary = imag1;
                    real2 = Math.Cos(2.0*phi);
                    imag2 = -Math.Sin(2.0*phi);
                    cpxB.Real = real2;
                    cpxB.Imaginary = imag2;
                    Complex pb0 = new Complex(b0, 0);
                    Complex pb1 = new Complex(b1, 0);
                    Complex pb2 = new Complex(b2, 0);
                    pb0.Real = b0;
                    pb1.Real = b1;
                    pb2.Real = b2;
                    Complex pa0 = new Complex(a0, 0);
                    Complex pa1 = new Complex(a1, 0);
                    Complex pa2 = new Complex(a2, 0);
                    pa0.Real = a0;
                    pa1.Real = a1;
                    pa2.Real = a2;
                    Complex complex1 = new Complex(0, 0);
                    Complex complex2 = new Complex(0, 0);
                    Complex sec = pb0 + (pb1*cpxA) + (pb2*cpxB);
                    complex2 = (pa0 + (pa1*cpxA) + (pa2*cpxB));
                    Complex craft2 = new Complex(0, 0);
                    craft2 = sec/complex2;
                    // Adds GetModul() minus 1, times gain, rather than a logarithm. A value of 1.5
                    // with a gain of 6 adds 3.
                    mag_db = ((craft2.GetModul() - 1.0)*gain);
                    ay[ia] += mag_db;
                    py[ia] += Math.Atan2(craft2.Imaginary, craft2.Real)*180/Math.PI;
                }
            }
        }

        /// <summary>
        /// 更新控制点
        /// </summary>
        protected void UpdateCtrlPoints()
        {
            // Positions the three slots of filter i. The main point takes EqColorList[i], and both
            // side points take SubColor at full opacity. 0 is passed for the main slot, and -1 and
            // 1 for the left and right slots.
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                Filter tmpFilter = FilterParamList[i];

                Point[] points = GetCtrlPoints(tmpFilter, i);

                //基于 样式-单位-中心点
                EqCircularPointList[i*3].SetMainCtrlPoint((int) CtrlPointRadius, EqColorList[i], i, 0, points[0]);
                EqCircularPointList[i*3 + 1].SetSubCtrlPoint(SidePointRadius,
                    Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, -1, points[1]);
                EqCircularPointList[i*3 + 2].SetSubCtrlPoint(SidePointRadius,
                    Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, 1, points[2]);

                // GroupPointList is indexed with the same i*3 layout, so a non-empty group list
                // must be at least as long as FilterParamList.
                if (IsDrawGroup && _GroupFilterList != null && _GroupFilterList.Count > 0)
                {
                    Filter gfilter = _GroupFilterList[i];
                    Point[] gpoints = GetCtrlPoints(gfilter, i);
                    GroupPointList[i*3].SetMainCtrlPoint((int) CtrlPointRadius, EqColorList[i], i, 0, gpoints[0]);
                    GroupPointList[i*3 + 1].SetSubCtrlPoint(SidePointRadius,
                        Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, -1, gpoints[1]);
                    GroupPointList[i*3 + 2].SetSubCtrlPoint(SidePointRadius,
                        Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, 1, gpoints[2]);
                }
            }
        }


        /// <summary>
        /// 控制点绘制方法
        /// </summary>
        /// <param name="g">Diagram 绘制上下文</param>
        protected void DrawCtrlPoint(DrawingContext g)
        {
            // Draws only slots whose Ismidnumber is 0, and reads slots i+1 and i+2 as their side
            // points, following the three-slot layout.
            if (EqCircularPointList != null)
            {
                for (var i = 0; i < EqCircularPointList.Length; i++)
                {
                    EqCircularPointS tempEq = EqCircularPointList[i];
                    if (tempEq.Ismidnumber == 0)
                    {
                        Pen myPen = new Pen(Brushes.White, 1);
                        // Side points and the line joining their centres appear only for
                        // CurrentMidEq while IsShowSubCtrlPoint is set.
                        if (tempEq == CurrentMidEq && IsShowSubCtrlPoint)
                        {
                            int radius = EqCircularPointList[i + 1].Diameter/2;
                            g.DrawLine(myPen,
                                new Point(EqCircularPointList[i + 1].Location.X + radius,
                                    EqCircularPointList[i + 1].Location.Y + radius),
                                new Point(EqCircularPointList[i + 2].Location.X + radius,
                                    EqCircularPointList[i + 2].Location.Y + radius));
                            DrawEQCircularPoint(g, EqCircularPointList[i + 1], false, null, true);
                            DrawEQCircularPoint(g, EqCircularPointList[i + 2], false, null, true);
                        }

                        // Labels are 1-based: slot 3 belongs to filter 1 and is labelled "2".
                        DrawEQCircularPoint(g, tempEq, true, (i/3 + 1).ToString(), tempEq == CurrentMidEq);
                    }
                }
            }
        }

        /// <summary>
        /// 得到控制点XY轴振幅集合
        /// </summary>
        /// <param name="filterParam">滤波器类型(Filter)参数</param>
        /// <param name="index">索引</param>
        /// <returns></returns>
        private Point[] GetCtrlPoints(Filter filterParam, int index)
        {
            // The base point lies on the 0 dB row at the 20 Hz column. Bypassed side points are
            // dropped to its Y.
            var basePoint = new Point((int) GetX(20), (int) GetY(0));
            var tmpRect = GridValueRect;
            var points = new Point[3];
            // Integer division of tenths: 12345 becomes 1234 Hz.
            var vFreq = (int) filterParam.Freq.Value/10;
            float tmpfQ = TransferValueToRealValue(filterParam.QValue.Value, QValueDecimalOffset);

            points[0] = new Point((int) GetX(vFreq),
                (int) GetY(TransferValueToRealValue(filterParam.Gain.Value, LevelDecimalOffset)));
            double oneLineHeight = basePoint.Y;
            double variance = (basePoint.Y - points[0].Y)/2;
            // Side points sit Q·10 + 20 pixels left and right of the main point, so Q 1.5 places
            // them 35 px away and a wider Q spreads them further.
            points[1] = new Point(points[0].X - (int) (tmpfQ*10) - 20, points[0].Y);
            points[2] = new Point(points[0].X + (int) (tmpfQ*10) + 20, points[0].Y);
            // Converts the centre to a top-left location by subtracting the radius. The side
            // points do the same with SidePointRadius below.
            points[0] = new Point(points[0].X - CtrlPointRadius, points[0].Y - CtrlPointRadius);
            // Throws if ParamByPassAll is null. OnRender's guard on PeqParam keeps that from
            // happening during rendering.
            BypassAll = ParamByPassAll.Value;
            // A bypassed filter keeps its main point at its gain but drops both side points to the
            // 0 dB row.
            if (filterParam.ByPass.Value)
            {
                points[1] = new Point(points[1].X - (SidePointRadius), (int) basePoint.Y - SidePointRadius);
                points[2] = new Point(points[2].X - (SidePointRadius), (int) basePoint.Y - SidePointRadius);
            }
            else
            {
                points[1] = new Point(points[1].X - (SidePointRadius), points[1].Y - (SidePointRadius));
                points[2] = new Point(points[2].X - (SidePointRadius), points[2].Y - (SidePointRadius));
            }
            return points;
        }

        /// <summary>
        /// PEQ参数(是否ByPass,Q值,Gain值,均衡分频值,均衡个数,类型个数(BellType = 0,Low_Shelf=1,High_Shelf=2,LPF=3,HPF=4))进程类
        /// </summary>
        /// <param name="transfer">PEQ参数集合</param>
        /// <param name="decimalOffset">进程类</param>
        protected float TransferValueToRealValue(int transfer, int decimalOffset)
        {
            // Converts a stored integer to a real value by dividing by GetMultiple(decimalOffset).
            // Float division keeps the fraction.
            float tmpMultiple = GetMultiple(decimalOffset);
                return transfer / tmpMultiple;
        }

        /// <summary>
        /// 合并线方法
        /// </summary>
        private void MergeEqLines()
        {
            // Shifts the magnitude curve in place. Each curve point from the first one whose X
            // equals LinePoints[0].X gains LinePoints[k].Y − y0. If no X matches, the shift starts
            // at point 0.
            if (LinePoints == null || LinePoints.Length == 0)
            {
                return;
            }
            int y0 = (int) GetY(0);
            int firstEqLine = 0;
            for (int i = 0; i < _pointsCur.Count; i++)
            {
                if (LinePoints[0].X == ((EqLinePoint) _pointsCur[i]).X)
                {
                    firstEqLine = i;
                    break;
                }
            }
            // The loop bound is capped by LinePoints.Length, not by start + length. With 300
            // LinePoints, 800 curve points and a match at 10, points 10..299 are shifted using
            // LinePoints 0..289.
            int count = _pointsCur.Count;
            if (_pointsCur.Count > LinePoints.Length)
            {
                count = LinePoints.Length;
            }
            for (int i = firstEqLine; i < count; i++)
            {
                ((EqLinePoint) _pointsCur[i]).Y = (long)(((EqLinePoint) _pointsCur[i]).Y + LinePoints[i - firstEqLine].Y - y0);
            }
        }

        /// <summary>
        /// Draws _pointsCur as a natural cubic spline through the points. Interior second
        /// derivatives come from SolveTridiag; b[0] and b[numPts−1] stay 0. Each interval is
        /// sampled at _precision steps. With one step, v2 is 0 and cy reduces to the next point's
        /// Y, so the result is straight segments.
        /// </summary>
        private void RefreshGraph(DrawingContext g)
        {
            Pen pen = new Pen(ConncteLineColor, ConncteLineWidth);
            Pen pen1 = new Pen(ConncteLineColor, ConncteLineWidth);
            Pen pen2 = new Pen(ConncteLineColor, ConncteLineWidth);
            Pen tmpPen = null;
            Pen pen4 = pen1;


            int numPts = _pointsCur.Count;
            float[] lastYs = new float[numPts];
            float[] lastXs = new float[numPts];
            float cx, cy;
            float oldX = 0;
            float oldY = 0;
            int numSsteps = _precision;
            if (numPts > 0)
            {
                // copy over the points
                for (int i = 0; i < numPts; i++)
                {
                    EqLinePoint mlPoint = (EqLinePoint) _pointsCur[i];
                    lastXs[i] = mlPoint.X;
                    lastYs[i] = mlPoint.Y;
                }
                // A single point leaves nothing to draw. With two points there is no interior
                // derivative, and the line is straight.
                if (numPts > 1)
                {
                    var b = new float[numPts];
                    float v1, v2;
                    var h = new float[numPts];
                    for (int j = 1; j <= numPts - 1; j++)
                    {
                        h[j] = lastXs[j] - lastXs[j - 1];
                    }
                    if (numPts > 2)
                    {
                        float[] sub = new float[numPts - 1];
                        float[] diag = new float[numPts - 1];
                        float[] sup = new float[numPts - 1];
                        for (int j = 1; j <= numPts - 2; j++)
                        {
                            // Standard spline system: the diagonal is (h[j]+h[j+1])/3,
                            // off-diagonals are h/6, and the right side is the difference of
                            // adjacent slopes. Index 0 is left unused.
                            diag[j] = (h[j] + h[j + 1])/3.0F;
                            sup[j] = h[j + 1]/6.0F;
                            sub[j] = h[j]/6.0F;
                            b[j] = (lastYs[j + 1] - lastYs[j])/h[j + 1] - (lastYs[j] - lastYs[j - 1])/h[j];
                        }
                        SolveTridiag(sub, diag, sup, ref b, numPts - 2);
                    }
                    oldX = lastXs[0];
                    oldY = lastYs[0];

                    try
                    {
                        // A zero-length line at the first point. Drawing errors here and below are
                        // written to the console and do not stop the render.
                        g.DrawLine(pen4, new Point(oldX, oldY), new Point(oldX, oldY));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine
                            (e.Message + " x1={0} y1={1} x2={0} y2={1}", oldX, oldY);
                    }
                    for (int j = 1; j <= numPts - 1; j++)
                    {
                        for (int step = 1; step <= numSsteps; step++)
                        {
                            // the basic cubic polynomial calculation
                            v1 = h[j]*step/numSsteps;
                            v2 = h[j] - v1;
                            cy = ((-b[j - 1]/6.0F*(v2 + h[j])*v1 + lastYs[j - 1])*v2 + (-b[j]/6.0F*(v1 + h[j])*v2 + lastYs[j])*v1)/h[j];
                            cx = lastXs[j - 1] + v1;
                            // Alternates between pen1 and pen2, which share the same color and
                            // width, so the alternation does not change how the line looks.
                            if (tmpPen == null || tmpPen == pen2)
                            {
                                pen4 = pen1;
                            }
                            else
                            {
                                pen4 = pen2;
                            }
                            tmpPen = pen4;
                            try
                            {
                                g.DrawLine(pen4, new Point(oldX, oldY), new Point(cx, cy));
                            }
                            catch(Exception e)
                            {
                                Console.WriteLine
                                (e.Message + " x1={0} y1={1} x2={2} y2={3}", oldX, oldY, cx, cy);
                            }
                            oldX = cx;
                            oldY = cy;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Solves the tridiagonal system in place over indices 1..n. sub and diag are overwritten,
        /// and the solution replaces b. With n = 1 the forward loop is skipped and b[1] becomes
        /// b[1]/diag[1].
        /// </summary>
        private void SolveTridiag(float[] sub, float[] diag, float[] sup, ref float[] b, int n)
        {
            int i;
            for (i = 2; i <= n; i++)
            {
                sub[i] = sub[i]/diag[i - 1];
                diag[i] = diag[i] - (sub[i]*sup[i - 1]);
                b[i] = b[i] - sub[i]*b[i - 1];
            }
            b[n] = (b[n]/diag[n]);
            for (i = n - 1; i >= 1; i--)
            {
                b[i] = (b[i] - (sup[i]*b[i + 1]))/diag[i];
            }
        }

        /// <summary>
        /// 绘制均衡(EQ)控制点,
        /// </summary>
        private void DrawEQCircularPoint(DrawingContext g, EqCircularPointS con, bool isDrawText, string text, bool isCur)
        {
            // Nothing is drawn when marking is disabled, even if the caller passed a label.
            if (IsDrawMarkLineAndCtrlPoint == false)
            {
                return;
            }
            // Without text mode, every point is an outline circle with no label or fill, whether
            // it is a main or a side point.
            if (!IsDrawText)
            {
                g.DrawEllipse(Brushes.Transparent,
                    new Pen(new SolidColorBrush(con.MainCtrlColor), ConncteLineWidth),
                    new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter,
                    con.Diameter);
                return;
            }

            // The ellipse is centred at Location plus Diameter, with Diameter as its radius.
            g.DrawEllipse(Brushes.Transparent,
                new Pen(new SolidColorBrush(con.MainCtrlColor), ConncteLineWidth),
                new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);

            // A main point needs non-null text here, since text.Length is read. A one-character
            // label is shifted right by half its measured width plus 2; longer labels start 2 px
            // in.
            if (isDrawText)
            {
                g.DrawText(SetText(text, 10, MarkForeColor),
                    new Point(text.Length < 2 ? con.Location.X + MeasureTextWidth(text) / 2.0 + 2 : con.Location.X + 2, con.Location.Y + 1));
            }
            else
            {
                // Side points are filled and outlined with SubColor.
                g.DrawEllipse(SubColor, new Pen(SubColor, ConncteLineWidth),
                    new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
            }
        }


        /// <summary>
        /// 是否绘制附件控制点
        /// </summary>
        public bool IsShowSubCtrlPoint
        {
            get { return _IsShowSubCtrlPoint; }
            // Every assignment redraws, even when the value does not change.
            set
            {
                _IsShowSubCtrlPoint = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 上下2点灰色控制点集合
        /// </summary>
        public SolidColorBrush SubColor
        {
            get { return subColor; }
            // Changing the brush redraws. UpdateCtrlPoints copies its RGB at full opacity into the
            // side points on the next render.
            set
            {
                subColor = value;
                InvalidateVisual();
            }
        }

        //上下2点灰色控制点集合
        private SolidColorBrush subColor = Brushes.Orange;


        /// <summary>
        /// 是否绘制(控制点)文字
        /// </summary>
        public bool IsDrawText
        {
            get { return _isDrawText; }
            // Switches every control point between labelled circles and plain outlines on the next
            // render.
            set
            {
                _isDrawText = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// 是否绘制Group曲线集合
        /// </summary>
        public bool IsDrawGroup
        {
            get { return _isDrawGroup; }
            // Controls whether group filters add to the curve and whether group points are
            // positioned. Each assignment redraws.
            set
            {
                _isDrawGroup = value;
                InvalidateVisual();
            }
        }

    }

}
