/*
 * Stand-in for the eDNA client library ezdnaapi.dll (the historian's native API).
 *
 * The historian itself can't be had here, so this library does its part from one plain text
 * data file, named by the environment variable EZDNAAPI_DATA and read again whenever its
 * modification time changes. Built with gcc into ezdnaapi.dll.so, the name .NET on Linux loads
 * for DllImport("ezdnaapi.dll"). It exports only the functions the drivers and the eDNA wrapper
 * reach, with the argument lists of the .NET binding's declarations.
 *
 * Data file: one record per line, fields separated by '|', '#' starts a comment line.
 *   service|NAME|DESCRIPTION|TYPE (SSERVER, HISTORY, CHAD)|STATUS (OK, OOS, Failed)
 *   point|SITE|SERVICE|SHORT ID|LONG ID|EXTENDED ID|DESCRIPTION|UNITS|VALUE|STATUS
 *   sample|POINT|TIME (the API's integer seconds)|VALUE|STATUS (OK, UNRELIABLE, BAD)
 *   instance|ID|PARENT ID|NAME|PATH|CLASS            (CHaD; a path is "A!B!C")
 *   chadpoint|INSTANCE ID|LINKED EDNA POINT|MEMBER NAME
 *   user|NAME|PASSWORD
 * A point is named SITE.SERVICE.SHORTID or SITE.SERVICE.EXTENDEDID. The CHaD server's URL is
 * the description of the CHAD service, and it counts as connected while that service is OK.
 */
#define _GNU_SOURCE
#include <fnmatch.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

typedef unsigned short u16;

/* History return codes, as in the binding's eDNAHistoryReturnStatus. */
enum { MORE_RECORDS = 0, END_OF_HISTORY = 10, NOT_HISTORY_POINT = 11, HIST_INVALID_REQ_DATA = 13 };
/* Client return codes, as in the binding's DNAClientReturnStatus. */
enum { DNACLIENT_NONAME = -5, DNACLIENT_FAILED = -10, DNACLIENT_NDIR = -11 };
/* CHaD instance query kinds, as in the binding's CHaD.InstanceParameterType. */
enum { IPT_FIELDS, IPT_PATH, IPT_WHERE_PARENT };

typedef struct { char name[64], desc[128], type[32], status[32]; } Service;
typedef struct { char site[64], service[64], shortid[64], longid[128], extid[160], desc[128], units[32], status[32]; double value; } Point;
typedef struct { int point, time; double value; char status[16]; } Sample;
typedef struct { int id, parent, classid; char name[256], path[1024], cls[256], parentname[256]; } Instance;
typedef struct { int instance; char linked[160], member[64], path[1024]; } ChadPoint;
typedef struct { char name[64], password[64]; } User;
typedef struct { int time; double value; char status[16]; } HistRec;

