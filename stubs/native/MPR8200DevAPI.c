/*
 * Stand-in for MPR8200DevAPI, the swipe reader's vendor-mode native library behind
 * Calrefen.SwipeReaderDevAPI's ApiIntfPINVOKE (not the vendor's library): the entries that
 * DeviceUpdater's SwipeReaderDevice and MPR8200DevApiLogAdapter reach, and the error codes and
 * texts of the calls it simulates.
 *
 * It simulates one swipe reader, the STUB_DEVICES entry "SWIPE". The reader opens here (VID 6850,
 * PID 48) only while it is in vendor mode: kept item "mode" is "vendor", written by the VCOM
 * stand-in Calrefen.SwipeReaderVcomAPI on VComGotoVendorMode. Reset reboots it back into VCOM mode.
 * Kept items (STUB_STATE/SWIPE/): mode, firmware.bin, bootloader.bin, config.bin,
 * firmware_version ("<FirmwareVersion>.<FirmwareNumber>", default "1.0"), firmware_compile_date,
 * firmware_compile_time. A firmware starting with ":FW-Version_ <a>.<b>" sets firmware_version.
 */
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "stubstate.h"

#define STUB_API_VERSION 1
#define STUB_API_NUMBER 0
#define SWIPE_VID 6850
#define SWIPE_PID 48

enum {
    ERR_SUCCESS,
    ERR_DEVICE_NOT_FOUND,
    ERR_DEVICE_NOT_OPENED,
    ERR_DEVICE_ALREADY_OPENED,
    ERR_GETCONFIG_REQUEST_FAILED,
    ERR_GETCONFIG_TRANSMIT_FAILED,
    ERR_SETCONFIG_FAILED,
    ERR_RESET_FAILED,
    ERR_FWINFO_FAILED,
    ERR_FWUPDATE_FAILED
};

static const char *error_texts[] = {
    "Success",
    "Device not found",
    "Device not opened",
    "Device already opened",
    "Requesting the configuration failed",
    "Transmitting the configuration failed",
    "Setting the configuration failed",
    "Reset failed",
    "Reading the firmware info failed",
    "Firmware update failed"
};

int CSharp_MPR8200ERR_SUCCESS_get(void) { return ERR_SUCCESS; }
int CSharp_MPR8200ERR_DEVICE_NOT_FOUND_get(void) { return ERR_DEVICE_NOT_FOUND; }
int CSharp_MPR8200ERR_DEVICE_NOT_OPENED_get(void) { return ERR_DEVICE_NOT_OPENED; }
int CSharp_MPR8200ERR_DEVICE_ALREADY_OPENED_get(void) { return ERR_DEVICE_ALREADY_OPENED; }
int CSharp_MPR8200ERR_GETCONFIG_REQUEST_FAILED_get(void) { return ERR_GETCONFIG_REQUEST_FAILED; }
int CSharp_MPR8200ERR_GETCONFIG_TRANSMIT_FAILED_get(void) { return ERR_GETCONFIG_TRANSMIT_FAILED; }
int CSharp_MPR8200ERR_SETCONFIG_FAILED_get(void) { return ERR_SETCONFIG_FAILED; }
int CSharp_MPR8200ERR_RESET_FAILED_get(void) { return ERR_RESET_FAILED; }
int CSharp_MPR8200ERR_FWINFO_FAILED_get(void) { return ERR_FWINFO_FAILED; }
int CSharp_MPR8200ERR_FWUPDATE_FAILED_get(void) { return ERR_FWUPDATE_FAILED; }

/* Debug output: delivered to the registered handler up to its level (0 error, 1 warning, 2 info,
 * higher debug). */
typedef void (*DebugFunc)(int timestamp, const char *domain, int level, const char *function, const char *text);

STUB_DEBUG_HANDLER(DebugFunc)

void CSharp_DebugHandler_OnEvent(void *self, int timestamp, const char *domain, int level, const char *function, const char *text)
{
    DebugHandler *handler = self;
    if (handler->callback)
        handler->callback(timestamp, domain, level, function, text);
}

