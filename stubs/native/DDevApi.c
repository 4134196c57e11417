/*
 * Stand-in for the DDevApi native library of the TORMEREX devices (not the vendor's library).
 * It simulates the attached TORMEREX devices: the STUB_DEVICES entries starting PENTA\, BGR\, SR\
 * or ID1\, e.g. PENTA\VID_1ACA&PID_0205\SN0001 (serial number: the last part). Kept per device in
 * STUB_STATE (stubstate.h), read back when present: firmware_version, firmware_compile_date,
 * firmware_compile_time, serial_number, production_id, pcb_revision (3 bytes), bcr_engine_name,
 * bcr_firmware_version, rfid_operating_mode; written by the device: firmware.bin, config.bin,
 * bootloader.bin, barcode_firmware.bin, image_<page>_<pos>, display_shown, license_<guid>.
 * A written firmware (or barcode firmware) starting with ":FW-Version_ X" makes X the device's
 * firmware_version (bcr_firmware_version). Handles are malloc'd objects with a kind tag; the root
 * object of the library (general properties, DeviceFilter) is the NULL handle. A reset or an
 * update with the reboot flag drops the device's connections; it stays attached.
 */
#include <pthread.h>
#include <regex.h>
#include <stdarg.h>
#include <unistd.h>
#include "stubstate.h"

/* TORMEREXResult */
enum { OK, FAILED, NOT_SUPPORTED, INVALID_HANDLE, INVALID_ARGUMENTS, NOT_CONNECTED, NO_DATA_FOUND };

/* TORMEREXDeviceDataFlag */
enum { DATA_BOOTLOADER = 1, DATA_FIRMWARE = 2, DATA_CONFIGURATION = 4, DATA_FIRMWARE_BCR = 0x100 };

enum { DEVICE = 1, BCR, DISPLAY, DISPLAY_IMAGE, DEVICE_DATA, STREAM_UPDATE, LICENSE_STORE, LICENSE_DATA };

typedef int (*EnumDeviceFunc)(const char *devicePath, void *context);
typedef void (*ProgressFunc)(int currentStep, int numSteps, const char *currentTask, void *context);
typedef void (*DebugFunc)(int logLevel, const char *message, void *context);

typedef struct { unsigned char *data; int size; } blob;

typedef struct object {
    int kind;
    struct object *device;      /* the device of a component: bcr, display, stream update, license store */
    struct object *next;        /* the list of device handles */
    char path[512];             /* device */
    int connected;              /* device */
    int index;                  /* bcr, display */
    int address, show_flags;    /* display, display image */
    int flags, reboot;          /* device data, stream update */
    blob bootloader, firmware, configuration, firmware_bcr; /* device data */
    blob data;                  /* display image, stream update */
    long long total;            /* stream update */
    char *signed_license, *bulk; /* license data */
} object;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static object *devices;
static regex_t filter;
static int has_filter;
static DebugFunc debug_callback;
static void *debug_context;
static __thread int last_error;

static int result(int code)
{
    if (code != OK)
        last_error = code;
    return code;
}

static void *null_handle(int code)
{
    last_error = code;
    return NULL;
}

static void debug(const char *format, ...)
{
    char message[1024];
    va_list args;
    DebugFunc callback = debug_callback;
    if (!callback)
        return;
    va_start(args, format);
    vsnprintf(message, sizeof message, format, args);
    va_end(args);
    callback(4, message, debug_context);
}

static int is(object *h, int kind) { return h && h->kind == kind; }

static int starts(const char *s, const char *prefix) { return strncmp(s, prefix, strlen(prefix)) == 0; }

static int is_tormerex(const char *path)
{
    return starts(path, "PENTA\\") || starts(path, "BGR\\") || starts(path, "SR\\") || starts(path, "ID1\\");
}

static int is_attached(const char *path)
{
    const char *cursor = NULL;
    char entry[512];
    while (stub_next_device(&cursor, entry, sizeof entry))
        if (strcmp(entry, path) == 0)
            return 1;
    return 0;
}

static int is_connected(object *dev) { return dev->connected && is_attached(dev->path); }

