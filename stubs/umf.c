/* umf.c: a plain stand-in for umf.dll, the card reader's driver, which drives a device these
   machines lack. It keeps one reader in memory, with one Mifare 1K card and one Ultralight card
   in its field. Every call returns 0 on success and nonzero on failure. */
#include <string.h>
#include <stdio.h>

static unsigned char card[64][16];   /* Mifare 1K: 16 sectors of 4 blocks, the last a trailer */
static unsigned char ultra[64];      /* Ultralight: 16 pages of 4 bytes */
static unsigned char keys[8][16][6]; /* the keys loaded, by mode and sector */
static int halted, open_sector = -1;
static unsigned int reg;             /* the reader's value register */

__attribute__((constructor)) static void setup(void)
{
    static const unsigned char trailer[16] = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x07,
                                               0x80, 0x69, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
    int s;
    for (s = 0; s < 16; s++)
        memcpy(card[s * 4 + 3], trailer, 16);
    memcpy(card[0], "\x1A\x2B\x3C\x4D", 4);
    memcpy(ultra, "\x04\x11\x22\x33\x44\x55\x66", 7);
}

void hex_a(const unsigned char *hex, char *a, short len)
{
    static const char digits[] = "0123456789ABCDEF";
    int i;
    for (i = 0; i < len; i++) {
        a[2 * i] = digits[hex[i] >> 4];
        a[2 * i + 1] = digits[hex[i] & 15];
    }
}

int fw_init(short port, int baud) { return 0; }
int fw_exit(int icdev) { return 0; }
int fw_config_card(int icdev, unsigned char flags) { return 0; }
int fw_beep(int icdev, unsigned int msec) { return 0; }

int fw_getver(int icdev, unsigned char *buff)
{
    strcpy((char *)buff, "umf stand-in 1.0");
    return 0;
}

short fw_reset(int icdev, unsigned short msec)
{
    halted = 0;
    open_sector = -1;
    return 0;
}

int fw_halt(int icdev)
{
    halted = 1;
    open_sector = -1;
    return 0;
}

/* mode 0 finds idle cards only, mode 1 halted ones too */
int fw_request(int icdev, unsigned char mode, unsigned int *tagtype)
{
    if (halted && mode == 0)
        return 1;
    halted = 0;
    tagtype[0] = 4;
    return 0;
}

int fw_anticoll(int icdev, unsigned char bcnt, unsigned long long *snr)
{
    unsigned int serial;
    memcpy(&serial, card[0], 4); /* little-endian, as on the hosts this runs on */
    snr[0] = serial;
    return 0;
}

int fw_select(int icdev, unsigned int snr, unsigned char *size)
{
    if (memcmp(&snr, card[0], 4))
        return 1;
    size[0] = 8;
    return 0;
}

int fw_card(int icdev, unsigned char mode, unsigned long long *snr)
{
    unsigned int tagtype;
    unsigned char size;
    return fw_request(icdev, mode, &tagtype) || fw_anticoll(icdev, 0, snr)
        || fw_select(icdev, (unsigned int)snr[0], &size);
}

int fw_card_hex(int icdev, unsigned char mode, unsigned char *snrbuf)
{
    unsigned long long snr;
    if (fw_card(icdev, mode, &snr))
        return 1;
    hex_a(card[0], (char *)snrbuf, 4);
    snrbuf[8] = 0;
    return 0;
}

/* modes 0-3 hold key A, 4-7 key B */
int fw_load_key(int icdev, unsigned char mode, unsigned char secnr, unsigned char *key)
{
    if (mode > 7 || secnr > 15)
        return 1;
    memcpy(keys[mode][secnr], key, 6);
    return 0;
}

int fw_authentication(int icdev, unsigned char mode, unsigned char secnr)
{
    if (mode > 7 || secnr > 15 || halted)
        return 1;
    open_sector = memcmp(keys[mode][secnr], card[secnr * 4 + 3] + (mode < 4 ? 0 : 10), 6) ? -1 : secnr;
    return open_sector < 0;
}

