/*
 * Shared part of the native stand-ins in stubs/native (not a vendor library).
 *
 * STUB_DEVICES names the attached devices, separated by ';' (e.g.
 * "PENTA\VID_1ACA&PID_0205\0001;PAGESCAN;SWIPE;ICON;SCR;RFID"). STUB_STATE is the folder in which
 * the stand-ins keep what is written to a device (default /tmp/deviceupdater-stubs): one folder per
 * device, named after its entry with '\', '/', '&' and ':' turned into '_', one file per item.
 * Also written here once: the scanning of license files (DDevApi, PageScanApi) and the DebugHandler
 * of the SWIG-made libraries (PageScanApi, MPR8200DevAPI).
 */
#ifndef STUBSTATE_H
#define STUBSTATE_H

#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* The next entry of STUB_DEVICES after *cursor (start with *cursor = NULL); 0 when none is left. */
static inline int stub_next_device(const char **cursor, char *entry, size_t size)
{
    const char *p = *cursor ? *cursor : getenv("STUB_DEVICES");
    while (p && *p == ';')
        p++;
    if (!p || !*p)
        return 0;
    size_t n = strcspn(p, ";");
    snprintf(entry, size, "%.*s", (int)n, p);
    *cursor = p + n;
    return 1;
}

/* 1 when an entry of STUB_DEVICES starts with prefix; its full text goes to entry if given. */
static inline int stub_find_device(const char *prefix, char *entry, size_t size)
{
    const char *cursor = NULL;
    char e[512];
    while (stub_next_device(&cursor, e, sizeof e))
        if (strncmp(e, prefix, strlen(prefix)) == 0) {
            if (entry)
                snprintf(entry, size, "%s", e);
            return 1;
        }
    return 0;
}

/* Path of an item of a device; creates the device's folder. */
static inline void stub_path(const char *device, const char *item, char *path, size_t size)
{
    const char *dir = getenv("STUB_STATE");
    char name[512];
    size_t i;
    if (!dir || !*dir)
        dir = "/tmp/deviceupdater-stubs";
    snprintf(name, sizeof name, "%s", device);
    for (i = 0; name[i]; i++)
        if (strchr("\\/&:", name[i]))
            name[i] = '_';
    mkdir(dir, 0777);
    snprintf(path, size, "%s/%s", dir, name);
    mkdir(path, 0777);
    snprintf(path, size, "%s/%s/%s", dir, name, item);
}

/* The item's bytes (malloc'd, with a terminating zero not counted in *length); NULL if not kept. */
static inline unsigned char *stub_read(const char *device, const char *item, size_t *length)
{
    char path[1024];
    stub_path(device, item, path, sizeof path);
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *data = malloc(n + 1);
    n = (long)fread(data, 1, n, f);
    data[n] = 0;
    fclose(f);
    if (length)
        *length = n;
    return data;
}

/* Keeps the item; 0 on success. */
static inline int stub_write(const char *device, const char *item, const void *data, size_t length)
{
    char path[1024];
    stub_path(device, item, path, sizeof path);
    FILE *f = fopen(path, "wb");
    if (!f)
        return -1;
    fwrite(data, 1, length, f);
    fclose(f);
    return 0;
}

/* The item as text without its line end (malloc'd), or a copy of fallback when not kept. */
static inline char *stub_read_text(const char *device, const char *item, const char *fallback)
{
    char *text = (char *)stub_read(device, item, NULL);
    if (!text)
        return strdup(fallback);
    text[strcspn(text, "\r\n")] = 0;
    return text;
}

/* Removes the item. */
static inline void stub_remove(const char *device, const char *item)
{
    char path[1024];
    stub_path(device, item, path, sizeof path);
    remove(path);
}

/* ---- license files: the JSON envelope {"License": {"Guid": ..., "DeviceSerialNumbers": [...]}} ---- */

static inline const char *stub_skip_space(const char *p)
{
    while (*p && isspace((unsigned char)*p))
        p++;
    return p;
}

/* End of the JSON value at p: after a string, object or array; at the ',' '}' ']' after others. */
static inline const char *stub_json_end(const char *p)
{
    int depth = 0;
    for (; *p; p++) {
        if (*p == '"') {
            for (p++; *p && *p != '"'; p++)
                if (*p == '\\' && p[1])
                    p++;
            if (!*p)
                return NULL;
            if (!depth)
                return p + 1;
        } else if (*p == '{' || *p == '[') {
            depth++;
        } else if (*p == '}' || *p == ']') {
            if (!depth)
                return p;
            if (!--depth)
                return p + 1;
        } else if (*p == ',' && !depth) {
            return p;
        }
    }
    return depth ? NULL : p;
}

