// Replaces the SimpleJSON library: src/ imports the namespace SimpleJSON but uses none of its types.
// A namespace reaches another assembly only through a public type in it, hence this unused placeholder.
namespace SimpleJSON
{
	public static class NamespacePlaceholder
	{
	}
}
