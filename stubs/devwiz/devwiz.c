/*
 * Stand-in for the native "Device Wizard for 3G Cards" library (DevWiz) the wrapper's MDevWizApi
 * calls. The cards are devices and are not rebuilt: the cards plugged in are read at DwInit from the
 * text file named by the environment variable DEVWIZ_CARDS, one card a line:
 *   type|hardware id|friendly name|COM port|manufacturer|model|IMEI|revision|build date|subscriber number
 * with type one of Pccard, Infrared, Serial, Usb, Bluetooth. Every answer is computed from that file
 * and from the files named in the calls:
 * - a device type has a driver when the driver directory holds "<type>.inf" (lower case);
 * - installing lists each card of the type and reports it through the detection callback;
 * - diagnostics answer for the card on the device's COM port;
 * - the special password applies to a listed card, and completing the install needs it;
 * - the popup monitor runs only with an existing ini file.
 */
#include <ctype.h>
#include <stdint.h>
#include <sys/stat.h>
#include <stdlib.h>
#include "../common.h"

typedef struct {
    int32_t size;
    int32_t flags;
    char driverDir[260];
    char threeGXmlFile[260];
    char devInstXmlFile[260];
} DW_INIT_PARAMS_V1;

typedef struct {
    int32_t size;
    char hardwareId[512];
    char friendlyName[512];
    char comPort[260];
} DW_DEVICE_INFO_V1;

typedef struct {
    int32_t size;
    char manufacturerIdent[256];
    char modemIdent[256];
    char imei[256];
    char revisionNumber[128];
    char revisionBuildDate[128];
    char subNumber[128];
    int32_t opened;
} DW_QUERY_DIAG_INFO_V1;

/* The detection event this stand-in reports: which of its cards was detected. */
typedef struct {
    int32_t size;
    int32_t card;
} WAN_DEV_DETECT_CALLBACK_STRUCT;

typedef unsigned char (*DW_DETECT_CALLBACK)(void *context, WAN_DEV_DETECT_CALLBACK_STRUCT *event);

#define MAX_CARDS 16
#define MAX_HANDLES 16

typedef struct {
    int type;
    char fields[9][256];    /* hardware id, friendly name, port, manufacturer, model, IMEI, revision, date, number */
    int listed;
    int passwordSet;
} Card;

typedef struct {
    int used;
    char driverDir[260];
    Card cards[MAX_CARDS];
    int numCards;
} Wizard;

typedef struct {
    int used;
    Wizard *wizard;
    int cards[MAX_CARDS];
    int count;
    int next;
} DeviceList;

static const char *const typeNames[] = { "Unknown", "Pccard", "Infrared", "Serial", "Usb", "Bluetooth", NULL };
static Wizard wizards[MAX_HANDLES];
static DeviceList lists[MAX_HANDLES];
static int monitors[MAX_HANDLES];

static Wizard *wizard_of(int handle)
{
    return (handle > 0 && handle <= MAX_HANDLES && wizards[handle - 1].used) ? &wizards[handle - 1] : NULL;
}

static DeviceList *list_of(int handle)
{
    return (handle > 0 && handle <= MAX_HANDLES && lists[handle - 1].used) ? &lists[handle - 1] : NULL;
}

static int read_cards(Wizard *wizard)
{
    const char *file = getenv("DEVWIZ_CARDS");
    char line[4096];
    char *fields[10];
    FILE *in;
    if (file == NULL)
        return 1;
    if ((in = fopen(file, "r")) == NULL)
        return 0;
    while (fgets(line, sizeof line, in) != NULL && wizard->numCards < MAX_CARDS) {
        int type;
        if (split_fields(line, fields, 10) != 10 || (type = find_name(typeNames, fields[0])) <= 0)
            continue;
        Card *card = &wizard->cards[wizard->numCards++];
        card->type = type;
        for (int i = 0; i < 9; i++)
            copy_text(card->fields[i], sizeof card->fields[i], fields[i + 1]);
    }
    fclose(in);
    return 1;
}

static int has_driver(const Wizard *wizard, int type)
{
    char path[600];
    struct stat info;
    if (type <= 0 || type >= 6)
        return 0;
    snprintf(path, sizeof path, "%s/%s.inf", wizard->driverDir, typeNames[type]);
    for (char *c = path + strlen(wizard->driverDir) + 1; *c; c++)
        *c = (char)tolower((unsigned char)*c);
    return stat(path, &info) == 0 && S_ISREG(info.st_mode);
}

/* The card the device describes: the one with its hardware id on its port. */
static Card *card_of(Wizard *wizard, const DW_DEVICE_INFO_V1 *device)
{
    for (int i = 0; device != NULL && i < wizard->numCards; i++)
        if (strcmp(wizard->cards[i].fields[0], device->hardwareId) == 0 && strcmp(wizard->cards[i].fields[2], device->comPort) == 0)
            return &wizard->cards[i];
    return NULL;
}

int DwInit(const DW_INIT_PARAMS_V1 *params, int *devWiz)
{
    struct stat info;
    *devWiz = 0;
    if (params == NULL || params->size != (int32_t)sizeof(DW_INIT_PARAMS_V1)
        || stat(params->driverDir, &info) != 0 || !S_ISDIR(info.st_mode))
        return 0;
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (!wizards[i].used) {
            memset(&wizards[i], 0, sizeof wizards[i]);
            copy_text(wizards[i].driverDir, sizeof wizards[i].driverDir, params->driverDir);
            if (!read_cards(&wizards[i]))
                return 0;
            wizards[i].used = 1;
            *devWiz = i + 1;
            return 1;
        }
    }
    return 0;
}

