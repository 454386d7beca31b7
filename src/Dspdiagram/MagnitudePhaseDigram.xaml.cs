/*
 * Draws per-channel frequency-response curves on top of the base diagram, either magnitude or
 * phase depending on IsShowPhase. Each channel's curve is a list of EqLinePoint values. It is
 * drawn as an open polyline in the brush at the same index when that channel's checked flag is
 * set. An output curve can instead be drawn combined with the input curve chosen by
 * AddInputChnnIndex: the two are added point by point through GetD, converted back with GetY, and
 * drawn in the output's colour. The flag arrays and brush lists are indexed in parallel with the
 * curve lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// MagnitudePhaseDigram.xaml 的交互逻辑
    /// </summary>
    public partial class MagnitudePhaseDigram : BaseDiagram
    {
        /// <summary>
        /// For each output channel, this gives the input curve added to it when that channel's
        /// IsAddInputGraph entry is set; every entry defaults to input 0.
        /// </summary>
        public List<int> AddInputChnnIndex = new List<int>() { 0, 0, 0, 0 };
        /// <summary>
        /// Each of the four-entry flag arrays must have an entry for every curve index that is
        /// drawn.
        /// </summary>
        private bool[] isAddInputGraph = new bool[4];
        private bool[] inputChnnChecked = new bool[4];
        private bool[] outputChnnChecked = new bool[4];

        public MagnitudePhaseDigram()
        {
            InitializeComponent();
            // The vertical marks span -30..30, the same range set in MinDb and MaxDb.
            VerMarkValues = new float[] { -30, -20, -10, 0, 10, 20, 30 };
            HorMarkValues = new float[] { 0, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            MaxDb = 30;
            MinDb = -30;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (IsDrawMarkLineAndCtrlPoint) DrawBase(drawingContext, true);
            // The magnitude and phase branches use the same drawing steps and differ only in which
            // lists they read.
            if (IsShowPhase == false)
            {
                if (this.InputMagnitudeList != null)
                {
                    for (int i = 0; i < this.InputMagnitudeList.Count; i++)
                    {
                        if (InputChnnChecked[i])
                        {
                            SolidColorBrush tempInputColor = InputBrueshColor[i];
                            ArrayList tempArrayList = InputMagnitudeList[i];
                            DrawCurve(drawingContext, tempArrayList, tempInputColor);
                        }
                    }
                }
                if (this.OutputMagnitudeList != null)
                {
                    for (int i = 0; i < this.OutputMagnitudeList.Count; i++)
                    {
                        if (OutputChnnChecked[i])
                        {
                            SolidColorBrush tempOutputColor = OutputBrueshColor[i];
                            ArrayList tempOutputArray = OutputMagnitudeList[i];
                            // Without the add flag, the stored output points are drawn unchanged.
                            if (!IsAddInputGraph[i])
                            {
                                DrawCurve(drawingContext, tempOutputArray, tempOutputColor);
                            }
                            else
                            {
                                int tempInd = AddInputChnnIndex[i];
                                // Points are paired by index j, so the chosen input curve must
                                // have at least as many points as the output curve; X is taken
                                // from the output point.
                                ArrayList tempInputArray = InputMagnitudeList[tempInd];
                                ArrayList newList = new ArrayList();
                                for (int j = 0; j < tempOutputArray.Count; j++)
                                {
                                    EqLinePoint pf = new EqLinePoint();
                                    pf.X = ((EqLinePoint)tempOutputArray[j]).X;
                                    // Both Y values pass through GetD, the results are summed, and
                                    // GetY turns the sum back into a Y. Convert.ToInt64 rounds to
                                    // nearest with ties to even, so 2.5 becomes 2 and 3.5 becomes
                                    // 4.
                                    float tempY = GetD(((EqLinePoint)tempOutputArray[j]).Y) + GetD(((EqLinePoint)tempInputArray[j]).Y);
                                    pf.Y = Convert.ToInt64(GetY(tempY));
                                    newList.Add(pf);
                                }
                                DrawCurve(drawingContext, newList, tempOutputColor);
                            }
                        }
                    }
                }
            }
            else
            {
                if (this.InputPhaseList != null)
                {
                    for (int i = 0; i < InputPhaseList.Count; i++)
                    {
                        if (InputChnnChecked[i])
                        {
                            SolidColorBrush tempInputColor = InputBrueshColor[i];
                            ArrayList tempArrayList = InputPhaseList[i];
                            DrawCurve(drawingContext, tempArrayList, tempInputColor);
                        }
                    }
                }
                if (this.OutputPhaseList != null)
                {
                    for (int i = 0; i < OutputPhaseList.Count; i++)
                    {
                        if (OutputChnnChecked[i])
                        {
                            SolidColorBrush tempOutputColor = OutputBrueshColor[i];
                            ArrayList tempOutputArray = OutputPhaseList[i];
                            if (!IsAddInputGraph[i])
                            {
                                DrawCurve(drawingContext, tempOutputArray, tempOutputColor);
                            }
                            else
                            {
                                // This applies the same combination as the magnitude branch to the
                                // phase lists.
                                int tempInd = AddInputChnnIndex[i];
                                ArrayList tempInputArray = InputPhaseList[tempInd];
                                ArrayList newList = new ArrayList();
                                for (int j = 0; j < tempOutputArray.Count; j++)
                                {
                                    EqLinePoint pf = new EqLinePoint();
                                    pf.X = ((EqLinePoint)tempOutputArray[j]).X;
                                    float tempY = GetD(((EqLinePoint)tempOutputArray[j]).Y) + GetD(((EqLinePoint)tempInputArray[j]).Y);
                                    pf.Y = Convert.ToInt64(GetY(tempY));
                                    newList.Add(pf);
                                }
                                DrawCurve(drawingContext, newList, tempOutputColor);
                            }
                        }
                    }
                }
            }
        }
        protected void DrawCurve(DrawingContext g, ArrayList pointF, SolidColorBrush color)
        {
            // An empty list is skipped because PathGeometry reads the first point without
            // checking.
            if (pointF.Count == 0) return;
            // The fill is transparent and the pen is one unit wide, so only the line shows.
            g.DrawGeometry(Brushes.Transparent, new Pen(color, 1), PathGeometry(pointF));
        }
        public List<SolidColorBrush> InputBrueshColor { get; set; }
        public List<SolidColorBrush> OutputBrueshColor { get; set; }
        /// <summary>
        /// Setting these lists doesn't invalidate the control, so a redraw needs a separate
        /// trigger, such as one of the flag setters.
        /// </summary>
        public List<ArrayList> InputMagnitudeList { get; set; }
        public List<ArrayList> InputPhaseList { get; set; }
        public List<ArrayList> OutputMagnitudeList { get; set; }
        public List<ArrayList> OutputPhaseList { get; set; }
        public bool[] IsAddInputGraph
        {
            get { return isAddInputGraph; }
            // Only replacing the whole array redraws; changing an element in place leaves the
            // display stale until the next render.
            set { isAddInputGraph = value; this.InvalidateVisual(); }
        }
        public bool[] InputChnnChecked
        {
            get { return inputChnnChecked; }
            set { inputChnnChecked = value; this.InvalidateVisual(); }
        }
        public bool[] OutputChnnChecked
        {
            get { return outputChnnChecked; }
            set { outputChnnChecked = value; this.InvalidateVisual(); }
        }

        /// <summary>
        /// Builds one open figure: the first point is its start, and each later point adds a
        /// straight segment, so n points give n-1 segments.
        /// </summary>
        System.Windows.Media.PathGeometry PathGeometry(ArrayList pointF)
        {
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = new Point(((EqLinePoint)pointF[0]).X, ((EqLinePoint)pointF[0]).Y);
            for (int i = 1; i < pointF.Count; i++)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = new Point(((EqLinePoint)pointF[i]).X, ((EqLinePoint)pointF[i]).Y);
                pathFigure.Segments.Add(lineSegment);
            }
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            return new PathGeometry(pathFigureCollection);
        }
    }
}
