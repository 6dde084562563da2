/*
 * Sealed component that adds no members to pure.ui.MultiLangCollection_Dll.
 */
using UnityEngine;
using game.ui;

using pure.ui;


namespace mono.ui.elements
{
    public sealed class MultiLangCollection : pure.ui.MultiLangCollection_Dll
    {
    }
}
