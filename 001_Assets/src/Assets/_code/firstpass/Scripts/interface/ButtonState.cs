/// <summary>
/// Three button states with implicit values: Idle 0, Pressed 1, Disabled 2.
/// </summary>
public enum ButtonState
{
    Idle,
    Pressed,
    Disabled
}
