/*
 * Defines the value cell used for every DSP parameter: a typed value with min and max bounds,
 * channel and section tags, and change notification. The setter raises PropertyChanged only on a
 * real change, with the cell itself as sender. Clone and the internal CopyValue let whole
 * parameter sets be duplicated or overwritten cell by cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Tiger.bas.NetData
{
    /// <summary>
    /// 参数值单元的通道与段号
    /// </summary>
    public interface INotifyValue
    {
        /// <summary>
        /// 通道号
        /// </summary>
        int Index { get; set; }
        /// <summary>
        /// 段号(EQ段)
        /// </summary>
        int Section { get; set; }
    }

    internal interface IValueCell
    {
        void CopyValue(object src);
    }

    /// <summary>
    /// 可通知的参数值：值改变时以自身为sender触发PropertyChanged
    /// </summary>
    public class NotifyValue<T> : INotifyValue, INotifyPropertyChanged, ICloneable, IValueCell
    {
        /// <summary>
        /// Stored for callers only; the Value setter does not clamp to min or max.
        /// </summary>
        public T min;
        public T max;
        private T _value;

        public NotifyValue()
        {
        }

        public NotifyValue(T value)
        {
            _value = value;
        }

        public NotifyValue(T min, T max, T value)
        {
            this.min = min;
            this.max = max;
            _value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get; set; }

        public int Section { get; set; }

        public T Min
        {
            get { return min; }
            set { min = value; }
        }

        public T Max
        {
            get { return max; }
            set { max = value; }
        }

        public T Value
        {
            get { return _value; }
            set
            {
                // Writing an equal value raises nothing, so unchanged updates do not reach
                // subscribers.
                if (!EqualityComparer<T>.Default.Equals(_value, value))
                {
                    _value = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        public object Clone()
        {
            // The new cell starts with no PropertyChanged subscribers; only bounds, value, Index
            // and Section carry over.
            return new NotifyValue<T>(min, max, _value) { Index = Index, Section = Section };
        }

        void IValueCell.CopyValue(object src)
        {
            // Goes through the Value setter, so subscribers of this cell are notified; src of a
            // different NotifyValue type throws InvalidCastException.
            Value = ((NotifyValue<T>)src).Value;
        }

        public override string ToString()
        {
            return Convert.ToString(_value);
        }
    }
}
