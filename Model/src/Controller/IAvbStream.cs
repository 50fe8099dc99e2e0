using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Model.Controller;

/// <summary>
/// Description of an AVB stream descriptor
/// </summary>
public interface IAvbStream
{
	/// <summary>
	/// Triggered when a public writable property is changed
	/// </summary>
	event EventHandler<PropertyChangedEventArgs> PropertyChanged;

	/// <summary>
	/// Triggered when a public writable property is changed without holding a strong reference to the subscriber
	/// </summary>
	event EventHandler<PropertyChangedEventArgs> WeakPropertyChanged;
	
	/// <summary>
	/// Device that owns this stream
	/// </summary>
	IDevice ParentDevice { get; }
	
	/// <summary>
	/// Id of an AVB interface this stream is bound to
	/// </summary>
	uint AvbInterface { get; }
	
	/// <summary>
	/// Index of the stream in the device that owns it
	/// </summary>
	uint Index { get; }
	
	/// <summary>
	/// Collection of all redundant stream ids, including self
	/// </summary>
	ICollection<uint> RedundantStreamIndexes { get; }
	
	/// <summary>
	/// List of all existing streaming formats that this stream is capeable of
	/// </summary>
	ICollection<StreamInfo.StreamingFormat> SupportedFormats { get; }
	
	/// <summary>
	/// User defined name
	/// </summary>
	string Name { get; }
	
	/// <summary>
	/// Default name
	/// </summary>
	string DefaultName { get; }
    
	/// <summary>
	/// Active streaming format
	/// </summary>
	StreamInfo.StreamingFormat CurrentFormat { get; }
	
	/// <summary>
	/// Requests an async name update
	/// </summary>
	/// <param name="name">The new name to give to the stream</param>
	/// <returns>A task awaiting the operation completion</returns>
	Task ChangeName(string name);
	
	/// <summary>
	/// Gets the redundant stream of the stream if any
	/// </summary>
	/// <returns>The redundant stream of the stream or null</returns>
	IAvbStream GetRedundantStream();
}
