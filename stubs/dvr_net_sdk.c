/*
 * Stand-in for the recorder SDK fendatorSmart\DVR_NET_SDK.dll: the entry points of
 * GALRIZO.DVR_NET_SDK (GALRIZO/src/DVR_NET_SDK.cs) that the driver calls, implemented in-process
 * so that the C# code runs under Mono on Linux. The library acts as ONE recorder; no network
 * is used. GALRIZO.dll.config maps the DLL name to libDVR_NET_SDK.so.
 *
 * Build: gcc -shared -fPIC -O2 -Wall -o libDVR_NET_SDK.so stubs/dvr_net_sdk.c -lpthread
 *
 * Environment (read at each call that needs it, so it may change at run time):
 *   DVR_USER      login user name            (default "admin")
 *   DVR_PASSWORD  login password             (default "123456")
 *   DVR_PORT      port the recorder answers  (default 9008)
 *   DVR_CHANNELS  channel count, 1..128      (default 4); channels are 0-based
 *   DVR_OFFLINE   "1" = recorder unreachable (login -> NETWORK_FAIL_CONNECT, calls that talk
 *                 to the recorder -> NETWORK_NOT_CONNECT; stop/close calls still work)
 *   An unset or empty variable, or a non-numeric / out-of-range number, means the default.
 *
 * NET_SDK_PTZControl commands (speed 1..8 for every command, STOP included):
 *   0 STOP, 1 UP, 2 DOWN, 3 LEFT, 4 RIGHT, 5 ZOOM_IN, 6 ZOOM_OUT, 7 FOCUS_NEAR, 8 FOCUS_FAR
 * NET_SDK_PTZPreset / NET_SDK_PTZPreset_Other commands (index 1..128):
 *   1 SET, 2 CLEAR, 3 GOTO   (CLEAR or GOTO of a preset that is not set -> PARAMETER_ERROR)
 *
 * Handles of every kind (user, live, playback, find, download, alarm) come from one counter
 * starting at 1; pointer-typed handles are that integer cast to void*. Unknown, closed or
 * orphaned (user logged out) handles fail with NET_SDK_PARAMETER_ERROR. The last error is one for
 * the whole library and every entry point sets it (NET_SDK_SUCCESS on success). Callbacks are
 * never called.
 */
#define _GNU_SOURCE
#include <limits.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

/* Error codes (same numbers as the constants in DVR_NET_SDK.cs). */
enum {
    NET_SDK_SUCCESS = 0, NET_SDK_PASSWORD_ERROR = 1, NET_SDK_CHANNEL_ERROR = 4,
    NET_SDK_OVER_MAXLINK = 5, NET_SDK_NETWORK_FAIL_CONNECT = 8, NET_SDK_NETWORK_NOT_CONNECT = 9,
    NET_SDK_ORDER_ERROR = 14, NET_SDK_PARAMETER_ERROR = 20, NET_SDK_TIME_INPUTERROR = 35,
    NET_SDK_CREATEFILE_ERROR = 37, NET_SDK_FILE_SUCCESS = 85, NET_SDK_NOMOREFILE = 87,
    NET_SDK_USER_ERROR_NO_USER = 92, NET_SDK_USER_ERROR_USER_OR_PASSWORD_IS_NULL = 93,
    NET_SDK_NORESOURCE = 100
};

/* Structs, laid out as the C# sequential structs (natural alignment). */
typedef struct {
    uint8_t second, minute, hour, wday, mday, month; /* month 1..12, wday 0 = Sunday */
    uint16_t year;                                   /* full year, e.g. 2026 */
    int32_t nTotalseconds, nMicrosecond;
} DD_TIME;

