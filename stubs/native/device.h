/* Shared by the native stand-ins: a present device of the stand-in host is one file in /System32/devices
 * of Key=Value lines (see ../README.md). */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define DEVICES "/System32/devices"
#define MAX_VALUES 64

struct device {
    char file[512];
    int count;
    char key[MAX_VALUES][64];
    char value[MAX_VALUES][512];
};

static int device_load(struct device *d, const char *file)
{
    char line[600];
    FILE *f = fopen(file, "r");
    if (!f) return 0;
    snprintf(d->file, sizeof d->file, "%s", file);
    d->count = 0;
    while (d->count < MAX_VALUES && fgets(line, sizeof line, f)) {
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq = 0;
        eq[strcspn(eq + 1, "\r\n") + 1] = 0;
        snprintf(d->key[d->count], sizeof d->key[0], "%.63s", line);
        snprintf(d->value[d->count], sizeof d->value[0], "%.511s", eq + 1);
        d->count++;
    }
    fclose(f);
    return 1;
}

/* The value of key, or NULL when the device has no such line. */
static const char *device_get(const struct device *d, const char *key)
{
    int i;
    for (i = 0; i < d->count; i++)
        if (strcmp(d->key[i], key) == 0) return d->value[i];
    return NULL;
}

static void device_set(struct device *d, const char *key, const char *value)
{
    int i;
    for (i = 0; i < d->count && strcmp(d->key[i], key) != 0; i++) ;
    if (i == MAX_VALUES) return;
    if (i == d->count) {
        snprintf(d->key[i], sizeof d->key[0], "%s", key);
        d->count++;
    }
    snprintf(d->value[i], sizeof d->value[0], "%s", value);
}

static int device_save(const struct device *d)
{
    int i;
    FILE *f = fopen(d->file, "w");
    if (!f) return 0;
    for (i = 0; i < d->count; i++) fprintf(f, "%s=%s\n", d->key[i], d->value[i]);
    fclose(f);
    return 1;
}

/* Calls visit for each present device in name order until it returns non-zero; returns that value. */
static int devices_each(int (*visit)(struct device *, void *), void *arg)
{
    struct dirent **names;
    struct device d;
    int n = scandir(DEVICES, &names, NULL, alphasort), i, result = 0;
    for (i = 0; i < n; i++) {
        char file[512];
        snprintf(file, sizeof file, "%s/%s", DEVICES, names[i]->d_name);
        if (!result && names[i]->d_name[0] != '.' && device_load(&d, file)) result = visit(&d, arg);
        free(names[i]);
    }
    if (n >= 0) free(names);
    return result;
}
