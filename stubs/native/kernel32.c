/* Stand-in for kernel32's INI reader on Windows: GetPrivateProfileStringA, as DriverInfo calls it to read
 * driver INF files. With a null section it returns every section name, with a null key every key name of
 * the section (each ended by a NUL, the list by one more), else the key's value or the default. Names are
 * matched without regard to case; a path with backslashes is read as the same path with slashes. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

/* Appends one NUL-ended name to a list; returns 0 once the buffer is full. */
static int add_name(char *buf, unsigned size, unsigned *len, const char *name)
{
    size_t n = strlen(name);
    if (*len + n + 2 > size) {
        size_t room = size > *len + 2 ? size - *len - 2 : 0;
        memcpy(buf + *len, name, room);
        *len += room;
        buf[(*len)++] = 0;
        return 0;
    }
    memcpy(buf + *len, name, n + 1);
    *len += n + 1;
    return 1;
}

unsigned GetPrivateProfileStringA(const char *section, const char *key, const char *def, char *buf, unsigned size, const char *file)
{
    char path[4096], line[4096];
    unsigned len = 0;
    int in_section = 0, full = 0;
    FILE *f;
    char *p;

    if (size == 0) return 0;
    snprintf(path, sizeof path, "%s", file ? file : "");
    for (p = path; *p; p++) if (*p == '\\') *p = '/';

    f = fopen(path, "r");
    if (f) {
        while (!full && fgets(line, sizeof line, f)) {
            char *s = trim(line), *eq;
            if (*s == ';' || *s == 0) continue;
            if (*s == '[') {
                char *close = strchr(s, ']');
                if (close) *close = 0;
                s = trim(s + 1);
                if (!section) full = !add_name(buf, size, &len, s);
                in_section = section && strcasecmp(s, section) == 0;
                continue;
            }
            if (!section || !in_section || !(eq = strchr(s, '='))) continue;
            *eq = 0;
            if (!key) {
                full = !add_name(buf, size, &len, trim(s));
            } else if (strcasecmp(trim(s), key) == 0) {
                char *value = trim(eq + 1);
                size_t n = strlen(value);
                if (n >= 2 && value[0] == '"' && value[n - 1] == '"') {
                    value[n - 1] = 0;
                    value++;
                }
                snprintf(buf, size, "%s", value);
                fclose(f);
                return (unsigned)strlen(buf);
            }
        }
        fclose(f);
    }
    if (!section || !key) {
        buf[len] = 0;
        return full ? size - 2 : len;
    }
    snprintf(buf, size, "%s", def ? def : "");
    return (unsigned)strlen(buf);
}
