/* Stand-in for the native fingerprint SDK library: the ten functions that Inovix_FP_SDK_API_CSWrapper imports. */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define FPAPI_OPERATION_OK                        1
#define FPAPI_BAD_SDKKEY                         -3
#define FPAPI_ERROR_IS_NOT_FMR_TEMPLATE          -7
#define FPAPI_ERROR_UNEXPECTED_VERSION           -8
#define FPAPI_ERROR_INVALID_TEMPLATE_SIZE        -9
#define FPAPI_ERROR_ONLY_ONE_NORLELIO_SUPPORTED  -10
#define FPAPI_ERROR_TOO_MANY_MINUTIAE            -11
#define FPAPI_ERROR_INVALID_IMAGE_RESOLUTION     -12
#define FPAPI_ERROR_BAD_INPUT_QUALITY_VALUE      -13
#define FPAPI_ERROR_BAD_INPUT_IMPRESSION_SCAN    -14
#define FPAPI_ERROR_BAD_FINGERPRINT_POSITION     -15
#define FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT    -16

#define MAX_MINUTIAE_IN_NORLELIO 128
#define BLOCK 16            /* side of the blocks that the image is split into */
#define SPREAD 16.0         /* gray level spread above which a block is fingerprint area */
#define EDGE 2              /* blocks of fingerprint area that must lie all round a minutia */
#define TRACE 10            /* pixels followed along a ridge line to find a minutia's direction */
#define MIN_GAP 8           /* minutiae closer than this are spurs or breaks, and both are dropped */
#define MATCH_DISTANCE 12   /* pixels */
#define MATCH_ANGLE 30      /* degrees */
#define PI 3.14159265358979323846

enum { NORLELIO_FORMAT_RAW, NORLELIO_FORMAT_PACKED, NORLELIO_FORMAT_FMR378 };

typedef struct { void *Data; uint32_t Size; int32_t Format; } IFPTData;
typedef struct { int32_t type, x, y, orientation; } MINData;

const char *CopyrightFP(void)
{
    return "Fingerprint SDK stand-in (stubs), not the device's library\n";
}

int EnableInovixFpSDKLicense(const uint8_t *CustomerID, const uint8_t *Token, uint32_t *TokenYear, uint32_t *SDKYear)
{
    /* No licence server stands behind this library: every key is refused, and the programs run in evaluation mode. */
    *TokenYear = 0;
    *SDKYear = 0;
    return FPAPI_BAD_SDKKEY;
}

void free_FPAPI_mem(void *data)
{
    free(data);
}

static int bad_resolution(uint32_t width, uint32_t height)
{
    return width < 64 || width > 2048 || height < 64 || height > 2048;
}

/* Splits the image into blocks; a block whose gray levels spread beyond SPREAD is fingerprint area.
   Fills each block's flag and mean gray level, and returns the pixels of the fingerprint area. */
static int segment(const uint8_t *img, int w, int h, uint8_t *area, double *mean)
{
    int bw = (w + BLOCK - 1) / BLOCK, bh = (h + BLOCK - 1) / BLOCK, pixels = 0;
    for (int by = 0; by < bh; by++)
        for (int bx = 0; bx < bw; bx++) {
            double sum = 0, sum2 = 0;
            int n = 0;
            for (int y = by * BLOCK; y < h && y < (by + 1) * BLOCK; y++)
                for (int x = bx * BLOCK; x < w && x < (bx + 1) * BLOCK; x++, n++) {
                    sum += img[y * w + x];
                    sum2 += img[y * w + x] * img[y * w + x];
                }
            mean[by * bw + bx] = sum / n;
            area[by * bw + bx] = sqrt(sum2 / n - (sum / n) * (sum / n)) > SPREAD;
            if (area[by * bw + bx])
                pixels += n;
        }
    return pixels;
}

