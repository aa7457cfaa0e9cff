/* Stand-in for the Windows DLLs the code calls (kernel32, user32, gdi32, winspool.drv, msvcrt, advapi32), for Mono
   on Linux: the assemblies' .config files map those DLL names here (dllmap). Only the functions called are here, each
   doing the work on this OS: processes from /proc and kill(2), the user's name from the password database, no
   windows on the desktop, and the stand-in PDF printer (stubs/PdfPrinter: page.txt and forms.txt in
   $MIRILIX_PRINTER_DIR, else ~/.mirilix-printer) whose device-context pages are written as PostScript. The same
   printer answers Mono's System.Drawing through the libcups functions at the end, with its port to the Stapler. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <locale.h>
#include <malloc.h>
#include <pwd.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <sys/wait.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
typedef uint16_t WCHAR;
typedef uint32_t DWORD;

static __thread DWORD last_error;

static int fail(DWORD error)
{
	last_error = error;
	return 0;
}

static DWORD win32_error(int err)
{
	return err == EPERM || err == EACCES ? 5 : err == ESRCH ? 87 : 31;
}

static size_t wlen(const WCHAR *s)
{
	size_t n = 0;
	while (s[n])
		n++;
	return n;
}

static int weq(const WCHAR *w, const char *s)
{
	while (*w && *w == (unsigned char)*s)
		w++, s++;
	return *w == 0 && *s == 0;
}

static void to_utf8(char *out, size_t size, const WCHAR *w, size_t n)
{
	size_t o = 0;
	for (size_t i = 0; i < n && o + 4 < size; i++) {
		unsigned c = w[i];
		if (c < 0x80)
			out[o++] = (char)c;
		else if (c < 0x800)
			out[o++] = (char)(0xC0 | c >> 6), out[o++] = (char)(0x80 | (c & 0x3F));
		else
			out[o++] = (char)(0xE0 | c >> 12), out[o++] = (char)(0x80 | (c >> 6 & 0x3F)), out[o++] = (char)(0x80 | (c & 0x3F));
	}
	out[o] = 0;
}

/* ---- kernel32 ---- */

typedef struct { int pid, count, next; int *pids; } KHANDLE;

typedef struct {
	DWORD dwSize, cntUsage, th32ProcessID;
	uintptr_t th32DefaultHeapID;
	DWORD th32ModuleID, cntThreads, th32ParentProcessID;
	int32_t pcPriClassBase;
	DWORD dwFlags;
	WCHAR szExeFile[260];
} PROCESSENTRY32W;

EXPORT DWORD GetLastError(void)
{
	return last_error;
}

EXPORT DWORD GetCurrentProcessId(void)
{
	return (DWORD)getpid();
}

EXPORT void *OpenProcess(DWORD access, int inherit, DWORD pid)
{
	if ((int)pid <= 0 || kill((pid_t)pid, 0) != 0)
		return fail((int)pid <= 0 ? 87 : win32_error(errno)), NULL;
	KHANDLE *h = calloc(1, sizeof *h);
	h->pid = (int)pid;
	return h;
}

EXPORT int TerminateProcess(KHANDLE *h, DWORD exitCode)
{
	return kill(h->pid, SIGKILL) == 0 ? 1 : fail(win32_error(errno));
}

EXPORT int CloseHandle(KHANDLE *h)
{
	if (h == NULL || h == (void *)-1)
		return fail(6);
	free(h->pids);
	free(h);
	return 1;
}

EXPORT void *CreateToolhelp32Snapshot(DWORD flags, DWORD pid)
{
	DIR *dir = opendir("/proc");
	struct dirent *e;
	if (dir == NULL)
		return fail(win32_error(errno)), (void *)-1;
	KHANDLE *h = calloc(1, sizeof *h);
	while ((e = readdir(dir)) != NULL)
		if (isdigit((unsigned char)e->d_name[0])) {
			if (h->count % 256 == 0)
				h->pids = realloc(h->pids, (h->count + 256) * sizeof(int));
			h->pids[h->count++] = atoi(e->d_name);
		}
	closedir(dir);
	return h;
}

