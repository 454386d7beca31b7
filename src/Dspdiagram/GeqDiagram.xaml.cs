/*
 * Draws an interactive graphic-equalizer response over the BaseDiagram grid and lets the user drag
 * band gains. Assigning GeqParam subscribes to the Equalizer_G values and builds one Filter per
 * gain band, taking frequency from FreqMarkS, Q from Bandwidth and bypass from ByPassAll, plus
 * three control-point slots per band. Later property changes resync those filters and invalidate
 * the visual. Each OnRender sums a peaking-filter magnitude per band at one sample per pixel
 * column, keeps one point per column in _pointsCur, draws a line through them, fills the area
 * below, then positions and draws the control points. Dragging a main point writes the new gain to
 * the local Filter and back into GEQGain, whose change notification triggers the next redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// GeqDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class GeqDiagram : BaseDiagram
    {
        private bool _IsShowSubCtrlPoint;
        /// <summary>
        /// The 31 standard third-octave centre frequencies. InitGeqCircularPointList assigns entry
        /// i to band i, so the bound parameter may have at most 31 gain bands.
        /// </summary>
        public double[] FreqMarkS = new double[]
        {
            20, 25, 31.5, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315,
            400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500,
            3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000
        };

        /// <summary>
        /// Main point whose side points and connecting line DrawCtrlPoint shows when
        /// IsShowSubCtrlPoint is set. It is compared by reference with entries of
        /// EqCircularPointList.
        /// </summary>
        protected EqCircularPointS CurrentMidEq;
        protected bool ChangeAll;
        protected bool BypassAll;
        /// <summary>
        /// Three slots per band: index 3i is the band's main point, 3i+1 its left side point and
        /// 3i+2 its right side point. Hit tests map a slot back to its band with i / 3.
        /// </summary>
        protected EqCircularPointS[] EqCircularPointList;
        /// <summary>
        /// Optional extra curve. MergeEqLines adds its offsets from the zero line onto the computed
        /// response; when it is null or empty the response is drawn unchanged.
        /// </summary>
        protected Point[] LinePoints;
        protected EqCircularPointS MouseEq;
        public NotifyValue<bool> ParamByPassAll;

        protected int TickCount;
        public EventHandler CurrentEQIndexChanged;
        private int _gdCurrentEqIndex;
        private System.Windows.Media.SolidColorBrush subColor = Brushes.Orange;
        private bool _isDrawText = true;
        private List<SolidColorBrush> CtrlPointColor = new List<SolidColorBrush>();
        /// <summary>
        /// Colours indexed by band number in UpdateCtrlPoints; the constructor replaces this list.
        /// </summary>
        public List<Color> EqColorList = new List<Color>();
        /// <summary>
        /// One Filter per entry of GEQGain, in the same order, so FilterParamList[i] and GEQGain[i]
        /// describe the same band.
        /// </summary>
        protected List<Filter> FilterParamList = new List<Filter>();
        /// <summary>
        /// Decimal offsets for TransferValueToRealValue. Gains are stored scaled by 10 (the mouse
        /// handler writes GetD × 10), and Q values are stored as Bandwidth × 100.
        /// </summary>
        protected int LevelDecimalOffset = 1;
        protected int QValueDecimalOffset = 2;
        /// <summary>
        /// Radius of side points. GetCtrlPoints subtracts it to turn a centre into the point's
        /// stored location.
        /// </summary>
        protected int SidePointRadius = 4;

        public GeqDiagram()
        {
            this.InitializeComponent();
            // The vertical axis spans ±18 dB, matching MaxDb and MinDb below; the horizontal marks
            // run up to 20 kHz.
            this.VerMarkValues = new float[]{
                -18f, -15f, -12, -8, -4, 0, 4, 8, 12, 15, 18
                                };
            this.HorMarkValues = new float[] { 0, 20f, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            this.MaxDb = 18;
            this.MinDb = -18;
            // UpdateCtrlPoints truncates this to 7 when sizing main points, while GetCtrlPoints
            // offsets their location by the full 7.5.
            this.CtrlPointRadius = 7.5;
            // Ten colours largely repeat down the list, giving 31 entries to match the 31 bands
            // FreqMarkS allows.
            EqColorList = new List<Color>
            {
               Color.FromArgb((byte)255, (byte)220, (byte)20, (byte)60), Color.FromArgb((byte)255, (byte)0, (byte)0, (byte)255),
              Color.FromArgb((byte)255, (byte)255, (byte)255, (byte)0), Color.FromArgb((byte)255, (byte)0, (byte)255, (byte)255),Color.FromArgb((byte)255, (byte)255, (byte)0, (byte)255),
              Color.FromArgb((byte)255, (byte)255, (byte)105, (byte)180), Color.FromArgb((byte)255, (byte)112, (byte)128, (byte)144),
              Color.FromArgb((byte)255, (byte)65, (byte)105, (byte)225), Color.FromArgb((byte)255, (byte)218, (byte)165, (byte)32),
              Color.FromArgb((byte)255, (byte)139, (byte)69, (byte)19), Color.FromArgb((byte)255, (byte)220, (byte)20, (byte)60),
              Color.FromArgb((byte)255, (byte)0, (byte)0, (byte)255), Color.FromArgb((byte)255, (byte)255, (byte)255, (byte)0),Color.FromArgb((byte)255, (byte)0, (byte)255, (byte)255),
              Color.FromArgb((byte)255, (byte)255, (byte)0, (byte)255), Color.FromArgb((byte)255, (byte)255, (byte)105, (byte)180),
              Color.FromArgb((byte)255, (byte)112, (byte)128, (byte)144), Color.FromArgb((byte)255, (byte)65, (byte)105, (byte)225),
              Color.FromArgb((byte)255, (byte)218, (byte)165, (byte)32), Color.FromArgb((byte)255, (byte)139, (byte)69, (byte)19),
              Color.FromArgb((byte)255, (byte)220, (byte)20, (byte)60), Color.FromArgb((byte)255, (byte)0, (byte)0, (byte)255),
              Color.FromArgb((byte)255, (byte)255, (byte)255, (byte)0), Color.FromArgb((byte)255, (byte)0, (byte)255, (byte)255),Color.FromArgb((byte)255, (byte)255, (byte)0, (byte)255),
              Color.FromArgb((byte)255, (byte)255, (byte)105, (byte)180), Color.FromArgb((byte)255, (byte)112, (byte)128, (byte)144),
              Color.FromArgb((byte)255, (byte)65, (byte)105, (byte)225), Color.FromArgb((byte)255, (byte)218, (byte)165, (byte)32),
              Color.FromArgb((byte)255, (byte)139, (byte)69, (byte)19), Color.FromArgb((byte)255, (byte)255, (byte)105, (byte)180)
            };
        }

        /// <summary>
        /// 非当前控制点的颜色
        /// </summary>
        public SolidColorBrush SubColor
        {
            get => this.subColor;
            set
            {
                this.subColor = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// 是否显示子控制点
        /// </summary>
        public bool IsShowSubCtrlPoint
        {
            get => this._IsShowSubCtrlPoint;
            set
            {
                this._IsShowSubCtrlPoint = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// 是否显示频率值列表
        /// </summary>
        public bool IsDrawText
        {
            get => this._isDrawText;
            set
            {
                this._isDrawText = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// 当前控制点序号
        /// </summary>
        public int GdCurrentEqIndex
        {
            get => this._gdCurrentEqIndex;
            set
            {
                this._gdCurrentEqIndex = value;
                // Fires with null sender and args on every assignment, even when the index is
                // unchanged. The index also selects the band that a mouse drag edits.
                this.CurrentEQIndexChanged?.Invoke(null, null);
            }
        }

        #region 属性

        public Equalizer_G geqParam = new Equalizer_G();
        public Equalizer_G GeqParam
        {
            get { return geqParam; }
            set
            {
                // Order matters. Handlers are detached from the old parameter before the field is
                // replaced, then attached to the new one, and only then are filters and slots
                // rebuilt to match its band count. Writing the public geqParam field directly
                // skips all of this.
                UnBindToParam();
                geqParam = value;
                BindToParam();
                InitGeqCircularPointList();
                this.InvalidateVisual();
            }
        }

        protected void InitGeqCircularPointList()
        {
            // The list is rebuilt from scratch. Frequencies come from FreqMarkS by position, so
            // GEQGain.Count must not exceed its 31 entries.
            FilterParamList.Clear();
            ParamByPassAll = geqParam.ByPassAll;
            for (int i = 0; i < geqParam.GEQGain.Count; i++)
            {
                Filter filterParam = new Filter();
                filterParam.Freq.Min = 20;
                filterParam.Freq.Max = 20000;
                // The cast to uint truncates the fractional entry, so the 31.5 Hz band is stored
                // as 31.
                filterParam.Freq.Value = (uint)this.FreqMarkS[i];
                filterParam.Gain.Value = this.geqParam.GEQGain[i].Value;
                // Every band shares the one Bandwidth value; the factor 100 pairs with the
                // QValueDecimalOffset of 2 used when it is read back.
                filterParam.QValue.Value = this.GeqParam.Bandwidth.Value * 100;
                filterParam.ByPass.Value = this.GeqParam.ByPassAll.Value;
                FilterParamList.Add(filterParam);
            }

            // Three empty control-point slots per band (main, left, right); UpdateCtrlPoints sets
            // their positions on each render.
            EqCircularPointList = new EqCircularPointS[FilterParamList.Count * 3];
            for (int i = 0; i < EqCircularPointList.Length; i++)
            {
                EqCircularPointList[i] = new EqCircularPointS();
            }
        }

        protected void UnBindToParam()
        {
            // Removal passes new delegates for the same target and method, which delegate equality
            // matches to the ones added in BindToParam.
            if (this.geqParam is not null)
            {
                for (int i = 0; i < geqParam.GEQGain.Count; i++)
                {
                    this.geqParam.GEQGain[i].PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
                }
                geqParam.ByPassAll.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
                geqParam.Bandwidth.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
                geqParam.FlattenAll.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
            }
        }

        protected void BindToParam()
        {
            if (this.geqParam is not null)
            {
                // Every band gain and the three shared values are wired to one handler, so a
                // change to any of them triggers a full resync in GEQ_PropertyChanged.
                for (int i = 0; i < geqParam.GEQGain.Count; i++)
                {
                    this.geqParam.GEQGain[i].PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
                }
                geqParam.ByPassAll.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
                geqParam.Bandwidth.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
                geqParam.FlattenAll.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.GEQ_PropertyChanged);
            }
        }

        private void GEQ_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies gain, Q and bypass for every band on any change, whichever value fired;
            // frequencies are fixed and not refreshed. Indexing GEQGain by filter index relies on
            // both lists having been built together in InitGeqCircularPointList.
            if (FilterParamList.Count > 0)
            {
                for (int i = 0; i < FilterParamList.Count; i++)
                {
                    this.FilterParamList[i].Gain.Value = geqParam.GEQGain[i].Value;
                    this.FilterParamList[i].QValue.Value = this.GeqParam.Bandwidth.Value * 100;
                    this.FilterParamList[i].ByPass.Value = this.GeqParam.ByPassAll.Value;
                }
            }
            // FlattenAll changes land here too; the handler does not read FlattenAll itself and
            // only resyncs from GEQGain.
            this.InvalidateVisual();
        }
        #endregion

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (IsDrawMarkLineAndCtrlPoint)
            {
                this.DrawBase(drawingContext, true);
            }

            // Without bound bands there is nothing to draw. This also keeps the
            // FilterParamList[GdCurrentEqIndex] lookup in DrawEqLineNew from running on an empty
            // list.
            if (this.FilterParamList == null || this.FilterParamList.Count == 0)
            {
                return;
            }
            // Order matters. DrawEqLineNew fills _pointsCur and pushes a clip that stays in effect
            // for the fill and control points drawn after it. UpdateCtrlPoints must position the
            // slots before DrawCtrlPoint reads them.
            DrawEqLineNew(drawingContext);
            this.UpdateCtrlPoints();
            this.DrawCurve(drawingContext);
            DrawCtrlPoint(drawingContext);
        }

        // 新的均衡器精准线条，已校样
        public void DrawEqLineNew(DrawingContext g)
        {
            int StartFre = 10;
            int EndFre = 20000;
            // Caps how many pixel columns are sampled; columns beyond 2048 are not evaluated.
            int TestPointNum = 2048;//每次采集的点数，越大，曲线越精准，但越耗性能

            double[] TestY = new double[TestPointNum];
            double[] TestX = new double[TestPointNum];

            int StartFreX = (int)GetX(StartFre);
            int EndFreX = (int)GetX(EndFre);
            int ZeroY = (int)this.GetY(0);

            // Gives one test frequency per pixel column between 10 Hz and 20 kHz by converting
            // each column back with GetF. Any unfilled tail of TestX stays 0 and later ends the
            // drawing loop.
            for (int ab = 0; ab < EndFreX - StartFreX && ab < TestX.Length; ab++)
            {
                TestX[ab] = GetF(StartFreX + ab);
            }

            var lablesList = new double[2];

            // Reads the currently selected band, so GdCurrentEqIndex must be a valid band index
            // here.
            var CurParam = FilterParamList[GdCurrentEqIndex];

            var curFr = CurParam.Freq.Value;
            var curGainRV = TransferValueToRealValue(CurParam.Gain.Value, LevelDecimalOffset);

            var curQRV = TransferValueToRealValue(CurParam.QValue.Value, QValueDecimalOffset);
            int curQRV_i = (int)curQRV;
            switch (curQRV_i)
            {
                case 0:
                    curQRV = 0.2f;
                    break;
                case 1:
                    curQRV = 0.4f;
                    break;
                case 2:
                    curQRV = 0.6f;
                    break;
                default:
                    break;
            }
            var curBypass = CurParam.ByPass.Value;
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                var paramItem = FilterParamList[i];
                lablesList[0] = i;
                lablesList[1] = paramItem.Freq.Value; //频率

                lablesList[1] = TransferValueToRealValue(paramItem.Gain.Value, LevelDecimalOffset);//增益
                float gainRealValue = TransferValueToRealValue(paramItem.Gain.Value, LevelDecimalOffset);
                // Each band's real Q value is mapped by its integer part: 0.x becomes 0.2, 1.x
                // becomes 0.4, 2.x becomes 0.6, and 3 or more is used as is. The reciprocal is the
                // q passed to UpdateBiquad, so 1.5 gives q = 2.5 and 3.2 gives q = 0.3125.
                curQRV = TransferValueToRealValue(paramItem.QValue.Value, QValueDecimalOffset);
                curQRV_i = (int)curQRV;
                switch (curQRV_i)
                {
                    case 0:
                        curQRV = 0.2f;
                        break;
                    case 1:
                        curQRV = 0.4f;
                        break;
                    case 2:
                        curQRV = 0.6f;
                        break;
                    default:
                        break;
                }
                lablesList[1] = 1 / curQRV;
                lablesList[1] = paramItem.ByPass.Value ? 0 : 1;//是否开启，开启1关闭0

                // Each band adds its dB response into the shared TestY, so the plotted curve is
                // the sum of all bands.
                UpdateBiquad(paramItem.Freq.Value, gainRealValue, 1 / curQRV, TestX, ref TestY);
            }
            this.ChangeAll = false;
            this.BypassAll = false;

            // Pixel points of the summed curve, rebuilt on every render.
            _pointsCur.Clear();

            List<Point> points = new List<Point>();
            EqLinePoint point1 = new EqLinePoint();

            // Converts samples to pixels and keeps one point per column. A sample sharing the
            // previous sample's column replaces the last kept point only if it lies further from
            // the zero line: smaller Y above ZeroY, larger Y below. The comparison is with the
            // preceding sample, not the kept point, so Y values 50, 60, 55 in one column above
            // ZeroY end with 55 kept.
            for (int ab = 0; ab < TestY.Length; ab++)
            {
                // A zero frequency marks the unfilled tail of TestX.
                if (TestX[ab] == 0)
                {
                    break;
                }
                var item = new EqLinePoint((long)(int)GetX(TestX[ab]), (long)(int)GetY(TestY[ab]));
                if (item.X == point1.X)
                {
                    //当点横坐标相同，只选取一个点的值
                    if (item.Y < ZeroY)
                    {
                        if (item.Y < point1.Y)
                        //若y轴数值较小时再使用，使得曲线缩小时限制最大波段于零线上方
                        {
                            _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(item);
                            points.Add(new Point((int)item.X, (int)item.Y));
                        }
                    }
                    else
                    {
                        //若y轴数值较大时再使用，使得曲线放大时,限制最小波段于零线下方
                        if (item.Y > point1.Y)
                        {
                            _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(item);
                            points.Add(new Point((int)item.X, (int)item.Y));
                        }
                    }
                }
                else
                {
                    _pointsCur.Add(item);
                    points.Add(new Point((int)item.X, (int)item.Y));
                }
                point1 = item;
            }

            //效验曲线合并方法
            MergeEqLines();

            // Restricts everything drawn afterwards in this render to the plot area inside
            // BgMargin. No matching pop follows, so the fill and control points are clipped too.
            var clipGeo = new RectangleGeometry(new Rect(BgMargin.Left, BgMargin.Top, ActualWidth - BgMargin.Left - BgMargin.Right, ActualHeight - BgMargin.Top - BgMargin.Bottom));
            g.PushClip(clipGeo);

            //刷新图像
            RefreshGraph(g);
        }

        protected void DrawCurve(DrawingContext g)
        {
            // Needs the points computed by DrawEqLineNew earlier in the same render.
            if (_pointsCur.Count == 0)
            {
                return;
            }
            var gridValueRect = this.GridValueRect;

            StreamGeometry streamGeometry = new StreamGeometry();
            Point[] array = new Point[_pointsCur.Count];
            for (int j = 0; j < _pointsCur.Count; j++)
            {
                // Clamps each point vertically into the plot area so the filled shape never
                // extends above or below the grid.
                int y = (int)((EqLinePoint)_pointsCur[j]).Y;
                if (y < BgMargin.Top)
                {
                    y = (int)BgMargin.Top;
                }
                else if (y > BgMargin.Top + graphHeight)
                {
                    y = (int)(BgMargin.Top + graphHeight);
                }
                array[j] = new Point((int)((EqLinePoint)_pointsCur[j]).X, y);
            }
            using (StreamGeometryContext streamGeometryContext = streamGeometry.Open())
            {
                // Traces the curve, then runs unstroked edges down to the bottom edge at 20 kHz,
                // across to the left margin and back to the start. This closes the region under
                // the curve for filling.
                streamGeometryContext.BeginFigure(array.First(), isFilled: true, isClosed: true);
                streamGeometryContext.PolyLineTo(array.ToList(), isStroked: true, isSmoothJoin: true);
                streamGeometryContext.LineTo(new Point(GetX(20000), BgMargin.Top + (int)graphHeight), isStroked: false, isSmoothJoin: true);
                streamGeometryContext.LineTo(new Point(BgMargin.Left, BgMargin.Top + (int)graphHeight), isStroked: false, isSmoothJoin: true);
                streamGeometryContext.LineTo(array.First(), isStroked: false, isSmoothJoin: true);
            }
            // The fill uses FillPathColor with Diaphaneity as alpha; the transparent pen leaves
            // the visible outline to RefreshGraph.
            g.DrawGeometry(new SolidColorBrush(Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)), new Pen(Brushes.Transparent, 1.0), streamGeometry);
        }

        /// <summary>
        /// Holds EqLinePoint objects; MergeEqLines adjusts their Y in place.
        /// </summary>
        private readonly ArrayList _pointsCur = new ArrayList();//当前绘制的线条点集

        /// <summary>
        /// 精度值，每两个拟合点间点的个数
        /// </summary>
        private readonly int _precision = 1;

        /// <summary>
        /// 更新控制点位置
        /// </summary>
        protected void UpdateCtrlPoints()
        {
            // Recomputes all three slots of every band from the current filter values. The main
            // slot gets the band's colour and marker 0; the side slots get SubColor at full
            // opacity with markers -1 and 1.
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                Filter filterParam = FilterParamList[i];
                Point[] ctrlPoints = this.GetCtrlPoints(filterParam, i);
                this.EqCircularPointList[i * 3].SetMainCtrlPoint(
                    (int)CtrlPointRadius, EqColorList[i], i, 0, ctrlPoints[0]);
                this.EqCircularPointList[i * 3 + 1].SetSubCtrlPoint(this.SidePointRadius,
                    Color.FromArgb((byte)255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, -1, ctrlPoints[1]);
                this.EqCircularPointList[i * 3 + 2].SetSubCtrlPoint(this.SidePointRadius,
                    Color.FromArgb((byte)255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, 1, ctrlPoints[2]);
            }
        }

        /// <summary>
        /// 绘制二联滤波器控制点
        /// </summary>
        /// <param name="g"></param>
        protected void DrawCtrlPoint(DrawingContext g)
        {
            if (EqCircularPointList == null)
            {
                return;
            }
            for (int i = 0; i < EqCircularPointList.Length; i++)
            {
                EqCircularPointS eqCircularPoint = EqCircularPointList[i];
                // Only main slots are visited directly. Their side points are reached as the next
                // two slots, which relies on the main-left-right layout.
                if (eqCircularPoint.Ismidnumber == 0)
                {
                    Pen linePen = new Pen(Brushes.White, 1.0);
                    if (eqCircularPoint == CurrentMidEq && IsShowSubCtrlPoint)
                    {
                        // Joins the two side points with a white line, offsetting each stored
                        // location by half a side diameter.
                        int radius = EqCircularPointList[i + 1].Diameter / 2;
                        g.DrawLine(linePen, new Point(EqCircularPointList[i + 1].Location.X + radius, EqCircularPointList[i + 1].Location.Y + radius), new Point(EqCircularPointList[i + 2].Location.X + radius, EqCircularPointList[i + 2].Location.Y + radius));
                        this.DrawEQCircularPoint(g, EqCircularPointList[i + 1], false, null, true);
                        this.DrawEQCircularPoint(g, EqCircularPointList[i + 2], false, null, true);
                    }
                    // The label is the 1-based band number: slot 6 gives 6 / 3 + 1 = 3.
                    this.DrawEQCircularPoint(g, eqCircularPoint, true, (i / 3 + 1).ToString(), eqCircularPoint == CurrentMidEq);
                }
            }
        }
        /// <summary>
        /// 绘制二联滤波器控制点
        /// </summary>
        /// <param name="g"></param>
        /// <param name="con"></param>
        /// <param name="isDrawText"></param>
        /// <param name="text"></param>
        private void DrawEQCircularPoint(DrawingContext g, EqCircularPointS con, bool isDrawText, string text, bool isCur)
        {
            if (IsDrawMarkLineAndCtrlPoint == false)
            {
                return;
            }
            if (IsDrawText == false)
            {
                // Draws an outline circle of radius Diameter, centred Diameter to the right of and
                // below Location. When labels are off, only this outline is drawn.
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), ConncteLineWidth), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
            }
            else
            {
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), ConncteLineWidth), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
                // Main points get their number as text; side points (isDrawText false) are filled
                // solid with SubColor instead.
                if (isDrawText)
                {
                    FormattedText formattedText3 = this.SetText(text, 10, Brushes.White);
                    // One-character labels are shifted right by half their measured width plus 2,
                    // to sit nearer the circle's middle; longer labels start 2 pixels in.
                    g.DrawText(formattedText3, new Point((text.Length < 2) ? (con.Location.X + this.MeasureTextWidth(text) / 2.0 + 2.0) : (con.Location.X + 2.0), con.Location.Y + 1.0));
                }
                else
                {
                    g.DrawEllipse(SubColor, new Pen(SubColor, ConncteLineWidth), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
                }
            }
        }

        /// <summary>
        /// 转换值的实际值
        /// </summary>
        /// <param name="transfer"></param>
        /// <param name="decimalOffset"></param>
        /// <returns></returns>
        protected float TransferValueToRealValue(int transfer, int decimalOffset)
        {
            // Divides the stored integer by the factor GetMultiple returns for the offset, without
            // rounding.
            float multiple = this.GetMultiple(decimalOffset);
            return ((float)transfer) / multiple;
        }

        protected void UpdateBiquad(
            double fc,
            double gain,
            double q,
            double[] x,
            ref double[] y)
        {
            // Computes the magnitude of an analog peaking filter with centre angular frequency wc
            // = 2πfc; mu² = 10^(gain/20) is the linear peak gain.
            double piT2fc = 2 * Math.PI * fc;
            double wc2 = piT2fc * piT2fc;
            double wc3 = piT2fc * wc2;
            double mu = Math.Pow(10, gain / 40);
            double mu2 = mu * mu;
            double q2 = q * q;
            double k = wc2 / q2;
            double v = (mu2 - 1) / (mu * q);

            // Adds each test frequency's dB magnitude to y[i]. At w = wc both (wc² − w²) and p1
            // vanish, so the ratio is mu² and exactly gain dB is added; gain 6 adds 6 dB at fc. At
            // w = 0 the ratio is 1, so the zero tail entries of TestX add nothing.
            for (long i = 0; i < x.Length; i++)
            {
                double pointRealF = x[i];
                double piT2w = 2.0 * Math.PI * pointRealF;
                double w2 = piT2w * piT2w;
                double w3 = piT2w * w2;
                double temp_2 = (wc2 - w2) * (wc2 - w2);
                double w2_final = k * w2;
                double x1 = temp_2 + w2_final;
                double p1 = v * (wc3 * piT2w - piT2fc * w3);
                double p2 = temp_2 + w2_final / mu2;
                y[i] += 20 * Math.Log10(Math.Sqrt(x1 * x1 + p1 * p1) / p2);
            }
        }

        private void RefreshGraph(DrawingContext g)
        {
            // Draws the curve as segments along a natural cubic spline through _pointsCur.
            // Successive segments alternate between linePen1 and linePen2, which are built
            // identically.
            var linePen = new Pen(this.ConncteLineColor, this.ConncteLineWidth);
            var linePen1 = new Pen(this.ConncteLineColor, this.ConncteLineWidth);
            var linePen2 = new Pen(this.ConncteLineColor, this.ConncteLineWidth);
            var linePen3 = (Pen)null;
            var currLinePen = linePen1;

            int iCurNum = this._pointsCur.Count;
            float[] Y = new float[iCurNum];
            float[] X = new float[iCurNum];
            float Y1, X1, Y2, X2;
            X1 = 0;
            Y1 = 0;
            int M = _precision;
            float xiM;
            float xiM1;
            if (iCurNum > 0)
            {
                for (int i = 0; i < iCurNum; i++)
                {
                    EqLinePoint Point = (EqLinePoint)(this._pointsCur[i]);
                    X[i] = Point.X;
                    Y[i] = Point.Y;
                }
                if (iCurNum > 1)
                {
                    float dxi;
                    float[] u = new float[iCurNum];
                    float[] d = new float[iCurNum];
                    // d[i] is the horizontal gap between neighbouring points; the column collapse
                    // in DrawEqLineNew puts adjacent kept points in different columns.
                    for (int i = 1; i <= iCurNum - 1; i++)
                    {
                        d[i] = X[i] - X[i - 1];
                    }
                    if (iCurNum > 2)
                    {
                        float[] a = new float[iCurNum - 1];
                        float[] b = new float[iCurNum - 1];
                        float[] c = new float[iCurNum - 1];
                        // Builds the tridiagonal system for the second derivatives u at interior
                        // points 1 to n−2. u[0] and u[n−1] stay 0, which makes the spline natural
                        // at both ends.
                        for (int i = 1; i <= iCurNum - 2; i++)
                        {
                            b[i] = (d[i] + d[i + 1]) / 3.0f;
                            c[i] = d[i + 1] / 6.0f;
                            a[i] = d[i] / 6.0f;
                            u[i] = (Y[i + 1] - Y[i]) / d[i + 1] - (Y[i] - Y[i - 1]) / d[i];
                        }
                        SolveTridiag(a, b, c, ref u, iCurNum - 2);
                    }
                    X1 = X[0];
                    Y1 = Y[0];
                    try
                    {
                        // A zero-length line at the first point starts the path.
                        g.DrawLine(currLinePen, new Point(X1, Y1), new Point(X1, Y1));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message + " x1={0} y1={1} x2={0} y2={1}", X1, Y1);
                    }

                    // Evaluates the spline M times per interval. With _precision at 1, j = M gives
                    // xiM = 0 and xiM1 = d[i], so Y2 reduces to Y[i] and X2 to X[i]. Each segment
                    // is therefore a straight line between neighbouring points.
                    for (int i = 1; i <= iCurNum - 1; i++)
                    {
                        for (int j = 1; j <= M; j++)
                        {
                            dxi = d[i] * j / M;
                            xiM = d[i] - dxi;
                            xiM1 = dxi;
                            Y2 = ((-u[i - 1] / 6 * (xiM + d[i]) * xiM1 + Y[i - 1]) * xiM + (-u[i] / 6 * (xiM1 + d[i]) * xiM + Y[i]) * xiM1) / d[i];
                            X2 = X[i - 1] + xiM1;

                            currLinePen = (linePen3 is null || linePen3 == linePen2) ? linePen1 : linePen2;
                            linePen3 = currLinePen;
                            // A failed segment is logged to the console and skipped. X1 and Y1
                            // still advance, so the next segment starts at its end.
                            try
                            {
                                g.DrawLine(currLinePen, new Point(X1, Y1), new Point(X2, Y2));
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + " x1={0} y1={1} x2={2} y2={3}", X1, Y1, X2, Y2);
                            }

                            X1 = X2;
                            Y1 = Y2;

                        }
                    }
                }
            }
        }

        private void MergeEqLines()
        {
            // Nothing to merge unless LinePoints has been supplied.
            if (LinePoints == null || LinePoints.Length == 0)
            {
                return;
            }
            int zeroY = (int)GetY(0);

            int startIndex = 0;
            // Aligns the two curves at the first computed point whose X equals LinePoints[0].X;
            // without a match, merging starts at index 0.
            for (int t = 0; t < _pointsCur.Count; t++)
            {
                if (LinePoints[0].X == ((EqLinePoint)(this._pointsCur[t])).X)
                {
                    startIndex = t;
                    break;
                }
            }

            // The upper bound is the smaller of the two counts, applied to the _pointsCur index.
            int min = _pointsCur.Count;
            if (this._pointsCur.Count > LinePoints.Length)
            {
                min = LinePoints.Length;
            }

            // Adds each LinePoints offset from the zero line to the matching computed point,
            // summing the two responses in pixel space. A LinePoints Y 10 pixels above zeroY moves
            // the point up by 10.
            for (int i = startIndex; i < min; i++)
            {
                ((EqLinePoint)this._pointsCur[i]).Y = (long)(((EqLinePoint)_pointsCur[i]).Y + LinePoints[i - startIndex].Y - zeroY);
            }
        }

        /// <summary>
        /// Thomas algorithm over indices 1..n: forward elimination from 2 to n, then back
        /// substitution, leaving the solution in b. sub and diag are overwritten and index 0 is
        /// ignored. No pivoting is done; for positive gaps, (d[i]+d[i+1])/3 exceeds d[i]/6 +
        /// d[i+1]/6, so the system is diagonally dominant.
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

        //新UI返回值
        private Point[] GetCtrlPoints(Filter filterParam, int index)
        {
            // Reference point on the zero-gain row; only its Y is used.
            Point pointZero = new Point((int)GetX((int)20), (int)GetY(0));
            Rect real = this.GridValueRect;
            Point[] res = new Point[3];

            int f = (int)filterParam.Freq.Value;   //频率转换
            float gain = this.TransferValueToRealValue(filterParam.Gain.Value, LevelDecimalOffset);//增益
            float q = this.TransferValueToRealValue(filterParam.QValue.Value, QValueDecimalOffset);//q值

            // The main point sits at the band's frequency and gain. Side points sit on the same
            // row, q × 10 + 20 pixels either side, using the raw Q value. Q 1.55 gives (int)15.5 =
            // 15, so the sides are 35 pixels from the centre.
            res[0] = new Point((int)GetX(f), (int)GetY(gain)); //点位位置
            float zerof = (float)pointZero.Y;
            double zerof2 = (zerof - res[0].Y) / 2;
            res[1] = new Point(res[0].X - (int)(q * 10) - 20, res[0].Y);
            res[2] = new Point(res[0].X + (int)(q * 10) + 20, res[0].Y);

            // Converts the centre to a top-left location by subtracting the radius.
            res[0] = new Point(res[0].X - this.CtrlPointRadius, res[0].Y - this.CtrlPointRadius);

            // Side effect: copies the bypass-all flag into BypassAll on every call.
            this.BypassAll = ParamByPassAll.Value;
            // A bypassed band's side points drop to the zero line while its main point stays at
            // its gain.
            if (filterParam.ByPass.Value)
            {
                res[1] = new Point(res[1].X - this.SidePointRadius, pointZero.Y - this.SidePointRadius);
                res[2] = new Point(res[2].X - this.SidePointRadius, pointZero.Y - this.SidePointRadius);
            }
            else
            {
                res[1] = new Point(res[1].X - this.SidePointRadius, res[1].Y - this.SidePointRadius);
                res[2] = new Point(res[2].X - this.SidePointRadius, res[2].Y - this.SidePointRadius);
            }

            return res;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsDrawMarkLineAndCtrlPoint == false || this.EqCircularPointList == null)
            {
                return;
            }
            // Hit-tests every slot's MainRect. The first hit starts a drag of that slot's band (i
            // / 3), so grabbing a side point also selects its band.
            var p = e.GetPosition(this);
            for (int i = 0; i < this.EqCircularPointList.Length; i++)
            {
                if (this.EqCircularPointList[i].MainRect.Contains(p))
                {
                    IsMouseDown = true;
                    GdCurrentEqIndex = (i / 3);
                    break;
                }
            }
            // The mouse is captured even when no point was hit, so moves and the release keep
            // coming to this control.
            this.CaptureMouse();
            base.OnPreviewMouseLeftButtonDown(e);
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
            // Handling is deferred through the dispatcher, and the position is read inside the
            // deferred action.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (IsDrawMarkLineAndCtrlPoint == false || this.EqCircularPointList == null)
                {
                    return;
                }
                var p = e.GetPosition(this);
                if (this.IsMouseDown)
                {
                    // Masking clears the sign bit, so the tick value stays non-negative after
                    // Environment.TickCount wraps. Moves closer than MinTickNum to the previous
                    // accepted one are dropped.
                    int num = Environment.TickCount & int.MaxValue;
                    if (num - _tickCount < BaseDiagram.MinTickNum)
                    {
                        return;
                    }
                    this._tickCount = num;
                    this.Cursor = Cursors.SizeAll;

                    // Only the gain follows the mouse: GetD turns the vertical position into dB,
                    // which is stored × 10 and truncated, so 3.47 becomes 34. Writing GEQGain also
                    // fires GEQ_PropertyChanged, which resyncs all bands and requests the redraw.
                    FilterParamList[GdCurrentEqIndex].Gain.Value = (int)(GetD(p.Y) * 10f);
                    geqParam.GEQGain[GdCurrentEqIndex].Value = (int)(GetD(p.Y) * 10f);
                }
                else
                {
                    // Shows the move cursor while hovering over any slot; each missed slot before
                    // a hit resets it to the arrow.
                    for (int i = 0; i < this.EqCircularPointList.Length; i++)
                    {
                        if (this.EqCircularPointList[i].MainRect.Contains(p))
                        {
                            this.Cursor = Cursors.SizeAll;
                            break;
                        }
                        else
                        {
                            this.Cursor = Cursors.Arrow;
                        }
                    }
                }

                // Base handling runs only when the action did not return early.
                base.OnPreviewMouseMove(e);
            }));
        }
    }
}
