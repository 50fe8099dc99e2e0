/*
 * Holds the talker entity id and talker stream index of a preload connection, and spells out the
 * record's equality, hashing, copying and text steps as small static helpers. Every helper takes
 * the same three ref ints. Single-step helpers read or write a backing field, compare, hash or
 * build text, and set status to 0. The branch helpers only write a state number into nextState and
 * return default. The equality checks hand over through state numbers: the reference check gives
 * 19 or 24, the right-null check 20 or 23, the contract check 21 or 23, and the entity id check 22
 * or 23, so 23 collects every mismatch.
 */
namespace Communication.Dto.Controller;

/// <summary>PreloadConnectionDto.</summary>
/// <seealso cref="System.IEquatable{Communication.Dto.Controller.PreloadConnectionDto}" />
public partial record PreloadConnectionDto
{
	
	/// <summary>
	/// First field compared after the contract check; its hash is folded in second.
	/// </summary>
	private ulong talkerEntityIdValue;
	
	/// <summary>
	/// Second compared field, read by TalkerStreamIndexEqual and folded in last by ComputeHashCode.
	/// </summary>
	private uint talkerStreamIndexValue;

	/// <summary>
	/// Both properties are init-only, so after construction only the static setters below can
	/// change an instance, because they write the backing fields directly.
	/// </summary>
	public ulong talkerEntityId { get => talkerEntityIdValue; init => talkerEntityIdValue = value; }
	public uint talkerStreamIndex { get => talkerStreamIndexValue; init => talkerStreamIndexValue = value; }

	private static nint[] stateTable;

	/// <summary>
	/// Reads the backing field directly rather than the property, and leaves nextState and reserved
	/// untouched.
	/// </summary>
	private static uint GetTalkerStreamIndex(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto dto) { uint value = dto.talkerStreamIndexValue; status = 0; return value; }
	/// <summary>
	/// Equal talker entity ids give state 22, otherwise 23 (branch*1+22).
	/// </summary>
	private static bool GetStateForTalkerEntityIdEquals(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) {
		// The default ulong comparer is value equality, e.g. ids 5 and 5 give branch 0 and state
		// 22, while 5 and 6 give branch 1 and state 23.
		int branch; if(System.Collections.Generic.EqualityComparer<ulong>.Default.Equals(left.talkerEntityIdValue, right.talkerEntityIdValue))branch = 0;else{branch = 1;}
		int state = branch*1+22;
		nextState = state;
		// The returned bool is always false here; the outcome travels only through nextState.
		bool result = default; return result;
	}

