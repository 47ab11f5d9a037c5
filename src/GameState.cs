/// <summary>
/// Battle flow of InGameScene.NOWSTATE: a round starts, fights, and ends.
/// </summary>
public enum GameState
{
	Start,
	Battle,
	END,
};
