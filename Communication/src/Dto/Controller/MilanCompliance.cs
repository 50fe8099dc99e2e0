namespace Communication.Dto.Controller;

/// <summary>MilanCompliance.</summary>
public enum MilanCompliance
{
	/// <summary>Not compliant to MILAN specification.</summary>
	NonMilan = 0,
	
	/// <summary>Not certified to MILAN specification.</summary>
	NotCertified = 1,
	
	/// <summary>Certified to MILAN specification.</summary>
	Certified = 2,
}
