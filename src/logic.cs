/*
 * Two Protocol Buffers message types: logicTrap holds a trap's integer settings, a rectangle given
 * as min and max X and Y, two vint2 positions and a nested logicElement, while savedElement pairs
 * an integer type with a raw byte payload. Each is parsed through its static Parser, which builds
 * an empty instance and fills it with MergeFrom(CodedInputStream). Each is written with WriteTo,
 * whose byte count CalculateSize must predict exactly. Fields left at zero, null or empty are
 * never written and read back as those defaults. Tags the reader does not recognise are kept in
 * _unknownFields and written back out, so data survives a round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>
/// 逻辑Trap
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class logicTrap : pb::IMessage<logicTrap>
{
  /// <summary>
  /// The factory only creates a blank logicTrap, and the parser then fills it through
  /// MergeFrom(CodedInputStream), so every field starts at its default before any bytes are read.
  /// </summary>
  private static readonly pb::MessageParser<logicTrap> _parser = new pb::MessageParser<logicTrap>(() => new logicTrap());
  /// <summary>
  /// Stays null until MergeFrom meets a tag no case handles; after that it is written at the end of
  /// WriteTo, counted by CalculateSize, and compared in Equals.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<logicTrap> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // The descriptor is looked up by position in the MessagesReflection list, so the index has to
    // agree with where this message sits in that list, or reflection and JSON output describe the
    // wrong message.
    get { return global::MessagesReflection.Descriptor.MessageTypes[47]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public logicTrap() {
  }

  /// <summary>
  /// Scalars are copied by value and each nested message is cloned, so later changes to the copy's
  /// BornPos, BaseElement or LastFramePos do not reach the source; a null nested field stays null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public logicTrap(logicTrap other) : this() {
    lifeTime_ = other.lifeTime_;
    BornPos = other.bornPos_ != null ? other.BornPos.Clone() : null;
    minX_ = other.minX_;
    maxX_ = other.maxX_;
    minY_ = other.minY_;
    maxY_ = other.maxY_;
    cfgId_ = other.cfgId_;
    delayDelta_ = other.delayDelta_;
    rotation_ = other.rotation_;
    BaseElement = other.baseElement_ != null ? other.BaseElement.Clone() : null;
    parentRoleId_ = other.parentRoleId_;
    LastFramePos = other.lastFramePos_ != null ? other.LastFramePos.Clone() : null;
    talentSkillSid_ = other.talentSkillSid_;
    motion5State_ = other.motion5State_;
    idleState_ = other.idleState_;
    // Unknown fields are cloned as well, so both objects keep the same unrecognised data without
    // sharing one set.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public logicTrap Clone() {
    return new logicTrap(this);
  }

  /// <summary>Field number for the "lifeTime" field.</summary>
  public const int LifeTimeFieldNumber = 1;
  /// <summary>
  /// Zero is the default and is never written to the wire, so a sender cannot tell "unset" apart
  /// from an explicit 0.
  /// </summary>
  private int lifeTime_;
  /// <summary>
  ///触发器存货时间
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int LifeTime {
    get { return lifeTime_; }
    set {
      lifeTime_ = value;
    }
  }

  /// <summary>Field number for the "bornPos" field.</summary>
  public const int BornPosFieldNumber = 2;
  /// <summary>
  /// Null means the position is absent; an empty vint2 is different, because it is still written,
  /// as a tag with a zero length.
  /// </summary>
  private vint2 bornPos_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public vint2 BornPos {
    get { return bornPos_; }
    set {
      // No null check here, so assigning null clears the field and drops it from WriteTo,
      // CalculateSize and the hash.
      bornPos_ = value;
    }
  }

  /// <summary>Field number for the "minX" field.</summary>
  public const int MinXFieldNumber = 3;
  /// <summary>
  /// The four bounds are stored and serialised independently; nothing in this class checks that
  /// MinX is at most MaxX or MinY at most MaxY.
  /// </summary>
  private int minX_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int MinX {
    get { return minX_; }
    set {
      minX_ = value;
    }
  }

  /// <summary>Field number for the "maxX" field.</summary>
  public const int MaxXFieldNumber = 4;
  private int maxX_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int MaxX {
    get { return maxX_; }
    set {
      maxX_ = value;
    }
  }

  /// <summary>Field number for the "minY" field.</summary>
  public const int MinYFieldNumber = 5;
  private int minY_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int MinY {
    get { return minY_; }
    set {
      minY_ = value;
    }
  }

  /// <summary>Field number for the "maxY" field.</summary>
  public const int MaxYFieldNumber = 6;
  private int maxY_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int MaxY {
    get { return maxY_; }
    set {
      maxY_ = value;
    }
  }

  /// <summary>Field number for the "cfgId" field.</summary>
  public const int CfgIdFieldNumber = 7;
  private int cfgId_;
  /// <summary>
  ///表明数据类型
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CfgId {
    get { return cfgId_; }
    set {
      cfgId_ = value;
    }
  }

  /// <summary>Field number for the "delayDelta" field.</summary>
  public const int DelayDeltaFieldNumber = 8;
  private int delayDelta_;
  /// <summary>
  ///延迟时间
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int DelayDelta {
    get { return delayDelta_; }
    set {
      delayDelta_ = value;
    }
  }

  /// <summary>Field number for the "rotation" field.</summary>
  public const int RotationFieldNumber = 9;
  private int rotation_;
  /// <summary>
  ///角度
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int Rotation {
    get { return rotation_; }
    set {
      rotation_ = value;
    }
  }

  /// <summary>Field number for the "baseElement" field.</summary>
  public const int BaseElementFieldNumber = 10;
  /// <summary>
  /// The nested element follows the same null-means-absent rule as the positions and is merged
  /// field by field in both MergeFrom overloads.
  /// </summary>
  private logicElement baseElement_;
  /// <summary>
  ///基本信息
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public logicElement BaseElement {
    get { return baseElement_; }
    set {
      baseElement_ = value;
    }
  }

  /// <summary>Field number for the "parentRoleId" field.</summary>
  public const int ParentRoleIdFieldNumber = 11;
  private int parentRoleId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int ParentRoleId {
    get { return parentRoleId_; }
    set {
      parentRoleId_ = value;
    }
  }

  /// <summary>Field number for the "lastFramePos" field.</summary>
  public const int LastFramePosFieldNumber = 12;
  private vint2 lastFramePos_;
  /// <summary>
  ///上一帧位置
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public vint2 LastFramePos {
    get { return lastFramePos_; }
    set {
      lastFramePos_ = value;
    }
  }

  /// <summary>Field number for the "talentSkillSid" field.</summary>
  public const int TalentSkillSidFieldNumber = 13;
  private int talentSkillSid_;
  /// <summary>
  ///天赋技能id
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int TalentSkillSid {
    get { return talentSkillSid_; }
    set {
      talentSkillSid_ = value;
    }
  }

  /// <summary>Field number for the "motion5State" field.</summary>
  public const int Motion5StateFieldNumber = 14;
  private int motion5State_;
  /// <summary>
  ///5动作id
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int Motion5State {
    get { return motion5State_; }
    set {
      motion5State_ = value;
    }
  }

  /// <summary>Field number for the "idleState" field.</summary>
  public const int IdleStateFieldNumber = 15;
  private int idleState_;
  /// <summary>
  ///闲置id
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int IdleState {
    get { return idleState_; }
    set {
      idleState_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // "as" turns any object that is not a logicTrap into null, which the typed overload answers
    // with false.
    return Equals(other as logicTrap);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(logicTrap other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (LifeTime != other.LifeTime) return false;
    if (!object.Equals(BornPos, other.BornPos)) return false;
    if (MinX != other.MinX) return false;
    if (MaxX != other.MaxX) return false;
    if (MinY != other.MinY) return false;
    if (MaxY != other.MaxY) return false;
    if (CfgId != other.CfgId) return false;
    if (DelayDelta != other.DelayDelta) return false;
    if (Rotation != other.Rotation) return false;
    if (!object.Equals(BaseElement, other.BaseElement)) return false;
    if (ParentRoleId != other.ParentRoleId) return false;
    if (!object.Equals(LastFramePos, other.LastFramePos)) return false;
    if (TalentSkillSid != other.TalentSkillSid) return false;
    if (Motion5State != other.Motion5State) return false;
    if (IdleState != other.IdleState) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Starts from 1 and XORs in the hash of each non-default field. Example: with only LifeTime =
    // 5 set, an int hashes to itself, so the result is 1 ^ 5 = 4.
    int hash = 1;
    if (LifeTime != 0) hash ^= LifeTime.GetHashCode();
    if (bornPos_ != null) hash ^= BornPos.GetHashCode();
    if (MinX != 0) hash ^= MinX.GetHashCode();
    if (MaxX != 0) hash ^= MaxX.GetHashCode();
    if (MinY != 0) hash ^= MinY.GetHashCode();
    if (MaxY != 0) hash ^= MaxY.GetHashCode();
    if (CfgId != 0) hash ^= CfgId.GetHashCode();
    if (DelayDelta != 0) hash ^= DelayDelta.GetHashCode();
    if (Rotation != 0) hash ^= Rotation.GetHashCode();
    if (baseElement_ != null) hash ^= BaseElement.GetHashCode();
    if (ParentRoleId != 0) hash ^= ParentRoleId.GetHashCode();
    if (lastFramePos_ != null) hash ^= LastFramePos.GetHashCode();
    if (TalentSkillSid != 0) hash ^= TalentSkillSid.GetHashCode();
    if (Motion5State != 0) hash ^= Motion5State.GetHashCode();
    if (IdleState != 0) hash ^= IdleState.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    // ToDiagnosticString renders the message as JSON text, which is useful in logs and during
    // debugging.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    if (LifeTime != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(LifeTime);
    }
    if (bornPos_ != null) {
      output.WriteRawTag(18);
      // WriteMessage writes the nested message's length first and then its bytes, so BornPos is
      // measured again here.
      output.WriteMessage(BornPos);
    }
    if (MinX != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(MinX);
    }
    if (MaxX != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(MaxX);
    }
    if (MinY != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(MinY);
    }
    if (MaxY != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(MaxY);
    }
    if (CfgId != 0) {
      output.WriteRawTag(56);
      output.WriteInt32(CfgId);
    }
    if (DelayDelta != 0) {
      output.WriteRawTag(64);
      output.WriteInt32(DelayDelta);
    }
    if (Rotation != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(Rotation);
    }
    if (baseElement_ != null) {
      output.WriteRawTag(82);
      output.WriteMessage(BaseElement);
    }
    if (ParentRoleId != 0) {
      output.WriteRawTag(88);
      output.WriteInt32(ParentRoleId);
    }
    if (lastFramePos_ != null) {
      output.WriteRawTag(98);
      output.WriteMessage(LastFramePos);
    }
    if (TalentSkillSid != 0) {
      output.WriteRawTag(104);
      output.WriteInt32(TalentSkillSid);
    }
    if (Motion5State != 0) {
      output.WriteRawTag(112);
      output.WriteInt32(Motion5State);
    }
    if (IdleState != 0) {
      output.WriteRawTag(120);
      output.WriteInt32(IdleState);
    }
    // Unrecognised fields kept from parsing go after all known ones, so re-sending a parsed
    // message keeps them.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    // Must mirror WriteTo field for field. Every tag here is below 128, so each takes 1 byte.
    // Example: LifeTime = 300 costs 1 + 2 = 3 bytes. A negative int32 is sign-extended to a
    // 10-byte varint.
    int size = 0;
    if (LifeTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(LifeTime);
    }
    if (bornPos_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BornPos);
    }
    if (MinX != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MinX);
    }
    if (MaxX != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxX);
    }
    if (MinY != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MinY);
    }
    if (MaxY != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxY);
    }
    if (CfgId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CfgId);
    }
    if (DelayDelta != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(DelayDelta);
    }
    if (Rotation != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Rotation);
    }
    if (baseElement_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseElement);
    }
    if (ParentRoleId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ParentRoleId);
    }
    if (lastFramePos_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LastFramePos);
    }
    if (TalentSkillSid != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TalentSkillSid);
    }
    if (Motion5State != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Motion5State);
    }
    if (IdleState != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(IdleState);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(logicTrap other) {
    if (other == null) {
      return;
    }
    if (other.LifeTime != 0) {
      LifeTime = other.LifeTime;
    }
    if (other.bornPos_ != null) {
      if (bornPos_ == null) {
        // An empty vint2 is created first so the merge below has a target; without it,
        // BornPos.MergeFrom would be called on null.
        bornPos_ = new vint2();
      }
      BornPos.MergeFrom(other.BornPos);
    }
    if (other.MinX != 0) {
      MinX = other.MinX;
    }
    if (other.MaxX != 0) {
      MaxX = other.MaxX;
    }
    if (other.MinY != 0) {
      MinY = other.MinY;
    }
    if (other.MaxY != 0) {
      MaxY = other.MaxY;
    }
    if (other.CfgId != 0) {
      CfgId = other.CfgId;
    }
    if (other.DelayDelta != 0) {
      DelayDelta = other.DelayDelta;
    }
    if (other.Rotation != 0) {
      Rotation = other.Rotation;
    }
    if (other.baseElement_ != null) {
      if (baseElement_ == null) {
        baseElement_ = new logicElement();
      }
      BaseElement.MergeFrom(other.BaseElement);
    }
    if (other.ParentRoleId != 0) {
      ParentRoleId = other.ParentRoleId;
    }
    if (other.lastFramePos_ != null) {
      if (lastFramePos_ == null) {
        lastFramePos_ = new vint2();
      }
      LastFramePos.MergeFrom(other.LastFramePos);
    }
    if (other.TalentSkillSid != 0) {
      TalentSkillSid = other.TalentSkillSid;
    }
    if (other.Motion5State != 0) {
      Motion5State = other.Motion5State;
    }
    if (other.IdleState != 0) {
      IdleState = other.IdleState;
    }
    // Unknown fields from both messages are combined, with this object's entries kept and other's
    // added.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // An unmatched tag has its value read and stored, so the stream stays aligned for the
          // next tag.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          LifeTime = input.ReadInt32();
          break;
        }
        case 18: {
          if (bornPos_ == null) {
            bornPos_ = new vint2();
          }
          // ReadMessage reads a length prefix and merges that many bytes into the existing
          // bornPos_, so earlier values for that position survive unless they are overwritten.
          input.ReadMessage(bornPos_);
          break;
        }
        case 24: {
          MinX = input.ReadInt32();
          break;
        }
        case 32: {
          MaxX = input.ReadInt32();
          break;
        }
        case 40: {
          MinY = input.ReadInt32();
          break;
        }
        case 48: {
          MaxY = input.ReadInt32();
          break;
        }
        case 56: {
          CfgId = input.ReadInt32();
          break;
        }
        case 64: {
          DelayDelta = input.ReadInt32();
          break;
        }
        case 72: {
          Rotation = input.ReadInt32();
          break;
        }
        case 82: {
          if (baseElement_ == null) {
            baseElement_ = new logicElement();
          }
          // Same pattern as BornPos: the nested element is created lazily and then filled from the
          // length-delimited bytes.
          input.ReadMessage(baseElement_);
          break;
        }
        case 88: {
          ParentRoleId = input.ReadInt32();
          break;
        }
        case 98: {
          if (lastFramePos_ == null) {
            lastFramePos_ = new vint2();
          }
          input.ReadMessage(lastFramePos_);
          break;
        }
        case 104: {
          TalentSkillSid = input.ReadInt32();
          break;
        }
        case 112: {
          Motion5State = input.ReadInt32();
          break;
        }
        case 120: {
          IdleState = input.ReadInt32();
          break;
        }
      }
    }
  }

}

/// <summary>
/// 从frame中获取保存的element数据
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class savedElement : pb::IMessage<savedElement>
{
  /// <summary>
  /// The parser creates a savedElement with an empty Data and an ElementType of 0, and then merges
  /// the input into it.
  /// </summary>
  private static readonly pb::MessageParser<savedElement> _parser = new pb::MessageParser<savedElement>(() => new savedElement());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<savedElement> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // The index must match this message's place in the MessagesReflection descriptor list, one
    // entry after logicTrap.
    get { return global::MessagesReflection.Descriptor.MessageTypes[48]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public savedElement() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public savedElement(savedElement other) : this() {
    elementType_ = other.elementType_;
    data_ = other.data_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public savedElement Clone() {
    return new savedElement(this);
  }

  /// <summary>Field number for the "elementType" field.</summary>
  public const int ElementTypeFieldNumber = 1;
  private int elementType_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int ElementType {
    get { return elementType_; }
    set {
      elementType_ = value;
    }
  }

  /// <summary>Field number for the "data" field.</summary>
  public const int DataFieldNumber = 2;
  /// <summary>
  /// Starting from ByteString.Empty means Data is never null, which the Length checks in WriteTo,
  /// CalculateSize, GetHashCode and MergeFrom depend on.
  /// </summary>
  private pb::ByteString data_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pb::ByteString Data {
    get { return data_; }
    set {
      // CheckNotNull throws ArgumentNullException for null, keeping the never-null rule; to clear
      // the payload, assign ByteString.Empty.
      data_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as savedElement);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(savedElement other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (ElementType != other.ElementType) return false;
    // ByteString's != operator compares contents, so two separate instances holding the same bytes
    // count as equal.
    if (Data != other.Data) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (ElementType != 0) hash ^= ElementType.GetHashCode();
    // An empty payload is treated as unset and adds nothing to the hash, which keeps it consistent
    // with Equals on default values.
    if (Data.Length != 0) hash ^= Data.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    if (ElementType != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(ElementType);
    }
    if (Data.Length != 0) {
      output.WriteRawTag(18);
      // WriteBytes writes the payload length as a varint and then the raw bytes.
      output.WriteBytes(Data);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (ElementType != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ElementType);
    }
    if (Data.Length != 0) {
      // ComputeBytesSize includes the length prefix. Example: a 3-byte payload costs 1 tag byte +
      // 1 length byte + 3 = 5 bytes.
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(Data);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(savedElement other) {
    if (other == null) {
      return;
    }
    if (other.ElementType != 0) {
      ElementType = other.ElementType;
    }
    // An empty Data in other leaves the current payload untouched; a non-empty one replaces it
    // entirely rather than appending.
    if (other.Data.Length != 0) {
      Data = other.Data;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          ElementType = input.ReadInt32();
          break;
        }
        case 18: {
          // ReadBytes returns a new ByteString holding the payload, and a repeated tag 18 replaces
          // the earlier payload.
          Data = input.ReadBytes();
          break;
        }
      }
    }
  }

}

#endregion


#endregion Designer generated code
