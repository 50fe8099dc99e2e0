using System;
using System.Collections.Generic;

namespace ViewModels.Network.Diagram
{
    public static class DiagramDimensions
    {
        /// <summary>
        /// Maps each concrete item type to its size; GetDimension looks items up by exact runtime
        /// type.
        /// </summary>
        private static readonly Dictionary<Type, ItemDimension> _dimensionsDictionary;

        public static ItemDimension TalkersListeners { get; } = new ItemDimension(154, 33);
        public static ItemDimension Listeners { get; } = new ItemDimension(154, 33);
        public static ItemDimension Talkers { get; } = new ItemDimension(154, 33);
        public static ItemDimension Switches { get; } = new ItemDimension(178, 45);
        public static ItemDimension CableLengthsBoxes { get; } = new ItemDimension(80, 16);
        public static ItemDimension BandwidthBoxes { get; } = new ItemDimension(148, 20);

        static DiagramDimensions()
        {
            _dimensionsDictionary = new Dictionary<Type, ItemDimension>
            {
                { typeof(DiagramCableBox), CableLengthsBoxes },
                { typeof(DiagramBandwidthBox), BandwidthBoxes },
                { typeof(DiagramTalker), Talkers },
                { typeof(DiagramListener), Listeners },
                { typeof(DiagramTalkerListener), TalkersListeners },
                { typeof(DiagramSwitch), Switches }
            };
        }

        public static double LineThickness => 2;

        public static double BorderThickness => 2;

        public static double ItemMargin => 12;

        public static double HorizontalSpacing => 24;

        public static double VerticalSpacing => 24;

        /// <summary>
        /// Spacing of the layered layout's nodes and of units that are not connected.
        /// </summary>
        public static double NodeSeparation => HorizontalSpacing;

        /// <summary>
        /// Padding around the items for the routed edges.
        /// </summary>
        public static double EdgeMargin => ItemMargin;

        /// <summary>
        /// Gap between a switch and its bandwidth box.
        /// </summary>
        public static double BandwidthBoxOffset => ItemMargin;

        /// <summary>
        /// Indent and vertical gap of a switch's child devices under it.
        /// </summary>
        public static double ChildrenHorizontalOffset => HorizontalSpacing;

        public static double ChildrenVerticalOffset => VerticalSpacing / 2;

        /// <summary>
        /// Indent step and vertical gap of each further device of a daisy chain.
        /// </summary>
        public static double DaisyChainHorizontalOffset => HorizontalSpacing;

        public static double DaisyChainVerticalOffset => VerticalSpacing / 2;

        /// <summary>
        /// Half the switch height plus one, so with a height of 45 the connector sits at 23.5.
        /// </summary>
        public static double SwitchConnectorOffset =>
            Switches.Height / 2 + 1;

        /// <summary>
        /// Half the cable box height plus one; with a height of 16 this gives 9.
        /// </summary>
        public static double CableBoxOffset =>
            CableLengthsBoxes.Height / 2 + 1;

        /// <summary>
        /// Switch width, cable box width and cable box offset together: 178 + 80 + 9 = 267.
        /// </summary>
        public static double CableBoxWidth =>
            Switches.Width + CableLengthsBoxes.Width + CableBoxOffset;

        /// <summary>
        /// Throws KeyNotFoundException for any item type not registered in the dictionary,
        /// including subclasses of registered types.
        /// </summary>
        public static ItemDimension GetDimension(DiagramItem item)
        {
            return _dimensionsDictionary[item.GetType()];
        }
    }
}
