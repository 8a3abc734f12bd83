#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>
/// Message made only of three repeated int32 fields with no scalars, so every merge path appends to
/// lists and none replaces a value.
/// </summary>
public sealed class playerRoguelike : pb::IMessage<playerRoguelike>
{
    /// <summary>
    /// The factory makes an empty instance, and parsing fills it through MergeFrom; the parser is
    /// static and shared by all callers.
    /// </summary>
    private static readonly pb::MessageParser<playerRoguelike> _parser = new pb::MessageParser<playerRoguelike>(() => new playerRoguelike());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; every use either checks for null
    /// or goes through static UnknownFieldSet helpers that take the current value.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public const int ListPlayerAbilityFieldNumber = 1;
    /// <summary>
    /// Tag 10 is (1 &lt;&lt; 3) | 2, the length-delimited wire type, so the list is written packed
    /// into one block; MergeFrom also accepts the unpacked tag 8.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_listPlayerAbility_codec
        = pb::FieldCodec.ForInt32(10);
    /// <summary>
    /// Readonly and exposed only through a getter, so callers change the list in place; only the
    /// copy constructor swaps in a new instance.
    /// </summary>
    private readonly pbc::RepeatedField<int> listPlayerAbility_ = new pbc::RepeatedField<int>();

    public const int ListEnemyAbilityFieldNumber = 2;
    private static readonly pb::FieldCodec<int> _repeated_listEnemyAbility_codec
        = pb::FieldCodec.ForInt32(18);
    private readonly pbc::RepeatedField<int> listEnemyAbility_ = new pbc::RepeatedField<int>();

