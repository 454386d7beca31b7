/*
 * Adds three dependency properties to a TextBox: Value (default 0.0), DecimalPoint (default 0) and
 * CanInputMethodEnabled (default false). It also raises PropertyChanged when Value is assigned
 * through its CLR setter. The static constructor makes WPF look up the control's theme style by
 * MyTextBox instead of TextBox.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.CustomControls
{
    public class MyTextBox:TextBox,INotifyPropertyChanged
    {


        public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register("Value", typeof(double), typeof(MyTextBox), new PropertyMetadata(0.0));

        public static readonly DependencyProperty DecimalPointProperty =
       DependencyProperty.Register("DecimalPoint", typeof(int), typeof(MyTextBox), new PropertyMetadata(0));

        public static readonly DependencyProperty CanInputMethodEnabledProperty = DependencyProperty.Register("CanInputMethodEnabled", typeof(bool), typeof(MyTextBox), new PropertyMetadata(false));


        public MyTextBox()
        {
            this.KeyDown += MyTextBox_KeyDown;
        }

        private void MyTextBox_KeyDown(object sender, KeyEventArgs e)
        {

        }

        static MyTextBox()
        {
            // Overriding the default style key makes the implicit theme style keyed to MyTextBox
            // apply to this control, rather than the one for TextBox.
            DefaultStyleKeyProperty.OverrideMetadata
           (typeof(MyTextBox), new FrameworkPropertyMetadata(typeof(MyTextBox)));
        }


   
        #region 自定义事件
        /// <summary>
        /// 事件托管
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// 事件触发
    /// </summary>
    /// <param name="propertyName">属性名称</param>
    public void NotifyChanged(string propertyName)
        {
            // The event is raised with a null sender, so handlers get only the property name in
            // the arguments.
            PropertyChanged?.Invoke(null,new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        #region 绑定属性
        public bool CanInputMethodEnabled
        {
            get { return (bool)GetValue(CanInputMethodEnabledProperty); }
            set { SetValue(CanInputMethodEnabledProperty, value); }
        }

        public int DecimalPoint
        {
            get { return (int)GetValue(DecimalPointProperty); }
            set { SetValue(DecimalPointProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set
            {
                // Bindings, styles and animations write through SetValue directly and skip this
                // setter, so NotifyChanged("Value") fires only when code assigns Value.
                SetValue(ValueProperty, value);
                NotifyChanged("Value");
            }
        }
        #endregion

        private void SetText()
        {
            // Text is rewritten only when both CanInputMethodEnabled is false and DecimalPoint is
            // 0. For example, Value 3.5 becomes "3.5" under the current culture's formatting.
            if (CanInputMethodEnabled == false&& DecimalPoint == 0)
            {
                this.Text = this.Value.ToString();
            }
        }

    }
}