typedef struct {
    uint8_t localVideoInputNum, audioInputNum, sensorInputNum, sensorOutputNum;
    uint32_t displayResolutionMask;
    uint8_t videoOuputNum, netVideoOutputNum, netVideoInputNum, IVSNum, presetNumOneCH,
        cruiseNumOneCH, presetNumOneCruise, trackNumOneCH, userNum, netClientNum,
        netFirstStreamNum, deviceType, doblueStream, audioStream, talkAudio, bPasswordCheck,
        defBrightness, defContrast, defSaturation, defHue;
    uint16_t videoInputNum, deviceID;
    uint32_t videoFormat, function[8], deviceIP;
    uint8_t deviceMAC[6];
    uint16_t devicePort;
    uint32_t buildDate, buildTime;
    char deviceName[36], firmwareVersion[36], kernelVersion[64], hardwareVersion[36],
        MCUVersion[36], firmwareVersionEx[64];
    uint32_t softwareVer;
    char szSN[32], deviceProduct[28];
} NET_SDK_DEVICEINFO;

typedef struct {
    uint32_t dwChannel, bFileLocked;
    DD_TIME startTime, stopTime;
    uint32_t dwRecType, dwPartition, dwFileIndex;
} NET_SDK_REC_FILE;

typedef struct {
    int32_t lChannel, streamType; /* streamType 0 main, 1 sub */
    void *hPlayWnd;
    int32_t bNoDecode;
} NET_SDK_CLIENTINFO;

_Static_assert(sizeof(DD_TIME) == 16, "DD_TIME layout");
_Static_assert(sizeof(NET_SDK_DEVICEINFO) == 424, "NET_SDK_DEVICEINFO layout");
_Static_assert(sizeof(NET_SDK_REC_FILE) == 52, "NET_SDK_REC_FILE layout");
_Static_assert(sizeof(NET_SDK_CLIENTINFO) == 24, "NET_SDK_CLIENTINFO layout");

/* ---- recorder state, all guarded by g_mu ---- */

#define MAX_CH 128      /* DD_MAX_CAMERA_NUM */
#define MAX_PRESET 128  /* DD_MAX_PRESET_NUM */
#define MAX_USERS 8
#define MAX_OBJ 1024

enum kind { K_FREE, K_USER, K_LIVE, K_PLAY, K_FIND, K_DOWN, K_ALARM };

struct obj {
    int id, kind, user, channel; /* user = owning user id (0 for a user itself) */
    FILE *save;                  /* live: open NET_SDK_SaveLiveData file */
    int paused, audio;           /* playback */
    unsigned pos, span;          /* playback: position and length in seconds */
    long long cur, stop;         /* find: start of the next record, end of the range */
    int index;                   /* find: number of the next record */
    int progress;                /* download: percent */
};

static pthread_mutex_t g_mu = PTHREAD_MUTEX_INITIALIZER;
static struct obj g_obj[MAX_OBJ];
static int g_next_id = 1;
static int g_sound;                            /* live handle with sound open, 0 = none */
static int g_ptz[MAX_CH];    /* PTZ command in progress per channel (0 = none), kept like a recorder */
static uint8_t g_preset[MAX_CH][MAX_PRESET + 1]; /* 1 = preset set */
static unsigned t_err;          /* the last error, one for the whole recorder */

/* 8x8 mid-gray baseline JFIF: one component, all-ones quantisation, one-code Huffman tables,
 * a single block with DC difference 0 and end-of-block. */
static const unsigned char k_jpeg[] = {
    0xFF, 0xD8,                                                 /* SOI */
    0xFF, 0xE0, 0x00, 0x10, 'J', 'F', 'I', 'F', 0x00, 0x01, 0x01, 0x00,
    0x00, 0x01, 0x00, 0x01, 0x00, 0x00,                         /* APP0 JFIF 1.01 */
    0xFF, 0xDB, 0x00, 0x43, 0x00,                               /* DQT table 0, 64 x 1 */
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01, 0x01, 0x11, 0x00, /* SOF0 8x8 */
    0xFF, 0xC4, 0x00, 0x14, 0x00, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x00, /* DC */
    0xFF, 0xC4, 0x00, 0x14, 0x10, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x00, /* AC */
    0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00, /* SOS */
    0x3F,                                                       /* DC "0", EOB "0", 1-padding */
    0xFF, 0xD9                                                  /* EOI */
};

