// Replaces the Prime31 plugins: src/ imports the namespace Prime31 but uses none of its types.
// A namespace reaches another assembly only through a public type in it, hence this unused placeholder.
namespace Prime31
{
	public static class NamespacePlaceholder
	{
	}
}