/* PENTA devices and the BGR devices have a 2D hardware barcode engine, BGR devices a display. */
static int number_of_bcrs(object *dev) { return starts(dev->path, "PENTA\\") || starts(dev->path, "BGR\\"); }
static int number_of_displays(object *dev) { return starts(dev->path, "BGR\\"); }
static int has_license_store(object *dev) { return starts(dev->path, "PENTA\\"); }

/* The kept serial_number, else the last part of the device path (malloc'd). */
static char *serial_number(object *dev) { return stub_read_text(dev->path, "serial_number", strrchr(dev->path, '\\') + 1); }

static void set_blob(blob *b, const void *data, int size)
{
    free(b->data);
    b->data = malloc(size > 0 ? size : 1);
    if (size > 0)
        memcpy(b->data, data, size);
    b->size = size;
}

/* Keeps an update part; a firmware starting with ":FW-Version_ X" makes X the version item. */
static void keep(object *dev, const char *item, blob *b, const char *version_item)
{
    const char *tag = ":FW-Version_ ";
    stub_write(dev->path, item, b->data, b->size);
    if (version_item && b->size > (int)strlen(tag) && memcmp(b->data, tag, strlen(tag)) == 0) {
        int start = strlen(tag), end = start;
        while (end < b->size && b->data[end] != '\r' && b->data[end] != '\n')
            end++;
        stub_write(dev->path, version_item, b->data + start, end - start);
    }
}

/* The device reboots: every handle of it loses its connection. */
static void reboot(object *dev)
{
    object *d;
    pthread_mutex_lock(&lock);
    for (d = devices; d; d = d->next)
        if (strcmp(d->path, dev->path) == 0)
            d->connected = 0;
    pthread_mutex_unlock(&lock);
    debug("%s reboots", dev->path);
}

static void progress_steps(ProgressFunc progress, void *context, const char *task, int steps, int step_ms)
{
    int i;
    for (i = 0; i <= steps; i++) {
        if (progress)
            progress(i, steps, task, context);
        if (i < steps)
            usleep(step_ms * 1000);
    }
}

/* ---- library ---- */

int TORMEREXInitialize(void) { return OK; }

int TORMEREXTerminate(void)
{
    pthread_mutex_lock(&lock);
    if (has_filter)
        regfree(&filter);
    has_filter = 0;
    pthread_mutex_unlock(&lock);
    debug_callback = NULL;
    return OK;
}

int TORMEREXRegisterDebugCallback(DebugFunc callback, void *context)
{
    debug_context = context;
    debug_callback = callback;
    return OK;
}

int TORMEREXUnregisterDebugCallback(DebugFunc callback)
{
    if (callback == debug_callback)
        debug_callback = NULL;
    return OK;
}

int TORMEREXGetLastError(void) { return last_error; }

const char *TORMEREXGetErrorDescription(int code)
{
    static const char *texts[] = { "No error", "Operation failed", "Not supported", "Invalid handle",
                                   "Invalid arguments", "Device not connected", "No data found" };
    return code >= 0 && code <= NO_DATA_FOUND ? texts[code] : "Unknown error";
}

/* The filter is a POSIX extended regex; a lone backslash at its end stands for a backslash. */
static int set_device_filter(const char *value)
{
    size_t n = strlen(value), backslashes = 0;
    char *pattern = malloc(n + 2);
    int code = OK;
    strcpy(pattern, value);
    while (backslashes < n && value[n - 1 - backslashes] == '\\')
        backslashes++;
    if (backslashes % 2)
        strcat(pattern, "\\");
    pthread_mutex_lock(&lock);
    if (has_filter)
        regfree(&filter);
    has_filter = 0;
    if (*pattern) {
        if (regcomp(&filter, pattern, REG_EXTENDED | REG_NOSUB) == 0)
            has_filter = 1;
        else
            code = INVALID_ARGUMENTS;
    }
    pthread_mutex_unlock(&lock);
    free(pattern);
    return result(code);
}

int TORMEREXEnumDevices(EnumDeviceFunc callback, void *context)
{
    const char *cursor = NULL;
    char entry[512];
    while (stub_next_device(&cursor, entry, sizeof entry)) {
        int match;
        if (!is_tormerex(entry))
            continue;
        pthread_mutex_lock(&lock);
        match = !has_filter || regexec(&filter, entry, 0, NULL, 0) == 0;
        pthread_mutex_unlock(&lock);
        if (match && !callback(entry, context))
            break;
    }
    return OK;
}

