/*
 * Extends the WPF CheckBox with dependency properties for two on/off flags, three state brushes
 * and two captions. The static constructor registers each property with its default value. It also
 * points the default style key at this type, so the control's look comes from a style keyed to
 * CheckBoxEx. Each instance hooks its own Checked and Unchecked events. While IsChangeContent is
 * true, those handlers overwrite Content with CheckText or UnCheckText, so the caption follows the
 * check state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// 自定义的CheckBox
    /// </summary>
    public class CheckBoxEx : CheckBox
    {
        /// <summary>
        /// 附加属性 根据这个属性具体来设置 某个属性的值
        /// </summary>
        public static readonly DependencyProperty IsBrightaProperty;
        /// <summary>
        /// Backs IsChangeContent and defaults to false, so the caption is left alone unless a
        /// consumer turns the flag on.
        /// </summary>
        public static readonly DependencyProperty IsChangeContentProperty;
        /// <summary>
        /// 未选择的背景色
        /// </summary>
        public static readonly DependencyProperty UnCheckedBackgroudProperty;
        /// <summary>
        /// 半选中状态的背景色
        /// </summary>
        public static readonly DependencyProperty MidCheckedBackgroudProperty;
        /// <summary>
        /// 选择后状态的背景色 
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroudProperty;
        /// <summary>
        /// Backs CheckText and UnCheckText. Both default to an empty string, so turning on
        /// IsChangeContent without setting them blanks Content on the next state change.
        /// </summary>
        public static readonly DependencyProperty CheckTextProperty;
        public static readonly DependencyProperty UnCheckTextProperty;

        static CheckBoxEx()
        {

            //第一个参数就是  附加属性的名字  注册附加属性 记得叫Property
            //第二个参数是  附加属性的类型
            //第三个参数是   属性所属的类型
            //第四个参数 属性元数据（默认值）
            IsBrightaProperty = DependencyProperty.Register(nameof(IsBright), typeof(bool), typeof(CheckBoxEx), new PropertyMetadata(false));
            IsChangeContentProperty = DependencyProperty.Register(nameof(IsChangeContent), typeof(bool), typeof(CheckBoxEx), new PropertyMetadata(false));
            // The brush defaults are Transparent for unchecked, Yellow for the half state and Red
            // for checked. These stock Brushes instances are frozen and shared, so a consumer that
            // wants to change one at run time assigns its own brush.
            UnCheckedBackgroudProperty = DependencyProperty.Register(nameof(UnCheckedBackgroud), typeof(SolidColorBrush), typeof(CheckBoxEx), new PropertyMetadata(Brushes.Transparent));
            MidCheckedBackgroudProperty = DependencyProperty.Register(nameof(MidCheckedBackgroud), typeof(SolidColorBrush), typeof(CheckBoxEx), new PropertyMetadata(Brushes.Yellow));
            CheckedBackgroudProperty = DependencyProperty.Register(nameof(CheckedBackgroud), typeof(SolidColorBrush), typeof(CheckBoxEx), new PropertyMetadata(Brushes.Red));
            CheckTextProperty = DependencyProperty.Register(nameof(CheckText), typeof(string), typeof(CheckBoxEx), new PropertyMetadata(string.Empty));
            UnCheckTextProperty = DependencyProperty.Register(nameof(UnCheckText), typeof(string), typeof(CheckBoxEx), new PropertyMetadata(string.Empty));

            // Without this override the control keeps CheckBox's default style key and picks up
            // the stock CheckBox template instead of a style written for CheckBoxEx.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBoxEx), new FrameworkPropertyMetadata(typeof(CheckBoxEx)));
        }
        public CheckBoxEx()
        {
            // The handlers are attached per instance and fire only on transitions. Content
            // therefore stays whatever the consumer set until the first check or uncheck.
            Checked += CheckBoxEx_Checked;
            Unchecked += CheckBoxEx_Unchecked;
        }

        private void CheckBoxEx_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only Checked and Unchecked are handled, so moving to the indeterminate state leaves
            // Content as it was.
            if (IsChangeContent)
            {
                Content = UnCheckText;
            }
        }

        private void CheckBoxEx_Checked(object sender, RoutedEventArgs e)
        {
            if (IsChangeContent)
            {
                Content = CheckText;
            }
        }

        /// <summary>
        /// 通过属性是否改变Content
        /// </summary>
        public bool IsChangeContent
        {
            get { return (bool)this.GetValue(IsChangeContentProperty); }
            set { this.SetValue(IsChangeContentProperty, value); }
        }

        /// <summary>
        /// 是否亮
        /// </summary>
        public bool IsBright
        {
            // Reads and writes through IsBrightaProperty, which is registered under the name
            // IsBright. Nothing in this class reads the flag.
            get { return (bool)this.GetValue(IsBrightaProperty); }
            set { this.SetValue(IsBrightaProperty, value); }
        }
        /// <summary>
        /// 获取或设置 false时 content 的文字
        /// </summary>
        public string UnCheckText
        {
            get { return (string)this.GetValue(UnCheckTextProperty); }
            set { this.SetValue(UnCheckTextProperty, value); }
        }
        /// <summary>
        /// 获取或设置 true时 content 的文字
        /// </summary>
        public string CheckText
        {
            get { return (string)this.GetValue(CheckTextProperty); }
            set { this.SetValue(CheckTextProperty, value); }
        }
        /// <summary>
        /// 未选择的背景色
        /// </summary>
        public SolidColorBrush UnCheckedBackgroud
        {
            get { return (SolidColorBrush)this.GetValue(UnCheckedBackgroudProperty); }
            set { this.SetValue(UnCheckedBackgroudProperty, value); }
        }
        /// <summary>
        /// 半选中状态的背景色
        /// </summary>
        public SolidColorBrush MidCheckedBackgroud
        {
            get { return (SolidColorBrush)this.GetValue(MidCheckedBackgroudProperty); }
            set { this.SetValue(MidCheckedBackgroudProperty, value); }
        }
        /// <summary>
        /// 选择后状态的背景色 
        /// </summary>
        public SolidColorBrush CheckedBackgroud
        {
            get { return (SolidColorBrush)this.GetValue(CheckedBackgroudProperty); }
            set { this.SetValue(CheckedBackgroudProperty, value); }
        }
    }
}
