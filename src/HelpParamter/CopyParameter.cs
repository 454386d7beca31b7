using System;
using System.Collections.Generic;

namespace WpfApp.HelpParamter
{
    //判断复制粘贴对应的表头
   public class CopyParameter
    {
        /// <summary>
        /// Values are implicit and count up from InputMute = 0, so inserting a member shifts every
        /// later value and the trailing number comments.
        /// </summary>
        public enum LinkParamterTye
        {
            InputMute = 0,//输入通道-链接-静音 0
            InputGain,//输入通道-链接-增益值     1
            InputInvert,//输入通道-链接-相位翻转 2
            InDelay,//输入通道-链接-延时        3
            InEQBypass,//输入通道-链接-eq-bypass 4
            InEQFreq,//输入通道-链接-eq-频率值   5
            InEQGain,//输入通道-链接-eq-增益值   6
            InEQBand,//输入通道-链接-eq-band值   7
            InEQtype,//输入通道-链接-eq-类型     8 
            CompThreshold,//9 压缩器-链接-Threshold
            CompAttack,//10 压缩器-链接- Attack
            CompRelease,//11 压缩器-链接-Release
            CompBypass,//12 压缩器-链接-Bypass
            CompRatio,//13 压缩器-链接-Ratio 
            XoverHfreq,//14 上滤波器-链接-频率切换
            XoverHTypeSlope,//15上滤波器-链接-滤波器类型及斜率
            XoverLfreq,//16 下滤波器-链接-频率切换
            XoverLTypeSlope,//17 下滤波器-链接-滤波器类型及斜率
            OutDelay,//输出通道-延时链接 18
            PeakLimiterBypass,//输出通道-链接-Peak Limiter-bypass 19
            PeakLimiterThres,// 输出通道-链接-Peak Limiter-threshold 20
            PeakLimiterDecay,// 输出通道-链接-Peak Limiter-Hold 21
            RMSLimiterThres,// 输出通道-链接-RMS Limiter-threshold  22
            RMSLimiterAttack,// 输出通道-链接-RMS Limiter-attack 23
            RMSLimiterRelease,// 输出通道-链接-RMS Limiter-release 24
            RMSLimiterBypass, //25//输出通道-链接-RMS Limiter-bypass
            FirBypass, //26//输出通道-链接-FirBypass
            EQBypass, //27//输出通道-链接-EQ-BYPASS
            EQFreq, //28//输出通道-链接-EQ-Freq
            EQGain, //29//输出通道-链接-EQ-Gain
            EQBand, //30//输出通道-链接-EQ-Band
            EQtype, //31//输出通道-链接-EQ-Type

            OutputMute, //32 //输出通道-链接-静音
            OutputGain, //33//输出通道-链接-增益值		 
            OutputInvert,  //34//输出通道-链接-相位翻转
           
            DEQLimt,//35
            DEQParamer,//36
            DEQFormat,//37
            XoverLimtLow,//38下滤波器-links-limter
            XoverLimtMid,//39中滤波器-links-limter
            XoverLimtHigh,//40上滤波器-links-limter
            XoverLink,//41滤波器-link
            XoverMixer,//42滤波器-Mixer结果切换
            XoverBypass,//43滤波器-Bypass结果切换
        }

        /// <summary>
        /// Starts at -1, which is never a valid array index.
        /// </summary>
        public int CopyChnIndex = -1;
        /// <summary>
        /// Fixed at four entries, all false until set.
        /// </summary>
        public bool[] PasteChnList = new bool[4];
        public Dictionary<LinkParamterTye, bool> ParamterList =new Dictionary<LinkParamterTye, bool>();

        public CopyParameter()
        {
            InitParameter();
        }

        /// <summary>
        /// 初始化链接粘贴数据
        /// </summary>
        void InitParameter()
        { 
            // Gives every enum member a key set to false, so indexing ParamterList by any
            // LinkParamterTye finds an entry. Running this again on the filled dictionary would
            // make Add throw on the existing keys.
            foreach (var item in Enum.GetValues(typeof(LinkParamterTye)))
            {
                ParamterList.Add((LinkParamterTye)item,false);
            }
        }
    }
}
