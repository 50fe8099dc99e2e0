/*
 * Carries a preloaded input stream's current format, its AVB interface index and a set of
 * redundant indexes, with static helpers for equality, hashing, copying, deconstruction, field
 * access and closing its text form. Every helper takes nextState, status and reserved by
 * reference. Helpers that produce a value set status to 0. The comparison helpers instead write a
 * step number into nextState and return false, so a caller chains them by following nextState and
 * takes the final answer from the constant-returning helpers. The redundant index set is compared
 * and hashed by reference, so separate sets with equal contents do not count as equal.
 */
namespace Communication.Dto.Controller;

/// <summary>PreloadInputStreamInfoDto.</summary>
/// <seealso cref="System.IEquatable{Communication.Dto.Controller.PreloadInputStreamInfoDto}" />
public partial record PreloadInputStreamInfoDto
{
	
	/// <summary>
	/// Backing field for CurrentFormat; compared with the default ulong comparer and mixed into the
	/// hash second.
	/// </summary>
	private ulong currentFormatValue;
	
	private uint avbInterfaceIndexValue;
	
	/// <summary>
	/// Compared with the default HashSet&lt;uint&gt; comparer, which uses reference equality
	/// because HashSet does not override Equals; a null set hashes as 0.
	/// </summary>
	private System.Collections.Generic.HashSet<uint> redundantIndexesValue;

	/// <summary>
	/// Init-only, so after construction these values change only through the static Set helpers,
	/// which write the backing fields directly.
	/// </summary>
	public ulong CurrentFormat { get => currentFormatValue; init => currentFormatValue = value; }
	public uint AvbInterfaceIndex { get => avbInterfaceIndexValue; init => avbInterfaceIndexValue = value; }
	public System.Collections.Generic.HashSet<uint> RedundantIndexes { get => redundantIndexesValue; init => redundantIndexesValue = value; }

	private static nint[] stateTable;

	/// <summary>
	/// A non-null left takes branch 0 and gives step 15; a null left takes branch 1 and gives 16.
	/// The returned bool is always the default and carries nothing.
	/// </summary>
	private static bool GetStateForLeftNotNull(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) {
		int branch; if((object)left != null)branch = 0;else{branch = 1;}
		int state = branch*1+15;
		nextState = state;
		bool result = default; return result;
	}

	private static System.Type GetEqualityContractType(ref int nextState, ref int status, ref int reserved) { System.Type type = typeof(PreloadInputStreamInfoDto); status = 0; return type; }
	private static void SetRedundantIndexes(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto, System.Collections.Generic.HashSet<uint> value) { dto.redundantIndexesValue = value; status = 0; }
	/// <summary>
	/// Matching equality contracts give step 23 (0*3+23). Differing ones give 26, the same step the
	/// format, interface index and right-null checks give when they fail.
	/// </summary>
	private static bool GetStateForSameContract(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) {
		int branch; if(left.EqualityContract == right.EqualityContract)branch = 0;else{branch = 1;}
		int state = branch*3+23;
		nextState = state;
		bool result = default; return result;
	}

