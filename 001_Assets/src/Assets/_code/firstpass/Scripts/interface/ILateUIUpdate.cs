/// <summary>
/// Hook that UIElement.Update calls each frame after the GUITexture is placed.
/// </summary>
public interface ILateUIUpdate
{
    void LateUIUpdate();
}
