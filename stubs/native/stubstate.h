/*
 * Shared part of the native stand-ins in stubs/native (not a vendor library).
 *
 * STUB_DEVICES names the attached devices, separated by ';' (e.g.
 * "PENTA\VID_1ACA&PID_0205\0001;PAGESCAN;SWIPE;ICON;SCR;RFID"). STUB_STATE is the folder in which
 * the stand-ins keep what is written to a device (default /tmp/deviceupdater-stubs): one folder per
 * device, named after its entry with '\', '/', '&' and ':' turned into '_', one file per item.
 */
#ifndef STUBSTATE_H
#define STUBSTATE_H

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

#endif
