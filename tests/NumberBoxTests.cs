/*
 * Checks NumberBox range clamping, thousands-separator formatting, caret-based digit stepping and
 * rejection of typed text that is not a number.
 */
using Xunit;

namespace ixteVo.Tests
{
    public class NumberBoxTests
    {
        [Fact]
        public void NumberIsClampedAndShownWithThousandsSeparators()
        {
            NumberBox box = new NumberBox();
            // 5,000,000,000 is clamped down to 4,000,000,000, and the later 1 is raised to
            // 50,000,000, the default bounds these asserts expect.
            box.Number = 5000000000;
            Assert.Equal("4,000,000,000", box.Text);
            box.Number = 1;
            Assert.Equal(50000000, box.Number);
            Assert.Equal("50,000,000", box.Text);
            box.DecimalPlaces = 2;
            box.NumberMin = -10000;
            // Even under de-DE the text keeps a comma for thousands and a dot for decimals.
            Source.UnderCommaCulture(() => box.Number = -1234.5M);
            Assert.Equal("-1,234.50", box.Text);
        }

        [Fact]
        public void UpAndDownStepTheDigitBeforeTheCaret()
        {
            NumberBox box = new NumberBox();
            box.Number = 100000000;
            // In "100,000,000" the digit before index 5 is the hundred-thousands place, so Up adds
            // 100,000.
            box.SelectionStart = 5;
            box.NumberUp();
            Assert.Equal("100,100,000", box.Text);
            // With the caret at the end, Down steps the units digit: 100,100,000 - 1 =
            // 100,099,999.
            box.SelectionStart = box.Text.Length;
            box.NumberDown();
            Assert.Equal(100099999, box.Number);
        }

        [Fact]
        public void ValidateTextTakesATypedNumberOnly()
        {
            NumberBox box = new NumberBox();
            box.Text = "123456789";
            Assert.True(box.ValidateText());
            Assert.Equal("123,456,789", box.Text);
            // "1x3" is rejected, and after NumberUp runs, Number still holds the last accepted
            // value, 123,456,789.
            box.Text = "1x3";
            Assert.False(box.ValidateText());
            box.NumberUp();
            Assert.Equal(123456789, box.Number);
        }
    }
}
