/*
 * Base control for the simple device views, holding the device IP each view uses to filter replies
 * and an initialization flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.View.SimpleView
{
    public class BaseView : UserControl
    {
        #region 数据绑定

        /// <summary>
        /// 是否已经初始化参数
        /// </summary>
        public bool IsInitParamter;
        #endregion
        public System.Net.IPAddress IP { get; set; } 
        public BaseView()
        {

        }
    }
}
