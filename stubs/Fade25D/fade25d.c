/* Stand-in for fade25D.dll, the native 2.5D Delaunay triangulation library behind 007_Fade25DNet's Fade25DNet
   wrapper, written from the wrapper's P/Invoke declarations and its callers in 017_ZenriTra. Built with gcc as
   libfade25D.so, the name Mono loads for "fade25D.dll". Only the entry points that the program calls are here.

   What it computes:
   - Triangulation: incremental Bowyer-Watson Delaunay of the points (duplicates in XY are merged). Constraint
     segments (breaklines, borders, hole outlines) are honoured by splitting them where they cross each other or
     pass through a vertex, then by inserting midpoints, with Z taken along the segment, until every piece is an
     edge of the triangulation (a conforming Delaunay triangulation, not a constrained one). Triangles whose
     centroid lies outside the border or inside a hole are dropped.
   - Tr*: the points and segments set one by one, triangulated by TrTriangulate; the triangles are given back.
   - Fade* items (handles): a mesh loaded from a triangle file ("x y z" lines, three per triangle, as 017 writes
     them) or triangulated from a vertex file ("x y z" lines; FadeTriangulateProcess then keeps the triangulation
     inside the outline those vertices make in their order). On a loaded mesh: breaklines (FadeConstraint*:
     the mesh is triangulated again with the polyline, keeping its Z, inside the mesh's old footprint), holes
     (FadeHoleProcess, FadeCutTrianglesA/B: the outline is inserted at the surface's heights and the triangles
     inside it are cut out and written apart), Laplacian smoothing of the heights (FadeSmooth: nSmooth passes
     over the inner vertices; the algorithm number is not used), iso-contours by marching over the triangles,
     draping a polyline (its vertices and its crossings with the triangle edges, at the surface height), point
     location with the interpolated height (FadeCheckPoint), and OBJ output. OBJ files are Y-up ("v x z -y"), as
     017's OBJ loader reads them with bZup false. Handles are kept for the life of the process (the wrapper has no
     call to free them).
   - Iso-contour file: for each level from dStart to dEnd by dStep (with no range, dEnd not above dStart, the
     multiples of dStep within the mesh's heights) a header "*MNI n z" (index level: a multiple of nInter) or
     "*INT n z", then for each of its n lines "*CRV m" and m lines "x y"; a closed line ends on its first point.
   - CF* (cut and fill): the terrain and project TINs set by points and 0-based indices. The volume is computed on
     the overlay of the two TINs: every project triangle is clipped by every terrain triangle (convex clipping),
     each piece is split where the two planes cross, and the difference (project minus terrain) is integrated
     exactly over the pieces (area times mean difference). Positive is fill, negative cut; CFGetCut/CFGetFill give
     the magnitudes, the pieces (fanned into triangles, at the terrain's heights) are given back as cut and fill
     triangles; the 2D areas are those of the overlay, of the terrain and of the project. CFCalcVolume
     writes a short summary to the file it is given and the details beside it, in "<name>_triangles.dat" (what
     017's report reads): "v|index|x|y|zTerrain|zProject" and "t|i1|i2|i3|area2D".
   - AnSdkSrfInit2Mesh/AnSdkSrfFire2Mesh: two surfaces triangulated from two point files ("x y z" text, the
     format 017 writes its clouds in; the preprocessed binary clouds of the original can't be had), and the
     height difference B - A at a point (-9999 off either surface).
   Numbers are read with '.' or ',' as decimal mark and written with '.'. */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <math.h>

#define API __attribute__((visibility("default")))

enum { SUCCESS = 0, BAD_PARAM = 1, FAIL = 2 };

typedef struct { double x, y, z; } P3;
typedef struct { int a, b, c; } Tri;
typedef struct { int a, b; } Seg;
typedef struct { double x, y; } P2;

typedef struct {
    P3 *v; int nv, cv;
    Tri *t; int nt, ct;
    P3 *outline; int nout;          /* vertex order of a vertex file (FadeCreateFromVertexes) */
    /* grid index over the triangles */
    int gnx, gny; double gx0, gy0, gdx, gdy; int *gstart, *gitems; int gdirty;
} Mesh;

#define PUSH(arr, n, cap, val) do { if ((n) >= (cap)) { (cap) = (cap) ? (cap) * 2 : 64; \
    (arr) = realloc((arr), sizeof(*(arr)) * (size_t)(cap)); } (arr)[(n)++] = (val); } while (0)

/* ---------- numbers and files ---------- */

static double num(const char **ps, int *ok)
{
    const char *s = *ps;
    while (*s == ' ' || *s == '\t' || *s == ';') s++;
    char buf[64]; int n = 0;
    while (*s && *s != ' ' && *s != '\t' && *s != ';' && *s != '\r' && *s != '\n' && n < 63)
        { buf[n++] = (*s == ',') ? '.' : *s; s++; }
    buf[n] = 0;
    *ps = s;
    if (n == 0) { *ok = 0; return 0; }
    /* parse by hand: independent of the process locale */
    const char *p = buf; double sign = 1, v = 0, f = 0.1; int any = 0;
    if (*p == '-') { sign = -1; p++; } else if (*p == '+') p++;
    while (*p >= '0' && *p <= '9') { v = v * 10 + (*p - '0'); p++; any = 1; }
    if (*p == '.') { p++; while (*p >= '0' && *p <= '9') { v += (*p - '0') * f; f /= 10; p++; any = 1; } }
    if (*p == 'e' || *p == 'E') { p++; int es = 1, e = 0; if (*p == '-') { es = -1; p++; } else if (*p == '+') p++;
        while (*p >= '0' && *p <= '9') { e = e * 10 + (*p - '0'); p++; } v *= pow(10.0, es * e); }
    if (!any || *p) { *ok = 0; return 0; }
    *ok = 1;
    return sign * v;
}

/* reads "x y z" lines (extra fields are ignored, lines that don't parse are skipped) */
static int read_points(const char *file, P3 **out)
{
    *out = NULL;
    if (!file) return -1;
    FILE *f = fopen(file, "r");
    if (!f) return -1;
    char line[1024]; P3 *v = NULL; int n = 0, c = 0;
    while (fgets(line, sizeof line, f)) {
        const char *s = line; int ok1, ok2, ok3;
        P3 p; p.x = num(&s, &ok1); p.y = num(&s, &ok2); p.z = num(&s, &ok3);
        if (ok1 && ok2 && ok3) PUSH(v, n, c, p);
    }
    fclose(f);
    *out = v;
    return n;
}

static void fmt(char *b, double d)
{
    /* '.' as decimal mark whatever the locale */
    snprintf(b, 40, "%.6f", d);
    for (char *p = b; *p; p++) if (*p == ',') *p = '.';
}

/* ---------- geometry ---------- */

static double orient(double ax, double ay, double bx, double by, double cx, double cy)
{
    return (bx - ax) * (cy - ay) - (by - ay) * (cx - ax);
}

static double tri_area(const P3 *a, const P3 *b, const P3 *c)
{
    return fabs(orient(a->x, a->y, b->x, b->y, c->x, c->y)) * 0.5;
}

/* even-odd test of a point against a set of segments (a closed outline, or several) */
static int inside_segs(double x, double y, const P3 *s, const P3 *e, int n)
{
    int in = 0;
    for (int i = 0; i < n; i++) {
        double y1 = s[i].y, y2 = e[i].y;
        if ((y1 > y) != (y2 > y)) {
            double xc = s[i].x + (y - y1) * (e[i].x - s[i].x) / (y2 - y1);
            if (x < xc) in = !in;
        }
    }
    return in;
}

static int inside_poly(double x, double y, const P3 *p, int n)
{
    int in = 0;
    for (int i = 0, j = n - 1; i < n; j = i++) {
        if ((p[i].y > y) != (p[j].y > y)) {
            double xc = p[j].x + (y - p[j].y) * (p[i].x - p[j].x) / (p[i].y - p[j].y);
            if (x < xc) in = !in;
        }
    }
    return in;
}

/* ---------- Delaunay (Bowyer-Watson) ---------- */

typedef struct { int a, b, c; double cx, cy, r2; } BT;

