/*
 * Stand-in for the ThesyconCom native library through which the WHS connection plugin reaches a
 * headset over USB. It holds one device: a memory image, a connection state, two codecs with
 * their registers, the ANC state and the audio endpoint IDs, and answers the ACPH command IDs of
 * ACPH_Commands.cs (1001-1012, 1201-1204) from them. What SetData wrote, GetData reads back;
 * erase clears.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

#define MEM_SIZE        0x100000u
#define MAX_REGS        256
#define NUM_CODECS      2
#define TARGET_VERSION  0x012A7Bu   /* TGTV.BADGER_ACDB */

enum { ERR_NONE = 0, ERR_NOT_INITIALIZED = 1, ERR_NO_DEVICE = 2, ERR_NOT_CONNECTED = 3,
       ERR_UNKNOWN_COMMAND = 4, ERR_BAD_LENGTH = 5, ERR_OUT_OF_RANGE = 6, ERR_NO_REQUEST = 7,
       ERR_NOT_FOUND = 8 };

enum { CMD_GET_TARGETVERSION = 1001, CMD_CHECK_CONNECTION, CMD_QUERY_DRIVER_SVC_VERSION,
       CMD_GET_DATA, CMD_SET_DATA, CMD_ERASE_DATA, CMD_GET_CODEC_INFO, CMD_GET_REG_DATA,
       CMD_SET_REG_DATA, CMD_GET_CODEC_INFO_V2, CMD_GET_REG_DATA_V2, CMD_SET_REG_DATA_V2,
       CMD_QUERY_AUDIO_SVC_VERSION = 1201, CMD_GET_IMAGE_INFO, CMD_ENABLE_ANC, CMD_UPDATE_EP_IDS };

typedef struct { uint32_t handle, id; int32_t value; } reg_t;

/* The one headset behind the USB bus. */
static struct {
    uint8_t  mem[MEM_SIZE];
    int      mem_ready;
    uint32_t img_lo, img_hi;          /* extent written since the last erase that covered it */
    int      connected;
    int      read_pending; uint32_t read_addr, read_size;
    int      reg_pending;  uint32_t reg_handle, reg_id;
    reg_t    regs[MAX_REGS]; int nregs;
    uint32_t anc_flag, anc_dev;
    uint32_t ep_ref, ep_src, ep_sink, ep_prev; int ep_pending;
} dev;

typedef struct { int in_use; int initialized; int simulation; } instance_t;

/* Instances are never freed: a closed one stays invalid, so a handle kept after closing it is
   answered with ERR_NOT_INITIALIZED instead of touching freed memory. */
#define MAX_INSTANCES 1024
static instance_t instances[MAX_INSTANCES];

static const uint32_t codec_ids[NUM_CODECS] = { 0x0000A101u, 0x0000A102u };

static uint32_t rd32(const uint8_t *p) { uint32_t v; memcpy(&v, p, 4); return v; }
static void wr32(uint8_t *p, uint32_t v) { memcpy(p, &v, 4); }

static void init_device(void)
{
    if (!dev.mem_ready) {
        memset(dev.mem, 0xFF, sizeof dev.mem);
        dev.mem_ready = 1;
    }
}

static int fail(uint32_t *err, uint32_t code) { if (err) *err = code; return 0; }
static int ok(uint32_t *err) { if (err) *err = ERR_NONE; return 1; }

static reg_t *find_reg(uint32_t handle, uint32_t id, int create)
{
    for (int i = 0; i < dev.nregs; i++)
        if (dev.regs[i].handle == handle && dev.regs[i].id == id)
            return &dev.regs[i];
    if (!create || dev.nregs >= MAX_REGS)
        return NULL;
    dev.regs[dev.nregs].handle = handle;
    dev.regs[dev.nregs].id = id;
    dev.regs[dev.nregs].value = 0;
    return &dev.regs[dev.nregs++];
}

static int check_ready(instance_t *inst, uint32_t *err)
{
    if (inst == NULL || !inst->initialized) return fail(err, ERR_NOT_INITIALIZED);
    if (!dev.connected) return fail(err, ERR_NOT_CONNECTED);
    return 1;
}

void *CreateInstanceOfThesyconCOM(void)
{
    init_device();
    for (int i = 0; i < MAX_INSTANCES; i++) {
        if (!instances[i].in_use) {
            memset(&instances[i], 0, sizeof instances[i]);
            instances[i].in_use = 1;
            return &instances[i];
        }
    }
    return NULL;
}

static int initialize(instance_t *inst, const uint16_t *name, uint32_t *err)
{
    if (inst == NULL) return fail(err, ERR_NOT_INITIALIZED);
    if (name == NULL || name[0] == 0) return fail(err, ERR_NOT_FOUND);
    inst->initialized = 1;
    return ok(err);
}

unsigned char InitializeThesyconCOMByDllName(void *obj, const uint16_t *dllName, uint32_t *err)
{
    return (unsigned char)initialize((instance_t *)obj, dllName, err);
}

