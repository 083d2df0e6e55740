using System;

namespace DalleRex.CommonData
{
    /// <summary>
    /// Kind of a node in the data tree (PWObject and BaseNode). Flag values are powers of two so
    /// node types can be combined in masks; their order is the tree's depth order.
    /// </summary>
    [Flags]
    public enum ObjectType
    {
        Unknown = 0,
        Root = 1,
        Group = 2,
        SubGroup = 4,
        Site = 8,
        LoggedData = 16,
        SetupData = 32,
        EventData = 64,
        SignalTest = 128,
        /// <summary>
        /// Every object type, e.g. a context menu item shown on all nodes.
        /// </summary>
        CONTEXT_MENU_ALL = Root | Group | SubGroup | Site | LoggedData | SetupData | EventData | SignalTest
    }
}
