/*
 * Defines three protocol buffer message types, summonItem, logicPlayer and logicPlayerPlus, each
 * able to copy, compare, hash, size, write and read itself through the Google.Protobuf runtime.
 * Data enters through Parser or MergeFrom(CodedInputStream), which dispatches on each wire tag.
 * Data leaves through WriteTo, whose byte count CalculateSize must report exactly so a containing
 * message can prefix its length. Fields at their default (zero, false, empty string, null) are
 * skipped on write, so they cost no bytes and read back as defaults. Tags not recognised are kept
 * in _unknownFields and written back after the known fields, so a parse-then-write round trip
 * keeps them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
public sealed partial class summonItem : pb::IMessage<summonItem> {
  /// <summary>
  /// One shared parser for the type; its factory makes a fresh empty summonItem for each parse,
  /// which MergeFrom(CodedInputStream) then fills.
  /// </summary>
  private static readonly pb::MessageParser<summonItem> _parser = new pb::MessageParser<summonItem>(() => new summonItem());
  /// <summary>
  /// Holds wire fields whose tags this type does not know; it stays null until one is met, and
  /// every method below treats null as none.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<summonItem> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Returns entry 50 of the schema's message list; this index must match where summonItem sits
    // in MessagesReflection's descriptor, or reflection and JSON output will describe the wrong
    // message.
    get { return global::MessagesReflection.Descriptor.MessageTypes[50]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public summonItem() {
    // Calls the partial hook, which does nothing unless another part of this partial class
    // supplies a body.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public summonItem(summonItem other) : this() {
    sid_ = other.sid_;
    SrcPos = other.srcPos_ != null ? other.SrcPos.Clone() : null;
    // arrPos_ already holds an empty list from its initializer; here it is replaced by a clone of
    // other's list, so adding points to one message does not change the other's list.
    arrPos_ = other.arrPos_.Clone();
    level_ = other.level_;
    index_ = other.index_;
    delta_ = other.delta_;
    faceRight_ = other.faceRight_;
    parentRole_ = other.parentRole_;
    talentSkillSid_ = other.talentSkillSid_;
    // Copies the unknown fields as well, keeping null when other has none.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public summonItem Clone() {
    return new summonItem(this);
  }

  /// <summary>Field number for the "sid" field.</summary>
  public const int SidFieldNumber = 1;
  /// <summary>
  /// Field 1, written as a varint under tag 8 (1 &lt;&lt; 3 | 0); zero means unset and is never
  /// written.
  /// </summary>
  private int sid_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Sid {
    get { return sid_; }
    set {
      sid_ = value;
    }
  }

  /// <summary>Field number for the "src_pos" field.</summary>
  public const int SrcPosFieldNumber = 2;
  /// <summary>
  /// Field 2, a nested message under tag 18 (2 &lt;&lt; 3 | 2, length-delimited); null means
  /// absent, and the setter accepts null.
  /// </summary>
  private vint2 srcPos_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public vint2 SrcPos {
    get { return srcPos_; }
    set {
      srcPos_ = value;
    }
  }

  /// <summary>Field number for the "arr_pos" field.</summary>
  public const int ArrPosFieldNumber = 3;
  /// <summary>
  /// Codec for field 3: each vint2 is written as its own length-delimited record under tag 26 (3
  /// &lt;&lt; 3 | 2), so a list of three points produces three tag-26 records.
  /// </summary>
  private static readonly pb::FieldCodec<global::vint2> _repeated_arrPos_codec
      = pb::FieldCodec.ForMessage(26, global::vint2.Parser);
  /// <summary>
  /// Readonly and never null, so callers add or clear points through ArrPos instead of assigning a
  /// new list; an empty list writes nothing.
  /// </summary>
  private readonly pbc::RepeatedField<global::vint2> arrPos_ = new pbc::RepeatedField<global::vint2>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<global::vint2> ArrPos {
    get { return arrPos_; }
  }

  /// <summary>Field number for the "level" field.</summary>
  public const int LevelFieldNumber = 4;
  /// <summary>
  /// Fields 4 to 9 follow the same pattern as Sid: the wire tag is the field number times 8 plus
  /// the wire type 0, so Level is 32, Index 40, Delta 48, FaceRight 56, ParentRole 64 and
  /// TalentSkillSid 72.
  /// </summary>
  private int level_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Level {
    get { return level_; }
    set {
      level_ = value;
    }
  }

  /// <summary>Field number for the "index" field.</summary>
  public const int IndexFieldNumber = 5;
  private int index_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Index {
    get { return index_; }
    set {
      index_ = value;
    }
  }

  /// <summary>Field number for the "delta" field.</summary>
  public const int DeltaFieldNumber = 6;
  /// <summary>
  /// A negative Delta such as -1 is sign-extended to 64 bits on the wire and takes 10 bytes, which
  /// CalculateSize accounts for through ComputeInt32Size.
  /// </summary>
  private int delta_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Delta {
    get { return delta_; }
    set {
      delta_ = value;
    }
  }

  /// <summary>Field number for the "faceRight" field.</summary>
  public const int FaceRightFieldNumber = 7;
  /// <summary>
  /// Only true is written, as the single byte 1, so false and never-set cannot be told apart after
  /// a round trip.
  /// </summary>
  private bool faceRight_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool FaceRight {
    get { return faceRight_; }
    set {
      faceRight_ = value;
    }
  }

  /// <summary>Field number for the "parentRole" field.</summary>
  public const int ParentRoleFieldNumber = 8;
  private int parentRole_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ParentRole {
    get { return parentRole_; }
    set {
      parentRole_ = value;
    }
  }

  /// <summary>Field number for the "talentSkillSid" field.</summary>
  public const int TalentSkillSidFieldNumber = 9;
  private int talentSkillSid_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TalentSkillSid {
    get { return talentSkillSid_; }
    set {
      talentSkillSid_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The as cast turns a null or non-summonItem argument into null, which the typed overload
    // answers with false.
    return Equals(other as summonItem);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(summonItem other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Sid != other.Sid) return false;
    // object.Equals treats two nulls as equal and one null as unequal, and otherwise calls vint2's
    // Equals.
    if (!object.Equals(SrcPos, other.SrcPos)) return false;
    // RepeatedField equality compares count and elements in order, so the same points in another
    // order are unequal.
    if(!arrPos_.Equals(other.arrPos_)) return false;
    if (Level != other.Level) return false;
    if (Index != other.Index) return false;
    if (Delta != other.Delta) return false;
    if (FaceRight != other.FaceRight) return false;
    if (ParentRole != other.ParentRole) return false;
    if (TalentSkillSid != other.TalentSkillSid) return false;
    // Unknown fields take part in equality, so two messages with equal known fields but different
    // unrecognised data are unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each non-default field; an Int32 hashes to its own
    // value, so Level = 5 with Index = 5 gives 1 ^ 5 ^ 5 = 1, the same as an empty message.
    int hash = 1;
    if (Sid != 0) hash ^= Sid.GetHashCode();
    if (srcPos_ != null) hash ^= SrcPos.GetHashCode();
    // The list's hash is mixed in even when the list is empty.
    hash ^= arrPos_.GetHashCode();
    if (Level != 0) hash ^= Level.GetHashCode();
    if (Index != 0) hash ^= Index.GetHashCode();
    if (Delta != 0) hash ^= Delta.GetHashCode();
    if (FaceRight != false) hash ^= FaceRight.GetHashCode();
    if (ParentRole != 0) hash ^= ParentRole.GetHashCode();
    if (TalentSkillSid != 0) hash ^= TalentSkillSid.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as JSON text for debugging, using the descriptor for field names.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes known fields in field-number order, each as a tag byte then its value, skipping
  /// defaults, and appends unknown fields last. For Sid = 300 it emits 08 AC 02: tag 8, then 300 as
  /// a two-byte varint.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Sid != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(Sid);
    }
    if (srcPos_ != null) {
      output.WriteRawTag(18);
      // WriteMessage first writes SrcPos's length, taken from its size calculation, then its
      // bytes.
      output.WriteMessage(SrcPos);
    }
    // Writes every point, each under its own tag 26.
    arrPos_.WriteTo(output, _repeated_arrPos_codec);
    if (Level != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(Level);
    }
    if (Index != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(Index);
    }
    if (Delta != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(Delta);
    }
    if (FaceRight != false) {
      output.WriteRawTag(56);
      output.WriteBool(FaceRight);
    }
    if (ParentRole != 0) {
      output.WriteRawTag(64);
      output.WriteInt32(ParentRole);
    }
    if (TalentSkillSid != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(TalentSkillSid);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Must agree byte for byte with WriteTo: each present field costs one tag byte, since every
    // tag here is below 128, plus its value size. For Sid = 300 that is 1 + 2 = 3 bytes, matching
    // the 08 AC 02 that WriteTo emits.
    int size = 0;
    if (Sid != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Sid);
    }
    if (srcPos_ != null) {
      // ComputeMessageSize counts the nested message's length prefix as well as its body.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SrcPos);
    }
    size += arrPos_.CalculateSize(_repeated_arrPos_codec);
    if (Level != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Level);
    }
    if (Index != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Index);
    }
    if (Delta != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Delta);
    }
    if (FaceRight != false) {
      // One tag byte plus one byte for the value true.
      size += 1 + 1;
    }
    if (ParentRole != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParentRole);
    }
    if (TalentSkillSid != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TalentSkillSid);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(summonItem other) {
    if (other == null) {
      return;
    }
    if (other.Sid != 0) {
      Sid = other.Sid;
    }
    if (other.srcPos_ != null) {
      if (srcPos_ == null) {
        // Creates an empty vint2 to merge into when this side has none, so this message does not
        // end up pointing at other's instance.
        srcPos_ = new global::vint2();
      }
      SrcPos.MergeFrom(other.SrcPos);
    }
    // Appends other's points after this message's own; merging the same source twice repeats its
    // points.
    arrPos_.Add(other.arrPos_);
    if (other.Level != 0) {
      Level = other.Level;
    }
    if (other.Index != 0) {
      Index = other.Index;
    }
    if (other.Delta != 0) {
      Delta = other.Delta;
    }
    if (other.FaceRight != false) {
      FaceRight = other.FaceRight;
    }
    if (other.ParentRole != 0) {
      ParentRole = other.ParentRole;
    }
    if (other.TalentSkillSid != 0) {
      TalentSkillSid = other.TalentSkillSid;
    }
    // Combines both unknown sets; the result stays null only if both are null.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Stores the field in the unknown set, creating the set on first use, so WriteTo can
          // emit it back.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          Sid = input.ReadInt32();
          break;
        }
        case 18: {
          // Reuses an existing SrcPos, so a second tag-18 record merges into the first instead of
          // replacing it.
          if (srcPos_ == null) {
            srcPos_ = new global::vint2();
          }
          input.ReadMessage(srcPos_);
          break;
        }
        case 26: {
          // Reads one vint2 from this tag-26 record and appends it.
          arrPos_.AddEntriesFrom(input, _repeated_arrPos_codec);
          break;
        }
        case 32: {
          Level = input.ReadInt32();
          break;
        }
        case 40: {
          Index = input.ReadInt32();
          break;
        }
        case 48: {
          Delta = input.ReadInt32();
          break;
        }
        case 56: {
          FaceRight = input.ReadBool();
          break;
        }
        case 64: {
          ParentRole = input.ReadInt32();
          break;
        }
        case 72: {
          TalentSkillSid = input.ReadInt32();
          break;
        }
      }
    }
  }
}

public sealed partial class logicPlayer : pb::IMessage<logicPlayer> {
  private static readonly pb::MessageParser<logicPlayer> _parser = new pb::MessageParser<logicPlayer>(() => new logicPlayer());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<logicPlayer> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Entry 51 of the schema's message list; it must match logicPlayer's position in
    // MessagesReflection's descriptor.
    get { return global::MessagesReflection.Descriptor.MessageTypes[51]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicPlayer() {
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicPlayer(logicPlayer other) : this() {
    survivalTime_ = other.survivalTime_;
    // Clones BaseActor so the copy can be changed without touching other's actor; a null actor
    // stays null.
    BaseActor = other.baseActor_ != null ? other.BaseActor.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicPlayer Clone() {
    return new logicPlayer(this);
  }

  /// <summary>Field number for the "survivalTime" field.</summary>
  public const int SurvivalTimeFieldNumber = 1;
  /// <summary>
  /// Field 1, varint under tag 8; written only when non-zero.
  /// </summary>
  private int survivalTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SurvivalTime {
    get { return survivalTime_; }
    set {
      survivalTime_ = value;
    }
  }

  /// <summary>Field number for the "baseActor" field.</summary>
  public const int BaseActorFieldNumber = 2;
  /// <summary>
  /// Field 2, a nested logicActor under tag 18 (2 &lt;&lt; 3 | 2); null means no actor, and nothing
  /// is written for it.
  /// </summary>
  private logicActor baseActor_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicActor BaseActor {
    get { return baseActor_; }
    set {
      baseActor_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as logicPlayer);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(logicPlayer other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (SurvivalTime != other.SurvivalTime) return false;
    // Calls logicActor's Equals when both sides are non-null; two null actors count as equal.
    if (!object.Equals(BaseActor, other.BaseActor)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // XOR of the non-default fields' hashes, starting from 1, so an empty logicPlayer hashes to 1.
    int hash = 1;
    if (SurvivalTime != 0) hash ^= SurvivalTime.GetHashCode();
    if (baseActor_ != null) hash ^= BaseActor.GetHashCode();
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
    if (SurvivalTime != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(SurvivalTime);
    }
    if (baseActor_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(BaseActor);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // For SurvivalTime = 5 and no actor: 1 tag byte plus 1 value byte gives 2, matching WriteTo; a
    // negative SurvivalTime costs 1 + 10 = 11.
    int size = 0;
    if (SurvivalTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SurvivalTime);
    }
    if (baseActor_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseActor);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(logicPlayer other) {
    if (other == null) {
      return;
    }
    if (other.SurvivalTime != 0) {
      SurvivalTime = other.SurvivalTime;
    }
    if (other.baseActor_ != null) {
      if (baseActor_ == null) {
        baseActor_ = new logicActor();
      }
      BaseActor.MergeFrom(other.BaseActor);
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Loops until ReadTag returns 0. Tag 18 merges into an existing actor rather than replacing
    // it, and any other tag goes to the unknown set.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          SurvivalTime = input.ReadInt32();
          break;
        }
        case 18: {
          if (baseActor_ == null) {
            baseActor_ = new logicActor();
          }
          input.ReadMessage(baseActor_);
          break;
        }
      }
    }
  }
}

public sealed partial class logicPlayerPlus : pb::IMessage<logicPlayerPlus> {
  private static readonly pb::MessageParser<logicPlayerPlus> _parser = new pb::MessageParser<logicPlayerPlus>(() => new logicPlayerPlus());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<logicPlayerPlus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Entry 52 of the schema's message list; it must match logicPlayerPlus's position in
    // MessagesReflection's descriptor.
    get { return global::MessagesReflection.Descriptor.MessageTypes[52]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicPlayerPlus() {
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicPlayerPlus(logicPlayerPlus other) : this() {
    survivalTime_ = other.survivalTime_;
    // The actor is cloned as in logicPlayer. The string is copied by reference, and since .NET
    // strings are immutable, neither message can alter the other's through it.
    BaseActor = other.baseActor_ != null ? other.BaseActor.Clone() : null;
    testNum_ = other.testNum_;
    testStr_ = other.testStr_;
    testBoolean_ = other.testBoolean_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicPlayerPlus Clone() {
    return new logicPlayerPlus(this);
  }

  /// <summary>Field number for the "survivalTime" field.</summary>
  public const int SurvivalTimeFieldNumber = 1;
  private int survivalTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SurvivalTime {
    get { return survivalTime_; }
    set {
      survivalTime_ = value;
    }
  }

  /// <summary>Field number for the "baseActor" field.</summary>
  public const int BaseActorFieldNumber = 2;
  private logicActor baseActor_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicActor BaseActor {
    get { return baseActor_; }
    set {
      baseActor_ = value;
    }
  }

  /// <summary>Field number for the "testNum" field.</summary>
  public const int TestNumFieldNumber = 3;
  /// <summary>
  /// Field 3, varint under tag 24 (3 &lt;&lt; 3 | 0).
  /// </summary>
  private int testNum_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TestNum {
    get { return testNum_; }
    set {
      testNum_ = value;
    }
  }

  /// <summary>Field number for the "testStr" field.</summary>
  public const int TestStrFieldNumber = 4;
  /// <summary>
  /// Starts as empty rather than null, so the Length checks in GetHashCode, WriteTo, CalculateSize
  /// and MergeFrom always have a non-null value.
  /// </summary>
  private string testStr_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string TestStr {
    get { return testStr_; }
    set {
      // Throws ArgumentNullException on null, keeping testStr_ non-null; assign an empty string to
      // clear the field.
      testStr_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "testBoolean" field.</summary>
  public const int TestBooleanFieldNumber = 5;
  /// <summary>
  /// Field 5, tag 40; only true is written.
  /// </summary>
  private bool testBoolean_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool TestBoolean {
    get { return testBoolean_; }
    set {
      testBoolean_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as logicPlayerPlus);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(logicPlayerPlus other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (SurvivalTime != other.SurvivalTime) return false;
    if (!object.Equals(BaseActor, other.BaseActor)) return false;
    if (TestNum != other.TestNum) return false;
    // String == compares content ordinally, not references.
    if (TestStr != other.TestStr) return false;
    if (TestBoolean != other.TestBoolean) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (SurvivalTime != 0) hash ^= SurvivalTime.GetHashCode();
    if (baseActor_ != null) hash ^= BaseActor.GetHashCode();
    if (TestNum != 0) hash ^= TestNum.GetHashCode();
    // An empty string counts as unset and is left out of the hash, just as it is left off the
    // wire.
    if (TestStr.Length != 0) hash ^= TestStr.GetHashCode();
    if (TestBoolean != false) hash ^= TestBoolean.GetHashCode();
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
    if (SurvivalTime != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(SurvivalTime);
    }
    if (baseActor_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(BaseActor);
    }
    if (TestNum != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(TestNum);
    }
    // Writes tag 34 (4 << 3 | 2), then a length prefix and the UTF-8 bytes.
    if (TestStr.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(TestStr);
    }
    if (TestBoolean != false) {
      output.WriteRawTag(40);
      output.WriteBool(TestBoolean);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (SurvivalTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SurvivalTime);
    }
    if (baseActor_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseActor);
    }
    if (TestNum != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TestNum);
    }
    if (TestStr.Length != 0) {
      // Counts the length prefix plus the UTF-8 byte count, not the character count. With its tag,
      // "ab" costs 1 + 1 + 2 = 4 bytes, while characters outside ASCII take two or more bytes
      // each.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(TestStr);
    }
    if (TestBoolean != false) {
      // One tag byte plus one byte for true.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(logicPlayerPlus other) {
    if (other == null) {
      return;
    }
    if (other.SurvivalTime != 0) {
      SurvivalTime = other.SurvivalTime;
    }
    if (other.baseActor_ != null) {
      if (baseActor_ == null) {
        baseActor_ = new logicActor();
      }
      BaseActor.MergeFrom(other.BaseActor);
    }
    if (other.TestNum != 0) {
      TestNum = other.TestNum;
    }
    // An empty string in other does not clear this message's TestStr; only a non-empty value
    // overwrites it.
    if (other.TestStr.Length != 0) {
      TestStr = other.TestStr;
    }
    if (other.TestBoolean != false) {
      TestBoolean = other.TestBoolean;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    // Reads tags until ReadTag returns 0; a tag with an unexpected wire type for a known field
    // goes to the unknown set, and a repeated scalar keeps its last value.
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          SurvivalTime = input.ReadInt32();
          break;
        }
        case 18: {
          if (baseActor_ == null) {
            baseActor_ = new logicActor();
          }
          // Merges into an existing actor, so two tag-18 records combine instead of the second
          // replacing the first.
          input.ReadMessage(baseActor_);
          break;
        }
        case 24: {
          TestNum = input.ReadInt32();
          break;
        }
        case 34: {
          // ReadString decodes UTF-8 into a non-null string, so the setter's null check is
          // satisfied here.
          TestStr = input.ReadString();
          break;
        }
        case 40: {
          TestBoolean = input.ReadBool();
          break;
        }
      }
    }
  }
}

#endregion
