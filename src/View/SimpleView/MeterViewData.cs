/*
 * Carries two flags for a meter view, one for showing input text and one for output text. CanPaste
 * accepts an OutputViewData as the source.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class MeterViewData : ViewData<MeterViewData>
    {
        #region Public Fields

        public NotifyValue<bool> ShowInText = new NotifyValue<bool>();

        public NotifyValue<bool> ShowOutText = new NotifyValue<bool>();

        #endregion Public Fields
        public override bool CanPaste(IViewData viewData)
        {
            return viewData is OutputViewData;
        }

        public override void Paste(IViewData viewData)
        {

        }

        public override object Clone()
        {
            return null;
        }
    }
}
