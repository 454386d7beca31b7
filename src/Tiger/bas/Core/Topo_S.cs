namespace Tiger.bas.Core
{
    public static class Topo_S
    {
        /// <summary>
        /// 滤波器类型：0~11 为协议中的类型字节(AddDeviceParameter.typeVal)，同一滤波器的别名取同一值
        /// </summary>
        public enum EqFilterType
        {
            LowShelf = 0, LS = 0, LSEQ = 0, LSeq = 0,
            Peak = 1, PEQ = 1, Bell = 1, Equalizer = 1,
            LowPassCrossover = 2,
            LowPassBessel = 3, LP_BW_BESSEL = 3, Lp_bessel = 3,
            LowPassBw = 4, LP_BW_BUTTERWOETH = 4, Lp_baterworth = 4,
            LowPassLR = 5, LP_Q_LINKWITHTZ = 5,
            HighShelf = 6, HS = 6, HSEQ = 6,
            HighPassCrossover = 7,
            HighPassBessel = 8, Hp_bessel = 8,
            HighPassBw = 9, HP_BW_BUTTERWOETH = 9, Hp_baterworth = 9,
            HighPassLR = 10, HP_Q_LINKWITHTZ = 10,
            All = 11, Allpass = 11,
            LPF = 12, HPF, LPFRbj, HPFRbj, BPFRbj, LowShelfRbj, HighShelfRbj, NOTCHRbj, PEQRbj,
            Highpass, Lowpass, Allpass2, Notch, Bandpass, Vari_Bw_Bpf,
            LP_BW_LINEARPHAZ, HP_BW_LINEARPHAZ, HP_BW_LEGRENDE, LSlope, HSlope,
            AP1, APH, APL, LPD, HPD, BS, BP
        }
    }
}
