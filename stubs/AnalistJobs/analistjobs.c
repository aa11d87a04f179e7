/* Stand-in for analistjobs.dll, the native Pregeo survey engine and CAD host behind the AnJobs wrapper
   (044_AnalistJobsNet and the 053_Norrimex/src/AnJobs files it compiles), written from the wrapper's P/Invoke
   declarations and its callers. Built with gcc as libanalistjobs.so, the name Mono loads for "analistjobs.dll".

   It is a plain engine: every handle is an object that is created and freed here; the survey (libretto) keeps
   the items the callers add (stations, points, polygons, fiduciali, comments...) with the data they set, and
   gives it back; the coordinate dictionary keeps the points set or computed; options, affine pairs, the CAD host's
   entities and view are kept likewise. What it computes is plain geometry: polar measures of celerimetric points
   from a station with known coordinates (gon, clockwise from north, zenith angles), GPS vectors added to their base,
   areas, barycentres, bounding circles, nearest points, a two-point roto-translation, ear-clipping triangulation,
   the split of a polygon by a dividing line and the union of two polygons that share a border. It does not
   compensate, orient or check a libretto as Pregeo does: the error lists stay empty and polygon intersection
   answers "not done" (0).

   Libretto lines (files and the data stream) are '|'-separated. Rows 0 and 9 take the fields in the order of
   anSurveySetRiga0/9, a celerimetric station is "1|name|hStrum|comm|" and its points "2|name|angOriz|angVert|dist|
   hPrisma|comm|"; a GPS station "1|name|X,Y,Z|hAnt|comm|" with its row "6|f0|f1|f2|f3|f4|" and points
   "2|name|dX,dY,dZ|hAnt|rms|comm|dop|"; "6|text|" a comment, "7|n|P1|...|Pn|name|type|particella|area|madre|
   madrePrp|" a polygon. The stand-in's own rows: "3|name|allineamento|comm|corrAng|" with its squadri
   "4|name|all|squadro|comm|", "8|name|nord|est|att|comm|commAlt|quota|attAlt|" a fiducial point,
   "10|text|" the relazione, "11|n|P1|...|Pn|" a poligonale. Any other line is kept as it is and written back. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <math.h>
#include <locale.h>

typedef uint16_t wc;
#define API __attribute__((visibility("default")))
#define MAGIC 0x414E4C53u
#define PI 3.1415926535897932384626433832795

/* survey item kinds are the wrapper's ANL_* values */
enum {
    K_CEL = 2, K_GPS = 4, K_PCEL = 8, K_PGPS = 16, K_ALL = 32, K_SQ = 64, K_PLG = 256, K_VTX = 512,
    K_STPF = 1024, K_PF = 2048, K_COMM = 4096, K_REL = 8192, K_POLIG = 65536,
    K_ENGINE = 1 << 20, K_SURVEY, K_LIST, K_COORD, K_OPT, K_AFF, K_TEXT, K_RAW, K_HOST, K_CAD, K_RASTER,
    K_LAYER, K_FRPOLY, K_FRLOOP, K_ELINE = 101, K_ECIRCLE = 102, K_ETEXT = 103, K_EPOLY = 104
};

typedef struct Obj {
    unsigned magic;
    int kind;
    struct Obj *parent;
    struct Obj **it;
    int nit, cap;
    wc *s[16];
    double d[8];
    int n[6];
    int visible;
    struct Obj *x[6];
    double *pt; /* x,y pairs of a polygon loop */
    int npt;
} Obj;

/* ------------------------------------------------------------------ helpers */
static Obj *O(uintptr_t h) { Obj *o = (Obj *)h; return (o && o->magic == MAGIC) ? o : NULL; }
static uintptr_t H(Obj *o) { return (uintptr_t)o; }

static Obj *newobj(int kind)
{
    Obj *o = calloc(1, sizeof(Obj));
    o->magic = MAGIC; o->kind = kind; o->visible = 1;
    return o;
}
static void add(Obj *p, Obj *c)
{
    if (p->nit == p->cap) { p->cap = p->cap ? p->cap * 2 : 8; p->it = realloc(p->it, p->cap * sizeof(Obj *)); }
    p->it[p->nit++] = c; c->parent = p;
}
static int indexof(Obj *p, Obj *c) { for (int i = 0; p && i < p->nit; i++) if (p->it[i] == c) return i; return -1; }
static void detach(Obj *c)
{
    Obj *p = c->parent; int i = indexof(p, c);
    if (i < 0) return;
    memmove(p->it + i, p->it + i + 1, (p->nit - i - 1) * sizeof(Obj *)); p->nit--; c->parent = NULL;
}
static void freeobj(Obj *o)
{
    if (!o) return;
    for (int i = 0; i < o->nit; i++) freeobj(o->it[i]);
    for (int i = 0; i < 6; i++) if (o->x[i] && o->x[i]->parent == o) freeobj(o->x[i]);
    for (int i = 0; i < 16; i++) free(o->s[i]);
    free(o->it); free(o->pt); o->magic = 0; free(o);
}
static void clearitems(Obj *o) { for (int i = 0; i < o->nit; i++) { o->it[i]->parent = NULL; freeobj(o->it[i]); } o->nit = 0; }
static void delobj(Obj *c) { detach(c); freeobj(c); }

static size_t wlen(const wc *s) { size_t n = 0; if (s) while (s[n]) n++; return n; }
static wc *wdup(const wc *s) { size_t n = wlen(s); wc *r = malloc((n + 1) * 2); if (n) memcpy(r, s, n * 2); r[n] = 0; return r; }
static void sets(Obj *o, int i, const wc *v) { if (!o) return; free(o->s[i]); o->s[i] = wdup(v); }
static int weq(const wc *a, const wc *b) { size_t n = wlen(a); return n == wlen(b) && (n == 0 || memcmp(a, b, n * 2) == 0); }
/* copies into a caller's StringBuilder of capacity max+1 */
static void put(wc *dst, const wc *src, size_t max)
{
    if (!dst) return;
    size_t n = wlen(src); if (n > max) n = max;
    if (n) memcpy(dst, src, n * 2);
    dst[n] = 0;
}
#define SB 255
static wc *ascii(const char *a) { size_t n = strlen(a); wc *r = malloc((n + 1) * 2); for (size_t i = 0; i <= n; i++) r[i] = (unsigned char)a[i]; return r; }
static void puta(wc *dst, const char *a, size_t max) { wc *w = ascii(a); put(dst, w, max); free(w); }

/* UTF-16 <-> UTF-8 for the libretto lines */
static char *toutf8(const wc *s)
{
    size_t n = wlen(s); char *r = malloc(n * 3 + 1), *p = r;
    for (size_t i = 0; i < n; i++) {
        unsigned c = s[i];
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 63); }
        else { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 63); *p++ = 0x80 | (c & 63); }
    }
    *p = 0; return r;
}
/* a file name as the Windows library takes it: a backslash separates folders as '/' does */
static char *topath(const wc *s) { char *r = toutf8(s); for (char *p = r; *p; p++) if (*p == '\\') *p = '/'; return r; }
static wc *fromutf8(const char *a)
{
    size_t n = strlen(a); wc *r = malloc((n + 1) * 2); size_t k = 0;
    for (size_t i = 0; i < n;) {
        unsigned char c = a[i];
        if (c >= 0xE0 && i + 2 < n && (a[i + 1] & 0xC0) == 0x80 && (a[i + 2] & 0xC0) == 0x80) { r[k++] = ((c & 15) << 12) | ((a[i + 1] & 63) << 6) | (a[i + 2] & 63); i += 3; }
        else if (c >= 0xC0 && i + 1 < n && (a[i + 1] & 0xC0) == 0x80) { r[k++] = ((c & 31) << 6) | (a[i + 1] & 63); i += 2; }
        else { r[k++] = c; i++; } /* ASCII, or a Latin-1 byte of an older file */
    }
    r[k] = 0; return r;
}

/* numbers in lines are written and read with '.' whatever the process locale */
static void fmtnum(char *b, double v)
{
    snprintf(b, 40, "%.6f", v);
    for (char *p = b; *p; p++) if (*p == ',') *p = '.';
    char *e = b + strlen(b) - 1;
    while (e > b && *e == '0') *e-- = 0;
    if (*e == '.') *e = 0;
}
static double num(const char *s)
{
    char b[64]; size_t n = strlen(s); if (n > 63) n = 63;
    memcpy(b, s, n); b[n] = 0;
    char dp = localeconv()->decimal_point[0];
    for (char *p = b; *p; p++) if (*p == '.' || *p == ',') *p = dp;
    return strtod(b, NULL);
}

/* ------------------------------------------------------------------ engine parts */
/* the shared vertex buffer (anEngineTriangle*) */
static double *g_vb; static int g_nvb, g_capvb;

static Obj *engineof(Obj *o) { while (o && o->kind != K_ENGINE) o = o->parent; return o; }
static Obj *surveyof(Obj *e) { return e ? e->x[0] : NULL; }
static Obj *dictof(Obj *e) { return e ? e->x[1] : NULL; }

static Obj *coordfind(Obj *e, const wc *name)
{
    Obj *d = dictof(e);
    for (int i = 0; d && i < d->nit; i++) if (weq(d->it[i]->s[0], name)) return d->it[i];
    return NULL;
}
/* user: set by a caller (kept by the computation); computed entries are refreshed by anEngineProcess */
static Obj *coordset(Obj *e, int type, const wc *name, double x, double y, double z, int user)
{
    Obj *c = coordfind(e, name);
    if (!c) { c = newobj(K_COORD); sets(c, 0, name); add(dictof(e), c); }
    else if (c->n[2] && !user) return c;
    c->d[0] = x; c->d[1] = y; c->d[2] = z; c->n[1] = type; c->n[2] = user;
    return c;
}

/* the global collection the wrapper reads after a count call */
static Obj **g_coll; static int g_ncoll, g_capcoll;
static void collreset(void) { g_ncoll = 0; }
static void collpush(Obj *o)
{
    if (g_ncoll == g_capcoll) { g_capcoll = g_capcoll ? g_capcoll * 2 : 32; g_coll = realloc(g_coll, g_capcoll * sizeof(Obj *)); }
    g_coll[g_ncoll++] = o;
}

/* ------------------------------------------------------------------ engine */
API int anEngineGetVer(void) { return 1; }

API uintptr_t anEngineCreate(void)
{
    Obj *e = newobj(K_ENGINE);
    for (int i = 0; i < 6; i++) { e->x[i] = newobj(i == 0 ? K_SURVEY : K_LIST); e->x[i]->parent = e; }
    return H(e);
}
API int anEngineRelease(uintptr_t h) { Obj *e = O(h); if (!e) return 0; freeobj(e); return 1; }
API uintptr_t anEngineGetSurvey(uintptr_t h) { return H(surveyof(O(h))); }

static Obj *itemnamed(Obj *sv, int kinds, const wc *name)
{
    for (int i = 0; sv && i < sv->nit; i++) if ((sv->it[i]->kind & kinds) && weq(sv->it[i]->s[0], name)) return sv->it[i];
    return NULL;
}

/* polar measure of a celerimetric point from its station (gon, clockwise from north; zenith angle) */
static void polar(const double *st, double hs, const Obj *p, double *out)
{
    double az = p->d[0] * PI / 200.0, ze = p->d[1] * PI / 200.0, dist = p->d[2];
    double dh = ze != 0 ? dist * sin(ze) : dist;
    out[0] = st[0] + dh * sin(az);
    out[1] = st[1] + dh * cos(az);
    out[2] = st[2] + hs + (ze != 0 ? dist * cos(ze) : 0) - p->d[3];
}

static void drawhost(Obj *e, Obj *host);

API int anEngineProcess(uintptr_t h, uintptr_t hHost)
{
    Obj *e = O(h); if (!e) return 1;
    Obj *sv = surveyof(e);
    /* fiducial points and GPS stations have coordinates of their own */
    for (int i = 0; i < sv->nit; i++) {
        Obj *it = sv->it[i];
        if (it->kind == K_STPF)
            for (int k = 0; k < it->nit; k++) coordset(e, K_PF, it->it[k]->s[0], it->it[k]->d[1], it->it[k]->d[0], it->it[k]->d[2], 0);
        if (it->kind == K_GPS) {
            coordset(e, K_GPS, it->s[0], it->d[0], it->d[1], it->d[2], 0);
            for (int k = 0; k < it->nit; k++) {
                Obj *p = it->it[k];
                coordset(e, K_PGPS, p->s[0], it->d[0] + p->d[0], it->d[1] + p->d[1], it->d[2] + p->d[2], 0);
            }
        }
    }
    /* celerimetric stations: the first one with nothing known stands at the origin; a station also measured as
       a point of another takes that position; each station with coordinates gives its points theirs */
    int first = 1;
    for (int i = 0; i < sv->nit; i++) if (sv->it[i]->kind == K_CEL && coordfind(e, sv->it[i]->s[0])) first = 0;
    for (int i = 0; first && i < sv->nit; i++)
        if (sv->it[i]->kind == K_CEL) { coordset(e, K_CEL, sv->it[i]->s[0], 0, 0, 0, 0); first = 0; }
    for (int changed = 1; changed;) {
        changed = 0;
        for (int i = 0; i < sv->nit; i++) {
            Obj *st = sv->it[i];
            if (st->kind != K_CEL || st->n[0]) continue;
            Obj *c = coordfind(e, st->s[0]);
            if (!c) continue;
            st->n[0] = 1; changed = 1;
            for (int k = 0; k < st->nit; k++) {
                double xyz[3]; polar(c->d, st->d[0], st->it[k], xyz);
                coordset(e, K_PCEL, st->it[k]->s[0], xyz[0], xyz[1], xyz[2], 0);
            }
        }
    }
    for (int i = 0; i < sv->nit; i++) if (sv->it[i]->kind == K_CEL) sv->it[i]->n[0] = 0;
    if (O(hHost)) drawhost(e, O(hHost));
    return 0;
}