int getFpImgQuality(const uint8_t *inRawIMG, uint32_t inWidth, uint32_t inHeight, double *outQualityScore, int32_t *outSize)
{
    if (bad_resolution(inWidth, inHeight))
        return FPAPI_ERROR_INVALID_IMAGE_RESOLUTION;
    int w = inWidth, h = inHeight, bw = (w + BLOCK - 1) / BLOCK, bh = (h + BLOCK - 1) / BLOCK, blocks = 0;
    uint8_t *area = malloc(bw * bh);
    double *mean = malloc(bw * bh * sizeof(double)), clarity = 0;
    int pixels = segment(inRawIMG, w, h, area, mean);

    /* Clear ridges run parallel within a block: the gradients' coherence is then close to 1. */
    for (int b = 0; b < bw * bh; b++) {
        if (!area[b])
            continue;
        double gxx = 0, gyy = 0, gxy = 0;
        for (int y = b / bw * BLOCK; y < h && y < (b / bw + 1) * BLOCK; y++)
            for (int x = b % bw * BLOCK; x < w && x < (b % bw + 1) * BLOCK; x++) {
                if (x == 0 || y == 0 || x == w - 1 || y == h - 1)
                    continue;
                const uint8_t *p = inRawIMG + y * w + x;
                double gx = p[-w + 1] + 2 * p[1] + p[w + 1] - p[-w - 1] - 2 * p[-1] - p[w - 1];
                double gy = p[w - 1] + 2 * p[w] + p[w + 1] - p[-w - 1] - 2 * p[-w] - p[-w + 1];
                gxx += gx * gx;
                gyy += gy * gy;
                gxy += gx * gy;
            }
        if (gxx + gyy > 0)
            clarity += sqrt((gxx - gyy) * (gxx - gyy) + 4 * gxy * gxy) / (gxx + gyy);
        blocks++;
    }
    *outQualityScore = blocks ? round(100 * clarity / blocks * sqrt((double)pixels / (w * h))) : 0;
    *outSize = pixels;
    free(area);
    free(mean);
    return FPAPI_OPERATION_OK;
}

/* Zhang-Suen thinning: peels ridge pixels off both sides until each ridge is a line one pixel wide. */
static void thin(uint8_t *p, int w, int h)
{
    static const int dx[8] = { 0, 1, 1, 1, 0, -1, -1, -1 }, dy[8] = { -1, -1, 0, 1, 1, 1, 0, -1 };
    uint8_t *peel = calloc(w * h, 1);
    int changed = 1;
    while (changed) {
        changed = 0;
        for (int pass = 0; pass < 2; pass++) {
            for (int y = 1; y < h - 1; y++)
                for (int x = 1; x < w - 1; x++) {
                    if (!p[y * w + x])
                        continue;
                    int n[8], count = 0, turns = 0;
                    for (int k = 0; k < 8; k++)
                        count += n[k] = p[(y + dy[k]) * w + x + dx[k]];
                    for (int k = 0; k < 8; k++)
                        turns += !n[k] && n[(k + 1) % 8];
                    if (count < 2 || count > 6 || turns != 1)
                        continue;
                    if (pass == 0 ? (n[0] && n[2] && n[4]) || (n[2] && n[4] && n[6])
                                  : (n[0] && n[2] && n[6]) || (n[0] && n[4] && n[6]))
                        continue;
                    peel[y * w + x] = 1;
                }
            for (int i = 0; i < w * h; i++)
                if (peel[i]) {
                    p[i] = peel[i] = 0;
                    changed = 1;
                }
        }
    }
    free(peel);
}

/* Follows a ridge line from its pixel (x, y) for up to TRACE pixels, without stepping on a pixel twice, and returns where it stops. */
static void trace(const uint8_t *p, int w, int h, int x, int y, int *ex, int *ey)
{
    /* Straight neighbours first, so that a staircase is walked and not cut across. */
    static const int order[8][2] = { { 1, 0 }, { 0, 1 }, { -1, 0 }, { 0, -1 }, { 1, 1 }, { -1, 1 }, { -1, -1 }, { 1, -1 } };
    int seen_x[TRACE], seen_y[TRACE], seen = 0, found = 1;
    while (found && seen < TRACE) {
        seen_x[seen] = x, seen_y[seen++] = y;
        found = 0;
        for (int k = 0; k < 8 && !found; k++) {
            int cx = x + order[k][0], cy = y + order[k][1], old = 0;
            if (cx < 0 || cy < 0 || cx >= w || cy >= h || !p[cy * w + cx])
                continue;
            for (int s = 0; s < seen; s++)
                old |= seen_x[s] == cx && seen_y[s] == cy;
            if (!old)
                x = cx, y = cy, found = 1;
        }
    }
    *ex = x, *ey = y;
}

