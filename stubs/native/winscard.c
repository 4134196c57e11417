/*
 * Stand-in for winscard, the PC/SC library (not the system's library), with the functions
 * DeviceUpdater's WinSCard class calls (Windows types: DWORD/LONG 32-bit, handles pointer-sized).
 *
 * Readers: the STUB_DEVICES entry "SCR" is the smart card reader "CALREFEN GmbH SmartCard Reader 0",
 * "RFID" an RFID reader "CALREFEN GmbH RFID Reader 0". A reader answers the reader's own commands
 * (escape commands FF 68 00 <command> ...) sent with SCardControl: firmware version (01), compile
 * date (10) and time (11), EEPROM value of a key (13), set a key's value (14), maintenance mode (02,
 * the reader then leaves PC/SC for its USB-drive mode), RF field reset (19), activate antennas (08),
 * each with data and status word 90 00; a key other than 0-2 gets 6A 88, an unknown escape command
 * 6D 00. Any other command (the APDUs of an RFID configuration) is answered 90 00. Each command that
 * is not a query is appended as a hex line to the item "apdus".
 *
 * Kept items per reader: firmware_version, firmware_compile_date, firmware_compile_time (text;
 * defaults 1.00, Jan 15 2026, 10:00:00), serial_number, production_id, pcb_revision (EEPROM keys 0,
 * 1, 2: the raw value bytes; defaults SCR0001, SCR01, 00 01 00), usb_drive_mode (while kept the
 * reader is in USB-drive mode and not listed; removing it plugs the reader in again), apdus.
 */
#include <stdint.h>
#include "stubstate.h"

#define SCARD_S_SUCCESS 0
#define SCARD_E_INVALID_HANDLE ((int32_t)0x80100003)
#define SCARD_E_INVALID_PARAMETER ((int32_t)0x80100004)
#define SCARD_E_INSUFFICIENT_BUFFER ((int32_t)0x80100008)
#define SCARD_E_UNKNOWN_READER ((int32_t)0x80100009)
#define SCARD_E_READER_UNAVAILABLE ((int32_t)0x80100017)
#define SCARD_E_NO_READERS_AVAILABLE ((int32_t)0x8010002E)

/* SCARD_CTL_CODE(3500) as on Windows. */
#define IOCTL_CCID_ESCAPE ((0x31 << 16) | (3500 << 2))

/* The readers; a card handle is the index + 1. */
static const struct { const char *entry; const char *name; } readers[] = {
    { "SCR", "CALREFEN GmbH SmartCard Reader 0" },
    { "RFID", "CALREFEN GmbH RFID Reader 0" },
};
#define READER_COUNT (int)(sizeof readers / sizeof readers[0])

static const char *eeprom_items[] = { "serial_number", "production_id", "pcb_revision" };

/* 1 when the reader is attached and in PC/SC mode; its STUB_DEVICES entry goes to entry. */
static int reader_present(int i, char *entry, size_t size)
{
    if (!stub_find_device(readers[i].entry, entry, size))
        return 0;
    unsigned char *mode = stub_read(entry, "usb_drive_mode", NULL);
    int present = mode == NULL;
    free(mode);
    return present;
}

static int32_t le32(const unsigned char *p)
{
    return (int32_t)(p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24);
}

/* The kept text item (malloc'd) as answer data. */
static unsigned char *text_value(const char *entry, const char *item, const char *fallback, size_t *length)
{
    char *text = stub_read_text(entry, item, fallback);
    *length = strlen(text);
    return (unsigned char *)text;
}

/* The kept value of an EEPROM key (malloc'd), or its default. */
static unsigned char *eeprom_value(const char *entry, int32_t key, size_t *length)
{
    static const unsigned char pcb_revision[] = { 0, 1, 0 };
    unsigned char *value = stub_read(entry, eeprom_items[key], length);
    if (value)
        return value;
    if (key != 2) {
        value = (unsigned char *)strdup(key == 0 ? "SCR0001" : "SCR01");
        *length = strlen((char *)value);
        return value;
    }
    *length = sizeof pcb_revision;
    value = malloc(*length);
    memcpy(value, pcb_revision, *length);
    return value;
}

int32_t SCardEstablishContext(int32_t dwScope, void *pvReserved1, void *pvReserved2, intptr_t *phContext)
{
    *phContext = 1;
    return SCARD_S_SUCCESS;
}