API int anEngineGetErrorStatus(uintptr_t h) { Obj *e = O(h); return e ? e->x[4]->nit : 0; }
API int anEngineGetErrorCount(uintptr_t h) { Obj *e = O(h); return e ? e->x[4]->nit : 0; }
API void anEngineGetErrorAt(uintptr_t h, int i, wc *sb)
{
    Obj *e = O(h); if (sb) sb[0] = 0;
    if (e && i >= 0 && i < e->x[4]->nit) put(sb, e->x[4]->it[i]->s[0], 255);
}
API int anEngineLibErrProcess(uintptr_t h, int nMode) { (void)nMode; Obj *e = O(h); return e ? e->x[5]->nit : 0; }
API int anEngineLibErrGetCount(uintptr_t h) { Obj *e = O(h); return e ? e->x[5]->nit : 0; }
API int anEngineLibErrGet(uintptr_t h, int i, wc *s1, wc *s2, wc *s3, double *x, double *y, double *z)
{
    Obj *e = O(h); *x = *y = *z = 0; if (s1) s1[0] = 0; if (s2) s2[0] = 0; if (s3) s3[0] = 0;
    if (!e || i < 0 || i >= e->x[5]->nit) return 0;
    Obj *r = e->x[5]->it[i];
    put(s1, r->s[0], 254); put(s2, r->s[1], 254); put(s3, r->s[2], 254);
    *x = r->d[0]; *y = r->d[1]; *z = r->d[2];
    return 1;
}

/* ------------------------------------------------------------------ options */
static Obj *optfind(Obj *e, int id, int make)
{
    for (int i = 0; i < e->x[3]->nit; i++) if (e->x[3]->it[i]->n[0] == id) return e->x[3]->it[i];
    if (!make) return NULL;
    Obj *o = newobj(K_OPT); o->n[0] = id; add(e->x[3], o); return o;
}
API int anEngineOptSet(uintptr_t h, int id, double v) { Obj *e = O(h); if (!e) return 0; Obj *o = optfind(e, id, 1); o->d[0] = v; o->n[1] = 1; return 1; }
API int anEngineOptSetString(uintptr_t h, int id, const wc *v) { Obj *e = O(h); if (!e) return 0; Obj *o = optfind(e, id, 1); sets(o, 0, v); o->n[2] = 1; return 1; }
API int anEngineOptGet(uintptr_t h, int id, double *v)
{
    Obj *e = O(h); *v = 0; Obj *o = e ? optfind(e, id, 0) : NULL;
    if (!o || !o->n[1]) return 0;
    *v = o->d[0]; return 1;
}
API int anEngineOptGetString(uintptr_t h, int id, wc *sb)
{
    Obj *e = O(h); if (sb) sb[0] = 0; Obj *o = e ? optfind(e, id, 0) : NULL;
    if (!o || !o->n[2]) return 0;
    put(sb, o->s[0], 254); return 1;
}

/* ------------------------------------------------------------------ coordinate dictionary */
API int anEngineCoordDicReset(uintptr_t h) { Obj *e = O(h); if (!e) return 0; clearitems(dictof(e)); return 1; }
API int anEngineCoordDicCount(uintptr_t h) { Obj *e = O(h); return e ? dictof(e)->nit : 0; }
API uintptr_t anEngineCoordAt(uintptr_t h, int i) { Obj *e = O(h); return (e && i >= 0 && i < dictof(e)->nit) ? H(dictof(e)->it[i]) : 0; }
API void anCoordGetData(uintptr_t h, wc *name, double *x, double *y, double *z)
{
    Obj *c = O(h); *x = *y = *z = 0; if (name) name[0] = 0;
    if (!c) return;
    put(name, c->s[0], SB); *x = c->d[0]; *y = c->d[1]; *z = c->d[2];
}
API int anEngineCoordDicGet(uintptr_t h, const wc *name, double *x, double *y, double *z, int *proc)
{
    Obj *c = coordfind(O(h), name); *x = *y = *z = 0; *proc = 0;
    if (!c) return 0;
    *x = c->d[0]; *y = c->d[1]; *z = c->d[2]; *proc = c->n[0]; return 1;
}
API int anEngineCoordDicSet(uintptr_t h, int type, const wc *name, double x, double y, double z, int bUpdate)
{
    Obj *e = O(h); if (!e || !wlen(name)) return 0;
    if (coordfind(e, name) && !bUpdate) return 0;
    coordset(e, type, name, x, y, z, 1); return 1;
}
API int anEngineCoordDicSetProcessed(uintptr_t h, const wc *name, int mode)
{
    Obj *c = coordfind(O(h), name); if (!c) return 0; c->n[0] = mode; return 1;
}
/* moves every point so that name1 goes to (x1, y1) and the direction name1->name2 turns to (x1,y1)->(x2,y2) */
API void anEngineCoordRotoSet(uintptr_t h, const wc *n1, double x1, double y1, const wc *n2, double x2, double y2)
{
    Obj *e = O(h); Obj *a = coordfind(e, n1), *b = coordfind(e, n2);
    if (!a || !b) return;
    double ax = a->d[0], ay = a->d[1];
    double r = atan2(y2 - y1, x2 - x1) - atan2(b->d[1] - ay, b->d[0] - ax);
    double c = cos(r), s = sin(r);
    Obj *d = dictof(e);
    for (int i = 0; i < d->nit; i++) {
        double dx = d->it[i]->d[0] - ax, dy = d->it[i]->d[1] - ay;
        d->it[i]->d[0] = x1 + dx * c - dy * s; d->it[i]->d[1] = y1 + dx * s + dy * c; d->it[i]->n[2] = 1;
    }
}
API int anEnginePointGetDist2D(uintptr_t h, const wc *p1, const wc *p2, double *dist)
{
    Obj *a = coordfind(O(h), p1), *b = coordfind(O(h), p2); *dist = 0;
    if (!a || !b) return 0;
    *dist = hypot(b->d[0] - a->d[0], b->d[1] - a->d[1]); return 1;
}
static int nearest(Obj *e, const wc *discard, double x, double y, double z, int use3d, double range, wc *name, double *nx, double *ny, double *nz)
{
    Obj *d = dictof(e), *best = NULL; double bd = range;
    *nx = *ny = *nz = 0; if (name) name[0] = 0;
    for (int i = 0; d && i < d->nit; i++) {
        Obj *c = d->it[i];
        if (discard && wlen(discard) && weq(discard, c->s[0])) continue;
        double dd = use3d ? sqrt(pow(c->d[0] - x, 2) + pow(c->d[1] - y, 2) + pow(c->d[2] - z, 2)) : hypot(c->d[0] - x, c->d[1] - y);
        if (dd <= bd) { bd = dd; best = c; }
    }
    if (!best) return 0;
    put(name, best->s[0], SB); *nx = best->d[0]; *ny = best->d[1]; *nz = best->d[2]; return 1;
}
API int anEngineGetPointNear(uintptr_t h, double x, double y, double range, wc *name, double *nx, double *ny, double *nz)
{ return nearest(O(h), NULL, x, y, 0, 0, range, name, nx, ny, nz); }
API int anEngineGetPointNear3D(uintptr_t h, const wc *discard, double x, double y, double z, double range, wc *name, double *nx, double *ny, double *nz)
{ return nearest(O(h), discard, x, y, z, 1, range, name, nx, ny, nz); }

static int nameused(Obj *e, const wc *n)
{
    if (coordfind(e, n)) return 1;
    Obj *sv = surveyof(e);
    for (int i = 0; sv && i < sv->nit; i++) {
        if (weq(sv->it[i]->s[0], n)) return 1;
        for (int k = 0; k < sv->it[i]->nit; k++) if (sv->it[i]->kind != K_PLG && weq(sv->it[i]->it[k]->s[0], n)) return 1;
    }
    return 0;
}
/* base + first free number + suffix */
API int anEngineGetNextName(uintptr_t h, const wc *base, const wc *suf, wc *out)
{
    Obj *e = O(h); if (!e) return 0;
    char *b = toutf8(base), *s = toutf8(suf), buf[300];
    for (int i = 1;; i++) {
        snprintf(buf, sizeof buf, "%s%d%s", b, i, s);
        wc *w = fromutf8(buf); int used = nameused(e, w);
        if (!used) put(out, w, 49);
        free(w);
        if (!used) break;
    }
    free(b); free(s); return 1;
}

/* ------------------------------------------------------------------ measures */
API int anEngineMeasureCEL(uintptr_t h, const wc *st, double x, double y, double z, double *ang, double *dist, double *zen)
{
    Obj *e = O(h); *ang = *dist = *zen = 0;
    Obj *c = coordfind(e, st), *s = itemnamed(surveyof(e), K_CEL, st);
    if (!c || !s) return 16; /* eStationNotExist */
    double dx = x - c->d[0], dy = y - c->d[1], dz = z - (c->d[2] + s->d[0]);
    double dh = hypot(dx, dy);
    double a = atan2(dx, dy) * 200.0 / PI; if (a < 0) a += 400.0;
    *ang = a; *dist = sqrt(dh * dh + dz * dz); *zen = atan2(dh, dz) * 200.0 / PI;
    return 0;
}
API int anEngineCreateStazCEL(uintptr_t h, const wc *name, double x, double y, double z, const wc *orient, double hs)
{
    (void)orient; Obj *e = O(h); if (!e) return 12;
    Obj *s = itemnamed(surveyof(e), K_CEL, name);
    if (!s) { s = newobj(K_CEL); sets(s, 0, name); sets(s, 1, NULL); add(surveyof(e), s); }
    s->d[0] = hs; coordset(e, K_CEL, name, x, y, z, 1);
    return 0;
}
API int anEngineMoveStation(uintptr_t h, int type, const wc *name, double x, double y, double z)
{
    Obj *e = O(h); if (!e) return 12;
    if (!itemnamed(surveyof(e), type ? type : (K_CEL | K_GPS), name)) return 16;
    coordset(e, type, name, x, y, z, 1); return 0;
}
/* a GPS station made from a celerimetric one: base at the station, one vector per point with coordinates */
API int anEngineCreateStazGPSFromCelerim(uintptr_t h, uintptr_t hCel, uintptr_t hGps)
{
    Obj *e = O(h), *c = O(hCel), *g = O(hGps);
    if (!e || !c || !g) return 0;
    Obj *cs = coordfind(e, c->s[0]); if (!cs) return 0;
    sets(g, 0, c->s[0]); sets(g, 1, c->s[1]);
    g->d[0] = cs->d[0]; g->d[1] = cs->d[1]; g->d[2] = cs->d[2]; g->d[3] = c->d[0];
    clearitems(g);
    for (int k = 0; k < c->nit; k++) {
        Obj *cp = coordfind(e, c->it[k]->s[0]); if (!cp) continue;
        Obj *p = newobj(K_PGPS); sets(p, 0, c->it[k]->s[0]); sets(p, 1, c->it[k]->s[1]);
        p->d[0] = cp->d[0] - cs->d[0]; p->d[1] = cp->d[1] - cs->d[1]; p->d[2] = cp->d[2] - cs->d[2]; p->d[3] = c->it[k]->d[3];
        add(g, p);
    }
    return 1;
}
API int anEngineMeasureGPS(uintptr_t h, uintptr_t hSt, const wc *name, double x, double y, double z)
{
    Obj *e = O(h), *g = O(hSt); if (!e || !g) return 12;
    Obj *p = newobj(K_PGPS); sets(p, 0, name);
    p->d[0] = x - g->d[0]; p->d[1] = y - g->d[1]; p->d[2] = z - g->d[2];
    add(g, p); coordset(e, K_PGPS, name, x, y, z, 0);
    return 0;
}
/* the GPS vector of a point from the station's base */
API int anEngineMeasureGPSGet(uintptr_t h, uintptr_t hSt, double ix, double iy, double iz, double *x, double *y, double *z)
{
    Obj *g = O(hSt); *x = *y = *z = 0; if (!O(h) || !g) return 12;
    *x = ix - g->d[0]; *y = iy - g->d[1]; *z = iz - g->d[2]; return 0;
}
API int anEngineLeicaFixGpsSurvey(uintptr_t h) { return O(h) ? 1 : 0; }

