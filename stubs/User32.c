/*
 * Stand-in for Windows' User32.dll under Mono on Linux, which has none: only GetDC and ReleaseDC,
 * the two functions that GraphicsHelper.MeasureTextWithDc calls. GetDC hands out a device context
 * that Mono's Graphics.FromHdc accepts: a libgdiplus graphics on a 1x1 32bpp ARGB bitmap. ReleaseDC
 * frees it. Built as libUser32.so (see README.md), found by Mono through LD_LIBRARY_PATH.
 */
#include <stdlib.h>

#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
extern int GdipGetImageGraphicsContext(void *image, void **graphics);
extern int GdipDeleteGraphics(void *graphics);
extern int GdipDisposeImage(void *image);

struct dc {
	void *graphics;
	void *bitmap;
	struct dc *next;
};

static struct dc *handed_out;

void *GetDC(void *hWnd)
{
	struct dc *dc = calloc(1, sizeof *dc);
	if (dc == NULL)
		return NULL;
	if (GdipCreateBitmapFromScan0(1, 1, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &dc->bitmap) != 0) {
		free(dc);
		return NULL;
	}
	if (GdipGetImageGraphicsContext(dc->bitmap, &dc->graphics) != 0) {
		GdipDisposeImage(dc->bitmap);
		free(dc);
		return NULL;
	}
	dc->next = handed_out;
	handed_out = dc;
	return dc->graphics;
}

int ReleaseDC(void *hWnd, void *hDC)
{
	for (struct dc **link = &handed_out; *link != NULL; link = &(*link)->next) {
		struct dc *dc = *link;
		if (dc->graphics == hDC) {
			*link = dc->next;
			GdipDeleteGraphics(dc->graphics);
			GdipDisposeImage(dc->bitmap);
			free(dc);
			return 1;
		}
	}
	return 0;
}
