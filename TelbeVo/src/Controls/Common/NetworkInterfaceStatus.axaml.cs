using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Collections.Generic;

namespace TelbeVo.Controls.Common
{
    /// <summary>
    /// Shows a network interface status to the user and allows the network interface to be selected.
    /// </summary>
    public partial class NetworkInterfaceStatus : UserControl
    {
        #region Constructors

        public NetworkInterfaceStatus()
        {
            // Must run before the lookups below, since the named buttons exist only after the XAML
            // has loaded.
            InitializeComponent();

            // Connect the controls
            var nameScope = this.FindNameScope();

            // The lookup uses nameof, so renaming these properties also requires renaming the Name
            // attributes in the XAML.
            InterfaceSelectionButton_Primary = nameScope?.Find<NavigliButton>(nameof(InterfaceSelectionButton_Primary));
            InterfaceSelectionButton_Secondary = nameScope?.Find<NavigliButton>(nameof(InterfaceSelectionButton_Secondary));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the available controls.
        /// </summary>
        public IEnumerable<StyledElement> Controls
        {
            // The null-forgiving operator only silences the compiler: either entry is null when
            // its named button was not found in the name scope, so callers should expect null
            // items.
            get => new StyledElement?[]
            {
                InterfaceSelectionButton_Primary,
                InterfaceSelectionButton_Secondary
            }!;
        }

        #endregion
    }
}
