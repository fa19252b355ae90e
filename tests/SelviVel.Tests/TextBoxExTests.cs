/*
 * Checks that TextBoxEx keeps a pad space after its text in the base TextBox, hidden from its own
 * Text, and restores the pad and the caret on focus, on a click and on the Right key.
 */
using System.Windows.Controls;
using System.Windows.Input;
using SelviVel.Controls;
using Xunit;

namespace SelviVel.Tests
{
    public class TextBoxExTests
    {
        [Fact]
        public void KeepsThePadSpaceAfterTheText()
        {
            var box = new TextBoxEx { Text = "ab" };
            Assert.Equal("ab ", ((TextBox)box).Text);
            Assert.Equal("ab", box.Text);

            ((TextBox)box).Text = "ab";     // the runtime's own editing took the pad away
            box.SelectionStart = 2;
            box.Focus();
            Assert.Equal("ab ", ((TextBox)box).Text);
            Assert.Equal(2, box.SelectionStart);

            box.SelectionStart = 3;
            box.RaiseMouseLeftButtonDown();
            Assert.Equal(2, box.SelectionStart);

            ((TextBox)box).Text = "ab";
            // At the end of the text, Right puts the pad back and is handled, leaving the caret at
            // 2; at 0 it is left to the base.
            Assert.True(ThaiTextBoxTests.Press(box, 0, Key.Right).Handled);
            Assert.Equal(("ab ", 2), (((TextBox)box).Text, box.SelectionStart));
            box.SelectionStart = 0;
            Assert.False(ThaiTextBoxTests.Press(box, 0, Key.Right).Handled);
        }
    }
}