void CSharp_DebugHandler_OnEventSwigExplicitDebugHandler(void *self, int timestamp, const char *domain, int level, const char *function, const char *text)
{
}

static void debug(int level, const char *function, const char *text)
{
    if (debug_handler && level <= debug_level)
        CSharp_DebugHandler_OnEvent(debug_handler, (int)time(NULL), "MPR8200DevAPI", level, function, text);
}

/* Errors: the code of the last call; its text is logged when a call fails. */
static int last_error = ERR_SUCCESS;

int CSharp_GetLastErrorCode(void) { return last_error; }

char *CSharp_GetErrorTextDotNet(int code)
{
    char text[64];
    if (code >= 0 && code < (int)(sizeof error_texts / sizeof *error_texts))
        return strdup(error_texts[code]);
    snprintf(text, sizeof text, "Unknown error code %d", code);
    return strdup(text);
}

static unsigned int succeed(void)
{
    last_error = ERR_SUCCESS;
    return 1;
}

static unsigned int fail_at(int level, const char *function, int code)
{
    last_error = code;
    debug(level, function, error_texts[code]);
    return 0;
}

static unsigned int fail(const char *function, int code)
{
    return fail_at(0, function, code);
}

/* The simulated reader. */
static int device_open;

/* The reader's STUB_DEVICES entry in device; 1 when attached and in vendor mode. */
static int in_vendor_mode(char *device, size_t size)
{
    if (!stub_find_device("SWIPE", device, size))
        return 0;
    char *mode = stub_read_text(device, "mode", "vcom");
    int vendor = strcmp(mode, "vendor") == 0;
    free(mode);
    return vendor;
}

/* 1 when the reader is open and still in vendor mode; otherwise fails with failure. */
static int ready(const char *function, char *device, size_t size, int failure)
{
    if (!device_open)
        return fail(function, ERR_DEVICE_NOT_OPENED);
    if (!in_vendor_mode(device, size))
        return fail(function, failure);
    return 1;
}

unsigned int CSharp_OpenDevice(int vendorId, int productId)
{
    char device[512];
    if (device_open)
        return fail("OpenDevice", ERR_DEVICE_ALREADY_OPENED);
    if (vendorId != SWIPE_VID || productId != SWIPE_PID || !in_vendor_mode(device, sizeof device))
        return fail_at(2, "OpenDevice", ERR_DEVICE_NOT_FOUND); /* a scan's usual answer */
    device_open = 1;
    debug(2, "OpenDevice", "device opened");
    return succeed();
}

unsigned int CSharp_CloseDevice(void)
{
    if (!device_open)
        return fail("CloseDevice", ERR_DEVICE_NOT_OPENED);
    device_open = 0;
    debug(2, "CloseDevice", "device closed");
    return succeed();
}

unsigned int CSharp_IsDeviceOpen(void) { return device_open; }

/* Reboots the reader into VCOM mode; the handle stays until CloseDevice. */
unsigned int CSharp_Reset(void)
{
    char device[512];
    if (!ready("Reset", device, sizeof device, ERR_RESET_FAILED))
        return 0;
    stub_write(device, "mode", "vcom", 4);
    debug(2, "Reset", "device reboots into VCOM mode");
    return succeed();
}

/* API info: this library's own. */
typedef struct {
    char *CompileTime;
    char *CompileDate;
    int APIVersion;
    int APINumber;
} TAPIInfo;

void *CSharp_new_TAPIInfo(void) { return calloc(1, sizeof(TAPIInfo)); }

void CSharp_delete_TAPIInfo(void *self)
{
    TAPIInfo *info = self;
    free(info->CompileTime);
    free(info->CompileDate);
    free(info);
}

