/*
 * Declares a MonoBehaviour component with no members; it is not sealed.
 */
using UnityEngine;
using pure;
namespace dorlabex.config{
public class PlaceReborn :MonoBehaviour{
}
}