EXPORT int Process32NextW(KHANDLE *h, PROCESSENTRY32W *pe)
{
	while (h->next < h->count) {
		int pid = h->pids[h->next++], ppid = 0;
		long threads = 0;
		char path[64], stat[1024], *open, *close;
		snprintf(path, sizeof path, "/proc/%d/stat", pid);
		FILE *f = fopen(path, "r");
		if (f == NULL)
			continue; /* ended since the snapshot */
		size_t n = fread(stat, 1, sizeof stat - 1, f);
		fclose(f);
		stat[n] = 0;
		if ((open = strchr(stat, '(')) == NULL || (close = strrchr(stat, ')')) == NULL)
			continue;
		sscanf(close + 2, "%*c %d %*d %*d %*d %*d %*u %*u %*u %*u %*u %*u %*u %*d %*d %*d %*d %ld", &ppid, &threads);
		DWORD size = pe->dwSize;
		memset(pe, 0, sizeof *pe);
		pe->dwSize = size;
		pe->th32ProcessID = (DWORD)pid;
		pe->cntThreads = (DWORD)threads;
		pe->th32ParentProcessID = (DWORD)ppid;
		pe->pcPriClassBase = 8;
		for (int i = 0; open + 1 + i < close && i < 259; i++)
			pe->szExeFile[i] = (unsigned char)open[1 + i];
		return 1;
	}
	return fail(18);
}

EXPORT int Process32FirstW(KHANDLE *h, PROCESSENTRY32W *pe)
{
	h->next = 0;
	return Process32NextW(h, pe);
}

EXPORT DWORD FormatMessageA(DWORD flags, const void *source, DWORD id, DWORD lang, char *buffer, DWORD size, void *args)
{
	const char *text = id == 0 ? "The operation completed successfully." : id == 5 ? "Access is denied."
		: id == 6 ? "The handle is invalid." : id == 18 ? "There are no more files."
		: id == 31 ? "A device attached to the system is not functioning." : id == 87 ? "The parameter is incorrect."
		: id == 122 ? "The data area passed to a system call is too small." : id == 1801 ? "The printer name is invalid." : NULL;
	if (text == NULL)
		return (DWORD)fail(317);
	int n = snprintf(buffer, size, "%s\r\n", text);
	return n < (int)size ? (DWORD)n : (DWORD)fail(122);
}

EXPORT int SetProcessWorkingSetSize(void *process, intptr_t minimum, intptr_t maximum)
{
	malloc_trim(0);
	return 1;
}

/* ---- advapi32 ---- */

EXPORT int GetUserName(char *buffer, DWORD *size)
{
	struct passwd *pw = getpwuid(geteuid());
	const char *name = pw ? pw->pw_name : getenv("USER");
	size_t n = strlen(name ? name : "") + 1;
	if (*size < n)
		return *size = (DWORD)n, fail(122);
	memcpy(buffer, name ? name : "", n);
	*size = (DWORD)n;
	return 1;
}

/* ---- user32: this desktop has no windows for the code to find ---- */

EXPORT int EnumWindows(void *callback, intptr_t lParam)
{
	return 1;
}

EXPORT int GetWindowText(intptr_t hWnd, char *text, int maxCount)
{
	if (maxCount > 0)
		text[0] = 0;
	return fail(1400);
}

EXPORT int IsWindow(intptr_t hWnd) { return 0; }
EXPORT int IsWindowVisible(intptr_t hWnd) { return 0; }
EXPORT int IsWindowEnabled(intptr_t hWnd) { return 0; }
EXPORT intptr_t GetForegroundWindow(void) { return 0; }

EXPORT DWORD GetWindowThreadProcessId(intptr_t hWnd, DWORD *processId)
{
	if (processId)
		*processId = (DWORD)getpid();
	return (DWORD)syscall(SYS_gettid);
}

/* ---- msvcrt: wide strings are 16 bits (new/delete/memcpy resolve to the C library's malloc/free/memcpy) ---- */

EXPORT DWORD wcslen(const WCHAR *s)
{
	return (DWORD)wlen(s);
}

EXPORT WCHAR *wcscpy(WCHAR *dst, const WCHAR *src)
{
	memcpy(dst, src, (wlen(src) + 1) * sizeof(WCHAR));
	return dst;
}

/* ---- winspool.drv: the stand-in PDF printer ---- */

#define PRINTER_NAME "Mirilix PDF"

typedef struct {
	WCHAR dmDeviceName[32];
	uint16_t dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
	DWORD dmFields;
	int16_t dmOrientation, dmPaperSize, dmPaperLength, dmPaperWidth, dmScale, dmCopies, dmDefaultSource, dmPrintQuality;
	int16_t dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
	char rest[220 - 102];
} DEVMODEW;
_Static_assert(sizeof(DEVMODEW) == 220, "DEVMODEW is 220 bytes");

