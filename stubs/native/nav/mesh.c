/*
 * Stand-in for the native navigation library "nav": triangle nav-mesh scenes, nav_* (callers:
 * 003_pure/src/physic/NavDll.cs, 001_game/src/physic/NavScene.cs). A plain stand-in: it keeps its
 * scenes (read from the layout that 003_pure/src/scene/nav/serialize/NavMeshEncoder.cs writes:
 * magic 0xAB6886BA, compress flag, version, layer, pmode, then child blocks of vertices, triangles,
 * edges, jump paths, obstacles, bounds and an optional height map), finds the triangle and height
 * under a point, and finds paths: A* over passable triangles across their shared edges (the edge
 * block links each triangle to its neighbours), from the triangle under the source to the one under
 * the destination, then a funnel pass over the shared edges to the corner points. It keeps no jump
 * paths and does no crowd avoidance.
 */
#include "nav.h"

#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MESH_MAGIC 0xAB6886BAu
#define EPS 1e-5f

typedef struct mesh_tri {
    int32_t v[3];
    int32_t nb[3]; /* the triangle across edge v[k]-v[k+1], or -1 */
    uint8_t mode;
    uint8_t layer;
} mesh_tri;

typedef struct nav_scene {
    int32_t version, pmode;
    int16_t layer;
    int32_t nv, nt;
    float *verts;
    mesh_tri *tris;
    float min[3], max[3];
    int has_height_map;
    /* buckets over x/z: triangles whose bounds touch each cell */
    int32_t grid, *bucket_start, *bucket_items;
    float cell_w, cell_h;
    char name[128];
} nav_scene;

static const float *vtx(const nav_scene *s, int32_t i) { return s->verts + 3 * i; }

/* Barycentric test in x/z; 1 and the height at (x, z) if inside triangle t. */
static int tri_height(const nav_scene *s, int32_t t, float x, float z, float *y)
{
    const float *a = vtx(s, s->tris[t].v[0]), *b = vtx(s, s->tris[t].v[1]), *c = vtx(s, s->tris[t].v[2]);
    float d = (b[2] - c[2]) * (a[0] - c[0]) + (c[0] - b[0]) * (a[2] - c[2]), l1, l2, l3;
    if (fabsf(d) < 1e-12f)
        return 0;
    l1 = ((b[2] - c[2]) * (x - c[0]) + (c[0] - b[0]) * (z - c[2])) / d;
    l2 = ((c[2] - a[2]) * (x - c[0]) + (a[0] - c[0]) * (z - c[2])) / d;
    l3 = 1 - l1 - l2;
    if (l1 < -EPS || l2 < -EPS || l3 < -EPS)
        return 0;
    *y = l1 * a[1] + l2 * b[1] + l3 * c[1];
    return 1;
}

static int32_t bucket_of(const nav_scene *s, float x, float z)
{
    int32_t gx = (int32_t)floorf((x - s->min[0]) / s->cell_w), gz = (int32_t)floorf((z - s->min[2]) / s->cell_h);
    if (gx == s->grid) gx--;
    if (gz == s->grid) gz--;
    if (gx < 0 || gz < 0 || gx >= s->grid || gz >= s->grid)
        return -1;
    return gz * s->grid + gx;
}

/* The triangle under (x, z) and its height there, or -1. */
static int32_t find_tri(const nav_scene *s, float x, float z, float *y)
{
    int32_t b, i;
    if (s->nt == 0 || (b = bucket_of(s, x, z)) < 0)
        return -1;
    for (i = s->bucket_start[b]; i < s->bucket_start[b + 1]; i++)
        if (tri_height(s, s->bucket_items[i], x, z, y))
            return s->bucket_items[i];
    return -1;
}

static int ground(void *scene, float x, float z, float *y, int32_t *cell)
{
    nav_scene *s = scene;
    *cell = find_tri(s, x, z, y);
    return *cell >= 0 && s->tris[*cell].mode != TERRAIN_BLOCK;
}

