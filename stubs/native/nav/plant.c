/*
 * Stand-in for the native navigation library "nav": plant bending forces, plant_* (callers:
 * 003_pure/src/physic/NavDll.cs, 001_game/src/mono/plant/PlantGroup_Dll.cs). Each collider
 * (x, y, z, radius) pushes a plant at its position away from it on x/z, the more the nearer
 * (force_mul at the centre, 0 at the radius); a plant's force moves toward that push by `lerp` a
 * call. The mesh form writes force * w into the xyz of each of the plant's vertices (w: the vertex's
 * distance from the pivot); the instancing form writes one force a plant. The result has bit 0 set
 * when every force is zero and bit 1 when any force changed.
 */
#include "nav.h"

#include <math.h>
#include <stddef.h>

/* UnityEngine.Vector3 / Vector4 */
typedef struct vec3 { float x, y, z; } vec3;
typedef struct vec4 { float x, y, z, w; } vec4;

/* pure.physic.PlantInstance */
typedef struct plant_instance {
    vec3 position;
    vec3 force;
    int32_t start;
    int32_t numVertices;
} plant_instance;

#define ZERO 1e-4f

/* Updates plant->force; 1 if it changed. */
static int update_plant(plant_instance *p, const vec4 *colliders, int num_colliders, float force_mul, float lerp)
{
    vec3 target = {0, 0, 0}, old = p->force;
    int i;
    for (i = 0; i < num_colliders; i++) {
        float dx = p->position.x - colliders[i].x, dz = p->position.z - colliders[i].z;
        float d = sqrtf(dx * dx + dz * dz), r = colliders[i].w, k;
        if (r <= 0 || d >= r)
            continue;
        k = (1 - d / r) * force_mul;
        if (d > 0) {
            target.x += dx / d * k;
            target.z += dz / d * k;
        }
    }
    if (lerp < 0) lerp = 0;
    if (lerp > 1) lerp = 1;
    p->force.x += (target.x - p->force.x) * lerp;
    p->force.y += (target.y - p->force.y) * lerp;
    p->force.z += (target.z - p->force.z) * lerp;
    if (fabsf(p->force.x) < ZERO && fabsf(p->force.y) < ZERO && fabsf(p->force.z) < ZERO)
        p->force.x = p->force.y = p->force.z = 0;
    return p->force.x != old.x || p->force.y != old.y || p->force.z != old.z;
}

static int is_zero(const plant_instance *p)
{
    return p->force.x == 0 && p->force.y == 0 && p->force.z == 0;
}

NAV_API int plant_updateforce(plant_instance *plant, int num_plant, const vec4 *colliders, int num_colliders,
                              vec4 *forces, float force_mul, float lerp)
{
    int i, v, all_zero = 1, changed = 0;
    if (plant == NULL || forces == NULL || (colliders == NULL && num_colliders > 0) || num_plant < 0)
        return -1;
    for (i = 0; i < num_plant; i++) {
        plant_instance *p = &plant[i];
        if (update_plant(p, colliders, num_colliders, force_mul, lerp)) {
            changed = 1;
            for (v = p->start; v < p->start + p->numVertices; v++) {
                forces[v].x = p->force.x * forces[v].w;
                forces[v].y = p->force.y * forces[v].w;
                forces[v].z = p->force.z * forces[v].w;
            }
        }
        all_zero &= is_zero(p);
    }
    return (all_zero ? 1 : 0) | (changed ? 2 : 0);
}

NAV_API int plant_updateforce_gpuinstancing(plant_instance *plant, int num_plant, const vec4 *colliders,
                                            int num_colliders, vec4 *forces, float force_mul, float lerp)
{
    int i, all_zero = 1, changed = 0;
    if (plant == NULL || forces == NULL || (colliders == NULL && num_colliders > 0) || num_plant < 0)
        return -1;
    for (i = 0; i < num_plant; i++) {
        plant_instance *p = &plant[i];
        if (update_plant(p, colliders, num_colliders, force_mul, lerp)) {
            changed = 1;
            forces[i].x = p->force.x;
            forces[i].y = p->force.y;
            forces[i].z = p->force.z;
        }
        all_zero &= is_zero(p);
    }
    return (all_zero ? 1 : 0) | (changed ? 2 : 0);
}
