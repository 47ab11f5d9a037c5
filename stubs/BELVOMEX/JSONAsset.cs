// Replaces the BELVOMEX JSONAsset library: src/ imports the namespace BELVOMEX.JSONAsset but uses none of its types.
// A namespace reaches another assembly only through a public type in it, hence this unused placeholder.
namespace BELVOMEX.JSONAsset
{
	public static class NamespacePlaceholder
	{
	}
}
