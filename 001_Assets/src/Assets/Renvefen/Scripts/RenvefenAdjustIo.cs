/*
 * Reports an event by token to Adjust, silently ignoring a null or empty token.
 */
using com.adjust.sdk;

public static class RenvefenAdjustIo
{
	// ------------------------------------------------------------------------------
	public static void LogEvent(string _token)
	{
		if (string.IsNullOrEmpty(_token))
		{
			return;
		}

		Adjust.trackEvent(new AdjustEvent(_token));
	}
}
