/*
 * Defines two protocol buffer messages, PetEnhance and playerSacred, that convert between
 * in-memory values and the protobuf binary wire format through Google.Protobuf. playerSacred holds
 * a list of PetEnhance messages and reads and writes them through PetEnhance.Parser, WriteTo and
 * CalculateSize. Each class parses by looping over tags in MergeFrom(CodedInputStream), serializes
 * with WriteTo, and sizes itself with CalculateSize, which must count exactly the bytes WriteTo
 * emits. Scalars equal to zero are skipped on the wire, so zero and unset read back the same.
 * Unrecognized tags are kept in an unknown field set and written back out after the known fields.
 */
using pb = global::Google.Protobuf;
using System;
using System.Diagnostics;
using System.Linq;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
/// <summary>
/// Message with an integer Id, a packed list of integers, and two more integers, using field
/// numbers 1 to 4.
/// </summary>
public sealed class PetEnhance : pb::IMessage<PetEnhance>
    {
  /// <summary>
  /// Shared parser whose factory creates an empty instance that MergeFrom then fills; playerSacred
  /// also uses it to read nested entries.
  /// </summary>
  private static readonly pb::MessageParser<PetEnhance> _parser = new pb::MessageParser<PetEnhance>(() => new PetEnhance());
  /// <summary>
  /// Holds fields with unrecognized tags; it stays null until one is read or merged, which is why
  /// every use below checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<PetEnhance> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 13 in the reflection descriptor's message list; it must stay in step with the
    // declaration order there, or reflection and JSON formatting will describe the wrong type.
    get { return global::MessagesReflection.Descriptor.MessageTypes[13]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }
  /// <summary>
  /// Tag 18 is field 2 with wire type 2 (2 &lt;&lt; 3 | 2), so the values are written packed into
  /// one length-delimited block.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_values_codec
      = pb::FieldCodec.ForInt32(18);
  private readonly pbc::RepeatedField<int> values_ = new pbc::RepeatedField<int>();
  public const int IdFieldNumber = 1;
  private int id_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PetEnhance() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PetEnhance(PetEnhance other) : this() {
    id_ = other.id_;
    // The list is cloned so the copy and the source do not share one mutable list; the int fields
    // are plain value copies.
    values_ = other.values_.Clone();
    allValue_ = other.allValue_;
    count_ = other.count_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public PetEnhance Clone() {
    return new PetEnhance(this);
  }
    /// <summary>Field number for the "values" field.</summary>
    public const int ValuesFieldNumber = 2;
    public const int AllValueFieldNumber = 3;
    private int allValue_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as PetEnhance);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(PetEnhance other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares every field, list contents element by element in order, and any unknown fields, so
    // two messages parsed from the same bytes compare equal.
    if (Id != other.Id) return false;
    if(!values_.Equals(other.values_)) return false;
    if (AllValue != other.AllValue) return false;
    if (Count != other.Count) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Zero scalars are skipped here just as they are skipped on the wire; the list is always mixed
    // in, even when empty.
    if (Id != 0) hash ^= Id.GetHashCode();
    hash ^= values_.GetHashCode();
    if (AllValue != 0) hash ^= AllValue.GetHashCode();
    if (Count != 0) hash ^= Count.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }
    /// <summary>Field number for the "count" field.</summary>
    public const int CountFieldNumber = 4;
    private int count_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Tag 8 is field 1 with the varint wire type (1 << 3 | 0); nothing is written when Id is zero.
    if (Id != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(Id);
    }
    // Writes nothing for an empty list; otherwise one tag, a byte length, then each value as a
    // varint.
    values_.WriteTo(output, _repeated_values_codec);
    if (AllValue != 0) {
      // Tag 24 is field 3 << 3 and tag 32 below is field 4 << 3, both varints.
      output.WriteRawTag(24);
      output.WriteInt32(AllValue);
    }
    if (Count != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(Count);
    }
    // Unknown fields go last, after the known ones, so a parse-then-write round trip keeps fields
    // this class does not recognize.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (Id != 0) {
      // One tag byte plus the varint length: Id = 300 takes 2 varint bytes, giving 3 in total; a
      // negative Id takes 10 varint bytes because int32 is sign-extended to 64 bits.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Id);
    }
    // Each term here pairs with one write in WriteTo; any mismatch between the two methods
    // corrupts length prefixes that rely on this size.
    size += values_.CalculateSize(_repeated_values_codec);
    if (AllValue != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(AllValue);
    }
    if (Count != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Count);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(PetEnhance other) {
    // A null source is ignored rather than throwing.
    if (other == null) {
      return;
    }
    // Scalars are copied only when non-zero, so a source holding zero never clears a value already
    // set here.
    if (other.Id != 0) {
      Id = other.Id;
    }
    // The list is appended, not replaced: merging [1, 2] into [3] gives [3, 1, 2].
    values_.Add(other.values_);
    if (other.AllValue != 0) {
      AllValue = other.AllValue;
    }
    if (other.Count != 0) {
      Count = other.Count;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop; a scalar tag seen more than once
    // keeps its last value.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Any tag not listed below, including a known field number with an unexpected wire type,
          // is stored as an unknown field instead of failing.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          Id = input.ReadInt32();
          break;
        }
        // Both 18 (packed block) and 16 (a single unpacked varint) are accepted for field 2, so
        // either encoding parses into the same list.
        case 18:
        case 16: {
          values_.AddEntriesFrom(input, _repeated_values_codec);
          break;
        }
        case 24: {
          AllValue = input.ReadInt32();
          break;
        }
        case 32: {
          Count = input.ReadInt32();
          break;
        }
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Id {
    get { return id_; }
    set {
      id_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> Values {
    // Get-only property returning the live list; callers add or clear entries directly but cannot
    // replace the list itself.
    get { return values_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int AllValue {
    get { return allValue_; }
    set {
      allValue_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Count {
    get { return count_; }
    set {
      count_ = value;
    }
  }

}
/// <summary>
/// Message with 15 fields: six int scalars, three maps, four repeated int lists, one repeated bool
/// list, and a repeated PetEnhance list in field 15.
/// </summary>
public sealed class playerSacred : pb::IMessage<playerSacred>
    {
  private static readonly pb::MessageParser<playerSacred> _parser = new pb::MessageParser<playerSacred>(() => new playerSacred());
  private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "sacred_count" field.</summary>
    public const int SacredCountFieldNumber = 1;
    private int sacredCount_;
    /// <summary>Field number for the "equiped_per_sacred" field.</summary>
    public const int EquipedPerSacredFieldNumber = 4;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<playerSacred> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 14, directly after PetEnhance's 13; it must match the position in the reflection
    // descriptor's message list.
    get { return global::MessagesReflection.Descriptor.MessageTypes[14]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }
  /// <summary>
  /// Each map entry is written as a nested record under tag 18, with the key under tag 8 and the
  /// value under tag 16 inside it; key 5 mapped to true becomes the bytes 18, 4, 8, 5, 16, 1.
  /// </summary>
  private static readonly pbc::MapField<int, bool>.Codec _map_sacredMap_codec
      = new pbc::MapField<int, bool>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForBool(16), 18);
  private static readonly pb::FieldCodec<int> _repeated_equipedSacred_codec
      = pb::FieldCodec.ForInt32(26);
  /// <summary>
  /// Tags 50 and 58 are fields 6 and 7, length-delimited; both maps reuse key tag 8 and value tag
  /// 16 because those tags are local to each entry.
  /// </summary>
  private static readonly pbc::MapField<int, int>.Codec _map_petLevel_codec
      = new pbc::MapField<int, int>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForInt32(16), 50);
  private static readonly pbc::MapField<int, int>.Codec _map_petExp_codec
      = new pbc::MapField<int, int>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForInt32(16), 58);
  /// <summary>
  /// Tag 66 is field 8 written packed; each bool takes one byte inside the packed block.
  /// </summary>
  private static readonly pb::FieldCodec<bool> _repeated_funcUnlock_codec
      = pb::FieldCodec.ForBool(66);
  private static readonly pb::FieldCodec<int> _repeated_immuneBuff_codec
      = pb::FieldCodec.ForInt32(82);
  private static readonly pb::FieldCodec<int> _repeated_sacredWeapon_codec
      = pb::FieldCodec.ForInt32(90);
  private static readonly pb::FieldCodec<int> _repeated_listDestoryBuilding_codec
      = pb::FieldCodec.ForInt32(98);
  /// <summary>
  /// Tag 122 is field 15, length-delimited; each PetEnhance is written as its own length-prefixed
  /// record and read back through PetEnhance.Parser.
  /// </summary>
  private static readonly pb::FieldCodec<global::PetEnhance> _repeated_petEnhanceValues_codec
      = pb::FieldCodec.ForMessage(122, global::PetEnhance.Parser);
  /// <summary>
  /// The collections are created once per instance and are reassigned only by the copy constructor,
  /// which is allowed for readonly fields.
  /// </summary>
  private readonly pbc::MapField<int, bool> sacredMap_ = new pbc::MapField<int, bool>();
  private readonly pbc::RepeatedField<int> equipedSacred_ = new pbc::RepeatedField<int>();
  private readonly pbc::MapField<int, int> petLevel_ = new pbc::MapField<int, int>();
  private readonly pbc::MapField<int, int> petExp_ = new pbc::MapField<int, int>();
  private readonly pbc::RepeatedField<bool> funcUnlock_ = new pbc::RepeatedField<bool>();
  private readonly pbc::RepeatedField<int> immuneBuff_ = new pbc::RepeatedField<int>();
  private readonly pbc::RepeatedField<int> sacredWeapon_ = new pbc::RepeatedField<int>();
  private readonly pbc::RepeatedField<int> listDestoryBuilding_ = new pbc::RepeatedField<int>();
  private readonly pbc::RepeatedField<PetEnhance> petEnhanceValues_ = new pbc::RepeatedField<PetEnhance>();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerSacred() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerSacred(playerSacred other) : this() {
    sacredCount_ = other.sacredCount_;
    // Maps and lists are cloned so edits to the copy never show in the source; int fields are
    // value copies.
    sacredMap_ = other.sacredMap_.Clone();
    equipedSacred_ = other.equipedSacred_.Clone();
    equipedPerSacred_ = other.equipedPerSacred_;
    petCount_ = other.petCount_;
    petLevel_ = other.petLevel_.Clone();
    petExp_ = other.petExp_.Clone();
    funcUnlock_ = other.funcUnlock_.Clone();
    immuneBuffCount_ = other.immuneBuffCount_;
    immuneBuff_ = other.immuneBuff_.Clone();
    sacredWeapon_ = other.sacredWeapon_.Clone();
    listDestoryBuilding_ = other.listDestoryBuilding_.Clone();
    equipedPetSacred2_ = other.equipedPetSacred2_;
    equipedPetSacred3_ = other.equipedPetSacred3_;
    // Cloning this list also clones each PetEnhance in it, since protobuf messages are
    // deep-cloneable, so the nested entries are not shared either.
    petEnhanceValues_ = other.petEnhanceValues_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerSacred Clone() {
    return new playerSacred(this);
  }
    /// <summary>Field number for the "sacred_map" field.</summary>
    public const int SacredMapFieldNumber = 2;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as playerSacred);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(playerSacred other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (SacredCount != other.SacredCount) return false;
    // Maps compare by key and value regardless of insertion order, while lists compare element by
    // element in order.
    if (!SacredMap.Equals(other.SacredMap)) return false;
    if(!equipedSacred_.Equals(other.equipedSacred_)) return false;
    if (EquipedPerSacred != other.EquipedPerSacred) return false;
    if (PetCount != other.PetCount) return false;
    if (!PetLevel.Equals(other.PetLevel)) return false;
    if (!PetExp.Equals(other.PetExp)) return false;
    if(!funcUnlock_.Equals(other.funcUnlock_)) return false;
    if (ImmuneBuffCount != other.ImmuneBuffCount) return false;
    if(!immuneBuff_.Equals(other.immuneBuff_)) return false;
    if(!sacredWeapon_.Equals(other.sacredWeapon_)) return false;
    if(!listDestoryBuilding_.Equals(other.listDestoryBuilding_)) return false;
    if (EquipedPetSacred2 != other.EquipedPetSacred2) return false;
    if (EquipedPetSacred3 != other.EquipedPetSacred3) return false;
    if(!petEnhanceValues_.Equals(other.petEnhanceValues_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (SacredCount != 0) hash ^= SacredCount.GetHashCode();
    // Maps and lists are always mixed into the hash, whereas scalars are mixed in only when
    // non-zero.
    hash ^= SacredMap.GetHashCode();
    hash ^= equipedSacred_.GetHashCode();
    if (EquipedPerSacred != 0) hash ^= EquipedPerSacred.GetHashCode();
    if (PetCount != 0) hash ^= PetCount.GetHashCode();
    hash ^= PetLevel.GetHashCode();
    hash ^= PetExp.GetHashCode();
    hash ^= funcUnlock_.GetHashCode();
    if (ImmuneBuffCount != 0) hash ^= ImmuneBuffCount.GetHashCode();
    hash ^= immuneBuff_.GetHashCode();
    hash ^= sacredWeapon_.GetHashCode();
    hash ^= listDestoryBuilding_.GetHashCode();
    if (EquipedPetSacred2 != 0) hash ^= EquipedPetSacred2.GetHashCode();
    if (EquipedPetSacred3 != 0) hash ^= EquipedPetSacred3.GetHashCode();
    hash ^= petEnhanceValues_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }
    /// <summary>Field number for the "pet_count" field.</summary>
    public const int PetCountFieldNumber = 5;
    private int petCount_;
    public const int EquipedPetSacred2FieldNumber = 13;
    public const int EquipedPetSacred3FieldNumber = 14;
    public const int PetEnhanceValuesFieldNumber = 15;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (SacredCount != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(SacredCount);
    }
    // Each map entry becomes one tag-18 record, so an empty map writes nothing.
    sacredMap_.WriteTo(output, _map_sacredMap_codec);
    equipedSacred_.WriteTo(output, _repeated_equipedSacred_codec);
    if (EquipedPerSacred != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(EquipedPerSacred);
    }
    if (PetCount != 0) {
      // Tag 40 is field 5 << 3; the later scalar tags 72, 104 and 112 are fields 9, 13 and 14
      // built the same way.
      output.WriteRawTag(40);
      output.WriteInt32(PetCount);
    }
    petLevel_.WriteTo(output, _map_petLevel_codec);
    petExp_.WriteTo(output, _map_petExp_codec);
    funcUnlock_.WriteTo(output, _repeated_funcUnlock_codec);
    if (ImmuneBuffCount != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(ImmuneBuffCount);
    }
    immuneBuff_.WriteTo(output, _repeated_immuneBuff_codec);
    sacredWeapon_.WriteTo(output, _repeated_sacredWeapon_codec);
    listDestoryBuilding_.WriteTo(output, _repeated_listDestoryBuilding_codec);
    if (EquipedPetSacred2 != 0) {
      output.WriteRawTag(104);
      output.WriteInt32(EquipedPetSacred2);
    }
    if (EquipedPetSacred3 != 0) {
      output.WriteRawTag(112);
      output.WriteInt32(EquipedPetSacred3);
    }
    // Each PetEnhance is written as tag 122, its byte length, then its own WriteTo output.
    petEnhanceValues_.WriteTo(output, _repeated_petEnhanceValues_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (SacredCount != 0) {
      // Each term pairs with one write in WriteTo; all fields here are numbered 15 or below, so
      // every tag fits in one byte.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SacredCount);
    }
    size += sacredMap_.CalculateSize(_map_sacredMap_codec);
    size += equipedSacred_.CalculateSize(_repeated_equipedSacred_codec);
    if (EquipedPerSacred != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipedPerSacred);
    }
    if (PetCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(PetCount);
    }
    size += petLevel_.CalculateSize(_map_petLevel_codec);
    size += petExp_.CalculateSize(_map_petExp_codec);
    size += funcUnlock_.CalculateSize(_repeated_funcUnlock_codec);
    if (ImmuneBuffCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ImmuneBuffCount);
    }
    size += immuneBuff_.CalculateSize(_repeated_immuneBuff_codec);
    size += sacredWeapon_.CalculateSize(_repeated_sacredWeapon_codec);
    size += listDestoryBuilding_.CalculateSize(_repeated_listDestoryBuilding_codec);
    if (EquipedPetSacred2 != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipedPetSacred2);
    }
    if (EquipedPetSacred3 != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipedPetSacred3);
    }
    // Each PetEnhance counts its tag byte, a varint length prefix, and its own CalculateSize
    // result.
    size += petEnhanceValues_.CalculateSize(_repeated_petEnhanceValues_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(playerSacred other) {
    if (other == null) {
      return;
    }
    if (other.SacredCount != 0) {
      SacredCount = other.SacredCount;
    }
    // Every source entry is copied into this map; a key present in both ends with the source's
    // value.
    sacredMap_.MergeFrom(other.sacredMap_);
    // Lists are appended, so merging [7] into [7] leaves [7, 7]; duplicates are kept.
    equipedSacred_.Add(other.equipedSacred_);
    if (other.EquipedPerSacred != 0) {
      EquipedPerSacred = other.EquipedPerSacred;
    }
    if (other.PetCount != 0) {
      PetCount = other.PetCount;
    }
    petLevel_.MergeFrom(other.petLevel_);
    petExp_.MergeFrom(other.petExp_);
    funcUnlock_.Add(other.funcUnlock_);
    if (other.ImmuneBuffCount != 0) {
      ImmuneBuffCount = other.ImmuneBuffCount;
    }
    immuneBuff_.Add(other.immuneBuff_);
    sacredWeapon_.Add(other.sacredWeapon_);
    listDestoryBuilding_.Add(other.listDestoryBuilding_);
    if (other.EquipedPetSacred2 != 0) {
      EquipedPetSacred2 = other.EquipedPetSacred2;
    }
    if (other.EquipedPetSacred3 != 0) {
      EquipedPetSacred3 = other.EquipedPetSacred3;
    }
    // PetEnhance entries are appended as whole items; entries with the same Id are not combined,
    // so merging can leave several entries sharing an Id.
    petEnhanceValues_.Add(other.petEnhanceValues_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Loops until ReadTag returns 0 at the end of input; each tag picks a field, and a repeated
    // scalar tag keeps its last value.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          SacredCount = input.ReadInt32();
          break;
        }
        case 18: {
          // Each tag-18 record carries one key/value pair; a key that appears again replaces the
          // earlier value.
          sacredMap_.AddEntriesFrom(input, _map_sacredMap_codec);
          break;
        }
        // 26 (packed) and 24 (one unpacked varint) both feed field 3; the pairs 66/64, 82/80,
        // 90/88 and 98/96 below do the same for fields 8, 10, 11 and 12.
        case 26:
        case 24: {
          equipedSacred_.AddEntriesFrom(input, _repeated_equipedSacred_codec);
          break;
        }
        case 32: {
          EquipedPerSacred = input.ReadInt32();
          break;
        }
        case 40: {
          PetCount = input.ReadInt32();
          break;
        }
        case 50: {
          petLevel_.AddEntriesFrom(input, _map_petLevel_codec);
          break;
        }
        case 58: {
          petExp_.AddEntriesFrom(input, _map_petExp_codec);
          break;
        }
        case 66:
        case 64: {
          funcUnlock_.AddEntriesFrom(input, _repeated_funcUnlock_codec);
          break;
        }
        case 72: {
          ImmuneBuffCount = input.ReadInt32();
          break;
        }
        case 82:
        case 80: {
          immuneBuff_.AddEntriesFrom(input, _repeated_immuneBuff_codec);
          break;
        }
        case 90:
        case 88: {
          sacredWeapon_.AddEntriesFrom(input, _repeated_sacredWeapon_codec);
          break;
        }
        case 98:
        case 96: {
          listDestoryBuilding_.AddEntriesFrom(input, _repeated_listDestoryBuilding_codec);
          break;
        }
        case 104: {
          EquipedPetSacred2 = input.ReadInt32();
          break;
        }
        case 112: {
          EquipedPetSacred3 = input.ReadInt32();
          break;
        }
        case 122: {
          // Each tag-122 record is one PetEnhance, parsed into a new instance and appended to the
          // list.
          petEnhanceValues_.AddEntriesFrom(input, _repeated_petEnhanceValues_codec);
          break;
        }
      }
    }
  }
    /// <summary>Field number for the "equiped_sacred" field.</summary>
    public const int EquipedSacredFieldNumber = 3;
    private int equipedPerSacred_;
    /// <summary>Field number for the "pet_level" field.</summary>
    public const int PetLevelFieldNumber = 6;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SacredCount {
    get { return sacredCount_; }
    set {
      sacredCount_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, bool> SacredMap {
    // Get-only map property; callers add, change or remove entries in place, and the map instance
    // never changes outside the copy constructor.
    get { return sacredMap_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> EquipedSacred {
    get { return equipedSacred_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int EquipedPerSacred {
    get { return equipedPerSacred_; }
    set {
      equipedPerSacred_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int PetCount {
    get { return petCount_; }
    set {
      petCount_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, int> PetLevel {
    get { return petLevel_; }
  }
    /// <summary>Field number for the "pet_exp" field.</summary>
    public const int PetExpFieldNumber = 7;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, int> PetExp {
    get { return petExp_; }
  }
    /// <summary>Field number for the "func_unlock" field.</summary>
    public const int FuncUnlockFieldNumber = 8;
    /// <summary>Field number for the "immune_buff_count" field.</summary>
    public const int ImmuneBuffCountFieldNumber = 9;
    private int immuneBuffCount_;
    /// <summary>Field number for the "immune_buff" field.</summary>
    public const int ImmuneBuffFieldNumber = 10;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<bool> FuncUnlock {
    get { return funcUnlock_; }
  }
    /// <summary>Field number for the "sacred_weapon" field.</summary>
    public const int SacredWeaponFieldNumber = 11;
    /// <summary>Field number for the "list_destory_building" field.</summary>
    public const int ListDestoryBuildingFieldNumber = 12;
    private int equipedPetSacred2_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ImmuneBuffCount {
    get { return immuneBuffCount_; }
    set {
      immuneBuffCount_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ImmuneBuff {
    get { return immuneBuff_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> SacredWeapon {
    get { return sacredWeapon_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ListDestoryBuilding {
    get { return listDestoryBuilding_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int EquipedPetSacred2 {
    get { return equipedPetSacred2_; }
    set {
      equipedPetSacred2_ = value;
    }
  }

    private int equipedPetSacred3_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int EquipedPetSacred3 {
    get { return equipedPetSacred3_; }
    set {
      equipedPetSacred3_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<PetEnhance> PetEnhanceValues {
    // Returns the live list, so entries added here are the ones WriteTo serializes under tag 122.
    get { return petEnhanceValues_; }
  }

}
