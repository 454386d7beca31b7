/*
 * Each of the twelve values 0 to 11 carries four or five alias names. Because the aliases share a
 * value, turning a value back into text with ToString or Enum.GetName yields just one of them, so
 * code should compare values rather than names. A switch also cannot list two aliases of the same
 * value as separate cases.
 */
namespace Tiger.bas.Core
{
    public static class Topo_S
    {
        /// <summary>
        /// 滤波器类型：值为协议中的类型字节(AddDeviceParameter.typeVal 的下标)。
        /// 各EQ界面用自己的名称区分五组显示(频率/增益/带宽或Q)，这些名称按所在的组取同一值
        /// </summary>
        public enum EqFilterType
        {
            LowShelf = 0, LSlope = 0, LPD = 0, NOTCHRbj = 0, Bandpass = 0,
            Peak = 1, PEQ = 1, Bell = 1, Equalizer = 1,
            LowPassCrossover = 2, LP_BW_LINEARPHAZ = 2, LS = 2, LSEQ = 2, Lp_bessel = 2,
            LowPassBessel = 3, LP_BW_BESSEL = 3, APL = 3, LPFRbj = 3, Allpass2 = 3,
            LowPassBw = 4, LP_BW_BUTTERWOETH = 4, LPF = 4, Lp_baterworth = 4,
            LowPassLR = 5, LP_Q_LINKWITHTZ = 5, BS = 5, LowShelfRbj = 5, Lowpass = 5,
            HighShelf = 6, HSlope = 6, HPD = 6, PEQRbj = 6, Vari_Bw_Bpf = 6,
            HighPassCrossover = 7, HP_BW_LINEARPHAZ = 7, HS = 7, HSEQ = 7, Hp_bessel = 7,
            HighPassBessel = 8, HP_BW_LEGRENDE = 8, APH = 8, HPFRbj = 8, Highpass = 8,
            HighPassBw = 9, HP_BW_BUTTERWOETH = 9, HPF = 9, Hp_baterworth = 9,
            HighPassLR = 10, HP_Q_LINKWITHTZ = 10, BP = 10, HighShelfRbj = 10, Notch = 10,
            All = 11, LSeq = 11, AP1 = 11, BPFRbj = 11, Allpass = 11
        }
    }
}
