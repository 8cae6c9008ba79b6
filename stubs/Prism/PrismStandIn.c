/*
 * Stand-in for Prism.dll, the vendor's native colour engine, which cannot be had. Built with gcc into
 * libPrism.so so that the program's own P/Invoke wrappers (DllImport("Prism.dll"), Core/Interop) run
 * unchanged under Mono. It exports every function those wrappers declare, with their signatures (cdecl).
 *
 * Colour maths is done here (Lab, LCh, XYZ, sRGB; spectral to XYZ from the CIE tables; Bradford adaptation;
 * delta E 76/94/CMC/2000; tints; harmonies in LCh; variations; image colour extraction); ICC profiles and
 * transforms are handed on to Little CMS. The display functions answer for one display with an sRGB profile.
 *
 * Licence: the engine's licence status stays in force. Every call that reports a status reports the licence
 * error by default, whatever licence path or customer name is set; no key is accepted. Only
 * PrismStandInSetLicensedForTests, which no code of the program calls, switches it to licensed (tests call it
 * through their own DllImport).
 */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <wchar.h>
#include <unistd.h>
#include <lcms2.h>
#include <png.h>
#include <jpeglib.h>
#include <tiffio.h>
#include "PrismTables.h"

#define EXPORT __attribute__((visibility("default")))

enum { XR_OK = 0, XR_ERROR = 1, XR_UNSUPPORTED = 2, XR_MISS_TAG = 32, XR_LICENSE_ERROR = 117 };
/* XRColorSpace numbering of the wrappers (Interop/XRBase.cs). */
enum { CS_XYZ = 0, CS_LAB = 1, CS_RGB = 5, CS_GRAY = 6, CS_CMYK = 9, CS_CMY = 10, CS_SPECTRAL = 12, CS_LCH = 17, CS_UNKNOWN = 18 };
/* XRIlluminantType numbering. */
enum { IL_CUSTOM = 0, IL_D50 = 1, IL_D55 = 2, IL_D65 = 3, IL_D75 = 4, IL_DAYLIGHT = 5, IL_TUNGSTEN = 6, IL_A = 7,
       IL_STUDIO_TUNGSTEN = 8, IL_E = 9, IL_F1 = 10, IL_F12 = 18 };
enum { TAG_COLOR = 0x58524331, TAG_STRING, TAG_DEF, TAG_ILLUM, TAG_PROFILE, TAG_TRANSFORM, TAG_DISPLAY, TAG_DISPPROF,
       TAG_DISPPARAMS, TAG_VARIANCE };

static int g_licensed = 0;
static int g_maxImageColors = 20;
static char *g_genericRgbProfile, *g_genericGrayProfile, *g_genericCmykProfile;

#define LICENSED_OR(status, ret) do { if (!g_licensed) { if (status) *(status) = XR_LICENSE_ERROR; return ret; } } while (0)
#define SET(status, v) do { if (status) *(status) = (v); } while (0)

/* ---------------------------------------------------------------- objects */

typedef struct { int tag; int space; int count; double *coords; double start, step; int hasParams; } XRColor;
typedef struct { int tag; uint16_t *data; } XRUniString;
typedef struct { int tag; int type; int count; double *spd; double start, step; int hasParams; } XRIlluminant;
typedef struct { int tag; int space; int observer; XRIlluminant *illuminant; } XRColorSpaceDef;
typedef struct { int tag; cmsHPROFILE profile; } XRProfile;
typedef struct XRTransform { int tag; cmsHTRANSFORM transform; int inSpace, outSpace, inChannels, outChannels; struct XRTransform *next; } XRTransform;
typedef struct { int tag; int id; int primary; } XRDisplayInfo;
typedef struct { int tag; int nativeWhite; } XRDisplayParams;
typedef struct { int tag; char *path; } XRDisplayProfile;
#define VARIANCE_COUNT 36
#define VARIANCE_MAX 64
typedef struct { int tag; int count; double refl[VARIANCE_MAX][VARIANCE_COUNT]; } XRVariance;
typedef struct { double c[3]; } Coord3;

static XRColor *color_new(int space, const double *coords, int count)
{
    XRColor *c = calloc(1, sizeof(XRColor));
    c->tag = TAG_COLOR;
    c->space = space;
    c->count = count;
    c->coords = calloc(count > 0 ? count : 1, sizeof(double));
    if (coords && count > 0) memcpy(c->coords, coords, count * sizeof(double));
    c->start = 380;
    c->step = 10;
    return c;
}

static XRColor *spectral_new(const double *refl, int count, double start, double step)
{
    XRColor *c = color_new(CS_SPECTRAL, refl, count);
    c->start = start;
    c->step = step;
    c->hasParams = 1;
    return c;
}

static void color_free(XRColor *c)
{
    if (!c || c->tag != TAG_COLOR) return;
    c->tag = 0;
    free(c->coords);
    free(c);
}

static size_t u16len(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n]) n++;
    return n;
}

static XRUniString *string_from_u16(const uint16_t *s)
{
    XRUniString *str = calloc(1, sizeof(XRUniString));
    size_t n = u16len(s);
    str->tag = TAG_STRING;
    str->data = calloc(n + 1, sizeof(uint16_t));
    if (n) memcpy(str->data, s, n * sizeof(uint16_t));
    return str;
}

/* UTF-8 to a new UTF-16 string object. */
static XRUniString *string_from_utf8(const char *s)
{
    size_t len = strlen(s), n = 0, i = 0;
    uint16_t *buf = calloc(2 * len + 1, sizeof(uint16_t));
    while (i < len) {
        unsigned char c = s[i];
        uint32_t cp;
        int extra = c < 0x80 ? 0 : c < 0xE0 ? 1 : c < 0xF0 ? 2 : 3;
        cp = extra == 0 ? c : extra == 1 ? c & 0x1F : extra == 2 ? c & 0x0F : c & 0x07;
        for (i++; extra > 0 && i < len; extra--, i++) cp = (cp << 6) | (s[i] & 0x3F);
        if (cp >= 0x10000) {
            cp -= 0x10000;
            buf[n++] = 0xD800 | (cp >> 10);
            buf[n++] = 0xDC00 | (cp & 0x3FF);
        } else buf[n++] = cp;
    }
    XRUniString *str = string_from_u16(buf);
    free(buf);
    return str;
}

static XRUniString *string_from_wchar(const wchar_t *w)
{
    size_t n = wcslen(w), i;
    char *utf8 = calloc(4 * n + 1, 1), *p = utf8;
    for (i = 0; i < n; i++) {
        uint32_t cp = w[i];
        if (cp < 0x80) *p++ = cp;
        else if (cp < 0x800) { *p++ = 0xC0 | (cp >> 6); *p++ = 0x80 | (cp & 0x3F); }
        else if (cp < 0x10000) { *p++ = 0xE0 | (cp >> 12); *p++ = 0x80 | ((cp >> 6) & 0x3F); *p++ = 0x80 | (cp & 0x3F); }
        else { *p++ = 0xF0 | (cp >> 18); *p++ = 0x80 | ((cp >> 12) & 0x3F); *p++ = 0x80 | ((cp >> 6) & 0x3F); *p++ = 0x80 | (cp & 0x3F); }
    }
    XRUniString *str = string_from_utf8(utf8);
    free(utf8);
    return str;
}

/* A new UTF-8 copy of a path string object, Windows separators turned into '/'; NULL for no string. */
static char *string_to_utf8(const XRUniString *str)
{
    if (!str || str->tag != TAG_STRING) return NULL;
    size_t n = u16len(str->data), i;
    char *out = calloc(4 * n + 1, 1), *p = out;
    for (i = 0; i < n; i++) {
        uint32_t cp = str->data[i];
        if (cp >= 0xD800 && cp < 0xDC00 && i + 1 < n) cp = 0x10000 + ((cp - 0xD800) << 10) + (str->data[++i] - 0xDC00);
        if (cp < 0x80) *p++ = cp;
        else if (cp < 0x800) { *p++ = 0xC0 | (cp >> 6); *p++ = 0x80 | (cp & 0x3F); }
        else if (cp < 0x10000) { *p++ = 0xE0 | (cp >> 12); *p++ = 0x80 | ((cp >> 6) & 0x3F); *p++ = 0x80 | (cp & 0x3F); }
        else { *p++ = 0xF0 | (cp >> 18); *p++ = 0x80 | ((cp >> 12) & 0x3F); *p++ = 0x80 | ((cp >> 6) & 0x3F); *p++ = 0x80 | (cp & 0x3F); }
    }
    for (p = out; *p; p++)
        if (*p == '\\') *p = '/';
    return out;
}

/* Blocks of object pointers handed back to the wrappers, which read them and never free them: one buffer per
 * thread, reused by the next call. */
static __thread void **t_block;
static __thread int t_blockSize;
static void **pointer_block(int count)
{
    if (count > t_blockSize) {
        t_block = realloc(t_block, count * sizeof(void *));
        t_blockSize = count;
    }
    return t_block;
}

/* ---------------------------------------------------------------- colour maths */

static const double D50White[3] = {96.42, 100.0, 82.49};
static const double D65White[3] = {95.047, 100.0, 108.883};

static double lab_f(double t) { return t > 216.0 / 24389.0 ? cbrt(t) : (24389.0 / 27.0 * t + 16.0) / 116.0; }
static double lab_finv(double f) { return f * f * f > 216.0 / 24389.0 ? f * f * f : (116.0 * f - 16.0) * 27.0 / 24389.0; }

static void xyz_to_lab(const double *xyz, const double *white, double *lab)
{
    double fx = lab_f(xyz[0] / white[0]), fy = lab_f(xyz[1] / white[1]), fz = lab_f(xyz[2] / white[2]);
    lab[0] = 116.0 * fy - 16.0;
    lab[1] = 500.0 * (fx - fy);
    lab[2] = 200.0 * (fy - fz);
}

static void lab_to_xyz(const double *lab, const double *white, double *xyz)
{
    double fy = (lab[0] + 16.0) / 116.0, fx = fy + lab[1] / 500.0, fz = fy - lab[2] / 200.0;
    xyz[0] = white[0] * lab_finv(fx);
    xyz[1] = white[1] * (lab[0] > 8.0 ? fy * fy * fy : lab[0] * 27.0 / 24389.0);
    xyz[2] = white[2] * lab_finv(fz);
}

static void lab_to_lch(const double *lab, double *lch)
{
    double h = atan2(lab[2], lab[1]) * 180.0 / M_PI;
    lch[0] = lab[0];
    lch[1] = hypot(lab[1], lab[2]);
    lch[2] = h < 0 ? h + 360.0 : h;
}

static void lch_to_lab(const double *lch, double *lab)
{
    double h = lch[2] * M_PI / 180.0;
    lab[0] = lch[0];
    lab[1] = lch[1] * cos(h);
    lab[2] = lch[1] * sin(h);
}

