/*
 * Stand-in for Windows' gdi32.dll DeleteObject under Mono (libgdi32.so).
 * Mono's Bitmap.GetHbitmap hands out a libgdiplus image as the HBITMAP, so deleting that handle
 * means disposing of the image. The demo's App.config maps gdi32.dll here on non-Windows systems.
 */
#include <stdint.h>

extern int GdipDisposeImage(void *image);

__attribute__((visibility("default"))) int32_t DeleteObject(void *handle)
{
    return handle != 0 && GdipDisposeImage(handle) == 0;
}
