/* Stand-in for the two user32 calls that AutoClosingMessageBox makes, for machines without
 * Windows. It works on this machine's X display ($DISPLAY): FindWindow gives the X window id of a
 * window whose title is the caption, and SendMessage with WM_CLOSE asks that window to close as a
 * window manager's close button does (WM_DELETE_WINDOW); other messages do nothing. Built as
 * libuser32.so beside Utils.dll, where Mono looks for user32.dll. */
#include <string.h>
#include <X11/Xlib.h>

#define WM_CLOSE 0x0010

static int has_title(Display *dpy, Window w, const char *title)
{
    int found = 0;
    char *name = NULL;
    Atom type;
    int format;
    unsigned long count, after;
    unsigned char *utf8 = NULL;

    if (XFetchName(dpy, w, &name) && name != NULL) {
        found = strcmp(name, title) == 0;
        XFree(name);
    }
    if (!found && XGetWindowProperty(dpy, w, XInternAtom(dpy, "_NET_WM_NAME", False), 0, 1024, False,
                                     XInternAtom(dpy, "UTF8_STRING", False), &type, &format, &count,
                                     &after, &utf8) == Success && utf8 != NULL) {
        found = strcmp((char *)utf8, title) == 0;
        XFree(utf8);
    }
    return found;
}

static Window find_titled(Display *dpy, Window w, const char *title)
{
    Window root, parent, *children = NULL, found = 0;
    unsigned int n, i;

    if (has_title(dpy, w, title))
        return w;
    if (!XQueryTree(dpy, w, &root, &parent, &children, &n))
        return 0;
    for (i = 0; i < n && !found; i++)
        found = find_titled(dpy, children[i], title);
    if (children != NULL)
        XFree(children);
    return found;
}

/* The window class has no meaning on X and is not matched. */
unsigned long FindWindow(const char *lpClassName, const char *lpWindowName)
{
    Display *dpy;
    Window found;

    if (lpWindowName == NULL || (dpy = XOpenDisplay(NULL)) == NULL)
        return 0;
    found = find_titled(dpy, DefaultRootWindow(dpy), lpWindowName);
    XCloseDisplay(dpy);
    return found;
}

long SendMessage(unsigned long hWnd, unsigned int Msg, long wParam, long lParam)
{
    Display *dpy;
    XEvent ev;

    if (Msg != WM_CLOSE || hWnd == 0 || (dpy = XOpenDisplay(NULL)) == NULL)
        return 0;
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.window = hWnd;
    ev.xclient.message_type = XInternAtom(dpy, "WM_PROTOCOLS", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = XInternAtom(dpy, "WM_DELETE_WINDOW", False);
    ev.xclient.data.l[1] = CurrentTime;
    XSendEvent(dpy, hWnd, False, NoEventMask, &ev);
    XCloseDisplay(dpy);
    return 0;
}
