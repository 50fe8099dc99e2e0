/*
 * Holds a stream's current format, an interface index and a set of redundant indexes in an
 * init-only record. It adds static helpers that all take nextState, status and reserved by
 * reference. The GetStateFor helpers test one condition and only write nextState as a branch of 0
 * or 1 times a step plus a base. The equality chain runs 21 or 27, then 22, 23, 24 and 25, and any
 * failed check jumps to 26. The other helpers read, write, copy, deconstruct, hash or finish text,
 * and each sets status to 0.
 */
namespace Communication.Dto.Controller;

/// <summary>PreloadOutputStreamInfoDto.</summary>
/// <seealso cref="System.IEquatable{Communication.Dto.Controller.PreloadOutputStreamInfoDto}" />
public partial record PreloadOutputStreamInfoDto
{
	
	/// <summary>
	/// Compared and hashed in the same order as in the input record: contract, currentFormatValue,
	/// avbInterfaceIndexValue, redundantIndexesValue.
	/// </summary>
	private ulong currentFormatValue;
	
	/// <summary>
	/// Second field in the equality and hash order, between currentFormatValue and
	/// redundantIndexesValue.
	/// </summary>
	private uint avbInterfaceIndexValue;
	
	/// <summary>
	/// The default comparer checks the set by reference, not by content, both in
	/// RedundantIndexesEqual and in ComputeHashCode.
	/// </summary>
	private System.Collections.Generic.HashSet<uint> redundantIndexesValue;

	/// <summary>
	/// Init-only, so outside code can set it only while the object is being built; SetCurrentFormat
	/// writes the backing field directly and so can change an existing instance.
	/// </summary>
	public ulong CurrentFormat { get => currentFormatValue; init => currentFormatValue = value; }
	public uint AvbInterfaceIndex { get => avbInterfaceIndexValue; init => avbInterfaceIndexValue = value; }
	/// <summary>
	/// The getter hands out the stored set itself, so adding to it changes what this record holds.
	/// </summary>
	public System.Collections.Generic.HashSet<uint> RedundantIndexes { get => redundantIndexesValue; init => redundantIndexesValue = value; }

	private static nint[] stateTable;

