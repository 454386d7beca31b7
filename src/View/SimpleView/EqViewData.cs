/*
 * Holds equalizer data for one channel, either as a parametric set or as a graphic set, and
 * supports copy, paste and clone. EqViewData accepts a paste only from an EqViewData whose filter
 * list has the same count as its own. GeqViewData accepts any GeqViewData with a set GEqParam.
 * Both clone their parameters, call Paste(this) on the new instance and copy the channel number.
 */
using System;
using System.Collections.Generic;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;


namespace WpfApp.View.SimpleView
{
    public class EqViewData : ChanViewData<EqViewData>
    {
        public Equalizer_P EqParam = new Equalizer_P();

        public override bool CanPaste(IViewData viewData)
        {
            var data = viewData as EqViewData;
            // For example, a source with 8 filters cannot paste into a target with 10; the counts
            // must match exactly.
            if (data != null && data.EqParam != null && data.EqParam.EQFilter.Count == EqParam.EQFilter.Count)
            {
                return true;
            }
            return false;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as EqViewData;
            if (data != null)
            {
                EqParam.SetParamValue(data.EqParam);
            }
        }

        public override object Clone()
        {
            var viewData = new EqViewData();
            viewData.EqParam = (Equalizer_P)EqParam.Clone();
            viewData.Paste(this);
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }
    }
    public class GeqViewData : ChanViewData<EqViewData>
    {
        public Equalizer_G GEqParam = new Equalizer_G();
        public XOVER XoverParam = new XOVER();
        public List<Filter> GeqFilter = new List<Filter>();
        public override bool CanPaste(IViewData viewData)
        {
            var data = viewData as GeqViewData;
            if (data != null && data.GEqParam != null)
            {
                return true;
            }
            return false;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as GeqViewData;
            if (data != null)
            {
                // Only GEqParam moves across, and XoverParam and GeqFilter keep this instance's
                // values; a clone gets fresh defaults for those two.
                GEqParam.SetParamValue(data.GEqParam);
            }
        }

        public override object Clone()
        {
            var viewData = new GeqViewData();
            viewData.GEqParam = (Equalizer_G)GEqParam.Clone();
            viewData.Paste(this);
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }
    }
}
