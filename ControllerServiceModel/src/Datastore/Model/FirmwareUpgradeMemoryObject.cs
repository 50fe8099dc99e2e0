namespace ControllerServiceModel.Datastore.Model
{
    /// <summary>
    /// The MEMORY_OBJECT descriptor that takes a firmware image, where the image starts and how
    /// long it may be.
    /// </summary>
    public class FirmwareUpgradeMemoryObject
    {
        private readonly ushort _brandingExtensionIdForDataDownLoadedOrRead;
        private readonly ulong _offsetFromOriginalImageFromWhereDataIsDonwloadOrReadFrom;
        private readonly ulong _lengthOfDataWrittenOrRead;

        public FirmwareUpgradeMemoryObject(ushort descriptorIndex, ulong startAddress, ulong length)
        {
            _brandingExtensionIdForDataDownLoadedOrRead = descriptorIndex;
            _offsetFromOriginalImageFromWhereDataIsDonwloadOrReadFrom = startAddress;
            _lengthOfDataWrittenOrRead = length;
        }

        public ushort DescriptorIndex => _brandingExtensionIdForDataDownLoadedOrRead;

        /// <summary>
        /// StartAddress plus Length in ulong can wrap if both are large.
        /// </summary>
        public ulong StartAddress => _offsetFromOriginalImageFromWhereDataIsDonwloadOrReadFrom;

        public ulong Length => _lengthOfDataWrittenOrRead;
    }
}
