/*
 * A touch button that swaps between idle, pressed, selected and disabled textures and sends
 * ButtonClick to every EventListener on its GameObject. A finger down on the button asks
 * FocusManager for focus, and OnGetFocus switches to Pressed. On finger up, the click fires only
 * if the same finger still holds focus, is still over the button, and has moved no more than
 * maxFingerMovement. The button then returns to Idle and gives up focus. It draws through a
 * GUITexture or, with useOnGUI, an added UITexture. An optional child UITextField is sized to the
 * texture and dimmed when the button is disabled.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UIButton : MonoBehaviour, IFocusHandler
{
	public Texture2D textureIdle;
	public Texture2D texturePressed;
	public Texture2D textureSelected;
	public Texture2D textureDisabled;
    public bool allowMultiTouch;
    public bool useOnGUI = false;
			
	/// <summary>
	/// Only one of uiTexture and gfx is created in Awake, depending on useOnGUI.
	/// </summary>
	private UITexture uiTexture;
	private GUITexture gfx;
	private ButtonState m_state;
	private UITextField uitext;
    private bool hasFocus;
    private bool selected;
	
	private Vector2 fingerDownPos;

    public bool autoScaleText = true;

    private int lastFingerIndex = -1;	
    /// <summary>
    /// This limit is in reference-resolution pixels; IsDistanceInRange converts it to screen
    /// pixels.
    /// </summary>
    private float maxFingerMovement = 12;
	
	public void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
	}
	
	public void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
        ReleaseFocus();
	}
	
	public void Awake()
	{
        // useOnGUI must be set before Awake, because the component made here is the only one the
        // button draws with.
        if(useOnGUI == true)
        {
            uiTexture = gameObject.AddComponent<UITexture>();
        }
        else
        {
		    gfx = gameObject.AddComponent<GUITexture>();
        }
		uitext = GetComponentInChildren<UITextField>();		
		m_state = ButtonState.Idle;

	    // These fallbacks mean the Selected and Disabled looks always have a texture.
	    if(textureSelected == null)
	    {
		    textureSelected = textureIdle;
        }

		if(textureDisabled == null)
		{
			textureDisabled = textureIdle;
		}
	}

	public void Start()
	{
		UpdateTexture();
		UpdateText();
	}
	
	public ButtonState GetState()
	{
		return m_state;
	}
	
    private void UpdateTexture()
    {
        SetState(GetState());
    }

    public void SetState(ButtonState _newState)
    {
        switch(_newState)
        {   
            case ButtonState.Idle:
            {
                // The selected texture replaces the idle one while SetSelected(true) holds, so the
                // selection shows again after a press ends.
                ApplyTexture(selected ? textureSelected : textureIdle);
                SetEnabled(true);
                break;
            }
            case ButtonState.Pressed:
            {
                ApplyTexture(texturePressed);
                SetEnabled(true);
                break;
            }
            case ButtonState.Disabled:
            {
                ApplyTexture(textureDisabled);
                SetEnabled(false);
                break;
            }
            default:
            {
                ApplyTexture(textureIdle);
                SetEnabled(true);
                break;
            }
        }

        // m_state is updated only after the switch, so code inside it still sees the previous
        // state.
        m_state = _newState;
    }

    private void ApplyTexture(Texture2D tex)
    {
        if(useOnGUI == true)
        {
            uiTexture.texture = tex;
        }
        else
        {
            if(gfx == null)
            {
                Debug.LogWarning("ui button guitexture is null");
                return;
            }
            gfx.texture = tex;
        }
    }
	
	public void SetTextures(Texture2D _idle, Texture2D _pressed, Texture2D _selected, Texture2D _disabled)
    {
		textureIdle = _idle;
		texturePressed = _pressed;
		textureSelected = _selected;
		textureDisabled = _disabled;

        UpdateTexture();
        UpdateText();
	}
	
	private bool IsDistanceInRange(Vector2 _fingerPos)
    {
		Vector2 delta = fingerDownPos - _fingerPos;
        // Example: with maxFingerMovement 12, a target width of 1024 and a 2048-pixel-wide screen,
        // the limit is 24 pixels.
        float maxDistance = maxFingerMovement * Screen.width / UIScaleManager.GetTargetScreenSize().x;

        // Comparing squared lengths gives the same answer without a square root.
        return delta.sqrMagnitude <= maxDistance * maxDistance;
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

        if(HitTest(_fingerPos) == true)
		{
			UIElement element = gameObject.GetComponent<UIElement>();
			// The pressed look waits for OnGetFocus, so a touch that is not granted focus never
			// shows as pressed.
			FocusManager.RequestFocus(this, FocusPriority.UIObject, element.zIndex);
			
            lastFingerIndex = _fingerIndex;
            // OnFingerUp uses these to check that it is the same finger and how far it drifted.
            fingerDownPos = _fingerPos;
        }
	}

    private bool HitTest(Vector2 _pos)
    {
        if(useOnGUI == true)
        {
            // This flips y from screen space, measured from the bottom, to a value measured from
            // the top before testing against the UITexture rect.
            _pos.y = Screen.height - _pos.y;
            bool ret = uiTexture.GetRect().Contains(_pos);
            return ret;
        }
        else
        {
            return gfx.HitTest(_pos);
        }
    }

	public void OnGetFocus()
    {
		SetState(ButtonState.Pressed);
		hasFocus = true;
	}

	private void OnFingerUp(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown)
    {
		if(allowMultiTouch == false && _fingerIndex != 0)
        {
            return;
        }

        if(m_state == ButtonState.Disabled)
        {
			Debug.LogWarning("button was disabled between mousedown and mouseup");
            // If the button was disabled mid-press, the finger is forgotten and focus is dropped
            // without a click.
            lastFingerIndex = -1;
			ReleaseFocus();
			return;
		}
		
		// All four conditions must hold, so dragging off the button and back within range still
		// clicks.
		if(hasFocus == true && lastFingerIndex == _fingerIndex && HitTest(_fingerPos) == true && IsDistanceInRange(_fingerPos) == true)
		{
			DispatchEvent(CustomEvent.ButtonClick);
            lastFingerIndex = -1;
		}

        // Only Pressed returns to Idle, and any other state is left as it is.
        if(GetState() == ButtonState.Pressed)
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
	
	private void DispatchEvent(CustomEvent _eventType)
	{
        // The sound plays before the listeners are checked, so a click with no listeners still
        // makes a sound.
        SoundPlayer.Instance.Play(ESound.ButtonClick);

        EventListener[] el = GetComponents<EventListener>();

        if((el == null) || (el.Length == 0))
        {
            MonoBehaviour.print("button has no listeners... click will do nothing");
            return;
        }

        for(int i = 0; i < el.Length; i++)
        {
            el[i].HandleEvent(_eventType);
        }
    }

    private void UpdateText()
    {
        if((autoScaleText == false) || (uitext == null))
        {
            return;
        }
		
		if(useOnGUI == true)
        {  
            if((uiTexture == null) || (uiTexture.texture == null))
	        {
	            uitext.SetDimension(0, 0);
	        }
	        else
	        {
	            uitext.SetDimension(uiTexture.texture.width, uiTexture.texture.height);
	        }
        }
        else
        {
            if((gfx == null) || (gfx.texture == null))
            {
                uitext.SetDimension(0, 0);
            }
            else
            {
                uitext.SetDimension(gfx.texture.width, gfx.texture.height);
            }
        }
    }

    private void SetEnabled(bool _enabled)
    {
        // A disabled button shows its text at half alpha.
        float tc = _enabled ? 1.0f : 0.5f;
		if(uitext != null)
        {
			uitext.fontColor.a = tc;
		}
	}

    public void SetSelected(bool _selected)
    {
        selected = _selected;
        UpdateTexture();
        UpdateText();
    }

	public void SetText(string _text)
    {
		if(uitext != null)
        {
			uitext.SetText(_text);
		
			// update
			UpdateText();
		}
        else
        {
			Debug.LogWarning("cannot set button text, textfield does not exist");
		}
	}

    public static void SetButtonListener(GameObject _parent, string _buttonName, GameObject _target, string _callback)
    {
        // This matches by GameObject name and stops at the first match; if no name matches,
        // nothing changes.
        EventListener[] el = _parent.GetComponentsInChildren<EventListener>();
        for(int i = 0; i < el.Length; i++)
        {
            if(el[i].gameObject.name == _buttonName)
            {
                el[i].callback = _callback;
                el[i].target = _target;
                break;
            }
        }
    }
}
