using pure;
using UnityEngine;
using game.physic;
using dl.manager;

namespace dorlabex.config{
/// <summary>
/// Empty marker component with no members beyond MonoBehaviour.
/// </summary>
public sealed class SideEntrance :MonoBehaviour{
}
}
