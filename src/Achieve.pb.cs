/*
 * Defines two protobuf messages for saved player data: playerAchieve holds an int-keyed map of
 * achieve messages, and playerSack holds two savedAbsItem lists, two int lists and five int
 * scalars. Both classes follow the same cycle. Reading goes through Parser or
 * MergeFrom(CodedInputStream), which switches on each wire tag; writing calls CalculateSize and
 * then WriteTo; the copy constructor behind Clone gives a separate copy. Tags a class does not
 * recognize are kept in _unknownFields and written back last, so re-serializing does not lose
 * them.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
/// <summary>
/// Message with a single map field (number 1) from int keys to achieve messages; a key can appear
/// at most once.
/// </summary>
public sealed class playerAchieve : pb::IMessage<playerAchieve>, pb::IDeepCloneable<playerAchieve>
{
  /// <summary>
  /// Shared parser whose factory hands each parse a new empty instance to merge the input into.
  /// </summary>
  private static readonly pb::MessageParser<playerAchieve> _parser = new pb::MessageParser<playerAchieve>(() => new playerAchieve());
  /// <summary>
  /// Stays null until MergeFrom meets an unrecognized tag, which is why every use below checks for
  /// null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<playerAchieve> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Looks the type up by position 25 in the reflection descriptor's message list, so this index
    // must match where playerAchieve sits in that list.
    get { return global::MessagesReflection.Descriptor.MessageTypes[25]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerAchieve() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerAchieve(playerAchieve other) : this() {
    // The map is cloned rather than shared, so adding or removing keys on the copy leaves the
    // source map untouched.
    achieves_ = other.achieves_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerAchieve Clone() {
    return new playerAchieve(this);
  }

  /// <summary>Field number for the "achieves" field.</summary>
  public const int AchievesFieldNumber = 1;
  /// <summary>
  /// Key codec tag 8 is field 1 as a varint and value tag 18 is field 2 length-delimited inside
  /// each entry; the entry itself is tag 10, which is (1 &lt;&lt; 3) | 2, field 1 length-delimited.
  /// </summary>
  private static readonly pbc::MapField<int, global::achieve>.Codec _map_achieves_codec
      = new pbc::MapField<int, global::achieve>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForMessage(18, global::achieve.Parser), 10);
  private readonly pbc::MapField<int, global::achieve> achieves_ = new pbc::MapField<int, global::achieve>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::MapField<int, global::achieve> Achieves {
    get { return achieves_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as playerAchieve);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(playerAchieve other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // MapField equality compares key/value pairs, so two maps with the same entries are equal
    // whatever order they were filled in.
    if (!Achieves.Equals(other.Achieves)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // The map is hashed even when empty, unlike the zero-skipping scalars in playerSack, because
    // an empty map contributes a fixed value on both sides.
    hash ^= Achieves.GetHashCode();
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
    // Each key/value pair is written as its own tag-10 entry; an empty map writes nothing.
    achieves_.WriteTo(output, _map_achieves_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    // Must count exactly the bytes WriteTo emits, since length prefixes for this message are
    // derived from it.
    size += achieves_.CalculateSize(_map_achieves_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(playerAchieve other) {
    if (other == null) {
      return;
    }
    // Keys present in both maps take the other message's value, and the value object is stored as
    // is, not copied, so both maps then point at the same achieve instance.
    foreach (var pair in other.achieves_) { achieves_[pair.Key] = pair.Value; }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at end of input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Unrecognized fields are kept rather than dropped, so a message read and re-written
          // still carries them.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // Each tag-10 occurrence reads one entry; if the same key arrives twice, the later entry
          // replaces the earlier.
          achieves_.AddEntriesFrom(input, _map_achieves_codec);
          break;
        }
      }
    }
  }

}

/// <summary>
/// Message holding inventory data: equipment and prop lists of savedAbsItem with separate count
/// fields, two lists of ints, and three int scalars.
/// </summary>
public sealed class playerSack : pb::IMessage<playerSack>, pb::IDeepCloneable<playerSack>
{
  private static readonly pb::MessageParser<playerSack> _parser = new pb::MessageParser<playerSack>(() => new playerSack());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<playerSack> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::MessagesReflection.Descriptor.MessageTypes[26]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerSack() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerSack(playerSack other) : this() {
    // Scalars are copied by value; the four lists are cloned so the copy's lists can be changed
    // independently.
    listEquipmentCount_ = other.listEquipmentCount_;
    listEquipment_ = other.listEquipment_.Clone();
    listPropCount_ = other.listPropCount_;
    listProp_ = other.listProp_.Clone();
    blacksmithScreeAuthority_ = other.blacksmithScreeAuthority_;
    deelequips_ = other.deelequips_.Clone();
    blacksmithSortAuthority_ = other.blacksmithSortAuthority_;
    markEquips_ = other.markEquips_.Clone();
    sellScreeAuthority_ = other.sellScreeAuthority_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public playerSack Clone() {
    return new playerSack(this);
  }

  /// <summary>Field number for the "listEquipmentCount" field.</summary>
  public const int ListEquipmentCountFieldNumber = 1;
  private int listEquipmentCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ListEquipmentCount {
    get { return listEquipmentCount_; }
    set {
      listEquipmentCount_ = value;
    }
  }

  /// <summary>Field number for the "listEquipment" field.</summary>
  public const int ListEquipmentFieldNumber = 2;
  /// <summary>
  /// Tag 18 is (2 &lt;&lt; 3) | 2, field 2 length-delimited; each list element is written as its
  /// own tagged message.
  /// </summary>
  private static readonly pb::FieldCodec<global::savedAbsItem> _repeated_listEquipment_codec
      = pb::FieldCodec.ForMessage(18, global::savedAbsItem.Parser);
  private readonly pbc::RepeatedField<global::savedAbsItem> listEquipment_ = new pbc::RepeatedField<global::savedAbsItem>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<global::savedAbsItem> ListEquipment {
    get { return listEquipment_; }
  }

  /// <summary>Field number for the "listPropCount" field.</summary>
  public const int ListPropCountFieldNumber = 3;
  private int listPropCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ListPropCount {
    get { return listPropCount_; }
    set {
      listPropCount_ = value;
    }
  }

  /// <summary>Field number for the "listProp" field.</summary>
  public const int ListPropFieldNumber = 4;
  /// <summary>
  /// Tag 34 is (4 &lt;&lt; 3) | 2, field 4 length-delimited.
  /// </summary>
  private static readonly pb::FieldCodec<global::savedAbsItem> _repeated_listProp_codec
      = pb::FieldCodec.ForMessage(34, global::savedAbsItem.Parser);
  private readonly pbc::RepeatedField<global::savedAbsItem> listProp_ = new pbc::RepeatedField<global::savedAbsItem>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<global::savedAbsItem> ListProp {
    get { return listProp_; }
  }

  /// <summary>Field number for the "BlacksmithScreeAuthority" field.</summary>
  public const int BlacksmithScreeAuthorityFieldNumber = 5;
  private int blacksmithScreeAuthority_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int BlacksmithScreeAuthority {
    get { return blacksmithScreeAuthority_; }
    set {
      blacksmithScreeAuthority_ = value;
    }
  }

  /// <summary>Field number for the "Deelequips" field.</summary>
  public const int DeelequipsFieldNumber = 6;
  /// <summary>
  /// Tag 50 is (6 &lt;&lt; 3) | 2, so the ints are written packed: one tag, a byte length, then the
  /// varints back to back.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_deelequips_codec
      = pb::FieldCodec.ForInt32(50);
  private readonly pbc::RepeatedField<int> deelequips_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> Deelequips {
    get { return deelequips_; }
  }

  /// <summary>Field number for the "BlacksmithSortAuthority" field.</summary>
  public const int BlacksmithSortAuthorityFieldNumber = 7;
  private int blacksmithSortAuthority_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int BlacksmithSortAuthority {
    get { return blacksmithSortAuthority_; }
    set {
      blacksmithSortAuthority_ = value;
    }
  }

  /// <summary>Field number for the "MarkEquips" field.</summary>
  public const int MarkEquipsFieldNumber = 8;
  /// <summary>
  /// Tag 66 is (8 &lt;&lt; 3) | 2, field 8 written packed like Deelequips.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_markEquips_codec
      = pb::FieldCodec.ForInt32(66);
  private readonly pbc::RepeatedField<int> markEquips_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> MarkEquips {
    get { return markEquips_; }
  }

  /// <summary>Field number for the "SellScreeAuthority" field.</summary>
  public const int SellScreeAuthorityFieldNumber = 9;
  private int sellScreeAuthority_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SellScreeAuthority {
    get { return sellScreeAuthority_; }
    set {
      sellScreeAuthority_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as playerSack);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(playerSack other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Scalars are compared directly and lists element by element in order, so the same ints in a
    // different order are not equal.
    if (ListEquipmentCount != other.ListEquipmentCount) return false;
    if(!listEquipment_.Equals(other.listEquipment_)) return false;
    if (ListPropCount != other.ListPropCount) return false;
    if(!listProp_.Equals(other.listProp_)) return false;
    if (BlacksmithScreeAuthority != other.BlacksmithScreeAuthority) return false;
    if(!deelequips_.Equals(other.deelequips_)) return false;
    if (BlacksmithSortAuthority != other.BlacksmithSortAuthority) return false;
    if(!markEquips_.Equals(other.markEquips_)) return false;
    if (SellScreeAuthority != other.SellScreeAuthority) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Zero scalars are left out of the hash, matching WriteTo, where zero is treated as unset.
    if (ListEquipmentCount != 0) hash ^= ListEquipmentCount.GetHashCode();
    hash ^= listEquipment_.GetHashCode();
    if (ListPropCount != 0) hash ^= ListPropCount.GetHashCode();
    hash ^= listProp_.GetHashCode();
    if (BlacksmithScreeAuthority != 0) hash ^= BlacksmithScreeAuthority.GetHashCode();
    hash ^= deelequips_.GetHashCode();
    if (BlacksmithSortAuthority != 0) hash ^= BlacksmithSortAuthority.GetHashCode();
    hash ^= markEquips_.GetHashCode();
    if (SellScreeAuthority != 0) hash ^= SellScreeAuthority.GetHashCode();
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
    // A zero value is not written at all, so after a round trip zero and never-set look the same.
    if (ListEquipmentCount != 0) {
      // Tag 8 is (1 << 3) | 0, field 1 as a varint; the other scalar tags 24, 40, 56 and 72 follow
      // the same rule for fields 3, 5, 7 and 9.
      output.WriteRawTag(8);
      output.WriteInt32(ListEquipmentCount);
    }
    listEquipment_.WriteTo(output, _repeated_listEquipment_codec);
    if (ListPropCount != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(ListPropCount);
    }
    listProp_.WriteTo(output, _repeated_listProp_codec);
    if (BlacksmithScreeAuthority != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(BlacksmithScreeAuthority);
    }
    // An empty list writes nothing, not even its tag.
    deelequips_.WriteTo(output, _repeated_deelequips_codec);
    if (BlacksmithSortAuthority != 0) {
      output.WriteRawTag(56);
      output.WriteInt32(BlacksmithSortAuthority);
    }
    markEquips_.WriteTo(output, _repeated_markEquips_codec);
    if (SellScreeAuthority != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(SellScreeAuthority);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (ListEquipmentCount != 0) {
      // One byte for the tag plus the varint length; for example 300 takes 2 varint bytes, giving
      // 3, while any negative int32 takes 10 varint bytes, giving 11.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ListEquipmentCount);
    }
    size += listEquipment_.CalculateSize(_repeated_listEquipment_codec);
    if (ListPropCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ListPropCount);
    }
    size += listProp_.CalculateSize(_repeated_listProp_codec);
    if (BlacksmithScreeAuthority != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(BlacksmithScreeAuthority);
    }
    // For packed fields the library counts tag, length prefix and the packed varints together.
    size += deelequips_.CalculateSize(_repeated_deelequips_codec);
    if (BlacksmithSortAuthority != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(BlacksmithSortAuthority);
    }
    size += markEquips_.CalculateSize(_repeated_markEquips_codec);
    if (SellScreeAuthority != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SellScreeAuthority);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(playerSack other) {
    if (other == null) {
      return;
    }
    // A zero in other is taken as unset and does not overwrite this value, so merging cannot reset
    // a scalar to zero.
    if (other.ListEquipmentCount != 0) {
      ListEquipmentCount = other.ListEquipmentCount;
    }
    // Lists are appended, not replaced; for example merging [1, 2] into [3] gives [3, 1, 2] for
    // the int lists, and the message lists receive the other's element objects themselves.
    listEquipment_.Add(other.listEquipment_);
    if (other.ListPropCount != 0) {
      ListPropCount = other.ListPropCount;
    }
    listProp_.Add(other.listProp_);
    if (other.BlacksmithScreeAuthority != 0) {
      BlacksmithScreeAuthority = other.BlacksmithScreeAuthority;
    }
    deelequips_.Add(other.deelequips_);
    if (other.BlacksmithSortAuthority != 0) {
      BlacksmithSortAuthority = other.BlacksmithSortAuthority;
    }
    markEquips_.Add(other.markEquips_);
    if (other.SellScreeAuthority != 0) {
      SellScreeAuthority = other.SellScreeAuthority;
    }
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
        case 8: {
          // A scalar seen more than once keeps the last value read.
          ListEquipmentCount = input.ReadInt32();
          break;
        }
        case 18: {
          listEquipment_.AddEntriesFrom(input, _repeated_listEquipment_codec);
          break;
        }
        case 24: {
          ListPropCount = input.ReadInt32();
          break;
        }
        case 34: {
          listProp_.AddEntriesFrom(input, _repeated_listProp_codec);
          break;
        }
        case 40: {
          BlacksmithScreeAuthority = input.ReadInt32();
          break;
        }
        // Accepts both encodings: 50 is the packed form and 48 is (6 << 3) | 0, one unpacked
        // varint per tag; both add to the same list.
        case 50:
        case 48: {
          deelequips_.AddEntriesFrom(input, _repeated_deelequips_codec);
          break;
        }
        case 56: {
          BlacksmithSortAuthority = input.ReadInt32();
          break;
        }
        // Same dual handling for field 8: 66 packed, 64 single varint.
        case 66:
        case 64: {
          markEquips_.AddEntriesFrom(input, _repeated_markEquips_codec);
          break;
        }
        // Tag 72 is field 9 as a varint; it is the last field written, before any preserved
        // unknown fields.
        case 72: {
          SellScreeAuthority = input.ReadInt32();
          break;
        }
      }
    }
  }

}

#endregion
