/*
 * Stand-in for AdobeColor.dll, the native swatch library that Core/Adobe (ACColor, ACPalette, ACString)
 * imports. Built into libAdobeColor.so by AdobeColor.targets. It keeps colours, palettes and wide strings
 * in memory and really reads and writes Adobe Swatch Exchange (.ase) and Photoshop colour swatch (.aco) files.
 * Coordinates are 0..1 per channel, as AdobeColorUtility reads them (Lab: L/100, (a+128)/255, (b+128)/255).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Values of the ACColorSpace enum (Core/Adobe/ACColorSpace.cs): the ACO colour space ids. */
enum { CS_RGB = 0, CS_HSB = 1, CS_CMYK = 2, CS_LAB = 7, CS_GRAY = 8, CS_WIDECMYK = 9 };

typedef struct { uint16_t *chars; } ACString;
typedef struct { int space; uint16_t *name; double coords[4]; int count; } ACColor;
typedef struct { ACColor **colors; int count, capacity; } ACPalette;

static size_t wlen(const uint16_t *s) { size_t n = 0; if (s) while (s[n]) n++; return n; }

static uint16_t *wdup(const uint16_t *s)
{
    size_t n = wlen(s);
    uint16_t *d = calloc(n + 1, sizeof(uint16_t));
    if (s) memcpy(d, s, n * sizeof(uint16_t));
    return d;
}

static int coord_count(int space)
{
    switch (space) {
    case CS_CMYK: case CS_WIDECMYK: return 4;
    case CS_GRAY: return 1;
    default: return 3;
    }
}

/* ---- strings ---- */
ACString *ACStringCreateWithWideString(const uint16_t *value)
{
    ACString *s = malloc(sizeof(ACString));
    s->chars = wdup(value);
    return s;
}

void ACStringRelease(ACString *s) { if (s) { free(s->chars); free(s); } }

/* Returns the string's own buffer; it lives as long as the ACString. */
const uint16_t *ACStringCopyWideString(ACString *s) { return s ? s->chars : NULL; }

/* ---- colours ---- */
ACColor *ACColorCreateWithColorSpace(int space)
{
    ACColor *c = calloc(1, sizeof(ACColor));
    c->space = space;
    c->count = coord_count(space);
    c->name = wdup(NULL);
    return c;
}

void ACColorRelease(ACColor *c) { if (c) { free(c->name); free(c); } }

void ACColorSetName(ACColor *c, ACString *name) { free(c->name); c->name = wdup(name ? name->chars : NULL); }

void ACColorSetCoordinates(ACColor *c, const double *coords, int count)
{
    if (count > 4) count = 4;
    memcpy(c->coords, coords, count * sizeof(double));
    c->count = count;
}

int ACColorGetCoordinateCount(ACColor *c) { return c->count; }
void ACColorCopyCoordinates(ACColor *c, double *out) { memcpy(out, c->coords, c->count * sizeof(double)); }
int ACColorGetColorSpace(ACColor *c) { return c->space; }
ACString *ACColorCopyName(ACColor *c) { return ACStringCreateWithWideString(c->name); }

/* ---- palettes ---- */
ACPalette *ACPaletteCreate(void) { return calloc(1, sizeof(ACPalette)); }

void ACPaletteRelease(ACPalette *p)
{
    if (!p) return;
    for (int i = 0; i < p->count; i++) ACColorRelease(p->colors[i]);
    free(p->colors);
    free(p);
}

/* The palette keeps its own copy: the caller still owns and releases the colour it passed. */
void ACPaletteAddColor(ACPalette *p, ACColor *c)
{
    if (p->count == p->capacity) {
        p->capacity = p->capacity ? p->capacity * 2 : 16;
        p->colors = realloc(p->colors, p->capacity * sizeof(ACColor *));
    }
    ACColor *copy = malloc(sizeof(ACColor));
    *copy = *c;
    copy->name = wdup(c->name);
    p->colors[p->count++] = copy;
}

int ACPaletteGetColorCount(ACPalette *p) { return p->count; }
ACColor *ACPaletteGetColorAtIndex(ACPalette *p, int index) { return (index >= 0 && index < p->count) ? p->colors[index] : NULL; }

/* ---- file helpers ---- */
static FILE *open_wide(const ACString *path, const char *mode)
{
    size_t n = wlen(path->chars), k = 0;
    char *utf8 = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t ch = path->chars[i];
        if (ch >= 0xD800 && ch < 0xDC00 && i + 1 < n) { ch = 0x10000 + ((ch - 0xD800) << 10) + (path->chars[++i] - 0xDC00); }
        if (ch < 0x80) utf8[k++] = (char)ch;
        else if (ch < 0x800) { utf8[k++] = 0xC0 | (ch >> 6); utf8[k++] = 0x80 | (ch & 0x3F); }
        else if (ch < 0x10000) { utf8[k++] = 0xE0 | (ch >> 12); utf8[k++] = 0x80 | ((ch >> 6) & 0x3F); utf8[k++] = 0x80 | (ch & 0x3F); }
        else { utf8 = realloc(utf8, n * 3 + 2); utf8[k++] = 0xF0 | (ch >> 18); utf8[k++] = 0x80 | ((ch >> 12) & 0x3F); utf8[k++] = 0x80 | ((ch >> 6) & 0x3F); utf8[k++] = 0x80 | (ch & 0x3F); }
    }
    utf8[k] = 0;
    FILE *f = fopen(utf8, mode);
    free(utf8);
    return f;
}