int32_t SCardListReaders(intptr_t hContext, const char *mszGroups, char *mszReaders, int32_t *pcchReaders)
{
    char list[256], entry[512];
    int32_t length = 0;
    int i;
    for (i = 0; i < READER_COUNT; i++)
        if (reader_present(i, entry, sizeof entry)) {
            strcpy(list + length, readers[i].name);
            length += strlen(readers[i].name) + 1;
        }
    if (length == 0)
        return SCARD_E_NO_READERS_AVAILABLE;
    list[length++] = 0;
    if (mszReaders) {
        if (*pcchReaders < length)
            return SCARD_E_INSUFFICIENT_BUFFER;
        memcpy(mszReaders, list, length);
    }
    *pcchReaders = length;
    return SCARD_S_SUCCESS;
}

int32_t SCardConnect(intptr_t hContext, const char *szReader, int32_t dwShareMode, int32_t dwPreferredProtocols,
                     intptr_t *phCard, int32_t *pdwActiveProtocol)
{
    char entry[512];
    int i;
    for (i = 0; i < READER_COUNT; i++)
        if (strcmp(szReader, readers[i].name) == 0 && reader_present(i, entry, sizeof entry)) {
            *phCard = i + 1;
            *pdwActiveProtocol = 0;
            return SCARD_S_SUCCESS;
        }
    return SCARD_E_UNKNOWN_READER;
}

int32_t SCardDisconnect(intptr_t hCard, int32_t dwDisposition)
{
    return hCard >= 1 && hCard <= READER_COUNT ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

int32_t SCardControl(intptr_t hCard, int32_t dwControlCode, const unsigned char *lpInBuffer, int32_t cbInBufferSize,
                     unsigned char *lpOutBuffer, int32_t cbOutBufferSize, int32_t *lpBytesReturned)
{
    const unsigned char *c = lpInBuffer;
    int32_t n = cbInBufferSize, key, size, i;
    char entry[512], path[1024];
    unsigned char *data = NULL, sw1 = 0x90, sw2 = 0x00;
    size_t length = 0;
    int keep = 1;

    if (hCard < 1 || hCard > READER_COUNT)
        return SCARD_E_INVALID_HANDLE;
    if (!reader_present(hCard - 1, entry, sizeof entry))
        return SCARD_E_READER_UNAVAILABLE;
    if (dwControlCode != IOCTL_CCID_ESCAPE)
        return SCARD_E_INVALID_PARAMETER;

    if (n >= 4 && c[0] == 0xFF && c[1] == 0x68 && c[2] == 0x00) {
        switch (c[3]) {
        case 0x01:
            keep = 0;
            data = text_value(entry, "firmware_version", "1.00", &length);
            break;
        case 0x10:
            keep = 0;
            data = text_value(entry, "firmware_compile_date", "Jan 15 2026", &length);
            break;
        case 0x11:
            keep = 0;
            data = text_value(entry, "firmware_compile_time", "10:00:00", &length);
            break;
        case 0x13: /* FF 68 00 13 02 <key: 4 bytes little-endian> 01 */
            keep = 0;
            key = n >= 9 ? le32(c + 5) : -1;
            if (key < 0 || key > 2) {
                sw1 = 0x6A;
                sw2 = 0x88;
            } else {
                data = eeprom_value(entry, key, &length);
            }
            break;
        case 0x14: /* FF 68 00 14 <length: 4 bytes> <key: 4 bytes> <value> 01 */
            size = n >= 12 ? le32(c + 4) : -1;
            key = n >= 12 ? le32(c + 8) : -1;
            if (key < 0 || key > 2 || size < 0 || size > n - 12) {
                sw1 = 0x6A;
                sw2 = 0x88;
            } else {
                stub_write(entry, eeprom_items[key], c + 12, size);
            }
            break;
        case 0x02:
            stub_write(entry, "usb_drive_mode", "1\n", 2);
            break;
        case 0x08:
        case 0x19:
            break;
        default:
            sw1 = 0x6D;
            sw2 = 0x00;
        }
    }

    if (keep) {
        stub_path(entry, "apdus", path, sizeof path);
        FILE *f = fopen(path, "a");
        for (i = 0; i < n; i++)
            fprintf(f, "%02X", c[i]);
        fputc('\n', f);
        fclose(f);
    }
    if ((int32_t)length + 2 > cbOutBufferSize) {
        free(data);
        return SCARD_E_INSUFFICIENT_BUFFER;
    }
    if (length)
        memcpy(lpOutBuffer, data, length);
    lpOutBuffer[length] = sw1;
    lpOutBuffer[length + 1] = sw2;
    *lpBytesReturned = (int32_t)length + 2;
    free(data);
    return SCARD_S_SUCCESS;
}