static void mat3_apply(const double m[3][3], const double *in, double *out)
{
    double r[3];
    for (int i = 0; i < 3; i++) r[i] = m[i][0] * in[0] + m[i][1] * in[1] + m[i][2] * in[2];
    memcpy(out, r, sizeof r);
}

/* Bradford chromatic adaptation of xyz from one white to another. */
static void adapt_bradford(const double *xyz, const double *from, const double *to, double *out)
{
    static const double M[3][3] = {{0.8951, 0.2664, -0.1614}, {-0.7502, 1.7135, 0.0367}, {0.0389, -0.0685, 1.0296}};
    static const double Minv[3][3] = {{0.9869929, -0.1470543, 0.1599627}, {0.4323053, 0.5183603, 0.0492912},
                                      {-0.0085287, 0.0400428, 0.9684867}};
    double cone[3], cf[3], ct[3];
    mat3_apply(M, xyz, cone);
    mat3_apply(M, from, cf);
    mat3_apply(M, to, ct);
    for (int i = 0; i < 3; i++) cone[i] *= ct[i] / cf[i];
    mat3_apply(Minv, cone, out);
}

static double srgb_encode(double v) { return v <= 0.0031308 ? 12.92 * v : 1.055 * pow(v, 1.0 / 2.4) - 0.055; }
static double srgb_decode(double v) { return v <= 0.04045 ? v / 12.92 : pow((v + 0.055) / 1.055, 2.4); }

/* XYZ (0-100) seen under white to sRGB 0-255 (not clipped), adapting the white to D65. */
static void xyz_to_srgb(const double *xyz, const double *white, double *rgb)
{
    static const double M[3][3] = {{3.2404542, -1.5371385, -0.4985314}, {-0.9692660, 1.8760108, 0.0415560},
                                   {0.0556434, -0.2040259, 1.0572252}};
    double d65[3], lin[3];
    adapt_bradford(xyz, white, D65White, d65);
    for (int i = 0; i < 3; i++) d65[i] /= 100.0;
    mat3_apply(M, d65, lin);
    for (int i = 0; i < 3; i++) rgb[i] = 255.0 * (lin[i] < 0 ? -srgb_encode(-lin[i]) : srgb_encode(lin[i]));
}

static void srgb_to_xyz(const double *rgb, const double *white, double *xyz)
{
    static const double M[3][3] = {{0.4124564, 0.3575761, 0.1804375}, {0.2126729, 0.7151522, 0.0721750},
                                   {0.0193339, 0.1191920, 0.9503041}};
    double lin[3], d65[3];
    for (int i = 0; i < 3; i++) lin[i] = rgb[i] < 0 ? -srgb_decode(-rgb[i] / 255.0) : srgb_decode(rgb[i] / 255.0);
    mat3_apply(M, lin, d65);
    for (int i = 0; i < 3; i++) d65[i] *= 100.0;
    adapt_bradford(d65, D65White, white, xyz);
}

static double deg(double r) { return r * 180.0 / M_PI; }
static double rad(double d) { return d * M_PI / 180.0; }

static double delta_e76(const double *l1, const double *l2)
{
    return sqrt((l1[0] - l2[0]) * (l1[0] - l2[0]) + (l1[1] - l2[1]) * (l1[1] - l2[1]) + (l1[2] - l2[2]) * (l1[2] - l2[2]));
}

/* Lightness, chroma and hue differences, the first colour being the reference. */
static void delta_lch(const double *l1, const double *l2, double *dL, double *dC, double *dH2, double *c1)
{
    double da = l1[1] - l2[1], db = l1[2] - l2[2];
    *c1 = hypot(l1[1], l1[2]);
    *dL = l1[0] - l2[0];
    *dC = *c1 - hypot(l2[1], l2[2]);
    *dH2 = da * da + db * db - *dC * *dC;
    if (*dH2 < 0) *dH2 = 0;
}

static double delta_e94(const double *l1, const double *l2, double kL, double kC, double kH)
{
    double dL, dC, dH2, c1;
    delta_lch(l1, l2, &dL, &dC, &dH2, &c1);
    double sC = 1.0 + 0.045 * c1, sH = 1.0 + 0.015 * c1;
    return sqrt(pow(dL / kL, 2) + pow(dC / (kC * sC), 2) + dH2 / pow(kH * sH, 2));
}

static double delta_ecmc(const double *l1, const double *l2, double l, double c)
{
    double dL, dC, dH2, c1;
    delta_lch(l1, l2, &dL, &dC, &dH2, &c1);
    double h1 = deg(atan2(l1[2], l1[1]));
    if (h1 < 0) h1 += 360.0;
    double sL = l1[0] < 16.0 ? 0.511 : 0.040975 * l1[0] / (1.0 + 0.01765 * l1[0]);
    double sC = 0.0638 * c1 / (1.0 + 0.0131 * c1) + 0.638;
    double f = sqrt(pow(c1, 4) / (pow(c1, 4) + 1900.0));
    double t = (h1 >= 164.0 && h1 <= 345.0) ? 0.56 + fabs(0.2 * cos(rad(h1 + 168.0))) : 0.36 + fabs(0.4 * cos(rad(h1 + 35.0)));
    double sH = sC * (f * t + 1.0 - f);
    return sqrt(pow(dL / (l * sL), 2) + pow(dC / (c * sC), 2) + dH2 / (sH * sH));
}

/* CIEDE2000, as given by Sharma, Wu and Dalal (2005). */
static double delta_e2000(const double *lab1, const double *lab2, double kL, double kC, double kH)
{
    double C1 = hypot(lab1[1], lab1[2]), C2 = hypot(lab2[1], lab2[2]), Cm = (C1 + C2) / 2.0;
    double G = 0.5 * (1.0 - sqrt(pow(Cm, 7) / (pow(Cm, 7) + pow(25.0, 7))));
    double a1 = (1.0 + G) * lab1[1], a2 = (1.0 + G) * lab2[1];
    double c1 = hypot(a1, lab1[2]), c2 = hypot(a2, lab2[2]);
    double h1 = (a1 == 0 && lab1[2] == 0) ? 0 : deg(atan2(lab1[2], a1));
    double h2 = (a2 == 0 && lab2[2] == 0) ? 0 : deg(atan2(lab2[2], a2));
    if (h1 < 0) h1 += 360.0;
    if (h2 < 0) h2 += 360.0;
    double dL = lab2[0] - lab1[0], dC = c2 - c1, dh = 0;
    if (c1 * c2 != 0) {
        dh = h2 - h1;
        if (dh > 180.0) dh -= 360.0;
        else if (dh < -180.0) dh += 360.0;
    }
    double dH = 2.0 * sqrt(c1 * c2) * sin(rad(dh / 2.0));
    double Lm = (lab1[0] + lab2[0]) / 2.0, cm = (c1 + c2) / 2.0, hm = h1 + h2;
    if (c1 * c2 != 0) {
        if (fabs(h1 - h2) <= 180.0) hm = (h1 + h2) / 2.0;
        else hm = (h1 + h2 < 360.0) ? (h1 + h2 + 360.0) / 2.0 : (h1 + h2 - 360.0) / 2.0;
    }
    double T = 1.0 - 0.17 * cos(rad(hm - 30.0)) + 0.24 * cos(rad(2.0 * hm)) + 0.32 * cos(rad(3.0 * hm + 6.0)) -
               0.20 * cos(rad(4.0 * hm - 63.0));
    double dTheta = 30.0 * exp(-pow((hm - 275.0) / 25.0, 2));
    double Rc = 2.0 * sqrt(pow(cm, 7) / (pow(cm, 7) + pow(25.0, 7)));
    double Sl = 1.0 + 0.015 * pow(Lm - 50.0, 2) / sqrt(20.0 + pow(Lm - 50.0, 2));
    double Sc = 1.0 + 0.045 * cm, Sh = 1.0 + 0.015 * cm * T;
    double Rt = -sin(rad(2.0 * dTheta)) * Rc;
    double l = dL / (kL * Sl), c = dC / (kC * Sc), h = dH / (kH * Sh);
    return sqrt(l * l + c * c + h * h + Rt * c * h);
}

/* ---------------------------------------------------------------- spectra */

static double table_value(const double table[][3], int col, double wl)
{
    double pos = (wl - CIE_START) / CIE_STEP;
    if (pos < 0 || pos > CIE_COUNT - 1) return 0;
    int i = (int)pos;
    if (i >= CIE_COUNT - 1) return table[CIE_COUNT - 1][col];
    double f = pos - i;
    return table[i][col] * (1 - f) + table[i + 1][col] * f;
}

/* Relative spectral power of a CIE daylight illuminant of the given correlated colour temperature. */
static double daylight_value(double cct, double wl)
{
    double t = cct, x;
    if (t <= 7000) x = -4.6070e9 / (t * t * t) + 2.9678e6 / (t * t) + 0.09911e3 / t + 0.244063;
    else x = -2.0064e9 / (t * t * t) + 1.9018e6 / (t * t) + 0.24748e3 / t + 0.237040;
    double y = -3.000 * x * x + 2.870 * x - 0.275;
    double m = 0.0241 + 0.2562 * x - 0.7341 * y;
    double m1 = round((-1.3515 - 1.7703 * x + 5.9114 * y) / m * 1000.0) / 1000.0;
    double m2 = round((0.0300 - 31.4424 * x + 30.0717 * y) / m * 1000.0) / 1000.0;
    return table_value(DaylightBasis, 0, wl) + m1 * table_value(DaylightBasis, 1, wl) + m2 * table_value(DaylightBasis, 2, wl);
}

static double planck_value(double temp, double wl)
{
    double c2 = 1.435e7;
    return 100.0 * pow(560.0 / wl, 5) * (exp(c2 / (temp * 560.0)) - 1.0) / (exp(c2 / (temp * wl)) - 1.0);
}

/* Row in FSeries of an F-series illuminant (F1, F2, F3, F7, F8, F9, F10, F11, F12 in the numbering), or -1. */
static int fseries_row(int type)
{
    static const int rows[] = {-1, 0, 1, 2, -1, 3, 4, 5, 6};
    return type >= IL_F1 && type <= IL_F12 ? rows[type - IL_F1] : -1;
}

/* Power of an F-series illuminant at a wavelength, averaged with triangular weights over the sampling step, so
 * that its lines between the samples (5 nm apart in the table) still count. */
static double fseries_value(const double *table, double wl, double step)
{
    int half = step > FSERIES_STEP ? (int)(step / FSERIES_STEP) : 1;
    double sum = 0;
    for (int k = 1 - half; k < half; k++) {
        double pos = (wl + k * FSERIES_STEP - FSERIES_START) / FSERIES_STEP;
        if (pos < 0 || pos > FSERIES_COUNT - 1) continue;
        int i = (int)pos < FSERIES_COUNT - 1 ? (int)pos : FSERIES_COUNT - 2;
        sum += (1.0 - fabs((double)k) / half) * (table[i] + (table[i + 1] - table[i]) * (pos - i));
    }
    return sum / half;
}

