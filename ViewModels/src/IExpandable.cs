/*
 * An item that expands to show its children, raising events when its expanded state or its
 * children change.
 */
using System;
using System.Collections;

namespace ViewModels;

public interface IExpandable
{
   bool IsExpanded { get; set; }

   IEnumerable Children { get; }

   event EventHandler IsExpandedChanged;

   event EventHandler<ExpandableChildrenChangedEventArgs> ChildrenChanged;

   object? Determinant { get; }
}
