/*
 * Checks Guna2 scroll bars alone and bound to scrollable controls in a 300 by 200 form. Make
 * builds each kind of target with 60 lines or tall content, the bar is bound through
 * BindingContainer, RichTextBoxScrollBarBinding or ListViewScrollHelper, and Drag and Send call
 * the protected input handlers. Position reads the scroll position from the target itself for
 * comparison with the bar's Value, and AddContent grows the target so the bar's range can be seen
 * to follow.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Xunit;

public class ScrollBarTests
{
	// Calls a protected On* handler, as the window system would on a user's action.
	static void Send(Control c, string handler, EventArgs e) =>
		c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

	static void Drag(Control bar, Point from, Point to)
	{
		Send(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
		Send(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
		Send(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
	}

	/// <summary>
	/// Lines(60, 60) gives line60 to line119, continuing the first batch.
	/// </summary>
	static string[] Lines(int from, int n) => Enumerable.Range(from, n).Select(i => "line" + i).ToArray();

	// Shows a form holding the controls, as a user's form is shown with its controls in it.
	static void RunInForm(Action<Form> body, params Control[] controls)
	{
		using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(300, 200) })
		{
			form.Controls.AddRange(controls);
			form.Show();
			TestSupport.Pump(100);
			body(form);
		}
	}

	static Control Make(string kind)
	{
		switch (kind)
		{
			case "Panel":
				var panel = new Panel { AutoScroll = true };
				// A 1000 px child inside a 120 px tall view gives the panel something to scroll.
				panel.Controls.Add(new Panel { Bounds = new Rectangle(0, 0, 50, 1000) });
				return panel;
			case "ListBox":
				var list = new ListBox();
				list.Items.AddRange(Lines(0, 60));
				return list;
			case "DataGridView":
				var grid = new DataGridView();
				grid.Columns.Add("a", "a");
				foreach (var line in Lines(0, 60)) grid.Rows.Add(line);
				return grid;
			case "TreeView":
				var tree = new TreeView();
				foreach (var line in Lines(0, 60)) tree.Nodes.Add(line);
				return tree;
			case "ListView":
			// Both kinds get the same ListView; they differ only in how the bar is bound to it.
			case "ListViewScrollHelper":
				var view = new ListView { View = View.Details };
				view.Columns.Add("a", 100);
				foreach (var line in Lines(0, 60)) view.Items.Add(line);
				return view;
			case "TextBox":
			case "RichTextBox":
				var box = kind == "TextBox" ? new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical } : (TextBoxBase)new RichTextBox();
				box.Text = string.Join("\n", Lines(0, 60));
				return box;
			default:
				var textBox = new Guna2TextBox();
				textBox.InnerTextBox.Multiline = true;
				textBox.Text = string.Join("\n", Lines(0, 60));
				return textBox;
		}
	}

	static void AddContent(Control target)
	{
		switch (target)
		{
			case Panel p: p.Controls[0].Height = 3000; break;
			case ListBox l: l.Items.AddRange(Lines(60, 60)); break;
			case DataGridView g: foreach (var line in Lines(60, 60)) g.Rows.Add(line); break;
			case TreeView t: foreach (var line in Lines(60, 60)) t.Nodes.Add(line); break;
			case ListView v: foreach (var line in Lines(60, 60)) v.Items.Add(line); break;
			case TextBoxBase b: b.AppendText("\n" + string.Join("\n", Lines(60, 60))); break;
			// A Guna2TextBox is grown by recursing into its inner box.
			case Guna2TextBox gt: AddContent(gt.InnerTextBox); break;
		}
	}

	// Where the target is scrolled to, read straight from the target.
	static int Position(Control target)
	{
		switch (target)
		{
			case Panel p: return -p.AutoScrollPosition.Y;
			case ListBox l: return l.TopIndex;
			// The row hit one pixel below the header is the first row on view.
			case DataGridView g: return g.HitTest(5, g.ColumnHeadersHeight + 1).RowIndex;
			case TreeView t: return t.TopNode.Index;
			case ListView v: return v.TopItem.Index;
			case TextBoxBase b:
				// Mono's TextBox moves line 0 down as it scrolls, its RichTextBox up: the distance counts.
				int h = b.GetPositionFromCharIndex(b.GetFirstCharIndexFromLine(1)).Y - b.GetPositionFromCharIndex(0).Y;
				return Math.Abs(b.GetPositionFromCharIndex(0).Y - 1) / h;
			default: return Position(((Guna2TextBox)target).InnerTextBox);
		}
	}

	[Theory]
	[InlineData("Panel")]
	[InlineData("ListBox")]
	[InlineData("DataGridView")]
	[InlineData("TreeView")]
	[InlineData("ListView")]
	[InlineData("TextBox")]
	[InlineData("Guna2TextBox")]
	[InlineData("RichTextBox")]
	[InlineData("ListViewScrollHelper")]
	public void BoundBarAndTargetScrollTogether(string kind)
	{
		var target = Make(kind);
		target.Bounds = new Rectangle(0, 0, 150, 120);
		var bar = new Guna2VScrollBar { Bounds = new Rectangle(160, 0, 18, 120) };
		RunInForm(form =>
		{
			IDisposable binding = null;
			ListViewScrollHelper helper = null;
			if (kind == "RichTextBox")
				binding = new RichTextBoxScrollBarBinding((RichTextBox)target, bar);
			else if (kind == "ListViewScrollHelper")
				binding = helper = new ListViewScrollHelper((ListView)target, bar);
			else
				bar.BindingContainer = target;
			TestSupport.Pump(100);
			// The range must exceed a page, or there is nothing to scroll.
			Assert.True(bar.Maximum > bar.LargeChange, $"range {bar.Maximum} page {bar.LargeChange}");
			Assert.Equal(0, bar.Value);

			// Grabs near the top and moves 40 px down; target and bar must then agree in the
			// target's own units, pixels, rows or lines.
			Drag(bar, new Point(9, 3), new Point(9, 43));
			TestSupport.Pump(100);
			Assert.True(bar.Value > 0);
			Assert.Equal(bar.Value, Position(target));

			int dragged = bar.Value;
			// One wheel notch down (-120), sent to the inner box for Guna2TextBox, must move the
			// target further and the bar with it.
			Send(target is Guna2TextBox gt ? gt.InnerTextBox : target, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
			TestSupport.Pump(100);
			Assert.True(bar.Value > dragged, $"{bar.Value} after wheel, {dragged} before");
			Assert.Equal(bar.Value, Position(target));

			int maximum = bar.Maximum;
			AddContent(target);
			TestSupport.Pump(100);
			// For the ListViewScrollHelper case the range is refreshed by calling UpdateScrollBar
			// here.
			helper?.UpdateScrollBar();
			Assert.True(bar.Maximum > maximum);
			binding?.Dispose();
		}, target, bar);
	}

	[Fact]
	public void GridBarReadsTheLastPageAndClicksBackFromIt()
	{
		var grid = Make("DataGridView");
		grid.Bounds = new Rectangle(0, 0, 150, 200);
		var bar = new Guna2VScrollBar { Bounds = new Rectangle(160, 0, 18, 200) };
		RunInForm(form =>
		{
			bar.BindingContainer = grid;
			// Mono's grid, wheeled to its end, reports an offset past all of its rows.
			for (int i = 0; i < 30; i++)
				Send(grid, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
			TestSupport.Pump(200);
			int last = Position(grid);
			Assert.Equal(last, bar.Value);
			// At the end the bar sits at Maximum - LargeChange + 1, its highest value.
			Assert.Equal(bar.Maximum - bar.LargeChange + 1, bar.Value);
			// A press and release at y 5, in the track above the thumb at the bottom, pages back
			// by LargeChange, and the grid follows.
			Send(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 9, 5, 0));
			Send(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 9, 5, 0));
			TestSupport.Pump(200);
			Assert.Equal(last - bar.LargeChange, Position(grid));
			Assert.Equal(Position(grid), bar.Value);
		}, grid, bar);
	}

	[Fact]
	public void BindingRejectsFormsAndOtherControlsAndUnbinds()
	{
		var list = new ListBox { Bounds = new Rectangle(0, 0, 150, 120) };
		list.Items.AddRange(Lines(0, 60));
		var bar = new Guna2VScrollBar { Bounds = new Rectangle(160, 0, 18, 120) };
		RunInForm(form =>
		{
			// A Form and a plain Button are both refused with Exception itself, and
			// BindingContainer stays null.
			using (var stray = new Form())
				Assert.Throws<Exception>(() => bar.BindingContainer = stray);
			Assert.Throws<Exception>(() => bar.BindingContainer = new Button());
			Assert.Null(bar.BindingContainer);

			bar.BindingContainer = list;
			bar.BindingContainer = null;
			// After unbinding, moving the bar leaves the list at its top.
			bar.Value = 5;
			TestSupport.Pump(50);
			Assert.Equal(0, list.TopIndex);

			var rich = new RichTextBox { Bounds = new Rectangle(0, 0, 150, 120), Text = string.Join("\n", Lines(0, 60)) };
			form.Controls.Add(rich);
			var other = new Guna2VScrollBar();
			// This bar is not on the form; with false as the third argument it still gets Maximum
			// 100, yet Value 20 leaves the box at its first character.
			using (new RichTextBoxScrollBarBinding(rich, other, false))
			{
				TestSupport.Pump(50);
				Assert.Equal(100, other.Maximum);
				other.Value = 20;
				TestSupport.Pump(50);
				Assert.Equal(0, rich.GetCharIndexFromPosition(new Point(1, 1)));
			}
		}, list, bar);
	}

	[Fact]
	public void HorizontalBarMovesByDragTrackKeysAndWheelWithinRange()
	{
		var bar = new Guna2HScrollBar { Bounds = new Rectangle(0, 0, 200, 18), Maximum = 100, LargeChange = 10, SmallChange = 1 };
		var scrolls = 0;
		bar.Scroll += (s, e) => { scrolls++; Assert.Equal(ScrollOrientation.HorizontalScroll, e.ScrollOrientation); };
		TestSupport.Show(bar, form =>
		{
			// The thumb is 19 px of 200; dragging it 90 of the 181 free px goes about half way to 91.
			Drag(bar, new Point(5, 9), new Point(95, 9));
			// 90 * 91 / 181 = 45.2, cut to 45; 91 is Maximum 100 - LargeChange 10 + 1.
			Assert.Equal(45, bar.Value);
			// The second drag starts on the thumb's current place, 45 * 181 / 91 + 5 = 94 px, and
			// goes past the end, so Value stops at 91.
			Drag(bar, new Point(bar.Value * 181 / 91 + 5, 9), new Point(400, 9));
			Assert.Equal(91, bar.Value);
			Send(bar, "OnKeyDown", new KeyEventArgs(Keys.Right));
			// Right at 91 stays put; Left takes SmallChange 1; a press at x 5, left of the thumb,
			// pages back 10; a wheel of +240, two notches, takes 2.
			Assert.Equal(91, bar.Value);
			Send(bar, "OnKeyDown", new KeyEventArgs(Keys.Left));
			Assert.Equal(90, bar.Value);
			Send(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 9, 0));
			Assert.Equal(80, bar.Value);
			Send(bar, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 9, 240));
			Assert.Equal(78, bar.Value);
			Assert.True(scrolls >= 7);
			// The press ends before the range shrinks; lowering Maximum to 50 pulls Value 78 down
			// to 50.
			Send(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 9, 0));
			bar.Maximum = 50;
			Assert.Equal(50, bar.Value);
		});
	}

	[Fact]
	public void ThumbStyleAndPressedColoursShowOnScreen()
	{
		var thumb = Color.FromArgb(255, 0, 0);
		var pressed = Color.FromArgb(0, 0, 255);
		var bar = new Guna2VScrollBar { Bounds = new Rectangle(0, 0, 18, 100), ThumbColor = thumb, LargeChange = 50 };
		bar.PressedState.ThumbColor = pressed;
		Assert.Same(bar, bar.PressedState.Parent);
		TestSupport.Show(bar, form =>
		{
			// At Value 0 the thumb is at the top, and with the default style its colour reaches
			// the left edge at (0, 10).
			using (var bmp = TestSupport.Capture(bar))
				Assert.Equal(thumb.ToArgb(), bmp.GetPixel(0, 10).ToArgb());
			bar.ThumbStyle = ThumbStyle.Inset;
			TestSupport.Pump(100);
			using (var bmp = TestSupport.Capture(bar))
			{
				Assert.NotEqual(thumb.ToArgb(), bmp.GetPixel(0, 10).ToArgb());
				// Inset draws the thumb away from the left edge while its middle column keeps the
				// thumb colour.
				Assert.Equal(thumb.ToArgb(), bmp.GetPixel(9, 10).ToArgb());
			}
			Send(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 9, 10, 0));
			TestSupport.Pump(100);
			// Pressing on the thumb switches it to PressedState.ThumbColor, more than 100 pixels
			// of it.
			using (var bmp = TestSupport.Capture(bar))
				Assert.True(TestSupport.Count(bmp, pressed) > 100);
		});
	}
}