/* ---- handles ---- */

static object *create(int kind, object *device)
{
    object *h = calloc(1, sizeof(object));
    h->kind = kind;
    h->device = device;
    return h;
}

object *TORMEREXCreateDeviceHandle(const char *devicePath, int flags)
{
    object *dev;
    if (!devicePath || !is_tormerex(devicePath) || strlen(devicePath) >= sizeof dev->path)
        return null_handle(INVALID_ARGUMENTS);
    if (!is_attached(devicePath))
        return null_handle(NOT_CONNECTED);
    dev = create(DEVICE, NULL);
    strcpy(dev->path, devicePath);
    pthread_mutex_lock(&lock);
    dev->next = devices;
    devices = dev;
    pthread_mutex_unlock(&lock);
    return dev;
}

object *TORMEREXCreateBcrHandle(object *dev, int index)
{
    object *h;
    if (!is(dev, DEVICE))
        return null_handle(INVALID_HANDLE);
    if (index < 0 || index >= number_of_bcrs(dev))
        return null_handle(INVALID_ARGUMENTS);
    h = create(BCR, dev);
    h->index = index;
    return h;
}

object *TORMEREXCreateDisplayHandle(object *dev, int index)
{
    object *h;
    if (!is(dev, DEVICE))
        return null_handle(INVALID_HANDLE);
    if (index < 0 || index >= number_of_displays(dev))
        return null_handle(INVALID_ARGUMENTS);
    h = create(DISPLAY, dev);
    h->index = index;
    return h;
}

object *TORMEREXCreateDisplayImageHandle(void) { return create(DISPLAY_IMAGE, NULL); }

object *TORMEREXCreateDeviceDataHandle(void) { return create(DEVICE_DATA, NULL); }

object *TORMEREXCreateLicenseDataHandle(void) { return create(LICENSE_DATA, NULL); }

object *TORMEREXCreateLicenseStoreHandle(object *dev)
{
    if (!is(dev, DEVICE))
        return null_handle(INVALID_HANDLE);
    if (!has_license_store(dev))
        return null_handle(NOT_SUPPORTED);
    return create(LICENSE_STORE, dev);
}

object *TORMEREXCreateStreamUpdateHandle(object *dev, int flags, long long totalSize, long long blockSize)
{
    object *h;
    if (!is(dev, DEVICE))
        return null_handle(INVALID_HANDLE);
    if (!is_connected(dev))
        return null_handle(NOT_CONNECTED);
    if (flags != DATA_FIRMWARE)
        return null_handle(NOT_SUPPORTED);
    if (totalSize <= 0 || totalSize > 0x7fffffff)
        return null_handle(INVALID_ARGUMENTS);
    h = create(STREAM_UPDATE, dev);
    h->flags = flags;
    h->total = totalSize;
    return h;
}

/* Destroying a stream update completes it: a fully written firmware is kept. */
int TORMEREXDestroyHandle(object *h)
{
    object **p;
    if (!h)
        return result(INVALID_HANDLE);
    if (h->kind == DEVICE) {
        pthread_mutex_lock(&lock);
        for (p = &devices; *p; p = &(*p)->next)
            if (*p == h) {
                *p = h->next;
                break;
            }
        pthread_mutex_unlock(&lock);
    }
    if (h->kind == STREAM_UPDATE && h->data.size == h->total && is_connected(h->device)) {
        keep(h->device, "firmware.bin", &h->data, "firmware_version");
        debug("%s: stream update of %d bytes completed", h->device->path, h->data.size);
    }
    free(h->bootloader.data);
    free(h->firmware.data);
    free(h->configuration.data);
    free(h->firmware_bcr.data);
    free(h->data.data);
    free(h->signed_license);
    free(h->bulk);
    free(h);
    return OK;
}

/* ---- device ---- */

int TORMEREXConnect(object *dev)
{
    if (!is(dev, DEVICE))
        return result(INVALID_HANDLE);
    if (!is_attached(dev->path))
        return result(NOT_CONNECTED);
    dev->connected = 1;
    debug("%s connected", dev->path);
    return OK;
}

