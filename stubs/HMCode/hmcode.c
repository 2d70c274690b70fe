/*
 * Stand-in for the maker's native HMCode.dll, which can't be had here.
 * Built with gcc into libHMCode.so; Mono loads it for [DllImport("HMCode.dll")].
 * MAKE_HARDWAREID computes a number from this machine (FNV-1a hash of
 * /etc/machine-id, or of the host name): the same machine, the same number.
 * LicenseTest always refuses (0): no code passes the licence check.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

static unsigned int hash(const char *s, unsigned int h)
{
	for (; *s; s++)
	{
		h ^= (unsigned char)*s;
		h *= 16777619u;
	}
	return h;
}

unsigned int MAKE_HARDWAREID(void)
{
	char buf[256] = "";
	FILE *f = fopen("/etc/machine-id", "r");
	if (f != NULL)
	{
		if (fgets(buf, sizeof(buf), f) == NULL)
			buf[0] = 0;
		fclose(f);
	}
	if (buf[0] == 0)
		gethostname(buf, sizeof(buf) - 1);
	return hash(buf, 2166136261u);
}

unsigned int LicenseTest(unsigned int code)
{
	(void)code;
	return 0;
}
