/*
 * Handles load-time setup and pointer release for the mapping control, and exposes a bezier offset
 * property. On load it assigns data contexts, hooks both item lists' selection events and any
 * observable mappings collection, then queues a connection-line update. Releasing a held click
 * submits or cancels the pending line.
 */
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace TelbeVo.Controls.Import;

public partial class NavigliMap : UserControl
{
    public double BezierOffset
    {
        get => GetValue(BezierOffsetProperty);
        set => SetValue(BezierOffsetProperty, value);
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);

        if (_isHoldingClick)
        {
            // When SubmitPendingLine returns false, the pending line is cancelled instead.
            if (!SubmitPendingLine(e, true))
            {
                CancelPendingLine();
            }
        }
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        SetupInitialLayout();
        AssignHeadersDataContext();
        AssignFootersDataContext();
        AssignCenterContentDataContext();
        SubscribeToSelectionChanged();

        // Only observable collections are subscribed; other mapping collections raise no change
        // handling here.
        if (Mappings is INotifyCollectionChanged collectionChangedCollection)
        {
            collectionChangedCollection.CollectionChanged += OnMappingsCollectionChanged;
        }

        EnqueueConnectionLinesUpdateIfNotAlreadyEnqueued();
    }

    private void SubscribeToSelectionChanged()
    {
        xe_OriginItems.SelectionChanged += OnOriginItemsSelectionChanged;
        xe_TargetItems.SelectionChanged += OnTargetItemsSelectionChanged;
    }
}
