/*
 * Device stand-in: this is not winscard.dll, nor a real writer or chip. It is a small
 * replacement for the PC/SC calls that src/HdPcsc.cs makes, with one reader whose programming
 * writer and HC32 chip are simulated in memory, so that the program runs where neither is.
 *
 * The writer: F0 xx (ISP mode), F1 rate and F5 xx (wait) answer 90 00; F2 off bytes compares
 * the chip's last raw reply, from byte off on, with the bytes (90 00 or 6A 80). Every other
 * script goes to the chip, whose reply comes back followed by 90 00.
 *
 * The chip: memory 0x00000000-0x0007FFFF, 0x00100000-0x00100FFF and 0x40200000-0x402003FF,
 * erased to FF when it is first powered and kept for the rest of the process. SCardConnect
 * writes the bytes given as hex in STANDIN_CHIP_NAME where the families keep their name.
 * It speaks the frames that start with 65 (L008, L011, L015, L022), 49 (L005, L006 once their
 * RAM code runs) and 48 or 47 (the boot loader of L005 and L006).
 *
 * Built by the Makefile as stubs/libwinscard.so.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SCARD_S_SUCCESS 0
#define SCARD_E_INVALID_HANDLE ((int)0x80100003)
#define SCARD_E_INSUFFICIENT_BUFFER ((int)0x80100008)
#define SCARD_E_UNKNOWN_READER ((int)0x80100009)
#define SCARD_E_NO_SERVICE ((int)0x8010001D)

#define FLASH_SIZE 0x80000u
#define INFO_BASE 0x00100000u
#define INFO_SIZE 0x1000u
#define EE_BASE 0x40200000u
#define EE_SIZE 0x400u

static const char READER[] = "Stand-in Writer 0";
static const uint8_t ATR[] = {0x3B, 0x02, 0x14, 0x50};
static const uint32_t NAME_ADDRS[] = {0x100C60, 0x100880, 0x100D90};

static uint8_t flash[FLASH_SIZE], info[INFO_SIZE], ee[EE_SIZE];
static int powered, card, protect, level, rewrites_left = 16;
static uint32_t base;
static uint8_t last[1024];      /* the chip's last raw reply */
static int last_len;

/* The chip memory at addr for n bytes, or NULL when it is not all inside one region. */
static uint8_t *mem(uint32_t addr, uint32_t n)
{
    uint64_t end = (uint64_t)addr + n;
    if (end <= FLASH_SIZE) return flash + addr;
    if (addr >= INFO_BASE && end <= INFO_BASE + INFO_SIZE) return info + (addr - INFO_BASE);
    if (addr >= EE_BASE && end <= EE_BASE + EE_SIZE) return ee + (addr - EE_BASE);
    return NULL;
}

static int blank(const uint8_t *p, uint32_t n)
{
    while (n--) if (*p++ != 0xFF) return 0;
    return 1;
}

static uint32_t le(const uint8_t *p, int n)
{
    uint32_t v = 0;
    while (n--) v = (v << 8) | p[n];
    return v;
}

static uint8_t sum8(const uint8_t *p, int n)
{
    uint8_t s = 0;
    while (n--) s += *p++;
    return s;
}

/* The CRC that HdHash.CRC16_Calc computes. */
static uint16_t crc16(const uint8_t *p, int n)
{
    uint16_t crc = 0xFFFF;
    while (n--) {
        uint8_t t = *p++ ^ (crc & 0xFF);
        t ^= (t & 0x0F) << 4;
        crc = (crc >> 8) ^ (t << 8) ^ (t << 3) ^ (t >> 4);
    }
    return crc ^ 0xFFFF;
}