static int illuminant_supported(int type)
{
    return type == IL_D50 || type == IL_D55 || type == IL_D65 || type == IL_D75 || type == IL_DAYLIGHT ||
           type == IL_TUNGSTEN || type == IL_A || type == IL_STUDIO_TUNGSTEN || type == IL_E || fseries_row(type) >= 0;
}

/* Power of an illuminant at a wavelength; a custom curve without its own sampling takes the sample's. */
static double illuminant_value(const XRIlluminant *il, double wl, double start, double step)
{
    switch (il->type) {
    case IL_D50: return daylight_value(5000 * 1.4388 / 1.438, wl);
    case IL_D55: return daylight_value(5500 * 1.4388 / 1.438, wl);
    case IL_D65: case IL_DAYLIGHT: return daylight_value(6500 * 1.4388 / 1.438, wl);
    case IL_D75: return daylight_value(7500 * 1.4388 / 1.438, wl);
    case IL_A: case IL_TUNGSTEN: return planck_value(2856, wl);
    case IL_STUDIO_TUNGSTEN: return planck_value(3200, wl);
    case IL_E: return 100.0;
    default: break;
    }
    if (fseries_row(il->type) >= 0) return fseries_value(FSeries[fseries_row(il->type)], wl, step);
    if (il->hasParams) { start = il->start; step = il->step; }
    double pos = (wl - start) / step;
    if (il->count == 0) return 0;
    if (pos <= 0) return il->spd[0];
    if (pos >= il->count - 1) return il->spd[il->count - 1];
    int i = (int)pos;
    return il->spd[i] + (il->spd[i + 1] - il->spd[i]) * (pos - i);
}

static XRIlluminant *illuminant_standard(int type)
{
    XRIlluminant *il = calloc(1, sizeof(XRIlluminant));
    il->tag = TAG_ILLUM;
    il->type = type;
    return il;
}

/* XYZ (white Y = 100) of reflectances sampled at start + i * step, and the white of the illuminant. */
static void spectral_to_xyz(const double *refl, int count, double start, double step, const XRIlluminant *il,
                            int observer, double *xyz, double *white)
{
    const double(*cmf)[3] = observer == 1 ? Cie1964 : Cie1931;
    double sum[3] = {0, 0, 0}, w[3] = {0, 0, 0};
    for (int i = 0; i < count; i++) {
        double wl = start + i * step, s = illuminant_value(il, wl, start, step);
        for (int k = 0; k < 3; k++) {
            double weight = s * table_value(cmf, k, wl);
            sum[k] += refl[i] * weight;
            w[k] += weight;
        }
    }
    double norm = w[1] > 0 ? 100.0 / w[1] : 0;
    for (int k = 0; k < 3; k++) {
        xyz[k] = sum[k] * norm;
        if (white) white[k] = w[k] * norm;
    }
}

/* Weights T (3 x n) with T * reflectance = XYZ / 100, for the Lab to spectral solvers. */
static void spectral_weights(const XRIlluminant *il, int n, double start, double step, double *T, double *white)
{
    double ones[VARIANCE_MAX * 2], xyz[3];
    for (int i = 0; i < n; i++) ones[i] = 1.0;
    spectral_to_xyz(ones, n, start, step, il, 0, xyz, white);
    double wy = 0;
    for (int i = 0; i < n; i++) wy += illuminant_value(il, start + i * step, start, step) * table_value(Cie1931, 1, start + i * step);
    for (int k = 0; k < 3; k++)
        for (int i = 0; i < n; i++)
            T[k * n + i] = illuminant_value(il, start + i * step, start, step) * table_value(Cie1931, k, start + i * step) / wy;
}

/* Solves A x = b in place (A is m x m, row-major) by Gaussian elimination with partial pivoting. */
static int solve(double *A, double *b, int m)
{
    for (int c = 0; c < m; c++) {
        int p = c;
        for (int r = c + 1; r < m; r++)
            if (fabs(A[r * m + c]) > fabs(A[p * m + c])) p = r;
        if (fabs(A[p * m + c]) < 1e-300) return 0;
        if (p != c) {
            for (int k = 0; k < m; k++) { double t = A[c * m + k]; A[c * m + k] = A[p * m + k]; A[p * m + k] = t; }
            double t = b[c]; b[c] = b[p]; b[p] = t;
        }
        for (int r = c + 1; r < m; r++) {
            double f = A[r * m + c] / A[c * m + c];
            if (f == 0) continue;
            for (int k = c; k < m; k++) A[r * m + k] -= f * A[c * m + k];
            b[r] -= f * b[c];
        }
    }
    for (int r = m - 1; r >= 0; r--) {
        double s = b[r];
        for (int k = r + 1; k < m; k++) s -= A[r * m + k] * b[k];
        b[r] = s / A[r * m + r];
    }
    return 1;
}

/* The smoothest reflectance curve (least slope squared, Burns) in 0..1 whose XYZ matches target (Y of white
 * = 1): Newton iteration on rho = (tanh z + 1) / 2; if that fails, the linear solution clipped to 0..1. */
static void xyz_to_reflectance(const double *T, int n, const double *target, double *rho)
{
    int m = n + 3;
    double *A = calloc(m * m, sizeof(double)), *F = calloc(m, sizeof(double)), z[VARIANCE_MAX * 2] = {0};
    double lambda[3] = {0, 0, 0};
    int ok = 0;
    for (int it = 0; it < 100 && !ok; it++) {
        double tl[VARIANCE_MAX * 2], d1[VARIANCE_MAX * 2], d2[VARIANCE_MAX * 2];
        memset(A, 0, m * m * sizeof(double));
        for (int i = 0; i < n; i++) {
            double th = tanh(z[i]), sech2 = 1.0 - th * th;
            d1[i] = sech2 / 2.0;
            d2[i] = -sech2 * th;
            tl[i] = T[i] * lambda[0] + T[n + i] * lambda[1] + T[2 * n + i] * lambda[2];
            rho[i] = (th + 1.0) / 2.0;
        }
        double norm = 0;
        for (int i = 0; i < n; i++) {
            double dz = (i == 0 || i == n - 1 ? 1.0 : 2.0) * z[i] - (i > 0 ? z[i - 1] : 0) - (i < n - 1 ? z[i + 1] : 0);
            F[i] = dz + d1[i] * tl[i];
            A[i * m + i] = (i == 0 || i == n - 1 ? 1.0 : 2.0) + d2[i] * tl[i];
            if (i > 0) A[i * m + i - 1] = -1.0;
            if (i < n - 1) A[i * m + i + 1] = -1.0;
            for (int k = 0; k < 3; k++) {
                A[i * m + n + k] = d1[i] * T[k * n + i];
                A[(n + k) * m + i] = T[k * n + i] * d1[i];
            }
        }
        for (int k = 0; k < 3; k++) {
            double s = 0;
            for (int i = 0; i < n; i++) s += T[k * n + i] * rho[i];
            F[n + k] = s - target[k];
        }
        for (int i = 0; i < m; i++) norm = fmax(norm, fabs(F[i]));
        if (norm < 1e-9) { ok = 1; break; }
        for (int i = 0; i < m; i++) F[i] = -F[i];
        if (!solve(A, F, m)) break;
        for (int i = 0; i < n; i++) z[i] = fmin(18.0, fmax(-18.0, z[i] + F[i]));
        for (int k = 0; k < 3; k++) lambda[k] += F[n + k];
        if (!isfinite(lambda[0]) || !isfinite(lambda[1]) || !isfinite(lambda[2])) break;
    }
    double check[3] = {0, 0, 0};
    for (int k = 0; k < 3; k++)
        for (int i = 0; i < n; i++) check[k] += T[k * n + i] * rho[i];
    if (!ok && !(fabs(check[0] - target[0]) < 1e-4 && fabs(check[1] - target[1]) < 1e-4 && fabs(check[2] - target[2]) < 1e-4)) {
        memset(A, 0, m * m * sizeof(double));
        memset(F, 0, m * sizeof(double));
        for (int i = 0; i < n; i++) {
            A[i * m + i] = (i == 0 || i == n - 1) ? 1.0 : 2.0;
            if (i > 0) A[i * m + i - 1] = -1.0;
            if (i < n - 1) A[i * m + i + 1] = -1.0;
            for (int k = 0; k < 3; k++) A[i * m + n + k] = A[(n + k) * m + i] = T[k * n + i];
        }
        for (int k = 0; k < 3; k++) F[n + k] = target[k];
        if (solve(A, F, m))
            for (int i = 0; i < n; i++) rho[i] = fmin(1.0, fmax(0.0, F[i]));
    }
    free(A);
    free(F);
}

static XRColor *lab_to_spectral(const double *lab, const XRIlluminant *il)
{
    const int n = 36;
    double T[3 * 36], white[3], xyz[3], target[3], rho[36];
    spectral_weights(il, n, 380, 10, T, white);
    lab_to_xyz(lab, white, xyz);
    for (int k = 0; k < 3; k++) target[k] = xyz[k] / 100.0;
    /* Keep the target strictly inside the object colours so the curve stays within 0..1. */
    double y = target[1];
    if (y > 0.9999) for (int k = 0; k < 3; k++) target[k] *= 0.9999 / y;
    if (y < 1e-4) for (int k = 0; k < 3; k++) target[k] = white[k] / 100.0 * 1e-4;
    xyz_to_reflectance(T, n, target, rho);
    return spectral_new(rho, n, 380, 10);
}

/* ---------------------------------------------------------------- conversions */

static int channels_of(int space)
{
    switch (space) {
    case CS_GRAY: return 1;
    case CS_CMYK: return 4;
    default: return 3;
    }
}

/* Converts a colour into a colour space. Lab, LCh and XYZ are D50, RGB is sRGB 0-255; a spectral colour is
 * seen under the definition's illuminant and observer (D50 2 degrees without one). */
static XRColor *convert(const XRColor *in, int space, const XRColorSpaceDef *def, int *status)
{
    double xyz[3], white[3], out[3];
    XRIlluminant d50 = {TAG_ILLUM, IL_D50, 0, NULL, 0, 0, 0};
    const XRIlluminant *il = def && def->illuminant ? def->illuminant : &d50;
    int observer = def ? def->observer : 0;
    memcpy(white, D50White, sizeof white);
    if (in->count < 3 && in->space != CS_SPECTRAL) { SET(status, XR_ERROR); return NULL; }
    switch (in->space) {
    case CS_SPECTRAL:
        spectral_to_xyz(in->coords, in->count, in->start, in->step, il, observer, xyz, white);
        break;
    case CS_XYZ: memcpy(xyz, in->coords, sizeof xyz); break;
    case CS_LAB: lab_to_xyz(in->coords, white, xyz); break;
    case CS_LCH: { double lab[3]; lch_to_lab(in->coords, lab); lab_to_xyz(lab, white, xyz); break; }
    case CS_RGB: srgb_to_xyz(in->coords, white, xyz); break;
    default: SET(status, XR_UNSUPPORTED); return NULL;
    }
    switch (space) {
    case CS_XYZ: memcpy(out, xyz, sizeof out); break;
    case CS_LAB: xyz_to_lab(xyz, white, out); break;
    case CS_LCH: { double lab[3]; xyz_to_lab(xyz, white, lab); lab_to_lch(lab, out); break; }
    case CS_RGB: xyz_to_srgb(xyz, white, out); break;
    default: SET(status, XR_UNSUPPORTED); return NULL;
    }
    SET(status, XR_OK);
    return color_new(space, out, 3);
}

