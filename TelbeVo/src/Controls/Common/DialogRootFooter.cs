/*
 * Holds the settings of a dialog footer with a primary and a cancel button as Avalonia styled
 * properties. For each button there is a command, a content, an enabled flag and a hotkey flag,
 * plus two flags for closing a flyout when a button is invoked. The static constructor registers
 * all ten properties. The public CLR properties read and write them through GetValue/SetValue, and
 * the static Get/Set helpers do the same on a control passed in, then set their status argument to
 * 0. All state lives in the Avalonia property system, so values can come from XAML, styles or
 * bindings; nothing here reacts when a value changes.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;

namespace TelbeVo.Controls.Common;

/// <summary>
/// As a ContentControl it keeps the ordinary Content slot alongside the two button contents
/// declared here.
/// </summary>
public class DialogRootFooter : ContentControl
{
	/// <summary>
	/// Each styled-property field is assigned once, in the static constructor, which runs before
	/// any instance or static helper can use it, so GetValue/SetValue never see a null property.
	/// </summary>
	public static readonly StyledProperty<ICommand> ButtonPrimaryCommandProperty;

	public static readonly StyledProperty<ICommand> ButtonCancelCommandProperty;

	public static readonly StyledProperty<object> ButtonPrimaryContentProperty;

	/// <summary>
	/// Registered with defaultValue true, so the primary button counts as enabled until a setter,
	/// style or binding turns it off.
	/// </summary>
	public static readonly StyledProperty<bool> ButtonPrimaryEnabledProperty;

	/// <summary>
	/// Registered without a default, so it reads false until set.
	/// </summary>
	public static readonly StyledProperty<bool> ButtonPrimaryHotkeyEnabledProperty;

	public static readonly StyledProperty<object> ButtonCancelContentProperty;

	public static readonly StyledProperty<bool> ButtonCancelEnabledProperty;

	public static readonly StyledProperty<bool> ButtonCancelHotkeyEnabledProperty;

	/// <summary>
	/// Both close-flyout flags default to false and are only stored here; nothing in this class
	/// reads them back.
	/// </summary>
	public static readonly StyledProperty<bool> CloseFlyoutOnPrimaryInvokedProperty;

	public static readonly StyledProperty<bool> CloseFlyoutOnCancelInvokedProperty;

	/// <summary>
	/// Every static helper has this shape: one SetValue or GetValue call for one property on the
	/// given control, then status is written as 0; context and reserved are taken by reference and
	/// left as they are.
	/// </summary>
	static void SetButtonPrimaryHotkeyEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control, bool value)
	{
		control.SetValue<bool>(ButtonPrimaryHotkeyEnabledProperty, value);
		// status is written only after SetValue returns, so if SetValue throws, status keeps
		// whatever value the caller passed in.
		status = 0;
	}

	static void SetButtonCancelCommand(ref int context, ref int status, ref int reserved, DialogRootFooter control, ICommand value)
	{
		control.SetValue<ICommand>(ButtonCancelCommandProperty, value);
		status = 0;
	}

	/// <summary>
	/// The value is read before status is cleared; an unset command reads as null, the default for
	/// a reference-typed styled property.
	/// </summary>
	static ICommand GetButtonCancelCommand(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		ICommand result = control.GetValue<ICommand>(ButtonCancelCommandProperty);
		status = 0;
		return result;
	}

	static void SetButtonPrimaryContent(ref int context, ref int status, ref int reserved, DialogRootFooter control, object value)
	{
		control.SetValue<object>(ButtonPrimaryContentProperty, value);
		status = 0;
	}

	/// <summary>
	/// Runs once before the type is first used. Without a defaultValue argument, Register uses
	/// default(T): null for the commands and contents, false for the bool flags. No registration
	/// depends on another, so their order carries no meaning.
	/// </summary>
	static DialogRootFooter()
	{
		ButtonPrimaryCommandProperty = AvaloniaProperty.Register<DialogRootFooter, ICommand>("ButtonPrimaryCommand");
		ButtonCancelCommandProperty = AvaloniaProperty.Register<DialogRootFooter, ICommand>("ButtonCancelCommand");
		ButtonPrimaryContentProperty = AvaloniaProperty.Register<DialogRootFooter, object>("ButtonPrimaryContent");
		// Example: a footer created with no bindings reports ButtonPrimaryEnabled as true but
		// ButtonPrimaryHotkeyEnabled as false.
		ButtonPrimaryEnabledProperty = AvaloniaProperty.Register<DialogRootFooter, bool>("ButtonPrimaryEnabled", defaultValue: true);
		ButtonPrimaryHotkeyEnabledProperty = AvaloniaProperty.Register<DialogRootFooter, bool>("ButtonPrimaryHotkeyEnabled");
		ButtonCancelContentProperty = AvaloniaProperty.Register<DialogRootFooter, object>("ButtonCancelContent");
		// Mirrors the primary button: enabled by default, hotkey off by default.
		ButtonCancelEnabledProperty = AvaloniaProperty.Register<DialogRootFooter, bool>("ButtonCancelEnabled", defaultValue: true);
		ButtonCancelHotkeyEnabledProperty = AvaloniaProperty.Register<DialogRootFooter, bool>("ButtonCancelHotkeyEnabled");
		CloseFlyoutOnPrimaryInvokedProperty = AvaloniaProperty.Register<DialogRootFooter, bool>("CloseFlyoutOnPrimaryInvoked");
		CloseFlyoutOnCancelInvokedProperty = AvaloniaProperty.Register<DialogRootFooter, bool>("CloseFlyoutOnCancelInvoked");
	}

	/// <summary>
	/// Content is typed object, so any value, including null, is stored and returned unchanged.
	/// </summary>
	static object GetButtonPrimaryContent(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		object result = control.GetValue<object>(ButtonPrimaryContentProperty);
		status = 0;
		return result;
	}

	static void SetButtonCancelEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control, bool value)
	{
		control.SetValue<bool>(ButtonCancelEnabledProperty, value);
		status = 0;
	}

	static void SetCloseFlyoutOnCancelInvoked(ref int context, ref int status, ref int reserved, DialogRootFooter control, bool value)
	{
		control.SetValue<bool>(CloseFlyoutOnCancelInvokedProperty, value);
		status = 0;
	}

	static void SetButtonPrimaryEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control, bool value)
	{
		control.SetValue<bool>(ButtonPrimaryEnabledProperty, value);
		status = 0;
	}

	static object GetButtonCancelContent(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		object result = control.GetValue<object>(ButtonCancelContentProperty);
		status = 0;
		return result;
	}

	static void SetCloseFlyoutOnPrimaryInvoked(ref int context, ref int status, ref int reserved, DialogRootFooter control, bool value)
	{
		control.SetValue<bool>(CloseFlyoutOnPrimaryInvokedProperty, value);
		status = 0;
	}

	static void SetButtonCancelContent(ref int context, ref int status, ref int reserved, DialogRootFooter control, object value)
	{
		control.SetValue<object>(ButtonCancelContentProperty, value);
		status = 0;
	}

	static void SetButtonCancelHotkeyEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control, bool value)
	{
		control.SetValue<bool>(ButtonCancelHotkeyEnabledProperty, value);
		status = 0;
	}

	static bool GetCloseFlyoutOnCancelInvoked(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		bool result = control.GetValue<bool>(CloseFlyoutOnCancelInvokedProperty);
		status = 0;
		return result;
	}

	static bool GetButtonCancelHotkeyEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		bool result = control.GetValue<bool>(ButtonCancelHotkeyEnabledProperty);
		status = 0;
		return result;
	}

	static bool GetButtonPrimaryHotkeyEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		bool result = control.GetValue<bool>(ButtonPrimaryHotkeyEnabledProperty);
		status = 0;
		return result;
	}

	static bool GetCloseFlyoutOnPrimaryInvoked(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		bool result = control.GetValue<bool>(CloseFlyoutOnPrimaryInvokedProperty);
		status = 0;
		return result;
	}

	static ICommand GetButtonPrimaryCommand(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		ICommand result = control.GetValue<ICommand>(ButtonPrimaryCommandProperty);
		status = 0;
		return result;
	}

	static void SetButtonPrimaryCommand(ref int context, ref int status, ref int reserved, DialogRootFooter control, ICommand value)
	{
		control.SetValue<ICommand>(ButtonPrimaryCommandProperty, value);
		status = 0;
	}

	/// <summary>
	/// Returns true for a control on which this property was never set, because of the registered
	/// default.
	/// </summary>
	static bool GetButtonPrimaryEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		bool result = control.GetValue<bool>(ButtonPrimaryEnabledProperty);
		status = 0;
		return result;
	}

	static bool GetButtonCancelEnabled(ref int context, ref int status, ref int reserved, DialogRootFooter control)
	{
		bool result = control.GetValue<bool>(ButtonCancelEnabledProperty);
		status = 0;
		return result;
	}

	/// <summary>
	/// The CLR wrappers call the instance GetValue/SetValue directly, so setting a value here and
	/// through the matching static helper writes the same local value.
	/// </summary>
	public ICommand ButtonPrimaryCommand
	{
		get => GetValue(ButtonPrimaryCommandProperty);
		set => SetValue(ButtonPrimaryCommandProperty, value);
	}

	public ICommand ButtonCancelCommand
	{
		get => GetValue(ButtonCancelCommandProperty);
		set => SetValue(ButtonCancelCommandProperty, value);
	}

	public object ButtonPrimaryContent
	{
		get => GetValue(ButtonPrimaryContentProperty);
		set => SetValue(ButtonPrimaryContentProperty, value);
	}

	/// <summary>
	/// Setting false stores a local value that takes precedence over the registered default of
	/// true.
	/// </summary>
	public bool ButtonPrimaryEnabled
	{
		get => GetValue(ButtonPrimaryEnabledProperty);
		set => SetValue(ButtonPrimaryEnabledProperty, value);
	}

	public bool ButtonPrimaryHotkeyEnabled
	{
		get => GetValue(ButtonPrimaryHotkeyEnabledProperty);
		set => SetValue(ButtonPrimaryHotkeyEnabledProperty, value);
	}

	public object ButtonCancelContent
	{
		get => GetValue(ButtonCancelContentProperty);
		set => SetValue(ButtonCancelContentProperty, value);
	}

	public bool ButtonCancelEnabled
	{
		get => GetValue(ButtonCancelEnabledProperty);
		set => SetValue(ButtonCancelEnabledProperty, value);
	}

	public bool ButtonCancelHotkeyEnabled
	{
		get => GetValue(ButtonCancelHotkeyEnabledProperty);
		set => SetValue(ButtonCancelHotkeyEnabledProperty, value);
	}

	public bool CloseFlyoutOnPrimaryInvoked
	{
		get => GetValue(CloseFlyoutOnPrimaryInvokedProperty);
		set => SetValue(CloseFlyoutOnPrimaryInvokedProperty, value);
	}

	/// <summary>
	/// Like every wrapper here, it does no validation: any bool is stored as given, and change
	/// notification comes from the property system.
	/// </summary>
	public bool CloseFlyoutOnCancelInvoked
	{
		get => GetValue(CloseFlyoutOnCancelInvokedProperty);
		set => SetValue(CloseFlyoutOnCancelInvokedProperty, value);
	}
}