static int direction(int fromx, int fromy, int tox, int toy)
{
    int a = (int)lround(atan2(toy - fromy, tox - fromx) * 180 / PI);
    return (a + 360) % 360;
}

int generateRawNORLELIO(const uint8_t *inRawIMG, uint32_t width, uint32_t height, IFPTData *outRawNORLELIO)
{
    if (bad_resolution(width, height))
        return FPAPI_ERROR_INVALID_IMAGE_RESOLUTION;
    static const int dx[8] = { 0, 1, 1, 1, 0, -1, -1, -1 }, dy[8] = { -1, -1, 0, 1, 1, 1, 0, -1 };
    int w = width, h = height, bw = (w + BLOCK - 1) / BLOCK, bh = (h + BLOCK - 1) / BLOCK, found = 0, kept = 0;
    uint8_t *area = malloc(bw * bh), *ridge = calloc(w * h, 1), *drop;
    double *mean = malloc(bw * bh * sizeof(double));
    segment(inRawIMG, w, h, area, mean);

    /* Ridges are dark: a pixel of the fingerprint area whose 3 by 3 mean is below its block's mean. */
    for (int y = 1; y < h - 1; y++)
        for (int x = 1; x < w - 1; x++) {
            int b = y / BLOCK * bw + x / BLOCK, sum = 0;
            for (int k = 0; k < 8; k++)
                sum += inRawIMG[(y + dy[k]) * w + x + dx[k]];
            ridge[y * w + x] = area[b] && (sum + inRawIMG[y * w + x]) / 9.0 < mean[b];
        }
    thin(ridge, w, h);

    MINData *candidates = malloc(sizeof(MINData) * w * h / 4 + sizeof(MINData));
    for (int y = 1; y < h - 1; y++)
        for (int x = 1; x < w - 1; x++) {
            if (!ridge[y * w + x] || found >= w * h / 4)
                continue;
            /* Minutiae near the edge of the image or of the fingerprint area are left out. */
            int inside = 1, bx = x / BLOCK, by = y / BLOCK;
            for (int j = by - EDGE; j <= by + EDGE; j++)
                for (int i = bx - EDGE; i <= bx + EDGE; i++)
                    inside &= i >= 0 && j >= 0 && i < bw && j < bh && area[j * bw + i];
            if (!inside)
                continue;
            /* Crossing number over the 8 neighbours: 1 at a ridge ending, 3 at a bifurcation. */
            int n[8], run[8], crossings = 0;
            for (int k = 0; k < 8; k++)
                n[k] = ridge[(y + dy[k]) * w + x + dx[k]];
            for (int k = 0; k < 8; k++)
                crossings += !n[k] && n[(k + 1) % 8];
            if (crossings != 1 && crossings != 3)
                continue;
            /* Numbers the runs of ridge neighbours, one a branch, from a gap onwards. */
            int start = 0, branches = -1, ends[3][2], stem = 0;
            while (n[start])
                start++;
            for (int k = start; k < start + 8; k++) {
                branches += !n[k % 8] && n[(k + 1) % 8];
                run[(k + 1) % 8] = branches;
            }
            /* Each branch is followed with the minutia and the other branches' first pixels taken out of the way. */
            ridge[y * w + x] = 0;
            for (int b = 0; b < crossings; b++) {
                int first = -1;
                for (int k = 0; k < 8; k++) {
                    ridge[(y + dy[k]) * w + x + dx[k]] = n[k] && run[k] == b;
                    if (n[k] && run[k] == b && first < 0)
                        first = k;
                }
                trace(ridge, w, h, x + dx[first], y + dy[first], &ends[b][0], &ends[b][1]);
            }
            for (int k = 0; k < 8; k++)
                ridge[(y + dy[k]) * w + x + dx[k]] = n[k];
            ridge[y * w + x] = 1;
            if (crossings == 3) {
                /* The two branches of a fork run close together; the third, the stem, points the other way. */
                double best = -2;
                for (int b = 0; b < 3; b++) {
                    int p = (b + 1) % 3, q = (b + 2) % 3;
                    double px = ends[p][0] - x, py = ends[p][1] - y, qx = ends[q][0] - x, qy = ends[q][1] - y;
                    double c = (px * qx + py * qy) / (sqrt(px * px + py * py) * sqrt(qx * qx + qy * qy) + 1e-9);
                    if (c > best)
                        best = c, stem = b;
                }
            }
            MINData m = { crossings == 1 ? 1 : 2, x, y, direction(ends[stem][0], ends[stem][1], x, y) };
            candidates[found++] = m;
        }

    drop = calloc(found + 1, 1);
    /* The candidates come row by row, so only those of the last MIN_GAP rows can be too close. */
    for (int j = 1; j < found; j++)
        for (int i = j - 1; i >= 0 && candidates[j].y - candidates[i].y < MIN_GAP; i--) {
            int ddx = candidates[i].x - candidates[j].x, ddy = candidates[i].y - candidates[j].y;
            if (ddx * ddx + ddy * ddy < MIN_GAP * MIN_GAP)
                drop[i] = drop[j] = 1;
        }
    MINData *out = malloc(sizeof(MINData) * MAX_MINUTIAE_IN_NORLELIO);
    for (int i = 0; i < found && kept < MAX_MINUTIAE_IN_NORLELIO; i++)
        if (!drop[i])
            out[kept++] = candidates[i];

    outRawNORLELIO->Data = out;
    outRawNORLELIO->Size = kept * sizeof(MINData);
    outRawNORLELIO->Format = NORLELIO_FORMAT_RAW;
    free(area);
    free(ridge);
    free(mean);
    free(candidates);
    free(drop);
    return FPAPI_OPERATION_OK;
}