	/// <summary>
	/// Passes an existing instance to the record's copy constructor, the same path a
	/// with-expression takes.
	/// </summary>
	private static PreloadOutputStreamInfoDto CreateCopy(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto) { PreloadOutputStreamInfoDto copy = new PreloadOutputStreamInfoDto(dto); status = 0; return copy; }
	/// <summary>
	/// Negates the == operator, so null operands follow the operator's own reference and null
	/// checks.
	/// </summary>
	private static bool AreNotEqual(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) { bool result = !(left == right); status = 0; return result; }
	private static bool ReturnTrueFirst(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) { bool result = true; status = 0; return result; }
	/// <summary>
	/// Writes the backing field directly, bypassing the init-only accessor, and changes the
	/// instance in place.
	/// </summary>
	private static void SetAvbInterfaceIndex(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto, uint value) { dto.avbInterfaceIndexValue = value; status = 0; }
	/// <summary>
	/// A null right goes to state 26 (1*4+22), which is shared with the failed field checks; a
	/// non-null right goes to 22.
	/// </summary>
	private static bool GetStateForRightNotNull(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) {
		// Casting to object keeps the test a plain reference check, with no user-defined ==
		// operator involved.
		int branch; if((object)right != null)branch = 0;else{branch = 1;}
		// Step 4 lets a null right skip over 23 to 25, which the contract, format and index checks
		// use, and land on 26. A null right gives 1*4+22 = 26.
		int state = branch*4+22;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Calls the instance Equals on left, so left must not be null here, or the call throws
	/// NullReferenceException.
	/// </summary>
	private static bool AreEqual(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) { bool result = left.Equals(right); status = 0; return result; }
	/// <summary>
	/// The last field check; unlike the state helpers, it returns its answer directly as the
	/// result.
	/// </summary>
	private static bool RedundantIndexesEqual(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) { bool result = System.Collections.Generic.EqualityComparer<System.Collections.Generic.HashSet<uint>>.Default.Equals(left.redundantIndexesValue, right.redundantIndexesValue); status = 0; return result; }
	/// <summary>
	/// Equal formats give state 24, otherwise 26.
	/// </summary>
	private static bool GetStateForCurrentFormatEquals(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) {
		// Uses EqualityComparer<ulong>.Default, which for ulong amounts to plain value equality.
		int branch; if(System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(left.currentFormatValue, right.currentFormatValue))branch = 0;else{branch = 1;}
		// Trace: formats 5 and 6 differ, so branch is 1 and the state is 1*2+24 = 26.
		int state = branch*2+24;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// A constant result, with status set to 0 like the other value helpers.
	/// </summary>
	private static bool ReturnFalseFirst(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) { bool result = false; status = 0; return result; }
	/// <summary>
	/// A non-null left gives state 15, a null left gives 16. The returned bool is always default;
	/// only nextState matters.
	/// </summary>
	private static bool GetStateForLeftNotNull(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) {
		int branch; if((object)left != null)branch = 0;else{branch = 1;}
		// With step 1, a null left goes to the next state up, 16, instead of 15.
		int state = branch*1+15;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Equal interface indexes give 25, otherwise 26.
	/// </summary>
	private static bool GetStateForAvbInterfaceIndexEquals(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) {
		int branch; if(System.Collections.Generic.EqualityComparer<uint>.Default.Equals(left.avbInterfaceIndexValue, right.avbInterfaceIndexValue))branch = 0;else{branch = 1;}
		// Trace: indexes 3 and 4 differ, so branch is 1 and the state is 1*1+25 = 26; equal
		// indexes give 25.
		int state = branch*1+25;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Identical references give state 27, otherwise 21.
	/// </summary>
	private static bool GetStateForReferenceEquals(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) {
		// The step of 6 jumps from 21 straight to 27, past every null, contract and field check.
		int state = ((object)left == (object)right?1:0)*6+21;
		nextState = state;
		bool result = default; return result;
	}

	private static bool ReturnTrueSecond(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) { bool result = true; status = 0; return result; }
	private static void SetCurrentFormat(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto, ulong value) { dto.currentFormatValue = value; status = 0; }
	/// <summary>
	/// Reads the values through the public getters in declaration order: format, interface index,
	/// then the set.
	/// </summary>
	private static void DeconstructValues(ref int nextState, ref int status, ref int reserved, ref ulong currentFormat, PreloadOutputStreamInfoDto dto, ref uint avbInterfaceIndex, ref System.Collections.Generic.HashSet<uint> redundantIndexes) { currentFormat = dto.CurrentFormat; avbInterfaceIndex = dto.AvbInterfaceIndex; redundantIndexes = dto.RedundantIndexes; status = 0; }
	/// <summary>
	/// The as-cast gives null for an object of any other type, so that case reaches the typed
	/// Equals as a null argument.
	/// </summary>
	private static bool EqualsObject(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto, object other) { bool result = dto.Equals(other as PreloadOutputStreamInfoDto); status = 0; return result; }
	private static ulong GetCurrentFormat(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto) { ulong value = dto.currentFormatValue; status = 0; return value; }
	private static void SetRedundantIndexes(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto, System.Collections.Generic.HashSet<uint> value) { dto.redundantIndexesValue = value; status = 0; }
	private static System.Collections.Generic.HashSet<uint> GetRedundantIndexes(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto) { System.Collections.Generic.HashSet<uint> value = dto.redundantIndexesValue; status = 0; return value; }
	/// <summary>
	/// Hash fold with multiplier -1521134295 and unchecked wrap. A field added to equality must
	/// also be added here, or equal values could hash differently.
	/// </summary>
	private static int ComputeHashCode(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto) {int hash = (((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(dto.EqualityContract)* -1521134295+System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(dto.currentFormatValue))* -1521134295+System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(dto.avbInterfaceIndexValue))* -1521134295+System.Collections.Generic.EqualityComparer<System.Collections.Generic.HashSet<uint>>.Default.GetHashCode(dto.redundantIndexesValue)); status = 0; return hash; }
	private static bool ReturnFalseSecond(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) { bool result = false; status = 0; return result; }
	/// <summary>
	/// The same reference gives state 17, otherwise 14.
	/// </summary>
	private static bool GetStateForOperatorReferenceEquals(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) {
		// Because both are cast to object, two null operands count as the same reference and give
		// 17.
		int state = ((object)left == (object)right?1:0)*3+14;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Adds a space before the brace so the text ends in " }"; AppendClosingBrace adds a bare "}"
	/// with no space.
	/// </summary>
	private static string AppendSpaceAndClosingBrace(ref int nextState, ref int status, ref int reserved, ref System.Text.StringBuilder builder, ref object context, PreloadOutputStreamInfoDto dto) { builder.Append(' '); builder.Append('}'); string text = builder.ToString(); status = 0; return text; }
	/// <summary>
	/// Returns typeof this record itself; GetStateForSameContract compares EqualityContract values,
	/// so an instance of a derived type fails that check.
	/// </summary>
	private static System.Type GetEqualityContractType(ref int nextState, ref int status, ref int reserved) { System.Type type = typeof(PreloadOutputStreamInfoDto); status = 0; return type; }
	/// <summary>
	/// Same contract gives state 23, a different contract gives 26.
	/// </summary>
	private static bool GetStateForSameContract(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto left, PreloadOutputStreamInfoDto right) {
		int branch; if(left.EqualityContract == right.EqualityContract)branch = 0;else{branch = 1;}
		// Step 3 sends a mismatch from 23 to 26, the same failure state that the field checks use.
		int state = branch*3+23;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Returns the whole builder text after appending, not just the brace.
	/// </summary>
	private static string AppendClosingBrace(ref int nextState, ref int status, ref int reserved, ref System.Text.StringBuilder builder, ref object context, PreloadOutputStreamInfoDto dto) { builder.Append('}'); string text = builder.ToString(); status = 0; return text; }
	/// <summary>
	/// A plain read of the backing field that needs no state branch; it only sets status to 0.
	/// </summary>
	private static uint GetAvbInterfaceIndex(ref int nextState, ref int status, ref int reserved, PreloadOutputStreamInfoDto dto) { uint value = dto.avbInterfaceIndexValue; status = 0; return value; }

}
