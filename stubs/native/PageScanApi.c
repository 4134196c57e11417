/*
 * Stand-in for the page scanner's native PageScanApi library (not the vendor's library): the
 * "CSharp_*" entry points that Calrefen.FullPage's PageScanApiPINVOKE reaches from PageScanDevice,
 * the PageScanApi log adapter and the library's README example, and the ExUtils* / License* exports
 * that PageScanDevice imports directly. It simulates one page scanner, attached when STUB_DEVICES
 * has an entry starting with "PAGESCAN", and keeps what is written to it in STUB_STATE:
 * firmware.bin, firmware_version, bootloader.bin, config.xml, font.bin, image_<page>_<pos> (PPM),
 * display_image, clock, rfid_mode, serial_number, production_id, pcb_revision and license_<guid>.
 * Read when present: firmware_compile_date, firmware_compile_time, vid, pid, system_flags.
 * Its own log messages go to the handler registered with SetupDebugHandler.
 */
#include <pthread.h>
#include <stdarg.h>
#include <time.h>
#include <unistd.h>
#include "stubstate.h"

enum { psaSuccess, psaFail, psaDevice_NotFound, psaDevice_NotConnected, psaDevice_AlreadyConnected,
       psaDevice_UnexpectedAnswer, psaUnkownError, psaIntf_InvalidBufferSize, psaIntf_NotCalibrated,
       psaUnsupportedFunction };

enum { logOff, logFatal, logError, logWarn, logInfo, logDebug, logTrace };

enum { supportUvLight = 0x01, supportColor = 0x02, supportBarcode = 0x04, supportMsr = 0x08,
       supportTextDisplay = 0x10, supportExternalStatusLed = 0x20, supportExternalBuzzer = 0x40,
       supportGraphicalDisplay = 0x80 };

static const char *default_config =
    "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n"
    "<PentaConfig>\r\n"
    "  <Scanner Resolution=\"300\" />\r\n"
    "  <BuzzerInternal DefLoud=\"2\" Duration=\"100\" />\r\n"
    "</PentaConfig>\r\n";

static const char *eeprom_items[] = { "serial_number", "production_id", "pcb_revision" };

int CSharp_psaSuccess_get(void) { return psaSuccess; }
int CSharp_psaFail_get(void) { return psaFail; }
int CSharp_psaDevice_NotFound_get(void) { return psaDevice_NotFound; }
int CSharp_psaDevice_NotConnected_get(void) { return psaDevice_NotConnected; }
int CSharp_psaDevice_AlreadyConnected_get(void) { return psaDevice_AlreadyConnected; }
int CSharp_psaDevice_UnexpectedAnswer_get(void) { return psaDevice_UnexpectedAnswer; }
int CSharp_psaUnkownError_get(void) { return psaUnkownError; }
int CSharp_psaIntf_InvalidBufferSize_get(void) { return psaIntf_InvalidBufferSize; }
int CSharp_psaIntf_NotCalibrated_get(void) { return psaIntf_NotCalibrated; }
int CSharp_psaUnsupportedFunction_get(void) { return psaUnsupportedFunction; }
int CSharp_logFatal_get(void) { return logFatal; }
int CSharp_logError_get(void) { return logError; }
int CSharp_logWarn_get(void) { return logWarn; }
int CSharp_logInfo_get(void) { return logInfo; }
unsigned int CSharp_supportGraphicalDisplay_get(void) { return supportGraphicalDisplay; }

/* ---- log messages through the registered DebugHandler ---- */

typedef void (*DebugFunc)(int timestamp, const char *thread, const char *domain, int level, const char *function, const char *message);

STUB_DEBUG_HANDLER(DebugFunc)

static void psa_log(int level, const char *function, const char *format, ...)
{
    char message[512], thread[32];
    va_list args;
    if (!debug_handler || !debug_handler->callback || level > debug_level)
        return;
    va_start(args, format);
    vsnprintf(message, sizeof message, format, args);
    va_end(args);
    snprintf(thread, sizeof thread, "%lu", (unsigned long)pthread_self());
    debug_handler->callback((int)time(NULL), thread, "PageScanApi", level, function, message);
}

/* ---- the simulated device ---- */

static char device[512];
static int connected;

/* 1 when the page scanner is attached; its STUB_DEVICES entry goes to device. */
static int plugged(void)
{
    return stub_find_device("PAGESCAN", device, sizeof device);
}

