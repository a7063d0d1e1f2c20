/* The device table shared by the two vendor-library stand-ins (nmc100api.c, poeapi.c): a stand-in
   knows only the devices a test tells it about (the exported *_stub_add_device) and reports them
   to the registered listener in the layout of DataStructs.nmc_devInfo (DSP.Protocol). */
#include <string.h>
#include <arpa/inet.h>

#define MAX_DEVS 32

typedef struct
{
    char name[16];
    unsigned int ipaddr; /* in_addr.s_addr, network order */
    char version[16];
    char version1[16];   /* alias */
    int type;            /* phantom power, 0 = on */
} nmc_devAttr;

typedef struct
{
    nmc_devAttr eqAttr[MAX_DEVS];
} nmc_devInfo;

typedef void (*dev_cb)(nmc_devInfo *devInfo, int count);

static nmc_devInfo devs;
static int dev_count;
static dev_cb dev_listener;

/* Nothing is reported while no device is known: both libraries report to the same handler in Main
   (NotifyDeviceListChanged), which replaces the whole Dante list with each report. */
static void report(void)
{
    if (dev_listener && dev_count > 0)
        dev_listener(&devs, dev_count);
}

static int find(const char *name)
{
    for (int i = 0; i < dev_count; i++)
        if (strcmp(devs.eqAttr[i].name, name) == 0)
            return i;
    return -1;
}

static int add_device(const char *name, const char *ip, const char *version)
{
    if (dev_count == MAX_DEVS)
        return -1;
    nmc_devAttr *d = &devs.eqAttr[dev_count++];
    memset(d, 0, sizeof *d);
    strncpy(d->name, name, sizeof d->name - 1);
    d->ipaddr = inet_addr(ip);
    strncpy(d->version, version, sizeof d->version - 1);
    report();
    return 0;
}