static void put16(FILE *f, unsigned v) { fputc((v >> 8) & 0xFF, f); fputc(v & 0xFF, f); }
static void put32(FILE *f, uint32_t v) { put16(f, v >> 16); put16(f, v & 0xFFFF); }
static void putf(FILE *f, float v) { uint32_t u; memcpy(&u, &v, 4); put32(f, u); }

typedef struct { const unsigned char *p; size_t len, pos; int bad; } Reader;
static unsigned get16(Reader *r) { if (r->pos + 2 > r->len) { r->bad = 1; return 0; } unsigned v = (r->p[r->pos] << 8) | r->p[r->pos + 1]; r->pos += 2; return v; }
static uint32_t get32(Reader *r) { uint32_t hi = get16(r); return (hi << 16) | get16(r); }
static float getf(Reader *r) { uint32_t u = get32(r); float v; memcpy(&v, &u, 4); return v; }

static uint16_t *get_name(Reader *r, uint32_t chars)
{
    uint16_t *name = calloc(chars + 1, sizeof(uint16_t));
    for (uint32_t i = 0; i < chars && !r->bad; i++) name[i] = (uint16_t)get16(r);
    name[chars] = 0;
    return name;
}

static double clamp01(double v) { return v < 0 ? 0 : v > 1 ? 1 : v; }

/* ---- ASE ---- */
int ACPaletteWriteASEToFile(ACPalette *p, ACString *path)
{
    FILE *f = open_wide(path, "wb");
    if (!f) return 0;
    fwrite("ASEF", 1, 4, f);
    put16(f, 1); put16(f, 0);
    put32(f, (uint32_t)p->count);
    for (int i = 0; i < p->count; i++) {
        ACColor *c = p->colors[i];
        size_t n = wlen(c->name);
        const char *model; int values;
        switch (c->space) {
        case CS_CMYK: case CS_WIDECMYK: model = "CMYK"; values = 4; break;
        case CS_LAB: model = "LAB "; values = 3; break;
        case CS_GRAY: model = "Gray"; values = 1; break;
        default: model = "RGB "; values = 3; break; /* HSB has no ASE model: written as RGB coordinates */
        }
        put16(f, 0x0001);
        put32(f, (uint32_t)(2 + (n + 1) * 2 + 4 + values * 4 + 2));
        put16(f, (unsigned)(n + 1));
        for (size_t k = 0; k < n; k++) put16(f, c->name[k]);
        put16(f, 0);
        fwrite(model, 1, 4, f);
        if (c->space == CS_LAB) {
            putf(f, (float)c->coords[0]);
            putf(f, (float)(c->coords[1] * 255.0 - 128.0));
            putf(f, (float)(c->coords[2] * 255.0 - 128.0));
        } else {
            for (int k = 0; k < values; k++) putf(f, (float)c->coords[k]);
        }
        put16(f, 2); /* normal colour */
    }
    return fclose(f) == 0;
}

static ACPalette *read_ase(Reader *r)
{
    ACPalette *p = ACPaletteCreate();
    r->pos = 8;
    uint32_t blocks = get32(r);
    for (uint32_t b = 0; b < blocks && !r->bad; b++) {
        unsigned type = get16(r);
        uint32_t length = get32(r);
        size_t end = r->pos + length;
        if (end > r->len) { r->bad = 1; break; }
        if (type == 0x0001) {
            uint16_t *name = get_name(r, get16(r));
            if (r->pos + 4 > r->len) { free(name); r->bad = 1; break; }
            char model[5] = {0};
            memcpy(model, r->p + r->pos, 4);
            r->pos += 4;
            ACColor *c;
            if (!strcmp(model, "CMYK")) { c = ACColorCreateWithColorSpace(CS_CMYK); for (int k = 0; k < 4; k++) c->coords[k] = getf(r); }
            else if (!strcmp(model, "RGB ")) { c = ACColorCreateWithColorSpace(CS_RGB); for (int k = 0; k < 3; k++) c->coords[k] = getf(r); }
            else if (!strcmp(model, "LAB ")) {
                c = ACColorCreateWithColorSpace(CS_LAB);
                c->coords[0] = getf(r);
                c->coords[1] = (getf(r) + 128.0) / 255.0;
                c->coords[2] = (getf(r) + 128.0) / 255.0;
            }
            else if (!strcmp(model, "Gray")) { c = ACColorCreateWithColorSpace(CS_GRAY); c->coords[0] = getf(r); }
            else { free(name); r->bad = 1; break; }
            free(c->name);
            c->name = name;
            ACPaletteAddColor(p, c);
            ACColorRelease(c);
        }
        r->pos = end; /* group start/end blocks and the colour type are skipped */
    }
    if (r->bad) { ACPaletteRelease(p); return NULL; }
    return p;
}