/* ---- helpers ---- */

static int ok(int err) { t_err = (unsigned)err; return err == NET_SDK_SUCCESS; }
static void lock(void) { pthread_mutex_lock(&g_mu); }
static void unlock(void) { pthread_mutex_unlock(&g_mu); }

static const char *env_str(const char *name, const char *def)
{
    const char *v = getenv(name);
    return v && *v ? v : def;
}

static int env_int(const char *name, int def, int max)
{
    const char *v = getenv(name);
    char *end;
    long n;
    if (!v || !*v) return def;
    n = strtol(v, &end, 10);
    return (*end || n <= 0 || n > max) ? def : (int)n;
}

static int offline(void) { return strcmp(env_str("DVR_OFFLINE", "0"), "1") == 0; }
static int channels(void) { return env_int("DVR_CHANNELS", 4, MAX_CH); }
static int chan_ok(int ch) { return ch >= 0 && ch < channels(); }

static struct obj *get(int id, int kind)
{
    int i;
    if (id <= 0) return NULL;
    for (i = 0; i < MAX_OBJ; i++)
        if (g_obj[i].id == id && g_obj[i].kind == kind) return &g_obj[i];
    return NULL;
}

/* Pointer-typed handle -> id (0 when it cannot be one of ours). */
static int hid(void *h)
{
    intptr_t v = (intptr_t)h;
    return v > 0 && v <= INT_MAX ? (int)v : 0;
}

static struct obj *add(int kind, int user, int channel)
{
    int i;
    for (i = 0; i < MAX_OBJ; i++) {
        if (g_obj[i].kind != K_FREE) continue;
        memset(&g_obj[i], 0, sizeof g_obj[i]);
        g_obj[i].id = g_next_id++;
        g_obj[i].kind = kind;
        g_obj[i].user = user;
        g_obj[i].channel = channel;
        return &g_obj[i];
    }
    return NULL;
}

/* Current local time as text, for the live-record file. */
static void fmt_now(char out[32])
{
    time_t now = time(NULL);
    struct tm tm;
    strftime(out, 32, "%Y-%m-%d %H:%M:%S", localtime_r(&now, &tm));
}

static void stop_saving(struct obj *o)
{
    char now[32];
    fmt_now(now);
    fprintf(o->save, "end=%s\n", now);
    fclose(o->save);
    o->save = NULL;
}

static void release(struct obj *o)
{
    if (o->save) stop_saving(o);
    if (o->id == g_sound) g_sound = 0;
    o->kind = K_FREE;
}

/* Closes a handle of the given kind: 1, or 0 + PARAMETER_ERROR when unknown. */
static int close_handle(int id, int kind)
{
    struct obj *o;
    lock();
    o = get(id, kind);
    if (o) release(o);
    unlock();
    return ok(o ? NET_SDK_SUCCESS : NET_SDK_PARAMETER_ERROR);
}

/* Logs the user out: its handles go first. */
static void release_user(struct obj *u)
{
    int i;
    for (i = 0; i < MAX_OBJ; i++)
        if (g_obj[i].kind != K_FREE && g_obj[i].user == u->id) release(&g_obj[i]);
    release(u);
}

/* Common checks for a call that talks to the recorder on behalf of a user. */
static int user_call(int uid)
{
    if (!get(uid, K_USER)) return NET_SDK_PARAMETER_ERROR;
    return offline() ? NET_SDK_NETWORK_NOT_CONNECT : NET_SDK_SUCCESS;
}

/* Same, for a live handle (the owner must still be logged in, which release_user ensures). */
static int live_call(int id, struct obj **live)
{
    *live = get(id, K_LIVE);
    if (!*live) return NET_SDK_PARAMETER_ERROR;
    return offline() ? NET_SDK_NETWORK_NOT_CONNECT : NET_SDK_SUCCESS;
}

/* DD_TIME civil fields -> seconds, read as UTC so no time zone shifts anything; 0 when the
 * fields do not name a real date and time (timegm would have normalised them). */
