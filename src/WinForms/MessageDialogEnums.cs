/*
 * The choices a MessageDialog.Show call takes: which set of buttons the dialog offers, which icon
 * (and with it which accent colour) it shows, and which colour scheme it is drawn in.
 */
namespace Guna.UI2.WinForms
{
    /// <summary>
    /// The buttons offered, listed from the left; the first is the default button.
    /// </summary>
    public enum MessageDialogButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        RetryCancel,
        AbortRetryIgnore
    }

    public enum MessageDialogIcon
    {
        None,
        Information,
        Question,
        Error,
        Warning
    }

    /// <summary>
    /// Default fills the window with the accent colour; Light and Dark use a neutral background.
    /// </summary>
    public enum MessageDialogStyle
    {
        Default,
        Light,
        Dark
    }
}
