/*
 * Stand-in for PointCloudArx.arx, the native AutoCAD module that 052_Melbelix calls to export the points of a
 * PointCloudEx. It exports AnSdkAddId, AnSdkExportCloudXYZ and AnSdkSetLOD as the callers declare them.
 * The cloud handle given to AnSdkAddId is the unmanaged object of the AutoCAD stand-in's PointCloudEx
 * (ObjectId.OldIdPtr): the text "PCX1\n<point file>\n<12 numbers: the 3x4 pose matrix by rows>\n<crop count>\n"
 * and 13 numbers per crop boundary shown (see kept()).
 * The export reads the point file (x y z per line) and writes the points in drawing coordinates that every crop
 * keeps, "x y z" per line.
 * Return codes follow the callers' table: 1 no cloud or no file name, 2 output file not created,
 * 4 not a point cloud, 8 the point file cannot be read.
 */
#define _GNU_SOURCE
#include <locale.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static const char *cloud = NULL;
static int level_of_detail = 0;
static double crops[64][13];
static long crop_count = 0;

int AnSdkAddId(intptr_t hCloud, int nMode)
{
    (void)nMode;
    cloud = (const char *)hCloud;
    return cloud ? 0 : 1;
}

int AnSdkSetLOD(int lod)
{
    int previous = level_of_detail;
    level_of_detail = lod;
    return previous;
}

/* A crop keeps a drawing point when its u, v in the crop plane (rows c[1..4], c[5..8]) fall inside the corners'
   ranges (c[9..12]) and c[0] is 1, or outside them and c[0] is 0. */
static int kept(double x, double y, double z)
{
    for (long i = 0; i < crop_count; i++)
    {
        const double *c = crops[i];
        double u = c[1] * x + c[2] * y + c[3] * z + c[4], v = c[5] * x + c[6] * y + c[7] * z + c[8];
        int inside = u >= c[9] && u <= c[10] && v >= c[11] && v <= c[12];
        if (inside != (c[0] != 0)) return 0;
    }
    return 1;
}

static int export_points(const char *fileName)
{
    if (!cloud || !fileName || !*fileName) return 1;
    if (strncmp(cloud, "PCX1\n", 5) != 0) return 4;
    const char *p = cloud + 5, *nl = strchr(p, '\n');
    if (!nl || (size_t)(nl - p) >= 4096) return 4;
    char path[4096];
    memcpy(path, p, (size_t)(nl - p));
    path[nl - p] = 0;

    double m[12];
    const char *q = nl + 1;
    for (int i = 0; i < 12; i++)
    {
        char *end;
        m[i] = strtod(q, &end);
        if (end == q) return 4;
        q = end;
    }
    char *end;
    crop_count = strtol(q, &end, 10);
    if (end == q || crop_count < 0 || crop_count > 64) return 4;
    q = end;
    for (long i = 0; i < crop_count * 13; i++)
    {
        crops[i / 13][i % 13] = strtod(q, &end);
        if (end == q) return 4;
        q = end;
    }

    FILE *in = fopen(path, "r");
    if (!in) return 8;
    FILE *out = fopen(fileName, "w");
    if (!out) { fclose(in); return 2; }

    char line[4096];
    while (fgets(line, sizeof line, in))
    {
        double v[3];
        char *s = line;
        int k = 0;
        while (k < 3)
        {
            while (*s == ' ' || *s == '\t' || *s == ',' || *s == ';') s++;
            char *end;
            double d = strtod(s, &end);
            if (end == s) break;
            v[k++] = d;
            s = end;
        }
        if (k < 3) continue;
        double x = m[0] * v[0] + m[1] * v[1] + m[2] * v[2] + m[3],
               y = m[4] * v[0] + m[5] * v[1] + m[6] * v[2] + m[7],
               z = m[8] * v[0] + m[9] * v[1] + m[10] * v[2] + m[11];
        if (kept(x, y, z)) fprintf(out, "%.6f %.6f %.6f\n", x, y, z);
    }
    fclose(in);
    return fclose(out) == 0 ? 0 : 2;
}

int AnSdkExportCloudXYZ(const char *fileName, unsigned char writeBin)
{
    (void)writeBin;
    /* Numbers are read and written with '.' whatever the process locale. */
    locale_t c = newlocale(LC_ALL_MASK, "C", (locale_t)0);
    locale_t previous = uselocale(c);
    int rc = export_points(fileName);
    uselocale(previous);
    freelocale(c);
    return rc;
}
