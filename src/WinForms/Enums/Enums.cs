/*
 * The option sets that the controls expose as properties: pointer state, text case, button
 * behaviour, image flip, shape, shadow mode, caption-button kind and look, and the styles of the
 * scroll bar thumb, the track bar and the progress indicator.
 */
namespace Guna.UI2.WinForms.Enums
{
    /// <summary>
    /// Where the pointer is relative to a control: outside, over it, or pressing it.
    /// </summary>
    public enum MouseState
    {
        HOVER,
        DOWN,
        OUT
    }

    /// <summary>
    /// A case change applied to drawn text only; the Text property keeps what was set.
    /// </summary>
    public enum TextTransform
    {
        None,
        UpperCase,
        LowerCase
    }

    /// <summary>
    /// What a click does besides raising Click: nothing more, check this button and uncheck its
    /// siblings, or flip Checked.
    /// </summary>
    public enum ButtonMode
    {
        DefaultButton,
        RadioButton,
        ToogleButton
    }

    public enum FlipOrientation
    {
        Normal,
        Horizontal,
        Vertical
    }

    public enum ShapeType
    {
        Rectangle,
        Ellipse,
        Polygon,
        Line,
        RoundedRectangle
    }

    /// <summary>
    /// Custom follows the owner's outline with rounded corners; Circle is an ellipse.
    /// </summary>
    public enum ShadowMode
    {
        Custom,
        Circle
    }

    public enum ControlBoxType
    {
        MinimizeBox,
        MaximizeBox,
        CloseBox
    }

    /// <summary>
    /// Windows10 draws the caption glyph as lines; Custom draws it from the Marlett font.
    /// </summary>
    public enum ControlBoxStyle
    {
        Windows10,
        Custom
    }

    public enum ThumbStyle
    {
        Default,
        Inset
    }

    public enum TrackBarStyle
    {
        Default,
        Metro
    }

    public enum ProgressIndicatorStyle
    {
        Default,
        Windows
    }
}
