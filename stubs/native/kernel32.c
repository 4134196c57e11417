/*
 * Stand-in for the Windows kernel32 library (not the real one): only LoadLibrary, with which
 * Calrefen.TORMEREX's DDevApiNative preloads the vendor libraries it unpacks. Mono loads the
 * libraries itself, so the stand-in only answers with a module handle.
 */
#include <stddef.h>

void *LoadLibrary(const void *fileName)
{
    return (void *)fileName;
}
