/*
 * Builds a DataTableColumn from XAML content: Build ignores its parameter and builds the deferred
 * content with no service provider. If the content isn't deferred, or the result isn't a
 * DataTableColumn, it throws.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Metadata;

namespace TelbeVo.Controls.Common.DataTable;


// This template is used for creating new columns from XAML inside DataTable
public class DataTableColumnTemplate : ITemplate<Object, DataTableColumn>
{
    [TemplateContent] public object? Content { get; set; }

    public DataTableColumn? Build(object? param)
    {
        if (Content is IDeferredContent cnt)
        {
            if (cnt.Build(default(System.IServiceProvider)) is TemplateResult<DataTableColumn> col)
            {
                return col.Result;
            }
        }

        throw new InvalidOperationException("Cannot build DataTableColumn 😱 (make sure $DataTableColumnTemplate has valid definition).");
    }
}