typedef struct {
	WCHAR *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName, *pComment, *pLocation;
	DEVMODEW *pDevMode;
	WCHAR *pSepFile, *pPrintProcessor, *pDatatype, *pParameters;
	void *pSecurityDescriptor;
	DWORD Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
} PRINTER_INFO_2W;

typedef struct { char name[64]; double w, h; } FORM;

static const char *printer_file(const char *name)
{
	static __thread char path[4096];
	const char *dir = getenv("MIRILIX_PRINTER_DIR");
	if (dir && *dir)
		snprintf(path, sizeof path, "%s", dir);
	else
		snprintf(path, sizeof path, "%s/.mirilix-printer", getenv("HOME") ? getenv("HOME") : ".");
	mkdir(path, 0777);
	return strcat(strcat(path, "/"), name);
}

/* <printer folder>/<document name, else "Document">.ps */
static const char *document_file(const char *title)
{
	char name[1024];
	snprintf(name, sizeof name - 3, "%s", title && *title ? title : "Document");
	return printer_file(strcat(name, ".ps"));
}

static double number(const char *s, char **end)
{
	static locale_t c;
	if (c == 0)
		c = newlocale(LC_ALL_MASK, "C", 0);
	return strtod_l(s, end, c);
}

static int read_forms(FORM *forms, int max)
{
	const char *path = printer_file("forms.txt");
	FILE *f = fopen(path, "r");
	char line[256], *tab, *end;
	int n = 0;
	if (f == NULL && (f = fopen(path, "w")) != NULL) {
		fputs("Letter\t612\t792\nLegal\t612\t1008\nTabloid\t792\t1224\nA4\t595.28\t841.89\nA3\t841.89\t1190.55\nA5\t419.53\t595.28\n", f);
		fclose(f);
		f = fopen(path, "r");
	}
	while (f && n < max && fgets(line, sizeof line, f))
		if ((tab = strchr(line, '\t')) != NULL && tab - line < 64) {
			memcpy(forms[n].name, line, tab - line);
			forms[n].name[tab - line] = 0;
			forms[n].w = number(tab + 1, &end);
			forms[n].h = number(end, &end);
			n++;
		}
	if (f)
		fclose(f);
	return n;
}

/* page.txt: "widthPt heightPt orientation dpi color" */
static void read_page(double *w, double *h, int *orientation, int *dpi, int *color)
{
	FILE *f = fopen(printer_file("page.txt"), "r");
	char line[256] = "612 792 1 600 2", *end;
	if (f) {
		if (!fgets(line, sizeof line, f))
			strcpy(line, "612 792 1 600 2");
		fclose(f);
	}
	*w = number(line, &end);
	*h = number(end, &end);
	*orientation = (int)strtol(end, &end, 10);
	*dpi = (int)strtol(end, &end, 10);
	*color = (int)strtol(end, &end, 10);
	if (*dpi <= 0)
		*dpi = 600;
}

static void default_devmode(DEVMODEW *dm)
{
	FORM forms[64];
	double w, h;
	int orientation, dpi, color, n = read_forms(forms, 64);
	read_page(&w, &h, &orientation, &dpi, &color);
	memset(dm, 0, sizeof *dm);
	for (int i = 0; i < 32 && PRINTER_NAME[i]; i++)
		dm->dmDeviceName[i] = (WCHAR)PRINTER_NAME[i];
	dm->dmSpecVersion = 0x401;
	dm->dmSize = sizeof *dm;
	dm->dmFields = 0x1 | 0x2 | 0x100 | 0x400 | 0x800 | 0x2000 | 0x8000;
	dm->dmPaperSize = 1;
	for (int i = 0; i < n; i++)
		if ((int)(forms[i].w + .5) == (int)(w + .5) && (int)(forms[i].h + .5) == (int)(h + .5))
			dm->dmPaperSize = (int16_t)(i + 1);
	dm->dmOrientation = (int16_t)(orientation == 2 ? 2 : 1);
	dm->dmCopies = 1;
	dm->dmPrintQuality = dm->dmYResolution = (int16_t)dpi;
	dm->dmColor = (int16_t)(color == 1 ? 1 : 2);
}

EXPORT int OpenPrinterW(const WCHAR *name, void **handle, void *defaults)
{
	if (name == NULL || !weq(name, PRINTER_NAME))
		return fail(1801);
	*handle = calloc(1, 1);
	return 1;
}

