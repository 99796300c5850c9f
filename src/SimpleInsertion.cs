/*
 * Base insertion strategy whose members all do nothing. It reports a null insertion index and a
 * zero scroll vector and only stores TargetItem; subclasses override the parts they support.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace EvdaZa
{
    [ExcludeFromCodeCoverage]
    internal class SimpleInsertion
    {
        /// <summary>
        /// Return the target item position
        /// </summary>
        public virtual int? InsertionIndex
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Return target data item
        /// </summary>
        public Object TargetItem { get; set; }

        public virtual void ShowAdorner(Boolean isShow) { }

        public virtual void RemoveAdorner() { }

        public virtual Vector PrepareAutoScrolling(DragEventArgs e, FrameworkElement targetElement, TargetType ttype) { return new Vector(0, 0); }

        public virtual void UpdateAdornerPosition(Boolean isShow) { }
    }
}
