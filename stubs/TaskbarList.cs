/*
 * Stand-in for the shell's taskbar list (ITaskbarList3), which exists only on Windows: keeps, for
 * each window handle, the progress value, maximum and state last sent for its taskbar button, so
 * they can be read back. Get returns null for a window that was sent nothing.
 */
using System;
using System.Collections.Generic;

namespace Guna.UI2.WinForms.Helpers
{
    internal static class TaskbarList
    {
        internal sealed class Progress
        {
            internal ulong Value;
            internal ulong Maximum;
            internal WinApi.TbpFlag State;
        }

        private static readonly Dictionary<IntPtr, Progress> windows = new Dictionary<IntPtr, Progress>();

        internal static void SetProgressValue(IntPtr hwnd, ulong completed, ulong total)
        {
            lock (windows)
            {
                Progress progress = For(hwnd);
                progress.Value = completed;
                progress.Maximum = total;
            }
        }

        internal static void SetProgressState(IntPtr hwnd, WinApi.TbpFlag state)
        {
            lock (windows)
            {
                For(hwnd).State = state;
            }
        }

        internal static Progress Get(IntPtr hwnd)
        {
            lock (windows)
            {
                Progress progress;
                return windows.TryGetValue(hwnd, out progress) ? progress : null;
            }
        }

        private static Progress For(IntPtr hwnd)
        {
            Progress progress;
            if (!windows.TryGetValue(hwnd, out progress))
            {
                progress = new Progress();
                windows[hwnd] = progress;
            }
            return progress;
        }
    }
}
