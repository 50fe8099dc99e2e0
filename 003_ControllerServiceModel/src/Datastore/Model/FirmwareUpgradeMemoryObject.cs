namespace ControllerServiceModel.Datastore.Model
{
    /// <summary>
    /// All fields are readonly and never set here, so every value reads zero.
    /// </summary>
    public class FirmwareUpgradeMemoryObject
    {
        private readonly ushort _brandingExtensionIdForDataDownLoadedOrRead;
        private readonly ulong _offsetFromOriginalImageFromWhereDataIsDonwloadOrReadFrom;
        private readonly ulong _lengthOfDataWrittenOrRead;

        public ushort BrandingExtensionId => _brandingExtensionIdForDataDownLoadedOrRead;

        /// <summary>
        /// Offset plus Length in ulong can wrap if both are large.
        /// </summary>
        public ulong Offset => _offsetFromOriginalImageFromWhereDataIsDonwloadOrReadFrom;

        public ulong Length => _lengthOfDataWrittenOrRead;
    }
}