/* ------------------------------------------------------------------ affine pairs */
API void anEngineAffineReset(uintptr_t h) { Obj *e = O(h); if (e) { clearitems(e->x[2]); e->n[0] = 0; } }
API int anEngineAffineIsActive(uintptr_t h) { Obj *e = O(h); return e ? e->n[0] : 0; }
API void anEngineAffineSetActive(uintptr_t h, int v) { Obj *e = O(h); if (e) e->n[0] = v; }
API int anEngineAffineCount(uintptr_t h) { Obj *e = O(h); return e ? e->x[2]->nit : 0; }
API int anEngineAffineAdd(uintptr_t h, int i, const wc *st, double fx, double fy, const wc *ds, double tx, double ty)
{
    Obj *e = O(h); if (!e || i < 0) return 0;
    Obj *a;
    if (i < e->x[2]->nit) a = e->x[2]->it[i]; else { a = newobj(K_AFF); add(e->x[2], a); }
    sets(a, 0, st); sets(a, 1, ds); a->d[0] = fx; a->d[1] = fy; a->d[2] = tx; a->d[3] = ty;
    return 1;
}
API void anEngineAffineAdd2(uintptr_t h, double fx1, double fy1, double tx1, double ty1, double fx2, double fy2, double tx2, double ty2)
{
    Obj *e = O(h); if (!e) return;
    anEngineAffineAdd(h, e->x[2]->nit, NULL, fx1, fy1, NULL, tx1, ty1);
    anEngineAffineAdd(h, e->x[2]->nit, NULL, fx2, fy2, NULL, tx2, ty2);
}
API int anEngineAffineGetAt(uintptr_t h, int i, wc *st, double *fx, double *fy, wc *ds, double *tx, double *ty)
{
    Obj *e = O(h); *fx = *fy = *tx = *ty = 0;
    if (!e || i < 0 || i >= e->x[2]->nit) return 0;
    Obj *a = e->x[2]->it[i];
    put(st, a->s[0], 49); put(ds, a->s[1], 49); *fx = a->d[0]; *fy = a->d[1]; *tx = a->d[2]; *ty = a->d[3];
    return 1;
}
/* with two or more pairs and the transformation active, the points of the dictionary go through the
   least-squares similarity (4 parameters) from the "from" to the "to" positions */
API int anEngineAffineUpdate(uintptr_t h)
{
    Obj *e = O(h); if (!e || !e->n[0] || e->x[2]->nit < 2) return 0;
    Obj *L = e->x[2]; int n = L->nit; double mfx = 0, mfy = 0, mtx = 0, mty = 0;
    for (int i = 0; i < n; i++) { mfx += L->it[i]->d[0]; mfy += L->it[i]->d[1]; mtx += L->it[i]->d[2]; mty += L->it[i]->d[3]; }
    mfx /= n; mfy /= n; mtx /= n; mty /= n;
    double sa = 0, sb = 0, ss = 0;
    for (int i = 0; i < n; i++) {
        double fx = L->it[i]->d[0] - mfx, fy = L->it[i]->d[1] - mfy, tx = L->it[i]->d[2] - mtx, ty = L->it[i]->d[3] - mty;
        sa += fx * tx + fy * ty; sb += fx * ty - fy * tx; ss += fx * fx + fy * fy;
    }
    if (ss == 0) return 0;
    double a = sa / ss, b = sb / ss;
    Obj *d = dictof(e);
    for (int i = 0; i < d->nit; i++) {
        double x = d->it[i]->d[0] - mfx, y = d->it[i]->d[1] - mfy;
        d->it[i]->d[0] = mtx + a * x - b * y; d->it[i]->d[1] = mty + b * x + a * y;
    }
    return 1;
}

/* ------------------------------------------------------------------ libretto lines */
static Obj *g_stream; /* the data stream: K_TEXT lines */
static int g_streamfmt;
static Obj *stream(void) { if (!g_stream) g_stream = newobj(K_LIST); return g_stream; }

typedef struct { char **f; int n; } Fields;
static Fields split(char *line)
{
    Fields r = { NULL, 0 }; char *p = line;
    size_t L = strlen(line); while (L && (line[L - 1] == '\r' || line[L - 1] == '\n')) line[--L] = 0;
    for (;;) {
        char *q = strchr(p, '|');
        r.f = realloc(r.f, (r.n + 1) * sizeof(char *)); r.f[r.n++] = p;
        if (!q) break;
        *q = 0; p = q + 1;
    }
    if (r.n > 1 && r.f[r.n - 1][0] == 0) r.n--; /* the closing '|' */
    return r;
}
static const char *F(Fields *f, int i) { return i < f->n ? f->f[i] : ""; }
static void setsa(Obj *o, int i, const char *a) { wc *w = fromutf8(a); sets(o, i, w); free(w); }
static Obj *additem(Obj *sv, int kind) { Obj *o = newobj(kind); add(sv, o); return o; }
static int hascomma(const char *s) { return strchr(s, ',') != NULL; }
static void xyz(const char *s, double *d)
{
    char b[200]; snprintf(b, sizeof b, "%s", s);
    char *p = b; for (int i = 0; i < 3; i++) { char *q = strchr(p, ','); if (q) *q = 0; d[i] = num(p); if (!q) break; p = q + 1; }
}

static void readline(Obj *sv, const char *text, Obj **cur, Obj **all, int *gpsrow)
{
    char *line = strdup(text); Fields f = split(line); const char *t = F(&f, 0);
    int was = *gpsrow; *gpsrow = 0;
    if (!strcmp(t, "0")) for (int i = 0; i < 8; i++) setsa(sv, i, F(&f, i + 1));
    else if (!strcmp(t, "9")) for (int i = 0; i < 7; i++) setsa(sv, 8 + i, F(&f, i + 1));
    else if (!strcmp(t, "1") && hascomma(F(&f, 2))) {
        Obj *g = additem(sv, K_GPS); setsa(g, 0, F(&f, 1)); xyz(F(&f, 2), g->d);
        if (hascomma(F(&f, 3))) setsa(g, 1, F(&f, 4)); else { g->d[3] = num(F(&f, 3)); setsa(g, 1, F(&f, 4)); }
        *cur = g; *gpsrow = 1;
    }
    else if (!strcmp(t, "1")) { Obj *c = additem(sv, K_CEL); setsa(c, 0, F(&f, 1)); c->d[0] = num(F(&f, 2)); setsa(c, 1, F(&f, 3)); *cur = c; }
    else if (!strcmp(t, "6") && was && *cur && (*cur)->kind == K_GPS) for (int i = 0; i < 5; i++) setsa(*cur, 2 + i, F(&f, i + 1));
    else if (!strcmp(t, "6")) setsa(additem(sv, K_COMM), 0, F(&f, 1));
    else if (!strcmp(t, "2") && *cur && (*cur)->kind == K_GPS && hascomma(F(&f, 2))) {
        Obj *p = newobj(K_PGPS); add(*cur, p); setsa(p, 0, F(&f, 1)); xyz(F(&f, 2), p->d);
        if (hascomma(F(&f, 3))) { setsa(p, 1, F(&f, 4)); }
        else { p->d[3] = num(F(&f, 3)); p->d[4] = num(F(&f, 4)); setsa(p, 1, F(&f, 5)); setsa(p, 2, F(&f, 6)); }
    }
    else if (!strcmp(t, "2") && *cur && (*cur)->kind == K_CEL) {
        Obj *p = newobj(K_PCEL); add(*cur, p); setsa(p, 0, F(&f, 1));
        for (int i = 0; i < 4; i++) p->d[i] = num(F(&f, 2 + i));
        setsa(p, 1, F(&f, 6));
    }
    else if (!strcmp(t, "7") || !strcmp(t, "11")) {
        int n = atoi(F(&f, 1)); Obj *g = additem(sv, !strcmp(t, "7") ? K_PLG : K_POLIG);
        for (int i = 0; i < n; i++) { Obj *v = newobj(K_VTX); setsa(v, 0, F(&f, 2 + i)); add(g, v); }
        if (g->kind == K_PLG) {
            setsa(g, 0, F(&f, 2 + n)); g->n[0] = atoi(F(&f, 3 + n));
            for (int i = 0; i < 4; i++) setsa(g, 1 + i, F(&f, 4 + n + i));
        }
    }
    else if (!strcmp(t, "3")) { Obj *a = additem(sv, K_ALL); setsa(a, 0, F(&f, 1)); setsa(a, 1, F(&f, 2)); setsa(a, 2, F(&f, 3)); a->d[0] = num(F(&f, 4)); *all = a; }
    else if (!strcmp(t, "4") && *all) {
        Obj *q = newobj(K_SQ); add(*all, q); setsa(q, 0, F(&f, 1)); q->d[0] = num(F(&f, 2)); q->d[1] = num(F(&f, 3)); setsa(q, 1, F(&f, 4));
    }
    else if (!strcmp(t, "8")) {
        Obj *st = NULL;
        for (int i = 0; i < sv->nit && !st; i++) if (sv->it[i]->kind == K_STPF) st = sv->it[i];
        if (!st) st = additem(sv, K_STPF);
        Obj *p = newobj(K_PF); add(st, p); setsa(p, 0, F(&f, 1)); p->d[0] = num(F(&f, 2)); p->d[1] = num(F(&f, 3));
        p->n[0] = atoi(F(&f, 4)); setsa(p, 1, F(&f, 5)); setsa(p, 2, F(&f, 6)); p->d[2] = num(F(&f, 7)); p->n[1] = atoi(F(&f, 8)); p->n[2] = 1;
    }
    else if (!strcmp(t, "10")) setsa(additem(sv, K_REL), 0, F(&f, 1));
    else if (text[0]) setsa(additem(sv, K_RAW), 0, text);
    free(f.f); free(line);
}

typedef struct { char *b; size_t n, cap; } Buf;
static void bput(Buf *b, const char *s)
{
    size_t L = strlen(s);
    if (b->n + L + 1 > b->cap) { b->cap = (b->n + L + 1) * 2; b->b = realloc(b->b, b->cap); }
    memcpy(b->b + b->n, s, L + 1); b->n += L;
}
static void bw(Buf *b, const wc *s) { char *u = toutf8(s); for (char *p = u; *p; p++) if (*p == '|' || *p == '\n') *p = ' '; bput(b, u); bput(b, "|"); free(u); }
static void bd(Buf *b, double v) { char t[48]; fmtnum(t, v); bput(b, t); bput(b, "|"); }
static void bi(Buf *b, int v) { char t[24]; snprintf(t, sizeof t, "%d|", v); bput(b, t); }
static void bxyz(Buf *b, const double *d) { char t[48]; for (int i = 0; i < 3; i++) { fmtnum(t, d[i]); bput(b, t); bput(b, i < 2 ? "," : "|"); } }
static void endl(Buf *b, char ***lines, int *n) { *lines = realloc(*lines, (*n + 1) * sizeof(char *)); (*lines)[(*n)++] = b->b; b->b = NULL; b->n = b->cap = 0; }