static void circum(BT *t, const double *X, const double *Y)
{
    double ax = X[t->a], ay = Y[t->a], bx = X[t->b], by = Y[t->b], cx = X[t->c], cy = Y[t->c];
    double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
    if (fabs(d) < 1e-300) { t->cx = t->cy = 0; t->r2 = INFINITY; return; }
    double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
    t->cx = (a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d;
    t->cy = (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d;
    t->r2 = (ax - t->cx) * (ax - t->cx) + (ay - t->cy) * (ay - t->cy);
}

/* triangulates n points (already free of XY duplicates); gives back CCW triangles by point index */
static int delaunay(const P3 *pts, int n, Tri **out)
{
    *out = NULL;
    if (n < 3) return 0;
    double minx = pts[0].x, maxx = minx, miny = pts[0].y, maxy = miny;
    for (int i = 1; i < n; i++) {
        if (pts[i].x < minx) minx = pts[i].x; if (pts[i].x > maxx) maxx = pts[i].x;
        if (pts[i].y < miny) miny = pts[i].y; if (pts[i].y > maxy) maxy = pts[i].y;
    }
    double cx = (minx + maxx) / 2, cy = (miny + maxy) / 2, ext = fmax(maxx - minx, maxy - miny);
    if (ext <= 0) return 0;
    /* local coordinates scaled to about [-1,1] keep the circle tests precise */
    double *X = malloc(sizeof(double) * (size_t)(n + 3)), *Y = malloc(sizeof(double) * (size_t)(n + 3));
    for (int i = 0; i < n; i++) { X[i] = (pts[i].x - cx) / ext; Y[i] = (pts[i].y - cy) / ext; }
    X[n] = -100; Y[n] = -100; X[n + 1] = 100; Y[n + 1] = -100; X[n + 2] = 0; Y[n + 2] = 100;
    BT *t = NULL; int nt = 0, ct = 0;
    BT s = { n, n + 1, n + 2, 0, 0, 0 }; circum(&s, X, Y); PUSH(t, nt, ct, s);
    int *bad = NULL, nb = 0, cb = 0; Seg *edge = NULL; int ne = 0, ce = 0;
    for (int p = 0; p < n; p++) {
        double px = X[p], py = Y[p];
        nb = 0;
        for (int i = 0; i < nt; i++) {
            double dx = px - t[i].cx, dy = py - t[i].cy;
            if (dx * dx + dy * dy < t[i].r2) PUSH(bad, nb, cb, i);
        }
        /* the cavity must be star-shaped from the point: where rounding says otherwise, a triangle whose edge
           the point does not see is given back, and the triangle beyond an edge the point lies on is taken in */
        for (int guard = 0; guard < 16; guard++) {
            ne = 0;
            int changed = 0;
            for (int k = 0; k < nb && !changed; k++) {
                BT *b = &t[bad[k]];
                int v[3] = { b->a, b->b, b->c };
                for (int e = 0; e < 3 && !changed; e++) {
                    int u = v[e], w = v[(e + 1) % 3], shared = 0;
                    for (int m = 0; m < nb && !shared; m++) {
                        if (m == k) continue;
                        BT *o = &t[bad[m]];
                        int ov[3] = { o->a, o->b, o->c };
                        for (int q = 0; q < 3; q++)
                            if (ov[q] == w && ov[(q + 1) % 3] == u) { shared = 1; break; }
                    }
                    if (shared) continue;
                    double o = orient(X[u], Y[u], X[w], Y[w], px, py);
                    if (o > 1e-15) { Seg sg = { u, w }; PUSH(edge, ne, ce, sg); continue; }
                    double dot = (px - X[u]) * (X[w] - X[u]) + (py - Y[u]) * (Y[w] - Y[u]);
                    double len2 = (X[w] - X[u]) * (X[w] - X[u]) + (Y[w] - Y[u]) * (Y[w] - Y[u]);
                    if (fabs(o) <= 1e-15 && dot > 0 && dot < len2) {
                        for (int j = 0; j < nt; j++) {
                            int jv[3] = { t[j].a, t[j].b, t[j].c }, hit = 0;
                            for (int q = 0; q < 3; q++) if (jv[q] == w && jv[(q + 1) % 3] == u) hit = 1;
                            if (hit) { int in = 0; for (int m = 0; m < nb; m++) if (bad[m] == j) in = 1;
                                if (!in) { PUSH(bad, nb, cb, j); changed = 1; } break; }
                        }
                    } else if (nb > 1) {
                        bad[k] = bad[--nb];
                        changed = 1;
                    }
                }
            }
            if (!changed) break;
        }
        /* highest index first, so that moving the last triangle into a freed place never moves a bad one */
        for (int i = 1; i < nb; i++) { int v = bad[i], j = i - 1; while (j >= 0 && bad[j] > v) { bad[j + 1] = bad[j]; j--; } bad[j + 1] = v; }
        /* remove the cavity (highest index first), then fan it from the new point */
        for (int k = nb - 1; k >= 0; k--) t[bad[k]] = t[--nt];
        for (int e = 0; e < ne; e++) {
            BT nt1 = { edge[e].a, edge[e].b, p, 0, 0, 0 };
            if (orient(X[nt1.a], Y[nt1.a], X[nt1.b], Y[nt1.b], px, py) <= 0) continue;
            circum(&nt1, X, Y);
            PUSH(t, nt, ct, nt1);
        }
    }
    Tri *r = malloc(sizeof(Tri) * (size_t)(nt + 1)); int nr = 0;
    for (int i = 0; i < nt; i++) {
        if (t[i].a >= n || t[i].b >= n || t[i].c >= n) continue;
        if (orient(X[t[i].a], Y[t[i].a], X[t[i].b], Y[t[i].b], X[t[i].c], Y[t[i].c]) <= 1e-14) continue;
        Tri tr = { t[i].a, t[i].b, t[i].c }; r[nr++] = tr;
    }
    free(t); free(bad); free(edge); free(X); free(Y);
    *out = r;
    return nr;
}

/* merges points equal in XY (keeps the first); map[i] gives the kept index of input point i */
static const P3 *g_sort_pts;
static int cmp_xy(const void *a, const void *b)
{
    const P3 *p = &g_sort_pts[*(const int *)a], *q = &g_sort_pts[*(const int *)b];
    if (p->x < q->x) return -1; if (p->x > q->x) return 1;
    if (p->y < q->y) return -1; if (p->y > q->y) return 1;
    return (*(const int *)a) - (*(const int *)b);
}

static int unique_xy(const P3 *pts, int n, P3 **out, int *map)
{
    int *ord = malloc(sizeof(int) * (size_t)(n + 1));
    for (int i = 0; i < n; i++) ord[i] = i;
    g_sort_pts = pts;
    qsort(ord, (size_t)n, sizeof(int), cmp_xy);
    double ext = 0;
    for (int i = 0; i < n; i++) ext = fmax(ext, fmax(fabs(pts[i].x), fabs(pts[i].y)));
    double eps = 1e-9 * fmax(ext, 1.0);
    int *rep = malloc(sizeof(int) * (size_t)(n + 1));
    for (int k = 0; k < n; k++) {
        int i = ord[k]; rep[i] = i;
        /* look back over the points with nearly the same x */
        for (int m = k - 1; m >= 0 && pts[i].x - pts[ord[m]].x <= eps; m--) {
            int j = ord[m];
            if (fabs(pts[i].y - pts[j].y) <= eps) { rep[i] = rep[j] < rep[i] ? rep[j] : rep[i]; }
        }
    }
    P3 *u = malloc(sizeof(P3) * (size_t)(n + 1)); int nu = 0;
    int *newi = malloc(sizeof(int) * (size_t)(n + 1));
    for (int i = 0; i < n; i++) {
        if (rep[i] == i) { newi[i] = nu; u[nu++] = pts[i]; }
    }
    for (int i = 0; i < n; i++) {
        int r = i; while (rep[r] != r) r = rep[r];
        map[i] = newi[r];
    }
    free(ord); free(rep); free(newi);
    *out = u;
    return nu;
}

/* the edges of a triangulation, counted (1: on the border, 2: between two triangles) */
typedef struct { uint64_t *k; int *n; size_t cap; } EH;
static uint64_t ekey(int a, int b) { if (a > b) { int s = a; a = b; b = s; } return ((uint64_t)(uint32_t)a << 32) | (uint32_t)b; }
static size_t eh_slot(const EH *h, uint64_t key)
{
    size_t i = (size_t)((key * 0x9E3779B97F4A7C15ull) >> 17) & (h->cap - 1);
    while (h->k[i] != UINT64_MAX && h->k[i] != key) i = (i + 1) & (h->cap - 1);
    return i;
}
static void eh_build(EH *h, const Tri *t, int nt)
{
    h->cap = 64; while (h->cap < (size_t)nt * 8) h->cap <<= 1;
    h->k = malloc(sizeof(uint64_t) * h->cap); h->n = calloc(h->cap, sizeof(int));
    for (size_t i = 0; i < h->cap; i++) h->k[i] = UINT64_MAX;
    for (int i = 0; i < nt; i++) {
        int v[3] = { t[i].a, t[i].b, t[i].c };
        for (int e = 0; e < 3; e++) { uint64_t key = ekey(v[e], v[(e + 1) % 3]); size_t s = eh_slot(h, key); h->k[s] = key; h->n[s]++; }
    }
}
static int eh_count(const EH *h, int a, int b) { size_t s = eh_slot(h, ekey(a, b)); return h->k[s] == UINT64_MAX ? 0 : h->n[s]; }
static void eh_free(EH *h) { free(h->k); free(h->n); h->k = NULL; h->n = NULL; }

/* constraint segments that cross are split at their crossing, so that both can become edges */
static void split_crossings(P3 **pts, int *n, int *cp, Seg **segs, int *ns, int *cs)
{
    if (*ns > 5000) return;
    for (int i = 0; i < *ns; i++)
        for (int j = i + 1; j < *ns; j++) {
            P3 a = (*pts)[(*segs)[i].a], b = (*pts)[(*segs)[i].b], c = (*pts)[(*segs)[j].a], d = (*pts)[(*segs)[j].b];
            double den = (b.x - a.x) * (d.y - c.y) - (b.y - a.y) * (d.x - c.x);
            if (fabs(den) < 1e-300) continue;
            double t = ((c.x - a.x) * (d.y - c.y) - (c.y - a.y) * (d.x - c.x)) / den;
            double u = ((c.x - a.x) * (b.y - a.y) - (c.y - a.y) * (b.x - a.x)) / den;
            if (t <= 1e-9 || t >= 1 - 1e-9 || u <= 1e-9 || u >= 1 - 1e-9) continue;
            P3 m = { a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), a.z + t * (b.z - a.z) };
            PUSH(*pts, *n, *cp, m);
            int mi = *n - 1, ib = (*segs)[i].b, jb = (*segs)[j].b;
            (*segs)[i].b = mi; (*segs)[j].b = mi;
            Seg s1 = { mi, ib }, s2 = { mi, jb };
            PUSH(*segs, *ns, *cs, s1); PUSH(*segs, *ns, *cs, s2);
            if (*ns > 5000) return;
        }
}

/* conforming Delaunay: pts/segs are grown with the midpoints needed; mesh gets vertices and triangles */
static void conform(P3 **pts, int *n, int *cp, Seg **segs, int *ns, int *cs, Mesh *m)
{
    Tri *t = NULL; int nt = 0;
    int *map = NULL;
    P3 *u = NULL; int nu = 0;
    split_crossings(pts, n, cp, segs, ns, cs);
    int nseg0 = *ns;
    for (int round = 0; round < 24; round++) {
        free(t); free(u); free(map);
        map = malloc(sizeof(int) * (size_t)(*n + 1));
        nu = unique_xy(*pts, *n, &u, map);
        nt = delaunay(u, nu, &t);
        int added = 0, nseg = *ns;
        int *first = malloc(sizeof(int) * (size_t)(nu + 1));
        for (int i = *n - 1; i >= 0; i--) first[map[i]] = i;
        EH eh; eh_build(&eh, t, nt);
        double ext = 0;
        for (int i = 0; i < nu; i++) ext = fmax(ext, fmax(fabs(u[i].x - u[0].x), fabs(u[i].y - u[0].y)));
        for (int k = 0; k < nseg; k++) {
            Seg s = (*segs)[k];
            int a = map[s.a], b = map[s.b];
            if (a == b || eh_count(&eh, a, b)) continue;
            if (*ns > nseg0 * 16 + 4096) break;   /* a piece that can't become an edge is given up */
            P3 pa = (*pts)[s.a], pb = (*pts)[s.b];
            double len = hypot(pb.x - pa.x, pb.y - pa.y);
            if (len < 1e-7 * fmax(ext, 1e-9)) continue;
            /* a vertex lying on the segment splits it there; else its midpoint is added */
            int mi = -1; double best = 2;
            for (int k2 = 0; k2 < nu; k2++) {
                double t = ((u[k2].x - pa.x) * (pb.x - pa.x) + (u[k2].y - pa.y) * (pb.y - pa.y)) / (len * len);
                if (t <= 1e-9 || t >= 1 - 1e-9) continue;
                if (fabs(orient(pa.x, pa.y, pb.x, pb.y, u[k2].x, u[k2].y)) / len > 1e-9 * fmax(ext, 1e-9)) continue;
                if (fabs(t - 0.5) < best) { best = fabs(t - 0.5); mi = first[k2]; }
            }
            if (mi < 0) {
                P3 mid = { (pa.x + pb.x) / 2, (pa.y + pb.y) / 2, (pa.z + pb.z) / 2 };
                PUSH(*pts, *n, *cp, mid);
                mi = *n - 1;
            }
            (*segs)[k].b = mi;
            Seg s2 = { mi, s.b }; PUSH(*segs, *ns, *cs, s2);
            added++;
        }
        eh_free(&eh); free(first);
        if (!added) break;
    }
    m->v = u; m->nv = nu; m->cv = nu;
    m->t = t; m->nt = nt; m->ct = nt;
    m->gdirty = 1;
    free(map);
}

/* ---------- meshes ---------- */

static Mesh *mesh_new(void) { Mesh *m = calloc(1, sizeof(Mesh)); m->gdirty = 1; return m; }

static void mesh_free(Mesh *m)
{
    if (!m) return;
    free(m->v); free(m->t); free(m->outline); free(m->gstart); free(m->gitems); free(m);
}

static void grid_build(Mesh *m)
{
    free(m->gstart); free(m->gitems); m->gstart = m->gitems = NULL; m->gdirty = 0;
    if (m->nt == 0) { m->gnx = m->gny = 0; return; }
    double minx = INFINITY, miny = INFINITY, maxx = -INFINITY, maxy = -INFINITY;
    for (int i = 0; i < m->nv; i++) {
        minx = fmin(minx, m->v[i].x); maxx = fmax(maxx, m->v[i].x);
        miny = fmin(miny, m->v[i].y); maxy = fmax(maxy, m->v[i].y);
    }
    int side = (int)ceil(sqrt((double)m->nt)); if (side < 1) side = 1; if (side > 1024) side = 1024;
    m->gnx = m->gny = side;
    m->gx0 = minx; m->gy0 = miny;
    m->gdx = fmax((maxx - minx) / side, 1e-12); m->gdy = fmax((maxy - miny) / side, 1e-12);
    int ncell = side * side;
    int *cnt = calloc((size_t)ncell + 1, sizeof(int));
    for (int pass = 0; pass < 2; pass++) {
        for (int i = 0; i < m->nt; i++) {
            P3 *a = &m->v[m->t[i].a], *b = &m->v[m->t[i].b], *c = &m->v[m->t[i].c];
            int x0 = (int)((fmin(a->x, fmin(b->x, c->x)) - minx) / m->gdx), x1 = (int)((fmax(a->x, fmax(b->x, c->x)) - minx) / m->gdx);
            int y0 = (int)((fmin(a->y, fmin(b->y, c->y)) - miny) / m->gdy), y1 = (int)((fmax(a->y, fmax(b->y, c->y)) - miny) / m->gdy);
            if (x1 >= side) x1 = side - 1; if (y1 >= side) y1 = side - 1; if (x0 < 0) x0 = 0; if (y0 < 0) y0 = 0;
            for (int gy = y0; gy <= y1; gy++)
                for (int gx = x0; gx <= x1; gx++) {
                    int cell = gy * side + gx;
                    if (pass == 0) cnt[cell + 1]++;
                    else m->gitems[cnt[cell]++] = i;
                }
        }
        if (pass == 0) {
            for (int k = 0; k < ncell; k++) cnt[k + 1] += cnt[k];
            m->gstart = malloc(sizeof(int) * (size_t)(ncell + 1));
            memcpy(m->gstart, cnt, sizeof(int) * (size_t)(ncell + 1));
            m->gitems = malloc(sizeof(int) * (size_t)(cnt[ncell] + 1));
        }
    }
    free(cnt);
}

/* the triangle holding (x,y) and the height there; -1 when off the mesh */
static int mesh_locate(Mesh *m, double x, double y, double *z)
{
    if (m->gdirty) grid_build(m);
    if (m->nt == 0) return -1;
    int gx = (int)floor((x - m->gx0) / m->gdx), gy = (int)floor((y - m->gy0) / m->gdy);
    if (gx == m->gnx) gx--; if (gy == m->gny) gy--;
    if (gx < 0 || gy < 0 || gx >= m->gnx || gy >= m->gny) return -1;
    int cell = gy * m->gnx + gx;
    for (int k = m->gstart[cell]; k < m->gstart[cell + 1]; k++) {
        int i = m->gitems[k];
        P3 *a = &m->v[m->t[i].a], *b = &m->v[m->t[i].b], *c = &m->v[m->t[i].c];
        double d = orient(a->x, a->y, b->x, b->y, c->x, c->y);
        if (fabs(d) < 1e-300) continue;
        double l1 = orient(x, y, b->x, b->y, c->x, c->y) / d, l2 = orient(a->x, a->y, x, y, c->x, c->y) / d, l3 = 1 - l1 - l2;
        double tol = -1e-9;
        if (l1 >= tol && l2 >= tol && l3 >= tol) {
            if (z) *z = l1 * a->z + l2 * b->z + l3 * c->z;
            return i;
        }
    }
    return -1;
}

/* mesh from a triangle soup: vertices merged when equal, degenerate triangles left out */
static Mesh *mesh_from_soup(const P3 *p, int n)
{
    Mesh *m = mesh_new();
    if (n < 3) return m;
    int *map = malloc(sizeof(int) * (size_t)n);
    P3 *u; int nu = unique_xy(p, n, &u, map);
    m->v = u; m->nv = m->cv = nu;
    for (int i = 0; i + 2 < n; i += 3) {
        Tri t = { map[i], map[i + 1], map[i + 2] };
        if (t.a == t.b || t.b == t.c || t.a == t.c) continue;
        double o = orient(u[t.a].x, u[t.a].y, u[t.b].x, u[t.b].y, u[t.c].x, u[t.c].y);
        if (fabs(o) < 1e-18) continue;
        if (o < 0) { int s = t.b; t.b = t.c; t.c = s; }
        PUSH(m->t, m->nt, m->ct, t);
    }
    free(map);
    return m;
}

static Mesh *mesh_from_points(const P3 *p, int n)
{
    Mesh *m = mesh_new();
    int *map = malloc(sizeof(int) * (size_t)(n + 1));
    P3 *u; int nu = unique_xy(p, n, &u, map);
    Tri *t; int nt = delaunay(u, nu, &t);
    m->v = u; m->nv = m->cv = nu; m->t = t; m->nt = m->ct = nt;
    free(map);
    return m;
}

/* triangulates the mesh again with a polyline in it (closed or not). With bSurfaceZ the new vertices take the
   surface's heights, else the polyline's. The triangles outside the old footprint are left out. */
static void mesh_insert_polyline(Mesh *m, const P3 *pl, int npl, int bClosed, int bSurfaceZ)
{
    if (npl < 2 || m->nt == 0) return;
    Mesh *old = mesh_new();
    old->v = m->v; old->nv = m->nv; old->t = m->t; old->nt = m->nt;
    int n = 0, cp = 0, ns = 0, cs = 0; P3 *pts = NULL; Seg *segs = NULL;
    for (int i = 0; i < old->nv; i++) PUSH(pts, n, cp, old->v[i]);
    int first = n;
    for (int i = 0; i < npl; i++) {
        P3 q = pl[i];
        if (bSurfaceZ) { double z; if (mesh_locate(old, q.x, q.y, &z) >= 0) q.z = z; }
        PUSH(pts, n, cp, q);
        if (i > 0) { Seg s = { first + i - 1, first + i }; PUSH(segs, ns, cs, s); }
    }
    if (bClosed && npl > 2) { Seg s = { first + npl - 1, first }; PUSH(segs, ns, cs, s); }
    /* the border edges of the mesh stay too, so the old footprint (its outline) is kept */
    EH eh; eh_build(&eh, old->t, old->nt);
    for (int i = 0; i < old->nt; i++) {
        int v[3] = { old->t[i].a, old->t[i].b, old->t[i].c };
        for (int e = 0; e < 3; e++)
            if (eh_count(&eh, v[e], v[(e + 1) % 3]) == 1) { Seg s = { v[e], v[(e + 1) % 3] }; PUSH(segs, ns, cs, s); }
    }
    eh_free(&eh);
    Mesh nm; memset(&nm, 0, sizeof nm);
    conform(&pts, &n, &cp, &segs, &ns, &cs, &nm);
    /* a point added on a polyline piece on the surface takes the surface height when asked */
    if (bSurfaceZ)
        for (int i = 0; i < nm.nv; i++) { double z; if (mesh_locate(old, nm.v[i].x, nm.v[i].y, &z) >= 0) nm.v[i].z = z; }
    int k = 0;
    for (int i = 0; i < nm.nt; i++) {
        P3 *a = &nm.v[nm.t[i].a], *b = &nm.v[nm.t[i].b], *c = &nm.v[nm.t[i].c];
        if (mesh_locate(old, (a->x + b->x + c->x) / 3, (a->y + b->y + c->y) / 3, NULL) < 0) continue;
        nm.t[k++] = nm.t[i];
    }
    nm.nt = k;
    free(old->gstart); free(old->gitems); free(old);
    free(m->v); free(m->t); free(m->gstart); free(m->gitems); m->gstart = m->gitems = NULL;
    m->v = nm.v; m->nv = m->cv = nm.nv; m->t = nm.t; m->nt = m->ct = nm.nt; m->gdirty = 1;
    free(pts); free(segs);
}

/* splits off the triangles whose centroid is inside the polygon: they go to the mesh given back */
static Mesh *mesh_cut(Mesh *m, const P3 *pl, int npl)
{
    Mesh *in = mesh_new();
    in->v = malloc(sizeof(P3) * (size_t)(m->nv + 1)); memcpy(in->v, m->v, sizeof(P3) * (size_t)m->nv);
    in->nv = in->cv = m->nv;
    int k = 0;
    for (int i = 0; i < m->nt; i++) {
        P3 *a = &m->v[m->t[i].a], *b = &m->v[m->t[i].b], *c = &m->v[m->t[i].c];
        if (inside_poly((a->x + b->x + c->x) / 3, (a->y + b->y + c->y) / 3, pl, npl)) PUSH(in->t, in->nt, in->ct, m->t[i]);
        else m->t[k++] = m->t[i];
    }
    m->nt = k; m->gdirty = 1;
    return in;
}

static int save_obj(const Mesh *m, const char *file)
{
    if (!m || !file || !*file) return 0;
    FILE *f = fopen(file, "w");
    if (!f) return 0;
    fprintf(f, "# fade25D stand-in: %d triangles (Y up)\n", m->nt);
    /* only the vertices the triangles use, numbered from 1 */
    int *num_ = calloc((size_t)m->nv + 1, sizeof(int)); int nn = 0;
    char bx[40], by[40], bz[40];
    for (int i = 0; i < m->nt; i++) {
        int v[3] = { m->t[i].a, m->t[i].b, m->t[i].c };
        for (int e = 0; e < 3; e++) if (!num_[v[e]]) {
            num_[v[e]] = ++nn;
            const P3 *p = &m->v[v[e]];
            fmt(bx, p->x); fmt(by, p->z); fmt(bz, -p->y);
            fprintf(f, "v %s %s %s\n", bx, by, bz);
        }
    }
    for (int i = 0; i < m->nt; i++) fprintf(f, "f %d %d %d\n", num_[m->t[i].a], num_[m->t[i].b], num_[m->t[i].c]);
    fclose(f);
    free(num_);
    return 1;
}

/* the polygon of the vertices added (the last one dropped when it repeats the first) */
static P3 *g_poly; static int g_npoly, g_cpoly;
static int poly_closed_count(void)
{
    int n = g_npoly;
    if (n > 1 && fabs(g_poly[0].x - g_poly[n - 1].x) < 1e-12 && fabs(g_poly[0].y - g_poly[n - 1].y) < 1e-12) n--;
    return n;
}

/* ---------- Tr: triangulation of points and segments ---------- */

static P3 *tr_pts; static int tr_np, tr_cp;
static P3 *tr_vs, *tr_ve; static int tr_nv, tr_cv, tr_cve;            /* breaklines */
static P3 *tr_bs, *tr_be; static int tr_nb, tr_cb, tr_cbe;            /* border */
static P3 *tr_hs, *tr_he; static int tr_nh, tr_ch, tr_che;            /* holes, all segments */
static int *tr_hstart; static int tr_nhole, tr_chole;                 /* first segment of each hole */
static int tr_hcur;                                                   /* first segment of the open hole */
static Mesh *tr_mesh;

API int TrCreate(void)
{
    tr_np = tr_nv = tr_nb = tr_nh = tr_nhole = tr_hcur = 0;
    tr_cve = tr_cbe = tr_che = 0;
    mesh_free(tr_mesh); tr_mesh = NULL;
    return SUCCESS;
}

API void TrSetPoint(double x, double y, double z) { P3 p = { x, y, z }; PUSH(tr_pts, tr_np, tr_cp, p); }

#define SEG2(S, E, N, C, CE) do { P3 a = { xs, ys, zs }, b = { xe, ye, ze }; int n2 = (N), ce2 = (CE); \
    PUSH(S, N, C, a); PUSH(E, n2, ce2, b); (CE) = ce2; } while (0)

