/// <summary>
/// The main scene shown (GameManager.mainScene); MenuControl.MoveScene loads "Title" or "InGame".
/// Its value is also MenuControl's screen slot and BeforeSceneNum: 0 is the logo, 1 the title, 2 the game.
/// </summary>
public enum MainScene
{
	Logo,
	Title,
	InGame,
};
