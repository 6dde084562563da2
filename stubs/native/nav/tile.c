/*
 * Stand-in for the native navigation library "nav": grid (tile) scenes, tile_* (callers:
 * 003_pure/src/physic/NavDll.cs, 001_game/src/physic/TileScene.cs). The scene is read from the
 * layout of 001_game/src/physic/NavTileEncode.cs: magic 0xFABCCBAF, version, col, row, tile size,
 * sub, diagonal cost, then a child block with the tile count and per tile mode (byte), maxCount,
 * layer and cost. Tile (r, c) covers x in [c*size, (c+1)*size) and z in [r*size, (r+1)*size); its
 * id is r*col + c. The ground is flat at y = 0. Paths are found by A* over the 8 neighbours (no
 * corner cutting; a step costs the entered tile's cost, diagonals times the diagonal cost), then
 * shortened where the straight line stays on passable tiles. Entities are kept per tile.
 */
#include "nav.h"

#include <math.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

#define TILE_MAGIC 0xFABCCBAFu
#define TILE_MAX_LOOP 40000

typedef struct tile {
    uint8_t mode;
    int32_t maxCount;
    int32_t layer;
    float cost;
} tile;

typedef struct tile_roles {
    int64_t *ids;
    int32_t count, cap;
} tile_roles;

typedef struct tile_scene {
    int32_t version, col, row, sub;
    float size, dcost, min_cost;
    tile *tiles;
    tile_roles *roles;
    pthread_mutex_t lock;
} tile_scene;

static int32_t cell_of(const tile_scene *s, float x, float z)
{
    float c = floorf(x / s->size), r = floorf(z / s->size);
    if (c < 0 || r < 0 || c >= (float)s->col || r >= (float)s->row)
        return -1;
    return (int32_t)r * s->col + (int32_t)c;
}

static int open_tile(const tile_scene *s, int32_t id)
{
    return id >= 0 && s->tiles[id].mode != TERRAIN_BLOCK;
}

static int ground(void *scene, float x, float z, float *y, int32_t *cell)
{
    tile_scene *s = scene;
    int32_t id = cell_of(s, x, z);
    *y = 0;
    *cell = id;
    return open_tile(s, id);
}

static nav_ground ground_of(tile_scene *s)
{
    nav_ground g;
    g.scene = s;
    g.passable = ground;
    return g;
}

static void scene_free(tile_scene *s)
{
    int32_t i;
    if (s == NULL)
        return;
    if (s->roles)
        for (i = 0; i < s->col * s->row; i++)
            free(s->roles[i].ids);
    free(s->roles);
    free(s->tiles);
    pthread_mutex_destroy(&s->lock);
    free(s);
}

NAV_API void *tile_init_scene(const uint8_t *data, int length, nav_rect *rect)
{
    nav_reader r = nav_reader_of(data, length), block;
    tile_scene *s;
    int32_t count, i;

    if ((uint32_t)nav_read_int(&r) != TILE_MAGIC) {
        nav_log(NAV_ERROR, "nav: tile data has no magic");
        return NULL;
    }
    s = calloc(1, sizeof(tile_scene));
    if (s == NULL)
        return NULL;
    pthread_mutex_init(&s->lock, NULL);
    s->version = nav_read_int(&r);
    s->col = nav_read_int(&r);
    s->row = nav_read_int(&r);
    s->size = nav_read_float(&r);
    s->sub = nav_read_int(&r);
    s->dcost = nav_read_float(&r);
    block = nav_read_child(&r);
    count = nav_read_int(&block);
    if (r.bad || block.bad || s->col <= 0 || s->row <= 0 || !(s->size > 0) ||
        (int64_t)s->col * s->row != count || count > 0x1000000) {
        nav_log(NAV_ERROR, "nav: tile data bad: %d x %d, %d tiles", s->row, s->col, count);
        scene_free(s);
        return NULL;
    }
    if (!(s->dcost > 0))
        s->dcost = 1.414f;
    s->tiles = calloc((size_t)count, sizeof(tile));
    s->roles = calloc((size_t)count, sizeof(tile_roles));
    if (s->tiles == NULL || s->roles == NULL) {
        scene_free(s);
        return NULL;
    }
    s->min_cost = 1;
    for (i = 0; i < count; i++) {
        tile *t = &s->tiles[i];
        t->mode = nav_read_byte(&block);
        t->maxCount = nav_read_int(&block);
        t->layer = nav_read_int(&block);
        t->cost = nav_read_float(&block);
        if (!(t->cost > 0))
            t->cost = 1;
        if (t->cost < s->min_cost)
            s->min_cost = t->cost;
    }
    if (block.bad) {
        nav_log(NAV_ERROR, "nav: tile data ends early");
        scene_free(s);
        return NULL;
    }
    if (rect != NULL) {
        rect->x = 0;
        rect->y = 0;
        rect->w = s->col * s->size;
        rect->h = s->row * s->size;
    }
    return s;
}

