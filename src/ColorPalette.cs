/// <summary>
/// Holds a fixed set of named interface colours as shared static fields, all assigned once in the
/// static constructor before any of them is first read. Each hue comes in a base, a Light and a
/// Dark shade, and callers read the fields directly.
/// </summary>
internal class ColorPalette
{
	internal static System.Drawing.Color RedLight;

	internal static System.Drawing.Color RedDark;

	internal static System.Drawing.Color Red;

	internal static System.Drawing.Color OrangeLight;

	internal static System.Drawing.Color OrangeDark;

	internal static System.Drawing.Color Orange;

	internal static System.Drawing.Color YellowLight;

	internal static System.Drawing.Color YellowDark;

	internal static System.Drawing.Color Yellow;

	internal static System.Drawing.Color GreenLight;

	internal static System.Drawing.Color Green;

	internal static System.Drawing.Color GreenDark;

	internal static System.Drawing.Color TealLight;

	internal static System.Drawing.Color Teal;

	internal static System.Drawing.Color TealDark;

	internal static System.Drawing.Color CyanLight;

	internal static System.Drawing.Color Cyan;

	internal static System.Drawing.Color CyanDark;

	internal static System.Drawing.Color BlueLight;

	internal static System.Drawing.Color Blue;

	internal static System.Drawing.Color BlueDark;

	internal static System.Drawing.Color PurpleLight;

	internal static System.Drawing.Color Purple;

	internal static System.Drawing.Color PurpleDark;

	internal static System.Drawing.Color PinkLight;

	internal static System.Drawing.Color Pink;

	internal static System.Drawing.Color PinkDark;

	internal static System.Drawing.Color GrayLight;

	internal static System.Drawing.Color Gray;

	internal static System.Drawing.Color GrayDark;

	internal static System.Drawing.Color SilverLight;

	internal static System.Drawing.Color Silver;

	internal static System.Drawing.Color SilverDark;

	/// <summary>
	/// Runs once, before the first access to any field; every colour is built with FromArgb from
	/// red, green and blue only, so its alpha is always 255.
	/// </summary>
	static ColorPalette()
	{
		// Light shades match moving each base channel about a fifth of the way toward 255: Red
		// (238, 77, 77) gives 238 + 0.2 × 17 ≈ 241 and 77 + 0.2 × 178 ≈ 113.
		RedLight = System.Drawing.Color.FromArgb(241, 113, 113);
		// Dark shades match keeping nine tenths of each base channel with the fraction dropped:
		// 238 × 0.9 = 214.2 → 214 and 77 × 0.9 = 69.3 → 69.
		RedDark = System.Drawing.Color.FromArgb(214, 69, 69);
		Red = System.Drawing.Color.FromArgb(238, 77, 77);
		OrangeLight = System.Drawing.Color.FromArgb(255, 160, 113);
		OrangeDark = System.Drawing.Color.FromArgb(229, 122, 69);
		Orange = System.Drawing.Color.FromArgb(255, 136, 77);
		YellowLight = System.Drawing.Color.FromArgb(255, 208, 113);
		YellowDark = System.Drawing.Color.FromArgb(229, 176, 69);
		Yellow = System.Drawing.Color.FromArgb(255, 196, 77);
		GreenLight = System.Drawing.Color.FromArgb(162, 212, 113);
		Green = System.Drawing.Color.FromArgb(139, 201, 77);
		GreenDark = System.Drawing.Color.FromArgb(125, 181, 69);
		TealLight = System.Drawing.Color.FromArgb(113, 226, 208);
		Teal = System.Drawing.Color.FromArgb(77, 219, 196);
		TealDark = System.Drawing.Color.FromArgb(69, 197, 176);
		CyanLight = System.Drawing.Color.FromArgb(113, 208, 255);
		Cyan = System.Drawing.Color.FromArgb(77, 196, 255);
		CyanDark = System.Drawing.Color.FromArgb(69, 176, 229);
		// A channel already at 255 stays 255 in the Light shade, while the Dark shade takes 255 ×
		// 0.9 = 229.5 down to 229.
		BlueLight = System.Drawing.Color.FromArgb(126, 169, 255);
		Blue = System.Drawing.Color.FromArgb(94, 148, 255);
		BlueDark = System.Drawing.Color.FromArgb(84, 133, 229);
		PurpleLight = System.Drawing.Color.FromArgb(179, 141, 255);
		Purple = System.Drawing.Color.FromArgb(160, 113, 255);
		PurpleDark = System.Drawing.Color.FromArgb(144, 101, 229);
		PinkLight = System.Drawing.Color.FromArgb(255, 113, 183);
		Pink = System.Drawing.Color.FromArgb(255, 77, 165);
		PinkDark = System.Drawing.Color.FromArgb(229, 69, 148);
		// Gray and Silver carry a little more blue than red, which gives a cool neutral tone.
		GrayLight = System.Drawing.Color.FromArgb(162, 173, 184);
		Gray = System.Drawing.Color.FromArgb(139, 152, 166);
		GrayDark = System.Drawing.Color.FromArgb(125, 137, 149);
		SilverLight = System.Drawing.Color.FromArgb(227, 230, 233);
		Silver = System.Drawing.Color.FromArgb(213, 218, 223);
		SilverDark = System.Drawing.Color.FromArgb(193, 200, 207);
	}
}
