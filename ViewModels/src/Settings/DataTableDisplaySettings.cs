using System.Collections.Immutable;
using ViewModels.Services.Interfaces;

namespace ViewModels.Settings;

/// <summary>
/// データテーブルの列幅やソート順の設定。
/// </summary>
/// <param name="SortColumn">ソート列。</param>
/// <param name="ColumnsWidth">各列の幅。</param>
public record DataTableDisplaySettings(SortColumnOption SortColumn, ColumnsWidthOption ColumnsWidth)
{
    /// <summary>
    /// ソート列を取得または設定します。
    /// </summary>
    public SortColumnOption SortColumn { get; init; } = SortColumn;

    /// <summary>
    /// 各列の幅を取得または設定します。
    /// </summary>
    public ColumnsWidthOption ColumnsWidth { get; init; } = ColumnsWidth;
}
