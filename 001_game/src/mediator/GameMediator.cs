/*
 * Abstract base over MediatorCore with an empty protected constructor, so mediators exist only as
 * subclasses.
 */
using pure;
using UnityEngine;
using pure.net;
using pure.ui;
using pure.utils;
using pure.utils.debug;
using pure.utils.task;
using game.manager;
using game.net;
using game.scene;
using game.ui;

namespace game.mediator
{
    public abstract class GameMediator : MediatorCore
    {
        protected GameMediator()
        {
        }
    }
}