EXPORT int ClosePrinter(void *handle)
{
	free(handle);
	return 1;
}

EXPORT int EnumPrintersW(DWORD flags, const WCHAR *name, DWORD level, uint8_t *buffer, DWORD size, DWORD *needed, DWORD *returned)
{
	const char *port = printer_file(""), *strings[3] = { PRINTER_NAME, port, PRINTER_NAME };
	WCHAR **fields[3];
	PRINTER_INFO_2W *info = (PRINTER_INFO_2W *)buffer;
	*returned = 0;
	if (level != 2)
		return fail(124);
	*needed = sizeof(PRINTER_INFO_2W) + (DWORD)(strlen(strings[0]) + strlen(strings[1]) + strlen(strings[2]) + 3) * sizeof(WCHAR);
	if (buffer == NULL || size < *needed)
		return fail(122);
	memset(info, 0, sizeof *info);
	fields[0] = &info->pPrinterName, fields[1] = &info->pPortName, fields[2] = &info->pDriverName;
	WCHAR *w = (WCHAR *)(info + 1);
	for (int i = 0; i < 3; i++) {
		*fields[i] = w;
		for (const char *s = strings[i]; *s; s++)
			*w++ = (unsigned char)*s;
		*w++ = 0;
	}
	info->Attributes = 0x40; /* PRINTER_ATTRIBUTE_LOCAL */
	*returned = 1;
	return 1;
}

EXPORT int DeviceCapabilitiesW(const WCHAR *device, const WCHAR *port, uint16_t capability, WCHAR *output, DEVMODEW *dm)
{
	FORM forms[64];
	int n;
	if (device == NULL || !weq(device, PRINTER_NAME))
		return fail(1801), -1;
	n = read_forms(forms, 64);
	switch (capability) {
	case 2: /* DC_PAPERS */
		for (int i = 0; output && i < n; i++)
			output[i] = (WCHAR)(i + 1);
		return n;
	case 3: /* DC_PAPERSIZE, tenths of a millimetre */
		for (int i = 0; output && i < n; i++) {
			((int32_t *)output)[2 * i] = (int32_t)(forms[i].w * 254 / 72 + .5);
			((int32_t *)output)[2 * i + 1] = (int32_t)(forms[i].h * 254 / 72 + .5);
		}
		return n;
	case 16: /* DC_PAPERNAMES, 64 characters each */
		for (int i = 0; output && i < n; i++)
			for (int c = 0; c < 64; c++)
				output[64 * i + c] = (WCHAR)(unsigned char)forms[i].name[c < 63 ? c : 63];
		return n;
	case 18: /* DC_COPIES */
		return 999;
	case 22: /* DC_COLLATE */
		return 1;
	}
	return fail(87), -1;
}

EXPORT int DocumentPropertiesW(void *hWnd, void *printer, const WCHAR *device, DEVMODEW *out, const DEVMODEW *in, DWORD mode)
{
	DEVMODEW dm;
	if (mode == 0)
		return sizeof dm;
	default_devmode(&dm);
	if ((mode & 8) && in) { /* DM_IN_BUFFER: the caller's choices in the fields it names */
		if (in->dmFields & 0x1) dm.dmOrientation = in->dmOrientation;
		if (in->dmFields & 0x2) dm.dmPaperSize = in->dmPaperSize;
		if (in->dmFields & 0x100) dm.dmCopies = in->dmCopies;
		if (in->dmFields & 0x400) dm.dmPrintQuality = in->dmPrintQuality;
		if (in->dmFields & 0x800) dm.dmColor = in->dmColor;
		if (in->dmFields & 0x8000) dm.dmCollate = in->dmCollate;
	}
	if ((mode & 2) && out) /* DM_OUT_BUFFER */
		memcpy(out, &dm, sizeof dm);
	return 1; /* IDOK */
}

/* ---- gdi32: a device context on the stand-in printer; pages go to a PostScript file ---- */

typedef struct { int width; DWORD color; } PEN;

typedef struct {
	int width, height, dpi, copies, collate, pages, level, x, y, inPage;
	FILE *ps;
	PEN *pen, *saved[16];
} DC;

static PEN stock_pen = { 1, 0 };

