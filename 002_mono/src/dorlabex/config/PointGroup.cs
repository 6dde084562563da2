/*
 * Declares a MonoBehaviour component whose class body is left empty.
 */
using UnityEngine;
using pure;
namespace dorlabex.config{
public class PointGroup  :MonoBehaviour{
}
}
