using System;

namespace TelbeVo.Controls.Common.DataTable;

/// <summary>
/// Carries no message or data of its own; callers can only tell it apart by type.
/// </summary>
public class DataTableException : Exception
{
}