/* Frames that start with 65: 65, length, command, arguments, CRC (low byte first). */
static int frame65(const uint8_t *in, int n, uint8_t *out)
{
    int status = 0, dn = 0;
    uint8_t *data = out + 3;
    if (n < 5 || in[1] != n - 4 || crc16(in, n - 2) != le(in + n - 2, 2)) {
        status = 1;
    } else {
        const uint8_t *a = in + 3;
        int an = n - 5;
        uint32_t addr = base + (an >= 2 ? le(a, 2) : 0);
        uint8_t *p;
        switch (in[2]) {
        case 0x10: case 0x11: case 0x30: break;
        case 0x27: base = le(a, 4); break;
        case 0x20: memset(flash, 0xFF, FLASH_SIZE); break;
        case 0x21: {
            uint32_t page = (addr >= EE_BASE) ? 4 : 512;
            addr &= ~(page - 1);
            if ((p = mem(addr, page)) != NULL) memset(p, 0xFF, page);
            else status = 1;
            break;
        }
        case 0x22: status = blank(flash, FLASH_SIZE) ? 0 : 1; break;
        case 0x28:
            if ((p = mem(addr, an - 2)) != NULL) memcpy(p, a + 2, an - 2);
            else status = 1;
            break;
        case 0x29:
            if ((p = mem(addr, a[2])) != NULL) memcpy(data, p, dn = a[2]);
            else status = 1;
            break;
        case 0x2B:
            protect = (a[0] == 0x00);
            if (rewrites_left > 0) rewrites_left--;
            data[0] = protect ? 0x00 : 0xFF;
            data[1] = rewrites_left;
            dn = 2;
            break;
        case 0x2C: data[0] = level = a[0]; dn = 1; break;
        default: status = 1;
        }
    }
    out[0] = 0x65;
    out[1] = 1 + dn;
    out[2] = status;
    uint16_t crc = crc16(out, 3 + dn);
    out[3 + dn] = crc & 0xFF;
    out[4 + dn] = crc >> 8;
    return 5 + dn;
}

/* Frames that start with 49: 49, command, address (4), length (2), payload, sum. */
static int frame49(const uint8_t *in, int n, uint8_t *out)
{
    int status = 0, dn = 0;
    uint8_t *data = out + 8;
    uint32_t addr = n >= 9 ? le(in + 2, 4) : 0;
    if (n < 9 || sum8(in, n - 1) != in[n - 1]) {
        status = 1;
    } else {
        uint32_t len = le(in + 6, 2);
        const uint8_t *pl = in + 8;
        int pn = n - 9;
        uint32_t cnt = pn >= 4 ? le(pl, 4) : 0;
        uint8_t *p;
        switch (in[1]) {
        case 0x01: break;
        case 0x02: memset(flash, 0xFF, FLASH_SIZE); protect = 0; break;
        case 0x03:
            if ((p = mem(addr & ~511u, 512)) != NULL) memset(p, 0xFF, 512);
            else status = 1;
            break;
        case 0x04:
            if ((p = mem(addr, pn)) != NULL) memcpy(p, pl, pn);
            else status = 1;
            break;
        case 0x05:
            if (len <= 512 && (p = mem(addr, len)) != NULL) memcpy(data, p, dn = len);
            else status = 1;
            break;
        case 0x06:
            if ((p = mem(addr, cnt)) != NULL) {
                uint16_t s = 0;
                for (uint32_t i = 0; i < cnt; i++) s += p[i];
                data[0] = s & 0xFF;
                data[1] = s >> 8;
                dn = 2;
            } else status = 1;
            break;
        case 0x07:
            if ((p = mem(addr, cnt)) != NULL) { data[0] = blank(p, cnt); dn = 1; }
            else status = 1;
            break;
        case 0x08: data[0] = protect ? 0x01 : 0x00; dn = 1; break;
        case 0x09: protect = 1; break;
        default: status = 1;
        }
    }
    out[0] = 0x49;
    out[1] = status;
    for (int i = 0; i < 4; i++) out[2 + i] = addr >> (8 * i);
    out[6] = dn & 0xFF;
    out[7] = dn >> 8;
    out[8 + dn] = sum8(out, 8 + dn);
    return 9 + dn;
}

/* The boot loader: 47 answers nothing; 48 answers 01 00 and FF (unprotected) or 00. */
static int frame48(const uint8_t *in, int n, uint8_t *out)
{
    static const uint8_t erase[] = {0x48, 0xB5, 0x34, 0x84, 0x52, 0xBF};
    if (in[0] == 0x47) return 0;
    if (n == sizeof erase && memcmp(in, erase, n) == 0) {
        memset(flash, 0xFF, FLASH_SIZE);
        protect = 0;
    }
    out[0] = 0x01;
    out[1] = 0x00;
    out[2] = protect ? 0x00 : 0xFF;
    return 3;
}

