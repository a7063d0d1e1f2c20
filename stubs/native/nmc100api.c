/* Stands in for the NMC100 (Dante microphone) vendor control library "nmc100api" behind
   NMCApiHelper (DSP.View/src/NMC100/NMCApiHelper.cs). Plain: every call succeeds for a device
   it knows (nmc_stub_add_device, for tests) and answers through the listeners the way
   Main.NmcDanteMsgCbFunc / RefreshDeviceList read it: the device list on registration, refresh and
   rename; the parameter block (PRESET) on connect and on a preset recall, as last set or saved;
   PRESET_SAVE_OK, UPDATE_PRESET_NAME, PRESET_RELOAD; the phantom state (Power); and every single
   parameter set is sent back as the device's parameter sync (MSG_SYNC, the F4 frame that
   Aes67NetComm.CheckTypeMsg reads, one short per byte). */
#include <stdlib.h>
#include "stub_devices.h"

#define TAG_SETUP_SIZE 1655 /* Marshal.SizeOf(DataStructs_NMC.tag_setup) */
#define PRESETS 16
#define NAMES_SIZE 240      /* DataStructs.presetNames: 15 names of 16 bytes */

enum { PRESET = 36865, POWER = 36866, PRESET_SAVE_OK = 36867, MSG_SYNC = 36870, UPDATE_PRESET_NAME = 36871, PRESET_RELOAD = 36872 };

typedef void (*msg_cb)(const char *devName, int dataType, void *data, int size);

static msg_cb msg_listener;
static struct
{
    unsigned char config[TAG_SETUP_SIZE];
    unsigned char presets[PRESETS][TAG_SETUP_SIZE];
    unsigned char names[NAMES_SIZE];
} state[MAX_DEVS];
static int instance;

static void notify(const char *dev, int type, void *data, int size)
{
    if (msg_listener)
        msg_listener(dev, type, data, size);
}

/* Sends back one parameter as the frame F4 group cmd len sum [index] [value high] value low. */
static int sync(const char *dev, int group, int cmd, int index, int value, int width)
{
    unsigned char f[8] = { 0xF4, group, cmd, 0, 0 };
    short s[8];
    int n = 5;
    if (find(dev) < 0)
        return -1;
    if (index >= 0)
        f[n++] = index;
    if (width == 2)
        f[n++] = value >> 8;
    f[n++] = value;
    f[3] = n - 5;
    for (int i = 0; i < n; i++)
        if (i != 4)
            f[4] += f[i];
    for (int i = 0; i < n; i++)
        s[i] = f[i];
    notify(dev, MSG_SYNC, s, n);
    return 0;
}

#define SET_V(fn, g, c, w) int fn(void *p, const char *d, int v) { return sync(d, g, c, -1, v, w); }
#define SET_IV(fn, g, c, w) int fn(void *p, const char *d, int x, int v) { return sync(d, g, c, x, v, w); }
/* crossover: filter 0 is the low pass (commands 17-21), filter 1 the high pass (1-5) */
#define SET_FV(fn, c, w) int fn(void *p, const char *d, int f, int v) { return sync(d, 5, f == 0 ? c + 16 : c, -1, v, w); }

SET_V(SetGain, 4, 1, 2)
SET_V(SetMuteStatus, 4, 2, 1)
SET_V(SetIfRevertPhaseReq, 4, 9, 1)
SET_V(SetMinGain, 4, 13, 2)
SET_V(SetMaxGain, 4, 14, 2)
SET_V(SetMicAdcGain, 1, 0, 1)
SET_FV(SetCrossoverIfBypass, 1, 1)
SET_FV(SetCrossoverType, 2, 1)
SET_FV(SetCrossoverOrder, 3, 1)
SET_FV(SetCrossoverFreq, 4, 2)
SET_FV(SetCrossoverGain, 5, 2)
SET_V(SetEqAllIfBypass, 6, 1, 1)
SET_IV(SetEqIfBypass, 6, 2, 1)
SET_IV(SetEqFreq, 6, 3, 2)
SET_IV(SetEqGain, 6, 4, 2)
SET_IV(SetEqQ, 6, 5, 2)
SET_IV(SetEqType, 6, 6, 1)
SET_V(SetCompressorIfBypass, 7, 1, 1)
SET_V(SetCompressorSplitFreq, 7, 2, 2)
SET_IV(SetCompressorKnee, 7, 3, 1)
SET_IV(SetCompressorThreshold, 7, 4, 2)
SET_IV(SetCompressorRatio, 7, 5, 2)
SET_IV(SetCompressorAttack, 7, 6, 2)
SET_IV(SetCompressorRelease, 7, 7, 2)
SET_IV(SetCompressorGain, 7, 8, 2)
SET_V(SetFeedbackIfBypass, 8, 1, 1)
SET_IV(SetFeedbackFilterFreq, 8, 2, 2)
SET_IV(SetFeedbackFilterGain, 8, 3, 2)
SET_V(SetFeedbackQ, 8, 4, 2)
SET_IV(SetFeedbackFilterMode, 8, 5, 1)
SET_V(SetFeedbackStep, 8, 6, 2)
SET_V(SetFeedbackPanic, 8, 8, 2)
SET_V(SetFeedbackFilterDepth, 8, 9, 2)
SET_V(SetFeedbackThreshold, 8, 10, 2)

