/*
 * A TextBox that builds its text itself from key presses. Key-downs are looked up in one of four
 * static tables, chosen by IsShiftPressed and IsUsingThai, and the resulting string is spliced in
 * at the caret, replacing any selection. One trailing pad space is kept: Initialize restores it
 * before mouse, focus and key-down handling and keeps the caret in front of it. Caret movement and
 * Delete step over the marks in HMFullSet, and insertion refuses marks that would stack on the
 * previous character. Changes to the two dependency properties drive template parts, which only
 * exist on the control after OnApplyTemplate has run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SelviVel.Core;

namespace SelviVel.Controls
{
    public class ThaiTextBox : TextBox
    {
        #region Private Fields

        /// <summary>
        /// Lookup tables from the platform key code to the string to insert. They are chosen by
        /// IsShiftPressed and IsUsingThai in GetKeyText. Keys not listed give an empty
        /// string.
        /// </summary>
        private static Dictionary<int, string> ThaiToggled = new Dictionary<int, string>();
        private static Dictionary<int, string> EngToggled = new Dictionary<int, string>();
        private static Dictionary<int, string> EngNormal = new Dictionary<int, string>();
        private static Dictionary<int, string> ThaiNormal = new Dictionary<int, string>();
        /// <summary>
        /// Character classes used to reject invalid stacking and to skip combining marks. HMFullSet
        /// is the vowels above plus the others, the marks that attach to the previous character.
        /// </summary>
        private static HashMap<string> HMVowelSpacing = new HashMap<string>();
        private static HashMap<string> HMVowelAbove = new HashMap<string>();
        private static HashMap<string> HMOthers = new HashMap<string>();
        private static HashMap<string> HMFullSet = new HashMap<string>();
        /// <summary>
        /// Selects the Thai tables in GetKeyText when true and the Eng tables when false. Its
        /// callback switches the ImgThai and ImgEng indicators. The control sets it to true in
        /// OnApplyTemplate and flips it on the toggle key codes in OnKeyDown.
        /// </summary>
        public static readonly DependencyProperty IsUsingThaiProperty = DependencyProperty.Register("IsUsingThai", typeof(bool), typeof(ThaiTextBox), new PropertyMetadata(IsUsingThaiChangedCallback));

        /// <summary>
        /// Template parts read in OnApplyTemplate. Each is null until then, or if the template has
        /// no part of that name and type, and the callbacks check for null before using them.
        /// </summary>
        private Image imgThai;
        private Image imgEng;
        private Storyboard sbFadeHide;
        private Storyboard sbFadeShow;
        private UIElement uiValidate;
        /// <summary>
        /// Selects the toggled tables in GetKeyText. It is set on Shift key-down and cleared on
        /// Shift key-up and on focus, and its callback shows ValidationPanel while it is true.
        /// </summary>
        public static readonly DependencyProperty IsShiftPressedProperty = DependencyProperty.Register("IsShiftPressed", typeof(bool), typeof(ThaiTextBox), new PropertyMetadata(IsShiftPressedChangedCallback));
        #endregion Private Fields

        #region Static Constructors

        /// <summary>
        /// Runs once for the type. Dictionary.Add throws on a duplicate key, so a code may appear
        /// only once in each table.
        /// </summary>
        static ThaiTextBox()
        {
            EngNormal.Add(192, "=");
            EngNormal.Add(49, "1");
            EngNormal.Add(50, "2");
            EngNormal.Add(51, "3");
            EngNormal.Add(52, "4");
            EngNormal.Add(53, "5");
            EngNormal.Add(54, "6");
            EngNormal.Add(55, "7");
            EngNormal.Add(56, "8");
            EngNormal.Add(57, "9");
            EngNormal.Add(48, "0");
            EngNormal.Add(189, "-");
            EngNormal.Add(187, "=");
            EngNormal.Add(81, "ๆ"); //q
            EngNormal.Add(87, "ไ"); //w
            EngNormal.Add(69, "า"); //e
            EngNormal.Add(82, "พ"); //r
            EngNormal.Add(84, "ะ"); //t
            EngNormal.Add(89, "ั"); //y
            EngNormal.Add(85, "ี"); //u
            EngNormal.Add(73, "ร"); //i
            EngNormal.Add(79, "น"); //o
            EngNormal.Add(80, "ย"); //p
            EngNormal.Add(219, "บ"); //'['
            EngNormal.Add(221, "ฅ"); //']'
            EngNormal.Add(220, "ู"); //'\'
            EngNormal.Add(65, "ฟ"); //a
            EngNormal.Add(83, "ห"); //s
            EngNormal.Add(68, "ก"); //d
            EngNormal.Add(70, "ด"); //f
            EngNormal.Add(71, "เ"); //g
            EngNormal.Add(72, "้"); //h
            EngNormal.Add(74, "่"); //j
            EngNormal.Add(75, "า"); //k
            EngNormal.Add(76, "ส"); //l
            EngNormal.Add(186, "ว"); //;
            EngNormal.Add(222, "ง"); //'
            EngNormal.Add(90, "ผ"); //z
            EngNormal.Add(88, "ป"); //x
            EngNormal.Add(67, "แ"); //c
            EngNormal.Add(86, "อ"); //v
            EngNormal.Add(66, "ิ"); //b
            EngNormal.Add(78, "ื"); //n
            EngNormal.Add(77, "ท"); //m
            EngNormal.Add(188, "ม"); //,
            EngNormal.Add(190, "ใ"); //.
            EngNormal.Add(191, "ฝ"); ///
            EngToggled.Add(16, "+");
            EngToggled.Add(49, "1");
            EngToggled.Add(50, "2");
            EngToggled.Add(51, "3");
            EngToggled.Add(52, "4");
            EngToggled.Add(53, "5");
            EngToggled.Add(54, "6");
            EngToggled.Add(55, "7");
            EngToggled.Add(56, "8");
            EngToggled.Add(57, "9");
            EngToggled.Add(48, "0");
            EngToggled.Add(189, "-");
            EngToggled.Add(187, "=");
            EngToggled.Add(81, "๐"); //q
            EngToggled.Add(87, "\""); //w
            EngToggled.Add(69, "ฎ"); //e
            EngToggled.Add(82, "ฑ"); //r
            EngToggled.Add(84, "ธ"); //t
            EngToggled.Add(89, "ํ"); //y
            EngToggled.Add(85, "๊"); //u
            EngToggled.Add(73, "ณ"); //i
            EngToggled.Add(79, "ฯ"); //o
            EngToggled.Add(80, "ญ"); //p
            EngToggled.Add(219, "บ"); //'['
            EngToggled.Add(221, "ฅ"); //']'
            EngToggled.Add(220, "ฬ"); //'\'
            EngToggled.Add(65, "ฤ"); //a
            EngToggled.Add(83, "ฆ"); //s
            EngToggled.Add(68, "฿"); //d
            EngToggled.Add(70, "โ"); //f
            EngToggled.Add(71, "ฌ"); //g
            EngToggled.Add(72, "็"); //h
            EngToggled.Add(74, "๋"); //j
            EngToggled.Add(75, "ษ"); //k
            EngToggled.Add(76, "ศ"); //l
            EngToggled.Add(186, "ว"); //;
            EngToggled.Add(222, "ฬ"); //'
            EngToggled.Add(90, "(");
            EngToggled.Add(188, "ม");
            EngToggled.Add(88, ")");
            EngToggled.Add(67, "ฉ");
            EngToggled.Add(86, "ฮ");
            EngToggled.Add(66, "!");
            EngToggled.Add(78, "?");
            EngToggled.Add(77, ".");
            EngToggled.Add(190, "ใ");
            EngToggled.Add(191, "ฝ");
            ThaiNormal.Add(192, "shift");
            ThaiNormal.Add(49, "ๅ");
            ThaiNormal.Add(50, "ฝ");
            ThaiNormal.Add(51, "-");
            ThaiNormal.Add(52, "ภ");
            ThaiNormal.Add(53, "ถ");
            ThaiNormal.Add(54, "ุ");
            ThaiNormal.Add(55, "ึ");
            ThaiNormal.Add(56, "ค");
            ThaiNormal.Add(57, "ต");
            ThaiNormal.Add(48, "จ");
            ThaiNormal.Add(189, "ข");
            ThaiNormal.Add(187, "ช");
            ThaiNormal.Add(81, "ๆ");
            ThaiNormal.Add(87, "ไ");
            ThaiNormal.Add(69, "ำ");
            ThaiNormal.Add(82, "พ");
            ThaiNormal.Add(84, "ะ");
            ThaiNormal.Add(89, "ั");
            ThaiNormal.Add(85, "ี");
            ThaiNormal.Add(73, "ร");
            ThaiNormal.Add(79, "น");
            ThaiNormal.Add(80, "ย");
            ThaiNormal.Add(219, "บ");
            ThaiNormal.Add(221, "ล");
            ThaiNormal.Add(220, "ฃ");
            ThaiNormal.Add(65, "ฟ");
            ThaiNormal.Add(83, "ห");
            ThaiNormal.Add(68, "ก");
            ThaiNormal.Add(70, "ด");
            ThaiNormal.Add(71, "เ");
            ThaiNormal.Add(72, "้");
            ThaiNormal.Add(74, "่");
            ThaiNormal.Add(75, "า");
            ThaiNormal.Add(76, "ส");
            ThaiNormal.Add(186, "ว");
            ThaiNormal.Add(222, "ง");
            ThaiNormal.Add(90, "ผ");
            ThaiNormal.Add(88, "ป");
            ThaiNormal.Add(67, "แ");
            ThaiNormal.Add(86, "อ");
            ThaiNormal.Add(66, "ิ");
            ThaiNormal.Add(78, "ื");
            ThaiNormal.Add(77, "ท");
            ThaiNormal.Add(188, "ม");
            ThaiNormal.Add(190, "ใ");
            ThaiNormal.Add(191, "ฝ");
            ThaiToggled.Add(16, "๑");
            ThaiToggled.Add(49, "๒");
            ThaiToggled.Add(50, "/");
            ThaiToggled.Add(51, "_");
            ThaiToggled.Add(52, "๓");
            ThaiToggled.Add(53, "๔");
            ThaiToggled.Add(54, "ู");
            ThaiToggled.Add(55, "฿");
            ThaiToggled.Add(56, "๕");
            ThaiToggled.Add(57, "๖");
            ThaiToggled.Add(48, "๗");
            ThaiToggled.Add(189, "๘");
            ThaiToggled.Add(187, "๙");
            ThaiToggled.Add(81, "๐");
            ThaiToggled.Add(87, "ฬ");
            ThaiToggled.Add(69, "ฎ");
            ThaiToggled.Add(82, "ฑ");
            ThaiToggled.Add(84, "ธ");
            ThaiToggled.Add(89, "ํ");
            ThaiToggled.Add(85, "๊");
            ThaiToggled.Add(73, "ณ");
            ThaiToggled.Add(79, "ฯ");
            ThaiToggled.Add(80, "ญ");
            ThaiToggled.Add(219, "ฐ");
            ThaiToggled.Add(221, "ม");
            ThaiToggled.Add(220, "ฅ");
            ThaiToggled.Add(65, "ฤ");
            ThaiToggled.Add(83, "ฆ");
            ThaiToggled.Add(68, "ฏ");
            ThaiToggled.Add(70, "โ");
            ThaiToggled.Add(71, "ฌ");
            ThaiToggled.Add(72, "็");
            ThaiToggled.Add(74, "๋");
            ThaiToggled.Add(75, "ษ");
            ThaiToggled.Add(76, "ศ");
            ThaiToggled.Add(186, "ซ");
            ThaiToggled.Add(222, "ใ");
            ThaiToggled.Add(90, "(");
            ThaiToggled.Add(88, "ฺ");
            ThaiToggled.Add(67, "ฉ");
            ThaiToggled.Add(86, "ฮ");
            ThaiToggled.Add(66, "-");
            ThaiToggled.Add(78, "์");
            ThaiToggled.Add(77, "ฑ");
            ThaiToggled.Add(188, "ฒ");
            ThaiToggled.Add(190, "ฬ");
            ThaiToggled.Add(191, "ฦ");
            HMVowelSpacing.Add("ๅ");
            HMVowelSpacing.Add("ำ");
            HMVowelSpacing.Add("เ");
            HMVowelSpacing.Add("า");
            HMVowelSpacing.Add("ะ");
            HMVowelAbove.Add("ิ");
            HMVowelAbove.Add("ี");
            HMVowelAbove.Add("ึ");
            HMVowelAbove.Add("ื");
            HMVowelAbove.Add("ั");
            HMOthers.Add("่");
            HMOthers.Add("้");
            HMOthers.Add("๊");
            HMOthers.Add("๋");
            HMOthers.Add("์");
            HMOthers.Add("็");
            HMOthers.Add("ํ");
            // HMVowelSpacing is left out of HMFullSet on purpose, so caret skipping and Delete treat
            // those vowels as standalone characters.
            HMFullSet.AddRange(HMVowelAbove.Items);
            HMFullSet.AddRange(HMOthers.Items);
        }

        #endregion Static Constructors

        #region Public Constructors

        public ThaiTextBox()
        {
            // Makes the control use the default style keyed to ThaiTextBox, and OnApplyTemplate
            // looks for its named parts in that style's template.
            DefaultStyleKey = typeof(ThaiTextBox);
        }

        #endregion Public Constructors

        #region Public Properties

        public new string Text
        {
            // Only a single trailing space is removed, so a text ending in a typed space followed
            // by the pad reads back with the typed space.
            get { return base.Text.EndsWith(" ") ? base.Text.Substring(0, base.Text.Length - 1) : base.Text; }
            // The key handlers pass text that still carries the pad, so a value ending in a space
            // gets none.
            set { base.Text = value != null && value.EndsWith(" ") ? value : string.Concat(value, " "); }
        }

        public bool IsUsingThai
        {
            get { return (bool)GetValue(IsUsingThaiProperty); }
            set { SetValue(IsUsingThaiProperty, value); }
        }
        public bool IsShiftPressed
        {
            get { return (bool)GetValue(IsShiftPressedProperty); }
            set { SetValue(IsShiftPressedProperty, value); }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Indexing a Dictionary with a missing key throws KeyNotFoundException, which is caught
        /// here. Any code absent from the selected table therefore yields an empty string, and
        /// OnKeyDown passes that key to the base class. For example, code 16 is listed only in the
        /// two toggled tables, so without Shift it returns empty.
        /// </summary>
        private string GetKeyText(int key)
        {
            try
            {
                if (IsShiftPressed)
                    return IsUsingThai ? ThaiToggled[key] : EngToggled[key];
                else
                    return IsUsingThai ? ThaiNormal[key] : EngNormal[key];
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Restores the pad if the base text lost it, keeping the caret where it was, then moves a
        /// caret that sits after the pad back one place. Example: "ab" with the caret at 2 becomes
        /// "ab " with the caret still at 2, while "ab " with the caret at 3 moves the caret to 2.
        /// An empty text becomes " " with the caret at 0.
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

        #region Public Methods

        /// <summary>
        /// Looks up the template parts by name. A part that is missing or of another type is left
        /// null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            imgThai = GetTemplateChild("ImgThai") as Image;
            imgEng = GetTemplateChild("ImgEng") as Image;
            uiValidate = GetTemplateChild("ValidationPanel") as UIElement;
            sbFadeHide = GetTemplateChild("sbFadeHide") as Storyboard;
            sbFadeShow = GetTemplateChild("sbFadeShow") as Storyboard;
            // Set only after the parts are fetched, so its change callback can reach them. From
            // the default false this is a change, so the callback runs and starts sbFadeShow or
            // sets the image opacities.
            IsUsingThai = true;

            base.OnApplyTemplate();
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Initialize();
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnGotFocus(System.Windows.RoutedEventArgs e)
        {
            Initialize();
            // Clears any Shift state whose key-up was never seen here, so the next key uses the
            // normal tables.
            IsShiftPressed = false;
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Works through a key in a fixed order: pad repair, Shift, layout toggle, caret and Delete
        /// keys, then insertion. Mapped keys are inserted by rewriting Text, and the event is
        /// marked handled before the base handler is called.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            Initialize();
            switch (e.Key)
            {
                // Shift only latches IsShiftPressed for the following keys and inserts nothing.
                // OnKeyUp clears it again.
                case Key.Shift:
                    {
                        IsShiftPressed = true;
                        base.OnKeyDown(e);
                        return;
                    }
                default: break;
            }

            // Platform codes 192, 16 and 113 flip between the Thai and Eng tables and insert
            // nothing. This check comes after the Key.Shift case, so a key reported as Key.Shift
            // sets the Shift state instead of toggling.
            if (e.PlatformKeyCode == 192 || e.PlatformKeyCode == 16 || e.PlatformKeyCode == 113) { IsUsingThai = !IsUsingThai; e.Handled = true; return; }

            int start = SelectionStart;
            // end is the index just past the selection, or the caret when nothing is selected.
            // Because first and last exclude the selection, an insertion replaces it. Example: in
            // "abcd " with SelectionStart 1 and SelectionLength 2, first is "a" and last is "d ",
            // so a mapped key x gives "axd " with the caret at 2.
            int end = (SelectionLength > 0) ? SelectionStart + SelectionLength : SelectionStart;
            string keyEntered = GetKeyText(e.PlatformKeyCode);
            string text = base.Text;
            string first = text.Substring(0, start);
            string last = text.Substring(end);
            // previous is the character just before the caret and is used to test whether a new
            // mark may stack on it. It is empty at the start of the text.
            string previous = (string.IsNullOrEmpty(first)) ? string.Empty : first[first.Length - 1].ToString();
            switch (e.Key)
            {
                case Key.Left:
                    {
                        if (start == 0) { e.Handled = true; return; }
                        int i = first.Length - 1;
                        // Steps back over marks so the caret lands before their base character.
                        // Example: with first = "กิ้", i starts at 2 on "้", moves to 1 on "ิ",
                        // then to 0 on "ก", where i > 0 fails, so the caret goes to 0. With plain
                        // "ab", the caret just moves from 2 to 1.
                        while (i > 0 && HMFullSet.Contains(previous))
                        {
                            previous = first[--i].ToString();
                        }
                        SelectionStart = i;
                        e.Handled = true;
                        return;
                    }
                case Key.Right:
                    {
                        // The caret does not move when it is on or past the pad. Otherwise it
                        // moves one place and then past any marks that follow. Example: in "กิ้ข "
                        // from 0, i goes 1, 2, then stops at 3 on "ข", and the caret lands at 3.
                        if (start == text.Length || start == text.Length - 1) { e.Handled = true; return; }
                        int i = start + 1;
                        while (i < text.Length && HMFullSet.Contains(text[i].ToString()))
                        {
                            i++;
                        }
                        SelectionStart = i;
                        e.Handled = true;
                        return;
                    }
                case Key.Delete:
                    {
                        // With no selection, this removes the character at the caret together with
                        // the marks after it, then puts the caret back. Example: "กิ้ข " with the
                        // caret at 0 becomes "ข ". At the pad position the pad itself is cut, and
                        // the Text setter appends a new one unless the remainder ends in a space.
                        // With a selection, the key falls through to the steps below.
                        if (start != text.Length && string.IsNullOrEmpty(SelectedText))
                        {
                            int i = start + 1;
                            while (i < text.Length && HMFullSet.Contains(text[i].ToString()))
                            {
                                i++;
                            }
                            Text = text.Substring(0, start) + text.Substring(i);
                            SelectionStart = start;
                            e.Handled = true;
                            return;
                        }
                        break;
                    }
                default:
                    break;
            }

            // Keys with no entry in the selected table go to the base TextBox unchanged, so its
            // own handling applies to them.
            if (string.IsNullOrEmpty(keyEntered)) { base.OnKeyDown(e); return; }
            // At the very start no combining mark can be typed, since there is nothing for it to
            // attach to. Of the spacing vowels only "เ" may open the text, because it is written
            // before its consonant.
            if (start == 0)
            {
                if (HMFullSet.Contains(keyEntered))
                { e.Handled = true; return; }
                if (HMVowelSpacing.Contains(keyEntered) && keyEntered != "เ")
                { e.Handled = true; return; }
                // first is empty here, so the new text is just the key followed by whatever came
                // after the caret or selection.
                Text = keyEntered + last;
                SelectionStart = 1;
            }
            else
            {
                // Rejects stacking combinations. A vowel above may not follow a spacing vowel, a
                // tone mark or another vowel above. A tone or other mark may not follow a spacing
                // vowel or another mark. "ำ" may not be doubled.
                bool allowed = true;
                // Example: after "า", which is in HMVowelSpacing, typing "ิ" from HMVowelAbove is
                // refused by this first test. After "ก", which is in none of the sets, every test
                // passes.
                if (HMVowelAbove.Contains(keyEntered) && HMVowelSpacing.Contains(previous))
                    allowed = false;
                if (allowed && HMOthers.Contains(keyEntered) && (HMVowelSpacing.Contains(previous) || HMOthers.Contains(previous)))
                    allowed = false;
                if (allowed && HMVowelAbove.Contains(keyEntered) && HMOthers.Contains(previous))
                    allowed = false;
                if (allowed && HMVowelAbove.Contains(keyEntered) && HMVowelAbove.Contains(previous))
                    allowed = false;
                if (allowed && keyEntered == "ำ" && previous == "ำ")
                    allowed = false;
                if (!allowed)
                { e.Handled = true; return; }
                // When last still ends with the pad, the Text setter adds no second one. When last
                // is empty, the setter appends it.
                Text = first + keyEntered + last;
                SelectionStart = start + 1;
            }
            // The key has already been written into Text, so the event is marked handled before
            // the base handler runs.
            e.Handled = true;
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Clears the Shift state so the normal tables apply again once Shift is released. Other
        /// keys pass straight to the base class.
        /// </summary>
        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Shift:
                    {
                        IsShiftPressed = false;
                        break;
                    }
                default: break;
            }

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Shows the indicator for the active layout. When the matching storyboard exists it is
        /// started and the images are left to it; otherwise the opacities are set directly. Before
        /// OnApplyTemplate all parts are null, so a change shows nothing.
        /// </summary>
        private static void IsUsingThaiChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = sender as ThaiTextBox;
            if ((bool)e.NewValue)
            {
                if (textBox.sbFadeShow != null)
                {
                    textBox.sbFadeShow.Begin();
                    return;
                }
                if (textBox.imgThai != null)
                {
                    textBox.imgThai.Opacity = 1;
                }
                if (textBox.imgEng != null)
                {
                    textBox.imgEng.Opacity = 0;
                }
            }
            else
            {
                if (textBox.sbFadeHide != null)
                {
                    textBox.sbFadeHide.Begin();
                    return;
                }
                if (textBox.imgThai != null)
                {
                    textBox.imgThai.Opacity = 0;
                }
                if (textBox.imgEng != null)
                {
                    textBox.imgEng.Opacity = 1;
                }
            }
        }
        /// <summary>
        /// ValidationPanel gets full opacity while IsShiftPressed is true and opacity 0 otherwise.
        /// It stays in the layout either way.
        /// </summary>
        private static void IsShiftPressedChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = sender as ThaiTextBox;
            if (textBox.uiValidate != null)
            {
                textBox.uiValidate.Opacity = ((bool)e.NewValue) ? 1 : 0;
            }
        }

        #endregion Protected Methods
    }
}