void DwDeInit(int devWiz)
{
    Wizard *wizard = wizard_of(devWiz);
    if (wizard != NULL)
        wizard->used = 0;
}

int DwStartPopupMonitor(const char *monIniFile, int *popMon)
{
    struct stat info;
    *popMon = 0;
    if (monIniFile == NULL || stat(monIniFile, &info) != 0 || !S_ISREG(info.st_mode))
        return 0;
    for (int i = 0; i < MAX_HANDLES; i++) {
        if (!monitors[i]) {
            monitors[i] = 1;
            *popMon = i + 1;
            return 1;
        }
    }
    return 0;
}

void DwStopPopupMonitor(int popMon)
{
    if (popMon > 0 && popMon <= MAX_HANDLES)
        monitors[popMon - 1] = 0;
}

/* The library keeps its settings under the key; it must lie in a registry hive. */
int DwSetupRegistry(const char *registryKey)
{
    return registryKey != NULL && strncmp(registryKey, "HKEY_", 5) == 0 && strchr(registryKey, '\\') != NULL;
}

int DwPreInstallDrivers(int devWiz, int devType)
{
    Wizard *wizard = wizard_of(devWiz);
    return wizard != NULL && has_driver(wizard, devType);
}

int DwInstallDrivers(int devWiz, int devType, int *devList, DW_DETECT_CALLBACK callback, void *context)
{
    Wizard *wizard = wizard_of(devWiz);
    *devList = 0;
    if (wizard == NULL || !has_driver(wizard, devType))
        return 0;
    for (int h = 0; h < MAX_HANDLES; h++) {
        if (lists[h].used)
            continue;
        DeviceList *list = &lists[h];
        memset(list, 0, sizeof *list);
        list->used = 1;
        list->wizard = wizard;
        for (int i = 0; i < wizard->numCards; i++) {
            if (wizard->cards[i].type != devType)
                continue;
            WAN_DEV_DETECT_CALLBACK_STRUCT event = { sizeof event, i };
            list->cards[list->count++] = i;
            wizard->cards[i].listed = 1;
            if (callback != NULL)
                callback(context, &event);
        }
        *devList = h + 1;
        return 1;
    }
    return 0;
}

static int next_device(int devList, int first, DW_DEVICE_INFO_V1 *device)
{
    DeviceList *list = list_of(devList);
    if (list == NULL || device == NULL || device->size < (int32_t)sizeof *device)
        return 0;
    if (first)
        list->next = 0;
    if (list->next >= list->count)
        return 0;
    Card *card = &list->wizard->cards[list->cards[list->next++]];
    copy_text(device->hardwareId, sizeof device->hardwareId, card->fields[0]);
    copy_text(device->friendlyName, sizeof device->friendlyName, card->fields[1]);
    copy_text(device->comPort, sizeof device->comPort, card->fields[2]);
    return 1;
}

int DwGetFirstDeviceInfo(int devList, DW_DEVICE_INFO_V1 *device)
{
    return next_device(devList, 1, device);
}

int DwGetNextDeviceInfo(int devList, DW_DEVICE_INFO_V1 *device)
{
    return next_device(devList, 0, device);
}

void DwCloseDeviceInfoList(int devList)
{
    DeviceList *list = list_of(devList);
    if (list != NULL)
        list->used = 0;
}

int DwRunDiagnostics(int devWiz, const DW_DEVICE_INFO_V1 *device, DW_QUERY_DIAG_INFO_V1 *diag)
{
    Wizard *wizard = wizard_of(devWiz);
    if (wizard == NULL || device == NULL || diag == NULL || diag->size < (int32_t)sizeof *diag)
        return 0;
    for (int i = 0; i < wizard->numCards; i++) {
        Card *card = &wizard->cards[i];
        if (strcmp(card->fields[2], device->comPort) != 0)
            continue;
        copy_text(diag->manufacturerIdent, sizeof diag->manufacturerIdent, card->fields[3]);
        copy_text(diag->modemIdent, sizeof diag->modemIdent, card->fields[4]);
        copy_text(diag->imei, sizeof diag->imei, card->fields[5]);
        copy_text(diag->revisionNumber, sizeof diag->revisionNumber, card->fields[6]);
        copy_text(diag->revisionBuildDate, sizeof diag->revisionBuildDate, card->fields[7]);
        copy_text(diag->subNumber, sizeof diag->subNumber, card->fields[8]);
        diag->opened = 1;
        return 1;
    }
    return 0;
}

int DwCompleteInstall(int devWiz, const DW_DEVICE_INFO_V1 *device)
{
    Wizard *wizard = wizard_of(devWiz);
    Card *card = wizard != NULL ? card_of(wizard, device) : NULL;
    return card != NULL && card->listed && card->passwordSet;
}

int DwSetSpecialPassword(int devWiz, const WAN_DEV_DETECT_CALLBACK_STRUCT *event)
{
    Wizard *wizard = wizard_of(devWiz);
    if (wizard == NULL || event == NULL || event->card < 0 || event->card >= wizard->numCards || !wizard->cards[event->card].listed)
        return 0;
    wizard->cards[event->card].passwordSet = 1;
    return 1;
}