API void TrSetVincleSeg(double xs, double ys, double zs, double xe, double ye, double ze) { SEG2(tr_vs, tr_ve, tr_nv, tr_cv, tr_cve); }
API void TrSetBorderSeg(double xs, double ys, double zs, double xe, double ye, double ze) { SEG2(tr_bs, tr_be, tr_nb, tr_cb, tr_cbe); }
API void TrSetHoleSeg(double xs, double ys, double zs, double xe, double ye, double ze) { SEG2(tr_hs, tr_he, tr_nh, tr_ch, tr_che); }

/* closes the hole made of the segments set since the last one */
API void TrAddHoleSeg(void)
{
    if (tr_nh > tr_hcur) { PUSH(tr_hstart, tr_nhole, tr_chole, tr_hcur); tr_hcur = tr_nh; }
}

API int TrSetGenerateMesh(int b) { (void)b; return 0; }

API int TrTriangulate(void)
{
    if (tr_nh > tr_hcur) TrAddHoleSeg();
    int n = 0, cp = 0, ns = 0, cs = 0; P3 *pts = NULL; Seg *segs = NULL;
    for (int i = 0; i < tr_np; i++) PUSH(pts, n, cp, tr_pts[i]);
    P3 *S[3] = { tr_vs, tr_bs, tr_hs }, *E[3] = { tr_ve, tr_be, tr_he }; int N[3] = { tr_nv, tr_nb, tr_nh };
    for (int k = 0; k < 3; k++)
        for (int i = 0; i < N[k]; i++) {
            PUSH(pts, n, cp, S[k][i]); PUSH(pts, n, cp, E[k][i]);
            Seg s = { n - 2, n - 1 }; PUSH(segs, ns, cs, s);
        }
    mesh_free(tr_mesh);
    tr_mesh = mesh_new();
    if (n < 3) { free(pts); free(segs); return FAIL; }
    conform(&pts, &n, &cp, &segs, &ns, &cs, tr_mesh);
    int k = 0;
    for (int i = 0; i < tr_mesh->nt; i++) {
        P3 *a = &tr_mesh->v[tr_mesh->t[i].a], *b = &tr_mesh->v[tr_mesh->t[i].b], *c = &tr_mesh->v[tr_mesh->t[i].c];
        double gx = (a->x + b->x + c->x) / 3, gy = (a->y + b->y + c->y) / 3;
        if (tr_nb > 0 && !inside_segs(gx, gy, tr_bs, tr_be, tr_nb)) continue;
        int hole = 0;
        for (int h = 0; h < tr_nhole && !hole; h++) {
            int s0 = tr_hstart[h], s1 = (h + 1 < tr_nhole) ? tr_hstart[h + 1] : tr_nh;
            hole = inside_segs(gx, gy, tr_hs + s0, tr_he + s0, s1 - s0);
        }
        if (hole) continue;
        tr_mesh->t[k++] = tr_mesh->t[i];
    }
    tr_mesh->nt = k;
    free(pts); free(segs);
    return k > 0 ? SUCCESS : FAIL;
}