    public const int ArrCurrPlayerPoolFieldNumber = 3;
    private static readonly pb::FieldCodec<int> _repeated_arrCurrPlayerPool_codec
        = pb::FieldCodec.ForInt32(26);
    private readonly pbc::RepeatedField<int> arrCurrPlayerPool_ = new pbc::RepeatedField<int>();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<playerRoguelike> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 22 selects this message's entry in the descriptor list held by MessagesReflection;
      // ToString's JSON output reads field names through it, so the index must name this same
      // message.
      get { return global::MessagesReflection.Descriptor.MessageTypes[22]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public playerRoguelike() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public playerRoguelike(playerRoguelike other) : this() {
      listPlayerAbility_ = other.listPlayerAbility_.Clone();
      listEnemyAbility_ = other.listEnemyAbility_.Clone();
      arrCurrPlayerPool_ = other.arrCurrPlayerPool_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public playerRoguelike Clone() {
      return new playerRoguelike(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> ListPlayerAbility {
      get { return listPlayerAbility_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> ListEnemyAbility {
      get { return listEnemyAbility_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> ArrCurrPlayerPool {
      get { return arrCurrPlayerPool_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as-cast yields null for any other type, which the typed overload turns into false.
      return Equals(other as playerRoguelike);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(playerRoguelike other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // RepeatedField equality compares count and elements in order, so [1, 2] and [2, 1] are not
      // equal.
      if(!listPlayerAbility_.Equals(other.listPlayerAbility_)) return false;
      if(!listEnemyAbility_.Equals(other.listEnemyAbility_)) return false;
      if(!arrCurrPlayerPool_.Equals(other.arrCurrPlayerPool_)) return false;
      // The static object.Equals returns true when both unknown-field sets are null.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in a hash for every field Equals compares, so two equal messages
      // always get equal hashes.
      int hash = 1;
      hash ^= listPlayerAbility_.GetHashCode();
      hash ^= listEnemyAbility_.GetHashCode();
      hash ^= arrCurrPlayerPool_.GetHashCode();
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
      // Fields go out in number order and an empty list writes no bytes; the list [1, 2, 300] is
      // written as tag 10, length 4, then the varints 1, 2 and the two bytes for 300.
      listPlayerAbility_.WriteTo(output, _repeated_listPlayerAbility_codec);
      listEnemyAbility_.WriteTo(output, _repeated_listEnemyAbility_codec);
      arrCurrPlayerPool_.WriteTo(output, _repeated_arrCurrPlayerPool_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      // Each term must match what WriteTo emits; for the list [1, 2, 300] this adds 1 tag byte, 1
      // length byte and 4 data bytes, 6 in all.
      size += listPlayerAbility_.CalculateSize(_repeated_listPlayerAbility_codec);
      size += listEnemyAbility_.CalculateSize(_repeated_listEnemyAbility_codec);
      size += arrCurrPlayerPool_.CalculateSize(_repeated_arrCurrPlayerPool_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(playerRoguelike other) {
      // Merging null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Add appends the other list's items, so merging {1, 2} into {3} gives {3, 1, 2}; no merge
      // ever removes an entry.
      listPlayerAbility_.Add(other.listPlayerAbility_);
      listEnemyAbility_.Add(other.listEnemyAbility_);
      arrCurrPlayerPool_.Add(other.arrCurrPlayerPool_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; content already present is
      // kept, so calling this on a filled instance appends to it.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // For an unrecognised tag the library reads that field's value and stores it, so it is
            // written again by a later WriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          // Both the packed tag 10 and the unpacked tag 8 are accepted; AddEntriesFrom checks the
          // wire type, so tag 8 followed by the varint 7 adds the single value 7.
          case 10:
          case 8: {
            listPlayerAbility_.AddEntriesFrom(input, _repeated_listPlayerAbility_codec);
            break;
          }
          // Same packed-or-unpacked pair as above, for field 2: 18 is (2 << 3) | 2 and 16 is (2 <<
          // 3) | 0.
          case 18:
          case 16: {
            listEnemyAbility_.AddEntriesFrom(input, _repeated_listEnemyAbility_codec);
            break;
          }
          // Field 3 pair: 26 is packed and 24 is one unpacked varint.
          case 26:
          case 24: {
            arrCurrPlayerPool_.AddEntriesFrom(input, _repeated_arrCurrPlayerPool_codec);
            break;
          }
        }
      }
    }

  }

/// <summary>
/// Message with two int lists, four int scalars and an int-to-int map; nothing in the code ties the
/// lengths of the two lists to each other.
/// </summary>
public sealed class playerUpgrade : pb::IMessage<playerUpgrade>
{
    private static readonly pb::MessageParser<playerUpgrade> _parser = new pb::MessageParser<playerUpgrade>(() => new playerUpgrade());
    private pb::UnknownFieldSet _unknownFields;

    public const int UpgradeAttrTypesFieldNumber = 1;
    private static readonly pb::FieldCodec<int> _repeated_upgradeAttrTypes_codec
        = pb::FieldCodec.ForInt32(10);
    private readonly pbc::RepeatedField<int> upgradeAttrTypes_ = new pbc::RepeatedField<int>();

    public const int UpgradeAttrValueFieldNumber = 2;
    private static readonly pb::FieldCodec<int> _repeated_upgradeAttrValue_codec
        = pb::FieldCodec.ForInt32(18);
    private readonly pbc::RepeatedField<int> upgradeAttrValue_ = new pbc::RepeatedField<int>();

    public const int CurSelectedAttrIdxFieldNumber = 3;
    /// <summary>
    /// Plain int32 scalar; 0 is its default and is never written to the wire.
    /// </summary>
    private int curSelectedAttrIdx_;

    public const int CurSelectedAttrTypeFieldNumber = 4;
    private int curSelectedAttrType_;

    public const int CurSelectedAttrValueFieldNumber = 5;
    private int curSelectedAttrValue_;

    public const int LastUpgradeLevelFieldNumber = 6;
    private int lastUpgradeLevel_;

    public const int AttrValuesFieldNumber = 7;
    /// <summary>
    /// Each map entry is written as a nested record with tag 58, which is (7 &lt;&lt; 3) | 2,
    /// holding the key under tag 8 and the value under tag 16; key 3 with value 5 encodes as 58, 4,
    /// 8, 3, 16, 5, six bytes.
    /// </summary>
    private static readonly pbc::MapField<int, int>.Codec _map_attrValues_codec
        = new pbc::MapField<int, int>.Codec(pb::FieldCodec.ForInt32(8), pb::FieldCodec.ForInt32(16), 58);
    /// <summary>
    /// Readonly like the lists; callers add, change and remove entries through the AttrValues
    /// getter.
    /// </summary>
    private readonly pbc::MapField<int, int> attrValues_ = new pbc::MapField<int, int>();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<playerUpgrade> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 23 selects this message's entry in the MessagesReflection descriptor list.
      get { return global::MessagesReflection.Descriptor.MessageTypes[23]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public playerUpgrade() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public playerUpgrade(playerUpgrade other) : this() {
      upgradeAttrTypes_ = other.upgradeAttrTypes_.Clone();
      upgradeAttrValue_ = other.upgradeAttrValue_.Clone();
      // Scalars are value copies; only the two lists and the map need Clone to be separated from
      // the source.
      curSelectedAttrIdx_ = other.curSelectedAttrIdx_;
      curSelectedAttrType_ = other.curSelectedAttrType_;
      curSelectedAttrValue_ = other.curSelectedAttrValue_;
      lastUpgradeLevel_ = other.lastUpgradeLevel_;
      attrValues_ = other.attrValues_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public playerUpgrade Clone() {
      return new playerUpgrade(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> UpgradeAttrTypes {
      get { return upgradeAttrTypes_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> UpgradeAttrValue {
      get { return upgradeAttrValue_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CurSelectedAttrIdx {
      get { return curSelectedAttrIdx_; }
      set {
        curSelectedAttrIdx_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CurSelectedAttrType {
      get { return curSelectedAttrType_; }
      set {
        curSelectedAttrType_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CurSelectedAttrValue {
      get { return curSelectedAttrValue_; }
      set {
        curSelectedAttrValue_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int LastUpgradeLevel {
      get { return lastUpgradeLevel_; }
      set {
        lastUpgradeLevel_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::MapField<int, int> AttrValues {
      get { return attrValues_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as playerUpgrade);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(playerUpgrade other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!upgradeAttrTypes_.Equals(other.upgradeAttrTypes_)) return false;
      if(!upgradeAttrValue_.Equals(other.upgradeAttrValue_)) return false;
      if (CurSelectedAttrIdx != other.CurSelectedAttrIdx) return false;
      if (CurSelectedAttrType != other.CurSelectedAttrType) return false;
      if (CurSelectedAttrValue != other.CurSelectedAttrValue) return false;
      if (LastUpgradeLevel != other.LastUpgradeLevel) return false;
      // Map equality compares key/value pairs regardless of insertion order.
      if (!AttrValues.Equals(other.AttrValues)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Zero scalars are skipped, and XOR with a zero hash would leave the value unchanged anyway,
      // so the result matches Equals either way.
      int hash = 1;
      hash ^= upgradeAttrTypes_.GetHashCode();
      hash ^= upgradeAttrValue_.GetHashCode();
      if (CurSelectedAttrIdx != 0) hash ^= CurSelectedAttrIdx.GetHashCode();
      if (CurSelectedAttrType != 0) hash ^= CurSelectedAttrType.GetHashCode();
      if (CurSelectedAttrValue != 0) hash ^= CurSelectedAttrValue.GetHashCode();
      if (LastUpgradeLevel != 0) hash ^= LastUpgradeLevel.GetHashCode();
      hash ^= AttrValues.GetHashCode();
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
      upgradeAttrTypes_.WriteTo(output, _repeated_upgradeAttrTypes_codec);
      upgradeAttrValue_.WriteTo(output, _repeated_upgradeAttrValue_codec);
      // Tag 24 is (3 << 3) | 0, a varint; a field left at 0 is omitted, and a reader that finds no
      // tag gets 0 anyway.
      if (CurSelectedAttrIdx != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(CurSelectedAttrIdx);
      }
      if (CurSelectedAttrType != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(CurSelectedAttrType);
      }
      if (CurSelectedAttrValue != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(CurSelectedAttrValue);
      }
      if (LastUpgradeLevel != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(LastUpgradeLevel);
      }
      // The map comes after fields 3 to 6, keeping field-number order; an empty map writes
      // nothing.
      attrValues_.WriteTo(output, _map_attrValues_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += upgradeAttrTypes_.CalculateSize(_repeated_upgradeAttrTypes_codec);
      size += upgradeAttrValue_.CalculateSize(_repeated_upgradeAttrValue_codec);
      if (CurSelectedAttrIdx != 0) {
        // One tag byte, since field numbers up to 15 fit in a single tag byte, plus the varint
        // length: 300 takes 2 bytes, giving 3, while any negative int32 takes 10 bytes, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurSelectedAttrIdx);
      }
      if (CurSelectedAttrType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurSelectedAttrType);
      }
      if (CurSelectedAttrValue != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurSelectedAttrValue);
      }
      if (LastUpgradeLevel != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LastUpgradeLevel);
      }
      // Adds the full size of each tag-58 record, including its tag and length prefix.
      size += attrValues_.CalculateSize(_map_attrValues_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(playerUpgrade other) {
      if (other == null) {
        return;
      }
      upgradeAttrTypes_.Add(other.upgradeAttrTypes_);
      upgradeAttrValue_.Add(other.upgradeAttrValue_);
      // Copies only nonzero values, so a merge can never reset a field to 0; to clear a field, set
      // the property directly.
      if (other.CurSelectedAttrIdx != 0) {
        CurSelectedAttrIdx = other.CurSelectedAttrIdx;
      }
      if (other.CurSelectedAttrType != 0) {
        CurSelectedAttrType = other.CurSelectedAttrType;
      }
      if (other.CurSelectedAttrValue != 0) {
        CurSelectedAttrValue = other.CurSelectedAttrValue;
      }
      if (other.LastUpgradeLevel != 0) {
        LastUpgradeLevel = other.LastUpgradeLevel;
      }
      // Map entries from other are added into this map; a key already present takes other's
      // value.
      attrValues_.MergeFrom(other.attrValues_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Same loop as in playerRoguelike: it stops when ReadTag returns 0 and keeps whatever this
      // instance already holds.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10:
          case 8: {
            upgradeAttrTypes_.AddEntriesFrom(input, _repeated_upgradeAttrTypes_codec);
            break;
          }
          case 18:
          case 16: {
            upgradeAttrValue_.AddEntriesFrom(input, _repeated_upgradeAttrValue_codec);
            break;
          }
          // A scalar tag that appears more than once is read each time, so the last value wins;
          // only the varint form is accepted, and any other wire type for field 3 falls to the
          // default branch.
          case 24: {
            CurSelectedAttrIdx = input.ReadInt32();
            break;
          }
          case 32: {
            CurSelectedAttrType = input.ReadInt32();
            break;
          }
          case 40: {
            CurSelectedAttrValue = input.ReadInt32();
            break;
          }
          case 48: {
            LastUpgradeLevel = input.ReadInt32();
            break;
          }
          // Each tag-58 record read here adds one entry to the map.
          case 58: {
            attrValues_.AddEntriesFrom(input, _map_attrValues_codec);
            break;
          }
        }
      }
    }

  }

/// <summary>
/// Message made only of six scalars, three int32 and three bool, so merging and writing skip each
/// one that is 0 or false.
/// </summary>
public sealed class achieve : pb::IMessage<achieve>
{
    private static readonly pb::MessageParser<achieve> _parser = new pb::MessageParser<achieve>(() => new achieve());
    private pb::UnknownFieldSet _unknownFields;

    public const int AchieveIDFieldNumber = 1;
    private int achieveID_;

    public const int SteamAchieveFieldNumber = 2;
    private bool steamAchieve_;

    public const int AchieveCountFieldNumber = 3;
    private int achieveCount_;

    public const int AchieveLimitFieldNumber = 4;
    private int achieveLimit_;

    public const int HasReachedFieldNumber = 5;
    private bool hasReached_;

    public const int HasGotFieldNumber = 6;
    private bool hasGot_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<achieve> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 24 selects this message's entry in the MessagesReflection descriptor list.
      get { return global::MessagesReflection.Descriptor.MessageTypes[24]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public achieve() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public achieve(achieve other) : this() {
      // Every field is a value type, so this field-by-field copy fully separates the clone; only
      // the unknown-field set needs its own Clone.
      achieveID_ = other.achieveID_;
      steamAchieve_ = other.steamAchieve_;
      achieveCount_ = other.achieveCount_;
      achieveLimit_ = other.achieveLimit_;
      hasReached_ = other.hasReached_;
      hasGot_ = other.hasGot_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public achieve Clone() {
      return new achieve(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AchieveID {
      get { return achieveID_; }
      set {
        achieveID_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool SteamAchieve {
      get { return steamAchieve_; }
      set {
        steamAchieve_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AchieveCount {
      get { return achieveCount_; }
      set {
        achieveCount_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int AchieveLimit {
      get { return achieveLimit_; }
      set {
        achieveLimit_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool HasReached {
      get { return hasReached_; }
      set {
        hasReached_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool HasGot {
      get { return hasGot_; }
      set {
        hasGot_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as achieve);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(achieve other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (AchieveID != other.AchieveID) return false;
      if (SteamAchieve != other.SteamAchieve) return false;
      if (AchieveCount != other.AchieveCount) return false;
      if (AchieveLimit != other.AchieveLimit) return false;
      if (HasReached != other.HasReached) return false;
      if (HasGot != other.HasGot) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (AchieveID != 0) hash ^= AchieveID.GetHashCode();
      // Comparing a bool to false reads as a test for true; a false flag adds nothing to the hash.
      if (SteamAchieve != false) hash ^= SteamAchieve.GetHashCode();
      if (AchieveCount != 0) hash ^= AchieveCount.GetHashCode();
      if (AchieveLimit != 0) hash ^= AchieveLimit.GetHashCode();
      if (HasReached != false) hash ^= HasReached.GetHashCode();
      if (HasGot != false) hash ^= HasGot.GetHashCode();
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
      if (AchieveID != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(AchieveID);
      }
      // Tag 16 is (2 << 3) | 0; a true bool is written as that tag and the single varint byte 1.
      if (SteamAchieve != false) {
        output.WriteRawTag(16);
        output.WriteBool(SteamAchieve);
      }
      if (AchieveCount != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(AchieveCount);
      }
      if (AchieveLimit != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(AchieveLimit);
      }
      if (HasReached != false) {
        output.WriteRawTag(40);
        output.WriteBool(HasReached);
      }
      if (HasGot != false) {
        output.WriteRawTag(48);
        output.WriteBool(HasGot);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (AchieveID != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AchieveID);
      }
      if (SteamAchieve != false) {
        // One tag byte plus one value byte, because a bool is only written when true.
        size += 1 + 1;
      }
      if (AchieveCount != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AchieveCount);
      }
      if (AchieveLimit != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(AchieveLimit);
      }
      if (HasReached != false) {
        size += 1 + 1;
      }
      if (HasGot != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(achieve other) {
      if (other == null) {
        return;
      }
      if (other.AchieveID != 0) {
        AchieveID = other.AchieveID;
      }
      // A merge can turn a flag on but never off: merging a message whose flag is false leaves
      // this message's true value in place.
      if (other.SteamAchieve != false) {
        SteamAchieve = other.SteamAchieve;
      }
      if (other.AchieveCount != 0) {
        AchieveCount = other.AchieveCount;
      }
      if (other.AchieveLimit != 0) {
        AchieveLimit = other.AchieveLimit;
      }
      if (other.HasReached != false) {
        HasReached = other.HasReached;
      }
      if (other.HasGot != false) {
        HasGot = other.HasGot;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Tags 8 to 48 in steps of 8 are fields 1 to 6 in varint form; a field sent with any other
      // wire type is kept as unknown.
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            AchieveID = input.ReadInt32();
            break;
          }
          case 16: {
            // ReadBool reads a varint and treats any nonzero value as true.
            SteamAchieve = input.ReadBool();
            break;
          }
          case 24: {
            AchieveCount = input.ReadInt32();
            break;
          }
          case 32: {
            AchieveLimit = input.ReadInt32();
            break;
          }
          case 40: {
            HasReached = input.ReadBool();
            break;
          }
          case 48: {
            // As with every scalar here, a repeated tag 48 overwrites the earlier value, so the
            // last one read stays.
            HasGot = input.ReadBool();
            break;
          }
        }
      }
    }

  }

#endregion


#endregion Designer generated code
