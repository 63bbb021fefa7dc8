/*
 * Runs the stroke or brush minigame on one animal. Setup points the animal, camera and particle
 * effect at the box's stroke spot, and drag events then add up normalized finger travel while the
 * finger is over the animal. That travel fills the progress bar and plays a hearts sound at 0.3.
 * At maxStroke it either uses the item or applies nonItemStrokeProperties, then stops the game.
 * Each frame Update feeds a 20-slot ring of recent deltas, and their average sets the animal's
 * animation speed. Stroking only counts once OnGetFocus has run. OnDestroy restores the zoom
 * behaviours, focus, animation speed, camera and the animal's pose target.
 */
using UnityEngine;

public class StrokeMinigame : MonoBehaviour, IFocusHandler {
	public ParticleSystem strokeEffect;
	public UIElement brushImage;

	public UIProgressBar progressBar;
	public GameObject progressBarBgBrush;
	public GameObject progressBarBgStroke;

	public Properties nonItemStrokeProperties;

	private Animal animal;
	private Item item;
	private bool strokeWithItem = false;
	private bool hasFocus = false;

	private bool gameActive = false;
	/// <summary>
	/// Ring buffer of the last 20 per-move deltas; lastFingerIndex is the next slot to overwrite.
	/// </summary>
	private float[] fingerDeltas = new float[20];
	private int lastFingerIndex = 0;
	private bool fingerMoved = false;

	private float sensitivity = 20.0f;
	private float minAnimSpeed = 0.3f;

	private float strokeDistance = 0;
	/// <summary>
	/// Total normalized drag distance needed to finish; the progress bar fill is strokeDistance /
	/// maxStroke, so a distance of 1.0 gives 0.25.
	/// </summary>
	private float maxStroke = 4f;

	private bool heartsSoundPlayed = false;

	//---------------------------------------------------
	
	public void Setup(Animal _animal, Item _item) {
		// Setup expects a non-null animal that has a box; a null item selects the plain stroke
		// variant, which requests focus at once instead of waiting for the first drag.
		this.animal = _animal;
		this.item = _item;
		
		SkipAni();
		
		AnimalBox box = animal.GetBox();
		AnimalTarget target = box.GetTargetByType(AnimalTargetType.StrokeBrush);

		animal.GetFollower().target = target;

		// Reparenting makes the effect move with the animal; since it is no longer under this
		// object, OnDestroy destroys it explicitly.
		strokeEffect.transform.parent = animal.transform;

		strokeWithItem = (_item != null);
		if (!strokeWithItem){
			print("stroking game without item");
			FocusManager.RequestFocus(this,FocusPriority.actGlobal);
		}

		CameraTarget camTarget = GetComponent<CameraTarget>();
		camTarget.targetCamera = box.strokeCamera;

		CameraControl.GetInstance().SetTarget(this.gameObject);

		Utils.SetActiveRecursively(progressBarBgBrush, strokeWithItem);
		Utils.SetActiveRecursively(progressBarBgStroke, !strokeWithItem);

		// Both zoom behaviours stay off for the whole game; OnDestroy turns them back on.
		ClickBehaviorZoomTo.isEnabled = false;
		SwipeBehaviorZoomTo.isEnabled = false;

		animal.SetColliderEnabled(true);
	}

	public void Awake () {
		strokeEffect.gameObject.SetActive (true);
		strokeEffect.enableEmission = false;
		brushImage.gameObject.SetActive(false);
	}

	public void Update() {
		UpdateFingerSpeedTracking();
	}

	#region input

	public void OnEnable() {
		FingerGestures.OnFingerDragBegin += OnDragBegin;
		FingerGestures.OnFingerDragMove += OnDragMove;
		FingerGestures.OnFingerDragEnd += OnDragEnd;
	}

	public void OnDisable() {
		FingerGestures.OnFingerDragBegin -= OnDragBegin;
		FingerGestures.OnFingerDragMove -= OnDragMove;
		FingerGestures.OnFingerDragEnd -= OnDragEnd;
	}

	public void OnDragBegin(int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos) {
		Debug.Log("requesting stroke focus");
		FocusManager.RequestFocus(this, FocusPriority.actGlobal);
	}
	
	/// <summary>
	/// This is the only place that sets gameActive, so drags made before focus arrives show no
	/// brush and add no distance.
	/// </summary>
	public void OnGetFocus() {
		Debug.Log("got stroke focus");
		gameActive = true;
		hasFocus = true;
	}