API int TrGetTrianglesCount(void) { return tr_mesh ? tr_mesh->nt : 0; }

API int TrGetVtxTriangleAt(int nTrng, int nVtx, double *x, double *y, double *z)
{
    if (!tr_mesh || nTrng < 0 || nTrng >= tr_mesh->nt || nVtx < 0 || nVtx > 2) return -1;
    int v = nVtx == 0 ? tr_mesh->t[nTrng].a : nVtx == 1 ? tr_mesh->t[nTrng].b : tr_mesh->t[nTrng].c;
    *x = tr_mesh->v[v].x; *y = tr_mesh->v[v].y; *z = tr_mesh->v[v].z;
    return 0;
}

/* ---------- Fade items ---------- */

#define ITEM(h) ((Mesh *)(uintptr_t)(h))

API uintptr_t FadeCreateFromTriangle(const char *file)
{
    P3 *p; int n = read_points(file, &p);
    if (n < 3) { free(p); return 0; }
    Mesh *m = mesh_from_soup(p, n);
    free(p);
    if (m->nt == 0) { mesh_free(m); return 0; }
    return (uintptr_t)m;
}

API uintptr_t FadeCreateFromVertexes(const char *file)
{
    P3 *p; int n = read_points(file, &p);
    if (n < 3) { free(p); return 0; }
    Mesh *m = mesh_from_points(p, n);
    if (m->nt == 0) { free(p); mesh_free(m); return 0; }
    m->outline = p; m->nout = n;
    return (uintptr_t)m;
}

