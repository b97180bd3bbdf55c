/* Stand-in for kernel32.dll's GetShortPathName, which Linux lacks (see README).
   Linux has no 8.3 short names: a path that exists is its own short path. Returns 0 for a path
   that doesn't exist, the size needed (with the NUL) when the buffer is too small, else the
   length copied. */
#include <string.h>
#include <sys/stat.h>

int GetShortPathName(const char *path, char *shortPath, int shortPathLength)
{
	struct stat st;
	int len;
	if (stat(path, &st) != 0)
		return 0;
	len = strlen(path);
	if (len + 1 > shortPathLength)
		return len + 1;
	memcpy(shortPath, path, len + 1);
	return len;
}