static int dd_to_secs(const DD_TIME *t, long long *out)
{
    struct tm tm = { .tm_sec = t->second, .tm_min = t->minute, .tm_hour = t->hour,
                     .tm_mday = t->mday, .tm_mon = t->month - 1, .tm_year = t->year - 1900 };
    *out = (long long)timegm(&tm);
    return t->year >= 1970 && tm.tm_sec == t->second && tm.tm_min == t->minute &&
           tm.tm_hour == t->hour && tm.tm_mday == t->mday && tm.tm_mon == t->month - 1;
}

/* Seconds (UTC civil time) -> DD_TIME with every field filled. */
static void secs_to_dd(long long secs, DD_TIME *t)
{
    time_t tt = (time_t)secs;
    struct tm tm;
    gmtime_r(&tt, &tm);
    t->second = (uint8_t)tm.tm_sec;
    t->minute = (uint8_t)tm.tm_min;
    t->hour = (uint8_t)tm.tm_hour;
    t->wday = (uint8_t)tm.tm_wday;
    t->mday = (uint8_t)tm.tm_mday;
    t->month = (uint8_t)(tm.tm_mon + 1);
    t->year = (uint16_t)(tm.tm_year + 1900);
    t->nTotalseconds = (int32_t)secs;
    t->nMicrosecond = 0;
}

/* Checks a [start, stop) range: both valid and start < stop. */
static int range(const DD_TIME *start, const DD_TIME *stop, long long *s, long long *e)
{
    if (!start || !stop) return NET_SDK_PARAMETER_ERROR;
    if (!dd_to_secs(start, s) || !dd_to_secs(stop, e) || *s >= *e) return NET_SDK_TIME_INPUTERROR;
    return NET_SDK_SUCCESS;
}

/* Writes a whole file; 0 on any failure. */
static int write_file(const char *name, const char *header, const void *data, size_t len)
{
    FILE *f = fopen(name, "wb");
    int good;
    if (!f) return 0;
    good = fputs(header, f) >= 0 && fwrite(data, 1, len, f) == len;
    return fclose(f) == 0 && good;
}

/* ---- init, login ---- */

EXPORT int NET_SDK_Init(void) { return ok(NET_SDK_SUCCESS); }

/* Releases every handle of the SDK session (recorder-side presets stay). */
EXPORT int NET_SDK_Cleanup(void)
{
    int i;
    lock();
    for (i = 0; i < MAX_OBJ; i++)
        if (g_obj[i].kind == K_USER) release_user(&g_obj[i]);
    unlock();
    return ok(NET_SDK_SUCCESS);
}

EXPORT unsigned NET_SDK_GetLastError(void) { return t_err; }

static void fill_info(NET_SDK_DEVICEINFO *info, int port)
{
    int ch = channels();
    memset(info, 0, sizeof *info);
    info->localVideoInputNum = (uint8_t)ch; /* all local; netVideoInputNum stays 0 */
    info->audioInputNum = (uint8_t)ch;
    info->videoInputNum = (uint16_t)ch;
    info->presetNumOneCH = MAX_PRESET;
    info->userNum = MAX_USERS;
    info->devicePort = (uint16_t)port;
    snprintf(info->deviceName, sizeof info->deviceName, "Recorder");
    snprintf(info->firmwareVersion, sizeof info->firmwareVersion, "1.0.0-stub");
    snprintf(info->kernelVersion, sizeof info->kernelVersion, "stub-kernel-1.0");
    snprintf(info->hardwareVersion, sizeof info->hardwareVersion, "HW1.0");
    snprintf(info->MCUVersion, sizeof info->MCUVersion, "MCU1.0");
    snprintf(info->firmwareVersionEx, sizeof info->firmwareVersionEx, "1.0.0-stub");
    snprintf(info->szSN, sizeof info->szSN, "DVR%d", port);
    snprintf(info->deviceProduct, sizeof info->deviceProduct, "DVR-STUB");
}

