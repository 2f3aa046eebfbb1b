/*
 * The binders that Guna2VScrollBar builds for its BindingContainer, one for each kind of target.
 * Each hands the target, the bar, the vertical orientation and the enabled flag to the inherited
 * BindScrollBar, which does the work for every kind.
 */
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Each constructor binds the vertical orientation only; with enabled false nothing is linked,
    /// and a later Dispose has nothing to remove.
    /// </summary>
    internal class TextBox_Binder : ScrollBarBindingBase
    {
        /// <summary>
        /// The InnerTextBox is bound rather than the Guna2TextBox itself, because the base class
        /// counts and scrolls lines only for a TextBoxBase target.
        /// </summary>
        public TextBox_Binder(Guna2TextBox textBox, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(textBox.InnerTextBox, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }

        public TextBox_Binder(TextBox textBox, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(textBox, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }
    }

    /// <summary>
    /// The bar's positions are visible row indexes, from 0 to the visible row count minus one.
    /// </summary>
    internal class DataGridView_Binder : ScrollBarBindingBase
    {
        public DataGridView_Binder(DataGridView dataGridView, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(dataGridView, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }
    }

    internal class ListBox_Binder : ScrollBarBindingBase
    {
        public ListBox_Binder(ListBox listBox, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(listBox, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }
    }

    /// <summary>
    /// CheckedListBox derives from ListBox, so the base class reads and sets its TopIndex exactly
    /// as for a ListBox.
    /// </summary>
    internal class CheckedListBox_Binder : ScrollBarBindingBase
    {
        public CheckedListBox_Binder(CheckedListBox checkedListBox, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(checkedListBox, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }
    }

    /// <summary>
    /// A position is an index into the nodes whose parents are all expanded, so expanding or
    /// collapsing a node changes the range.
    /// </summary>
    internal class TreeView_Binder : ScrollBarBindingBase
    {
        public TreeView_Binder(TreeView treeView, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(treeView, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }
    }

    /// <summary>
    /// Unlike the other targets, this one is measured in pixels, through VerticalScroll and
    /// AutoScrollPosition.
    /// </summary>
    internal class ScrollableControl_Binder : ScrollBarBindingBase
    {
        public ScrollableControl_Binder(ScrollableControl scrollableControl, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(scrollableControl, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }
    }

    /// <summary>
    /// The core that ListViewScrollHelper builds, and the binder Guna2VScrollBar builds for a
    /// ListView.
    /// </summary>
    internal class ListViewScrollHelperCore : ScrollBarBindingBase
    {
        /// <summary>
        /// A standard VScrollBar takes the base class's ScrollBar branch; the Guna2VScrollBar
        /// overload below takes the other one.
        /// </summary>
        public ListViewScrollHelperCore(ListView listView, VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(listView, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }

        public ListViewScrollHelperCore(ListView listView, Guna2VScrollBar scrollBar, bool enabled = true)
        {
            BindScrollBar(listView, scrollBar, ScrollOrientation.VerticalScroll, enabled);
        }
    }
}
