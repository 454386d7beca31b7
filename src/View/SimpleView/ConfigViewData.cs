/*
 * Holds channel configuration: a mix mode, a two-dimensional grid of mix flags and per-input route
 * modes. A paste is accepted only from another ConfigViewData.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class ConfigViewData : ChanViewData<ConfigViewData>
    {
        public NotifyValue<int> MixMode = new NotifyValue<int>(min : 0,max : 3,value:0);
        public NotifyValue<bool>[,] MixValue;
        /// <summary>
        /// Four slots are allocated, and each element is null at the start.
        /// </summary>
        public NotifyValue<byte>[] input_routeMode =new NotifyValue<byte>[4];
        public override bool CanPaste(IViewData viewData)
        {
            
            return viewData is ConfigViewData;
        }

        public override void Paste(IViewData viewData)
        {
            return;
        }

        public override object Clone()
        {
            var item = new ConfigViewData();
            item.Paste(this);
            return item;
        }
    }
}