/* Unplugging the scanner drops its connection. */
static int is_connected(void)
{
    if (!plugged())
        connected = 0;
    return connected;
}

/* A kept number (decimal, or hex with 0x), or fallback. */
static unsigned long kept_number(const char *item, unsigned long fallback)
{
    char *text = (char *)stub_read(device, item, NULL);
    unsigned long value = fallback;
    if (text) {
        value = strtoul(text, NULL, strncmp(text, "0x", 2) == 0 ? 16 : 10);
        free(text);
    }
    return value;
}

unsigned int CSharp_IsDevicePlugged(void) { return plugged(); }
unsigned int CSharp_IsDeviceConnected(void) { return is_connected(); }

int CSharp_ConnectToDevice(void)
{
    if (!plugged()) {
        psa_log(logWarn, "ConnectToDevice", "No page scanner found");
        return psaDevice_NotFound;
    }
    if (connected)
        return psaDevice_AlreadyConnected;
    connected = 1;
    psa_log(logInfo, "ConnectToDevice", "Connected to page scanner %s", device);
    return psaSuccess;
}

int CSharp_DisconnectFromDevice(void)
{
    if (connected)
        psa_log(logInfo, "DisconnectFromDevice", "Disconnected from page scanner %s", device);
    connected = 0;
    return psaSuccess;
}

int CSharp_ResetDevice(void)
{
    if (!is_connected())
        return psaDevice_NotConnected;
    connected = 0;
    psa_log(logInfo, "ResetDevice", "Page scanner %s reboots", device);
    return psaSuccess;
}

int CSharp_GetSystemVidPid(int *Vid, int *Pid)
{
    *Vid = *Pid = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    *Vid = (int)kept_number("vid", 0x1AC2);
    *Pid = (int)kept_number("pid", 0x000F);
    return psaSuccess;
}

static unsigned int system_flags(void)
{
    return (unsigned int)kept_number("system_flags", supportUvLight | supportColor | supportBarcode | supportMsr | supportGraphicalDisplay);
}

int CSharp_GetSystemInfoFlags(unsigned int *DeviceInfoFlags)
{
    *DeviceInfoFlags = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    *DeviceInfoFlags = system_flags();
    return psaSuccess;
}

char *CSharp_GetDllVersion(void) { return strdup("3.5"); }

/* ---- API and device info structs ---- */

typedef struct {
    char *CompileDate, *CompileTime;
    int Version, Number;
} TPSAAPIInfo;

typedef struct {
    char *CompileDate, *CompileTime;
    unsigned int Support_UV, Support_Color, Support_Barcode, Support_MSR, Support_Display,
                 Support_ExtStatusLed, Support_ExtBuzzer;
    int Version, Number;
} TPSADeviceInfo;

static void set_text(char **field, const char *value)
{
    free(*field);
    *field = value ? strdup(value) : NULL;
}

static char *get_text(char *field) { return field ? strdup(field) : NULL; }

#define TEXT_FIELD(type, name) \
    void CSharp_##type##_##name##_set(void *self, const char *value) { set_text(&((type *)self)->name, value); } \
    char *CSharp_##type##_##name##_get(void *self) { return get_text(((type *)self)->name); }
#define FIELD(type, name, ctype) \
    void CSharp_##type##_##name##_set(void *self, ctype value) { ((type *)self)->name = value; } \
    ctype CSharp_##type##_##name##_get(void *self) { return ((type *)self)->name; }

TEXT_FIELD(TPSAAPIInfo, CompileDate)
TEXT_FIELD(TPSAAPIInfo, CompileTime)
FIELD(TPSAAPIInfo, Version, int)
FIELD(TPSAAPIInfo, Number, int)

void *CSharp_new_TPSAAPIInfo(void) { return calloc(1, sizeof(TPSAAPIInfo)); }

void CSharp_delete_TPSAAPIInfo(void *self)
{
    free(((TPSAAPIInfo *)self)->CompileDate);
    free(((TPSAAPIInfo *)self)->CompileTime);
    free(self);
}

int CSharp_GetAPIInfo(void *APIInfo)
{
    TPSAAPIInfo *info = APIInfo;
    set_text(&info->CompileDate, "Dec 01 2026");
    set_text(&info->CompileTime, "12:00:00");
    info->Version = 3;
    info->Number = 5;
    return psaSuccess;
}

