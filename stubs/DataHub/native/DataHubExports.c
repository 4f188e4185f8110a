/* Stand-in for the hub program's native exports that plugins find through Kernel32's LoadLibrary
 * and GetProcAddress (054's FunctionLoader), and for those two Kernel32 functions: the host
 * stand-in has Mono take them from here (HostLicenses.cs). LoadLibrary answers the program's
 * exports (this library) whatever the path, as the plugins only ask for the program's own file;
 * GetProcAddress finds the named export in it. The dh_License* exports pass each call on to the
 * host stand-in's licence functions. */
#define _GNU_SOURCE
#include <dlfcn.h>

static void *(*current_context)(void);
static void (*license_add_string)(void *, const char *, int);
static void (*license_remove_sub_string)(void *, const char *, int);
static void (*license_add_file)(void *, const char *);
static void (*license_reload)(void *);

void dh_SetLicenseFunctions(void *(*context)(void), void (*add_string)(void *, const char *, int),
    void (*remove_sub_string)(void *, const char *, int), void (*add_file)(void *, const char *),
    void (*reload)(void *))
{
    current_context = context;
    license_add_string = add_string;
    license_remove_sub_string = remove_sub_string;
    license_add_file = add_file;
    license_reload = reload;
}

void *dh_GetCurrentContext(void)
{
    return current_context();
}

void dh_LicenseAddString(void *context, const char *full_license_string, int do_reload)
{
    license_add_string(context, full_license_string, do_reload);
}

void dh_LicenseRemoveSubString(void *context, const char *partial_license_string, int do_reload)
{
    license_remove_sub_string(context, partial_license_string, do_reload);
}

void dh_LicenseAddFile(void *context, const char *file_name)
{
    license_add_file(context, file_name);
}

void dh_LicenseReload(void *context)
{
    license_reload(context);
}

void *LoadLibrary(const char *path)
{
    Dl_info self;
    dladdr((void *)LoadLibrary, &self);
    return dlopen(self.dli_fname, RTLD_LAZY);
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}
