/*
 * Stand-in for the Windows API entries (gdi32, user32, shell32, winmm, kernel32) that Renbelix
 * P/Invokes and that Mono lacks on Linux: only the entries the programs reach here. Built by
 * Renbelix.Core.csproj into libwin32.so and mapped to it by <dllmap> in Renbelix.Core.dll.config
 * and in the client's .exe.config.
 *
 * Strings arrive as UTF-8 (CharSet.Auto on Mono). An icon or bitmap handle is a libgdiplus
 * bitmap, which is what Mono's System.Drawing takes an HICON to be. Window handles are Mono's
 * own, so there is no device context for them and no message queue to post to.
 */
#include <ctype.h>
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

typedef int BOOL;

/* gdi32 */

#define BITSPIXEL 12
#define PLANES    14

static char display_dc;

void *CreateDC(const char *driver, const char *device, const char *output, const void *devMode)
{
	return (driver != NULL && strcasecmp(driver, "DISPLAY") == 0) ? &display_dc : NULL;
}

/* Drawing here goes through libgdiplus, whose surfaces are 32-bit ARGB. */
int GetDeviceCaps(void *hdc, int index)
{
	if (hdc != &display_dc)
		return 0;
	switch (index) {
	case BITSPIXEL: return 32;
	case PLANES:    return 1;
	default:        return 0;
	}
}

BOOL DeleteDC(void *hdc)
{
	return hdc == &display_dc;
}

/* libgdiplus, looked up when the first icon is made */

#define PixelFormat32bppARGB 0x0026200A
#define GdiplusNotInitialized 18

static struct {
	int (*Startup)(uintptr_t *token, const void *input, void *output);
	int (*CreateBitmapFromScan0)(int w, int h, int stride, int format, void *scan0, void **bitmap);
	int (*SetPixel)(void *bitmap, int x, int y, uint32_t argb);
	int (*GetPixel)(void *bitmap, int x, int y, uint32_t *argb);
	int (*GetWidth)(void *image, unsigned *w);
	int (*GetHeight)(void *image, unsigned *h);
	int (*Dispose)(void *image);
} gdip;

static int load_gdiplus(void)
{
	void *lib;

	if (gdip.Dispose != NULL)
		return 1;
	if ((lib = dlopen("libgdiplus.so.0", RTLD_LAZY)) == NULL)
		return 0;
	gdip.Startup = dlsym(lib, "GdiplusStartup");
	gdip.CreateBitmapFromScan0 = dlsym(lib, "GdipCreateBitmapFromScan0");
	gdip.SetPixel = dlsym(lib, "GdipBitmapSetPixel");
	gdip.GetPixel = dlsym(lib, "GdipBitmapGetPixel");
	gdip.GetWidth = dlsym(lib, "GdipGetImageWidth");
	gdip.GetHeight = dlsym(lib, "GdipGetImageHeight");
	gdip.Dispose = dlsym(lib, "GdipDisposeImage");
	return gdip.Dispose != NULL;
}

/* A plain page (or, for folders, a filled tab) with a dark outline; size is 16 or 32. */
static void *make_icon(int size, int folder)
{
	struct { uint32_t version; void *callback; BOOL noThread, noCodecs; } input = { 1, NULL, 0, 0 };
	uintptr_t token;
	void *bitmap = NULL;
	int x, y, status;

	if (!load_gdiplus())
		return NULL;
	status = gdip.CreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, NULL, &bitmap);
	if (status == GdiplusNotInitialized && gdip.Startup(&token, &input, NULL) == 0)
		status = gdip.CreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, NULL, &bitmap);
	if (status != 0)
		return NULL;

	for (y = 0; y < size; y++)
		for (x = 0; x < size; x++) {
			int left = folder ? 0 : size / 8, right = size - 1 - left, top = folder ? size / 4 : 0;
			uint32_t argb = 0;
			if (x >= left && x <= right && y >= top)
				argb = (x == left || x == right || y == top || y == size - 1) ? 0xFF404040
					: folder ? 0xFFF0C850 : 0xFFFFFFFF;
			gdip.SetPixel(bitmap, x, y, argb);
		}
	return bitmap;
}

/* The bits of a 32-bit bitmap, rows top-down, each pixel B, G, R, A. */
int32_t GetBitmapBits(void *hbm, int32_t count, void *bits)
{
	unsigned w, h, x, y;
	uint32_t argb, *out = bits;
	int32_t n = 0;

	if (hbm == NULL || !load_gdiplus() || gdip.GetWidth(hbm, &w) != 0 || gdip.GetHeight(hbm, &h) != 0)
		return 0;
	for (y = 0; y < h; y++)
		for (x = 0; x < w && n + 4 <= count; x++, n += 4) {
			gdip.GetPixel(hbm, x, y, &argb);
			*out++ = argb;
		}
	return n;
}

