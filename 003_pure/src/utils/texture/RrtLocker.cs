/*
 * Wraps a temporary RenderTexture so a using block returns it with RenderTexture.ReleaseTemporary;
 * it converts implicitly to the texture, and Dispose skips a null or destroyed texture.
 */
using pure.utils.memory;
using System;
using UnityEngine;
namespace pure.utils.texture
{
    public readonly struct RrtLocker:IDisposable
    {
        readonly RenderTexture _rrt;
        public RrtLocker(RenderTexture r)
        {
            _rrt = r;
        }
        public void Dispose()
        {
            if (_rrt)
            {
                RenderTexture.ReleaseTemporary(_rrt);
            }
        }
        public static implicit operator RenderTexture(RrtLocker v)
        {
            return v._rrt;
        }
    }
}