static nav_ground ground_of(nav_scene *s)
{
    nav_ground g;
    g.scene = s;
    g.passable = ground;
    return g;
}

static void tri_bounds(const nav_scene *s, int32_t t, float *lo, float *hi)
{
    int k, j;
    for (j = 0; j < 3; j += 2) {
        lo[j] = hi[j] = vtx(s, s->tris[t].v[0])[j];
        for (k = 1; k < 3; k++) {
            float v = vtx(s, s->tris[t].v[k])[j];
            lo[j] = fminf(lo[j], v);
            hi[j] = fmaxf(hi[j], v);
        }
    }
}

static int build_buckets(nav_scene *s)
{
    int32_t t, gx, gz, pass, *fill;
    float lo[3], hi[3];
    s->grid = (int32_t)ceilf(sqrtf((float)s->nt));
    if (s->grid < 1)
        s->grid = 1;
    s->cell_w = fmaxf(s->max[0] - s->min[0], EPS) / (float)s->grid;
    s->cell_h = fmaxf(s->max[2] - s->min[2], EPS) / (float)s->grid;
    s->bucket_start = calloc((size_t)s->grid * s->grid + 1, sizeof(int32_t));
    fill = calloc((size_t)s->grid * s->grid, sizeof(int32_t));
    if (s->bucket_start == NULL || fill == NULL) {
        free(fill);
        return -1;
    }
    for (pass = 0; pass < 2; pass++) {
        if (pass == 1) {
            for (gx = 0; gx < s->grid * s->grid; gx++)
                s->bucket_start[gx + 1] += s->bucket_start[gx];
            s->bucket_items = malloc(sizeof(int32_t) * (size_t)(s->bucket_start[s->grid * s->grid] + 1));
            if (s->bucket_items == NULL) {
                free(fill);
                return -1;
            }
        }
        for (t = 0; t < s->nt; t++) {
            int32_t x0, x1, z0, z1;
            tri_bounds(s, t, lo, hi);
            x0 = (int32_t)floorf((lo[0] - s->min[0]) / s->cell_w);
            x1 = (int32_t)floorf((hi[0] - s->min[0]) / s->cell_w);
            z0 = (int32_t)floorf((lo[2] - s->min[2]) / s->cell_h);
            z1 = (int32_t)floorf((hi[2] - s->min[2]) / s->cell_h);
            if (x1 >= s->grid) x1 = s->grid - 1;
            if (z1 >= s->grid) z1 = s->grid - 1;
            for (gz = z0 < 0 ? 0 : z0; gz <= z1; gz++) {
                for (gx = x0 < 0 ? 0 : x0; gx <= x1; gx++) {
                    int32_t b = gz * s->grid + gx;
                    if (pass == 0)
                        s->bucket_start[b + 1]++;
                    else
                        s->bucket_items[s->bucket_start[b] + fill[b]++] = t;
                }
            }
        }
    }
    free(fill);
    return 0;
}

static void scene_free(nav_scene *s)
{
    if (s == NULL)
        return;
    free(s->verts);
    free(s->tris);
    free(s->bucket_start);
    free(s->bucket_items);
    free(s);
}

/* Triangle t's neighbour across its edge a-b becomes other. */
static void link_tri(nav_scene *s, int32_t t, int32_t a, int32_t b, int32_t other)
{
    int k;
    if (t < 0 || t >= s->nt || other < 0 || other >= s->nt)
        return;
    for (k = 0; k < 3; k++) {
        int32_t p = s->tris[t].v[k], q = s->tris[t].v[(k + 1) % 3];
        if ((p == a && q == b) || (p == b && q == a))
            s->tris[t].nb[k] = other;
    }
}

