/*
 * Invisible UI area that marks the followed model entity's skill as aborting while the pointer is
 * over it. It draws no geometry and accepts raycasts only when the entity's attack collection
 * allows it. Entering sets the aborting flag and leaving clears it.
 */
namespace game.ui {
  using game.ai.entity;
  using game.manager;
  using pure.lang;
  using pure.utils.memory;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using UnityEngine.UI;

  public abstract class SkillAbortArea_Dll : Graphic, IPointerEnterHandler, IPointerExitHandler, ICanvasRaycastFilter {
    private RectTransform _rectTransform;
    private Camera _canvasCamera;

    protected override void Awake() {
      _rectTransform = GetComponent<RectTransform>();

      Canvas canvas = GetComponentInParent<Canvas>();

      // GetComponentInParent must find a Canvas here. Its camera is later used for the
      // screen-to-local conversion.
      this._canvasCamera = canvas.worldCamera;
    }

    /// <summary>
    /// An empty mesh keeps the graphic invisible while it can still be a raycast target.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh) { }
    protected override void UpdateGeometry() { }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
      if ( !(SceneCenter.followTarget is IModelEntity model) ) return false;
      return model.attackCollection.GetLocationInfo();
    }


    void IPointerEnterHandler.OnPointerEnter(PointerEventData evt) {
      Vector2 localPoint = default;
      // The flag is set only when the screen point converts into the rectangle's local space. Exit
      // clears it with no such check.
      if ( RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, evt.position, _canvasCamera, out localPoint) ) {
        IModelEntity model = (object)SceneCenter.followTarget as IModelEntity;
        if ( model != null ) model.attackCollection.aborting = true;
      }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
      IModelEntity model = (object)SceneCenter.followTarget as IModelEntity;
      if ( model != null ) model.attackCollection.aborting = false;
    }
  }
}
