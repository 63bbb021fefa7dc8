/*
 * Settings handed to CrossPromo.Init and on to its UI: what to request from the promo server, how
 * the promotion behaves, and the texts, fonts, links and callbacks it uses.
 */
using UnityEngine;

namespace CrossPromo {
	public class Options {
		// request
		public string id;
		public PlatformID platform;
		public string language;
		public float refreshInterval;
		/// <summary>
		/// CrossPromo.Init uses only its directory, putting banners in a crosspromo folder there.
		/// </summary>
		public string pathSaveFile;

		// behaviour
		public bool parentalMode;
		public bool fadeMode;
		public bool setCanvasOrder = true;
		public int canvasOrderFull = 2;
		public int canvasOrderStandard = 0;

		// texts and fonts
		public string textStartButton;
		public string textTitleBanner;
		public string textParentPopup;
		public string textParentButton;
		public Font fontStartButton;
		public Font fontStartButtonCounter;
		public Font fontTitleBanner;
		public Font fontParentPopup;
		public Font fontParentButton;
		public Font fontParentCounter;

		// links
		public string urlFacebookApp;
		public string urlFacebookBrowser;

		// callbacks
		public RequestFocusDelegate requestFocusCallback;
		public StandardDelegate releaseFocusCallback;
		public StandardDelegate onButtonClickCallback;
	}
}
