using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace TelbeVo.DialogsAndWindows;

public partial class DebugWindow : Window
{
}
