/*
 * opennetstream.c - stand-in for ezviz\OpenNetStream.dll (the EZVIZ OpenNetStream SDK), so that
 * HKNetSDKCS (HKNetSDKCS/src/HKNetSDKCS.cs) and EzvizDevice (DeviceLib) run under Mono
 * on Linux.  Only the functions EzvizDevice calls are exported.  No video, no network.
 *
 * Build:  gcc -shared -fPIC -O2 -Wall -o libOpenNetStream.so stubs/opennetstream.c -lpthread
 * Map:    stubs/HKNetSDKCS.dll.config maps "ezviz\OpenNetStream.dll" to libOpenNetStream.so.
 *
 * Account file: $EZVIZ_ACCOUNT_FILE (read at each call), default ./ezviz-account.tsv, shared with
 * stubs/ezviz_platform.py.  Read whole on each call, rewritten whole (temp file + rename) on a
 * change.  TAB-separated lines; '#' lines and blank lines are kept as they are:
 *   app     <appKey> <appSecret>
 *   token   <accessToken>
 *   camera  <deviceSerial> <deviceId> <deviceName> <securityCode> <inAccount 0|1> <online 0|1>
 *           <isEncrypt 0|1> <isShared 0|1> <cameraId> <cameraName>
 * A device is all camera lines with its serial.  Tokens never expire.
 *
 * Return values: 0 (or a play handle > 0) on success, -1 on failure.  The reason of the last call
 * (on any thread) is given by OpenSDK_GetLastErrorCode() (0 after a success):
 *   10001   bad parameter: empty picture file name, time not "yyyy-MM-dd HH:mm:ss", start >= stop,
 *           search range over 100000 hours, PTZ command not 0..16 or action not 0/1,
 *           volume not 0..100, page start < 0 or page size <= 0
 *   10002   access token invalid (not listed in the account file)
 *   20002   camera id / device serial not found
 *   20007   device offline
 *   20018   camera / device known but not in the account (inAccount 0)
 *   200002  unknown session id (EzvizDevice treats it as a connection error and retries)
 *   400010  wrong session state: not playing, not in playback, already paused / not paused,
 *           sound not open
 *   400020  I/O error: account file or picture file cannot be written
 *   400035  wrong safe key for an encrypted device (isEncrypt 1)
 *
 * Strings handed back through void**: session ids live in the session (valid until
 * OpenSDK_FreeSession); the token of OpenSDK_Mid_Login and the JSON of OpenSDK_Data_GetDevList
 * live in per-thread buffers reused by the next call of the same function on that thread
 * (on failure GetDevList sets *msg = NULL, *len = 0).  The token buffer is mapped below 2 GiB
 * (MAP_32BIT) because EzvizDevice.Connect converts the pointer with IntPtr.ToInt32().
 *
 * OpenSDK_StartSearch(token, cameraId, SID, start, stop, msg) calls the session's callback
 * synchronously before returning: MsgType 20 (INS_RECORD_FILE) with Info
 * {"data":[{"startTime":"...","endTime":"..."},...]} (the range cut at whole hours), then
 * MsgType 21 (INS_RECORD_SEARCH_END) with Info "{}".  The mutex is not held during callbacks.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

enum {
    E_OK = 0, E_PARAM = 10001, E_TOKEN = 10002, E_NOTFOUND = 20002, E_OFFLINE = 20007,
    E_NOTINACCOUNT = 20018, E_SESSION = 200002, E_STATE = 400010, E_IO = 400020,
    E_SAFEKEY = 400035
};

typedef void (*msg_cb_t)(void *sid, unsigned msgType, unsigned error, const char *info, void *pUser);

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static int t_err;               /* the last error, one for the whole library */

static int fail(int code) { t_err = code; return -1; }
static int ok(int value) { t_err = E_OK; return value; }
static int empty(const char *s) { return s == NULL || *s == '\0'; }

