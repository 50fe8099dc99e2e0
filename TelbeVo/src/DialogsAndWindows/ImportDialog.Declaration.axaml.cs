using System.Runtime.CompilerServices;

using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;

using CommunityToolkit.Mvvm.ComponentModel;

using Microsoft.Extensions.DependencyInjection;

using Model.Import;

using TelbeVo.Controls.Common;
using TelbeVo.Controls.Import;

using NLog;

using ViewModels.Import;

namespace TelbeVo.DialogsAndWindows
{
    /// <summary>
    /// The dialog to import a physical controller description.
    /// </summary>
    public partial class ImportDialog : DragableWindow
    {
    }
}
