/*
 * Record pairing arbitrary content with a sequence of button entries through init-only properties.
 */
using System.Collections.Generic;

namespace ViewModels.DialogsAndWindows.Content;

public record NavigliDialogButtonListContent
{
    public object Content { get; init; }

    public IEnumerable<NavigliDialogButtonListEntry> Buttons { get; init; }
}
