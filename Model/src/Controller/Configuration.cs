namespace Model.Controller;

/// <inheritdoc />
public class Configuration(string name, bool isSelected, uint dspPriority) : IConfiguration
{
    private string _name = name;

    /// <inheritdoc />
    public event IConfiguration.NameChangedEventHandler? NameChanged;

    /// <inheritdoc />
    public string Name
    {
        get => _name;
        set
        {
            // This compares references, not contents, so assigning an equal but distinct string
            // still replaces the field and raises NameChanged. Only assigning the same instance is
            // skipped.
            if (ReferenceEquals(_name, value))
                return;
            _name = value;
            // The field is updated before listeners run, so handlers reading Name see the new
            // value.
            NameChanged?.Invoke();
        }
    }

    /// <inheritdoc cref="Communication.Dto.Controller.ConfigurationDto.isSelected" />
    public bool IsSelected { get; private set; } = isSelected;

    /// <inheritdoc />
    public uint Index { get; } = dspPriority;

    /// <inheritdoc cref="Communication.Dto.Controller.ConfigurationDto.dspPriority" />
    public uint DSPPriority { get; } = dspPriority;

    /// <summary>
    ///   Maps a <see cref="Communication.Dto.Controller.ConfigurationDto" /> to an instance of the
    ///   <see cref="Configuration" /> class.
    /// </summary>
    /// <param name="dto">
    ///   The DTO to map.
    /// </param>
    /// <param name="dspPriority">
    ///   The priority of the DSP EQ.
    /// </param>
    /// <returns>
    ///   The mapped DTO instance.
    /// </returns>
    public static Configuration FromDto(Communication.Dto.Controller.ConfigurationDto dto, uint dspPriority)
    {
        // Priority comes from the caller rather than from the DTO, so the caller decides which DSP
        // priority the configuration carries.
        return new Configuration(dto.name, dto.isSelected, dspPriority);
    }

    /// <summary>
    ///   Takes the name and the selection state reported for this configuration.
    /// </summary>
    /// <returns>
    ///   <see langword="true" /> when either of them changed.
    /// </returns>
    public bool UpdateFromDto(Communication.Dto.Controller.ConfigurationDto dto)
    {
        var changed = Name != dto.name || IsSelected != dto.isSelected;
        if (Name != dto.name)
            Name = dto.name;
        IsSelected = dto.isSelected;
        return changed;
    }
}
