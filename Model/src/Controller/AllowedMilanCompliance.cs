/*
 * Flag set of acceptable compliance levels, where combined members are bitwise unions: Milan = 2|4
 * = 6, ExceptCertified = 1|2 = 3, Any = 7.
 */
using System;

namespace Model.Controller;

[Flags]
public enum AllowedMilanCompliance
{
	NonMilan = 1,
	NotCertified = 2,
	Certified = 4,
	Milan = NotCertified | Certified,
	ExceptCertified = NonMilan | NotCertified,
	Any = NonMilan | NotCertified | Certified
}