EXPORT int NET_SDK_LoginEx(const char *ip, int port, const char *user, const char *pass,
                           NET_SDK_DEVICEINFO *info, int connectType, const char *sn)
{
    int err, i, id, users = 0;
    struct obj *u = NULL;
    (void)ip; (void)connectType; (void)sn;
    lock();
    for (i = 0; i < MAX_OBJ; i++) users += g_obj[i].kind == K_USER;
    if (offline() || port != env_int("DVR_PORT", 9008, 65535))
        err = NET_SDK_NETWORK_FAIL_CONNECT;
    else if (!user || !pass)
        err = NET_SDK_USER_ERROR_USER_OR_PASSWORD_IS_NULL;
    else if (strcmp(user, env_str("DVR_USER", "admin")) != 0)
        err = NET_SDK_USER_ERROR_NO_USER;
    else if (strcmp(pass, env_str("DVR_PASSWORD", "123456")) != 0)
        err = NET_SDK_PASSWORD_ERROR;
    else if (users >= MAX_USERS)
        err = NET_SDK_OVER_MAXLINK;
    else if (!(u = add(K_USER, 0, 0)))
        err = NET_SDK_NORESOURCE;
    else
        err = NET_SDK_SUCCESS;
    if (u && info) fill_info(info, port);
    id = u ? u->id : 0;
    unlock();
    return ok(err) ? id : -1;
}

EXPORT int NET_SDK_Login(const char *ip, int port, const char *user, const char *pass,
                         NET_SDK_DEVICEINFO *info)
{
    return NET_SDK_LoginEx(ip, port, user, pass, info, 0, NULL);
}

EXPORT int NET_SDK_Logout(int uid)
{
    struct obj *u;
    lock();
    u = get(uid, K_USER);
    if (u) release_user(u);
    unlock();
    return ok(u ? NET_SDK_SUCCESS : NET_SDK_PARAMETER_ERROR);
}

EXPORT int NET_SDK_GetDeviceTime(int uid, DD_TIME *t)
{
    int err;
    lock();
    err = user_call(uid);
    if (!err && !t) err = NET_SDK_PARAMETER_ERROR;
    if (!err) { /* local civil time, carried as UTC seconds so the fields come back unchanged */
        time_t now = time(NULL);
        struct tm tm;
        secs_to_dd((long long)timegm(localtime_r(&now, &tm)), t);
    }
    unlock();
    return ok(err);
}

/* ---- live view ---- */

EXPORT void *NET_SDK_LivePlay(int uid, NET_SDK_CLIENTINFO *ci, void *cb, void *pUser)
{
    int err, id;
    struct obj *o = NULL;
    (void)cb; (void)pUser;
    lock();
    err = user_call(uid);
    if (!err && !ci) err = NET_SDK_PARAMETER_ERROR;
    if (!err && !chan_ok(ci->lChannel)) err = NET_SDK_CHANNEL_ERROR;
    if (!err && !(o = add(K_LIVE, uid, ci->lChannel))) err = NET_SDK_NORESOURCE;
    id = o ? o->id : 0;
    unlock();
    return ok(err) ? (void *)(intptr_t)id : NULL;
}

EXPORT int NET_SDK_StopLivePlay(void *h) { return close_handle(hid(h), K_LIVE); }

EXPORT int NET_SDK_RefreshPlay(void *h)
{
    struct obj *o;
    int err;
    lock();
    err = live_call(hid(h), &o);
    unlock();
    return ok(err);
}

EXPORT int NET_SDK_SaveLiveData(int h, const char *fileName)
{
    struct obj *o;
    int err = NET_SDK_SUCCESS;
    char now[32];
    lock();
    o = get(h, K_LIVE);
    if (!o || !fileName) err = NET_SDK_PARAMETER_ERROR;
    else if (o->save) err = NET_SDK_ORDER_ERROR;
    else if (!(o->save = fopen(fileName, "w"))) err = NET_SDK_CREATEFILE_ERROR;
    else {
        fmt_now(now);
        fprintf(o->save, "DVR live record channel=%d start=%s\n", o->channel, now);
        fflush(o->save);
    }
    unlock();
    return ok(err);
}

