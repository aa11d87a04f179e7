/* Stand-in for AwME.dll, the native motion estimator behind 032_DalvoVelWinForms' NIR/VIS auto-calibration, written
   from the two P/Invoke declarations of AwAlignment and the way it reads their result. Built with gcc as libAwME.so,
   the name Mono loads for "AwME.dll".

   me_create(width, height, stride): sets the frame size of the following estimates (one 8-bit plane, rows of
   `stride` bytes; the caller passes its image's row length). Returns 0, or -1 for a size it can't take.
   me_estimate(cur, ref, &Vx, &Vy): the shift (Vx, Vy) of the current frame against the reference, such that
   ref(x, y) matches cur(x + Vx, y + Vy); the caller adds it to its offset. Returns 0, or -1 before me_create.

   How: whole-frame block matching on a pyramid. Both frames are halved until the smaller side is at most 64 pixels;
   there every shift up to a quarter of each side is scored by the normalised cross-correlation of the overlap (the
   two cameras see the same scene with other brightness and contrast); each finer level then tries the doubled
   shift and its neighbours within 2 pixels. */
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define API __attribute__((visibility("default")))

static int g_nWidth, g_nHeight, g_nStride;

typedef struct { int w, h; float *p; } Plane;

static Plane half(const Plane *a)
{
    Plane b = { a->w / 2, a->h / 2, NULL };
    b.p = malloc(sizeof(float) * (size_t)b.w * b.h);
    for (int y = 0; y < b.h; y++)
        for (int x = 0; x < b.w; x++) {
            const float *s = a->p + (size_t)(2 * y) * a->w + 2 * x;
            b.p[(size_t)y * b.w + x] = (s[0] + s[1] + s[a->w] + s[a->w + 1]) * 0.25f;
        }
    return b;
}

/* Normalised cross-correlation of ref(x, y) and cur(x + vx, y + vy) over their overlap; -2 when it is too small. */
static double score(const Plane *cur, const Plane *ref, int vx, int vy)
{
    int x0 = vx < 0 ? -vx : 0, x1 = vx > 0 ? ref->w - vx : ref->w;
    int y0 = vy < 0 ? -vy : 0, y1 = vy > 0 ? ref->h - vy : ref->h;
    if (x1 - x0 < ref->w / 2 || y1 - y0 < ref->h / 2)
        return -2.0;
    double sa = 0, sb = 0, saa = 0, sbb = 0, sab = 0, n = (double)(x1 - x0) * (y1 - y0);
    for (int y = y0; y < y1; y++) {
        const float *r = ref->p + (size_t)y * ref->w;
        const float *c = cur->p + (size_t)(y + vy) * cur->w + vx;
        for (int x = x0; x < x1; x++) {
            double a = r[x], b = c[x];
            sa += a; sb += b; saa += a * a; sbb += b * b; sab += a * b;
        }
    }
    double va = saa - sa * sa / n, vb = sbb - sb * sb / n;
    if (va <= 1e-9 || vb <= 1e-9)
        return -1.0;
    return (sab - sa * sb / n) / sqrt(va * vb);
}

/* The best shift within rx, ry of (cx, cy). Ties go to the shift nearest the centre, then to the first tried. */
static void search(const Plane *cur, const Plane *ref, int cx, int cy, int rx, int ry, int *bx, int *by)
{
    double best = -3.0;
    int bd = 0;
    *bx = cx; *by = cy;
    for (int vy = cy - ry; vy <= cy + ry; vy++)
        for (int vx = cx - rx; vx <= cx + rx; vx++) {
            double s = score(cur, ref, vx, vy);
            int d = abs(vx - cx) + abs(vy - cy);
            if (s > best + 1e-12 || (fabs(s - best) <= 1e-12 && d < bd)) {
                best = s; bd = d; *bx = vx; *by = vy;
            }
        }
}

API int me_create(int width, int height, int stride_in)
{
    if (width < 2 || height < 2 || stride_in < width)
        return -1;
    g_nWidth = width; g_nHeight = height; g_nStride = stride_in;
    return 0;
}

API int me_estimate(const unsigned char *cur, const unsigned char *refp, int *Vx, int *Vy)
{
    if (g_nWidth == 0 || cur == NULL || refp == NULL)
        return -1;

    enum { LEVELS = 16 };
    Plane c[LEVELS], r[LEVELS];
    int n = 1;
    c[0].w = r[0].w = g_nWidth; c[0].h = r[0].h = g_nHeight;
    c[0].p = malloc(sizeof(float) * (size_t)g_nWidth * g_nHeight);
    r[0].p = malloc(sizeof(float) * (size_t)g_nWidth * g_nHeight);
    for (int y = 0; y < g_nHeight; y++)
        for (int x = 0; x < g_nWidth; x++) {
            c[0].p[(size_t)y * g_nWidth + x] = cur[(size_t)y * g_nStride + x];
            r[0].p[(size_t)y * g_nWidth + x] = refp[(size_t)y * g_nStride + x];
        }
    while (n < LEVELS && (c[n - 1].w < c[n - 1].h ? c[n - 1].w : c[n - 1].h) > 64) {
        c[n] = half(&c[n - 1]);
        r[n] = half(&r[n - 1]);
        n++;
    }

    int vx, vy;
    search(&c[n - 1], &r[n - 1], 0, 0, c[n - 1].w / 4, c[n - 1].h / 4, &vx, &vy);
    for (int l = n - 2; l >= 0; l--)
        search(&c[l], &r[l], 2 * vx, 2 * vy, 2, 2, &vx, &vy);

    for (int l = 0; l < n; l++) {
        free(c[l].p);
        free(r[l].p);
    }
    *Vx = vx;
    *Vy = vy;
    return 0;
}