TEXT_FIELD(TPSADeviceInfo, CompileDate)
TEXT_FIELD(TPSADeviceInfo, CompileTime)
FIELD(TPSADeviceInfo, Support_UV, unsigned int)
FIELD(TPSADeviceInfo, Support_Color, unsigned int)
FIELD(TPSADeviceInfo, Support_Barcode, unsigned int)
FIELD(TPSADeviceInfo, Support_MSR, unsigned int)
FIELD(TPSADeviceInfo, Support_Display, unsigned int)
FIELD(TPSADeviceInfo, Support_ExtStatusLed, unsigned int)
FIELD(TPSADeviceInfo, Support_ExtBuzzer, unsigned int)
FIELD(TPSADeviceInfo, Version, int)
FIELD(TPSADeviceInfo, Number, int)

void *CSharp_new_TPSADeviceInfo(void) { return calloc(1, sizeof(TPSADeviceInfo)); }

void CSharp_delete_TPSADeviceInfo(void *self)
{
    free(((TPSADeviceInfo *)self)->CompileDate);
    free(((TPSADeviceInfo *)self)->CompileTime);
    free(self);
}

/* The firmware version "major.minor" (each decimal, or hex with 0x) as the info's Version/Number. */
int CSharp_GetSystemInfo(void *DeviceInfo)
{
    TPSADeviceInfo *info = DeviceInfo;
    if (!is_connected())
        return psaDevice_NotConnected;
    char *version = stub_read_text(device, "firmware_version", "1.0");
    char *date = stub_read_text(device, "firmware_compile_date", "Dec 01 2026");
    char *time_ = stub_read_text(device, "firmware_compile_time", "12:00:00");
    char *minor = strchr(version, '.');
    unsigned int flags = system_flags();
    info->Version = (int)strtoul(version, NULL, strncmp(version, "0x", 2) == 0 ? 16 : 10);
    info->Number = minor ? (int)strtoul(minor + 1, NULL, strncmp(minor + 1, "0x", 2) == 0 ? 16 : 10) : 0;
    set_text(&info->CompileDate, date);
    set_text(&info->CompileTime, time_);
    info->Support_UV = (flags & supportUvLight) != 0;
    info->Support_Color = (flags & supportColor) != 0;
    info->Support_Barcode = (flags & supportBarcode) != 0;
    info->Support_MSR = (flags & supportMsr) != 0;
    info->Support_Display = (flags & (supportTextDisplay | supportGraphicalDisplay)) != 0;
    info->Support_ExtStatusLed = (flags & supportExternalStatusLed) != 0;
    info->Support_ExtBuzzer = (flags & supportExternalBuzzer) != 0;
    free(version);
    free(date);
    free(time_);
    return psaSuccess;
}

/* ---- firmware and bootloader ---- */

/* Sleeps the whole time, also when a signal (such as Mono's garbage collector's) interrupts it. */
static void sleep_ms(long ms)
{
    struct timespec left = { ms / 1000, (ms % 1000) * 1000000L };
    while (nanosleep(&left, &left) != 0)
        ;
}

/* Takes a firmware image of LineCount ':' records; the device then reboots. */
int CSharp_UpdateFirmware(unsigned char *FirmwareData, unsigned int DataSize, int LineCount, unsigned int UpdateBootCode)
{
    const char *what = UpdateBootCode ? "Bootloader" : "Firmware";
    int step;
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!FirmwareData || DataSize == 0 || LineCount <= 0) {
        psa_log(logError, "UpdateFirmware", "%s image has no records", what);
        return psaFail;
    }
    psa_log(logInfo, "UpdateFirmware", "%s update started: %u bytes, %d records", what, DataSize, LineCount);
    for (step = 1; step <= 4; step++) {
        sleep_ms(250);
        psa_log(logInfo, "UpdateFirmware", "%s update %d%%", what, step * 25);
    }
    stub_write(device, UpdateBootCode ? "bootloader.bin" : "firmware.bin", FirmwareData, DataSize);
    if (!UpdateBootCode && DataSize > 13 && memcmp(FirmwareData, ":FW-Version_ ", 13) == 0) {
        size_t n = 0;
        while (13 + n < DataSize && FirmwareData[13 + n] != '\r' && FirmwareData[13 + n] != '\n')
            n++;
        stub_write(device, "firmware_version", FirmwareData + 13, n);
    }
    connected = 0;
    psa_log(logInfo, "UpdateFirmware", "%s update finished, page scanner reboots", what);
    return psaSuccess;
}

