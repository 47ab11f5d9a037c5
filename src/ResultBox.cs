/// <summary>
/// The treasure box a round dropped (InGameScene.BoxState); Default means none.
/// </summary>
public enum ResultBox
{
	Default,
	Normal,
	Rare,
};
