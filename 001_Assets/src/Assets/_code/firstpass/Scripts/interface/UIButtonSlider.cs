/*
 * A vertical slider whose handle snaps to whole steps from 0 to maxValue along slideDistance. A
 * touch on the handle's GUITexture asks FocusManager for focus, and the grant switches the slider
 * to Pressed with a click sound. While that finger moves, its position is mapped to a step, stored
 * in currentSliderValue and used to move the handle. Finger up returns to Idle and gives up focus.
 * Start places the handle at startValue.
 */
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UIButtonSlider : MonoBehaviour, IFocusHandler
{
    public float slideDistance = 300f;

    public Texture2D textureIdle;
	public Texture2D texturePressed;
	public Texture2D textureDisabled;
    public int maxValue = 4;
    public int startValue = 1;
    public bool allowMultiTouch;

    /// <summary>
    /// The current step, set from startValue in Start and from drags after that.
    /// </summary>
    public int currentSliderValue;

	private GUITexture gfx;
	private UIElement uiElement;
    public UIElement handleUIElement;
	private ButtonState m_state;
    private bool hasFocus;
    private int lastFingerIndex = -1;
	
	public void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
        FingerGestures.OnFingerMove += OnFingerMove;
	}
	
	public void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
        FingerGestures.OnFingerMove -= OnFingerMove;
        ReleaseFocus();
	}
	
	public void Awake()
	{
        // handleUIElement must be assigned before Awake, because the handle's GUITexture is the
        // one that is hit-tested and retextured.
        gfx = handleUIElement.gameObject.GetComponent<GUITexture>();		
        uiElement = gameObject.GetComponent<UIElement>();
		m_state = ButtonState.Idle;

		if(textureDisabled == null)
		{
			textureDisabled = textureIdle;
		}
	}

    public void Start()
    {
        SetState(m_state);
        SetHandleSubdiv(startValue);
    }
	
    public void SetState(ButtonState _newState)
    {
        switch(_newState)
        {   
            case ButtonState.Idle:
            {
                ApplyTexture(textureIdle);
                break;
            }
            case ButtonState.Pressed:
            {
                ApplyTexture(texturePressed);

                // The click sound plays only on entering Pressed, not when Pressed is set again.
                if(m_state != ButtonState.Pressed)
                {
                    SoundPlayer.Instance.Play(ESound.ButtonClick);
                }
                break;
            }
            case ButtonState.Disabled:
            {
                ApplyTexture(textureDisabled);
                break;
            }
            default:
            {
                ApplyTexture(textureIdle);
                break;
            }
        }

        m_state = _newState;
    }

    private void ApplyTexture(Texture2D tex)
    {
        if(gfx == null)
        {
            Debug.LogWarning("ui button texture is null");
            return;
        }

		gfx.texture = tex;
	}

    private void OnFingerDown(int _fingerIndex, Vector2 _fingerPos)
	{
		if(allowMultiTouch == false && _fingerIndex != 0)
        {
            return;
        }

        if(m_state == ButtonState.Disabled)
        {
            return;
        }

        // Only the handle's texture starts a drag, not the track around it.
        if(gfx.HitTest(_fingerPos))
		{
            UIElement element = gameObject.GetComponent<UIElement>();
            FocusManager.RequestFocus(this, FocusPriority.UIObject, element.zIndex);

            // The finger is recorded on the hit, before focus is granted, so moves follow this
            // finger from its first touch.
            lastFingerIndex = _fingerIndex;
        }
	}
	
	public void OnGetFocus()
    {
        SetState(ButtonState.Pressed);
        hasFocus = true;
	}

    private void OnFingerMove(int _fingerIndex, Vector2 _fingerPos)
    {
        // Moves count only for the finger that touched the handle; lastFingerIndex is -1
        // otherwise.
        if((allowMultiTouch == false && _fingerIndex != 0) || lastFingerIndex != _fingerIndex)
        {
            return;
        }

        Rect fr = new Rect(_fingerPos.x, _fingerPos.y, 0, 0);
        // Converts the finger position into the same unscaled units as slideDistance and the
        // accumulated position.
        fr = UIScaleManager.ReverseApplyScaleInfo(fr);

        Vector2 offsets = uiElement.GetAccumulatedPosition();
        // Example: with slideDistance 300 and the finger 150 units past the element's position,
        // relPos is 0.5.
        float relPos = (fr.y - offsets.y) / slideDistance;
        relPos = Mathf.Clamp01(relPos);

        // With maxValue 4 and relPos 0.5 this gives step 2; only relPos 1 reaches maxValue.
        int subdiv = Mathf.FloorToInt(maxValue * relPos);

        SetHandleSubdiv(subdiv);
    }

    private void SetHandleSubdiv(int _subdiv)
    {
        currentSliderValue = _subdiv;
        // Example: step 2 with slideDistance 300 and maxValue 4 puts the handle at y = 150.
        handleUIElement.position = new Vector2(0, _subdiv * slideDistance / maxValue);
    }

    private void OnFingerUp(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown)
    {
		if(allowMultiTouch == false && _fingerIndex != 0)
        {
            return;
        }

		// This is cleared only when the lifted finger is the one that was dragging.
		if(lastFingerIndex == _fingerIndex)
		{
            lastFingerIndex = -1;
		}
		
        if(m_state == ButtonState.Pressed)
        {
            SetState(ButtonState.Idle);
        }

        ReleaseFocus();
	}

    private void ReleaseFocus()
    {
        if(hasFocus == true)
        {
		    FocusManager.ReleaseFocus(this);
        }
        hasFocus = false;
    }
	
	public void OnDestroy()
    {
        ReleaseFocus();
    }
}
