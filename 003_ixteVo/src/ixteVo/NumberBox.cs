/*
 * A TextBox that holds a decimal, shows it with comma thousands separators, and keeps it within
 * NumberMin and NumberMax. GetNumber parses the text back into the private number field.
 * UpdateText clamps that field and rewrites the text while keeping the caret the same distance
 * from the end. NumberUp and NumberDown combine the two to step the digit just left of the caret.
 * Up and Down keys and the mouse wheel drive those steps; NumberChanged is raised by the Number
 * setter and by every step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace ixteVo
{
    public class NumberBox : TextBox
    {
        #region Public Declarations
        public NumberBox()
        {
            this.BorderStyle = BorderStyle.None;
            this.Font = new Font("Swis721 Ex BT", 14.25F);
            this.ForeColor = Color.FromArgb(128,255,128);
            this.BackColor = Color.FromArgb(32,32,32);
            this.Size = new Size(175, 28);
            this.TextAlign = HorizontalAlignment.Right;

            this.DecimalPlaces = 0;
            this.Digits = 13;

            // Max and Min are set before Number because the setter clamps through UpdateText; with
            // both still zero, the initial value would be clamped to 0.
            this.NumberMax = 4000000000;
            this.NumberMin = 50000000;
            this.Number = 4000000000;

            this.Interval = 1;

            this.KeyDown += new KeyEventHandler(NumberBox_KeyDown);
            this.MouseWheel += new MouseEventHandler(NumberBox_MouseWheel);
        }
       
        public event EventHandler NumberChanged;

        public decimal Number
        {
            get
            {
                // Reading reparses the text; if it does not parse, the exception is swallowed and
                // the last stored value is returned.
                try
                {
                    this.GetNumber();
                }
                catch
                {
                }
                return this.number;
            }
            set
            {
                // busy stops a set that arrives while another is running, such as one made from a
                // NumberChanged handler; that nested value is dropped.
                if (this.busy)
                {
                    return;
                }
                this.busy = true;
                // An equal value returns early, without reformatting the text or raising
                // NumberChanged.
                if (this.number == value)
                {
                    this.busy = false;
                    return;
                }
                this.number = value;
                // UpdateText may clamp, so the stored value and the event reflect the clamped
                // number rather than value itself.
                this.UpdateText();
                if (this.NumberChanged != null)
                {
                    this.NumberChanged(this, new EventArgs());
                }
                
                System.Threading.Thread.Sleep(5);
                this.busy = false;
            }
        }
        public int DecimalPlaces
        {
            get;set;
        }
        public UInt16 Digits
        {
            get;
            set;
        }
        /// <summary>
        /// Smallest step for arrow and wheel changes; a larger digit place value overrides it.
        /// </summary>
        public decimal Interval
        {
            get;set;
        }
        #endregion


        #region Private Declarations
        private decimal number;
        private bool busy;

        protected void NumberBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    
                        e.Handled = true;
                        this.NumberUp();
                    
                    break;
                case Keys.Down:
                    
                        e.Handled = true;
                        this.NumberDown();
                    
                    break;
                case Keys.Left:
                    // Left moves the caret back but never sets it below 1.
                    if (this.SelectionStart > 1)
                    {
                        this.SelectionStart--;
                        break;
                    }
                    this.SelectionStart = 1;
                    break;
                case Keys.Right:
                    if (this.SelectionStart < this.Text.Length-1)
                    {
                        this.SelectionStart++;
                    }
                    break;
                default:
                    break;
            }
        }
        private void NumberBox_MouseWheel(object sender, MouseEventArgs e)
        {
            // Any delta that is not positive, zero included, steps down.
            if (e.Delta > 0)
            {
                this.NumberUp();
            }
            else
            {
                this.NumberDown();
            }
            this.UpdateText();
        }

        public bool ValidateText()
        {
            string validatedString = this.Text;
            
            for (int i = 1; i < validatedString.Length - 1; i++)
            {
                if ((validatedString[i] >= '0' && validatedString[i] <= '9') || validatedString[i] == ',' || validatedString[i] == '.')
                {
                    continue;
                }
                
                validatedString = validatedString.Remove(i);
            }
            
            try
            {
                this.GetNumber();
            }
            catch
            {
                return false;
            }
            
            this.UpdateText();
            return true;
        }
        /// <summary>
        /// Returns how many non-digit characters lie from the caret to the end, and as a side
        /// effect parses Text into number. Under the invariant culture, commas are accepted as
        /// thousands separators; text that is not numeric throws and leaves number unchanged.
        /// </summary>
        private int GetNumber()
        {
            int position = this.SelectionStart;
            int separators = 0;
            while (position < this.Text.Length)
            {
                if (this.Text[position] < '0' || this.Text[position] > '9')
                {
                    separators++;
                }
                position++;
            }
            string text = this.Text.Trim(new char[] { ',' });
            this.number = Convert.ToDecimal(text, System.Globalization.CultureInfo.InvariantCulture);
            return separators;
        }

        public decimal NumberMin
        {
            get; set;
        }
        public decimal NumberMax
        {
            get; set;
        }

        public virtual void UpdateText()
        {
            if (this.number < this.NumberMin)
            {
                this.number = this.NumberMin;
            }
            if (this.number > this.NumberMax)
            {
                this.number = this.NumberMax;
            }
            // F format with DecimalPlaces digits; the invariant culture makes the decimal point a
            // period.
            string text = this.number.ToString("F" + this.DecimalPlaces.ToString(), System.Globalization.CultureInfo.InvariantCulture);
            int integerEnd = text.Length;
            if (this.DecimalPlaces > 0)
            {
                integerEnd = text.Length - this.DecimalPlaces - 1;
            }
            // Commas go in every three digits leftward from the end of the integer part:
            // 4000000000 has integerEnd 10, commas at 7, 4 and 1, giving 4,000,000,000.
            while (integerEnd > 3)
            {
                integerEnd -= 3;
                text = text.Insert(integerEnd, ",");
            }
            // Caret distance from the end, kept across the rewrite so commas added or removed on
            // the left do not shift which digit the caret sits beside; the result is at least 1.
            int length = this.Text.Length - this.SelectionStart;
            this.Text = text;
            length = text.Length - length;
            if (length < 1)
            {
                length = 1;
            }
            this.SelectionStart = ((length > this.Text.Length) ? text.Length : length);
        }
        public void NumberDown()
        {
            int separators;
            try
            {
                separators = this.GetNumber();
            }
            catch
            {
                return;
            }
            // Place value of the digit left of the caret: the characters after the caret, minus
            // the non-digits among them, minus the decimals. For 4,000,000,000 with the caret at
            // 1, 12 characters minus 3 commas gives 10^9; for 1,234.50 with 2 decimals and the
            // caret at 7, 1-0-2 gives 0.1.
            decimal step = (decimal)Math.Pow(10.0, this.Text.Length - this.SelectionStart - separators - this.DecimalPlaces);
            // The larger of Interval and the place value is used, so with the default Interval of
            // 1 that 0.1 becomes 1; UpdateText then clamps to the range.
            this.number -= ((this.Interval > step) ? this.Interval : step);
            this.UpdateText();
            // Raised even when clamping leaves the value unchanged, and without the setter's busy
            // guard.
            if (this.NumberChanged != null)
            {
                this.NumberChanged(this, new EventArgs());
            }
        }
        public void NumberUp()
        {
            int separators;
            try
            {
                separators = this.GetNumber();
            }
            catch
            {
                return;
            }
            // Same place-value step as NumberDown, added instead of subtracted.
            decimal step = (decimal)Math.Pow(10.0, this.Text.Length - this.SelectionStart - separators - this.DecimalPlaces);
            this.number += ((this.Interval > step) ? this.Interval : step);
            this.UpdateText();
            if (this.NumberChanged != null)
            {
                this.NumberChanged(this, new EventArgs());
            }
        }
        #endregion   
    }
}