/* ---------------------------------------------------------------- growable string buffer */
typedef struct { char *p; size_t len, cap; } sbuf;

static int sb_add(sbuf *b, const char *s, size_t n)
{
    if (b->len + n + 1 > b->cap) {
        size_t cap = b->cap ? b->cap : 256;
        while (cap < b->len + n + 1) cap *= 2;
        char *p = realloc(b->p, cap);
        if (!p) return -1;
        b->p = p; b->cap = cap;
    }
    memcpy(b->p + b->len, s, n);
    b->len += n;
    b->p[b->len] = '\0';
    return 0;
}
static int sb_str(sbuf *b, const char *s) { return sb_add(b, s, strlen(s)); }

static int sb_json(sbuf *b, const char *s)   /* quoted, escaped JSON string */
{
    int r = sb_add(b, "\"", 1);
    for (; *s && r == 0; s++) {
        unsigned char c = (unsigned char)*s;
        if (c == '"' || c == '\\') { char e[2] = { '\\', (char)c }; r = sb_add(b, e, 2); }
        else if (c < 0x20) { char e[8]; snprintf(e, sizeof e, "\\u%04x", c); r = sb_add(b, e, 6); }
        else r = sb_add(b, (const char *)&c, 1);
    }
    return r ? r : sb_add(b, "\"", 1);
}

/* ---------------------------------------------------------------- account file */
enum { F_KIND, F_SERIAL, F_DEVID, F_DEVNAME, F_SECCODE, F_INACC, F_ONLINE, F_ENCRYPT, F_SHARED,
       F_CAMID, F_CAMNAME, CAMERA_FIELDS };

typedef struct { char *raw; char **f; int nf; int dirty; } line_t;
typedef struct { line_t *v; int n; } acct_t;

static const char *acct_path(void)
{
    const char *p = getenv("EZVIZ_ACCOUNT_FILE");
    return empty(p) ? "ezviz-account.tsv" : p;
}

static void acct_free(acct_t *a)
{
    for (int i = 0; i < a->n; i++) {
        for (int k = 0; k < a->v[i].nf; k++) free(a->v[i].f[k]);
        free(a->v[i].f);
        free(a->v[i].raw);
    }
    free(a->v);
    a->v = NULL; a->n = 0;
}

static int acct_push(acct_t *a, const char *raw, size_t n)
{
    line_t *v = realloc(a->v, (a->n + 1) * sizeof *v);
    if (!v) return -1;
    a->v = v;
    line_t *l = &v[a->n];
    memset(l, 0, sizeof *l);
    if (!(l->raw = strndup(raw, n))) return -1;
    a->n++;
    size_t m = n;
    if (m && raw[m - 1] == '\r') m--;
    size_t s = 0;
    while (s < m && (raw[s] == ' ' || raw[s] == '\t')) s++;
    if (s == m || raw[0] == '#') return 0;            /* blank or comment: kept raw */
    int nf = 1;
    for (size_t i = 0; i < m; i++) if (raw[i] == '\t') nf++;
    if (!(l->f = calloc(nf, sizeof *l->f))) return -1;
    size_t start = 0;
    for (size_t i = 0; i <= m; i++) {
        if (i == m || raw[i] == '\t') {
            if (!(l->f[l->nf++] = strndup(raw + start, i - start))) return -1;
            start = i + 1;
        }
    }
    return 0;
}

/* Loads the whole file; a missing file is an empty account.  0 or -1. */
static int acct_load(acct_t *a)
{
    a->v = NULL; a->n = 0;
    FILE *fp = fopen(acct_path(), "rb");
    if (!fp) return errno == ENOENT ? 0 : -1;
    sbuf b = { 0 };
    char chunk[8192];
    size_t n;
    int r = 0;
    while ((n = fread(chunk, 1, sizeof chunk, fp)) > 0) if (sb_add(&b, chunk, n)) { r = -1; break; }
    fclose(fp);
    size_t start = 0;
    for (size_t i = 0; r == 0 && i < b.len; i++) {
        if (b.p[i] == '\n') { r = acct_push(a, b.p + start, i - start); start = i + 1; }
    }
    if (r == 0 && start < b.len) r = acct_push(a, b.p + start, b.len - start);
    free(b.p);
    if (r) acct_free(a);
    return r;
}

