/*
 * Stand-in for the Windows DLLs that LordeZo and NorbeRo import (user32, shell32, shfolder,
 * winmm), built with gcc for this machine and mapped by <dllmap> in LordeZo.dll.config and
 * NorbeRo.dll.config. It answers as a desktop with no other windows would: no window is
 * found, messages go nowhere, there is no shell to refresh. Key events (SendInput, keybd_event,
 * and WM_KEYDOWN/WM_KEYUP sent by SendMessage) are written as lines "down|up <virtual-key code>"
 * (with " window <handle>" for a message) to the file named by WINSTUB_KEYLOG, if set.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

typedef intptr_t HANDLE;

static void LogKey(int up, unsigned vk, HANDLE hWnd, int toWindow)
{
	const char *path = getenv("WINSTUB_KEYLOG");
	FILE *f = path ? fopen(path, "a") : NULL;
	if (f == NULL)
		return;
	if (toWindow)
		fprintf(f, "%s %u window %ld\n", up ? "up" : "down", vk, (long)hWnd);
	else
		fprintf(f, "%s %u\n", up ? "up" : "down", vk);
	fclose(f);
}

/* ---- user32: windows ---- */
HANDLE FindWindow(const char *className, const char *windowName) { return 0; }
intptr_t SendMessage(HANDLE hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
	if (msg == 0x100 || msg == 0x101)	/* WM_KEYDOWN, WM_KEYUP */
		LogKey(msg == 0x101, (uint16_t)wParam, hWnd, 1);
	return 0;
}
int SetForegroundWindow(HANDLE hWnd) { return 0; }
HANDLE GetForegroundWindow(void) { return 0; }
int GetWindowThreadProcessId(HANDLE hWnd, int *processId) { if (processId) *processId = 0; return 0; }
int GetWindowInfo(HANDLE hWnd, void *info) { return 0; }
int64_t GetWindowRect(int hWnd, void *rect) { return 0; }
int SetWindowPos(HANDLE hWnd, HANDLE after, int x, int y, int cx, int cy, uint32_t flags) { return 0; }
int MoveWindow(HANDLE hWnd, int x, int y, int width, int height, int repaint) { return 0; }
int SetWindowText(HANDLE hWnd, const char *text) { return 0; }
int SetWindowLong(HANDLE hWnd, int index, intptr_t newLong) { return 0; }
uint32_t GetWindowLong(HANDLE hWnd, int index) { return 0; }
int ReleaseCapture(void) { return 0; }
int ChangeWindowMessageFilterEx(HANDLE hWnd, uint32_t msg, uint32_t action, void *changeInfo) { return 0; }
HANDLE SetWindowsHookEx(int code, void *func, HANDLE instance, int threadId) { return 0; }
int UnhookWindowsHookEx(HANDLE hook) { return 0; }
int CallNextHookEx(HANDLE hook, int code, intptr_t wParam, intptr_t lParam) { return 0; }

/* ---- user32: keyboard ---- */
/* The Windows records, laid out as the C compiler does for this process (28 bytes in 32 bits, 40 in 64) */
typedef struct { uint16_t wVk, wScan; uint32_t dwFlags, time; uintptr_t dwExtraInfo; } KEYBDINPUT;
typedef struct { int32_t dx, dy; uint32_t mouseData, dwFlags, time; uintptr_t dwExtraInfo; } MOUSEINPUT;
typedef struct { uint32_t type; union { MOUSEINPUT mi; KEYBDINPUT ki; } u; } INPUT;

/* As on Windows, a size other than sizeof(INPUT) sends nothing and returns 0. Type 1 is keyboard,
   dwFlags bit 2 KEYEVENTF_KEYUP. */
uint32_t SendInput(uint32_t count, const INPUT *inputs, int size)
{
	if (size != (int)sizeof(INPUT))
		return 0;
	for (uint32_t i = 0; i < count; i++) {
		if (inputs[i].type == 1)
			LogKey((inputs[i].u.ki.dwFlags & 2) != 0, inputs[i].u.ki.wVk, 0, 0);
	}
	return count;
}
void keybd_event(uint8_t key, uint8_t scan, uint32_t flags, uintptr_t extraInfo)
{
	LogKey((flags & 2) != 0, key, 0, 0);
}

/* ---- shell32 ---- */
int SHChangeNotify(int eventId, int flags, HANDLE item1, HANDLE item2) { return 0; }

/* ---- shfolder: only CSIDL_LOCAL_APPDATA, the folder Mono gives for LocalApplicationData ---- */
int SHGetFolderPath(HANDLE owner, int folder, HANDLE token, int flags, char *path)
{
	const char *dataHome = getenv("XDG_DATA_HOME");
	const char *home = getenv("HOME");
	if (folder != 0x1c || path == NULL)
		return -1;
	if (dataHome != NULL && dataHome[0] == '/')
		snprintf(path, 260, "%s", dataHome);
	else
		snprintf(path, 260, "%s/.local/share", home ? home : "");
	return 0;
}

/* ---- winmm ---- */
uint32_t timeBeginPeriod(uint32_t milliseconds) { return 0; }
