/// <summary>
/// Chooses the font FontManager supplies when a UITextField draws.
/// </summary>
public enum FontType
{
	standard,
	bold,
	counter
}
