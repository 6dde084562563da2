/*
 * Ground indicator for a skill aimed by direction. It moves to the cast position and turns the
 * visible indicator about Y to face the target location. The normal and aborting sets of center
 * and indicator are swapped by the aborting flag.
 */
namespace game.ui {
  using game.ai.machine;
  using game.ai.machine.vo;
  using game.manager;
  using pure.utils.memory;
  using pure.utils.mathTools;
  using UnityEngine;
  using UnityEngine.Serialization;

  public abstract class SkillLocaterRotate_Dll : MonoBehaviour, ISkillLocateIndicator {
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
      set_active(aCenter, aIndicator, aborting);
      set_active(center, indicator, !aborting);

      // The rotation is recomputed only when the target location changes, as a Y angle from the
      // vector between the lifted location and the lifted position.
      if ( target  && _loc != location ) {
        _loc = location;
        float dir = VectorMath.CalcOrientation(location - position);
        target.transform.eulerAngles = new Vector3(0, dir, 0);
      }
    }

    void ISkillLocateIndicator.Reset() {
      // Zeroing the caches makes the next SetPosition write the position and rotation again.
      _pos = _loc = Vector3.zero;
    }

    GameObject ISkillLocateIndicator.gameObject {
      get => this.gameObject;
    }
  }
}
