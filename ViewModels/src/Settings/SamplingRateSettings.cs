using Model.SamplingRate;
using ViewModels.Network;

namespace ViewModels.Settings;

/// <summary>
/// サンプリング周波数の設定。
/// </summary>
public record SamplingRateSettings
{
    /// <summary>
    /// 周波数を取得または設定します。
    /// </summary>
    public Freq Frequency { get; set; }
}