/* ---- configuration ---- */

static unsigned char *requested_config;
static size_t requested_length;

int CSharp_RequestPentaConfig(int *nBytes)
{
    *nBytes = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    free(requested_config);
    requested_config = stub_read(device, "config.xml", &requested_length);
    if (!requested_config) {
        requested_config = (unsigned char *)strdup(default_config);
        requested_length = strlen(default_config);
    }
    *nBytes = (int)requested_length;
    return psaSuccess;
}

int CSharp_GetPentaConfig(unsigned char *ConfigBuffer)
{
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!requested_config || !ConfigBuffer)
        return psaFail;
    memcpy(ConfigBuffer, requested_config, requested_length);
    return psaSuccess;
}

int CSharp_SetPentaConfig(unsigned char *ConfigBuffer, int nBytes)
{
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!ConfigBuffer || nBytes <= 0)
        return psaFail;
    stub_write(device, "config.xml", ConfigBuffer, (size_t)nBytes);
    psa_log(logInfo, "SetPentaConfig", "Configuration written (%d bytes)", nBytes);
    return psaSuccess;
}

/* ---- display ---- */

static void image_item(unsigned int page, unsigned int pos, char *item, size_t size)
{
    snprintf(item, size, "image_%u_%u", page, pos);
}

/* Keeps the Width x Height RGB image as a PPM file. */
int CSharp_StoreDisplayImage(unsigned int Page, unsigned int Position, unsigned char *ImageBuffer, unsigned int Width, unsigned int Height)
{
    char item[64], header[64];
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!(system_flags() & supportGraphicalDisplay))
        return psaUnsupportedFunction;
    if (!ImageBuffer || Width == 0 || Height == 0)
        return psaFail;
    size_t n = (size_t)snprintf(header, sizeof header, "P6\n%u %u\n255\n", Width, Height);
    size_t length = (size_t)Width * Height * 3;
    unsigned char *ppm = malloc(n + length);
    memcpy(ppm, header, n);
    memcpy(ppm + n, ImageBuffer, length);
    image_item(Page, Position, item, sizeof item);
    stub_write(device, item, ppm, n + length);
    free(ppm);
    psa_log(logInfo, "StoreDisplayImage", "Image %ux%u stored at page %u, position %u", Width, Height, Page, Position);
    return psaSuccess;
}

int CSharp_ClearDisplayImage(unsigned int Page, unsigned int Position)
{
    char item[64];
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!(system_flags() & supportGraphicalDisplay))
        return psaUnsupportedFunction;
    image_item(Page, Position, item, sizeof item);
    stub_remove(device, item);
    char *shown = stub_read_text(device, "display_image", "");
    if (strcmp(shown, item) == 0)
        stub_remove(device, "display_image");
    free(shown);
    return psaSuccess;
}

/* Shows a stored image: display_image then names it, until the image is cleared. */
int CSharp_ShowDisplayImage(unsigned int Page, unsigned int Position)
{
    char item[64], path[1024];
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!(system_flags() & supportGraphicalDisplay))
        return psaUnsupportedFunction;
    image_item(Page, Position, item, sizeof item);
    stub_path(device, item, path, sizeof path);
    if (access(path, F_OK) != 0)
        return psaFail;
    stub_write(device, "display_image", item, strlen(item));
    return psaSuccess;
}

int CSharp_SetDisplayFont(unsigned char *FontBuffer, unsigned int Size)
{
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!(system_flags() & supportGraphicalDisplay))
        return psaUnsupportedFunction;
    if (!FontBuffer || Size == 0)
        return psaFail;
    stub_write(device, "font.bin", FontBuffer, Size);
    psa_log(logInfo, "SetDisplayFont", "Display font written (%u bytes)", Size);
    return psaSuccess;
}

/* ---- ExUtils: EEPROM, real-time clock, RFID operation mode ---- */

