using System.Collections.Immutable;
using Model.Controller;

namespace ViewModels.Settings;

/// <summary>
/// 機器の選択グループの設定の単位。
/// </summary>
public sealed class SelectionGroupSettingItem
{
    /// <summary>
    /// グループ名を取得する。
    /// </summary>
    public string Name { get; init; }

    /// <summary>
    /// 選択済の機器の一意とするキーを取得または設定します。
    /// </summary>
    public IImmutableSet<DeviceUniqueKey> SelectedDevices { get; init; }

    /// <summary>
    /// 機器 ID のハッシュ値。
    /// </summary>
    /// <returns>ハッシュ値。</returns>
    #pragma warning disable S1244
    public override int GetHashCode() => HashCode.Combine(this.Name, this.SelectedDevices);
    #pragma warning restore S1244

    /// <summary>
    /// オブジェクトが等しいか判定する。
    /// </summary>
    /// <param name="obj">比較する別のオブジェクト。</param>
    /// <returns>等しいと true 等しくないと false。</returns>
    public override bool Equals(object? obj) => (obj is SelectionGroupSettingItem item) && EqualityComparer<string>.Default.Equals(this.Name, item.Name) && this.SelectedDevices.SequenceEqual(item.SelectedDevices);
}