int ClearFeedbackArgs(void *p, const char *d) { return sync(d, 8, 7, -1, 0, 1); }

/* for tests: a device appears on the network */
int nmc_stub_add_device(const char *name, const char *ip, const char *version)
{
    int r = add_device(name, ip, version);
    if (r == 0)
        memset(&state[dev_count - 1], 0, sizeof state[0]);
    return r;
}

void *Nmc100Init(void) { return &instance; }
int SetCmmInterfaces(void *p, const char *card) { return 0; }
int SetDanteDeviceUpdateListener(void *p, dev_cb cb) { dev_listener = cb; report(); return 0; }
int SetDanteMsgListener(void *p, msg_cb cb) { msg_listener = cb; return 0; }
int RefreshDanteDevices(void *p) { report(); return 0; }
int DisconnectDev(void *p, const char *d) { return find(d) < 0 ? -1 : 0; }
int BeatDev(void *p, const char *d) { return find(d) < 0 ? -1 : 0; }
int PingDev(void *p, const char *d) { return find(d) < 0 ? -1 : 0; }
int SetPresetModel(void *p, const char *d, int model, const unsigned char *data, int len) { return find(d) < 0 ? -1 : 0; }

int ConnectDev(void *p, const char *d)
{
    int i = find(d);
    if (i < 0)
        return -1;
    notify(d, PRESET, state[i].config, TAG_SETUP_SIZE);
    return 0;
}

int SetConfig(void *p, const char *d, const void *tagSetUp)
{
    int i = find(d);
    if (i < 0)
        return -1;
    memcpy(state[i].config, tagSetUp, TAG_SETUP_SIZE);
    return 0;
}

int SaveConfig(void *p, const char *d, int preset)
{
    int i = find(d);
    if (i < 0 || preset < 0 || preset >= PRESETS)
        return -1;
    memcpy(state[i].presets[preset], state[i].config, TAG_SETUP_SIZE);
    notify(d, PRESET_SAVE_OK, NULL, 0);
    return 0;
}

int GetConfig(void *p, const char *d, int preset)
{
    int i = find(d);
    if (i < 0 || preset < 0 || preset >= PRESETS)
        return -1;
    memcpy(state[i].config, state[i].presets[preset], TAG_SETUP_SIZE);
    notify(d, PRESET, state[i].config, TAG_SETUP_SIZE);
    return 0;
}

int Preset_reset(void *p, const char *d)
{
    int i = find(d);
    if (i < 0)
        return -1;
    memset(state[i].presets, 0, sizeof state[i].presets);
    memset(state[i].names, 0, NAMES_SIZE);
    notify(d, PRESET_RELOAD, NULL, 0);
    return 0;
}

int GetPresetName(void *p, const char *d)
{
    int i = find(d);
    if (i < 0)
        return -1;
    notify(d, UPDATE_PRESET_NAME, state[i].names, NAMES_SIZE);
    return 0;
}

int SetPresetName(void *p, const char *d, const char *names)
{
    int i = find(d);
    if (i < 0)
        return -1;
    memcpy(state[i].names, names, NAMES_SIZE);
    return GetPresetName(p, d);
}

int SetPhantomPowerReq(void *p, const char *d, int status)
{
    int i = find(d);
    unsigned char phant = status;
    if (i < 0)
        return -1;
    devs.eqAttr[i].type = status;
    notify(d, POWER, &phant, 1);
    return 0;
}

int SetDanteDevName(void *p, const char *d, const char *newName)
{
    int i = find(d);
    if (i < 0)
        return -1;
    strncpy(devs.eqAttr[i].name, newName, sizeof devs.eqAttr[i].name - 1);
    report();
    return 0;
}

int SetDevChanName(void *p, const char *d, const char *alias)
{
    int i = find(d);
    if (i < 0)
        return -1;
    strncpy(devs.eqAttr[i].version1, alias, sizeof devs.eqAttr[i].version1 - 1);
    report();
    return 0;
}
