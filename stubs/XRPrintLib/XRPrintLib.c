/*
 * Stand-in for XRPrintLib.dll, the native print library (print session, print dialog, drawing
 * context, text styles and layouts) that Core/Printing/XRPrintSession and XRGraphicsContext import.
 * The library cannot be had; this plain stand-in lets the code run: a session opens and closes on a
 * Letter page (612 x 792 points, 18-point margins), its print dialog is answered "print" (all pages,
 * RGB printer), and drawing and text calls are accepted and measured with simple font metrics.
 * Nothing reaches a printer. Built into libXRPrintLib.so by XRPrintLib.targets.
 */
#include <stdint.h>
#include <stdlib.h>

typedef struct { double top, left, bottom, right; } PMRect;
typedef struct { float x, y; } XRGraphicsPoint;
typedef struct { float width, height; } XRGraphicsSize;
typedef struct { XRGraphicsPoint origin; XRGraphicsSize dims; } XRGraphicsRect;

typedef struct { int in_document, in_page; } Session;
typedef struct { int size, bold; } Style;
typedef struct { int length; Style *style; } Layout;

enum { noErr = 0, kPMInvalidParameter = -30940, kATSUNotSetErr = -8801 };
static const double PaperWidth = 612, PaperHeight = 792, Margin = 18;

int PMCreateSession(Session **session)
{
    *session = calloc(1, sizeof(Session));
    return *session ? noErr : kPMInvalidParameter;
}

int XRSetMainWindowHandle(Session *session, void *windowHandle) { return session ? noErr : kPMInvalidParameter; }

void PMRelease(Session *session) { free(session); }

/* The printable area, with its origin at the top left of that area. */
int PMGetAdjustedPageRect(Session *format, PMRect *rect)
{
    rect->top = 0; rect->left = 0;
    rect->bottom = PaperHeight - 2 * Margin; rect->right = PaperWidth - 2 * Margin;
    return noErr;
}

/* The whole sheet, in the coordinates of the printable area. */
int PMGetAdjustedPaperRect(Session *format, PMRect *rect)
{
    rect->top = -Margin; rect->left = -Margin;
    rect->bottom = PaperHeight - Margin; rect->right = PaperWidth - Margin;
    return noErr;
}

int PMGetFirstPage(Session *settings, uint64_t *page) { *page = 1; return noErr; }

int PMGetLastPage(Session *settings, uint64_t *page) { *page = 0xFFFF; return noErr; }

int PMSessionPrintDialog(Session *session, Session *settings, Session *format, int32_t *accepted)
{
    *accepted = 1;
    return noErr;
}

int PMSessionPageSetupDialog(Session *session, Session *format, int32_t *accepted)
{
    *accepted = 1;
    return noErr;
}

int PMSessionBeginCGDocument(Session *session, Session *settings, Session *format, const char *documentName)
{
    if (session->in_document) return kPMInvalidParameter;
    session->in_document = 1;
    return noErr;
}

int PMSessionEndDocument(Session *session)
{
    if (!session->in_document || session->in_page) return kPMInvalidParameter;
    session->in_document = 0;
    return noErr;
}

int PMSessionBeginPage(Session *session, Session *format, int none)
{
    if (!session->in_document || session->in_page) return kPMInvalidParameter;
    session->in_page = 1;
    return noErr;
}

int PMSessionEndPage(Session *session)
{
    if (!session->in_page) return kPMInvalidParameter;
    session->in_page = 0;
    return noErr;
}

/* The drawing context of a page is the session itself. */
int PMSessionGetCGGraphicsContext(Session *session, Session **context)
{
    if (!session->in_page) return kPMInvalidParameter;
    *context = session;
    return noErr;
}

int32_t FlipRequired(Session *session) { return 0; }
int32_t IsPostScript(Session *session) { return 0; }
int32_t IsCmyk(Session *session) { return 0; }

int ATSUCreateStyle(Style **style)
{
    *style = calloc(1, sizeof(Style));
    if (!*style) return kPMInvalidParameter;
    (*style)->size = 12;
    return noErr;
}

int GetTextSize(Style *style, int32_t *size) { *size = style->size; return noErr; }
int SetTextSize(Style *style, int32_t size) { style->size = size; return noErr; }
int GetTextBoldFlag(Style *style, int32_t *bold) { *bold = style->bold; return noErr; }
int SetTextBoldFlag(Style *style, int32_t bold) { style->bold = bold != 0; return noErr; }

int ATSUCreateTextLayoutWithTextPtr(const uint16_t *text, int offset, int length, int totalLength,
                                    int numRuns, int *runLength, Style **style, Layout **layout)
{
    if (!text || !style || !*style) return kPMInvalidParameter;
    *layout = calloc(1, sizeof(Layout));
    if (!*layout) return kPMInvalidParameter;
    (*layout)->length = length;
    (*layout)->style = *style;
    return noErr;
}

void ATSUDisposeTextLayout(Layout *layout) { free(layout); }

int SetLayoutGraphicsContext(Layout *layout, Session *context) { return layout && context ? noErr : kPMInvalidParameter; }

/* Widths of a plain sans face: about half the size per character, a little more when bold. */
int ATSUGetUnjustifiedBounds(Layout *layout, int lineStart, int lineLength, int *textBefore, int *textAfter,
                             int *ascent, int *descent)
{
    Style *s = layout->style;
    *textBefore = 0;
    *textAfter = (int) (lineLength * s->size * (s->bold ? 0.6 : 0.55) + 0.5);
    *ascent = (int) (s->size * 0.8 + 0.5);
    *descent = (int) (s->size * 0.2 + 0.5);
    return noErr;
}

/* Tag 8 is the line ascent, tag 9 the line descent; other tags are not set. */
int ATSUGetLineControl(Layout *layout, int offset, int tag, int size, int *value, int unused)
{
    if (tag == 8) { *value = (int) (layout->style->size * 0.8 + 0.5); return noErr; }
    if (tag == 9) { *value = (int) (layout->style->size * 0.2 + 0.5); return noErr; }
    return kATSUNotSetErr;
}

int ATSUDrawText(Layout *layout, int offset, int length, int x, int y)
{
    return layout && offset >= 0 && offset + length <= layout->length ? noErr : kPMInvalidParameter;
}

void CGContextSetColor(Session *context, const double *components) {}
void CGContextSaveGState(Session *context) {}
void CGContextRestoreGState(Session *context) {}
void CGContextScaleCTM(Session *context, float x, float y) {}
void CGContextTranslateCTM(Session *context, float x, float y) {}
void fillRoundRect(Session *context, XRGraphicsRect rect, float ovalWidth, float ovalHeight) {}
