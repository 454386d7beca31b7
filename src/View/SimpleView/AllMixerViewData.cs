/*
 * Holds a mixer matrix as jagged arrays of NotifyValue cells, with gains and input and output
 * channel names, and accepts only another AllMixerViewData as a paste source.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class AllMixerViewData : ViewData<AllMixerViewData>
    {
        public NotifyValue<bool>[][] ExtMixer;
        /// <summary>
        /// Only the array is allocated here; its four elements start out null.
        /// </summary>
        public NotifyValue<bool>[] ExtBypass = new NotifyValue<bool>[4];

        public NotifyValue<short>[][] Gain;
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<bool>[][] MixerValues;
        public NotifyValue<string>[] OutputChanName;

        public override bool CanPaste(IViewData viewData)
        {

            return viewData is AllMixerViewData;
        }

        public override void Paste(IViewData viewData)
        {
            return;
        }

        public override object Clone()
        {
            var viewData = new AllMixerViewData();
            return viewData;
        }
    }
}
