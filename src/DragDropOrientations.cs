using System;

namespace EvdaZa
{
    /// <summary>
    /// The directions in which items are inserted into and scrolled in a drop target.
    /// </summary>
    [Flags]
    public enum DragDropOrientations
    {
        None = 0,
        VerticalInsert = 1,
        HorizontalInsert = 2,
        VerticalScroll = 4,
        HorizontalScroll = 8
    }
}