EXPORT int NET_SDK_StopSaveLiveData(int h)
{
    struct obj *o;
    int err = NET_SDK_SUCCESS;
    lock();
    o = get(h, K_LIVE);
    if (!o) err = NET_SDK_PARAMETER_ERROR;
    else if (!o->save) err = NET_SDK_ORDER_ERROR;
    else stop_saving(o);
    unlock();
    return ok(err);
}

/* ---- PTZ ---- */

EXPORT int NET_SDK_PTZControl(void *h, int cmd, int speed)
{
    struct obj *o;
    int err;
    lock();
    err = live_call(hid(h), &o);
    if (!err && (cmd < 0 || cmd > 8 || speed < 1 || speed > 8)) err = NET_SDK_PARAMETER_ERROR;
    if (!err) g_ptz[o->channel] = cmd; /* 0 STOP clears it */
    unlock();
    return ok(err);
}

/* Applies a preset command on a channel (caller holds the lock). */
static int preset(int ch, int cmd, int index)
{
    if (index < 1 || index > MAX_PRESET) return NET_SDK_PARAMETER_ERROR;
    switch (cmd) {
    case 1: g_preset[ch][index] = 1; return NET_SDK_SUCCESS;                    /* SET */
    case 2: if (!g_preset[ch][index]) return NET_SDK_PARAMETER_ERROR;           /* CLEAR */
            g_preset[ch][index] = 0; return NET_SDK_SUCCESS;
    case 3: return g_preset[ch][index] ? NET_SDK_SUCCESS : NET_SDK_PARAMETER_ERROR; /* GOTO */
    default: return NET_SDK_PARAMETER_ERROR;
    }
}

EXPORT int NET_SDK_PTZPreset(void *h, int cmd, int index)
{
    struct obj *o;
    int err;
    lock();
    err = live_call(hid(h), &o);
    if (!err) err = preset(o->channel, cmd, index);
    unlock();
    return ok(err);
}

EXPORT int NET_SDK_PTZPreset_Other(int uid, int channel, int cmd, int index)
{
    int err;
    lock();
    err = user_call(uid);
    if (!err && !chan_ok(channel)) err = NET_SDK_CHANNEL_ERROR;
    if (!err) err = preset(channel, cmd, index);
    unlock();
    return ok(err);
}

/* ---- playback ---- */

EXPORT void *NET_SDK_PlayBackByTime(int uid, const int *chans, int n, const DD_TIME *start,
                                    const DD_TIME *stop, void **hWnd)
{
    long long s, e;
    int err, i, id;
    struct obj *o = NULL;
    (void)hWnd;
    lock();
    err = user_call(uid);
    if (!err && (!chans || n < 1)) err = NET_SDK_PARAMETER_ERROR;
    for (i = 0; !err && i < n; i++)
        if (!chan_ok(chans[i])) err = NET_SDK_CHANNEL_ERROR;
    if (!err) err = range(start, stop, &s, &e);
    if (!err && !(o = add(K_PLAY, uid, chans[0]))) err = NET_SDK_NORESOURCE;
    if (!err) o->span = (unsigned)(e - s);
    id = o ? o->id : 0;
    unlock();
    return ok(err) ? (void *)(intptr_t)id : NULL;
}

/* Codes: 0 PAUSE, 1 FF, 2 REW, 3 RESUME, 4 STOP, 5 FRAME, 6 NORMAL, 7 STARTAUDIO, 8 STOPAUDIO,
 * 9 AUDIOVOLUME (in 0..10000), 10 SETPOS (in = seconds from start, clamped to the range).
 * STOP closes the handle and works offline; out receives the position in seconds.
 * STOPAUDIO and AUDIOVOLUME need the playback's audio started. */