static nav_scene *scene_read(const uint8_t *data, int length)
{
    nav_reader r = nav_reader_of(data, length), b;
    nav_scene *s;
    int32_t i, k;

    if ((uint32_t)nav_read_int(&r) != MESH_MAGIC) {
        nav_log(NAV_ERROR, "nav: mesh data has no magic");
        return NULL;
    }
    if (nav_read_byte(&r) != 0) {
        nav_log(NAV_ERROR, "nav: compressed mesh data is not supported");
        return NULL;
    }
    s = calloc(1, sizeof(nav_scene));
    if (s == NULL)
        return NULL;
    s->version = nav_read_int(&r);
    if (s->version >= 1) {
        s->layer = nav_read_short(&r);
        s->pmode = nav_read_int(&r);
    }
    b = nav_read_child(&r);
    s->nv = nav_read_int(&b);
    if (b.bad || s->nv < 0 || s->nv > b.len / 12) {
        scene_free(s);
        return NULL;
    }
    s->verts = malloc(sizeof(float) * 3 * (size_t)s->nv + 1);
    for (i = 0; s->verts && i < 3 * s->nv; i++)
        s->verts[i] = nav_read_float(&b);
    b = nav_read_child(&r);
    s->nt = nav_read_int(&b);
    if (s->verts == NULL || b.bad || s->nt < 0 || s->nt > b.len / 8) {
        scene_free(s);
        return NULL;
    }
    s->tris = malloc(sizeof(mesh_tri) * (size_t)s->nt + 1);
    for (i = 0; s->tris && i < s->nt; i++) {
        for (k = 0; k < 3; k++) {
            s->tris[i].v[k] = nav_read_short(&b);
            if (s->tris[i].v[k] < 0 || s->tris[i].v[k] >= s->nv)
                b.bad = 1;
        }
        s->tris[i].mode = nav_read_byte(&b);
        s->tris[i].layer = nav_read_byte(&b);
    }
    if (s->tris == NULL || b.bad) {
        scene_free(s);
        return NULL;
    }
    for (i = 0; i < s->nt; i++)
        s->tris[i].nb[0] = s->tris[i].nb[1] = s->tris[i].nb[2] = -1;
    b = nav_read_child(&r); /* edges: start and end vertex, left and right triangle */
    for (i = nav_read_int(&b); i > 0 && !b.bad; i--) {
        int32_t e[4];
        for (k = 0; k < 4; k++)
            e[k] = nav_read_short(&b);
        link_tri(s, e[2], e[0], e[1], e[3]);
        link_tri(s, e[3], e[0], e[1], e[2]);
    }
    nav_read_child(&r); /* jump paths */
    if (r.pos < r.len)
        nav_read_child(&r); /* obstacles */
    if (r.pos < r.len)
        nav_read_child(&r); /* bounds, taken from the vertices below */
    s->has_height_map = r.pos < r.len;
    if (r.bad) {
        scene_free(s);
        return NULL;
    }
    for (k = 0; k < 3; k++) {
        s->min[k] = s->nv ? s->verts[k] : 0;
        s->max[k] = s->nv ? s->verts[k] : 0;
    }
    for (i = 1; i < s->nv; i++) {
        for (k = 0; k < 3; k++) {
            s->min[k] = fminf(s->min[k], s->verts[3 * i + k]);
            s->max[k] = fmaxf(s->max[k], s->verts[3 * i + k]);
        }
    }
    if (build_buckets(s) != 0) {
        scene_free(s);
        return NULL;
    }
    return s;
}

NAV_API void *nav_init_scene(const uint8_t *data, int length, nav_rect *rect)
{
    nav_scene *s = scene_read(data, length);
    if (s == NULL) {
        nav_log(NAV_ERROR, "nav: mesh data bad (%d bytes)", length);
        return NULL;
    }
    if (rect != NULL) {
        rect->x = s->min[0];
        rect->y = s->min[2];
        rect->w = s->max[0] - s->min[0];
        rect->h = s->max[2] - s->min[2];
    }
    return s;
}

/* An empty scene: no ground until data comes. */
NAV_API void *nav_create_scene(void)
{
    nav_scene *s = calloc(1, sizeof(nav_scene));
    if (s != NULL && build_buckets(s) != 0) {
        scene_free(s);
        s = NULL;
    }
    return s;
}