unsigned char InitializeThesyconCOMByDllGUID(void *obj, const uint16_t *dllID, uint32_t *err)
{
    return (unsigned char)initialize((instance_t *)obj, dllID, err);
}

void *CloseThesyconCOM(void *obj)
{
    instance_t *inst = (instance_t *)obj;
    if (inst != NULL)
        inst->initialized = 0;
    return NULL;
}

unsigned char FindTUsbDeviceInfo(void *obj, int *count, uint32_t *err)
{
    instance_t *inst = (instance_t *)obj;
    if (count) *count = 0;
    if (inst == NULL || !inst->initialized) return (unsigned char)fail(err, ERR_NOT_INITIALIZED);
    if (count) *count = 1;
    return (unsigned char)ok(err);
}

unsigned char ConnectDeviceByIndex(void *obj, int index, uint32_t *err)
{
    instance_t *inst = (instance_t *)obj;
    if (inst == NULL || !inst->initialized) return (unsigned char)fail(err, ERR_NOT_INITIALIZED);
    if (index != 0) return (unsigned char)fail(err, ERR_NO_DEVICE);
    dev.connected = 1;
    return (unsigned char)ok(err);
}

unsigned char DisconnectDevice(void *obj, uint32_t *err)
{
    if (!check_ready((instance_t *)obj, err)) return 0;
    dev.connected = 0;
    dev.read_pending = dev.reg_pending = dev.ep_pending = 0;
    return (unsigned char)ok(err);
}

/* Simulation mode: the instance reaches the same device, named by an existing simulation DLL. */
unsigned char SetSimulationMode(void *obj, const uint16_t *dllLocation, const uint16_t *acdbDir, uint32_t *err)
{
    instance_t *inst = (instance_t *)obj;
    char path[4096];
    size_t n = 0;
    (void)acdbDir;
    if (inst == NULL || !inst->initialized) return (unsigned char)fail(err, ERR_NOT_INITIALIZED);
    if (dllLocation == NULL) return (unsigned char)fail(err, ERR_NOT_FOUND);
    for (; dllLocation[n] != 0 && n < sizeof path - 1; n++)
        path[n] = (char)(dllLocation[n] < 0x80 ? dllLocation[n] : '?');
    path[n] = 0;
    FILE *f = fopen(path, "rb");
    if (f == NULL) return (unsigned char)fail(err, ERR_NOT_FOUND);
    fclose(f);
    inst->simulation = 1;
    dev.connected = 1;
    return (unsigned char)ok(err);
}

unsigned char GetData(void *obj, uint16_t cmd, uint16_t size, uint8_t *buf, uint32_t *err)
{
    if (!check_ready((instance_t *)obj, err)) return 0;
    if (buf == NULL && size > 0) return (unsigned char)fail(err, ERR_BAD_LENGTH);

    switch (cmd) {
    case CMD_GET_TARGETVERSION:
    case CMD_CHECK_CONNECTION:
        if (size != 4) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        wr32(buf, cmd == CMD_GET_TARGETVERSION ? TARGET_VERSION : 1u);
        return (unsigned char)ok(err);
    case CMD_QUERY_DRIVER_SVC_VERSION:
    case CMD_QUERY_AUDIO_SVC_VERSION:
        if (size != 8) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        wr32(buf, 1u);
        wr32(buf + 4, cmd == CMD_QUERY_DRIVER_SVC_VERSION ? 1u : 0u);
        return (unsigned char)ok(err);
    case CMD_GET_DATA:
        if (!dev.read_pending) return (unsigned char)fail(err, ERR_NO_REQUEST);
        if (size != dev.read_size) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        memcpy(buf, dev.mem + dev.read_addr, size);
        dev.read_pending = 0;
        return (unsigned char)ok(err);
    case CMD_GET_CODEC_INFO:
        if (size != 12) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        wr32(buf, codec_ids[0]); wr32(buf + 4, 1u); wr32(buf + 8, 0u);
        return (unsigned char)ok(err);
    case CMD_GET_CODEC_INFO_V2:
        if (size != 4 + NUM_CODECS * 16) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        wr32(buf, NUM_CODECS);
        for (uint32_t i = 0; i < NUM_CODECS; i++) {
            wr32(buf + 4 + i * 16, codec_ids[i]);
            wr32(buf + 8 + i * 16, i);
            wr32(buf + 12 + i * 16, 1u);
            wr32(buf + 16 + i * 16, 2u);
        }
        return (unsigned char)ok(err);
    case CMD_GET_REG_DATA:
    case CMD_GET_REG_DATA_V2: {
        if (!dev.reg_pending) return (unsigned char)fail(err, ERR_NO_REQUEST);
        if (size != 4) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        reg_t *r = find_reg(dev.reg_handle, dev.reg_id, 0);
        wr32(buf, r ? (uint32_t)r->value : 0u);
        dev.reg_pending = 0;
        return (unsigned char)ok(err);
    }
    case CMD_GET_IMAGE_INFO:
        if (size != 8) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        wr32(buf, dev.img_hi > dev.img_lo ? dev.img_lo : 0u);
        wr32(buf + 4, dev.img_hi > dev.img_lo ? dev.img_hi - dev.img_lo : 0u);
        return (unsigned char)ok(err);
    case CMD_UPDATE_EP_IDS:
        if (!dev.ep_pending) return (unsigned char)fail(err, ERR_NO_REQUEST);
        if (size != 4) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        wr32(buf, dev.ep_prev);
        dev.ep_pending = 0;
        return (unsigned char)ok(err);
    default:
        return (unsigned char)fail(err, ERR_UNKNOWN_COMMAND);
    }
}