/* the survey as libretto lines (utf-8) */
static char **writelines(Obj *sv, int *count)
{
    char **L = NULL; int n = 0; Buf b = { 0 };
    int has0 = 0, has9 = 0;
    for (int i = 0; i < 8; i++) if (wlen(sv->s[i])) has0 = 1;
    for (int i = 8; i < 15; i++) if (wlen(sv->s[i])) has9 = 1;
    if (has0) { bput(&b, "0|"); for (int i = 0; i < 8; i++) bw(&b, sv->s[i]); endl(&b, &L, &n); }
    for (int i = 0; i < sv->nit; i++) {
        Obj *o = sv->it[i];
        switch (o->kind) {
        case K_CEL:
            bput(&b, "1|"); bw(&b, o->s[0]); bd(&b, o->d[0]); bw(&b, o->s[1]); endl(&b, &L, &n);
            for (int k = 0; k < o->nit; k++) {
                Obj *p = o->it[k];
                bput(&b, "2|"); bw(&b, p->s[0]); for (int j = 0; j < 4; j++) bd(&b, p->d[j]); bw(&b, p->s[1]); endl(&b, &L, &n);
            }
            break;
        case K_GPS:
            bput(&b, "1|"); bw(&b, o->s[0]); bxyz(&b, o->d); bd(&b, o->d[3]); bw(&b, o->s[1]); endl(&b, &L, &n);
            bput(&b, "6|"); for (int j = 0; j < 5; j++) bw(&b, o->s[2 + j]); endl(&b, &L, &n);
            for (int k = 0; k < o->nit; k++) {
                Obj *p = o->it[k];
                bput(&b, "2|"); bw(&b, p->s[0]); bxyz(&b, p->d); bd(&b, p->d[3]); bd(&b, p->d[4]); bw(&b, p->s[1]); bw(&b, p->s[2]); endl(&b, &L, &n);
            }
            break;
        case K_COMM: bput(&b, "6|"); bw(&b, o->s[0]); endl(&b, &L, &n); break;
        case K_REL: bput(&b, "10|"); bw(&b, o->s[0]); endl(&b, &L, &n); break;
        case K_PLG: case K_POLIG:
            bput(&b, o->kind == K_PLG ? "7|" : "11|"); bi(&b, o->nit);
            for (int k = 0; k < o->nit; k++) bw(&b, o->it[k]->s[0]);
            if (o->kind == K_PLG) { bw(&b, o->s[0]); bi(&b, o->n[0]); for (int j = 1; j <= 4; j++) bw(&b, o->s[j]); }
            endl(&b, &L, &n); break;
        case K_ALL:
            bput(&b, "3|"); bw(&b, o->s[0]); bw(&b, o->s[1]); bw(&b, o->s[2]); bd(&b, o->d[0]); endl(&b, &L, &n);
            for (int k = 0; k < o->nit; k++) {
                Obj *q = o->it[k];
                bput(&b, "4|"); bw(&b, q->s[0]); bd(&b, q->d[0]); bd(&b, q->d[1]); bw(&b, q->s[1]); endl(&b, &L, &n);
            }
            break;
        case K_STPF:
            for (int k = 0; k < o->nit; k++) {
                Obj *p = o->it[k];
                bput(&b, "8|"); bw(&b, p->s[0]); bd(&b, p->d[0]); bd(&b, p->d[1]); bi(&b, p->n[0]); bw(&b, p->s[1]); bw(&b, p->s[2]); bd(&b, p->d[2]); bi(&b, p->n[1]); endl(&b, &L, &n);
            }
            break;
        case K_RAW: { char *u = toutf8(o->s[0]); bput(&b, u); free(u); endl(&b, &L, &n); break; }
        }
    }
    if (has9) { bput(&b, "9|"); for (int i = 8; i < 15; i++) bw(&b, sv->s[i]); endl(&b, &L, &n); }
    *count = n; return L;
}

static void readinto(Obj *sv, char **lines, int n)
{
    Obj *cur = NULL, *all = NULL; int gpsrow = 0;
    for (int i = 0; i < n; i++) readline(sv, lines[i], &cur, &all, &gpsrow);
}

/* file calls answer eOk (0), or eFileOpenError (13) (010's DoLoadLibretto reads a non-zero result as a failure) */
API int anEngineImportPregeo(uintptr_t h, const wc *file, int fmt)
{
    (void)fmt; Obj *e = O(h); if (!e) return 12;
    char *path = topath(file); FILE *fp = fopen(path, "rb"); free(path);
    if (!fp) return 13;
    char **L = NULL; int n = 0; char buf[8192];
    while (fgets(buf, sizeof buf, fp)) { L = realloc(L, (n + 1) * sizeof(char *)); L[n++] = strdup(buf); }
    fclose(fp);
    readinto(surveyof(e), L, n);
    for (int i = 0; i < n; i++) free(L[i]);
    free(L); return 0;
}
API int anEngineExport(uintptr_t h, const wc *file, int fmt)
{
    (void)fmt; Obj *e = O(h); if (!e) return 12;
    char *path = topath(file); FILE *fp = fopen(path, "wb"); free(path);
    if (!fp) return 13;
    int n; char **L = writelines(surveyof(e), &n);
    for (int i = 0; i < n; i++) { fputs(L[i], fp); fputs("\r\n", fp); free(L[i]); }
    free(L); fclose(fp); return 0;
}
/* coordinates from a file, one point a line: name|x|y|z (or separated by blanks, commas or semicolons) */
API int anEngineUpdateCoordFromFile(uintptr_t h, const wc *file)
{
    Obj *e = O(h); if (!e) return 12;
    char *path = topath(file); FILE *fp = fopen(path, "rb"); free(path);
    if (!fp) return 13;
    char buf[1024];
    while (fgets(buf, sizeof buf, fp)) {
        char *tok[5]; int k = 0;
        for (char *p = strtok(buf, "|;\t \r\n"); p && k < 5; p = strtok(NULL, "|;\t \r\n")) tok[k++] = p;
        if (k < 3) continue;
        wc *w = fromutf8(tok[0]);
        coordset(e, 0, w, num(tok[1]), num(tok[2]), k > 3 ? num(tok[3]) : 0, 1); free(w);
    }
    fclose(fp); return 0;
}
API int anEngineStream(uintptr_t h, int fmt)
{
    Obj *e = O(h); if (!e) return 0;
    g_streamfmt = fmt; clearitems(stream());
    int n; char **L = writelines(surveyof(e), &n);
    for (int i = 0; i < n; i++) { Obj *t = newobj(K_TEXT); setsa(t, 0, L[i]); add(stream(), t); free(L[i]); }
    free(L); return n;
}
API int anEngineDataStreamReset(void) { clearitems(stream()); return 1; }
API int anEngineDataStreamAdd(const wc *s) { Obj *t = newobj(K_TEXT); sets(t, 0, s); add(stream(), t); return stream()->nit; }
API int anEngineDataStreamCount(void) { return stream()->nit; }
API int anEngineDataStreamGet(int i, wc *sb)
{
    if (sb) sb[0] = 0;
    if (i < 0 || i >= stream()->nit) return 0;
    put(sb, stream()->it[i]->s[0], 255); return 1;
}
API int anEngineDataStreamSet(uintptr_t h, int fmt) { (void)h; g_streamfmt = fmt; return 1; }
API int anEngineDataStreamLoad(uintptr_t h)
{
    Obj *e = O(h); if (!e) return 0;
    int n = stream()->nit; char **L = malloc((n + 1) * sizeof(char *));
    for (int i = 0; i < n; i++) L[i] = toutf8(stream()->it[i]->s[0]);
    readinto(surveyof(e), L, n);
    for (int i = 0; i < n; i++) free(L[i]);
    free(L); return 1;
}
API int anEngineDataStreamProcess(uintptr_t h) { int r = anEngineDataStreamLoad(h); anEngineProcess(h, 0); return r; }

/* ------------------------------------------------------------------ survey */
API void anSurveyClear(uintptr_t h)
{
    Obj *sv = O(h); if (!sv) return;
    clearitems(sv);
    for (int i = 0; i < 16; i++) { free(sv->s[i]); sv->s[i] = NULL; }
    if (engineof(sv)) clearitems(dictof(engineof(sv)));
}
static uintptr_t newitem(uintptr_t h, int kind) { Obj *sv = O(h); if (!sv) return 0; Obj *o = newobj(kind); add(sv, o); return H(o); }
API uintptr_t anSurveyAddPolygon(uintptr_t h, const wc *name, int type) { uintptr_t r = newitem(h, K_PLG); if (r) { sets(O(r), 0, name); O(r)->n[0] = type; } return r; }
API uintptr_t anSurveyAddPolygonal(uintptr_t h) { return newitem(h, K_POLIG); }
API uintptr_t anSurveyAddStationCel(uintptr_t h, const wc *name, const wc *com, double hs)
{ uintptr_t r = newitem(h, K_CEL); if (r) { sets(O(r), 0, name); sets(O(r), 1, com); O(r)->d[0] = hs; } return r; }
API uintptr_t anSurveyAddStationGps(uintptr_t h, const wc *name, double hs, double x, double y, double z, const wc *com)
{
    uintptr_t r = newitem(h, K_GPS);
    if (r) { Obj *g = O(r); sets(g, 0, name); sets(g, 1, com); g->d[0] = x; g->d[1] = y; g->d[2] = z; g->d[3] = hs; }
    return r;
}
API uintptr_t anSurveyAddAllineamento(uintptr_t h, const wc *name, const wc *all, const wc *com, double corr)
{ uintptr_t r = newitem(h, K_ALL); if (r) { sets(O(r), 0, name); sets(O(r), 1, all); sets(O(r), 2, com); O(r)->d[0] = corr; } return r; }
API uintptr_t anSurveyAddCommento(uintptr_t h, const wc *com) { uintptr_t r = newitem(h, K_COMM); if (r) sets(O(r), 0, com); return r; }
API uintptr_t anSurveyAddRelazione(uintptr_t h, const wc *com) { uintptr_t r = newitem(h, K_REL); if (r) sets(O(r), 0, com); return r; }
/* a fiducial point goes to the survey's station of fiducial points (made on the first one) */
API uintptr_t anEngineCreatePF(uintptr_t hEngine, const wc *name, double nord, double est, int att, const wc *com)
{
    Obj *sv = surveyof(O(hEngine)); if (!sv) return 0;
    Obj *st = NULL;
    for (int i = 0; i < sv->nit && !st; i++) if (sv->it[i]->kind == K_STPF) st = sv->it[i];
    if (!st) st = additem(sv, K_STPF);
    Obj *p = newobj(K_PF); sets(p, 0, name); sets(p, 1, com); p->d[0] = nord; p->d[1] = est; p->n[0] = att; p->n[2] = 1;
    add(st, p); return H(p);
}
static int under(Obj *it, Obj *sv) { for (Obj *p = it ? it->parent : NULL; p; p = p->parent) if (p == sv) return 1; return 0; }
/* an item of the survey, or a point of one of its stations */
API int anSurveyDeleteItem(uintptr_t h, uintptr_t hi) { Obj *sv = O(h), *it = O(hi); if (!sv || !under(it, sv)) return 0; delobj(it); return 1; }
API int anSurveyRemoveItem(uintptr_t h, uintptr_t hi) { Obj *sv = O(h), *it = O(hi); if (!sv || !it || it->parent != sv) return 0; detach(it); return 1; }
API int anSurveyInsertItemAfter(uintptr_t h, uintptr_t hb, uintptr_t hi)
{
    Obj *sv = O(h), *b = O(hb), *it = O(hi); if (!sv || !it) return 0;
    if (it->parent) detach(it);
    int i = indexof(sv, b);
    add(sv, it);
    if (i >= 0) { memmove(sv->it + i + 2, sv->it + i + 1, (sv->nit - i - 2) * sizeof(Obj *)); sv->it[i + 1] = it; }
    return 1;
}
API int anSurveyDeleteItemByNameType(uintptr_t h, const wc *name, int type)
{ Obj *it = itemnamed(O(h), type, name); if (!it) return 0; delobj(it); return 1; }
API int anSurveyDeleteSubItemByNameType(uintptr_t h, const wc *name, int type, const wc *sub)
{
    Obj *it = itemnamed(O(h), type, name); if (!it) return 0;
    for (int k = 0; k < it->nit; k++) if (weq(it->it[k]->s[0], sub)) { delobj(it->it[k]); return 1; }
    return 0;
}
API uintptr_t anSurveyFindParticella(uintptr_t h, const wc *name)
{
    Obj *sv = O(h);
    for (int i = 0; sv && i < sv->nit; i++) if (sv->it[i]->kind == K_PLG && weq(sv->it[i]->s[1], name)) return H(sv->it[i]);
    return 0;
}
/* the libretto's items of those kinds; polygons of the estratto (types 1-5) and of the proposta (6-9) are counted
   by their own calls */
