/*
 * Sets the shader color property either on every active renderer under a GameObject or on a model
 * entity via SetShaderPropertyColorJob. The object overload picks a path by runtime type and
 * ignores anything else.
 */
using game.physic;
using pure.utils.material;
using UnityEngine;

namespace game.ai.entity
{
    internal struct ColorSetJob
    {
        internal void Call(object obj, Color color)
        {
            var o = obj as GameObject;
            if (o == null)
            {
                var en = obj as IModelEntity;
                if (en != null)
                {
                    Call(en, color);
                }
            }
            else
            {
                Call(o, color);
            }
        }

        internal void Call(GameObject go, Color color)
        {
            // GetComponentsInChildren skips inactive children by default, so their renderers keep
            // their color.
            go.GetComponentsInChildren<Renderer>().SetColor(ShaderProperty.Color, color);
        }

        internal void Call(IModelEntity en, Color color)
        {
            new SetShaderPropertyColorJob().Call(en, ShaderProperty.Color, color);
        }
    }
}