/* the vertex file's points in their order are an outline: the triangulation is kept inside it */
API void FadeTriangulateProcess(uintptr_t h, const char *file)
{
    Mesh *m = ITEM(h);
    if (!m) return;
    int n = m->nout;
    if (n > 1 && m->outline[0].x == m->outline[n - 1].x && m->outline[0].y == m->outline[n - 1].y) n--;
    if (n >= 3) {
        mesh_insert_polyline(m, m->outline, n, 1, 0);
        Mesh *in = mesh_cut(m, m->outline, n);
        /* what is inside stays */
        free(m->t); m->t = in->t; m->nt = in->nt; m->ct = in->ct; in->t = NULL;
        mesh_free(in);
        m->gdirty = 1;
    }
    if (file) save_obj(m, file);
}

static P3 *g_con; static int g_ncon, g_ccon;
API void FadeConstraintBegin(void) { g_ncon = 0; }
API void FadeConstraintAddVtx(double x, double y, double z) { P3 p = { x, y, z }; PUSH(g_con, g_ncon, g_ccon, p); }
API void FadeConstraintProcess(uintptr_t h, const char *file)
{
    Mesh *m = ITEM(h);
    if (!m) return;
    mesh_insert_polyline(m, g_con, g_ncon, 0, 0);
    if (file) save_obj(m, file);
}

API void FadeSaveObj(uintptr_t h, const char *file) { save_obj(ITEM(h), file); }
API void FadeSaveObj2(uintptr_t h, const char *file) { save_obj(ITEM(h), file); }

