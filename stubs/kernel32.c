/* Stand-in for kernel32's INI calls, GetPrivateProfileString and WritePrivateProfileString, under
   Mono: built with gcc into libkernel32.so beside Brametra.exe. It reads and writes the INI file for
   real; the path comes as the program builds it, backslashes included. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Turns the path's backslashes into slashes in file, and returns the file's text ("" when missing). */
static char *load(const char *path, char *file)
{
    char *p, *text;
    long n = 0;
    FILE *f;

    snprintf(file, 4096, "%s", path);
    for (p = file; *p; p++)
        if (*p == '\\')
            *p = '/';
    f = fopen(file, "rb");
    if (f) { fseek(f, 0, SEEK_END); n = ftell(f); rewind(f); }
    text = calloc(n + 1, 1);
    if (f) { n = fread(text, 1, n, f); fclose(f); }
    return text;
}

/* Returns the line of key in [section] (names without regard to case), with *value after its '='
   and *end after the line; else NULL, with *end after the section's last line, or NULL when the
   section is missing. */
static char *find(char *text, const char *section, const char *key, char **value, char **end)
{
    char *line, *next, *s;
    size_t sl = strlen(section), kl = strlen(key);
    int in = 0;

    *end = NULL;
    for (line = text; *line; line = next) {
        next = line + strcspn(line, "\n");
        if (*next)
            next++;
        s = line + strspn(line, " \t");
        if (*s == '[') {
            in = !strncasecmp(s + 1, section, sl) && s[1 + sl] == ']';
            if (in)
                *end = next;
        } else if (in && !strncasecmp(s, key, kl) && s[kl + strspn(s + kl, " \t")] == '=') {
            *value = s + kl + strspn(s + kl, " \t") + 1;
            *end = next;
            return line;
        } else if (in && *s && *s != '\r' && *s != '\n') {
            *end = next;
        }
    }
    return NULL;
}

long GetPrivateProfileString(const char *section, const char *key, const char *def,
                             char *buf, int size, const char *path)
{
    char file[4096], *value, *end, *text = load(path, file);
    const char *from = find(text, section, key, &value, &end) ? value : def;
    size_t n;

    from += strspn(from, " \t");
    n = strcspn(from, "\r\n");
    while (n > 0 && (from[n - 1] == ' ' || from[n - 1] == '\t'))
        n--;
    if (n > (size_t)size - 1)
        n = size - 1;
    memcpy(buf, from, n);
    buf[n] = 0;
    free(text);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char file[4096], *value, *end, *text = load(path, file);
    char *line = find(text, section, key, &value, &end);
    char *rest = end ? end : text + strlen(text), *cut = line ? line : rest;
    FILE *f = fopen(file, "wb");

    if (f) {
        fwrite(text, 1, cut - text, f);
        if (cut > text && cut[-1] != '\n')
            fputs("\r\n", f);
        if (!end)
            fprintf(f, "[%s]\r\n", section);
        fprintf(f, "%s=%s\r\n%s", key, val, rest);
        fclose(f);
    }
    free(text);
    return f != NULL;
}
