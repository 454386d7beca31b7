/*
 * Provides the shared base for the FIR plot controls. It holds theme and grid colours that request
 * a repaint when set, and conversions between frequency or dB values and pixel positions. It also
 * runs a radix-2 FFT pipeline that turns a sample array into magnitude and phase curves. A caller
 * gets a spectrogramCalculatorStr from spectrogram_calculator_create, which also refills the
 * class-wide twiddle and bit-reversal tables, and then passes it to
 * spectrogram_calculator_process. That method runs my_fft_calculator and fills the output arrays.
 * Every calculator shares the same table arrays, and the FFT length and sample rate come from the
 * FFT_N and FS fields.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Dspdiagram
{
    public  class FirBase : BaseDiagram
    {

        #region

        /// <summary>
        /// Exponent span of the logarithmic x axis used by GetX and GetF: a frequency of 10 Hz maps
        /// to padding.Left and 10^(1+MaxF) Hz maps to ActualWidth.
        /// </summary>
        public const  double MaxF = 3.69897000433602;

        /// <summary>
        /// DrawBase2 sets this while it draws and clears it at the end, and returns at once while
        /// it is true, so a nested call does not draw the grid a second time.
        /// </summary>
        public bool blnBusi;

        /// <summary>
        /// 是否亮色
        /// </summary>
        public bool IsBright
        {
            get
            {
                return (bool)GetValue(IsBrightaProperty);
            }
            set
            {
                SetValue(IsBrightaProperty, value);
            }
        }

        /// <summary>
        /// Registers IsBright with a default of false. The callback compares old and new values by
        /// ToString so it acts only on a real change. It then switches the mark text brush and the
        /// grid fill between dark-on-light and light-on-dark and requests a repaint.
        /// </summary>
        public static readonly DependencyProperty IsBrightaProperty =
        DependencyProperty.Register("IsBright", typeof(bool), typeof(FirBase),
               new PropertyMetadata(false, new PropertyChangedCallback((DependencyObject s, DependencyPropertyChangedEventArgs e) =>
               {
                   FirBase line = s as FirBase;
                   if (line != null && e.NewValue.ToString() != e.OldValue.ToString())
                   {
                       line.MarkForeColor = line.IsBright ? Brushes.Black : Brushes.White;
                       line.GridBackColor = line.IsBright ? Color.FromArgb(255, (byte)255, (byte)255, (byte)255) : Color.FromArgb(255, (byte)0, (byte)0, (byte)0);
                       line.InvalidateVisual();
                   }
               })));




        /// <summary>
        /// Fill colour of the plot area, painted only while isDrawRectBackColor is true; setting it
        /// requests a repaint.
        /// </summary>
        private Color _GridBackColor = Color.FromArgb(255, 0, 0, 0);
        public Color GridBackColor
        {
            get { return _GridBackColor; }
            set
            {
                _GridBackColor = value;
                this.InvalidateVisual();
            }
        }


        /// <summary>
        /// When false, both derived renderers skip filling the plot area and draw only grid lines,
        /// labels and the curve.
        /// </summary>
        public bool isDrawRectBackColor = true;

        /// <summary>
        /// Maps a frequency in Hz to an x pixel on a log10 axis: log10(f) minus 1, divided by MaxF
        /// and scaled over the width right of padding.Left. Example: f = 10 gives padding.Left, and
        /// f = 100 lies 1/MaxF of that width further right. Math.Log makes frequencies of zero or
        /// below non-finite.
        /// </summary>
        public float GetX(double frequen)
        {
            return (float)((Math.Log(frequen) / Math.Log(10) - 1.0) / MaxF * (this.ActualWidth - padding.Left)) + padding.Left;
        }

        /// <summary>
        /// Maps a dB value linearly onto the plot height, with MaxDb at padding.Top and MinDb at
        /// padding.Top + graphHeight. With MinDb -120 and MaxDb 20, -50 dB sits exactly halfway
        /// down, because (20 + 50) / 140 = 0.5.
        /// </summary>
        public float GetY(double db)
        {
            return (float)((MaxDb - db) / (MaxDb - MinDb) * graphHeight) + padding.Top;
        }

        /// <summary>
        /// Inverse of GetX: turns an x pixel back into Hz, so padding.Left returns 10.
        /// </summary>
        public float GetF(double X)
        {
            return (float)Math.Pow(10, (X - padding.Left) * MaxF / (this.ActualWidth - padding.Left) + 1);
        }

        /// <summary>
        /// Turns a y pixel into a point on the dB scale and negates it: y = padding.Top gives
        /// -MinDb and y = padding.Top + graphHeight gives -MaxDb.
        /// </summary>
        public float GetD(double Y)
        {
            return (float)-((Y - padding.Top) / graphHeight * (MaxDb - MinDb) + MinDb);
        }





        /// <summary>
        /// Padding
        /// </summary>
        public System.Windows.Forms.Padding padding = new System.Windows.Forms.Padding(30, 30, 30, 30);





        /// <summary>
        /// Curve data as text. The derived controls parse every entry with float.Parse on each
        /// render, so every entry must be a number. It starts empty, so renderers skip the curve.
        /// </summary>
        private string[] ponitList = new string[] { };
        public string[] PonitList
        {
            get { return ponitList; }
            // Only replacing the whole array goes through this setter and requests a repaint;
            // writing into elements of the current array does not.
            set
            {
                ponitList = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Brush for every grid line in both derived controls; setting it requests a repaint.
        /// </summary>
        private SolidColorBrush _GridColor = Brushes.Gray;
        public SolidColorBrush GridColor
        {
            get { return _GridColor; }
            set
            {
                _GridColor = value;
                this.InvalidateVisual();
            }
        }



        /// <summary>
        /// Unlike the other colour properties, setting this one does not request a repaint.
        /// </summary>
        private SolidColorBrush _ConnectLineColor = Brushes.Red;
        public SolidColorBrush ConnectLineColor
        {
            get { return _ConnectLineColor; }
            set
            {
                _ConnectLineColor = value;
            }
        }

        #endregion


        #region 频谱

        public double PI = Math.PI;
        /// <summary>
        /// Sample rate in Hz. Together with FFT_N it sets the bin spacing FS / FFT_N = 48000 /
        /// 16384 ≈ 2.93 Hz, which maps frequencies to FFT bins.
        /// </summary>
        public float FS = 48000;
        /// <summary>
        /// Transform length. The tables below are sized for 16384, so any other value needs
        /// twiddleCos and twiddleSin resized to FFT_N/2 and calcuInd resized to FFT_N.
        /// </summary>
        public int FFT_N = 16384;


        /// <summary>
        /// Sine and cosine of 2πi/FFT_N for i in 0..FFT_N/2-1, filled by rfft_twiddle_calculate and
        /// shared by reference with every calculator.
        /// </summary>
        public float[] twiddleCos = new float[8192];
        public float[] twiddleSin = new float[8192];
        /// <summary>
        /// Bit-reversal permutation of 0..FFT_N-1, filled by rfft_calculate_index_calculate.
        /// </summary>
        public int[] calcuInd = new int[16384];

        /// <summary>
        /// Holds one calculation: the input samples (a reference, not a copy), the shared tables,
        /// and outLen-long curves that spectrogram_calculator_process fills. After processing,
        /// magnitudes are in dB. FreqLog and FreqLinearPhase receive the frequency grids returned
        /// by spectrogram_value_calculator.
        /// </summary>
        public class spectrogramCalculatorStr
        {
            public int inLen;         //输入buf长度
            public int outLen;        //输出buf长度
            public int fftLen;
            public int exponent;
            public float[] twiddleCos;
            public float[] twiddleSin;

            /*rfft变换序列*/
            public int[] calcuInd;


            /*计算过程中的中间buf*/
            public float[] input;

            public float[] magnitudeLine;
            public float[] phaseWrapLine;
            public float[] phaseUnwrapLine;
            public float[] magnitudeLog;
            public float[] phaseWrapLog;
            public float[] phaseUnwrapLog;
            public float[] FreqLog;
            public float[] FreqLinearPhase;
        }

        /// <summary>
        /// 创建频谱曲线
        /// </summary>
        /// <param name="input"></param>
        /// <param name="inLen"></param>
        /// <param name="outLen"></param>
        /// <returns></returns>
        public spectrogramCalculatorStr spectrogram_calculator_create(float[] input, int inLen, int outLen)
        {
            spectrogramCalculatorStr p = new spectrogramCalculatorStr();
            // The transform length is always FFT_N, whatever inLen is. Shorter input is
            // zero-padded by my_fft_calculator, and samples past FFT_N are never read.
            int fftLen = FFT_N;
            // The loop leaves exponent as the smallest value with 2^exponent >= FFT_N, capped at
            // 31. For 16384 that is 14, which is the number of butterfly stages.
            int exponent = 0;

            // Calculate the closest power of 2 if the buffter length to compute is not a power of 2
            while ((1 << exponent) < FFT_N)
            {
                exponent++;
                if (exponent >= 31)
                {
                    break;
                }
            }

            // Every output curve has outLen points, independent of the FFT length.
            p.magnitudeLine = new float[outLen];
            p.phaseWrapLine = new float[outLen];
            p.phaseUnwrapLine = new float[outLen];
            p.magnitudeLog = new float[outLen];
            p.phaseWrapLog = new float[outLen];
            p.phaseUnwrapLog = new float[outLen];

            p.input = input;

            p.FreqLinearPhase = new float[outLen];
            p.FreqLog = new float[outLen];


            p.inLen = inLen;
            p.outLen = outLen;
            p.fftLen = fftLen;
            p.exponent = exponent;

            // Refills the shared sine table (type 0), cosine table (type 1) and bit-reversal table
            // on every call. The calculator then points at these same arrays, so all calculators
            // see the latest tables.
            rfft_twiddle_calculate(0);
            rfft_twiddle_calculate(1);

            rfft_calculate_index_calculate();

            p.calcuInd = calcuInd;
            p.twiddleSin = twiddleSin;
            p.twiddleCos = twiddleCos;


            return p;
        }

        /// <summary>
        /// 蝶形运算的下标计算
        /// </summary>
        public void rfft_calculate_index_calculate()
        {
            // Builds the bit-reversal table: each i in 0..FFT_N-1 gets its bits mirrored, which is
            // the load order a decimation-in-time FFT needs.
            int i, j = 0;
            int k;
            int len = FFT_N;
            int exponent = 0;

            while ((1 << exponent) < FFT_N)
            {
                exponent++;
                if (exponent >= 31)
                {
                    break;
                }
            }

            // The loop leaves exponent at 14 for FFT_N 16384. Decrementing it makes it the top bit
            // position 13, so the inner loop visits bits 13 down to 0.
            exponent--;
            for (i = 0; i < len; i++)
            {
                k = 0;
                for (j = exponent; j >= 0; j--)
                {
                    // Bit j of i moves to bit exponent - j. Example: i = 1 gives 8192 and i = 3
                    // gives 12288 (8192 + 4096).
                    k |= ((i >> j) & 1) << (exponent - j);
                }
                calcuInd[i] = k;
            }
        }

        /// <summary>
        /// 频谱幅度和相位计算
        /// </summary>
        /// <param name="p"></param>
        public void spectrogram_calculator_process(spectrogramCalculatorStr p)
        {
            spectrogramCalculatorStr p2 = p;
            int outLen = p2.outLen;
            int fftLen = p2.fftLen;
            // Only the first fftLen/2 bins feed the unwrapped phase; for real input the upper half
            // of the spectrum is the conjugate mirror of the lower half.
            int len = (int)(fftLen * 0.5);
            float[] real = new float[fftLen];
            float[] imag = new float[fftLen];
            float[] phaseUnwrapBuf = new float[len];

            // The FFT must run first, because every curve below reads the real and imag bins it
            // fills.
            my_fft_calculator(p2, real, imag);

            /*计算幅度和线性频率的关系曲线*/
            p2.FreqLinearPhase = spectrogram_value_calculator(p2.magnitudeLine, outLen, real, imag, 0, 0);

            /*计算相位和线性频率的关系曲线*/
            p2.FreqLinearPhase = spectrogram_value_calculator(p2.phaseWrapLine, outLen, real, imag, 1, 0);

            /*计算幅度和对数频率的关系曲线*/
            p2.FreqLog = spectrogram_value_calculator(p2.magnitudeLog, outLen, real, imag, 0, 1);

            /*计算相位和对数频率的关系曲线*/
            spectrogram_value_calculator(p2.phaseWrapLog, outLen, real, imag, 1, 1);

            // Unwraps the phase of bins 0..FFT_N/2-1 into phaseUnwrapBuf, then resamples it onto a
            // linear grid and a logarithmic grid of outLen points each.
            phase_spectrogram_unwrap(phaseUnwrapBuf, real, imag);
            phase_spectrogram_unwrap_extract(phaseUnwrapBuf, p2.phaseUnwrapLine, p2.outLen, 0);
            phase_spectrogram_unwrap_extract(phaseUnwrapBuf, p2.phaseUnwrapLog, p2.outLen, 1);
        }



        /// <summary>
        /// //实数FFT快速傅里叶变换的完整过程;
        /// </summary>
        /// <param name="p"></param>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        public void my_fft_calculator(spectrogramCalculatorStr p, float[] real, float[] imag)
        {

            // Radix-2 decimation-in-time FFT, done in place on real and imag. The input is first
            // loaded in bit-reversed order, then exponent butterfly stages merge blocks of
            // doubling size. The result is the forward DFT of the input zero-padded to fftLen.
            spectrogramCalculatorStr p2 = p;
            int fftLen = p2.fftLen;
            int i, j, k;
            float[] input = p2.input;
            int[] calcuInd = p2.calcuInd;
            float[] twiddleCos = p2.twiddleCos;
            float[] twiddleSin = p2.twiddleSin;
            int exponent = p2.exponent;
            int a = 0, b = 0;
            int num1, num2;
            int blockSize = 0, blockEnd = 0;
            float tmpReal, tmpImag;

            /*for循环作数据重排：对实序列抽取并重排*/
            for (i = 0; i < fftLen; i++)
            {
                // Slots whose source index is at or past inLen are zero-padded. Because calcuInd
                // holds only 0..fftLen-1, samples beyond fftLen are never read.
                if (calcuInd[i] >= p2.inLen)
                {
                    real[i] = 0;
                }
                else
                {
                    real[i] = input[calcuInd[i]];
                }

                // The input is real, so every imaginary part starts at zero.
                imag[i] = 0;
            }

            /*逐级进行基2时间抽取的蝶形运算*/
            for (i = 0; i < exponent; i++)
            {
                // Stage a (1..exponent) has num1 = 2^(exponent - a) blocks, each pairing blockSize
                // = 2^(a-1) elements with the blockSize elements after them. With exponent 14,
                // stage 1 has 8192 blocks pairing (0,1), (2,3) and so on, and stage 14 has one
                // block pairing i with i + 8192.
                a++;
                num1 = 1 << (exponent - a);
                blockEnd = 0;
                blockSize = 1 << (a - 1);
                for (j = 0; j < num1; j++)
                {
                    num2 = 0;
                    for (k = 0; k < blockSize; k++)
                    {
                        // Multiplies the upper element by cos - j·sin of 2π·num2/FFT_N, which is
                        // e^(-j2π·num2/FFT_N), the forward-transform twiddle.
                        tmpReal = real[blockEnd + blockSize] * twiddleCos[num2]
                            + imag[blockEnd + blockSize] * twiddleSin[num2];
                        tmpImag = imag[blockEnd + blockSize] * twiddleCos[num2]
                            - real[blockEnd + blockSize] * twiddleSin[num2];
                        // The upper slot is written first because it needs the old value of the
                        // lower slot, which the next two lines then overwrite.
                        real[blockEnd + blockSize] = real[blockEnd] - tmpReal;
                        imag[blockEnd + blockSize] = imag[blockEnd] - tmpImag;
                        real[blockEnd] = real[blockEnd] + tmpReal;
                        imag[blockEnd] = imag[blockEnd] + tmpImag;
                        blockEnd++;
                        // Steps the twiddle index by num1, so inside a block it runs 0, num1,
                        // 2·num1 and so on. At the last stage num1 is 1 and all FFT_N/2 table
                        // entries are used.
                        num2 += num1;
                    }
                    // Skips the upper half of the block just processed to reach the start of the
                    // next block.
                    blockEnd += blockSize;
                }
            }
        }







        /// <summary>
        /// 频谱计算
        /// </summary>
        /// <param name="output"></param>
        /// <param name="len"></param>
        /// <param name="real"></param>
        /// <param name="imag"></param>
        /// <param name="specType">频谱类型：0幅度频谱、1相位频谱</param>
        /// <param name="freqType">频率类型：0线性频率、1对数频率</param>
        /// <returns></returns>
        public float[] spectrogram_value_calculator(float[] output, int len, float[] real, float[] imag, int specType, int freqType)
        {
            // Builds a frequency grid of len points, fills output with the chosen curve on that
            // grid, and returns the grid. The grid steps divide by len - 1, so len must be at
            // least 2, and output must hold len values.
            float[] freq = new float[len];
            int i;
            int F_MIN = 20;
            // The grids span 20 Hz to 20·2^10 = 20480 Hz.
            float F_MAX = F_MIN * (float)(Math.Pow(2, 10));
            float freqStep = FS / FFT_N;
            float const2Ang = (float)(180 / PI);

            if (freqType == 0) //线性频率
            {
                if (specType == 1)
                {
                    // The linear phase grid runs from 3 Hz up to floor(3 + FS/2) in len - 1 equal
                    // steps, each rounded down.
                    float linearPhaseFreqStep = (float)(0.5 * FS / (float)(len - 1));
                    for (i = 0; i < len; i++)
                    {
                        freq[i] = (float)(Math.Floor((double)(3 + i * linearPhaseFreqStep)));
                    }
                }
                else
                {
                    for (i = 0; i < len; i++)
                    {
                        // Evenly spaced from 20 to 20480 Hz; len = 4096 gives a step of about 5.0
                        // Hz.
                        freq[i] = F_MIN + i * (F_MAX - F_MIN) / (len - 1);
                    }
                }
            }
            else//对数频率
            {
                for (i = 0; i < len; i++)
                {
                    // Point i is 20·2^(10i/(len-1)), ten octaves from 20 to 20480 Hz, so each
                    // octave gets the same number of points.
                    freq[i] = (float)(F_MIN * (float)Math.Pow(2, i * 10.0 / (len - 1)));
                }
            }

            if (specType == 0) //计算幅频特性
            {
                for (i = 0; i < len; i++)
                {
                    int index;
                    float data;
                    float data0, data1;
                    // Fractional bin position, used to blend the magnitudes of bins index and
                    // index+1 linearly. Example: 1000 Hz / 2.9297 Hz = 341.33, so bin 341 gets
                    // weight 0.67 and bin 342 gets 0.33. The top frequency reads at most bin 6991.
                    index = (int)(Math.Floor((double)(freq[i] / freqStep)));
                    data = (float)(freq[i] / freqStep - index);

                    data0 = (float)(Math.Sqrt(real[index] * real[index] + imag[index] * imag[index]));
                    data1 = (float)(Math.Sqrt(real[index + 1] * real[index + 1] + imag[index + 1] * imag[index + 1]));
                    output[i] = data0 + (data1 - data0) * data;
                    // Magnitudes below 1e-7 are clamped so the log never sees zero; the floor is
                    // 20·log10(1e-7) = -140 dB.
                    if (output[i] < 0.0000001)
                    {
                        output[i] = (float)(20 * Math.Log10(0.0000001));
                    }
                    else
                    {
                        output[i] = (float)(20 * Math.Log10((double)(output[i])));
                    }
                }
            }
            else if (specType == 1) //计算相位频率特性曲线
            {
                if (freqType == 0)//计算相位和线性频率的关系曲线;
                {
                    // On the linear axis, phase is read straight from bins with no blending,
                    // stepping floor(FFT_N/2/(len-1)) bins; len 4096 gives a step of 2.
                    int linearPhaseFreqStep = (int)Math.Floor((double)(0.5 * FFT_N / (len - 1)));
                    for (i = 0; i < len; i++)
                    {
                        // Wrapped phase in degrees, between -180 and 180, from atan2(imag, real).
                        output[i] = (float)(Math.Atan2((double)(imag[linearPhaseFreqStep * i]), (double)(real[linearPhaseFreqStep * i])) * const2Ang);
                    }
                }
                else //计算相位和对数频率的关系曲线
                {
                    for (i = 0; i < len; i++)
                    {
                        int index;
                        float data;
                        float data0, data1;
                        index = (int)(Math.Floor((double)(freq[i] / freqStep)));
                        data = (float)(freq[i] / freqStep - index);

                        // Blends the wrapped phases of two neighbouring bins in degrees, with the
                        // same weights the magnitude branch uses.
                        data0 = (float)(Math.Atan2((double)(imag[index]), (double)(real[index])) * const2Ang);
                        data1 = (float)(Math.Atan2((double)(imag[index + 1]), (double)(real[index + 1])) * const2Ang);
                        output[i] = data0 + (data1 - data0) * data;
                    }
                }
            }
            return freq;
        }

        /// <summary>
        /// Unwraps an already computed phase array of len values; input needs at least two values.
        /// The first pair fixes the sign of a 2π slope. Every later jump of more than π between
        /// neighbours adds one more slope, which is subtracted from the sample, so all corrections
        /// go in the direction chosen by the first pair.
        /// </summary>
        public void phase_spectrogram_unwrap(float[] input, float[] output, int len)
        {
            int i;
            float slope = 0;
            int slopeCount = 0;
            float pre = input[0];
            float cur = input[1];

            if (pre > cur)
            {
                slope = (float)(2 * PI);
            }
            else
            {
                slope = (float)(-2 * PI);
            }

            if (Math.Abs((double)pre - cur) > PI)
            {
                slope = -slope;
            }

            for (i = 1; i < len; i++)
            {
                cur = input[i];
                if (Math.Abs((double)pre - cur) > PI)
                {
                    slopeCount++;
                }
                pre = cur;
                output[i] = cur - slope * slopeCount;
            }
        }

        /// <summary>
        /// rfft蝶形系数计算
        /// </summary>
        /// <param name="type"></param>
        public void rfft_twiddle_calculate(int type)
        {
            // Type 0 fills twiddleSin and type 1 fills twiddleCos at the angle 2πi/FFT_N for i
            // below FFT_N/2; any other type changes nothing. Example: i = 4096 is π/2, giving sin
            // 1 and cos 0.
            int i;
            int half = (int)(FFT_N * 0.5);
            float radian = 0f;

            if (type == 0)
            {
                for (i = 0; i < half; i++)
                {
                    radian = (float)(2 * PI * i / FFT_N);
                    twiddleSin[i] = (float)Math.Sin(radian);
                }
            }
            else if (type == 1)
            {
                for (i = 0; i < half; i++)
                {
                    radian = (float)(2 * PI * i / FFT_N);
                    twiddleCos[i] = (float)Math.Cos(radian);
                }
            }
        }


        /// <summary>
        /// Unwraps the FFT phase of bins 0..FFT_N/2-1 into phaseUnwrapBuf. Whenever neighbouring
        /// radian phases differ by more than π, a running count rises for a downward jump and falls
        /// for an upward one, and (cur + 2π·count) in degrees is stored. Example: pre 3.0 and cur
        /// -3.0 raise the count to 1 and store (-3.0 + 2π)·180/π ≈ 188.1°.
        /// </summary>
        public void phase_spectrogram_unwrap(float[] phaseUnwrapBuf, float[] real, float[] imag)
        {
            int half = FFT_N / 2;
            float const2Ang = (float)(180 / PI);
            int i;
            float slope = 0;
            int slopeCount = 0;
            float pre = (float)(Math.Atan2(imag[0], real[0]));
            float cur = (float)(Math.Atan2(imag[1], real[1]));

            if (pre > cur)
            {
                slope = (float)(2 * PI);
            }
            else
            {
                slope = (float)(-2 * PI);
            }

            if (Math.Abs((double)pre - cur) > PI)
            {
                slope = -slope;
            }
            phaseUnwrapBuf[0] = pre;
            for (i = 1; i < half; i++)
            {
                cur = (float)(Math.Atan2(imag[i], real[i]));
                if (Math.Abs((double)pre - cur) > PI)
                {
                    slopeCount += (pre > cur) ? 1 : -1;
                }
                pre = cur;
                phaseUnwrapBuf[i] = (float)((cur + 2 * PI * slopeCount) * const2Ang);
            }
        }

        /// <summary>
        /// Resamples the unwrapped buffer onto len points, using the linear 20–20480 Hz grid for
        /// freqType 0 and the logarithmic grid for 1. It blends neighbouring bins at freq/freqStep
        /// just as the magnitude curve does. The highest grid frequency reads bin 6991, inside the
        /// FFT_N/2 entries filled.
        /// </summary>
        public void phase_spectrogram_unwrap_extract(float[] input, float[] output, int len, int freqType)
        {
            float[] freq = new float[len];
            int i;
            int F_MIN = 20;
            float F_MAX = F_MIN * (float)(Math.Pow(2, 10));
            float freqStep = FS / FFT_N;

            if (freqType == 0) //线性频率
            {
                for (i = 0; i < len; i++)
                {
                    freq[i] = F_MIN + i * (F_MAX - F_MIN) / (len - 1);
                }
            }
            else//对数频率
            {
                for (i = 0; i < len; i++)
                {
                    freq[i] = (float)(F_MIN * (float)Math.Pow(2, i * 10.0 / (len - 1)));
                }
            }

            for (i = 0; i < len; i++)
            {
                int index;
                float data;
                float data0, data1;
                index = (int)(Math.Floor((double)(freq[i] / freqStep)));
                data = (float)(freq[i] / freqStep - index);

                data0 = input[index];
                data1 = input[index + 1];
                output[i] = data0 + (data1 - data0) * data;
            }
        }


        /// <summary>
        /// Multiplies every value of the four phase curves by 180/π in place, outLen values each.
        /// </summary>
        public void phase_spectrogram_rad(spectrogramCalculatorStr p)
        {
            spectrogramCalculatorStr p2 = p;
            int outLen = p2.outLen;
            int i;
            float const2Ang = (float)(180 / PI);
            float[] phaseWrapLine = p2.phaseWrapLine;
            float[] phaseUnwrapLine = p2.phaseUnwrapLine;
            float[] phaseWrapLog = p2.phaseWrapLog;
            float[] phaseUnwrapLog = p2.phaseUnwrapLog;

            for (i = 0; i < outLen; i++)
            {
                phaseWrapLine[i] = phaseWrapLine[i] * const2Ang;
                phaseUnwrapLine[i] = phaseUnwrapLine[i] * const2Ang;
                phaseWrapLog[i] = phaseWrapLog[i] * const2Ang;
                phaseUnwrapLog[i] = phaseUnwrapLog[i] * const2Ang;
            }
        }
        #endregion
    }
}
