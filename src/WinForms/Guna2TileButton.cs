/*
 * Derives from Guna2Button and only adjusts its defaults, overriding Tile solely to attach
 * designer attributes while storage and drawing stay in the base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Represents a tile Button
    /// </summary>
    public class Guna2TileButton : Guna2Button
    {
        /// <summary>
        /// Represents a custom Button with predefined size
        /// </summary>
        public Guna2TileButton() : base()
        {
            // Kept in step with DefaultValue(true), so the designer treats true as the default and
            // does not serialize it.
            Tile = true;
            Size = new Size(180, 180);
        }

        /// <summary>
        /// Boolean value indicating whether tiles will be applied
        /// </summary>
        [Description("If true, tiles will be applied.")]
        [DefaultValue(true)]
        [Browsable(false)]
        public override bool Tile
        {
            // Both accessors pass straight through to the base property.
            get => base.Tile;
            set => base.Tile = value; }
    }
}
