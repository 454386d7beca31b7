/*
 * Describes a simple view layout: input and output counts, a namespace string and the flow graph
 * nodes. The node list starts empty rather than null.
 */
using System.Collections.Generic;

namespace WpfApp.View.SimpleView
{
    public class MainViewData
    {
        #region Public Properties

        public int InNumber { get; set; }
        public int OutNumber { get; set; }
        public string ViewNameSpace { get; set; }

        #endregion Public Properties

        #region Public Fields

        public List<FlowViewData> FlowViewDatas = new List<FlowViewData>();

        #endregion Public Fields
    }
}