EXPORT int NET_SDK_PlayBackControl(int h, int code, unsigned in, unsigned *out)
{
    struct obj *o;
    int err = NET_SDK_SUCCESS;
    lock();
    o = get(h, K_PLAY);
    if (!o || code < 0 || code > 10) err = NET_SDK_PARAMETER_ERROR;
    else if (code != 4 && offline()) err = NET_SDK_NETWORK_NOT_CONNECT;
    else if ((code == 0 && o->paused) || (code == 3 && !o->paused)) err = NET_SDK_ORDER_ERROR;
    else if ((code == 8 || code == 9) && !o->audio) err = NET_SDK_ORDER_ERROR;
    else if (code == 9 && in > 10000) err = NET_SDK_PARAMETER_ERROR;
    if (!err) {
        if (out) *out = o->pos;
        if (code == 0 || code == 3) o->paused = code == 0;
        else if (code == 7 || code == 8) o->audio = code == 7;
        else if (code == 10) o->pos = in < o->span ? in : o->span;
        else if (code == 4) release(o);
    }
    unlock();
    return ok(err);
}

EXPORT int NET_SDK_StopPlayBack(void *h) { return close_handle(hid(h), K_PLAY); }

/* ---- record search: the range split at whole hours, one record per piece ---- */

EXPORT void *NET_SDK_FindFile(int uid, int channel, const DD_TIME *start, const DD_TIME *stop)
{
    long long s, e;
    int err, id;
    struct obj *o = NULL;
    lock();
    err = user_call(uid);
    if (!err && !chan_ok(channel)) err = NET_SDK_CHANNEL_ERROR;
    if (!err) err = range(start, stop, &s, &e);
    if (!err && !(o = add(K_FIND, uid, channel))) err = NET_SDK_NORESOURCE;
    if (!err) { o->cur = s; o->stop = e; }
    id = o ? o->id : 0;
    unlock();
    return ok(err) ? (void *)(intptr_t)id : NULL;
}

EXPORT long long NET_SDK_FindNextFile(void *h, NET_SDK_REC_FILE *rec)
{
    struct obj *o;
    long long ret = -1, end;
    lock();
    o = get(hid(h), K_FIND);
    if (o && rec && o->cur >= o->stop) {
        ret = NET_SDK_NOMOREFILE;
    } else if (o && rec) {
        end = (o->cur / 3600 + 1) * 3600;
        if (end > o->stop) end = o->stop;
        memset(rec, 0, sizeof *rec);
        rec->dwChannel = (uint32_t)o->channel;
        secs_to_dd(o->cur, &rec->startTime);
        secs_to_dd(end, &rec->stopTime);
        rec->dwRecType = rec->startTime.hour % 2 ? 0x4 : 0x2; /* MOTION odd, SCHEDULE even */
        rec->dwFileIndex = (uint32_t)o->index++;
        o->cur = end;
        ret = NET_SDK_FILE_SUCCESS;
    }
    unlock();
    ok(ret < 0 ? NET_SDK_PARAMETER_ERROR : NET_SDK_SUCCESS);
    return ret;
}

EXPORT int NET_SDK_FindClose(void *h) { return close_handle(hid(h), K_FIND); }

/* ---- download by time: the file is written at once, progress is simulated ---- */

EXPORT int NET_SDK_GetFileByTimeEx(int uid, int channel, const DD_TIME *start,
                                   const DD_TIME *stop, const char *fileName, int bCustomFormat,
                                   int bUseCallBack, void *cb, void *pUser)
{
    static unsigned char filler[65536];
    long long s, e, len;
    int err, i, id;
    struct obj *o = NULL;
    char header[160];
    (void)bCustomFormat; (void)bUseCallBack; (void)cb; (void)pUser;
    lock();
    err = user_call(uid);
    if (!err && !chan_ok(channel)) err = NET_SDK_CHANNEL_ERROR;
    if (!err) err = range(start, stop, &s, &e);
    if (!err && !fileName) err = NET_SDK_PARAMETER_ERROR;
    if (!err) {
        snprintf(header, sizeof header,
                 "DVR backup channel=%d start=%04d-%02d-%02d %02d:%02d:%02d "
                 "stop=%04d-%02d-%02d %02d:%02d:%02d\n", channel,
                 start->year, start->month, start->mday, start->hour, start->minute,
                 start->second, stop->year, stop->month, stop->mday, stop->hour, stop->minute,
                 stop->second);
        for (i = 0; i < (int)sizeof filler; i++) filler[i] = (unsigned char)i;
        len = (e - s) * 16; /* 16 bytes per recorded second, capped at 64 KiB */
        if (len > (long long)sizeof filler) len = sizeof filler;
        if (!write_file(fileName, header, filler, (size_t)len)) err = NET_SDK_CREATEFILE_ERROR;
    }
    if (!err && !(o = add(K_DOWN, uid, channel))) err = NET_SDK_NORESOURCE;
    id = o ? o->id : 0;
    unlock();
    return ok(err) ? id : -1;
}

