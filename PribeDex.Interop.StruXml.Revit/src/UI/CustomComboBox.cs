/*
 * Extends the standard combo box so that opening the drop-down puts the caret after the last
 * character of the editable text without selecting anything. Home and End are swallowed in both
 * the tunnelling and bubbling key events. Enter closes an open drop-down without reaching the base
 * handling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PribeDex.Interop.StruXml.Revit.UI;
 
public class CustomComboBox : ComboBox
{
    protected override void OnDropDownOpened(EventArgs e)
    {
        base.OnDropDownOpened(e);
 
        if (IsDropDownOpen)
        {
            if (Template.FindName("PART_EditableTextBox", this) is TextBox textBox)
            {
                textBox.Select(textBox.Text.Length, 0);
            }
        }
    }
 
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Home || e.Key == Key.End)
        {
            e.Handled = true;
            return;
        }
 
        base.OnPreviewKeyDown(e);
    }
 
    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Home || e.Key == Key.End)
        {
            e.Handled = true;
            return;
        }
 
        if (e.Key == Key.Enter && IsDropDownOpen)
        {
            IsDropDownOpen = false;
            e.Handled = true;
            return;
        }
 
        base.OnKeyDown(e);
    }
}
