/*
 * A text box that edits either a number or plain text. In number mode, Value holds the number
 * scaled up by 10 to the power DecimalOffset. CurrValueChanged clamps Value to MinValue and
 * MaxValue, scales it back down and writes it to Text with ReserveNum decimal places. OnKeyDown
 * filters typing, and Return runs SetCurrValue, which parses Text back into Value and raises
 * ValueChanged. In text mode, TextValue holds the string instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.CustomControls
{
    public class customTextBox : TextBox
    {
        private int _DecimalOffset;
        private int reserve;
        /// <summary>
        /// Starting at 1e-05 means a first assignment of any whole number, including 0, counts as a
        /// change and formats the text.
        /// </summary>
        private double _Value = 1e-05;
        private double _MaxValue = 1200;
        private double _MinValue = -7200;
        private bool _IsNumberText = true;
        private string _TextValue = string.Empty;
        public event EventHandler ValueChanged;

        public customTextBox()
        {
            // Losing focus reformats from Value without parsing, so typed text that was not
            // committed with Return is replaced.
            this.LostFocus += new RoutedEventHandler(CustomTextBox_LostFocus);
        }

        private void CustomTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CurrValueChanged();
        }


        public int ReserveNum
        {
            get { return reserve; }
            set
            {
                reserve = value;
            }
        }

        public string TextValue
        {
            get { return _TextValue; }
            set
            {
                if (_TextValue != value)
                {
                    _TextValue = value;
                    this.Text = value;
                }
            }
        }


        public double Value
        {
            get { return _Value; }
            set
            {
                // Formatting runs only on a real change; assigning the current value leaves Text
                // as it is.
                if (this._Value != value)
                {
                    this._Value = value;
                    CurrValueChanged();
                }
            }
        }

        public double MaxValue
        {
            get { return _MaxValue; }
            set
            {
                if (_MaxValue != value)
                {
                    _MaxValue = value;
                }
            }
        }
        public double MinValue
        {
            get { return _MinValue; }
            set
            {
                if (_MinValue != value)
                {
                    _MinValue = value;
                }
            }
        }
        public bool IsNumberText
        {
            get { return this._IsNumberText; }
            set
            {
                if (_IsNumberText != value)
                {
                    _IsNumberText = value;
                }
            }
        }

        public int DecimalOffset
        {
            get { return this._DecimalOffset; }
            set
            {
                if (this._DecimalOffset != value)
                {
                    this._DecimalOffset = value;
                }
            }
        }

        public void CurrValueChanged()
        {
            if (this.IsNumberText)
            {
                // Assigning the bound goes through the Value setter, which formats once; the code
                // below then formats the same clamped value again.
                if (this.Value > MaxValue)
                {
                    this.Value = MaxValue;
                }
                else if (this.Value < MinValue)
                {
                    this.Value = MinValue;
                }

                // Example: with DecimalOffset 1 and ReserveNum 1, Value 125 becomes 12.5 and shows
                // as 12.5, while Value 120 becomes 12, which has no dot, so GetDotAndZero turns it
                // into 12.0.
                string currValue = Math.Round((this.Value / Math.Pow(10, DecimalOffset)), ReserveNum).ToString();
                if (currValue.Contains("."))
                {
                    string[] currStr = currValue.Split('.');
                    // Keeps at most ReserveNum fraction digits; a shorter fraction gets one zero
                    // appended.
                    if (currStr[1].Length >= ReserveNum)
                    {
                        this.Text = currStr[0] + "." + currStr[1].Substring(0, ReserveNum);
                    }
                    else
                    {
                        this.Text = currValue + "0";
                    }
                }
                else
                {
                    this.Text = currValue + GetDotAndZero();
                }
            }
            else
            {
                this.Text = TextValue;
            }

        }

        private string GetDotAndZero()
        {

            string currStr = string.Empty;
            // For example, ReserveNum 2 gives .00 and ReserveNum 0 gives an empty string.
            for (int i = 0; i < ReserveNum; i++)
            {
                currStr += "0";
            }

            if (ReserveNum > 0)
            {
                currStr = "." + currStr;
            }

            return currStr;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return commits the typed text and skips the key filtering below.
            if (e.Key == Key.Return)
            {
                SetCurrValue();
                return;
            }

            if (this.IsNumberText)
            {
                string currText = this.Text;
                bool isDot = (e.Key == Key.Decimal || e.Key == Key.Subtract || e.Key == Key.OemPeriod);
                bool isMinus = (e.Key == Key.Subtract || e.Key == Key.OemMinus);
                // When the whole text is selected, the key replaces it, so a second dot or minus
                // is allowed.
                bool isSelectText = (this.SelectionLength == this.Text.Length && this.SelectionStart == 0);
                // With no decimal offset, only digits, Backspace and the minus keys pass. With a
                // positive offset, a dot is also allowed, with at most one dot and one minus, and
                // minus only with the caret at the start. A negative offset leaves keys
                // unfiltered.
                if (DecimalOffset == 0)
                {
                    e.Handled = !(IsBackAndNumberAndMimus(e));
                }
                else if (DecimalOffset > 0)
                {
                    if (isDot && currText.Contains(".") && !isSelectText)
                    {
                        e.Handled = true;
                        return;
                    }
                    if (isMinus && currText.Contains("-") && !isSelectText)
                    {
                        e.Handled = true;
                        return;
                    }
                    if (this.SelectionStart != 0 & isMinus)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = !(IsBackAndNumberAndMimus(e) || isDot || isMinus);
                }
            }

        }

        public void SetCurrValue()
        {
            if (!string.IsNullOrEmpty(Text.ToString()))
            {
                if (this.IsNumberText)
                {
                    double temp = 0;
                    if (double.TryParse(this.Text.ToString(), out temp))
                    {
                        // This reverses the display scaling and rounds to a whole number: with
                        // DecimalOffset 1 and ReserveNum 1, 12.34 becomes 123, which shows as 12.3
                        // when it differs from the old Value.
                        Value = Math.Round(temp * Math.Pow(10, DecimalOffset));
                    }
                    else
                    {
                        // Unparsable text is replaced by the formatting of the current Value, and
                        // ValueChanged below is still raised.
                        CurrValueChanged();
                    }
                }
                else
                {
                    TextValue = this.Text;
                }
                ValueChanged?.Invoke(this, null);
                
            }
            else
            {
                // Empty text is restored from Value and raises no ValueChanged.
                CurrValueChanged();
            }
        }

        /// <summary>
        /// Accepts top-row and numpad digits, Backspace, and both minus keys.
        /// </summary>
        private bool IsBackAndNumberAndMimus(KeyEventArgs e)
        {
            return (e.Key == Key.NumPad0 || e.Key == Key.NumPad1 ||
                    e.Key == Key.NumPad2 || e.Key == Key.NumPad3 ||
                    e.Key == Key.NumPad4 || e.Key == Key.NumPad5 ||
                    e.Key == Key.NumPad6 || e.Key == Key.NumPad7 ||
                    e.Key == Key.NumPad8 || e.Key == Key.NumPad9 ||
                    e.Key == Key.D0 || e.Key == Key.D1 ||
                    e.Key == Key.D2 || e.Key == Key.D3 ||
                    e.Key == Key.D4 || e.Key == Key.D5 ||
                    e.Key == Key.D6 || e.Key == Key.D7 ||
                    e.Key == Key.D8 || e.Key == Key.D9 ||
                    e.Key == Key.Back || e.Key == Key.OemMinus || e.Key == Key.Subtract);
        }
    }
}
