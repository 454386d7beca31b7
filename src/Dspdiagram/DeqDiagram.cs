/*
 * Draws an interactive equalizer diagram for the filters of an Equalizer_D. Setting DeqParam
 * unsubscribes from the old filters and copies the new ones into FilterParamList. It also
 * allocates three control-point slots per filter and subscribes to six properties of each, so any
 * parameter change redraws the control. Each OnRender builds a per-pixel frequency grid, adds each
 * filter's response in dB, turns it into pixel points in listSegment, fills every curve, then
 * places and draws the control points. Dragging a main point writes frequency and level back into
 * DeqParam, and the resulting change events trigger the next render.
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
    /// DeqDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class DeqDiagram
    {
        /// <summary>
        /// Three entries per filter: slot i*3 is the main point of filter i, and slots i*3+1 and
        /// i*3+2 are its left and right side points. InitEqCircularPointList rebuilds the array
        /// whenever DeqParam changes.
        /// </summary>
        protected EqCircularPointS[] EqCircularPointList;//控制点
        private Equalizer_D deqParam = null;
        /// <summary>
        /// GetEqLines has the symmetric curve computed at this frequency, and MoveToTrueFre then
        /// slides it sideways to the filter's real frequency.
        /// </summary>
        private int referenceFre = 200;//移动参考频率
        /// <summary>
        /// Index into FilterParamList of the selected filter. It is not range-checked, so it must
        /// stay below the filter count or the list lookups during rendering fail.
        /// </summary>
        private int _GdCurrentEqIndex = 0;
        /// <summary>
        /// Raised by the GdCurrentEqIndex setter on every assignment, even when the index stays the
        /// same.
        /// </summary>
        public EventHandler CurrentEQIndexChanged;//选中的EQIndex改变
        protected EqCircularPointS MouseEq;
        private bool _IsShowSubCtrlPoint;
        protected EqCircularPointS CurrentMidEq;
        /// <summary>
        /// One ArrayList of EqLinePoint per filter, in FilterParamList order. It is cleared and
        /// refilled on each curve pass, and DrawRegion reads it by filter index.
        /// </summary>
        private List<ArrayList> listSegment=new List<ArrayList>();
        /// <summary>
        /// Holds the same DEQFilter objects as DeqParam.dEQFilter, so values read through this list
        /// are the live parameter values.
        /// </summary>
        public List<DEQFilter> FilterParamList = new List<DEQFilter>();
        private List<DEQFilter> _GroupFilterList = new List<DEQFilter>();
        public NotifyValue<bool> ParamByPassAll;//全局控制是否运行
        /// <summary>
        /// Decimal offset passed to TransferValueToRealValue when a stored Max_Effect level is
        /// converted to a real level; it starts at 0.
        /// </summary>
        protected int LevelDecimalOffset;
        /// <summary>
        /// Indexed by filter index while drawing, so it needs one colour per filter; the
        /// constructor supplies three.
        /// </summary>
        public List<Color> EqColorList = new List<Color>();
        private bool _isDrawText = true;//是否显示控制点文本
        /// <summary>
        /// Brush for the filled side points. UpdateCtrlPoints copies its RGB with full alpha into
        /// the side-point colours.
        /// </summary>
        private SolidColorBrush subColor = Brushes.Orange;
        /// <summary>
        /// When true, UpdataPointsCur passes each finished curve through MergeEqLines so it is
        /// offset by LinePoints.
        /// </summary>
        public bool isGraph = true;
        private List<SolidColorBrush> CtrlPointColor = new List<SolidColorBrush>();//控制点颜色
        /// <summary>
        /// Decimal offset used when converting the stored QValue to a real Q.
        /// </summary>
        protected int QValueDecimalOffset = 2;
        /// <summary>
        /// Radius given to side points; GetCtrlPoints also subtracts it to turn side-point centres
        /// into top-left corners.
        /// </summary>
        protected int SidePointRadius = 4;//边控制点半径

        /// <summary>
        /// Passed to eq_create as its second argument each time SetInitPoints or GetShelfPoints
        /// creates a handle.
        /// </summary>
        private int segmentNumber = 3;
        /// <summary>
        /// Scratch values reused by UpdatePoints in its lower-type path for the one- and two-sample
        /// delay terms; GetEqLines2 resets both before each pass.
        /// </summary>
        public Complex cpxA = new Complex(0, 0);
        public Complex cpxB = new Complex(0, 0);

        /// <summary>
        /// Sets a symmetric ±20 dB scale with its vertical marks, horizontal marks from 0 to 20000,
        /// a 7.5 radius for main points and three default filter colours.
        /// </summary>
        public DeqDiagram()
        {
            InitializeComponent();
            VerMarkValues = new float[] { -20, -18, -12, -6, 0, 6, 12, 18, 20 };
            HorMarkValues = new float[] { 0, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            MaxDb = 20;
            MinDb = -20;
            CtrlPointRadius = 7.5;
            EqColorList = new List<Color> { Color.FromArgb(255, 0xff, 0x00, 0x00), Color.FromArgb(255, 0xda, 0xa5, 0x20), Color.FromArgb(255, 0x2e, 0x8b, 0x57) };
        }

        protected int SegmentNumber
        {
            get { return segmentNumber; }
            set
            {
                // Only a redraw is requested; the new value reaches the native side at the next
                // eq_create call.
                segmentNumber = value;
                InvalidateVisual();
            }
        }
        //是否显示控制点文本
        public bool IsDrawText
        {
            get
            {
                return _isDrawText;
            }
            set
            {
                _isDrawText = value;
                InvalidateVisual();
            }
        }

        //是否显示边控制点颜色及虚线
        private bool IsShowSubCtrlPoint
        {
            get { return _IsShowSubCtrlPoint; }
            set
            {
                // GetEqLines2 writes this property from inside OnRender. The equality check keeps
                // an unchanged value from queuing another render, so only a real change causes one
                // extra pass.
                if (_IsShowSubCtrlPoint != value)
                {
                    _IsShowSubCtrlPoint = value;
                    InvalidateVisual();
                }
            }
        }

        public SolidColorBrush SubColor
        {
            get { return subColor; }
            set
            {
                subColor = value;
                InvalidateVisual();
            }
        }

        public int GdCurrentEqIndex
        {
            get { return _GdCurrentEqIndex; }
            set
            {
                // Callers such as OnMouseLeftButtonDown pass i / 3, the filter that owns the hit
                // control point.
                _GdCurrentEqIndex = value;
                CurrentEQIndexChanged?.Invoke(this, null);
            }
        }

        public Equalizer_D DeqParam
        {
            get { return deqParam; }
            set
            {
                // Order matters here. UnBindToParam reads the old deqParam field, so it must run
                // before the assignment, while InitEqCircularPointList and BindToParam need the
                // new value. Assigning null leaves FilterParamList empty, so OnRender draws only
                // the base.
                if (deqParam != value)
                {
                    UnBindToParam();
                    deqParam = value;
                    InitEqCircularPointList();
                    BindToParam();
                    InvalidateVisual();
                }
            }
        }
        /// <summary>
        /// GetEqLines2 must run before DrawCtrlPoint because it sets IsShowSubCtrlPoint, which
        /// DrawCtrlPoint reads. UpdateCtrlPoints must place the points before they are drawn.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawBase(drawingContext, false);
            // Returning here skips the curve code, which indexes FilterParamList with
            // GdCurrentEqIndex and would fail on an empty list.
            if (FilterParamList == null || FilterParamList.Count == 0 || DeqParam == null)
            {
                return;
            }
            GetEqLines2(drawingContext);
            UpdateCtrlPoints();
            DrawCtrlPoint(drawingContext);

        }

        //初始化控制点
        protected void InitEqCircularPointList()
        {
            // With DeqParam null the loop does not run, so both FilterParamList and the point
            // array end up empty.
            FilterParamList.Clear();
            for (int i = 0; DeqParam != null && i < DeqParam.dEQFilter.Count; i++)
            {
                FilterParamList.Add(DeqParam.dEQFilter[i]);
            }
            // Three slots per filter; for example, four filters give twelve entries: a main, a
            // left and a right point for each.
            EqCircularPointList = new EqCircularPointS[FilterParamList.Count * 3];
            for (int i = 0; i < EqCircularPointList.Length; i++)
            {
                EqCircularPointList[i] = new EqCircularPointS();
            }
        }

        /// <summary>
        /// Computes each filter's magnitude response on a per-pixel frequency grid and fills it as
        /// a translucent region. Filters are drawn in index order except the selected one, which is
        /// drawn last so it lies on top. The selected filter's type also decides whether its side
        /// points are shown.
        /// </summary>
        private void GetEqLines2(DrawingContext drawingContext)
        {
            var startFreq = 10;
            var stopFreq = 20000;
            var nptCnt = 2048;
            // The grid holds one frequency per pixel column from GetX(10) to GetX(20000), capped
            // at 2048 entries. Unused tail entries stay 0, and UpdataPointsCur stops at the first
            // 0.
            double[] freqs = new double[nptCnt];

            var freqMinSize = (int)GetX(startFreq);
            var freqMaxSize = (int)GetX(stopFreq);
            {
                int szCnt = (int)freqMaxSize - freqMinSize;
                for (int i = 0; i < szCnt && i < freqs.Length; i++)
                {
                    freqs[i] = GetF(freqMinSize + i);
                }
            }
            var doubles = new double[2];
            int q1 = (int)FilterParamList[GdCurrentEqIndex].Freq.Value / 10;
            float fre = TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].Max_Effect.Value, LevelDecimalOffset);
            float gain = TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].QValue.Value, QValueDecimalOffset);
            var byPass = FilterParamList[GdCurrentEqIndex].ByPass.Value;
            cpxA = new Complex(0, 0);
            cpxB = new Complex(0, 0);
            listSegment.Clear();
            for (var index = 0; index < FilterParamList.Count; index++)
            {
                listSegment.Add(new ArrayList());
                // Fresh zero arrays per filter, so a bypassed filter keeps a flat 0 dB curve. The
                // response routines add the dB curve into their ay argument, which here is pha_w,
                // so pha_w is the array UpdataPointsCur plots.
                double[] ch_w = new double[nptCnt];
                double[] pha_w = new double[nptCnt];

                if (!FilterParamList[index].ByPass.Value)
                {
                    doubles[0] = index;
                    doubles[1] = (int)FilterParamList[index].Freq.Value / 10;
                    doubles[1] = TransferValueToRealValue(FilterParamList[index].Max_Effect.Value, LevelDecimalOffset);
                    var fs0 = TransferValueToRealValue(FilterParamList[index].Max_Effect.Value, LevelDecimalOffset);
                    // Converts the stored Q to a bandwidth, rounds it to two places and scales it
                    // by 100. For example, QValue 141 gives about 1.003, which rounds to 1.00, so
                    // bw_int is 100. That value is then scaled back by QValueDecimalOffset and
                    // inverted to give the q passed to UpdateBiquad.
                    var bw_int = (int)(Math.Round(Q_ValueToBW(FilterParamList[index].QValue.Value), 2) * 100);
                    gain = TransferValueToRealValue(bw_int, QValueDecimalOffset);

                    // Modes 1 and 3 turn the level into a cut by negating it. The same flip is
                    // applied when regions are drawn and when control points are placed.
                    if (FilterParamList[index].Mode.Value == 1 || FilterParamList[index].Mode.Value == 3)
                    {
                        fs0 *= -1;
                    }

                    doubles[1] = 1.0f / gain;
                    doubles[1] = FilterParamList[index].ByPass.Value ? 0 : 1;
                    // Filter type 0 uses the UpdateBiquad response at Freq / 10. Every other type
                    // goes to UpdatePoints as type 10 when Filter is 1 and type 11 otherwise, with
                    // Q taken as QValue / 100.
                    if (FilterParamList[index].Filter.Value == 0)
                    {
                        if (!FilterParamList[index].ByPass.Value)
                        {
                            UpdateBiquad(FilterParamList[index].Freq.Value / 10.0, fs0, 1.0f / gain, freqs, ref pha_w, ref ch_w);
                        }
                    }
                    else
                    {
                        if (!FilterParamList[index].ByPass.Value)
                        {
                            UpdatePoints(FilterParamList[index].Freq.Value / 10.0, fs0, FilterParamList[index].QValue.Value / 100.0, freqs, ref pha_w, ref ch_w,
                                FilterParamList[index].Filter.Value != 1 ? 11 : 10);
                        }
                    }
                }

                //颜色一定要记住是哪个
                UpdataPointsCur(listSegment[index], freqs, pha_w);
            }

            // Clips to the plot area inside BgMargin. The clip is not popped, so everything drawn
            // later in the same OnRender, including the control points, is clipped to this
            // rectangle.
            var geo = new RectangleGeometry(new Rect(BgMargin.Left, BgMargin.Top,
                ActualWidth - BgMargin.Left - BgMargin.Right, ActualHeight - BgMargin.Top - BgMargin.Bottom));
            drawingContext.PushClip(geo);
            for (int i = 0; i < listSegment.Count; i++)
            {
                if (i != GdCurrentEqIndex)
                {
                    int segmentGain = FilterParamList[i].Max_Effect.Value;
                    if (FilterParamList[i].Mode.Value == 1 || FilterParamList[i].Mode.Value == 3)
                    {
                        segmentGain *= -1;
                    }
                    // Type 3 is shown as a flat rectangle at the filter's level instead of the
                    // computed curve. The level passed is the stored Max_Effect value with the
                    // mode's sign applied.
                    if (FilterParamList[i].Filter.Value == 3)
                    {
                        DrawRegionFullBand(drawingContext, segmentGain, FilterParamList[i].ByPass.Value, EqColorList[i]);
                    }
                    else
                    {
                        DrawRegion(drawingContext, listSegment[i], EqColorList[i]);
                    }
                }
            }
            int gain1 = FilterParamList[GdCurrentEqIndex].Max_Effect.Value;
            if (FilterParamList[GdCurrentEqIndex].Mode.Value == 1 || FilterParamList[GdCurrentEqIndex].Mode.Value == 3)
            {
                gain1 *= -1;
            }

            // For a selected type 3 filter the method returns early with side points hidden.
            if (FilterParamList[GdCurrentEqIndex].Filter.Value == 3)
            {
                IsShowSubCtrlPoint = false;
                DrawRegionFullBand(drawingContext, gain1, FilterParamList[GdCurrentEqIndex].ByPass.Value, EqColorList[GdCurrentEqIndex]);
                return;
            }
            // High-pass and low-pass selections hide the side points; every other type shows them.
            if (FilterParamList[GdCurrentEqIndex].Filter.Value == (int)DEQFilter.DEQFilterType.High_Pass ||
                FilterParamList[GdCurrentEqIndex].Filter.Value == (int)DEQFilter.DEQFilterType.Low_Pass_Filter)
            {
                IsShowSubCtrlPoint = false;
                DrawRegion(drawingContext, listSegment[GdCurrentEqIndex], EqColorList[GdCurrentEqIndex]);
            }
            else
            {
                IsShowSubCtrlPoint = true;
                DrawRegion(drawingContext, listSegment[GdCurrentEqIndex], EqColorList[GdCurrentEqIndex]);
            }
        }

        /// <summary>
        /// Q值转带宽
        /// </summary>
        double Q_ValueToBW(short Q_Value)
        {
            // Converts a Q stored in hundredths to a bandwidth of 2·log2((1/Q + sqrt(4 + 1/Q²)) /
            // 2). For example, 141 gives Q 1.41, q1 0.503, q2 2.122 and q3 2.831; log2 of q3 is
            // 1.501, so the result is 2 × 0.501, about 1.003.
            var Q_Value2 = Q_Value / 100.0;
            var ln2 = Math.Log(2);
            var q1 = 1.0 / Q_Value2 * (1.0 / Q_Value2);
            var q2 = Math.Pow(4 + q1,0.5);
            var q3 = 1 / Q_Value2 + q2;
            return 2 * (Math.Log(q3) / ln2 - 1);
        }
        //根据Bqliner联常的频点刷新DEQ的曲线
        private void UpdataPointsCur(ArrayList _pointsCur, double[] Fres, double[] Dbs)
        {
            // Converts the frequency and dB arrays to pixel points, keeping one point per integer
            // x. When several samples land on the same x, the highest wins above the 0 dB line and
            // the lowest wins below it, so narrow peaks and dips are kept. For example, with 0 dB
            // at y 200, samples at y 150 then y 140 on one x leave 140.
            int Y_GDiagrame = (int)GetY(0);

            _pointsCur.Clear();
            List<Point> LPoint = new List<Point>();
            EqLinePoint TempPoint = new EqLinePoint();

            for (int i = 0; i < Dbs.Length; i++)
            {

                // The grid's unused tail is zero, so the first zero frequency ends the curve.
                if (Fres[i] == 0) break;

                EqLinePoint TempPoint2 = new EqLinePoint((int)GetX(Fres[i]), (int)GetY(Dbs[i]));
                // Each sample is compared only with the previous one, and the entry replaced is
                // the last one added.
                if (TempPoint2.X == TempPoint.X)
                {
                    if (TempPoint2.Y < Y_GDiagrame)
                    {
                        if (TempPoint2.Y < TempPoint.Y)
                        {
                            _pointsCur.RemoveAt((_pointsCur.Count - 1));
                            _pointsCur.Add(TempPoint2);
                            LPoint.Add(new Point((int)TempPoint2.X, (int)TempPoint2.Y));
                        }
                    }
                    else
                    {
                        if (TempPoint2.Y > TempPoint.Y)
                        {
                            _pointsCur.RemoveAt((_pointsCur.Count - 1));
                            _pointsCur.Add(TempPoint2);
                            LPoint.Add(new Point((int)TempPoint2.X, (int)TempPoint2.Y));
                        }
                    }
                }
                else
                {
                    _pointsCur.Add(TempPoint2);
                    LPoint.Add(new Point((int)TempPoint2.X, (int)TempPoint2.Y));
                }
                TempPoint = TempPoint2;
            }
            
            if (isGraph)
            {
                MergeEqLines(_pointsCur);
            }
        }

        /// <summary>
        /// 把eq的线和hp lp的线融合在一起
        /// </summary>
        private void MergeEqLines(ArrayList _pointsCur)
        {
            // Shifts the curve by how far LinePoints deviates from the 0 dB line, adding the two
            // in pixel space. Alignment starts at the first curve point whose X equals
            // LinePoints[0].X, or at 0 if none matches. For example, with 0 dB at y 200, a curve
            // point at y 180 and a LinePoints entry at y 190 give 180 + 190 − 200 = 170.
            if (LinePoints == null || LinePoints.Length == 0)
            {
                return;
            }

            var Y_GDiagrame = (int) GetY(0);
            int index = 0;
            for (int j = 0; j < _pointsCur.Count; j++)
            {
                if ((LinePoints[0].X == ((EqLinePoint) _pointsCur[j]).X))
                {
                    index = j;
                    break;
                }
            }

            var count = _pointsCur.Count;
            // Capping count at LinePoints.Length keeps j − index inside LinePoints for every j in
            // the loop.
            if (_pointsCur.Count > LinePoints.Length)
            {
                count = LinePoints.Length;
            }

            for (int j = index; j < count; j++)
            {
                ((EqLinePoint) _pointsCur[j]).Y = (long)(((EqLinePoint) _pointsCur[j]).Y + LinePoints[j - index].Y -
                                                  Y_GDiagrame);
            }
        }
        /// <summary>
        /// Builds the curves by another route. Reciprocativity and Reciprocativity_Pro types come
        /// from SetInitPoints at referenceFre and are slid by MoveToTrueFre; the other types come
        /// from GetShelfPoints at their own frequency. Drawing then follows the same order and
        /// side-point rules as GetEqLines2.
        /// </summary>
        private void GetEqLines(DrawingContext drawingContext)
        {
            DEQFilter.DEQFilterType filterType = (DEQFilter.DEQFilterType)FilterParamList[GdCurrentEqIndex].Filter.Value;
            listSegment.Clear();
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                ArrayList points = new ArrayList();
                float gain = 0;
                //bypass时频响曲线变为0db平滑曲线
                if (FilterParamList[i].ByPass.Value)
                {
                    gain = 0;
                }
                else
                {
                    //获得当前增益值
                    gain = FilterParamList[i].Max_Effect.Value;
                }

                //根据当前模式增益是正/负
                DEQFilter.DEQMode mode = (DEQFilter.DEQMode)FilterParamList[i].Mode.Value;
                if (mode == DEQFilter.DEQMode.Reciprocativity || mode == DEQFilter.DEQMode.Reciprocativity_Pro)
                {
                    gain *= -1;
                }
                filterType = (DEQFilter.DEQFilterType) FilterParamList[i].Filter.Value;
                switch (filterType)
                {
                    case DEQFilter.DEQFilterType.Reciprocativity:
                    case DEQFilter.DEQFilterType.Reciprocativity_Pro:
                    {
                        // The Q argument is inverted here and inverted again inside SetInitPoints,
                        // so eq_control receives the converted QValue itself; the GetShelfPoints
                        // call does the same.
                        SetInitPoints(referenceFre, gain, 1.0f / TransferValueToRealValue(FilterParamList[i].QValue.Value, QValueDecimalOffset), FilterParamList[i].ByPass.Value, ref points);
                        MoveToTrueFre((FilterParamList[i].Freq.Value / 10), ref points, i);//移动到真正频率位置
                        break;
                    }
                    default:
                        // The filter type is passed one higher than its stored value.
                        GetShelfPoints((int)(FilterParamList[i].Freq.Value / 10), gain, 1.0f / TransferValueToRealValue(FilterParamList[i].QValue.Value, QValueDecimalOffset),
                            FilterParamList[i].Filter.Value + 1, FilterParamList[i].ByPass.Value, i, ref points);
                        break;
                }
                listSegment.Add(points);
            }

            // The clip extends two side-point radii above the plot area, so side points drawn near
            // the top edge are not cut off.
            RectangleGeometry geo = new RectangleGeometry(new Rect(BgMargin.Left, BgMargin.Top - SidePointRadius * 2, ActualWidth - BgMargin.Left - BgMargin.Right, ActualHeight - BgMargin.Top - BgMargin.Bottom + SidePointRadius * 2));
            drawingContext.PushClip(geo);
            for (int i = 0; i < listSegment.Count; i++)
            {
                if (i != GdCurrentEqIndex)
                {
                    int gain = FilterParamList[i].Max_Effect.Value;
                    if (FilterParamList[i].Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity ||
                        FilterParamList[i].Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity_Pro)
                    {
                        gain *= -1;
                    }
                    if (FilterParamList[i].Filter.Value == 3)
                    {
                        DrawRegionFullBand(drawingContext, gain, FilterParamList[i].ByPass.Value, EqColorList[i]);
                    }
                    else
                    {
                        DrawRegion(drawingContext, listSegment[i], EqColorList[i]);
                    }

                }
            }
            int gain1 = FilterParamList[GdCurrentEqIndex].Max_Effect.Value;
            if (FilterParamList[GdCurrentEqIndex].Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity ||
                FilterParamList[GdCurrentEqIndex].Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity_Pro)
            {
                gain1 *= -1;
            }
            if (FilterParamList[GdCurrentEqIndex].Filter.Value == 3)
            {
                IsShowSubCtrlPoint = false;
                DrawRegionFullBand(drawingContext, gain1, FilterParamList[GdCurrentEqIndex].ByPass.Value, EqColorList[GdCurrentEqIndex]);
                return;
            }
            if (FilterParamList[GdCurrentEqIndex].Filter.Value == (int)DEQFilter.DEQFilterType.High_Pass||
                FilterParamList[GdCurrentEqIndex].Filter.Value == (int)DEQFilter.DEQFilterType.Low_Pass_Filter)
            {
                IsShowSubCtrlPoint = false;
                DrawRegion(drawingContext, listSegment[GdCurrentEqIndex], EqColorList[GdCurrentEqIndex]);
            }
            else
            {
                IsShowSubCtrlPoint = true;
                DrawRegion(drawingContext, listSegment[GdCurrentEqIndex], EqColorList[GdCurrentEqIndex]);
            }
        }

        /// <summary>
        /// Fills the area between the curve and a horizontal line at half the graph height. The
        /// path runs through all points, then along that line to GetX(20000) and the left margin,
        /// and back to the start. Fill and outline share one colour with alpha Diaphaneity, so
        /// overlapping filters blend. An empty list draws nothing.
        /// </summary>
        protected void DrawRegion(DrawingContext g, ArrayList points, Color BgColor)
        {
            int Y_Gain = (int)GetY(0);
            if (points.Count == 0)
                return;
            Rect rect = GridValueRect;
            StreamGeometry streamGeometry = new StreamGeometry();
            Point startPoint = new Point((int)((EqLinePoint)points[0]).X, (int)((EqLinePoint)points[0]).Y);//拟合起点
            //拟合终点
            Point endPoint = new Point((int)((EqLinePoint)points[points.Count - 1]).X, (int)((EqLinePoint)points[points.Count - 1]).Y);
            Point[] arrP = new Point[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                arrP[i] = new Point((int)((EqLinePoint)points[i]).X, (int)((EqLinePoint)points[i]).Y);
            }
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(startPoint, true, true);
                ctx.PolyLineTo(arrP.ToList(), true, true);
                // The closing edges are drawn unstroked, so only the curve part of the outline is
                // visible.
                ctx.LineTo(new Point(GetX(20000), BgMargin.Top + graphHeight / 2), false, true);//终点
                ctx.LineTo(new Point(BgMargin.Left, BgMargin.Top + graphHeight / 2), false, true);//左下角
                ctx.LineTo(startPoint, false, true);//起点

            }
            g.DrawGeometry(new SolidColorBrush(Color.FromArgb(Diaphaneity, BgColor.R, BgColor.G, BgColor.B)), new Pen(new SolidColorBrush(Color.FromArgb(Diaphaneity, BgColor.R, BgColor.G, BgColor.B)), 1), streamGeometry);
        }
        /// <summary>
        /// Draws a rectangle from the grid's left edge to GetX(20000), between the 0 dB line and
        /// GetY(gain). When bypassed, both edges lie on the 0 dB line, so the rectangle has no
        /// height.
        /// </summary>
        private void DrawRegionFullBand(DrawingContext g, int gain, bool byPass, Color BgColor)
        {
            int Y_0 = byPass ? (int)GetY(0) : (int)GetY(gain);
            int Y_Gain = (int)GetY(0);

            Rect rect = GridValueRect;

            StreamGeometry streamGeometry = new StreamGeometry();

            using (StreamGeometryContext ctx = streamGeometry.Open())
            {

                ctx.BeginFigure(new Point(rect.Left, Y_Gain), true, true);
                ctx.LineTo(new Point(rect.Left, Y_0), false, true);
                ctx.LineTo(new Point((int)GetX(20000), Y_0), false, true);
                ctx.LineTo(new Point((int)GetX(20000), (int)Y_Gain), false, true);
                ctx.LineTo(new Point(rect.Left, Y_Gain), false, true);

            }
            g.DrawGeometry(new SolidColorBrush(Color.FromArgb(Diaphaneity, BgColor.R, BgColor.G, BgColor.B)), new Pen(Brushes.Transparent, 1), streamGeometry);
        }

        /// <summary>
        /// 画点
        /// </summary>
        private void SetInitPoints(int initFre, float initGain, float initQValue, bool byPass, ref ArrayList pts)
        {
            // Asks the native equalizer for a response and keeps only samples at or above initFre.
            // It then mirrors them about initFre's x to build the left half, so the curve is
            // symmetric in pixels. For example, with the centre at x 300, a right point at x 320
            // yields a left point at x 280 with the same y.
            int h = 0;
            Tiger.gui.Lib.Win32.eq_create(ref h, segmentNumber);
            int low = 10, high = 20000, len = 2048;
            double[] fout = new double[len];
            double[] fin = new double[len];
            double sampleRate = 48000;

            int low_pos = (int)GetX(low);
            int high_pos = (int)GetX(high);
            int Y_GDiagrame = (int)GetY(0);

            //得到对应x轴的频率分布
            for (int i = 0; i < high_pos - low_pos && i < len; i++)
                fin[i] = GetF(low_pos + i);

            double[] doubles = new double[2];
            int fre = initFre;
            float gain = initGain;
            float Q_value = initQValue;

            // Each setting is sent with a character code as the command, doubles[0] as the slot
            // and doubles[1] as the value.
            doubles[0] = GdCurrentEqIndex;
            doubles[1] = fre;
            Tiger.gui.Lib.Win32.eq_control(h, (int)'F', doubles);
            doubles[1] = gain;
            Tiger.gui.Lib.Win32.eq_control(h, (int)'G', doubles);
            doubles[1] = 1.0f / Q_value;
            Tiger.gui.Lib.Win32.eq_control(h, (int)'Q', doubles);
            doubles[1] = byPass ? 0 : 1;
            Tiger.gui.Lib.Win32.eq_control(h, (int)'C', doubles);

            Tiger.gui.Lib.Win32.eq_freqz(h, len, fout, fin, sampleRate);

            EqLinePoint TempPoint = new EqLinePoint();
            for (int i = 0; i < fout.Length; i++)
            {
                if (fin[i] == 0) break;
                EqLinePoint TempPoint2 = new EqLinePoint((int)GetX(fin[i]), (int)GetY(fout[i]));
                if (TempPoint2.X == TempPoint.X)
                {
                    //x相同
                    if (TempPoint2.Y < Y_GDiagrame)
                    {
                        // Same-x collapsing as in UpdataPointsCur, except that samples below
                        // initFre are skipped entirely.
                        if (TempPoint2.Y < TempPoint.Y && fin[i] >= initFre)
                        {
                            pts.Add(new EqLinePoint((int)TempPoint2.X, (int)TempPoint2.Y));
                        }
                    }
                    else
                    {
                        if (TempPoint2.Y > TempPoint.Y && fin[i] >= initFre)
                        {
                            pts.Add(new EqLinePoint((int)TempPoint2.X, (int)TempPoint2.Y));
                        }
                    }
                }
                else
                {
                    if (fin[i] >= initFre)
                    {
                        pts.Add(new EqLinePoint((int)TempPoint2.X, (int)TempPoint2.Y));
                    }

                }

                TempPoint = TempPoint2;
            }

            // The centre point at initFre and initGain is the mirror axis; it is inserted only if
            // no sampled point already has its x.
            EqLinePoint firstPoint = new EqLinePoint((long)GetX(initFre), (long)GetY(initGain));
            List<EqLinePoint> leftPoints = new List<EqLinePoint>();
            bool isHasFirst = false;
            foreach (EqLinePoint point in pts)
            {
                if (point.X == firstPoint.X)
                    isHasFirst = true;
                else
                    leftPoints.Add(new EqLinePoint(point.X - (point.X - firstPoint.X) * 2, point.Y));
            }
            if (!isHasFirst)
            {
                pts.Insert(0, firstPoint);
            }

            // Inserting each mirrored point at index 0 reverses their order. Because they were
            // made from right-hand points in ascending x, the left half also ends up in ascending
            // x.
            foreach (var leftPoint in leftPoints)
            {
                pts.Insert(0, leftPoint);
            }
        }

        /// <summary>
        /// Builds a curve at the filter's own frequency by configuring a fresh native handle,
        /// including the type via 'E', and plotting the returned response. It uses the same same-x
        /// collapsing as UpdataPointsCur but with no mirroring or shifting.
        /// </summary>
        public void GetShelfPoints(int fre, float gain, float qValue, int filterType, bool byPass, int currentPoint, ref ArrayList pts)
        {
            int h = 0;
            Tiger.gui.Lib.Win32.eq_create(ref h, segmentNumber);
            int low = 10, high = 20000, len = 2048;
            double[] fout = new double[len];
            double[] fin = new double[len];
            double sampleRate = 48000;

            int low_pos = (int)GetX(low);
            int high_pos = (int)GetX(high);
            int Y_GDiagrame = (int)GetY(0);
            float baseGain = gain;

            //得到对应x轴的频率分布
            for (int i = 0; i < high_pos - low_pos && i < len; i++)
                fin[i] = GetF(low_pos + i);

            double[] doubles = new double[2];

            doubles[0] = currentPoint;
            doubles[1] = filterType;

            Tiger.gui.Lib.Win32.eq_control(h, (int)'E', doubles);
            doubles[1] = fre;
            Tiger.gui.Lib.Win32.eq_control(h, (int)'F', doubles);
            // The response is requested with the absolute gain.
            doubles[1] = Math.Abs(gain);
            Tiger.gui.Lib.Win32.eq_control(h, (int)'G', doubles);
            doubles[1] = 1.0f / qValue;
            Tiger.gui.Lib.Win32.eq_control(h, (int)'Q', doubles);
            doubles[1] = byPass ? 0 : 1;
            Tiger.gui.Lib.Win32.eq_control(h, (int)'C', doubles);

            Tiger.gui.Lib.Win32.eq_freqz(h, len, fout, fin, sampleRate);

            EqLinePoint TempPoint = new EqLinePoint();
            for (int i = 0; i < fout.Length; i++)
            {
                if (fin[i] == 0) break;
                // For a negative gain every sample is negated, mirroring the positive-gain curve
                // about 0 dB.
                if (baseGain < 0)
                    fout[i] *= -1;
                EqLinePoint TempPoint2 = new EqLinePoint((int)GetX(fin[i]), (int)GetY(fout[i]));
                if (TempPoint2.X == TempPoint.X)
                {
                    //x相同
                    if (TempPoint2.Y < Y_GDiagrame)
                    {
                        if (TempPoint2.Y < TempPoint.Y)
                        {
                            pts.Add(new EqLinePoint((int)TempPoint2.X, (int)TempPoint2.Y));
                        }
                    }
                    else
                    {
                        if (TempPoint2.Y > TempPoint.Y)
                        {
                            pts.Add(new EqLinePoint((int)TempPoint2.X, (int)TempPoint2.Y));
                        }
                    }
                }
                else
                {
                    pts.Add(new EqLinePoint((int)TempPoint2.X, (int)TempPoint2.Y));
                }

                TempPoint = TempPoint2;
            }
        }

        //移动点到真实频率
        private void MoveToTrueFre(float fre, ref ArrayList pts, int index)
        {
            // Slides the curve built at referenceFre by the pixel distance to fre, so its shape is
            // the same at every frequency. Points outside GetX(10) to GetX(20000) are dropped, and
            // the gaps at each end are filled with 0 dB points one pixel apart. For example, if
            // fre lies 80 pixels right of referenceFre, every point moves 80 pixels right and the
            // left edge is padded.
            int pos = (int)GetX(fre);
            int refPos = (int)GetX(referenceFre);
            int offset = pos - refPos;
            float lowerLimit = GetX(10);
            float higherLimit = GetX(20000);
            long y_0 = (long)GetY(0);
            //在界限之外的点删除
            var pointsRemoveList = new List<EqLinePoint>();
            foreach (EqLinePoint point in pts)
            {
                point.X += offset;
                if (point.X < lowerLimit || point.X > higherLimit)
                {
                    pointsRemoveList.Add(point);
                }
            }

            // Removal happens after the loop because the foreach enumerates pts itself.
            for (int i = 0; i < pointsRemoveList.Count; i++)
            {
                pts.Remove(pointsRemoveList[i]);
            }
            //不在范围内的点补上
            for (long i = ((EqLinePoint)pts[0]).X - 1; i >= (long)lowerLimit; i--)
            {
                pts.Insert(0, new EqLinePoint(i, y_0));
            }
            for (long i = ((EqLinePoint)pts[pts.Count - 1]).X + 1; i <= higherLimit; i++)
            {
                pts.Add(new EqLinePoint(i, y_0));
            }
        }

        /// <summary>
        /// Draws a line through the points with natural cubic spline coefficients, alternating
        /// between two pens of the same colour and width for successive segments.
        /// </summary>
        private void RefreshGraph(DrawingContext g, ArrayList _pointsCur, Color penColor)
        {
            int i;

            int itmpIndex;

            Pen myPen = new Pen(ConncteLineColor, ConncteLineWidth);
            Pen myPen1BackGround = new Pen(ConncteLineColor, ConncteLineWidth);
            Pen myPen2BackGround = new Pen(ConncteLineColor, ConncteLineWidth);

            Pen tmpPen = null;
            Pen pen = myPen1BackGround;

            int n = _pointsCur.Count;
            float[] y = new float[n];
            float[] x = new float[n];
            float yy, xx;
            float start_y = 0, start_x = 0;

            if (n > 0)
            {
                //得到数据x和y坐标
                for (i = 0; i < n; i++)
                {
                    EqLinePoint _PointS = (EqLinePoint)_pointsCur[i];
                    x[i] = _PointS.X;
                    y[i] = _PointS.Y;
                }

                if (n > 1)
                {
                    float[] d = new float[n];

                    float tmp, tmp1;

                    float[] h = new float[n];

                    for (i = 1; i <= n - 1; i++)
                    {
                        // h[i] is the x step from point i−1 to point i; h[0] stays 0 and is not
                        // read by the formulas below.
                        h[i] = x[i] - x[i - 1];
                    }

                    //三点样条
                    if (n > 2)
                    {
                        float[] lower = new float[n - 1];

                        float[] diag = new float[n - 1];

                        float[] upper = new float[n - 1];

                        for (i = 1; i <= n - 2; i++)
                        {
                            diag[i] = (h[i] + h[i + 1]) / 3f;
                            upper[i] = h[i + 1] / 6.0f;
                            lower[i] = h[i] / 6.0f;
                            d[i] = (y[i + 1] - y[i]) / h[i + 1] - (y[i] - y[i - 1]) / h[i];
                        }

                        SolveTridiag(lower, diag, upper, ref d, n - 2);

                    }

                    start_x = x[0];
                    start_y = y[0];
                    try
                    {
                        g.DrawLine(myPen1BackGround, new Point(start_x, start_y), new Point(start_x, start_y));
                    }
                    catch (Exception ee)
                    {
                        Console.WriteLine(ee.Message + " x1={0} y1={1} x2={0} y2={1}", start_x, start_y);
                    }

                    for (i = 1; i <= n - 1; i++)
                    {
                        // Only one sample per interval is taken. tmp equals h[i] and tmp1 is 0, so
                        // yy reduces to y[i] and xx to x[i], and each line joins consecutive input
                        // points.
                        for (itmpIndex = 1; itmpIndex <= 1; itmpIndex++)
                        {
                            tmp = h[i] * itmpIndex / 1;
                            tmp1 = h[i] - tmp;
                            yy = (((-d[i - 1] / 6.0f) * (tmp1 + h[i]) * tmp + y[i - 1]) * tmp1 + ((-d[i] / 6.0f) * (tmp + h[i]) * tmp1 + y[i]) * tmp) / h[i];
                            xx = x[i - 1] + tmp;
                            if (tmpPen == null || tmpPen == myPen2BackGround)
                                pen = myPen1BackGround;
                            else
                            {
                                pen = myPen2BackGround;
                            }
                            tmpPen = pen;
                            try
                            {
                                g.DrawLine(pen, new Point(start_x, start_y), new Point(xx, yy));
                            }
                            catch (Exception ee)
                            {
                                Console.WriteLine(ee.Message + " x1={0} y1={1} x2={2} y2={3}", start_x, start_y, xx, yy);
                            }

                            start_x = xx;
                            start_y = yy;
                        }
                    }
                }
            }


        }

        

        /// <summary>
        /// Solves the tridiagonal system by forward elimination followed by back substitution over
        /// indices 1..n. The solution overwrites b, and sub and diag are overwritten along the way;
        /// index 0 of each array is not used. For example, n = 1 reduces to b[1] / diag[1].
        /// </summary>
        private void SolveTridiag(float[] sub, float[] diag, float[] sup, ref float[] b, int n)
        {
            int i;
            for (i = 2; i <= n; i++)
            {
                sub[i] = sub[i] / diag[i - 1];
                diag[i] = diag[i] - sub[i] * sup[i - 1];
                b[i] = b[i] - sub[i] * b[i - 1];
            }
            b[n] = b[n] / diag[n];
            for (i = n - 1; i >= 1; i--)
            {
                b[i] = (b[i] - sup[i] * b[i + 1]) / diag[i];
            }
        }

        /// <summary>
        /// Adds one filter's response for each frequency in ax to ay and writes the phase in
        /// degrees to py. Types above 4 add dB, while types 1, 3 and lower add a scaled linear
        /// deviation. The switch stores coefficients in the fields a0..b2, or in shelfCoefs for
        /// types 2 and 4.
        /// </summary>
        protected void UpdatePoints(double fc, double gain, double Q, double[] ax, ref double[] ay, ref double[] py, int ftype)
        {
            int freq;
            double magnitude;
            float omegaT = 0;
            omega_c = TWO_PI * fc / fs;

            double[] shelfCoefs = new double[6];
            double shelfQ = 0.71;
            double dGain = Math.Sqrt(Math.Pow(10, gain * 0.05));
            double halfOmega = 2.0 * Math.PI * fc / fs;
            double shelfAlpha = Math.Sin(halfOmega) / (2.0 * shelfQ);
            double hz_cos_omega = 0.0;
            double sqrtGain = 0.0;

            switch (ftype)
            {
                // Types 1 and 3 and lower fallback types build a first-order section with gain_lin
                // fixed at 10^0.3, about 1.995, whatever the gain argument; gain enters later as
                // the scale on the magnitude.
                case 1:
                    gain_lin = (float)Math.Pow(10, 0.3);
                    sin_omega_c = Math.Sin(omega_c);
                    cos_omega_c = Math.Cos(omega_c);
                    denom = sin_omega_c + cos_omega_c + 1.0;
                    a0 = 1.0;
                    a1 = (sin_omega_c - cos_omega_c - 1.0) / denom;
                    b0 = (gain_lin * sin_omega_c + cos_omega_c + 1) / denom;
                    b1 = (gain_lin * sin_omega_c - cos_omega_c - 1) / denom;
                    a2 = 0.0;
                    b2 = 0.0;
                    break;
                // Types 2 and 4 ignore Q and use the fixed shelf Q of 0.71 through shelfAlpha.
                // Their gain factor is 10^(gain/40), for example about 1.413 for gain 6. Numerator
                // terms go to shelfCoefs[0..2] and denominator terms to [3..5].
                case 2:
                    //低频搁架(固定Q)
                    dGain = Math.Pow(10, gain * 0.025);
                    hz_cos_omega = Math.Cos(halfOmega);
                    sqrtGain = Math.Sqrt(dGain);
                    shelfCoefs[0] = dGain * (dGain + 1 - (dGain - 1) * hz_cos_omega + 2 * sqrtGain * shelfAlpha);
                    shelfCoefs[1] = 2 * dGain * (dGain - 1 - (dGain + 1) * hz_cos_omega);
                    shelfCoefs[2] = dGain * (dGain + 1 - (dGain - 1) * hz_cos_omega - 2 * sqrtGain * shelfAlpha);
                    shelfCoefs[3] = dGain + 1 + (dGain - 1) * hz_cos_omega + 2 * sqrtGain * shelfAlpha;
                    shelfCoefs[4] = -2 * (dGain - 1 + (dGain + 1) * hz_cos_omega);
                    shelfCoefs[5] = dGain + 1 + (dGain - 1) * hz_cos_omega - 2 * sqrtGain * shelfAlpha;
                    break;
                case 3:
                    gain_lin = (float)Math.Pow(10, 0.3); // 增益递减的百分比 0.3为30%
                    sin_omega_c = Math.Sin(omega_c);
                    cos_omega_c = Math.Cos(omega_c);
                    denom = sin_omega_c + cos_omega_c + 1.0;
                    a0 = 1.0;
                    a1 = (sin_omega_c - cos_omega_c - 1.0) / denom;
                    b0 = (sin_omega_c + gain_lin * cos_omega_c + gain_lin) / denom;
                    b1 = (sin_omega_c - gain_lin * cos_omega_c - gain_lin) / denom;
                    a2 = 0.0;
                    b2 = 0.0;
                    break;
                case 4:
                    //高频搁架(固定Q)
                    dGain = Math.Pow(10, gain * 0.025);
                    hz_cos_omega = Math.Cos(halfOmega);
                    sqrtGain = Math.Sqrt(dGain);
                    shelfCoefs[0] = dGain * (dGain + 1 + (dGain - 1) * hz_cos_omega + 2 * sqrtGain * shelfAlpha);
                    shelfCoefs[1] = -2 * dGain * (dGain - 1 + (dGain + 1) * hz_cos_omega);
                    shelfCoefs[2] = dGain * (dGain + 1 + (dGain - 1) * hz_cos_omega - 2 * sqrtGain * shelfAlpha);
                    shelfCoefs[3] = dGain + 1 - (dGain - 1) * hz_cos_omega + 2 * sqrtGain * shelfAlpha;
                    shelfCoefs[4] = 2 * (dGain - 1 - (dGain + 1) * hz_cos_omega);
                    shelfCoefs[5] = dGain + 1 - (dGain - 1) * hz_cos_omega - 2 * sqrtGain * shelfAlpha;
                    break;
                case 5:
                {
                    // The numerator is (c, 1) over a denominator of (1, c), with c derived from
                    // tan(π·fc/fs), so the magnitude is 1 at every frequency and only the phase
                    // changes.
                    double replace = (Math.Tan(3.1415926535897931 * fc / fs) - 1) / (Math.Tan(3.1415926535897931 * fc / fs) + 1);
                    b0 = replace; b1 = 1; b2 = 0;
                    a0 = 1; a1 = replace; a2 = 0;
                    break;
                }
                case 6:
                {
                    // The numerator is the denominator reversed, so the magnitude is 1 at every
                    // frequency and only the phase varies with fc and Q.
                    double s = Math.Sin(omega_c) / (2.0 * Q);
                    b0 = 1 - s;
                    b1 = -2.0 * Math.Cos(omega_c);
                    b2 = 1 + s;
                    a0 = 1 + s;
                    a1 = -2.0 * Math.Cos(omega_c);
                    a2 = 1 - s;
                    break;
                }
                case 7:
                {
                    // HP Filter
                    double cos_omega = Math.Cos(omega_c);
                    double s = Math.Sin(omega_c) / (2 * Q);
                    gain = 0.0;
                    double hpGain = Math.Pow(10, gain * 0.05);
                    b0 = hpGain * s;
                    b1 = 0;
                    b2 = -hpGain * s;
                    a0 = 1 + s;
                    a1 = -2 * cos_omega;
                    a2 = 1 - s;
                    break;
                }
                case 8:
                {
                    // Types 8 and 9 ignore the Q argument and use 0.71.
                    Q = 0.71;
                    double s = Math.Sin(omega_c) / (2.0 * Q);
                    b0 = (1 + Math.Cos(omega_c)) / 2;
                    b1 = -(1 + Math.Cos(omega_c));
                    b2 = (1 + Math.Cos(omega_c)) / 2;
                    a0 = 1 + s;
                    a1 = -2.0 * Math.Cos(omega_c);
                    a2 = 1 - s;
                    break;
                }
                case 9:
                {
                    Q = 0.71;
                    double s = Math.Sin(omega_c) / (2 * Q);
                    b0 = (1.0 - Math.Cos(omega_c)) / 2;
                    b1 = 1.0 - Math.Cos(omega_c);
                    b2 = (1.0 - Math.Cos(omega_c)) / 2;
                    a0 = 1 + s;
                    a1 = -2 * Math.Cos(omega_c);
                    a2 = 1 - s;
                    break;
                }
                case 10:
                {
                    //低频搁架
                    double omega = omega_c;
                    // Types 10 and 11 use 10^(gain/40) as the shelf factor, for example sAlpha
                    // 1.413 for 6 dB, and take their slope from the Q argument.
                    double alpha = Math.Sin(omega) / (2.0 * Q);
                    double sAlpha = Math.Sqrt(Math.Pow(10, gain / 20.0));
                    b0 = sAlpha * (sAlpha + 1 - (sAlpha - 1) * Math.Cos(omega) + 2.0 * Math.Sqrt(sAlpha) * alpha);
                    b1 = 2 * sAlpha * (sAlpha - 1 - (sAlpha + 1) * Math.Cos(omega));
                    b2 = sAlpha * (sAlpha + 1 - (sAlpha - 1) * Math.Cos(omega) - 2.0 * Math.Sqrt(sAlpha) * alpha);
                    a0 = sAlpha + 1 + (sAlpha - 1) * Math.Cos(omega) + 2.0 * Math.Sqrt(sAlpha) * alpha;
                    a1 = -2.0 * (sAlpha - 1 + (sAlpha + 1) * Math.Cos(omega));
                    a2 = sAlpha + 1 + (sAlpha - 1) * Math.Cos(omega) - 2.0 * Math.Sqrt(sAlpha) * alpha;
                    break;
                }
                case 11:
                {
                    //高频搁架
                    double alpha = Math.Sin(omega_c) / (2.0 * Q);
                    double sAlpha = Math.Sqrt(Math.Pow(10, gain / 20.0));
                    b0 = sAlpha * (sAlpha + 1 + (sAlpha - 1) * Math.Cos(omega_c) + 2.0 * Math.Sqrt(sAlpha) * alpha);
                    b1 = -2 * sAlpha * (sAlpha - 1 + (sAlpha + 1) * Math.Cos(omega_c));
                    b2 = sAlpha * (sAlpha + 1 + (sAlpha - 1) * Math.Cos(omega_c) - 2.0 * Math.Sqrt(sAlpha) * alpha);
                    a0 = sAlpha + 1 - (sAlpha - 1) * Math.Cos(omega_c) + 2.0 * Math.Sqrt(sAlpha) * alpha;
                    a1 = 2.0 * (sAlpha - 1 - (sAlpha + 1) * Math.Cos(omega_c));
                    a2 = sAlpha + 1 - (sAlpha - 1) * Math.Cos(omega_c) - 2.0 * Math.Sqrt(sAlpha) * alpha;
                    break;
                }
                default:
                    gain_lin = (float)Math.Pow(10, 0.3);
                    sin_omega_c = Math.Sin(omega_c);
                    cos_omega_c = Math.Cos(omega_c);
                    denom = sin_omega_c + cos_omega_c + 1.0;
                    a0 = 1.0;
                    a1 = (sin_omega_c - cos_omega_c - 1.0) / denom;
                    b0 = (gain_lin * sin_omega_c + cos_omega_c + 1) / denom;
                    b1 = (gain_lin * sin_omega_c - cos_omega_c - 1) / denom;
                    a2 = 0.0;
                    b2 = 0.0;
                    break;
            }

            // For types 2 and 4 the response comes from Filters2.iirfreqz using the cosine of each
            // grid frequency, and py is left untouched.
            if (ftype == 2 || ftype == 4)
            {
                int L = ax.Length;
                double[] den_l = new double[3];
                double[] num_l = new double[3];
                double[] w = new double[L];
                for (int idx = 0; idx < L; idx++)
                {
                    w[idx] = Math.Cos(2.0 * Math.PI * ax[idx] / fs);
                }
                num_l[0] = shelfCoefs[0];
                num_l[1] = shelfCoefs[1];
                num_l[2] = shelfCoefs[2];
                den_l[0] = shelfCoefs[3];
                den_l[1] = shelfCoefs[4];
                den_l[2] = shelfCoefs[5];
                Filters2.iirfreqz(num_l, den_l, L, w, ay);
                return;
            }

            for (long i = 0; i < ax.Length; i++)
            {
                // Types above 4 evaluate the transfer function on the unit circle directly.
                // Numerator and denominator are summed as complex values and divided, and 20·log10
                // of the magnitude is added to ay. At ω = 0 this is the ratio of the coefficient
                // sums.
                if (ftype > 4)
                {
                    //直接计算 H(e^jw)
                    double radPerHz = 2.0 * Math.PI / fs;
                    double[] den = new double[3];
                    double[] num = new double[3];
                    num[0] = b0;
                    num[1] = b1;
                    num[2] = b2;
                    den[0] = a0;
                    den[1] = a1;
                    den[2] = a2;
                    double omega = ax[i] * radPerHz;
                    double numRe = num[0];
                    double numIm = 0;
                    double denRe = den[0];
                    double denIm = 0;
                    for (int k = 1; k < 3; k++)
                    {
                        double cosK = Math.Cos(-k * omega);
                        double sinK = Math.Sin(-k * omega);
                        numRe += num[k] * cosK;
                        numIm += num[k] * sinK;
                        denRe += den[k] * cosK;
                        denIm += den[k] * sinK;
                    }
                    double re = (numRe * denRe + numIm * denIm) / (denRe * denRe + denIm * denIm);
                    double im = (numIm * denRe - numRe * denIm) / (denRe * denRe + denIm * denIm);
                    ay[i] = ay[i] + 20.0 * Math.Log10(Math.Sqrt(re * re + im * im));
                    py[i] = Math.Atan2(im, re) * (180.0 / Math.PI);
                }
                else
                {
                    // The remaining types use the Complex helper, with cpxA and cpxB as the one-
                    // and two-sample delay terms, and add (|H| − 1) × gain, so a magnitude of
                    // exactly 1 adds nothing. The frequency is truncated to whole hertz first.
                    freq = (int)ax[i];
                    omegaT = (float)(TWO_PI * freq / fs);
                    real1 = Math.Cos(omegaT);
                    imag1 = -Math.Sin(omegaT);
                    cpxA.Real = real1;
                    cpxA.Imaginary = imag1;
                    real2 = Math.Cos(2f * omegaT);
                    imag2 = -Math.Sin(2f * omegaT);
                    cpxB.Real = real2;
                    cpxB.Imaginary = imag2;

                    Complex cb0 = new Complex(b0, 0);
                    Complex cb1 = new Complex(b1, 0);
                    Complex cb2 = new Complex(b2, 0);
                    Complex ca0 = new Complex(a0, 0);
                    Complex ca1 = new Complex(a1, 0);
                    Complex ca2 = new Complex(a2, 0);

                    Complex numerator = cb0 + cb1 * cpxA + cb2 * cpxB;
                    Complex denominator = ca0 + ca1 * cpxA + ca2 * cpxB;
                    Complex response = numerator / denominator;
                    magnitude = (response.GetModul() - 1) * gain;
                    ay[i] = ay[i] + magnitude;
                    py[i] = Math.Atan2(response.Imaginary, response.Real) * (180.0 / Math.PI);
                }
            }
        }

        //更新控制点坐标
        protected void UpdateCtrlPoints()
        {
            // Recomputes the three control points of every filter from its current parameters.
            // Main points get the filter colour; side points get SubColor at full alpha and side
            // −1 or 1. EqCircularPointList must already hold three slots per filter.
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                DEQFilter filterParam = FilterParamList[i];
                Point[] pts = GetCtrlPoints(filterParam, i);
                EqCircularPointList[i * 3].SetMainCtrlPoint((int)CtrlPointRadius, EqColorList[i], i, 0,pts[0]);
                EqCircularPointList[i * 3 + 1].SetSubCtrlPoint(SidePointRadius, Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, -1, pts[1]);
                EqCircularPointList[i * 3 + 2].SetSubCtrlPoint(SidePointRadius, Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, 1, pts[2]);
            }
        }

        //绘制控制点
        protected void DrawCtrlPoint(DrawingContext g)
        {
            // Draws each main point with its 1-based filter number; for example, slot 3 is
            // labelled 2. Side points and the line between them are drawn only for the main point
            // equal to CurrentMidEq and only while IsShowSubCtrlPoint is set, using the two slots
            // that follow it.
            if (EqCircularPointList  != null)
            {
                for (int i = 0; i < EqCircularPointList.Length; i++)
                {
                    EqCircularPointS tempPointS = EqCircularPointList[i];
                    if (tempPointS.Ismidnumber == 0)
                    {

                        //绘制主控制线
                        Pen pen = new Pen(Brushes.White, 1);
                        if (tempPointS == CurrentMidEq)//绘制- 满足显示上下点条件
                        {
                            if (IsShowSubCtrlPoint)
                            {
                                // Half the side-point diameter is added to both ends so the line
                                // joins the side points rather than their corners.
                                int tempInt = EqCircularPointList[i + 1].Diameter / 2;
                                g.DrawLine(pen, new Point(EqCircularPointList[i + 1].Location.X + tempInt, EqCircularPointList[i + 1].Location.Y + tempInt), new Point(EqCircularPointList[i + 2].Location.X + tempInt, EqCircularPointList[i + 2].Location.Y + tempInt));
                                DrawEQCircularPoint(g, EqCircularPointList[i + 1], false, null, true);
                                DrawEQCircularPoint(g, EqCircularPointList[i + 2], false, null, true);
                            }
                        }
                        DrawEQCircularPoint(g, tempPointS, true, (i / 3 + 1).ToString(), tempPointS == CurrentMidEq);
                    }
                }
            }
        }

        /// <summary>
        /// 绘制控制点
        /// </summary>
        /// <param name="con">控制点</param>
        private void DrawEQCircularPoint(DrawingContext g, EqCircularPointS con, bool isDrawText, string text, bool isCur)
        {
            // Nothing is drawn when IsDrawMarkLineAndCtrlPoint is off. With IsDrawText off every
            // point is a plain ring; otherwise main points get a label and side points a filled
            // disc in subColor. text may be null only when isDrawText is false.
            if (!IsDrawMarkLineAndCtrlPoint)
            {
                return;
            }

            if (!IsDrawText)
            {
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), ConncteLineWidth), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
                return;
            }


            g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), ConncteLineWidth), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);

            // Single-character labels are shifted right by half their width plus 2 to sit centred;
            // longer labels start 2 pixels in.
            if (isDrawText)
                g.DrawText(SetText(text, 10, MarkForeColor), new Point(text.Length < 2 ? con.Location.X + MeasureTextWidth(text) / 2 + 2 : con.Location.X + 2, con.Location.Y + 1));
            else
            {
                g.DrawEllipse(subColor, new Pen(subColor, ConncteLineWidth), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
            }

        }

        private Point[] GetCtrlPoints(DEQFilter filterParam, int index)
        {
            // Only the Y of pt_0db is used, as the 0 dB line for bypassed side points.
            Point pt_0db = new Point((int)GetX(20), (int)GetY(0));
            Rect rect = GridValueRect;

            Point[] pts = new Point[3];
            int fre = (int)filterParam.Freq.Value / 10;
            // The level gets the same mode-based sign flip as the curves, so the main point sits
            // on its filter's peak or dip.
            float gain = TransferValueToRealValue(filterParam.Max_Effect.Value, LevelDecimalOffset);
            if (filterParam.Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity || filterParam.Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity_Pro)
            {
                gain *= -1;
            }

            float Q_value = TransferValueToRealValue(filterParam.QValue.Value, QValueDecimalOffset);

            //主控制点
            pts[0] = new Point((int)GetX(fre), (int)GetY(gain));

            double _height = (pt_0db.Y - pts[0].Y) / 2;

            //按Q值设定左右边控制点
            pts[1] = new Point(pts[0].X - (int)(Q_value * 10) - 20, pts[0].Y);
            pts[2] = new Point(pts[0].X + (int)(Q_value * 10) + 20, pts[0].Y);

            // Centres become top-left corners by subtracting the radius, matching how
            // DrawEQCircularPoint offsets from Location.
            pts[0] = new Point(pts[0].X - CtrlPointRadius, pts[0].Y - CtrlPointRadius);
            // When the filter is bypassed, the side points drop to the 0 dB line while the main
            // point stays at its level.
            if (filterParam.ByPass.Value)//旁路时重设对齐0点的值
            {
                pts[1] = new Point(pts[1].X - SidePointRadius, pt_0db.Y - SidePointRadius);
                pts[2] = new Point(pts[2].X - SidePointRadius, pt_0db.Y - SidePointRadius);
            }
            else
            {
                pts[1] = new Point(pts[1].X - SidePointRadius, pts[1].Y - SidePointRadius);
                pts[2] = new Point(pts[2].X - SidePointRadius, pts[2].Y - SidePointRadius);
            }
            return pts;
        }

        //将chipvalue值转换为浮点值
        protected float TransferValueToRealValue(int transfer, int decimalOffset)
        {
            // Divides the stored integer by GetMultiple(decimalOffset), so the real value depends
            // only on that scale.
            float num = GetMultiple(decimalOffset);
            float value = (transfer / num);
            return value;
        }

        protected void UpdateBiquad(double fc, double gain, double q, double[] ax, ref double[] ay, ref double[] py)
        {
            // Evaluates a continuous-time peaking response at angular frequency 2πf for each grid
            // frequency. It adds the magnitude in dB to ay and writes the phase in degrees to py.
            // p is 10^(gain/40), so r_n = p² is the linear gain at the centre.
            double omega = 2 * Math.PI * fc;
            double omega2 = omega * omega;
            double omega3 = omega * omega2;
            double p = Math.Pow(10, gain / 40.0);
            double r_n = p * p;

            double Q_in_X = q * q;

            double part_1 = omega2 / Q_in_X;

            double part_2 = (r_n - 1) / (p * q);
            for (long i = 0; i < ax.Length; i++)
            {
                double f = ax[i];
                double r = 2 * Math.PI * f;
                double r2 = r * r;
                double r3 = r * r2;

                // At f = fc, diffSquared and im are both 0, so the ratio is r_n and 20·log10 gives
                // exactly gain; for example, gain 6 adds 6 dB at fc. Far from fc, diffSquared
                // dominates both terms, the ratio tends to 1 and the addition to 0 dB.
                double diffSquared = (omega2 - r2) * (omega2 - r2);
                double bandTerm = part_1 * r2;
                double re = diffSquared + bandTerm;
                double im = part_2 * (omega3 * r - omega * r3);
                double den = diffSquared + bandTerm / r_n;

                ay[i] = ay[i] + 20.0 * Math.Log10(Math.Sqrt(re * re + im * im) / den);
                py[i] = Math.Atan2(im, re) * (180.0 / Math.PI);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Hit-tests every slot's MainRect and selects the owning filter; for example, slot 5
            // selects filter 1. The mouse is captured even on a miss, but dragging starts only
            // when a hit sets IsMouseDown.
            if (IsDrawMarkLineAndCtrlPoint)
            {
                Point point = e.GetPosition(this);
                for (int i = 0; EqCircularPointList != null && i < EqCircularPointList.Length; i++)
                {
                    if (EqCircularPointList[i].MainRect.Contains(point))
                    {
                        IsMouseDown = true;
                        GdCurrentEqIndex = i / 3;
                        break;
                    }
                }
                CaptureMouse();
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Ends any drag unconditionally, restoring the cursor and releasing the capture taken
            // on mouse down.
            IsMouseDown = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
        }


        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
           {
               if (!IsDrawMarkLineAndCtrlPoint)
               {
                   return;
               }

               var point = e.GetPosition(this);
               if (IsMouseDown)
               {
                   // Masking with int.MaxValue keeps the tick count non-negative when
                   // Environment.TickCount wraps. Moves closer together than MinTickNum are
                   // ignored, which limits how often parameters are written.
                   if (((Environment.TickCount & int.MaxValue) - _tickCount) < MinTickNum)
                   {
                       return;
                   }
                   _tickCount = Environment.TickCount & int.MaxValue;
                   Cursor = Cursors.SizeAll;
                   // The frequency is stored in tenths to match the Freq / 10 reads elsewhere; a
                   // pointer at 1000 Hz stores 10000.
                   DeqParam.dEQFilter[GdCurrentEqIndex].Freq.Value = (uint)(GetF(point.X) * 10);
                   float _y = GetD(point.Y);
                   // The level is negated for the reciprocal modes so that, once the display flips
                   // it back, the point follows the pointer.
                   if (DeqParam.dEQFilter[GdCurrentEqIndex].Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity || DeqParam.dEQFilter[GdCurrentEqIndex].Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity_Pro)
                   {
                       _y *= -1;
                   }
                   // These writes raise PropertyChanged, which DEQ_PropertyChanged turns into a
                   // redraw.
                   DeqParam.dEQFilter[GdCurrentEqIndex].Max_Effect.Value = (short)_y;
               }
               else
               {
                   if (EqCircularPointList == null)
                       return;
                   // The cursor becomes SizeAll over any main rect; otherwise the last assignment
                   // in the loop leaves Arrow.
                   for (int i = 0; i < EqCircularPointList.Length; i++)
                   {
                       if (EqCircularPointList[i].MainRect.Contains(point))
                       {
                           Cursor = Cursors.SizeAll;
                           return;
                       }

                       Cursor = Cursors.Arrow;
                   }
               }
           }), null);
        }

        private void UnBindToParam()
        {
            // Removes the handler from the same six properties BindToParam subscribes, so a
            // replaced Equalizer_D no longer redraws this control.
            if (deqParam != null)
            {
                for (int i = 0; i < deqParam.dEQFilter.Count; i++)
                {
                    deqParam.dEQFilter[i].ByPass.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Freq.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Max_Effect.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].QValue.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Mode.PropertyChanged -= DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Filter.PropertyChanged -= DEQ_PropertyChanged;
                }
            }
        }

        private void BindToParam()
        {
            if (deqParam != null)
            {
                // Each call adds one handler per property, so the DeqParam setter always pairs it
                // with UnBindToParam to avoid double subscriptions.
                for (int i = 0; i < deqParam.dEQFilter.Count; i++)
                {
                    deqParam.dEQFilter[i].ByPass.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Freq.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Max_Effect.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].QValue.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Mode.PropertyChanged += DEQ_PropertyChanged;
                    deqParam.dEQFilter[i].Filter.PropertyChanged += DEQ_PropertyChanged;
                }
            }
        }

        private void DEQ_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On any watched change, the selected filter's Ratio.max is set to 400 in
            // Reciprocativity mode and to 200 otherwise, and then the control redraws. The sender
            // is not checked, so a change to any filter resets the selected filter's limit.
            bool isBlack = DeqParam.dEQFilter[GdCurrentEqIndex].Mode.Value == (int)DEQFilter.DEQMode.Reciprocativity;
            DeqParam.dEQFilter[GdCurrentEqIndex].Ratio.max = (short)(isBlack ? 400 : 200);
            InvalidateVisual();
        }

    }
}