/* Rewrites the whole file through a temp file next to it and a rename.  0 or -1. */
static int acct_save(const acct_t *a)
{
    const char *path = acct_path();
    char tmp[4096];
    if (snprintf(tmp, sizeof tmp, "%s.tmp.%d.%lx", path, (int)getpid(),
                 (unsigned long)pthread_self()) >= (int)sizeof tmp) return -1;
    FILE *fp = fopen(tmp, "wb");
    if (!fp) return -1;
    int r = 0;
    for (int i = 0; i < a->n && r == 0; i++) {
        const line_t *l = &a->v[i];
        if (l->dirty) {
            for (int k = 0; k < l->nf && r == 0; k++)
                if ((k && fputc('\t', fp) == EOF) || fputs(l->f[k], fp) == EOF) r = -1;
        } else if (fputs(l->raw, fp) == EOF) r = -1;
        if (r == 0 && fputc('\n', fp) == EOF) r = -1;
    }
    if (fclose(fp) != 0) r = -1;
    if (r == 0 && rename(tmp, path) != 0) r = -1;
    if (r) unlink(tmp);
    return r;
}

static int is_kind(const line_t *l, const char *kind, int minf)
{
    return l->nf >= minf && strcmp(l->f[F_KIND], kind) == 0;
}
static int is_camera(const line_t *l) { return is_kind(l, "camera", CAMERA_FIELDS); }
static int flag(const line_t *l, int field) { return atoi(l->f[field]) == 1; }

static int token_valid(const acct_t *a, const char *token)
{
    if (empty(token)) return 0;
    for (int i = 0; i < a->n; i++)
        if (is_kind(&a->v[i], "token", 2) && strcmp(a->v[i].f[1], token) == 0) return 1;
    return 0;
}

/* The camera line of cameraId if it is in the account; else NULL with *err set. */
static const line_t *find_camera(const acct_t *a, const char *cameraId, int *err)
{
    const line_t *found = NULL;
    for (int i = 0; !empty(cameraId) && i < a->n; i++) {
        const line_t *l = &a->v[i];
        if (!is_camera(l) || strcmp(l->f[F_CAMID], cameraId) != 0) continue;
        if (flag(l, F_INACC)) return l;
        found = l;
    }
    *err = found ? E_NOTINACCOUNT : E_NOTFOUND;
    return NULL;
}

/* Loads the file, checks the token and (if cameraId != NULL) the camera; 0 or an error code. */
static int load_checked(acct_t *a, const char *token, const char *cameraId, const line_t **cam)
{
    if (acct_load(a)) return E_IO;
    if (!token_valid(a, token)) return E_TOKEN;
    if (cameraId) {
        int err;
        if (!(*cam = find_camera(a, cameraId, &err))) return err;
    }
    return E_OK;
}

/* ---------------------------------------------------------------- sessions */
typedef struct session {
    char id[32];
    msg_cb_t cb;
    void *user;
    int live, playback, paused, sound;
    short volume;
    struct session *next;
} session_t;

static session_t *g_sessions;
static unsigned g_next_session = 1;
static int g_next_handle = 1;

static session_t *find_session(const char *sid)
{
    for (session_t *s = g_sessions; s && !empty(sid); s = s->next)
        if (strcmp(s->id, sid) == 0) return s;
    return NULL;
}

static int next_handle(void)
{
    int h = g_next_handle++;
    if (g_next_handle <= 0) g_next_handle = 1;
    return h;
}