EXPORT DC *CreateDCW(const WCHAR *driver, const WCHAR *device, const WCHAR *port, const DEVMODEW *mode)
{
	FORM forms[64];
	DEVMODEW dm;
	int n = read_forms(forms, 64);
	if (device == NULL || !weq(device, PRINTER_NAME) || n == 0)
		return fail(1801), NULL;
	DocumentPropertiesW(NULL, NULL, device, &dm, mode, mode ? 10 : 2);
	FORM *form = &forms[dm.dmPaperSize >= 1 && dm.dmPaperSize <= n ? dm.dmPaperSize - 1 : 0];
	DC *dc = calloc(1, sizeof *dc);
	dc->dpi = dm.dmPrintQuality > 0 ? dm.dmPrintQuality : 600;
	dc->width = (int)((dm.dmOrientation == 2 ? form->h : form->w) * dc->dpi / 72 + .5);
	dc->height = (int)((dm.dmOrientation == 2 ? form->w : form->h) * dc->dpi / 72 + .5);
	dc->copies = dm.dmCopies > 0 ? dm.dmCopies : 1;
	dc->collate = dm.dmCollate;
	dc->pen = &stock_pen;
	return dc;
}

EXPORT int GetDeviceCaps(DC *dc, int index)
{
	switch (index) {
	case 4: return (int)(dc->width * 25.4 / dc->dpi + .5);   /* HORZSIZE, mm */
	case 6: return (int)(dc->height * 25.4 / dc->dpi + .5);  /* VERTSIZE, mm */
	case 8: return dc->width;                                /* HORZRES */
	case 10: return dc->height;                              /* VERTRES */
	case 88: case 90: return dc->dpi;                        /* LOGPIXELSX/Y */
	}
	return 0;
}

typedef struct { int cbSize; const WCHAR *lpszDocName, *lpszOutput, *lpszDatatype; DWORD fwType; } DOCINFOW;

EXPORT int StartDocW(DC *dc, const DOCINFOW *info)
{
	char name[1024], path[4096];
	if (info && info->lpszOutput)
		to_utf8(path, sizeof path, info->lpszOutput, wlen(info->lpszOutput));
	else {
		const WCHAR *doc = info ? info->lpszDocName : NULL;
		to_utf8(name, sizeof name, doc, doc ? wlen(doc) : 0);
		snprintf(path, sizeof path, "%s", document_file(name));
	}
	if ((dc->ps = fopen(path, "w")) == NULL)
		return fail(win32_error(errno));
	dc->pages = 0;
	fprintf(dc->ps, "%%!PS-Adobe-3.0\n%%%%Creator: " PRINTER_NAME "\n%%%%BoundingBox: 0 0 %d %d\n%%%%Pages: (atend)\n%%%%EndComments\n"
		"%%%%BeginSetup\n<< /PageSize [%d 72 mul %d div %d 72 mul %d div] /NumCopies %d /Collate %s >> setpagedevice\n%%%%EndSetup\n",
		(dc->width * 72 + dc->dpi - 1) / dc->dpi, (dc->height * 72 + dc->dpi - 1) / dc->dpi,
		dc->width, dc->dpi, dc->height, dc->dpi, dc->copies, dc->collate ? "true" : "false");
	return 1;
}

EXPORT int StartPage(DC *dc)
{
	if (dc->ps == NULL)
		return fail(6);
	dc->pages++;
	dc->inPage = 1;
	/* device units: pixels at the printer's resolution, origin top left, y down */
	fprintf(dc->ps, "%%%%Page: %d %d\nsave\n0 %d 72 mul %d div translate 72 %d div dup neg scale\n/Courier findfont %d scalefont setfont\n",
		dc->pages, dc->pages, dc->height, dc->dpi, dc->dpi, dc->dpi / 6);
	return 1;
}

EXPORT int EndPage(DC *dc)
{
	if (dc->ps == NULL || !dc->inPage)
		return fail(6);
	dc->inPage = 0;
	fputs("restore showpage\n", dc->ps);
	return 1;
}

EXPORT int EndDoc(DC *dc)
{
	if (dc->ps == NULL)
		return fail(6);
	fprintf(dc->ps, "%%%%Trailer\n%%%%Pages: %d\n%%%%EOF\n", dc->pages);
	fclose(dc->ps);
	dc->ps = NULL;
	return 1;
}

EXPORT int DeleteDC(DC *dc)
{
	if (dc->ps)
		fclose(dc->ps);
	free(dc);
	return 1;
}

EXPORT int SaveDC(DC *dc)
{
	if (dc->level == 16)
		return 0;
	dc->saved[dc->level++] = dc->pen;
	return dc->level;
}

