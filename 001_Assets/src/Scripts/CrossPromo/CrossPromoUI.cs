/*
 * Runs a cross-promo panel with two states: start, where only a start button shows, and full,
 * where a grid of banners shows. AddBanner registers banners from image files on disk. Their
 * textures load when the panel enters full and, unless fadeMode is set, are destroyed when it
 * leaves. OnClick tells the start, exit and Facebook buttons apart from banners; in parentalMode a
 * link goes through CrossPromoPopup's hold-to-confirm instead of opening at once. Init must run
 * before OnClick, which reads options. In fadeMode, Update slides the start button 200 units down
 * as it leaves and back up when start returns.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CrossPromo {
	/// <summary>
	/// Pairs the lookup name, image path and link with the instantiated prefab; loaded records
	/// whether the banner's sprite currently holds a texture read from path.
	/// </summary>
	public class uiBanner {
		public string name;
		public GameObject obj;
		public CrossPromoBanner banner;
		public string path;
		public string link;
		public bool loaded;

		public uiBanner(string _name, string _link, string _path) {
			name = _name;
			link = _link;
			path = _path;
		}
	}

	//-------------------------------------------------
	public class CrossPromoUI : MonoBehaviour {
		const float timeFadeStartButton = 0.5f;
		
		/************************************************************************************/
		public Text textStartButton;
		public Text textTitleBanner;
		public Text textNewCounter;
		public Sprite mask;
		public Sprite shadow;

		public GameObject objStartButton;
		public GameObject objBanners;
		public GameObject objNewCounter;
		public CrossPromoPopup popup;
		public Canvas canvasSetOrder;
		private bool setCanvasOrder;
		private int canvasOrderFull = 2;
		private int canvasOrderStandard;
		public GameObject objBtnFacebook;
		public GameObject objBtnExit;

		public Transform bannerGroup;
		public GameObject bannerPrefab;
		private List<uiBanner> banners = new List<uiBanner>();
		private State state;
		private string selectedLink;
		private float counterStartButton;
		private Vector3 posStartButton;
		private Options options;

		/// <summary>
		/// After the panel enters full, banner clicks are ignored until lockCounter, set to
		/// lockDuration, has counted down to zero.
		/// </summary>
		private float lockDuration = 0.7f;
		private float lockCounter = 0f;

		/************************************************************************************/
		void Update () {
			if(state == State.full && lockCounter > 0f) {
				lockCounter -= Time.deltaTime;
			}
			
			// Escape closes an open popup first; otherwise it behaves like the exit button.
			if(state == State.full && Input.GetKeyDown(KeyCode.Escape)) {
				if(popup.gameObject.activeSelf)
					popup.gameObject.SetActive(false);
				else
					OnClick(objBtnExit);
			}
				
			
			if(options == null || !options.fadeMode) return;
			
			// In this branch counterStartButton runs down from timeFadeStartButton, so the offset
			// grows. At 0.25 of 0.5, the offset is (1-0.5)*200 = 100 units below posStartButton.
			if(state != State.start && objStartButton.activeSelf) {
				counterStartButton -= Time.deltaTime;
				
				if(counterStartButton <= 0f) {
					counterStartButton = 0f;
					objStartButton.SetActive(false);
				}
				else
					objStartButton.transform.position = new Vector3(posStartButton.x, posStartButton.y - ((1f - counterStartButton/timeFadeStartButton) * 200f), posStartButton.z);
				
			} else if(state == State.start && counterStartButton < timeFadeStartButton) {
				counterStartButton += Time.deltaTime;
				
				if(counterStartButton >= timeFadeStartButton)
					counterStartButton = timeFadeStartButton;
				
				objStartButton.transform.position = new Vector3(posStartButton.x, posStartButton.y  - ((1f - counterStartButton/timeFadeStartButton) * 200f), posStartButton.z);
			}
		}

		//---------------------------------------------------
		public void Init(Options _options) {
			options = _options;
			objStartButton.SetActive(false);
			objBanners.SetActive(false);
			bannerPrefab.SetActive(false);
			popup.gameObject.SetActive(false);
			popup.Init(_options);
			textStartButton.font = _options.fontStartButton;
			textStartButton.text = _options.textStartButton;
			textNewCounter.font = _options.fontStartButtonCounter;
			textTitleBanner.font = _options.fontTitleBanner;
			textTitleBanner.text = _options.textTitleBanner;
			setCanvasOrder = _options.setCanvasOrder;
			canvasOrderFull = _options.canvasOrderFull;
			canvasOrderStandard = _options.canvasOrderStandard;

			SetNumNew(0);
			// The resting position is read after setup; every slide offset in Update is measured
			// from it.
			posStartButton = objStartButton.transform.position;
		}

		//--------------------------------------------------
		public bool AddBanner(string _name, string _link, string _path, int _index) {
			// A missing image file means no prefab is created and nothing is added.
			if(!File.Exists(_path)) {
				return false;
			}
			
			uiBanner b = new uiBanner(_name, _link, _path);
			b.obj = Instantiate(bannerPrefab);
			b.banner = b.obj.GetComponent<CrossPromoBanner>();
			b.banner.link = _link;
			b.obj.SetActive(true);
			b.obj.transform.SetParent(bannerGroup, false);
			b.obj.name = _name;
			// The sibling index decides where the banner appears among bannerGroup's children.
			b.obj.transform.SetSiblingIndex(_index);
			banners.Add(b);
			
			// If the panel is already open, the new banner loads at once; LoadBanner skips banners
			// that are already loaded.
			if(state == State.full)
				LoadBanner(true);

			return true;
		}
		
		//--------------------------------------------------
		public void SetIndex(string _name, int _index, string _link) {
			int i;
			// Only the first banner whose name matches is updated; an unknown name changes
			// nothing.
			for(i = 0; i < banners.Count; i++) {
				if(string.Equals(_name, banners[i].name)) {
					banners[i].link = _link;
					banners[i].banner.link = _link;
					banners[i].obj.transform.SetSiblingIndex(_index);
					break;
				}
			}
		}
		
		//--------------------------------------------------
		public void RemoveBanner(string _name) {
			int i;
			for(i = 0; i < banners.Count; i++) {
				if(string.Equals(_name, banners[i].name)) {
					Destroy(banners[i].obj);
					banners.RemoveAt(i);
					break;
				}
			}
		}
		
		//--------------------------------------------------
		public void SetNumNew(int _new)  {
			objNewCounter.SetActive(_new > 0);
			textNewCounter.text = _new.ToString();
		}
		
		//--------------------------------------------------
		public void OnClick(GameObject _obj) {
			if(_obj == objStartButton) {
				if(state == State.start) {
					// With a focus callback, the state changes only when the callback later
					// invokes OnLocked.
					if(options.requestFocusCallback != null)
						options.requestFocusCallback(OnLocked);
					else
						SetState(State.full);
				}
			} else if(_obj == objBtnExit) {
				if(state == State.full && !popup.IsActive()) {
					if(options.releaseFocusCallback != null)
						options.releaseFocusCallback();
					
					SetState(State.start);
				}
			} else if(_obj == objBtnFacebook) {
				if(state == State.full && !popup.IsActive()) {
					selectedLink = string.Empty;
					if(options.parentalMode)
						popup.Show(string.Empty);
					else
						CrossPromo.OnFacebook();
				}
			} else if(state == State.full && !popup.IsActive() && lockCounter <= 0f) {
				var banner = _obj.GetComponent<CrossPromoBanner>();

				if(banner != null) {
					selectedLink = banner.link;

					if(options.parentalMode)
						popup.Show(selectedLink);
					else if(string.IsNullOrEmpty(selectedLink))
						CrossPromo.OnFacebook();
					else
						Application.OpenURL(selectedLink);
				}
			}
			
			// This callback runs on every call, including clicks the branches above ignored.
			if(options.onButtonClickCallback != null)
				options.onButtonClickCallback();
		}
		
		//--------------------------------------------------
		public void SetState(State _state) {
			// Set canvas order if option
			if(setCanvasOrder && canvasSetOrder != null) {
				canvasSetOrder.sortingOrder = _state == State.full ? canvasOrderFull : canvasOrderStandard;
			}
			
			// Unload banner if no fade
			if(state == State.full && _state != State.full) {
				// In fadeMode, textures stay loaded across state changes, so reopening does not
				// read the files again.
				if(!options.fadeMode)
					UnloadBanner();
			}

			// Set state
			state = _state;

			// Set activity
			if(state == State.start)
				objStartButton.SetActive(true);
			else if(!options.fadeMode)
				objStartButton.SetActive(false);

			// In fadeMode the start button stays active after leaving start, so Update can slide
			// it out and deactivate it itself.
			objBanners.SetActive(state == State.full);
			
			// Load banners if full
			if(state == State.full) {
				LoadBanner(true);
				
				// Every entry into full restarts the click lock.
				lockCounter = lockDuration;
			}
		}
		
		//--------------------------------------------------
		public void OnLocked() {
			SetState(State.full);
		}
		
		//--------------------------------------------------
		public void LoadBanner(bool _all) {
			if(_all) {
				int i;
				for(i = 0; i < banners.Count; i++) {
					if(banners[i].loaded) continue;
					
					Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
					// A banner whose file fails to load stays unloaded, so the next LoadBanner
					// call retries it.
					if(!LoadTexture(ref texture, banners[i].path)) continue;
					banners[i].banner.imgBanner.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
					banners[i].loaded = true;
				}
			}
		}
		
		//--------------------------------------------------
		public void UnloadBanner() {
			int i;
			for(i = 0; i < banners.Count; i++) {
				Destroy(banners[i].banner.imgBanner.sprite);
				banners[i].banner.imgBanner.sprite = null;
				banners[i].loaded = false;
				Resources.UnloadUnusedAssets();
			}
		}

		//--------------------------------------------------
		public string LoadSingleBanner(ref Texture2D _texture, ref string _link) {
			// With no banners, both ref arguments are left untouched and the empty name is
			// returned.
			if(banners.Count < 1) {
				return string.Empty;
			}

			// Random banner
			int i = Random.Range(0, banners.Count);
			_link = banners[i].link;

			// Load Texture
			LoadTexture(ref _texture, banners[i].path);

			// Return banner name
			return banners[i].name;
		}

		//---------------------------------------------------
		private bool LoadTexture(ref Texture2D _texture, string _path) {
			byte[] fileData;
			// Any read error, such as a missing or locked file, is reported as false instead of
			// thrown.
			try {
				fileData = File.ReadAllBytes(_path);
			} catch (System.Exception) {
				return false;
			}
			if(fileData == null || fileData.Length < 0)
				return false;
			
			// The 2x2 size is only a starting point; LoadImage resizes the texture to the decoded
			// image.
			_texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			return _texture.LoadImage(fileData);
		}

		//---------------------------------------------------
		public bool LoadSprite(ref Sprite _sprite, string _path) {
			Texture2D texture = null;
			bool loaded = LoadTexture(ref texture, _path);
			
			if(!loaded)
				return false;
			
			// The sprite covers the whole texture, with a centred pivot and 100 pixels per unit.
			_sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
			
			return true;
		}
		
		public static void Lock(bool _lock) {
		}
	}
}