static void update_sound(session_t *s) { if (!s->live && !s->playback) s->sound = 0; }

EXPORT int OpenSDK_AllocSessionEx(msg_cb_t cb, void *pUser, void **pSession, int *len)
{
    session_t *s = calloc(1, sizeof *s);
    if (!s) return fail(E_IO);
    pthread_mutex_lock(&g_lock);
    snprintf(s->id, sizeof s->id, "session-%u", g_next_session++);
    s->cb = cb;
    s->user = pUser;
    s->volume = 100;
    s->next = g_sessions;
    g_sessions = s;
    if (pSession) *pSession = s->id;
    if (len) *len = (int)strlen(s->id);
    pthread_mutex_unlock(&g_lock);
    return ok(0);
}

EXPORT int OpenSDK_FreeSession(const char *sid)
{
    pthread_mutex_lock(&g_lock);
    for (session_t **pp = &g_sessions; *pp; pp = &(*pp)->next) {
        if (!empty(sid) && strcmp((*pp)->id, sid) == 0) {
            session_t *s = *pp;
            *pp = s->next;
            free(s);
            pthread_mutex_unlock(&g_lock);
            return ok(0);
        }
    }
    pthread_mutex_unlock(&g_lock);
    return fail(E_SESSION);
}

/* ---------------------------------------------------------------- login / token */
static __thread char *t_token_buf;   /* below 2 GiB when possible, see the top comment */
enum { TOKEN_BUF = 4096 };

