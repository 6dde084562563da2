/*
 * Empty MonoBehaviour; since the class declares no members, none of the imported namespaces or
 * type aliases are used.
 */
using System;

using UnityEngine;
using pure;
using pure.utils.mathTools;
using game.manager;
using game.ui;

using Color = UnityEngine.Color;
using Mathf = UnityEngine.Mathf;
using Vector3 = UnityEngine.Vector3;
using Random = UnityEngine.Random;
using Quaternion = UnityEngine.Quaternion;
using Time = UnityEngine.Time;
using Physic = game.physic;

namespace mono.terrain
{
    public class TerrainPart : MonoBehaviour {

    }
}
