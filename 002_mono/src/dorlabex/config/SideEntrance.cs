/*
 * Declares a sealed MonoBehaviour component with no fields or methods.
 */
using pure;
using UnityEngine;
using game.physic;

namespace dorlabex.config{
public sealed class SideEntrance :MonoBehaviour{
}
}