NAV_API int nav_remove_scene(void *ptr)
{
    if (ptr == NULL)
        return -1;
    scene_free(ptr);
    return 0;
}

NAV_API void nav_set_name(void *ptr, const char *name)
{
    nav_scene *s = ptr;
    if (s != NULL && name != NULL)
        snprintf(s->name, sizeof(s->name), "%s", name);
}

NAV_API void nav_set_pmode(void *ptr, int pmode)
{
    nav_scene *s = ptr;
    if (s != NULL)
        s->pmode = pmode;
}

NAV_API int nav_height_map(void *ptr)
{
    nav_scene *s = ptr;
    return s != NULL && s->has_height_map;
}

static void put_int(uint8_t *p, int32_t *at, int32_t v) { memcpy(p + *at, &v, 4); *at += 4; }
static void put_short(uint8_t *p, int32_t *at, int16_t v) { memcpy(p + *at, &v, 2); *at += 2; }
static void put_float(uint8_t *p, int32_t *at, float v) { memcpy(p + *at, &v, 4); *at += 4; }

static void put_point(uint8_t *p, int32_t *at, const float *v)
{
    put_float(p, at, v[0]);
    put_float(p, at, v[1]);
    put_float(p, at, v[2]);
    p[(*at)++] = 0; /* no animation set */
}

typedef struct mesh_search {
    const nav_scene *s;
    float *g, *px, *pz;   /* cost so far and the point where the way enters each triangle */
    int32_t *parent;
    uint8_t *state;      /* 0 unseen, 1 open, 2 closed, 3 excluded */
    nav_heap heap;       /* at most 3 pushes per closed triangle, and the first */
} mesh_search;

/* A* from triangle `from` (holding src) to `to` (holding dst) across shared edges of passable,
 * not excluded triangles; a step costs the way from where it entered a triangle to the middle of
 * the edge it leaves by. 1 if `to` is reached; parent[] leads back to `from`. */
static int mesh_astar(mesh_search *q, const float *src, int32_t from, const float *dst, int32_t to)
{
    const nav_scene *s = q->s;
    q->g[from] = 0;
    q->px[from] = src[0];
    q->pz[from] = src[2];
    q->parent[from] = -1;
    q->state[from] = 1;
    nav_heap_push(&q->heap, 0, from);
    while (q->heap.count > 0) {
        int32_t cur = nav_heap_pop(&q->heap), k;
        if (q->state[cur] == 2)
            continue;
        q->state[cur] = 2;
        if (cur == to)
            return 1;
        for (k = 0; k < 3; k++) {
            int32_t n = s->tris[cur].nb[k];
            const float *a = vtx(s, s->tris[cur].v[k]), *b = vtx(s, s->tris[cur].v[(k + 1) % 3]);
            float mx = (a[0] + b[0]) / 2, mz = (a[2] + b[2]) / 2, g;
            if (n < 0 || q->state[n] >= 2 || s->tris[n].mode == TERRAIN_BLOCK)
                continue;
            g = q->g[cur] + hypotf(mx - q->px[cur], mz - q->pz[cur]);
            if (q->state[n] == 1 && g >= q->g[n])
                continue;
            q->g[n] = g;
            q->px[n] = mx;
            q->pz[n] = mz;
            q->parent[n] = cur;
            q->state[n] = 1;
            nav_heap_push(&q->heap, g + hypotf(dst[0] - mx, dst[2] - mz), n);
        }
    }
    return 0;
}

/* Twice the signed area of a, b, c in x/z; its sign tells the side of a-b that c lies on. */
static float area2(const float *a, const float *b, const float *c)
{
    return (c[0] - a[0]) * (b[2] - a[2]) - (b[0] - a[0]) * (c[2] - a[2]);
}

static int same_point(const float *a, const float *b)
{
    return (a[0] - b[0]) * (a[0] - b[0]) + (a[2] - b[2]) * (a[2] - b[2]) < 1e-6f;
}

