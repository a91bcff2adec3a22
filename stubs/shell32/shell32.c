/* Stand-in for shell32.dll's SHChangeNotify (Mono maps [DllImport("shell32.dll")] to libshell32.so
   beside the exe): there is no shell to tell, so it only reports the call on stderr. */
#include <stdio.h>

void SHChangeNotify(unsigned int wEventId, unsigned int uFlags, const void *dwItem1, const void *dwItem2)
{
    fprintf(stderr, "SHChangeNotify(0x%08x, %u) called (shell32 stand-in)\n", wEventId, uFlags);
}
