/*
 * Shows an SVG map in a canvas and, for each port, two bordered panels of message controls built
 * from the BimArea items in that port's view model. The constructor loads the picture, then
 * firstChat seeds per-port layout trackers and subscribes ChangeMessage to each view model. When a
 * view model's Filtr changes, ChangeMessage rebuilds that port's panels and advances the trackers.
 * It then sizes the borders, the SVG panel and the outer canvas from those trackers. Several
 * trackers are read as a maximum across all ports, so one port's update shifts where another
 * port's items land. Keys and the mouse wheel change Scale and hand off to Button_Zoom.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using EntityModels.Entities.Navigli;
using TelbeVo.Controls.Import.Models;
using TelbeVo.ViewModels.Import;
using Svg.Skia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static ViewModels.ImportActions;

namespace TelbeVo.Controls.Import;

public partial class NavigliMap : UserControl
{

    public NavigliMap()
    {
        InitializeComponent();

        // A new SKSvg is loaded with map, and the visibility is switched off and on and the
        // control invalidated so it redraws with the loaded picture.
        Svg1.Svg = new SKSvg();
        Svg1.Svg.Load(map);
        Svg1.IsVisible = false;
        Svg1.IsVisible = true;
        Svg1.Invalidate();
        Canvas.SetTop(SvgStackPanel, 0);
        Canvas.SetLeft(SvgStackPanel, 0);

        // Runs last because it positions and subscribes against named elements that
        // InitializeComponent has just loaded.
        firstChat();
    }

    private void firstChat()
    {
        int counter = 0;

        foreach (var port in _ports)
        {
            // Example with 4 ports and counter 2: 2 / 4 is 0 in integer arithmetic, so the top is
            // 0. The left is (2 % 5) times _positionPortShift, so the columns repeat every five
            // ports.
            var port1 = (int)(counter / _ports.Count)*10;
            var port2 = (counter%5) * _positionPortShift;
            var postionChat1 = port1 + 100;
            var postionChat2 = port2 + 150;

            // Every tracker starts at 10, so the first switch item computes a left offset of 0
            // before the +10 margin; clearList later resets them to 0 instead.
            Chats.Add(port,new List<BimArea>());
            LastLeftTop.Add(port, 10);
            LastLeftBot.Add(port, 10);
            LastRightTop.Add(port, 10);
            LastRightBot.Add(port, 10);
            LastPostion.Add(port, 10);
            
            LastPostionLiChat.Add(port, 10);

            Canvas.SetTop(ChatBord[port], port1);
            Canvas.SetLeft(ChatBord[port], port2);

            Canvas.SetTop(ChatBord1[port], postionChat1);
            Canvas.SetLeft(ChatBord1[port], postionChat2);


            // From here on, each Filtr change on this port's view model re-lays out only this
            // port's panels.
            _vm[port].PropertyChanged += ChangeMessage;
            counter++;
        }
    }

    private void ChangeMessage(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Other property changes are ignored; sender must be a CanvasServiceViewModel or the cast
        // throws.
        if (e.PropertyName == nameof(CanvasServiceViewModel.Filtr))
        {
            var model = (CanvasServiceViewModel)sender;

            int n = 0;
            
            // Example: 3 items give 3 * 35 + 20 = 125, and an empty or single-item list gives 40.
            // The value comes from the whole list and is applied once per positioned item.
            double height = model.Filtr.Count is 0 or 1 ? 40 : model.Filtr.Count * 35 + 20;

                StackPanelChat[model.Port].Children.Clear();
                StackPanelChat1[model.Port].Children.Clear();
            if (model.Filtr.Count > 0)
            {
                // A new list receives Filtr's items, so Chats holds its own list rather than the
                // view model's.
                Chats[model.Port] = new List<BimArea>();
                Chats[model.Port].AddRange(model.Filtr);

               foreach (var chat in Chats[model.Port])
                {
                    // WithoutSwitch items get no control, and ChatLiBox items go to the second
                    // panel through SetPositionChatLi.
                    if (chat.Direction == "WithoutSwitch")
                    {
                        continue;
                    }
                    if (chat.Direction == "ChatLiBox")
                    {
                        
                        SetPositionChatLi(model, chat);
                        
                        continue;
                    }

                    // Every other direction gets a message control in the first panel, even one
                    // the branches below do not recognise; for those, only positioning and
                    // UpdateLayout are skipped.
                    BimAreaMessage control = new BimAreaMessage(chat);

                    StackPanelChat[$"{model.Port}"].Children.Add(control);
                    n++;

                    if (chat.Direction == "SwitchLeft")
                    {
                        // Takes the smaller of the two left trackers minus 10. On a fresh port
                        // both are 10, so leftPos is 0, the height is not added, and the panel
                        // lands at left 10.
                        var leftPos = (LastLeftTop[model.Port] - 10) < (LastLeftBot[model.Port] - 10) ? (LastLeftTop[model.Port] - 10) : (LastLeftBot[model.Port] - 10);

                        if(leftPos != 0)
                            leftPos += height;

                        leftPos += 10;

                        Canvas.SetLeft(StackPanelChat[$"{model.Port}"], leftPos);

                        var CPostion = LastLeftTop[model.Port] + height + 10;
                        var CPostionBot = LastLeftBot[model.Port] + height + 10;

                        var postion = CPostion < CPostionBot ? CPostion : CPostionBot;
                        
                        // All four trackers move by height + 10 per switch item, whichever side it
                        // is on. With height 125, a fresh port goes from 10 to 145, and the next
                        // item starts from there.
                        LastLeftTop[model.Port] = LastLeftTop[model.Port] + height + 10;
                        LastLeftBot[model.Port] = LastLeftBot[model.Port] + height + 10;
                        LastRightTop[model.Port] = LastRightTop[model.Port] + height + 10;
                        LastRightBot[model.Port] = LastRightBot[model.Port] + height + 10;

                        SetPosition(model.Port, postion);
                        
                        
                    }
                    else if (chat.Direction == "SwitchRight")
                    {

                        
                        // Mirrors the left branch but takes the larger tracker, both for the left
                        // offset and for the position.
                        var leftPos = (LastRightTop[model.Port] - 10) > (LastRightBot[model.Port] - 10) ? (LastRightTop[model.Port] - 10) : (LastRightBot[model.Port] - 10);

                        if (leftPos != 0)
                            leftPos += height;
                        
                        leftPos += 10;

                        Canvas.SetLeft(StackPanelChat[$"{model.Port}"], leftPos);

                        var CPostion = LastRightTop[model.Port] + height + 10; 
                        var CPostionBot = LastRightBot[model.Port] + height + 10;

                        var postion = CPostion > CPostionBot ? CPostion : CPostionBot;
                        
                        LastLeftTop[model.Port] = LastLeftTop[model.Port] + height + 10;
                        LastLeftBot[model.Port] = LastLeftBot[model.Port] + height + 10;
                        LastRightTop[model.Port] = LastRightTop[model.Port] + height + 10;
                        LastRightBot[model.Port] = LastRightBot[model.Port] + height + 10;

                        SetPosition(model.Port, postion);
                    }
                    else if (chat.Direction == "ChatLi")
                    {
                        // This is the largest LastChatLi value over all ports, or 0 when the
                        // dictionary is empty, so ChatLi panels stack below whichever port reached
                        // lowest.
                        int LastLiMax = LastChatLi.OrderBy(k => k.Value).LastOrDefault().Value;
                        if (LastLiMax == 0)
                        {
                            // With nothing stacked yet, the panel sits at height + 10 but the
                            // tracker records only height.
                            Canvas.SetTop(StackPanelChat[$"{model.Port}"], LastLiMax + height + 10);

                            LastChatLi[model.Port] = (int)(LastLiMax + height);

                            SetPosition(model.Port, LastChatLi[model.Port]);
                        }
                        else
                        {
                            LastChatLi[model.Port] = (int)(LastLiMax + height + 10);

                            Canvas.SetTop(StackPanelChat[$"{model.Port}"], LastChatLi[model.Port]);

                            SetPosition(model.Port, LastChatLi[model.Port]);
                        }

                        Canvas.SetLeft(StackPanelChat[$"{model.Port}"], 150);
                    }
                    else
                    {
                        continue;
                    }
                

                    control.UpdateLayout();
                }
            }
            else
            {
                // An empty Filtr empties the stored list and zeroes this port's trackers, while
                // LastPostionLiChat keeps its value.
                clearList(model);
            }

            n = Chats[model.Port].Count;

            if (n == 0 || n == 1)
            {
                height = 40;
            }
            else
            {
                height = n * 35 + 20;
            }

            // Each tracker has its 10 margin removed. The largest becomes the height of the SVG
            // panel and of this port's border, and also of the outer canvas when it exceeds
            // maxHeigth.
            var Ax = LastRightBot[model.Port] - 10;
            var Bx = LastRightTop[model.Port] - 10;
            var Cx = LastLeftBot[model.Port] - 10;
            var Dx = LastLeftTop[model.Port] - 10;
            var postionChat = LastPostion[model.Port]-10;
            var LiChatY = LastPostionLiChat[model.Port] - 10;

            var max = Math.Max(Math.Max(Ax,Bx), Math.Max(Cx, Dx));

            SvgStackPanel.Height = max;
            SvgStackPanel.Width = _positionPortShiftRight*5;

            ChatBord[model.Port].Height = max;
            ChatBord[model.Port].Width = _widthRight * 5 + 40;

            ChatBord1[model.Port].Height = postionChat;
            ChatBord1[model.Port].Width  = _widthRight * 5 - 60;
            // The view model receives the chat border height plus 118.
            model.HeightChat = postionChat + 118;

            Canvas1.Width   = _widthRight * 5 + 40;
            if (maxHeigth < max)
            {
                Canvas1.Height = max;
            }
            else
            {
                Canvas1.Height = maxHeigth;
            }

            // Overwrites whatever the ChatLi branch stored for this port with LastPostionLiChat
            // minus 10.
            LastChatLi[model.Port] = LiChatY;
        }
    }

    /// <summary>
    /// Trackers are zeroed rather than set back to 10. The next SwitchLeft item then gets leftPos
    /// -10, which is nonzero, so it adds height and then 10 and lands at left equal to height.
    /// </summary>
    private void clearList(CanvasServiceViewModel model)
    {
        Chats[model.Port].Clear();
        LastLeftTop[model.Port] = 0;
        LastLeftBot[model.Port] = 0;
        LastRightTop[model.Port] = 0;
        LastRightBot[model.Port] = 0;
        LastChatLi[model.Port] = 0;
        LastPostion[model.Port] = 0;
    }

    private void SetPositionChatLi(CanvasServiceViewModel model, BimArea chat)
    {
        BimAreaChat control2 = new BimAreaChat(chat);

        StackPanelChat1[model.Port].Children.Add(control2);

        control2.UpdateLayout();

        // n counts every item in the port's list, including those of other directions. Example: 4
        // items give 200; at 30 the factor drops to 20, so 29 items give 1450 but 30 give 600.
        var n = Chats[model.Port].Count;
        double height;
        if (n < 30)
            height = n * 50;
        else
            height = n * 20;

        // Both lookups take the highest value across all ports, and an empty dictionary yields 0.
        var lastPoint = LastPostion.OrderBy(k => k.Value).LastOrDefault();

        var LastLiMax = LastChatLi.OrderBy(k =>k.Value).LastOrDefault();


        // While the highest LastChatLi is 0, the panel keeps its current top and no tracker
        // changes.
        if (LastLiMax.Value != 0)
        {
            // Example: LastLiMax 100, lastPoint 300 and height 200 give pos 320 and pos2 500, so
            // LastChatLi becomes 490 and LastPostion 500.
            var pos = LastLiMax.Value + 20 + height;
            var pos2 = lastPoint.Value + height;

            if(pos < pos2)
            {
                LastChatLi[model.Port] = (int)(pos2 -10);
            }
            else
            {
               LastChatLi[model.Port] = (int)(pos - 10);
            }

            Canvas.SetTop(StackPanelChat1[$"{model.Port}"], LastLiMax.Value + 20);


            LastPostion[model.Port] = pos2;
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        Debug.WriteLine("keyUP");
        // Only plus, minus and numpad 0 change Scale, but Button_Zoom runs after every key
        // release, handled or not.
        switch (e.Key)
        {
            case Key.Add:
                // The bound is checked before stepping by 0.1, so zooming stops near 3.0 going in
                // and near 0.3 going out.
                if (Scale < 3.0) Scale = Scale + 0.1;
                break;

            case Key.Subtract:
                if (Scale > 0.3) Scale = Scale - 0.1;
                break;

            case Key.NumPad0:
                Scale = 1;
                break;
        }
        Button_Zoom(null, null);
    }

    /// <summary>
    /// Ставит масштабирование по умолчанию
    /// </summary>
    private double Scale { set; get; } = 0.8;


    /// <summary>
    /// Реализация Mouse-wheel на mouse-click мыши
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPointerWheelChanged(PointerWheelEventArgs e)
    {
        // Логика масштабирования
        if (e.Delta.Y > 0.0)
        {
            if (Scale < 3.0) Scale = Scale + 0.1;
            Button_Zoom(null, null);
            return;
        }

        if (e.Delta.Y < 0.0)
        {
            if (Scale > 0.3) Scale = Scale - 0.1;
            Button_Zoom(null, null);
            return;
        }

        // Reached only when Delta.Y is exactly 0, as with a purely horizontal scroll, which resets
        // the scale to the default 0.8.
        Scale = 0.8;

        Button_Zoom(null, null);
    }

    /// <summary>
    /// Every build of this template creates a new StackPanel.
    /// </summary>
    private static ITemplate<Panel?> StackItemsPanel { get; } = new FuncTemplate<Panel?>(() => new StackPanel());

    /// <summary>
    /// Loads the XAML for this control; the constructor calls it before touching Svg1 and the other
    /// named elements.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
