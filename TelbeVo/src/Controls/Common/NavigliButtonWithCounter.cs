/*
 * Adds a counter badge and accent brushes to the icon button. Counter holds any object, which is
 * displayed through CounterTemplate. The :hasCounter pseudo-class is on only while Counter is
 * non-null and IsCounterVisible is true. It is recomputed when the template is applied and when
 * either of those properties changes. The accent brushes and the template are plain styled
 * properties with no logic here, so templates and styles can bind to them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Media;

namespace TelbeVo.Controls.Common;

/// <summary>
/// カウンター付きボタン
/// </summary>
[PseudoClasses(":hasCounter")]
public class NavigliButtonWithCounter : NavigliButton
{
  /// <summary>
  /// Must match the name declared in the PseudoClasses attribute on the class.
  /// </summary>
  private const string _hasCounterClass = ":hasCounter";

  /// <summary>
  /// カウンター
  /// </summary>
  public static readonly StyledProperty<object?> CounterProperty =
    AvaloniaProperty.Register<NavigliButtonWithCounter, object?>(nameof(Counter));

  /// <summary>
  /// カウンターのテンプレート
  /// </summary>
  public static readonly StyledProperty<IDataTemplate?> CounterTemplateProperty =
    AvaloniaProperty.Register<NavigliButtonWithCounter, IDataTemplate?>(nameof(CounterTemplate));

  /// <summary>
  /// カウンターを表示するかどうか
  /// </summary>
  public static readonly StyledProperty<bool> IsCounterVisibleProperty =
    AvaloniaProperty.Register<NavigliButtonWithCounter, bool>(nameof(IsCounterVisible), true);

  /// <summary>
  /// 前景のアクセントブラシ
  /// </summary>
  public static readonly StyledProperty<IBrush?> ForegroundAccentBrushProperty =
    AvaloniaProperty.Register<NavigliButtonWithCounter, IBrush?>(nameof(ForegroundAccentBrush));

  /// <summary>
  /// 背景のアクセントブラシ
  /// </summary>
  public static readonly StyledProperty<IBrush?> BackgroundAccentBrushProperty =
    AvaloniaProperty.Register<NavigliButtonWithCounter, IBrush?>(nameof(BackgroundAccentBrush));

  /// <summary>
  /// カウンター
  /// </summary>
  public object? Counter
  {
    get => GetValue(CounterProperty);
    set => SetValue(CounterProperty, value);
  }

  /// <summary>
  /// カウンターのテンプレート
  /// </summary>
  public IDataTemplate? CounterTemplate
  {
    get => GetValue(CounterTemplateProperty);
    set => SetValue(CounterTemplateProperty, value);
  }

  /// <summary>
  /// カウンターを表示するかどうか
  /// </summary>
  public bool IsCounterVisible
  {
    get => GetValue(IsCounterVisibleProperty);
    set => SetValue(IsCounterVisibleProperty, value);
  }

  /// <summary>
  /// 前景のアクセントブラシ
  /// </summary>
  public IBrush? ForegroundAccentBrush
  {
    get => GetValue(ForegroundAccentBrushProperty);
    set => SetValue(ForegroundAccentBrushProperty, value);
  }

  /// <summary>
  /// 背景のアクセントブラシ
  /// </summary>
  public IBrush? BackgroundAccentBrush
  {
    get => GetValue(BackgroundAccentBrushProperty);
    set => SetValue(BackgroundAccentBrushProperty, value);
  }

  /// <summary>
  /// テンプレート適用時
  /// </summary>
  /// <param name="e">テンプレート適用イベント引数</param>
  protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
  {
    // The base class's private UpdatePseudoClasses runs inside base.OnApplyTemplate, and this
    // class's own private method then sets :hasCounter. The two methods do not override each
    // other, so both sets of pseudo-classes are kept.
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

    // Base handling for IconPath and Content has already run in base.OnPropertyChanged; this check
    // only adds the counter cases.
    if (change.Property == CounterProperty || change.Property == IsCounterVisibleProperty)
    {
      UpdatePseudoClasses();
    }
  }

  private void UpdatePseudoClasses()
  {
    // Counter is tested for null only, so a value of 0 still sets :hasCounter while visible, and
    // setting IsCounterVisible to false clears it whatever Counter holds.
    PseudoClasses.Set(_hasCounterClass, Counter != null && IsCounterVisible);
  }
}
