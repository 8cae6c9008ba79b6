/*
 * Stand-in for the generic CMYK profile the program ships beside itself (Resources/Profiles/Default_CMYK.icc,
 * read through Prism by ResourceLabTransformer); the sources hold only a blank placeholder, as no free CMYK profile
 * could be had. Written with Little CMS when the Prism stand-in is built: a plain press model (ink on white, K under
 * gray component replacement) through sRGB, as a v2 output profile.
 * Usage: MakeProfiles <output folder>
 */
#include <math.h>
#include <stdio.h>
#include <string.h>
#include <lcms2.h>

static cmsHTRANSFORM srgbToLab, labToSrgb;

static void describe(cmsHPROFILE h, const char *text)
{
    cmsMLU *mlu = cmsMLUalloc(NULL, 1);
    cmsMLUsetASCII(mlu, "en", "US", text);
    cmsWriteTag(h, cmsSigProfileDescriptionTag, mlu);
    cmsMLUfree(mlu);
}

static int save(cmsHPROFILE h, const char *dir, const char *name, const char *description)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/%s", dir, name);
    describe(h, description);
    int ok = h && cmsSaveProfileToFile(h, path);
    if (h) cmsCloseProfile(h);
    if (!ok) fprintf(stderr, "MakeProfiles: cannot write %s\n", path);
    return ok;
}

/* 16-bit stages of a v2 profile: device values 0..0xffff, Lab in the v2 encoding. */
static int cmyk_to_lab(const cmsUInt16Number in[], cmsUInt16Number out[], void *cargo)
{
    (void)cargo;
    double k = in[3] / 65535.0, rgb[3];
    cmsCIELab lab;
    for (int i = 0; i < 3; i++) rgb[i] = (1.0 - in[i] / 65535.0) * (1.0 - k);
    cmsDoTransform(srgbToLab, rgb, &lab, 1);
    cmsFloat2LabEncodedV2(out, &lab);
    return 1;
}

static int lab_to_cmyk(const cmsUInt16Number in[], cmsUInt16Number out[], void *cargo)
{
    (void)cargo;
    cmsCIELab lab;
    double rgb[3];
    cmsLabEncoded2FloatV2(&lab, in);
    cmsDoTransform(labToSrgb, &lab, rgb, 1);
    for (int i = 0; i < 3; i++) rgb[i] = rgb[i] < 0 ? 0 : rgb[i] > 1 ? 1 : rgb[i];
    double max = fmax(rgb[0], fmax(rgb[1], rgb[2]));
    for (int i = 0; i < 3; i++) out[i] = (cmsUInt16Number)(65535.0 * (max > 0 ? (max - rgb[i]) / max : 0) + 0.5);
    out[3] = (cmsUInt16Number)(65535.0 * (1.0 - max) + 0.5);
    return 1;
}

static cmsHPROFILE make_cmyk(void)
{
    cmsHPROFILE h = cmsCreateProfilePlaceholder(NULL);
    cmsSetProfileVersion(h, 2.1);
    cmsSetDeviceClass(h, cmsSigOutputClass);
    cmsSetColorSpace(h, cmsSigCmykData);
    cmsSetPCS(h, cmsSigLabData);
    cmsWriteTag(h, cmsSigMediaWhitePointTag, cmsD50_XYZ());
    cmsPipeline *aToB = cmsPipelineAlloc(NULL, 4, 3), *bToA = cmsPipelineAlloc(NULL, 3, 4);
    cmsStage *clutA = cmsStageAllocCLut16bit(NULL, 9, 4, 3, NULL), *clutB = cmsStageAllocCLut16bit(NULL, 17, 3, 4, NULL);
    cmsStageSampleCLut16bit(clutA, cmyk_to_lab, NULL, 0);
    cmsStageSampleCLut16bit(clutB, lab_to_cmyk, NULL, 0);
    cmsPipelineInsertStage(aToB, cmsAT_END, clutA);
    cmsPipelineInsertStage(bToA, cmsAT_END, clutB);
    cmsTagSignature forward[3] = {cmsSigAToB0Tag, cmsSigAToB1Tag, cmsSigAToB2Tag};
    cmsTagSignature backward[3] = {cmsSigBToA0Tag, cmsSigBToA1Tag, cmsSigBToA2Tag};
    for (int i = 0; i < 3; i++) {
        cmsWriteTag(h, forward[i], aToB);
        cmsWriteTag(h, backward[i], bToA);
    }
    cmsPipelineFree(aToB);
    cmsPipelineFree(bToA);
    return h;
}

int main(int argc, char **argv)
{
    if (argc < 2) return 2;
    cmsHPROFILE srgb = cmsCreate_sRGBProfile(), lab = cmsCreateLab4Profile(NULL);
    srgbToLab = cmsCreateTransform(srgb, TYPE_RGB_DBL, lab, TYPE_Lab_DBL, INTENT_RELATIVE_COLORIMETRIC, cmsFLAGS_NOCACHE);
    labToSrgb = cmsCreateTransform(lab, TYPE_Lab_DBL, srgb, TYPE_RGB_DBL, INTENT_RELATIVE_COLORIMETRIC, cmsFLAGS_NOCACHE);
    return save(make_cmyk(), argv[1], "Default_CMYK.icc", "Generic CMYK") ? 0 : 1;
}
