/*
 * Stand-in for the KalAccess library through which KymeraTransporter (036) reaches a Kymera chip.
 * It holds one chip: a word memory, two running operators with their parameters, defaults, use
 * case IDs, capability versions and MIPS loads, the connections between them and the codec, a
 * persistence store, heap and pool figures with their low watermarks, the profiler switch, the
 * pending system events and a queue of reply signals. It answers the calls KymeraTransporter
 * makes: device list, connect, disconnect, memory reads and writes, the Kymera signals that 036
 * sends (operator messages, operator, capability and connection lists, endpoint types,
 * persistence entries, build information, memory and MIPS usage, watermark clearing, profiler,
 * licence status, system events) and chip information, all from that state. It licenses no
 * feature.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MEM_WORDS   0x10000u
#define NUM_OPS     2
#define NUM_PARAMS  32          /* parameters per operator, two 16-bit words each */
#define MAX_REPLY   512
#define MAX_QUEUE   8
#define MANGLE_32   0x1000u
#define HEAP_WORDS  0x4000u
#define POOL_WORDS  (MAX_QUEUE * (MAX_REPLY + 2))   /* queued replies, with their ID and length */
#define MAX_PS      4           /* persistence entries */
#define PS_WORDS    256         /* words per persistence entry */
#define NUM_CONNS   3
#define NUM_EPS     2           /* endpoints of the chip's own devices */

enum { OK = 0, ERR_INDEX = 1, ERR_NOT_CONNECTED = 2, ERR_RANGE = 3, ERR_ARGS = 4, ERR_QUEUE = 5,
       ERR_WORKSPACE = 6, NO_MESSAGE = 1 };

/* Signal IDs (EOBPMSignalReqResIDs) and operator message IDs (EOPMSGCommonIDCmds). */
enum { SIG_GET_OPID_LIST_REQ = 0x4242, SIG_OPERATOR_MESSAGE_REQ = 0x4343, SIG_GET_CONN_LIST_REQ = 0x4444,
       SIG_GET_INSTALLED_CAPID_LIST_REQ = 0x4446, SIG_GET_ENDPOINT_TYPE_REQ = 0x4545,
       SIG_WRITE_PS_ENTRY_REQ = 0x4848, SIG_READ_PS_ENTRY_REQ = 0x4949, SIG_GET_BUILD_INFO_REQ = 0x4A4A,
       SIG_GET_MEM_USAGE_REQ = 0x4A4C, SIG_CLEAR_MEM_WATERMARKS_REQ = 0x4A4E, SIG_GET_MIPS_USAGE_REQ = 0x4A50,
       SIG_LICENCE_STATUS_REQ = 0x4A52, SIG_SYSTEM_EVENT_REQ = 0x4A54, SIG_ENABLE_PROFILER_REQ = 0x4A56 };
enum { OPMSG_GET_CAPABILITY_VERSION = 0x1000, OPMSG_GET_PARAMS = 0x2003, OPMSG_GET_DEFAULTS = 0x2004,
       OPMSG_SET_PARAMS = 0x2005, OPMSG_SET_UCID = 0x2007, OPMSG_GET_LOGICAL_PS_ID = 0x2008 };
enum { RESULT_NORMAL_STATE = 0, RESULT_INVALID_PARAMETER = 3 };
enum { STATUS_OK = 0, STATUS_CMD_FAILED = 0x1000, STATUS_INVALID_CMD_LENGTH = 0x1004 };   /* EOPMSGCmdStatus */
enum { STREAM_DEVICE_CODEC = 0x03, STREAM_DEVICE_OPERATOR = 0x1E };                        /* ESTREAM_DEVICE */
enum { LICENCING_STATUS_INVALID = 0 };
/* Endpoint IDs (StreamEPConstants): type in bits 13-15, operator bit and number in EP_OPID_MASK. */
#define EP_BIT          0x2000u
#define EP_OP_BIT       0x4000u
#define EP_TYPE_MASK    0xE000u
#define EP_OPID_MASK    0x5FC0u
#define MIPS_UNAVAILABLE 0xFFFFu
#define SYS_EVENT_UCID_CHANGE 0x00000400u

