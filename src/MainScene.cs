/// <summary>
/// The main scene shown (GameManager.mainScene); MenuControl.MoveScene loads "Title" or "InGame".
/// </summary>
public enum MainScene
{
	Title,
	InGame,
};
