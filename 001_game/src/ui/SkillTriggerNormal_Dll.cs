/*
 * Skill button that fires continuously while held. A press copies available into _press and
 * registers the component in the heap of the IO from get_io. Each Tick with _press set writes a
 * Fire operation aimed 5 units ahead of the entity along its orientation, carrying the current
 * slot and slotSet. Release or pointer exit only clears _press; removal from the heap happens on
 * disable or when a manual trigger is switched off.
 */
using game.ai.entity;
using JetBrains.Annotations;
using pure.ticker;
using pure.ui;
using pure.utils.input;
using pure.utils.mathTools;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class SkillTriggerNormal_Dll : SkillTriggerBase
            , IJoystick
            , ITicker
    {
        private bool _press;
        private IAuxIO _io;

        protected override void OnDisable()
        {
            if (_io != null)
            {
                _io.heap.Remove(this);
            }
        }

        protected internal override void OnPointerDown(PointerEventData evt)
        {
            // Registration happens even when the skill is unavailable; Tick then sends nothing.
            _press = available;
            _io = get_io();
            //开启
            _io?.heap.Add(this);
        }

        protected internal override void OnPointerUp(PointerEventData evt)
        {
            _press = false;
        }

        protected internal override void OnPointerExit(PointerEventData evt)
        {
            _press = false;
        }

        void ITicker.Tick(double now)
        {
            if (_press)
            {
                IAuxIO io = _io;
                if (io != null)
                {
                    IModelEntity me = io.entity;
                    UnityEngine.Vector3 v = me.position + VectorMath.Rotate(UnityEngine.Vector3.forward, me.orientation) * 5;
                    int slotSet = this.slotSet;
                    me.operation.Set(OperationCode.Fire, new OperationVO
                    {
                        opcode = OperationCode.Fire,
                        io     = IOAction.Click,
                        world  = v,
                        slot   = slot,
                        slotSet = slotSet,
                    });
                }
            }
        }

        protected internal override void OnManualTrigger(bool on)
        {
            if (on)
            {
                // Manual activation sets _press without checking available.
                _io = get_io();
                _press = true;
                _io.heap.Add(this);
            }
            else
            {
                if (_io != null)
                {
                    _io.heap.Remove(this);
                }
            }
        }
    }
}