int TORMEREXDisconnect(object *dev)
{
    if (!is(dev, DEVICE))
        return result(INVALID_HANDLE);
    if (dev->connected)
        debug("%s disconnected", dev->path);
    dev->connected = 0;
    return OK;
}

int TORMEREXIsConnected(object *dev) { return is(dev, DEVICE) && is_connected(dev); }

int TORMEREXIsAttached(object *dev) { return is(dev, DEVICE) && is_attached(dev->path); }

int TORMEREXReset(object *dev)
{
    if (!is(dev, DEVICE))
        return result(INVALID_HANDLE);
    if (!is_connected(dev))
        return result(NOT_CONNECTED);
    reboot(dev);
    return OK;
}

/* Blocks up to timeout milliseconds; no device event is simulated, so it always times out,
 * which the caller (TORMEREXDevice.pollEvents) reads from the result 0. */
int TORMEREXWaitForEvent(object *dev, int eventFilter, int timeout, void *eventInfo)
{
    usleep((timeout > 0 ? timeout : 100) * 1000);
    return 0;
}

/* ---- device data ---- */

static blob *part(object *data, int flag)
{
    switch (flag) {
    case DATA_BOOTLOADER: return &data->bootloader;
    case DATA_FIRMWARE: return &data->firmware;
    case DATA_CONFIGURATION: return &data->configuration;
    case DATA_FIRMWARE_BCR: return &data->firmware_bcr;
    default: return NULL;
    }
}

int TORMEREXUpdateDeviceData(object *dev, object *data, ProgressFunc progress, void *context)
{
    static const int flags[] = { DATA_BOOTLOADER, DATA_FIRMWARE, DATA_CONFIGURATION, DATA_FIRMWARE_BCR };
    static const char *items[] = { "bootloader.bin", "firmware.bin", "config.bin", "barcode_firmware.bin" };
    static const char *versions[] = { NULL, "firmware_version", NULL, "bcr_firmware_version" };
    int i;
    if (!is(dev, DEVICE) || !is(data, DEVICE_DATA))
        return result(INVALID_HANDLE);
    if (!is_connected(dev))
        return result(NOT_CONNECTED);
    if (!data->flags || data->flags & ~(DATA_BOOTLOADER | DATA_FIRMWARE | DATA_CONFIGURATION | DATA_FIRMWARE_BCR))
        return result(NOT_SUPPORTED);
    if (data->flags & DATA_FIRMWARE_BCR && !number_of_bcrs(dev))
        return result(NOT_SUPPORTED);
    for (i = 0; i < 4; i++)
        if (data->flags & flags[i] && !part(data, flags[i])->size)
            return result(INVALID_ARGUMENTS);
    for (i = 0; i < 4; i++)
        if (data->flags & flags[i]) {
            progress_steps(progress, context, items[i], 10, 50);
            keep(dev, items[i], part(data, flags[i]), versions[i]);
            debug("%s: %s updated (%d bytes)", dev->path, items[i], part(data, flags[i])->size);
        }
    if (data->reboot)
        reboot(dev);
    return OK;
}

int TORMEREXRetrieveDeviceData(object *dev, object *data, ProgressFunc progress, void *context)
{
    unsigned char *config;
    size_t size;
    if (!is(dev, DEVICE) || !is(data, DEVICE_DATA))
        return result(INVALID_HANDLE);
    if (!is_connected(dev))
        return result(NOT_CONNECTED);
    if (data->flags != DATA_CONFIGURATION)
        return result(NOT_SUPPORTED);
    progress_steps(progress, context, "config.bin", 2, 50);
    config = stub_read(dev->path, "config.bin", &size);
    if (config) {
        set_blob(&data->configuration, config, size);
        free(config);
    } else {
        char factory[600];
        char *serial = stub_read_text(dev->path, "serial_number", strrchr(dev->path, '\\') + 1);
        snprintf(factory, sizeof factory, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Configuration SerialNumber=\"%s\" />\r\n", serial);
        set_blob(&data->configuration, factory, strlen(factory));
        free(serial);
    }
    return OK;
}

/* ---- stream update ---- */

