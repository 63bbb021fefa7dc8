/*
 * Implements a hold-to-confirm gate that opens a link only after the user keeps a button pressed
 * for five seconds. OnDown stores the wall-clock start time and sets down. Update then turns the
 * elapsed seconds into counter each frame. OnUp clears down and resets the countdown. Once counter
 * reaches timerLength, Update opens the link, or calls CrossPromo.OnFacebook when the link is
 * empty, and hides the popup. Show resets the countdown and stores the link, so it must run before
 * each use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CrossPromo {
	public class CrossPromoPopup : MonoBehaviour {
		/************************************************************************************/
		const float timerLength = 5f;
		
		/************************************************************************************/
		public Text textParentPopup;
		public Text textParentButton;
		public Text textCounter;
		/************************************************************************************/
		private string link;
		private float counter;
		private bool down;
		private DateTime timeStart;

		/************************************************************************************/
		void Update () {
			// Elapsed time comes from DateTime.Now rather than Time.deltaTime, so the countdown
			// follows real time even when frames stall.
			if(down)
				SetTime((float)(DateTime.Now - timeStart).TotalSeconds);
				
			// Counter can only reach timerLength through SetTime while down, because Show and OnUp
			// both reset it to 0.
			if(counter >= timerLength) {
				if(string.IsNullOrEmpty(link))
					CrossPromo.OnFacebook();
				else
					Application.OpenURL(link);
				
				gameObject.SetActive(false);
				// Clearing down stops later frames from firing the link again while the object is
				// inactive.
				down = false;
			}
		}
		
		//---------------------------------------------------
		public void Init(Options _options) {
			textParentPopup.font = _options.fontParentPopup;
			textParentPopup.text = _options.textParentPopup;
			textParentButton.font = _options.fontParentButton;
			textParentButton.text = _options.textParentButton;
			textCounter.font = _options.fontParentCounter;
		}
		
		//---------------------------------------------------
		public void Show(string _link) {
			SetTime(0);
			gameObject.SetActive(true);
			link = _link;
			down = false;
		}

		//---------------------------------------------------
		public void OnDown() {
			down = true;
			timeStart = DateTime.Now;
			CrossPromoUI.Lock(true);
		}

		//---------------------------------------------------
		public void OnUp() {
			down = false;
			SetTime(0);
			CrossPromoUI.Lock(false);
		}

		//---------------------------------------------------
		public void SetTime(float _time) {
			// The clamp ceiling sits slightly above timerLength so that the five-second check is
			// reachable. For example, SetTime(2.3) gives counter 2.3 and shows CeilToInt(2.7)=3,
			// while any time of 5 or more shows 0.
			counter = Mathf.Clamp(_time, 0f, timerLength + 0.1f);
			textCounter.text = Mathf.CeilToInt(timerLength - counter).ToString();
		}

		//---------------------------------------------------
		public void Close() {
			gameObject.SetActive(false);
		}

		//---------------------------------------------------
		public bool IsActive() {
			return gameObject.activeSelf;
		}
	}
}
