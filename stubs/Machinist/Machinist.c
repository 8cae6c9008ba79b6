/*
 * Stand-in for Machinist.dll, the native hardware-id library HardwareInfoModel
 * (WelroLio.Core.Config) imports. Built as libMachinist.so. The id is derived from this machine:
 * an FNV-1a hash of /etc/machine-id (or the host name), written as hex text.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct { char id[40]; } machine_snapshot;

void *CreateMachineSnapshot(void)
{
	char raw[256] = "";
	FILE *f = fopen("/etc/machine-id", "r");
	if (!f) f = fopen("/var/lib/dbus/machine-id", "r");
	if (f) {
		if (!fgets(raw, sizeof raw, f)) raw[0] = 0;
		fclose(f);
	}
	if (!raw[0] && gethostname(raw, sizeof raw) != 0) return NULL;
	machine_snapshot *m = malloc(sizeof *m);
	if (!m) return NULL;
	uint64_t a = 1469598103934665603ULL, b = 0x84222325cbf29ce4ULL;
	for (const char *p = raw; *p && *p != '\n'; p++) {
		a ^= (unsigned char)*p; a *= 1099511628211ULL;
		b ^= (unsigned char)*p; b *= 0x100000001b3ULL; b ^= b >> 29;
	}
	snprintf(m->id, sizeof m->id, "%016llx%016llx", (unsigned long long)a, (unsigned long long)b);
	return m;
}

/* Gives the id's size in outSize; copies the id into buffer when one is passed. Non-zero on success. */
uint32_t GetMachineIdentifier(void *machine, void *buffer, intptr_t *outSize)
{
	machine_snapshot *m = machine;
	if (!m || !outSize) return 0;
	size_t n = strlen(m->id);
	if (buffer) memcpy(buffer, m->id, n);
	*outSize = (intptr_t)n;
	return 1;
}

void *DestroyMachineSnapshot(void *machine)
{
	free(machine);
	return NULL;
}
