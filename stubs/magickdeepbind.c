/* Preloaded (LD_PRELOAD) by the README's start and test commands; the project's code does not call
   it. Magick.NET's native library holds its own static copies of glib, cairo and fontconfig and
   exports their symbols. Mono opens it after libgdiplus has loaded the system's glib, so its calls
   to its own copy would bind to the system's, and it aborts. RTLD_DEEPBIND lets it bind to its own
   symbols first, and without RTLD_GLOBAL its copies stay out of what libraries opened later, such
   as libgdiplus and fontconfig, bind to. Every other library is opened unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>

void *dlopen(const char *file, int mode)
{
    static void *(*next_dlopen)(const char *, int);
    if (!next_dlopen)
        next_dlopen = (void *(*)(const char *, int))dlsym(RTLD_NEXT, "dlopen");
    if (file && strstr(file, "Magick.Native"))
        mode = (mode & ~RTLD_GLOBAL) | RTLD_DEEPBIND;
    return next_dlopen(file, mode);
}
