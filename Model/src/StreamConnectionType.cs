namespace Model;
	
/// <summary>
/// All the different stream connection types that we can have in the network
/// These might not be exhaustive
/// </summary>
public enum StreamConnectionType
{
	/// <summary>
	/// An invalid or unknown stream type
	/// </summary>
	Unknown, 
	
	/// <summary>
	/// A connection over CRF (capturing time)
	/// </summary>
	CRF, 
	
	/// <summary>
	/// A connection over Audio (normal audio)
	/// </summary>
	Audio
}
