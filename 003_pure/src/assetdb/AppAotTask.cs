/*
 * Base for one startup step. AppAotLoader sets entity, drives Start, shows progress while the step
 * runs and checks error and errmsg once it ends.
 */
using System.Collections;

namespace pure.assetdb
{
    internal abstract class AppAotTask
    {
        internal AppAotLoader entity;
        internal protected float progress { get; protected set; }

        internal protected bool isDone { get; protected set; }

        internal protected bool error { get; protected set; }

        internal protected string errmsg { get; protected set; }

        internal abstract IEnumerator Start();
    }
}