/* Simple stupid funnel over the portals left[i]/right[i] (0 the source, np - 1 the destination):
 * the corner points of the shortest way through them into out (room for np); their count. */
static int32_t funnel(const float **left, const float **right, int32_t np, const float **out)
{
    const float *apex = left[0], *pl = left[0], *pr = right[0];
    int32_t ai = 0, li = 0, ri = 0, n = 0, i;
    out[n++] = apex;
    for (i = 1; i < np; i++) {
        if (area2(apex, pr, right[i]) <= 0) {
            if (same_point(apex, pr) || area2(apex, pl, right[i]) > 0) {
                pr = right[i];
                ri = i;
            } else { /* right crosses left: the left point is a corner */
                apex = pr = pl;
                ai = ri = li;
                if (!same_point(out[n - 1], apex))
                    out[n++] = apex;
                i = ai;
                continue;
            }
        }
        if (area2(apex, pl, left[i]) >= 0) {
            if (same_point(apex, pl) || area2(apex, pr, left[i]) < 0) {
                pl = left[i];
                li = i;
            } else { /* left crosses right: the right point is a corner */
                apex = pl = pr;
                ai = li = ri;
                if (!same_point(out[n - 1], apex))
                    out[n++] = apex;
                i = ai;
                continue;
            }
        }
    }
    if (!same_point(out[n - 1], left[np - 1]) || n == 1)
        out[n++] = left[np - 1];
    return n;
}

NAV_API int nav_find_path_buffer(void *ptr, cpp_pathfind_context ctx, uint8_t *buffer, int *size,
                                 const int32_t *ex_list, int ex_size)
{
    nav_scene *s = ptr;
    mesh_search q;
    int32_t at = 0, i, n = 0, np, count, src_tri, dst_tri, *chain = NULL;
    const float **left = NULL, **right = NULL, **out = NULL;
    float src[3], dst[3];
    int ret;

    if (s == NULL || buffer == NULL || size == NULL)
        return NAV_ERR_NULL_PTR;
    src_tri = find_tri(s, ctx.src.x, ctx.src.z, &src[1]);
    dst_tri = find_tri(s, ctx.dst.x, ctx.dst.z, &dst[1]);
    if (src_tri < 0 || dst_tri < 0 || s->tris[dst_tri].mode == TERRAIN_BLOCK)
        return NAV_ERR_NO_TARGET_FOUND;
    src[0] = ctx.src.x;
    src[2] = ctx.src.z;
    dst[0] = ctx.dst.x;
    dst[2] = ctx.dst.z;
    memset(&q, 0, sizeof(q));
    q.s = s;
    q.g = malloc(sizeof(float) * 3 * (size_t)s->nt);
    q.parent = malloc(sizeof(int32_t) * (size_t)s->nt);
    q.state = calloc((size_t)s->nt, 1);
    q.heap.items = malloc(sizeof(nav_heap_item) * (3 * (size_t)s->nt + 1));
    if (q.g == NULL || q.parent == NULL || q.state == NULL || q.heap.items == NULL) {
        ret = NAV_ERR_OUT_MEM;
        goto done;
    }
    q.px = q.g + s->nt;
    q.pz = q.px + s->nt;
    for (i = 0; ex_list != NULL && i < ex_size; i++)
        if (ex_list[i] >= 0 && ex_list[i] < s->nt)
            q.state[ex_list[i]] = 3;
    q.state[src_tri] = 0; /* the search may start on a blocked triangle, e.g. an agent at a wall */
    if (!mesh_astar(&q, src, src_tri, dst, dst_tri)) {
        ret = NAV_ERR_PATH_FIND_FAIL;
        goto done;
    }
    for (i = dst_tri; i != -1; i = q.parent[i])
        n++;
    np = n + 1;
    chain = malloc(sizeof(int32_t) * (size_t)n);
    left = malloc(sizeof(float *) * 3 * (size_t)np);
    if (chain == NULL || left == NULL) {
        ret = NAV_ERR_OUT_MEM;
        goto done;
    }
    right = left + np;
    out = right + np;
    for (i = dst_tri, at = n - 1; i != -1; i = q.parent[i])
        chain[at--] = i;

    /* portals: the source, the edges shared along the chain (left and right as seen from inside
     * the triangle before it, whatever the triangles' winding), the destination */
    left[0] = right[0] = src;
    left[n] = right[n] = dst;
    for (i = 0; i < n - 1; i++) {
        const mesh_tri *t = &s->tris[chain[i]];
        const float *a = vtx(s, t->v[0]), *b = vtx(s, t->v[1]), *c = vtx(s, t->v[2]);
        float mid[3] = {(a[0] + b[0] + c[0]) / 3, 0, (a[2] + b[2] + c[2]) / 3};
        int k = t->nb[0] == chain[i + 1] ? 0 : t->nb[1] == chain[i + 1] ? 1 : 2;
        const float *p = vtx(s, t->v[k]), *o = vtx(s, t->v[(k + 1) % 3]);
        int flip = area2(mid, p, o) < 0;
        right[i + 1] = flip ? p : o;
        left[i + 1] = flip ? o : p;
    }
    count = funnel(left, right, np, out);

    at = 0;
    if (*size < 4 + 4 + 4 + 4 + 2 + 2 + 4 + count * 13) {
        ret = NAV_ERR_INSUFFICENT_BUF;
        goto done;
    }
    put_int(buffer, &at, 1);                                /* one path */
    put_int(buffer, &at, 4 + 4 + 2 + 2 + 4 + count * 13);  /* its block */
    put_int(buffer, &at, -1);                               /* no jump */
    put_int(buffer, &at, 0);                                /* type */
    put_short(buffer, &at, s->tris[src_tri].layer);
    put_short(buffer, &at, s->tris[dst_tri].layer);
    put_int(buffer, &at, count);
    for (i = 0; i < count; i++)
        put_point(buffer, &at, out[i]);
    *size = at;
    ret = NAV_OK;
done:
    free(q.g);
    free(q.parent);
    free(q.state);
    free(q.heap.items);
    free(chain);
    free(left);
    return ret;
}

