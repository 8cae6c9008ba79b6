/*
 * Stand-in for RegistrationProcessor.dll, the native licence checker the activation wrapper
 * (WelroLio.Core.Config.ActivationProcessorWrapper) imports. Built as libRegistrationProcessor.so.
 * It never reports a computer registered, stores no activation, and decodes every server answer as
 * a failure. The trial is real: BeginTrial records its start and length in the trial file the code
 * names, and GetTrialTimeRemaining counts the days left from that start with the real clock.
 */
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define REGISTERED_NOT_REGISTERED 1
#define REGISTERED_INVALID_KEY_FILE 3
#define FAILURE_SERVER_ERROR 3

typedef void (*is_registered_cb)(int result);
typedef void (*decode_cb)(int crypto_status_ok, int result);

/* The wrapper passes file names as UTF-16 (LPWStr); turn them into UTF-8 paths. */
static void to_utf8(const uint16_t *in, char *out, size_t size)
{
	size_t n = 0;
	for (; in && *in && n + 4 < size; in++) {
		uint32_t c = *in;
		if (c >= 0xD800 && c <= 0xDBFF && in[1] >= 0xDC00 && in[1] <= 0xDFFF) {
			c = 0x10000 + ((c - 0xD800) << 10) + (in[1] - 0xDC00);
			in++;
		}
		if (c < 0x80) out[n++] = (char)c;
		else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
		else if (c < 0x10000) { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
		else { out[n++] = 0xF0 | (c >> 18); out[n++] = 0x80 | ((c >> 12) & 0x3F); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
	}
	out[n] = 0;
}

/* The computer's activation code: a hash of this machine's id (or its host name). */
int GetActivationCode(char *activationCode)
{
	char id[256] = "";
	FILE *f = fopen("/etc/machine-id", "r");
	if (!f) f = fopen("/var/lib/dbus/machine-id", "r");
	if (f) {
		if (!fgets(id, sizeof id, f)) id[0] = 0;
		fclose(f);
	}
	if (!id[0] && gethostname(id, sizeof id) != 0) return 0;
	uint64_t h = 1469598103934665603ULL; /* FNV-1a */
	for (const char *p = id; *p && *p != '\n'; p++) { h ^= (unsigned char)*p; h *= 1099511628211ULL; }
	return sprintf(activationCode, "%04X-%04X-%04X-%04X", (unsigned)(h >> 48) & 0xFFFF,
		(unsigned)(h >> 32) & 0xFFFF, (unsigned)(h >> 16) & 0xFFFF, (unsigned)h & 0xFFFF);
}

/* No licence file can be verified here: a missing file is "not registered", any file an invalid key file. */
void IsComputerRegistered(const uint16_t *activationFileName, is_registered_cb callback)
{
	char path[4096];
	to_utf8(activationFileName, path, sizeof path);
	callback(access(path, F_OK) == 0 ? REGISTERED_INVALID_KEY_FILE : REGISTERED_NOT_REGISTERED);
}

/* No activation is accepted, so none is stored. */
int StoreComputerActivationCode(const uint16_t *activationFileName)
{
	(void)activationFileName;
	return 0;
}

/* Days left of the trial recorded in the file; -1 when no trial file exists. */
int GetTrialTimeRemaining(const uint16_t *trialFileName)
{
	char path[4096];
	long long start = 0;
	int days = 0;
	to_utf8(trialFileName, path, sizeof path);
	FILE *f = fopen(path, "r");
	if (!f) return -1;
	int read = fscanf(f, "%lld %d", &start, &days);
	fclose(f);
	if (read != 2) return 0;
	long long now = (long long)time(NULL);
	if (now < start) return 0; /* the clock was set back past the trial's start */
	long long left = days - (now - start) / 86400;
	return left > 0 ? (int)left : 0;
}

/* Starts a trial of trialTime days now; a trial already recorded is never started again. */
int BeginTrial(const uint16_t *trialFileName, int32_t trialTime)
{
	char path[4096];
	to_utf8(trialFileName, path, sizeof path);
	if (access(path, F_OK) == 0) return 0;
	FILE *f = fopen(path, "w");
	if (!f) return 0;
	fprintf(f, "%lld %d\n", (long long)time(NULL), (int)trialTime);
	return fclose(f) == 0;
}

/*
 * Reads the result code the server sent. Without the real service's key nothing can be confirmed,
 * so an answer claiming success, one that holds no code, or one past an int (which would wrap)
 * counts as a server error.
 */
void DecodeResponse(const char *response, const char *activationCode, const char *serialNumber,
	const uint16_t *registrationFileName, decode_cb callback)
{
	(void)activationCode; (void)serialNumber; (void)registrationFileName;
	char *end = NULL;
	long code = response ? strtol(response, &end, 10) : 0;
	if (!response || end == response || code <= 0 || code > INT_MAX) code = FAILURE_SERVER_ERROR;
	callback(1, (int)code);
}
