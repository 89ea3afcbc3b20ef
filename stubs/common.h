/*
 * Shared by the native stand-ins: reading the plain text files that stand in for devices.
 * A line holds fields separated by '|'; blank lines and lines starting with '#' are skipped.
 */
#ifndef STUBS_COMMON_H
#define STUBS_COMMON_H

#include <stdio.h>
#include <string.h>
#include <strings.h>

/* Splits the line in place into at most max fields; returns how many it found. */
static int split_fields(char *line, char **fields, int max)
{
    int count = 0;
    line[strcspn(line, "\r\n")] = '\0';
    if (line[0] == '\0' || line[0] == '#')
        return 0;
    while (count < max) {
        fields[count++] = line;
        line = strchr(line, '|');
        if (line == NULL)
            break;
        *line++ = '\0';
    }
    return count;
}

/* Copies the text into a field of that size, cut to fit and always terminated. */
static void copy_text(char *target, size_t size, const char *text)
{
    snprintf(target, size, "%s", text != NULL ? text : "");
}

/* Returns the index of the name in the null-terminated list, ignoring case, or -1. */
static int find_name(const char *const *names, const char *name)
{
    for (int i = 0; names[i] != NULL; i++)
        if (strcasecmp(names[i], name) == 0)
            return i;
    return -1;
}

#endif