/* 25, 50, 75, 100, 100, ... on successive calls. */
EXPORT int NET_SDK_GetDownloadPos(int h)
{
    struct obj *o;
    int pos = -1;
    lock();
    o = get(h, K_DOWN);
    if (o) {
        if (o->progress < 100) o->progress += 25;
        pos = o->progress;
    }
    unlock();
    ok(o ? NET_SDK_SUCCESS : NET_SDK_PARAMETER_ERROR);
    return pos;
}

EXPORT int NET_SDK_StopGetFile(int h) { return close_handle(h, K_DOWN); }

/* ---- snapshot, alarms, sound, fisheye ---- */

EXPORT int NET_SDK_CaptureJPEGFile_V2(int uid, int channel, const char *fileName)
{
    int err;
    lock();
    err = user_call(uid);
    if (!err && !chan_ok(channel)) err = NET_SDK_CHANNEL_ERROR;
    if (!err && !fileName) err = NET_SDK_PARAMETER_ERROR;
    if (!err && !write_file(fileName, "", k_jpeg, sizeof k_jpeg)) err = NET_SDK_CREATEFILE_ERROR;
    unlock();
    return ok(err);
}

EXPORT int NET_SDK_SetupAlarmChan(int uid)
{
    int err, id;
    struct obj *o = NULL;
    lock();
    err = user_call(uid);
    if (!err && !(o = add(K_ALARM, uid, 0))) err = NET_SDK_NORESOURCE;
    id = o ? o->id : 0;
    unlock();
    return ok(err) ? id : -1;
}

EXPORT int NET_SDK_CloseAlarmChan(int h) { return close_handle(h, K_ALARM); }

/* Sound follows one live handle at a time; opening again moves it. */
EXPORT int NET_SDK_OpenSound(int h)
{
    struct obj *o;
    lock();
    o = get(h, K_LIVE);
    if (o) g_sound = h;
    unlock();
    return ok(o ? NET_SDK_SUCCESS : NET_SDK_PARAMETER_ERROR);
}

EXPORT int NET_SDK_CloseSound(void)
{
    int was;
    lock();
    was = g_sound;
    g_sound = 0;
    unlock();
    return ok(was ? NET_SDK_SUCCESS : NET_SDK_ORDER_ERROR);
}

EXPORT int NET_SDK_SetVoiceComClientVolume(int h, unsigned short volume)
{
    int good;
    lock();
    good = g_sound != 0 && h == g_sound && volume <= 100;
    unlock();
    return ok(good ? NET_SDK_SUCCESS : NET_SDK_PARAMETER_ERROR);
}

/* FISHEYE_MODE: 0, roof 0x0100..0x0106, wall 0x0200..0x0204, desktop 0x0300..0x0306. */
EXPORT int NET_SDK_SetFishEyeAdjust(void *h, int mode)
{
    int mount = mode >> 8, sub = mode & 0xFF, good;
    lock();
    good = get(hid(h), K_LIVE) &&
           (mode == 0 || ((mount == 1 || mount == 3) && sub <= 6) || (mount == 2 && sub <= 4));
    unlock();
    return ok(good ? NET_SDK_SUCCESS : NET_SDK_PARAMETER_ERROR);
}
