/*
 * Stand-in for the display runtime library (xr_runtime), which can't be had here: it exports
 * just the functions SRDisplayXRCorePlugin calls. The connected displays come from the text file
 * named by XR_RUNTIME_DISPLAYS, read again at every call, one display a line:
 *   product_id serial left top right bottom firmware performance_priority system_error
 * With no file there are no displays. Sessions, modes and the camera window live in memory.
 * Build: cc -shared -fPIC -o libxr_runtime.so xr_runtime.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_DISPLAYS 16

typedef struct { int left, top, right, bottom; } xr_rect;
typedef struct { char product_id[64]; char device_serial_number[64]; xr_rect target_monitor_rectangle; } xr_device_info;
typedef struct { xr_device_info info; char firmware[64]; int performance_priority; int system_error; } display;

static display displays[MAX_DISPLAYS];
static int display_count;
static xr_device_info sessions[MAX_DISPLAYS];
static int session_count;
static int modes[MAX_DISPLAYS];
static int begin_error;
static int camera_shown;

static void load_displays(void)
{
    const char *path = getenv("XR_RUNTIME_DISPLAYS");
    FILE *file = path ? fopen(path, "r") : NULL;
    char line[512];
    display_count = 0;
    while (file && display_count < MAX_DISPLAYS && fgets(line, sizeof line, file))
    {
        display *d = &displays[display_count];
        xr_rect *r = &d->info.target_monitor_rectangle;
        if (sscanf(line, "%63s %63s %d %d %d %d %63s %d %d", d->info.product_id, d->info.device_serial_number,
                   &r->left, &r->top, &r->right, &r->bottom, d->firmware, &d->performance_priority, &d->system_error) == 9)
        {
            display_count++;
        }
    }
    if (file)
    {
        fclose(file);
    }
}

static display *find_display(const xr_device_info *info)
{
    load_displays();
    for (int i = 0; i < display_count; i++)
    {
        if (strcmp(displays[i].info.device_serial_number, info->device_serial_number) == 0)
        {
            return &displays[i];
        }
    }
    return NULL;
}

static display *session_display(int session)
{
    return session >= 0 && session < session_count ? find_display(&sessions[session]) : NULL;
}

static int is_multi_display(const display *d)
{
    return strcmp(d->info.product_id, "ELF-SR2") == 0;
}

/* Fills the list, then the closing "Deviceless" entry; returns the number written. */
static int list_devices(xr_device_info *out, int capacity, int multi_only)
{
    int count = 0;
    load_displays();
    for (int i = 0; i < display_count && count < capacity - 1; i++)
    {
        if (!multi_only || is_multi_display(&displays[i]))
        {
            out[count++] = displays[i].info;
        }
    }
    memset(&out[count], 0, sizeof out[count]);
    strcpy(out[count].product_id, "Deviceless");
    return count + 1;
}

int xr_get_device_list(xr_device_info *out, int capacity)
{
    return list_devices(out, capacity, 0);
}

int xr_get_multi_display_device_list(xr_device_info *out, int capacity)
{
    return list_devices(out, capacity, 1);
}

/* One session per ELF-SR2 display given; none opens while one of them reports a system error. */
int xr_begin_multi_session(const xr_device_info *devices, int count)
{
    session_count = 0;
    begin_error = 0;
    for (int i = 0; i < count && session_count < MAX_DISPLAYS; i++)
    {
        display *d = find_display(&devices[i]);
        if (d && is_multi_display(d))
        {
            if (d->system_error)
            {
                begin_error = d->system_error;
                session_count = 0;
                return 0;
            }
            sessions[session_count++] = d->info;
        }
    }
    return session_count;
}

void xr_get_session_device(int session, xr_device_info *out)
{
    *out = sessions[session];
}

int xr_begin_single_session(const xr_device_info *device)
{
    display *d = find_display(device);
    session_count = 0;
    begin_error = d ? d->system_error : 0;
    if (!d || d->system_error)
    {
        return 0;
    }
    sessions[session_count++] = d->info;
    return 1;
}

int xr_get_multi_display_mode(int session)
{
    return session >= 0 && session < MAX_DISPLAYS ? modes[session] : 0;
}

void xr_set_multi_display_mode(int mode, int session)
{
    if (session >= 0 && session < MAX_DISPLAYS)
    {
        modes[session] = mode;
    }
}

/* 0 running, 1 stopping: a session that isn't open counts as stopping. */
int xr_get_session_state(int session)
{
    return session >= 0 && session < session_count ? 0 : 1;
}

/* A session's display error; for an index with no session, the error that stopped the last begin. */
int xr_get_system_error(int session)
{
    if (session >= 0 && session < session_count)
    {
        display *d = session_display(session);
        return d ? d->system_error : 0;
    }
    return begin_error;
}

void xr_get_runtime_version(char *out, int capacity)
{
    snprintf(out, capacity, "xr_runtime stand-in 1.0");
}

void xr_get_display_version(int session, char *out, int capacity)
{
    display *d = session_display(session);
    snprintf(out, capacity, "%s", d ? d->firmware : "");
}

void xr_set_show_camera_window(int show, int session)
{
    camera_shown = show;
}

int xr_get_show_camera_window(void)
{
    return camera_shown;
}

/* The stand-in draws no camera window, so there is nothing to hide. */
void xr_hide_camera_window(int hide, int session)
{
}

int xr_get_performance_priority(int session)
{
    display *d = session_display(session);
    return d ? d->performance_priority : 0;
}