static int usable(unsigned char adr)
{
    return adr / 4 == open_sector;
}

int fw_read(int icdev, unsigned char adr, unsigned char *data)
{
    if (!usable(adr))
        return 1;
    memcpy(data, card[adr], 16);
    return 0;
}

int fw_write(int icdev, unsigned char adr, unsigned char *data)
{
    if (!usable(adr))
        return 1;
    memcpy(card[adr], data, 16);
    return 0;
}

short fw_read_hex(int icdev, unsigned char adr, char *data)
{
    if (!usable(adr))
        return 1;
    hex_a(card[adr], data, 16);
    data[32] = 0;
    return 0;
}

short fw_write_hex(int icdev, unsigned char adr, const char *data)
{
    unsigned char bytes[16];
    int i;
    if (strlen(data) != 32 || strspn(data, "0123456789ABCDEFabcdef") != 32)
        return 1;
    for (i = 0; i < 16; i++)
        sscanf(data + 2 * i, "%2hhx", &bytes[i]);
    return fw_write(icdev, adr, bytes);
}

/* a value block: the value, its inverse and the value, then the address, its inverse, the address, its inverse */
static void put_value(unsigned char adr, unsigned int value)
{
    unsigned int words[3] = { value, ~value, value };
    memcpy(card[adr], words, 12);
    card[adr][12] = card[adr][14] = adr;
    card[adr][13] = card[adr][15] = ~adr;
}

static int get_value(unsigned char adr, unsigned int *value)
{
    unsigned int words[3];
    unsigned char *b;
    if (!usable(adr))
        return 1;
    b = card[adr];
    memcpy(words, b, 12);
    if (words[0] != words[2] || words[1] != ~words[0] || b[12] != b[14] || b[13] != b[15]
        || (unsigned char)~b[12] != b[13])
        return 1;
    *value = words[0];
    return 0;
}

int fw_initval(int icdev, unsigned char adr, unsigned int value)
{
    if (!usable(adr))
        return 1;
    put_value(adr, value);
    return 0;
}

int fw_readval(int icdev, unsigned char adr, unsigned int *value)
{
    return get_value(adr, value);
}

static int add_value(unsigned char adr, unsigned int value)
{
    if (get_value(adr, &reg))
        return 1;
    reg += value;
    put_value(adr, reg);
    return 0;
}

int fw_increment(int icdev, unsigned char adr, unsigned int value) { return add_value(adr, value); }
int fw_decrement(int icdev, unsigned char adr, unsigned int value) { return add_value(adr, -value); }
int fw_restore(int icdev, unsigned char adr) { return get_value(adr, &reg); }

int fw_transfer(int icdev, unsigned char adr)
{
    return fw_initval(icdev, adr, reg);
}

int fw_changeb3(int icdev, unsigned char secnr, unsigned char *keya, unsigned char *ctrlw,
                unsigned char bk, unsigned char *keyb)
{
    unsigned char *trailer;
    if (secnr != open_sector)
        return 1;
    trailer = card[secnr * 4 + 3];
    memcpy(trailer, keya, 6);
    memcpy(trailer + 6, ctrlw, 4);
    memcpy(trailer + 10, keyb, 6);
    return 0;
}

int fw_request_ultralt(int icdev, unsigned char mode) { return 0; }

int fw_anticall_ultralt(int icdev, unsigned long long *snr)
{
    snr[0] = 0;
    memcpy(snr, ultra, 7);
    return 0;
}

int fw_select_ultralt(int icdev, unsigned long long snr)
{
    return memcmp(&snr, ultra, 7) != 0;
}

int fw_write_ultralt(int icdev, unsigned char page, unsigned char *wdata)
{
    if (page > 15)
        return 1;
    memcpy(ultra + page * 4, wdata, 4);
    return 0;
}

/* the page and the three after it, rolling over past the last */
int fw_read_ultralt(int icdev, unsigned char page, unsigned char *rdata)
{
    int i;
    if (page > 15)
        return 1;
    for (i = 0; i < 16; i++)
        rdata[i] = ultra[(page * 4 + i) % 64];
    return 0;
}