NAV_API int nav_find_jump_path_buffer(void *ptr, cpp_vector3 position, int *prevPath, int *prevDir,
                                      uint8_t *buffer, int *size)
{
    (void)ptr; (void)position; (void)prevPath; (void)prevDir; (void)buffer;
    if (size != NULL)
        *size = 0;
    return NAV_ERR_NO_TARGET_FOUND;
}

NAV_API int nav_get_jump_path_buffer(void *ptr, int path_id, short dir, uint8_t *buffer, int *size)
{
    (void)ptr; (void)path_id; (void)dir; (void)buffer;
    if (size != NULL)
        *size = 0;
    return NAV_ERR_NO_TARGET_FOUND;
}

NAV_API int nav_set_jump_path_policy(void *ptr, int path, int policy)
{
    (void)ptr; (void)path; (void)policy;
    return 0;
}

/* Moller-Trumbore against every triangle; the nearest hit in front of the origin. */
NAV_API int nav_raycast(void *ptr, cpp_vector3 *o, cpp_vector3 d)
{
    nav_scene *s = ptr;
    int32_t t, best = -1;
    float best_k = 0;
    if (s == NULL || o == NULL)
        return -1;
    for (t = 0; t < s->nt; t++) {
        const float *a = vtx(s, s->tris[t].v[0]), *b = vtx(s, s->tris[t].v[1]), *c = vtx(s, s->tris[t].v[2]);
        float e1[3] = {b[0] - a[0], b[1] - a[1], b[2] - a[2]}, e2[3] = {c[0] - a[0], c[1] - a[1], c[2] - a[2]};
        float p[3] = {d.y * e2[2] - d.z * e2[1], d.z * e2[0] - d.x * e2[2], d.x * e2[1] - d.y * e2[0]};
        float det = e1[0] * p[0] + e1[1] * p[1] + e1[2] * p[2], u, v, k, q[3], tv[3];
        if (fabsf(det) < 1e-9f)
            continue;
        tv[0] = o->x - a[0]; tv[1] = o->y - a[1]; tv[2] = o->z - a[2];
        u = (tv[0] * p[0] + tv[1] * p[1] + tv[2] * p[2]) / det;
        if (u < -EPS || u > 1 + EPS)
            continue;
        q[0] = tv[1] * e1[2] - tv[2] * e1[1];
        q[1] = tv[2] * e1[0] - tv[0] * e1[2];
        q[2] = tv[0] * e1[1] - tv[1] * e1[0];
        v = (d.x * q[0] + d.y * q[1] + d.z * q[2]) / det;
        if (v < -EPS || u + v > 1 + EPS)
            continue;
        k = (e2[0] * q[0] + e2[1] * q[1] + e2[2] * q[2]) / det;
        if (k >= 0 && (best < 0 || k < best_k)) {
            best = t;
            best_k = k;
        }
    }
    if (best < 0)
        return -1;
    o->x += d.x * best_k;
    o->y += d.y * best_k;
    o->z += d.z * best_k;
    o->t = best;
    return 0;
}

