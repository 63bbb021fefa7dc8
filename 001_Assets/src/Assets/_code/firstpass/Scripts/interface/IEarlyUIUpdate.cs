/// <summary>
/// Hook that UIElement.Update calls each frame before it places the GUITexture.
/// </summary>
public interface IEarlyUIUpdate
{
    void EarlyUIUpdate();
}