NAV_API int tile_remove_scene(void *ptr)
{
    if (ptr == NULL)
        return -1;
    scene_free(ptr);
    return 0;
}

NAV_API int tile_map_info(void *ptr, tile_info *info)
{
    tile_scene *s = ptr;
    if (s == NULL || info == NULL)
        return -1;
    info->col = s->col;
    info->row = s->row;
    info->size = s->size;
    info->dcost = s->dcost;
    return 0;
}

/* ---------------------------------------------------------------------------------------------
 * A* */

typedef struct search {
    const tile_scene *s;
    float *g;
    int32_t *parent;
    uint8_t *state; /* 0 new, 1 open, 2 closed, 3 excluded */
    nav_heap heap;
} search;

static int walkable(const search *q, int32_t id)
{
    return open_tile(q->s, id) && q->state[id] != 3;
}

static float heuristic(const tile_scene *s, int32_t a, int32_t b)
{
    int32_t dr = abs(a / s->col - b / s->col), dc = abs(a % s->col - b % s->col);
    int32_t lo = dr < dc ? dr : dc, hi = dr < dc ? dc : dr;
    return ((float)(hi - lo) + s->dcost * (float)lo) * s->min_cost;
}

/* A* from cell `from` to `to`; the PathFoundResult bits. */
static int astar(search *q, int32_t from, int32_t to, int32_t max_loop)
{
    const tile_scene *s = q->s;
    int32_t loop = 0;
    q->g[from] = 0;
    q->parent[from] = -1;
    q->state[from] = 1;
    nav_heap_push(&q->heap, heuristic(s, from, to), from);
    while (q->heap.count > 0) {
        int32_t cur = nav_heap_pop(&q->heap), r, c, dr, dc;
        if (q->state[cur] == 2)
            continue;
        q->state[cur] = 2;
        if (cur == to)
            return PATH_SUCCESS;
        if (++loop > max_loop)
            return PATH_REACH_MAX;
        r = cur / s->col;
        c = cur % s->col;
        for (dr = -1; dr <= 1; dr++) {
            for (dc = -1; dc <= 1; dc++) {
                int32_t nr = r + dr, nc = c + dc, n;
                float g;
                if ((dr == 0 && dc == 0) || nr < 0 || nc < 0 || nr >= s->row || nc >= s->col)
                    continue;
                n = nr * s->col + nc;
                if (!walkable(q, n) || q->state[n] == 2)
                    continue;
                if (dr != 0 && dc != 0 &&
                    (!walkable(q, r * s->col + nc) || !walkable(q, nr * s->col + c)))
                    continue;
                g = q->g[cur] + s->tiles[n].cost * ((dr != 0 && dc != 0) ? s->dcost : 1.0f);
                if (q->state[n] == 1 && g >= q->g[n])
                    continue;
                q->g[n] = g;
                q->parent[n] = cur;
                q->state[n] = 1;
                nav_heap_push(&q->heap, g + heuristic(s, n, to), n);
            }
        }
    }
    return PATH_OPEN_EMPTY;
}

/* Whether the segment a-b, widened by radius to both sides, stays on walkable tiles. */
static int line_clear(const search *q, cpp_vector3 a, cpp_vector3 b, float radius)
{
    const tile_scene *s = q->s;
    float dx = b.x - a.x, dz = b.z - a.z, len = sqrtf(dx * dx + dz * dz), d, step = s->size * 0.25f;
    float nx = 0, nz = 0, k;
    int side;
    if (len > 0) {
        nx = -dz / len;
        nz = dx / len;
    }
    if (radius > s->size * 0.45f)
        radius = s->size * 0.45f;
    for (d = 0;; d += step) {
        if (d > len)
            d = len;
        k = len > 0 ? d / len : 0;
        for (side = -1; side <= 1; side++) {
            float x = a.x + dx * k + nx * radius * (float)side, z = a.z + dz * k + nz * radius * (float)side;
            if (!walkable(q, cell_of(s, x, z)))
                return 0;
        }
        if (d >= len)
            return 1;
    }
}

