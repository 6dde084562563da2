/*
 * Stand-in for the native game library "gamecppDll": the rectangle packer behind atlases
 * (callers: 003_pure/src/utils/atlaspack/CppRectPack.cs). It packs as the managed RectPack of the
 * same folder does: a list of free rectangles (which may overlap) carved up by every placement
 * (with padding), each image put at the fitting free rectangle with the smallest x.
 * rectpack_pack returns 1 when every pending area was placed, 0 when some found no room, -1 on
 * error. Placed areas get their x, y and status Done (1); areas already Done are left alone.
 */
#include "gamecpp.h"

#include <stdlib.h>
#include <string.h>

/* pure.utils.atlaspack.TextureArea */
typedef struct texture_area {
    int32_t id;
    int32_t status;
    int32_t x, y, width, height;
} texture_area;

#define AREA_DONE 1

/* pure.utils.atlaspack.IntRect */
typedef struct int_rect {
    int32_t x, y, width, height;
} int_rect;

/* pure.utils.atlaspack.RectPackMethod */
enum { METHOD_PACK = 0, METHOD_XFIRST = 1, METHOD_YFIRST = 2, METHOD_INPUT_ORDER = 3 };

typedef struct rect_list {
    int_rect *items;
    int count, cap;
} rect_list;

typedef struct rect_pack {
    int width, height, padding, method;
    int packed_width, packed_height;
    int_rect outside;
    rect_list inserted, free_area, mid;
} rect_pack;

static int rect_add(rect_list *l, int_rect r)
{
    if (l->count == l->cap) {
        int cap = l->cap ? l->cap * 2 : 32;
        int_rect *n = realloc(l->items, sizeof(int_rect) * (size_t)cap);
        if (n == NULL)
            return -1;
        l->items = n;
        l->cap = cap;
    }
    l->items[l->count++] = r;
    return 0;
}

static int_rect mk(int x, int y, int w, int h)
{
    int_rect r;
    r.x = x;
    r.y = y;
    r.width = w;
    r.height = h;
    return r;
}

static int xmax(int_rect r) { return r.x + r.width; }
static int ymax(int_rect r) { return r.y + r.height; }

static int overlaps(int_rect a, int_rect b)
{
    return b.x < xmax(a) && xmax(b) > a.x && b.y < ymax(a) && ymax(b) > a.y;
}

static int contains(int_rect outer, int_rect inner)
{
    return inner.x >= outer.x && inner.y >= outer.y && xmax(inner) <= xmax(outer) && ymax(inner) <= ymax(outer);
}

/* Removes item `at` by moving the last one into its place. */
static void move_top_to_feed(rect_list *l, int at)
{
    if (l->count == 0)
        return;
    l->count--;
    if (at < l->count)
        l->items[at] = l->items[l->count];
}

static void pack_reset(rect_pack *p, int w, int h, int padding)
{
    p->inserted.count = 0;
    p->free_area.count = 0;
    p->width = w;
    p->height = h;
    p->outside = mk(w + 1, h + 1, 0, 0);
    p->packed_width = 0;
    p->packed_height = 0;
    p->padding = padding;
    rect_add(&p->free_area, mk(0, 0, w, h));
}

static void keep_rest(int count, int_rect divider, int_rect area, rect_list *result)
{
    if (count == 0 && (divider.width < area.width || divider.height < area.height))
        rect_add(result, area);
}

static void divide_auto(int_rect d, int_rect a, rect_list *result)
{
    int count = 0, n;
    if ((n = xmax(a) - xmax(d)) > 0) { rect_add(result, mk(xmax(d), a.y, n, a.height)); count++; }
    if ((n = d.x - a.x) > 0) { rect_add(result, mk(a.x, a.y, n, a.height)); count++; }
    if ((n = ymax(a) - ymax(d)) > 0) { rect_add(result, mk(a.x, ymax(d), a.width, n)); count++; }
    if ((n = d.y - a.y) > 0) { rect_add(result, mk(a.x, a.y, a.width, n)); count++; }
    keep_rest(count, d, a, result);
}