	private static System.Collections.Generic.HashSet<uint> GetRedundantIndexes(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto) { System.Collections.Generic.HashSet<uint> value = dto.redundantIndexesValue; status = 0; return value; }
	/// <summary>
	/// The same reference gives 1*6+21 = 27 and different references give 21; two nulls count as
	/// the same reference.
	/// </summary>
	private static bool GetStateForReferenceEquals(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) {
		int state = ((object)left == (object)right?1:0)*6+21;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Appends a closing brace and returns the builder's whole content; context and dto are not
	/// read.
	/// </summary>
	private static string AppendClosingBrace(ref int nextState, ref int status, ref int reserved, ref System.Text.StringBuilder builder, ref object context, PreloadInputStreamInfoDto dto) { builder.Append('}'); string text = builder.ToString(); status = 0; return text; }
	/// <summary>
	/// Equal formats lead to step 24, unequal ones to 26.
	/// </summary>
	private static bool GetStateForCurrentFormatEquals(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) {
		int branch; if(System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(left.currentFormatValue, right.currentFormatValue))branch = 0;else{branch = 1;}
		int state = branch*2+24;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// ReturnFalseFirst and ReturnFalseSecond both yield false, and ReturnTrueFirst and
	/// ReturnTrueSecond both yield true; all four set status to 0.
	/// </summary>
	private static bool ReturnFalseFirst(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) { bool result = false; status = 0; return result; }
	private static bool ReturnTrueFirst(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) { bool result = true; status = 0; return result; }
	private static void SetCurrentFormat(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto, ulong value) { dto.currentFormatValue = value; status = 0; }
	/// <summary>
	/// Reads the values through the public properties in the order format, interface index,
	/// redundant indexes; the set is passed out as the same reference the getter returns.
	/// </summary>
	private static void DeconstructValues(ref int nextState, ref int status, ref int reserved, ref ulong currentFormat, PreloadInputStreamInfoDto dto, ref uint avbInterfaceIndex, ref System.Collections.Generic.HashSet<uint> redundantIndexes) { currentFormat = dto.CurrentFormat; avbInterfaceIndex = dto.AvbInterfaceIndex; redundantIndexes = dto.RedundantIndexes; status = 0; }
	/// <summary>
	/// Equal interface indexes lead to step 25, unequal ones to 26.
	/// </summary>
	private static bool GetStateForAvbInterfaceIndexEquals(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) {
		int branch; if(System.Collections.Generic.EqualityComparer<uint>.Default.Equals(left.avbInterfaceIndexValue, right.avbInterfaceIndexValue))branch = 0;else{branch = 1;}
		int state = branch*1+25;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Inverts the equality operator, so its answer always agrees with what == decides.
	/// </summary>
	private static bool AreNotEqual(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) { bool result = !(left == right); status = 0; return result; }
	private static ulong GetCurrentFormat(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto) { ulong value = dto.currentFormatValue; status = 0; return value; }
	/// <summary>
	/// A null object or one of another type becomes null through the as cast before the typed
	/// Equals runs.
	/// </summary>
	private static bool EqualsObject(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto, object other) { bool result = dto.Equals(other as PreloadInputStreamInfoDto); status = 0; return result; }
	/// <summary>
	/// Works like the brace-only variant but adds a space first, so the text ends in " }".
	/// </summary>
	private static string AppendSpaceAndClosingBrace(ref int nextState, ref int status, ref int reserved, ref System.Text.StringBuilder builder, ref object context, PreloadInputStreamInfoDto dto) { builder.Append(' '); builder.Append('}'); string text = builder.ToString(); status = 0; return text; }
	/// <summary>
	/// The same reference gives 17, otherwise 14.
	/// </summary>
	private static bool GetStateForOperatorReferenceEquals(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) {
		int state = ((object)left == (object)right?1:0)*3+14;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Calls Equals on left, so left must not be null.
	/// </summary>
	private static bool AreEqual(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) { bool result = left.Equals(right); status = 0; return result; }
	private static bool ReturnTrueSecond(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) { bool result = true; status = 0; return result; }
	private static PreloadInputStreamInfoDto CreateCopy(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto) { PreloadInputStreamInfoDto copy = new PreloadInputStreamInfoDto(dto); status = 0; return copy; }
	/// <summary>
	/// True only when both fields hold the same set instance or both are null.
	/// </summary>
	private static bool RedundantIndexesEqual(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) { bool result = System.Collections.Generic.EqualityComparer<System.Collections.Generic.HashSet<uint>>.Default.Equals(left.redundantIndexesValue, right.redundantIndexesValue); status = 0; return result; }
	/// <summary>
	/// Starts from the equality contract's hash, then for the format, the interface index and the
	/// set in turn multiplies by m = -1521134295 and adds that field's hash. For example, hashes 1,
	/// 2 and 3 with a null set give ((1*m+2)*m+3)*m+0.
	/// </summary>
	private static int ComputeHashCode(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto) {int hash = (((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(dto.EqualityContract)* -1521134295+System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(dto.currentFormatValue))* -1521134295+System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(dto.avbInterfaceIndexValue))* -1521134295+System.Collections.Generic.EqualityComparer<System.Collections.Generic.HashSet<uint>>.Default.GetHashCode(dto.redundantIndexesValue)); status = 0; return hash; }
	/// <summary>
	/// A non-null right gives 22, a null right gives 26.
	/// </summary>
	private static bool GetStateForRightNotNull(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) {
		int branch; if((object)right != null)branch = 0;else{branch = 1;}
		int state = branch*4+22;
		nextState = state;
		bool result = default; return result;
	}

	private static uint GetAvbInterfaceIndex(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto) { uint value = dto.avbInterfaceIndexValue; status = 0; return value; }
	private static void SetAvbInterfaceIndex(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto dto, uint value) { dto.avbInterfaceIndexValue = value; status = 0; }
	private static bool ReturnFalseSecond(ref int nextState, ref int status, ref int reserved, PreloadInputStreamInfoDto left, PreloadInputStreamInfoDto right) { bool result = false; status = 0; return result; }

}