/* With STANDIN_NO_SERVICE set, the PC/SC service is taken as not running. */
int SCardEstablishContext(unsigned scope, int reserved1, int reserved2, int *context)
{
    *context = getenv("STANDIN_NO_SERVICE") == NULL;
    if (*context == 0) return SCARD_E_NO_SERVICE;
    return SCARD_S_SUCCESS;
}

int SCardReleaseContext(int context)
{
    return SCARD_S_SUCCESS;
}

/* One reader, as a list of NUL-ended names ending in a second NUL; lengths in characters. */
int SCardListReaders(int context, const uint8_t *groups, uint8_t *readers, int *len)
{
    int need = sizeof READER + 1;
    if (readers != NULL) {
        if (*len < need) return SCARD_E_INSUFFICIENT_BUFFER;
        memcpy(readers, READER, sizeof READER);
        readers[sizeof READER] = 0;
    }
    *len = need;
    return SCARD_S_SUCCESS;
}

int SCardConnect(int context, const char *reader, int share, int protocols, int *handle, int *active)
{
    if (reader == NULL || strcmp(reader, READER) != 0) return SCARD_E_UNKNOWN_READER;
    if (!powered) {
        memset(flash, 0xFF, sizeof flash);
        memset(info, 0xFF, sizeof info);
        memset(ee, 0xFF, sizeof ee);
        powered = 1;
    }
    const char *name = getenv("STANDIN_CHIP_NAME");
    for (int k = 0; name != NULL && k < 3; k++) {
        uint8_t *p = mem(NAME_ADDRS[k], strlen(name) / 2);
        for (size_t i = 0; p != NULL && i < strlen(name) / 2; i++) {
            char hex[3] = {name[2 * i], name[2 * i + 1], 0};
            p[i] = (uint8_t)strtoul(hex, NULL, 16);
        }
    }
    last_len = 0;
    *handle = card = 1;
    *active = 2;
    return SCARD_S_SUCCESS;
}

int SCardGetAttrib(int handle, unsigned attr, uint8_t *buf, int *len)
{
    if (handle != card || handle == 0) return SCARD_E_INVALID_HANDLE;
    if (*len < (int)sizeof ATR) return SCARD_E_INSUFFICIENT_BUFFER;
    memcpy(buf, ATR, sizeof ATR);
    *len = sizeof ATR;
    return SCARD_S_SUCCESS;
}

int SCardDisconnect(int handle, int disposition)
{
    card = 0;
    return SCARD_S_SUCCESS;
}

int SCardTransmit(int handle, void *send_pci, const uint8_t *in, int n, void *recv_pci, uint8_t *out, int *out_len)
{
    uint8_t sw1 = 0x90, sw2 = 0x00;
    int len = 0;
    if (handle != card || handle == 0) return SCARD_E_INVALID_HANDLE;
    if (n < 1) return SCARD_E_INSUFFICIENT_BUFFER;
    if ((in[0] & 0xF0) == 0xF0) {
        if (in[0] == 0xF2 && n >= 2) {
            int off = in[1], cn = n - 2;
            if (off + cn > last_len || memcmp(last + off, in + 2, cn) != 0) { sw1 = 0x6A; sw2 = 0x80; }
        }
    } else {
        uint8_t reply[sizeof last];
        if (in[0] == 0x65) len = frame65(in, n, reply);
        else if (in[0] == 0x49) len = frame49(in, n, reply);
        else if (in[0] == 0x47 || in[0] == 0x48) len = frame48(in, n, reply);
        memcpy(last, reply, len);
        last_len = len;
        if (*out_len < len + 2) return SCARD_E_INSUFFICIENT_BUFFER;
        memcpy(out, reply, len);
    }
    out[len] = sw1;
    out[len + 1] = sw2;
    *out_len = len + 2;
    return SCARD_S_SUCCESS;
}
