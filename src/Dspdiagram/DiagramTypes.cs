/*
 * Small data holders for the diagrams: control-point hit areas, pixel points with long
 * coordinates, EQ control-point records, a minimal complex number with magnitude and the +, * and
 * / operators, and a degrees-to-radians extension on float.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// 控制点：中心点与点击区域
    /// </summary>
    public class PointParam
    {
        public Point Point { get; set; }
        public Rect Rect { get; set; }
    }

    /// <summary>
    /// 曲线上的一个像素点
    /// </summary>
    public class EqLinePoint
    {
        public EqLinePoint()
        {
        }

        public EqLinePoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }
        public long Y { get; set; }
    }

    /// <summary>
    /// EQ一段的控制点(主点 Ismidnumber=0，两侧Q值点 -1/1)
    /// </summary>
    public class EqCircularPointS
    {
        public int Ismidnumber;
        public int Diameter;
        public Point Location;
        public Color MainCtrlColor;
        public Rect MainRect;

        public void SetMainCtrlPoint(double radius, Color color, int index, int side, Point location)
        {
            // Does the same as SetSubCtrlPoint; only the side argument tells the two apart, and
            // the class comment gives 0 for the main point.
            SetSubCtrlPoint(radius, color, index, side, location);
        }

        public void SetSubCtrlPoint(double radius, Color color, int index, int side, Point location)
        {
            // Diameter truncates the radius, so 5.7 becomes 5, while MainRect uses the full
            // radius.
            Diameter = (int)radius;
            MainCtrlColor = color;
            Ismidnumber = side;
            Location = location;
            // Location is the top-left corner of the rectangle, not its centre: location (100, 50)
            // with radius 5 gives a 10×10 box from (100, 50) to (110, 60).
            MainRect = new Rect(location, new Size(2 * radius, 2 * radius));
        }
    }

    /// <summary>
    /// 复数
    /// </summary>
    public class Complex
    {
        public Complex(double real, double imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }

        public double Real { get; set; }
        public double Imaginary { get; set; }

        /// <summary>
        /// 模
        /// </summary>
        public double GetModul()
        {
            return Math.Sqrt(Real * Real + Imaginary * Imaginary);
        }

        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.Real + b.Real, a.Imaginary + b.Imaginary);
        }

        public static Complex operator *(Complex a, Complex b)
        {
            // Example: (1+2i)(3+4i) = (3-8) + (4+6)i = -5+10i.
            return new Complex(a.Real * b.Real - a.Imaginary * b.Imaginary, a.Real * b.Imaginary + a.Imaginary * b.Real);
        }

        public static Complex operator /(Complex a, Complex b)
        {
            double d = b.Real * b.Real + b.Imaginary * b.Imaginary;
            // Multiplies by the conjugate of b and divides by |b|². For (-5+10i)/(3+4i), d = 25,
            // giving (-15+40)/25 + (30+20)/25·i = 1+2i. A zero b gives d = 0 and NaN or infinite
            // parts.
            return new Complex((a.Real * b.Real + a.Imaginary * b.Imaginary) / d, (a.Imaginary * b.Real - a.Real * b.Imaginary) / d);
        }
    }

    public static class AngleExtensions
    {
        /// <summary>
        /// 角度转弧度
        /// </summary>
        public static double ConvertToRadian(this float degrees)
        {
            // 180 gives π and 90 gives π/2.
            return degrees * Math.PI / 180.0;
        }
    }
}
