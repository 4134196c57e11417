/*
 * Stand-in for the DDevApi native library of the TORMEREX devices (not the vendor's library).
 * Startup part only; the simulated devices come with the TORMEREX device issue.
 */
#include <string.h>
#include "stubstate.h"

typedef int (*EnumDeviceFunc)(const char *devicePath, void *context);

int TORMEREXInitialize(void) { return 0; }
int TORMEREXTerminate(void) { return 0; }
int TORMEREXRegisterDebugCallback(void *callback, void *context) { return 0; }
int TORMEREXUnregisterDebugCallback(void *callback) { return 0; }
int TORMEREXDestroyHandle(void *handle) { return 0; }

static const char *general_property(int id)
{
    switch (id) {
    case 0x101: return "4.2";
    case 0x102: return "Dec 01 2026";
    case 0x103: return "12:00:00";
    default: return "";
    }
}

int TORMEREXGetPropertyStringLength(void *handle, int id, int *length)
{
    *length = (int)strlen(general_property(id)) + 1;
    return 0;
}

int TORMEREXGetPropertyString(void *handle, int id, char *value, int *length)
{
    strcpy(value, general_property(id));
    *length = (int)strlen(value) + 1;
    return 0;
}

int TORMEREXSetPropertyString(void *handle, int id, const char *value) { return 0; }

int TORMEREXEnumDevices(EnumDeviceFunc callback, void *context) { return 0; }
