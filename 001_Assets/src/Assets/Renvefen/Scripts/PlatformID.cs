// platforms the cross promotion serves (global, not System.PlatformID)
public enum PlatformID
{
	apple,
	google,
	amazon,
	windows
}
