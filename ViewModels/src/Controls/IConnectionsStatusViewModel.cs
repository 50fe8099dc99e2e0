/*
 * Status of the primary and secondary interfaces as text, plus connected, visible and online
 * flags; it raises property changes and is disposable.
 */
using System;
using System.ComponentModel;

namespace ViewModels.Controls;

public interface IConnectionsStatusViewModel : INotifyPropertyChanged, IDisposable
{
   string PrimaryTextStatus { get; }
   string SecondaryTextStatus { get; }
   bool IsPrimaryConnected { get; }
   bool IsSecondaryConnected { get; }
   bool IsPrimaryVisible { get; }
   bool IsSecondaryVisible { get; }
   bool IsPrimaryOnline { get; }
   bool IsSecondaryOnline { get; }
}