int TORMEREXStreamUpdateWrite(object *h, const unsigned char *data, long long size)
{
    if (!is(h, STREAM_UPDATE))
        return result(INVALID_HANDLE);
    if (!is_connected(h->device))
        return result(NOT_CONNECTED);
    if (size < 0 || h->data.size + size > h->total)
        return result(INVALID_ARGUMENTS);
    h->data.data = realloc(h->data.data, h->data.size + size + 1);
    memcpy(h->data.data + h->data.size, data, size);
    h->data.size += size;
    usleep(20000);
    return OK;
}

/* ---- display ---- */

static void image_item(int address, char *item, size_t size)
{
    snprintf(item, size, "image_%d_%d", address >> 8, address & 0xff);
}

int TORMEREXStoreDisplayImage(object *display, object *image)
{
    char item[64];
    if (!is(display, DISPLAY) || !is(image, DISPLAY_IMAGE))
        return result(INVALID_HANDLE);
    if (!is_connected(display->device))
        return result(NOT_CONNECTED);
    if (!image->data.size)
        return result(INVALID_ARGUMENTS);
    image_item(image->address, item, sizeof item);
    stub_write(display->device->path, item, image->data.data, image->data.size);
    return OK;
}

int TORMEREXClearDisplayImage(object *display, object *image)
{
    char item[64];
    if (!is(display, DISPLAY) || !is(image, DISPLAY_IMAGE))
        return result(INVALID_HANDLE);
    if (!is_connected(display->device))
        return result(NOT_CONNECTED);
    image_item(image->address, item, sizeof item);
    stub_remove(display->device->path, item);
    return OK;
}

/* Shows the image stored at the display's image address; display_shown names it. */
int TORMEREXUseDisplay(object *display)
{
    char item[64], path[1024];
    if (!is(display, DISPLAY))
        return result(INVALID_HANDLE);
    if (!is_connected(display->device))
        return result(NOT_CONNECTED);
    if (!(display->show_flags & 2))
        return result(NOT_SUPPORTED);
    image_item(display->address, item, sizeof item);
    stub_path(display->device->path, item, path, sizeof path);
    if (access(path, F_OK) != 0)
        return result(NO_DATA_FOUND);
    stub_write(display->device->path, "display_shown", item, strlen(item));
    return OK;
}

/* ---- licenses ---- */

int TORMEREXGetGuidOfLicense(object *store, int index, char *guid, int *length)
{
    char **guids;
    int n, code = OK;
    if (!is(store, LICENSE_STORE))
        return result(INVALID_HANDLE);
    if (!is_connected(store->device))
        return result(NOT_CONNECTED);
    n = stub_license_guids(store->device->path, &guids);
    if (index < 0 || index >= n)
        code = NO_DATA_FOUND;
    else if ((int)strlen(guids[index]) + 1 > *length)
        code = INVALID_ARGUMENTS;
    else {
        strcpy(guid, guids[index]);
        *length = strlen(guid) + 1;
    }
    stub_free_guids(guids, n);
    return result(code);
}

/* Keeps the license JSON of the envelope {"License": {...}} under its "Guid" when its
 * "DeviceSerialNumbers" lists the device's serial number. */
int TORMEREXStoreSignedLicense(object *store, object *data)
{
    const char *license, *license_end, *guid, *guid_end;
    char item[64], *serial;
    int listed;
    if (!is(store, LICENSE_STORE) || !is(data, LICENSE_DATA))
        return result(INVALID_HANDLE);
    if (!is_connected(store->device))
        return result(NOT_CONNECTED);
    if (!data->signed_license
        || !(license = stub_json_member(data->signed_license, "License", &license_end)) || *license != '{'
        || !(guid = stub_json_member(license, "Guid", &guid_end)) || *guid != '"'
        || !stub_guid_item(guid + 1, guid_end - guid - 2, item, sizeof item))
        return result(INVALID_ARGUMENTS);
    serial = serial_number(store->device);
    listed = stub_license_lists(license, serial, strlen(serial));
    free(serial);
    if (!listed)
        return result(INVALID_ARGUMENTS);
    stub_write(store->device->path, item, license, license_end - license);
    debug("%s: %s stored", store->device->path, item);
    return OK;
}