static int angle_between(int a, int b)
{
    int d = abs(a - b) % 360;
    return d > 180 ? 360 - d : d;
}

int matchRawFPTs(const IFPTData *inRawNORLELIO1, const IFPTData *inRawNORLELIO2, double *outMatchScore)
{
    if (inRawNORLELIO1->Format != NORLELIO_FORMAT_RAW || inRawNORLELIO2->Format != NORLELIO_FORMAT_RAW)
        return FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT;
    if (inRawNORLELIO1->Size % sizeof(MINData) || inRawNORLELIO2->Size % sizeof(MINData))
        return FPAPI_ERROR_INVALID_TEMPLATE_SIZE;
    const MINData *a = inRawNORLELIO1->Data, *b = inRawNORLELIO2->Data;
    int na = inRawNORLELIO1->Size / sizeof(MINData), nb = inRawNORLELIO2->Size / sizeof(MINData), best = 0;
    uint8_t *used = malloc(nb + 1);

    /* Each pair of minutiae of one type anchors an alignment: a is turned by their orientation difference and
       moved onto b, and the minutiae of a that then meet an unused one of b of the same type are counted. */
    for (int i = 0; i < na; i++)
        for (int j = 0; j < nb; j++) {
            if (a[i].type != b[j].type)
                continue;
            int turn = b[j].orientation - a[i].orientation, count = 0;
            double c = cos(turn * PI / 180), s = sin(turn * PI / 180);
            memset(used, 0, nb);
            for (int k = 0; k < na; k++) {
                double x = c * (a[k].x - a[i].x) - s * (a[k].y - a[i].y) + b[j].x;
                double y = s * (a[k].x - a[i].x) + c * (a[k].y - a[i].y) + b[j].y;
                double nearest = MATCH_DISTANCE * MATCH_DISTANCE;
                int hit = -1;
                for (int l = 0; l < nb; l++) {
                    double d = (x - b[l].x) * (x - b[l].x) + (y - b[l].y) * (y - b[l].y);
                    if (!used[l] && b[l].type == a[k].type && d <= nearest
                        && angle_between(a[k].orientation + turn, b[l].orientation) <= MATCH_ANGLE)
                        nearest = d, hit = l;
                }
                if (hit >= 0)
                    used[hit] = 1, count++;
            }
            if (count > best)
                best = count;
        }
    free(used);
    *outMatchScore = na && nb ? 100.0 * best * best / ((double)na * nb) : 0;
    return FPAPI_OPERATION_OK;
}

