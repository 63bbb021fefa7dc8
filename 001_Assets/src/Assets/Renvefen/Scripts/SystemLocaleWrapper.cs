/*
 * Returns the device locale as Java's Locale.getDefault().toString() gives it, such as "en_US", or
 * a fixed "de" inside the editor.
 */
using UnityEngine;

public class SystemLocaleWrapper : MonoBehaviour
{
	public static string GetPreferredLocale()
	{
		if (Application.isEditor)
		{
			return "de";
		}

		using (AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale"))
		{
			using (AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault"))
			{
				return obj_Locale.Call<string>("toString");
			}
		}
	}
}