NAV_API int nav_get_height(void *ptr, cpp_vector3 *pos)
{
    float y;
    int32_t t;
    if (ptr == NULL || pos == NULL || (t = find_tri(ptr, pos->x, pos->z, &y)) < 0)
        return -1;
    pos->y = y;
    pos->t = t;
    return 0;
}

NAV_API int nav_get_normal(void *ptr, cpp_vector3 *pos)
{
    nav_scene *s = ptr;
    float y, n[3], l;
    int32_t t;
    const float *a, *b, *c;
    if (s == NULL || pos == NULL || (t = find_tri(s, pos->x, pos->z, &y)) < 0)
        return -1;
    a = vtx(s, s->tris[t].v[0]);
    b = vtx(s, s->tris[t].v[1]);
    c = vtx(s, s->tris[t].v[2]);
    n[0] = (b[1] - a[1]) * (c[2] - a[2]) - (b[2] - a[2]) * (c[1] - a[1]);
    n[1] = (b[2] - a[2]) * (c[0] - a[0]) - (b[0] - a[0]) * (c[2] - a[2]);
    n[2] = (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);
    l = sqrtf(n[0] * n[0] + n[1] * n[1] + n[2] * n[2]);
    if (l <= 0)
        return -1;
    if (n[1] < 0)
        l = -l;
    pos->x = n[0] / l;
    pos->y = n[1] / l;
    pos->z = n[2] / l;
    pos->t = t;
    return 0;
}

