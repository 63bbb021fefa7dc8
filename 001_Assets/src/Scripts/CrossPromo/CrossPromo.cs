/*
 * Static entry point of the cross promotion. Init keeps the options, finds the CrossPromoUI in the
 * scene and configures it. It then hands the UI each banner returned by CrossPromoServer, whose
 * files live in a crosspromo folder next to the save file. The other calls forward to that UI and
 * do nothing, or return an empty string, when Init found no UI, so Init must run before them.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace CrossPromo {
	public enum State {
		start,
		full,
		offline
	}

	public delegate void StandardDelegate();
	public delegate void RequestFocusDelegate(StandardDelegate _onLocked);

	//-------------------------------------------------
	public static class CrossPromo {
		public static bool initialized { get; private set; }
		public static bool parentalMode { get; private set; }

		private static Options options;
		private static CrossPromoUI ui;

		//---------------------------------------------------
		public static void Init(Options _options) {
			options = _options;
			parentalMode = _options.parentalMode;
			// Reset on every Init, so it stays false when no UI is found.
			initialized = false;

			ui = Object.FindObjectOfType<CrossPromoUI>();
			if(ui == null) {
				Debug.LogError("CrossPromo: no CrossPromoUI in the scene");
				return;
			}
			ui.Init(_options);

			// banners of the promo server, stored beside the save file
			string folder = Path.Combine(Path.GetDirectoryName(_options.pathSaveFile), "crosspromo");
			// Each banner's index in this list goes to AddBanner as its last argument.
			List<CrossPromoServer.Banner> list = CrossPromoServer.RequestBanners(_options.id, _options.platform.ToString(), _options.language, folder);
			// initialized: there are banners to show
			initialized = list.Count > 0;
			for(int i = 0; i < list.Count; i++)
				ui.AddBanner(list[i].name, list[i].link, list[i].path, i);
		}

		//---------------------------------------------------
		public static void SetState(State _state) {
			if(ui != null)
				ui.SetState(_state);
		}

		//---------------------------------------------------
		public static void OnFacebook() {
			// the facebook app only exists on the device
			Application.OpenURL(Application.isEditor ? options.urlFacebookBrowser : options.urlFacebookApp);
		}

		//---------------------------------------------------
		public static string LoadSingleBanner(ref Texture2D _texture, ref string _link) {
			if(ui == null)
				return string.Empty;

			return ui.LoadSingleBanner(ref _texture, ref _link);
		}
	}
}