/* The value of member key of the JSON object at object (its end goes to *end), or NULL. */
static inline const char *stub_json_member(const char *object, const char *key, const char **end)
{
    const char *p = stub_skip_space(object);
    if (*p != '{')
        return NULL;
    for (p = stub_skip_space(p + 1); *p == '"'; ) {
        const char *name = p + 1, *name_end = stub_json_end(p), *value;
        if (!name_end || *(p = stub_skip_space(name_end)) != ':')
            return NULL;
        value = stub_skip_space(p + 1);
        if (!(*end = stub_json_end(value)))
            return NULL;
        if ((size_t)(name_end - 1 - name) == strlen(key) && strncmp(name, key, strlen(key)) == 0)
            return value;
        p = stub_skip_space(*end);
        if (*p == ',')
            p = stub_skip_space(p + 1);
    }
    return NULL;
}

/* 1 when the "DeviceSerialNumbers" of the license JSON object lists serial (length bytes). */
static inline int stub_license_lists(const char *license, const char *serial, size_t length)
{
    const char *end, *p = stub_json_member(license, "DeviceSerialNumbers", &end);
    if (!p || *p != '[')
        return 0;
    for (p = stub_skip_space(p + 1); *p == '"'; ) {
        if (!(end = stub_json_end(p)))
            return 0;
        if ((size_t)(end - p - 2) == length && memcmp(p + 1, serial, length) == 0)
            return 1;
        p = stub_skip_space(end);
        if (*p == ',')
            p = stub_skip_space(p + 1);
    }
    return 0;
}

/* The guid as its item name: lower case, without braces; 0 when it is no guid. */
static inline int stub_guid_item(const char *guid, size_t length, char *item, size_t size)
{
    char text[40];
    int i, n = 0;
    for (i = 0; i < (int)length; i++) {
        char c = tolower((unsigned char)guid[i]);
        if (c == '{' || c == '}')
            continue;
        if (n == 36 || !(isxdigit((unsigned char)c) || c == '-'))
            return 0;
        text[n++] = c;
    }
    text[n] = 0;
    if (n != 36)
        return 0;
    snprintf(item, size, "license_%s", text);
    return 1;
}

static inline int stub_compare_names(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

/* The guids of the device's kept licenses, sorted; returns their number. */
static inline int stub_license_guids(const char *device, char ***guids)
{
    char path[1024];
    DIR *dir;
    struct dirent *e;
    int n = 0;
    *guids = NULL;
    stub_path(device, "", path, sizeof path);
    if (!(dir = opendir(path)))
        return 0;
    while ((e = readdir(dir)))
        if (strncmp(e->d_name, "license_", strlen("license_")) == 0) {
            *guids = realloc(*guids, (n + 1) * sizeof(char *));
            (*guids)[n++] = strdup(e->d_name + strlen("license_"));
        }
    closedir(dir);
    qsort(*guids, n, sizeof(char *), stub_compare_names);
    return n;
}

static inline void stub_free_guids(char **guids, int n)
{
    while (n--)
        free(guids[n]);
    free(guids);
}

/* ---- the DebugHandler of the SWIG-made libraries ---- */

/* Its entries, with the library's callback type: the handler registered with SetupDebugHandler is
 * debug_handler, its level debug_level; deleting it unregisters it. */
#define STUB_DEBUG_HANDLER(DebugFunc) \
    typedef struct { DebugFunc callback; } DebugHandler; \
    static DebugHandler *debug_handler; \
    static int debug_level; \
    void *CSharp_new_DebugHandler(void) { return calloc(1, sizeof(DebugHandler)); } \
    void CSharp_delete_DebugHandler(void *self) \
    { \
        if (self == debug_handler) \
            debug_handler = NULL; \
        free(self); \
    } \
    void CSharp_DebugHandler_director_connect(void *self, DebugFunc cb0) { ((DebugHandler *)self)->callback = cb0; } \
    void CSharp_SetupDebugHandler(void *handler, int level) \
    { \
        debug_handler = handler; \
        debug_level = level; \
    }

#endif
