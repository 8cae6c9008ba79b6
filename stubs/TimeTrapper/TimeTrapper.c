/*
 * Stand-in for TimeTrapper.dll, the native clock the palette expiry check
 * (WelroLio.Core.Models.PaletteExpirationModel) imports. Built as libTimeTrapper.so.
 * CompareTimestamp compares an expiration (seconds since 1970, as text) with the real clock.
 * IsTimeMonotonicallyIncreasing remembers, per application id, the latest time it has seen (in
 * $XDG_STATE_HOME/TimeTrapper or ~/.local/state/TimeTrapper) and reports the clock turned back
 * once the time falls behind it, until ResetMonotonicClock.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

/* Non-zero while the expiration lies ahead of now; zero once it has passed. */
intptr_t CompareTimestamp(const char *expiration)
{
	char *end = NULL;
	long long seconds = expiration ? strtoll(expiration, &end, 10) : 0;
	if (!expiration || end == expiration) return 0;
	return seconds > (long long)time(NULL) ? 1 : 0;
}

static int state_path(const char *appId, char *path, size_t size)
{
	const char *base = getenv("XDG_STATE_HOME");
	const char *home = getenv("HOME");
	char dir[4096];
	if (!appId || !*appId || strchr(appId, '/')) return 0;
	if (base && *base) snprintf(dir, sizeof dir, "%s", base);
	else if (home && *home) { snprintf(dir, sizeof dir, "%s/.local", home); mkdir(dir, 0700); snprintf(dir, sizeof dir, "%s/.local/state", home); }
	else return 0;
	mkdir(dir, 0700);
	strncat(dir, "/TimeTrapper", sizeof dir - strlen(dir) - 1);
	mkdir(dir, 0700);
	return snprintf(path, size, "%s/%s", dir, appId) < (int)size;
}

static void write_state(const char *path, long long latest, int reversed)
{
	FILE *f = fopen(path, "w");
	if (!f) return;
	fprintf(f, "%lld %d\n", latest, reversed);
	fclose(f);
}

/* Zero when the clock has gone back behind the latest time seen for appId; non-zero otherwise. */
intptr_t IsTimeMonotonicallyIncreasing(const char *appId)
{
	char path[4096];
	long long latest = 0, now = (long long)time(NULL);
	int reversed = 0;
	if (!state_path(appId, path, sizeof path)) return 1;
	FILE *f = fopen(path, "r");
	if (f) {
		if (fscanf(f, "%lld %d", &latest, &reversed) != 2) { latest = 0; reversed = 0; }
		fclose(f);
	}
	if (now < latest) reversed = 1;
	write_state(path, now > latest ? now : latest, reversed);
	return reversed ? 0 : 1;
}

/* Forgets the recorded time and the turned-back flag for appId, starting again from now. */
void ResetMonotonicClock(const char *appId)
{
	char path[4096];
	if (state_path(appId, path, sizeof path)) write_state(path, (long long)time(NULL), 0);
}
