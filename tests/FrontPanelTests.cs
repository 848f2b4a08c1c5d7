/*
 * Drives the front panel and options windows the way a user would: it focuses number boxes,
 * presses combo-button actions and clicks buttons. Each test then checks the panel's state label
 * or queries the source.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ixteVo.Tests
{
    public class FrontPanelTests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            // Find searches nested controls too, and [0] throws if no control has that name.
            return (T)form.Controls.Find(name, true)[0];
        }

        static NumberBox Focus(Form panel, string name)
        {
            NumberBox box = Find<NumberBox>(panel, name);
            box.Focus();
            // DoEvents processes the queued focus messages, so the panel knows which box is active
            // before the next press.
            Application.DoEvents();
            return box;
        }

        static void Press(Form panel, string action)
        {
            ComboButton combo = Find<ComboButton>(panel, "comboButton");
            // The private ComboButtonAction field is set by reflection to the enum member named by
            // action. The MouseDown handler is then called directly, so no pointer position has to
            // be simulated.
            FieldInfo field = typeof(ComboButton).GetField("ComboButtonAction", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(combo, Enum.Parse(field.FieldType, action));
            combo.ComboButton_MouseDown(combo, EventArgs.Empty);
        }

        [Fact]
        public void TypedFrequencyIsSetWithOk()
        {
            using (wsFrontPanel panel = new wsFrontPanel())
            {
                panel.Show();
                Focus(panel, "numFrequency").Text = "250000000";
                // Center acts as OK and applies the typed frequency; the label then shows 250 MHz
                // with the power unchanged at 0.00 dBm.
                Press(panel, "Center");
                Assert.Equal("250.000000 [MHz]; 0.00 [dBm]", Find<Label>(panel, "labelState").Text);
                Assert.Equal("250000000", Source.Ask("FREQ?"));
            }
        }

        [Fact]
        public void PowerStepsWithTheArrows()
        {
            using (wsFrontPanel panel = new wsFrontPanel())
            {
                panel.Show();
                Focus(panel, "numPower");
                // With the caret at the end of "0.00", Up steps the last digit to 0.01. Three Left
                // presses move the caret to just after the units digit, so Down gives 0.01 - 1 =
                // -0.99.
                Press(panel, "Up");
                Assert.Equal("4000.000000 [MHz]; 0.01 [dBm]", Find<Label>(panel, "labelState").Text);
                Press(panel, "Left");
                Press(panel, "Left");
                Press(panel, "Left");
                Press(panel, "Down");
                Assert.Equal("-0.99", Source.Ask("POWR?"));
            }
        }

        [Fact]
        public void OutputSwitchesOnAndOff()
        {
            using (wsFrontPanel panel = new wsFrontPanel())
            {
                panel.Show();
                ImageButton output = Find<ImageButton>(panel, "bOutput");
                // Each click toggles the output, so two clicks go from on back to off.
                output.PerformClick();
                Assert.Equal("1", Source.Ask("OUTP?"));
                output.PerformClick();
                Assert.Equal("0", Source.Ask("OUTP?"));
            }
        }

        [Fact]
        public void OptionsListThePortAndApplyTheReference()
        {
            using (FormOptions options = new FormOptions())
            {
                // The reference is reset to 0 first, so the later EXREF? reply of 1 can only come
                // from Apply.
                Source.Ask("EXREF 0");
                options.Show();
                Assert.StartsWith("/dev/tty", Find<ComboBox>(options, "comPorts").Text);
                Find<RadioButton>(options, "radioExternal").Checked = true;
                Find<Button>(options, "bApply").PerformClick();
                Assert.Equal("1", Source.Ask("EXREF?"));
            }
        }
    }
}
