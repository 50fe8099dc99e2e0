using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliDragDrop;
using TelbeVo.Controls.Import;
using NLog;
using System.Numerics;
using ViewModels;
using ViewModels.Import;

namespace TelbeVo.DialogsAndWindows;

public partial class ImportDialog : DragableWindow
{
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Window thisControl;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_NameHeaderBorder;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_VendorTypeBorder;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_RedundancyBorder;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_MacAddressBorder;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_IdentifyBorder;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_Name2Border;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_VendorType2Border;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_Redundancy2Border;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.Border xe_MacAddress2Border;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::TelbeVo.Controls.Common.NavigliDragDrop.DragArea xe_DragArea;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::Avalonia.Controls.ScrollViewer xe_Dialog_ScrollContainer;
    [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.1.1.0")]
    internal global::TelbeVo.Controls.Import.NavigliMap xe_NagiliMap;
}