EXPORT int RestoreDC(DC *dc, int saved)
{
	int level = saved < 0 ? dc->level + saved + 1 : saved;
	if (level < 1 || level > dc->level)
		return 0;
	dc->pen = dc->saved[level - 1];
	dc->level = level - 1;
	return 1;
}

EXPORT PEN *CreatePen(int style, int width, DWORD color)
{
	PEN *pen = malloc(sizeof *pen);
	pen->width = width > 0 ? width : 1;
	pen->color = color;
	return pen;
}

EXPORT void *SelectObject(DC *dc, PEN *pen)
{
	PEN *old = dc->pen;
	dc->pen = pen;
	return old;
}

EXPORT int DeleteObject(PEN *pen)
{
	if (pen != &stock_pen)
		free(pen);
	return 1;
}

EXPORT int MoveToEx(DC *dc, int x, int y, int32_t *previous)
{
	if (previous)
		previous[0] = dc->x, previous[1] = dc->y;
	dc->x = x, dc->y = y;
	return 1;
}

EXPORT int LineTo(DC *dc, int x, int y)
{
	if (dc->inPage)
		fprintf(dc->ps, "%d setlinewidth %u 255 div %u 255 div %u 255 div setrgbcolor newpath %d %d moveto %d %d lineto stroke\n",
			dc->pen->width, dc->pen->color & 0xFF, dc->pen->color >> 8 & 0xFF, dc->pen->color >> 16 & 0xFF, dc->x, dc->y, x, y);
	dc->x = x, dc->y = y;
	return 1;
}

EXPORT int DrawTextW(DC *dc, const WCHAR *text, int count, const int32_t *rect, DWORD flags)
{
	int n = count < 0 ? (int)wlen(text) : count, size = dc->dpi / 6, x = rect[0], top = rect[1];
	if (flags & 1) /* DT_CENTER */
		x = (rect[0] + rect[2] - n * size * 3 / 5) / 2;
	if ((flags & 0x24) == 0x24) /* DT_VCENTER | DT_SINGLELINE */
		top = (rect[1] + rect[3] - size) / 2;
	if (!dc->inPage)
		return size;
	fprintf(dc->ps, "gsave 0 setgray %d %d translate 1 -1 scale 0 0 moveto (", x, top + size * 4 / 5);
	for (int i = 0; i < n; i++)
		if (text[i] == '(' || text[i] == ')' || text[i] == '\\')
			fprintf(dc->ps, "\\%c", text[i]);
		else if (text[i] >= 32 && text[i] < 127)
			fputc(text[i], dc->ps);
		else
			fprintf(dc->ps, "\\%03o", text[i] < 256 ? text[i] : '?');
	fputs(") show grestore\n", dc->ps);
	return size;
}

/* ---- libcups: Mono's System.Drawing prints through it (PdfPrinter maps "libcups" here). Its one destination is the
   Mirilix PDF printer; the forms file is its PPD; a printed file goes to the printer's port. ---- */

typedef struct { char *name, *value; } cups_option_t;
typedef struct { char *name, *instance; int is_default, num_options; cups_option_t *options; } cups_dest_t;
typedef struct { unsigned char marked; char choice[41], text[81]; char *code; void *option; } ppd_choice_t;
typedef struct { unsigned char conflicted; char keyword[41], defchoice[41], text[81]; int ui, section; float order; int num_choices; ppd_choice_t *choices; } ppd_option_t;
typedef struct { int marked; char name[41]; float width, length, left, bottom, right, top; } ppd_size_t;
typedef struct {
	int language_level, color_device, variable_sizes, accurate_screens, contone_only, landscape, model_number, manual_copies, throughput, colorspace;
	char *patches;
	int num_emulations;
	void *emulations;
	char *jcl_begin, *jcl_ps, *jcl_end, *lang_encoding, *lang_version, *modelname, *ttrasterizer, *manufacturer, *product, *nickname, *shortnickname;
	int num_groups;
	void *groups;
	int num_sizes;
	ppd_size_t *sizes;
	ppd_option_t page_size; /* past the fields Mono reads */
} ppd_file_t;

EXPORT const char *cupsGetDefault(void)
{
	return PRINTER_NAME;
}

EXPORT int cupsGetDests(cups_dest_t **dests)
{
	*dests = calloc(1, sizeof **dests);
	(*dests)->name = strdup(PRINTER_NAME);
	(*dests)->is_default = 1;
	return 1;
}

