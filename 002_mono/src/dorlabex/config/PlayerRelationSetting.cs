/*
 * Declares an empty MonoBehaviour component; its class body defines no behaviour.
 */
using UnityEngine;
using pure;
using dorlabex;
using game.manager;
namespace dorlabex.config{
public class PlayerRelationSetting :MonoBehaviour{
}
}