/* The packed layout: a count byte, then 6 bytes a minutia: type in the high 4 bits and the orientation's
   ninth bit in the low bit of the first byte, the orientation's low 8 bits, then x and y in 16 bits each. */
int RawNORLELIO_2_PackedFTP(const IFPTData *inRawNORLELIO, IFPTData *outPackedNORLELIO)
{
    if (inRawNORLELIO->Format != NORLELIO_FORMAT_RAW)
        return FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT;
    if (inRawNORLELIO->Size % sizeof(MINData))
        return FPAPI_ERROR_INVALID_TEMPLATE_SIZE;
    int n = inRawNORLELIO->Size / sizeof(MINData);
    if (n > MAX_MINUTIAE_IN_NORLELIO)
        return FPAPI_ERROR_TOO_MANY_MINUTIAE;
    const MINData *m = inRawNORLELIO->Data;
    uint8_t *out = malloc(1 + 6 * n);
    out[0] = n;
    for (int i = 0; i < n; i++) {
        uint8_t *p = out + 1 + 6 * i;
        p[0] = m[i].type << 4 | (m[i].orientation >> 8 & 1);
        p[1] = m[i].orientation;
        p[2] = m[i].x >> 8, p[3] = m[i].x;
        p[4] = m[i].y >> 8, p[5] = m[i].y;
    }
    outPackedNORLELIO->Data = out;
    outPackedNORLELIO->Size = 1 + 6 * n;
    outPackedNORLELIO->Format = NORLELIO_FORMAT_PACKED;
    return FPAPI_OPERATION_OK;
}

int PackedFTP_2_RawNORLELIO(const IFPTData *inPackedNORLELIO, IFPTData *outRawNORLELIO)
{
    if (inPackedNORLELIO->Format != NORLELIO_FORMAT_PACKED)
        return FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT;
    const uint8_t *in = inPackedNORLELIO->Data;
    if (inPackedNORLELIO->Size < 1 || inPackedNORLELIO->Size != 1 + 6u * in[0])
        return FPAPI_ERROR_INVALID_TEMPLATE_SIZE;
    int n = in[0];
    if (n > MAX_MINUTIAE_IN_NORLELIO)
        return FPAPI_ERROR_TOO_MANY_MINUTIAE;
    MINData *m = malloc(sizeof(MINData) * n + 1);
    for (int i = 0; i < n; i++) {
        const uint8_t *p = in + 1 + 6 * i;
        m[i].type = p[0] >> 4;
        m[i].orientation = (p[0] & 1) << 8 | p[1];
        m[i].x = p[2] << 8 | p[3];
        m[i].y = p[4] << 8 | p[5];
    }
    outRawNORLELIO->Data = m;
    outRawNORLELIO->Size = sizeof(MINData) * n;
    outRawNORLELIO->Format = NORLELIO_FORMAT_RAW;
    return FPAPI_OPERATION_OK;
}

static void put16(uint8_t *p, int v)
{
    p[0] = v >> 8, p[1] = v;
}

static int get16(const uint8_t *p)
{
    return p[0] << 8 | p[1];
}