API void FadeSmooth(uintptr_t h, int nSmooth, int algo)
{
    Mesh *m = ITEM(h);
    (void)algo;
    if (!m || m->nt == 0) return;
    /* border vertices (on an edge of one triangle only) keep their height */
    int nv = m->nv;
    char *border = calloc((size_t)nv, 1);
    EH eh; eh_build(&eh, m->t, m->nt);
    for (int i = 0; i < m->nt; i++) {
        int v[3] = { m->t[i].a, m->t[i].b, m->t[i].c };
        for (int e = 0; e < 3; e++)
            if (eh_count(&eh, v[e], v[(e + 1) % 3]) == 1) border[v[e]] = border[v[(e + 1) % 3]] = 1;
    }
    eh_free(&eh);
    double *sum = malloc(sizeof(double) * (size_t)nv); int *cnt = malloc(sizeof(int) * (size_t)nv);
    for (int it = 0; it < nSmooth; it++) {
        memset(sum, 0, sizeof(double) * (size_t)nv); memset(cnt, 0, sizeof(int) * (size_t)nv);
        for (int i = 0; i < m->nt; i++) {
            int v[3] = { m->t[i].a, m->t[i].b, m->t[i].c };
            for (int e = 0; e < 3; e++) {
                int a = v[e], b = v[(e + 1) % 3];
                sum[a] += m->v[b].z; cnt[a]++; sum[b] += m->v[a].z; cnt[b]++;
            }
        }
        for (int i = 0; i < nv; i++) if (!border[i] && cnt[i]) m->v[i].z = sum[i] / cnt[i];
    }
    free(sum); free(cnt); free(border);
}

/* iso-contours: for each level, the crossings of the triangles chained into lines */
typedef struct { int e0a, e0b, e1a, e1b; double x0, y0, x1, y1; } CSeg;

static int same_edge(int a, int b, int c, int d) { return (a == c && b == d) || (a == d && b == c); }

API void FadeIsoContour(uintptr_t h, const char *file, double dStart, double dEnd, double dStep, int nInter)
{
    Mesh *m = ITEM(h);
    if (!m || !file) return;
    FILE *f = fopen(file, "w");
    if (!f) return;
    if (dStep <= 0) { fclose(f); return; }
    char bx[40], by[40], bz[40];
    CSeg *cs = NULL; int ncs = 0, ccs = 0;
    /* no range given (end not above start): the levels are the multiples of the step within the mesh's heights */
    if (dEnd <= dStart) {
        double zmin = INFINITY, zmax = -INFINITY;
        for (int i = 0; i < m->nt; i++) {
            int v[3] = { m->t[i].a, m->t[i].b, m->t[i].c };
            for (int e = 0; e < 3; e++) { zmin = fmin(zmin, m->v[v[e]].z); zmax = fmax(zmax, m->v[v[e]].z); }
        }
        if (m->nt == 0) { fclose(f); return; }
        dStart = ceil(zmin / dStep - 1e-9) * dStep; dEnd = zmax;
    }
    int nlev = (int)floor((dEnd - dStart) / dStep + 1e-9);
    for (int L = 0; L <= nlev; L++) {
        double z = dStart + L * dStep;
        ncs = 0;
        for (int i = 0; i < m->nt; i++) {
            int v[3] = { m->t[i].a, m->t[i].b, m->t[i].c };
            int ea[2], eb[2]; double px[2], py[2]; int k = 0;
            for (int e = 0; e < 3 && k < 2; e++) {
                int a = v[e], b = v[(e + 1) % 3];
                double za = m->v[a].z, zb = m->v[b].z;
                /* a vertex exactly on the level counts as just below it */
                int sa = za > z, sb = zb > z;
                if (sa == sb) continue;
                double t = (z - za) / (zb - za);
                ea[k] = a; eb[k] = b;
                /* a crossing on a vertex (which lies on the level) is known by that vertex */
                if (zb == z) { ea[k] = eb[k] = b; t = 1; } else if (za == z) { ea[k] = eb[k] = a; t = 0; }
                px[k] = m->v[a].x + t * (m->v[b].x - m->v[a].x);
                py[k] = m->v[a].y + t * (m->v[b].y - m->v[a].y);
                k++;
            }
            if (k == 2 && (fabs(px[0] - px[1]) > 1e-12 || fabs(py[0] - py[1]) > 1e-12)) { CSeg s = { ea[0], eb[0], ea[1], eb[1], px[0], py[0], px[1], py[1] }; PUSH(cs, ncs, ccs, s); }
        }
        if (ncs == 0) continue;
        /* chain: two pieces join where they cross the same mesh edge; a closed line ends on its first point */
        char *used = calloc((size_t)ncs, 1);
        P2 *pt = NULL; int npt = 0, cpt = 0; int *lstart = NULL, nls = 0, cls = 0;
        P2 *back = NULL; int nback = 0, cback = 0;
        for (int s0 = 0; s0 < ncs; s0++) {
            if (used[s0]) continue;
            used[s0] = 1;
            /* backwards from the start edge, then forwards from the end edge */
            nback = 0;
            int ea = cs[s0].e0a, eb = cs[s0].e0b;
            for (;;) {
                int nxt = -1; P2 o;
                for (int j = 0; j < ncs && nxt < 0; j++) {
                    if (used[j]) continue;
                    if (same_edge(ea, eb, cs[j].e0a, cs[j].e0b)) { nxt = j; o.x = cs[j].x1; o.y = cs[j].y1; ea = cs[j].e1a; eb = cs[j].e1b; }
                    else if (same_edge(ea, eb, cs[j].e1a, cs[j].e1b)) { nxt = j; o.x = cs[j].x0; o.y = cs[j].y0; ea = cs[j].e0a; eb = cs[j].e0b; }
                }
                if (nxt < 0) break;
                used[nxt] = 1; PUSH(back, nback, cback, o);
            }
            PUSH(lstart, nls, cls, npt);
            for (int k = nback - 1; k >= 0; k--) PUSH(pt, npt, cpt, back[k]);
            P2 p0 = { cs[s0].x0, cs[s0].y0 }, p1 = { cs[s0].x1, cs[s0].y1 };
            PUSH(pt, npt, cpt, p0); PUSH(pt, npt, cpt, p1);
            ea = cs[s0].e1a; eb = cs[s0].e1b;
            for (;;) {
                int nxt = -1; P2 o;
                for (int j = 0; j < ncs && nxt < 0; j++) {
                    if (used[j]) continue;
                    if (same_edge(ea, eb, cs[j].e0a, cs[j].e0b)) { nxt = j; o.x = cs[j].x1; o.y = cs[j].y1; ea = cs[j].e1a; eb = cs[j].e1b; }
                    else if (same_edge(ea, eb, cs[j].e1a, cs[j].e1b)) { nxt = j; o.x = cs[j].x0; o.y = cs[j].y0; ea = cs[j].e0a; eb = cs[j].e0b; }
                }
                if (nxt < 0) break;
                used[nxt] = 1; PUSH(pt, npt, cpt, o);
            }
        }
        PUSH(lstart, nls, cls, npt);
        int nlines = nls - 1;
        int bIndex = nInter > 0 && fabs(z / nInter - floor(z / nInter + 0.5)) < 1e-9;
        fmt(bz, z);
        fprintf(f, "%s %d %s\n", bIndex ? "*MNI" : "*INT", nlines, bz);
        for (int L2 = 0; L2 < nlines; L2++) {
            fprintf(f, "*CRV %d\n", lstart[L2 + 1] - lstart[L2]);
            for (int q = lstart[L2]; q < lstart[L2 + 1]; q++) {
                fmt(bx, pt[q].x); fmt(by, pt[q].y);
                fprintf(f, "%s %s\n", bx, by);
            }
        }
        free(used); free(pt); free(lstart); free(back);
    }
    free(cs);
    fclose(f);
}

API void FadeHoleBegin(void) { g_npoly = 0; }
API void FadeDrapeBegin(void) { g_npoly = 0; }
API void FadeAddVtx(double x, double y, double z) { P3 p = { x, y, z }; PUSH(g_poly, g_npoly, g_cpoly, p); }

/* the hole's outline goes into the mesh at the surface's heights; the triangles inside it are cut out and
   written to the file (when one is given); nVal is not used */
API void FadeHoleProcess(uintptr_t h, const char *file, int nVal)
{
    Mesh *m = ITEM(h);
    (void)nVal;
    int n = poly_closed_count();
    if (!m || n < 3) return;
    mesh_insert_polyline(m, g_poly, n, 1, 1);
    Mesh *in = mesh_cut(m, g_poly, n);
    if (file) save_obj(in, file);
    mesh_free(in);
}

