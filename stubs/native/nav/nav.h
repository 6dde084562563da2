/*
 * Stand-in for the native navigation library "nav" (libnav.so) that 003_pure calls through DllImport
 * (src/physic/NavDll.cs, structs in src/Native.cs and src/physic/cpp_*.cs). Shared declarations of
 * the stand-in. The structs mirror the C# StructLayout (Sequential) of their counterparts.
 */
#ifndef NAV_H
#define NAV_H

#include <stdint.h>

#define NAV_API __attribute__((visibility("default")))

/* pure.physic.cpp_vector3: a point and the triangle/tile (or layer offset) it lies on */
typedef struct cpp_vector3 {
    float x, y, z;
    int32_t t;
} cpp_vector3;

/* pure.physic.cpp_pathfind_context */
typedef struct cpp_pathfind_context {
    cpp_vector3 src;
    cpp_vector3 dst;
    float radius;
    int32_t loopAdd;
} cpp_pathfind_context;

/* pure.physic.cpp_location_info */
typedef struct cpp_location_info {
    cpp_vector3 pos;
    int32_t triangle;
    int16_t passable;
    int16_t layer;
} cpp_location_info;

/* UnityEngine.Rect and pure.physic.cpp_rect: x, y, width, height */
typedef struct nav_rect {
    float x, y, w, h;
} nav_rect;

/* pure.physic.tile_info */
typedef struct tile_info {
    int32_t col;
    int32_t row;
    float size;
    float dcost;
} tile_info;

/* pure.physic.cpp_rvo */
typedef struct cpp_rvo {
    float delta;
} cpp_rvo;

/* pure.physic.cpp_agent */
typedef struct cpp_agent {
    int64_t id;
    int32_t triangle;
    float weight;
    float radius;
    float maxSpeed;
    int16_t mode;
    cpp_vector3 pos;
    cpp_vector3 velocity;
    cpp_vector3 prefVelocity;
    float neighborDistance;
    float timeHorizon;
    float timeHorizonObst;
    float obstDistance;
} cpp_agent;

/* pure.physic.cpp_bullet */
typedef struct cpp_bullet {
    int64_t id;
    int32_t triangle;
    uint8_t useGravity;
    uint8_t useCollide;
    uint8_t stopped;
    cpp_vector3 prevPosition;
    cpp_vector3 position;
} cpp_bullet;

/* the sizes the C# layouts have on 64-bit x86 and Arm */
_Static_assert(sizeof(cpp_vector3) == 16, "cpp_vector3");
_Static_assert(sizeof(cpp_pathfind_context) == 40, "cpp_pathfind_context");
_Static_assert(sizeof(cpp_location_info) == 24, "cpp_location_info");
_Static_assert(sizeof(cpp_agent) == 96, "cpp_agent");
_Static_assert(sizeof(cpp_bullet) == 48, "cpp_bullet");

/* pure.physic.PhysicMode flags */
#define PHYSIC_GRAVITY  0x1
#define PHYSIC_GEOMETRY 0x2
#define PHYSIC_COLLIDE  0x4
#define PHYSIC_RVO      0x8

/* pure.physic.NavTerrainMode */
#define TERRAIN_BLOCK 1

/* pure.physic.NavError */
#define NAV_OK                   0
#define NAV_ERR_OUT_MEM          (-100)
#define NAV_ERR_NULL_PTR         (-102)
#define NAV_ERR_OVER_MAX_LOOP    (-201)
#define NAV_ERR_OPEN_EMPTY       (-202)
#define NAV_ERR_PATH_FIND_FAIL   (-203)
#define NAV_ERR_INSUFFICENT_BUF  (-204)
#define NAV_ERR_NO_TARGET_FOUND  (-301)

/* pure.physic.PathFoundResult flags */
#define PATH_SUCCESS    0x1
#define PATH_REACH_MAX  0x2
#define PATH_OPEN_EMPTY 0x4
#define PATH_FAILURE    0x8

#define NAV_LOG   0
#define NAV_WARN  1
#define NAV_ERROR 2

void nav_log(int type, const char *fmt, ...) __attribute__((format(printf, 2, 3)));

/* Little reader over the byte layout the C# ByteWriter writes (native order, int32 length-prefixed
 * child blocks). */
typedef struct nav_reader {
    const uint8_t *p;
    int32_t len, pos, bad;
} nav_reader;

nav_reader nav_reader_of(const uint8_t *p, int32_t len);
int32_t nav_read_int(nav_reader *r);
int16_t nav_read_short(nav_reader *r);
uint8_t nav_read_byte(nav_reader *r);
float nav_read_float(nav_reader *r);
nav_reader nav_read_child(nav_reader *r);

/* The open list of the A* searches (tile.c, mesh.c): a min-heap of ids by f, with room the caller
 * allocates. */
typedef struct nav_heap_item {
    float f;
    int32_t id;
} nav_heap_item;

typedef struct nav_heap {
    nav_heap_item *items;
    int32_t count;
} nav_heap;

void nav_heap_push(nav_heap *h, float f, int32_t id);
int32_t nav_heap_pop(nav_heap *h);

/* A scene as the shared agent and probe code sees it: the ground under a point. */
typedef struct nav_ground {
    void *scene;
    /* 1 and the ground height and cell (triangle or tile) when (x, z) is on passable ground */
    int (*passable)(void *scene, float x, float z, float *y, int32_t *cell);
} nav_ground;

/* Moves agents that steer (RVO) toward their preferred velocity, at most maxSpeed, over passable
 * ground; sets every agent's cell; grounds bullets and stops colliding ones that leave the ground. */
int nav_move_agents(const nav_ground *g, cpp_rvo rvo, cpp_agent *a, int ca, cpp_bullet *b, int cb);

/* Walks from *pos along the (x, z) direction up to length; *pos becomes the farthest point reached
 * on passable ground. Returns 1 if it moved, 0 if blocked at once. */
int nav_walk(const nav_ground *g, cpp_vector3 *pos, float dx, float dz, float length);

/* Walks from *src toward dst; returns 1 (and *src the last passable point) if something blocks the
 * way, 0 (and *src = dst on the ground) if not. */
int nav_block_ray(const nav_ground *g, cpp_vector3 *src, cpp_vector3 dst);

/* The passable point farthest from *pos along dir within length (tried from the far end back).
 * Returns 1 and sets *pos, or 0. */
int nav_screen_probe(const nav_ground *g, cpp_vector3 *pos, cpp_vector3 dir, float length);

#endif
