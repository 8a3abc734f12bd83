/*
 * Defines three protobuf messages, logicActor, logicMonster and logicBuilding, each keeping its
 * fields in private backing members and encoding them to and from the protobuf wire format. A
 * logicMonster nests a logicActor, and both logicActor and logicBuilding nest a logicElement, so
 * cloning, equality, hashing, sizing, writing and merging all recurse into those nested messages.
 * Writing emits only fields that differ from their default, and CalculateSize must match WriteTo
 * byte for byte, because a nested message is written behind a length prefix taken from its
 * computed size. Tags a reader does not recognize are kept in an unknown-field set and written
 * back at the end, so such data survives a read and write round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>
///*
///实体类
/// </summary>
public sealed partial class logicActor : pb::IMessage<logicActor>
{
  /// <summary>
  /// The parser builds each message with the parameterless constructor and then fills it from
  /// input, so that constructor must leave every field at its default.
  /// </summary>
  private static readonly pb::MessageParser<logicActor> _parser = new pb::MessageParser<logicActor>(() => new logicActor());
  /// <summary>
  /// Stays null until an unrecognized tag is read or merged in; every method that touches it checks
  /// for null first, and WriteTo emits it after all known fields.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<logicActor> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Looks the descriptor up by position 31 in the file descriptor's message list; the JSON
    // rendering in ToString reads field names and types through it.
    get { return global::MessagesReflection.Descriptor.MessageTypes[31]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicActor() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicActor(logicActor other) : this() {
    cfgId_ = other.cfgId_;
    attrs_ = other.attrs_.Clone();
    LastFramePos = other.lastFramePos_ != null ? other.LastFramePos.Clone() : null;
    exp_ = other.exp_;
    rigor_ = other.rigor_;
    lastSkillTarget_ = other.lastSkillTarget_;
    lastAtkMeActor_ = other.lastAtkMeActor_;
    showShadow_ = other.showShadow_;
    BaseElement = other.baseElement_ != null ? other.BaseElement.Clone() : null;
    // Unknown fields are copied as well, so the clone writes the same bytes as the source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicActor Clone() {
    return new logicActor(this);
  }

  /// <summary>Field number for the "cfgId" field.</summary>
  public const int CfgIdFieldNumber = 1;
  private int cfgId_;
  /// <summary>
  ///*基础配置ID 
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CfgId {
    get { return cfgId_; }
    set {
      cfgId_ = value;
    }
  }

  /// <summary>Field number for the "attrs" field.</summary>
  public const int AttrsFieldNumber = 2;
  /// <summary>
  /// Tag 18 is field 2 with wire type 2, computed as (2 &lt;&lt; 3) | 2, so the attrs values are
  /// written packed into one length-delimited block.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_attrs_codec
      = pb::FieldCodec.ForInt32(18);
  /// <summary>
  /// Readonly: callers change the list through Attrs but cannot replace it, so Attrs is never null
  /// and needs no setter.
  /// </summary>
  private readonly pbc::RepeatedField<int> attrs_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> Attrs {
    get { return attrs_; }
  }

  /// <summary>Field number for the "lastFramePos" field.</summary>
  public const int LastFramePosFieldNumber = 3;
  /// <summary>
  /// Null means the field is absent; WriteTo, CalculateSize and GetHashCode skip it then, while
  /// reading or merging creates it on demand.
  /// </summary>
  private global::vint2 lastFramePos_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::vint2 LastFramePos {
    get { return lastFramePos_; }
    set {
      lastFramePos_ = value;
    }
  }

  /// <summary>Field number for the "exp" field.</summary>
  public const int ExpFieldNumber = 4;
  private int exp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Exp {
    get { return exp_; }
    set {
      exp_ = value;
    }
  }

  /// <summary>Field number for the "rigor" field.</summary>
  public const int RigorFieldNumber = 5;
  private int rigor_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Rigor {
    get { return rigor_; }
    set {
      rigor_ = value;
    }
  }

  /// <summary>Field number for the "lastSkillTarget" field.</summary>
  public const int LastSkillTargetFieldNumber = 6;
  private int lastSkillTarget_;
  /// <summary>
  ///*最后受击的敌对目标
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int LastSkillTarget {
    get { return lastSkillTarget_; }
    set {
      lastSkillTarget_ = value;
    }
  }

  /// <summary>Field number for the "lastAtkMeActor" field.</summary>
  public const int LastAtkMeActorFieldNumber = 7;
  private int lastAtkMeActor_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int LastAtkMeActor {
    get { return lastAtkMeActor_; }
    set {
      lastAtkMeActor_ = value;
    }
  }

  /// <summary>Field number for the "showShadow" field.</summary>
  public const int ShowShadowFieldNumber = 8;
  private bool showShadow_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool ShowShadow {
    get { return showShadow_; }
    set {
      showShadow_ = value;
    }
  }

  /// <summary>Field number for the "baseElement" field.</summary>
  public const int BaseElementFieldNumber = 9;
  private global::logicElement baseElement_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::logicElement BaseElement {
    get { return baseElement_; }
    set {
      baseElement_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The as-cast yields null for any other type, which the typed overload then reports as
    // unequal.
    return Equals(other as logicActor);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(logicActor other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (CfgId != other.CfgId) return false;
    // The attrs lists must hold the same values in the same order; [1, 2] and [2, 1] are unequal.
    if(!attrs_.Equals(other.attrs_)) return false;
    if (!object.Equals(LastFramePos, other.LastFramePos)) return false;
    if (Exp != other.Exp) return false;
    if (Rigor != other.Rigor) return false;
    if (LastSkillTarget != other.LastSkillTarget) return false;
    if (LastAtkMeActor != other.LastAtkMeActor) return false;
    if (ShowShadow != other.ShowShadow) return false;
    if (!object.Equals(BaseElement, other.BaseElement)) return false;
    // Unknown fields count too, so two messages read from inputs that differ only in unrecognized
    // tags are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each non-default field, mirroring Equals so that equal
    // messages produce equal hashes; the attrs hash is mixed in even when the list is empty.
    int hash = 1;
    if (CfgId != 0) hash ^= CfgId.GetHashCode();
    hash ^= attrs_.GetHashCode();
    if (lastFramePos_ != null) hash ^= LastFramePos.GetHashCode();
    if (Exp != 0) hash ^= Exp.GetHashCode();
    if (Rigor != 0) hash ^= Rigor.GetHashCode();
    if (LastSkillTarget != 0) hash ^= LastSkillTarget.GetHashCode();
    if (LastAtkMeActor != 0) hash ^= LastAtkMeActor.GetHashCode();
    if (ShowShadow != false) hash ^= ShowShadow.GetHashCode();
    if (baseElement_ != null) hash ^= BaseElement.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as JSON through the library formatter, for logging and debugging.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (CfgId != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(CfgId);
    }
    // Writes nothing for an empty list; otherwise one packed block under tag 18.
    attrs_.WriteTo(output, _repeated_attrs_codec);
    if (lastFramePos_ != null) {
      output.WriteRawTag(26);
      // WriteMessage puts the nested message's length before its bytes, and that length comes from
      // the nested CalculateSize.
      output.WriteMessage(LastFramePos);
    }
    if (Exp != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(Exp);
    }
    if (Rigor != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(Rigor);
    }
    if (LastSkillTarget != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(LastSkillTarget);
    }
    if (LastAtkMeActor != 0) {
      output.WriteRawTag(56);
      output.WriteInt32(LastAtkMeActor);
    }
    if (ShowShadow != false) {
      output.WriteRawTag(64);
      output.WriteBool(ShowShadow);
    }
    if (baseElement_ != null) {
      output.WriteRawTag(74);
      output.WriteMessage(BaseElement);
    }
    if (_unknownFields != null) {
      // Unknown fields always go last, after every known field, whatever position they held in the
      // input.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (CfgId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CfgId);
    }
    size += attrs_.CalculateSize(_repeated_attrs_codec);
    if (lastFramePos_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LastFramePos);
    }
    if (Exp != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Exp);
    }
    if (Rigor != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Rigor);
    }
    if (LastSkillTarget != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(LastSkillTarget);
    }
    if (LastAtkMeActor != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(LastAtkMeActor);
    }
    if (ShowShadow != false) {
      // A bool is one tag byte plus one value byte, so no size call is needed.
      size += 1 + 1;
    }
    if (baseElement_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseElement);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(logicActor other) {
    if (other == null) {
      return;
    }
    if (other.CfgId != 0) {
      CfgId = other.CfgId;
    }
    // Repeated values are appended, not replaced: merging attrs [1, 2] into [3] yields [3, 1, 2].
    attrs_.Add(other.attrs_);
    if (other.lastFramePos_ != null) {
      // The nested message is merged field by field into the existing one, and created empty first
      // when this side has none, so this message never holds other's instance.
      if (lastFramePos_ == null) {
        LastFramePos = new global::vint2();
      }
      LastFramePos.MergeFrom(other.LastFramePos);
    }
    if (other.Exp != 0) {
      Exp = other.Exp;
    }
    if (other.Rigor != 0) {
      Rigor = other.Rigor;
    }
    if (other.LastSkillTarget != 0) {
      LastSkillTarget = other.LastSkillTarget;
    }
    if (other.LastAtkMeActor != 0) {
      LastAtkMeActor = other.LastAtkMeActor;
    }
    if (other.ShowShadow != false) {
      ShowShadow = other.ShowShadow;
    }
    if (other.baseElement_ != null) {
      if (baseElement_ == null) {
        BaseElement = new global::logicElement();
      }
      BaseElement.MergeFrom(other.BaseElement);
    }
    // Unknown fields from both sides are combined into this message's set.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag without a case, including a known field number with an unexpected wire type
          // such as 9, is stored in the unknown-field set so WriteTo can re-emit it.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          CfgId = input.ReadInt32();
          break;
        }
        // Both encodings of field 2 are accepted: 18 is a packed block and 16 a single unpacked
        // varint, and AddEntriesFrom appends to attrs in either case.
        case 18:
        case 16: {
          attrs_.AddEntriesFrom(input, _repeated_attrs_codec);
          break;
        }
        case 26: {
          // Created only when absent, so a second occurrence of tag 26 merges into the values
          // already read.
          if (lastFramePos_ == null) {
            LastFramePos = new global::vint2();
          }
          input.ReadMessage(LastFramePos);
          break;
        }
        case 32: {
          Exp = input.ReadInt32();
          break;
        }
        case 40: {
          Rigor = input.ReadInt32();
          break;
        }
        case 48: {
          LastSkillTarget = input.ReadInt32();
          break;
        }
        case 56: {
          LastAtkMeActor = input.ReadInt32();
          break;
        }
        case 64: {
          ShowShadow = input.ReadBool();
          break;
        }
        case 74: {
          if (baseElement_ == null) {
            BaseElement = new global::logicElement();
          }
          input.ReadMessage(BaseElement);
          break;
        }
      }
    }
  }

}

/// <summary>
///*
///怪物
/// </summary>
public sealed partial class logicMonster : pb::IMessage<logicMonster>
{
  private static readonly pb::MessageParser<logicMonster> _parser = new pb::MessageParser<logicMonster>(() => new logicMonster());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<logicMonster> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Position 32 in the file descriptor's message list, right after logicActor at 31.
    get { return global::MessagesReflection.Descriptor.MessageTypes[32]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicMonster() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicMonster(logicMonster other) : this() {
    BornPos = other.bornPos_ != null ? other.BornPos.Clone() : null;
    autoDisappearTime_ = other.autoDisappearTime_;
    state_ = other.state_;
    playerHitMeDelta_ = other.playerHitMeDelta_;
    BaseActor = other.baseActor_ != null ? other.BaseActor.Clone() : null;
    sleep_ = other.sleep_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicMonster Clone() {
    return new logicMonster(this);
  }

  /// <summary>Field number for the "bornPos" field.</summary>
  public const int BornPosFieldNumber = 1;
  private global::vint2 bornPos_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::vint2 BornPos {
    get { return bornPos_; }
    set {
      bornPos_ = value;
    }
  }

  /// <summary>Field number for the "autoDisappearTime" field.</summary>
  public const int AutoDisappearTimeFieldNumber = 2;
  private int autoDisappearTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int AutoDisappearTime {
    get { return autoDisappearTime_; }
    set {
      autoDisappearTime_ = value;
    }
  }

  /// <summary>Field number for the "state" field.</summary>
  public const int StateFieldNumber = 3;
  private int state_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int State {
    get { return state_; }
    set {
      state_ = value;
    }
  }

  /// <summary>Field number for the "playerHitMeDelta" field.</summary>
  public const int PlayerHitMeDeltaFieldNumber = 5;
  /// <summary>
  /// Field number 4 is not used, so numbering jumps from 3 to 5; a field-4 value met while reading
  /// lands in the unknown-field set.
  /// </summary>
  private int playerHitMeDelta_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int PlayerHitMeDelta {
    get { return playerHitMeDelta_; }
    set {
      playerHitMeDelta_ = value;
    }
  }

  /// <summary>Field number for the "baseActor" field.</summary>
  public const int BaseActorFieldNumber = 6;
  /// <summary>
  /// The embedded logicActor travels, with all its own fields, inside field 6 as one
  /// length-delimited block.
  /// </summary>
  private global::logicActor baseActor_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::logicActor BaseActor {
    get { return baseActor_; }
    set {
      baseActor_ = value;
    }
  }

  /// <summary>Field number for the "sleep" field.</summary>
  public const int SleepFieldNumber = 7;
  private bool sleep_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Sleep {
    get { return sleep_; }
    set {
      sleep_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as logicMonster);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(logicMonster other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(BornPos, other.BornPos)) return false;
    if (AutoDisappearTime != other.AutoDisappearTime) return false;
    if (State != other.State) return false;
    if (PlayerHitMeDelta != other.PlayerHitMeDelta) return false;
    if (!object.Equals(BaseActor, other.BaseActor)) return false;
    if (Sleep != other.Sleep) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Same XOR scheme as logicActor; a non-null BaseActor contributes its own combined hash, which
    // already folds in its nested fields.
    int hash = 1;
    if (bornPos_ != null) hash ^= BornPos.GetHashCode();
    if (AutoDisappearTime != 0) hash ^= AutoDisappearTime.GetHashCode();
    if (State != 0) hash ^= State.GetHashCode();
    if (PlayerHitMeDelta != 0) hash ^= PlayerHitMeDelta.GetHashCode();
    if (baseActor_ != null) hash ^= BaseActor.GetHashCode();
    if (Sleep != false) hash ^= Sleep.GetHashCode();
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
    if (bornPos_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(BornPos);
    }
    if (AutoDisappearTime != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(AutoDisappearTime);
    }
    if (State != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(State);
    }
    if (PlayerHitMeDelta != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(PlayerHitMeDelta);
    }
    if (baseActor_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(BaseActor);
    }
    if (Sleep != false) {
      output.WriteRawTag(56);
      output.WriteBool(Sleep);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (bornPos_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BornPos);
    }
    if (AutoDisappearTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(AutoDisappearTime);
    }
    if (State != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(State);
    }
    if (PlayerHitMeDelta != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(PlayerHitMeDelta);
    }
    if (baseActor_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseActor);
    }
    if (Sleep != false) {
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(logicMonster other) {
    if (other == null) {
      return;
    }
    if (other.bornPos_ != null) {
      if (bornPos_ == null) {
        BornPos = new global::vint2();
      }
      BornPos.MergeFrom(other.BornPos);
    }
    if (other.AutoDisappearTime != 0) {
      AutoDisappearTime = other.AutoDisappearTime;
    }
    if (other.State != 0) {
      State = other.State;
    }
    if (other.PlayerHitMeDelta != 0) {
      PlayerHitMeDelta = other.PlayerHitMeDelta;
    }
    if (other.baseActor_ != null) {
      // Creating an empty actor first lets logicActor.MergeFrom apply its own rules, so the
      // incoming actor's attrs are appended to an empty list.
      if (baseActor_ == null) {
        BaseActor = new global::logicActor();
      }
      BaseActor.MergeFrom(other.BaseActor);
    }
    if (other.Sleep != false) {
      Sleep = other.Sleep;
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
        case 10: {
          if (bornPos_ == null) {
            BornPos = new global::vint2();
          }
          input.ReadMessage(BornPos);
          break;
        }
        case 16: {
          AutoDisappearTime = input.ReadInt32();
          break;
        }
        case 24: {
          State = input.ReadInt32();
          break;
        }
        case 40: {
          PlayerHitMeDelta = input.ReadInt32();
          break;
        }
        case 50: {
          // An existing BaseActor is reused, so attrs from an earlier occurrence of tag 50 are
          // kept and the new ones appended after them.
          if (baseActor_ == null) {
            BaseActor = new global::logicActor();
          }
          input.ReadMessage(BaseActor);
          break;
        }
        case 56: {
          Sleep = input.ReadBool();
          break;
        }
      }
    }
  }

}

/// <summary>
///*
///建筑
/// </summary>
public sealed partial class logicBuilding : pb::IMessage<logicBuilding>
{
  private static readonly pb::MessageParser<logicBuilding> _parser = new pb::MessageParser<logicBuilding>(() => new logicBuilding());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<logicBuilding> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Position 33 in the file descriptor's message list, following logicMonster at 32.
    get { return global::MessagesReflection.Descriptor.MessageTypes[33]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicBuilding() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicBuilding(logicBuilding other) : this() {
    cfgId_ = other.cfgId_;
    hurtEnergy_ = other.hurtEnergy_;
    BaseElement = other.baseElement_ != null ? other.BaseElement.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicBuilding Clone() {
    return new logicBuilding(this);
  }

  /// <summary>Field number for the "cfgId" field.</summary>
  public const int CfgIdFieldNumber = 1;
  private int cfgId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CfgId {
    get { return cfgId_; }
    set {
      cfgId_ = value;
    }
  }

  /// <summary>Field number for the "hurtEnergy" field.</summary>
  public const int HurtEnergyFieldNumber = 2;
  private int hurtEnergy_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int HurtEnergy {
    get { return hurtEnergy_; }
    set {
      hurtEnergy_ = value;
    }
  }

  /// <summary>Field number for the "baseElement" field.</summary>
  public const int BaseElementFieldNumber = 3;
  private global::logicElement baseElement_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::logicElement BaseElement {
    get { return baseElement_; }
    set {
      baseElement_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as logicBuilding);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(logicBuilding other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (CfgId != other.CfgId) return false;
    if (HurtEnergy != other.HurtEnergy) return false;
    if (!object.Equals(BaseElement, other.BaseElement)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (CfgId != 0) hash ^= CfgId.GetHashCode();
    if (HurtEnergy != 0) hash ^= HurtEnergy.GetHashCode();
    if (baseElement_ != null) hash ^= BaseElement.GetHashCode();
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
    if (CfgId != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(CfgId);
    }
    if (HurtEnergy != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(HurtEnergy);
    }
    if (baseElement_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(BaseElement);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (CfgId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CfgId);
    }
    if (HurtEnergy != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(HurtEnergy);
    }
    if (baseElement_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseElement);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(logicBuilding other) {
    if (other == null) {
      return;
    }
    if (other.CfgId != 0) {
      CfgId = other.CfgId;
    }
    if (other.HurtEnergy != 0) {
      HurtEnergy = other.HurtEnergy;
    }
    if (other.baseElement_ != null) {
      if (baseElement_ == null) {
        BaseElement = new global::logicElement();
      }
      BaseElement.MergeFrom(other.BaseElement);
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
          CfgId = input.ReadInt32();
          break;
        }
        case 16: {
          HurtEnergy = input.ReadInt32();
          break;
        }
        case 26: {
          if (baseElement_ == null) {
            BaseElement = new global::logicElement();
          }
          input.ReadMessage(BaseElement);
          break;
        }
      }
    }
  }

}

#endregion


#endregion Designer generated code