API uintptr_t FadeCutTrianglesA(const char *file) { return FadeCreateFromTriangle(file); }
API void FadeCutTrianglesB(uintptr_t h, const char *file) { FadeHoleProcess(h, file, 0); }

typedef struct { double t, x, y, z; } DP;
static int cmp_dp(const void *a, const void *b)
{
    double d = ((const DP *)a)->t - ((const DP *)b)->t;
    return d < 0 ? -1 : d > 0;
}

/* the polyline draped on the surface: its vertices and its crossings with the triangle edges, at the surface's
   height, in order; what lies off the surface is left out */
API void FadeDrapeProcess(uintptr_t h, const char *file)
{
    Mesh *m = ITEM(h);
    if (!m || !file) return;
    FILE *f = fopen(file, "w");
    if (!f) return;
    char bx[40], by[40], bz[40];
    /* the mesh's edges, once each */
    Seg *ed = NULL; int ne = 0, ce = 0;
    EH eh; eh_build(&eh, m->t, m->nt);
    for (int i = 0; i < m->nt; i++) {
        int v[3] = { m->t[i].a, m->t[i].b, m->t[i].c };
        for (int e = 0; e < 3; e++) {
            int a = v[e], b = v[(e + 1) % 3];
            if (eh_count(&eh, a, b) == 1 || a < b) { Seg s = { a, b }; PUSH(ed, ne, ce, s); }
        }
    }
    eh_free(&eh);
    DP *dp = NULL; int nd = 0, cd = 0;
    for (int k = 0; k < g_npoly; k++) {
        P3 a = g_poly[k];
        double z;
        if (mesh_locate(m, a.x, a.y, &z) >= 0) {
            fmt(bx, a.x); fmt(by, a.y); fmt(bz, z);
            fprintf(f, "%s %s %s\n", bx, by, bz);
        }
        if (k + 1 >= g_npoly) break;
        P3 b = g_poly[k + 1];
        nd = 0;
        for (int i = 0; i < ne; i++) {
            P3 *p = &m->v[ed[i].a], *q = &m->v[ed[i].b];
            double d = (b.x - a.x) * (q->y - p->y) - (b.y - a.y) * (q->x - p->x);
            if (fabs(d) < 1e-300) continue;
            double t = ((p->x - a.x) * (q->y - p->y) - (p->y - a.y) * (q->x - p->x)) / d;
            double u = ((p->x - a.x) * (b.y - a.y) - (p->y - a.y) * (b.x - a.x)) / d;
            if (t <= 1e-9 || t >= 1 - 1e-9 || u < 0 || u > 1) continue;
            DP x = { t, a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), p->z + u * (q->z - p->z) };
            PUSH(dp, nd, cd, x);
        }
        qsort(dp, (size_t)nd, sizeof(DP), cmp_dp);
        for (int i = 0; i < nd; i++) {
            if (i > 0 && dp[i].t - dp[i - 1].t < 1e-9) continue;
            fmt(bx, dp[i].x); fmt(by, dp[i].y); fmt(bz, dp[i].z);
            fprintf(f, "%s %s %s\n", bx, by, bz);
        }
    }
    free(dp); free(ed);
    fclose(f);
}

/* 0 when the point is on the surface (z is then its height), 1 when off it */
API int FadeCheckPoint(uintptr_t h, double *x, double *y, double *z)
{
    Mesh *m = ITEM(h);
    if (!m) return -1;
    double zz;
    if (mesh_locate(m, *x, *y, &zz) < 0) return 1;
    *z = zz;
    return 0;
}

/* ---------- two surfaces compared point by point ---------- */

static Mesh *srv_a, *srv_b;

API int AnSdkSrfInit2Mesh(const char *fileA, const char *fileB)
{
    mesh_free(srv_a); mesh_free(srv_b); srv_a = srv_b = NULL;
    P3 *p; int n = read_points(fileA, &p);
    if (n < 3) { free(p); return 1; }
    srv_a = mesh_from_points(p, n); free(p);
    n = read_points(fileB, &p);
    if (n < 3) { free(p); return 2; }
    srv_b = mesh_from_points(p, n); free(p);
    return (srv_a->nt && srv_b->nt) ? 0 : 3;
}

API double AnSdkSrfFire2Mesh(double x, double y)
{
    double za, zb;
    if (!srv_a || !srv_b || mesh_locate(srv_a, x, y, &za) < 0 || mesh_locate(srv_b, x, y, &zb) < 0) return -9999.0;
    return zb - za;
}

API double FadeDone(void)
{
    mesh_free(srv_a); mesh_free(srv_b); srv_a = srv_b = NULL;
    return 0;
}

/* ---------- cut and fill ---------- */

static P3 *cf_tp, *cf_pp; static int cf_ntp, cf_ctp, cf_npp, cf_cpp;
static int *cf_ti, *cf_pi; static int cf_nti, cf_cti, cf_npi, cf_cpi;
static double cf_cut, cf_fill, cf_area, cf_before, cf_after;
static P3 *cf_cutv, *cf_fillv; static int cf_ncut, cf_ccut, cf_nfill, cf_cfill;   /* 3 vertices a triangle */

API int CFCreate(void)
{
    cf_ntp = cf_npp = cf_nti = cf_npi = 0;
    cf_ncut = cf_nfill = 0;
    cf_cut = cf_fill = cf_area = cf_before = cf_after = 0;
    return SUCCESS;
}

API void CFSetPoint(double x, double y, double z) { P3 p = { x, y, z }; PUSH(cf_tp, cf_ntp, cf_ctp, p); }
API void CFProjectSetPoint(double x, double y, double z) { P3 p = { x, y, z }; PUSH(cf_pp, cf_npp, cf_cpp, p); }
API void CFSetIndex(int n) { PUSH(cf_ti, cf_nti, cf_cti, n); }
API void CFProjectSetIndex(int n) { PUSH(cf_pi, cf_npi, cf_cpi, n); }

/* keeps the part of the polygon where a*x + b*y + c >= 0 */
static int clip_half(const P2 *in, int n, double a, double b, double c, P2 *out)
{
    int k = 0;
    for (int i = 0; i < n; i++) {
        const P2 *p = &in[i], *q = &in[(i + 1) % n];
        double dp = a * p->x + b * p->y + c, dq = a * q->x + b * q->y + c;
        if (dp >= 0) out[k++] = *p;
        if ((dp >= 0) != (dq >= 0)) {
            double t = dp / (dp - dq);
            P2 r = { p->x + t * (q->x - p->x), p->y + t * (q->y - p->y) };
            out[k++] = r;
        }
    }
    return k;
}

/* plane z = A x + B y + C through a triangle */
static void plane(const P3 *a, const P3 *b, const P3 *c, double *A, double *B, double *C)
{
    double d = orient(a->x, a->y, b->x, b->y, c->x, c->y);
    *A = ((b->z - a->z) * (c->y - a->y) - (c->z - a->z) * (b->y - a->y)) / d;
    *B = ((c->z - a->z) * (b->x - a->x) - (b->z - a->z) * (c->x - a->x)) / d;
    *C = a->z - *A * a->x - *B * a->y;
}

typedef struct { FILE *f; int nv; double ox, oy; } Detail;

