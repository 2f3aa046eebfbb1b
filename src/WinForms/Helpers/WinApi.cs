/*
 * The Windows calls the components make: a rounded-rectangle region from gdi32 for rounding a
 * control's corners, and taskbar-button progress through the shell's ITaskbarList3. Each goes to
 * Windows where it exists and otherwise to its stand-in in stubs/ (RoundRectRegion, TaskbarList).
 */
using System;
using System.Runtime.InteropServices;

namespace Guna.UI2.WinForms.Helpers
{
    /// <summary>
    /// WinApi holds no state beyond the two platform flags and the one lazily created taskbar
    /// object; the flags are read once when the type is initialised, so every call in the process
    /// takes the same branch.
    /// </summary>
    internal static class WinApi
    {
        /// <summary>
        /// The ITaskbarList3 TBPF_* values.
        /// </summary>
        internal enum TbpFlag
        {
            NoProgress = 0,
            Indeterminate = 1,
            Normal = 2,
            Error = 4,
            Paused = 8
        }

        private static readonly bool onWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// ITaskbarList3 came with Windows 7 (6.1); it is created on first use.
        /// </summary>
        private static readonly bool hasTaskbarList = onWindows && Environment.OSVersion.Version >= new Version(6, 1);

        /// <summary>
        /// Created by TaskbarInstance on first use, then reused by every later progress call.
        /// </summary>
        private static ITaskbarList3 taskbarList;

        /// <summary>
        /// On the NT platform the gdi32 import is called directly; anywhere else
        /// RoundRectRegion.Create receives the same six arguments.
        /// </summary>
        internal static IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int ellipseWidth, int ellipseHeight)
        {
            if (onWindows)
            {
                return NativeCreateRoundRectRgn(left, top, right, bottom, ellipseWidth, ellipseHeight);
            }
            return RoundRectRegion.Create(left, top, right, bottom, ellipseWidth, ellipseHeight);
        }

        /// <summary>
        /// The value and maximum are passed as completed and total, widened from int to the ulong
        /// the interface takes.
        /// </summary>
        internal static void SetProgressValue(IntPtr hwnd, int value, int maximum)
        {
            if (hasTaskbarList)
            {
                TaskbarInstance.SetProgressValue(hwnd, (ulong)value, (ulong)maximum);
            }
            else
            {
                TaskbarList.SetProgressValue(hwnd, (ulong)value, (ulong)maximum);
            }
        }

        internal static void SetProgressState(IntPtr hwnd, TbpFlag state)
        {
            if (hasTaskbarList)
            {
                TaskbarInstance.SetProgressState(hwnd, state);
            }
            else
            {
                TaskbarList.SetProgressState(hwnd, state);
            }
        }

        /// <summary>
        /// HrInit runs once, right after creation and before any progress call reaches the object,
        /// as ITaskbarList3 requires.
        /// </summary>
        private static ITaskbarList3 TaskbarInstance
        {
            get
            {
                if (taskbarList == null)
                {
                    // Creating a CTaskbarList makes the runtime create the shell's COM object from
                    // the class GUID; the cast then obtains its ITaskbarList3 interface.
                    taskbarList = (ITaskbarList3)new CTaskbarList();
                    taskbarList.HrInit();
                }
                return taskbarList;
            }
        }

        [DllImport("gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr NativeCreateRoundRectRgn(int left, int top, int right, int bottom, int ellipseWidth, int ellipseHeight);

        /// <summary>
        /// An IUnknown COM interface is called by slot, so the members must follow ITaskbarList,
        /// then ITaskbarList2, then ITaskbarList3's own order; dropping or reordering one would
        /// send the progress calls to the wrong method.
        /// </summary>
        [ComImport]
        [Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITaskbarList3
        {
            void HrInit();
            void AddTab(IntPtr hwnd);
            void DeleteTab(IntPtr hwnd);
            void ActivateTab(IntPtr hwnd);
            void SetActiveAlt(IntPtr hwnd);
            void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fullscreen);
            void SetProgressValue(IntPtr hwnd, ulong completed, ulong total);
            void SetProgressState(IntPtr hwnd, TbpFlag state);
        }

        [ComImport]
        [Guid("56fdf344-fd6d-11d0-958a-006097c9a090")]
        [ClassInterface(ClassInterfaceType.None)]
        private class CTaskbarList
        {
        }
    }
}