static void divide_xfirst(int_rect d, int_rect a, rect_list *result)
{
    int count = 0, n;
    if ((n = xmax(a) - xmax(d)) > 0) { rect_add(result, mk(xmax(d), d.y, n, a.height)); count++; }
    if ((n = ymax(a) - ymax(d)) > 0) { rect_add(result, mk(a.x, ymax(d), d.width, n)); count++; }
    keep_rest(count, d, a, result);
}

static void divide_yfirst(int_rect d, int_rect a, rect_list *result)
{
    int count = 0, n;
    if ((n = xmax(a) - xmax(d)) > 0) { rect_add(result, mk(xmax(d), d.y, n, d.height)); count++; }
    if ((n = ymax(a) - ymax(d)) > 0) { rect_add(result, mk(a.x, ymax(d), a.width, n)); count++; }
    keep_rest(count, d, a, result);
}

/* Drops every piece that another piece contains. */
static void filter_self_subarea(rect_list *areas)
{
    int i, j;
    for (i = areas->count - 1; i >= 0; i--) {
        for (j = areas->count - 1; j >= 0; j--) {
            if (i != j && i < areas->count && contains(areas->items[j], areas->items[i])) {
                move_top_to_feed(areas, i);
                break;
            }
        }
    }
}

/* Carves the padded target out of every free rectangle it overlaps; the pieces go to p->mid. */
static void make_freearea(rect_pack *p, int_rect target)
{
    int_rect pad = target;
    int i;
    pad.width += p->padding;
    pad.height += p->padding;
    for (i = p->free_area.count - 1; i >= 0; i--) {
        int_rect tester = p->free_area.items[i];
        if (!overlaps(tester, pad))
            continue;
        if (p->method == METHOD_XFIRST)
            divide_xfirst(pad, tester, &p->mid);
        else if (p->method == METHOD_YFIRST)
            divide_yfirst(pad, tester, &p->mid);
        else
            divide_auto(pad, tester, &p->mid);
        move_top_to_feed(&p->free_area, i);
    }
    filter_self_subarea(&p->mid);
}

/* Index of the fitting free rectangle with the smallest x, or -1. */
static int get_freeindex(const rect_pack *p, int w, int h)
{
    int_rect best = p->outside;
    int best_index = -1, i, tw, th;
    for (i = 0; i < p->free_area.count; i++) {
        int_rect a = p->free_area.items[i];
        /* inside the used extent the padding must fit too; beyond it the bare image is enough */
        int inside = a.x < p->packed_width || a.y < p->packed_height;
        tw = inside ? w + p->padding : w;
        th = inside ? h + p->padding : h;
        if (a.x < best.x && tw <= a.width && th <= a.height) {
            best_index = i;
            if ((tw == a.width && a.width <= a.height && xmax(a) <= p->width) ||
                (th == a.height && a.height <= a.width && ymax(a) <= p->height))
                break;
            best = a;
        }
    }
    return best_index;
}

/* Grows target by the first free rectangle that shares a whole edge with it. */
static int merge_once(rect_pack *p, int_rect target, int_rect *merged)
{
    int i;
    *merged = target;
    if (p->method == METHOD_PACK)
        return 0;
    for (i = 0; i < p->free_area.count; i++) {
        int_rect c = p->free_area.items[i];
        int ok = 1;
        if (xmax(target) == c.x && target.y == c.y && target.height == c.height)
            *merged = mk(target.x, target.y, target.width + c.width, target.height);
        else if (target.x == c.x && ymax(target) == c.y && target.width == c.width)
            *merged = mk(target.x, target.y, target.width, target.height + c.height);
        else if (target.x == xmax(c) && target.y == c.y && target.height == c.height)
            *merged = mk(c.x, c.y, c.width + target.width, c.height);
        else if (target.x == c.x && target.y == ymax(c) && target.width == c.width)
            *merged = mk(c.x, c.y, target.width, target.height + c.height);
        else
            ok = 0;
        if (ok) {
            memmove(p->free_area.items + i, p->free_area.items + i + 1,
                    sizeof(int_rect) * (size_t)(p->free_area.count - i - 1));
            p->free_area.count--;
            return 1;
        }
    }
    return 0;
}

