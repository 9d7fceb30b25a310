// GC_Achievements imports the namespace GAPI_Impl but uses nothing from it; a namespace needs one type to exist.
namespace GAPI_Impl
{
	internal static class NamespacePlaceholder
	{
	}
}