/* ---------------------------------------------------------------- library, licence, strings */

EXPORT int XRGetLicenseErrorStatus(void) { return XR_LICENSE_ERROR; }

/* Test switch only: no code of the program calls it. */
EXPORT void PrismStandInSetLicensedForTests(int licensed) { g_licensed = licensed != 0; }

typedef struct { uint32_t size; } PrismOptions;
static int g_token = 1;

EXPORT void *XRPrismInitializeLibrary(PrismOptions *options, int *status)
{
    if (!options || options->size < sizeof(PrismOptions)) { SET(status, XR_ERROR); return NULL; }
    SET(status, XR_OK);
    return &g_token;
}

EXPORT void XRPrismFinalizeLibrary(void *token) { (void)token; }

/* The licence path and customer name are taken, and the licence stays refused whatever they are. */
EXPORT void XRSetLicensePath(XRUniString *path, int *status) { (void)path; LICENSED_OR(status, ); SET(status, XR_OK); }
EXPORT void XRSetLicenseCustomerName(XRUniString *name, int *status) { (void)name; LICENSED_OR(status, ); SET(status, XR_OK); }

EXPORT XRUniString *XRUniStringCreate(const uint16_t *value) { return value ? string_from_u16(value) : NULL; }
EXPORT void XRUniStringRelease(XRUniString *str)
{
    if (!str || str->tag != TAG_STRING) return;
    str->tag = 0;
    free(str->data);
    free(str);
}
EXPORT const uint16_t *XRUniStringCopyCStringData(XRUniString *str) { return str && str->tag == TAG_STRING ? str->data : NULL; }

/* ---------------------------------------------------------------- colour objects */

EXPORT XRColor *XRColorCreate(const double *coords, int32_t count, int space, void *userData, int32_t *status)
{
    (void)userData;
    LICENSED_OR(status, NULL);
    if (!coords || count <= 0) { SET(status, XR_ERROR); return NULL; }
    SET(status, XR_OK);
    return color_new(space, coords, count);
}

EXPORT void XRColorRelease(XRColor *color) { color_free(color); }

EXPORT int XRColorGetColorSpace(XRColor *color, int32_t *status)
{
    LICENSED_OR(status, CS_UNKNOWN);
    if (!color || color->tag != TAG_COLOR) { SET(status, XR_ERROR); return CS_UNKNOWN; }
    SET(status, XR_OK);
    return color->space;
}

EXPORT void XRColorSetSpectralParams(XRColor *color, double start, double step, int32_t *status)
{
    LICENSED_OR(status, );
    if (!color || color->tag != TAG_COLOR || color->space != CS_SPECTRAL || step <= 0) { SET(status, XR_ERROR); return; }
    color->start = start;
    color->step = step;
    color->hasParams = 1;
    SET(status, XR_OK);
}

EXPORT void XRColorGetSpectralParams(XRColor *color, double *start, double *end, double *step, int32_t *status)
{
    LICENSED_OR(status, );
    if (!color || color->tag != TAG_COLOR || color->space != CS_SPECTRAL) { SET(status, XR_ERROR); return; }
    *start = color->start;
    *step = color->step;
    *end = color->start + (color->count - 1) * color->step;
    SET(status, XR_OK);
}

EXPORT int32_t XRColorGetNumberOfCoordinates(XRColor *color, int32_t *status)
{
    LICENSED_OR(status, 0);
    if (!color || color->tag != TAG_COLOR) { SET(status, XR_ERROR); return 0; }
    SET(status, XR_OK);
    return color->count;
}

EXPORT int32_t XRColorGetCoordinates(XRColor *color, double *out, int32_t *status)
{
    LICENSED_OR(status, 0);
    if (!color || color->tag != TAG_COLOR) { SET(status, XR_ERROR); return 0; }
    if (out) memcpy(out, color->coords, color->count * sizeof(double));
    SET(status, XR_OK);
    return color->count;
}

/* Binary form of colours: "XRCA", count, then per colour: space, coordinate count, spectral start and step,
 * coordinates (little-endian int32 and double). */
static uint32_t serialize(XRColor **colors, uint32_t count, uint8_t *out, uint32_t capacity, uint32_t *needed)
{
    uint32_t size = 8;
    for (uint32_t i = 0; i < count; i++) {
        if (!colors[i] || colors[i]->tag != TAG_COLOR) return XR_ERROR;
        size += 24 + 8 * colors[i]->count;
    }
    *needed = size;
    if (!out) return XR_OK;
    if (capacity < size) return XR_ERROR;
    uint8_t *p = out;
    memcpy(p, "XRCA", 4); p += 4;
    memcpy(p, &count, 4); p += 4;
    for (uint32_t i = 0; i < count; i++) {
        int32_t head[2] = {colors[i]->space, colors[i]->count};
        memcpy(p, head, 8); p += 8;
        memcpy(p, &colors[i]->start, 8); p += 8;
        memcpy(p, &colors[i]->step, 8); p += 8;
        memcpy(p, colors[i]->coords, 8 * colors[i]->count); p += 8 * colors[i]->count;
    }
    return XR_OK;
}

EXPORT int32_t XRColorGetData(XRColor *color, uint8_t *out, uint32_t capacity, uint32_t *outSize)
{
    if (!g_licensed) return XR_LICENSE_ERROR;
    return serialize(&color, 1, out, capacity, outSize);
}

EXPORT int XRColorArrayGetData(XRColor **colors, uint32_t count, uint8_t *out, uint32_t capacity, uint32_t *outSize)
{
    if (!g_licensed) return XR_LICENSE_ERROR;
    return serialize(colors, count, out, capacity, outSize);
}

/* ---------------------------------------------------------------- illuminants and colour space definitions */

EXPORT XRIlluminant *XRIlluminantCreateForStandard(int type, int *status)
{
    LICENSED_OR(status, NULL);
    if (!illuminant_supported(type)) { SET(status, XR_UNSUPPORTED); return NULL; }
    SET(status, XR_OK);
    return illuminant_standard(type);
}

EXPORT XRIlluminant *XRIlluminantCreateForCustom(XRColor *curve, int *status)
{
    LICENSED_OR(status, NULL);
    if (!curve || curve->tag != TAG_COLOR || curve->space != CS_SPECTRAL) { SET(status, XR_ERROR); return NULL; }
    XRIlluminant *il = illuminant_standard(IL_CUSTOM);
    il->count = curve->count;
    il->spd = malloc(curve->count * sizeof(double));
    memcpy(il->spd, curve->coords, curve->count * sizeof(double));
    il->start = curve->start;
    il->step = curve->step;
    il->hasParams = curve->hasParams;
    SET(status, XR_OK);
    return il;
}

static void illuminant_free(XRIlluminant *il)
{
    if (!il || il->tag != TAG_ILLUM) return;
    il->tag = 0;
    free(il->spd);
    free(il);
}

EXPORT void XRIlluminantRelease(XRIlluminant *il) { illuminant_free(il); }

static XRIlluminant *illuminant_copy(const XRIlluminant *il)
{
    XRIlluminant *c = malloc(sizeof(XRIlluminant));
    *c = *il;
    if (il->spd) {
        c->spd = malloc(il->count * sizeof(double));
        memcpy(c->spd, il->spd, il->count * sizeof(double));
    }
    return c;
}

static XRColorSpaceDef *definition_new(int space, int illuminant)
{
    if (!g_licensed) return NULL;
    XRColorSpaceDef *d = calloc(1, sizeof(XRColorSpaceDef));
    d->tag = TAG_DEF;
    d->space = space;
    d->illuminant = illuminant_standard(illuminant);
    return d;
}

EXPORT XRColorSpaceDef *XRCreateD502degLabColorSpaceDefinition(void) { return definition_new(CS_LAB, IL_D50); }
EXPORT XRColorSpaceDef *XRCreateD502degLchColorSpaceDefinition(void) { return definition_new(CS_LCH, IL_D50); }
EXPORT XRColorSpaceDef *XRCreateD502degXYZColorSpaceDefinition(void) { return definition_new(CS_XYZ, IL_D50); }
EXPORT XRColorSpaceDef *XRCreate_sRGB_ColorSpaceDefinition(void) { return definition_new(CS_RGB, IL_D65); }

EXPORT void XRColorSpaceDefinitionRelease(XRColorSpaceDef *d)
{
    if (!d || d->tag != TAG_DEF) return;
    d->tag = 0;
    illuminant_free(d->illuminant);
    free(d);
}

EXPORT void XRSetColorSpaceDefinitionIlluminant(XRColorSpaceDef *d, XRIlluminant *il, int *status)
{
    LICENSED_OR(status, );
    if (!d || d->tag != TAG_DEF || !il || il->tag != TAG_ILLUM) { SET(status, XR_ERROR); return; }
    illuminant_free(d->illuminant);
    d->illuminant = illuminant_copy(il);
    SET(status, XR_OK);
}

EXPORT void XRSetColorSpaceDefinitionObserverCurve(XRColorSpaceDef *d, int observer, int *status)
{
    LICENSED_OR(status, );
    if (!d || d->tag != TAG_DEF || observer < 0 || observer > 1) { SET(status, XR_UNSUPPORTED); return; }
    d->observer = observer;
    SET(status, XR_OK);
}

/* ---------------------------------------------------------------- conversions (exports) */

EXPORT XRColor *XRConvertColor(XRColor *in, int space, int *status)
{
    LICENSED_OR(status, NULL);
    if (!in || in->tag != TAG_COLOR) { SET(status, XR_ERROR); return NULL; }
    return convert(in, space, NULL, status);
}

/* The colours are seen under the illuminant (set on the definition too) with the definition's observer. The
 * Lab reference white is that illuminant's own (no adaptation is asked for); sRGB output is adapted to D65. */
EXPORT XRColor **XRConvertColorsWithColorSpaceDefinitionAndChromaticAdaptation(XRColor **in, int count,
    XRIlluminant *illuminant, XRColorSpaceDef *def, int adaptation, int *status)
{
    (void)adaptation;
    LICENSED_OR(status, NULL);
    if (!in || count <= 0 || !def || def->tag != TAG_DEF) { SET(status, XR_ERROR); return NULL; }
    XRColorSpaceDef view = *def;
    if (illuminant && illuminant->tag == TAG_ILLUM) view.illuminant = illuminant;
    XRColor **block = (XRColor **)pointer_block(count);
    for (int i = 0; i < count; i++) {
        block[i] = in[i] && in[i]->tag == TAG_COLOR ? convert(in[i], def->space, &view, status) : NULL;
        if (!block[i]) { if (status && *status == XR_OK) *status = XR_ERROR; return NULL; }
    }
    return block;
}

