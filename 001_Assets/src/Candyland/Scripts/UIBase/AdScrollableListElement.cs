/*
 * Shows one cross-promotion banner inside a scrollable list. Populate loads the texture and link
 * into static fields shared by all instances. OnGUI draws the texture at the element's position
 * and lays an invisible button over it that opens the link.
 */
using UnityEngine;

public class AdScrollableListElement : ScrollableListElement
{
	private UIElement uiElement;
	/// <summary>
	/// These static fields are filled by reference in Populate, so every banner shares the last
	/// loaded texture and link.
	/// </summary>
	private static Texture2D bannerTexture = null;
	private static string bannerLink = string.Empty;
	private string bannerID;
	private static Vector2 bannerSize = new Vector2(620, 200);
	public int index = 1;

	public override void Populate()
	{
		bannerID = CrossPromo.CrossPromo.LoadSingleBanner(ref bannerTexture, ref bannerLink);

		if (string.IsNullOrEmpty(bannerID) )
		{
			Debug.LogError("no CrossPromo entries. cannot show banner in scrollable list");
			return;
		}
	}

	void OnEnable()
	{
		// OnGUI needs uiElement, so it is looked up again each time the element is enabled.
		uiElement = GetComponent<UIElement>();
	}

	public void OnClicked(EventInfo _info)
	{
		// A click does nothing until a texture has been loaded.
		if (bannerTexture != null)
		{
			Debug.Log("ad banner clicked");
			Application.OpenURL(bannerLink);
			FlurryHandler.LogEvent("AdBannerClicked","App",bannerID);
		}
	}

	public override void SetOffset(Vector2 _offset)
	{
		GetComponent<UIElement>().offset = _offset;
	}

	public static bool CrossPromoTextureAvailable()
	{
		// Requires the cross-promotion system to be initialized, parental mode off and ads not
		// disabled.
		return CrossPromo.CrossPromo.initialized && !CrossPromo.CrossPromo.parentalMode && !SpecialIapHandler.adsDisabled;
	}

	void OnGUI()
	{
		if (bannerTexture == null)
		{
			Debug.Log("adbanner tex not loaded yet...");
			return;
		}
		Vector2 absPos = uiElement.GetAccumulatedPosition();
		// The size is fixed at 620x200 before scaling.
		Rect rect = new Rect(absPos.x,absPos.y,bannerSize.x,bannerSize.y);

		// correct for aspect ratio scaling
		rect = UIScaleManager.ApplyScaleInfo(rect);

		// gui is upside down
		rect.y = Screen.height - rect.y;

		// A higher zIndex gives a lower GUI.depth, which Unity draws on top.
		GUI.depth = 10000-uiElement.zIndex;
		GUI.DrawTextureWithTexCoords(rect, bannerTexture, new Rect(0,0,1,1));

		// This borderless button uses the same rect as the texture, so the whole banner can be
		// clicked.
		if (GUI.Button(rect, string.Empty, GUIStyle.none))
		{
			OnClicked(null);
		}
	}
}