API int anSurveyGetItemByTypeCount(uintptr_t h, int type)
{
    Obj *sv = O(h); collreset();
    for (int i = 0; sv && i < sv->nit; i++)
        if ((sv->it[i]->kind & type) && !(sv->it[i]->kind == K_PLG && sv->it[i]->n[0] != 0)) collpush(sv->it[i]);
    return g_ncoll;
}
static int polys(Obj *sv, int lo, int hi)
{
    collreset();
    for (int i = 0; sv && i < sv->nit; i++) if (sv->it[i]->kind == K_PLG && sv->it[i]->n[0] >= lo && sv->it[i]->n[0] <= hi) collpush(sv->it[i]);
    return g_ncoll;
}
API int anSurveyGetEstrattoItemCount(uintptr_t h) { return polys(O(h), 1, 5); }
API int anSurveyGetPropostaItemCount(uintptr_t h) { return polys(O(h), 6, 9); }
static int polysclear(Obj *sv, int lo, int hi)
{
    if (!sv) return 0;
    for (int i = sv->nit - 1; i >= 0; i--) if (sv->it[i]->kind == K_PLG && sv->it[i]->n[0] >= lo && sv->it[i]->n[0] <= hi) delobj(sv->it[i]);
    return 1;
}
API int anSurveyEstrattoClear(uintptr_t h) { return polysclear(O(h), 1, 5); }
API int anSurveyPropostaClear(uintptr_t h) { return polysclear(O(h), 6, 9); }
/* no raster of the estratto is held */
API int anSurveyEstrattoGetRaster(uintptr_t h, double *x, double *y, double *s, double *r) { (void)h; *x = *y = *r = 0; *s = 1; return 0; }
API uintptr_t anCollectionGetAtIndex(int i, int *type)
{
    *type = 0; if (i < 0 || i >= g_ncoll) return 0;
    *type = g_coll[i]->kind == K_RAW ? 0 : g_coll[i]->kind; return H(g_coll[i]);
}
/* the next free point name: one more than the highest number among the names in use */
API int anSurveyGetNewName(uintptr_t h, const wc *station, wc *out)
{
    (void)station; Obj *sv = O(h); if (!sv) return 0;
    long best = 0; Obj *e = engineof(sv);
    for (int i = 0; i < sv->nit; i++) {
        Obj *o = sv->it[i];
        for (int k = -1; k < o->nit; k++) {
            const wc *n = k < 0 ? o->s[0] : o->it[k]->s[0];
            if (k >= 0 && o->kind == K_PLG) continue;
            char *u = toutf8(n); char *end; long v = strtol(u, &end, 10);
            if (*u && !*end && v > best) best = v;
            free(u);
        }
    }
    for (int i = 0; e && i < dictof(e)->nit; i++) {
        char *u = toutf8(dictof(e)->it[i]->s[0]); char *end; long v = strtol(u, &end, 10);
        if (*u && !*end && v > best) best = v;
        free(u);
    }
    char b[32]; snprintf(b, sizeof b, "%ld", best + 1); puta(out, b, SB);
    return 1;
}
API int anSurveyGetRiga0(uintptr_t h, wc *a, wc *b, wc *c, wc *d, wc *e, wc *f, wc *g, wc *k)
{
    Obj *sv = O(h); wc *o[8] = { a, b, c, d, e, f, g, k };
    for (int i = 0; i < 8; i++) put(o[i], sv ? sv->s[i] : NULL, SB);
    return sv ? 1 : 0;
}
API int anSurveySetRiga0(uintptr_t h, const wc *a, const wc *b, const wc *c, const wc *d, const wc *e, const wc *f, const wc *g, const wc *k)
{
    Obj *sv = O(h); if (!sv) return 0; const wc *v[8] = { a, b, c, d, e, f, g, k };
    for (int i = 0; i < 8; i++) sets(sv, i, v[i]);
    return 1;
}
API int anSurveyGetRiga9(uintptr_t h, wc *a, wc *b, wc *c, wc *d, wc *e, wc *f, wc *g)
{
    Obj *sv = O(h); wc *o[7] = { a, b, c, d, e, f, g };
    for (int i = 0; i < 7; i++) put(o[i], sv ? sv->s[8 + i] : NULL, SB);
    return sv ? 1 : 0;
}
API int anSurveySetRiga9(uintptr_t h, const wc *a, const wc *b, const wc *c, const wc *d, const wc *e, const wc *f, const wc *g)
{
    Obj *sv = O(h); if (!sv) return 0; const wc *v[7] = { a, b, c, d, e, f, g };
    for (int i = 0; i < 7; i++) sets(sv, 8 + i, v[i]);
    return 1;
}
API int anSurveySetRiga9ex(uintptr_t h, const wc *s) { Obj *sv = O(h); if (!sv) return 0; sets(sv, 15, s); return 1; }

API int anObjectIsVisible(uintptr_t h) { Obj *o = O(h); return o ? o->visible : 0; }
API void anObjectSetVisible(uintptr_t h, int v) { Obj *o = O(h); if (o) o->visible = v; }

/* ------------------------------------------------------------------ stations and points */
static int childcount(uintptr_t h) { Obj *o = O(h); return o ? o->nit : 0; }
static uintptr_t childat(uintptr_t h, int i) { Obj *o = O(h); return (o && i >= 0 && i < o->nit) ? H(o->it[i]) : 0; }
static int delchild(uintptr_t h, const wc *name)
{
    Obj *o = O(h);
    for (int k = 0; o && k < o->nit; k++) if (weq(o->it[k]->s[0], name)) { delobj(o->it[k]); return 1; }
    return 0;
}

API uintptr_t anStationCelAddPoint(uintptr_t h, const wc *name, const wc *com, double a, double v, double d, double hp)
{
    Obj *st = O(h); if (!st) return 0;
    Obj *p = newobj(K_PCEL); sets(p, 0, name); sets(p, 1, com); p->d[0] = a; p->d[1] = v; p->d[2] = d; p->d[3] = hp;
    add(st, p); return H(p);
}
API void anStationCelDeleteContents(uintptr_t h) { Obj *o = O(h); if (o) clearitems(o); }
API int anStationCelFind(uintptr_t h, const wc *name)
{ Obj *o = O(h); for (int k = 0; o && k < o->nit; k++) if (weq(o->it[k]->s[0], name)) return 1; return 0; }
API int anStationCelGetComm(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[1] : NULL, SB); return o ? 1 : 0; }
API int anStationCelGetName(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[0] : NULL, SB); return o ? 1 : 0; }
API void anStationCelGetData(uintptr_t h, wc *name, wc *com, double *hs)
{ Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); put(com, o ? o->s[1] : NULL, SB); *hs = o ? o->d[0] : 0; }
API double anStationCelGetHStrum(uintptr_t h) { Obj *o = O(h); return o ? o->d[0] : 0; }
API uintptr_t anStationCelGetPointAt(uintptr_t h, int i) { return childat(h, i); }
/* the wrapper then reads the station's points from the collection */
API int anStationCelGetPointsCount(uintptr_t h)
{
    Obj *o = O(h); collreset();
    for (int k = 0; o && k < o->nit; k++) collpush(o->it[k]);
    return g_ncoll;
}
API void anStationCelSetComm(uintptr_t h, const wc *s) { sets(O(h), 1, s); }
API void anStationCelSetName(uintptr_t h, const wc *s) { sets(O(h), 0, s); }
API void anStationCelSetData(uintptr_t h, const wc *name, const wc *com, double hs)
{ Obj *o = O(h); if (!o) return; sets(o, 0, name); sets(o, 1, com); o->d[0] = hs; }
API double anStationCelSetHStrum(uintptr_t h, double v) { Obj *o = O(h); if (!o) return 0; double old = o->d[0]; o->d[0] = v; return old; }
API int anStationDeleteItem(uintptr_t h, const wc *name) { return delchild(h, name); }

API void anPointCelGetData(uintptr_t h, wc *name, wc *com, double *a, double *v, double *d, double *hp)
{
    Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); put(com, o ? o->s[1] : NULL, SB);
    *a = o ? o->d[0] : 0; *v = o ? o->d[1] : 0; *d = o ? o->d[2] : 0; *hp = o ? o->d[3] : 0;
}
API void anPointCelSetData(uintptr_t h, const wc *name, const wc *com, double a, double v, double d, double hp)
{ Obj *o = O(h); if (!o) return; sets(o, 0, name); sets(o, 1, com); o->d[0] = a; o->d[1] = v; o->d[2] = d; o->d[3] = hp; }

API uintptr_t anStationGPSAddPoint(uintptr_t h) { Obj *st = O(h); if (!st) return 0; Obj *p = newobj(K_PGPS); add(st, p); return H(p); }
API int anStationGPSChangeStation(uintptr_t h, const wc *name) { Obj *o = O(h); if (!o) return 0; sets(o, 0, name); return 1; }
API void anStationGPSClearMat(uintptr_t h) { Obj *o = O(h); if (o) o->n[0] = 0; }
API void anStationGPSDeleteContents(uintptr_t h) { Obj *o = O(h); if (o) clearitems(o); }
API int anStationGPSDeleteItem(uintptr_t h, const wc *name) { return delchild(h, name); }
API int anStationGPSGetData(uintptr_t h, wc *name, wc *com, double *x, double *y, double *z, double *ha)
{
    Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); put(com, o ? o->s[1] : NULL, SB);
    *x = o ? o->d[0] : 0; *y = o ? o->d[1] : 0; *z = o ? o->d[2] : 0; *ha = o ? o->d[3] : 0;
    return o ? 1 : 0;
}
API int anStationGPSSetData(uintptr_t h, const wc *name, const wc *com, double x, double y, double z, double ha)
{ Obj *o = O(h); if (!o) return 0; sets(o, 0, name); sets(o, 1, com); o->d[0] = x; o->d[1] = y; o->d[2] = z; o->d[3] = ha; return 1; }
API int anStationGPSGetDataR2(uintptr_t h, wc *a, wc *b, wc *c, wc *d, wc *e)
{ Obj *o = O(h); wc *v[5] = { a, b, c, d, e }; for (int i = 0; i < 5; i++) put(v[i], o ? o->s[2 + i] : NULL, SB); return o ? 1 : 0; }
API int anStationGPSSetDataR2(uintptr_t h, const wc *a, const wc *b, const wc *c, const wc *d, const wc *e)
{ Obj *o = O(h); if (!o) return 0; const wc *v[5] = { a, b, c, d, e }; for (int i = 0; i < 5; i++) sets(o, 2 + i, v[i]); return 1; }
API uintptr_t anStationGPSGetPointAt(uintptr_t h, int i) { return childat(h, i); }
API int anStationGPSGetPointsCount(uintptr_t h) { return childcount(h); }
API int anStationGPSGetZeroMatCov(uintptr_t h) { Obj *o = O(h); return o ? o->n[0] : 0; }
API void anStationGPSSetZeroMatCov(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[0] = v; }

API void anPointGPSGetComm(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[1] : NULL, SB); }
API void anPointGPSSetComm(uintptr_t h, const wc *s) { sets(O(h), 1, s); }
API int anPointGPSGetName(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[0] : NULL, SB); return o ? 1 : 0; }
API void anPointGPSSetName(uintptr_t h, const wc *s) { sets(O(h), 0, s); }
API void anPointGPSGetData(uintptr_t h, wc *name, double *x, double *y, double *z, double *ha, double *rms, wc *com, wc *dop)
{
    Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); put(com, o ? o->s[1] : NULL, SB); put(dop, o ? o->s[2] : NULL, SB);
    *x = o ? o->d[0] : 0; *y = o ? o->d[1] : 0; *z = o ? o->d[2] : 0; *ha = o ? o->d[3] : 0; *rms = o ? o->d[4] : 0;
}
API void anPointGPSSetData(uintptr_t h, const wc *name, double x, double y, double z, double ha, double rms, const wc *com, const wc *dop)
{
    Obj *o = O(h); if (!o) return;
    sets(o, 0, name); sets(o, 1, com); sets(o, 2, dop); o->d[0] = x; o->d[1] = y; o->d[2] = z; o->d[3] = ha; o->d[4] = rms;
}

API void anStationPFDeleteContents(uintptr_t h) { Obj *o = O(h); if (o) clearitems(o); }
API uintptr_t anStationPFGetPointAt(uintptr_t h, int i) { return childat(h, i); }
API int anStationPFGetPointsCount(uintptr_t h) { return childcount(h); }
API void anPointPFGetData(uintptr_t h, wc *name, wc *com, double *nord, double *est, int *att, wc *comAlt, double *quota, int *attAlt)
{
    Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); put(com, o ? o->s[1] : NULL, SB); put(comAlt, o ? o->s[2] : NULL, SB);
    *nord = o ? o->d[0] : 0; *est = o ? o->d[1] : 0; *quota = o ? o->d[2] : 0; *att = o ? o->n[0] : 0; *attAlt = o ? o->n[1] : 0;
}
API void anPointPFSetData(uintptr_t h, const wc *name, const wc *com, double nord, double est, int att, const wc *comAlt, double quota, int attAlt)
{
    Obj *o = O(h); if (!o) return;
    sets(o, 0, name); sets(o, 1, com); sets(o, 2, comAlt); o->d[0] = nord; o->d[1] = est; o->d[2] = quota; o->n[0] = att; o->n[1] = attAlt;
}
API int anPointPFIsEnabled(uintptr_t h) { Obj *o = O(h); return o ? o->n[2] : 0; }
API void anPointPFSetEnabled(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[2] = v ? 1 : 0; }
API void anDbPFCARTGetData(uintptr_t h, wc *name, wc *nord, wc *est)
{
    Obj *o = O(h); char b[48];
    put(name, o ? o->s[0] : NULL, SB);
    fmtnum(b, o ? o->d[0] : 0); puta(nord, b, SB);
    fmtnum(b, o ? o->d[1] : 0); puta(est, b, SB);
}

