/* Stand-in for kernel32's profile (INI file) call WritePrivateProfileStringW, which Mono lacks
 * (ESXTool's list.txt; nothing calls its GetPrivateProfileStringW). The file is UTF-8 text
 * of "[section]" lines and "key=value" lines. Mono passes the callers' by-reference strings
 * (VBByRefStr) as UTF-8 text. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

/* Windows paths: backslashes are folder separators. */
static char *local_path(const char *path)
{
    char *out = strdup(path), *p;
    for (p = out; *p; p++)
        if (*p == '\\') *p = '/';
    return out;
}

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *text;
    if (!f) { text = malloc(1); text[0] = 0; return text; }
    fseek(f, 0, SEEK_END); n = ftell(f); fseek(f, 0, SEEK_SET);
    text = malloc(n + 1);
    n = (long)fread(text, 1, n, f);
    text[n] = 0;
    fclose(f);
    return text;
}

/* Finds the value line of key in section: returns the start of the line, or NULL; *section_end
 * gets where a new key of the section goes (NULL when the section is absent). */
static char *find(char *text, const char *section, const char *key, char **section_end)
{
    char *line = text, *found = NULL;
    int in_section = 0;
    size_t kl = strlen(key);
    *section_end = NULL;
    while (*line) {
        char *next = strchr(line, '\n');
        next = next ? next + 1 : line + strlen(line);
        if (line[0] == '[') {
            char *close = strchr(line, ']');
            in_section = close && (size_t)(close - line - 1) == strlen(section) && strncmp(line + 1, section, close - line - 1) == 0;
            if (in_section) *section_end = next;
        } else if (in_section) {
            if (line[0] != '\n' && line[0] != '\r') *section_end = next;
            if (strncmp(line, key, kl) == 0 && line[kl] == '=') found = line;
        }
        line = next;
    }
    return found;
}

long WritePrivateProfileStringW(const char *s, const char *k, const char *v, const char *file)
{
    char *path = local_path(file), *text = read_file(path), *end;
    char *line = find(text, s, k, &end);
    FILE *f = fopen(path, "wb");
    if (!f) { free(path); free(text); return 0; }
    if (line) {
        char *next = line + strcspn(line, "\n");
        fwrite(text, 1, line - text, f);
        fprintf(f, "%s=%s", k, v);
        fputs(next, f);
    } else if (end) {
        fwrite(text, 1, end - text, f);
        fprintf(f, "%s=%s\r\n", k, v);
        fputs(end, f);
    } else {
        fputs(text, f);
        if (text[0] && text[strlen(text) - 1] != '\n') fputs("\r\n", f);
        fprintf(f, "[%s]\r\n%s=%s\r\n", s, k, v);
    }
    fclose(f);
    free(path); free(text);
    return 1;
}