	public void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta) {
		if(gameActive) {
			brushImage.gameObject.SetActive(strokeWithItem);
			if(strokeWithItem) {
				UpdateBrushImagePosition(_fingerPos);
			}
		}

		//find out if we hit the dog
		//if not, stop the effect
		if(!IsFingerOverDog(_fingerPos)) {
			strokeEffect.enableEmission = false;
			return;
		}
	
		//game only active if dragging on the dog
		if(gameActive) {
			// The hit point of the current ray cast places the particles on the animal's surface.
			RaycastHit hit = ClickRayCast.GetHitInfo();
			
			//move the particle emitter there
			strokeEffect.transform.position = hit.point;
			strokeEffect.enableEmission = true;
			
			//get delta normalized
			_delta.x /= Screen.width;
			// Dividing by the screen size makes distance independent of resolution: 192 px to the
			// right on a 1920 px wide screen adds 0.1, so maxStroke 4 takes about forty such
			// moves.
			_delta.y /= Screen.height;
			float delta = _delta.magnitude;

			AddFingerDelta(delta);
			strokeDistance += delta;
			fingerMoved = true;

			progressBar.fill = strokeDistance / maxStroke;
		}

		//play hearts once enough has been stroked
		if (!heartsSoundPlayed && strokeDistance >= 0.3f){
			heartsSoundPlayed = true;
			SoundPlayer.Instance.Play(ESound.Hearts);
		}

		//stop the game when hitting max distance
		if(strokeDistance >= maxStroke) {
			// Finishing either uses the item and sets the brushed flag, or applies
			// nonItemStrokeProperties and sets the stroked flag; the distance reached is then
			// added to the achievement total.
			if(strokeWithItem) {
				animal.UseItem(item);
				animal.props.gotBrushedToday = true;
			} else {
				animal.props.properties.Apply(nonItemStrokeProperties);
				animal.props.gotStrokedToday = true;
			}

			MinigameManager.StopGame();
			Game.GetSaveData().achievementData.totalStrokeDistance += strokeDistance;
		}
	}

	public void OnDragEnd(int _fingerIndex, Vector2 _fingerPos) {
		//hide everything
		strokeEffect.enableEmission = false;
		brushImage.gameObject.SetActive(false);

		if(hasFocus) {
			FocusManager.ReleaseFocus(this);
			hasFocus = false;
		}
	}

	#endregion

	#region PositionAndRayUtils

	/// <summary>
	/// Converts the finger position back into UI space and centres the brush on it by subtracting
	/// half the texture size; a 64x48 texture is shifted by 32 and 24. Without a texture the
	/// image's corner sits on the finger.
	/// </summary>
	void UpdateBrushImagePosition(Vector2 _fingerPos) {
		GUITexture img = brushImage.GetComponent<GUITexture>();

		//apply scale info to the mouse position
		Rect r = new Rect (_fingerPos.x, _fingerPos.y, 0, 0);
		r = UIScaleManager.ReverseApplyScaleInfo(r);

		int w=0, h=0;
		if (img.texture != null){
			w = img.texture.width;
			h = img.texture.height;
		}
		
		//update img pos to the mouse pos
		brushImage.position = new Vector2()
		{
			x = r.x - (w /2),
			y = r.y - (h /2)
		};
		brushImage.ForceUiUpdate();
	}

	/// <summary>
	/// Counts as over the animal only when the object returned for that pixel is the animal's own
	/// GameObject.
	/// </summary>
	bool IsFingerOverDog(Vector2 _fingerPos) {
		GameObject hitObj = ClickRayCast.GetObjectUnderPoint((int)_fingerPos.x, (int)_fingerPos.y);
		bool isOverDog = hitObj == animal.gameObject;

		return isOverDog;
	}

	#endregion
	
	#region animation rate calculation

	/// <summary>
	/// Plain average of the ring buffer, so a single burst fades out over 20 entries; one move of
	/// 0.2 among nineteen zeros gives 0.01.
	/// </summary>
	float GetFingerSpeed() {
		float deltaSum = 0.0f;
		
		for(int i=0; i<fingerDeltas.Length; i++) {
			deltaSum += fingerDeltas[i];
		}
		
		return deltaSum / fingerDeltas.Length;
	}
	
	void AddFingerDelta(float _delta) {
		fingerDeltas[lastFingerIndex] = _delta;
		
		lastFingerIndex++;
		if(lastFingerIndex >= fingerDeltas.Length) {
			lastFingerIndex = 0;
		}
	}
	
	/// <summary>
	/// Runs every frame. A frame without a drag move pushes a zero, so the average decays after the
	/// finger stops. While active, speed is average × 20 + 0.3 (an average of 0.01 gives 0.5);
	/// otherwise it is 1, which is normal speed.
	/// </summary>
	public void UpdateFingerSpeedTracking() {
		if(!fingerMoved) {
			//add 0 np in this frame so the array keeps being updated
			AddFingerDelta(0.0f);
		}
		fingerMoved = false;
		
		//get new animation rate...
		float multi = 1f;
		if(gameActive) {
			multi = GetFingerSpeed() * sensitivity + minAnimSpeed;
		}

		//...and set it
		if(animal != null) {
			// Sets the speed of every animation state on the animal, overriding any speed set
			// elsewhere.
			foreach(AnimationState state in animal.gameObject.GetComponent<Animation>()) {
				state.speed = multi;
			}
		}
	}

	#endregion

	#region cleanup

	/// <summary>
	/// Clearing gameActive first makes the later UpdateFingerSpeedTracking call reset the animation
	/// speed to 1.
	/// </summary>
	public void OnDestroy() {
		gameActive = false;

		ClickBehaviorZoomTo.isEnabled = true;
		SwipeBehaviorZoomTo.isEnabled = true;

		if(strokeEffect != null) {
			strokeEffect.enableEmission = false;
			Destroy(strokeEffect.gameObject);
			strokeEffect = null;
		}

		if(hasFocus) {
			FocusManager.ReleaseFocus(this);
			hasFocus = false;
		}

		SkipAni();
		UpdateFingerSpeedTracking();
		
		if(animal != null) {
			if(CameraControl.GetInstance() != null) {
				CameraControl.GetInstance().UseTempTargetNow();
				CameraControl.GetInstance().SetTarget(animal.GetBox().gameObject);
			}
		}

		if (animal != null){
			animal.SetToTarget( animal.GetBox().GetTargetByType(AnimalTargetType.Pose) );
		}
	}

	/// <summary>
	/// Clears queued animations and skips the current one; does nothing before Setup has assigned
	/// an animal.
	/// </summary>
	private void SkipAni() {
		if(animal != null) {
			AnimationQueue animQueue = (AnimationQueue) animal.GetComponent(typeof(AnimationQueue));
			animQueue.ClearQueue();
			animQueue.SkipAnimation();
		}
	}

	#endregion
}