EXPORT void cupsFreeDests(int count, cups_dest_t *dests)
{
	for (int i = 0; i < count; i++)
		free(dests[i].name);
	free(dests);
}

EXPORT const char *cupsGetPPD(const char *printer)
{
	static char path[4096];
	if (printer == NULL || strcmp(printer, PRINTER_NAME))
		return NULL;
	return strcpy(path, printer_file("forms.txt"));
}

EXPORT ppd_file_t *ppdOpenFile(const char *path)
{
	FORM forms[64];
	int n = read_forms(forms, 64);
	ppd_file_t *ppd = calloc(1, sizeof *ppd);
	ppd->language_level = 3;
	ppd->color_device = 1;
	ppd->landscape = 90;
	ppd->num_sizes = n;
	ppd->sizes = calloc(n ? n : 1, sizeof *ppd->sizes);
	ppd->page_size.choices = calloc(n ? n : 1, sizeof *ppd->page_size.choices);
	ppd->page_size.num_choices = n;
	strcpy(ppd->page_size.keyword, "PageSize");
	strcpy(ppd->page_size.defchoice, n ? forms[0].name : "");
	for (int i = 0; i < n; i++) {
		snprintf(ppd->sizes[i].name, sizeof ppd->sizes[i].name, "%s", forms[i].name);
		ppd->sizes[i].width = ppd->sizes[i].right = (float)forms[i].w;
		ppd->sizes[i].length = ppd->sizes[i].top = (float)forms[i].h;
		snprintf(ppd->page_size.choices[i].choice, 41, "%s", forms[i].name);
		snprintf(ppd->page_size.choices[i].text, 81, "%s", forms[i].name);
	}
	return ppd;
}

EXPORT ppd_option_t *ppdFindOption(ppd_file_t *ppd, const char *keyword)
{
	return ppd && keyword && strcmp(keyword, "PageSize") == 0 ? &ppd->page_size : NULL;
}

EXPORT void ppdClose(ppd_file_t *ppd)
{
	if (ppd) {
		free(ppd->sizes);
		free(ppd->page_size.choices);
		free(ppd);
	}
}

/* "name=value name=value ..." */
EXPORT int cupsParseOptions(const char *arg, int count, cups_option_t **options)
{
	char *copy = strdup(arg ? arg : ""), *save = NULL;
	for (char *word = strtok_r(copy, " \t", &save); word; word = strtok_r(NULL, " \t", &save)) {
		char *eq = strchr(word, '=');
		*options = realloc(*options, (count + 1) * sizeof **options);
		(*options)[count].name = strndup(word, eq ? (size_t)(eq - word) : strlen(word));
		(*options)[count++].value = strdup(eq ? eq + 1 : "true");
	}
	free(copy);
	return count;
}

EXPORT void cupsFreeOptions(int count, cups_option_t *options)
{
	for (int i = 0; i < count; i++)
		free(options[i].name), free(options[i].value);
	free(options);
}

static const char *temp_dir(void)
{
	const char *tmp = getenv("TMPDIR");
	return tmp && *tmp ? tmp : "/tmp";
}

EXPORT int cupsTempFd(char *filename, int len)
{
	snprintf(filename, len, "%s/mirilix-spoolXXXXXX", temp_dir());
	return mkstemp(filename);
}

/* The printer's port. While the Stapler ("Mirilix Stapler") is open, a job is written to
   $TMPDIR/Mirilix Software/temp<n>.mxB and the Stapler is sent message 1025 + n (WM_USER + 1 + n; n is never 0 or 2,
   whose messages 1025 and 1027 are Mono's own WM_MOUSE_ENTER and WM_ASYNC_MESSAGE), posted the way
   Mono's Windows Forms takes posted messages from the X server (a _SWF_PostMessageAtom client message whose data
   are hwnd, message, wParam, lParam). Otherwise the job stays in the printer's folder as <title>.ps. */

typedef struct { int type; unsigned long serial; int send_event; void *display; unsigned long window, message_type; int format; long data[5]; } XCLIENTMESSAGE;
typedef union { XCLIENTMESSAGE client; long pad[24]; } XEVENT;

static struct {
	void *(*OpenDisplay)(const char *);
	unsigned long (*DefaultRootWindow)(void *);
	unsigned long (*InternAtom)(void *, const char *, int);
	int (*QueryTree)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned *);
	int (*FetchName)(void *, unsigned long, char **);
	int (*Free)(void *);
	int (*SendEvent)(void *, unsigned long, int, long, XEVENT *);
	int (*CloseDisplay)(void *);
} X;

