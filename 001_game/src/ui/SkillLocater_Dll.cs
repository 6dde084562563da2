/*
 * Ground indicator for a skill aimed at a point. It moves to the cast position and places the
 * visible indicator at the target location. The normal and aborting sets of center and indicator
 * are swapped by the aborting flag.
 */
namespace game.ui {
  using game.ai.machine;
  using game.ai.machine.vo;
  using game.manager;
  using pure.utils.memory;
  using pure.utils.mathTools;
  using UnityEngine;
  using UnityEngine.Serialization;

  public abstract class SkillLocater_Dll : MonoBehaviour, ISkillLocateIndicator {
    public Transform center;
    public Transform aCenter;

    [FormerlySerializedAs("indexer")]
    public Transform indicator;
    public Transform aIndicator;

    private Vector3 _pos;
    private Vector3 _loc;
    private static void set_active(Transform b, Transform i, bool v) {
      if ( b ) GameObjectUtils.SetActive(b.gameObject, v);
      if ( i ) GameObjectUtils.SetActive(i.gameObject, v);
    }

    void ISkillLocateIndicator.SetPosition(Vector3 position, Vector3 location, bool aborting) {
      // The 0.01 lift puts the indicator just above the given point. The transform is written only
      // when the position changes.
      position.y += 0.01f;
      if ( this._pos != position ) {
        transform.position = position;
        _pos = position;
      }

      location.y += 0.01f;
      Transform target = aborting ? aIndicator : indicator;
      // Shows the aborting pair and hides the normal pair when aborting, and the reverse
      // otherwise.
      set_active(aCenter, aIndicator, aborting);
      set_active(center, indicator, !aborting);

      // The target is moved only when the lifted location differs from the cached one.
      if ( target && _loc != location ) {
        target.position = location;
        _loc = location;
      }
    }

    void ISkillLocateIndicator.Reset() {
      _pos = _loc = Vector3.zero;
    }

    GameObject ISkillLocateIndicator.gameObject {
      get => this.gameObject;
    }
  }
}
