/*
 * Holds one saved scene state as a protocol-buffers message. It carries integer counters, map and
 * mission values, a level range and a flag, plus repeated lists of element, picked-item and summon
 * sub-messages and several integer arrays. Data comes in through the property setters, through
 * MergeFrom(CodedInputStream), which reads the stream tag by tag, or through
 * MergeFrom(logicScene). It goes out through WriteTo, and CalculateSize must predict exactly the
 * bytes WriteTo emits. Tags the reader does not recognise are kept in _unknownFields and written
 * back after the known fields, and Equals and GetHashCode take them into account.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
public sealed class logicScene : pb::IMessage<logicScene>
{
  /// <summary>
  /// Shared by all callers; the factory makes an empty instance that Parser.ParseFrom then fills
  /// through MergeFrom(CodedInputStream).
  /// </summary>
  private static readonly pb::MessageParser<logicScene> _parser = new pb::MessageParser<logicScene>(() => new logicScene());
  /// <summary>
  /// Stays null until an unrecognised tag is read or merged in, which is why the hash, write and
  /// size code check it for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<logicScene> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Returns the entry at zero-based index 49 of MessagesReflection.Descriptor.MessageTypes;
    // reflection-based tools such as the JSON formatter used by ToString depend on it.
    get { return global::MessagesReflection.Descriptor.MessageTypes[49]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Explicit interface implementation that forwards to the static Descriptor, so code holding an
    // IMessage reaches the same descriptor.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicScene() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicScene(logicScene other) : this() {
    clientElementIdGen_ = other.clientElementIdGen_;
    livingElementCount_ = other.livingElementCount_;
    listElement_ = other.listElement_.Clone();
    mapId_ = other.mapId_;
    linkMap1_ = other.linkMap1_;
    linkMap2_ = other.linkMap2_;
    willLinkMap_ = other.willLinkMap_;
    hasKilledMonsterCount_ = other.hasKilledMonsterCount_;
    mapGroupMission_ = other.mapGroupMission_;
    mapGroupMissionParam_ = other.mapGroupMissionParam_;
    stayLevelTime_ = other.stayLevelTime_;
    hasPassedGroup_ = other.hasPassedGroup_;
    arrReviveTime_ = other.arrReviveTime_.Clone();
    listMapPickedItem_ = other.listMapPickedItem_.Clone();
    roleLvMin_ = other.roleLvMin_;
    roleLvMax_ = other.roleLvMax_;
    listSummonItem_ = other.listSummonItem_.Clone();
    listHideDecorate_ = other.listHideDecorate_.Clone();
    arrSkillCDRole_ = other.arrSkillCDRole_.Clone();
    arrSkillCDGroup_ = other.arrSkillCDGroup_.Clone();
    arrSkillCDTotal_ = other.arrSkillCDTotal_.Clone();
    arrSkillCDCurr_ = other.arrSkillCDCurr_.Clone();
    // Copies the unknown fields so the clone re-emits them on WriteTo just as the source would.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public logicScene Clone() {
    // Returns a separate instance built by the copy constructor; Equals on the result compares
    // true against this instance until either one changes.
    return new logicScene(this);
  }

  /// <summary>Field number for the "clientElementIdGen" field.</summary>
  public const int ClientElementIdGenFieldNumber = 1;
  /// <summary>
  /// Field 1, written as a varint under tag 8 = (1 &lt;&lt; 3) | 0.
  /// </summary>
  private int clientElementIdGen_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int ClientElementIdGen {
    get { return clientElementIdGen_; }
    set {
      clientElementIdGen_ = value;
    }
  }

  /// <summary>Field number for the "livingElementCount" field.</summary>
  public const int LivingElementCountFieldNumber = 2;
  private int livingElementCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int LivingElementCount {
    get { return livingElementCount_; }
    set {
      livingElementCount_ = value;
    }
  }

  /// <summary>Field number for the "LIST_Element" field.</summary>
  public const int ListElementFieldNumber = 3;
  /// <summary>
  /// Tag 26 = (3 &lt;&lt; 3) | 2, the length-delimited wire type; each savedElement is written as
  /// its own tag, length and message bytes.
  /// </summary>
  private static readonly pb::FieldCodec<savedElement> _repeated_listElement_codec
      = pb::FieldCodec.ForMessage(26, savedElement.Parser);
  /// <summary>
  /// Readonly with a getter only: callers add to or clear the list in place, and both merge paths
  /// append to it rather than replace it.
  /// </summary>
  private readonly pbc::RepeatedField<savedElement> listElement_ = new pbc::RepeatedField<savedElement>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<savedElement> ListElement {
    get { return listElement_; }
  }

  /// <summary>Field number for the "mapId" field.</summary>
  public const int MapIdFieldNumber = 4;
  /// <summary>
  /// Field 4, tag 32; like the other int fields here, a zero value is never written and reads back
  /// as 0.
  /// </summary>
  private int mapId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int MapId {
    get { return mapId_; }
    set {
      mapId_ = value;
    }
  }

  /// <summary>Field number for the "linkMap1" field.</summary>
  public const int LinkMap1FieldNumber = 5;
  private int linkMap1_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int LinkMap1 {
    get { return linkMap1_; }
    set {
      linkMap1_ = value;
    }
  }

  /// <summary>Field number for the "linkMap2" field.</summary>
  public const int LinkMap2FieldNumber = 6;
  private int linkMap2_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int LinkMap2 {
    get { return linkMap2_; }
    set {
      linkMap2_ = value;
    }
  }

  /// <summary>Field number for the "willLinkMap" field.</summary>
  public const int WillLinkMapFieldNumber = 7;
  private int willLinkMap_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int WillLinkMap {
    get { return willLinkMap_; }
    set {
      willLinkMap_ = value;
    }
  }

  /// <summary>Field number for the "hasKilledMonsterCount" field.</summary>
  public const int HasKilledMonsterCountFieldNumber = 8;
  private int hasKilledMonsterCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int HasKilledMonsterCount {
    get { return hasKilledMonsterCount_; }
    set {
      hasKilledMonsterCount_ = value;
    }
  }

  /// <summary>Field number for the "mapGroupMission" field.</summary>
  public const int MapGroupMissionFieldNumber = 9;
  private int mapGroupMission_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int MapGroupMission {
    get { return mapGroupMission_; }
    set {
      mapGroupMission_ = value;
    }
  }

  /// <summary>Field number for the "mapGroupMissionParam" field.</summary>
  public const int MapGroupMissionParamFieldNumber = 10;
  private int mapGroupMissionParam_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int MapGroupMissionParam {
    get { return mapGroupMissionParam_; }
    set {
      mapGroupMissionParam_ = value;
    }
  }

  /// <summary>Field number for the "stayLevelTime" field.</summary>
  public const int StayLevelTimeFieldNumber = 11;
  private int stayLevelTime_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int StayLevelTime {
    get { return stayLevelTime_; }
    set {
      stayLevelTime_ = value;
    }
  }

  /// <summary>Field number for the "hasPassedGroup" field.</summary>
  public const int HasPassedGroupFieldNumber = 12;
  /// <summary>
  /// Field 12 under tag 96 = (12 &lt;&lt; 3) | 0; it is written only when true.
  /// </summary>
  private bool hasPassedGroup_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool HasPassedGroup {
    get { return hasPassedGroup_; }
    set {
      hasPassedGroup_ = value;
    }
  }

  /// <summary>Field number for the "arr_ReviveTime" field.</summary>
  public const int ArrReviveTimeFieldNumber = 13;
  /// <summary>
  /// Tag 106 = (13 &lt;&lt; 3) | 2 selects packed encoding: WriteTo puts all values in one
  /// length-delimited block, while the reader also accepts tag 104, which carries one value per
  /// tag.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_arrReviveTime_codec
      = pb::FieldCodec.ForInt32(106);
  private readonly pbc::RepeatedField<int> arrReviveTime_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrReviveTime {
    get { return arrReviveTime_; }
  }

  /// <summary>Field number for the "list_MapPickedItem" field.</summary>
  public const int ListMapPickedItemFieldNumber = 14;
  /// <summary>
  /// Tag 114 = (14 &lt;&lt; 3) | 2; one length-delimited savedAbsItem per list entry.
  /// </summary>
  private static readonly pb::FieldCodec<savedAbsItem> _repeated_listMapPickedItem_codec
      = pb::FieldCodec.ForMessage(114, savedAbsItem.Parser);
  private readonly pbc::RepeatedField<savedAbsItem> listMapPickedItem_ = new pbc::RepeatedField<savedAbsItem>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<savedAbsItem> ListMapPickedItem {
    get { return listMapPickedItem_; }
  }

  /// <summary>Field number for the "roleLvMin" field.</summary>
  public const int RoleLvMinFieldNumber = 15;
  private int roleLvMin_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int RoleLvMin {
    get { return roleLvMin_; }
    set {
      roleLvMin_ = value;
    }
  }

  /// <summary>Field number for the "roleLvMax" field.</summary>
  public const int RoleLvMaxFieldNumber = 16;
  /// <summary>
  /// Field 16 gives tag 16 &lt;&lt; 3 = 128, which no longer fits in one varint byte, so its tag
  /// takes two bytes on the wire.
  /// </summary>
  private int roleLvMax_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int RoleLvMax {
    get { return roleLvMax_; }
    set {
      roleLvMax_ = value;
    }
  }

  /// <summary>Field number for the "list_SummonItem" field.</summary>
  public const int ListSummonItemFieldNumber = 17;
  /// <summary>
  /// Tag 138 = (17 &lt;&lt; 3) | 2; one length-delimited summonItem per list entry.
  /// </summary>
  private static readonly pb::FieldCodec<summonItem> _repeated_listSummonItem_codec
      = pb::FieldCodec.ForMessage(138, summonItem.Parser);
  private readonly pbc::RepeatedField<summonItem> listSummonItem_ = new pbc::RepeatedField<summonItem>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<summonItem> ListSummonItem {
    get { return listSummonItem_; }
  }

  /// <summary>Field number for the "list_HideDecorate" field.</summary>
  public const int ListHideDecorateFieldNumber = 18;
  /// <summary>
  /// Tag 146 = (18 &lt;&lt; 3) | 2 is the packed form; the reader also accepts the unpacked tag
  /// 144.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_listHideDecorate_codec
      = pb::FieldCodec.ForInt32(146);
  private readonly pbc::RepeatedField<int> listHideDecorate_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ListHideDecorate {
    get { return listHideDecorate_; }
  }

  /// <summary>Field number for the "arr_SkillCD_Role" field.</summary>
  public const int ArrSkillCDRoleFieldNumber = 19;
  /// <summary>
  /// Fields 19 to 22 follow the same pattern: packed tags 154, 162, 170 and 178, each equal to
  /// (field &lt;&lt; 3) | 2, and the reader also accepts unpacked tags 152, 160, 168 and 176.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_arrSkillCDRole_codec
      = pb::FieldCodec.ForInt32(154);
  private readonly pbc::RepeatedField<int> arrSkillCDRole_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrSkillCDRole {
    get { return arrSkillCDRole_; }
  }

  /// <summary>Field number for the "arr_SkillCD_Group" field.</summary>
  public const int ArrSkillCDGroupFieldNumber = 20;
  private static readonly pb::FieldCodec<int> _repeated_arrSkillCDGroup_codec
      = pb::FieldCodec.ForInt32(162);
  private readonly pbc::RepeatedField<int> arrSkillCDGroup_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrSkillCDGroup {
    get { return arrSkillCDGroup_; }
  }

  /// <summary>Field number for the "arr_SkillCD_Total" field.</summary>
  public const int ArrSkillCDTotalFieldNumber = 21;
  private static readonly pb::FieldCodec<int> _repeated_arrSkillCDTotal_codec
      = pb::FieldCodec.ForInt32(170);
  private readonly pbc::RepeatedField<int> arrSkillCDTotal_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrSkillCDTotal {
    get { return arrSkillCDTotal_; }
  }

  /// <summary>Field number for the "arr_SkillCD_Curr" field.</summary>
  public const int ArrSkillCDCurrFieldNumber = 22;
  private static readonly pb::FieldCodec<int> _repeated_arrSkillCDCurr_codec
      = pb::FieldCodec.ForInt32(178);
  private readonly pbc::RepeatedField<int> arrSkillCDCurr_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> ArrSkillCDCurr {
    get { return arrSkillCDCurr_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The "as" cast yields null for any object of another type, which the typed overload turns
    // into false.
    return Equals(other as logicScene);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(logicScene other) {
    // A null argument is never equal, even though a merge from null is allowed.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // Comparing an instance with itself skips the field-by-field walk.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (ClientElementIdGen != other.ClientElementIdGen) return false;
    if (LivingElementCount != other.LivingElementCount) return false;
    // The repeated-field comparison checks count and then each element in order, so the same items
    // in a different order compare unequal.
    if(!listElement_.Equals(other.listElement_)) return false;
    if (MapId != other.MapId) return false;
    if (LinkMap1 != other.LinkMap1) return false;
    if (LinkMap2 != other.LinkMap2) return false;
    if (WillLinkMap != other.WillLinkMap) return false;
    if (HasKilledMonsterCount != other.HasKilledMonsterCount) return false;
    if (MapGroupMission != other.MapGroupMission) return false;
    if (MapGroupMissionParam != other.MapGroupMissionParam) return false;
    if (StayLevelTime != other.StayLevelTime) return false;
    if (HasPassedGroup != other.HasPassedGroup) return false;
    if(!arrReviveTime_.Equals(other.arrReviveTime_)) return false;
    if(!listMapPickedItem_.Equals(other.listMapPickedItem_)) return false;
    if (RoleLvMin != other.RoleLvMin) return false;
    if (RoleLvMax != other.RoleLvMax) return false;
    if(!listSummonItem_.Equals(other.listSummonItem_)) return false;
    if(!listHideDecorate_.Equals(other.listHideDecorate_)) return false;
    if(!arrSkillCDRole_.Equals(other.arrSkillCDRole_)) return false;
    if(!arrSkillCDGroup_.Equals(other.arrSkillCDGroup_)) return false;
    if(!arrSkillCDTotal_.Equals(other.arrSkillCDTotal_)) return false;
    if(!arrSkillCDCurr_.Equals(other.arrSkillCDCurr_)) return false;
    // Static object.Equals treats two null sets as equal, so messages with no unknown fields match
    // on this check.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in each part, so this hash matches whenever Equals does.
    int hash = 1;
    // Zero scalars are skipped, which matches WriteTo leaving zero values off the wire.
    if (ClientElementIdGen != 0) hash ^= ClientElementIdGen.GetHashCode();
    if (LivingElementCount != 0) hash ^= LivingElementCount.GetHashCode();
    hash ^= listElement_.GetHashCode();
    if (MapId != 0) hash ^= MapId.GetHashCode();
    if (LinkMap1 != 0) hash ^= LinkMap1.GetHashCode();
    if (LinkMap2 != 0) hash ^= LinkMap2.GetHashCode();
    if (WillLinkMap != 0) hash ^= WillLinkMap.GetHashCode();
    if (HasKilledMonsterCount != 0) hash ^= HasKilledMonsterCount.GetHashCode();
    if (MapGroupMission != 0) hash ^= MapGroupMission.GetHashCode();
    if (MapGroupMissionParam != 0) hash ^= MapGroupMissionParam.GetHashCode();
    if (StayLevelTime != 0) hash ^= StayLevelTime.GetHashCode();
    // A false flag adds nothing, just as WriteTo omits it.
    if (HasPassedGroup != false) hash ^= HasPassedGroup.GetHashCode();
    hash ^= arrReviveTime_.GetHashCode();
    hash ^= listMapPickedItem_.GetHashCode();
    if (RoleLvMin != 0) hash ^= RoleLvMin.GetHashCode();
    if (RoleLvMax != 0) hash ^= RoleLvMax.GetHashCode();
    hash ^= listSummonItem_.GetHashCode();
    hash ^= listHideDecorate_.GetHashCode();
    hash ^= arrSkillCDRole_.GetHashCode();
    hash ^= arrSkillCDGroup_.GetHashCode();
    hash ^= arrSkillCDTotal_.GetHashCode();
    hash ^= arrSkillCDCurr_.GetHashCode();
    // The null check is needed because _unknownFields stays null until something unknown is read
    // or merged.
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as JSON through the descriptor, meant for logs and debugging output.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Zero is not written, so a reader that meets no tag 8 leaves the value at its default of 0
    // and the round trip still matches.
    if (ClientElementIdGen != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(ClientElementIdGen);
    }
    if (LivingElementCount != 0) {
      output.WriteRawTag(16);
      output.WriteInt32(LivingElementCount);
    }
    // Writes nothing for an empty list; otherwise one tagged entry per element, in list order.
    listElement_.WriteTo(output, _repeated_listElement_codec);
    if (MapId != 0) {
      output.WriteRawTag(32);
      output.WriteInt32(MapId);
    }
    if (LinkMap1 != 0) {
      output.WriteRawTag(40);
      output.WriteInt32(LinkMap1);
    }
    if (LinkMap2 != 0) {
      output.WriteRawTag(48);
      output.WriteInt32(LinkMap2);
    }
    if (WillLinkMap != 0) {
      output.WriteRawTag(56);
      output.WriteInt32(WillLinkMap);
    }
    if (HasKilledMonsterCount != 0) {
      output.WriteRawTag(64);
      output.WriteInt32(HasKilledMonsterCount);
    }
    if (MapGroupMission != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(MapGroupMission);
    }
    if (MapGroupMissionParam != 0) {
      output.WriteRawTag(80);
      output.WriteInt32(MapGroupMissionParam);
    }
    if (StayLevelTime != 0) {
      output.WriteRawTag(88);
      output.WriteInt32(StayLevelTime);
    }
    // Only true is written, as tag 96 followed by a single byte.
    if (HasPassedGroup != false) {
      output.WriteRawTag(96);
      output.WriteBool(HasPassedGroup);
    }
    // Emits tag 106, the byte length of the packed block and then the varints; an empty list emits
    // nothing at all.
    arrReviveTime_.WriteTo(output, _repeated_arrReviveTime_codec);
    listMapPickedItem_.WriteTo(output, _repeated_listMapPickedItem_codec);
    if (RoleLvMin != 0) {
      output.WriteRawTag(120);
      output.WriteInt32(RoleLvMin);
    }
    if (RoleLvMax != 0) {
      // The two-byte varint form of tag 128: the low seven bits with the continuation bit set
      // (0x80), then 0x01.
      output.WriteRawTag(128, 1);
      output.WriteInt32(RoleLvMax);
    }
    listSummonItem_.WriteTo(output, _repeated_listSummonItem_codec);
    listHideDecorate_.WriteTo(output, _repeated_listHideDecorate_codec);
    arrSkillCDRole_.WriteTo(output, _repeated_arrSkillCDRole_codec);
    arrSkillCDGroup_.WriteTo(output, _repeated_arrSkillCDGroup_codec);
    arrSkillCDTotal_.WriteTo(output, _repeated_arrSkillCDTotal_codec);
    arrSkillCDCurr_.WriteTo(output, _repeated_arrSkillCDCurr_codec);
    // Unknown fields always go after all known fields, whatever their position was in the input.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // The total must equal the byte count WriteTo produces; callers use it to size buffers and
    // length prefixes, so any change to WriteTo has to be mirrored here.
    int size = 0;
    if (ClientElementIdGen != 0) {
      // One tag byte plus the varint length. For example, 300 encodes as 0xAC 0x02, giving 1 + 2 =
      // 3 bytes; a negative value is sign-extended and takes 10 varint bytes.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(ClientElementIdGen);
    }
    if (LivingElementCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(LivingElementCount);
    }
    size += listElement_.CalculateSize(_repeated_listElement_codec);
    if (MapId != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MapId);
    }
    if (LinkMap1 != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(LinkMap1);
    }
    if (LinkMap2 != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(LinkMap2);
    }
    if (WillLinkMap != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(WillLinkMap);
    }
    if (HasKilledMonsterCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(HasKilledMonsterCount);
    }
    if (MapGroupMission != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MapGroupMission);
    }
    if (MapGroupMissionParam != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MapGroupMissionParam);
    }
    if (StayLevelTime != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(StayLevelTime);
    }
    if (HasPassedGroup != false) {
      // One byte for tag 96 plus one byte for the bool value.
      size += 1 + 1;
    }
    // For packed arrays the codec counts the tag, the length prefix and every element's varint; an
    // empty array adds 0.
    size += arrReviveTime_.CalculateSize(_repeated_arrReviveTime_codec);
    size += listMapPickedItem_.CalculateSize(_repeated_listMapPickedItem_codec);
    if (RoleLvMin != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(RoleLvMin);
    }
    if (RoleLvMax != 0) {
      // Two bytes because tag 128 needs a two-byte varint, matching WriteRawTag(128, 1) in
      // WriteTo.
      size += 2 + pb::CodedOutputStream.ComputeInt32Size(RoleLvMax);
    }
    size += listSummonItem_.CalculateSize(_repeated_listSummonItem_codec);
    size += listHideDecorate_.CalculateSize(_repeated_listHideDecorate_codec);
    size += arrSkillCDRole_.CalculateSize(_repeated_arrSkillCDRole_codec);
    size += arrSkillCDGroup_.CalculateSize(_repeated_arrSkillCDGroup_codec);
    size += arrSkillCDTotal_.CalculateSize(_repeated_arrSkillCDTotal_codec);
    size += arrSkillCDCurr_.CalculateSize(_repeated_arrSkillCDCurr_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(logicScene other) {
    // Merging from null is a no-op.
    if (other == null) {
      return;
    }
    // Only non-zero values overwrite, so a merge can never reset a field to 0. For example, if
    // this MapId is 7 and other.MapId is 0, MapId stays 7.
    if (other.ClientElementIdGen != 0) {
      ClientElementIdGen = other.ClientElementIdGen;
    }
    if (other.LivingElementCount != 0) {
      LivingElementCount = other.LivingElementCount;
    }
    // Appends rather than replaces, so merging the same source twice leaves each element in the
    // list twice.
    listElement_.Add(other.listElement_);
    if (other.MapId != 0) {
      MapId = other.MapId;
    }
    if (other.LinkMap1 != 0) {
      LinkMap1 = other.LinkMap1;
    }
    if (other.LinkMap2 != 0) {
      LinkMap2 = other.LinkMap2;
    }
    if (other.WillLinkMap != 0) {
      WillLinkMap = other.WillLinkMap;
    }
    if (other.HasKilledMonsterCount != 0) {
      HasKilledMonsterCount = other.HasKilledMonsterCount;
    }
    if (other.MapGroupMission != 0) {
      MapGroupMission = other.MapGroupMission;
    }
    if (other.MapGroupMissionParam != 0) {
      MapGroupMissionParam = other.MapGroupMissionParam;
    }
    if (other.StayLevelTime != 0) {
      StayLevelTime = other.StayLevelTime;
    }
    if (other.HasPassedGroup != false) {
      HasPassedGroup = other.HasPassedGroup;
    }
    arrReviveTime_.Add(other.arrReviveTime_);
    listMapPickedItem_.Add(other.listMapPickedItem_);
    if (other.RoleLvMin != 0) {
      RoleLvMin = other.RoleLvMin;
    }
    if (other.RoleLvMax != 0) {
      RoleLvMax = other.RoleLvMax;
    }
    listSummonItem_.Add(other.listSummonItem_);
    listHideDecorate_.Add(other.listHideDecorate_);
    arrSkillCDRole_.Add(other.arrSkillCDRole_);
    arrSkillCDGroup_.Add(other.arrSkillCDGroup_);
    arrSkillCDTotal_.Add(other.arrSkillCDTotal_);
    arrSkillCDCurr_.Add(other.arrSkillCDCurr_);
    // Combines both unknown-field sets, creating one if this instance had none.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
    // loop; each known tag is handled, then reading goes on.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        // Any tag not listed below, including a known field number sent with an unexpected wire
        // type, is kept rather than dropped.
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        // When a scalar tag appears more than once, each read overwrites the last, so the final
        // value wins.
        case 8: {
          ClientElementIdGen = input.ReadInt32();
          break;
        }
        case 16: {
          LivingElementCount = input.ReadInt32();
          break;
        }
        // Each tag-26 occurrence parses one savedElement and appends it to the list.
        case 26: {
          listElement_.AddEntriesFrom(input, _repeated_listElement_codec);
          break;
        }
        case 32: {
          MapId = input.ReadInt32();
          break;
        }
        case 40: {
          LinkMap1 = input.ReadInt32();
          break;
        }
        case 48: {
          LinkMap2 = input.ReadInt32();
          break;
        }
        case 56: {
          WillLinkMap = input.ReadInt32();
          break;
        }
        case 64: {
          HasKilledMonsterCount = input.ReadInt32();
          break;
        }
        case 72: {
          MapGroupMission = input.ReadInt32();
          break;
        }
        case 80: {
          MapGroupMissionParam = input.ReadInt32();
          break;
        }
        case 88: {
          StayLevelTime = input.ReadInt32();
          break;
        }
        case 96: {
          HasPassedGroup = input.ReadBool();
          break;
        }
        // Accepts both the packed block (106) and single unpacked values (104); either way the
        // values are appended.
        case 106:
        case 104: {
          arrReviveTime_.AddEntriesFrom(input, _repeated_arrReviveTime_codec);
          break;
        }
        case 114: {
          listMapPickedItem_.AddEntriesFrom(input, _repeated_listMapPickedItem_codec);
          break;
        }
        case 120: {
          RoleLvMin = input.ReadInt32();
          break;
        }
        // ReadTag returns the decoded tag value, so the two-byte wire form of field 16 arrives
        // here as 128.
        case 128: {
          RoleLvMax = input.ReadInt32();
          break;
        }
        // Each tag-138 occurrence appends one parsed summonItem.
        case 138: {
          listSummonItem_.AddEntriesFrom(input, _repeated_listSummonItem_codec);
          break;
        }
        // Packed 146 and unpacked 144 both append to the list, in the order they are read.
        case 146:
        case 144: {
          listHideDecorate_.AddEntriesFrom(input, _repeated_listHideDecorate_codec);
          break;
        }
        // The remaining integer arrays follow the same two-tag rule, each appending values in the
        // order they are read.
        case 154:
        case 152: {
          arrSkillCDRole_.AddEntriesFrom(input, _repeated_arrSkillCDRole_codec);
          break;
        }
        case 162:
        case 160: {
          arrSkillCDGroup_.AddEntriesFrom(input, _repeated_arrSkillCDGroup_codec);
          break;
        }
        case 170:
        case 168: {
          arrSkillCDTotal_.AddEntriesFrom(input, _repeated_arrSkillCDTotal_codec);
          break;
        }
        case 178:
        case 176: {
          arrSkillCDCurr_.AddEntriesFrom(input, _repeated_arrSkillCDCurr_codec);
          break;
        }
      }
    }
  }

}

#endregion


#endregion Designer generated code
