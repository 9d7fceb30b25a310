// Stand-in for the Bugsplat crash reporter: src/ only writes `using Bugsplat;` and calls nothing, so this
// placeholder type is here just so the namespace exists. No crash is reported anywhere.
namespace Bugsplat
{
	public static class BugsplatPlaceholder
	{
	}
}
