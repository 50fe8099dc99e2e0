/*
 * Common observable base type for every element drawn on the network diagram.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ViewModels.Network.Diagram
{
    public abstract class DiagramItem : ObservableObject
    {
    }
}