typedef struct {
    uint32_t opid, capid, ucid, psid, ver_major, ver_minor;
    uint32_t mips;              /* load in tenths of a percent, while the profiler runs */
    uint32_t params[NUM_PARAMS * 2];
    uint32_t defaults[NUM_PARAMS * 2];
} op_t;

typedef struct { uint32_t id, len; uint32_t words[MAX_REPLY]; } signal_t;
typedef struct { uint32_t size, free, min; } mem_t;     /* words; min: least free since last cleared */
typedef struct { int used; uint32_t key[3], len; uint32_t words[PS_WORDS]; } ps_t;  /* cap, UCID, sub ID */
typedef struct { uint32_t id, source, sink; } conn_t;
typedef struct { uint32_t id, device; } ep_t;

#define HEAP_FREE   (HEAP_WORDS - NUM_OPS * sizeof(op_t) / sizeof(uint32_t))   /* after the operators */

static struct {
    int connected;
    uint32_t mem[MEM_WORDS];
    op_t ops[NUM_OPS];
    uint32_t events;
    signal_t queue[MAX_QUEUE];
    int q_head, q_count;
    const char *firmware, *build;
    mem_t heap, pool;
    int profiler;
    ps_t ps[MAX_PS];
    conn_t conns[NUM_CONNS];
    ep_t eps[NUM_EPS];
} chip = {
    .firmware = "1.0", .build = "standin-kymera01",
    .ops = { { .opid = 0x4040, .capid = 0x0001, .psid = 1, .ver_major = 1, .ver_minor = 0, .mips = 120 },
             { .opid = 0x4080, .capid = 0x0009, .psid = 2, .ver_major = 2, .ver_minor = 1, .mips = 85 } },
    /* codec source -> operator 0x4040 -> operator 0x4080 -> codec sink, terminal 0 each */
    .conns = { { 1, 0x2001, 0xE040 }, { 2, 0x6040, 0xE080 }, { 3, 0x6080, 0xA001 } },
    .eps = { { 0x2001, STREAM_DEVICE_CODEC }, { 0xA001, STREAM_DEVICE_CODEC } },
    .heap = { HEAP_WORDS, HEAP_FREE, HEAP_FREE },
    .pool = { POOL_WORDS, POOL_WORDS, POOL_WORDS }
};

/* Takes words from a memory (gives them back when negative), keeping its low watermark. */
static void use(mem_t *m, int32_t words)
{
    m->free -= (uint32_t)words;
    if (m->free < m->min) m->min = m->free;
}

static op_t *find_op(uint32_t opid)
{
    for (int i = 0; i < NUM_OPS; i++)
        if (chip.ops[i].opid == opid)
            return &chip.ops[i];
    return NULL;
}

static signal_t *new_reply(uint32_t id)
{
    if (chip.q_count >= MAX_QUEUE)
        return NULL;
    signal_t *s = &chip.queue[(chip.q_head + chip.q_count++) % MAX_QUEUE];
    s->id = id;
    s->len = 0;
    use(&chip.pool, 2);
    return s;
}

static void put(signal_t *s, uint32_t w) { if (s->len < MAX_REPLY) { s->words[s->len++] = w; use(&chip.pool, 1); } }

/* The persistence entry of a capability, UCID and sub ID; a new one, while there is room, on create. */
static ps_t *find_ps(const uint32_t *key, int create)
{
    ps_t *unused = NULL;
    for (int i = 0; i < MAX_PS; i++) {
        if (chip.ps[i].used && memcmp(chip.ps[i].key, key, sizeof chip.ps[i].key) == 0)
            return &chip.ps[i];
        if (!chip.ps[i].used && unused == NULL)
            unused = &chip.ps[i];
    }
    if (!create || unused == NULL)
        return NULL;
    unused->used = 1;
    unused->len = 0;
    memcpy(unused->key, key, sizeof unused->key);
    return unused;
}

