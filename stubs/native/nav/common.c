/*
 * Stand-in for the native navigation library "nav": logger callback, animation-name hash, the byte
 * reader and the movement code shared by tile and mesh scenes (callers: 003_pure/src/physic/NavDll.cs,
 * 003_pure/src/utils/animation/AnimatorType.cs).
 */
#include "nav.h"

#include <math.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <zlib.h>

typedef void (*nav_log_callback)(const char *msg, int type);

static nav_log_callback s_logger;
static int s_log_level;

void nav_log(int type, const char *fmt, ...)
{
    char msg[1024];
    va_list ap;
    nav_log_callback cb = s_logger;
    if (cb == NULL || type < s_log_level)
        return;
    va_start(ap, fmt);
    vsnprintf(msg, sizeof(msg), fmt, ap);
    va_end(ap);
    cb(msg, type);
}

NAV_API int nav_set_logger(nav_log_callback d, int logLevel)
{
    s_logger = d;
    s_log_level = logLevel;
    return 0;
}

/* CRC-32 of the UTF-8 name, the hash animator states and parameters are known by. size -1: up to
 * the terminating zero. */
NAV_API int nav_anim_hash(const char *str, int size)
{
    if (str == NULL)
        return 0;
    if (size < 0)
        size = (int)strlen(str);
    return (int)(uint32_t)crc32(0L, (const Bytef *)str, (uInt)size);
}

nav_reader nav_reader_of(const uint8_t *p, int32_t len)
{
    nav_reader r;
    r.p = p;
    r.len = p ? len : 0;
    r.pos = 0;
    r.bad = p == NULL || len < 0;
    return r;
}

static const uint8_t *take(nav_reader *r, int32_t n)
{
    const uint8_t *at;
    if (r->bad || n < 0 || r->len - r->pos < n) {
        r->bad = 1;
        return NULL;
    }
    at = r->p + r->pos;
    r->pos += n;
    return at;
}

int32_t nav_read_int(nav_reader *r)
{
    int32_t v = 0;
    const uint8_t *at = take(r, 4);
    if (at)
        memcpy(&v, at, 4);
    return v;
}

int16_t nav_read_short(nav_reader *r)
{
    int16_t v = 0;
    const uint8_t *at = take(r, 2);
    if (at)
        memcpy(&v, at, 2);
    return v;
}

uint8_t nav_read_byte(nav_reader *r)
{
    const uint8_t *at = take(r, 1);
    return at ? at[0] : 0;
}

float nav_read_float(nav_reader *r)
{
    float v = 0;
    const uint8_t *at = take(r, 4);
    if (at)
        memcpy(&v, at, 4);
    return v;
}

nav_reader nav_read_child(nav_reader *r)
{
    int32_t n = nav_read_int(r);
    const uint8_t *at = take(r, n);
    nav_reader c = nav_reader_of(at, n);
    if (at == NULL)
        c.bad = 1;
    return c;
}

#define STEP 0.1f

int nav_walk(const nav_ground *g, cpp_vector3 *pos, float dx, float dz, float length)
{
    float len = sqrtf(dx * dx + dz * dz), y, done = 0, step;
    int32_t cell;
    int moved = 0;
    if (len <= 0 || length <= 0)
        return 0;
    dx /= len;
    dz /= len;
    while (done < length) {
        step = length - done < STEP ? length - done : STEP;
        if (!g->passable(g->scene, pos->x + dx * step, pos->z + dz * step, &y, &cell))
            break;
        pos->x += dx * step;
        pos->z += dz * step;
        pos->y = y;
        pos->t = cell;
        done += step;
        moved = 1;
    }
    return moved;
}

