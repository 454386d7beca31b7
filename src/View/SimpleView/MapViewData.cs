/*
 * Each FlowViewData is one graph node, holding its own key, the key of the view data it shows, its
 * view type and color, a text key and a display name.
 */
namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// 流程节点图的数据源
    /// </summary>
    public class FlowViewData
    {
        #region Public Properties

        public string Key { get; set; }
        public string ViewDataKey { get; set; }
        public EViewType ViewType { get; set; }

        public System.Windows.Media.Color ViewColor { get; set; }
        public string ViewTextKey { get; set; }
        public string ViewName { get; set; }

        #endregion Public Properties
    }
}
