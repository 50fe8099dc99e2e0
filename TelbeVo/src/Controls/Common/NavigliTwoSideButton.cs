/*
 * Exposes a toggle button's styled properties (left and right content, their paddings, two accent
 * brushes and a checked-suppression flag) through static helpers that each take three ref integers
 * and the button. Every getter, setter and action helper clears state to 0 once it finishes. The
 * three selectors leave state alone and write a computed code into nextState instead.
 * RegisterProperties must run before any accessor, since each accessor uses the property fields it
 * assigns.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

public partial class NavigliTwoSideButton : ToggleButton
{
    private static void SetForegroundAccentBrush(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button, IBrush value) { button.SetValue(ForegroundAccentBrushProperty, value); state = 0; }
    /// <summary>
    /// Calls the button's own OnClick, the same handling a real click gets, then clears state.
    /// </summary>
    private static void CallOnClick(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { button.OnClick(); state = 0; }
    private static Thickness GetLeftContentPadding(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { Thickness value = button.GetValue(LeftContentPaddingProperty); state = 0; return value; }
    private static IBrush GetBackgroundAccentBrush(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { IBrush value = button.GetValue(BackgroundAccentBrushProperty); state = 0; return value; }
    /// <summary>
    /// A non-null Command gives 0*2+16 = 16 and a null one gives 1*2+16 = 18.
    /// </summary>
    private static void SelectStateForCommand(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { int value = (button.Command != null ? 0 : 1) * 2 + 16; nextState = value; }
    private static void SetLeftContent(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button, object value) { button.SetValue(LeftContentProperty, value); state = 0; }
    private static object GetLeftContent(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { object value = button.GetValue(LeftContentProperty); state = 0; return value; }
    private static bool GetSupressChecked(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { bool value = button.GetValue(SupressCheckedProperty); state = 0; return value; }
    /// <summary>
    /// Passes CommandParameter to Command.Execute without checking CanExecute, and a null Command
    /// throws NullReferenceException here.
    /// </summary>
    private static void ExecuteCommand(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { button.Command.Execute(button.CommandParameter); state = 0; }
    /// <summary>
    /// SupressChecked true gives 0*4+15 = 15 and false gives 1*4+15 = 19.
    /// </summary>
    private static void SelectStateForSupressChecked(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { int value = (button.SupressChecked ? 0 : 1) * 4 + 15; nextState = value; }
    /// <summary>
    /// CanExecute true gives 17 and false gives 18, the same code a null Command gets in
    /// SelectStateForCommand. Command must be non-null here.
    /// </summary>
    private static void SelectStateForCanExecute(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { int value = (button.Command.CanExecute(button.CommandParameter) ? 0 : 1) * 1 + 17; nextState = value; }
    /// <summary>
    /// Both padding properties are registered with defaultPadding, which is reset to
    /// default(Thickness) before each registration, so the caller's variable holds
    /// default(Thickness) afterward.
    /// </summary>
    private static void RegisterProperties(ref int nextState, ref int state, ref int reserved, ref Thickness defaultPadding) { LeftContentProperty = AvaloniaProperty.Register<NavigliTwoSideButton, object>("LeftContent"); RightContentProperty = AvaloniaProperty.Register<NavigliTwoSideButton, object>("RightContent"); ForegroundAccentBrushProperty = AvaloniaProperty.Register<NavigliTwoSideButton, IBrush>("ForegroundAccentBrush"); BackgroundAccentBrushProperty = AvaloniaProperty.Register<NavigliTwoSideButton, IBrush>("BackgroundAccentBrush"); string leftPaddingName = "LeftContentPadding"; defaultPadding = default; LeftContentPaddingProperty = AvaloniaProperty.Register<NavigliTwoSideButton, Thickness>(leftPaddingName, defaultPadding); string rightPaddingName = "RightContentPadding"; defaultPadding = default; RightContentPaddingProperty = AvaloniaProperty.Register<NavigliTwoSideButton, Thickness>(rightPaddingName, defaultPadding); SupressCheckedProperty = AvaloniaProperty.Register<NavigliTwoSideButton, bool>("SupressChecked"); state = 0; }
    private static IBrush GetForegroundAccentBrush(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { IBrush value = button.GetValue(ForegroundAccentBrushProperty); state = 0; return value; }
    private static Thickness GetRightContentPadding(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { Thickness value = button.GetValue(RightContentPaddingProperty); state = 0; return value; }
    private static void SetBackgroundAccentBrush(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button, IBrush value) { button.SetValue(BackgroundAccentBrushProperty, value); state = 0; }
    private static void SetLeftContentPadding(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button, Thickness value) { button.SetValue(LeftContentPaddingProperty, value); state = 0; }
    private static void SetRightContent(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button, object value) { button.SetValue(RightContentProperty, value); state = 0; }
    private static object GetRightContent(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { object value = button.GetValue(RightContentProperty); state = 0; return value; }
    private static void ResetState(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button) { state = 0; }
    private static void SetRightContentPadding(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button, Thickness value) { button.SetValue(RightContentPaddingProperty, value); state = 0; }
    /// <summary>
    /// Writes through SupressCheckedProperty, the last property RegisterProperties assigns, then
    /// clears state.
    /// </summary>
    private static void SetSupressChecked(ref int nextState, ref int state, ref int reserved, NavigliTwoSideButton button, bool value) { button.SetValue(SupressCheckedProperty, value); state = 0; }
}
