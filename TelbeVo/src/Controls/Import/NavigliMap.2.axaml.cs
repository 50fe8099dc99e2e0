/*
 * Exposes the control's bindable settings as plain properties over Avalonia's property system, and
 * adds two helpers that look up NavigliMapItem elements inside the origin and target list
 * controls. Every property getter and setter only forwards to GetValue or SetValue with its
 * matching property field. IsSelectedTargetItem matches an item against the target list's
 * selection by its DataContext. GetAllMapItems walks both lists' visual trees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Model.Utils;
using ViewModels.CommandArgs;

namespace TelbeVo.Controls.Import
{
    public partial class NavigliMap : UserControl
    {
        #region Avalonia

        public NavigliMap()
        {
            // Loads the control's markup; the helpers below read xe_OriginItems and
            // xe_TargetItems, so they depend on this having run.
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Values live in the property system rather than in backing fields, so bindings, styles
        /// and change notifications apply to each wrapper below.
        /// </summary>
        public ICommand Command
        {
            get => GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object SelectedTargetItem
        {
            get => GetValue(SelectedTargetItemProperty);
            set => SetValue(SelectedTargetItemProperty, value);
        }

        public object OriginFooterContent
        {
            get => GetValue(OriginFooterContentProperty);
            set => SetValue(OriginFooterContentProperty, value);
        }

        public object CenterContent
        {
            get => GetValue(CenterContentProperty);
            set => SetValue(CenterContentProperty, value);
        }

        public IEnumerable OriginItemsSource
        {
            get => GetValue(OriginItemsSourceProperty);
            set => SetValue(OriginItemsSourceProperty, value);
        }

        public IEnumerable TargetItemsSource
        {
            get => GetValue(TargetItemsSourceProperty);
            set => SetValue(TargetItemsSourceProperty, value);
        }

        public IEnumerable Mappings
        {
            get => GetValue(MappingsProperty);
            set => SetValue(MappingsProperty, value);
        }

        public IDataTemplate MappingTemplate
        {
            get => GetValue(MappingTemplateProperty);
            set => SetValue(MappingTemplateProperty, value);
        }

        public Func<object, object, bool> AvailabilityPredicate
        {
            get => GetValue(AvailabilityPredicateProperty);
            set => SetValue(AvailabilityPredicateProperty, value);
        }

        public double CenterOffset
        {
            get => GetValue(CenterOffsetProperty);
            set => SetValue(CenterOffsetProperty, value);
        }

        public double MinCanvasWidth
        {
            get => GetValue(MinCanvasWidthProperty);
            set => SetValue(MinCanvasWidthProperty, value);
        }

        public double BezierOffset
        {
            get => GetValue(BezierOffsetProperty);
            set => SetValue(BezierOffsetProperty, value);
        }

        public double OriginPortMaxWidth
        {
            get => GetValue(OriginPortMaxWidthProperty);
            set => SetValue(OriginPortMaxWidthProperty, value);
        }

        public bool UseLegacyLayout
        {
            get => GetValue(UseLegacyLayoutProperty);
            set => SetValue(UseLegacyLayoutProperty, value);
        }

        public bool HideMappingLines
        {
            get => GetValue(HideMappingLinesProperty);
            set => SetValue(HideMappingLinesProperty, value);
        }

        private bool IsSelectedTargetItem(NavigliMapItem item)
        {
            // A null selection collection counts as nothing selected, so the method returns false
            // rather than throwing.
            var selectedItems = xe_TargetItems.SelectedItems;
            if (selectedItems == null)
            {
                return false;
            }

            // Matching uses the item's DataContext, not the container itself, so an item counts as
            // selected only when it carries the same data object the list selected.
            return selectedItems.Contains(item.DataContext);
        }

        private IEnumerable<NavigliMapItem> GetAllMapItems()
        {
            // The search covers the whole visual subtree, so any NavigliMapItem nested at any
            // depth under the list is included; ToList takes a snapshot at call time.
            var originItems = xe_OriginItems.GetVisualDescendants().OfType<NavigliMapItem>().ToList();
            var targetItems = xe_TargetItems.GetVisualDescendants().OfType<NavigliMapItem>().ToList();
            // Origin items come first, then target items, each in tree-walk order; the result is
            // empty when neither list holds any item.
            return [.. originItems, .. targetItems];
        }
    }
}