/* The EEPROM value of key (SerialNo 0, ProdId 1, PcbRev 2), malloc'd; NULL for another key. */
static unsigned char *eeprom_value(int key, size_t *length)
{
    static const unsigned char pcb_revision[3] = { 0, 1, 0 };
    unsigned char *value;
    if (key < 0 || key > 2)
        return NULL;
    value = stub_read(device, eeprom_items[key], length);
    if (value)
        return value;
    if (key == 2) {
        value = malloc(sizeof pcb_revision);
        memcpy(value, pcb_revision, sizeof pcb_revision);
        *length = sizeof pcb_revision;
        return value;
    }
    value = (unsigned char *)strdup(key == 0 ? "PS000001" : "PENTA-300");
    *length = strlen((char *)value);
    return value;
}

int ExUtilsGetEepromValueSize(int key, int *size, unsigned char flags)
{
    size_t length;
    unsigned char *value;
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!(value = eeprom_value(key, &length)))
        return psaFail;
    *size = (int)length;
    free(value);
    return psaSuccess;
}

int ExUtilsGetEepromValue(int key, void *buffer, int size, unsigned char flags)
{
    size_t length;
    unsigned char *value;
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!(value = eeprom_value(key, &length)))
        return psaFail;
    if (!buffer || size < (int)length) {
        free(value);
        return psaIntf_InvalidBufferSize;
    }
    memcpy(buffer, value, length);
    free(value);
    return psaSuccess;
}

int ExUtilsSetEepromValue(int key, const char *buffer, int size, unsigned char flags)
{
    if (!is_connected())
        return psaDevice_NotConnected;
    if (key < 0 || key > 2 || !buffer || size < 0)
        return psaFail;
    stub_write(device, eeprom_items[key], buffer, (size_t)size);
    return psaSuccess;
}

/* The clock item holds the time last set; the device clock has run on since the item was written. */
int ExUtilsGetRealTimeClock(int *year, int *month, int *day, int *hour, int *minute, int *second)
{
    char path[1024];
    struct stat st;
    struct tm tm;
    time_t now = time(NULL), t;
    *year = *month = *day = *hour = *minute = *second = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    char *text = stub_read_text(device, "clock", "");
    memset(&tm, 0, sizeof tm);
    stub_path(device, "clock", path, sizeof path);
    if (*text && sscanf(text, "%d-%d-%d %d:%d:%d", &tm.tm_year, &tm.tm_mon, &tm.tm_mday, &tm.tm_hour, &tm.tm_min, &tm.tm_sec) == 6
        && stat(path, &st) == 0) {
        tm.tm_year -= 1900;
        tm.tm_mon -= 1;
        t = timegm(&tm) + (now - st.st_mtime);
        gmtime_r(&t, &tm);
    } else {
        localtime_r(&now, &tm);
    }
    free(text);
    *year = tm.tm_year + 1900;
    *month = tm.tm_mon + 1;
    *day = tm.tm_mday;
    *hour = tm.tm_hour;
    *minute = tm.tm_min;
    *second = tm.tm_sec;
    return psaSuccess;
}

int ExUtilsSetRealTimeClock(int year, int month, int day, int hour, int minute, int second)
{
    char text[64];
    if (!is_connected())
        return psaDevice_NotConnected;
    if (month < 1 || month > 12 || day < 1 || day > 31 || hour < 0 || hour > 23 || minute < 0 || minute > 59
        || second < 0 || second > 59)
        return psaFail;
    snprintf(text, sizeof text, "%04d-%02d-%02d %02d:%02d:%02d", year, month, day, hour, minute, second);
    stub_write(device, "clock", text, strlen(text));
    psa_log(logInfo, "ExUtilsSetRealTimeClock", "Clock set to %s", text);
    return psaSuccess;
}

int ExUtilsGetRfidOperationMode(int *mode)
{
    *mode = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    *mode = (int)kept_number("rfid_mode", 3);
    return psaSuccess;
}

/* Mode 2 is maintenance, 3 normal operation. */
int ExUtilsSetRfidOperationMode(int mode, int resetTime)
{
    char text[16];
    if (!is_connected())
        return psaDevice_NotConnected;
    if (mode != 2 && mode != 3)
        return psaFail;
    snprintf(text, sizeof text, "%d", mode);
    stub_write(device, "rfid_mode", text, strlen(text));
    psa_log(logInfo, "ExUtilsSetRfidOperationMode", "RFID operation mode %d", mode);
    return psaSuccess;
}