EXPORT XRColor *XRConvertLabToSpectralWithIlluminant(XRColor *lab, int type, int *status)
{
    LICENSED_OR(status, NULL);
    if (!lab || lab->tag != TAG_COLOR || lab->space != CS_LAB) { SET(status, XR_ERROR); return NULL; }
    if (!illuminant_supported(type)) { SET(status, XR_UNSUPPORTED); return NULL; }
    XRIlluminant il = {TAG_ILLUM, type, 0, NULL, 0, 0, 0};
    SET(status, XR_OK);
    return lab_to_spectral(lab->coords, &il);
}

EXPORT XRColor *XRConvertLabToSpectralWithIlluminantCurve(XRColor *lab, XRColor *curve, int observer, int *status)
{
    (void)observer;
    LICENSED_OR(status, NULL);
    if (!lab || lab->tag != TAG_COLOR || lab->space != CS_LAB || !curve || curve->tag != TAG_COLOR ||
        curve->space != CS_SPECTRAL) { SET(status, XR_ERROR); return NULL; }
    XRIlluminant il = {TAG_ILLUM, IL_CUSTOM, curve->count, curve->coords, curve->start, curve->step, 1};
    SET(status, XR_OK);
    return lab_to_spectral(lab->coords, &il);
}

/* ---------------------------------------------------------------- tints */

/* Reflectances at other tint percentages, interpolated per wavelength between the nearest given tints in
 * the Yule-Nielsen space (R^(1/2)), which is near linear in tint for halftones. */
EXPORT XRColor **XRInterpolateTints(XRColor **colors, const double *inTints, int numIn, const double *outTints,
                                    int numOut, int *status)
{
    LICENSED_OR(status, NULL);
    if (!colors || numIn < 2 || numOut <= 0) { SET(status, XR_ERROR); return NULL; }
    int n = colors[0]->count;
    int *order = malloc(numIn * sizeof(int));
    for (int i = 0; i < numIn; i++) {
        if (!colors[i] || colors[i]->tag != TAG_COLOR || colors[i]->space != CS_SPECTRAL || colors[i]->count != n) {
            free(order);
            SET(status, XR_ERROR);
            return NULL;
        }
        order[i] = i;
    }
    for (int i = 1; i < numIn; i++)
        for (int j = i; j > 0 && inTints[order[j]] < inTints[order[j - 1]]; j--) { int t = order[j]; order[j] = order[j - 1]; order[j - 1] = t; }
    XRColor **block = (XRColor **)pointer_block(numOut);
    for (int o = 0; o < numOut; o++) {
        int seg = 0;
        while (seg < numIn - 2 && outTints[o] > inTints[order[seg + 1]]) seg++;
        const XRColor *a = colors[order[seg]], *b = colors[order[seg + 1]];
        double ta = inTints[order[seg]], tb = inTints[order[seg + 1]], f = tb != ta ? (outTints[o] - ta) / (tb - ta) : 0;
        XRColor *c = spectral_new(NULL, n, a->start, a->step);
        for (int i = 0; i < n; i++) {
            double v = sqrt(fmax(0, a->coords[i])) * (1 - f) + sqrt(fmax(0, b->coords[i])) * f;
            c->coords[i] = fmax(0, v) * fmax(0, v);
        }
        block[o] = c;
    }
    free(order);
    SET(status, XR_OK);
    return block;
}

/* ---------------------------------------------------------------- harmonies in LCh */

static Coord3 harmony(const double *lch, double dL, double dH, int *status)
{
    Coord3 r = {{0, 0, 0}};
    LICENSED_OR(status, r);
    if (!lch) { SET(status, XR_ERROR); return r; }
    r.c[0] = fmin(100.0, fmax(0.0, lch[0] + dL));
    r.c[1] = lch[1];
    r.c[2] = fmod(fmod(lch[2] + dH, 360.0) + 360.0, 360.0);
    SET(status, XR_OK);
    return r;
}

/* Monochromatic: the same hue and chroma, a quarter of the lightness range darker or lighter. */
EXPORT Coord3 XRComputeHueMonochromaticLowLChWrapper(const double *lch, int *s) { return harmony(lch, -25, 0, s); }
EXPORT Coord3 XRComputeHueMonochromaticHighLChWrapper(const double *lch, int *s) { return harmony(lch, 25, 0, s); }
EXPORT Coord3 XRComputeNearNeighborMinus30LChWrapper(const double *lch, int *s) { return harmony(lch, 0, -30, s); }
EXPORT Coord3 XRComputeNearNeighborPlus30LChWrapper(const double *lch, int *s) { return harmony(lch, 0, 30, s); }
EXPORT Coord3 XRComputeFarNeighborMinus150LChWrapper(const double *lch, int *s) { return harmony(lch, 0, -150, s); }
EXPORT Coord3 XRComputeFarNeighborPlus150LChWrapper(const double *lch, int *s) { return harmony(lch, 0, 150, s); }
EXPORT Coord3 XRComputeTriadicMinusLChWrapper(const double *lch, int *s) { return harmony(lch, 0, -120, s); }
EXPORT Coord3 XRComputeTriadicPlusLChWrapper(const double *lch, int *s) { return harmony(lch, 0, 120, s); }
EXPORT Coord3 XRComputeComplementaryLchWrapper(const double *lch, int *s) { return harmony(lch, 0, 180, s); }

/* ---------------------------------------------------------------- delta E */

EXPORT double XRCalculateDeltaEWrapper(const double *lab1, const double *lab2, int *status)
{
    LICENSED_OR(status, 0);
    SET(status, XR_OK);
    return delta_e76(lab1, lab2);
}

EXPORT double XRCalculateDeltaE94WithLchWrapper(const double *lab1, const double *lab2, double kL, double kC, double kH, int *status)
{
    LICENSED_OR(status, 0);
    SET(status, XR_OK);
    return delta_e94(lab1, lab2, kL, kC, kH);
}

EXPORT double XRCalculateDeltaECMCWrapper(const double *lab1, const double *lab2, double l, double c, int *status)
{
    LICENSED_OR(status, 0);
    SET(status, XR_OK);
    return delta_ecmc(lab1, lab2, l, c);
}

EXPORT double XRCalculateDeltaE2000LabWrapper(const double *lab1, const double *lab2, double kL, double kC, double kH, int *status)
{
    LICENSED_OR(status, 0);
    SET(status, XR_OK);
    return delta_e2000(lab1, lab2, kL, kC, kH);
}

/* ---------------------------------------------------------------- centroids */

/* 267 named hue regions (D50 Lab centroids): 17 hue families in 15 lightness/chroma grades, 7 yellowish
 * pinks and 5 neutrals. Categories are the engine's category names (Core/Strings/ColorCategories). */
typedef struct { const char *name; const char *category; double hue; } HueFamily;
static const HueFamily Hues[17] = {
    {"Red", "Red, Pink", 22}, {"Reddish Orange", "Reddish Orange, Reddish Brown", 40}, {"Orange", "Orange, Brown", 57},
    {"Orange Yellow", "Orange, Yellow, Yellowish Brown", 72}, {"Yellow", "Yellow, Olive, Brown", 88},
    {"Greenish Yellow", "Greenish Yellow, Olive", 102}, {"Yellow Green", "Yellow, Green, Olive, Green", 118},
    {"Yellowish Green", "Yellowish Green", 135}, {"Green", "Green", 157}, {"Bluish Green", "Bluish Green", 182},
    {"Greenish Blue", "Greenish Blue", 210}, {"Blue", "Blue", 242}, {"Purplish Blue", "Purplish Blue", 272},
    {"Violet", "Violet", 295}, {"Purple", "Purple", 315}, {"Reddish Purple", "Reddish Purple", 335},
    {"Purplish Red", "Purplish Pink, Purplish Red", 355}};
typedef struct { const char *name; double l, c; } Grade;
static const Grade Grades[15] = {
    {"Vivid", 55, 75}, {"Brilliant", 72, 55}, {"Strong", 50, 58}, {"Deep", 35, 45}, {"Very Deep", 22, 30},
    {"Very Light", 88, 22}, {"Light", 75, 32}, {"Moderate", 55, 32}, {"Dark", 38, 26}, {"Very Dark", 20, 15},
    {"Very Pale", 88, 8}, {"Pale", 72, 11}, {"Grayish", 52, 11}, {"Dark Grayish", 34, 8}, {"Blackish", 16, 4}};
static const Grade PinkGrades[7] = {{"Vivid", 78, 40}, {"Strong", 74, 30}, {"Deep", 64, 30}, {"Light", 84, 20},
                                    {"Moderate", 72, 20}, {"Dark", 60, 18}, {"Pale", 86, 10}};
static const Grade Neutrals[5] = {{"White", 96, 0}, {"Light Gray", 78, 0}, {"Medium Gray", 58, 0}, {"Dark Gray", 36, 0}, {"Black", 12, 0}};
#define CENTROID_COUNT 267

static void centroid(int number, double *lab, char *name, char *category)
{
    int i = number - 1;
    double lch[3];
    const char *cat;
    if (i < 255) {
        const HueFamily *h = &Hues[i / 15];
        const Grade *g = &Grades[i % 15];
        lch[0] = g->l; lch[1] = g->c; lch[2] = h->hue;
        if (name) snprintf(name, 256, "%s %s", g->name, h->name);
        cat = h->category;
    } else if (i < 262) {
        const Grade *g = &PinkGrades[i - 255];
        lch[0] = g->l; lch[1] = g->c; lch[2] = 48;
        if (name) snprintf(name, 256, "%s Yellowish Pink", g->name);
        cat = "Yellowish Pink";
    } else {
        const Grade *g = &Neutrals[i - 262];
        lch[0] = g->l; lch[1] = 0; lch[2] = 0;
        if (name) snprintf(name, 256, "%s", g->name);
        cat = "White, Gray, Black";
    }
    if (category) snprintf(category, 256, "%s", cat);
    lch_to_lab(lch, lab);
}

EXPORT Coord3 XRGetCentroidLabColorWrapper(int number, int *status)
{
    Coord3 r = {{0, 0, 0}};
    LICENSED_OR(status, r);
    if (number < 1 || number > CENTROID_COUNT) { SET(status, XR_ERROR); return r; }
    centroid(number, r.c, NULL, NULL);
    SET(status, XR_OK);
    return r;
}

/* The centroid nearest to a D50 Lab colour by delta E 2000. */
EXPORT void XRLookupCentroidLabWrapper(const double *lab, int *index, char *name, char *category, int *status)
{
    LICENSED_OR(status, );
    if (!lab) { SET(status, XR_ERROR); return; }
    int best = 1;
    double bestDe = 1e30, c[3];
    for (int n = 1; n <= CENTROID_COUNT; n++) {
        centroid(n, c, NULL, NULL);
        double de = delta_e2000(lab, c, 1, 1, 1);
        if (de < bestDe) { bestDe = de; best = n; }
    }
    centroid(best, c, name, category);
    *index = best;
    SET(status, XR_OK);
}