int TORMEREXRetrieveBulkLicense(object *store, const char *guid, object *data)
{
    char item[64];
    char *license;
    if (!is(store, LICENSE_STORE) || !is(data, LICENSE_DATA))
        return result(INVALID_HANDLE);
    if (!is_connected(store->device))
        return result(NOT_CONNECTED);
    if (!guid || !stub_guid_item(guid, strlen(guid), item, sizeof item))
        return result(INVALID_ARGUMENTS);
    if (!(license = (char *)stub_read(store->device->path, item, NULL)))
        return result(NO_DATA_FOUND);
    free(data->bulk);
    data->bulk = license;
    return OK;
}

int TORMEREXDeleteLicense(object *store, const char *guid)
{
    char item[64], path[1024];
    if (!is(store, LICENSE_STORE))
        return result(INVALID_HANDLE);
    if (!is_connected(store->device))
        return result(NOT_CONNECTED);
    if (!guid || !stub_guid_item(guid, strlen(guid), item, sizeof item))
        return result(INVALID_ARGUMENTS);
    stub_path(store->device->path, item, path, sizeof path);
    if (remove(path) != 0)
        return result(NO_DATA_FOUND);
    return OK;
}

/* ---- properties ---- */

/* The device's own properties need a connection. */
static int device_ready(object *h, object **dev)
{
    *dev = h->kind == DEVICE ? h : h->device;
    return is_connected(*dev) ? OK : NOT_CONNECTED;
}

/* A string property as a malloc'd text, or NULL with *code set. */
static char *get_string(object *h, int id, int *code)
{
    object *dev;
    *code = OK;
    if (!h) {
        switch (id) {
        case 0x101: return strdup("4.2");
        case 0x102: return strdup(__DATE__);
        case 0x103: return strdup(__TIME__);
        }
    } else if (h->kind == DEVICE || h->kind == BCR) {
        if ((*code = device_ready(h, &dev)) != OK)
            return NULL;
        switch (h->kind << 16 | id) {
        case DEVICE << 16 | 0x201:
            return stub_read_text(dev->path, "firmware_version", starts(dev->path, "PENTA\\") ? "11110101.35" : "3.17");
        case DEVICE << 16 | 0x202: return stub_read_text(dev->path, "firmware_compile_date", "Mar 12 2024");
        case DEVICE << 16 | 0x203: return stub_read_text(dev->path, "firmware_compile_time", "09:41:27");
        case DEVICE << 16 | 0x20D: return stub_read_text(dev->path, "production_id", "PRD-1000");
        case DEVICE << 16 | 0x20E: return serial_number(dev);
        case BCR << 16 | 0x705:
            return stub_read_text(dev->path, "bcr_engine_name", starts(dev->path, "PENTA\\") ? "HONEYWELL N6700" : "CALREFEN CR2D");
        case BCR << 16 | 0x707: return stub_read_text(dev->path, "bcr_firmware_version", "1.4");
        }
    } else if (h->kind == LICENSE_DATA && id == 0xC43) {
        if (h->bulk)
            return strdup(h->bulk);
        *code = NO_DATA_FOUND;
        return NULL;
    }
    *code = NOT_SUPPORTED;
    return NULL;
}

int TORMEREXGetPropertyStringLength(object *h, int id, int *length)
{
    int code;
    char *value = get_string(h, id, &code);
    if (!value)
        return result(code);
    *length = strlen(value) + 1;
    free(value);
    return OK;
}

int TORMEREXGetPropertyString(object *h, int id, char *value, int *length)
{
    int code;
    char *text = get_string(h, id, &code);
    if (!text)
        return result(code);
    strcpy(value, text);
    *length = strlen(text) + 1;
    free(text);
    return OK;
}

int TORMEREXSetPropertyString(object *h, int id, const char *value)
{
    if (!h && id == 0x104)
        return set_device_filter(value ? value : "");
    if (is(h, LICENSE_DATA) && id == 0xC42) {
        free(h->signed_license);
        h->signed_license = strdup(value ? value : "");
        return OK;
    }
    return result(NOT_SUPPORTED);
}