/* Stores the words of an entry on the heap, in place of what it held; returns the status. */
static uint32_t write_ps(const uint32_t *key, const uint32_t *data, uint32_t len)
{
    if (len > PS_WORDS) return STATUS_INVALID_CMD_LENGTH;
    ps_t *e = find_ps(key, 1);
    if (e == NULL) return STATUS_CMD_FAILED;
    use(&chip.heap, (int32_t)len - (int32_t)e->len);
    memcpy(e->words, data, len * sizeof(uint32_t));
    e->len = len;
    return STATUS_OK;
}

int KalGetDeviceCount(void) { return 1; }

int KalGetDeviceName(int index, char *name, int size)
{
    if (index != 0 || name == NULL || size <= 0) return ERR_INDEX;
    snprintf(name, (size_t)size, "Kymera_StandIn_%d", index);
    return OK;
}

int KalConnect(int index, const char *workspaceFile)
{
    if (index != 0) return ERR_INDEX;
    if (workspaceFile != NULL && workspaceFile[0] != 0) {
        FILE *f = fopen(workspaceFile, "rb");
        if (f == NULL) return ERR_WORKSPACE;
        fclose(f);
    }
    chip.connected = 1;
    return OK;
}

int KalDisconnect(void)
{
    if (!chip.connected) return ERR_NOT_CONNECTED;
    chip.connected = 0;
    chip.q_count = 0;
    chip.pool.free = chip.pool.size;
    return OK;
}

int KalIsConnected(void) { return chip.connected ? 1 : 0; }

int KalReadMemory(uint32_t address, uint32_t *data, uint32_t length)
{
    if (!chip.connected) return ERR_NOT_CONNECTED;
    if (data == NULL && length > 0) return ERR_ARGS;
    if (address > MEM_WORDS || length > MEM_WORDS - address) return ERR_RANGE;
    memcpy(data, chip.mem + address, length * sizeof(uint32_t));
    return OK;
}

int KalWriteMemory(uint32_t address, const uint32_t *data, uint32_t length)
{
    if (!chip.connected) return ERR_NOT_CONNECTED;
    if (data == NULL && length > 0) return ERR_ARGS;
    if (address > MEM_WORDS || length > MEM_WORDS - address) return ERR_RANGE;
    memcpy(chip.mem + address, data, length * sizeof(uint32_t));
    return OK;
}

/* Reads or writes parameter words of one operator; the reply body starts with the result state. */
static void operator_message(op_t *op, uint32_t msg, const uint32_t *body, uint32_t len, signal_t *r)
{
    switch (msg) {
    case OPMSG_GET_CAPABILITY_VERSION:
        put(r, op->ver_major);
        put(r, op->ver_minor);
        return;
    case OPMSG_GET_PARAMS:
    case OPMSG_GET_DEFAULTS: {
        if (len < 3) { put(r, RESULT_INVALID_PARAMETER); return; }
        uint32_t offset = body[1], count = body[2];
        if (offset > NUM_PARAMS || count > NUM_PARAMS - offset) { put(r, RESULT_INVALID_PARAMETER); return; }
        const uint32_t *src = msg == OPMSG_GET_PARAMS ? op->params : op->defaults;
        put(r, RESULT_NORMAL_STATE);
        put(r, body[0]);
        put(r, offset);
        put(r, count);
        for (uint32_t i = 0; i < count * 2; i++)
            put(r, src[offset * 2 + i]);
        return;
    }
    case OPMSG_SET_PARAMS: {
        if (len < 1) { put(r, RESULT_INVALID_PARAMETER); return; }
        uint32_t blocks = body[0] & ~MANGLE_32, pos = 1;
        if (blocks == 0) {                       /* reset to defaults */
            memcpy(op->params, op->defaults, sizeof op->params);
            put(r, RESULT_NORMAL_STATE);
            return;
        }
        /* Every block is checked before any is written. */
        for (uint32_t b = 0, p = 1; b < blocks; b++) {
            if (p + 2 > len) { put(r, RESULT_INVALID_PARAMETER); return; }
            uint32_t offset = body[p], count = body[p + 1];
            if (offset > NUM_PARAMS || count > NUM_PARAMS - offset || p + 2 + count * 2 > len) {
                put(r, RESULT_INVALID_PARAMETER);
                return;
            }
            p += 2 + count * 2;
        }
        for (uint32_t b = 0; b < blocks; b++) {
            uint32_t offset = body[pos], count = body[pos + 1];
            memcpy(op->params + offset * 2, body + pos + 2, count * 2 * sizeof(uint32_t));
            pos += 2 + count * 2;
        }
        put(r, RESULT_NORMAL_STATE);
        return;
    }
    case OPMSG_SET_UCID:
        if (len < 1) { put(r, RESULT_INVALID_PARAMETER); return; }
        op->ucid = body[0];
        chip.events |= SYS_EVENT_UCID_CHANGE;
        put(r, RESULT_NORMAL_STATE);
        put(r, op->ucid);
        put(r, op->psid);
        return;
    case OPMSG_GET_LOGICAL_PS_ID:
        put(r, RESULT_NORMAL_STATE);
        put(r, op->ucid);
        put(r, op->psid);
        return;
    default:
        put(r, RESULT_INVALID_PARAMETER);
        return;
    }
}

