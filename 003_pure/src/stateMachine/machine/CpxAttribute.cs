/*
 * Attribute class with no members and no usage limits of its own.
 */
using System;

namespace pure.stateMachine.machine
{
    public class CpxAttribute : Attribute
    {
    }
}