/* ---- ACO ---- */
static void aco_words(const ACColor *c, unsigned w[4])
{
    const double *v = c->coords;
    memset(w, 0, 4 * sizeof(unsigned));
    switch (c->space) {
    case CS_RGB: case CS_HSB: for (int k = 0; k < 3; k++) w[k] = (unsigned)(clamp01(v[k]) * 65535.0 + 0.5); break;
    case CS_CMYK: for (int k = 0; k < 4; k++) w[k] = (unsigned)((1.0 - clamp01(v[k])) * 65535.0 + 0.5); break;
    case CS_WIDECMYK: for (int k = 0; k < 4; k++) w[k] = (unsigned)(clamp01(v[k]) * 10000.0 + 0.5); break;
    case CS_GRAY: w[0] = (unsigned)((1.0 - clamp01(v[0])) * 10000.0 + 0.5); break;
    case CS_LAB:
        w[0] = (unsigned)(clamp01(v[0]) * 10000.0 + 0.5);
        w[1] = (uint16_t)(int16_t)((v[1] * 255.0 - 128.0) * 100.0 + (v[1] * 255.0 >= 128.0 ? 0.5 : -0.5));
        w[2] = (uint16_t)(int16_t)((v[2] * 255.0 - 128.0) * 100.0 + (v[2] * 255.0 >= 128.0 ? 0.5 : -0.5));
        break;
    }
}

int ACPaletteWriteACOToFile(ACPalette *p, ACString *path)
{
    FILE *f = open_wide(path, "wb");
    if (!f) return 0;
    unsigned w[4];
    for (int version = 1; version <= 2; version++) {
        put16(f, version);
        put16(f, (unsigned)p->count);
        for (int i = 0; i < p->count; i++) {
            ACColor *c = p->colors[i];
            aco_words(c, w);
            put16(f, (unsigned)c->space);
            for (int k = 0; k < 4; k++) put16(f, w[k]);
            if (version == 2) {
                size_t n = wlen(c->name);
                put32(f, (uint32_t)(n + 1));
                for (size_t k = 0; k < n; k++) put16(f, c->name[k]);
                put16(f, 0);
            }
        }
    }
    return fclose(f) == 0;
}

static ACPalette *read_aco(Reader *r)
{
    ACPalette *p = ACPaletteCreate();
    unsigned version = get16(r);
    unsigned count = get16(r);
    if (version == 1 && r->pos + count * 10 + 4 <= r->len) {
        /* a version 2 section with the names follows the version 1 section: read that one */
        size_t v2 = r->pos + count * 10;
        if (r->p[v2] == 0 && r->p[v2 + 1] == 2) { r->pos = v2; version = get16(r); count = get16(r); }
    }
    if (version != 1 && version != 2) r->bad = 1;
    for (unsigned i = 0; i < count && !r->bad; i++) {
        int space = (int)get16(r);
        unsigned w[4];
        for (int k = 0; k < 4; k++) w[k] = get16(r);
        ACColor *c = ACColorCreateWithColorSpace(space);
        switch (space) {
        case CS_RGB: case CS_HSB: for (int k = 0; k < 3; k++) c->coords[k] = w[k] / 65535.0; break;
        case CS_CMYK: for (int k = 0; k < 4; k++) c->coords[k] = 1.0 - w[k] / 65535.0; break;
        case CS_WIDECMYK: for (int k = 0; k < 4; k++) c->coords[k] = w[k] / 10000.0; break;
        case CS_GRAY: c->coords[0] = 1.0 - w[0] / 10000.0; break;
        case CS_LAB:
            c->coords[0] = w[0] / 10000.0;
            c->coords[1] = ((int16_t)w[1] / 100.0 + 128.0) / 255.0;
            c->coords[2] = ((int16_t)w[2] / 100.0 + 128.0) / 255.0;
            break;
        default: break; /* kept with its id: the caller reports the unsupported space */
        }
        if (version == 2) { free(c->name); c->name = get_name(r, get32(r)); }
        ACPaletteAddColor(p, c);
        ACColorRelease(c);
    }
    if (r->bad) { ACPaletteRelease(p); return NULL; }
    return p;
}

ACPalette *ACPaletteCreateWithFile(ACString *path)
{
    FILE *f = open_wide(path, "rb");
    if (!f) return NULL;
    size_t cap = 4096, len = 0, got;
    unsigned char *data = malloc(cap);
    while ((got = fread(data + len, 1, cap - len, f)) > 0) {
        len += got;
        if (len == cap) data = realloc(data, cap *= 2);
    }
    fclose(f);
    Reader r = { data, len, 0, 0 };
    ACPalette *p = NULL;
    if (len >= 12 && !memcmp(data, "ASEF", 4)) p = read_ase(&r);
    else if (len >= 4) p = read_aco(&r);
    free(data);
    return p;
}
