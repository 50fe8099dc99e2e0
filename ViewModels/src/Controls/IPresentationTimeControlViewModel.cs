/*
 * Presents a presentation time as text, with an error flag, a flyout that can be opened and a
 * read-only list of preset choices; disposable.
 */
using System;
using System.Collections.Generic;

namespace ViewModels.Controls;

public interface IPresentationTimeControlViewModel : IDisposable
{
   string FormattedPresentationTime { get; }

   bool CanChangePresentationTime { get; }

   bool IsPresentationTimeError { get; }

   bool IsPresentationTimeFlyoutOpen { get; set; }

   IReadOnlyList<PresentationTimeSelectableItem> Presets { get; }
}
