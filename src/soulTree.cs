/*
 * Defines two Protocol Buffers message classes that hold counters, limits and integer or byte
 * lists, and convert them to and from the binary wire format. Each class follows the same
 * sequence: a field is read from a CodedInputStream by MergeFrom, stored in a private backing
 * field, sized by CalculateSize, and written back by WriteTo in field-number order. Scalar fields
 * use zero to mean unset, so zero is never written and never overwrites during a merge. Repeated
 * fields are list objects that are created once and then appended to. Fields that the class does
 * not recognise are kept in an UnknownFieldSet, so a parse-then-write round trip preserves them.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>
/// Message with seven int32 scalars (fields 1 to 7) and four repeated fields: byte strings (field
/// 8) and three int32 lists (fields 9 to 11).
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString()}")]
public sealed class soulTree : pb::IMessage<soulTree>
{
  /// <summary>
  /// Shared parser whose factory creates an empty soulTree for each parse, so parsed instances
  /// never share state.
  /// </summary>
  private static readonly pb::MessageParser<soulTree> _parser = new pb::MessageParser<soulTree>(() => new soulTree());
  /// <summary>
  /// Stays null until an unrecognised tag is read or merged; every method that uses it checks for
  /// null or passes it to a static UnknownFieldSet helper that accepts null.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<soulTree> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Index 7 into the file descriptor's message list; it must match this message's position in
    // the schema, or reflection and JSON output will describe the wrong message.
    get { return global::MessagesReflection.Descriptor.MessageTypes[7]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>Field number for the "equipMemoryMax" field.</summary>
  public const int EquipMemoryMaxFieldNumber = 1;
  private int equipMemoryMax_;

  /// <summary>Field number for the "stateMemoryMax" field.</summary>
  public const int StateMemoryMaxFieldNumber = 2;
  private int stateMemoryMax_;

  /// <summary>Field number for the "treeMemoryMax" field.</summary>
  public const int TreeMemoryMaxFieldNumber = 3;
  private int treeMemoryMax_;

  /// <summary>Field number for the "equipMemoryCount" field.</summary>
  public const int EquipMemoryCountFieldNumber = 4;
  private int equipMemoryCount_;

  /// <summary>Field number for the "stateMemoryCount" field.</summary>
  public const int StateMemoryCountFieldNumber = 5;
  private int stateMemoryCount_;

  /// <summary>Field number for the "treeMemoryCount" field.</summary>
  public const int TreeMemoryCountFieldNumber = 6;
  private int treeMemoryCount_;

  /// <summary>Field number for the "maxWeaponIndex" field.</summary>
  public const int MaxWeaponIndexFieldNumber = 7;
  private int maxWeaponIndex_;

  /// <summary>Field number for the "soulequips" field.</summary>
  public const int SoulequipsFieldNumber = 8;
  /// <summary>
  /// Tag 66 is field 8 shifted left by 3 with wire type 2, so each byte string is written as its
  /// own length-delimited entry.
  /// </summary>
  private static readonly pb::FieldCodec<pb::ByteString> _repeated_soulequips_codec
      = pb::FieldCodec.ForBytes(66);
  private readonly pbc::RepeatedField<pb::ByteString> soulequips_ = new pbc::RepeatedField<pb::ByteString>();

  /// <summary>Field number for the "abilitys" field.</summary>
  public const int AbilitysFieldNumber = 9;
  /// <summary>
  /// Tag 74 is field 9 with wire type 2, the packed form in which every int in the list goes into
  /// one length-delimited block.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_abilitys_codec
      = pb::FieldCodec.ForInt32(74);
  private readonly pbc::RepeatedField<int> abilitys_ = new pbc::RepeatedField<int>();

  /// <summary>Field number for the "unlockMaps" field.</summary>
  public const int UnlockMapsFieldNumber = 10;
  private static readonly pb::FieldCodec<int> _repeated_unlockMaps_codec
      = pb::FieldCodec.ForInt32(82);
  private readonly pbc::RepeatedField<int> unlockMaps_ = new pbc::RepeatedField<int>();

  /// <summary>Field number for the "unlockPortrals" field.</summary>
  public const int UnlockPortralsFieldNumber = 11;
  private static readonly pb::FieldCodec<int> _repeated_unlockPortrals_codec
      = pb::FieldCodec.ForInt32(90);
  private readonly pbc::RepeatedField<int> unlockPortrals_ = new pbc::RepeatedField<int>();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public soulTree() {
  }

  /// <summary>
  /// Copy constructor: the scalars are copied by value, and each list and the unknown-field set is
  /// cloned, so a later change to the copy's lists does not change the source's lists.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public soulTree(soulTree other) : this() {
    equipMemoryMax_ = other.equipMemoryMax_;
    stateMemoryMax_ = other.stateMemoryMax_;
    treeMemoryMax_ = other.treeMemoryMax_;
    equipMemoryCount_ = other.equipMemoryCount_;
    stateMemoryCount_ = other.stateMemoryCount_;
    treeMemoryCount_ = other.treeMemoryCount_;
    maxWeaponIndex_ = other.maxWeaponIndex_;
    soulequips_ = other.soulequips_.Clone();
    abilitys_ = other.abilitys_.Clone();
    unlockMaps_ = other.unlockMaps_.Clone();
    unlockPortrals_ = other.unlockPortrals_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public soulTree Clone() {
    return new soulTree(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int EquipMemoryMax {
    get { return equipMemoryMax_; }
    set {
      equipMemoryMax_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int StateMemoryMax {
    get { return stateMemoryMax_; }
    set {
      stateMemoryMax_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TreeMemoryMax {
    get { return treeMemoryMax_; }
    set {
      treeMemoryMax_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int EquipMemoryCount {
    get { return equipMemoryCount_; }
    set {
      equipMemoryCount_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int StateMemoryCount {
    get { return stateMemoryCount_; }
    set {
      stateMemoryCount_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TreeMemoryCount {
    get { return treeMemoryCount_; }
    set {
      treeMemoryCount_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int MaxWeaponIndex {
    get { return maxWeaponIndex_; }
    set {
      maxWeaponIndex_ = value;
    }
  }

  /// <summary>
  /// Has a getter only; callers add or remove items on the returned list itself, and MergeFrom
  /// appends to that same instance.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<pb::ByteString> Soulequips {
    get { return soulequips_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> Abilitys {
    get { return abilitys_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> UnlockMaps {
    get { return unlockMaps_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> UnlockPortrals {
    get { return unlockPortrals_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // A non-soulTree or null argument becomes null through the as cast, and the typed overload
    // then returns false.
    return Equals(other as soulTree);
  }

  /// <summary>
  /// Value equality across all eleven fields and the unknown fields; the reference checks provide
  /// quick answers for null and for the same instance.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(soulTree other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (EquipMemoryMax != other.EquipMemoryMax) return false;
    if (StateMemoryMax != other.StateMemoryMax) return false;
    if (TreeMemoryMax != other.TreeMemoryMax) return false;
    if (EquipMemoryCount != other.EquipMemoryCount) return false;
    if (StateMemoryCount != other.StateMemoryCount) return false;
    if (TreeMemoryCount != other.TreeMemoryCount) return false;
    if (MaxWeaponIndex != other.MaxWeaponIndex) return false;
    // RepeatedField equality compares count and elements in order, so [1,2] and [2,1] are not
    // equal.
    if(!soulequips_.Equals(other.soulequips_)) return false;
    if(!abilitys_.Equals(other.abilitys_)) return false;
    if(!unlockMaps_.Equals(other.unlockMaps_)) return false;
    if(!unlockPortrals_.Equals(other.unlockPortrals_)) return false;
    // The static object.Equals treats two null unknown-field sets as equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Combines the field hashes with XOR starting from 1. Zero scalars are skipped, which matches
    // Equals, because a zero field and an unset field are the same value.
    int hash = 1;
    if (EquipMemoryMax != 0) hash ^= EquipMemoryMax.GetHashCode();
    if (StateMemoryMax != 0) hash ^= StateMemoryMax.GetHashCode();
    if (TreeMemoryMax != 0) hash ^= TreeMemoryMax.GetHashCode();
    if (EquipMemoryCount != 0) hash ^= EquipMemoryCount.GetHashCode();
    if (StateMemoryCount != 0) hash ^= StateMemoryCount.GetHashCode();
    if (TreeMemoryCount != 0) hash ^= TreeMemoryCount.GetHashCode();
    if (MaxWeaponIndex != 0) hash ^= MaxWeaponIndex.GetHashCode();
    // Lists are always mixed in, even when empty, so equal messages still produce equal hashes.
    hash ^= soulequips_.GetHashCode();
    hash ^= abilitys_.GetHashCode();
    hash ^= unlockMaps_.GetHashCode();
    hash ^= unlockPortrals_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Produces the JSON diagnostic form, which is used by the DebuggerDisplay attribute on the
    // class.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes the fields in ascending field number, then the unknown fields; the bytes it writes must
  /// equal what CalculateSize predicts for the same state.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // A zero value is skipped entirely, so a message with every scalar at zero and empty lists
    // writes zero bytes.
    if (EquipMemoryMax != 0) {
      // The raw tag is the field number shifted left by 3 with wire type 0 (varint): field 1 gives
      // 8, field 2 gives 16, up to field 7, which gives 56.
      output.WriteRawTag(8);
      output.WriteInt32(EquipMemoryMax);
    }
    if (StateMemoryMax != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(StateMemoryMax);
    }
    if (TreeMemoryMax != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(TreeMemoryMax);
    }
    if (EquipMemoryCount != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(EquipMemoryCount);
    }
    if (StateMemoryCount != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(StateMemoryCount);
    }
    if (TreeMemoryCount != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(TreeMemoryCount);
    }
    if (MaxWeaponIndex != 0) {
      output.WriteRawTag(56);
      output.WriteInt32(MaxWeaponIndex);
    }
    // Each list writes through its codec and writes nothing when empty; the int lists use the
    // packed form chosen by their codec tags.
    soulequips_.WriteTo(output, _repeated_soulequips_codec);
    abilitys_.WriteTo(output, _repeated_abilitys_codec);
    unlockMaps_.WriteTo(output, _repeated_unlockMaps_codec);
    unlockPortrals_.WriteTo(output, _repeated_unlockPortrals_codec);
    // Unrecognised fields collected while parsing are written back after the known ones.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (EquipMemoryMax != 0) {
      // One byte for the tag, because field numbers 1 to 15 fit in a single tag byte, plus the
      // varint length: for example, 300 needs 2 bytes, giving 3 in total, and a negative int32
      // needs 10 bytes, giving 11.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipMemoryMax);
    }
    if (StateMemoryMax != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(StateMemoryMax);
    }
    if (TreeMemoryMax != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TreeMemoryMax);
    }
    if (EquipMemoryCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipMemoryCount);
    }
    if (StateMemoryCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(StateMemoryCount);
    }
    if (TreeMemoryCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TreeMemoryCount);
    }
    if (MaxWeaponIndex != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxWeaponIndex);
    }
    size += soulequips_.CalculateSize(_repeated_soulequips_codec);
    size += abilitys_.CalculateSize(_repeated_abilitys_codec);
    size += unlockMaps_.CalculateSize(_repeated_unlockMaps_codec);
    size += unlockPortrals_.CalculateSize(_repeated_unlockPortrals_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(soulTree other) {
    if (other == null) {
      return;
    }
    // Only non-zero values overwrite, so merging a message whose EquipMemoryMax is 0 keeps this
    // instance's current value.
    if (other.EquipMemoryMax != 0) {
      EquipMemoryMax = other.EquipMemoryMax;
    }
    if (other.StateMemoryMax != 0) {
      StateMemoryMax = other.StateMemoryMax;
    }
    if (other.TreeMemoryMax != 0) {
      TreeMemoryMax = other.TreeMemoryMax;
    }
    if (other.EquipMemoryCount != 0) {
      EquipMemoryCount = other.EquipMemoryCount;
    }
    if (other.StateMemoryCount != 0) {
      StateMemoryCount = other.StateMemoryCount;
    }
    if (other.TreeMemoryCount != 0) {
      TreeMemoryCount = other.TreeMemoryCount;
    }
    if (other.MaxWeaponIndex != 0) {
      MaxWeaponIndex = other.MaxWeaponIndex;
    }
    // Lists are concatenated, not replaced: merging [3] into [1,2] gives [1,2,3], and duplicates
    // are kept.
    soulequips_.Add(other.soulequips_);
    abilitys_.Add(other.abilitys_);
    unlockMaps_.Add(other.unlockMaps_);
    unlockPortrals_.Add(other.unlockPortrals_);
    // Combines both unknown-field sets, and the result can stay null when both are null.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      if (tag == 8) {
        EquipMemoryMax = input.ReadInt32();
      } else if (tag == 16) {
        StateMemoryMax = input.ReadInt32();
      } else if (tag == 24) {
        TreeMemoryMax = input.ReadInt32();
      } else if (tag == 32) {
        EquipMemoryCount = input.ReadInt32();
      } else if (tag == 40) {
        StateMemoryCount = input.ReadInt32();
      } else if (tag == 48) {
        TreeMemoryCount = input.ReadInt32();
      } else if (tag == 56) {
        MaxWeaponIndex = input.ReadInt32();
      } else if (tag == 66) {
        soulequips_.AddEntriesFrom(input, _repeated_soulequips_codec);
      } else if (tag == 74 || tag == 72) {
        abilitys_.AddEntriesFrom(input, _repeated_abilitys_codec);
      } else if (tag == 82 || tag == 80) {
        unlockMaps_.AddEntriesFrom(input, _repeated_unlockMaps_codec);
      } else if (tag == 90 || tag == 88) {
        unlockPortrals_.AddEntriesFrom(input, _repeated_unlockPortrals_codec);
      } else {
        // Any other tag, including a known field number sent with an unexpected wire type, is
        // stored unchanged so it can be written back.
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
      }
    }
  }

}

/// <summary>
/// Message with four repeated int32 fields (1, 2, 4 and 5) and two int32 scalars (3 and 6), in
/// which the scalar and list fields alternate in field order.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString()}")]
public sealed class blackTree : pb::IMessage<blackTree>
{
  /// <summary>
  /// Shared parser whose factory creates an empty blackTree for each parse.
  /// </summary>
  private static readonly pb::MessageParser<blackTree> _parser = new pb::MessageParser<blackTree>(() => new blackTree());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<blackTree> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Index 8 in the same descriptor list; it must match this message's position in the schema.
    get { return global::MessagesReflection.Descriptor.MessageTypes[8]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>Field number for the "cards" field.</summary>
  public const int CardsFieldNumber = 1;
  /// <summary>
  /// Tag 10 is field 1 with wire type 2, so the cards are written packed; the other list codecs
  /// follow the same pattern with 18, 34 and 42.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_cards_codec
      = pb::FieldCodec.ForInt32(10);
  private readonly pbc::RepeatedField<int> cards_ = new pbc::RepeatedField<int>();

  /// <summary>Field number for the "cardsInGame" field.</summary>
  public const int CardsInGameFieldNumber = 2;
  private static readonly pb::FieldCodec<int> _repeated_cardsInGame_codec
      = pb::FieldCodec.ForInt32(18);
  private readonly pbc::RepeatedField<int> cardsInGame_ = new pbc::RepeatedField<int>();

  /// <summary>Field number for the "level" field.</summary>
  public const int LevelFieldNumber = 3;
  private int level_;

  /// <summary>Field number for the "cardsInLevel" field.</summary>
  public const int CardsInLevelFieldNumber = 4;
  private static readonly pb::FieldCodec<int> _repeated_cardsInLevel_codec
      = pb::FieldCodec.ForInt32(34);
  private readonly pbc::RepeatedField<int> cardsInLevel_ = new pbc::RepeatedField<int>();

  /// <summary>Field number for the "randomCards" field.</summary>
  public const int RandomCardsFieldNumber = 5;
  private static readonly pb::FieldCodec<int> _repeated_randomCards_codec
      = pb::FieldCodec.ForInt32(42);
  private readonly pbc::RepeatedField<int> randomCards_ = new pbc::RepeatedField<int>();

  /// <summary>Field number for the "worldLevel" field.</summary>
  public const int WorldLevelFieldNumber = 6;
  private int worldLevel_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public blackTree() {
  }

  /// <summary>
  /// Clones the four lists and the unknown-field set, and copies the two scalars by value.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public blackTree(blackTree other) : this() {
    cards_ = other.cards_.Clone();
    cardsInGame_ = other.cardsInGame_.Clone();
    level_ = other.level_;
    cardsInLevel_ = other.cardsInLevel_.Clone();
    randomCards_ = other.randomCards_.Clone();
    worldLevel_ = other.worldLevel_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public blackTree Clone() {
    return new blackTree(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> Cards {
    get { return cards_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> CardsInGame {
    get { return cardsInGame_; }
  }

  /// <summary>
  /// A value of 0 is treated as unset: it is not serialized and does not overwrite during a merge.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Level {
    get { return level_; }
    set {
      level_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> CardsInLevel {
    get { return cardsInLevel_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> RandomCards {
    get { return randomCards_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int WorldLevel {
    get { return worldLevel_; }
    set {
      worldLevel_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as blackTree);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(blackTree other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if(!cards_.Equals(other.cards_)) return false;
    if(!cardsInGame_.Equals(other.cardsInGame_)) return false;
    if (Level != other.Level) return false;
    if(!cardsInLevel_.Equals(other.cardsInLevel_)) return false;
    if(!randomCards_.Equals(other.randomCards_)) return false;
    if (WorldLevel != other.WorldLevel) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // All four lists are mixed into the hash, while Level and WorldLevel are mixed in only when
    // non-zero, matching Equals.
    hash ^= cards_.GetHashCode();
    hash ^= cardsInGame_.GetHashCode();
    if (Level != 0) hash ^= Level.GetHashCode();
    hash ^= cardsInLevel_.GetHashCode();
    hash ^= randomCards_.GetHashCode();
    if (WorldLevel != 0) hash ^= WorldLevel.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Keeps strict field-number order by placing the scalar writes between the list writes: lists 1
  /// and 2, then Level as tag 24, then lists 4 and 5, then WorldLevel as tag 48.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    cards_.WriteTo(output, _repeated_cards_codec);
    cardsInGame_.WriteTo(output, _repeated_cardsInGame_codec);
    if (Level != 0) {
      // 24 is field 3 shifted left by 3 with wire type 0.
      output.WriteRawTag(24);
      output.WriteInt32(Level);
    }
    cardsInLevel_.WriteTo(output, _repeated_cardsInLevel_codec);
    randomCards_.WriteTo(output, _repeated_randomCards_codec);
    if (WorldLevel != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(WorldLevel);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  /// <summary>
  /// Follows the same order and skip rules as WriteTo; each non-zero scalar costs one tag byte plus
  /// its varint length.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    size += cards_.CalculateSize(_repeated_cards_codec);
    size += cardsInGame_.CalculateSize(_repeated_cardsInGame_codec);
    if (Level != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Level);
    }
    size += cardsInLevel_.CalculateSize(_repeated_cardsInLevel_codec);
    size += randomCards_.CalculateSize(_repeated_randomCards_codec);
    if (WorldLevel != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(WorldLevel);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// A null argument is ignored; lists are appended in order, and non-zero scalars replace the
  /// current values.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(blackTree other) {
    if (other == null) {
      return;
    }
    cards_.Add(other.cards_);
    cardsInGame_.Add(other.cardsInGame_);
    if (other.Level != 0) {
      Level = other.Level;
    }
    cardsInLevel_.Add(other.cardsInLevel_);
    randomCards_.Add(other.randomCards_);
    if (other.WorldLevel != 0) {
      WorldLevel = other.WorldLevel;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // The loop ends on tag 0. Level and WorldLevel keep the last value read when a tag repeats.
    while ((tag = input.ReadTag()) != 0) {
      // Each list accepts its packed tag (wire type 2) and its unpacked tag (wire type 0); for
      // example, 10 and 8 both feed the cards list.
      if (tag == 10 || tag == 8) {
        cards_.AddEntriesFrom(input, _repeated_cards_codec);
      } else if (tag == 18 || tag == 16) {
        cardsInGame_.AddEntriesFrom(input, _repeated_cardsInGame_codec);
      } else if (tag == 24) {
        Level = input.ReadInt32();
      } else if (tag == 34 || tag == 32) {
        cardsInLevel_.AddEntriesFrom(input, _repeated_cardsInLevel_codec);
      } else if (tag == 42 || tag == 40) {
        randomCards_.AddEntriesFrom(input, _repeated_randomCards_codec);
      } else if (tag == 48) {
        WorldLevel = input.ReadInt32();
      } else {
        // Unmatched tags go to the unknown-field set so that WriteTo can write them back.
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
      }
    }
  }

}
#endregion


#pragma warning restore 1591, 0612, 3021, 8981
#endregion
