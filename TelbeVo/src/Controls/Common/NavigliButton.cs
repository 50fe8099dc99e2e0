/*
 * Extends the standard button with icon properties, style pseudo-classes and a bindable flyout
 * open state. The :hasIcon and :hasContent pseudo-classes are recomputed when the template is
 * applied and whenever IconPath or Content changes, so styles can react to whether an icon or
 * content is present. IsFlyoutOpen is a two-way direct property. Writing it asks the base button
 * to open or close its flyout. The stored value changes only when the flyout's opened or closed
 * callback runs, and that callback also raises the matching event.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

/// <summary>
/// アイコンとフライアウト状態を持つボタン
/// </summary>
[PseudoClasses(":hasIcon", ":hasContent")]
public class NavigliButton : Button
{
  /// <summary>
  /// Must match the names declared in the PseudoClasses attribute on the class.
  /// </summary>
  private const string _hasIconClass = ":hasIcon";
  private const string _hasContentClass = ":hasContent";

  /// <summary>
  /// アイコンのパス
  /// </summary>
  public static readonly StyledProperty<string?> IconPathProperty =
    AvaloniaProperty.Register<NavigliButton, string?>(nameof(IconPath));

  /// <summary>
  /// アイコンの幅
  /// </summary>
  public static readonly StyledProperty<double> IconWidthProperty =
    AvaloniaProperty.Register<NavigliButton, double>(nameof(IconWidth), double.NaN);

  /// <summary>
  /// アイコンの高さ
  /// </summary>
  public static readonly StyledProperty<double> IconHeightProperty =
    AvaloniaProperty.Register<NavigliButton, double>(nameof(IconHeight), double.NaN);

  /// <summary>
  /// アイコンのブラシ
  /// </summary>
  public static readonly StyledProperty<IBrush?> IconBrushProperty =
    AvaloniaProperty.Register<NavigliButton, IBrush?>(nameof(IconBrush));

  /// <summary>
  /// フライアウトが開いているかどうか
  /// </summary>
  public static readonly DirectProperty<NavigliButton, bool> IsFlyoutOpenProperty =
    AvaloniaProperty.RegisterDirect<NavigliButton, bool>(
      nameof(IsFlyoutOpen),
      o => o.IsFlyoutOpen,
      (o, v) => o.IsFlyoutOpen = v,
      defaultBindingMode: BindingMode.TwoWay);

  /// <summary>
  /// Backing field for IsFlyoutOpen, written only through SetAndRaise in the flyout callbacks so
  /// that bindings receive change notifications.
  /// </summary>
  private bool _isFlyoutOpen;

  /// <summary>
  /// フライアウトが開いた時
  /// </summary>
  public event EventHandler? FlyoutOpened;

  /// <summary>
  /// フライアウトが閉じた時
  /// </summary>
  public event EventHandler? FlyoutClosed;

  /// <summary>
  /// アイコンのパス
  /// </summary>
  public string? IconPath
  {
    get => GetValue(IconPathProperty);
    set => SetValue(IconPathProperty, value);
  }

  /// <summary>
  /// アイコンの幅
  /// </summary>
  public double IconWidth
  {
    get => GetValue(IconWidthProperty);
    set => SetValue(IconWidthProperty, value);
  }

  /// <summary>
  /// アイコンの高さ
  /// </summary>
  public double IconHeight
  {
    get => GetValue(IconHeightProperty);
    set => SetValue(IconHeightProperty, value);
  }

  /// <summary>
  /// アイコンのブラシ
  /// </summary>
  public IBrush? IconBrush
  {
    get => GetValue(IconBrushProperty);
    set => SetValue(IconBrushProperty, value);
  }

  /// <summary>
  /// フライアウトが開いているかどうか
  /// </summary>
  public bool IsFlyoutOpen
  {
    get => _isFlyoutOpen;
    set
    {
      // The setter does not store the value itself. For example, setting true calls OpenFlyout,
      // and _isFlyoutOpen becomes true only when OnFlyoutOpened runs, so the property reports open
      // only after the flyout has actually opened.
      if (value)
      {
        OpenFlyout();
      }
      else
      {
        CloseFlyout();
      }
    }
  }

  /// <summary>
  /// テンプレート適用時
  /// </summary>
  /// <param name="e">テンプレート適用イベント引数</param>
  protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
  {
    base.OnApplyTemplate(e);
    UpdatePseudoClasses();
  }

  /// <summary>
  /// プロパティ変更時
  /// </summary>
  /// <param name="change">プロパティ変更イベント引数</param>
  protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
  {
    base.OnPropertyChanged(change);

    // Only these two properties feed the pseudo-classes, so other property changes skip the
    // update.
    if (change.Property == IconPathProperty || change.Property == ContentProperty)
    {
      UpdatePseudoClasses();
    }
  }

  /// <summary>
  /// フライアウトが開いた時
  /// </summary>
  protected override void OnFlyoutOpened()
  {
    base.OnFlyoutOpened();
    // SetAndRaise stores the value and raises a change notification only if the value differs,
    // which pushes the new state back through two-way bindings.
    SetAndRaise(IsFlyoutOpenProperty, ref _isFlyoutOpen, true);
    FlyoutOpened?.Invoke(this, EventArgs.Empty);
  }

  /// <summary>
  /// フライアウトが閉じた時
  /// </summary>
  protected override void OnFlyoutClosed()
  {
    base.OnFlyoutClosed();
    SetAndRaise(IsFlyoutOpenProperty, ref _isFlyoutOpen, false);
    // Handlers of FlyoutClosed receive the flyout as sender, while FlyoutOpened handlers receive
    // the button.
    FlyoutClosed?.Invoke(Flyout, EventArgs.Empty);
  }

  private void UpdatePseudoClasses()
  {
    PseudoClasses.Set(_hasContentClass, Content != null);
    // IsNullOrWhiteSpace makes an empty or blank path such as " " leave :hasIcon off.
    PseudoClasses.Set(_hasIconClass, !string.IsNullOrWhiteSpace(IconPath));
  }
}
