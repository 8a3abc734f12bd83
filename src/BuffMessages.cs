/*
 * Defines two protobuf messages that follow the Google.Protobuf IMessage contract: aura holds an
 * aura id, element id, timers and two lists of buff ids, and buff holds one buff's timing, trigger
 * count, attribute list and source details. Parsing goes through the shared Parser, which makes a
 * fresh instance and feeds it to MergeFrom(CodedInputStream); that method sets fields by wire tag.
 * Serialising goes through WriteTo, which writes fields in ascending field number and skips any
 * scalar at 0 or false. CalculateSize follows WriteTo's rules exactly so that length prefixes
 * match the bytes written. Tags neither class knows are kept in _unknownFields, written back out,
 * and included in Equals and GetHashCode.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>
/// 光环数据
/// </summary>
public sealed class aura : pb::IMessage<aura> {
  /// <summary>
  /// Stays null until an unrecognised tag is read or merged in, which is why WriteTo, CalculateSize
  /// and GetHashCode all test it for null first; Equals compares it with the static object.Equals,
  /// so two nulls count as equal.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>
  /// A single parser is shared by all callers, but its factory creates a new aura for each parse,
  /// so parsed messages never share lists or unknown fields.
  /// </summary>
  private static readonly pb::MessageParser<aura> _parser = new pb::MessageParser<aura>(() => new aura());

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<aura> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // The index must be this message's position in MessagesReflection's message list; ToString's
    // JSON output and any reflection use read field names from the descriptor this returns.
    get { return global::MessagesReflection.Descriptor.MessageTypes[28]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public aura() {
  }

  /// <summary>
  /// Scalars are copied by value, while both RepeatedField lists and the unknown-field set are
  /// cloned, so adding to a copy's list leaves the source unchanged.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public aura(aura other) : this() {
    sid_ = other.sid_;
    elementId_ = other.elementId_;
    remainTime_ = other.remainTime_;
    currInterval_ = other.currInterval_;
    listBuff1Count_ = other.listBuff1Count_;
    // Without Clone both messages would hold the same list object, and a change made through
    // either one would show in both.
    listBuff1_ = other.listBuff1_.Clone();
    listBuff2Count_ = other.listBuff2Count_;
    listBuff2_ = other.listBuff2_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public aura Clone() {
    return new aura(this);
  }

  /// <summary>Field number for the "sid" field.</summary>
  public const int SidFieldNumber = 1;
  private int sid_;
  /// <summary>
  /// 光环ID
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Sid {
    get { return sid_; }
    set {
      sid_ = value;
    }
  }

  /// <summary>Field number for the "elementId" field.</summary>
  public const int ElementIdFieldNumber = 2;
  private int elementId_;
  /// <summary>
  /// 天赋元素ID(用于终极光环判断)
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ElementId {
    get { return elementId_; }
    set {
      elementId_ = value;
    }
  }

  /// <summary>Field number for the "remainTime" field.</summary>
  public const int RemainTimeFieldNumber = 3;
  private int remainTime_;
  /// <summary>
  /// 剩余时间
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int RemainTime {
    get { return remainTime_; }
    set {
      remainTime_ = value;
    }
  }

  /// <summary>Field number for the "currInterval" field.</summary>
  public const int CurrIntervalFieldNumber = 4;
  private int currInterval_;
  /// <summary>
  /// 当前触发间隔
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CurrInterval {
    get { return currInterval_; }
    set {
      currInterval_ = value;
    }
  }

  /// <summary>Field number for the "listBuff1Count" field.</summary>
  public const int ListBuff1CountFieldNumber = 5;
  /// <summary>
  /// Stored and sent separately from ListBuff1's real length; setting this value does not resize
  /// the list, and adding to the list does not update this value.
  /// </summary>
  private int listBuff1Count_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ListBuff1Count {
    get { return listBuff1Count_; }
    set {
      listBuff1Count_ = value;
    }
  }

  /// <summary>Field number for the "listBuff1" field.</summary>
  public const int ListBuff1FieldNumber = 6;
  /// <summary>
  /// Tag 50 is field 6 with wire type 2, so the list is written packed: one tag, a byte length,
  /// then every varint. For example [3, 300] writes 50, length 3, then 03 and AC 02.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_listBuff1_codec
      = pb::FieldCodec.ForInt32(50);
  /// <summary>
  /// Read-only with no setter, so callers change contents through Add or Clear on the returned
  /// list; an empty list writes no bytes at all.
  /// </summary>
  private readonly pbc::RepeatedField<int> listBuff1_ = new pbc::RepeatedField<int>();
  /// <summary>
  /// buff1的ID列表
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ListBuff1 {
    get { return listBuff1_; }
  }

  /// <summary>Field number for the "listBuff2Count" field.</summary>
  public const int ListBuff2CountFieldNumber = 7;
  /// <summary>
  /// Like ListBuff1Count, kept apart from the actual length of ListBuff2.
  /// </summary>
  private int listBuff2Count_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ListBuff2Count {
    get { return listBuff2Count_; }
    set {
      listBuff2Count_ = value;
    }
  }

  /// <summary>Field number for the "listBuff2" field.</summary>
  public const int ListBuff2FieldNumber = 8;
  /// <summary>
  /// Tag 66 is field 8 with wire type 2, so ListBuff2 is also written packed.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_listBuff2_codec
      = pb::FieldCodec.ForInt32(66);
  private readonly pbc::RepeatedField<int> listBuff2_ = new pbc::RepeatedField<int>();
  /// <summary>
  /// buff2的ID列表
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ListBuff2 {
    get { return listBuff2_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The as cast turns any non-aura argument, including null, into null, and the typed overload
    // returns false for that.
    return Equals(other as aura);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(aura other) {
    // The checks run in this order: null, same instance, then each field in turn. The first
    // difference found ends the comparison.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Sid != other.Sid) return false;
    if (ElementId != other.ElementId) return false;
    if (RemainTime != other.RemainTime) return false;
    if (CurrInterval != other.CurrInterval) return false;
    if (ListBuff1Count != other.ListBuff1Count) return false;
    // RepeatedField equality compares elements in order, so [1,2] and [2,1] are not equal.
    if(!listBuff1_.Equals(other.listBuff1_)) return false;
    if (ListBuff2Count != other.ListBuff2Count) return false;
    if(!listBuff2_.Equals(other.listBuff2_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only scalars that are non-zero, in line with WriteTo leaving them
    // out. For example, Sid 5 with every other scalar 0 gives 1 ^ 5, combined with the two list
    // hashes.
    int hash = 1;
    if (Sid != 0) hash ^= Sid.GetHashCode();
    if (ElementId != 0) hash ^= ElementId.GetHashCode();
    if (RemainTime != 0) hash ^= RemainTime.GetHashCode();
    if (CurrInterval != 0) hash ^= CurrInterval.GetHashCode();
    if (ListBuff1Count != 0) hash ^= ListBuff1Count.GetHashCode();
    hash ^= listBuff1_.GetHashCode();
    if (ListBuff2Count != 0) hash ^= ListBuff2Count.GetHashCode();
    hash ^= listBuff2_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Output is diagnostic JSON built from the descriptor, so it depends on the descriptor index
    // above being correct.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Tag 8 is field 1 as a varint. A zero Sid writes nothing and reads back as 0, so the reader
    // cannot tell an omitted field from an explicit 0.
    if (Sid != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(Sid);
    }
    if (ElementId != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(ElementId);
    }
    if (RemainTime != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(RemainTime);
    }
    if (CurrInterval != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(CurrInterval);
    }
    if (ListBuff1Count != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(ListBuff1Count);
    }
    // Writes nothing for an empty list; otherwise it writes a single packed block using the
    // codec's tag 50.
    listBuff1_.WriteTo(output, _repeated_listBuff1_codec);
    if (ListBuff2Count != 0) {
      output.WriteRawTag(56);
      output.WriteInt32(ListBuff2Count);
    }
    listBuff2_.WriteTo(output, _repeated_listBuff2_codec);
    // Unknown fields are always appended after the known ones, whatever position they held in the
    // input.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Each 1 + counts a one-byte tag, because field numbers up to 15 fit in one tag byte. For
    // example, Sid 300 adds 1 + 2 = 3 bytes, and a negative RemainTime adds 1 + 10 = 11 bytes,
    // since negative int32 values are encoded as ten-byte varints.
    int size = 0;
    if (Sid != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Sid);
    }
    if (ElementId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ElementId);
    }
    if (RemainTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(RemainTime);
    }
    if (CurrInterval != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurrInterval);
    }
    if (ListBuff1Count != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ListBuff1Count);
    }
    // The codec works out the tag, the length prefix and the packed varints together, and gives 0
    // for an empty list.
    size += listBuff1_.CalculateSize(_repeated_listBuff1_codec);
    if (ListBuff2Count != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ListBuff2Count);
    }
    size += listBuff2_.CalculateSize(_repeated_listBuff2_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(aura other) {
    // A null source leaves this message unchanged.
    if (other == null) {
      return;
    }
    if (other.Sid != 0) {
      Sid = other.Sid;
    }
    if (other.ElementId != 0) {
      ElementId = other.ElementId;
    }
    if (other.RemainTime != 0) {
      RemainTime = other.RemainTime;
    }
    if (other.CurrInterval != 0) {
      CurrInterval = other.CurrInterval;
    }
    if (other.ListBuff1Count != 0) {
      ListBuff1Count = other.ListBuff1Count;
    }
    listBuff1_.Add(other.listBuff1_);
    if (other.ListBuff2Count != 0) {
      ListBuff2Count = other.ListBuff2Count;
    }
    listBuff2_.Add(other.listBuff2_);
    // Unknown fields from both messages are combined and not replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // MergeFieldFrom reads the whole value of an unknown field, which keeps the stream
          // aligned on the next tag instead of breaking off the parse.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 8: {
          Sid = input.ReadInt32();
          break;
        }
        case 16: {
          ElementId = input.ReadInt32();
          break;
        }
        case 24: {
          RemainTime = input.ReadInt32();
          break;
        }
        case 32: {
          CurrInterval = input.ReadInt32();
          break;
        }
        case 40: {
          ListBuff1Count = input.ReadInt32();
          break;
        }
        // Both encodings are accepted. Tag 50 is a packed block, and tag 48 (field 6, wire type 0)
        // is one unpacked varint; AddEntriesFrom reads either form.
        case 50:
        case 48: {
          listBuff1_.AddEntriesFrom(input, _repeated_listBuff1_codec);
          break;
        }
        case 56: {
          ListBuff2Count = input.ReadInt32();
          break;
        }
        // Tag 66 is packed and tag 64 is a single unpacked varint for field 8, both added to
        // ListBuff2.
        case 66:
        case 64: {
          listBuff2_.AddEntriesFrom(input, _repeated_listBuff2_codec);
          break;
        }
      }
    }
  }
}

/// <summary>
/// Buff结构
/// </summary>
public sealed class buff : pb::IMessage<buff> {
  /// <summary>
  /// Handled the same way as aura's unknown-field set: null until an unknown tag arrives, and
  /// included in equality, hashing and output.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  private static readonly pb::MessageParser<buff> _parser = new pb::MessageParser<buff>(() => new buff());

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<buff> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Must match buff's position in MessagesReflection's message list, which is the entry right
    // after aura's.
    get { return global::MessagesReflection.Descriptor.MessageTypes[29]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public buff() {
  }

  /// <summary>
  /// Only attrs_ and the unknown fields need cloning; every other member is an int or a bool and is
  /// copied by value.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public buff(buff other) : this() {
    sid_ = other.sid_;
    ownerId_ = other.ownerId_;
    remainTime_ = other.remainTime_;
    currInterval_ = other.currInterval_;
    triggerCount_ = other.triggerCount_;
    attrs_ = other.attrs_.Clone();
    hasTriggerAttr_ = other.hasTriggerAttr_;
    attrHurt_ = other.attrHurt_;
    skillId_ = other.skillId_;
    magicAtk_ = other.magicAtk_;
    isEquipSkillBuff_ = other.isEquipSkillBuff_;
    srcSkill_ = other.srcSkill_;
    srcWeapon_ = other.srcWeapon_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public buff Clone() {
    return new buff(this);
  }

  /// <summary>Field number for the "sid" field.</summary>
  public const int SidFieldNumber = 1;
  private int sid_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int Sid {
    get { return sid_; }
    set {
      sid_ = value;
    }
  }

  /// <summary>Field number for the "ownerId" field.</summary>
  public const int OwnerIdFieldNumber = 2;
  private int ownerId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int OwnerId {
    get { return ownerId_; }
    set {
      ownerId_ = value;
    }
  }

  /// <summary>Field number for the "remainTime" field.</summary>
  public const int RemainTimeFieldNumber = 3;
  private int remainTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int RemainTime {
    get { return remainTime_; }
    set {
      remainTime_ = value;
    }
  }

  /// <summary>Field number for the "currInterval" field.</summary>
  public const int CurrIntervalFieldNumber = 4;
  private int currInterval_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CurrInterval {
    get { return currInterval_; }
    set {
      currInterval_ = value;
    }
  }

  /// <summary>Field number for the "triggerCount" field.</summary>
  public const int TriggerCountFieldNumber = 5;
  /// <summary>
  /// Carried as a plain number; no method in this class increments it, checks it or caps it.
  /// </summary>
  private int triggerCount_;
  /// <summary>
  /// 当前触发次数
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int TriggerCount {
    get { return triggerCount_; }
    set {
      triggerCount_ = value;
    }
  }

  /// <summary>Field number for the "attrs" field.</summary>
  public const int AttrsFieldNumber = 6;
  /// <summary>
  /// Tag 50 is field 6 packed, the same encoding aura uses for ListBuff1.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_attrs_codec
      = pb::FieldCodec.ForInt32(50);
  /// <summary>
  /// The class does not check the list's length or link positions to the attributes named below;
  /// any meaning given to an index belongs to the code that reads the list.
  /// </summary>
  private readonly pbc::RepeatedField<int> attrs_ = new pbc::RepeatedField<int>();
  /// <summary>
  /// 属性(万分比值,比值加上百分号)
  /// 暴击率
  /// 暴击伤害
  /// 移动速度
  /// 生命
  /// 攻击
  /// 生命+攻击
  /// 攻击目标个数
  /// 延缓效果
  /// 免疫控制时间
  /// 身体尺寸缩放
  /// 魔法攻击
  /// 物理攻击
  /// 魔法+物理攻击力
  /// 攻击速度 + 值(15 * (3 - 1))
  /// 二段锁定上限百分比
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> Attrs {
    get { return attrs_; }
  }

  /// <summary>Field number for the "hasTriggerAttr" field.</summary>
  public const int HasTriggerAttrFieldNumber = 7;
  /// <summary>
  /// A bool field is written only when true, so false and absent cannot be told apart after a round
  /// trip.
  /// </summary>
  private bool hasTriggerAttr_;
  /// <summary>
  /// 用于终极光环BUFF判断
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool HasTriggerAttr {
    get { return hasTriggerAttr_; }
    set {
      hasTriggerAttr_ = value;
    }
  }

  /// <summary>Field number for the "attrHurt" field.</summary>
  public const int AttrHurtFieldNumber = 8;
  private int attrHurt_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int AttrHurt {
    get { return attrHurt_; }
    set {
      attrHurt_ = value;
    }
  }

  /// <summary>Field number for the "skillId" field.</summary>
  public const int SkillIdFieldNumber = 9;
  private int skillId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SkillId {
    get { return skillId_; }
    set {
      skillId_ = value;
    }
  }

  /// <summary>Field number for the "magicAtk" field.</summary>
  public const int MagicAtkFieldNumber = 10;
  private bool magicAtk_;
  /// <summary>
  /// 是否魔法攻击
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool MagicAtk {
    get { return magicAtk_; }
    set {
      magicAtk_ = value;
    }
  }

  /// <summary>Field number for the "isEquipSkillBuff" field.</summary>
  public const int IsEquipSkillBuffFieldNumber = 11;
  private bool isEquipSkillBuff_;
  /// <summary>
  /// 是否装备技能BUFF
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool IsEquipSkillBuff {
    get { return isEquipSkillBuff_; }
    set {
      isEquipSkillBuff_ = value;
    }
  }

  /// <summary>Field number for the "srcSkill" field.</summary>
  public const int SrcSkillFieldNumber = 12;
  private int srcSkill_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SrcSkill {
    get { return srcSkill_; }
    set {
      srcSkill_ = value;
    }
  }

  /// <summary>Field number for the "srcWeapon" field.</summary>
  public const int SrcWeaponFieldNumber = 13;
  private int srcWeapon_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int SrcWeapon {
    get { return srcWeapon_; }
    set {
      srcWeapon_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // Any non-buff argument becomes null through as, and the typed Equals returns false for null.
    return Equals(other as buff);
  }

  /// <summary>
  /// Fields are compared in field-number order after the null and same-instance checks; attrs_ is
  /// compared element by element in order.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(buff other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Sid != other.Sid) return false;
    if (OwnerId != other.OwnerId) return false;
    if (RemainTime != other.RemainTime) return false;
    if (CurrInterval != other.CurrInterval) return false;
    if (TriggerCount != other.TriggerCount) return false;
    if(!attrs_.Equals(other.attrs_)) return false;
    if (HasTriggerAttr != other.HasTriggerAttr) return false;
    if (AttrHurt != other.AttrHurt) return false;
    if (SkillId != other.SkillId) return false;
    if (MagicAtk != other.MagicAtk) return false;
    if (IsEquipSkillBuff != other.IsEquipSkillBuff) return false;
    if (SrcSkill != other.SrcSkill) return false;
    if (SrcWeapon != other.SrcWeapon) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Works like aura's hash: start at 1, XOR in non-zero ints and bools that are true, then
    // always XOR in the attrs_ hash and, if present, the unknown fields.
    int hash = 1;
    if (Sid != 0) hash ^= Sid.GetHashCode();
    if (OwnerId != 0) hash ^= OwnerId.GetHashCode();
    if (RemainTime != 0) hash ^= RemainTime.GetHashCode();
    if (CurrInterval != 0) hash ^= CurrInterval.GetHashCode();
    if (TriggerCount != 0) hash ^= TriggerCount.GetHashCode();
    hash ^= attrs_.GetHashCode();
    if (HasTriggerAttr != false) hash ^= HasTriggerAttr.GetHashCode();
    if (AttrHurt != 0) hash ^= AttrHurt.GetHashCode();
    if (SkillId != 0) hash ^= SkillId.GetHashCode();
    if (MagicAtk != false) hash ^= MagicAtk.GetHashCode();
    if (IsEquipSkillBuff != false) hash ^= IsEquipSkillBuff.GetHashCode();
    if (SrcSkill != 0) hash ^= SrcSkill.GetHashCode();
    if (SrcWeapon != 0) hash ^= SrcWeapon.GetHashCode();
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
    if (Sid != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(Sid);
    }
    if (OwnerId != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(OwnerId);
    }
    if (RemainTime != 0) {
      output.WriteRawTag(24);
      output.WriteInt32(RemainTime);
    }
    if (CurrInterval != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(CurrInterval);
    }
    if (TriggerCount != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(TriggerCount);
    }
    // Placed between TriggerCount (field 5) and HasTriggerAttr (field 7) to keep the output in
    // ascending field-number order.
    attrs_.WriteTo(output, _repeated_attrs_codec);
    if (HasTriggerAttr != false) {
      output.WriteRawTag(56);
      // A true bool is written as the one-byte varint 1.
      output.WriteBool(HasTriggerAttr);
    }
    if (AttrHurt != 0) {
      output.WriteRawTag(64);
      output.WriteInt32(AttrHurt);
    }
    if (SkillId != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(SkillId);
    }
    if (MagicAtk != false) {
      output.WriteRawTag(80);
      output.WriteBool(MagicAtk);
    }
    if (IsEquipSkillBuff != false) {
      output.WriteRawTag(88);
      output.WriteBool(IsEquipSkillBuff);
    }
    if (SrcSkill != 0) {
      output.WriteRawTag(96);
      output.WriteInt32(SrcSkill);
    }
    if (SrcWeapon != 0) {
      output.WriteRawTag(104);
      output.WriteInt32(SrcWeapon);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (Sid != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(Sid);
    }
    if (OwnerId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(OwnerId);
    }
    if (RemainTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(RemainTime);
    }
    if (CurrInterval != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurrInterval);
    }
    if (TriggerCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(TriggerCount);
    }
    size += attrs_.CalculateSize(_repeated_attrs_codec);
    if (HasTriggerAttr != false) {
      // One tag byte plus one value byte, because true is always encoded as the single byte 1.
      size += 1 + 1;
    }
    if (AttrHurt != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(AttrHurt);
    }
    if (SkillId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SkillId);
    }
    if (MagicAtk != false) {
      size += 1 + 1;
    }
    if (IsEquipSkillBuff != false) {
      size += 1 + 1;
    }
    if (SrcSkill != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SrcSkill);
    }
    if (SrcWeapon != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SrcWeapon);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(buff other) {
    if (other == null) {
      return;
    }
    if (other.Sid != 0) {
      Sid = other.Sid;
    }
    if (other.OwnerId != 0) {
      OwnerId = other.OwnerId;
    }
    if (other.RemainTime != 0) {
      RemainTime = other.RemainTime;
    }
    if (other.CurrInterval != 0) {
      CurrInterval = other.CurrInterval;
    }
    if (other.TriggerCount != 0) {
      TriggerCount = other.TriggerCount;
    }
    // Attribute values from other are appended after the existing ones, so merging two buffs that
    // each have 3 attrs leaves 6.
    attrs_.Add(other.attrs_);
    if (other.HasTriggerAttr != false) {
      HasTriggerAttr = other.HasTriggerAttr;
    }
    if (other.AttrHurt != 0) {
      AttrHurt = other.AttrHurt;
    }
    if (other.SkillId != 0) {
      SkillId = other.SkillId;
    }
    if (other.MagicAtk != false) {
      MagicAtk = other.MagicAtk;
    }
    if (other.IsEquipSkillBuff != false) {
      IsEquipSkillBuff = other.IsEquipSkillBuff;
    }
    if (other.SrcSkill != 0) {
      SrcSkill = other.SrcSkill;
    }
    if (other.SrcWeapon != 0) {
      SrcWeapon = other.SrcWeapon;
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
          Sid = input.ReadInt32();
          break;
        }
        case 16: {
          OwnerId = input.ReadInt32();
          break;
        }
        case 24: {
          RemainTime = input.ReadInt32();
          break;
        }
        case 32: {
          CurrInterval = input.ReadInt32();
          break;
        }
        case 40: {
          TriggerCount = input.ReadInt32();
          break;
        }
        // Tag 50 reads a packed block of attrs and tag 48 reads one unpacked varint; both add to
        // attrs_.
        case 50:
        case 48: {
          attrs_.AddEntriesFrom(input, _repeated_attrs_codec);
          break;
        }
        case 56: {
          // ReadBool treats any non-zero varint as true.
          HasTriggerAttr = input.ReadBool();
          break;
        }
        case 64: {
          AttrHurt = input.ReadInt32();
          break;
        }
        case 72: {
          SkillId = input.ReadInt32();
          break;
        }
        case 80: {
          MagicAtk = input.ReadBool();
          break;
        }
        case 88: {
          IsEquipSkillBuff = input.ReadBool();
          break;
        }
        case 96: {
          SrcSkill = input.ReadInt32();
          break;
        }
        case 104: {
          SrcWeapon = input.ReadInt32();
          // Tags 96 and 104 close the known set; any other tag falls through to the default branch
          // and is kept as an unknown field.
          break;
        }
      }
    }
  }

}

#endregion
#endregion Designer generated code
