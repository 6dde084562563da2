/*
 * Stand-in for the native game library "gamecppDll": logger callback, package name, messages to the
 * platform, the CPU tick and freeing of returned buffers (callers: 003_pure/src/cpp/GameCppDll.cs).
 * There is no platform layer here: a message sent "to native" is handed to the logger.
 */
#include "gamecpp.h"

#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef void (*cpp_log_callback)(const char *msg, int type);

static cpp_log_callback s_logger;
static int s_log_level;
static char s_package[512];
static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;

void gamecpp_log(int type, const char *fmt, ...)
{
    char msg[1024];
    va_list ap;
    cpp_log_callback cb = s_logger;
    if (cb == NULL || type < s_log_level)
        return;
    va_start(ap, fmt);
    vsnprintf(msg, sizeof(msg), fmt, ap);
    va_end(ap);
    cb(msg, type);
}

GAMECPP_API int cpp_set_logger(cpp_log_callback d, int logLevel)
{
    pthread_mutex_lock(&s_lock);
    s_logger = d;
    s_log_level = logLevel;
    pthread_mutex_unlock(&s_lock);
    return 0;
}

GAMECPP_API int cpp_set_package_name(const char *name)
{
    if (name == NULL)
        return CPP_ERR_NULL;
    pthread_mutex_lock(&s_lock);
    snprintf(s_package, sizeof(s_package), "%s", name);
    pthread_mutex_unlock(&s_lock);
    gamecpp_log(CPP_LOG, "gamecpp: package %s", s_package);
    return 0;
}

GAMECPP_API void cpp_send_message_to_native(const char *msg, int mainthread)
{
    gamecpp_log(CPP_LOG, "gamecpp: message to native (%s thread): %s",
                mainthread ? "main" : "any", msg ? msg : "");
}

/* Monotonic ticks of 100 ns, the unit of TimeSpan.Ticks. */
GAMECPP_API int64_t cpp_get_cpu_tick(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int64_t)ts.tv_sec * 10000000LL + ts.tv_nsec / 100;
}

GAMECPP_API void cpp_free_memory(void *p)
{
    free(p);
}