/* ---------------------------------------------------------------- profiles (Little CMS) */

/* Opens a profile file, or one of the virtual profiles "*Lab" (D50), "*XYZ", "*sRGB", "*Gray22". */
static cmsHPROFILE open_profile(const char *path)
{
    if (!path) return NULL;
    if (strcmp(path, "*Lab") == 0) return cmsCreateLab4Profile(NULL);
    if (strcmp(path, "*XYZ") == 0) return cmsCreateXYZProfile();
    if (strcmp(path, "*sRGB") == 0) return cmsCreate_sRGBProfile();
    if (strcmp(path, "*Gray22") == 0) {
        cmsToneCurve *curve = cmsBuildGamma(NULL, 2.2);
        cmsHPROFILE p = cmsCreateGrayProfile(cmsD50_xyY(), curve);
        cmsFreeToneCurve(curve);
        return p;
    }
    return cmsOpenProfileFromFile(path, "r");
}

static int space_from_signature(cmsColorSpaceSignature sig)
{
    switch (sig) {
    case cmsSigXYZData: return CS_XYZ;
    case cmsSigLabData: return CS_LAB;
    case cmsSigLuvData: return 2;
    case cmsSigYCbCrData: return 3;
    case cmsSigYxyData: return 4;
    case cmsSigRgbData: return CS_RGB;
    case cmsSigGrayData: return CS_GRAY;
    case cmsSigHsvData: return 7;
    case cmsSigHlsData: return 8;
    case cmsSigCmykData: return CS_CMYK;
    case cmsSigCmyData: return CS_CMY;
    case cmsSig5colorData: case cmsSigMCH5Data: return 13;
    case cmsSig6colorData: case cmsSigMCH6Data: return 14;
    case cmsSig7colorData: case cmsSigMCH7Data: return 15;
    case cmsSig8colorData: case cmsSigMCH8Data: return 16;
    default: return CS_UNKNOWN;
    }
}

EXPORT XRProfile *XRProfileFromPathCreate(XRUniString *path, int32_t *status)
{
    LICENSED_OR(status, NULL);
    char *p = string_to_utf8(path);
    cmsHPROFILE h = open_profile(p);
    free(p);
    if (!h) { SET(status, XR_ERROR); return NULL; }
    XRProfile *prof = calloc(1, sizeof(XRProfile));
    prof->tag = TAG_PROFILE;
    prof->profile = h;
    SET(status, XR_OK);
    return prof;
}

EXPORT void XRProfileRelease(XRProfile *prof)
{
    if (!prof || prof->tag != TAG_PROFILE) return;
    prof->tag = 0;
    cmsCloseProfile(prof->profile);
    free(prof);
}

EXPORT XRUniString *XRProfileGetDescription(XRProfile *prof, int32_t *status)
{
    LICENSED_OR(status, NULL);
    if (!prof || prof->tag != TAG_PROFILE) { SET(status, XR_ERROR); return NULL; }
    wchar_t buffer[512];
    if (cmsGetProfileInfo(prof->profile, cmsInfoDescription, "en", "US", buffer, 512) == 0) { SET(status, XR_MISS_TAG); return NULL; }
    SET(status, XR_OK);
    return string_from_wchar(buffer);
}

EXPORT int XRProfileGetColorSpace(XRProfile *prof, int32_t *status)
{
    LICENSED_OR(status, CS_UNKNOWN);
    if (!prof || prof->tag != TAG_PROFILE) { SET(status, XR_ERROR); return CS_UNKNOWN; }
    SET(status, XR_OK);
    return space_from_signature(cmsGetColorSpace(prof->profile));
}

/* The ICC device class signature, e.g. "mntr", "prtr", "spac". */
EXPORT XRUniString *XRProfileGetDeviceClass(XRProfile *prof, int32_t *status)
{
    LICENSED_OR(status, NULL);
    if (!prof || prof->tag != TAG_PROFILE) { SET(status, XR_ERROR); return NULL; }
    uint32_t sig = cmsGetDeviceClass(prof->profile);
    char text[5] = {(char)(sig >> 24), (char)(sig >> 16), (char)(sig >> 8), (char)sig, 0};
    SET(status, XR_OK);
    return string_from_utf8(text);
}

typedef struct { int year, month, day, hour, minute, second; } XRDateTime;

/* Creation date of the profile at a path, from its header. */
EXPORT XRDateTime XRProfileGetCreationTime(XRUniString *path, int32_t *status)
{
    XRDateTime dt = {0, 0, 0, 0, 0, 0};
    LICENSED_OR(status, dt);
    char *p = string_to_utf8(path);
    cmsHPROFILE h = open_profile(p);
    free(p);
    struct tm tm;
    if (!h) { SET(status, XR_ERROR); return dt; }
    if (cmsGetHeaderCreationDateTime(h, &tm)) {
        dt.year = tm.tm_year + 1900; dt.month = tm.tm_mon + 1; dt.day = tm.tm_mday;
        dt.hour = tm.tm_hour; dt.minute = tm.tm_min; dt.second = tm.tm_sec;
    }
    cmsCloseProfile(h);
    SET(status, XR_OK);
    return dt;
}

/* Names of the colorants past the first four (colorantTableTag). */
EXPORT int XRProfileGetExtraColorNamesWrapper(XRProfile *prof, XRUniString **names, int32_t count, int32_t *status)
{
    LICENSED_OR(status, 0);
    if (!prof || prof->tag != TAG_PROFILE) { SET(status, XR_ERROR); return 0; }
    cmsNAMEDCOLORLIST *list = cmsReadTag(prof->profile, cmsSigColorantTableTag);
    if (!list) { SET(status, XR_MISS_TAG); return 0; }
    int total = cmsNamedColorCount(list), found = 0;
    for (int i = 4; i < total && found < count; i++) {
        char name[cmsMAX_PATH];
        if (cmsNamedColorInfo(list, i, name, NULL, NULL, NULL, NULL)) names[found++] = string_from_utf8(name);
    }
    SET(status, XR_OK);
    return found;
}

static cmsUInt32Number format_of(int space)
{
    switch (space) {
    case CS_LAB: return TYPE_Lab_DBL;
    case CS_XYZ: return TYPE_XYZ_DBL;
    case CS_RGB: return TYPE_RGB_DBL;
    case CS_GRAY: return TYPE_GRAY_DBL;
    case CS_CMYK: return TYPE_CMYK_DBL;
    case CS_CMY: return FLOAT_SH(1) | COLORSPACE_SH(PT_CMY) | CHANNELS_SH(3) | BYTES_SH(0);
    default: return 0;
    }
}

/* Scale between the program's values (RGB and gray 0-255, CMY(K) 0-100, Lab and XYZ as such) and Little CMS's. */
static double to_cms(int space, double v) { return space == CS_RGB || space == CS_GRAY ? v / 255.0 : space == CS_XYZ ? v / 100.0 : v; }
static double from_cms(int space, double v)
{
    /* Device values are clipped to their range, as Little CMS's float transforms leave them unbounded. */
    if (space == CS_RGB || space == CS_GRAY) return fmin(255.0, fmax(0.0, v * 255.0));
    if (space == CS_CMYK || space == CS_CMY) return fmin(100.0, fmax(0.0, v));
    return space == CS_XYZ ? v * 100.0 : v;
}

static int profile_input_space(cmsHPROFILE h) { return space_from_signature(cmsGetColorSpace(h)); }
static int profile_output_space(cmsHPROFILE h)
{
    cmsProfileClassSignature cls = cmsGetDeviceClass(h);
    return space_from_signature(cls == cmsSigLinkClass ? cmsGetPCS(h) : cmsGetColorSpace(h));
}

static int is_device_profile(cmsHPROFILE h)
{
    cmsColorSpaceSignature space = cmsGetColorSpace(h);
    cmsProfileClassSignature cls = cmsGetDeviceClass(h);
    return space != cmsSigLabData && space != cmsSigXYZData && cls != cmsSigLinkClass && cls != cmsSigAbstractClass;
}

static void transform_free(XRTransform *t)
{
    if (!t || t->tag != TAG_TRANSFORM) return;
    t->tag = 0;
    transform_free(t->next);
    cmsDeleteTransform(t->transform);
    free(t);
}

/* Little CMS takes each profile one way only: a device profile between two others (e.g. Lab, display, Lab) ends
 * one transform, as its output, and starts the next, as its input; the device values in between are clipped to
 * their range. */
static XRTransform *transform_chain(cmsHPROFILE *hs, int count, int intent, cmsUInt32Number flags, int *status)
{
    int last = count - 1;
    for (int i = 1; i < count - 1 && last == count - 1; i++)
        if (is_device_profile(hs[i])) last = i;
    int inSpace = profile_input_space(hs[0]), outSpace = profile_output_space(hs[last]);
    if (!format_of(inSpace) || !format_of(outSpace)) { SET(status, XR_UNSUPPORTED); return NULL; }
    cmsHTRANSFORM t = cmsCreateMultiprofileTransform(hs, last + 1, format_of(inSpace), format_of(outSpace), intent, flags);
    if (!t) { SET(status, XR_ERROR); return NULL; }
    XRTransform *xt = calloc(1, sizeof(XRTransform));
    xt->tag = TAG_TRANSFORM;
    xt->transform = t;
    xt->inSpace = inSpace;
    xt->outSpace = outSpace;
    xt->inChannels = channels_of(inSpace);
    xt->outChannels = channels_of(outSpace);
    if (last < count - 1 && !(xt->next = transform_chain(hs + last, count - last, intent, flags, status))) {
        transform_free(xt);
        return NULL;
    }
    SET(status, XR_OK);
    return xt;
}

/* One colour in the program's values through the chain; out takes the last transform's channels. */
static void transform_values(const XRTransform *t, const double *src, double *out)
{
    double in[8], res[8];
    for (int i = 0; i < t->inChannels; i++) in[i] = to_cms(t->inSpace, src[i]);
    for (;; t = t->next) {
        cmsDoTransform(t->transform, in, res, 1);
        if (!t->next) break;
        for (int i = 0; i < t->outChannels; i++) in[i] = to_cms(t->outSpace, from_cms(t->outSpace, res[i]));
    }
    for (int i = 0; i < t->outChannels; i++) out[i] = from_cms(t->outSpace, res[i]);
}