unsigned char SetData(void *obj, uint16_t cmd, uint16_t size, const uint8_t *buf, uint32_t *err)
{
    if (!check_ready((instance_t *)obj, err)) return 0;
    if (buf == NULL && size > 0) return (unsigned char)fail(err, ERR_BAD_LENGTH);

    switch (cmd) {
    case CMD_GET_DATA: {
        if (size != 8) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        uint32_t addr = rd32(buf), len = rd32(buf + 4);
        if (addr > MEM_SIZE || len > MEM_SIZE - addr || len > 0xFFFFu) return (unsigned char)fail(err, ERR_OUT_OF_RANGE);
        dev.read_addr = addr; dev.read_size = len; dev.read_pending = 1;
        return (unsigned char)ok(err);
    }
    case CMD_SET_DATA: {
        if (size < 8) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        uint32_t addr = rd32(buf), len = rd32(buf + 4);
        if (len != (uint32_t)size - 8) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        if (addr > MEM_SIZE || len > MEM_SIZE - addr) return (unsigned char)fail(err, ERR_OUT_OF_RANGE);
        memcpy(dev.mem + addr, buf + 8, len);
        if (len > 0) {
            if (dev.img_hi <= dev.img_lo) { dev.img_lo = addr; dev.img_hi = addr + len; }
            else {
                if (addr < dev.img_lo) dev.img_lo = addr;
                if (addr + len > dev.img_hi) dev.img_hi = addr + len;
            }
        }
        return (unsigned char)ok(err);
    }
    case CMD_ERASE_DATA: {
        if (size != 12) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        uint32_t addr = rd32(buf), len = rd32(buf + 4), block = rd32(buf + 8);
        if (block == 0) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        /* Whole blocks are erased: the range is widened to block boundaries. */
        uint32_t start = addr - addr % block;
        uint64_t end = (uint64_t)addr + len;
        if (end % block) end += block - end % block;
        if (end > MEM_SIZE) return (unsigned char)fail(err, ERR_OUT_OF_RANGE);
        memset(dev.mem + start, 0xFF, (size_t)(end - start));
        if (start <= dev.img_lo && end >= dev.img_hi) dev.img_lo = dev.img_hi = 0;
        return (unsigned char)ok(err);
    }
    case CMD_GET_REG_DATA:
        if (size != 4) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        dev.reg_handle = 0; dev.reg_id = rd32(buf); dev.reg_pending = 1;
        return (unsigned char)ok(err);
    case CMD_GET_REG_DATA_V2:
        if (size != 8) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        if (rd32(buf) >= NUM_CODECS) return (unsigned char)fail(err, ERR_OUT_OF_RANGE);
        dev.reg_handle = rd32(buf); dev.reg_id = rd32(buf + 4); dev.reg_pending = 1;
        return (unsigned char)ok(err);
    case CMD_SET_REG_DATA:
    case CMD_SET_REG_DATA_V2: {
        const uint8_t *p = buf;
        uint32_t handle = 0;
        if (cmd == CMD_SET_REG_DATA_V2) {
            if (size != 16) return (unsigned char)fail(err, ERR_BAD_LENGTH);
            handle = rd32(p); p += 4;
            if (handle >= NUM_CODECS) return (unsigned char)fail(err, ERR_OUT_OF_RANGE);
        } else if (size != 12) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        reg_t *r = find_reg(handle, rd32(p), 1);
        if (r == NULL) return (unsigned char)fail(err, ERR_OUT_OF_RANGE);
        uint32_t mask = rd32(p + 4), value = rd32(p + 8);
        r->value = (int32_t)(((uint32_t)r->value & ~mask) | (value & mask));
        return (unsigned char)ok(err);
    }
    case CMD_ENABLE_ANC:
        if (size != 8) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        dev.anc_flag = rd32(buf); dev.anc_dev = rd32(buf + 4);
        return (unsigned char)ok(err);
    case CMD_UPDATE_EP_IDS:
        if (size != 12) return (unsigned char)fail(err, ERR_BAD_LENGTH);
        dev.ep_prev = dev.ep_sink;
        dev.ep_ref = rd32(buf); dev.ep_src = rd32(buf + 4); dev.ep_sink = rd32(buf + 8);
        dev.ep_pending = 1;
        return (unsigned char)ok(err);
    default:
        return (unsigned char)fail(err, ERR_UNKNOWN_COMMAND);
    }
}
