// marks a class that SaveGameManager writes and loads as xml
public interface ISaveGame
{
}