API void anAllineamentoDeleteContents(uintptr_t h) { Obj *o = O(h); if (o) clearitems(o); }
API uintptr_t anAllineamentoAddSquadro(uintptr_t h, const wc *name, double all, double sq, const wc *com)
{
    Obj *a = O(h); if (!a) return 0;
    Obj *q = newobj(K_SQ); sets(q, 0, name); sets(q, 1, com); q->d[0] = all; q->d[1] = sq; add(a, q); return H(q);
}
API int anAllineamentoGetAux(uintptr_t h) { Obj *o = O(h); return o ? o->n[0] : 0; }
API void anAllineamentoSetAux(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[0] = v; }
API int anAllineamentoGetAuxData(uintptr_t h, wc *s1, wc *s2, double *d)
{ Obj *o = O(h); put(s1, o ? o->s[3] : NULL, 99); put(s2, o ? o->s[4] : NULL, 99); *d = o ? o->d[1] : 0; return o ? 1 : 0; }
API void anAllineamentoSetAuxData(uintptr_t h, const wc *s1, const wc *s2, double d) { Obj *o = O(h); if (!o) return; sets(o, 3, s1); sets(o, 4, s2); o->d[1] = d; }
API void anAllineamentoGetData(uintptr_t h, wc *name, wc *all, wc *com, double *corr)
{ Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); put(all, o ? o->s[1] : NULL, SB); put(com, o ? o->s[2] : NULL, SB); *corr = o ? o->d[0] : 0; }
API void anAllineamentoSetData(uintptr_t h, const wc *name, const wc *all, const wc *com, double v)
{ Obj *o = O(h); if (!o) return; sets(o, 0, name); sets(o, 1, all); sets(o, 2, com); o->d[0] = v; }
API uintptr_t anAllineamentoGetPointAt(uintptr_t h, int i) { return childat(h, i); }
API int anAllineamentoGetPointsCount(uintptr_t h) { return childcount(h); }
API double anAllineamentoGetQuota(uintptr_t h) { Obj *o = O(h); return o ? o->d[2] : 0; }
API void anAllineamentoSetQuota(uintptr_t h, double v) { Obj *o = O(h); if (o) o->d[2] = v; }
API void anSquadroGetData(uintptr_t h, wc *name, wc *com, double *all, double *sq)
{ Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); put(com, o ? o->s[1] : NULL, SB); *all = o ? o->d[0] : 0; *sq = o ? o->d[1] : 0; }
API void anSquadroSetData(uintptr_t h, const wc *name, const wc *com, double all, double sq)
{ Obj *o = O(h); if (!o) return; sets(o, 0, name); sets(o, 1, com); o->d[0] = all; o->d[1] = sq; }
API double anSquadroGetDistAux(uintptr_t h) { Obj *o = O(h); return o ? o->d[2] : 0; }
API void anSquadroSetDistAux(uintptr_t h, double v) { Obj *o = O(h); if (o) o->d[2] = v; }
API double anSquadroGetQuota(uintptr_t h) { Obj *o = O(h); return o ? o->d[3] : 0; }
API void anSquadroSetQuota(uintptr_t h, double v) { Obj *o = O(h); if (o) o->d[3] = v; }

API void anCommentoGetData(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[0] : NULL, SB); }
API void anCommentoSetData(uintptr_t h, const wc *s) { sets(O(h), 0, s); }
API void anRelazioneGetName(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[0] : NULL, 4095); }
API void anRelazioneSetName(uintptr_t h, const wc *s) { sets(O(h), 0, s); }

/* a polygon standing for a parcel: its name is the particella; the value string is kept as given */
API int anDbParticellaGetName(uintptr_t h, wc *name, wc *classe, wc *qual, wc *sn, wc *sr, wc *tipo)
{
    Obj *o = O(h); put(name, o ? o->s[1] : NULL, 49); put(classe, NULL, 49); put(qual, NULL, 49); put(sn, NULL, 49); put(sr, o ? o->s[2] : NULL, 49);
    char b[16]; snprintf(b, sizeof b, "%d", o ? o->n[0] : 0); puta(tipo, b, 49);
    return o ? 1 : 0;
}
API void anDbParticellaGetVal(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[5] : NULL, SB); }
API void anDbParticellaSetVal(uintptr_t h, const wc *s) { sets(O(h), 5, s); }

/* ------------------------------------------------------------------ polygons */
static int vtxcoords(Obj *pl, double **pts)
{
    Obj *e = engineof(pl); int n = 0; *pts = malloc((pl->nit + 1) * 2 * sizeof(double));
    for (int k = 0; k < pl->nit; k++) {
        Obj *c = coordfind(e, pl->it[k]->s[0]);
        if (!c) { free(*pts); *pts = NULL; return -1; }
        (*pts)[2 * n] = c->d[0]; (*pts)[2 * n + 1] = c->d[1]; n++;
    }
    if (n > 1 && (*pts)[0] == (*pts)[2 * n - 2] && (*pts)[1] == (*pts)[2 * n - 1]) n--; /* closing vertex */
    return n;
}
static double area2(const double *p, int n, double *cx, double *cy)
{
    double a = 0, x = 0, y = 0;
    for (int i = 0; i < n; i++) {
        int j = (i + 1) % n; double c = p[2 * i] * p[2 * j + 1] - p[2 * j] * p[2 * i + 1];
        a += c; x += (p[2 * i] + p[2 * j]) * c; y += (p[2 * i + 1] + p[2 * j + 1]) * c;
    }
    if (cx && a != 0) { *cx = x / (3 * a); *cy = y / (3 * a); }
    return a / 2;
}
static uintptr_t addvertex(uintptr_t h, const wc *name, int color, int line)
{
    Obj *pl = O(h); if (!pl) return 0;
    Obj *v = newobj(K_VTX); sets(v, 0, name); v->n[0] = color; v->n[1] = line; add(pl, v); return H(v);
}
API uintptr_t anPolygonAddVertex(uintptr_t h, const wc *name, int color, int line) { return addvertex(h, name, color, line); }
API uintptr_t anPolygonCreateVertex(uintptr_t h, const wc *name, int color, int line) { return addvertex(h, name, color, line); }
API void anPolygonDeleteContents(uintptr_t h) { Obj *o = O(h); if (o) clearitems(o); }
API int anPolygonGetGeoData(uintptr_t h, double *area, double *per)
{
    Obj *o = O(h); double *p; *area = *per = 0;
    int n = o ? vtxcoords(o, &p) : -1; if (n < 0) return 0;
    *area = fabs(area2(p, n, NULL, NULL));
    for (int i = 0; i < n; i++) { int j = (i + 1) % n; *per += hypot(p[2 * j] - p[2 * i], p[2 * j + 1] - p[2 * i + 1]); }
    free(p); return 1;
}
API void anPolygonGetArea(uintptr_t h, wc *sb)
{
    double a, per; char b[48];
    if (!anPolygonGetGeoData(h, &a, &per)) { if (sb) sb[0] = 0; return; }
    snprintf(b, sizeof b, "%.0f", a); puta(sb, b, 127);
}
API int anPolygonGetBary(uintptr_t h, double *x, double *y)
{
    Obj *o = O(h); double *p; *x = *y = 0;
    int n = o ? vtxcoords(o, &p) : -1; if (n < 1) return 0;
    if (n < 3 || area2(p, n, x, y) == 0) { for (int i = 0; i < n; i++) { *x += p[2 * i] / n; *y += p[2 * i + 1] / n; } }
    free(p); return 1;
}
API void anPolygonGetName(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[0] : NULL, 511); }
API void anPolygonSetName(uintptr_t h, const wc *s) { sets(O(h), 0, s); }
API void anPolygonGetParticella(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[1] : NULL, 511); }
API void anPolygonSetParticella(uintptr_t h, const wc *s) { sets(O(h), 1, s); }
API void anPolygonGetParticellaArea(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[2] : NULL, 127); }
API void anPolygonSetParticellaArea(uintptr_t h, const wc *s) { sets(O(h), 2, s); }
API void anPolygonGetParticellaMadre(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[3] : NULL, 127); }
API void anPolygonSetParticellaMadre(uintptr_t h, const wc *s) { sets(O(h), 3, s); }
API void anPolygonGetParticellaMadrePrp(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[4] : NULL, 127); }
API void anPolygonSetParticellaMadrePrp(uintptr_t h, const wc *s) { sets(O(h), 4, s); }
API uintptr_t anPolygonGetPointAt(uintptr_t h, int i) { return childat(h, i); }
API int anPolygonGetPointsCount(uintptr_t h) { return childcount(h); }
API int anPolygonGetType(uintptr_t h) { Obj *o = O(h); return o ? o->n[0] : 0; }
API void anPolygonSetType(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[0] = v; }
/* a polygon of one vertex marks a single point */
API int anPolygonIsPuntoVertice(uintptr_t h) { Obj *o = O(h); return (o && o->nit == 1) ? 1 : 0; }

static double segdist(double px, double py, double ax, double ay, double bx, double by)
{
    double dx = bx - ax, dy = by - ay, l = dx * dx + dy * dy, t = l ? ((px - ax) * dx + (py - ay) * dy) / l : 0;
    if (t < 0) t = 0;
    if (t > 1) t = 1;
    return hypot(px - ax - t * dx, py - ay - t * dy);
}
static int onboundary(const double *p, int n, double x, double y, double tol)
{
    for (int i = 0; i < n; i++) { int j = (i + 1) % n; if (segdist(x, y, p[2 * i], p[2 * i + 1], p[2 * j], p[2 * j + 1]) <= tol) return 1; }
    return 0;
}
/* 1 when the open line hDiv starts and ends on the border of polygon h */
API int anPolygonIsDiv(uintptr_t h, uintptr_t hDiv, double tol)
{
    Obj *a = O(h), *b = O(hDiv); double *p, *q; if (!a || !b) return 0;
    int n = vtxcoords(a, &p); if (n < 3) { free(p); return 0; }
    int m = vtxcoords(b, &q); if (m < 2) { free(p); free(q); return 0; }
    int r = onboundary(p, n, q[0], q[1], tol) && onboundary(p, n, q[2 * m - 2], q[2 * m - 1], tol);
    free(p); free(q); return r;
}
/* 1 when the line in the vertex buffer starts and ends on the border of polygon h */
API int anPolygonIsDivByPoints(uintptr_t h, double tol)
{
    Obj *a = O(h); double *p; if (!a || g_nvb < 2) return 0;
    int n = vtxcoords(a, &p); if (n < 3) { free(p); return 0; }
    int r = onboundary(p, n, g_vb[0], g_vb[1], tol) && onboundary(p, n, g_vb[3 * g_nvb - 3], g_vb[3 * g_nvb - 2], tol);
    free(p); return r;
}
API int anPolygonVertexGetColor(uintptr_t h) { Obj *o = O(h); return o ? o->n[0] : 0; }
API void anPolygonVertexSetColor(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[0] = v; }
API int anPolygonVertexGetLine(uintptr_t h) { Obj *o = O(h); return o ? o->n[1] : 0; }
API void anPolygonVertexSetLine(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[1] = v; }
API void anPolygonVertexGetName(uintptr_t h, wc *sb) { Obj *o = O(h); put(sb, o ? o->s[0] : NULL, SB); }
API void anPolygonVertexSetName(uintptr_t h, const wc *s) { sets(O(h), 0, s); }
API int anPolygonVertexGetCoord(uintptr_t h, double *x, double *y, double *z)
{
    Obj *v = O(h); *x = *y = *z = 0; Obj *c = v ? coordfind(engineof(v), v->s[0]) : NULL;
    if (!c) return 0;
    *x = c->d[0]; *y = c->d[1]; *z = c->d[2]; return 1;
}