static int load_x11(void)
{
	void *lib = X.OpenDisplay ? NULL : dlopen("libX11.so.6", RTLD_NOW);
	if (lib) {
		X.DefaultRootWindow = dlsym(lib, "XDefaultRootWindow");
		X.InternAtom = dlsym(lib, "XInternAtom");
		X.QueryTree = dlsym(lib, "XQueryTree");
		X.FetchName = dlsym(lib, "XFetchName");
		X.Free = dlsym(lib, "XFree");
		X.SendEvent = dlsym(lib, "XSendEvent");
		X.CloseDisplay = dlsym(lib, "XCloseDisplay");
		X.OpenDisplay = dlsym(lib, "XOpenDisplay");
	}
	return X.OpenDisplay != NULL;
}

static unsigned long find_window(void *display, unsigned long window, const char *title, int depth)
{
	unsigned long root, parent, *children = NULL, found = 0;
	unsigned n = 0;
	char *name = NULL;
	if (X.FetchName(display, window, &name) && name) {
		found = strcmp(name, title) == 0 ? window : 0;
		X.Free(name);
	}
	if (!found && depth < 3 && X.QueryTree(display, window, &root, &parent, &children, &n))
		for (unsigned i = n; i-- > 0 && !found;)
			found = find_window(display, children[i], title, depth + 1);
	if (children)
		X.Free(children);
	return found;
}

/* the Stapler's window on the display, 0 when it is not open */
static unsigned long stapler_window(void)
{
	void *display = load_x11() ? X.OpenDisplay(NULL) : NULL;
	unsigned long window = 0;
	if (display) {
		window = find_window(display, X.DefaultRootWindow(display), "Mirilix Stapler", 0);
		X.CloseDisplay(display);
	}
	return window;
}

static void post_job(unsigned long window, long message)
{
	void *display;
	usleep(200000); /* after the print call has returned */
	if ((display = X.OpenDisplay(NULL)) != NULL) {
		XEVENT event;
		memset(&event, 0, sizeof event);
		event.client.type = 33; /* ClientMessage */
		event.client.window = window;
		event.client.message_type = X.InternAtom(display, "_SWF_PostMessageAtom", 0);
		event.client.format = 32;
		event.client.data[0] = (long)window;
		event.client.data[1] = message;
		X.SendEvent(display, window, 0, 0, &event);
		X.CloseDisplay(display);
	}
}

/* the job's title goes in a %%Title comment after the first line */
static int copy_file(const char *from, FILE *to, const char *title)
{
	char buffer[65536];
	size_t n;
	FILE *in = fopen(from, "rb");
	if (in == NULL)
		return 0;
	if (title && *title && fgets(buffer, sizeof buffer, in))
		fprintf(to, "%s%%%%Title: (%s)\n", buffer, title);
	while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
		fwrite(buffer, 1, n, to);
	fclose(in);
	return 1;
}

EXPORT int cupsPrintFile(const char *printer, const char *filename, const char *title, int num_options, cups_option_t *options)
{
	char path[4096];
	unsigned long window;
	FILE *out = NULL;
	int job = -1;
	if (printer == NULL || strcmp(printer, PRINTER_NAME))
		return 0;
	if ((window = stapler_window()) != 0) {
		snprintf(path, sizeof path, "%s/Mirilix Software", temp_dir());
		mkdir(path, 0777);
		for (int n = 1; n < 1000 && out == NULL; n += n == 1 ? 2 : 1) {
			snprintf(path, sizeof path, "%s/Mirilix Software/temp%d.mxB", temp_dir(), n);
			int fd = open(path, O_WRONLY | O_CREAT | O_EXCL, 0666);
			if (fd >= 0)
				out = fdopen(fd, "wb"), job = n;
		}
	} else
		out = fopen(document_file(title), "wb");
	if (out == NULL || !copy_file(filename, out, title)) {
		if (out)
			fclose(out);
		return 0;
	}
	fclose(out);
	if (job >= 0) { /* the spooler is a process of its own: it posts after the printing program has gone on or quit */
		pid_t spooler = fork();
		if (spooler == 0) {
			if (fork() == 0)
				post_job(window, 1025 + job);
			_exit(0);
		}
		if (spooler > 0)
			waitpid(spooler, NULL, 0);
	}
	return job + 2;
}