/* ---- licenses: kept as license_<guid>, the inner license JSON of the stored text ---- */

static int license_kept(const char *item)
{
    char path[1024];
    stub_path(device, item, path, sizeof path);
    return access(path, F_OK) == 0;
}

int LicenseStore(const char *LicenseText)
{
    const char *start, *end, *guid, *guid_end;
    char item[128];
    unsigned char *serial;
    size_t length;
    int listed;
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!LicenseText)
        return psaFail;
    if (!(start = stub_json_member(LicenseText, "License", &end))) {
        start = LicenseText;
        end = start + strlen(start);
    }
    if (!(guid = stub_json_member(start, "Guid", &guid_end)) || *guid != '"'
        || !stub_guid_item(guid + 1, (size_t)(guid_end - guid - 2), item, sizeof item)) {
        psa_log(logError, "LicenseStore", "License has no Guid");
        return psaFail;
    }
    serial = eeprom_value(0, &length);
    listed = stub_license_lists(start, (const char *)serial, length);
    free(serial);
    if (!listed) {
        psa_log(logError, "LicenseStore", "License does not list the serial number of page scanner %s", device);
        return psaFail;
    }
    stub_write(device, item, start, (size_t)(end - start));
    psa_log(logInfo, "LicenseStore", "License %s stored", item + 8);
    return psaSuccess;
}

int LicenseGetCount(int *Count)
{
    char **guids;
    *Count = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    *Count = stub_license_guids(device, &guids);
    stub_free_guids(guids, *Count);
    return psaSuccess;
}

int LicenseGetGuidSize(int Index, int *Size)
{
    int count;
    char **guids;
    *Size = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    count = stub_license_guids(device, &guids);
    if (Index < 0 || Index >= count) {
        stub_free_guids(guids, count);
        return psaFail;
    }
    *Size = (int)strlen(guids[Index]) + 1;
    stub_free_guids(guids, count);
    return psaSuccess;
}

int LicenseGetGuid(int Index, char *SerialNumber, int Size)
{
    int count, result = psaSuccess;
    char **guids;
    if (!is_connected())
        return psaDevice_NotConnected;
    count = stub_license_guids(device, &guids);
    if (Index < 0 || Index >= count)
        result = psaFail;
    else if (!SerialNumber || Size < (int)strlen(guids[Index]) + 1)
        result = psaIntf_InvalidBufferSize;
    else
        strcpy(SerialNumber, guids[Index]);
    stub_free_guids(guids, count);
    return result;
}

int LicenseExists(const char *SerialNumber, unsigned int *Exists)
{
    char item[128];
    *Exists = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!SerialNumber || !stub_guid_item(SerialNumber, strlen(SerialNumber), item, sizeof item))
        return psaFail;
    *Exists = license_kept(item);
    return psaSuccess;
}

int LicenseRemove(const char *SerialNumber)
{
    char item[128];
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!SerialNumber || !stub_guid_item(SerialNumber, strlen(SerialNumber), item, sizeof item))
        return psaFail;
    if (!license_kept(item))
        return psaFail;
    stub_remove(device, item);
    psa_log(logInfo, "LicenseRemove", "License %s removed", item + 8);
    return psaSuccess;
}

int LicenseRetrieveSize(const char *SerialNumber, int *Size)
{
    char item[128];
    size_t length;
    unsigned char *license;
    *Size = 0;
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!SerialNumber || !stub_guid_item(SerialNumber, strlen(SerialNumber), item, sizeof item))
        return psaFail;
    if (!(license = stub_read(device, item, &length)))
        return psaFail;
    *Size = (int)length + 1;
    free(license);
    return psaSuccess;
}

int LicenseRetrieve(const char *SerialNumber, char *Buffer, int Size)
{
    char item[128];
    size_t length;
    unsigned char *license;
    if (!is_connected())
        return psaDevice_NotConnected;
    if (!SerialNumber || !stub_guid_item(SerialNumber, strlen(SerialNumber), item, sizeof item))
        return psaFail;
    if (!(license = stub_read(device, item, &length)))
        return psaFail;
    if (!Buffer || Size < (int)length + 1) {
        free(license);
        return psaIntf_InvalidBufferSize;
    }
    memcpy(Buffer, license, length + 1);
    free(license);
    return psaSuccess;
}