/* ------------------------------------------------------------------ vertex buffer, triangles, FrPolygon */
static double *g_tri; static int g_ntri;
API void anEngineTriangleInit(void) { g_nvb = 0; }
API void anEngineTriangleCoordAdd(double x, double y, double z)
{
    if (g_nvb == g_capvb) { g_capvb = g_capvb ? g_capvb * 2 : 64; g_vb = realloc(g_vb, g_capvb * 3 * sizeof(double)); }
    g_vb[3 * g_nvb] = x; g_vb[3 * g_nvb + 1] = y; g_vb[3 * g_nvb + 2] = z; g_nvb++;
}
API void anEngineTriangleCoordGet(int i, double *x, double *y, double *z)
{ *x = *y = *z = 0; if (i >= 0 && i < g_nvb) { *x = g_vb[3 * i]; *y = g_vb[3 * i + 1]; *z = g_vb[3 * i + 2]; } }
API int anEngineTriangleVtxCount(void) { return g_nvb; }
/* ear clipping of the buffer taken as one simple polygon; gives the number of triangles */
API int anEngineTriangleProcess(uintptr_t h)
{
    (void)h; free(g_tri); g_tri = NULL; g_ntri = 0;
    int n = g_nvb; if (n > 1 && g_vb[0] == g_vb[3 * n - 3] && g_vb[1] == g_vb[3 * n - 2]) n--;
    if (n < 3) return 0;
    int *idx = malloc(n * sizeof(int)); for (int i = 0; i < n; i++) idx[i] = i;
    double a = 0; for (int i = 0; i < n; i++) { int j = (i + 1) % n; a += g_vb[3 * i] * g_vb[3 * j + 1] - g_vb[3 * j] * g_vb[3 * i + 1]; }
    double sg = a >= 0 ? 1 : -1;
    g_tri = malloc((n - 2) * 9 * sizeof(double));
    int m = n, guard = 0;
    while (m > 3 && guard++ < n * n) {
        for (int i = 0; i < m; i++) {
            int i0 = idx[(i + m - 1) % m], i1 = idx[i], i2 = idx[(i + 1) % m];
            double *A = g_vb + 3 * i0, *B = g_vb + 3 * i1, *C = g_vb + 3 * i2;
            double cr = (B[0] - A[0]) * (C[1] - A[1]) - (B[1] - A[1]) * (C[0] - A[0]);
            if (cr * sg <= 0) continue;
            int inside = 0;
            for (int k = 0; k < m && !inside; k++) {
                int ik = idx[k]; if (ik == i0 || ik == i1 || ik == i2) continue;
                double *P = g_vb + 3 * ik;
                double c1 = (B[0] - A[0]) * (P[1] - A[1]) - (B[1] - A[1]) * (P[0] - A[0]);
                double c2 = (C[0] - B[0]) * (P[1] - B[1]) - (C[1] - B[1]) * (P[0] - B[0]);
                double c3 = (A[0] - C[0]) * (P[1] - C[1]) - (A[1] - C[1]) * (P[0] - C[0]);
                inside = c1 * sg >= 0 && c2 * sg >= 0 && c3 * sg >= 0;
            }
            if (inside) continue;
            memcpy(g_tri + 9 * g_ntri, A, 24); memcpy(g_tri + 9 * g_ntri + 3, B, 24); memcpy(g_tri + 9 * g_ntri + 6, C, 24); g_ntri++;
            memmove(idx + i, idx + i + 1, (m - i - 1) * sizeof(int)); m--;
            break;
        }
    }
    if (m == 3) { for (int k = 0; k < 3; k++) memcpy(g_tri + 9 * g_ntri + 3 * k, g_vb + 3 * idx[k], 24); g_ntri++; }
    free(idx); return g_ntri;
}
/* nIndex is the first vertex of a triangle: 0, 3, 6 ... */
API int anEngineTriangleGetItems(uintptr_t h, int i, double *x1, double *y1, double *z1, double *x2, double *y2, double *z2, double *x3, double *y3, double *z3)
{
    (void)h; int t = i / 3;
    double *o[9] = { x1, y1, z1, x2, y2, z2, x3, y3, z3 };
    for (int k = 0; k < 9; k++) *o[k] = (t >= 0 && t < g_ntri) ? g_tri[9 * t + k] : 0;
    return (t >= 0 && t < g_ntri) ? 1 : 0;
}

static Obj *loopof(const double *p, int n, int hole)
{
    Obj *l = newobj(K_FRLOOP); l->pt = malloc((n + 1) * 2 * sizeof(double)); memcpy(l->pt, p, n * 2 * sizeof(double)); l->npt = n; l->n[0] = hole;
    return l;
}
static Obj *frfrombuffer(int div)
{
    int n = g_nvb; if (n < (div ? 2 : 3)) return NULL;
    double *p = malloc(n * 2 * sizeof(double));
    for (int i = 0; i < n; i++) { p[2 * i] = g_vb[3 * i]; p[2 * i + 1] = g_vb[3 * i + 1]; }
    if (!div && n > 3 && p[0] == p[2 * n - 2] && p[1] == p[2 * n - 1]) n--;
    Obj *f = newobj(K_FRPOLY); f->n[1] = div; add(f, loopof(p, n, 0)); free(p);
    return f;
}
API uintptr_t anEnginePolyMasterCreate(void) { return H(frfrombuffer(0)); }
API uintptr_t anEnginePolyMasterCreateDiv(void) { return H(frfrombuffer(1)); }
/* a regular polygon of nSide sides and that radius around the first point of the buffer */
API uintptr_t anEnginePolyMasterCreateFromPoly(double r, int ns)
{
    if (ns < 3) return 0;
    double cx = g_nvb ? g_vb[0] : 0, cy = g_nvb ? g_vb[1] : 0, *p = malloc(ns * 2 * sizeof(double));
    for (int i = 0; i < ns; i++) { p[2 * i] = cx + r * cos(2 * PI * i / ns); p[2 * i + 1] = cy + r * sin(2 * PI * i / ns); }
    Obj *f = newobj(K_FRPOLY); add(f, loopof(p, ns, 0)); free(p); return H(f);
}
static Obj *loop0(Obj *o) { return !o ? NULL : o->kind == K_FRLOOP ? o : (o->nit ? o->it[0] : NULL); }
API int anFrPolygonCount(uintptr_t h) { Obj *l = loop0(O(h)); return l ? l->npt : 0; }
API int anFrPolygonGetAt(uintptr_t h, int i, double *x, double *y)
{
    Obj *l = loop0(O(h)); *x = *y = 0; if (!l || l->npt == 0) return 0;
    i %= l->npt; if (i < 0) i += l->npt; /* one past the last point closes the ring */
    *x = l->pt[2 * i]; *y = l->pt[2 * i + 1]; return 1;
}
API int anFrPolygonGetBoundingCircle(uintptr_t h, double *x, double *y, double *r)
{
    Obj *l = loop0(O(h)); *x = *y = *r = 0; if (!l || !l->npt) return 0;
    double x0 = l->pt[0], x1 = x0, y0 = l->pt[1], y1 = y0;
    for (int i = 1; i < l->npt; i++) { double a = l->pt[2 * i], b = l->pt[2 * i + 1]; if (a < x0) x0 = a; if (a > x1) x1 = a; if (b < y0) y0 = b; if (b > y1) y1 = b; }
    *x = (x0 + x1) / 2; *y = (y0 + y1) / 2; *r = hypot(x1 - x0, y1 - y0) / 2; return 1;
}
API int anFrPolygonLoopCount(uintptr_t h) { Obj *o = O(h); return !o ? 0 : o->kind == K_FRLOOP ? 1 : o->nit; }
API uintptr_t anFrPolygonLoopGet(uintptr_t h, int i) { Obj *o = O(h); if (o && o->kind == K_FRLOOP) return i == 0 ? h : 0; return childat(h, i); }
API int anFrPolygonHoleCount(uintptr_t h) { Obj *o = O(h); int n = 0; for (int i = 0; o && o->kind == K_FRPOLY && i < o->nit; i++) n += o->it[i]->n[0]; return n; }
API int anFrPolygonIsHole(uintptr_t h) { Obj *l = loop0(O(h)); return l ? l->n[0] : 0; }
API int anFrPolygonRelease(uintptr_t h) { Obj *o = O(h); if (!o || o->parent) return 0; freeobj(o); return 1; }
/* drops repeated consecutive points */
API void anFrPolygonFilter(uintptr_t h)
{
    Obj *o = O(h);
    for (int k = 0; o && k < (o->kind == K_FRLOOP ? 1 : o->nit); k++) {
        Obj *l = o->kind == K_FRLOOP ? o : o->it[k]; int m = 0;
        for (int i = 0; i < l->npt; i++)
            if (m == 0 || fabs(l->pt[2 * i] - l->pt[2 * m - 2]) > 1e-9 || fabs(l->pt[2 * i + 1] - l->pt[2 * m - 1]) > 1e-9) { l->pt[2 * m] = l->pt[2 * i]; l->pt[2 * m + 1] = l->pt[2 * i + 1]; m++; }
        if (m > 1 && l->pt[0] == l->pt[2 * m - 2] && l->pt[1] == l->pt[2 * m - 1]) m--;
        l->npt = m;
    }
}
static int segx(const double *a, const double *b, const double *c, const double *d, double *t, double *u)
{
    double rx = b[0] - a[0], ry = b[1] - a[1], sx = d[0] - c[0], sy = d[1] - c[1], den = rx * sy - ry * sx;
    if (fabs(den) < 1e-12) return 0;
    *t = ((c[0] - a[0]) * sy - (c[1] - a[1]) * sx) / den; *u = ((c[0] - a[0]) * ry - (c[1] - a[1]) * rx) / den;
    return *t >= -1e-9 && *t <= 1 + 1e-9 && *u >= -1e-9 && *u <= 1 + 1e-9;
}
static int inpoly(const double *p, int n, double x, double y)
{
    int c = 0;
    for (int i = 0, j = n - 1; i < n; j = i++)
        if (((p[2 * i + 1] > y) != (p[2 * j + 1] > y)) && (x < (p[2 * j] - p[2 * i]) * (y - p[2 * i + 1]) / (p[2 * j + 1] - p[2 * i + 1]) + p[2 * i])) c = !c;
    return c;
}
static int sameat(const double *a, const double *b) { return fabs(a[0] - b[0]) < 1e-6 && fabs(a[1] - b[1]) < 1e-6; }
/* the union of two polygons that share a border: both taken counter-clockwise, each edge split at the other's
   vertices lying on it; the edges the two run in opposite directions (the common border) drop out and the others
   are chained into loops: one for two adjacent parcels, two for parcels apart (a clockwise loop is a hole) */
static uintptr_t frunion(Obj *A, Obj *B)
{
    Obj *R[2] = { A, B }; int cap = 2 * A->npt * B->npt + A->npt + B->npt + 1, ne = 0, n0 = 0;
    double *E = malloc(cap * 4 * sizeof(double)), *t = malloc((A->npt + B->npt + 2) * sizeof(double));
    int *live = malloc(cap * sizeof(int));
    for (int r = 0; r < 2; r++) {
        const double *P = R[r]->pt, *Q = R[1 - r]->pt; int n = R[r]->npt, m = R[1 - r]->npt, ccw = area2(P, n, NULL, NULL) > 0;
        for (int k = 0; k < n; k++) {
            int i = ccw ? k : n - k, j = ccw ? (k + 1) % n : n - k - 1; i %= n;
            const double *a = P + 2 * i, *b = P + 2 * j; double dx = b[0] - a[0], dy = b[1] - a[1], L2 = dx * dx + dy * dy; int nt = 0;
            t[nt++] = 0;
            for (int q = 0; q < m && L2 > 0; q++) {
                double u = ((Q[2 * q] - a[0]) * dx + (Q[2 * q + 1] - a[1]) * dy) / L2, cr = (Q[2 * q] - a[0]) * dy - (Q[2 * q + 1] - a[1]) * dx;
                if (u > 1e-9 && u < 1 - 1e-9 && fabs(cr) / sqrt(L2) < 1e-6) { int z = nt++; while (z > 1 && t[z - 1] > u) { t[z] = t[z - 1]; z--; } t[z] = u; }
            }
            t[nt++] = 1;
            for (int z = 0; z + 1 < nt; z++) {
                double *e = E + 4 * ne;
                e[0] = a[0] + t[z] * dx; e[1] = a[1] + t[z] * dy; e[2] = a[0] + t[z + 1] * dx; e[3] = a[1] + t[z + 1] * dy;
                if (!sameat(e, e + 2)) live[ne++] = 1;
            }
        }
        if (r == 0) n0 = ne;
    }
    for (int i = 0; i < n0; i++)
        for (int j = n0; j < ne && live[i]; j++)
            if (live[j] && sameat(E + 4 * i, E + 4 * j + 2) && sameat(E + 4 * i + 2, E + 4 * j)) live[i] = live[j] = 0;
    Obj *f = newobj(K_FRPOLY); double *L = malloc((ne + 1) * 2 * sizeof(double));
    for (int s = 0; s < ne; s++) {
        int k = 0;
        for (int e = live[s] ? s : -1; e >= 0;) {
            live[e] = 0; L[2 * k] = E[4 * e]; L[2 * k + 1] = E[4 * e + 1]; k++;
            int nx = -1;
            for (int c = 0; c < ne && nx < 0; c++) if (live[c] && sameat(E + 4 * c, E + 4 * e + 2)) nx = c;
            e = nx;
        }
        if (k > 2) add(f, loopof(L, k, area2(L, k, NULL, NULL) < 0));
    }
    free(E); free(t); free(live); free(L);
    if (!f->nit) { freeobj(f); return 0; }
    return H(f);
}
/* nMode 0: the union of two polygons that share a border (above). nMode 1 (Sub) by a dividing line: the polygon
   split in two along the line, between its first and last crossing of the border; by a closed polygon lying
   inside: that polygon becomes a hole. Intersection (2), xor (3) and other cases are not done here: 0. */
