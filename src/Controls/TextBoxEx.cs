/*
 * A TextBox that keeps one pad space at the end of its text and keeps the caret in front of it.
 * The Text property hides the pad from callers and adds it on set. Initialize restores the pad and
 * pulls the caret back before mouse presses, focus and key presses reach the base class. Right
 * arrow is swallowed when it would step onto or past the pad.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelviVel.Controls
{
    public class TextBoxEx : TextBox
    {
        #region Public Properties

        public new string Text
        {
            // Only the one pad space is taken off; spaces the user typed stay.
            get { return base.Text.EndsWith(" ") ? base.Text.Substring(0, base.Text.Length - 1) : base.Text; }
            set
            {
                // Always appends the pad space, so a value's own trailing space is kept. A null
                // value clears the text.
                base.Text = string.Concat(value, " ");
            }
        }

        #endregion Public Properties

        #region Constructors

        public TextBoxEx()
        {
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Example: with "ab " and the caret at 3, start equals the length, so the caret moves to
        /// 2. If the text was "ab", it becomes "ab " and the caret stays at 2, already before the
        /// pad.
        /// </summary>
        private void Initialize()
        {
            int start = SelectionStart;
            if (!base.Text.EndsWith(" "))
            {
                base.Text = string.Concat(base.Text, " ");
                SelectionStart = start;
            }
            if (start == base.Text.Length)
                SelectionStart = start - 1;
        }

        #endregion Private Methods

        #region Protected Methods

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Initialize();
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnGotFocus(System.Windows.RoutedEventArgs e)
        {
            Initialize();
            base.OnGotFocus(e);
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            Initialize();
            int start = SelectionStart;
            string text = base.Text;
            switch (e.Key)
            {
                case Key.Right:
                    {
                        // In "ab ", a caret at 2 or 3 stays where it is.
                        if (start == text.Length || start == text.Length - 1) { e.Handled = true; return; }
                        break;
                    }
                default:
                    break;
            }
            base.OnKeyDown(e);
        }

        #endregion Protected Methods
    }
}