static cpp_vector3 centre(const tile_scene *s, int32_t id)
{
    cpp_vector3 v;
    v.x = ((float)(id % s->col) + 0.5f) * s->size;
    v.y = 0;
    v.z = ((float)(id / s->col) + 0.5f) * s->size;
    v.t = id;
    return v;
}

NAV_API int tile_find_path_buffer(void *ptr, cpp_pathfind_context ctx, uint8_t *buffer, int *size,
                                  const int32_t *ex_list, int ex_size)
{
    tile_scene *s = ptr;
    search q;
    int32_t from, to, n = 0, count, i, cap, *cells = NULL, at;
    int ret;
    cpp_vector3 *out = (cpp_vector3 *)buffer, anchor;

    if (s == NULL || buffer == NULL || size == NULL)
        return NAV_ERR_NULL_PTR;
    cap = *size / (int)sizeof(cpp_vector3);
    *size = 0;
    count = s->col * s->row;
    memset(&q, 0, sizeof(q));
    q.s = s;
    q.g = malloc(sizeof(float) * (size_t)count);
    q.parent = malloc(sizeof(int32_t) * (size_t)count);
    q.state = calloc((size_t)count, 1);
    q.heap.items = malloc(sizeof(nav_heap_item) * (size_t)count * 8 + sizeof(nav_heap_item));
    if (q.g == NULL || q.parent == NULL || q.state == NULL || q.heap.items == NULL) {
        ret = NAV_ERR_OUT_MEM;
        goto done;
    }
    for (i = 0; ex_list != NULL && i < ex_size; i++)
        if (ex_list[i] >= 0 && ex_list[i] < count)
            q.state[ex_list[i]] = 3;

    from = cell_of(s, ctx.src.x, ctx.src.z);
    to = cell_of(s, ctx.dst.x, ctx.dst.z);
    if (from < 0 || !walkable(&q, to)) {
        ret = PATH_FAILURE;
        goto done;
    }
    q.state[from] = 0; /* the search may start on a blocked tile, e.g. an agent at a wall */
    ret = astar(&q, from, to, TILE_MAX_LOOP + ctx.loopAdd);
    if (ret != PATH_SUCCESS)
        goto done;

    for (at = to; at != -1; at = q.parent[at])
        n++;
    cells = malloc(sizeof(int32_t) * (size_t)n);
    if (cells == NULL) {
        ret = NAV_ERR_OUT_MEM;
        goto done;
    }
    for (at = to, i = n - 1; at != -1; at = q.parent[at])
        cells[i--] = at;

    /* points: src, the tile centres where the way must turn, dst */
    if (cap < 1) {
        ret = NAV_ERR_INSUFFICENT_BUF;
        goto done;
    }
    anchor = ctx.src;
    anchor.t = from;
    out[0] = anchor;
    count = 1;
    i = 0; /* index in cells of the anchor */
    while (i < n - 1) {
        int32_t best = i + 1, j;
        cpp_vector3 target;
        for (j = n - 1; j > i + 1; j--) {
            cpp_vector3 cand = j == n - 1 ? ctx.dst : centre(s, cells[j]);
            if (line_clear(&q, anchor, cand, ctx.radius)) {
                best = j;
                break;
            }
        }
        target = best == n - 1 ? ctx.dst : centre(s, cells[best]);
        target.t = cells[best];
        if (count >= cap) {
            ret = NAV_ERR_INSUFFICENT_BUF;
            goto done;
        }
        out[count++] = target;
        anchor = target;
        i = best;
    }
    if (n == 1) {
        if (count >= cap) {
            ret = NAV_ERR_INSUFFICENT_BUF;
            goto done;
        }
        out[count] = ctx.dst;
        out[count++].t = to;
    }
    *size = count;
done:
    free(cells);
    free(q.g);
    free(q.parent);
    free(q.state);
    free(q.heap.items);
    return ret;
}

/* ---------------------------------------------------------------------------------------------
 * queries */

NAV_API int tile_raycast(void *ptr, cpp_vector3 *o, cpp_vector3 d)
{
    tile_scene *s = ptr;
    float k;
    int32_t id;
    if (s == NULL || o == NULL || fabsf(d.y) < 1e-6f)
        return -1;
    k = -o->y / d.y;
    if (k < 0)
        return -1;
    id = cell_of(s, o->x + d.x * k, o->z + d.z * k);
    if (id < 0)
        return -1;
    o->x += d.x * k;
    o->z += d.z * k;
    o->y = 0;
    o->t = id;
    return id;
}

