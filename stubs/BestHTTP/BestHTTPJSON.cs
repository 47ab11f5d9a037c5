// Replaces the JSON part of the BestHTTP library: src/ imports the namespace BestHTTP.JSON but uses none of its types.
// A namespace reaches another assembly only through a public type in it, hence this unused placeholder.
namespace BestHTTP.JSON
{
	public static class NamespacePlaceholder
	{
	}
}
