/*
 * Stand-in for the swipe reader's vendor-mode native library MPR8200DevAPI (not the vendor's
 * library). Startup part only; the simulated swipe reader comes with the SwipeReaderDevice issue.
 */
#include <stdlib.h>

typedef void (*DebugFunc)(int timestamp, const char *domain, int level, const char *function, const char *text);

typedef struct { DebugFunc callback; } DebugHandler;

void *CSharp_new_DebugHandler(void) { return calloc(1, sizeof(DebugHandler)); }
void CSharp_delete_DebugHandler(void *self) { free(self); }
void CSharp_DebugHandler_director_connect(void *self, DebugFunc cb0) { ((DebugHandler *)self)->callback = cb0; }
void CSharp_SetupDebugHandler(void *handler, int level) { }
