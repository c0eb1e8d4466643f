/*
 * Stand-in for the KalAccess library through which KymeraTransporter (036) reaches a Kymera chip.
 * It holds one chip: a word memory, two running operators with their parameters, defaults, use
 * case IDs and capability versions, the pending system events and a queue of reply signals. It
 * answers the calls KymeraTransporter makes: device list, connect, disconnect, memory reads and
 * writes, Kymera signals (operator messages, operator and capability lists, system events) and
 * chip information, all from that state.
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

enum { OK = 0, ERR_INDEX = 1, ERR_NOT_CONNECTED = 2, ERR_RANGE = 3, ERR_ARGS = 4, ERR_QUEUE = 5,
       ERR_WORKSPACE = 6, NO_MESSAGE = 1 };

/* Signal IDs (EOBPMSignalReqResIDs) and operator message IDs (EOPMSGCommonIDCmds). */
enum { SIG_GET_OPID_LIST_REQ = 0x4242, SIG_OPERATOR_MESSAGE_REQ = 0x4343,
       SIG_GET_INSTALLED_CAPID_LIST_REQ = 0x4446, SIG_SYSTEM_EVENT_REQ = 0x4A54 };
enum { OPMSG_GET_CAPABILITY_VERSION = 0x1000, OPMSG_GET_PARAMS = 0x2003, OPMSG_GET_DEFAULTS = 0x2004,
       OPMSG_SET_PARAMS = 0x2005, OPMSG_SET_UCID = 0x2007, OPMSG_GET_LOGICAL_PS_ID = 0x2008 };
enum { RESULT_NORMAL_STATE = 0, RESULT_INVALID_PARAMETER = 3 };
#define SYS_EVENT_UCID_CHANGE 0x00000400u

typedef struct {
    uint32_t opid, capid, ucid, psid, ver_major, ver_minor;
    uint32_t params[NUM_PARAMS * 2];
    uint32_t defaults[NUM_PARAMS * 2];
} op_t;

typedef struct { uint32_t id, len; uint32_t words[MAX_REPLY]; } signal_t;

static struct {
    int connected;
    uint32_t mem[MEM_WORDS];
    op_t ops[NUM_OPS];
    uint32_t events;
    signal_t queue[MAX_QUEUE];
    int q_head, q_count;
    const char *firmware;
} chip = {
    .firmware = "1.0",
    .ops = { { .opid = 0x4040, .capid = 0x0001, .psid = 1, .ver_major = 1, .ver_minor = 0 },
             { .opid = 0x4080, .capid = 0x0009, .psid = 2, .ver_major = 2, .ver_minor = 1 } }
};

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
    return s;
}

static void put(signal_t *s, uint32_t w) { if (s->len < MAX_REPLY) s->words[s->len++] = w; }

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
