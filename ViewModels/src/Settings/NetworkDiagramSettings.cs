namespace ViewModels.Settings;

/// <summary>
/// ネットワーク遅延図の設定。
/// </summary>
public record NetworkDiagramSettings
{
    /// <summary>
    /// 種類の設定を取得または設定します。
    /// </summary>
    public ViewModels.Network.NetworkDiagramMeasurementMode Type { get; set; }
}
