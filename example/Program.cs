using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using SelviVel.Controls;

// Types each character of the argument into a ThaiTextBox as a US keyboard sends it, then prints
// what the box holds and which layout its indicator shows.
var punctuation = new Dictionary<char, int>
{
    ['`'] = 192, ['-'] = 189, ['='] = 187, ['['] = 219, [']'] = 221, ['\\'] = 220,
    [';'] = 186, ['\''] = 222, [','] = 188, ['.'] = 190, ['/'] = 191,
};
var box = new ThaiTextBox();
box.ApplyTemplate();
box.Focus();
foreach (char c in args.Length > 0 ? args[0] : "l;ylfu")
{
    int code = punctuation.TryGetValue(c, out int p) ? p : char.ToUpperInvariant(c);
    if (char.IsUpper(c))
        box.RaiseKeyDown(new KeyEventArgs(Key.Shift, 16));
    box.RaiseKeyDown(new KeyEventArgs(Key.Unknown, code));
    box.RaiseKeyUp(new KeyEventArgs(Key.Unknown, code));
    if (char.IsUpper(c))
        box.RaiseKeyUp(new KeyEventArgs(Key.Shift, 16));
}
Console.WriteLine(box.Text);
var thai = (UIElement)box.FindTemplatePart("ImgThai");
var eng = (UIElement)box.FindTemplatePart("ImgEng");
Console.WriteLine(thai.Opacity > eng.Opacity ? "Thai" : "English");