API uintptr_t anFrPolygonSubtract(uintptr_t h, uintptr_t hs, int mode)
{
    Obj *A = loop0(O(h)), *B = loop0(O(hs));
    if (A && B && mode == 0) return frunion(A, B);
    if (!A || !B || mode != 1) return 0;
    int n = A->npt; const double *P = A->pt, *C = B->pt; int m = B->npt;
    if (!O(hs)->n[1]) {
        for (int i = 0; i < m; i++) if (!inpoly(P, n, C[2 * i], C[2 * i + 1])) return 0;
        Obj *f = newobj(K_FRPOLY); add(f, loopof(P, n, 0)); add(f, loopof(C, m, 1)); return H(f);
    }
    int fa = -1, fi = -1, la = -1, li = -1; double f1[2] = { 0, 0 }, f2[2] = { 0, 0 }, ft = 2, lt = -1;
    for (int a = 0; a + 1 < m; a++)
        for (int i = 0; i < n; i++) {
            double t, u; const double *q0 = P + 2 * i, *q1 = P + 2 * ((i + 1) % n);
            if (!segx(C + 2 * a, C + 2 * a + 2, q0, q1, &t, &u)) continue;
            double pos = a + t;
            if (pos < ft) { ft = pos; fa = a; fi = i; f1[0] = C[2 * a] + t * (C[2 * a + 2] - C[2 * a]); f1[1] = C[2 * a + 1] + t * (C[2 * a + 3] - C[2 * a + 1]); }
            if (pos > lt) { lt = pos; la = a; li = i; f2[0] = C[2 * a] + t * (C[2 * a + 2] - C[2 * a]); f2[1] = C[2 * a + 1] + t * (C[2 * a + 3] - C[2 * a + 1]); }
        }
    if (fa < 0 || fi == li || lt - ft < 1e-9) return 0;
    double *l1 = malloc((n + m + 4) * 2 * sizeof(double)), *l2 = malloc((n + m + 4) * 2 * sizeof(double)); int k1 = 0, k2 = 0;
#define PUT(L, K, X, Y) do { (L)[2 * (K)] = (X); (L)[2 * (K) + 1] = (Y); (K)++; } while (0)
    PUT(l1, k1, f1[0], f1[1]);
    for (int i = (fi + 1) % n;; i = (i + 1) % n) { PUT(l1, k1, P[2 * i], P[2 * i + 1]); if (i == li) break; }
    PUT(l1, k1, f2[0], f2[1]);
    for (int a = la; a > fa; a--) PUT(l1, k1, C[2 * a], C[2 * a + 1]);
    PUT(l2, k2, f2[0], f2[1]);
    for (int i = (li + 1) % n;; i = (i + 1) % n) { PUT(l2, k2, P[2 * i], P[2 * i + 1]); if (i == fi) break; }
    PUT(l2, k2, f1[0], f1[1]);
    for (int a = fa + 1; a <= la; a++) PUT(l2, k2, C[2 * a], C[2 * a + 1]);
    Obj *f = newobj(K_FRPOLY); add(f, loopof(l1, k1, 0)); add(f, loopof(l2, k2, 0));
    free(l1); free(l2); return H(f);
}

/* ------------------------------------------------------------------ lines */
/* the segment of the last two buffer points lengthened by dLen at both ends */
API int anLineInflate(double len, double *x1, double *y1, double *x2, double *y2)
{
    *x1 = *y1 = *x2 = *y2 = 0; if (g_nvb < 2) return 0;
    double *a = g_vb + 3 * (g_nvb - 2), *b = g_vb + 3 * (g_nvb - 1), L = hypot(b[0] - a[0], b[1] - a[1]);
    if (L == 0) return 0;
    double ux = (b[0] - a[0]) / L, uy = (b[1] - a[1]) / L;
    *x1 = a[0] - ux * len; *y1 = a[1] - uy * len; *x2 = b[0] + ux * len; *y2 = b[1] + uy * len; return 1;
}
/* the point at dLen from (X1,Y1), turned by dAngle (radians, counter-clockwise) from the direction to (X2,Y2) */
API void anLinePolarBy(double X1, double Y1, double X2, double Y2, double len, double ang, double *x, double *y)
{
    double a = atan2(Y2 - Y1, X2 - X1) + ang; *x = X1 + len * cos(a); *y = Y1 + len * sin(a);
}

/* ------------------------------------------------------------------ CAD host */
API uintptr_t AnHostCreate(void *hWnd, const wc *path)
{
    (void)hWnd; Obj *h = newobj(K_HOST); sets(h, 0, path);
    Obj *c = newobj(K_CAD); c->parent = h; h->x[0] = c; c->d[2] = 1; c->n[0] = 100; c->n[1] = 100;
    Obj *r = newobj(K_RASTER); r->parent = c; c->x[0] = r;
    Obj *l = newobj(K_LIST); l->parent = c; c->x[1] = l;
    return H(h);
}
API void AnHostRelease(uintptr_t h) { Obj *o = O(h); if (o) freeobj(o); }
API uintptr_t anHostGetCad(uintptr_t h) { Obj *o = O(h); return o ? H(o->x[0]) : 0; }
API uintptr_t anCadGetRaster(uintptr_t h) { Obj *o = O(h); return o ? H(o->x[0]) : 0; }
static Obj *ent(uintptr_t h, int kind, double *v, int nv)
{
    Obj *c = O(h); if (!c) return NULL;
    Obj *e = newobj(kind); memcpy(e->d, v, nv * sizeof(double)); add(c, e); return e;
}
API void anCadAddLine(uintptr_t h, double x1, double y1, double z1, double x2, double y2, double z2)
{ double v[6] = { x1, y1, z1, x2, y2, z2 }; ent(h, K_ELINE, v, 6); }
API void anCadAddCircle(uintptr_t h, double x, double y, double z, double r) { double v[4] = { x, y, z, r }; ent(h, K_ECIRCLE, v, 4); }
API void anCadAddText(uintptr_t h, const wc *t, double x, double y, double z, double ht)
{ double v[4] = { x, y, z, ht }; Obj *e = ent(h, K_ETEXT, v, 4); if (e) sets(e, 0, t); }
API uintptr_t anCadAddPolyline(uintptr_t h) { return H(ent(h, K_EPOLY, NULL, 0)); }
API int anCadDeleteContents(uintptr_t h) { Obj *o = O(h); if (!o) return 0; clearitems(o); return 1; }
static void drawhost(Obj *e, Obj *host)
{
    Obj *cad = host->x[0]; if (!cad) return;
    clearitems(cad);
    Obj *d = dictof(e);
    for (int i = 0; i < d->nit; i++) {
        anCadAddCircle(H(cad), d->it[i]->d[0], d->it[i]->d[1], d->it[i]->d[2], 0.5);
        anCadAddText(H(cad), d->it[i]->s[0], d->it[i]->d[0] + 0.5, d->it[i]->d[1] + 0.5, d->it[i]->d[2], 1.0);
    }
    Obj *sv = surveyof(e);
    for (int i = 0; i < sv->nit; i++) {
        Obj *pl = sv->it[i]; double *p; if (pl->kind != K_PLG) continue;
        int n = vtxcoords(pl, &p);
        for (int k = 0; k + 1 < n; k++) anCadAddLine(H(cad), p[2 * k], p[2 * k + 1], 0, p[2 * k + 2], p[2 * k + 3], 0);
        if (n > 2) anCadAddLine(H(cad), p[2 * n - 2], p[2 * n - 1], 0, p[0], p[1], 0);
        free(p);
    }
}
/* no device context to paint on here: the entities stay in the model */
API int anCadDraw(uintptr_t h, void *hdc) { (void)hdc; Obj *c = O(h); return c ? c->nit : 0; }
static Obj **g_cadc; static int g_ncadc;
API int anCadItemsCount(uintptr_t h, int type, const wc *layer)
{
    (void)layer; Obj *c = O(h); free(g_cadc); g_cadc = NULL; g_ncadc = 0;
    if (!c) return 0;
    g_cadc = malloc((c->nit + 1) * sizeof(Obj *));
    for (int i = 0; i < c->nit; i++) if (type == 0 || c->it[i]->kind == type) g_cadc[g_ncadc++] = c->it[i];
    return g_ncadc;
}
API uintptr_t anCadItemsGetAt(int i, int *type) { *type = 0; if (i < 0 || i >= g_ncadc) return 0; *type = g_cadc[i]->kind; return H(g_cadc[i]); }
API int anCadLayerItemsCount(uintptr_t h) { Obj *c = O(h); return c ? c->x[1]->nit : 0; }
API uintptr_t anCadLayerItemsGetAt(uintptr_t h, int i) { Obj *c = O(h); return (c && i >= 0 && i < c->x[1]->nit) ? H(c->x[1]->it[i]) : 0; }
API void anLayerGetData(uintptr_t h, wc *name, int *vis) { Obj *o = O(h); put(name, o ? o->s[0] : NULL, SB); *vis = o ? o->visible : 0; }
API int anLayerIsVisible(uintptr_t h) { Obj *o = O(h); return o ? o->visible : 0; }
API int anLayerSetVisible(uintptr_t h, int v) { Obj *o = O(h); if (!o) return 0; o->visible = v ? 1 : 0; return 1; }

/* the view: centre (d0, d1), pixels per unit (d2), window size in pixels (n0, n1) */
static Obj *cadof(Obj *o) { return !o ? NULL : o->kind == K_RASTER ? o->parent : o; }
API int anCadResize(uintptr_t h, int w, int ht) { Obj *c = cadof(O(h)); if (!c) return 0; c->n[0] = w; c->n[1] = ht; return 1; }
API void anCadZoom(uintptr_t h, double f) { Obj *c = cadof(O(h)); if (c && f > 0) c->d[2] *= f; }
API void anCadZoomTo(uintptr_t h, double x, double y) { Obj *c = cadof(O(h)); if (c) { c->d[0] = x; c->d[1] = y; } }
API void anCadZoomExtend(uintptr_t h)
{
    Obj *c = cadof(O(h)); if (!c || !c->nit) return;
    double x0 = 1e300, y0 = 1e300, x1 = -1e300, y1 = -1e300;
    for (int i = 0; i < c->nit; i++) {
        Obj *e = c->it[i]; int np = e->kind == K_ELINE ? 2 : (e->kind == K_EPOLY ? 0 : 1);
        for (int k = 0; k < np; k++) { double x = e->d[3 * k], y = e->d[3 * k + 1]; if (x < x0) x0 = x; if (x > x1) x1 = x; if (y < y0) y0 = y; if (y > y1) y1 = y; }
    }
    if (x0 > x1) return;
    c->d[0] = (x0 + x1) / 2; c->d[1] = (y0 + y1) / 2;
    double w = x1 - x0, hh = y1 - y0, sx = w > 0 ? c->n[0] / w : 1e9, sy = hh > 0 ? c->n[1] / hh : 1e9, s = sx < sy ? sx : sy;
    c->d[2] = s < 1e9 ? s * 0.9 : 1;
}
API int anCadGetXY(uintptr_t h, int px, int py, double *x, double *y)
{
    Obj *c = cadof(O(h)); *x = *y = 0; if (!c || c->d[2] == 0) return 0;
    *x = c->d[0] + (px - c->n[0] / 2.0) / c->d[2]; *y = c->d[1] - (py - c->n[1] / 2.0) / c->d[2]; return 1;
}
API int anRasterPan(uintptr_t h, int x1, int y1, int x2, int y2)
{
    Obj *c = cadof(O(h)); if (!c || c->d[2] == 0) return 0;
    c->d[0] -= (x2 - x1) / c->d[2]; c->d[1] += (y2 - y1) / c->d[2]; return 1;
}
API void anRasterZoom(uintptr_t h, double f) { anCadZoom(h, f); }

/* CAD polylines (no vertices are given to them through the wrapper: area 0, nothing inside) */
API int anPolylineContain(uintptr_t h, double x, double y) { Obj *o = O(h); return (o && o->npt > 2 && inpoly(o->pt, o->npt, x, y)) ? 1 : 0; }
API double anPolylineGetArea(uintptr_t h) { Obj *o = O(h); return (o && o->npt > 2) ? fabs(area2(o->pt, o->npt, NULL, NULL)) : 0; }
API int anPolylineGetBorder(uintptr_t h) { Obj *o = O(h); return o ? o->n[4] : 0; }
API void anPolylineSetBorder(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[4] = v; }
API int anPolylineGetClosed(uintptr_t h) { Obj *o = O(h); return o ? o->n[3] : 0; }
API void anPolylineSetClosed(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[3] = v; }
API int anPolylineGetColor(uintptr_t h) { Obj *o = O(h); return o ? o->n[0] : 0; }
API void anPolylineSetColor(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[0] = v; }
API int anPolylineGetFillColor(uintptr_t h) { Obj *o = O(h); return o ? o->n[1] : 0; }
API void anPolylineSetFillColor(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[1] = v; }
API int anPolylineGetFilled(uintptr_t h) { Obj *o = O(h); return o ? o->n[2] : 0; }
API void anPolylineSetFilled(uintptr_t h, int v) { Obj *o = O(h); if (o) o->n[2] = v; }