int nav_block_ray(const nav_ground *g, cpp_vector3 *src, cpp_vector3 dst)
{
    float dx = dst.x - src->x, dz = dst.z - src->z, len = sqrtf(dx * dx + dz * dz), y;
    int32_t cell;
    cpp_vector3 at = *src;
    nav_walk(g, &at, dx, dz, len);
    if (len > 0 && (fabsf(at.x - dst.x) > 1e-3f || fabsf(at.z - dst.z) > 1e-3f)) {
        *src = at;
        src->t = 0;
        return 1;
    }
    *src = dst;
    if (g->passable(g->scene, dst.x, dst.z, &y, &cell))
        src->y = y;
    src->t = 0;
    return 0;
}

int nav_screen_probe(const nav_ground *g, cpp_vector3 *pos, cpp_vector3 dir, float length)
{
    float len = sqrtf(dir.x * dir.x + dir.z * dir.z), d, y;
    int32_t cell;
    if (len <= 0)
        return 0;
    for (d = length; d >= 0; d -= STEP) {
        float x = pos->x + dir.x / len * d, z = pos->z + dir.z / len * d;
        if (g->passable(g->scene, x, z, &y, &cell)) {
            pos->x = x;
            pos->z = z;
            pos->y = y;
            pos->t = cell;
            return 1;
        }
    }
    return 0;
}

int nav_move_agents(const nav_ground *g, cpp_rvo rvo, cpp_agent *a, int ca, cpp_bullet *b, int cb)
{
    int i;
    float y;
    int32_t cell;
    if ((a == NULL && ca > 0) || (b == NULL && cb > 0) || ca < 0 || cb < 0)
        return -1;
    for (i = 0; i < ca; i++) {
        cpp_agent *ag = &a[i];
        if (ag->mode & PHYSIC_RVO) {
            float vx = ag->prefVelocity.x, vz = ag->prefVelocity.z;
            float speed = sqrtf(vx * vx + vz * vz);
            if (speed > ag->maxSpeed && speed > 0) {
                vx *= ag->maxSpeed / speed;
                vz *= ag->maxSpeed / speed;
            }
            ag->velocity.x = vx;
            ag->velocity.y = 0;
            ag->velocity.z = vz;
            if (ag->mode & PHYSIC_GEOMETRY) {
                cpp_vector3 at = ag->pos;
                float l = sqrtf(vx * vx + vz * vz) * rvo.delta;
                if (nav_walk(g, &at, vx, vz, l) && l > 0) {
                    ag->pos.x = at.x;
                    ag->pos.z = at.z;
                } else if (l > 0) {
                    ag->velocity.x = ag->velocity.z = 0;
                }
            } else {
                ag->pos.x += vx * rvo.delta;
                ag->pos.z += vz * rvo.delta;
            }
        }
        if (g->passable(g->scene, ag->pos.x, ag->pos.z, &y, &cell)) {
            ag->triangle = cell;
            if (ag->mode & PHYSIC_GRAVITY)
                ag->pos.y = y;
        }
    }
    for (i = 0; i < cb; i++) {
        cpp_bullet *bl = &b[i];
        if (g->passable(g->scene, bl->position.x, bl->position.z, &y, &cell)) {
            bl->triangle = cell;
            bl->prevPosition = bl->position;
            bl->prevPosition.y = y;
        } else if (bl->useCollide) {
            bl->stopped = 1;
        }
    }
    return 0;
}

void nav_heap_push(nav_heap *h, float f, int32_t id)
{
    int32_t i = h->count++;
    while (i > 0) {
        int32_t up = (i - 1) / 2;
        if (h->items[up].f <= f)
            break;
        h->items[i] = h->items[up];
        i = up;
    }
    h->items[i].f = f;
    h->items[i].id = id;
}

int32_t nav_heap_pop(nav_heap *h)
{
    int32_t top = h->items[0].id, i = 0;
    nav_heap_item last = h->items[--h->count];
    for (;;) {
        int32_t c = 2 * i + 1;
        if (c >= h->count)
            break;
        if (c + 1 < h->count && h->items[c + 1].f < h->items[c].f)
            c++;
        if (last.f <= h->items[c].f)
            break;
        h->items[i] = h->items[c];
        i = c;
    }
    h->items[i] = last;
    return top;
}
