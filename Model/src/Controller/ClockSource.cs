namespace Model.Controller;

/// <summary>
///   Represents a BASS clock source plugin.
/// </summary>
/// <param name="Index">
///   The index of the clock source plugin.
/// </param>
/// <param name="Name">
///   The name of the clock source plugin.
/// </param>
/// <param name="Type">
///   The type of the clock source plugin.
/// </param>
/// <param name="StreamIndex">
///   The stream index associated with the clock source plugin.
/// </param>
/// <param name="IsSelected">
///   Whether the clock source plugin is selected.
/// </param>
public record ClockSource(ushort Index, string Name, ClockSourceType Type, uint StreamIndex, bool IsSelected)
{
    /// <summary>
    ///   Maps a <see cref="Communication.Dto.Controller.ClockSourceDto" /> to an instance of the
    ///   <see cref="ClockSource" /> record.
    /// </summary>
    /// <param name="dto">
    ///   The DTO to map.
    /// </param>
    /// <param name="isSelected">
    ///   Whether the clock source plugin is selected.
    /// </param>
    /// <returns>
    ///   The mapped instance.
    /// </returns>
    public static ClockSource BuildFromDto(Communication.Dto.Controller.ClockSourceDto dto, bool isSelected)
    {
        // Every field comes from the DTO except selection, which the caller supplies, so the same
        // DTO can yield a selected or unselected record. The DTO's origin signal index feeds
        // StreamIndex.
        return new ClockSource(dto.Index, dto.Name, MapClockSourceType(dto.Type), dto.OriginSignalIndex, isSelected);
    }

    /// <summary>
    ///   Maps a <see cref="Communication.Dto.Controller.ClockSourceTypeDto" /> to the corresponding
    ///   <see cref="ClockSourceType" />.
    /// </summary>
    /// <param name="dto">
    ///   The DTO to map.
    /// </param>
    /// <returns>
    ///   The corresponding <see cref="ClockSourceType" />.
    /// </returns>
    private static ClockSourceType MapClockSourceType(Communication.Dto.Controller.ClockSourceTypeDto dto)
    {
        // The switch has no default arm, so a DTO value outside these four cases throws
        // SwitchExpressionException at runtime. Adding a member to ClockSourceTypeDto needs a
        // matching arm here, or messages carrying it will fail to map.
        return dto switch
        {
            Communication.Dto.Controller.ClockSourceTypeDto.ClockInputStream       => ClockSourceType.ClockInputStream,
            Communication.Dto.Controller.ClockSourceTypeDto.AudioInputStream       => ClockSourceType.AudioInputStream,
            Communication.Dto.Controller.ClockSourceTypeDto.Internal               => ClockSourceType.Internal,
            Communication.Dto.Controller.ClockSourceTypeDto.External               => ClockSourceType.External
        };
    }
}
