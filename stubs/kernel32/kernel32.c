/*
 * Stand-in for GetShortPathName of the Windows Kernel32.dll, which Mono on Linux does not have.
 * The manager's config maps Kernel32.dll to this library on other systems than Windows.
 * On Linux a path is its own short form, so the path is copied as it is. As on Windows, a buffer
 * too small for it gets nothing and the size it needs is returned.
 */
#include <stdint.h>
#include <string.h>

uint32_t GetShortPathName(const char *longPath, char *shortPath, uint32_t bufferSize)
{
    size_t length = strlen(longPath);
    if (length + 1 > bufferSize)
        return (uint32_t)(length + 1);
    memcpy(shortPath, longPath, length + 1);
    return (uint32_t)length;
}
