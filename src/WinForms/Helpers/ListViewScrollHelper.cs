/*
 * Wraps one core helper, built by either constructor from a list view and bar, and forwards
 * refresh and dispose calls to it.
 */
using System;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Helpers
{
	public class ListViewScrollHelper : IDisposable
	{
		/// <summary>
		/// Both constructors store the same core type, so later calls behave alike whichever bar
		/// kind was given.
		/// </summary>
		private ScrollBarBindingBase scrollHelper;

		public ListViewScrollHelper(ListView a, VScrollBar b, bool c = true)
		{
			scrollHelper = new ListViewScrollHelperCore(a, b, c);
		}

		public ListViewScrollHelper(ListView a, Guna2VScrollBar b, bool c = true)
		{
			scrollHelper = new ListViewScrollHelperCore(a, b, c);
		}

		public void Dispose()
		{
			// The null check guards a missing core.
			if (scrollHelper != null)
            {
				scrollHelper.Dispose();
            }
		}

		public void UpdateScrollBar()
		{
            if (scrollHelper != null)
            {
                scrollHelper.UpdateScrollBar();
            }
		}
	}
}
