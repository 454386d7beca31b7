/*
 * Holds the state for a matrix mixer view: local and Dante input and output channel names, input
 * and output counts, the VisiInIndexs and VisiOutIndexs index lists, and per-crosspoint mixer
 * flags and gains.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class MatrixMixerViewData : ViewData<MatrixMixerViewData>
    {
        #region Public Fields

        public NotifyValue<string>[] DanteInChanName;
        public NotifyValue<string>[] DanteOutChanName;
        /// <summary>
        /// Has four slots, each null until it is filled elsewhere.
        /// </summary>
        public NotifyValue<bool>[] ExtBypass = new NotifyValue<bool>[4];
        public NotifyValue<bool>[][] ExtMixer;
        public NotifyValue<short>[][] Gain;
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<int> InputNum = new NotifyValue<int>();
        public NotifyValue<bool>[][] MixerValues;
        /// <summary>
        /// A rectangular two-dimensional array indexed by two coordinates, unlike the jagged
        /// MixerValues, ExtMixer and Gain arrays.
        /// </summary>
        public NotifyValue<bool>[,] MixMatrixValues;
        public NotifyValue<string>[] OutputChanName;
        public NotifyValue<int> OutputNum = new NotifyValue<int>();
        public NotifyValue<int>[] VisiInIndexs;
        public NotifyValue<int>[] VisiOutIndexs;
        

        #endregion

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AllMixerViewLData;
        }

        public override void Paste(IViewData viewData)
        {
            
        }

        public override object Clone()
        {
            return new MatrixMixerViewData();
        }
    }
}
