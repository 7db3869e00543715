/* Stand-in for the product's native message library VxGetMsgsClr.dll (CommonUtility).
 * Its message texts are not in the repository, so every message is "<module> message <id>"
 * followed by one insert (%1, %2, ...) per argument that the caller passes. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

typedef uint16_t wchar16; /* the caller's UTF-16 strings */

typedef struct { char name[256]; uint32_t lcid; } module_t;

void *LoadResourceC(const wchar16 *mod_name, uint32_t lcid)
{
    module_t *mod = calloc(1, sizeof(module_t));
    size_t i = 0;
    for (; mod_name && mod_name[i] && i < sizeof(mod->name) - 1; i++)
        mod->name[i] = (char)mod_name[i];
    mod->lcid = lcid;
    return mod;
}

int GetMessageStringC(void *mod_h, int msg_id, int arg_count, wchar16 *buffer, int buffer_size)
{
    module_t *mod = mod_h;
    char text[1024];
    int len, i;
    if (mod == NULL)
        return 6; /* invalid handle */
    len = snprintf(text, sizeof(text), "%s message 0x%08X", mod->name, (unsigned)msg_id);
    for (i = 1; i <= arg_count && len < (int)sizeof(text) - 16; i++)
        len += snprintf(text + len, sizeof(text) - len, " %%%d", i);
    if (len >= buffer_size)
        return 122; /* buffer too small */
    for (i = 0; i <= len; i++)
        buffer[i] = (unsigned char)text[i];
    return 0;
}

int ReleaseResourceC(void *mod_h)
{
    free(mod_h);
    return mod_h != NULL;
}
