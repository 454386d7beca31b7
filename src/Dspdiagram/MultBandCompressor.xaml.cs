/*
 * Draws a crossover diagram with four draggable frequency handles and lets the user drag them.
 * OnRender places the handles from LowFreq, MidLowFreq, MidHighFreq and HighFreq, then DrawXLine
 * calls UpdateXCurve. UpdateXCurve designs each enabled band's filter as second-order sections,
 * evaluates its magnitude in dB at one frequency per pixel column, and turns the results into
 * screen point lists. The mouse handlers share CurrCtrlIndex and CtrlPointFreq: a left press picks
 * the handle under the cursor, moves rewrite the frequency properties, and release ends the drag.
 * Every setter that changes a value triggers a redraw, and all setters except the two link flags
 * also raise ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// MultBandCompressor.xaml 的交互逻辑
    /// </summary>
    public partial class MultBandCompressor : BaseDiagram
    {
        /// <summary>
        /// Raised with null EventArgs after a band frequency, order, filter type or enable flag
        /// changes; subscribers learn nothing about which value changed and must read the
        /// properties.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Screen points of the low band's magnitude curve, rebuilt by UpdateXCurve on every
        /// render. Points below the plot bottom are skipped, so the list can be shorter than the
        /// pixel count, or empty.
        /// </summary>
        public List<System.Windows.Point> _LowCurve = new List<System.Windows.Point>();
        public List<System.Windows.Point> _HighCurve = new List<System.Windows.Point>();
        /// <summary>
        /// Mid band curve: the mid-low and mid-high responses summed in dB, which is the product of
        /// the two filters' linear gains.
        /// </summary>
        public List<System.Windows.Point> _MidMidCurve = new List<System.Windows.Point>();
        /// <summary>
        /// Overall curve with all four band gains summed. It starts with two points, but
        /// UpdateXCurve replaces it with one point per pixel column, each clamped between the top
        /// and bottom margins.
        /// </summary>
        public System.Windows.Point [] _MergeCurve = new System.Windows.Point[2];

        /// <summary>
        /// Filter order for each band, passed to the designers as n. The default 0 yields zero
        /// sections, which gives a flat 0 dB response for Butterworth and Linkwitz-Riley.
        /// </summary>
        int _LowOct ;
        int _MidLowOct ;
        int _MidHighOct ;
        int _HighOct ;

        FilterType _LowFilType ;
        FilterType _HighFilType ;
        FilterType _MidLowFilType ;
        FilterType _MidHighFilType ;
        /// <summary>
        /// When set, dragging one handle of the pair moves its partner to keep their pixel spacing,
        /// and both handles of the pair change color.
        /// </summary>
        bool _IsLinkLowMid ;
        bool _IsLinkMidHigh ;

        /// <summary>
        /// Handle positions are refreshed before anything is drawn, so hit tests in later mouse
        /// events use the current frequencies. Handles are drawn last so they sit on top of the
        /// curves.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (IsDrawMarkLineAndCtrlPoint) //绘制基底
            {
                DrawBase(drawingContext, true);
            }

            // Frequencies are stored times ten, so LowFreq 2500 places handle 0 at GetX(250). All
            // four handles sit on the 0 dB line.
            CtrlPointFreq = new Point[] {
                new Point(GetX(LowFreq/10),0 + GetY(0)),
                new Point(GetX(MidLowFreq/10),0 + GetY(0)),
                new Point(GetX(MidHighFreq/10),0 + GetY(0)),
                new Point(GetX(HighFreq/10),0 + GetY(0))
            };

            DrawXLine(drawingContext);//绘制X轴线
            
            DrawCtrlPoint(drawingContext);//绘制控制点
        }

        /// <summary>
        /// Crossover frequencies in tenths of a unit: every use divides by 10, so the defaults 2500
        /// and 30000 give 250 and 3000 for the filter design. Integer division drops the last
        /// digit.
        /// </summary>
        int _LowFreq = 2500;
        int _MidLowFreq = 2500;
        int _MidHighFreq = 30000;
        int _HighFreq = 30000;

        /// <summary>
        /// Screen centers of the handles: index 0 is low, 1 mid-low, 2 mid-high, 3 high. The array
        /// is assigned only in OnRender and is read by both mouse handlers.
        /// </summary>
        private Point[] CtrlPointFreq;

        public SolidColorBrush LowFreqLine = Brushes.Blue;
        public SolidColorBrush HighFreqLine = Brushes.Yellow;
        public SolidColorBrush MergeLine = Brushes.Red;
        public SolidColorBrush MidMergeLine = Brushes.Purple;

        /// <summary>
        /// A true value makes UpdateXCurve compute that band and DrawXLine draw it. False leaves
        /// the band's gain array at 0 dB, so it adds nothing to the merged curve.
        /// </summary>
        bool _LowBypass = true ;
        bool _HighBypass = true ;
        bool _MidLowBypass = true  ;
        bool _MidHighBypass = true  ;

        /// <summary>
        /// Sample rate used for filter design (omegaC depends on fc/fs) and for phase evaluation.
        /// </summary>
        public int Sample_rate = 48000;

        protected virtual void DrawXLine(DrawingContext g)
        {
            _MergeCurve[0] = new Point(BgMargin.Left, GetY(0));
            _MergeCurve[1] = new Point(BgMargin.Left + graphWidth, GetY(0));

            StreamGeometry geometry = new StreamGeometry();

            // Recomputes every band list and replaces _MergeCurve before anything below reads
            // them.
            UpdateXCurve();

            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(_MergeCurve.First(), true, true);
                ctx.PolyLineTo(_MergeCurve.ToList(), true, true);
                ctx.LineTo(new Point(GetX(20000), BgMargin.Top + graphHeight), false, true);
                ctx.LineTo(new Point(BgMargin.Left, BgMargin.Top + graphHeight), false, true);
                ctx.LineTo(_MergeCurve.First(), false, true);
            }

            // The count check matters because PathGeometry reads element 0. A list is empty when
            // every point of that band falls below the bottom margin.
            if(LowBypass  && _LowCurve .Count > 0)
                g.DrawGeometry(Brushes.Transparent, new Pen(LowFreqLine, 1), PathGeometry(_LowCurve));

            if(HighBypass  && _HighCurve.Count > 0)
                g.DrawGeometry(Brushes.Transparent, new Pen(HighFreqLine, 1), PathGeometry(_HighCurve));

            // The mid curve is drawn when either mid filter is enabled; with only one enabled, the
            // other contributes 0 dB and the line shows that single filter.
            if (MidLowBypass || MidHighBypass)
            {
                if (_MidMidCurve.Count > 0)
                    g.DrawGeometry(Brushes.Transparent, new Pen(MidMergeLine, 1), PathGeometry(_MidMidCurve));                
            }           
        }

        /// <summary>
        /// Integer division makes the radius 5 for a diameter of 10; odd diameters lose half a
        /// pixel.
        /// </summary>
        public int CtrlDiameter = 10;

        /// <summary>
        /// A handle is drawn only when its x lies between the left margin and the x of 20000.
        /// Linked pairs turn red (low/mid-low) or orange (mid-high/high); unlinked handles are
        /// DodgerBlue.
        /// </summary>
        private void DrawCtrlPoint(DrawingContext drawingContext)
        {
            if(CtrlPointFreq[0].X >= BgMargin.Left  && CtrlPointFreq[0].X <= GetX(20000))
            drawingContext.DrawEllipse(IsLinkLowMid ? Brushes.Red:Brushes.DodgerBlue,
                new Pen(IsLinkLowMid ? Brushes.Red : Brushes.DodgerBlue, 1), CtrlPointFreq[0], CtrlDiameter / 2, CtrlDiameter / 2);

            if (CtrlPointFreq[1].X >= BgMargin.Left&& CtrlPointFreq[1].X <= GetX(20000))
                drawingContext.DrawEllipse(IsLinkLowMid ? Brushes.Red : Brushes.DodgerBlue,
                new Pen(IsLinkLowMid ? Brushes.Red : Brushes.DodgerBlue, 1), CtrlPointFreq[1], CtrlDiameter / 2, CtrlDiameter / 2);

            if (CtrlPointFreq[2].X >= BgMargin.Left && CtrlPointFreq[2].X <= GetX(20000))
                drawingContext.DrawEllipse(IsLinkMidHigh ? Brushes.Orange : Brushes.DodgerBlue,
                new Pen(IsLinkMidHigh ? Brushes.Orange : Brushes.DodgerBlue, 1), CtrlPointFreq[2], CtrlDiameter / 2, CtrlDiameter / 2);
          
            if (CtrlPointFreq[3].X >= BgMargin.Left && CtrlPointFreq[3].X <= GetX(20000))
                drawingContext.DrawEllipse(IsLinkMidHigh ? Brushes.Orange : Brushes.DodgerBlue,
                new Pen(IsLinkMidHigh ? Brushes.Orange : Brushes.DodgerBlue, 1), CtrlPointFreq[3], CtrlDiameter / 2, CtrlDiameter / 2);
          
        }

        /// <summary>
        /// The link setters only redraw, to recolor the handles; they raise no ValueChanged.
        /// </summary>
        public bool IsLinkLowMid
        {
            get { return _IsLinkLowMid; }
            set
            {
                if (_IsLinkLowMid != value)
                {
                    _IsLinkLowMid = value;
                    this.InvalidateVisual();
                }
            }
        }

        public bool IsLinkMidHigh
        {
            get { return _IsLinkMidHigh; }
            set
            {
                if (_IsLinkMidHigh != value)
                {
                    _IsLinkMidHigh = value;
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// All setters from here on share one pattern: compare, store, InvalidateVisual, raise
        /// ValueChanged. Assigning the current value does nothing, so handlers never fire for
        /// unchanged input.
        /// </summary>
        public bool LowBypass
        {
            get { return _LowBypass; }
            set
            {
                if (_LowBypass != value)
                {
                    _LowBypass = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public bool HighBypass
        {
            get { return _HighBypass; }
            set
            {
                if (_HighBypass != value)
                {
                    _HighBypass = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public bool MidHighBypass
        {
            get { return _MidHighBypass; }
            set
            {
                if (_MidHighBypass != value)
                {
                    _MidHighBypass = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public bool MidLowBypass
        {
            get { return _MidLowBypass; }
            set
            {
                if (_MidLowBypass != value)
                {
                    _MidLowBypass = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public FilterType LowFilType
        {
            get { return _LowFilType; }
            set
            {
                if (_LowFilType != value)
                {
                    _LowFilType = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public FilterType HighFilType
        {
            get { return _HighFilType; }
            set
            {
                if (_HighFilType != value)
                {
                    _HighFilType = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public FilterType MidHighFilType
        {
            get { return _MidHighFilType; }
            set
            {
                if (_MidHighFilType != value)
                {
                    _MidHighFilType = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public FilterType MidLowFilType
        {
            get { return _MidLowFilType; }
            set
            {
                if (_MidLowFilType != value)
                {
                    _MidLowFilType = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Also assigned from OnMouseMove during a drag. With a link active, one accepted move sets
        /// two frequency properties and so can raise ValueChanged twice.
        /// </summary>
        public int LowFreq
        {
            get { return _LowFreq; }
            set
            {
                if (_LowFreq != value)
                {
                    _LowFreq = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }

            }
        }

        public int MidLowFreq
        {
            get { return _MidLowFreq; }
            set
            {
                if (_MidLowFreq != value)
                {
                    _MidLowFreq = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public int MidHighFreq
        {
            get { return _MidHighFreq; }
            set
            {
                if (_MidHighFreq != value)
                {
                    _MidHighFreq = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public int HighFreq
        {
            get { return _HighFreq; }
            set
            {
                if (_HighFreq != value)
                {
                    _HighFreq = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public int LowOct
        {
            get { return _LowOct; }
            set
            {
                if (_LowOct != value)
                {
                    _LowOct = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public int HighOct
        {
            get { return _HighOct; }
            set
            {
                if (_HighOct != value)
                {
                    _HighOct = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public int MidLowOct
        {
            get { return _MidLowOct; }
            set
            {
                if (_MidLowOct != value)
                {
                    _MidLowOct = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public int MidHighOct
        {
            get { return _MidHighOct; }
            set
            {
                if (_MidHighOct != value)
                {
                    _MidHighOct = value;
                    this.InvalidateVisual();
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// The vertical marks span -30 to 30 to match MinDb and MaxDb. The horizontal marks end at
        /// 20000, the right edge that the drag clamp and the curve sampling also use.
        /// </summary>
        public MultBandCompressor()
        {
            InitializeComponent();

            this.VerMarkValues = new float[] { -30f, -20f, -10f, 0f, 10f, 20f, 30f };
            this.HorMarkValues = new float[] { 0f, 20f, 50f, 100f, 200f, 500f, 1000f, 2000f, 5000f, 10000f, 20000f };
            MaxDb = 30;
            MinDb = -30;
        }

        /// <summary>
        /// During a drag this converts the cursor x to a frequency and moves the selected handle;
        /// otherwise it only switches the cursor shape while hovering over a handle.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            Point p = e.GetPosition(this);

            // A square of side CtrlPointRadius centered on the cursor; a handle counts as hit when
            // its center lies inside it.
            Rect ctrlPointRect = new Rect(p.X - CtrlPointRadius / 2d, p.Y - CtrlPointRadius / 2d, CtrlPointRadius, CtrlPointRadius);

            if (CurrCtrlIndex >= 0)
            {
                // Positions that map outside 20 to 20000 are ignored, so the handle stays at its
                // last valid frequency.
                if (GetF(p.X) > 20000 || GetF(p.X) < 20)
                {
                    return;
                }

                // Masking with int.MaxValue clears the sign bit, keeping tick values non-negative
                // after TickCount wraps. Moves arriving less than MinTickNum ticks after the last
                // accepted one are dropped, which limits redraws and events.
                if ((Environment.TickCount & int.MaxValue) - _tickCount < MinTickNum)
                {
                    return;
                }

                _tickCount = Environment.TickCount & int.MaxValue;

                switch (CurrCtrlIndex)
                {
                    case 0:
                        // The pixel gap to the partner handle is measured before the move. After
                        // the move, the partner is placed at the same pixel offset from the new
                        // position.
                        float lowGap = GetX((float)LowFreq) - GetX(MidLowFreq);
                        // The cast applies before multiplying: GetF 1234.7 becomes 1234, then
                        // 12340. The dragged handle therefore snaps to a whole unit, while the
                        // partner, cast after multiplying, keeps one decimal digit.
                        LowFreq = (int)GetF(p.X) * 10;
                        if (IsLinkLowMid)
                        {
                            // The partner is recomputed from the dragged handle's new x minus the
                            // saved gap, then converted back to a stored frequency.
                            MidLowFreq = (int) (GetF(GetX(LowFreq / 10) - lowGap) * 10);
                        }
                       break;
                    case 1:
                        // Mirrors case 0 for the mid-low handle, moving the low handle when the
                        // pair is linked.
                        float midLowGap = GetX((float)MidLowFreq) - GetX(LowFreq);
                        MidLowFreq = (int)GetF(p.X) * 10;
                        if (IsLinkLowMid)
                        {
                            LowFreq = (int ) (GetF(GetX(MidLowFreq / 10) - midLowGap) * 10);
                        }
                        break;
                    case 2:
                        // Mirrors case 0 for the mid-high handle, with the high handle as its
                        // partner.
                        float midHighGap = GetX((float)MidHighFreq) - GetX(HighFreq);
                        MidHighFreq = (int)GetF(p.X) * 10;
                        if (IsLinkMidHigh)
                        {
                            HighFreq = (int )(GetF(GetX(MidHighFreq / 10) - midHighGap) * 10);
                        }
                        break;
                    case 3:
                        // Mirrors case 0 for the high handle, moving the mid-high handle when
                        // linked.
                        float highGap = GetX((float)HighFreq) - GetX(MidHighFreq);
                        HighFreq = (int)GetF(p.X) * 10;
                        if (IsLinkMidHigh)
                        {
                            MidHighFreq = (int)(GetF(GetX(HighFreq / 10) - highGap) * 10);
                        }
                        break;
                    default:

                        break;
                }
            }
            else if (ctrlPointRect.Contains(CtrlPointFreq[0]) || ctrlPointRect.Contains(CtrlPointFreq[1])
                 || ctrlPointRect.Contains(CtrlPointFreq[2]) || ctrlPointRect.Contains(CtrlPointFreq[3]))
            {
                // The hover cursor appears when any handle lies within the hit square.
                this.Cursor = Cursors.SizeAll;
            }
            else
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// -1 means no drag is active; 0 to 3 selects a handle in CtrlPointFreq order.
        /// </summary>
        int CurrCtrlIndex = -1;
        /// <summary>
        /// Handles are checked in order 0 to 3 and the first hit wins. With the defaults, handles 0
        /// and 1 share 250 and handles 2 and 3 share 3000, so a press selects 0 (or 2) until the
        /// dragged handle pulls them apart.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(this);

            Rect ctrlPointRect = new Rect(p.X - CtrlPointRadius / 2d, p.Y - CtrlPointRadius / 2d, CtrlPointRadius, CtrlPointRadius);

            bool isContainCtrl = false;

            for (int i = 0; i < CtrlPointFreq.Length; i++)
            {
                if (ctrlPointRect.Contains(CtrlPointFreq[i]))
                {
                    isContainCtrl = true;
                    break;
                }
            }

            if (isContainCtrl)
            {
                if (ctrlPointRect.Contains(CtrlPointFreq[0]))
                {
                    CurrCtrlIndex = 0;
                }
                else if (ctrlPointRect.Contains(CtrlPointFreq[1]))
                {
                    CurrCtrlIndex = 1;
                }
                else if (ctrlPointRect.Contains(CtrlPointFreq[2]))
                {
                    CurrCtrlIndex = 2;
                }
                else if (ctrlPointRect.Contains(CtrlPointFreq[3]))
                {
                    CurrCtrlIndex = 3;
                }

                // Capture keeps move and release events coming to this control even if the pointer
                // leaves it during the drag.
                this.CaptureMouse();
            }
        }

        /// <summary>
        /// This tunneling preview event runs before child elements see the release. It clears the
        /// selection and releases capture whether or not a drag was active.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            CurrCtrlIndex = -1;
            this.ReleaseMouseCapture();
        }

        float pi = 3.1415927f;

        /// <summary>
        /// These enum values differ from the design codes: UpdateXCurve maps Butterworth to 1,
        /// LinkwitzRiley to 2 and Bessel to 3 for flt_design.
        /// </summary>
        public enum FilterType
        {
            Butterworth = 0,
            Bessel = 1,
            LinkwitzRiley = 2,
        }

        /// <summary>
        /// Builds one open polyline through the points in list order. At least one point is
        /// required; a single point yields a figure with no segments.
        /// </summary>
        private PathGeometry PathGeometry(List<System.Windows.Point> pointF)
        {
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = new System.Windows.Point(pointF[0].X, pointF[0].Y);
            for (int i = 1; i < pointF.Count; i++)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = new System.Windows.Point(pointF[i].X, pointF[i].Y);
                pathFigure.Segments.Add(lineSegment);
            }
            PathFigureCollection pathFigureCollection = new PathFigureCollection { pathFigure };
            return new PathGeometry(pathFigureCollection);
        }

        /// <summary>
        /// Samples one frequency per pixel column, designs and evaluates each enabled band, then
        /// converts the dB values into the four point collections.
        /// </summary>
        private void UpdateXCurve()
        {
            long i, j;

            long increase = 1;

            // Counts the columns from the left margin to the x of 20000 at step 1. For example, a
            // margin of 40 and GetX(20000) = 640.4 give ceil(600.4) = 601 samples.
            int N = (int)Math.Ceiling((float)(GetX(20000) - BgMargin.Left) / (float)increase); ;

            float[] freq = new float[N];
            float[]
             plot_f;
            float[]
             low,
             high;
            float[]
                midlow,
                midhigh;

            j = 0;
            // Each column is converted to a frequency with GetF. The clamp keeps the last sample
            // from passing the x of 20000.
            for (i = (long)BgMargin.Left; j < N; i += increase, j++)
            {
                if (i > GetX(20000))
                    i = (long)GetX(20000);
                freq[j] = GetF(i);
            }
            // Sorted ascending, so curve points are appended in frequency order.
            Array.Sort(freq);

            plot_f = new float[N];
            low = new float[N];
            high = new float[N];
            midlow = new float[N];
            midhigh = new float[N];

            for (i = 0; i < plot_f.Length; i++)
            {
                plot_f[i] = 0;
            }

            int type = 0, pass;
            int oct;

            float[] _yt = new float[freq.Length];
            float[] _ym = new float[freq.Length];
            float[] _yl = new float[freq.Length];
            float[] _yl1 = new float[freq.Length];

            // Pass 1 gives numerators shaped (1,-2,1), which are highpass; pass 2 gives (1,2,1),
            // which are lowpass. So the high band is a highpass at HighFreq, mid-high a lowpass,
            // low a lowpass, and mid-low a highpass.
            if (HighBypass)
            {
                if (HighFilType == FilterType.Butterworth)
                    type = 1;
                if (HighFilType == FilterType.LinkwitzRiley)
                    type = 2;
                if (HighFilType == FilterType.Bessel)
                    type = 3;

                oct = HighOct;
                pass = 1;

                float[,] sxt = new float[5, 6];
                short st;

                // HighFreq / 10 converts the stored value with integer division, so 30005 becomes
                // 3000. The magnitude in dB is added into the fresh, zeroed high array.
                st = (short)freqz_xover(type, pass, HighFreq / 10, Sample_rate, freq, high, N, sxt, oct);

                // Adds each section's phase in degrees into _yt, using the stage count returned by
                // the design.
                IIR_spectrum_curve_band_complex_calculator(plot_f.Length, sxt, st, freq, _yt);
            }

            if (MidHighBypass)
            {
                if (MidHighFilType == FilterType.Butterworth)
                    type = 1;
                if (MidHighFilType == FilterType.LinkwitzRiley)
                    type = 2;
                if (MidHighFilType == FilterType.Bessel)
                    type = 3;

                oct = MidHighOct;
                pass = 2;

                float[,] sxm = new float[5, 6];
                short sm;

                sm = (short)freqz_xover(type, pass, MidHighFreq / 10, Sample_rate, freq, midhigh, N, sxm, oct);

                IIR_spectrum_curve_band_complex_calculator(plot_f.Length, sxm, sm, freq, _ym);
            }

            if (LowBypass)
            {
                if (LowFilType == FilterType.Butterworth)
                    type = 1;
                if (LowFilType == FilterType.LinkwitzRiley)
                    type = 2;
                if (LowFilType == FilterType.Bessel)
                    type = 3;

                oct = LowOct;
                pass = 2;

                float[,] sxl = new float[5, 6];
                short sl;

                sl = (short)freqz_xover(type, pass, LowFreq / 10, Sample_rate, freq, low, N, sxl, oct);

                IIR_spectrum_curve_band_complex_calculator(plot_f.Length, sxl, sl, freq, _yl);
            }

            if (MidLowBypass)
            {
                if (MidLowFilType == FilterType.Butterworth)
                    type = 1;
                if (MidLowFilType == FilterType.LinkwitzRiley)
                    type = 2;
                if (MidLowFilType == FilterType.Bessel)
                    type = 3;

                oct = MidLowOct;
                pass = 1;

                float[,] sxlm = new float[5, 6];//0, 1, 2 // a0, a1, a2     //3, 4, 5 //
                short slm;

                slm = (short)freqz_xover(type, pass, MidLowFreq / 10, Sample_rate, freq, midlow, N, sxlm, oct);

                IIR_spectrum_curve_band_complex_calculator(plot_f.Length, sxlm, slm, freq, _yl1);
            }

            // The lists are cleared before refilling, so points do not accumulate across renders.
            _MidMidCurve.Clear();
            _LowCurve.Clear();
            _HighCurve.Clear();

            _MergeCurve = new Point[N];

            for (i = 0; i < plot_f.Length; i++)
            {
                // A smaller GetY means higher on screen. Band values whose point would sit above
                // the 0 dB line are set to 0, capping each band at 0 dB before the curves are
                // merged.
                if (GetY(low[i]) < GetY(0))
                {
                    low[i] = 0;
                }
                if (GetY(high[i]) < GetY(0))
                {
                    high[i] = 0;
                }
                if (GetY(midlow[i]) < GetY(0))
                {
                    midlow[i] = 0;
                }
                if (GetY(midhigh[i]) < GetY(0))
                {
                    midhigh[i] = 0;
                }
               
                Point _thresholdPointF = new Point(GetX(freq[i]), GetY(low[i]));
                Point thresholdPointF = new Point(GetX(freq[i]), GetY(high[i]));
                // Adding the two mid dB values multiplies their linear gains, so this point shows
                // the highpass and lowpass in series.
                Point thresholdPointF1 = new Point(GetX(freq[i]), GetY(midlow[i] + midhigh[i]));
                // The merged point sums all four bands in dB; disabled bands contribute 0.
                Point thresholdPointF2 = new Point(GetX(freq[i]), GetY(midlow[i] + midhigh[i] + low[i] + high[i]));
                
                // Band points below the plot bottom are left out of their lists rather than
                // clamped, so the lines stop at the bottom edge.
                if (_thresholdPointF.Y < ActualHeight - _bgMargin.Bottom)
                    _LowCurve.Add(_thresholdPointF);

                if (thresholdPointF.Y < ActualHeight - _bgMargin.Bottom)
                    _HighCurve.Add(thresholdPointF);

                if(thresholdPointF1.Y < ActualHeight - _bgMargin.Bottom)
                    _MidMidCurve.Add(thresholdPointF1);

                // The merged point is clamped to the range Top to ActualHeight minus Bottom
                // instead of being skipped, so _MergeCurve always holds exactly N points.
                if (thresholdPointF2.Y < _bgMargin.Top)
                    thresholdPointF2.Y = _bgMargin.Top;
                if (thresholdPointF2.Y > ActualHeight - _bgMargin.Bottom)
                    thresholdPointF2.Y = ActualHeight - _bgMargin.Bottom;

                _MergeCurve[i] = thresholdPointF2;
            }
        }

        /// <summary>
        /// A minimal complex number used for pole arithmetic through cmul and cadd.
        /// </summary>
        private struct complex_float
        {
            public float re;

            public float im;
        }

        /// <summary>
        /// Indexed by order n minus 1 in bessels: the highpass branch divides omegaC by the entry
        /// and the lowpass branch multiplies by it. Eight entries allow orders 1 to 8.
        /// </summary>
        private static float[] constant = new float[8]
        {
      1f,
      1.272f,
      1.413f,
      1.533f,
      1.613f,
      1.735f,
      1.804f,
      1.956f
        };

        /// <summary>
        /// The poles for order n occupy indices (n-1)n/2 through (n-1)n/2 + n - 1; the 36 entries
        /// cover orders 1 to 8. Each odd-order block starts with an entry whose im is 0, which
        /// bessels uses as its first-order section; the rest come in conjugate pairs.
        /// </summary>
        complex_float[] poles = new complex_float[]
        {
      new complex_float() { re = -1f, im = 0f },
      new complex_float() { re = -0.8660254f, im = 0.5f },
      new complex_float() { re = -0.8660254f, im = -0.5f },
      new complex_float() { re = -0.9416f, im = 0f },
      new complex_float() { re = -0.7456404f, im = -0.71136665f },
      new complex_float() { re = -0.7456404f, im = 0.71136665f },
      new complex_float() { re = -0.6572112f, im = -0.83016145f },
      new complex_float() { re = -0.6572112f, im = 0.83016145f },
      new complex_float() { re = -0.9047588f, im = -0.27091873f },
      new complex_float() { re = -0.9047588f, im = 0.27091873f },
      new complex_float() { re = -0.9264421f, im = 0f },
      new complex_float() { re = -0.8515536f, im = -0.44271746f },
      new complex_float() { re = -0.8515536f, im = 0.44271746f },
      new complex_float() { re = -0.59057593f, im = -0.9072068f },
      new complex_float() { re = -0.59057593f, im = 0.9072068f },
      new complex_float() { re = -0.9093907f, im = -0.18569644f },
      new complex_float() { re = -0.9093907f, im = 0.18569644f },
      new complex_float() { re = -0.7996542f, im = -0.56217176f },
      new complex_float() { re = -0.7996542f, im = 0.56217176f },
      new complex_float() { re = -0.5385527f, im = -0.9616877f },
      new complex_float() { re = -0.5385527f, im = 0.9616877f },
      new complex_float() { re = -0.9194872f, im = 0f },
      new complex_float() { re = -0.8800029f, im = -0.3216653f },
      new complex_float() { re = -0.8800029f, im = 0.3216653f },
      new complex_float() { re = -0.75273556f, im = -0.6504696f },
      new complex_float() { re = -0.75273556f, im = 0.6504696f },
      new complex_float() { re = -0.49669173f, im = -1.0025085f },
      new complex_float() { re = -0.49669173f, im = 1.0025085f },
      new complex_float() { re = -0.90968317f, im = -0.1412438f },
      new complex_float() { re = -0.90968317f, im = 0.1412438f },
      new complex_float() { re = -0.8473251f, im = -0.42590174f },
      new complex_float() { re = -0.8473251f, im = 0.42590174f },
      new complex_float() { re = -0.7111382f, im = -0.7186517f },
      new complex_float() { re = -0.7111382f, im = 0.7186517f },
      new complex_float() { re = -0.46217403f, im = -1.0343887f },
      new complex_float() { re = -0.46217403f, im = 1.0343887f }
        };

        /// <summary>
        /// Evaluates the phase of the first q sections at each frequency and adds it into py, so py
        /// must start at zero. Columns 0 to 2 are read as the numerator and 3 to 5 as the
        /// denominator.
        /// </summary>
        private void IIR_spectrum_curve_band_complex_calculator(int outLen, float[,] sos, float q, float[] freq, float[] py)
        {
            // Multiplying a frequency by this gives radians per sample; for example, 1000 at 48000
            // gives u of about 0.1309.
            float omega = (float) (2 * Math.PI / Sample_rate);

            int i;
            int j;
            int x;
            float u;
            float a0;
            float re;

            float Hr, Hi, c, d;

            float[] b = new float[3];
            float[] a = new float[3];

            for (x = 0; x < q; x++)
            {
                a[0] = sos[x, 0];
                b[0] = sos[x, 3];

                a[1] = sos[x, 1];
                b[1] = sos[x, 4];

                a[2] = sos[x, 2];
                b[2] = sos[x, 5];

                for (i = 0; i < outLen; i++)
                {
                    u = freq[i] * omega;

                    Hr = a[0];  //num
                    Hi = 0;

                    c = b[0];
                    d = 0;

                    for (j = 1; j < 3; j++)
                    {
                        // Local a0 holds cos(-j u) and re holds sin(-j u), the parts of e^(-j j
                        // u). These build the numerator Hr + jHi and the denominator c + jd.
                        a0 = (float)Math.Cos((double)(-j) * u);
                        re = (float)Math.Sin((double)(-j) * u);

                        Hr += a[j] * a0;
                        Hi += a[j] * re;

                        c += b[j] * a0;
                        d += b[j] * re;
                    }

                    // Complex division (Hr+jHi)/(c+jd) = ((Hr c + Hi d) + j(Hi c - Hr
                    // d))/(c^2+d^2). Atan2 of the imaginary and real parts then gives this
                    // section's phase in degrees.
                    float den = (Hr * c + Hi * d) / (c * c + d * d);
                    float den1 = (Hi * c - Hr * d) / (c * c + d * d);
                    py[i] = (float)(py[i] + Math.Atan2(den1, den) * 180 / Math.PI);
                }
            }
        }

        /// <summary>
        /// Designs the sections, adds their magnitude in dB into y, and returns the stage count so
        /// the caller can evaluate phase over the same sections.
        /// </summary>
        private int freqz_xover(int lftype, int lptype, int lfreq, int Sample_rate, float[] x, float[] y, int N, float[,] sos, int slope)
        {
            int stages;

            stages = flt_design(lftype, lptype, lfreq, Sample_rate, 1, sos, slope);

            freqz(sos, stages, Sample_rate, x, y, N);

            return stages;
        }

        /// <summary>
        /// Rows 0 to 3 are first reset to pass-through sections (1,0,0 over 1,0,0), so rows a
        /// designer does not overwrite stay neutral. An unmatched ftype returns 0 stages, and freqz
        /// then adds 0 dB.
        /// </summary>
        private int flt_design(int ftype, int lhtype, int freq, int Sample_rate, int gain, float[,] sos, int slope)
        {
            int i;
            int stages = 0;

            for (i = 0; i < 4; i++)
            {
                sos[i, 0] = 1; sos[i, 3] = 1;
                sos[i, 1] = 0; sos[i, 4] = 0;
                sos[i, 2] = 0; sos[i, 5] = 0;
            }

            switch (ftype)
            {
                case 1://BUTTERWORTH  			
                    // The designers receive g = 0, so their final scaling multiplies by 10^(0/20)
                    // = 1.
                    stages = butters(slope, freq, Sample_rate, lhtype, sos, 0);
                    break;
                case 2://LINKWITZ_RILEY
                    stages = linkwitzs(slope, freq, Sample_rate, lhtype, sos, 0);
                    break;
                case 3://BESSEL  			
                    stages = bessels(slope, freq, Sample_rate, lhtype, sos, 0);
                    break;
            }

            return stages;
        }

        /// <summary>
        /// Places n poles on a circle of radius omegaC and combines them into (n+1)/2 sections. The
        /// array s holds eight poles, so n must not exceed 8.
        /// </summary>
        private int butters(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            float alfe;
            complex_float[] s = new complex_float[8];
            int i, stages;
            float C, b;
            complex_float tempx, tempy;
            // Prewarped cutoff for the bilinear mapping: fc = 1000 and fs = 48000 give
            // tan(0.06545), about 0.0656.
            float omegaC = (float)Math.Tan((double)(pi * fc / fs));//fc/2

            stages = (n + 1) / 2;

            for (i = 0; i < n; i++)
            {
                // For n = 2 the angles are 3π/4 and 5π/4, giving a conjugate pair in the left half
                // plane scaled by omegaC.
                alfe = pi * ((n + 2 * i + 1)) / (2 * n);
                s[i].re = (float)(omegaC * Math.Cos(alfe));
                s[i].im = (float)(omegaC * Math.Sin(alfe));
            }

            // Type 2 numerators are omegaC squared times (1,2,1), with zeros at z = -1: a lowpass.
            // The first-order form is (1,1).
            if (type == 2)
            {
                for (i = 0; i < stages; i++)
                {
                    // For odd n the middle index pairs with itself (n = 3, i = 1), so that real
                    // pole becomes a first-order section with its third coefficients zero.
                    if (i == n - i - 1)
                    {
                        C = 1 - s[i].re;
                        // When IsShowPhase is true, both numerator and denominator are multiplied
                        // back by C. The ratio is unchanged; only the leading denominator
                        // coefficient becomes C instead of 1.
                        sos[i, 0] = omegaC / C * (IsShowPhase ? C : 1); sos[i, 3] = 1 * (IsShowPhase ? C : 1);
                        sos[i, 1] = omegaC / C * (IsShowPhase ? C : 1); sos[i, 4] = (-s[i].re - 1) / C * (IsShowPhase ? C : 1);
                        sos[i, 2] = 0; sos[i, 5] = 0;

                    }
                    else
                    {
                        // s[i] and s[n-i-1] are conjugates, so the product's re is |s|^2 and the
                        // sum's re is twice re(s). Only the real parts are needed.
                        tempx = cmul(s[i], s[n - i - 1]);
                        tempy = cadd(s[i], s[n - i - 1]);
                        C = 1 - tempy.re + tempx.re;

                        sos[i, 0] = omegaC * omegaC / C * (IsShowPhase ? C : 1); sos[i, 3] = 1 * (IsShowPhase ? C : 1);
                        sos[i, 1] = 2 * omegaC * omegaC / C * (IsShowPhase ? C : 1); sos[i, 4] = (2 * tempx.re - 2) / C * (IsShowPhase ? C : 1);
                        sos[i, 2] = omegaC * omegaC / C * (IsShowPhase ? C : 1); sos[i, 5] = (tempx.re + tempy.re + 1) / C * (IsShowPhase ? C : 1);
                    }
                }
            }

            // Type 1 numerators follow (1,-2,1), or (1,-1) for first order, with zeros at z = 1: a
            // highpass.
            if (type == 1)
            {
                for (i = 0; i < stages; i++)
                {
                    if (i == n - i - 1)
                    {
                        C = (float)(omegaC * omegaC - s[i].re);
                        sos[i, 0] = omegaC / C * (IsShowPhase ? C : 1); sos[i, 3] = 1 * (IsShowPhase ? C : 1);
                        sos[i, 1] = -omegaC / C * (IsShowPhase ? C : 1); sos[i, 4] = (omegaC * omegaC + s[i].re) / C * (IsShowPhase ? C : 1);
                        sos[i, 2] = 0; sos[i, 5] = 0;
                    }
                    else
                    {
                        tempx = cmul(s[i], s[n - i - 1]);
                        tempy = cadd(s[i], s[n - i - 1]);
                        C = (float)(omegaC * omegaC * omegaC * omegaC - tempy.re * omegaC * omegaC + tempx.re);
                        sos[i, 0] = (float)(omegaC * omegaC / C * (IsShowPhase ? C : 1)); sos[i, 3] = 1 * (IsShowPhase ? C : 1);
                        sos[i, 1] = (float)(-2 * omegaC * omegaC / C * (IsShowPhase ? C : 1)); sos[i, 4] = (float)((2 * omegaC * omegaC * omegaC * omegaC - 2 * tempx.re) / C * (IsShowPhase ? C : 1));
                        sos[i, 2] = (float)(omegaC * omegaC / C * (IsShowPhase ? C : 1)); sos[i, 5] = (float)((omegaC * omegaC * omegaC * omegaC + tempy.re * omegaC * omegaC + tempx.re) / C * (IsShowPhase ? C : 1));
                    }
                }
            }

            // Converts g from dB to linear and scales only the first section's numerator, which
            // scales the whole cascade once.
            g = (float)Math.Pow(10, (double)(g / 20));
            sos[0, 0] *= g;
            sos[0, 1] *= g;
            sos[0, 2] *= g;

            return stages;
        }

        /// <summary>
        /// Uses n/2 sections, all with denominator 1 + k omegaC + omegaC^2, taking k from the
        /// switch for even orders 2 to 10. Orders not listed leave k at zero, and more than five
        /// stages would index past k.
        /// </summary>
        private int linkwitzs(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            float[] k = new float[5];
            float omegaC = (float)Math.Tan((double)(pi * fc / fs));
            int i;
            int stages = n / 2;
            switch (n)
            {
                case 2:
                    k[0] = 2;
                    break;
                case 4:
                    k[0] = 1.40845070f;
                    k[1] = 1.40845070f;
                    break;
                case 6:
                    k[0] = 2;
                    k[1] = 1;
                    k[2] = 1;
                    break;
                case 8:
                    k[0] = 1.85185185f;
                    k[1] = 0.746268656f;
                    k[2] = 1.85185185f;
                    k[3] = 0.746268656f;
                    break;
                case 10:
                    k[0] = 2;
                    k[1] = 1.61290323f;
                    k[2] = 0.617283951f;
                    k[3] = 1.61290323f;
                    k[4] = 0.617283951f;
                    break;
            }

            float C;

            // Type 2 numerators are omegaC squared times (1,2,1), a lowpass. Type 1 numerators are
            // (1,-2,1), a highpass, scaled by 1/C.
            if (type == 2)
            {
                for (i = 0; i < stages; i++)
                {
                    C = 1 + k[i] * omegaC + omegaC * omegaC;
                    sos[i, 0] = omegaC * omegaC / C * (IsShowPhase ? C : 1); sos[i, 3] = 1 * (IsShowPhase ? C : 1);
                    sos[i, 1] = 2 * omegaC * omegaC / C * (IsShowPhase ? C : 1); sos[i, 4] = (2 * omegaC * omegaC - 2) / C * (IsShowPhase ? C : 1);
                    sos[i, 2] = omegaC * omegaC / C * (IsShowPhase ? C : 1); sos[i, 5] = (omegaC * omegaC - k[i] * omegaC + 1) / C * (IsShowPhase ? C : 1);
                }
            }
            else if (type == 1)
            {
                for (i = 0; i < stages; i++)
                {
                    C = 1 + k[i] * omegaC + omegaC * omegaC;
                    sos[i, 0] = 1 / C * (IsShowPhase ? C : 1); sos[i, 3] = 1 * (IsShowPhase ? C : 1);
                    sos[i, 1] = -2 / C * (IsShowPhase ? C : 1); sos[i, 4] = (2 * omegaC * omegaC - 2) / C * (IsShowPhase ? C : 1);
                    sos[i, 2] = 1 / C * (IsShowPhase ? C : 1); sos[i, 5] = (omegaC * omegaC - k[i] * omegaC + 1) / C * (IsShowPhase ? C : 1);
                }
            }

            g = (float)Math.Pow(10, g / 20);
            sos[0, 0] *= (float)g;
            sos[0, 1] *= (float)g;
            sos[0, 2] *= (float)g;
            return stages;
        }

        /// <summary>
        /// Copies order n's poles from the table and scales omegaC by constant[n-1]. It writes the
        /// odd-order real pole first, then the conjugate pairs; k counts the sections written.
        /// Valid orders are 1 to 8.
        /// </summary>
        private int bessels(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            int stages = (n + 1) / 2;

            float omegaC = (float)Math.Tan((double)(pi * fc / fs));

            complex_float[] po = new complex_float[n];

            int i, k;

            float C;

            for (i = 0; i < po.Length; i++)
            {
                // For n = 3 the block starts at (2*3)/2 = 3, so po receives entries 3, 4 and 5.
                po[i] = poles[(n - 1) * n / 2 + i];
            }

            k = 0;
            if (type == 1)
            {
                omegaC /= constant[n - 1];
                // Odd n turns po[0], whose im is 0, into a first-order section and starts the
                // pairs at po[1]. Even n pairs from po[0].
                if ((n & 1) == 1)
                {
                    C = (float)(omegaC - po[0].re);
                    sos[k, 0] = (float)(1 / C * (IsShowPhase ? C : 1)); sos[k, 3] = (float)(1 * (IsShowPhase ? C : 1));
                    sos[k, 1] = (float)(-1 / C * (IsShowPhase ? C : 1)); sos[k, 4] = (float)((po[0].re + omegaC) / C * (IsShowPhase ? C : 1));
                    sos[k, 2] = 0; sos[k, 5] = 0;
                    k = 1;
                }

                // For n = 5: po[0] gives section 0, pairs (1,2) and (3,4) give sections 1 and 2,
                // and k ends at 3, equal to stages.
                for (i = k; i < n; i += 2)
                {
                    complex_float tempx;
                    complex_float tempy;
                    tempx = cmul(po[i], po[i + 1]);
                    tempy = cadd(po[i], po[i + 1]);
                    C = (float)(omegaC * omegaC - tempy.re * omegaC + tempx.re);
                    sos[k, 0] = (float)(1 / C * (IsShowPhase ? C : 1)); sos[k, 3] = (float)(1 * (IsShowPhase ? C : 1));
                    sos[k, 1] = (float)(-2 / C * (IsShowPhase ? C : 1)); sos[k, 4] = (float)((2 * omegaC * omegaC - 2 * tempx.re) / C * (IsShowPhase ? C : 1));
                    sos[k, 2] = (float)(1 / C * (IsShowPhase ? C : 1)); sos[k, 5] = (float)((omegaC * omegaC + tempy.re * omegaC + tempx.re) / C * (IsShowPhase ? C : 1));
                    k++;
                }
            }
            else if (type == 2)
            {
                omegaC *= constant[n - 1];
                if ((n & 1) == 1)
                {
                    C = (float)(1 - po[0].re * omegaC);
                    sos[k, 0] = (float)(omegaC / C * (IsShowPhase ? C : 1)); sos[k, 3] = (float)(1 * (IsShowPhase ? C : 1));
                    sos[k, 1] = (float)(omegaC / C * (IsShowPhase ? C : 1)); sos[k, 4] = (float)((-po[0].re * omegaC - 1) / C * (IsShowPhase ? C : 1));
                    sos[k, 2] = 0; sos[k, 5] = 0;
                    k = 1;
                }
                for (i = k; i < n; i += 2)
                {
                    complex_float tempx;
                    complex_float tempy;
                    tempx = cmul(po[i], po[i + 1]);
                    tempy = cadd(po[i], po[i + 1]);
                    C = (float)(1 - tempy.re * omegaC + tempx.re * omegaC * omegaC);
                    sos[k, 0] = (float)(omegaC * omegaC / C * (IsShowPhase ? C : 1)); sos[k, 3] = (float)(1 * (IsShowPhase ? C : 1));
                    sos[k, 1] = (float)(2 * omegaC * omegaC / C * (IsShowPhase ? C : 1)); sos[k, 4] = (float)((2 * tempx.re * omegaC * omegaC - 2) / C * (IsShowPhase ? C : 1));
                    sos[k, 2] = (float)(omegaC * omegaC / C * (IsShowPhase ? C : 1)); sos[k, 5] = (float)((tempx.re * omegaC * omegaC + tempy.re * omegaC + 1) / C * (IsShowPhase ? C : 1));
                    k++;
                }
            }

            g = (float)Math.Pow(10, (double)(g /20));
            sos[0, 0] *= g;
            sos[0, 1] *= g;
            sos[0, 2] *= g;

            return stages;
        }

        /// <summary>
        /// Computes the cascade's magnitude at each frequency and adds it, in dB, into gain, so
        /// gain must start at zero for a single filter.
        /// </summary>
        private void freqz(float[,] sos, int section, int fs, float[] f, float[] gain, int N)
        {
            int i;
            int n;
            double numr, numi;
            double denr, deni;
            double cosw;
            double num;
            double den;
            double hz;

            for (i = 0; i < N; i++)
            {
                cosw = Math.Cos(2 * Math.PI * f[i] / fs);

                hz = 1;

                for (n = 0; n < section; n++)
                {
                    numr = sos[n, 0];
                    numi = sos[n, 1];
                    num = sos[n, 2];

                    denr = sos[n, 3];
                    deni = sos[n, 4];
                    den = sos[n, 5];

                    // |N(e^jw)|^2 = a0²+a1²+a2² + 2a0a1 cos w + 2a1a2 cos w + 2a0a2 cos 2w, using
                    // cos 2w = 2cos²w - 1. The denominator is computed the same way; no sine terms
                    // are needed because the coefficients are real.
                    numr = numr * numr + numi * numi + num * num + 2 * numr * numi * cosw + 2 * numi * num * cosw + 2 * numr * num * (2 * cosw * cosw - 1);
                    denr = denr * denr + deni * deni + den * den + 2 * denr * deni * cosw + 2 * deni * den * cosw + 2 * denr * den * (2 * cosw * cosw - 1);

                    // The section magnitudes multiply. With zero sections, hz stays 1 and 0 dB is
                    // added.
                    hz *= Math.Sqrt(numr / denr);
                }
                //cosw=1 w=0 H(w) = SQRT((a0*a0+a1*a1+a2*a2+2*a0*a1+2*a1*a2+2*a0*a2)/(b0*b0+b1*b1+b2*b2+2*b0*b1+2*b1*b2+2*b0*b2))
                gain[i] += 20f * (float)Math.Log10(hz);
            }
        }

		/// <summary>
		/// Returns n! as a long; n ≤ 0 gives 1 and 5 gives 120. Above 20 the product exceeds the
		/// long range and wraps unless checked arithmetic is on.
		/// </summary>
		private static long Fact(int n)
		{
			long num = 1L;
			for (int i = 1; i <= n; i++)
			{
				num *= i;
			}

			return num;
		}

        /// <summary>
        /// Complex product (ac - bd) + j(bc + ad); for a conjugate pair the imaginary part cancels
        /// to zero.
        /// </summary>
        private static complex_float cmul(complex_float a, complex_float b)
        {
            complex_float c = new complex_float();

            c.re = a.re * b.re - a.im * b.im;
            c.im = a.im * b.re + a.re * b.im;

            return c;
        }

        /// <summary>
        /// Complex sum of the parts; for a conjugate pair this gives twice the real part and zero
        /// imaginary.
        /// </summary>
        private static complex_float cadd(complex_float a, complex_float b)
        {
            complex_float c = new complex_float();

            c.re = (a.re + b.re);
            c.im = (a.im + b.im);

            return c;
        }
    }
}