NAV_API int tile_pushcast(void *ptr, cpp_vector3 *pos, cpp_vector3 dir, float radius, float length)
{
    nav_ground g;
    (void)radius;
    if (ptr == NULL || pos == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_walk(&g, pos, dir.x, dir.z, length) ? 0 : -1;
}

NAV_API int tile_blockray(void *ptr, cpp_vector3 *src, cpp_vector3 dst, float radius)
{
    nav_ground g;
    (void)radius;
    if (ptr == NULL || src == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_block_ray(&g, src, dst);
}

NAV_API int tile_screen_passable(void *ptr, cpp_vector3 *pos, cpp_vector3 dir, float length)
{
    nav_ground g;
    if (ptr == NULL || pos == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_screen_probe(&g, pos, dir, length) ? 0 : -1;
}

NAV_API int tile_get_tile_under_pos(void *ptr, cpp_vector3 *pos)
{
    if (ptr == NULL || pos == NULL)
        return -1;
    pos->t = cell_of(ptr, pos->x, pos->z);
    return pos->t;
}

NAV_API int tile_get_passable(void *ptr, cpp_vector3 pos)
{
    tile_scene *s = ptr;
    return s != NULL && open_tile(s, cell_of(s, pos.x, pos.z)) ? 1 : 0;
}

NAV_API int tile_get_nearest_passable_position(void *ptr, float radius, cpp_vector3 *pos)
{
    tile_scene *s = ptr;
    int32_t r0, c0, reach, r, c, best = -1;
    float best_d = 0, inset;
    if (s == NULL || pos == NULL)
        return -1;
    if (open_tile(s, cell_of(s, pos->x, pos->z))) {
        pos->t = cell_of(s, pos->x, pos->z);
        return 1;
    }
    r0 = (int32_t)floorf(pos->z / s->size);
    c0 = (int32_t)floorf(pos->x / s->size);
    reach = radius > 0 ? (int32_t)ceilf(radius / s->size) : (s->row > s->col ? s->row : s->col) + abs(r0) + abs(c0);
    for (r = r0 - reach; r <= r0 + reach; r++) {
        for (c = c0 - reach; c <= c0 + reach; c++) {
            float x0, z0, nx, nz, d;
            if (r < 0 || c < 0 || r >= s->row || c >= s->col || !open_tile(s, r * s->col + c))
                continue;
            x0 = c * s->size;
            z0 = r * s->size;
            nx = fminf(fmaxf(pos->x, x0), x0 + s->size);
            nz = fminf(fmaxf(pos->z, z0), z0 + s->size);
            d = (nx - pos->x) * (nx - pos->x) + (nz - pos->z) * (nz - pos->z);
            if (radius > 0 && d > radius * radius)
                continue;
            if (best < 0 || d < best_d) {
                best = r * s->col + c;
                best_d = d;
            }
        }
    }
    if (best < 0)
        return 0;
    inset = s->size * 0.01f;
    c = best % s->col;
    r = best / s->col;
    pos->x = fminf(fmaxf(pos->x, c * s->size + inset), (c + 1) * s->size - inset);
    pos->z = fminf(fmaxf(pos->z, r * s->size + inset), (r + 1) * s->size - inset);
    pos->y = 0;
    pos->t = best;
    return 1;
}

NAV_API int tile_set_terrain_mode(void *ptr, int triangle, short mode)
{
    tile_scene *s = ptr;
    if (s == NULL || triangle < 0 || triangle >= s->col * s->row)
        return 0;
    s->tiles[triangle].mode = (uint8_t)mode;
    return 1;
}

NAV_API int tile_set_terrain_mode_list(void *ptr, const int32_t *triangle, int size, short mode)
{
    int i, ok = 1;
    if (ptr == NULL || (triangle == NULL && size > 0))
        return 0;
    for (i = 0; i < size; i++)
        ok &= tile_set_terrain_mode(ptr, triangle[i], mode);
    return ok;
}

NAV_API int tile_get_location_info(void *ptr, cpp_location_info *info)
{
    tile_scene *s = ptr;
    int32_t id;
    if (s == NULL || info == NULL)
        return 0;
    id = cell_of(s, info->pos.x, info->pos.z);
    if (id < 0)
        return 0;
    info->triangle = id;
    info->pos.t = id;
    info->passable = (int16_t)open_tile(s, id);
    info->layer = (int16_t)s->tiles[id].layer;
    return 1;
}

NAV_API int tile_update_agent(void *ptr, cpp_rvo rvo, cpp_agent *a, int ca, cpp_bullet *b, int cb)
{
    nav_ground g;
    if (ptr == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_move_agents(&g, rvo, a, ca, b, cb);
}

/* ---------------------------------------------------------------------------------------------
 * entities per tile */

NAV_API int tile_insert_entity(void *ptr, int row, int col, int64_t entity)
{
    tile_scene *s = ptr;
    tile_roles *t;
    int32_t i;
    int ret = 0;
    if (s == NULL || row < 0 || col < 0 || row >= s->row || col >= s->col)
        return -1;
    pthread_mutex_lock(&s->lock);
    t = &s->roles[row * s->col + col];
    for (i = 0; i < t->count; i++)
        if (t->ids[i] == entity)
            break;
    if (i == t->count) {
        if (t->count == t->cap) {
            int32_t cap = t->cap ? t->cap * 2 : 4;
            int64_t *ids = realloc(t->ids, sizeof(int64_t) * (size_t)cap);
            if (ids == NULL)
                ret = -1;
            else {
                t->ids = ids;
                t->cap = cap;
            }
        }
        if (ret == 0)
            t->ids[t->count++] = entity;
    }
    pthread_mutex_unlock(&s->lock);
    return ret;
}

NAV_API int tile_remove_entity(void *ptr, int row, int col, int64_t entity)
{
    tile_scene *s = ptr;
    tile_roles *t;
    int32_t i;
    int ret = -1;
    if (s == NULL || row < 0 || col < 0 || row >= s->row || col >= s->col)
        return -1;
    pthread_mutex_lock(&s->lock);
    t = &s->roles[row * s->col + col];
    for (i = 0; i < t->count; i++) {
        if (t->ids[i] == entity) {
            t->ids[i] = t->ids[--t->count];
            ret = 0;
            break;
        }
    }
    pthread_mutex_unlock(&s->lock);
    return ret;
}

/* Copies the ids of tile `id` to list from index *at while there is room; returns how many it has. */
static int32_t collect(const tile_scene *s, int32_t id, int64_t *list, int32_t cap, int32_t *at)
{
    const tile_roles *t = &s->roles[id];
    int32_t i;
    for (i = 0; i < t->count; i++) {
        if (list != NULL && *at < cap)
            list[*at] = t->ids[i];
        (*at)++;
    }
    return t->count;
}

static int range_roles(tile_scene *s, nav_rect rect, float margin, int64_t *list, int32_t cap)
{
    int32_t r0, r1, c0, c1, r, c, at = 0;
    c0 = (int32_t)floorf((rect.x - margin) / s->size);
    c1 = (int32_t)floorf((rect.x + rect.w + margin) / s->size);
    r0 = (int32_t)floorf((rect.y - margin) / s->size);
    r1 = (int32_t)floorf((rect.y + rect.h + margin) / s->size);
    if (c0 < 0) c0 = 0;
    if (r0 < 0) r0 = 0;
    if (c1 >= s->col) c1 = s->col - 1;
    if (r1 >= s->row) r1 = s->row - 1;
    pthread_mutex_lock(&s->lock);
    for (r = r0; r <= r1; r++)
        for (c = c0; c <= c1; c++)
            collect(s, r * s->col + c, list, cap, &at);
    pthread_mutex_unlock(&s->lock);
    return at;
}

NAV_API int tile_range_rolecount(void *ptr, nav_rect rect, float r)
{
    if (ptr == NULL)
        return -1;
    return range_roles(ptr, rect, r, NULL, 0);
}

NAV_API int tile_range_rolelist(void *ptr, nav_rect rect, int64_t *list, int *size)
{
    int n;
    if (ptr == NULL || list == NULL || size == NULL)
        return -1;
    n = range_roles(ptr, rect, 0, list, *size);
    if (n < *size)
        *size = n;
    return n;
}

NAV_API int tile_rolecount(void *ptr, int tileId)
{
    tile_scene *s = ptr;
    int n;
    if (s == NULL || tileId < 0 || tileId >= s->col * s->row)
        return 0;
    pthread_mutex_lock(&s->lock);
    n = s->roles[tileId].count;
    pthread_mutex_unlock(&s->lock);
    return n;
}

NAV_API int tile_rolelist(void *ptr, int tileId, int64_t *list, int *size)
{
    tile_scene *s = ptr;
    int32_t at = 0;
    if (s == NULL || list == NULL || size == NULL || tileId < 0 || tileId >= s->col * s->row)
        return -1;
    pthread_mutex_lock(&s->lock);
    collect(s, tileId, list, *size, &at);
    pthread_mutex_unlock(&s->lock);
    if (at < *size)
        *size = at;
    return at;
}