int TORMEREXGetPropertyInt(object *h, int id, int *value)
{
    object *dev;
    int code;
    if (!h || (h->kind != DEVICE && h->kind != BCR && h->kind != LICENSE_STORE))
        return result(NOT_SUPPORTED);
    if ((code = device_ready(h, &dev)) != OK)
        return result(code);
    switch (h->kind << 16 | id) {
    case DEVICE << 16 | 0x208: *value = number_of_bcrs(dev); return OK;
    case DEVICE << 16 | 0x20C: *value = 0; return OK;
    case DEVICE << 16 | 0x21B: {
        char *mode = stub_read_text(dev->path, "rfid_operating_mode", "1");
        *value = atoi(mode);
        free(mode);
        return OK;
    }
    case BCR << 16 | 0x704: *value = 1; return OK; /* TORMEREXBcrEngineType.Hardware */
    case LICENSE_STORE << 16 | 0xC02: {
        char **guids;
        *value = stub_license_guids(dev->path, &guids);
        stub_free_guids(guids, *value);
        return OK;
    }
    }
    return result(NOT_SUPPORTED);
}

int TORMEREXSetPropertyInt(object *h, int id, int value)
{
    object *dev;
    char text[16];
    int code;
    if (!h)
        return result(NOT_SUPPORTED);
    switch (h->kind << 16 | id) {
    case DEVICE_DATA << 16 | 0x281: h->flags = value; return OK;
    case DEVICE_DATA << 16 | 0x282: h->reboot = value; return OK;
    case DISPLAY << 16 | 0x602: h->address = value; return OK;
    case DISPLAY << 16 | 0x605: h->show_flags = value; return OK;
    case DISPLAY_IMAGE << 16 | 0x681: h->address = value; return OK;
    case DEVICE << 16 | 0x21B:
        if ((code = device_ready(h, &dev)) != OK)
            return result(code);
        if (value < 0 || value > 4)
            return result(INVALID_ARGUMENTS);
        snprintf(text, sizeof text, "%d", value);
        stub_write(dev->path, "rfid_operating_mode", text, strlen(text));
        return OK;
    }
    return result(NOT_SUPPORTED);
}

int TORMEREXSetPropertyData(object *h, int id, const void *data, int size)
{
    blob *b = NULL;
    if (h && h->kind == DEVICE_DATA && id == 0x283)
        b = &h->bootloader;
    else if (h && h->kind == DEVICE_DATA && id == 0x284)
        b = &h->firmware;
    else if (h && h->kind == DEVICE_DATA && id == 0x285)
        b = &h->configuration;
    else if (h && h->kind == DEVICE_DATA && id == 0x28F)
        b = &h->firmware_bcr;
    else if (h && h->kind == DISPLAY_IMAGE && id == 0x682)
        b = &h->data;
    if (!b)
        return result(NOT_SUPPORTED);
    if (size < 0 || (size && !data))
        return result(INVALID_ARGUMENTS);
    set_blob(b, data, size);
    return OK;
}

/* A data property as malloc'd bytes, or NULL with *code set. */
static unsigned char *get_data(object *h, int id, int *size, int *code)
{
    object *dev;
    *code = OK;
    if (is(h, DEVICE) && id == 0x20F) {
        unsigned char *pcb;
        size_t n;
        if ((*code = device_ready(h, &dev)) != OK)
            return NULL;
        if (!(pcb = stub_read(dev->path, "pcb_revision", &n))) {
            pcb = malloc(3);
            memcpy(pcb, "\x01\x01\x00", 3);
            n = 3;
        }
        *size = n;
        return pcb;
    }
    if (is(h, DEVICE_DATA) && id == 0x285) {
        unsigned char *copy = malloc(h->configuration.size + 1);
        memcpy(copy, h->configuration.data ? h->configuration.data : (unsigned char *)"", h->configuration.size);
        *size = h->configuration.size;
        return copy;
    }
    *code = NOT_SUPPORTED;
    return NULL;
}

int TORMEREXGetPropertyDataSize(object *h, int id, int *size)
{
    int code;
    unsigned char *data = get_data(h, id, size, &code);
    if (!data)
        return result(code);
    free(data);
    return OK;
}

int TORMEREXGetPropertyData(object *h, int id, void *buffer, int *size)
{
    int code;
    unsigned char *data = get_data(h, id, size, &code);
    if (!data)
        return result(code);
    memcpy(buffer, data, *size);
    free(data);
    return OK;
}
