/*
 * Builds the import dialog window entirely in code: window size, converters and styles first, then
 * a DialogRoot whose title bar, footer and table come from the Create* helpers. The table is a
 * ten-column grid with two header rows above a NavigliMap in a DragArea, where saved devices on
 * the left are connected by dragging to target devices on the right. BuildLayout creates one
 * NameScope and passes it to every helper that names an element. Item lists, matchings, counts and
 * commands come from bindings on the DataContext, and the styles react to classes and
 * pseudo-classes on the map controls to show drag, connection and error states.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Windows.Input;
using System;
using ViewModels.Import;
using Avalonia;
using Avalonia.Input;
using Avalonia.Layout;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using TelbeVo.Controls.Import;
using Avalonia.Collections;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using TelbeVo.Controls.Common;
using TelbeVo.Controls.Common.NavigliDragDrop;
using SvgIcon = TelbeVo.Controls.Common.Svg;

namespace TelbeVo.DialogsAndWindows;

public partial class ImportDialog : DragableWindow
{
    /// <summary>
    /// The whole visual tree is built here at construction, so the styles and named elements exist
    /// before the window is shown.
    /// </summary>
    public ImportDialog()
    {
        BuildLayout();
    }

    /// <summary>
    /// The name scope is attached to the window before any Named call fills it, so name lookups
    /// from the window find every element registered below. Content is created last, after all
    /// resources and styles have been added.
    /// </summary>
    private void BuildLayout()
    {
        var nameScope = new NameScope();
        NameScope.SetNameScope(this, nameScope);

        // Starts 1500 wide, a little more than the fixed columns of the table
        // (160+150+125+360+58+125+150+125+170 = 1443) plus its star column. The column minimums
        // add up to 1088, well above the 600 window minimum, so narrow windows depend on the
        // table's horizontal scrollbar.
        MinWidth = 600;
        MinHeight = 370;
        Height = 565;
        Width = 1500;
        Classes.Add("RoundCornersResizeableWindow");
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        Title = Properties.Resources.ImportDialog_Title;
        // The window itself is registered under a name in the same scope as its children.
        Named(nameScope, "thisControl", this);

        // The converters are window resources, looked up by these keys.
        Resources.Add("GridLengthConverter", CreateGridLengthConverter());
        Resources.Add("YesNoConverter", CreateYesNoConverter());
        Resources.Add("ValidDropConverter", CreateValidDropConverter());

        // The styles are applied in the order they are added. When styles match equally, the one
        // added later wins for any property both set, and several entries below depend on that.
        Styles.Add(CreateTextBlockStyle());
        Styles.Add(CreateCommonMapItemStyle());
        Styles.Add(CreateOriginMapItemStyle());
        Styles.Add(CreateTargetMapItemStyle());
        // Added after the target item style, so a target that is dragged over shows its port even
        // though that style hides ports by default. The port icon then becomes the block icon.
        Styles.Add(new Style(x => x.OfType<NavigliTargetMapItem>().Class("isDragOver"))
        {
            Setters = { new Setter(NavigliMapItem.IsPortVisibleProperty, true) },
            Children =
            {
                new Style(x => x.Nesting().Descendant().OfType<Border>().Class("TargetPort").Descendant().OfType<SvgIcon>())
                {
                    Setters = { new Setter(SvgIcon.PathProperty, "/Assets/Icons/block.svg") }
                }
            }
        });
        // When the drop over a target is valid, this later style replaces the block icon with the
        // filled connection icon.
        Styles.Add(new Style(x => x.OfType<NavigliTargetMapItem>().Class("isDragOverValid"))
        {
            Children =
            {
                new Style(x => x.Nesting().Descendant().OfType<Border>().Class("TargetPort").Descendant().OfType<SvgIcon>())
                {
                    Setters = { new Setter(SvgIcon.PathProperty, "/Assets/Icons/ic-drag-connection-filled.svg") }
                }
            }
        });
        Styles.Add(CreateDragReceiverStyle());
        Styles.Add(CreateMappingLineStyle());
        // The connection line that is still pending inside the map uses the same purple brush for
        // stroke and fill.
        Styles.Add(new Style(x => x.OfType<NavigliMap>().Descendant().OfType<Avalonia.Controls.Shapes.Path>().Class("PendingLine"))
        {
            Setters =
            {
                new Setter(Shape.StrokeProperty, Dynamic("Purple4Brush")),
                new Setter(Shape.FillProperty, Dynamic("Purple4Brush")),
                new Setter(Shape.StrokeThicknessProperty, 1d)
            }
        });
        // Splitters resize columns and are 6 wide. Left alignment puts each one on the left edge
        // of its grid cell, which is the border with the previous column. The background colour
        // has zero alpha, so the splitter cannot be seen but still receives pointer input.
        Styles.Add(new Style(x => x.OfType<GridSplitter>())
        {
            Setters =
            {
                new Setter(GridSplitter.ResizeDirectionProperty, GridResizeDirection.Columns),
                new Setter(Layoutable.WidthProperty, 6d),
                new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left)
            }
        });
        // The base badge style is added before the two specific badge styles, so their backgrounds
        // override its orange.
        Styles.Add(CreateBadgeStyle());
        // The matches badge is orange until the HasAllMatches binding adds hasAllMatches, which
        // turns it purple.
        Styles.Add(new Style(x => x.OfType<CircleItem>().Class("MatchesBadge"))
        {
            Setters = { new Setter(TemplatedControl.BackgroundProperty, Dynamic("Orange4Brush")) },
            Children =
            {
                new Style(x => x.Nesting().Class("hasAllMatches"))
                {
                    Setters = { new Setter(TemplatedControl.BackgroundProperty, Dynamic("Purple4Brush")) }
                }
            }
        });
        // The issues badge is red until the HasNoIssues binding adds hasNoErrors, which turns it
        // purple.
        Styles.Add(new Style(x => x.OfType<CircleItem>().Class("IssuesBadge"))
        {
            Setters = { new Setter(TemplatedControl.BackgroundProperty, Dynamic("Red4Brush")) },
            Children =
            {
                new Style(x => x.Nesting().Class("hasNoErrors"))
                {
                    Setters = { new Setter(TemplatedControl.BackgroundProperty, Dynamic("Purple4Brush")) }
                }
            }
        });

        // Built after every resource and style above is in place.
        Content = CreateDialogRoot(nameScope);
    }

    /// <summary>
    /// This factory is an instance method, unlike the others, because it looks up DefaultFontFamily
    /// through this window with FindResource. That value is read once, when the style is built, and
    /// is not tracked the way the Dynamic brushes are.
    /// </summary>
    private Style CreateTextBlockStyle() => new(x => x.OfType<TextBlock>())
    {
        Setters = { new Setter(TextBlock.FontFamilyProperty, this.FindResource("DefaultFontFamily")) },
        Children =
        {
            new Style(x => x.Nesting().Class("TableHeader"))
            {
                // Column header text is small and purple, and at least 100 wide.
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, 11d),
                    new Setter(TextBlock.ForegroundProperty, Dynamic("Purple4Brush")),
                    new Setter(Layoutable.MinWidthProperty, 100d)
                }
            },
            new Style(x => x.Nesting().Class("BadgeHeader"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, 13d),
                    new Setter(TextBlock.ForegroundProperty, Dynamic("Gray5Brush"))
                }
            },
            new Style(x => x.Nesting().Class("ConnectionsWarning"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, 13d),
                    new Setter(TextBlock.ForegroundProperty, Dynamic("Red4Brush")),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)
                }
            }
        }
    };

    /// <summary>
    /// Is&lt;&gt; also matches subclasses, where OfType&lt;&gt; does not, so this applies to
    /// NavigliMapItem and any derived item that has the CommonMapItem class.
    /// </summary>
    private static Style CreateCommonMapItemStyle() => new(x => x.Is<NavigliMapItem>().Class("CommonMapItem"))
    {
        Setters = { new Setter(NavigliMapItem.MinPortWidthProperty, 25d) },
        Children =
        {
            new Style(x => x.Nesting().Descendant().OfType<NavigliBox>().Class("ItemBox"))
            {
                // Each item box is gray, at least 43 high, and has a 1 bottom margin that
                // separates the rows. The isError and isDragged styles come after isInvisible and
                // set IsVisible back to true, so an item with an error or being dragged stays
                // visible even when it is also marked isInvisible.
                Setters =
                {
                    new Setter(NavigliBox.BackgroundProperty, Dynamic("Gray2Brush")),
                    new Setter(Layoutable.MinHeightProperty, 43d),
                    new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 1))
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("isInvisible"))
                    {
                        // isInvisible hides the whole box, together with its text and ports.
                        Setters = { new Setter(Visual.IsVisibleProperty, false) }
                    },
                    new Style(x => x.Nesting().Class("isError"))
                    {
                        Setters =
                        {
                            new Setter(NavigliBox.BackgroundProperty, Dynamic("Red1Brush")),
                            new Setter(Visual.OpacityProperty, 1d),
                            new Setter(Visual.IsVisibleProperty, true)
                        }
                    },
                    new Style(x => x.Nesting().Class("isDragged"))
                    {
                        Setters =
                        {
                            new Setter(NavigliBox.BackgroundProperty, Dynamic("Purple2Brush")),
                            new Setter(Visual.OpacityProperty, 1d),
                            new Setter(Visual.IsVisibleProperty, true)
                        }
                    }
                }
            },
            new Style(x => x.Nesting().Descendant().OfType<TextBlock>())
            {
                Children =
                {
                    CreateItemTextStyle("ItemDeviceName", "Gray6Brush"),
                    CreateItemTextStyle("ItemDeviceVendorType", "Gray5Brush"),
                    CreateItemTextStyle("Redundancy", "Gray5Brush"),
                    CreateItemTextStyle("MacAddress", "Gray5Brush")
                }
            },
            new Style(x => x.Nesting().Descendant().OfType<TextBlock>().Class("ErrorText"))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, Dynamic("Red4Brush")),
                    new Setter(TextBlock.FontSizeProperty, 13d),
                    new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap)
                }
            },
            new Style(x => x.Nesting().Descendant().OfType<Border>().Class("ErrorIcon"))
            {
                Setters =
                {
                    new Setter(Visual.IsVisibleProperty, false),
                    new Setter(Layoutable.WidthProperty, 28d),
                    new Setter(Layoutable.HeightProperty, 28d),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(14))
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("isWarning"))
                    {
                        // ErrorIcon is hidden by default and appears only with isWarning (orange)
                        // or isError (red). If both classes are present, the later isError style
                        // sets the colour.
                        Setters =
                        {
                            new Setter(Visual.IsVisibleProperty, true),
                            new Setter(Border.BackgroundProperty, Dynamic("Orange4Brush"))
                        }
                    },
                    new Style(x => x.Nesting().Class("isError"))
                    {
                        Setters =
                        {
                            new Setter(Visual.IsVisibleProperty, true),
                            new Setter(Border.BackgroundProperty, Dynamic("Red4Brush"))
                        }
                    }
                }
            },
            new Style(x => x.Nesting().Descendant().OfType<NavigliButton>().Class("IdentifyButton").Class(":hasContent"))
            {
                Setters =
                {
                    new Setter(Layoutable.MinWidthProperty, 28d),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(-8, 0, -8, 0))
                }
            },
            CreateErrorLabelStyle("DifferentDeviceTypeLabel", "Orange4Brush", Properties.Resources.ImportDialog_ErrorLabel_DifferentDeviceType),
            CreateErrorLabelStyle("DifferentNetworkModelLabel", "Orange4Brush", Properties.Resources.ImportDialog_ErrorLabel_DifferentNetworkMode),
            CreateErrorLabelStyle("UnboundTalkersLabel", "Orange4Brush", Properties.Resources.ImportDialog_ErrorLabel_UnboundTalkers),
            new Style(x => x.Nesting().Descendant().OfType<TextBlock>().Class("ErrorLabel"))
            {
                Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("Red4Brush")) },
                Children =
                {
                    new Style(x => x.Nesting().Class("notControllable"))
                    {
                        // The text of an ErrorLabel is chosen by its class: notControllable and
                        // offline each set their own resource string, so the item code only has to
                        // toggle classes.
                        Setters = { new Setter(TextBlock.TextProperty, Properties.Resources.ImportDialog_ErrorLabel_NotRegisteredToUnsol) }
                    },
                    new Style(x => x.Nesting().Class("offline"))
                    {
                        Setters = { new Setter(TextBlock.TextProperty, Properties.Resources.ImportDialog_ErrorLabel_TargetOffline) }
                    }
                }
            },
            new Style(x => x.Nesting().Descendant().OfType<Border>().Class("Port"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 21d),
                    new Setter(Layoutable.HeightProperty, 21d),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(10)),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Border.BackgroundProperty, Dynamic("Gray2Brush"))
                },
                Children =
                {
                    new Style(x => x.Nesting().Class(":pointerover"))
                    {
                        // On hover, a port's background changes from Gray2Brush to Gray3Brush. Its
                        // icon is always the close icon.
                        Setters = { new Setter(Border.BackgroundProperty, Dynamic("Gray3Brush")) }
                    },
                    new Style(x => x.Nesting().Descendant().OfType<SvgIcon>())
                    {
                        Setters = { new Setter(SvgIcon.PathProperty, "/Assets/Icons/close.svg") }
                    }
                }
            }
        }
    };

    /// <summary>
    /// Nesting() adds the class to the enclosing descendant TextBlock selector. For example,
    /// CreateItemTextStyle("Redundancy", "Gray5Brush") gives TextBlocks with class Redundancy a 13
    /// font in Gray5Brush.
    /// </summary>
    private static Style CreateItemTextStyle(string className, string foregroundKey) => new(x => x.Nesting().Class(className))
    {
        Setters =
        {
            new Setter(TextBlock.ForegroundProperty, Dynamic(foregroundKey)),
            new Setter(TextBlock.FontSizeProperty, 13d)
        }
    };

    /// <summary>
    /// Unlike CreateItemTextStyle, this builds its own Descendant().OfType&lt;TextBlock&gt;() path
    /// because it sits directly under the map item style. The label text is the given resource
    /// string, so adding the class alone shows the message.
    /// </summary>
    private static Style CreateErrorLabelStyle(string className, string foregroundKey, string text) =>
        new(x => x.Nesting().Descendant().OfType<TextBlock>().Class(className))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, Dynamic(foregroundKey)),
                new Setter(TextBlock.TextProperty, text)
            }
        };

    /// <summary>
    /// Origin ports use the outline connection icon and switch to the filled icon on hover, while
    /// the item is the drag source, or while it has isDragged.
    /// </summary>
    private static Style CreateOriginMapItemStyle() => new(x => x.OfType<NavigliOriginMapItem>().Class("OriginMapItem"))
    {
        Children =
        {
            new Style(x => x.Nesting().Descendant().OfType<Border>().Class("OriginPort"))
            {
                Setters = { new Setter(Layoutable.MarginProperty, new Thickness(4, 0, 0, 0)) },
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<SvgIcon>())
                    {
                        // The 4 left margin keeps the origin port away from the box edge.
                        Setters = { new Setter(SvgIcon.PathProperty, "/Assets/Icons/ic-drag-connection-outline.svg") }
                    }
                }
            },
            new Style(x => x.Nesting().Class(":isDragging").Descendant().OfType<Border>().Class("OriginPort"))
            {
                Setters =
                {
                    new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)),
                    new Setter(Border.BackgroundProperty, Dynamic("Gray2Brush"))
                },
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<SvgIcon>())
                    {
                        // In the :isDragging state, the origin port turns gray, shows an arrow
                        // cursor and hides its icon. The :isDraggingSource/isDragged style comes
                        // later and shows the filled icon again for the item being dragged.
                        Setters = { new Setter(Visual.IsVisibleProperty, false) }
                    }
                }
            },
            new Style(x => x.Nesting().Class(":pointerover").Descendant().OfType<Border>().Class("OriginPort").Descendant().OfType<SvgIcon>())
            {
                Setters = { new Setter(SvgIcon.PathProperty, "/Assets/Icons/ic-drag-connection-filled.svg") }
            },
            new Style(x => Selectors.Or(x.Nesting().Class(":isDraggingSource"), x.Nesting().Class("isDragged")))
            {
                // Selectors.Or lets either the pseudo-class or the plain class trigger the same
                // filled-icon look.
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<Border>().Class("OriginPort").Descendant().OfType<SvgIcon>())
                    {
                        Setters =
                        {
                            new Setter(Visual.IsVisibleProperty, true),
                            new Setter(SvgIcon.PathProperty, "/Assets/Icons/ic-drag-connection-filled.svg")
                        }
                    }
                }
            },
            new Style(x => x.Nesting().Class(":hasConnection"))
            {
                Setters = { new Setter(NavigliMapItem.CanStartConnectionProperty, false) },
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<SvgIcon>())
                    {
                        // A connected origin item can no longer start a connection, and its
                        // DragEmitter cannot drag. This style is added after the hover and drag
                        // styles, so its outline icon wins over their filled icon whenever both
                        // match.
                        Setters = { new Setter(SvgIcon.PathProperty, "/Assets/Icons/ic-drag-connection-outline.svg") }
                    },
                    new Style(x => x.Nesting().Descendant().OfType<DragEmitter>())
                    {
                        Setters = { new Setter(DragEmitter.CanDragProperty, false) }
                    }
                }
            }
        }
    };

    /// <summary>
    /// Target ports are hidden by default. They appear during a drag only on valid targets, and
    /// they always appear once the target has a connection.
    /// </summary>
    private static Style CreateTargetMapItemStyle() => new(x => x.OfType<NavigliTargetMapItem>().Class("TargetMapItem"))
    {
        Setters = { new Setter(NavigliMapItem.IsPortVisibleProperty, false) },
        Children =
        {
            new Style(x => x.Nesting().Descendant().OfType<Border>().Class("TargetPort"))
            {
                // The 4 right margin mirrors the origin port's left margin.
                Setters = { new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 4, 0)) }
            },
            new Style(x => x.Nesting().Class(":isDragging"))
            {
                Setters = { new Setter(NavigliMapItem.IsPortVisibleProperty, true) },
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<Border>().Class("TargetPort").Descendant().OfType<SvgIcon>())
                    {
                        // While dragging, a visible target port shows the outline icon, waiting
                        // for a drop.
                        Setters = { new Setter(SvgIcon.PathProperty, "/Assets/Icons/ic-drag-connection-outline.svg") }
                    },
                    new Style(x => x.Nesting().Not(y => y.Class(":isValidTarget")))
                    {
                        // Targets without :isValidTarget hide their port again during the drag,
                        // overriding the setter just above.
                        Setters = { new Setter(NavigliMapItem.IsPortVisibleProperty, false) }
                    }
                }
            },
            new Style(x => x.Nesting().Class(":hasConnection"))
            {
                Setters = { new Setter(NavigliMapItem.IsPortVisibleProperty, true) }
            },
            new Style(x => x.Nesting().Class(":hasConnection").Class(":isDragging").Not(y => y.Class(":isValidTarget"))
                .Descendant().OfType<Border>().Class("TargetPort"))
            {
                // A connected target that is not a valid target during a drag keeps its visible
                // port but turns it gray with an arrow cursor.
                Setters =
                {
                    new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Arrow)),
                    new Setter(Border.BackgroundProperty, Dynamic("Gray2Brush"))
                },
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<SvgIcon>())
                    {
                        // The icon is hidden as well, so the port shows no drop affordance.
                        Setters = { new Setter(Visual.IsVisibleProperty, false) }
                    }
                }
            },
            new Style(x => x.Nesting().Class(":isPortHoveredWhileDraggingConnection").Descendant().OfType<Border>().Class("TargetPort"))
            {
                Setters = { new Setter(Border.BackgroundProperty, Dynamic("Gray3Brush")) }
            }
        }
    };

    /// <summary>
    /// Styles the DragReceiver wrappers around the item boxes for two states: idle and dragged
    /// over.
    /// </summary>
    private static Style CreateDragReceiverStyle() => new(x => x.OfType<DragReceiver>().Class("DragReceiver"))
    {
        Children =
        {
            new Style(x => x.Nesting()
                .PropertyEquals(DragReceiver.IsDragOverProperty, false)
                .PropertyEquals(Control.TagProperty, "false")
                .Descendant().OfType<NavigliBox>().Not(y => y.Class("isError"))
                .Descendant().OfType<TextBlock>())
            {
                // Tag is compared with the string "false", so this matches only when Tag holds
                // exactly that string, not a bool. In that case, with nothing dragged over, the
                // text in non-error boxes dims to Gray4Brush.
                Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("Gray4Brush")) }
            },
            new Style(x => x.Nesting()
                .PropertyEquals(DragReceiver.IsDragOverProperty, true)
                .Descendant().OfType<NavigliBox>().Not(y => y.Class("isError")))
            {
                // While something is dragged over, non-error boxes turn purple.
                Setters = { new Setter(NavigliBox.BackgroundProperty, Dynamic("Purple2Brush")) },
                Children =
                {
                    new Style(x => x.Nesting().Descendant().OfType<TextBlock>().Class("UnboundTalkersLabel"))
                    {
                        // UnboundTalkersLabel changes from its usual Orange4Brush to Gray5Brush on
                        // that purple background.
                        Setters = { new Setter(TextBlock.ForegroundProperty, Dynamic("Gray5Brush")) }
                    }
                }
            }
        }
    };

    /// <summary>
    /// Mapping lines are thin gray curves between the origin and target columns.
    /// </summary>
    private static Style CreateMappingLineStyle() => new(x => x.OfType<MappingLine>())
    {
        Setters =
        {
            new Setter(Shape.StrokeProperty, Dynamic("Gray2Brush")),
            new Setter(Shape.StrokeThicknessProperty, 1d)
        },
        Children =
        {
            new Style(x => x.Nesting().Class("isError"))
            {
                // isError keeps the gray stroke but dashes it: 3 units drawn, then 3 skipped.
                Setters =
                {
                    new Setter(Shape.StrokeProperty, Dynamic("Gray2Brush")),
                    new Setter(Shape.StrokeDashArrayProperty, new AvaloniaList<double> { 3, 3 })
                }
            },
            new Style(x => Selectors.Or(x.Nesting().Class(":isSourceHovered"), x.Nesting().Class(":isTargetHovered")))
            {
                // A line whose source or target is hovered turns purple. ZIndex 1 draws it above
                // the other lines, which keep the default 0.
                Setters =
                {
                    new Setter(Shape.StrokeProperty, Dynamic("Purple4Brush")),
                    new Setter(Visual.ZIndexProperty, 1)
                }
            }
        }
    };

    /// <summary>
    /// Badges are orange circles, 16 high, centred in the footer row.
    /// </summary>
    private static Style CreateBadgeStyle() => new(x => x.OfType<CircleItem>().Class("Badge"))
    {
        Setters =
        {
            new Setter(TemplatedControl.BackgroundProperty, Dynamic("Orange4Brush")),
            new Setter(Layoutable.HeightProperty, 16d),
            new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center)
        },
        Children =
        {
            new Style(x => x.Nesting().Child().OfType<TextBlock>())
            {
                // Child() rather than Descendant() styles only the badge's direct TextBlock
                // content. The 5 left and right margins pad the circle around a count such as
                // "3/10".
                Setters =
                {
                    new Setter(TextBlock.FontSizeProperty, 11d),
                    new Setter(TextBlock.ForegroundProperty, Dynamic("Gray0Brush")),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                    new Setter(Layoutable.MarginProperty, new Thickness(5, 0, 5, 0))
                }
            }
        }
    };

    /// <summary>
    /// The dialog frame holds the title bar, footer and table. Its buttons use localized texts and
    /// view model commands.
    /// </summary>
    private DialogRoot CreateDialogRoot(NameScope nameScope)
    {
        var dialogRoot = new DialogRoot
        {
            ButtonPrimaryContent = Properties.Resources.ImportDialog_Apply,
            ButtonCancelContent = Properties.Resources.ImportDialog_Cancel
        };
        // Title is bound with Source = this, so it follows the window Title. The command bindings
        // have no source and resolve against the DataContext.
        dialogRoot.Bind(DialogRoot.TitleProperty, new Binding("Title") { Source = this });
        // The close button and the cancel button both run CancelCommand, so closing is the same as
        // cancelling.
        dialogRoot.Bind(DialogRoot.ButtonCloseCommandProperty, new Binding("CancelCommand"));
        dialogRoot.Bind(DialogRoot.ButtonPrimaryCommandProperty, new Binding("ApplyCommand"));
        dialogRoot.Bind(DialogRoot.ButtonCancelCommandProperty, new Binding("CancelCommand"));
        dialogRoot.TitleBarContent = CreateTitleBar();
        dialogRoot.FooterContent = CreateFooter();
        dialogRoot.Content = CreateTable(nameScope);
        return dialogRoot;
    }

    /// <summary>
    /// The title bar holds the two bulk actions and then a separator.
    /// </summary>
    private static StackPanel CreateTitleBar()
    {
        var matchAllButton = new NavigliButton
        {
            IconPath = "/Assets/Icons/ic-connected-minimal.svg",
            IconWidth = 18,
            IconHeight = 8,
            Content = Properties.Resources.ImportDialog_MatchAll,
            Classes = { "Level1" }
        };
        // Match all runs AutoMatchCommand, and Clear all below runs ClearMatchesCommand, both
        // taken from the DataContext.
        matchAllButton.Bind(Button.CommandProperty, new Binding("AutoMatchCommand"));

        var clearAllButton = new NavigliButton
        {
            IconPath = "/Assets/Icons/ic-disconnected-minimal.svg",
            IconWidth = 18,
            Content = Properties.Resources.ImportDialog_ClearAll,
            Classes = { "Level1" }
        };
        clearAllButton.Bind(Button.CommandProperty, new Binding("ClearMatchesCommand"));

        return new StackPanel
        {
            Classes = { "DialogBarContainer" },
            Orientation = Orientation.Horizontal,
            Children =
            {
                matchAllButton,
                clearAllButton,
                new Border { Classes = { "HorizontalSeparator" } }
            }
        };
    }

    /// <summary>
    /// The footer has the network interface status on the left and the matches and issues badges on
    /// the right.
    /// </summary>
    private static Grid CreateFooter()
    {
        var networkStatus = new NetworkInterfaceStatus { Classes = { "Level1" } };
        // The status control gets its own DataContext, the view model's NetworkInterfaceStatus.
        networkStatus.Bind(StyledElement.DataContextProperty, new Binding("NetworkInterfaceStatus"));

        var matchesText = new TextBlock();
        // Shows the matches against the origin item count. For example, a CurrentMatchesCount of 3
        // with 10 OriginItems formats as "3/10".
        matchesText.Bind(TextBlock.TextProperty, new MultiBinding
        {
            StringFormat = "{0}/{1}",
            Bindings = { new Binding("CurrentMatchesCount"), new Binding("OriginItems.Count") }
        });
        var matchesBadge = new CircleItem { Classes = { "Badge", "MatchesBadge" }, Content = matchesText };
        // BindClass adds hasAllMatches while HasAllMatches is true and removes it otherwise, which
        // drives the badge colour style.
        matchesBadge.BindClass("hasAllMatches", new Binding("HasAllMatches"), null);

        var issuesText = new TextBlock();
        issuesText.Bind(TextBlock.TextProperty, new Binding("IssuesCount"));
        var issuesBadge = new CircleItem { Classes = { "Badge", "IssuesBadge" }, Content = issuesText };
        // In the same way, hasNoErrors follows HasNoIssues and turns the issues badge purple.
        issuesBadge.BindClass("hasNoErrors", new Binding("HasNoIssues"), null);

        var badges = new StackPanel
        {
            Classes = { "DialogBarContainer" },
            Orientation = Orientation.Horizontal,
            Children =
            {
                new TextBlock
                {
                    Text = Properties.Resources.ImportDialog_MatchesBadge,
                    VerticalAlignment = VerticalAlignment.Center,
                    Classes = { "BadgeHeader" }
                },
                matchesBadge,
                new Border(),
                new TextBlock
                {
                    Text = Properties.Resources.ImportDialog_IssuesBadge,
                    VerticalAlignment = VerticalAlignment.Center,
                    Classes = { "BadgeHeader" }
                },
                issuesBadge,
                new Border { Classes = { "HorizontalSeparator" } }
            }
        };

        // The status takes the free width on the left, the badges their own on the right.
        Grid.SetColumn(badges, 1);
        // Column 0 is a star and column 1 is Auto, so the badges take only their own width.
        return new Grid
        {
            Classes = { "DialogBarContainer" },
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            Children = { networkStatus, badges }
        };
    }

    /// <summary>
    /// Row 0 holds the dialog bar and the two group headers, row 1 the column headers and
    /// splitters, and row 2 the map. Columns 0–3 belong to the saved devices, column 4 (fixed at
    /// 58) holds the identify header, columns 5–8 belong to the targets, and column 9 takes the
    /// rest.
    /// </summary>
    private Control CreateTable(NameScope nameScope)
    {
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitions("42,42,*"),
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(160), MinWidth = 100, MaxWidth = 320 },
                new ColumnDefinition { Width = new GridLength(150), MinWidth = 100, MaxWidth = 300 },
                new ColumnDefinition { Width = new GridLength(125), MinWidth = 90, MaxWidth = 125 },
                new ColumnDefinition { Width = new GridLength(360), MinWidth = 302, MaxWidth = 360 },
                new ColumnDefinition { Width = new GridLength(58), MinWidth = 58, MaxWidth = 58 },
                new ColumnDefinition { Width = new GridLength(125), MinWidth = 100, MaxWidth = 320 },
                new ColumnDefinition { Width = new GridLength(150), MinWidth = 100, MaxWidth = 300 },
                new ColumnDefinition { Width = new GridLength(125), MinWidth = 90, MaxWidth = 125 },
                new ColumnDefinition { Width = new GridLength(170), MinWidth = 148, MaxWidth = 300 },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        // Binding to a DynamicResourceExtension keeps the background tied to the Gray0Brush key
        // instead of a one-time value.
        grid.Bind(Panel.BackgroundProperty, Dynamic("Gray0Brush"));

        var dialogBar = new Border { BorderThickness = new Thickness(0, 0, 0, 1), Classes = { "DialogBar" } };
        // Spans all ten columns as the bottom-bordered strip behind the group headers in row 0.
        Grid.SetColumnSpan(dialogBar, 10);

        var savedDevicesHeader = new Border
        {
            Margin = new Thickness(12, 7, 0, 7),
            BorderThickness = new Thickness(0, 0, 1, 0),
            Child = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Text = Properties.Resources.ImportDialog_Column_SavedDevices,
                Classes = { "TableHeader" }
            }
        };
        Grid.SetColumn(savedDevicesHeader, 0);
        // Spans the saved device columns 0–3. Its right border marks where the target side begins.
        Grid.SetColumnSpan(savedDevicesHeader, 4);
        savedDevicesHeader.Bind(Border.BorderBrushProperty, Dynamic("Gray3Brush"));

        var targetSplitter = new SizeUnboundGridSplitter();
        // Placed in row 0 of column 4, the first column under the target group header.
        Grid.SetColumn(targetSplitter, 4);

        var targetDevicesHeader = new Border
        {
            Child = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(8, 0, 0, 0),
                Text = Properties.Resources.ImportDialog_Column_TargetDevices,
                ClipToBounds = false,
                Classes = { "TableHeader" }
            }
        };
        Grid.SetColumn(targetDevicesHeader, 4);
        // Spans columns 4–8. ClipToBounds is false on the text, so the text may render beyond its
        // own bounds.
        Grid.SetColumnSpan(targetDevicesHeader, 5);

        var nameHeaderText = new TextBlock
        {
            Margin = new Thickness(12, 0, 0, 0),
            Text = Properties.Resources.ImportDialog_Column_Name,
            VerticalAlignment = VerticalAlignment.Center,
            Classes = { "TableHeader" }
        };
        Grid.SetRow(nameHeaderText, 1);
        // The first name header sits in row 1, column 0, and has no left border, unlike the
        // headers made by CreateColumnHeader.
        var nameHeaderBorder = Named(nameScope, "xe_NameHeaderBorder", new Border
        {
            Margin = new Thickness(12, 7, 0, 7),
            Child = nameHeaderText
        });
        Grid.SetRow(nameHeaderBorder, 1);

        var identifyBorder = Named(nameScope, "xe_IdentifyBorder", new Border { Margin = new Thickness(0, 7, 0, 7) });
        Grid.SetRow(identifyBorder, 1);
        Grid.SetColumn(identifyBorder, 4);

        var name2Splitter = CreateSplitter(5);
        // Created like the other row 1 splitters but disabled, so it does not react to dragging.
        name2Splitter.IsEnabled = false;

        // A plain GridSplitter with PreviousAndCurrent resizes the column it sits in and the one
        // before it. Here that means columns 7 and 8, within their limits of 90–125 and 148–300.
        var lastSplitter = new GridSplitter { ResizeBehavior = GridResizeBehavior.PreviousAndCurrent };
        Grid.SetRow(lastSplitter, 1);
        Grid.SetColumn(lastSplitter, 8);

        // With equal ZIndex, children added later are drawn on top. Each splitter is added after
        // the header in its column, so it lies over the border that shares its cell.
        grid.Children.Add(dialogBar);
        grid.Children.Add(savedDevicesHeader);
        grid.Children.Add(targetSplitter);
        grid.Children.Add(targetDevicesHeader);
        grid.Children.Add(nameHeaderBorder);
        grid.Children.Add(CreateColumnHeader(nameScope, "xe_VendorTypeBorder", 1, new Thickness(0, 7, 0, 7), Properties.Resources.ImportDialog_Column_VendorType));
        grid.Children.Add(CreateSplitter(1));
        grid.Children.Add(CreateColumnHeader(nameScope, "xe_RedundancyBorder", 2, new Thickness(0, 7, 0, 7), Properties.Resources.ImportDialog_Column_Redundancy, true));
        grid.Children.Add(CreateSplitter(2));
        // Each header receives its own margin. The two MAC address headers have larger right
        // margins (167 and 48) than the rest.
        grid.Children.Add(CreateColumnHeader(nameScope, "xe_MacAddressBorder", 3, new Thickness(0, 7, 167, 7), Properties.Resources.ImportDialog_Column_MacAddress));
        grid.Children.Add(CreateSplitter(3));
        grid.Children.Add(identifyBorder);
        grid.Children.Add(CreateColumnHeader(nameScope, "xe_Name2Border", 5, new Thickness(0, 7, 0, 7), Properties.Resources.ImportDialog_Column_Name));
        grid.Children.Add(name2Splitter);
        grid.Children.Add(CreateColumnHeader(nameScope, "xe_VendorType2Border", 6, new Thickness(0, 7, 0, 7), Properties.Resources.ImportDialog_Column_VendorType));
        grid.Children.Add(CreateSplitter(6));
        grid.Children.Add(CreateColumnHeader(nameScope, "xe_Redundancy2Border", 7, new Thickness(0, 7, 0, 7), Properties.Resources.ImportDialog_Column_Redundancy, true));
        grid.Children.Add(CreateSplitter(7));
        grid.Children.Add(CreateColumnHeader(nameScope, "xe_MacAddress2Border", 8, new Thickness(0, 7, 48, 7), Properties.Resources.ImportDialog_Column_MacAddress));
        grid.Children.Add(lastSplitter);
        // The drag area is added last and takes row 2 under all the headers.
        grid.Children.Add(CreateDragArea(nameScope));

        // This viewer scrolls only horizontally, so the header rows and the map move sideways
        // together. Vertical scrolling is left to the map's own viewer, which keeps the header
        // rows in view.
        var scrollViewer = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            AllowAutoHide = true,
            Margin = new Thickness(0, 0, 0, 1),
            Content = grid
        };
        // Sets row 1 for the case where the parent is a Grid.
        Grid.SetRow(scrollViewer, 1);
        return scrollViewer;
    }

    /// <summary>
    /// Builds the map with its item templates and bindings, wraps it in a vertically scrolling
    /// viewer, and puts that viewer inside the named DragArea.
    /// </summary>
    private DragArea CreateDragArea(NameScope nameScope)
    {
        // There is one template per item kind: SavedDevice for origin items, TargetDevice for
        // targets and ImportConnection for mappings. UseLegacyLayout and BezierOffset are passed
        // to the map as they are.
        var map = Named(nameScope, "xe_NagiliMap", new NavigliMap
        {
            UseLegacyLayout = true,
            BezierOffset = 40,
            OriginItemTemplate = CreateTemplate(typeof(SavedDevice), CreateSavedDeviceItem),
            TargetItemTemplate = CreateTemplate(typeof(TargetDevice), CreateTargetDeviceItem),
            MappingTemplate = CreateTemplate(typeof(ImportConnection), CreateConnectionItem)
        });
        // The origin list, the target list and the Matchings collection come from the DataContext.
        // ConnectionEstablishedCommand is set as the map's Command.
        map.Bind(NavigliMap.OriginItemsSourceProperty, new Binding("OriginItems"));
        map.Bind(NavigliMap.TargetItemsSourceProperty, new Binding("TargetItems"));
        map.Bind(NavigliMap.MappingsProperty, new Binding("Matchings"));
        map.Bind(NavigliMap.CommandProperty, new Binding("ConnectionEstablishedCommand"));

        // The 12 left and right padding keeps the map items inside the table edges, and horizontal
        // scrolling is left to the outer table viewer.
        var mapScrollViewer = Named(nameScope, "xe_Dialog_ScrollContainer", new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Padding = new Thickness(12, 0, 12, 0),
            AllowAutoHide = true,
            Content = map
        });
        // This attached flag on the map's viewer allows it to scroll while a NavigliDragDrop drag
        // is in progress.
        NavigliDragDrop.SetAllowScrollingWhileDrag(mapScrollViewer, true);

        var dragArea = Named(nameScope, "xe_DragArea", new DragArea { Children = { mapScrollViewer } });
        Grid.SetRow(dragArea, 2);
        // Row 2, across all ten columns, below both header rows.
        Grid.SetColumnSpan(dragArea, 10);
        return dragArea;
    }

    /// <summary>
    /// Places a named header border in row 1 of the given column, with a 1-wide left border in
    /// Gray3Brush as the column divider. Only the two Redundancy headers pass true for
    /// clipToBounds, so only their content is clipped to the border.
    /// </summary>
    private static Border CreateColumnHeader(NameScope nameScope, string name, int column, Thickness margin, string text, bool clipToBounds = false)
    {
        var border = Named(nameScope, name, new Border
        {
            Margin = margin,
            BorderThickness = new Thickness(1, 0, 0, 0),
            ClipToBounds = clipToBounds,
            Child = new TextBlock
            {
                Margin = new Thickness(8, 0, 0, 0),
                Text = text,
                VerticalAlignment = VerticalAlignment.Center,
                Classes = { "TableHeader" }
            }
        });
        Grid.SetRow(border, 1);
        Grid.SetColumn(border, column);
        // Uses a dynamic brush, so the divider follows the resource key like the other borders.
        border.Bind(Border.BorderBrushProperty, Dynamic("Gray3Brush"));
        return border;
    }

    /// <summary>
    /// Places a row 1 splitter in the given column. The callers pass columns 1, 2, 3, 5, 6 and 7.
    /// </summary>
    private static SizeUnboundGridSplitter CreateSplitter(int column)
    {
        var splitter = new SizeUnboundGridSplitter();
        Grid.SetRow(splitter, 1);
        Grid.SetColumn(splitter, column);
        return splitter;
    }

    /// <summary>
    /// The lambda calls build each time the map asks the template for content, so every item gets
    /// new controls and its own NameScope, and names inside one item do not clash with another item
    /// or with the window's scope. The service provider argument is ignored. The template is
    /// selected by DataType.
    /// </summary>
    private static DataTemplate CreateTemplate(Type dataType, Func<Control> build) => new()
    {
        DataType = dataType,
        Content = (Func<IServiceProvider?, object?>)(_ => new TemplateResult<Control>(build(), new NameScope()))
    };

    /// <summary>
    /// Sets Name and registers the element in the given scope under the same name. It then returns
    /// the element so it can be used inline in initialisers. Every name is passed only once in this
    /// class.
    /// </summary>
    private static T Named<T>(NameScope nameScope, string name, T element) where T : StyledElement
    {
        element.Name = name;
        nameScope.Register(name, element);
        return element;
    }

    /// <summary>
    /// A short form for DynamicResourceExtension. Used as a Setter value or in Bind, it keeps a
    /// property tied to the resource key instead of a value read once.
    /// </summary>
    private static DynamicResourceExtension Dynamic(string key) => new(key);
}
