/*
 * Wraps one Grouper's parameters; only gain and mute are taken over on paste.
 */
using Tiger.bas.DspParams;
using WpfApp.Service;

namespace WpfApp.View.SimpleView
{
    public class GroupViewData : ChanViewData<GroupViewData>
    {
        public override bool CanPaste(IViewData viewData)
        {
            GroupViewData groupViewData = viewData as GroupViewData;
            // A GroupViewData whose GrouperParam is null is rejected, so Paste never reads through
            // a null parameter.
            return groupViewData != null && groupViewData.GrouperParam != null;
        }

        public override object Clone()
        {
            // Starts from a cloned Grouper, then copies gain and mute values onto it, then carries
            // the channel number across.
            GroupViewData groupViewData = new GroupViewData() { GrouperParam = (Grouper)GrouperParam.Clone() };
            groupViewData.Paste(this);
            groupViewData.ChanNumber = ChanNumber;
            return groupViewData;
        }

        public override void Paste(IViewData viewData)
        {
            GroupViewData groupViewData = viewData as GroupViewData;
            // Any other source type leaves this object unchanged.
            if (groupViewData != null)
            {
                GrouperParam.Gain.Value = groupViewData.GrouperParam.Gain.Value;
                GrouperParam.Mute.Value = groupViewData.GrouperParam.Mute.Value;
            }
        }
        public Grouper GrouperParam = new Grouper();
    }
}
