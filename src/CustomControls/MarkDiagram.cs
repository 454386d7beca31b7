/*
 * Draws a vertical decibel scale. Each value in MarkValues is placed at a height proportional to
 * where it falls between the first and last values, labelled with its number and optionally
 * crossed by a horizontal grey line. Before drawing, OnRender derives MinDb, MaxDb and a top and
 * bottom margin of half a text line, so the end labels fit inside the control. The property
 * setters call InvalidateVisual only when the value actually changes, and that call schedules a
 * new OnRender.
 */
using System;
using System.Windows.Controls;
using System.Windows.Forms;

namespace WpfApp.CustomControls
{
    public class MarkDiagram: System.Windows.Controls.UserControl
    {
        /// <summary>
        /// OnRender treats the first element as the bottom of the scale and the last as the top, so
        /// the array needs at least one entry. Changing elements in place does not redraw, because
        /// the setter compares references.
        /// </summary>
        private int[] _MarkValues = new int[] { -72, 12 };
        public int[] MarkValues
        {
            get { return _MarkValues; }
            set
            {
                if (_MarkValues != value)
                {
                    _MarkValues = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 测量字体的高度
        /// </summary>
        /// <returns></returns>
        public double MeasureTextHeight()
        {
            System.Windows.Media.FontFamily ff = new System.Windows.Media.FontFamily();
            // Uses the default font family's line spacing and rounds up; for example, a product of
            // 15.2 becomes 16.
            return System.Math.Ceiling(FontSize * ff.LineSpacing);
        }

        /// <summary>
        /// 返回一个可以绘制的字符串
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public System.Windows.Media.FormattedText DrawText(string s)
        {
            var typeface = new System.Windows.Media.Typeface(new System.Windows.Media.FontFamily(),
                System.Windows.FontStyles.Normal,
                System.Windows.FontWeights.Normal,
                default(System.Windows.FontStretch));

            var ft = new System.Windows.Media.FormattedText(s,
                new System.Globalization.CultureInfo("en-us"),
                System.Windows.FlowDirection.LeftToRight,
                typeface,
                FontSize,
                Foreground);

            return ft;
        }
        /// <summary>
        /// 计算字符串的宽度
        /// </summary>
        /// <param name="text">字符串</param>
        /// <returns></returns>
        public double MeasureTextWidth(string text)
        {

            System.Windows.Media.FormattedText ft = new System.Windows.Media.FormattedText(
                text,
                System.Globalization.CultureInfo.InvariantCulture,
                System.Windows.FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface(""),
                this.FontSize,
                this.Foreground);

            return ft.WidthIncludingTrailingWhitespace;
        }

        /// <summary>
        /// 得到绘制图形的矩形
        /// </summary>
        /// <returns></returns>
        public System.Windows.Rect GetValueDrawRect()
        {
            // Clamped to zero, so a control shorter than its margins gets an empty rectangle
            // rather than one with negative height.
            double Height = ActualHeight - BgMargin.Top - BgMargin.Bottom;
            if (Height < 0)
            {
                Height = 0;
            }
            return new System.Windows.Rect(BgMargin.Left, BgMargin.Top, ActualHeight - BgMargin.Left - BgMargin.Right, Height);
        }

        /// <summary>
        /// 获取Y坐标
        /// </summary>
        /// <param name="db">分贝</param>
        /// <returns></returns>
        public float GetY(double db)
        {
            // Maps decibels linearly downward from the top margin. With MarkValues {-72, 12} and a
            // draw height of 168, a value of -30 gives (12 - -30) / 84 * 168 = 84 pixels below the
            // top, and 12 gives 0. If the first and last values are equal, the double division by
            // zero yields a non-finite y.
            return (float)((MaxDb - db) / (MaxDb - MinDb) * GetValueDrawRect().Height) + BgMargin.Top;
        }

        /// <summary>
        /// 视奥里表边距设置 默认为30px
        /// </summary>
        private Padding _bgMargin = new Padding(30, 30, 30, 30);
        public Padding BgMargin
        {
            set
            {
                if (_bgMargin != value)
                {
                    _bgMargin = value;
                    InvalidateVisual();
                }
            }
            get
            {
                return _bgMargin;
            }
        }


        private bool _isDrawMarkText = true;
        /// <summary>
        /// 指示是否标记
        /// </summary>
        public bool IsDrawMarkText
        {
            get { return _isDrawMarkText; }
            set
            {
                if (_isDrawMarkText != value)
                {
                    _isDrawMarkText = value;
                    InvalidateVisual();
                }
            }
        }

        private bool _isDrawMarkLine = false;
        /// <summary>
        /// 绘制线条
        /// </summary>
        public bool IsDrawMarkLine
        {
            get { return _isDrawMarkLine; }
            set
            {
                if (_isDrawMarkLine != value)
                {
                    _isDrawMarkLine = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// These are public fields, but OnRender overwrites both from MarkValues on every render,
        /// so values set from outside do not last.
        /// </summary>
        public int MinDb = -18;
        public int MaxDb = 18;
        protected override void OnRender(System.Windows.Media.DrawingContext g)
        {
            MaxDb = MarkValues[MarkValues.Length - 1];
            MinDb = MarkValues[0];
            // Margins of half a text line above and below leave room for the top and bottom
            // labels, which are drawn centred on their y.
            BgMargin = new Padding(0, (int)MeasureTextHeight()/2, 0, (int)MeasureTextHeight()/2);


            for (int i = 0; i < MarkValues.Length; i++)
            {
                float y = GetY(MarkValues[i]);
                if (this.IsDrawMarkText)
                {
                    string s = MarkValues[i].ToString();
                    var size = MeasureTextWidth(s);
                    // The label is right-aligned to end 2 pixels left of BgMargin.Left and moved
                    // up half a line, so its middle sits on y.
                    g.DrawText(DrawText(s), new System.Windows.Point(BgMargin.Left - size - 2, y - MeasureTextHeight() / 2));
                }
                if (this.IsDrawMarkLine)
                {
                    // A new 1-pixel #5C5C5C pen is built for each line, and the line spans the
                    // full control width.
                    g.DrawLine(new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#5C5C5C")), 1),
                                                    new System.Windows.Point(0, y),
                                                    new System.Windows.Point(ActualWidth, y));
                }
            }
        }
    }
}