/* An ANSI INCITS 378-2004 finger minutiae record with one finger view, big-endian. */
int RawNORLELIO_2_FMR378NORLELIO(const IFPTData *inRawNORLELIO, uint8_t finger_quality, uint8_t finger_position, uint8_t impression_type,
                                 uint16_t y_size, uint16_t x_size, IFPTData *outFMR378NORLELIO)
{
    if (inRawNORLELIO->Format != NORLELIO_FORMAT_RAW)
        return FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT;
    int n = inRawNORLELIO->Size / sizeof(MINData), size = 26 + 4 + 6 * n + 2;
    if (n > MAX_MINUTIAE_IN_NORLELIO)
        return FPAPI_ERROR_TOO_MANY_MINUTIAE;
    if (finger_quality < 20 || finger_quality > 100)
        return FPAPI_ERROR_BAD_INPUT_QUALITY_VALUE;
    if (finger_position > 10)
        return FPAPI_ERROR_BAD_FINGERPRINT_POSITION;
    if (impression_type > 3 && impression_type != 8 && impression_type != 9)
        return FPAPI_ERROR_BAD_INPUT_IMPRESSION_SCAN;
    const MINData *m = inRawNORLELIO->Data;
    uint8_t *out = calloc(size, 1);
    memcpy(out, "FMR\0 20\0", 8);
    put16(out + 8, size);
    /* 4-byte CBEFF product identifier and 2-byte capture equipment stay 0 */
    put16(out + 14, x_size);
    put16(out + 16, y_size);
    put16(out + 18, 197);
    put16(out + 20, 197);
    out[22] = 1;
    out[26] = finger_position;
    out[27] = impression_type;
    out[28] = finger_quality;
    out[29] = n;
    for (int i = 0; i < n; i++) {
        uint8_t *p = out + 30 + 6 * i;
        put16(p, (m[i].type & 3) << 14 | (m[i].x & 0x3FFF));
        put16(p + 2, m[i].y & 0x3FFF);
        p[4] = m[i].orientation / 2;
    }
    outFMR378NORLELIO->Data = out;
    outFMR378NORLELIO->Size = size;
    outFMR378NORLELIO->Format = NORLELIO_FORMAT_FMR378;
    return FPAPI_OPERATION_OK;
}

int FMR378NORLELIO_2_RawNORLELIO(const IFPTData *inFMR378NORLELIO, IFPTData *outRawNORLELIO)
{
    const uint8_t *in = inFMR378NORLELIO->Data;
    uint32_t size = inFMR378NORLELIO->Size;
    if (inFMR378NORLELIO->Format != NORLELIO_FORMAT_FMR378)
        return FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT;
    if (size < 4 || memcmp(in, "FMR\0", 4))
        return FPAPI_ERROR_IS_NOT_FMR_TEMPLATE;
    if (size < 8 || memcmp(in + 4, " 20\0", 4))
        return FPAPI_ERROR_UNEXPECTED_VERSION;
    if (size < 32 || (uint32_t)get16(in + 8) != size)
        return FPAPI_ERROR_INVALID_TEMPLATE_SIZE;
    if (in[22] != 1)
        return FPAPI_ERROR_ONLY_ONE_NORLELIO_SUPPORTED;
    int n = in[29];
    if (n > MAX_MINUTIAE_IN_NORLELIO)
        return FPAPI_ERROR_TOO_MANY_MINUTIAE;
    if (size < 32u + 6 * n)
        return FPAPI_ERROR_INVALID_TEMPLATE_SIZE;
    MINData *m = malloc(sizeof(MINData) * n + 1);
    for (int i = 0; i < n; i++) {
        const uint8_t *p = in + 30 + 6 * i;
        m[i].type = p[0] >> 6;
        m[i].x = get16(p) & 0x3FFF;
        m[i].y = get16(p + 2) & 0x3FFF;
        m[i].orientation = p[4] * 2;
    }
    outRawNORLELIO->Data = m;
    outRawNORLELIO->Size = sizeof(MINData) * n;
    outRawNORLELIO->Format = NORLELIO_FORMAT_RAW;
    return FPAPI_OPERATION_OK;
}
