/*
 * Keeps a scroll bar (a standard HScrollBar or VScrollBar, or a Guna2HScrollBar or
 * Guna2VScrollBar) and a scrollable target control in step both ways. The bar's range and page
 * follow the target's content and view; moving the bar scrolls the target; when the target
 * scrolls, changes its content or is resized, the bar is read again from it. Only the targets'
 * managed members are used: a ScrollableControl's VerticalScroll, HorizontalScroll and
 * AutoScrollPosition (in pixels), and the first visible line, row, item or node of a text box,
 * DataGridView, ListBox, ListView or TreeView (in lines, rows, items or nodes). For those only
 * the vertical orientation is served. A DataGridView that does not scroll to its
 * FirstDisplayedScrollingRowIndex (Mono's) is scrolled through its own scroll bar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    internal class ScrollBarBindingBase : IDisposable
    {
        private Control target;
        private Control scrollBar;
        private ScrollOrientation orientation;
        // Set while the bar is written from the target, so that its ValueChanged is not sent back.
        private bool updating;
        private bool updatePending;
        private readonly List<KeyValuePair<object, KeyValuePair<EventInfo, Delegate>>> handlers =
            new List<KeyValuePair<object, KeyValuePair<EventInfo, Delegate>>>();

        /// <summary>
        /// Links the bar to the target and reads the bar's range from it; with enabled false nothing
        /// is linked.
        /// </summary>
        protected void BindScrollBar(Control target, Control scrollBar, ScrollOrientation orientation, bool enabled)
        {
            // Only a ScrollableControl has a managed horizontal scroll position: for other targets a
            // horizontal bar stays unbound rather than move them along the other axis.
            if (!enabled || (orientation == ScrollOrientation.HorizontalScroll && !(target is ScrollableControl)))
            {
                return;
            }
            this.target = target;
            this.scrollBar = scrollBar;
            this.orientation = orientation;

            Watch(scrollBar, nameof(OnBarValueChanged), "ValueChanged");
            Watch(target, nameof(OnTargetChanged), "MouseWheel", "KeyUp", "MouseUp", "SizeChanged", "Paint",
                "Scroll", "Layout", "TextChanged", "VScroll", "HScroll", "SelectedIndexChanged",
                "RowsAdded", "RowsRemoved", "AfterExpand", "AfterCollapse", "HandleCreated");
            UpdateScrollBar();
        }

        /// <summary>
        /// Subscribes the named handler to those of the named events that the source has.
        /// </summary>
        private void Watch(object source, string handlerName, params string[] eventNames)
        {
            MethodInfo method = typeof(ScrollBarBindingBase).GetMethod(handlerName, BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string name in eventNames)
            {
                EventInfo info = source.GetType().GetEvent(name);
                if (info == null)
                {
                    continue;
                }
                Delegate handler = Delegate.CreateDelegate(info.EventHandlerType, this, method);
                info.AddEventHandler(source, handler);
                handlers.Add(new KeyValuePair<object, KeyValuePair<EventInfo, Delegate>>(source,
                    new KeyValuePair<EventInfo, Delegate>(info, handler)));
            }
        }

        /// <summary>
        /// Reads the target's content, view and position into the bar's Maximum, LargeChange and
        /// Value.
        /// </summary>
        public void UpdateScrollBar()
        {
            if (target == null || target.IsDisposed || scrollBar.IsDisposed)
            {
                return;
            }
            ReadTarget(out int maximum, out int page, out int small, out int value);
            maximum = Math.Max(0, maximum);
            value = Math.Max(0, Math.Min(maximum, value));
            updating = true;
            try
            {
                if (scrollBar is ScrollBar bar)
                {
                    bar.Minimum = 0;
                    bar.Maximum = maximum;
                    bar.LargeChange = Math.Max(1, page);
                    bar.SmallChange = Math.Max(1, small);
                    bar.Value = value;
                }
                else
                {
                    Guna2HScrollBar customBar = (Guna2HScrollBar)scrollBar;
                    customBar.Minimum = 0;
                    customBar.Maximum = maximum;
                    customBar.LargeChange = Math.Max(1, page);
                    customBar.SmallChange = Math.Max(1, small);
                    customBar.Value = value;
                }
            }
            finally
            {
                updating = false;
            }
        }

        private void OnBarValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                ScrollTarget(scrollBar is ScrollBar bar ? bar.Value : ((Guna2HScrollBar)scrollBar).Value);
                // The target may stop short of the value (a page at the end, a part line):
                // the bar then follows it.
                OnTargetChanged(sender, e);
            }
        }

        /// <summary>
        /// Reads the bar again once the target has finished handling the current event (a wheel
        /// or key event is raised before the target has scrolled).
        /// </summary>
        private void OnTargetChanged(object sender, EventArgs e)
        {
            if (updatePending || target == null || !target.IsHandleCreated)
            {
                return;
            }
            updatePending = true;
            target.BeginInvoke((MethodInvoker)delegate
            {
                updatePending = false;
                UpdateScrollBar();
            });
        }

        private bool Vertical => orientation == ScrollOrientation.VerticalScroll;

        private void ReadTarget(out int maximum, out int page, out int small, out int value)
        {
            small = 1;
            switch (target)
            {
                case TextBoxBase box:
                    int lineHeight = LineHeight(box);
                    maximum = LineOf(box, box.TextLength);
                    page = Math.Max(1, box.ClientSize.Height / lineHeight);
                    value = FirstVisibleLine(box, lineHeight);
                    break;
                case DataGridView grid:
                    maximum = grid.Rows.GetRowCount(DataGridViewElementStates.Visible) - 1;
                    page = Math.Max(1, grid.DisplayedRowCount(false));
                    value = TopRow(grid);
                    break;
                case ListBox list:
                    maximum = list.Items.Count - 1;
                    page = Math.Max(1, list.ClientSize.Height / Math.Max(1, list.ItemHeight));
                    value = list.TopIndex;
                    break;
                case TreeView tree:
                    List<TreeNode> nodes = ShownNodes(tree.Nodes, new List<TreeNode>());
                    maximum = nodes.Count - 1;
                    page = Math.Max(1, tree.VisibleCount);
                    value = Math.Max(0, nodes.IndexOf(tree.TopNode));
                    break;
                case ListView view:
                    maximum = view.Items.Count - 1;
                    page = 1;
                    value = view.TopItem == null ? 0 : view.TopItem.Index;
                    if (view.Items.Count > 0)
                    {
                        Rectangle item = view.GetItemRect(value);
                        page = Math.Max(1, (view.ClientSize.Height - item.Top) / Math.Max(1, item.Height));
                    }
                    break;
                case ScrollableControl scrollable:
                    ScrollProperties scroll = Vertical ? (ScrollProperties)scrollable.VerticalScroll : scrollable.HorizontalScroll;
                    // A view that holds all of its content gets one page that fills the bar.
                    maximum = scroll.Visible ? scroll.Maximum : 0;
                    page = scroll.Visible ? scroll.LargeChange : 1;
                    small = scroll.SmallChange;
                    value = scroll.Visible ? scroll.Value : 0;
                    break;
                default:
                    maximum = page = 1;
                    value = 0;
                    break;
            }
        }

        private void ScrollTarget(int value)
        {
            switch (target)
            {
                case TextBoxBase box:
                    int lineHeight = LineHeight(box);
                    int first = FirstVisibleLine(box, lineHeight);
                    int last = LineOf(box, box.TextLength);
                    // Bringing the caret into view scrolls as little as it can: a line above the
                    // view comes in at the top, a line below it at the bottom.
                    if (value != first)
                    {
                        int line = value < first ? value : Math.Min(last, value + box.ClientSize.Height / lineHeight - 1);
                        box.Select(box.GetFirstCharIndexFromLine(line), 0);
                        box.ScrollToCaret();
                    }
                    break;
                case DataGridView grid:
                    if (value < grid.Rows.Count && value != TopRow(grid))
                    {
                        grid.FirstDisplayedScrollingRowIndex = value;
                        // Mono records the index above without scrolling; the grid's own scroll bar
                        // is then scrolled to the row's offset, as a drag of its thumb would.
                        if (TopRow(grid) != value)
                        {
                            int offset = 0;
                            for (int i = 0; i < value; i++)
                            {
                                offset += grid.Rows[i].Visible ? grid.Rows[i].Height : 0;
                            }
                            ScrollBar own = (ScrollBar)typeof(DataGridView).GetProperty("VerticalScrollBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid, null);
                            own.Value = Math.Min(own.Maximum, offset);
                            typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(own, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, offset) });
                        }
                    }
                    break;
                case ListBox list:
                    list.TopIndex = value;
                    break;
                case TreeView tree:
                    List<TreeNode> nodes = ShownNodes(tree.Nodes, new List<TreeNode>());
                    if (value < nodes.Count)
                    {
                        tree.TopNode = nodes[value];
                    }
                    break;
                case ListView view:
                    if (value < view.Items.Count)
                    {
                        view.TopItem = view.Items[value];
                    }
                    break;
                case ScrollableControl scrollable:
                    Point position = scrollable.AutoScrollPosition;
                    scrollable.AutoScrollPosition = Vertical ? new Point(-position.X, value) : new Point(value, -position.Y);
                    break;
            }
        }

        private static int LineHeight(TextBoxBase box)
        {
            if (LineOf(box, box.TextLength) > 0)
            {
                int height = box.GetPositionFromCharIndex(box.GetFirstCharIndexFromLine(1)).Y - box.GetPositionFromCharIndex(0).Y;
                if (height > 0)
                {
                    return height;
                }
            }
            return Math.Max(1, box.Font.Height);
        }

        private static int FirstVisibleLine(TextBoxBase box, int lineHeight)
        {
            int top = box.GetPositionFromCharIndex(0).Y;
            // Mono's TextBox reports its first line (1 px down when unscrolled) lower by the
            // scrolled distance instead of higher, and the character at a point as if unscrolled.
            if (top > lineHeight)
            {
                return (top - 1) / lineHeight;
            }
            return LineOf(box, box.GetCharIndexFromPosition(new Point(1, 1)));
        }

        // Mono numbers a TextBox's lines from 1, a RichTextBox's from 0; this counts from 0.
        private static int LineOf(TextBoxBase box, int index)
        {
            return box.GetLineFromCharIndex(index) - box.GetLineFromCharIndex(0);
        }

        // The first row in view, found from the scrolled distance. Mono's offset can run past the
        // last page's top (to the rows' height plus the column header's); its grid then shows the
        // last page.
        private static int TopRow(DataGridView grid)
        {
            int lastPage = Math.Max(0, grid.Rows.Count - grid.DisplayedRowCount(false));
            int offset = grid.VerticalScrollingOffset;
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                if (!grid.Rows[i].Visible)
                {
                    continue;
                }
                if (offset < grid.Rows[i].Height)
                {
                    return Math.Min(i, lastPage);
                }
                offset -= grid.Rows[i].Height;
            }
            return lastPage;
        }

        // The nodes a user can scroll to, top to bottom: those whose parents are all expanded.
        private static List<TreeNode> ShownNodes(TreeNodeCollection nodes, List<TreeNode> shown)
        {
            foreach (TreeNode node in nodes)
            {
                shown.Add(node);
                if (node.IsExpanded)
                {
                    ShownNodes(node.Nodes, shown);
                }
            }
            return shown;
        }

        public void Dispose()
        {
            foreach (KeyValuePair<object, KeyValuePair<EventInfo, Delegate>> entry in handlers)
            {
                entry.Value.Key.RemoveEventHandler(entry.Key, entry.Value.Value);
            }
            handlers.Clear();
            target = null;
        }
    }
}
