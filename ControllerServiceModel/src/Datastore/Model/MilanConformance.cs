/*
 * Flag set, so a value of 3 means Supported and Certified together.
 */
using System;

namespace ControllerServiceModel.Datastore.Model;

[Flags]
public enum MilanConformance
{
	NotSupported = 0,
	Supported = 1,
	Certified = 1 << 1
}
