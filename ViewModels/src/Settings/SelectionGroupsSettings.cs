using System.Collections.Immutable;
using System;

namespace ViewModels.Settings;

/// <summary>
/// 機器の選択グループの設定。
/// </summary>
public sealed class SelectionGroupsSettings
{
    /// <summary>
    /// グループを取得または設定します。
    /// </summary>
    public IReadOnlyList<SelectionGroupSettingItem> Groups { get; set; }

    /// <summary>
    /// このインスタンスのハッシュ コードを取得する。
    /// </summary>
    /// <returns>ハッシュ コード。</returns>
    #pragma warning disable S1244
    public override int GetHashCode() => this.Groups.GetHashCode();
    #pragma warning restore S1244

    /// <summary>
    /// このオブジェクトが指定したオブジェクトと等しいかどうかを判定する。
    /// </summary>
    /// <param name="obj">比較するオブジェクト。</param>
    /// <returns>指定したオブジェクトがこのオブジェクトと等しい場合は true、そうでない場合は false。</returns>
    public override bool Equals(object? obj) => obj is SelectionGroupsSettings settings && this.Groups.SequenceEqual(settings.Groups);
}
