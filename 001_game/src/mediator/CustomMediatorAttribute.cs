/*
 * Attribute for classes only, carrying an optional custom name; the parameterless form stores an
 * empty string rather than null.
 */
using System;

namespace game.mediator
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomMediatorAttribute : Attribute
    {
        public CustomMediatorAttribute() : this(string.Empty)
        {

        }

        public CustomMediatorAttribute(string n)
        {
            customName = n;

        }
        public string customName { get; }

    }
}