/* user32 */

typedef struct {
	BOOL fIcon;
	uint32_t xHotspot, yHotspot;
	void *hbmMask, *hbmColor;
} ICONINFO;

/* The colour bitmap is the icon's own and lives until DestroyIcon. */
BOOL GetIconInfo(void *hIcon, ICONINFO *info)
{
	unsigned w, h;

	if (hIcon == NULL || !load_gdiplus() || gdip.GetWidth(hIcon, &w) != 0 || gdip.GetHeight(hIcon, &h) != 0)
		return 0;
	info->fIcon = 1;
	info->xHotspot = w / 2;
	info->yHotspot = h / 2;
	info->hbmMask = NULL;
	info->hbmColor = hIcon;
	return 1;
}

BOOL DestroyIcon(void *hIcon)
{
	return hIcon != NULL && load_gdiplus() && gdip.Dispose(hIcon) == 0;
}

typedef struct { int left, top, right, bottom; } RECT;

BOOL GetClientRect(void *hWnd, RECT *rect)
{
	return 0;
}

void *GetDC(void *hWnd)
{
	return NULL;
}

BOOL PostMessage(void *hWnd, unsigned msg, uintptr_t wParam, intptr_t lParam)
{
	return 0;
}

/* No native window takes the message, so nothing is done and 0 comes back. */
intptr_t SendMessage(void *hWnd, unsigned msg, unsigned wParam, unsigned lParam)
{
	return 0;
}

/* shell32 */

#define SHGFI_SMALLICON         0x0001
#define SHGFI_USEFILEATTRIBUTES 0x0010
#define SHGFI_ICON              0x0100
#define SHGFI_DISPLAYNAME       0x0200
#define SHGFI_TYPENAME          0x0400
#define FILE_ATTRIBUTE_DIRECTORY 0x0010

typedef struct {
	void *hIcon;
	int iIcon;
	uint32_t dwAttributes;
	char szDisplayName[260];
	char szTypeName[80];
} SHFILEINFO;

/*
 * With USEFILEATTRIBUTES the path need not exist and the attributes say whether it is a folder;
 * otherwise the path must exist. The display name is the last part of the path; the type is
 * "File folder", or "<EXT> File" from the extension, or "File". Each type has its own icon index,
 * a hash of its name.
 */
uintptr_t SHGetFileInfo(const char *path, uint32_t attributes, SHFILEINFO *info, unsigned size, unsigned flags)
{
	const char *name, *ext, *p;
	char type[80];
	uint32_t hash = 2166136261u;
	struct stat st;
	int folder, i;

	if (path == NULL)
		return 0;
	if (flags & SHGFI_USEFILEATTRIBUTES)
		folder = (attributes & FILE_ATTRIBUTE_DIRECTORY) != 0;
	else if (stat(path, &st) == 0)
		folder = S_ISDIR(st.st_mode);
	else
		return 0;

	for (name = p = path; *p; p++)
		if ((*p == '/' || *p == '\\') && p[1])
			name = p + 1;
	ext = folder ? NULL : strrchr(name, '.');
	if (folder)
		snprintf(type, sizeof type, "File folder");
	else if (ext != NULL && ext[1]) {
		for (i = 0; ext[i + 1] && i < 60; i++)
			type[i] = toupper((unsigned char)ext[i + 1]);
		snprintf(type + i, sizeof type - i, " File");
	} else
		snprintf(type, sizeof type, "File");

	if (flags & SHGFI_DISPLAYNAME)
		snprintf(info->szDisplayName, sizeof info->szDisplayName, "%s", name);
	if (flags & SHGFI_TYPENAME)
		snprintf(info->szTypeName, sizeof info->szTypeName, "%s", type);
	if (flags & SHGFI_ICON) {
		for (p = type; *p; p++)
			hash = (hash ^ (unsigned char)*p) * 16777619u;
		info->iIcon = (int)(hash & 0x7FFFFFFF) | 1;
		info->hIcon = make_icon((flags & SHGFI_SMALLICON) ? 16 : 32, folder);
	}
	return 1;
}

/* winmm: no sound scheme here, so no event has a sound. */
BOOL PlaySound(const char *sound, void *hModule, uint32_t flags)
{
	return 0;
}

/* kernel32: a monotonic count of nanoseconds. */
BOOL QueryPerformanceCounter(int64_t *count)
{
	struct timespec ts;

	if (clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
		return 0;
	*count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
	return 1;
}