static char *token_buffer(void)
{
    if (!t_token_buf) {
        void *p = mmap(NULL, TOKEN_BUF, PROT_READ | PROT_WRITE,
                       MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
        t_token_buf = p == MAP_FAILED ? malloc(TOKEN_BUF) : p;
    }
    return t_token_buf;
}

static void random_hex(char *out, int n)
{
    unsigned char bytes[64];
    int nb = (n + 1) / 2, got = 0;
    FILE *fp = fopen("/dev/urandom", "rb");
    if (fp) { got = (int)fread(bytes, 1, nb, fp); fclose(fp); }
    if (got < nb) {
        static unsigned seed;
        if (!seed) seed = (unsigned)time(NULL) ^ (unsigned)getpid();
        for (int i = 0; i < nb; i++) bytes[i] = (unsigned char)(rand_r(&seed) >> 7);
    }
    for (int i = 0; i < n; i++) out[i] = "0123456789abcdef"[(bytes[i / 2] >> ((i & 1) ? 0 : 4)) & 15];
    out[n] = '\0';
}

EXPORT int OpenSDK_Mid_Login(void **pToken, int *len)
{
    char line[64], *buf = token_buffer();
    if (!buf) return fail(E_IO);
    strcpy(buf, "at.");
    random_hex(buf + 3, 32);
    snprintf(line, sizeof line, "token\t%s", buf);
    pthread_mutex_lock(&g_lock);
    acct_t a;
    int r = acct_load(&a);
    if (r == 0) {
        r = acct_push(&a, line, strlen(line));
        if (r == 0) r = acct_save(&a);
        acct_free(&a);
    }
    pthread_mutex_unlock(&g_lock);
    if (r) return fail(E_IO);
    if (pToken) *pToken = buf;
    if (len) *len = (int)strlen(buf);
    return ok(0);
}

EXPORT int OpenSDK_SetAccessToken(const char *token) { (void)token; return ok(0); }
EXPORT int OpenSDK_Logout(void) { return ok(0); }
EXPORT int OpenSDK_GetLastErrorCode(void) { return t_err; }

/* ---------------------------------------------------------------- device list */
static __thread sbuf t_list;

EXPORT int OpenSDK_Data_GetDevList(const char *token, int pageStart, int pageSize, void **msg, int *len)
{
    if (msg) *msg = NULL;
    if (len) *len = 0;
    if (pageStart < 0 || pageSize <= 0) return fail(E_PARAM);
    pthread_mutex_lock(&g_lock);
    acct_t a;
    int err = load_checked(&a, token, NULL, NULL);
    if (err) { acct_free(&a); pthread_mutex_unlock(&g_lock); return fail(err); }
    long long first = (long long)pageStart * pageSize, last = first + pageSize, idx = 0;
    sbuf *b = &t_list;
    b->len = 0;
    int r = sb_str(b, "{\"data\":[");
    for (int i = 0; i < a.n && r == 0; i++) {
        const line_t *l = &a.v[i];
        if (!is_camera(l) || !flag(l, F_INACC)) continue;
        if (idx >= first && idx < last) {
            char nums[64];
            if (idx > first) r |= sb_str(b, ",");
            r |= sb_str(b, "{\"deviceSerial\":"); r |= sb_json(b, l->f[F_SERIAL]);
            r |= sb_str(b, ",\"deviceId\":"); r |= sb_json(b, l->f[F_DEVID]);
            r |= sb_str(b, ",\"deviceName\":"); r |= sb_json(b, l->f[F_DEVNAME]);
            r |= sb_str(b, ",\"cameraId\":"); r |= sb_json(b, l->f[F_CAMID]);
            r |= sb_str(b, ",\"cameraName\":"); r |= sb_json(b, l->f[F_CAMNAME]);
            snprintf(nums, sizeof nums, ",\"isEncrypt\":%d,\"isShared\":%d}",
                     flag(l, F_ENCRYPT), flag(l, F_SHARED));
            r |= sb_str(b, nums);
        }
        idx++;
    }
    r |= sb_str(b, "]}");
    acct_free(&a);
    pthread_mutex_unlock(&g_lock);
    if (r) return fail(E_IO);
    if (msg) *msg = b->p;
    if (len) *len = (int)b->len;
    return ok(0);
}

EXPORT int OpenSDK_Data_DeleteDevice(const char *token, const char *serial)
{
    pthread_mutex_lock(&g_lock);
    acct_t a;
    int err = load_checked(&a, token, NULL, NULL);
    if (err == E_OK) {
        int known = 0, inAccount = 0;
        for (int i = 0; i < a.n; i++) {
            line_t *l = &a.v[i];
            if (empty(serial) || !is_camera(l) || strcmp(l->f[F_SERIAL], serial) != 0) continue;
            known = 1;
            inAccount |= flag(l, F_INACC);
        }
        if (!known) err = E_NOTFOUND;
        else if (!inAccount) err = E_NOTINACCOUNT;
        else {
            for (int i = 0; i < a.n && err == E_OK; i++) {
                line_t *l = &a.v[i];
                if (!is_camera(l) || strcmp(l->f[F_SERIAL], serial) != 0) continue;
                char *z = strdup("0");
                if (!z) { err = E_IO; break; }
                free(l->f[F_INACC]);
                l->f[F_INACC] = z;
                l->dirty = 1;
            }
            if (err == E_OK && acct_save(&a)) err = E_IO;
        }
    }
    acct_free(&a);
    pthread_mutex_unlock(&g_lock);
    return err ? fail(err) : ok(0);
}

/* ---------------------------------------------------------------- time helpers */
/* Parses "yyyy-MM-dd HH:mm:ss" strictly, as a naive (UTC-like) time.  0 or -1. */
static int parse_time(const char *s, time_t *out)
{
    static const char pat[] = "dddd-dd-dd dd:dd:dd";
    if (!s || strlen(s) != sizeof pat - 1) return -1;
    for (int i = 0; pat[i]; i++)
        if (pat[i] == 'd' ? (s[i] < '0' || s[i] > '9') : s[i] != pat[i]) return -1;
    struct tm tm = { 0 }, back;
    tm.tm_year = atoi(s) - 1900;
    tm.tm_mon = atoi(s + 5) - 1;
    tm.tm_mday = atoi(s + 8);
    tm.tm_hour = atoi(s + 11);
    tm.tm_min = atoi(s + 14);
    tm.tm_sec = atoi(s + 17);
    if (tm.tm_year < 1 - 1900) return -1;
    struct tm norm = tm;                          /* timegm normalizes its argument */
    time_t t = timegm(&norm);
    if (!gmtime_r(&t, &back) || back.tm_year != tm.tm_year || back.tm_mon != tm.tm_mon ||
        back.tm_mday != tm.tm_mday || back.tm_hour != tm.tm_hour || back.tm_min != tm.tm_min ||
        back.tm_sec != tm.tm_sec) return -1;
    *out = t;
    return 0;
}

static void format_time(time_t t, char out[80])
{
    struct tm tm;
    gmtime_r(&t, &tm);
    snprintf(out, 80, "%04d-%02d-%02d %02d:%02d:%02d", tm.tm_year + 1900, tm.tm_mon + 1,
             tm.tm_mday, tm.tm_hour, tm.tm_min, tm.tm_sec);
}

static int parse_range(const char *start, const char *stop, time_t *t0, time_t *t1)
{
    return parse_time(start, t0) == 0 && parse_time(stop, t1) == 0 && *t0 < *t1 ? 0 : -1;
}

/* ---------------------------------------------------------------- play */
/* Common checks of the play calls; returns the error code, 0 when play may start. */
static int check_play(const char *sid, const char *cameraId, const char *token,
                      const char *safeKey, session_t **ps, acct_t *a)
{
    a->v = NULL; a->n = 0;
    if (!(*ps = find_session(sid))) return E_SESSION;
    const line_t *cam = NULL;
    int err = load_checked(a, token, cameraId ? cameraId : "", &cam);
    if (err) return err;
    if (!flag(cam, F_ONLINE)) return E_OFFLINE;
    if (flag(cam, F_ENCRYPT) && (safeKey == NULL || strcmp(safeKey, cam->f[F_SECCODE]) != 0))
        return E_SAFEKEY;
    return E_OK;
}

EXPORT int OpenSDK_StartRealPlay(const char *sid, void *hwnd, const char *cameraId, const char *token,
                                 int videoLevel, const char *safeKey, const char *appKey, unsigned msg)
{
    (void)hwnd; (void)videoLevel; (void)appKey; (void)msg;
    session_t *s;
    acct_t a;
    pthread_mutex_lock(&g_lock);
    int err = check_play(sid, cameraId, token, safeKey, &s, &a), h = -1;
    acct_free(&a);
    if (err == E_OK) { s->live = 1; h = next_handle(); }
    pthread_mutex_unlock(&g_lock);
    return err ? fail(err) : ok(h);
}

EXPORT int OpenSDK_StopRealPlay(const char *sid, unsigned msg)
{
    (void)msg;
    int err = E_OK;
    pthread_mutex_lock(&g_lock);
    session_t *s = find_session(sid);
    if (!s) err = E_SESSION;
    else if (!s->live) err = E_STATE;
    else { s->live = 0; update_sound(s); }
    pthread_mutex_unlock(&g_lock);
    return err ? fail(err) : ok(0);
}

EXPORT int OpenSDK_StartPlayBack(const char *sid, void *hwnd, const char *cameraId, const char *token,
                                 const char *safeKey, const char *startTime, const char *stopTime,
                                 const char *appKey, unsigned msg)
{
    (void)hwnd; (void)appKey; (void)msg;
    session_t *s;
    acct_t a;
    time_t t0, t1;
    int h = -1;
    pthread_mutex_lock(&g_lock);
    int err = check_play(sid, cameraId, token, safeKey, &s, &a);
    acct_free(&a);
    if (err == E_OK && parse_range(startTime, stopTime, &t0, &t1)) err = E_PARAM;
    if (err == E_OK) { s->playback = 1; s->paused = 0; h = next_handle(); }
    pthread_mutex_unlock(&g_lock);
    return err ? fail(err) : ok(h);
}

/* op: 0 stop, 1 pause, 2 resume */
static int playback_op(const char *sid, int op)
{
    int err = E_OK;
    pthread_mutex_lock(&g_lock);
    session_t *s = find_session(sid);
    if (!s) err = E_SESSION;
    else if (!s->playback) err = E_STATE;
    else if (op == 0) { s->playback = 0; s->paused = 0; update_sound(s); }
    else if (op == 1) { if (s->paused) err = E_STATE; else s->paused = 1; }
    else { if (!s->paused) err = E_STATE; else s->paused = 0; }
    pthread_mutex_unlock(&g_lock);
    return err ? fail(err) : ok(0);
}

EXPORT int OpenSDK_StopPlayBack(const char *sid, unsigned msg) { (void)msg; return playback_op(sid, 0); }
EXPORT int OpenSDK_PlayBackPause(const char *sid) { return playback_op(sid, 1); }
EXPORT int OpenSDK_PlayBackResume(const char *sid) { return playback_op(sid, 2); }

/* ---------------------------------------------------------------- PTZ */
EXPORT int OpenSDK_PTZCtrl(const char *sid, const char *token, const char *cameraId, int command,
                           int action, int speed, unsigned msg)
{
    (void)speed; (void)msg;
    acct_t a = { 0 };
    const line_t *cam;
    int err = E_OK;
    pthread_mutex_lock(&g_lock);
    if (!find_session(sid)) err = E_SESSION;
    else err = load_checked(&a, token, cameraId ? cameraId : "", &cam);
    acct_free(&a);
    pthread_mutex_unlock(&g_lock);
    if (err == E_OK && (command < 0 || command > 16 || action < 0 || action > 1)) err = E_PARAM;
    return err ? fail(err) : ok(0);
}

/* ---------------------------------------------------------------- picture, OSD time */
/* 8x8 baseline JPEG, one gray component: every block has DC 0 (level 128) and no AC. */
static const unsigned char gray_jpeg[] = {
    0xFF, 0xD8,                                                       /* SOI */
    0xFF, 0xE0, 0x00, 0x10, 'J', 'F', 'I', 'F', 0x00, 0x01, 0x01,     /* APP0 JFIF 1.1 */
    0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00,
    0xFF, 0xDB, 0x00, 0x43, 0x00,                                     /* DQT 0, all ones */
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01,       /* SOF0 8x8, 1 comp */
    0x01, 0x11, 0x00,
    0xFF, 0xC4, 0x00, 0x14, 0x00,                                     /* DHT DC0: '0' -> 0 */
    1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x00,
    0xFF, 0xC4, 0x00, 0x14, 0x10,                                     /* DHT AC0: '0' -> EOB */
    1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x00,
    0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00,       /* SOS */
    0x3F,                                                             /* bits 00 + 1-padding */
    0xFF, 0xD9                                                        /* EOI */
};

EXPORT int OpenSDK_CapturePicture(const char *sid, const char *fileName)
{
    int err = E_OK;
    pthread_mutex_lock(&g_lock);
    session_t *s = find_session(sid);
    if (!s) err = E_SESSION;
    else if (!s->live && !s->playback) err = E_STATE;
    pthread_mutex_unlock(&g_lock);
    if (err == E_OK && empty(fileName)) err = E_PARAM;
    if (err == E_OK) {
        FILE *fp = fopen(fileName, "wb");
        if (!fp) err = E_IO;
        else {
            if (fwrite(gray_jpeg, 1, sizeof gray_jpeg, fp) != sizeof gray_jpeg) err = E_IO;
            if (fclose(fp) != 0) err = E_IO;
            if (err) unlink(fileName);
        }
    }
    return err ? fail(err) : ok(0);
}

EXPORT int OpenSDK_GetOSDTime(const char *sid, unsigned *streamTime)
{
    int err = E_OK;
    pthread_mutex_lock(&g_lock);
    session_t *s = find_session(sid);
    if (!s) err = E_SESSION;
    else if (!s->live && !s->playback) err = E_STATE;
    pthread_mutex_unlock(&g_lock);
    if (err == E_OK && !streamTime) err = E_PARAM;
    if (err) return fail(err);
    time_t now = time(NULL);
    struct tm tm;
    localtime_r(&now, &tm);
    streamTime[0] = tm.tm_year + 1900;
    streamTime[1] = tm.tm_mon + 1;
    streamTime[2] = tm.tm_mday;
    streamTime[3] = tm.tm_hour;
    streamTime[4] = tm.tm_min;
    streamTime[5] = tm.tm_sec;
    return ok(0);
}

/* ---------------------------------------------------------------- record search */
#define MAX_SEARCH_PIECES 100000

EXPORT int OpenSDK_StartSearch(const char *token, const char *cameraId, const char *sid,
                               const char *startTime, const char *stopTime, unsigned msg)
{
    (void)msg;
    acct_t a = { 0 };
    time_t t0 = 0, t1 = 0;
    msg_cb_t cb = NULL;
    void *user = NULL;
    char sidCopy[32] = "";
    pthread_mutex_lock(&g_lock);
    int err = load_checked(&a, token, NULL, NULL);
    session_t *s = NULL;
    if (err == E_OK && !(s = find_session(sid))) err = E_SESSION;
    if (err == E_OK) {
        int camErr;
        if (!find_camera(&a, cameraId, &camErr)) err = camErr;
    }
    if (err == E_OK && (parse_range(startTime, stopTime, &t0, &t1) ||
                        (t1 - t0) / 3600 >= MAX_SEARCH_PIECES)) err = E_PARAM;
    if (err == E_OK) { cb = s->cb; user = s->user; strcpy(sidCopy, s->id); }
    acct_free(&a);
    pthread_mutex_unlock(&g_lock);
    if (err) return fail(err);

    sbuf b = { 0 };
    int r = sb_str(&b, "{\"data\":[");
    for (time_t t = t0; t < t1 && r == 0;) {
        time_t next = (t / 3600 + 1) * 3600;
        if (next > t1) next = t1;
        char from[80], to[80], item[200];
        format_time(t, from);
        format_time(next, to);
        snprintf(item, sizeof item, "%s{\"startTime\":\"%s\",\"endTime\":\"%s\"}",
                 t == t0 ? "" : ",", from, to);
        r = sb_str(&b, item);
        t = next;
    }
    r |= sb_str(&b, "]}");
    if (r) { free(b.p); return fail(E_IO); }
    if (cb) {
        cb(sidCopy, 20, 0, b.p, user);
        cb(sidCopy, 21, 0, "{}", user);
    }
    free(b.p);
    return ok(0);
}

/* ---------------------------------------------------------------- sound */
/* op: 0 open, 1 close, 2 set volume */
static int sound_op(const char *sid, int op, short vol)
{
    int err = E_OK;
    pthread_mutex_lock(&g_lock);
    session_t *s = find_session(sid);
    if (!s) err = E_SESSION;
    else if (op == 2) { if (vol < 0 || vol > 100) err = E_PARAM; else s->volume = vol; }
    else if (!s->live && !s->playback) err = E_STATE;
    else if (op == 0) s->sound = 1;
    else if (!s->sound) err = E_STATE;
    else s->sound = 0;
    pthread_mutex_unlock(&g_lock);
    return err ? fail(err) : ok(0);
}

EXPORT int OpenSDK_OpenSound(const char *sid) { return sound_op(sid, 0, 0); }
EXPORT int OpenSDK_CloseSound(const char *sid) { return sound_op(sid, 1, 0); }
EXPORT int OpenSDK_SetVolume(const char *sid, short vol) { return sound_op(sid, 2, vol); }
