/*
 * Gives every parameter class value copying and deep cloning by reflection over its public
 * instance fields. SetParamValue walks those fields and pushes values into the existing cells,
 * nested parameters and collection elements rather than replacing them, so holders of references
 * to the cells keep seeing the same instances. InitParam uses a freshly constructed instance as
 * the source. Clone starts from MemberwiseClone and then replaces each field with a deep copy.
 * Subclasses need a public parameterless constructor for InitParam, and so does the type of any
 * list field for Clone.
 */
using System;
using System.Collections;
using System.Reflection;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// DSP参数基类：参数由 NotifyValue 单元、子参数及其列表/数组组成
    /// </summary>
    public class BaseParam : ICloneable
    {
        /// <summary>
        /// 把各单元恢复为默认值(就地修改，订阅者保持不变)
        /// </summary>
        public virtual void InitParam()
        {
            SetParamValue((BaseParam)Activator.CreateInstance(GetType()));
        }

        /// <summary>
        /// 把src的值复制到本参数已有的单元中，使订阅者收到通知
        /// </summary>
        public void SetParamValue(BaseParam src)
        {
            // Only public instance fields take part; properties and non-public fields are neither
            // copied here nor deep-copied by Clone.
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                CopyValue(field.GetValue(this), field.GetValue(src));
            }
        }

        private static void CopyValue(object target, object src)
        {
            // A null on either side is skipped, so that slot keeps its current content.
            if (target == null || src == null)
            {
                return;
            }
            if (target is IValueCell cell)
            {
                cell.CopyValue(src);
            }
            else if (target is BaseParam param)
            {
                param.SetParamValue((BaseParam)src);
            }
            else if (target is IEnumerable targets && !(target is string))
            {
                // Strings are excluded above because they enumerate as characters. Elements pair
                // up by position, and copying stops at the shorter side: a 32-entry target with a
                // 30-entry source leaves the last 2 unchanged. Multi-dimensional arrays enumerate
                // row by row, so same-shaped arrays pair [i,j] with [i,j].
                IEnumerator s = ((IEnumerable)src).GetEnumerator();
                foreach (object t in targets)
                {
                    if (!s.MoveNext())
                    {
                        break;
                    }
                    CopyValue(t, s.Current);
                }
            }
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        public virtual object Clone()
        {
            BaseParam copy = (BaseParam)MemberwiseClone();
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(copy, DeepCopy(field.GetValue(this)));
            }
            return copy;
        }

        private static object DeepCopy(object value)
        {
            if (value is ICloneable && !(value is string) && !(value is Array))
            {
                return ((ICloneable)value).Clone();
            }
            if (value is Array array)
            {
                // The shallow clone keeps the shape and bounds. foreach visits elements row by
                // row, and index advances like an odometer to match. In a 2×3 array, [0,2] steps
                // to [0,3], overflows, resets to 0 and carries to [1,0]; the d > 0 guard leaves
                // the final overflow of the first dimension alone as the loop ends.
                Array copy = (Array)array.Clone();
                int[] index = new int[array.Rank];
                foreach (object item in array)
                {
                    copy.SetValue(DeepCopy(item), index);
                    for (int d = array.Rank - 1; d >= 0 && ++index[d] > array.GetUpperBound(d); d--)
                    {
                        if (d > 0) index[d] = 0;
                    }
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(DeepCopy(item));
                }
                return copy;
            }
            // Value types, strings and other objects are returned unchanged.
            return value;
        }
    }
}