	/// <summary>
	/// Reads talkerEntityId and talkerStreamIndex and not the backing fields; those members are
	/// declared in another part of the class.
	/// </summary>
	private static void DeconstructValues(ref int nextState, ref int status, ref int reserved, ref ulong talkerEntityId, PreloadConnectionDto dto, ref uint talkerStreamIndex) { talkerEntityId = dto.talkerEntityId; talkerStreamIndex = dto.talkerStreamIndex; status = 0; }
	/// <summary>
	/// Calls the typed Equals overload, so the reference, null, contract and field checks all
	/// apply.
	/// </summary>
	private static bool AreEqual(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) { bool result = left.Equals(right); status = 0; return result; }
	/// <summary>
	/// Gives a fixed false with status 0, the same as ReturnFalseSecond.
	/// </summary>
	private static bool ReturnFalseFirst(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) { bool result = false; status = 0; return result; }
	/// <summary>
	/// A non-null left gives 13, a null left gives 14. The state values are offset from the
	/// stream-info records because this record has one field fewer.
	/// </summary>
	private static bool GetStateForLeftNotNull(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) {
		// The cast to object makes this a pure reference null test, so the record's own ==
		// operator is not called from inside the equality steps.
		int branch; if((object)left != null)branch = 0;else{branch = 1;}
		int state = branch*1+13;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Writes the backing field of an existing instance, a change the init-only property cannot
	/// make, and it also changes the result of ComputeHashCode.
	/// </summary>
	private static void SetTalkerStreamIndex(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto dto, uint value) { dto.talkerStreamIndexValue = value; status = 0; }
	/// <summary>
	/// Appends a space and then the closing brace, e.g. text ending in "= 2" becomes "= 2 }"; the
	/// return value is the whole builder text, and context is not read.
	/// </summary>
	private static string AppendSpaceAndClosingBrace(ref int nextState, ref int status, ref int reserved, ref System.Text.StringBuilder builder, ref object context, PreloadConnectionDto dto) { builder.Append(' '); builder.Append('}'); string text = builder.ToString(); status = 0; return text; }
	private static ulong GetTalkerEntityId(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto dto) { ulong value = dto.talkerEntityIdValue; status = 0; return value; }
	/// <summary>
	/// Two-field fold: contract hash times -1521134295 plus entity id hash, then times -1521134295
	/// plus stream index hash, with int overflow wrapping.
	/// </summary>
	private static int ComputeHashCode(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto dto) {int hash = ((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(dto.EqualityContract)* -1521134295+System.Collections.Generic.EqualityComparer<ulong>.Default.GetHashCode(dto.talkerEntityIdValue))* -1521134295+System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(dto.talkerStreamIndexValue)); status = 0; return hash; }
	/// <summary>
	/// Final field test: with entity ids already equal, stream indexes 3 and 3 give true, while 3
	/// and 4 give false.
	/// </summary>
	private static bool TalkerStreamIndexEqual(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) { bool result = System.Collections.Generic.EqualityComparer<uint>.Default.Equals(left.talkerStreamIndexValue, right.talkerStreamIndexValue); status = 0; return result; }
	/// <summary>
	/// Returns this exact type, so a derived record with a different contract compares unequal in
	/// GetStateForSameContract.
	/// </summary>
	private static System.Type GetEqualityContractType(ref int nextState, ref int status, ref int reserved) { System.Type type = typeof(PreloadConnectionDto); status = 0; return type; }
	/// <summary>
	/// The as cast turns null and any other type into null, so the typed Equals decides both cases,
	/// e.g. a boxed ulong gives false.
	/// </summary>
	private static bool EqualsObject(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto dto, object other) { bool result = dto.Equals(other as PreloadConnectionDto); status = 0; return result; }
	/// <summary>
	/// Gives a fixed true with status 0, the same as ReturnTrueSecond.
	/// </summary>
	private static bool ReturnTrueFirst(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) { bool result = true; status = 0; return result; }
	/// <summary>
	/// A non-null right gives state 20, a null right gives 23 (1*3+20), which is shared with the
	/// mismatch exits.
	/// </summary>
	private static bool GetStateForRightNotNull(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) {
		// Cast to object as in GetStateForLeftNotNull, so this stays a reference check.
		int branch; if((object)right != null)branch = 0;else{branch = 1;}
		// The multiplier 3 spans the gap from 20 to 23: branch 0 gives 20 and branch 1 gives 23.
		int state = branch*3+20;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Same direct field write as SetTalkerStreamIndex; the entity id also feeds ComputeHashCode.
	/// </summary>
	private static void SetTalkerEntityId(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto dto, ulong value) { dto.talkerEntityIdValue = value; status = 0; }
	/// <summary>
	/// Defined as the negation of ==, so the two operators always give opposite results.
	/// </summary>
	private static bool AreNotEqual(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) { bool result = !(left == right); status = 0; return result; }
	/// <summary>
	/// The same reference gives state 15 (1*3+12), otherwise 12.
	/// </summary>
	private static bool GetStateForOperatorReferenceEquals(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) {
		// Both operands are cast to object, so two distinct instances with equal fields still give
		// 12 here, not 15.
		int state = ((object)left == (object)right?1:0)*3+12;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Ends the text without the space that AppendSpaceAndClosingBrace adds.
	/// </summary>
	private static string AppendClosingBrace(ref int nextState, ref int status, ref int reserved, ref System.Text.StringBuilder builder, ref object context, PreloadConnectionDto dto) { builder.Append('}'); string text = builder.ToString(); status = 0; return text; }
	/// <summary>
	/// Identical references give 24 (1*5+19), otherwise 19.
	/// </summary>
	private static bool GetStateForReferenceEquals(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) {
		// The multiplier 5 lands the same-reference case on 24; two nulls are the same reference
		// and also give 24.
		int state = ((object)left == (object)right?1:0)*5+19;
		nextState = state;
		bool result = default; return result;
	}

	/// <summary>
	/// Uses the record's copy constructor, so the copy starts with both backing fields of dto.
	/// </summary>
	private static PreloadConnectionDto CreateCopy(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto dto) { PreloadConnectionDto copy = new PreloadConnectionDto(dto); status = 0; return copy; }
	/// <summary>
	/// Same contract gives 21, a different contract gives 23.
	/// </summary>
	private static bool GetStateForSameContract(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) {
		// EqualityContract is read on both sides, so left and right must both be non-null when
		// this runs.
		int branch; if(left.EqualityContract == right.EqualityContract)branch = 0;else{branch = 1;}
		// The multiplier 2 maps branch 0 to 21 and branch 1 to 23.
		int state = branch*2+21;
		nextState = state;
		bool result = default; return result;
	}

	private static bool ReturnFalseSecond(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) { bool result = false; status = 0; return result; }
	private static bool ReturnTrueSecond(ref int nextState, ref int status, ref int reserved, PreloadConnectionDto left, PreloadConnectionDto right) { bool result = true; status = 0; return result; }

}