EXPORT XRTransform *XRTransformCreate(XRProfile **profiles, int32_t count, const int32_t *intents, int32_t *status)
{
    LICENSED_OR(status, NULL);
    if (!profiles || count < 1 || count > 255) { SET(status, XR_ERROR); return NULL; }
    cmsHPROFILE hs[256];
    for (int i = 0; i < count; i++) {
        if (!profiles[i] || profiles[i]->tag != TAG_PROFILE) { SET(status, XR_ERROR); return NULL; }
        hs[i] = profiles[i]->profile;
    }
    /* RenderingIntents: Perceptual, Relative, Saturation, Absolute, Relative with black point compensation. */
    int intent = intents ? intents[0] : 0;
    cmsUInt32Number flags = cmsFLAGS_NOCACHE;
    if (intent == 4) { intent = INTENT_RELATIVE_COLORIMETRIC; flags |= cmsFLAGS_BLACKPOINTCOMPENSATION; }
    return transform_chain(hs, count, intent, flags, status);
}

EXPORT void XRTransformRelease(XRTransform *t) { transform_free(t); }

EXPORT void XRTransformDoTransformWrapper(XRTransform *t, const double *src, int count, int space, double *out, int32_t *status)
{
    LICENSED_OR(status, );
    if (!t || t->tag != TAG_TRANSFORM || !src || !out || space != t->inSpace || count % t->inChannels) { SET(status, XR_ERROR); return; }
    int pixels = count / t->inChannels, outChannels = t->outChannels;
    for (const XRTransform *s = t; s; s = s->next) outChannels = s->outChannels;
    for (int p = 0; p < pixels; p++) transform_values(t, src + p * t->inChannels, out + p * outChannels);
    SET(status, XR_OK);
}

/* ---------------------------------------------------------------- display */

/* Path of the sRGB profile of the one display, written once into the temporary folder. */
static const char *display_profile_path(void)
{
    static char path[1024];
    static int written;
    if (!written) {
        const char *tmp = getenv("TMPDIR");
        char part[1100];
        snprintf(path, sizeof path, "%s/PrismStandIn-display-sRGB.icc", tmp && *tmp ? tmp : "/tmp");
        snprintf(part, sizeof part, "%s.%d", path, (int)getpid());
        cmsHPROFILE h = cmsCreate_sRGBProfile();
        if (!h || !cmsSaveProfileToFile(h, part) || rename(part, path) != 0) path[0] = 0;
        if (h) cmsCloseProfile(h);
        written = 1;
    }
    return path[0] ? path : NULL;
}

EXPORT XRUniString *XRDisplayProfileGetDefaultPath(int *status)
{
    LICENSED_OR(status, NULL);
    const char *p = display_profile_path();
    SET(status, p ? XR_OK : XR_ERROR);
    return p ? string_from_utf8(p) : NULL;
}

EXPORT XRUniString *XRDisplayProfileGetPathWithMonitorIndex(int index, int *status)
{
    LICENSED_OR(status, NULL);
    if (index != 0) { SET(status, XR_ERROR); return NULL; }
    return XRDisplayProfileGetDefaultPath(status);
}

EXPORT XRDisplayInfo **XRGetDisplayList(int *count, int *status)
{
    LICENSED_OR(status, NULL);
    XRDisplayInfo **block = (XRDisplayInfo **)pointer_block(1);
    block[0] = calloc(1, sizeof(XRDisplayInfo));
    block[0]->tag = TAG_DISPLAY;
    block[0]->id = 0;
    block[0]->primary = 1;
    *count = 1;
    SET(status, XR_OK);
    return block;
}

EXPORT void XRDisplayInfoRelease(XRDisplayInfo *d)
{
    if (!d || d->tag != TAG_DISPLAY) return;
    d->tag = 0;
    free(d);
}

EXPORT int XRDisplayInfoGetDisplayId(XRDisplayInfo *d, int *status)
{
    LICENSED_OR(status, -1);
    if (!d || d->tag != TAG_DISPLAY) { SET(status, XR_ERROR); return -1; }
    SET(status, XR_OK);
    return d->id;
}

EXPORT XRUniString *XRDisplayInfoGetDisplayName(XRDisplayInfo *d, int *status)
{
    LICENSED_OR(status, NULL);
    if (!d || d->tag != TAG_DISPLAY) { SET(status, XR_ERROR); return NULL; }
    SET(status, XR_OK);
    return string_from_utf8("DISPLAY1");
}

EXPORT XRUniString *XRDisplayInfoGetDisplayFriendlyName(XRDisplayInfo *d, int *status)
{
    LICENSED_OR(status, NULL);
    if (!d || d->tag != TAG_DISPLAY) { SET(status, XR_ERROR); return NULL; }
    SET(status, XR_OK);
    return string_from_utf8("sRGB display");
}

EXPORT signed char XRDisplayInfoGetIsPrimary(XRDisplayInfo *d, int *status)
{
    LICENSED_OR(status, 0);
    if (!d || d->tag != TAG_DISPLAY) { SET(status, XR_ERROR); return 0; }
    SET(status, XR_OK);
    return (signed char)d->primary;
}

/* Display target patches (RGB 0-255): white, red, green, blue, black, a gray ramp, cyan, magenta, yellow. */
#define TARGET_GRAYS 7
static const double TargetFixed[5][3] = {{255, 255, 255}, {255, 0, 0}, {0, 255, 0}, {0, 0, 255}, {0, 0, 0}};
static const double TargetSecondaries[3][3] = {{0, 255, 255}, {255, 0, 255}, {255, 255, 0}};

EXPORT XRColor **XRDisplayTargetCreate(int *count, int *status)
{
    LICENSED_OR(status, NULL);
    int n = 5 + TARGET_GRAYS + 3, k = 0;
    XRColor **block = (XRColor **)pointer_block(n);
    for (int i = 0; i < 5; i++) block[k++] = color_new(CS_RGB, TargetFixed[i], 3);
    for (int i = 1; i <= TARGET_GRAYS; i++) {
        double v = 255.0 * i / (TARGET_GRAYS + 1), g[3] = {v, v, v};
        block[k++] = color_new(CS_RGB, g, 3);
    }
    for (int i = 0; i < 3; i++) block[k++] = color_new(CS_RGB, TargetSecondaries[i], 3);
    *count = n;
    SET(status, XR_OK);
    return block;
}

EXPORT XRDisplayParams *XRProfileDisplayParamsCreate(int32_t *status)
{
    LICENSED_OR(status, NULL);
    XRDisplayParams *p = calloc(1, sizeof(XRDisplayParams));
    p->tag = TAG_DISPPARAMS;
    SET(status, XR_OK);
    return p;
}

EXPORT void XRProfileDisplayParamsRelease(XRDisplayParams *p)
{
    if (!p || p->tag != TAG_DISPPARAMS) return;
    p->tag = 0;
    free(p);
}

EXPORT void XRProfileDisplayParamsSetNativeWhitePoint(XRDisplayParams *p, int32_t *status)
{
    LICENSED_OR(status, );
    if (!p || p->tag != TAG_DISPPARAMS) { SET(status, XR_ERROR); return; }
    p->nativeWhite = 1;
    SET(status, XR_OK);
}

static int patch_xyz(const XRColor *c, double *xyz)
{
    XRIlluminant d50 = {TAG_ILLUM, IL_D50, 0, NULL, 0, 0, 0};
    if (!c || c->tag != TAG_COLOR) return 0;
    switch (c->space) {
    case CS_XYZ: memcpy(xyz, c->coords, 3 * sizeof(double)); return 1;
    case CS_LAB: lab_to_xyz(c->coords, D50White, xyz); return 1;
    case CS_SPECTRAL: spectral_to_xyz(c->coords, c->count, c->start, c->step, &d50, 0, xyz, NULL); return 1;
    default: return 0;
    }
}

/* A matrix/TRC display profile from patches measured in the order of XRDisplayTargetCreate: primaries from
 * the red, green and blue patches, one gamma fitted to the gray ramp, the white measured (native white point)
 * or D65. */
EXPORT XRDisplayProfile *XRDisplayProfileCreate(XRColor **patches, int32_t count, XRUniString *outPath,
                                                XRDisplayParams *params, int32_t *status)
{
    LICENSED_OR(status, NULL);
    double xyz[5 + TARGET_GRAYS][3];
    if (!patches || count < 5) { SET(status, XR_ERROR); return NULL; }
    int usable = count < 5 + TARGET_GRAYS ? count : 5 + TARGET_GRAYS;
    for (int i = 0; i < usable; i++)
        if (!patch_xyz(patches[i], xyz[i])) { SET(status, XR_UNSUPPORTED); return NULL; }
    cmsCIExyY white, *w = &white;
    cmsCIExyYTRIPLE prim;
    cmsCIExyY *ps[3] = {&prim.Red, &prim.Green, &prim.Blue};
    for (int i = 0; i < 3; i++) {
        double s = xyz[i + 1][0] + xyz[i + 1][1] + xyz[i + 1][2];
        if (s <= 0) { SET(status, XR_ERROR); return NULL; }
        ps[i]->x = xyz[i + 1][0] / s; ps[i]->y = xyz[i + 1][1] / s; ps[i]->Y = 1.0;
    }
    double ws = xyz[0][0] + xyz[0][1] + xyz[0][2];
    if (params && params->tag == TAG_DISPPARAMS && params->nativeWhite && ws > 0) {
        white.x = xyz[0][0] / ws; white.y = xyz[0][1] / ws; white.Y = 1.0;
    } else cmsWhitePointFromTemp(&white, 6504);
    double gammaSum = 0;
    int gammaCount = 0;
    for (int i = 5; i < usable; i++) {
        double v = (double)(i - 4) / (TARGET_GRAYS + 1), y = (xyz[i][1] - xyz[4][1]) / (xyz[0][1] - xyz[4][1]);
        if (y > 0 && y < 1) { gammaSum += log(y) / log(v); gammaCount++; }
    }
    cmsToneCurve *curve = cmsBuildGamma(NULL, gammaCount ? gammaSum / gammaCount : 2.2);
    cmsToneCurve *curves[3] = {curve, curve, curve};
    cmsHPROFILE h = cmsCreateRGBProfile(w, &prim, curves);
    cmsFreeToneCurve(curve);
    char *path = string_to_utf8(outPath);
    cmsMLU *desc = cmsMLUalloc(NULL, 1);
    cmsMLUsetASCII(desc, "en", "US", "Display profile");
    if (h) cmsWriteTag(h, cmsSigProfileDescriptionTag, desc);
    cmsMLUfree(desc);
    int saved = h && path && cmsSaveProfileToFile(h, path);
    if (h) cmsCloseProfile(h);
    if (!saved) { free(path); SET(status, XR_ERROR); return NULL; }
    XRDisplayProfile *dp = calloc(1, sizeof(XRDisplayProfile));
    dp->tag = TAG_DISPPROF;
    dp->path = path;
    SET(status, XR_OK);
    return dp;
}

EXPORT void XRDisplayProfileRelease(XRDisplayProfile *dp)
{
    if (!dp || dp->tag != TAG_DISPPROF) return;
    dp->tag = 0;
    free(dp->path);
    free(dp);
}

/* ---------------------------------------------------------------- variations */

static void d50_lab_of(const double *refl, double *lab)
{
    XRIlluminant d50 = {TAG_ILLUM, IL_D50, 0, NULL, 0, 0, 0};
    double xyz[3], white[3];
    spectral_to_xyz(refl, VARIANCE_COUNT, 380, 10, &d50, 0, xyz, white);
    xyz_to_lab(xyz, white, lab);
}