static void cf_piece(const P2 *q, int n, double At, double Bt, double Ct, double Ap, double Bp, double Cp, int sign, Detail *dt)
{
    if (n < 3) return;
    char b1[40], b2[40], b3[40], b4[40];
    for (int i = 1; i + 1 < n; i++) {
        const P2 *p[3] = { &q[0], &q[i], &q[i + 1] };
        double area = fabs(orient(p[0]->x, p[0]->y, p[1]->x, p[1]->y, p[2]->x, p[2]->y)) * 0.5;
        if (area <= 0) continue;
        double mean = 0;
        for (int k = 0; k < 3; k++) mean += (Ap - At) * p[k]->x + (Bp - Bt) * p[k]->y + (Cp - Ct);
        mean /= 3;
        if (sign > 0 ? mean <= 0 : mean >= 0) continue;
        double vol = area * mean;
        if (sign > 0) cf_fill += vol; else cf_cut -= vol;
        for (int k = 0; k < 3; k++) {
            P3 v = { p[k]->x + dt->ox, p[k]->y + dt->oy, At * p[k]->x + Bt * p[k]->y + Ct };
            if (sign > 0) PUSH(cf_fillv, cf_nfill, cf_cfill, v); else PUSH(cf_cutv, cf_ncut, cf_ccut, v);
            if (dt->f) {
                fmt(b1, v.x); fmt(b2, v.y); fmt(b3, v.z); fmt(b4, Ap * p[k]->x + Bp * p[k]->y + Cp);
                fprintf(dt->f, "v|%d|%s|%s|%s|%s\n", dt->nv + k, b1, b2, b3, b4);
            }
        }
        if (dt->f) { fmt(b1, area); fprintf(dt->f, "t|%d|%d|%d|%s\n", dt->nv, dt->nv + 1, dt->nv + 2, b1); }
        dt->nv += 3;
    }
}

static int valid_tri(const int *idx, int k, int np) { return idx[k] >= 0 && idx[k] < np && idx[k + 1] >= 0 && idx[k + 1] < np && idx[k + 2] >= 0 && idx[k + 2] < np; }

API int CFCalcVolume(const char *csDetailFilePath)
{
    cf_cut = cf_fill = cf_area = cf_before = cf_after = 0;
    cf_ncut = cf_nfill = 0;
    if (cf_nti < 3 || cf_npi < 3) return FAIL;
    /* local coordinates around the first terrain point keep the planes precise */
    double ox = cf_tp[0].x, oy = cf_tp[0].y;
    int nT = cf_nti / 3, nP = cf_npi / 3;
    P3 *T = malloc(sizeof(P3) * (size_t)cf_ntp), *Pp = malloc(sizeof(P3) * (size_t)cf_npp);
    for (int i = 0; i < cf_ntp; i++) { T[i] = cf_tp[i]; T[i].x -= ox; T[i].y -= oy; }
    for (int i = 0; i < cf_npp; i++) { Pp[i] = cf_pp[i]; Pp[i].x -= ox; Pp[i].y -= oy; }
    Detail dt = { NULL, 0, ox, oy };
    char *dfile = NULL;
    if (csDetailFilePath && *csDetailFilePath) {
        size_t L = strlen(csDetailFilePath);
        dfile = malloc(L + 16);
        strcpy(dfile, csDetailFilePath);
        char *dot = strrchr(dfile, '.'), *sl = strrchr(dfile, '/'), *bs = strrchr(dfile, '\\');
        if (dot && dot > (sl ? sl : dfile) && dot > (bs ? bs : dfile)) *dot = 0;
        strcat(dfile, "_triangles.dat");
        dt.f = fopen(dfile, "w");
    }
    for (int j = 0; j < nP; j++) {
        if (!valid_tri(cf_pi, 3 * j, cf_npp)) continue;
        cf_after += tri_area(&Pp[cf_pi[3 * j]], &Pp[cf_pi[3 * j + 1]], &Pp[cf_pi[3 * j + 2]]);
    }
    for (int i = 0; i < nT; i++) {
        if (!valid_tri(cf_ti, 3 * i, cf_ntp)) continue;
        P3 *a = &T[cf_ti[3 * i]], *b = &T[cf_ti[3 * i + 1]], *c = &T[cf_ti[3 * i + 2]];
        double ot = orient(a->x, a->y, b->x, b->y, c->x, c->y);
        if (fabs(ot) < 1e-12) continue;
        if (ot < 0) { P3 *s = b; b = c; c = s; }
        cf_before += fabs(ot) * 0.5;
        double At, Bt, Ct; plane(a, b, c, &At, &Bt, &Ct);
        double tminx = fmin(a->x, fmin(b->x, c->x)), tmaxx = fmax(a->x, fmax(b->x, c->x));
        double tminy = fmin(a->y, fmin(b->y, c->y)), tmaxy = fmax(a->y, fmax(b->y, c->y));
        P3 *tv[3] = { a, b, c };
        for (int j = 0; j < nP; j++) {
            if (!valid_tri(cf_pi, 3 * j, cf_npp)) continue;
            P3 *p = &Pp[cf_pi[3 * j]], *q = &Pp[cf_pi[3 * j + 1]], *r = &Pp[cf_pi[3 * j + 2]];
            if (fmax(p->x, fmax(q->x, r->x)) < tminx || fmin(p->x, fmin(q->x, r->x)) > tmaxx ||
                fmax(p->y, fmax(q->y, r->y)) < tminy || fmin(p->y, fmin(q->y, r->y)) > tmaxy) continue;
            double op = orient(p->x, p->y, q->x, q->y, r->x, r->y);
            if (fabs(op) < 1e-12) continue;
            double Ap, Bp, Cp; plane(p, q, r, &Ap, &Bp, &Cp);
            P2 poly[16], tmp[16];
            poly[0].x = p->x; poly[0].y = p->y; poly[1].x = q->x; poly[1].y = q->y; poly[2].x = r->x; poly[2].y = r->y;
            int n = 3;
            /* inside the terrain triangle: left of each of its (CCW) edges */
            for (int e = 0; e < 3 && n >= 3; e++) {
                P3 *u = tv[e], *w = tv[(e + 1) % 3];
                n = clip_half(poly, n, -(w->y - u->y), (w->x - u->x), (w->y - u->y) * u->x - (w->x - u->x) * u->y, tmp);
                memcpy(poly, tmp, sizeof(P2) * (size_t)n);
            }
            if (n < 3) continue;
            double area = 0;
            for (int k = 0; k < n; k++) area += poly[k].x * poly[(k + 1) % n].y - poly[(k + 1) % n].x * poly[k].y;
            cf_area += fabs(area) * 0.5;
            /* d = project - terrain is linear: the piece splits where it changes sign */
            P2 pos[16], neg[16];
            int np_ = clip_half(poly, n, Ap - At, Bp - Bt, Cp - Ct, pos);
            int nn_ = clip_half(poly, n, -(Ap - At), -(Bp - Bt), -(Cp - Ct), neg);
            cf_piece(pos, np_, At, Bt, Ct, Ap, Bp, Cp, +1, &dt);
            cf_piece(neg, nn_, At, Bt, Ct, Ap, Bp, Cp, -1, &dt);
        }
    }
    if (dt.f) fclose(dt.f);
    free(dfile); free(T); free(Pp);
    if (csDetailFilePath && *csDetailFilePath) {
        FILE *f = fopen(csDetailFilePath, "w");
        if (f) {
            char b1[40], b2[40], b3[40], b4[40], b5[40];
            fmt(b1, cf_cut); fmt(b2, cf_fill); fmt(b3, cf_area); fmt(b4, cf_before); fmt(b5, cf_after);
            fprintf(f, "cut|%s\nfill|%s\narea2d|%s\nterrain2d|%s\nproject2d|%s\n", b1, b2, b3, b4, b5);
            fclose(f);
        }
    }
    return SUCCESS;
}

API double CFGetCut(void) { return cf_cut; }
API double CFGetFill(void) { return cf_fill; }
API double CFGetArea2D(void) { return cf_area; }
API double CFGetBeforeArea2D(void) { return cf_before; }
API double CFGetAfterArea2D(void) { return cf_after; }
API int CFGetFillTrianglesCount(void) { return cf_nfill / 3; }
API int CFGetCutTrianglesCount(void) { return cf_ncut / 3; }

API int CFGetVtxFillTriangleAt(int nTrng, int nVtx, double *x, double *y, double *z)
{
    if (nTrng < 0 || nTrng >= cf_nfill / 3 || nVtx < 0 || nVtx > 2) return -1;
    P3 *p = &cf_fillv[3 * nTrng + nVtx]; *x = p->x; *y = p->y; *z = p->z;
    return 0;
}

API int CFGetVtxCutTriangleAt(int nTrng, int nVtx, double *x, double *y, double *z)
{
    if (nTrng < 0 || nTrng >= cf_ncut / 3 || nVtx < 0 || nVtx > 2) return -1;
    P3 *p = &cf_cutv[3 * nTrng + nVtx]; *x = p->x; *y = p->y; *z = p->z;
    return 0;
}
