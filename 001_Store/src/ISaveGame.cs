/// <summary>
/// Marks a save game class that SaveGameManager writes and reads with the XmlSerializer.
/// </summary>
public interface ISaveGame
{
}
