/*
 * Reveals fog of war around this object. Start builds one sphere record, Update sends it to
 * FowEffect_Dll.Explore only when the object has moved into a different fog cell, and OnDestroy
 * hands the record back through ReleaseFOWFieldData. Update relies on Start having run first,
 * because it writes into that record.
 */
using UnityEngine;

namespace game.mono.fow
{
    public abstract class FowExploror_Dll : MonoBehaviour
    {
        public float radius;
        Vector3 _originPosition;
        FowMapPos _fowMapPos;
        FowFieldData _fieldData;
        bool _isInitialized;
        
        protected void Start()
        {
            _fieldData = new FowFieldData(transform.position, radius);
        }
        
        protected void Update()
        {
            // Skips all work when the radius is zero or negative, or when the object has not moved
            // since the last check.
            if (radius <= 0 || _originPosition == transform.position)
                return;

            _originPosition = transform.position;
            FowMapPos fowMapPos = FowEffect_Dll.WorldPositionToFOW(transform.position);
            // The _isInitialized check forces the first explore, because the default _fowMapPos of
            // (0,0) may already equal the current cell.
            if (_fowMapPos.x != fowMapPos.x || _fowMapPos.y != fowMapPos.y || !_isInitialized)
            {
                _fowMapPos = fowMapPos;
                _isInitialized = true;
                // The record from Start is updated in place, so later changes to radius take
                // effect on the next cell change.
                _fieldData.position = transform.position;
                _fieldData.radius = radius;
                FowEffect_Dll.Explore(_fieldData);
            }
        }

        protected void OnDestroy()
        {
            if (_fieldData != null)
            {
                FowEffect_Dll.ReleaseFOWFieldData(_fieldData);
            }
            _fieldData = null;
        }

        protected void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
