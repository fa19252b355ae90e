/*
 * Drives ThaiTextBox with raw platform key codes of a US keyboard and checks what it types:
 * characters at the caret that replace any selection, the layout key and Shift switching the
 * table, rejection of marks that cannot stack, the caret and Delete moving by whole clusters, and
 * the indicator parts of the template. Most tests never apply the template, so typing has to work
 * without its parts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelviVel.Controls;
using Xunit;

namespace SelviVel.Tests
{
    public class ThaiTextBoxTests
    {
        // Platform key codes of a US keyboard.
        const int D = 68, E = 69, L = 76, Y = 89, F = 70, U = 85, B = 66, J = 74, H = 72, K = 75, G = 71, Semicolon = 186;

        /// <summary>
        /// Raises only key down and returns the args so a test can read Handled; no key up follows.
        /// </summary>
        internal static KeyEventArgs Press(Control box, int code, Key key = Key.Unknown)
        {
            var e = new KeyEventArgs(key, code);
            box.RaiseKeyDown(e);
            return e;
        }

        static ThaiTextBox Typed(params int[] codes)
        {
            var box = new ThaiTextBox();
            foreach (int code in codes)
                Press(box, code);
            return box;
        }

        [Fact]
        public void MappedKeysTypeAtTheCaret()
        {
            // Six keys give six characters; the base text carries the trailing pad space and the
            // caret sits before it at 6.
            var box = Typed(L, Semicolon, Y, L, F, U);
            Assert.Equal("สวัสดี", box.Text);
            Assert.Equal("สวัสดี ", ((TextBox)box).Text);
            Assert.Equal(6, box.SelectionStart);
        }

        [Fact]
        public void TypingReplacesTheSelection()
        {
            var box = new ThaiTextBox { Text = "abcd" };
            box.SelectionStart = 1;
            box.SelectionLength = 2;
            Assert.True(Press(box, L).Handled);
            Assert.Equal("aสd", box.Text);
            Assert.Equal(2, box.SelectionStart);

            // Selecting the first two characters of aสd and typing D replaces both with ก, leaving
            // the caret at 1.
            box.SelectionStart = 0;
            box.SelectionLength = 2;
            Press(box, D);
            Assert.Equal("กd", box.Text);
            Assert.Equal(1, box.SelectionStart);
        }

        [Fact]
        public void AKeyWithNoTableEntryIsLeftToTheBaseHandler()
        {
            var box = Typed(D);
            // 32 has no entry in the table, so the key stays unhandled and the text is untouched.
            Assert.False(Press(box, 32).Handled);
            Assert.Equal("ก", box.Text);
        }

        [Fact]
        public void LayoutKeysAndShiftPickTheTable()
        {
            var box = Typed(D, E);
            Assert.Equal("กา", box.Text);
            // 192 flips the table: afterwards E types ำ where it typed า before.
            Assert.True(Press(box, 192).Handled);
            Assert.True(box.IsUsingThai);
            Press(box, D);
            Press(box, E);
            Assert.Equal("กากำ", box.Text);

            Press(box, 16, Key.Shift);
            Press(box, D);
            Assert.Equal("กากำฏ", box.Text);
            // Releasing Shift goes back to the unshifted table.
            box.RaiseKeyUp(new KeyEventArgs(Key.Shift, 16));
            Press(box, D);
            Assert.Equal("กากำฏก", box.Text);

            // Code 113 also switches the table and leaves IsUsingThai false; there Shift with D
            // gives ฿.
            Press(box, 113);
            Assert.False(box.IsUsingThai);
            Press(box, 16, Key.Shift);
            Press(box, D);
            Assert.Equal("กากำฏก฿", box.Text);
            // Focus clears a held Shift.
            box.Focus();
            Assert.False(box.IsShiftPressed);
        }

        [Theory]
        [InlineData(Y)]                     // a mark cannot open the text
        [InlineData(J)]
        [InlineData(K)]                     // nor a spacing vowel
        [InlineData(D, K, B)]               // vowel above after a spacing vowel
        [InlineData(D, K, J)]               // tone mark after a spacing vowel
        [InlineData(D, J, H)]               // tone mark after a tone mark
        [InlineData(D, J, B)]               // vowel above after a tone mark
        [InlineData(D, B, U)]               // vowel above after a vowel above
        [InlineData(192, D, E, E)]          // ำ doubled
        public void RejectedStackingLeavesTheTextAsItWas(params int[] codes)
        {
            // All codes but the last build the text; the last must be swallowed without changing
            // it.
            var box = Typed(codes[..^1]);
            string before = box.Text;
            Assert.True(Press(box, codes[^1]).Handled);
            Assert.Equal(before, box.Text);
        }

        [Fact]
        public void SaraEMayOpenTheText()
        {
            Assert.Equal("เ", Typed(G).Text);
        }

        [Fact]
        public void CaretStepsOverMarksAndDeleteTakesThem()
        {
            var box = Typed(D, B, J, L);     // กิ่ส
            // From the end of กิ่ส, Left goes to 3 and then to 0 past both marks, and Right comes
            // back the same way without passing the pad.
            foreach (var (key, caret) in new[] { (Key.Left, 3), (Key.Left, 0), (Key.Left, 0), (Key.Right, 3), (Key.Right, 4), (Key.Right, 4) })
            {
                Assert.True(Press(box, 0, key).Handled);
                Assert.Equal(caret, box.SelectionStart);
            }

            Press(box, 0, Key.Delete);      // before the pad space: nothing to take
            Assert.Equal("กิ่ส", box.Text);
            box.SelectionStart = 0;
            // Delete at 0 takes ก together with its two marks.
            Press(box, 0, Key.Delete);
            Assert.Equal("ส", box.Text);
            Assert.Equal(0, box.SelectionStart);
        }

        [Fact]
        public void IndicatorsShowTheLayoutAndShift()
        {
            var box = new ThaiTextBox();
            Assert.True(box.ApplyTemplate());
            var thai = (UIElement)box.FindTemplatePart("ImgThai");
            var eng = (UIElement)box.FindTemplatePart("ImgEng");
            var shift = (UIElement)box.FindTemplatePart("ValidationPanel");
            // Before any key the Thai image is shown and the English one hidden; each 192 swaps
            // them.
            Assert.Equal((1.0, 0.0), (thai.Opacity, eng.Opacity));
            Press(box, 192);
            Assert.Equal((0.0, 1.0), (thai.Opacity, eng.Opacity));
            Press(box, 192);
            Assert.Equal((1.0, 0.0), (thai.Opacity, eng.Opacity));

            Assert.Equal(0, shift.Opacity);
            // The ValidationPanel part is shown only while Shift is held.
            Press(box, 16, Key.Shift);
            Assert.Equal(1, shift.Opacity);
            box.RaiseKeyUp(new KeyEventArgs(Key.Shift, 16));
            Assert.Equal(0, shift.Opacity);
        }
    }
}
