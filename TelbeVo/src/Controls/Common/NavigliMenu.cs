/*
 * Menu meant to live inside a popup-hosted flyout. Closing it clears the selection and shuts the
 * enclosing popup, and opening it directly is refused. When it leaves the visual tree, the
 * submenus of its direct menu items are closed.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.LogicalTree;

namespace TelbeVo.Controls.Common;

/// <summary>
/// フライアウト内に埋め込むメニュー
/// </summary>
public class NavigliMenu : MenuBase
{
  /// <summary>
  /// メニューを閉じる
  /// </summary>
  public override void Close()
  {
    var popup = this.FindLogicalAncestorOfType<Popup>();
    // With no Popup among the logical ancestors, Close does nothing, not even clearing the
    // selection.
    if (popup != null)
    {
      SelectedIndex = -1;
      popup.IsOpen = false;
    }
  }

  /// <summary>
  /// メニューを開く（フライアウト内でのみ使用可能）
  /// </summary>
  public override void Open() => throw new NotSupportedException("This can only be embedded within a flyout");

  /// <summary>
  /// ビジュアルツリーから切り離された時
  /// </summary>
  /// <param name="e">ビジュアルツリー接続イベント引数</param>
  protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
  {
    base.OnDetachedFromVisualTree(e);

    // Only direct MenuItem children of this menu are reset here.
    foreach (var item in LogicalChildren.OfType<MenuItem>())
    {
      item.IsSubMenuOpen = false;
    }
  }
}