#define LIST(T, n) T *n; int n##_count, n##_cap
static LIST(Service, services);
static LIST(Point, points);
static LIST(Sample, samples);
static LIST(Instance, instances);
static LIST(ChadPoint, chadpoints);
static LIST(User, users);
#define PUSH(n) (n##_count == n##_cap ? (n = realloc(n, sizeof(*n) * (n##_cap = n##_cap * 2 + 16))) : 0, \
                 memset(&n[n##_count], 0, sizeof(*n)), &n[n##_count++])

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct timespec loaded_mtime;
static off_t loaded_size = -1;
static char chad_url[1024];
static __thread char last_error[256];

/* Result sets behind the handles (keys) the API hands out. A slot is reused after HANDLES
 * newer results, so sets that the caller never releases (services, CHaD) are bounded. */
#define HANDLES 4096
typedef struct { unsigned id; void *items; int count, cursor; } Result;
static Result results[HANDLES];
static unsigned next_id = 1;

static void set_error(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(last_error, sizeof last_error, fmt, ap);
    va_end(ap);
}

static void copy(char *dst, int len, const char *src)
{
    if (dst && len > 0)
        snprintf(dst, (size_t)len, "%s", src ? src : "");
}

static void field(char *dst, size_t len, char **cursor)
{
    char *f = *cursor ? strsep(cursor, "|") : "";
    while (*f == ' ' || *f == '\t') f++;
    size_t n = strlen(f);
    while (n && (f[n - 1] == ' ' || f[n - 1] == '\t' || f[n - 1] == '\r' || f[n - 1] == '\n')) n--;
    snprintf(dst, len, "%.*s", (int)n, f);
}
#define FIELD(dst) field(dst, sizeof(dst), &rest)

/* Index of the point named SITE.SERVICE.SHORTID or SITE.SERVICE.EXTENDEDID, or -1. */
static int find_point(const char *name)
{
    char full[512];
    for (int i = 0; i < points_count; i++) {
        Point *p = &points[i];
        snprintf(full, sizeof full, "%s.%s.%s", p->site, p->service, p->shortid);
        if (strcasecmp(full, name) == 0) return i;
        snprintf(full, sizeof full, "%s.%s.%s", p->site, p->service, p->extid);
        if (strcasecmp(full, name) == 0) return i;
    }
    return -1;
}

static int by_point_time(const void *a, const void *b)
{
    const Sample *x = a, *y = b;
    if (x->point != y->point) return x->point - y->point;
    return (x->time > y->time) - (x->time < y->time);
}

/* Reads the data file again when it changed since the last call. */
static void refresh(void)
{
    const char *path = getenv("EZDNAAPI_DATA");
    struct stat st;
    if (!path || stat(path, &st) != 0) {
        services_count = points_count = samples_count = instances_count = chadpoints_count = users_count = 0;
        loaded_size = -1;
        return;
    }
    if (st.st_size == loaded_size && st.st_mtim.tv_sec == loaded_mtime.tv_sec && st.st_mtim.tv_nsec == loaded_mtime.tv_nsec)
        return;
    FILE *f = fopen(path, "r");
    if (!f) return;
    services_count = points_count = samples_count = instances_count = chadpoints_count = users_count = 0;
    loaded_mtime = st.st_mtim;
    loaded_size = st.st_size;

    /* Samples name their point, which may be listed later in the file. */
    typedef struct { char point[256]; Sample s; } PendingSample;
    PendingSample *pending = NULL;
    int npending = 0, cap = 0;
    char line[4096], kind[32], buf[256];
    while (fgets(line, sizeof line, f)) {
        char *rest = line;
        FIELD(kind);
        if (kind[0] == '#' || kind[0] == 0) continue;
        if (strcmp(kind, "service") == 0) {
            Service *s = PUSH(services);
            FIELD(s->name); FIELD(s->desc); FIELD(s->type); FIELD(s->status);
        } else if (strcmp(kind, "point") == 0) {
            Point *p = PUSH(points);
            FIELD(p->site); FIELD(p->service); FIELD(p->shortid); FIELD(p->longid); FIELD(p->extid);
            FIELD(p->desc); FIELD(p->units); FIELD(buf); p->value = atof(buf); FIELD(p->status);
        } else if (strcmp(kind, "sample") == 0) {
            if (npending == cap) pending = realloc(pending, sizeof(*pending) * (cap = cap * 2 + 64));
            PendingSample *ps = &pending[npending++];
            FIELD(ps->point); FIELD(buf); ps->s.time = atoi(buf);
            FIELD(buf); ps->s.value = atof(buf); FIELD(ps->s.status);
        } else if (strcmp(kind, "instance") == 0) {
            Instance *in = PUSH(instances);
            FIELD(buf); in->id = atoi(buf); FIELD(buf); in->parent = atoi(buf);
            FIELD(in->name); FIELD(in->path); FIELD(in->cls);
        } else if (strcmp(kind, "chadpoint") == 0) {
            ChadPoint *cp = PUSH(chadpoints);
            FIELD(buf); cp->instance = atoi(buf); FIELD(cp->linked); FIELD(cp->member);
        } else if (strcmp(kind, "user") == 0) {
            User *u = PUSH(users);
            FIELD(u->name); FIELD(u->password);
        }
    }
    fclose(f);
    for (int i = 0; i < npending; i++) {
        int p = find_point(pending[i].point);
        if (p < 0) continue;
        Sample *s = PUSH(samples);
        *s = pending[i].s;
        s->point = p;
    }
    free(pending);
    qsort(samples, (size_t)samples_count, sizeof *samples, by_point_time);
    /* Parent names, class IDs (first instance of the class) and CHaD point paths. */
    for (int i = 0; i < instances_count; i++) {
        Instance *in = &instances[i];
        in->classid = i + 1;
        for (int j = 0; j < instances_count; j++) {
            if (instances[j].id == in->parent) copy(in->parentname, sizeof in->parentname, instances[j].name);
            if (j < i && strcmp(instances[j].cls, in->cls) == 0 && in->classid == i + 1) in->classid = instances[j].classid;
        }
    }
    for (int i = 0; i < chadpoints_count; i++)
        for (int j = 0; j < instances_count; j++)
            if (instances[j].id == chadpoints[i].instance) copy(chadpoints[i].path, sizeof chadpoints[i].path, instances[j].path);
}

static Result *new_result(void *items, int count)
{
    Result *r = &results[next_id % HANDLES];
    free(r->items);
    r->id = next_id++;
    if (next_id == 0) next_id = 1;
    r->items = items;
    r->count = count;
    r->cursor = 0;
    return r;
}

static Result *get_result(unsigned id)
{
    Result *r = &results[id % HANDLES];
    return (id != 0 && r->id == id) ? r : NULL;
}

static int result_size(unsigned id)
{
    Result *r = get_result(id);
    return r ? r->count : 0;
}

/* Record rec of a result set, or NULL with the error set. */
static void *get_record(unsigned id, int rec, size_t size)
{
    Result *r = get_result(id);
    if (!r || rec < 0 || rec >= r->count) {
        set_error("No record %d for key %u", rec, id);
        return NULL;
    }
    return (char *)r->items + size * (size_t)rec;
}

static void free_result(Result *r)
{
    free(r->items);
    memset(r, 0, sizeof *r);
}

#define API __attribute__((visibility("default")))
#define LOCKED(...) do { pthread_mutex_lock(&lock); refresh(); __VA_ARGS__; pthread_mutex_unlock(&lock); } while (0)

static int now_text(char *dst, int len)
{
    time_t now = time(NULL);
    struct tm tm;
    localtime_r(&now, &tm);
    if (dst && len > 0) strftime(dst, (size_t)len, "%m/%d/%Y %H:%M:%S", &tm);
    return 0;
}

/* ---------------------------------------------------------------- services */

static int next_service(Result *r, char *name, u16 ln, char *desc, u16 ld, char *type, u16 lt, char *status, u16 ls)
{
    int *idx = r->items;
    if (r->cursor >= r->count) {
        free_result(r);
        set_error("No more services");
        return DNACLIENT_NDIR;
    }
    Service *s = &services[idx[r->cursor++]];
    copy(name, ln, s->name); copy(desc, ld, s->desc); copy(type, lt, s->type); copy(status, ls, s->status);
    return 0;
}

API int DnaGetServiceEntry(const char *type, const char *start, unsigned *key, char *name, u16 ln, char *desc, u16 ld, char *stype, u16 lt, char *status, u16 ls)
{
    int rc;
    LOCKED({
        int *idx = malloc(sizeof(int) * (services_count + 1)), n = 0, started = !start || !*start;
        for (int i = 0; i < services_count; i++) {
            if (!started && strcasecmp(services[i].name, start) == 0) started = 1;
            if (started && (!type || !*type || strcasecmp(type, services[i].type) == 0)) idx[n++] = i;
        }
        Result *r = new_result(idx, n);
        *key = r->id;
        rc = next_service(r, name, ln, desc, ld, stype, lt, status, ls);
    });
    return rc;
}

API int DnaGetNextServiceEntry(unsigned key, char *name, u16 ln, char *desc, u16 ld, char *type, u16 lt, char *status, u16 ls)
{
    int rc;
    LOCKED({
        Result *r = get_result(key);
        rc = r ? next_service(r, name, ln, desc, ld, type, lt, status, ls) : DNACLIENT_NDIR;
    });
    return rc;
}

API int DnaClientSvcDirConnect(const char *service)
{
    (void)service;
    return 0;
}

/* ---------------------------------------------------------------- point search */

static int matches(const char *pattern, const char *value)
{
    return !pattern || !*pattern || fnmatch(pattern, value, FNM_CASEFOLD) == 0;
}

API int EzFindPoints(const char *site, const char *service, const char *shortid, const char *longid, const char *extid,
                     const char *desc, const char *extdesc, const char *type, const char *units, int *key)
{
    int rc = 0;
    (void)extdesc; (void)type;
    LOCKED({
        int known = 0, n = 0;
        Point *found = malloc(sizeof(Point) * (points_count + 1));
        for (int i = 0; i < points_count; i++) {
            Point *p = &points[i];
            if (!matches(site, p->site) || !matches(service, p->service)) continue;
            known = 1;
            if (matches(shortid, p->shortid) && matches(longid, p->longid) && matches(extid, p->extid)
                && matches(desc, p->desc) && matches(units, p->units))
                found[n++] = *p;
        }
        if (!known) {
            free(found);
            set_error("Service %s.%s not found", site, service);
            rc = DNACLIENT_NONAME;
        } else
            *key = (int)new_result(found, n)->id;
    });
    return rc;
}

API int EzFindPointsSize(int key)
{
    int n;
    LOCKED(n = result_size((unsigned)key));
    return n;
}

API int EzFindPointsRec(int key, int rec, char *site, int ls, char *service, int lsv, char *shortid, int lsh, char *longid, int llo,
                        char *extid, int lex, char *desc, int lde, char *extdesc, int led, char *type, int lty, char *units, int lun)
{
    int rc = 0;
    LOCKED({
        Point *p = get_record((unsigned)key, rec, sizeof(Point));
        if (!p)
            rc = DNACLIENT_FAILED;
        else {
            copy(site, ls, p->site); copy(service, lsv, p->service); copy(shortid, lsh, p->shortid);
            copy(longid, llo, p->longid); copy(extid, lex, p->extid); copy(desc, lde, p->desc);
            copy(extdesc, led, ""); copy(type, lty, ""); copy(units, lun, p->units);
        }
    });
    return rc;
}

API int EzFindPointsRemoveKey(int key)
{
    LOCKED({ Result *r = get_result((unsigned)key); if (r) free_result(r); });
    return 0;
}

API int EzFindPointsGetLastError(char *error, int len)
{
    copy(error, len, last_error);
    return 0;
}

API int GetClientError(int code, char *error, int len)
{
    if (last_error[0]) copy(error, len, last_error);
    else if (error && len > 0) snprintf(error, (size_t)len, "eDNA error %d", code);
    return 0;
}

/* ---------------------------------------------------------------- real-time values */

static u16 status_code(const char *status)
{
    return strcasecmp(status, "OK") == 0 ? 0 : 1;
}

API int DNAGetRTAll(const char *name, double *value, char *tm, u16 lt, char *status, u16 ls, char *desc, u16 ld, char *units, u16 lu)
{
    int rc = 0;
    LOCKED({
        int i = find_point(name);
        if (i < 0) {
            set_error("Point %s not found", name);
            rc = DNACLIENT_NONAME;
        } else {
            *value = points[i].value;
            now_text(tm, lt);
            copy(status, ls, points[i].status); copy(desc, ld, points[i].desc); copy(units, lu, points[i].units);
        }
    });
    return rc;
}

API int DNAGetRTAllList2(u16 count, const char **names, double *values, char **times, u16 lt, u16 *codes, char **statuses, u16 ls,
                         char **descs, u16 ld, char **units, u16 lu)
{
    LOCKED({
        for (int n = 0; n < count; n++) {
            int i = find_point(names[n]);
            Point unknown = { .status = "UNKNOWN POINT" };
            Point *p = i < 0 ? &unknown : &points[i];
            values[n] = p->value;
            codes[n] = i < 0 ? 1 : status_code(p->status);
            now_text(times ? times[n] : NULL, lt);
            if (statuses) copy(statuses[n], ls, p->status);
            if (descs) copy(descs[n], ld, p->desc);
            if (units) copy(units[n], lu, p->units);
        }
    });
    return 0;
}

/* ---------------------------------------------------------------- history */

enum { H_INTERP, H_MIN, H_MAX, H_AVG };

/* Computes the request's records from the raw samples: one every period seconds from start
 * while before end (one record when start equals end). */
static int history(const char *name, int start, int end, int period, unsigned *key, int how)
{
    int rc = 0;
    LOCKED({
        int p = find_point(name);
        if (p < 0) {
            set_error("%s is not a history point", name);
            rc = NOT_HISTORY_POINT;
        } else if (period <= 0 || end < start) {
            set_error("Invalid history request: %d to %d every %d seconds", start, end, period);
            rc = HIST_INVALID_REQ_DATA;
        } else {
            int first = 0, last;
            while (first < samples_count && samples[first].point != p) first++;
            for (last = first; last < samples_count && samples[last].point == p; last++) ;
            long steps = ((long)end - start + period - 1) / period;
            if (steps < 1) steps = 1;
            if (steps > 1000000) steps = 1000000;
            HistRec *recs = malloc(sizeof(HistRec) * (size_t)steps);
            int n = 0;
            for (long k = 0; k < steps && first < last; k++) {
                int t = (int)(start + k * period);
                HistRec *h = &recs[n];
                h->time = t;
                if (how == H_INTERP) {
                    int j = first;
                    while (j + 1 < last && samples[j + 1].time <= t) j++;
                    Sample *a = &samples[j], *b = (j + 1 < last) ? &samples[j + 1] : a;
                    if (t <= a->time || b == a) h->value = a->value;
                    else h->value = a->value + (b->value - a->value) * (t - a->time) / (double)(b->time - a->time);
                    copy(h->status, sizeof h->status, a->status);
                    n++;
                } else {
                    int count = 0;
                    double acc = 0;
                    copy(h->status, sizeof h->status, "OK");
                    for (int j = first; j < last; j++) {
                        if (samples[j].time < t || samples[j].time >= t + period) continue;
                        double v = samples[j].value;
                        if (count == 0) acc = v;
                        else if (how == H_MIN) acc = v < acc ? v : acc;
                        else if (how == H_MAX) acc = v > acc ? v : acc;
                        else acc += v;
                        if (strcasecmp(samples[j].status, "OK") != 0) copy(h->status, sizeof h->status, samples[j].status);
                        count++;
                    }
                    if (count) {
                        h->value = how == H_AVG ? acc / count : acc;
                        n++;
                    }
                }
            }
            *key = new_result(recs, n)->id;
        }
    });
    return rc;
}

API int DnaGetHistInterpUTC(const char *point, int start, int end, int period, unsigned *key) { return history(point, start, end, period, key, H_INTERP); }
API int DnaGetHistMinUTC(const char *point, int start, int end, int period, unsigned *key) { return history(point, start, end, period, key, H_MIN); }
API int DnaGetHistMaxUTC(const char *point, int start, int end, int period, unsigned *key) { return history(point, start, end, period, key, H_MAX); }
API int DnaGetHistAvgUTC(const char *point, int start, int end, int period, unsigned *key) { return history(point, start, end, period, key, H_AVG); }

API int DnaGetNextHistUTC(unsigned key, double *value, int *tm, char *status, u16 ls)
{
    int rc = MORE_RECORDS;
    LOCKED({
        Result *r = get_result(key);
        if (!r || r->cursor >= r->count) {
            if (r) free_result(r);
            set_error("End of history");
            rc = END_OF_HISTORY;
        } else {
            HistRec *h = &((HistRec *)r->items)[r->cursor++];
            *value = h->value;
            *tm = h->time;
            copy(status, ls, h->status);
        }
    });
    return rc;
}

/* ---------------------------------------------------------------- CHaD */

static Service *chad_service(void)
{
    for (int i = 0; i < services_count; i++)
        if (strcasecmp(services[i].type, "CHAD") == 0) return &services[i];
    return NULL;
}

static int chad_connected(void)
{
    Service *s = chad_service();
    return chad_url[0] && s && strcmp(s->status, "OK") == 0;
}

API int EzChadResolveServerUrl(void)
{
    int rc = 0;
    LOCKED({
        Service *s = chad_service();
        if (s) copy(chad_url, sizeof chad_url, s->desc);
        else { set_error("No CHaD service in the directory"); rc = DNACLIENT_NDIR; }
    });
    return rc;
}

API int EzChadSetServerUrl(const char *url)
{
    LOCKED(copy(chad_url, sizeof chad_url, url));
    return 0;
}

API int EzChadGetServerUrl(char *url, int len)
{
    LOCKED(copy(url, len, chad_url));
    return 0;
}

API int EzChadIsServerConnected(void)
{
    int c;
    LOCKED(c = chad_connected());
    return c;
}

API int EzChadLoadServer(void)
{
    int rc = 0;
    LOCKED(if (!chad_connected()) { set_error("CHaD server not connected"); rc = DNACLIENT_FAILED; });
    return rc;
}

/* True when path a, less its last segment, names the same place as path b ('!' separated,
 * leading and trailing '!' ignored). */
static int parent_path_is(const char *a, const char *b)
{
    while (*a == '!') a++;
    while (*b == '!') b++;
    size_t la = strlen(a), lb = strlen(b);
    while (la && a[la - 1] == '!') la--;
    while (lb && b[lb - 1] == '!') lb--;
    const char *cut = memrchr(a, '!', la);
    size_t lp = cut ? (size_t)(cut - a) : 0;
    return lp == lb && strncasecmp(a, b, lb) == 0;
}

static int sql_like(const char *pattern, const char *value)
{
    char glob[512];
    snprintf(glob, sizeof glob, "%s", pattern);
    for (char *c = glob; *c; c++) if (*c == '%') *c = '*';
    return matches(glob, value);
}

API int EzChadGetInstance(int type, const char *server, const char *parent, int parentid, const char *cls, int classid,
                          const char *path, const char *name, int id, int *handle)
{
    int rc = 0;
    LOCKED({
        if (!chad_connected()) {
            set_error("CHaD server not connected");
            rc = DNACLIENT_FAILED;
        } else {
            Instance *found = malloc(sizeof(Instance) * (instances_count + 1));
            int n = 0;
            for (int i = 0; i < instances_count; i++) {
                Instance *in = &instances[i];
                int ok = (parentid < 0 || in->parent == parentid) && (!parent || !*parent || strcasecmp(parent, in->parentname) == 0)
                    && (classid < 0 || in->classid == classid) && (!cls || !*cls || strcasecmp(cls, in->cls) == 0)
                    && (id < 0 || in->id == id) && matches(server, chad_service()->name);
                if (type == IPT_PATH) ok = ok && parent_path_is(in->path, path ? path : "");
                else ok = ok && sql_like(name ? name : "", in->name);
                if (ok) found[n++] = *in;
            }
            *handle = (int)new_result(found, n)->id;
        }
    });
    return rc;
}

API int EzChadGetInstanceSize(int handle)
{
    int n;
    LOCKED(n = result_size((unsigned)handle));
    return n;
}

API int EzChadGetInstanceRec(int handle, int rec, char *server, int lsv, char *parent, int lpa, int *parentid, char *cls, int lcl,
                             int *classid, char *path, int lpt, char *name, int lna, int *id)
{
    int rc = 0;
    LOCKED({
        Instance *in = get_record((unsigned)handle, rec, sizeof(Instance));
        if (!in)
            rc = DNACLIENT_FAILED;
        else {
            Service *s = chad_service();
            copy(server, lsv, s ? s->name : ""); copy(parent, lpa, in->parentname); *parentid = in->parent;
            copy(cls, lcl, in->cls); *classid = in->classid; copy(path, lpt, in->path); copy(name, lna, in->name); *id = in->id;
        }
    });
    return rc;
}

API int EzChadGetPoint(int type, const char *server, const char *linked, const char *attribute, int instance, const char *pointlink,
                       const char *member, const char *path, const char *reference, const char *origin, const char *cls, int *handle)
{
    int rc = 0;
    (void)type; (void)server; (void)pointlink; (void)reference; (void)origin; (void)cls;
    LOCKED({
        if (!chad_connected()) {
            set_error("CHaD server not connected");
            rc = DNACLIENT_FAILED;
        } else {
            ChadPoint *found = malloc(sizeof(ChadPoint) * (chadpoints_count + 1));
            int n = 0;
            for (int i = 0; i < chadpoints_count; i++) {
                ChadPoint *cp = &chadpoints[i];
                if ((instance < 0 || cp->instance == instance) && sql_like(attribute ? attribute : "", cp->member)
                    && matches(linked, cp->linked) && matches(member, cp->member) && matches(path, cp->path))
                    found[n++] = *cp;
            }
            *handle = (int)new_result(found, n)->id;
        }
    });
    return rc;
}

API int EzChadGetPointSize(int handle)
{
    return EzChadGetInstanceSize(handle);
}

API int EzChadGetPointRec(int handle, int rec, char *server, int lsv, char *linked, int lli, char *attribute, int lat, int *link,
                          char *pointlink, int lpl, int *memberattribute, char *member, int lme, int *instance, char *path, int lpt,
                          char *reference, int lre, char *origin, int lor)
{
    int rc = 0;
    LOCKED({
        ChadPoint *cp = get_record((unsigned)handle, rec, sizeof(ChadPoint));
        if (!cp)
            rc = DNACLIENT_FAILED;
        else {
            Service *s = chad_service();
            copy(server, lsv, s ? s->name : ""); copy(linked, lli, cp->linked); copy(attribute, lat, cp->member);
            *link = 1; copy(pointlink, lpl, cp->linked); *memberattribute = 0; copy(member, lme, cp->member);
            *instance = cp->instance; copy(path, lpt, cp->path); copy(reference, lre, ""); copy(origin, lor, "");
        }
    });
    return rc;
}

API int GetLastChadError(char *error, int len)
{
    copy(error, len, last_error);
    return 0;
}

/* ---------------------------------------------------------------- security */

API int DnaWebServicesLogin(const char *url, const char *user, const char *password)
{
    int id = -1;
    (void)url;
    LOCKED({
        for (int i = 0; i < users_count && id < 0; i++)
            if (strcmp(users[i].name, user) == 0 && strcmp(users[i].password, password) == 0) id = i + 1;
    });
    return id;
}
