/* Stands in for the POE (ConMon) vendor library "poeapi" behind POEApiHelper
   (DSP.View/src/POE60W/POEApiHelper.cs). Plain: it reports the devices it was told about
   (poe_stub_add_device, for tests) to the listener given to conmon_tt_process_open, takes the EQ /
   high-pass / low-pass settings, and runs the MCU firmware upgrade the way Main.UpgradeProc expects:
   after the start and after each packet kept it acks the last packet kept (0 after the start), from
   another thread as a device's answer comes; after the last packet it checks the byte sum given at
   the start and acks 65535 when it does not match. */
#include <pthread.h>
#include <stdlib.h>
#include <unistd.h>
#include "stub_devices.h"

typedef void (*ack_cb)(const char *devName, int packIndex, int errCode);

static ack_cb ack_listener;
static char upgrading[32];
static int pack_count, pack_sum, last_pack, sum;

struct ack { char name[32]; int index; };

static void *ack_later(void *arg)
{
    struct ack *a = arg;
    usleep(2000);
    if (ack_listener)
        ack_listener(a->name, a->index, 0);
    free(a);
    return NULL;
}

static void ack(const char *name, int index)
{
    pthread_t t;
    struct ack *a = calloc(1, sizeof *a);
    strncpy(a->name, name, sizeof a->name - 1);
    a->index = index;
    pthread_create(&t, NULL, ack_later, a);
    pthread_detach(t);
}

/* for tests: a device appears on the network */
int poe_stub_add_device(const char *name, const char *ip, const char *version) { return add_device(name, ip, version); }

int conmon_tt_process_open(dev_cb cb) { dev_listener = cb; report(); return 0; }
int set_mcu_fw_upgrade_ack_cb(ack_cb cb) { ack_listener = cb; return 0; }
int send_setting_eq_band_request(const char *d, int chn, int band, const unsigned char *attr) { return find(d) < 0 ? -1 : 0; }
int send_setting_hpf_request(const char *d, int chn, const unsigned char *attr) { return find(d) < 0 ? -1 : 0; }
int send_setting_lpf_request(const char *d, int chn, const unsigned char *attr) { return find(d) < 0 ? -1 : 0; }

int send_starting_fw_upgrade(const char *d, int packCount, int checkSum)
{
    if (find(d) < 0)
        return -1;
    strncpy(upgrading, d, sizeof upgrading - 1);
    pack_count = packCount;
    pack_sum = checkSum;
    last_pack = sum = 0;
    ack(d, 0);
    return 0;
}

int send_fw_pack(const char *d, int packIndex, const unsigned char *pack, int len)
{
    if (strcmp(d, upgrading) != 0)
        return -1;
    if (packIndex == last_pack + 1)
    {
        for (int i = 0; i < len; i++)
            sum += pack[i];
        last_pack = packIndex;
    }
    ack(d, last_pack == pack_count && sum != pack_sum ? 65535 : last_pack);
    return 0;
}