char *CSharp_TAPIInfo_CompileTime_get(void *self) { char *s = ((TAPIInfo *)self)->CompileTime; return s ? strdup(s) : NULL; }
char *CSharp_TAPIInfo_CompileDate_get(void *self) { char *s = ((TAPIInfo *)self)->CompileDate; return s ? strdup(s) : NULL; }
int CSharp_TAPIInfo_APIVersion_get(void *self) { return ((TAPIInfo *)self)->APIVersion; }
int CSharp_TAPIInfo_APINumber_get(void *self) { return ((TAPIInfo *)self)->APINumber; }

unsigned int CSharp_GetAPIVersion(void *self)
{
    TAPIInfo *info = self;
    free(info->CompileTime);
    free(info->CompileDate);
    info->CompileTime = strdup(__TIME__);
    info->CompileDate = strdup(__DATE__);
    info->APIVersion = STUB_API_VERSION;
    info->APINumber = STUB_API_NUMBER;
    return succeed();
}

/* Firmware info: the reader's, from its kept items. */
typedef struct {
    char *CompileTime;
    char *CompileDate;
    int FirmwareVersion;
    int FirmwareNumber;
} TFwInfo;

void *CSharp_new_TFwInfo(void) { return calloc(1, sizeof(TFwInfo)); }

void CSharp_delete_TFwInfo(void *self)
{
    TFwInfo *info = self;
    free(info->CompileTime);
    free(info->CompileDate);
    free(info);
}

char *CSharp_TFwInfo_CompileTime_get(void *self) { char *s = ((TFwInfo *)self)->CompileTime; return s ? strdup(s) : NULL; }
char *CSharp_TFwInfo_CompileDate_get(void *self) { char *s = ((TFwInfo *)self)->CompileDate; return s ? strdup(s) : NULL; }
int CSharp_TFwInfo_FirmwareVersion_get(void *self) { return ((TFwInfo *)self)->FirmwareVersion; }
int CSharp_TFwInfo_FirmwareNumber_get(void *self) { return ((TFwInfo *)self)->FirmwareNumber; }

unsigned int CSharp_GetFirmwareVersion(void *self)
{
    TFwInfo *info = self;
    char device[512];
    if (!ready("GetFirmwareVersion", device, sizeof device, ERR_FWINFO_FAILED))
        return 0;
    char *version = stub_read_text(device, "firmware_version", "1.0");
    info->FirmwareVersion = info->FirmwareNumber = 0;
    sscanf(version, "%d.%d", &info->FirmwareVersion, &info->FirmwareNumber);
    free(version);
    free(info->CompileDate);
    free(info->CompileTime);
    info->CompileDate = stub_read_text(device, "firmware_compile_date", "Jan  1 2020");
    info->CompileTime = stub_read_text(device, "firmware_compile_time", "12:00:00");
    return succeed();
}

/* Configuration: RequestConfiguration takes the kept configuration (none kept: empty), and
 * TransmitConfiguration hands it over. */
static unsigned char *requested_config;
static size_t requested_config_size;

unsigned int CSharp_RequestConfiguration(int *nSize)
{
    char device[512];
    *nSize = 0;
    if (!ready("RequestConfiguration", device, sizeof device, ERR_GETCONFIG_REQUEST_FAILED))
        return 0;
    free(requested_config);
    requested_config = stub_read(device, "config.bin", &requested_config_size);
    if (!requested_config) {
        requested_config = calloc(1, 1);
        requested_config_size = 0;
    }
    *nSize = (int)requested_config_size;
    return succeed();
}

unsigned int CSharp_TransmitConfiguration(unsigned char *pData)
{
    char device[512];
    if (!ready("TransmitConfiguration", device, sizeof device, ERR_GETCONFIG_TRANSMIT_FAILED))
        return 0;
    if (!requested_config)
        return fail("TransmitConfiguration", ERR_GETCONFIG_TRANSMIT_FAILED);
    memcpy(pData, requested_config, requested_config_size);
    free(requested_config);
    requested_config = NULL;
    return succeed();
}

