/*
 * A rotary knob built on Slider, where vertical mouse drags and typed numbers change Value, and
 * every Value change recomputes the angle properties the control's template can draw. The
 * constructor wires all handlers through RegisterEvent. A mouse press captures the mouse and
 * starts a drag, each move turns vertical distance into a value change scaled by the range and
 * ActualWidth, and release ends the drag. Typed characters collect in InputText and show an input
 * tip, and Return parses, rounds to DecimalOffset places, clamps and commits them. Minimum,
 * Maximum and DecimalOffset set TickFrequency, and IsBright follows a static flag on
 * HelpParamter.AddDeviceParameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// Minimum, Maximum, Value, TickFrequency and ValueChanged come from the Slider base, and the
    /// static constructor makes the default style resolve by the Knob type key.
    /// </summary>
    public class Knob : Slider
    {
        /// <summary>
        /// TipHeight and InputTextMargin are written in this class only by
        /// InputTextVisibilityChanged, which keeps them in step with whether the typed-input tip is
        /// shown.
        /// </summary>
        public static readonly DependencyProperty TipHeightProperty = DependencyProperty.Register(nameof(TipHeight), typeof(double), typeof(Knob), new PropertyMetadata(0.0));
        public static readonly DependencyProperty InputTextMarginProperty = DependencyProperty.Register(nameof(InputTextMargin), typeof(Thickness), typeof(Knob), new PropertyMetadata(new Thickness(0)));
        public static readonly DependencyProperty AccentProperty = DependencyProperty.Register(nameof(Accent), typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Green));
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register(nameof(BackgroundBrush), typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.LightGray));
        public static readonly DependencyProperty BackImageProperty = DependencyProperty.Register(nameof(BackImage), typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));
        public static readonly DependencyProperty BaseImageProperty = DependencyProperty.Register(nameof(BaseImage), typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to one decimal place, and its change callback recomputes TickFrequency, so 1
        /// gives 0.1.
        /// </summary>
        public static readonly DependencyProperty DecimalOffsetProperty = DependencyProperty.Register(nameof(DecimalOffset), typeof(int), typeof(Knob), new PropertyMetadata(1, DecimalOffsetChanged));
        public static readonly DependencyProperty DefaultProperty = DependencyProperty.Register(nameof(Default), typeof(double), typeof(Knob), new PropertyMetadata(100.0));
        /// <summary>
        /// With the defaults StartAngle -150 and EndAngle 150, the value range maps onto a 300
        /// degree sweep in UpdateUi.
        /// </summary>
        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(nameof(EndAngle), typeof(double), typeof(Knob), new PropertyMetadata(150.0));
        /// <summary>
        /// LevelEndAngle and the two pointer angles are outputs: UpdateUi overwrites these defaults
        /// on load and on every Value change.
        /// </summary>
        public static readonly DependencyProperty LevelEndAngleProperty = DependencyProperty.Register(nameof(LevelEndAngle), typeof(double), typeof(Knob), new PropertyMetadata(10.0));
        public static readonly DependencyProperty PointerEndAngleProperty = DependencyProperty.Register(nameof(PointerEndAngle), typeof(double), typeof(Knob), new PropertyMetadata(13.0));
        public static readonly DependencyProperty PointerStartAngleProperty = DependencyProperty.Register(nameof(PointerStartAngle), typeof(double), typeof(Knob), new PropertyMetadata(7.0));
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(nameof(StartAngle), typeof(double), typeof(Knob), new PropertyMetadata(-150.0));
        public static readonly DependencyProperty TitleFontProperty = DependencyProperty.Register(nameof(TitleFont), typeof(FontFamily), typeof(Knob));
        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register(nameof(TitleFontSize), typeof(double), typeof(Knob), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TitleForegroundProperty = DependencyProperty.Register(nameof(TitleForeground), typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty TitleStyleProperty = DependencyProperty.Register(nameof(TitleStyle), typeof(Style), typeof(Knob));
        public static readonly DependencyProperty TitleVisibilityProperty = DependencyProperty.Register(nameof(TitleVisibility), typeof(Visibility), typeof(Knob), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty TurnImageProperty = DependencyProperty.Register(nameof(TurnImage), typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));
        /// <summary>
        /// Its change callback only forces a redraw.
        /// </summary>
        public static readonly DependencyProperty TurnKnobForegroundProperty = DependencyProperty.Register(nameof(TurnKnobForeground), typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Green, TurnKnobForegroundPropertyChanged));
        /// <summary>
        /// The default "0" does not last, because SetValueString replaces it with the text of Value
        /// on each Value change.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register(nameof(StringFormat), typeof(string), typeof(Knob), new PropertyMetadata("0"));
        public static readonly DependencyProperty InputTextProperty = DependencyProperty.Register(nameof(InputText), typeof(string), typeof(Knob), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Starts Collapsed, and its callback resizes the tip and shifts the input text whenever it
        /// changes.
        /// </summary>
        public static readonly DependencyProperty InputTextVisibilityProperty = DependencyProperty.Register(nameof(InputTextVisibility), typeof(Visibility), typeof(Knob), new PropertyMetadata(Visibility.Collapsed, InputTextVisibilityChanged));
        public static readonly DependencyProperty IsBrightProperty = DependencyProperty.Register(nameof(IsBright), typeof(bool), typeof(Knob), new PropertyMetadata(false));
        public static readonly DependencyProperty IsSpecialProperty = DependencyProperty.Register(nameof(IsSpecial), typeof(bool), typeof(Knob), new PropertyMetadata(false));
        /// <summary>
        /// Forwards the static callback to the instance method on the knob whose property changed.
        /// </summary>
        private static void InputTextVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tTurnKnob = d as Knob;
            tTurnKnob.InputTextVisibilityChanged();
        }
        public bool IsBright
        {
            get
            {
                return (bool)GetValue(IsBrightProperty);
            }
            set
            {
                SetValue(IsBrightProperty, value);
            }
        }
        public bool IsSpecial
        {
            get
            {
                return (bool)GetValue(IsSpecialProperty);
            }
            set
            {
                SetValue(IsSpecialProperty, value);
            }
        }
        /// <summary>
        /// Hidden and Collapsed both count as no tip, giving zero height and no margin. Visible
        /// gives a 25-unit tip and lifts the input text by 30 through a negative top margin.
        /// </summary>
        private void InputTextVisibilityChanged()
        {
            if (InputTextVisibility == Visibility.Collapsed || InputTextVisibility == Visibility.Hidden)
            {
                TipHeight = 0;
                InputTextMargin = new Thickness(0);
            }
            else
            {
                TipHeight = 25;
                InputTextMargin = new Thickness(0, -30, 0, 0);
            }
        }
        public double TipHeight
        {
            get
            {
                return (double)GetValue(TipHeightProperty);
            }
            set
            {
                SetValue(TipHeightProperty, value);
            }
        }
        public Thickness InputTextMargin
        {
            get
            {
                return (Thickness)GetValue(InputTextMarginProperty);
            }
            set
            {
                SetValue(InputTextMarginProperty, value);
            }
        }
        /// <summary>
        /// Set on mouse down and cleared on mouse up or lost focus; mouse moves change Value only
        /// while it is true.
        /// </summary>
        private bool _isMouseDown;
        /// <summary>
        /// Updated on every accepted move, but the value change is computed from _lastY, not from
        /// this point.
        /// </summary>
        private Point _previousMousePosition;
        /// <summary>
        /// _lastX and _lastY hold the truncated integer position of the press or the last accepted
        /// move; the next drag delta is measured from _lastY.
        /// </summary>
        private int _lastX;
        private int _lastY;
        /// <summary>
        /// Used only by InitTurnKnob, which divides the range by it to get StepValue.
        /// </summary>
        private double _stepCount = 60; // 총스텝
        private double _stepValue = 10; // 스텝값
        /// <summary>
        /// Ticks of the last accepted move. Its starting value of 0 means the first move of the
        /// first drag always clears the 50 ms gate.
        /// </summary>
        private long _lastTime;
        static Knob()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Knob), new FrameworkPropertyMetadata(typeof(Knob)));
        }
        /// <summary>
        /// Runs on any property change of the static source and rereads IsBright. BeginInvoke
        /// queues the assignment on the control's dispatcher, so the event may be raised from
        /// another thread.
        /// </summary>
        private void AddDeviceParameter_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                IsBright = HelpParamter.AddDeviceParameter.IsBright;
            }));
        }
        /// <summary>
        /// The IsBright read is queued rather than done inline. RegisterEvent then assigns local
        /// values and attaches every handler before the control is loaded.
        /// </summary>
        public Knob()
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                IsBright = HelpParamter.AddDeviceParameter.IsBright;
            }));
            RegisterEvent();
        }
        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }
        public Brush Accent
        {
            get { return (Brush)GetValue(AccentProperty); }
            set { SetValue(AccentProperty, value); }
        }
        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
        public ImageSource BackImage
        {
            get { return (ImageSource)GetValue(BackImageProperty); }
            set { SetValue(BackImageProperty, value); }
        }
        public ImageSource BaseImage
        {
            get { return (ImageSource)GetValue(BaseImageProperty); }
            set { SetValue(BaseImageProperty, value); }
        }
        public int DecimalOffset
        {
            get => (int)GetValue(DecimalOffsetProperty);
            set { SetValue(DecimalOffsetProperty, value); }
        }
        private static void DecimalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tTurnKnob = d as Knob;
            tTurnKnob.UpdateTickFrequency();
        }
        public double Default
        {
            get { return (double)GetValue(DefaultProperty); }
            set { SetValue(DefaultProperty, value); }
        }
        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }
        public double LevelEndAngle
        {
            get { return (double)GetValue(LevelEndAngleProperty); }
            set { SetValue(LevelEndAngleProperty, value); }
        }
        public double PointerEndAngle
        {
            get { return (double)GetValue(PointerEndAngleProperty); }
            set { SetValue(PointerEndAngleProperty, value); }
        }
        public double PointerStartAngle
        {
            get { return (double)GetValue(PointerStartAngleProperty); }
            set { SetValue(PointerStartAngleProperty, value); }
        }
        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }
        public FontFamily TitleFont
        {
            get { return (FontFamily)GetValue(TitleFontProperty); }
            set { SetValue(TitleFontProperty, value); }
        }
        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }
        public Brush TitleForeground
        {
            get { return (Brush)GetValue(TitleForegroundProperty); }
            set { SetValue(TitleForegroundProperty, value); }
        }
        public Style TitleStyle
        {
            get { return (Style)GetValue(TitleStyleProperty); }
            set { SetValue(TitleStyleProperty, value); }
        }
        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }
        public BitmapImage TurnImage
        {
            get { return (BitmapImage)GetValue(TurnImageProperty); }
            set { SetValue(TurnImageProperty, value); }
        }
        public Brush TurnKnobForeground
        {
            get { return (Brush)GetValue(TurnKnobForegroundProperty); }
            set { SetValue(TurnKnobForegroundProperty, value); }
        }
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }
        public Visibility InputTextVisibility
        {
            get { return (Visibility)GetValue(InputTextVisibilityProperty); }
            set { SetValue(InputTextVisibilityProperty, value); }
        }
        /// <summary>
        /// Replaces StringFormat with the default text form of Value, for example 12.5 becomes
        /// "12.5".
        /// </summary>
        private void SetValueString()
        {
            StringFormat = Value.ToString();
        }

        /// <summary>
        /// Range changes recompute TickFrequency. OnMinimumChanged does the same for the lower
        /// bound.
        /// </summary>
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            UpdateTickFrequency();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            UpdateTickFrequency();
        }

        private int[] _dividedPoint;
        /// <summary>
        /// TickFrequency becomes ten to the power of minus DecimalOffset, so 2 gives 0.01, 0 gives
        /// 1 and -1 gives 10. An empty or inverted range leaves the previous TickFrequency in
        /// place.
        /// </summary>
        private void UpdateTickFrequency()
        {
            if (Maximum - Minimum <= 0)
            {
                return;
            }
            TickFrequency = Math.Pow(10, -DecimalOffset);
        }
        /// <summary>
        /// Compares property names as strings and forces a redraw when one of the listed names
        /// changes.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property.Name == "VerticalContentAlignment" ||
               e.Property.Name == "HorizontalContentAlignment" ||
               e.Property.Name == "Background" ||
               e.Property.Name == "MaxValue" ||
               e.Property.Name == "MinValue")
            {
                InvalidateVisual();
            }
        }
        private static void TurnKnobForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tTurnKnob = d as Knob;
            tTurnKnob.InvalidateVisual();
        }
        /// <summary>
        /// Removing before adding leaves exactly one subscription, even after Unloaded removed it
        /// and the control loads again. IsBright is read at once here, and UpdateUi aligns the
        /// angles with the current Value before any change happens.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            HelpParamter.AddDeviceParameter.StaticPropertyChanged -= AddDeviceParameter_StaticPropertyChanged;
            HelpParamter.AddDeviceParameter.StaticPropertyChanged += AddDeviceParameter_StaticPropertyChanged;
            IsBright = HelpParamter.AddDeviceParameter.IsBright;
            UpdateUi();
        }

        /// <summary>
        /// Attached to both PreviewMouseDown and MouseDown, so one press can run this twice; each
        /// run records the same start state again. Any button starts a drag, but OnMouseMove acts
        /// only while the left button is held. Capturing the mouse keeps moves arriving after the
        /// pointer leaves the knob.
        /// </summary>
        private void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _lastX = (int)e.GetPosition(this).X;
            _lastY = (int)e.GetPosition(this).Y;
            
            _isMouseDown = true;
            InputTextVisibility = Visibility.Collapsed;
            (sender as Knob).CaptureMouse();
            _previousMousePosition = e.GetPosition((Knob)sender);
        }

        /// <summary>
        /// Marks every move as handled, even moves that change nothing.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            e.Handled = true;
            // Milliseconds since the last accepted move. Moves within 50 ms are ignored and _lastY
            // is not updated for them, so their distance is added into the next accepted move.
            var tNowTime = (DateTime.Now.Ticks - _lastTime) / TimeSpan.TicksPerMillisecond;
            if (_isMouseDown && tNowTime > 50 && e.LeftButton == MouseButtonState.Pressed)
            {
                var tPoint = e.GetPosition((Knob)sender);
                var tMx = tPoint.X - _previousMousePosition.X;
                var tMy = tPoint.Y - _previousMousePosition.Y;
                _previousMousePosition = tPoint;
                // The vertical distance since the press or the last accepted move, and the only
                // input to the value change.
                var tMY = e.GetPosition(this).Y - _lastY;
                var tMoveValue = GetMoveValue(tMY);
                // Rounds to DecimalOffset places before clamping, so with DecimalOffset 1, Value
                // 4.0 and a change of 0.26, the result is 4.3.
                var tMatchValue = Math.Round(Value + tMoveValue, DecimalOffset);
                // Results at or beyond a bound snap to that bound, so Value never leaves Minimum
                // to Maximum through a drag.
                if (tMatchValue >= Maximum)
                {
                    Value = Maximum;
                }
                else if (tMatchValue <= Minimum)
                {
                    Value = Minimum;
                }
                else
                {
                    Value = tMatchValue;
                }
                // Storing the position here makes the next move's delta incremental, not measured
                // from the press.
                _lastX = (int)e.GetPosition(this).X;
                _lastY = (int)e.GetPosition(this).Y;
                _lastTime = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// Attached to both the preview and bubbling up events, and ends the drag whichever mouse
        /// button is released.
        /// </summary>
        private void OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _isMouseDown = false;
            (sender as Knob).ReleaseMouseCapture();
        }

        private void OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// A vertical drag of twice the control's rendered width sweeps the whole range, and moving
        /// up increases the value. Example: ActualWidth 100, range 0 to 100, drag up 20 gives -(-20
        /// / 200) * 100 = 10. An empty or inverted range returns 0.
        /// </summary>
        private double GetMoveValue(Double my)
        {
            var tMax = Maximum - Minimum;
            if (tMax <= 0)
            {
                return 0;
            }
            var tYS = 2 * ActualWidth;
            return -(my / tYS) * tMax;
        }

        /// <summary>
        /// Scales by twice Width instead of ActualWidth and also counts horizontal motion, so
        /// moving right or up both increase the value. Example: Width 100, range 100, mx 10, my -10
        /// gives -((-10 / 200) - (10 / 200)) * 100 = 10.
        /// </summary>
        private double GetMoveValue(Double mx, Double my)
        {
            var tMax = Maximum - Minimum;
            if (tMax <= 0)
            {
                return 0;
            }
            var tXYS = 2 * Width;
            return -((my / tXYS) - (mx / tXYS)) * tMax;
        }
        /// <summary>
        /// These four assignments are local values, so they take precedence over the registered
        /// defaults and over any style setters for the same properties.
        /// </summary>
        private void RegisterEvent()
        {
            Accent = Brushes.Transparent;
            BackgroundBrush = Brushes.Transparent;
            Background = Brushes.Transparent;
            TitleVisibility = Visibility.Collapsed;

            PreviewMouseDown += OnMouseDown;
            MouseDown += OnMouseDown;
            // KeyDown and PreviewKeyDown share one handler. On Return the first call clears
            // InputText, so a second call fails to parse the empty text and only hides the tip
            // again.
            KeyDown += TurnKnob_KeyDown;  //숫자 입력중...
            PreviewKeyDown += TurnKnob_KeyDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            PreviewMouseUp += OnMouseUp;
            MouseWheel += OnMouseWheel;
            ValueChanged += Knob_ValueChanged;
            Loaded += OnLoaded;
            LostFocus += TurnKnob_LostFocus;
            // Subscribed in the constructor and removed on Unloaded, and OnLoaded subscribes again
            // when the control is loaded again.
            HelpParamter.AddDeviceParameter.StaticPropertyChanged += AddDeviceParameter_StaticPropertyChanged;
            Unloaded += (s, e) => HelpParamter.AddDeviceParameter.StaticPropertyChanged -= AddDeviceParameter_StaticPropertyChanged;
            // Sets the first TickFrequency from the default range and DecimalOffset before any
            // range change.
            UpdateTickFrequency();
        }

        /// <summary>
        /// Losing focus cancels the drag flag and throws away any typed text without committing it.
        /// </summary>
        private void TurnKnob_LostFocus(object sender, RoutedEventArgs e)
        {
            _isMouseDown = false;
            InputText = string.Empty;
            InputTextVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only Return commits. Other keys reach this handler with no effect, and characters arrive
        /// through OnPreviewTextInput.
        /// </summary>
        private void TurnKnob_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Parsing uses the current culture. Text that does not parse is discarded
                // silently, and Value stays unchanged.
                if (double.TryParse(InputText, out double tValue))
                {
                    var tMatchValue = Math.Round(tValue, DecimalOffset);

                    // Uses the same clamp as dragging, so typing 250 with Maximum 200 sets 200.
                    if (tMatchValue >= Maximum)
                    {
                        Value = Maximum;
                    }
                    else if (tMatchValue <= Minimum)
                    {
                        Value = Minimum;
                    }
                    else
                    {
                        Value = tMatchValue;
                    }
                }
                InputText = string.Empty;
                InputTextVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Backspace arrives as the text "\b" and removes the last typed character. Other control
        /// characters are ignored, and any printable character is appended, not only digits. The
        /// first appended character shows the input tip.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            if (e.Text == "\b" && InputText.Length > 0)
            {
                InputText = InputText.Substring(0, InputText.Length - 1);
            }
            else if (e.Text.Length > 0 && !char.IsControl(e.Text[0]))
            {
                InputText += e.Text;
                if (InputTextVisibility == Visibility.Collapsed)
                {
                    InputTextVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Keeps the drawn angles and StringFormat in step with Value, whether it changed by drag,
        /// by typing or from outside.
        /// </summary>
        private void Knob_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateUi();
            SetValueString();
        }

        /// <summary>
        /// A plain field with no change notification, so bindings to it do not update when it
        /// changes.
        /// </summary>
        public double StepValue
        {
            get
            {
                return _stepValue;
            }
            set
            {
                _stepValue = value;
            }
        }

        /// <summary>
        /// The inequality check only skips redundant writes. Changing it does not recompute
        /// StepValue until InitTurnKnob runs again.
        /// </summary>
        public double StepCount
        {
            get
            {
                return _stepCount;
            }
            set
            {
                if (_stepCount != value)
                {
                    _stepCount = value;
                }
            }
        }

        /// <summary>
        /// Needs at least three points; otherwise nothing changes. The first point becomes Minimum
        /// and the last becomes Maximum. Example: {0, 50, 100, 200} with StepCount 60 gives
        /// StepValue 200 / 60, about 3.33. The points are copied element by element, so later edits
        /// to the caller's array do not reach _dividedPoint.
        /// </summary>
        public void InitTurnKnob(int[] tDividedPoint)
        {
            if (tDividedPoint != null && tDividedPoint.Length > 2)
            {
                Maximum = tDividedPoint[tDividedPoint.Length - 1];
                Minimum = tDividedPoint[0];
                StepValue = (Maximum - Minimum) / StepCount;
                _dividedPoint = new int[tDividedPoint.Length];
                for (int i = 0; i < tDividedPoint.Length; i++)
                {
                    _dividedPoint[i] = tDividedPoint[i];
                }
            }
        }

        /// <summary>
        /// Maps Value linearly onto StartAngle to EndAngle. Example with the default angles and
        /// range 0 to 100: Value 25 gives 300 / 100 * 25 - 150 = -75, and the pointer spans -78 to
        /// -72. When Maximum equals Minimum, the division yields a non-finite result, and the
        /// angles become NaN.
        /// </summary>
        private void UpdateUi()
        {
            var angle = (EndAngle - StartAngle) / (Maximum - Minimum) * (Value - Minimum) + StartAngle;
            LevelEndAngle = angle;
            PointerStartAngle = angle - 3;
            PointerEndAngle = angle + 3;
        }
    }
}
