/*
 * Pairs a RichTextBox with a standard or Guna2 scroll bar by passing the editor, the bar, an
 * orientation and the enabled flag to the inherited BindScrollBar.
 */
using System.Windows.Forms;
using Guna.UI2.WinForms;

/// <summary>
/// Each overload takes one concrete bar type, so the bar's type fixes its orientation when the code
/// is compiled.
/// </summary>
internal class RichTextBoxScrollBarBinding : ScrollBarBindingBase
{
    // HScrollBar
    public RichTextBoxScrollBarBinding(RichTextBox richTextBox, HScrollBar scrollBar, bool enabled = true)
    {
        // The enabled flag defaults to true when omitted.
        BindScrollBar(richTextBox, scrollBar, ScrollOrientation.HorizontalScroll, enabled);
    }

    // VScrollBar
    public RichTextBoxScrollBarBinding(RichTextBox richTextBox, VScrollBar scrollBar, bool enabled = true)
    {
        BindScrollBar(richTextBox, scrollBar, ScrollOrientation.VerticalScroll, enabled);
    }

    // Guna2HScrollBar
    public RichTextBoxScrollBarBinding(RichTextBox richTextBox, Guna2HScrollBar scrollBar, bool enabled = true)
    {
        BindScrollBar(richTextBox, scrollBar, ScrollOrientation.HorizontalScroll, enabled);
    }

    // Guna2VScrollBar
    public RichTextBoxScrollBarBinding(RichTextBox richTextBox, Guna2VScrollBar scrollBar, bool enabled = true)
    {
        // Vertical, matching the VScrollBar overload.
        BindScrollBar(richTextBox, scrollBar, ScrollOrientation.VerticalScroll, enabled);
    }
}