unsigned int CSharp_UpdateConfiguration(unsigned char *pFile, int nSize)
{
    char device[512];
    if (!ready("UpdateConfiguration", device, sizeof device, ERR_SETCONFIG_FAILED))
        return 0;
    if (!pFile || nSize <= 0)
        return fail("UpdateConfiguration", ERR_SETCONFIG_FAILED);
    stub_write(device, "config.bin", pFile, nSize);
    debug(2, "UpdateConfiguration", "configuration written");
    return succeed();
}

/* Firmware and bootloader updates, reporting to an UpdateInfoHandler: once per line of the file
 * (nCurrentLine of nLines), then once with finishedIn set. */
typedef int (*UpdateInfoFunc)(int nCurrentLine, int nLines, int finishedIn, int success, void *optional);

typedef struct { UpdateInfoFunc callback; } UpdateInfoHandler;

void *CSharp_new_UpdateInfoHandler(void) { return calloc(1, sizeof(UpdateInfoHandler)); }
void CSharp_delete_UpdateInfoHandler(void *self) { free(self); }
void CSharp_UpdateInfoHandler_director_connect(void *self, UpdateInfoFunc cb0) { ((UpdateInfoHandler *)self)->callback = cb0; }

int CSharp_UpdateInfoHandler_OnEvent(void *self, int nCurrentLine, int nLines, int finishedIn, int success, void *optional)
{
    UpdateInfoHandler *handler = self;
    return handler->callback ? handler->callback(nCurrentLine, nLines, finishedIn, success, optional) : 0;
}

/* The handler's own OnEvent, which a managed override reaches through base.OnEvent. */
int CSharp_UpdateInfoHandler_OnEventSwigExplicitUpdateInfoHandler(void *self, int nCurrentLine, int nLines, int finishedIn, int success, void *optional)
{
    return 0;
}

typedef struct { int unused; } OptionalData;

void *CSharp_new_OptionalData(void) { return calloc(1, sizeof(OptionalData)); }
void CSharp_delete_OptionalData(void *self) { free(self); }

unsigned int CSharp_UpdateFirmwareExDotNet(unsigned char *pFile, int nSize, unsigned int bUpdateBootCode, void *Handler, void *optional)
{
    char device[512], text[128];
    int lines = 0, line = 0, i;
    if (!ready("UpdateFirmwareExDotNet", device, sizeof device, ERR_FWUPDATE_FAILED))
        return 0;
    if (!pFile || nSize <= 0)
        return fail("UpdateFirmwareExDotNet", ERR_FWUPDATE_FAILED);
    for (i = 0; i < nSize; i++)
        if (pFile[i] == '\n' || i == nSize - 1)
            lines++;
    snprintf(text, sizeof text, "%s update: %d bytes, %d lines", bUpdateBootCode ? "bootloader" : "firmware", nSize, lines);
    debug(2, "UpdateFirmwareExDotNet", text);
    for (i = 0; i < nSize; i++)
        if (pFile[i] == '\n' || i == nSize - 1) {
            line++;
            snprintf(text, sizeof text, "line %d of %d written", line, lines);
            debug(3, "UpdateFirmwareExDotNet", text);
            if (Handler)
                CSharp_UpdateInfoHandler_OnEvent(Handler, line, lines, 0, 1, optional);
        }
    if (bUpdateBootCode) {
        stub_write(device, "bootloader.bin", pFile, nSize);
    } else {
        int version, number;
        stub_write(device, "firmware.bin", pFile, nSize);
        snprintf(text, sizeof text, "%.*s", nSize < 64 ? nSize : 64, (char *)pFile);
        if (sscanf(text, ":FW-Version_ %d.%d", &version, &number) == 2) {
            snprintf(text, sizeof text, "%d.%d", version, number);
            stub_write(device, "firmware_version", text, strlen(text));
        }
    }
    debug(2, "UpdateFirmwareExDotNet", "update finished");
    succeed();
    if (Handler)
        CSharp_UpdateInfoHandler_OnEvent(Handler, lines, lines, 1, 1, optional);
    return 1;
}