NAV_API int nav_pushcast(void *ptr, cpp_vector3 *pos, cpp_vector3 dir, float radius, float length)
{
    nav_ground g;
    (void)radius;
    if (ptr == NULL || pos == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_walk(&g, pos, dir.x, dir.z, length) ? 0 : -1;
}

NAV_API int nav_blockray(void *ptr, cpp_vector3 *src, cpp_vector3 dst, float radius)
{
    nav_ground g;
    (void)radius;
    if (ptr == NULL || src == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_block_ray(&g, src, dst);
}

NAV_API int nav_screen_passable(void *ptr, cpp_vector3 *pos, cpp_vector3 dir, float length)
{
    nav_ground g;
    if (ptr == NULL || pos == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_screen_probe(&g, pos, dir, length) ? 0 : -1;
}

NAV_API int nav_get_triangle_under_pos(void *ptr, cpp_vector3 *pos)
{
    float y;
    if (ptr == NULL || pos == NULL)
        return -1;
    pos->t = find_tri(ptr, pos->x, pos->z, &y);
    return pos->t;
}

NAV_API int nav_get_passable(void *ptr, cpp_vector3 pos)
{
    float y;
    int32_t t;
    return ptr != NULL && ground(ptr, pos.x, pos.z, &y, &t) ? 1 : 0;
}

/* The point of segment a-b nearest to (x, z), in x/z. */
static void nearest_on_edge(const float *a, const float *b, float x, float z, float *ox, float *oz)
{
    float ex = b[0] - a[0], ez = b[2] - a[2], l = ex * ex + ez * ez, k = 0;
    if (l > 0)
        k = fminf(fmaxf(((x - a[0]) * ex + (z - a[2]) * ez) / l, 0), 1);
    *ox = a[0] + ex * k;
    *oz = a[2] + ez * k;
}

NAV_API int nav_get_nearest_passable_position(void *ptr, float radius, cpp_vector3 *pos)
{
    nav_scene *s = ptr;
    float y, best_d = 0, bx = 0, bz = 0;
    int32_t t, best = -1, k;
    if (s == NULL || pos == NULL)
        return -1;
    if (ground(s, pos->x, pos->z, &y, &t)) {
        pos->t = t;
        return 0;
    }
    for (t = 0; t < s->nt; t++) {
        if (s->tris[t].mode == TERRAIN_BLOCK)
            continue;
        for (k = 0; k < 3; k++) {
            float ox, oz, d;
            nearest_on_edge(vtx(s, s->tris[t].v[k]), vtx(s, s->tris[t].v[(k + 1) % 3]), pos->x, pos->z, &ox, &oz);
            d = (ox - pos->x) * (ox - pos->x) + (oz - pos->z) * (oz - pos->z);
            if (best < 0 || d < best_d) {
                best = t;
                best_d = d;
                bx = ox;
                bz = oz;
            }
        }
    }
    if (best < 0 || (radius > 0 && best_d > radius * radius))
        return -1;
    /* a little inside the triangle, toward its centre */
    {
        const float *a = vtx(s, s->tris[best].v[0]), *b = vtx(s, s->tris[best].v[1]), *c = vtx(s, s->tris[best].v[2]);
        float cx = (a[0] + b[0] + c[0]) / 3, cz = (a[2] + b[2] + c[2]) / 3;
        bx += (cx - bx) * 0.01f;
        bz += (cz - bz) * 0.01f;
    }
    pos->x = bx;
    pos->z = bz;
    if (tri_height(s, best, bx, bz, &y))
        pos->y = y;
    pos->t = best;
    return 0;
}

NAV_API int nav_set_terrain_mode(void *ptr, int triangle, short mode)
{
    nav_scene *s = ptr;
    if (s == NULL || triangle < 0 || triangle >= s->nt)
        return 0;
    s->tris[triangle].mode = (uint8_t)mode;
    return 1;
}

NAV_API int nav_set_terrain_mode_list(void *ptr, const int32_t *triangle, int size, short mode)
{
    int i, ok = 1;
    if (ptr == NULL || (triangle == NULL && size > 0))
        return 0;
    for (i = 0; i < size; i++)
        ok &= nav_set_terrain_mode(ptr, triangle[i], mode);
    return ok;
}

NAV_API int nav_get_location_info(void *ptr, cpp_location_info *info)
{
    nav_scene *s = ptr;
    float y;
    int32_t t;
    if (s == NULL || info == NULL || (t = find_tri(s, info->pos.x, info->pos.z, &y)) < 0)
        return 0;
    info->pos.y = y;
    info->pos.t = t;
    info->triangle = t;
    info->passable = s->tris[t].mode != TERRAIN_BLOCK;
    info->layer = s->tris[t].layer;
    return 1;
}

NAV_API int nav_update_agent(void *ptr, cpp_rvo rvo, cpp_agent *a, int ca, cpp_bullet *b, int cb)
{
    nav_ground g;
    if (ptr == NULL)
        return -1;
    g = ground_of(ptr);
    return nav_move_agents(&g, rvo, a, ca, b, cb);
}

/* Nothing stands between camera and target on this ground: the position stays. */
NAV_API int nav_find_camera_position(void *ptr, cpp_vector3 *pos, cpp_vector3 lookat)
{
    (void)lookat;
    return ptr != NULL && pos != NULL ? 0 : -1;
}
