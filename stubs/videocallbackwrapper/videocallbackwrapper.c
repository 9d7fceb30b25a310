/* Stand-in for the native video callback plugin (videocallbackwrapper) that Bootstrap starts through
   [DllImport]. There is no video player to hook: StartVideoWrapperPlugin only prints a line. Game.csproj
   builds it into libvideocallbackwrapper.so beside the game's dll. */
#include <stdio.h>

void StartVideoWrapperPlugin(void)
{
	printf("[videocallbackwrapper] StartVideoWrapperPlugin: no video callbacks in the stand-in\n");
	fflush(stdout);
}
