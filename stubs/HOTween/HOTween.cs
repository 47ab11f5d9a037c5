// Replaces the HOTween tween library: src/ imports the namespace Holoville.HOTween.Plugins (and so its parent Holoville.HOTween) but uses none of its types.
// A namespace reaches another assembly only through a public type in it, hence this unused placeholder.
namespace Holoville.HOTween.Plugins
{
	public static class NamespacePlaceholder
	{
	}
}
