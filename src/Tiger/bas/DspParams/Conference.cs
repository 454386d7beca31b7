/*
 * Plain parameter classes built only from cells, nested parameters and collections, which
 * BaseParam copies and clones by reflection. Constructors and field initializers create every cell
 * up front, because array allocation leaves elements null and SetParamValue skips null targets.
 * Sizes are fixed at 66 router cells, a 34×34 mixer grid, 32 auto-mix channels and 34 meter
 * levels.
 */
using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    // 会议类设备(AEC/AFC/ANS/AGC/自动混音/闪避/Dante)的参数，供其视图数据使用

    public enum GenType
    {
        Sine = 0
    }

    /// <summary>
    /// 混音矩阵中的功能列
    /// </summary>
    public enum EValidValuesOfMixType
    {
        /// <summary>
        /// The values are explicit and run from 3 to 7; casting any other number gives a value with
        /// no named member.
        /// </summary>
        AFC = 3,
        ANS = 4,
        AEC = 5,
        RemoteAEC = 6,
        DANTEAEC = 7
    }

    public enum EValidValuesOfAMixWayType
    {
        AFC = 0,
        Ducker = 1
    }

    /// <summary>
    /// ANC, Ducker and AFC declare no fields, so SetParamValue and InitParam change nothing and
    /// Clone amounts to a MemberwiseClone.
    /// </summary>
    public class ANC : BaseParam
    {
    }

    public class Ducker : BaseParam
    {
    }

    public class AFC : BaseParam
    {
    }

    public class ANS : BaseParam
    {
        public NotifyValue<short> ANSLevel = new NotifyValue<short>(0, 3, 0);
    }

    public class AEC : BaseParam
    {
        public NotifyValue<short> AECLevel = new NotifyValue<short>(0, 3, 0);
        public NotifyValue<short> AECNsLevel = new NotifyValue<short>(0, 3, 0);
    }

    public class DCAer : BaseParam
    {
        public NotifyValue<int> Gain = new NotifyValue<int>(-720, 120, 0);
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
    }

    public class Grouper : BaseParam
    {
        public NotifyValue<int> Gain = new NotifyValue<int>(-720, 120, 0);
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
    }

    public class Router : BaseParam
    {
        /// <summary>
        /// The initializer runs per instance, so each Router owns its own 66 cells, and each cell's
        /// Index equals its array position.
        /// </summary>
        public NotifyValue<int>[] RouterOuterArray = NewArray(66);

        private static NotifyValue<int>[] NewArray(int count)
        {
            NotifyValue<int>[] array = new NotifyValue<int>[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = new NotifyValue<int>() { Index = i };
            }
            return array;
        }
    }

    /// <summary>
    /// 混音矩阵：[输入,输出]
    /// </summary>
    public class Mixer : BaseParam
    {
        /// <summary>
        /// Creating a 2-D array leaves every element null, so the constructor must fill both grids
        /// before SetParamValue or Clone can reach the cells.
        /// </summary>
        public NotifyValue<bool>[,] MixMatrix = new NotifyValue<bool>[34, 34];
        public NotifyValue<short>[,] InputGain = new NotifyValue<short>[34, 34];
        /// <summary>
        /// Both are given 34, the same dimension the constructor uses for the grids.
        /// </summary>
        public NotifyValue<int> InputNum = new NotifyValue<int>(34);
        public NotifyValue<int> OutputNum = new NotifyValue<int>(34);

        public Mixer()
        {
            for (int i = 0; i < 34; i++)
            {
                for (int j = 0; j < 34; j++)
                {
                    // Index is the row (input) and Section the column (output), matching the
                    // [input, output] layout; the cells of both grids carry the same tags at each
                    // position.
                    MixMatrix[i, j] = new NotifyValue<bool>() { Index = i, Section = j };
                    InputGain[i, j] = new NotifyValue<short>(-720, 120, 0) { Index = i, Section = j };
                }
            }
        }
    }

    public class AutoMixChan : BaseParam
    {
        public NotifyValue<bool> AutoMix = new NotifyValue<bool>(false);
    }

    public class AutoMixer : BaseParam
    {
        /// <summary>
        /// The constructor fills this list with 32 channels. SetParamValue pairs channels by
        /// position, and Clone builds a new List and clones each AutoMixChan.
        /// </summary>
        public List<AutoMixChan> ChanList = new List<AutoMixChan>();
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);

        public AutoMixer()
        {
            for (int i = 0; i < 32; i++)
            {
                ChanList.Add(new AutoMixChan());
            }
        }
    }

    /// <summary>
    /// Every field is a cell, so SetParamValue copies each one in place and InitParam restores them
    /// from a fresh Inputter.
    /// </summary>
    public class Inputter : BaseParam
    {
        public NotifyValue<string> Alias = new NotifyValue<string>(string.Empty);
        public NotifyValue<int> ChanGain = new NotifyValue<int>(-720, 120, 0);
        public NotifyValue<int> Sensitivity = new NotifyValue<int>(0, 60, 0);
        public NotifyValue<int> DisSensitivity = new NotifyValue<int>(0, 60, 0);
        public NotifyValue<bool> IsPre = new NotifyValue<bool>(false);
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>(false);
        public NotifyValue<bool> Phant = new NotifyValue<bool>(false);
        public NotifyValue<bool> Invert = new NotifyValue<bool>(false);
    }

    public class Outputter : BaseParam
    {
        public NotifyValue<string> Alias = new NotifyValue<string>(string.Empty);
        public NotifyValue<int> ChanGain = new NotifyValue<int>(-720, 120, 0);
        public NotifyValue<int> Sensitivity = new NotifyValue<int>(0, 60, 0);
        public NotifyValue<int> ValidChanGain = new NotifyValue<int>(-720, 120, 0);
        public NotifyValue<bool> IsPre = new NotifyValue<bool>(false);
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>(false);
        public NotifyValue<bool> Invert = new NotifyValue<bool>(false);
        public NotifyValue<bool> Tel = new NotifyValue<bool>(false);
    }

    public class Meter : BaseParam
    {
        /// <summary>
        /// Holds 34 level cells with Index 0–33, filled in the constructor; because this is a List,
        /// Clone rebuilds it element by element.
        /// </summary>
        public List<NotifyValue<float>> LevelValue = new List<NotifyValue<float>>();
        public NotifyValue<bool> ShowValue = new NotifyValue<bool>(false);

        public Meter()
        {
            for (int i = 0; i < 34; i++)
            {
                LevelValue.Add(new NotifyValue<float>(-72f, 0f, -72f) { Index = i });
            }
        }
    }

    public class GenAttr : BaseParam
    {
        public NotifyValue<int> Level = new NotifyValue<int>(-720, 0, -200);
        public NotifyValue<ushort> Freq = new NotifyValue<ushort>(20, 20000, 1000);
    }

    public class GEN : BaseParam
    {
        /// <summary>
        /// SetParamValue recurses into this nested parameter, and Clone deep-copies it through
        /// BaseParam.Clone, so the clone gets its own GenAttr.
        /// </summary>
        public GenAttr SignalGenAttr = new GenAttr();
        public NotifyValue<bool> Avail = new NotifyValue<bool>(false);
        public NotifyValue<GenType> SignalGenType = new NotifyValue<GenType>(GenType.Sine);
    }
}