GAMECPP_API void *rectpack_create(int width, int height, int padding)
{
    rect_pack *p;
    if (width < 0 || height < 0)
        return NULL;
    p = calloc(1, sizeof(rect_pack));
    if (p == NULL)
        return NULL;
    pack_reset(p, width, height, padding);
    return p;
}

GAMECPP_API int rectpack_delete(void *ptr)
{
    rect_pack *p = ptr;
    if (p == NULL)
        return -1;
    free(p->inserted.items);
    free(p->free_area.items);
    free(p->mid.items);
    free(p);
    return 0;
}

GAMECPP_API int rectpack_reset(void *ptr, int width, int height, int padding)
{
    if (ptr == NULL)
        return -1;
    pack_reset(ptr, width, height, padding);
    return 0;
}

GAMECPP_API int rectpack_clear(void *ptr)
{
    rect_pack *p = ptr;
    if (p == NULL)
        return -1;
    pack_reset(p, p->width, p->height, p->padding);
    return 0;
}

GAMECPP_API int rectpack_getpacksize(void *ptr, int *width, int *height)
{
    rect_pack *p = ptr;
    if (p == NULL || width == NULL || height == NULL)
        return -1;
    *width = p->packed_width;
    *height = p->packed_height;
    return 0;
}

GAMECPP_API int rectpack_pack(void *ptr, texture_area *infos, int *size)
{
    rect_pack *p = ptr;
    int i, placed = 0, all = 1;
    if (p == NULL || infos == NULL || size == NULL || *size < 0)
        return -1;
    for (i = 0; i < *size; i++) {
        texture_area *area = &infos[i];
        int index;
        int_rect inside;
        if (area->status == AREA_DONE)
            continue;
        index = get_freeindex(p, area->width, area->height);
        if (index < 0) {
            all = 0;
            continue;
        }
        inside = mk(p->free_area.items[index].x, p->free_area.items[index].y, area->width, area->height);
        p->mid.count = 0;
        make_freearea(p, inside);
        for (int k = 0; k < p->mid.count; k++)
            if (rect_add(&p->free_area, p->mid.items[k]) != 0)
                return -1;
        p->mid.count = 0;
        if (xmax(inside) > p->packed_width)
            p->packed_width = xmax(inside);
        if (ymax(inside) > p->packed_height)
            p->packed_height = ymax(inside);
        if (rect_add(&p->inserted, inside) != 0)
            return -1;
        area->x = inside.x;
        area->y = inside.y;
        area->status = AREA_DONE;
        placed++;
    }
    *size = placed;
    return all ? 1 : 0;
}

GAMECPP_API int rectpack_removeblock(void *ptr, int_rect *rect)
{
    rect_pack *p = ptr;
    int_rect merged;
    int i, any = 0, count = 0;
    if (p == NULL || rect == NULL)
        return -1;
    for (i = 0; i < p->inserted.count; i++) {
        int_rect r = p->inserted.items[i];
        if (r.x == rect->x && r.y == rect->y && r.width == rect->width && r.height == rect->height) {
            memmove(p->inserted.items + i, p->inserted.items + i + 1,
                    sizeof(int_rect) * (size_t)(p->inserted.count - i - 1));
            p->inserted.count--;
            break;
        }
    }
    merged = *rect;
    while (merge_once(p, merged, &merged)) {
        any = 1;
        if (count++ > 1000)
            break;
    }
    if (rect_add(&p->free_area, merged) != 0)
        return -1;
    *rect = merged;
    return any;
}

GAMECPP_API int rectpack_setmethod(void *ptr, int method)
{
    rect_pack *p = ptr;
    if (p == NULL)
        return -1;
    p->method = method;
    return 0;
}

GAMECPP_API int rectpack_getcount(void *ptr)
{
    rect_pack *p = ptr;
    return p == NULL ? 0 : p->inserted.count;
}
