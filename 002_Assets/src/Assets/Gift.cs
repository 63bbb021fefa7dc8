/*
 * Collectible gifts that appear only during hard-coded holiday windows. Each Gift adds itself to a
 * static list on Start and hides itself. UpdateGifts later enables all gifts during Easter or
 * Christmas and shows a gift as collected if its id is in the save's giftIds. Clicking a gift
 * requests camera focus; when focus arrives, the stars are granted, the id is appended and the
 * game is saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gift : MonoBehaviour, IFocusHandler 
{
	private const int numEasterDays = 3;
	
	private static bool DEBUG_EASTER_NOW = false;
	private static bool DEBUG_XMAS_NOW = false;
	
	private static List<Gift> gifts = new List<Gift>();
	private static CameraMove camMove;

	private static Vector2 christmasRange = new Vector2(24f, 26f);
	
	public int id;
	public int stars = 1;
	public Transform modelNormal;
	public Transform modelCollected;
	
	private ParticleSystem p;
	private Collider coll;
	
	// Use this for initialization
	void Start () 
	{
		if(camMove == null)
		{
			camMove = (CameraMove)FindObjectOfType(typeof(CameraMove));
		}
		
		gifts.Add(this);
		p = GetComponentInChildren<ParticleSystem>();
		coll = GetComponentInChildren<Collider>();
		// Starts hidden; UpdateGifts decides whether gifts are shown.
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
		
		pos.x -= 0.5f;
		pos.y -= 0.5f;

		// Viewport coordinates are centred, so activeness peaks where x+y is 0. Example: at the
		// screen centre, activeness is 1 and a zoom percent of 0 gives a rate of 20; a zoom
		// percent of 1 halves the factor, giving 0.25 times 20, or 5.
		float actiness = 1f-Mathf.Clamp01(Mathf.Abs(pos.x + pos.y));
		 
		float zoomPercent = 1f-camMove.GetZoomPercent()*0.5f;

		p.emissionRate = (Mathf.Pow(actiness, 4)) * zoomPercent *zoomPercent* 20f;
	}
	
	public void OnUserClick()
	{
		FocusManager.RequestFocus(this, FocusPriority.CameraItem);
	}
	
	public void OnGetFocus()
	{
		FocusManager.ReleaseFocus(this);
		Debug.Log("user has found gift with id: " + id);
		SaveData save = Game.GetSaveData();
		save.stars += stars;
		// giftIds is an array, so it is copied to a list, extended and written back.
		List<int> ids = new List<int>(save.giftIds);
		ids.Add(id);
		save.giftIds = ids.ToArray();
		ids = null;
		Game.Save();
		SetGiftCollected(this, true);
		SoundPlayer.Instance.Play(ESound.Star);
		Stars.ShowParticle();
	}
	
	public static void UpdateGifts()
	{
		if(!IsEaster() && !IsChristmas())
		{
			SetGiftsEnabled(false);
			return;
		}
		SetGiftsEnabled(true);
		int[] ids = Game.GetSaveData().giftIds;
		for(int i = 0; i < gifts.Count; i++)
		{
			// Each gift is first reset to uncollected, then marked collected if any saved id
			// matches.
			SetGiftCollected(gifts[i], false);
			for(int j = 0; j < ids.Length; j++)
			{
				if(gifts[i].id == ids[j])
				{
					SetGiftCollected(gifts[i], true);
				}
			}
		}
	}
	
	private static void SetGiftCollected(Gift _gift, bool _collected)
	{
		_gift.modelNormal.gameObject.SetActive(!_collected);
		_gift.modelCollected.gameObject.SetActive(_collected);
		// Deactivating the collider's object removes the click target once the gift is collected.
		_gift.coll.gameObject.SetActive(!_collected);
	}
	
	public static void SetGiftsEnabled(bool _enabled)
	{
		for(int i = 0; i < gifts.Count; i++)
		{
			gifts[i].gameObject.SetActive(_enabled);
		}
	}
	
	private static bool IsEaster()
	{
		System.DateTime d = DEBUG_EASTER_NOW ? new System.DateTime(2014, 4, 19) : System.DateTime.Now;
		
		// add more years/eastertimes here if necessary
		if ( EasterRange(19, 4, 2014, d) ||
             EasterRange(4, 4, 2015, d) ||
             EasterRange(26, 3, 2016, d) ||
             EasterRange(15, 4, 2017, d)
           ) {
			return true;
		}
		return false;
	}
	
	private static bool EasterRange(int _startDay, int _month, int _year, System.DateTime _d)
	{
		// A window covers numEasterDays consecutive days from the start day within one month and
		// year; for example, start day 10 gives days 10, 11 and 12.
		return _d.Day >= _startDay && _d.Day <= _startDay+numEasterDays-1 && 
					_d.Month == _month && _d.Year == _year;
	}

	private static bool IsChristmas()
	{
		System.DateTime d = DEBUG_XMAS_NOW ? new System.DateTime(2014, 12, (int)christmasRange.x) : System.DateTime.Now;
		
		// Matches any year, for days from christmasRange.x to christmasRange.y inclusive in month
		// 12.
		if(d.Month == 12 && d.Day >= christmasRange.x && d.Day <= christmasRange.y)
		{
			return true;
		}
		return false;
	}
}
