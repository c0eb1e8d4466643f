/*
 * Stand-in for the COM runtime library ole32 (Windows), which Mono calls to create COM objects.
 * No COM server is registered here, so CoCreateInstance answers REGDB_E_CLASSNOTREG, as Windows
 * does on a PC where the class is not installed; the callers then take their own path for that.
 */
#include <stdint.h>
#include <stddef.h>

#define REGDB_E_CLASSNOTREG ((int32_t)0x80040154)

int32_t CoCreateInstance(const void *rclsid, void *pUnkOuter, uint32_t dwClsContext,
                         const void *riid, void **ppv)
{
    (void)rclsid; (void)pUnkOuter; (void)dwClsContext; (void)riid;
    if (ppv != NULL)
        *ppv = NULL;
    return REGDB_E_CLASSNOTREG;
}
