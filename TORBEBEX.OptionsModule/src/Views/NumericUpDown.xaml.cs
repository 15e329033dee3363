using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace TORBEBEX.OptionsModule.Views
{
    public partial class NumericUpDown : UserControl
    {
        public NumericUpDown()
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NumericUpDown - Started");

            InitializeComponent();
            textBoxNumber.Text = StartValue.ToString();

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NumericUpDown - Finished");
        }

        /// <summary>
        /// Copies the typed number into StartValue so that bindings on StartValue follow the text
        /// box. Empty text leaves StartValue unchanged.
        /// </summary>
        private void UpdateStartValue()
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: UpdateStartValue - Started");

            if (textBoxNumber.Text != "")
            {
                StartValue = Convert.ToInt32(textBoxNumber.Text);
            }

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: UpdateStartValue - Finished");
        }

        /// <summary>
        /// MinValue and MaxValue both default to 0. If neither is set, every entry is clamped to 0.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(NumericUpDown),
                new PropertyMetadata(0));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(NumericUpDown),
                new PropertyMetadata(0));

        public static readonly DependencyProperty StartValueProperty =
            DependencyProperty.Register("StartValue", typeof(int), typeof(NumericUpDown),
                new PropertyMetadata(0, OnStartValueChanged));

        /// <summary>
        /// Shows a value set from outside, such as a bound one, in the text box.
        /// </summary>
        private static void OnStartValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: OnStartValueChanged - Started");
            var numericUpDown = (NumericUpDown)d;
            if (numericUpDown.textBoxNumber != null && numericUpDown.textBoxNumber.Text != e.NewValue.ToString())
            {
                numericUpDown.textBoxNumber.Text = e.NewValue.ToString();
            }
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: OnStartValueChanged - Finished");
        }

        public int MinValue 
        {
            get
            {
                TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Property GET: MinValue - Started");
                return  (int)this.GetValue(MinValueProperty);
            }
            set
            {
                TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Property SET: MinValue - Started");
                this.SetValue(MinValueProperty, value);
            }

        }

        public int MaxValue 
        {
            get
            {
                TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Property GET: MaxValue - Started");
                return  (int)this.GetValue(MaxValueProperty);
            }
            set
            {
                TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Property SET: MaxValue - Started");
                this.SetValue(MaxValueProperty, value);
            }
        }

        public int StartValue
        {
            get
            {
                TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Property GET: StartValue - Started");
                return (int)this.GetValue(StartValueProperty);
            }
            set
            {
                TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Property SET: StartValue - Started");
                this.SetValue(StartValueProperty, value);
            }
        }

        /// <summary>
        /// Empty text counts as 0. For example, with MaxValue 5, an empty box becomes 1. The value
        /// never rises past MaxValue.
        /// </summary>
        private void buttonUP_Click(object sender, RoutedEventArgs e)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: buttonUP_Click - Started");

            int tmp;
            if (textBoxNumber.Text != "")
            {
                tmp = Convert.ToInt32(textBoxNumber.Text);
            }
            else
            {
                tmp = 0;
            }
            if (tmp < this.MaxValue)
            {
                textBoxNumber.Text = Convert.ToString(tmp + 1);
            }

            UpdateStartValue();

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: buttonUP_Click - Finished");
        }


        /// <summary>
        /// Empty text counts as 0. The value never drops below MinValue. If MinValue is 0, an empty
        /// box stays empty.
        /// </summary>
        private void buttonDown_Click(object sender, RoutedEventArgs e)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: buttonDown_Click - Started");

            int tmp;
            if (textBoxNumber.Text != "")
            {
                tmp = Convert.ToInt32(textBoxNumber.Text);
            }
            else
            {
                tmp = 0;
            }
            if (tmp > this.MinValue)
            {
                textBoxNumber.Text = Convert.ToString(tmp - 1);
            }

            UpdateStartValue();

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: buttonDown_Click - Finished");
        }


        private void NUDTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NUDTextBox_PreviewKeyDown - Started");

            // The Up and Down arrow keys step the value the same way the arrow buttons do.
            if (e.Key == Key.Up)
            {
                buttonUP_Click(buttonUP, e);
            }
            if (e.Key == Key.Down)
            {
                buttonDown_Click(buttonDown, e);
            }

            UpdateStartValue();

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NUDTextBox_PreviewKeyDown - Finished");
        }

        private void NUDTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NUDTextBox_PreviewKeyUp - Started");

            UpdateStartValue();

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NUDTextBox_PreviewKeyUp - Finished");
        }

        /// <summary>
        /// Text that does not parse is replaced by StartValue. Numbers outside the limits are
        /// clamped. For example, with MinValue 1 and MaxValue 10, typing "25" becomes "10".
        /// </summary>
        private void NUDTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NUDTextBox_TextChanged - Started");

            int tmp = 0;
            // When the text is empty, tmp stays 0 for the limit checks. With
            // MinValue 1, an empty box therefore becomes "1".
            if (textBoxNumber.Text != "" && !(Int32.TryParse(textBoxNumber.Text, out tmp)))
            {
                // Writing Text here raises TextChanged again. On that second pass the value is
                // already valid, so the rewriting stops.
                textBoxNumber.Text = StartValue.ToString();
                tmp = StartValue;
            }
            if (tmp > this.MaxValue)
            {
                textBoxNumber.Text = MaxValue.ToString();
            }
            if (tmp < this.MinValue)
            {
                textBoxNumber.Text = MinValue.ToString();
            }
            // Rewriting Text moves the caret, so it is put back at the end to let typing continue.
            textBoxNumber.SelectionStart = textBoxNumber.Text.Length;

            UpdateStartValue();

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: NUDTextBox_TextChanged - Finished");
        } 
    }
}
