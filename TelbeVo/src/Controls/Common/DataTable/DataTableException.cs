using System;

namespace TelbeVo.Controls.Common.DataTable;

/// <summary>
/// A fault inside the table that is reported, not thrown to the user.
/// </summary>
public class DataTableException : Exception
{
    public DataTableException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
