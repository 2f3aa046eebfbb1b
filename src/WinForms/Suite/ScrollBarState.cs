/*
 * Groups a horizontal scroll bar's thumb, fill and border colors into one object that the property
 * grid can expand, and keeps a hidden back-reference to the Guna2HScrollBar through Parent.
 */
using System.ComponentModel;
using System.Drawing;

namespace Guna.UI2.WinForms.Suite
{
    [Description("ScrollBarState")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ScrollBarState : ExpandableObjectConverter
    {
        private Guna2HScrollBar ScrollBar;

        /// <summary>
        /// These attributes hide the back-reference from the property grid and IntelliSense, and
        /// keep the designer from writing it into the form's generated code.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guna2HScrollBar Parent
        {
            get => ScrollBar;
            set
            {
                if (ScrollBar == null)
                    ScrollBar = value;
            }
        }

        /// <summary>
        /// The property grid shows this text beside the expandable entry's name, so returning an
        /// empty string leaves that cell blank.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// The three colors are plain auto-properties that raise no change notification of their
        /// own.
        /// </summary>
        [Browsable(true)]
        [Description("The scroll bar thumb color")]
        [DefaultValue(typeof(Color), "")]
        public Color ThumbColor { get; set; }

        [Browsable(true)]
        [Description("The scroll bar fill color")]
        [DefaultValue(typeof(Color), "")]
        public Color FillColor { get; set; }

        [Browsable(true)]
        [Description("The scroll bar border color")]
        [DefaultValue(typeof(Color), "")]
        public Color BorderColor { get; set; }
    }
}
