// GC_Data imports the namespace DW_Util but uses nothing from it; a namespace needs one type to exist.
namespace DW_Util
{
	internal static class NamespacePlaceholder
	{
	}
}
