/*
 * Stand-in for the SMS store of the native WWAN SDK (WwanSdk) that the wrapper's MWanSmsInterface
 * calls. The card the messages are stored on is a device and is not rebuilt: WanGetSmsInterface reads
 * the messages from the text file named by the environment variable WWAN_SMS_STORE, one a line:
 *   status|type|memory|time stamp|from|to|reply to|SMS centre|subject|text
 * with status, type and memory named as the wrapper's WanSmsStatus, WanMesgType and WanDevMem
 * members (RecUnread, Sms, Sim, ...) and the time stamp as yy/MM/dd,hh:mm:ss. A read returns the
 * messages that match the criteria header: each of its status, type and memory, where set, shares a
 * flag with the message's, and its from address, where set, is the message's.
 */
#include <stdint.h>
#include <stdlib.h>
#include "../common.h"

typedef struct {
    int16_t Year;
    int8_t Month, Day, Hour, Minute;
    int32_t Second;
    uint32_t Dst;
} WAN_SMS_TIME_STRUCT;

typedef struct {
    int32_t type;
    uint8_t mesgChanged;
    uint32_t mesgSize;
    uint32_t reference;
    int32_t status;
    uint32_t encoding;
    int32_t memory;
    int32_t msgClass;
    WAN_SMS_TIME_STRUCT validityDate;
    int8_t validityDateByte;
    WAN_SMS_TIME_STRUCT msgTimestamp;
    char *fromAddress, *toAddress, *replyAddress, *smscAddress, *subject, *message;
} WAN_SMS_HEADER_STRUCT;

enum { WAN_SUCCESS = 0, WAN_NULL_POINTER = 4, WAN_INVALID_MEM_SIZE = 6 };

#define MAX_MESSAGES 64
#define TEXTS 6

typedef struct {
    WAN_SMS_HEADER_STRUCT header;
    char texts[TEXTS][512];    /* from, to, reply to, SMS centre, subject, text */
} Message;

/* The SDK's SMS interface: the store it reads. */
typedef struct {
    Message messages[MAX_MESSAGES];
    int count;
} CWanSmsInterface;

static CWanSmsInterface store;

static const char *const statusNames[] = { "RecRead", "RecUnread", "StoSent", "StoUnsent", "Incomplete", "StoDraft", NULL };
static const char *const typeNames[] = { "Sms", "Email", "Status", NULL };
static const char *const memoryNames[] = { "Sim", "Device", NULL };

/* The flag of the n-th name: names stand for the bits 1, 2, 4, ... in order. */
static int32_t flag_of(const char *const *names, const char *name)
{
    int index = find_name(names, name);
    return index < 0 ? 0 : (int32_t)1 << index;
}

CWanSmsInterface *WanGetSmsInterface(void)
{
    const char *file = getenv("WWAN_SMS_STORE");
    char line[4096];
    char *fields[10];
    FILE *in;
    int year, month, day, hour, minute, second;
    if (file == NULL || (in = fopen(file, "r")) == NULL)
        return NULL;
    store.count = 0;
    while (fgets(line, sizeof line, in) != NULL && store.count < MAX_MESSAGES) {
        if (split_fields(line, fields, 10) != 10
            || sscanf(fields[3], "%d/%d/%d,%d:%d:%d", &year, &month, &day, &hour, &minute, &second) != 6)
            continue;
        Message *message = &store.messages[store.count];
        memset(message, 0, sizeof *message);
        WAN_SMS_HEADER_STRUCT *header = &message->header;
        header->status = flag_of(statusNames, fields[0]);
        header->type = flag_of(typeNames, fields[1]);
        header->memory = flag_of(memoryNames, fields[2]);
        header->msgTimestamp = (WAN_SMS_TIME_STRUCT){ (int16_t)year, (int8_t)month, (int8_t)day, (int8_t)hour, (int8_t)minute, second, 0 };
        for (int i = 0; i < TEXTS; i++)
            copy_text(message->texts[i], sizeof message->texts[i], fields[i + 4]);
        header->mesgSize = (uint32_t)strlen(message->texts[5]) + 1;
        header->reference = (uint32_t)++store.count;
    }
    fclose(in);
    return &store;
}

static int matches(const WAN_SMS_HEADER_STRUCT *criteria, const Message *message)
{
    const WAN_SMS_HEADER_STRUCT *header = &message->header;
    return (criteria->status == 0 || (criteria->status & header->status) != 0)
        && (criteria->type == 0 || (criteria->type & header->type) != 0)
        && (criteria->memory == 0 || (criteria->memory & header->memory) != 0)
        && (criteria->fromAddress == NULL || strcmp(criteria->fromAddress, message->texts[0]) == 0);
}

static uint32_t text_size(const Message *message)
{
    uint32_t size = 0;
    for (int i = 0; i < TEXTS; i++)
        size += (uint32_t)strlen(message->texts[i]) + 1;
    return size;
}

int WanSmsReadSize(CWanSmsInterface *sms, const WAN_SMS_HEADER_STRUCT *criteria, uint32_t *numHeaders, uint32_t *mesgSize)
{
    *numHeaders = 0;
    *mesgSize = 0;
    if (sms == NULL || criteria == NULL)
        return WAN_NULL_POINTER;
    for (int i = 0; i < sms->count; i++) {
        if (matches(criteria, &sms->messages[i])) {
            ++*numHeaders;
            *mesgSize += text_size(&sms->messages[i]);
        }
    }
    return WAN_SUCCESS;
}

/* Fills the headers, their strings in mesgs; with markAsRead the unread ones read become read. */
int WanSmsRead(CWanSmsInterface *sms, const WAN_SMS_HEADER_STRUCT *criteria, unsigned char markAsRead,
               WAN_SMS_HEADER_STRUCT *headers, uint32_t numHeaders, char *mesgs, uint32_t mesgSize)
{
    uint32_t filled = 0, used = 0;
    if (sms == NULL || criteria == NULL || (numHeaders > 0 && (headers == NULL || mesgs == NULL)))
        return WAN_NULL_POINTER;
    for (int i = 0; i < sms->count && filled < numHeaders; i++) {
        Message *message = &sms->messages[i];
        if (!matches(criteria, message))
            continue;
        if (used + text_size(message) > mesgSize)
            return WAN_INVALID_MEM_SIZE;
        WAN_SMS_HEADER_STRUCT *header = &headers[filled++];
        *header = message->header;
        char **strings[TEXTS] = { &header->fromAddress, &header->toAddress, &header->replyAddress,
                                  &header->smscAddress, &header->subject, &header->message };
        for (int t = 0; t < TEXTS; t++) {
            *strings[t] = mesgs + used;
            strcpy(mesgs + used, message->texts[t]);
            used += (uint32_t)strlen(message->texts[t]) + 1;
        }
        if (markAsRead && message->header.status == flag_of(statusNames, "RecUnread"))
            message->header.status = flag_of(statusNames, "RecRead");
    }
    return WAN_SUCCESS;
}