/* Steps from the base towards the mix reflectance (380-730 nm by 10), each dE (76) from the last, while
 * the step is reproducible on the device (Lab -> device -> Lab through the profiles within dE). mixSteps
 * asks for a number of steps and returns how many were made. */
EXPORT XRVariance *XRVarianceCreateEngine(const double *base, const double *mix, double dE, XRUniString *labProfile,
                                          XRUniString *deviceProfile, const int *intents, int *mixSteps, int *status)
{
    LICENSED_OR(status, NULL);
    if (!base || !mix || !mixSteps || dE <= 0) { SET(status, XR_ERROR); return NULL; }
    int wanted = *mixSteps < VARIANCE_MAX ? *mixSteps : VARIANCE_MAX;
    char *labPath = string_to_utf8(labProfile), *devPath = string_to_utf8(deviceProfile);
    cmsHPROFILE hLab = labPath && *labPath ? open_profile(labPath) : cmsCreateLab4Profile(NULL);
    cmsHPROFILE hDev = devPath && *devPath ? open_profile(devPath) : NULL;
    XRTransform *roundtrip = NULL;
    if (hLab && hDev) {
        cmsHPROFILE chain[3] = {hLab, hDev, hLab};
        roundtrip = transform_chain(chain, 3, intents ? intents[0] : INTENT_ABSOLUTE_COLORIMETRIC, cmsFLAGS_NOCACHE, NULL);
    }
    XRVariance *v = calloc(1, sizeof(XRVariance));
    v->tag = TAG_VARIANCE;
    double t = 0, last[3], cur[3], refl[VARIANCE_COUNT];
    d50_lab_of(base, last);
    while (v->count < wanted && t < 1.0) {
        double lo = t, hi = 1.0;
        for (int i = 0; i < VARIANCE_COUNT; i++) refl[i] = base[i] + (mix[i] - base[i]);
        d50_lab_of(refl, cur);
        if (delta_e76(cur, last) < dE) break;
        for (int it = 0; it < 50; it++) {
            double mid = (lo + hi) / 2;
            for (int i = 0; i < VARIANCE_COUNT; i++) refl[i] = base[i] + (mix[i] - base[i]) * mid;
            d50_lab_of(refl, cur);
            if (delta_e76(cur, last) < dE) lo = mid; else hi = mid;
        }
        t = hi;
        for (int i = 0; i < VARIANCE_COUNT; i++) refl[i] = base[i] + (mix[i] - base[i]) * t;
        d50_lab_of(refl, cur);
        if (roundtrip) {
            double back[3];
            transform_values(roundtrip, cur, back);
            if (delta_e76(cur, back) > dE) break;
        }
        memcpy(v->refl[v->count++], refl, sizeof refl);
        memcpy(last, cur, sizeof cur);
    }
    transform_free(roundtrip);
    if (hLab) cmsCloseProfile(hLab);
    if (hDev) cmsCloseProfile(hDev);
    free(labPath);
    free(devPath);
    *mixSteps = v->count;
    SET(status, XR_OK);
    return v;
}

EXPORT void XRVarianceGet(XRVariance *v, int index, double *out, int *status)
{
    LICENSED_OR(status, );
    if (!v || v->tag != TAG_VARIANCE || index < 0 || index >= v->count || !out) { SET(status, XR_ERROR); return; }
    memcpy(out, v->refl[index], sizeof v->refl[index]);
    SET(status, XR_OK);
}

EXPORT void XRVarianceRelease(XRVariance *v)
{
    if (!v || v->tag != TAG_VARIANCE) return;
    v->tag = 0;
    free(v);
}

/* ---------------------------------------------------------------- image colour extraction */

static char *dup_path(const char *p)
{
    char *copy = p ? strdup(p) : NULL, *c;
    for (c = copy; c && *c; c++)
        if (*c == '\\') *c = '/';
    return copy;
}
EXPORT void XRSetMaximumColorCountForImageExtraction(int32_t max) { g_maxImageColors = max; }
EXPORT void XRSetGenericGrayscaleProfileForImageExtraction(const char *p) { free(g_genericGrayProfile); g_genericGrayProfile = dup_path(p); }
EXPORT void XRSetGenericRgbProfileForImageExtraction(const char *p) { free(g_genericRgbProfile); g_genericRgbProfile = dup_path(p); }
EXPORT void XRSetGenericCmykProfileForImageExtraction(const char *p) { free(g_genericCmykProfile); g_genericCmykProfile = dup_path(p); }

/* Decodes a TIFF, PNG or JPEG file into 8-bit RGB. */
static unsigned char *decode_image(const char *path, int *width, int *height)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    unsigned char sig[8] = {0};
    size_t got = fread(sig, 1, 8, f);
    rewind(f);
    unsigned char *pixels = NULL;
    if (got >= 4 && (memcmp(sig, "II*\0", 4) == 0 || memcmp(sig, "MM\0*", 4) == 0)) {
        TIFFSetWarningHandler(NULL);
        TIFF *tif = TIFFOpen(path, "r");
        uint32_t w = 0, h = 0;
        if (tif && TIFFGetField(tif, TIFFTAG_IMAGEWIDTH, &w) && TIFFGetField(tif, TIFFTAG_IMAGELENGTH, &h)) {
            uint32_t *raster = _TIFFmalloc((tmsize_t)w * h * sizeof(uint32_t));
            if (raster && TIFFReadRGBAImageOriented(tif, w, h, raster, ORIENTATION_TOPLEFT, 0)) {
                pixels = malloc((size_t)w * h * 3);
                for (size_t i = 0; i < (size_t)w * h; i++) {
                    /* Composited on white, as the PNG path does. */
                    double a = TIFFGetA(raster[i]) / 255.0;
                    pixels[3 * i] = (unsigned char)(TIFFGetR(raster[i]) * a + 255 * (1 - a) + 0.5);
                    pixels[3 * i + 1] = (unsigned char)(TIFFGetG(raster[i]) * a + 255 * (1 - a) + 0.5);
                    pixels[3 * i + 2] = (unsigned char)(TIFFGetB(raster[i]) * a + 255 * (1 - a) + 0.5);
                }
                *width = w;
                *height = h;
            }
            if (raster) _TIFFfree(raster);
        }
        if (tif) TIFFClose(tif);
    } else if (got == 8 && png_sig_cmp(sig, 0, 8) == 0) {
        png_image image;
        memset(&image, 0, sizeof image);
        image.version = PNG_IMAGE_VERSION;
        if (png_image_begin_read_from_stdio(&image, f)) {
            image.format = PNG_FORMAT_RGB;
            pixels = malloc(PNG_IMAGE_SIZE(image));
            png_color background = {255, 255, 255};
            if (pixels && png_image_finish_read(&image, &background, pixels, 0, NULL)) {
                *width = image.width;
                *height = image.height;
            } else { free(pixels); pixels = NULL; }
        }
        png_image_free(&image);
    } else if (got >= 2 && sig[0] == 0xFF && sig[1] == 0xD8) {
        struct jpeg_decompress_struct cinfo;
        struct jpeg_error_mgr jerr;
        cinfo.err = jpeg_std_error(&jerr);
        jpeg_create_decompress(&cinfo);
        jpeg_stdio_src(&cinfo, f);
        jpeg_read_header(&cinfo, TRUE);
        cinfo.out_color_space = JCS_RGB;
        jpeg_start_decompress(&cinfo);
        *width = cinfo.output_width;
        *height = cinfo.output_height;
        pixels = malloc((size_t)*width * *height * 3);
        while (cinfo.output_scanline < cinfo.output_height) {
            unsigned char *row = pixels + (size_t)cinfo.output_scanline * *width * 3;
            jpeg_read_scanlines(&cinfo, &row, 1);
        }
        jpeg_finish_decompress(&cinfo);
        jpeg_destroy_decompress(&cinfo);
    }
    fclose(f);
    return pixels;
}

typedef struct { long count; double sum[3]; } Bin;
static int bin_compare(const void *a, const void *b)
{
    long ca = ((const Bin *)a)->count, cb = ((const Bin *)b)->count;
    return ca < cb ? 1 : ca > cb ? -1 : 0;
}

/* The most frequent colours of the image as D50 Lab triples, most frequent first: pixels are counted in bins
 * of 16 levels per channel, and a bin whose mean lies within delta E 5 of a colour already taken is skipped.
 * RGB goes through the generic RGB profile when one is set, else it is taken as sRGB. */
EXPORT int32_t XRExtractColorsFromImage(XRUniString *path, double *out, int *status)
{
    LICENSED_OR(status, 0);
    char *p = string_to_utf8(path);
    int width = 0, height = 0;
    unsigned char *pixels = p ? decode_image(p, &width, &height) : NULL;
    free(p);
    if (!pixels) { SET(status, XR_ERROR); return 0; }
    Bin *bins = calloc(4096, sizeof(Bin));
    for (long i = 0; i < (long)width * height; i++) {
        unsigned char *px = pixels + 3 * i;
        Bin *b = &bins[(px[0] >> 4) << 8 | (px[1] >> 4) << 4 | (px[2] >> 4)];
        b->count++;
        for (int k = 0; k < 3; k++) b->sum[k] += px[k];
    }
    free(pixels);
    qsort(bins, 4096, sizeof(Bin), bin_compare);
    cmsHPROFILE rgb = g_genericRgbProfile ? cmsOpenProfileFromFile(g_genericRgbProfile, "r") : NULL;
    cmsHPROFILE lab = rgb ? cmsCreateLab4Profile(NULL) : NULL;
    cmsHTRANSFORM t = rgb && lab ? cmsCreateTransform(rgb, TYPE_RGB_DBL, lab, TYPE_Lab_DBL, INTENT_PERCEPTUAL, cmsFLAGS_NOCACHE) : NULL;
    int found = 0;
    for (int i = 0; i < 4096 && bins[i].count > 0 && found < g_maxImageColors; i++) {
        double mean[3], labv[3], xyz[3];
        for (int k = 0; k < 3; k++) mean[k] = bins[i].sum[k] / bins[i].count;
        if (t) {
            double in[3] = {mean[0] / 255.0, mean[1] / 255.0, mean[2] / 255.0};
            cmsDoTransform(t, in, labv, 1);
        } else {
            srgb_to_xyz(mean, D50White, xyz);
            xyz_to_lab(xyz, D50White, labv);
        }
        int near = 0;
        for (int j = 0; j < found && !near; j++) near = delta_e76(labv, out + 3 * j) < 5.0;
        if (near) continue;
        memcpy(out + 3 * found, labv, sizeof labv);
        found++;
    }
    if (t) cmsDeleteTransform(t);
    if (rgb) cmsCloseProfile(rgb);
    if (lab) cmsCloseProfile(lab);
    free(bins);
    SET(status, XR_OK);
    return found;
}
