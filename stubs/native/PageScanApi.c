/*
 * Stand-in for the page scanner's native PageScanApi library (not the vendor's library).
 * Startup part only; the simulated page scanner comes with the PageScanDevice issue.
 */
#include <stdlib.h>

typedef void (*DebugFunc)(int timestamp, const char *thread, const char *domain, int level, const char *function, const char *message);

typedef struct { DebugFunc callback; } DebugHandler;

int CSharp_logFatal_get(void) { return 1; }
int CSharp_logError_get(void) { return 2; }
int CSharp_logWarn_get(void) { return 3; }
int CSharp_logInfo_get(void) { return 4; }
void *CSharp_new_DebugHandler(void) { return calloc(1, sizeof(DebugHandler)); }
void CSharp_delete_DebugHandler(void *self) { free(self); }
void CSharp_DebugHandler_director_connect(void *self, DebugFunc cb0) { ((DebugHandler *)self)->callback = cb0; }
void CSharp_SetupDebugHandler(void *handler, int maxLevel) { }
