/*
 * Holds three protocol buffer message types: one with eleven talent fields mixing int32 scalars,
 * int-to-int maps and int lists, one with a single int list, and one with a list of savedAbsItem
 * messages. Each class decodes through its static Parser, which builds an empty instance and feeds
 * the stream to MergeFrom(CodedInputStream). It encodes through WriteTo, whose byte count
 * CalculateSize must predict exactly. Scalars have setters, while maps and lists are exposed only
 * as live collections to change in place. Fields with unrecognized tags are kept in _unknownFields
 * and written back out, and Clone, Equals and GetHashCode cover every field plus that set.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;


/// <summary>
/// Fields 1 to 11 form three parallel groups (base, 2 and 3), each with a point counter, an
/// upgrade-level map and an equipped list. Within a group the encodings are identical and only the
/// field numbers differ, plus one extra map and one extra counter.
/// </summary>
public sealed class playerTalent : pb::IMessage<playerTalent>, pb::IMessage {
  /// <summary>
  /// The factory returns a fresh empty instance for every parse, so parsed messages never share
  /// collections.
  /// </summary>
  private static readonly pb::MessageParser<playerTalent> _parser = new pb::MessageParser<playerTalent>(() => new playerTalent());
  /// <summary>
  /// Stays null until a field with an unrecognized tag is read or merged in; WriteTo, CalculateSize
  /// and GetHashCode skip it while it is null.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<playerTalent> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 15 is this message's position among the message types of
    // MessagesReflection.Descriptor. If the messages there are reordered and this index is not
    // updated, the wrong descriptor is attached, which affects reflection and the JSON text from
    // ToString.
    get { return global::MessagesReflection.Descriptor.MessageTypes[15]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Explicit interface member, so code holding a plain IMessage reaches the same static
    // descriptor.
    get { return Descriptor; }
  }

  /// <summary>
  /// Field numbers feed the wire tags as number &lt;&lt; 3 | wire type, so field 1 as a varint
  /// (type 0) gives tag 8, the value used in WriteTo and MergeFrom.
  /// </summary>
  public const int TalentPointFieldNumber = 1;
  private int talentPoint_;

  public const int DictTalentUpgradeLevelFieldNumber = 2;
  /// <summary>
  /// Inside each map entry the key is field 1 (tag 8) and the value is field 2 (tag 16), both
  /// varints. The whole entry is written under 18 = 2 &lt;&lt; 3 | 2, a length-delimited tag, once
  /// per key.
  /// </summary>
  private static readonly pbc::MapField<int, int>.Codec _map_dictTalentUpgradeLevel_codec
      = new pbc::MapField<int, int>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForInt32(16), 18);
  private readonly pbc::MapField<int, int> dictTalentUpgradeLevel_ = new pbc::MapField<int, int>();

  public const int DictTalentEquipSkillLevelFieldNumber = 3;
  private static readonly pbc::MapField<int, int>.Codec _map_dictTalentEquipSkillLevel_codec
      = new pbc::MapField<int, int>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForInt32(16), 26);
  private readonly pbc::MapField<int, int> dictTalentEquipSkillLevel_ = new pbc::MapField<int, int>();

  public const int ArrEquipedTalentFieldNumber = 4;
  /// <summary>
  /// Tag 34 = 4 &lt;&lt; 3 | 2 makes the list packed, so all values go into one length-prefixed
  /// block. The reader also accepts 32, the unpacked varint form of field 4.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_arrEquipedTalent_codec
      = pb::FieldCodec.ForInt32(34);
  private readonly pbc::RepeatedField<int> arrEquipedTalent_ = new pbc::RepeatedField<int>();

  public const int DictTalentUpgradeLevel2FieldNumber = 5;
  /// <summary>
  /// Same entry layout as field 2; only the outer tag changes, to 42 = 5 &lt;&lt; 3 | 2.
  /// </summary>
  private static readonly pbc::MapField<int, int>.Codec _map_dictTalentUpgradeLevel2_codec
      = new pbc::MapField<int, int>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForInt32(16), 42);
  private readonly pbc::MapField<int, int> dictTalentUpgradeLevel2_ = new pbc::MapField<int, int>();

  public const int DictTalentUpgradeLevel3FieldNumber = 6;
  /// <summary>
  /// Same entry layout again, under the outer tag 50 = 6 &lt;&lt; 3 | 2.
  /// </summary>
  private static readonly pbc::MapField<int, int>.Codec _map_dictTalentUpgradeLevel3_codec
      = new pbc::MapField<int, int>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForInt32(16), 50);
  private readonly pbc::MapField<int, int> dictTalentUpgradeLevel3_ = new pbc::MapField<int, int>();

  public const int ArrEquipedTalent2FieldNumber = 7;
  /// <summary>
  /// Packed tag 58 = 7 &lt;&lt; 3 | 2; MergeFrom also takes the unpacked tag 56.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_arrEquipedTalent2_codec
      = pb::FieldCodec.ForInt32(58);
  private readonly pbc::RepeatedField<int> arrEquipedTalent2_ = new pbc::RepeatedField<int>();

  public const int ArrEquipedTalent3FieldNumber = 8;
  /// <summary>
  /// Packed tag 66 = 8 &lt;&lt; 3 | 2; MergeFrom also takes the unpacked tag 64.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_arrEquipedTalent3_codec
      = pb::FieldCodec.ForInt32(66);
  private readonly pbc::RepeatedField<int> arrEquipedTalent3_ = new pbc::RepeatedField<int>();

  public const int CurrTalentMemoryFieldNumber = 9;
  /// <summary>
  /// Scalars 9 to 11 are written under tags 72, 80 and 88, which are 9, 10 and 11 shifted left by 3
  /// with varint type 0.
  /// </summary>
  private int currTalentMemory_;

  public const int TalentPoint2FieldNumber = 10;
  private int talentPoint2_;

  public const int TalentPoint3FieldNumber = 11;
  private int talentPoint3_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerTalent() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerTalent(playerTalent other) : this() {
    talentPoint_ = other.talentPoint_;
    dictTalentUpgradeLevel_ = other.dictTalentUpgradeLevel_.Clone();
    dictTalentEquipSkillLevel_ = other.dictTalentEquipSkillLevel_.Clone();
    arrEquipedTalent_ = other.arrEquipedTalent_.Clone();
    dictTalentUpgradeLevel2_ = other.dictTalentUpgradeLevel2_.Clone();
    dictTalentUpgradeLevel3_ = other.dictTalentUpgradeLevel3_.Clone();
    arrEquipedTalent2_ = other.arrEquipedTalent2_.Clone();
    arrEquipedTalent3_ = other.arrEquipedTalent3_.Clone();
    currTalentMemory_ = other.currTalentMemory_;
    talentPoint2_ = other.talentPoint2_;
    talentPoint3_ = other.talentPoint3_;
    // Cloning a null set yields null, so a source without unknown fields gives a copy without
    // them.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerTalent Clone() {
    return new playerTalent(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TalentPoint {
    get { return talentPoint_; }
    // Accepts any int, including 0, which is the default and is therefore left out by WriteTo.
    set {
      talentPoint_ = value;
    }
  }

  /// <summary>
  /// There is no setter, so callers add, replace or remove entries on this live map, but the map
  /// object itself can't be swapped.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, int> DictTalentUpgradeLevel {
    get { return dictTalentUpgradeLevel_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, int> DictTalentEquipSkillLevel {
    get { return dictTalentEquipSkillLevel_; }
  }

  /// <summary>
  /// As with the maps, this list is changed in place; assigning a whole new list is not possible.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrEquipedTalent {
    get { return arrEquipedTalent_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, int> DictTalentUpgradeLevel2 {
    get { return dictTalentUpgradeLevel2_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, int> DictTalentUpgradeLevel3 {
    get { return dictTalentUpgradeLevel3_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrEquipedTalent2 {
    get { return arrEquipedTalent2_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrEquipedTalent3 {
    get { return arrEquipedTalent3_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CurrTalentMemory {
    get { return currTalentMemory_; }
    set {
      currTalentMemory_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TalentPoint2 {
    get { return talentPoint2_; }
    set {
      talentPoint2_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TalentPoint3 {
    get { return talentPoint3_; }
    set {
      talentPoint3_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // A null argument or an object of another type becomes null through 'as' and hits the false
    // branch of the typed overload.
    return Equals(other as playerTalent);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(playerTalent other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Fields are compared in field-number order. Maps compare as sets of key/value pairs
    // regardless of insertion order, while lists compare element by element, so [1,2] and [2,1]
    // differ.
    if (TalentPoint != other.TalentPoint) return false;
    if (!DictTalentUpgradeLevel.Equals(other.DictTalentUpgradeLevel)) return false;
    if (!DictTalentEquipSkillLevel.Equals(other.DictTalentEquipSkillLevel)) return false;
    if(!arrEquipedTalent_.Equals(other.arrEquipedTalent_)) return false;
    if (!DictTalentUpgradeLevel2.Equals(other.DictTalentUpgradeLevel2)) return false;
    if (!DictTalentUpgradeLevel3.Equals(other.DictTalentUpgradeLevel3)) return false;
    if(!arrEquipedTalent2_.Equals(other.arrEquipedTalent2_)) return false;
    if(!arrEquipedTalent3_.Equals(other.arrEquipedTalent3_)) return false;
    if (CurrTalentMemory != other.CurrTalentMemory) return false;
    if (TalentPoint2 != other.TalentPoint2) return false;
    if (TalentPoint3 != other.TalentPoint3) return false;
    // Static object.Equals treats two null unknown sets as equal, so messages without unknown
    // fields compare by their known fields alone.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Zero scalars are skipped, so a value left at 0 hashes like one never set. XOR ignores order:
    // equal messages always hash alike, and different ones may collide, e.g. TalentPoint 5 and
    // TalentPoint2 5 cancel to the same hash as both at 0.
    if (TalentPoint != 0) hash ^= TalentPoint.GetHashCode();
    hash ^= DictTalentUpgradeLevel.GetHashCode();
    hash ^= DictTalentEquipSkillLevel.GetHashCode();
    hash ^= arrEquipedTalent_.GetHashCode();
    hash ^= DictTalentUpgradeLevel2.GetHashCode();
    hash ^= DictTalentUpgradeLevel3.GetHashCode();
    hash ^= arrEquipedTalent2_.GetHashCode();
    hash ^= arrEquipedTalent3_.GetHashCode();
    if (CurrTalentMemory != 0) hash ^= CurrTalentMemory.GetHashCode();
    if (TalentPoint2 != 0) hash ^= TalentPoint2.GetHashCode();
    if (TalentPoint3 != 0) hash ^= TalentPoint3.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as JSON text for logs and debugging, using the descriptor looked up
    // above.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // A zero scalar is not written at all. The reader leaves an absent field at 0, so the round
    // trip still restores the value.
    if (TalentPoint != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(TalentPoint);
    }
    // Each collection writes nothing when empty. Maps emit one tagged entry per key, and each list
    // emits one packed block.
    dictTalentUpgradeLevel_.WriteTo(output, _map_dictTalentUpgradeLevel_codec);
    dictTalentEquipSkillLevel_.WriteTo(output, _map_dictTalentEquipSkillLevel_codec);
    arrEquipedTalent_.WriteTo(output, _repeated_arrEquipedTalent_codec);
    dictTalentUpgradeLevel2_.WriteTo(output, _map_dictTalentUpgradeLevel2_codec);
    dictTalentUpgradeLevel3_.WriteTo(output, _map_dictTalentUpgradeLevel3_codec);
    arrEquipedTalent2_.WriteTo(output, _repeated_arrEquipedTalent2_codec);
    arrEquipedTalent3_.WriteTo(output, _repeated_arrEquipedTalent3_codec);
    if (CurrTalentMemory != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(CurrTalentMemory);
    }
    if (TalentPoint2 != 0) {
      output.WriteRawTag(80);
      output.WriteInt32(TalentPoint2);
    }
    if (TalentPoint3 != 0) {
      output.WriteRawTag(88);
      output.WriteInt32(TalentPoint3);
    }
    // Unknown fields go last, in the raw form in which they were read.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    // The leading 1 is the tag byte, because tags below 128 fit in one varint byte, which holds
    // for every scalar tag here. ComputeInt32Size gives 1 to 5 bytes for non-negative values and
    // 10 for negatives. For example, 300 needs 2 bytes, so a TalentPoint of 300 adds 3.
    if (TalentPoint != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TalentPoint);
    }
    // These steps must mirror WriteTo one for one. A field written there but not counted here
    // gives a wrong length prefix when this message is nested or written length-delimited.
    size += dictTalentUpgradeLevel_.CalculateSize(_map_dictTalentUpgradeLevel_codec);
    size += dictTalentEquipSkillLevel_.CalculateSize(_map_dictTalentEquipSkillLevel_codec);
    size += arrEquipedTalent_.CalculateSize(_repeated_arrEquipedTalent_codec);
    size += dictTalentUpgradeLevel2_.CalculateSize(_map_dictTalentUpgradeLevel2_codec);
    size += dictTalentUpgradeLevel3_.CalculateSize(_map_dictTalentUpgradeLevel3_codec);
    size += arrEquipedTalent2_.CalculateSize(_repeated_arrEquipedTalent2_codec);
    size += arrEquipedTalent3_.CalculateSize(_repeated_arrEquipedTalent3_codec);
    if (CurrTalentMemory != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurrTalentMemory);
    }
    if (TalentPoint2 != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TalentPoint2);
    }
    if (TalentPoint3 != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TalentPoint3);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(playerTalent other) {
    // A null argument is a no-op rather than an error.
    if (other == null) {
      return;
    }
    // A zero in other counts as unset, so it can't reset a non-zero value here.
    if (other.TalentPoint != 0) {
      TalentPoint = other.TalentPoint;
    }
    // For maps, other's entries are inserted or replace by key. Lists are appended, not replaced, so
    // merging twice duplicates equipped entries.
    dictTalentUpgradeLevel_.MergeFrom(other.dictTalentUpgradeLevel_);
    dictTalentEquipSkillLevel_.MergeFrom(other.dictTalentEquipSkillLevel_);
    arrEquipedTalent_.Add(other.arrEquipedTalent_);
    dictTalentUpgradeLevel2_.MergeFrom(other.dictTalentUpgradeLevel2_);
    dictTalentUpgradeLevel3_.MergeFrom(other.dictTalentUpgradeLevel3_);
    arrEquipedTalent2_.Add(other.arrEquipedTalent2_);
    arrEquipedTalent3_.Add(other.arrEquipedTalent3_);
    if (other.CurrTalentMemory != 0) {
      CurrTalentMemory = other.CurrTalentMemory;
    }
    if (other.TalentPoint2 != 0) {
      TalentPoint2 = other.TalentPoint2;
    }
    if (other.TalentPoint3 != 0) {
      TalentPoint3 = other.TalentPoint3;
    }
    // The unknown fields of both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop; for a nested message the
    // stream's limit makes that end appear at the message boundary.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        // Any tag not listed is stored as unknown rather than rejected, and this includes a known
        // field number that arrives with an unexpected wire type.
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          // When the same scalar tag appears twice, the later read overwrites the earlier, so the
          // last value in the stream wins.
          TalentPoint = input.ReadInt32();
          break;
        }
        case 18: {
          // Entries are added to what the map already holds, and a key read twice keeps its later
          // value.
          dictTalentUpgradeLevel_.AddEntriesFrom(input, _map_dictTalentUpgradeLevel_codec);
          break;
        }
        case 26: {
          dictTalentEquipSkillLevel_.AddEntriesFrom(input, _map_dictTalentEquipSkillLevel_codec);
          break;
        }
        // Both forms are accepted: 34 carries a packed block and 32 carries one unpacked value.
        // AddEntriesFrom chooses the decoding from the tag.
        case 34:
        case 32: {
          arrEquipedTalent_.AddEntriesFrom(input, _repeated_arrEquipedTalent_codec);
          break;
        }
        case 42: {
          dictTalentUpgradeLevel2_.AddEntriesFrom(input, _map_dictTalentUpgradeLevel2_codec);
          break;
        }
        case 50: {
          dictTalentUpgradeLevel3_.AddEntriesFrom(input, _map_dictTalentUpgradeLevel3_codec);
          break;
        }
        case 58:
        case 56: {
          arrEquipedTalent2_.AddEntriesFrom(input, _repeated_arrEquipedTalent2_codec);
          break;
        }
        case 66:
        case 64: {
          arrEquipedTalent3_.AddEntriesFrom(input, _repeated_arrEquipedTalent3_codec);
          break;
        }
        case 72: {
          CurrTalentMemory = input.ReadInt32();
          break;
        }
        case 80: {
          TalentPoint2 = input.ReadInt32();
          break;
        }
        case 88: {
          TalentPoint3 = input.ReadInt32();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Message with one field: number 1 is a list of int32 held in listEvent_.
/// </summary>
public sealed class playerStory : pb::IMessage<playerStory>, pb::IMessage {
  private static readonly pb::MessageParser<playerStory> _parser = new pb::MessageParser<playerStory>(() => new playerStory());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<playerStory> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::MessagesReflection.Descriptor.MessageTypes[16]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public const int ListEventFieldNumber = 1;
  /// <summary>
  /// Tag 10 = 1 &lt;&lt; 3 | 2, so the list is packed on write; MergeFrom also accepts the unpacked
  /// tag 8.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_listEvent_codec
      = pb::FieldCodec.ForInt32(10);
  private readonly pbc::RepeatedField<int> listEvent_ = new pbc::RepeatedField<int>();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerStory() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerStory(playerStory other) : this() {
    // The copy gets its own list of ints, so later additions to either message stay separate.
    listEvent_ = other.listEvent_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerStory Clone() {
    return new playerStory(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ListEvent {
    get { return listEvent_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as playerStory);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(playerStory other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Lists match only when they have the same values in the same order.
    if(!listEvent_.Equals(other.listEvent_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // An empty list still contributes its own hash, so the result does not reduce to the starting
    // value 1.
    hash ^= listEvent_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // An empty list writes no bytes, so an empty message with no unknown fields encodes to zero
    // bytes.
    listEvent_.WriteTo(output, _repeated_listEvent_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    size += listEvent_.CalculateSize(_repeated_listEvent_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(playerStory other) {
    if (other == null) {
      return;
    }
    // Appends other's events after this message's own and keeps duplicates, e.g. [3] merged with
    // [3,4] gives [3,3,4].
    listEvent_.Add(other.listEvent_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Reads until ReadTag returns 0. Every tag except 8 and 10 goes to the unknown set.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        // Both the packed tag 10 and the unpacked tag 8 feed the same list, in stream order.
        case 10:
        case 8: {
          listEvent_.AddEntriesFrom(input, _repeated_listEvent_codec);
          break;
        }
      }
    }
  }
}

public sealed class shopTypes : pb::IMessage<shopTypes>, pb::IMessage {
  private static readonly pb::MessageParser<shopTypes> _parser = new pb::MessageParser<shopTypes>(() => new shopTypes());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<shopTypes> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::MessagesReflection.Descriptor.MessageTypes[17]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public const int ShopItemsFieldNumber = 1;
  /// <summary>
  /// Tag 10 = 1 &lt;&lt; 3 | 2 writes each item as its own length-delimited record under field 1.
  /// Message fields can't be packed, so MergeFrom has no second tag for this field.
  /// </summary>
  private static readonly pb::FieldCodec<global::savedAbsItem> _repeated_shopItems_codec
      = pb::FieldCodec.ForMessage(10, global::savedAbsItem.Parser);
  private readonly pbc::RepeatedField<global::savedAbsItem> shopItems_ = new pbc::RepeatedField<global::savedAbsItem>();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public shopTypes() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public shopTypes(shopTypes other) : this() {
    // The list is replaced by a cloned list, so adding or removing items on one message leaves the
    // other's list unchanged.
    shopItems_ = other.shopItems_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public shopTypes Clone() {
    return new shopTypes(this);
  }

  /// <summary>
  /// Live list with no setter; items are added or removed on it directly.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<global::savedAbsItem> ShopItems {
    get { return shopItems_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as shopTypes);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(shopTypes other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Item lists match only when they have equal items in the same order.
    if(!shopItems_.Equals(other.shopItems_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    hash ^= shopItems_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Items are written in list order, each prefixed with its byte length, and an empty list
    // writes nothing.
    shopItems_.WriteTo(output, _repeated_shopItems_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    size += shopItems_.CalculateSize(_repeated_shopItems_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(shopTypes other) {
    if (other == null) {
      return;
    }
    // Appends other's items after the existing ones rather than replacing them.
    shopItems_.Add(other.shopItems_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // Each occurrence of tag 10 parses one item through savedAbsItem.Parser and appends it,
          // so items keep their stream order.
          shopItems_.AddEntriesFrom(input, _repeated_shopItems_codec);
          break;
        }
      }
    }
  }
}