int KalSendMessage(uint32_t id, const uint32_t *payload, uint32_t length)
{
    if (!chip.connected) return ERR_NOT_CONNECTED;
    if (payload == NULL && length > 0) return ERR_ARGS;

    switch (id) {
    case SIG_OPERATOR_MESSAGE_REQ: {
        if (length < 2) return ERR_ARGS;
        op_t *op = find_op(payload[0]);
        if (op == NULL) return OK;               /* no operator: nothing answers */
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        put(r, payload[0]);
        put(r, payload[1]);
        operator_message(op, payload[1], payload + 2, length - 2, r);
        return OK;
    }
    case SIG_GET_OPID_LIST_REQ:
    case SIG_GET_INSTALLED_CAPID_LIST_REQ: {
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        for (int i = 0; i < NUM_OPS; i++) {
            if (id == SIG_GET_OPID_LIST_REQ)
                put(r, chip.ops[i].opid);
            put(r, chip.ops[i].capid);
        }
        return OK;
    }
    case SIG_SYSTEM_EVENT_REQ: {
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        put(r, chip.events);
        chip.events = 0;
        return OK;
    }
    case SIG_GET_CONN_LIST_REQ: {                /* connections with an end on the operator, all for 0 */
        if (length < 1) return ERR_ARGS;
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        for (int i = 0; i < NUM_CONNS; i++) {
            const conn_t *c = &chip.conns[i];
            if (payload[0] == 0 || (c->source & EP_OPID_MASK) == payload[0] || (c->sink & EP_OPID_MASK) == payload[0]) {
                put(r, c->id);
                put(r, c->source);
                put(r, c->sink);
            }
        }
        return OK;
    }
    case SIG_GET_ENDPOINT_TYPE_REQ: {            /* endpoint, its type bits and the device behind it */
        if (length < 1) return ERR_ARGS;
        uint32_t ep = payload[0], device = 0;
        int known = (ep & EP_BIT) && (ep & EP_OP_BIT) && find_op(ep & EP_OPID_MASK) != NULL;
        if (known)
            device = STREAM_DEVICE_OPERATOR;
        for (int i = 0; i < NUM_EPS && !known; i++)
            if (chip.eps[i].id == ep) { known = 1; device = chip.eps[i].device; }
        if (!known) return OK;                   /* no endpoint: nothing answers */
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        put(r, ep);
        put(r, ep & EP_TYPE_MASK);
        put(r, device);
        return OK;
    }
    case SIG_WRITE_PS_ENTRY_REQ:
    case SIG_READ_PS_ENTRY_REQ: {                /* capability, UCID, sub ID, kind, then the words */
        if (length < 4) return ERR_ARGS;
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        for (int i = 0; i < 4; i++)
            put(r, payload[i]);
        if (id == SIG_WRITE_PS_ENTRY_REQ) {
            put(r, write_ps(payload, payload + 4, length - 4));
            return OK;
        }
        put(r, STATUS_OK);                       /* an entry never written reads as no words */
        const ps_t *e = find_ps(payload, 0);
        for (uint32_t i = 0; e != NULL && i < e->len; i++)
            put(r, e->words[i]);
        return OK;
    }
    case SIG_GET_BUILD_INFO_REQ: {               /* version words, then the build two characters a word */
        uint32_t v[3] = { 0, 0, 0 };
        sscanf(chip.firmware, "%u.%u.%u", &v[0], &v[1], &v[2]);
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        for (int i = 0; i < 3; i++)
            put(r, v[i]);
        for (size_t i = 0, n = strlen(chip.build); i < n; i += 2)
            put(r, (uint8_t)chip.build[i] | (uint32_t)(uint8_t)chip.build[i + 1] << 8);
        return OK;
    }
    case SIG_GET_MEM_USAGE_REQ: {                /* size, free and watermark of heap and pool, 32-bit each */
        mem_t m[2] = { chip.heap, chip.pool };
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        for (int i = 0; i < 2; i++) {
            uint32_t v[3] = { m[i].size, m[i].free, m[i].min };
            for (int j = 0; j < 3; j++) {
                put(r, v[j] & 0xFFFF);
                put(r, v[j] >> 16);
            }
        }
        return OK;
    }
    case SIG_CLEAR_MEM_WATERMARKS_REQ:
    case SIG_ENABLE_PROFILER_REQ: {
        if (id == SIG_CLEAR_MEM_WATERMARKS_REQ) {
            chip.heap.min = chip.heap.free;
            chip.pool.min = chip.pool.free;
        } else {
            if (length < 1) return ERR_ARGS;
            chip.profiler = payload[0] != 0;
        }
        return new_reply(id + 1) != NULL ? OK : ERR_QUEUE;
    }
    case SIG_GET_MIPS_USAGE_REQ: {               /* result, free, then the operator and its load */
        if (length < 1) return ERR_ARGS;
        op_t *op = find_op(payload[0]);
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        if (op == NULL) { put(r, RESULT_INVALID_PARAMETER); return OK; }
        uint32_t load = 0;
        for (int i = 0; i < NUM_OPS; i++)
            load += chip.ops[i].mips;
        put(r, RESULT_NORMAL_STATE);
        put(r, chip.profiler ? 1000 - load : MIPS_UNAVAILABLE);
        put(r, op->opid);
        put(r, chip.profiler ? op->mips : MIPS_UNAVAILABLE);
        return OK;
    }
    case SIG_LICENCE_STATUS_REQ: {               /* a licence check: no feature is licensed here */
        signal_t *r = new_reply(id + 1);
        if (r == NULL) return ERR_QUEUE;
        put(r, LICENCING_STATUS_INVALID);
        return OK;
    }
    default:
        return OK;                               /* signals the chip does not know get no reply */
    }
}

int KalReceiveMessage(uint32_t *id, uint32_t *payload, uint32_t size, uint32_t *length)
{
    if (chip.q_count == 0) return NO_MESSAGE;
    signal_t *s = &chip.queue[chip.q_head];
    uint32_t n = s->len < size ? s->len : size;
    if (id) *id = s->id;
    if (payload) memcpy(payload, s->words, n * sizeof(uint32_t));
    if (length) *length = n;
    use(&chip.pool, -(int32_t)(s->len + 2));
    chip.q_head = (chip.q_head + 1) % MAX_QUEUE;
    chip.q_count--;
    return OK;
}

/* Chip information by ECmdChipInfoType: 1 name, 2 version, 3 firmware version. */
int KalGetChipInfo(int infoType, char *info, int size)
{
    if (!chip.connected) return ERR_NOT_CONNECTED;
    if (info == NULL || size <= 0) return ERR_ARGS;
    switch (infoType) {
    case 1: snprintf(info, (size_t)size, "Kymera stand-in chip"); return OK;
    case 2: snprintf(info, (size_t)size, "%u", 1u); return OK;
    case 3: snprintf(info, (size_t)size, "%s", chip.firmware); return OK;
    default: return ERR_ARGS;
    }
}
