/// <summary>
/// Holds three protocol buffer message types, playerShop, taskState and playerTask, which carry a
/// player's shop data and task lists, and converts each between objects and the protobuf binary
/// wire format. For output, each class pairs WriteTo with CalculateSize. For input, it uses
/// MergeFrom on a CodedInputStream, reached through its static Parser, and it also supports
/// copying, field-by-field merging and value equality. playerTask nests taskState messages in
/// DoingTasks, and playerShop nests shopTypes messages as the values of its Goods map. Collection
/// fields are readonly and exposed only through getters, so callers change them in place rather
/// than replacing them. Wire tags follow the protobuf rule tag = field number × 8 + wire type.
/// </summary>
public sealed class playerShop : Google.Protobuf.IMessage<playerShop>, Google.Protobuf.IMessage, System.IEquatable<playerShop>, Google.Protobuf.IDeepCloneable<playerShop> {
/// <summary>
/// One shared parser, whose factory gives every parse a fresh empty playerShop that MergeFrom then
/// fills.
/// </summary>
private static readonly Google.Protobuf.MessageParser<playerShop> _parser = new Google.Protobuf.MessageParser<playerShop>(() => new playerShop());
/// <summary>
/// Keeps wire fields that match no case in MergeFrom so that WriteTo can emit them again; it stays
/// null until the first such field arrives.
/// </summary>
private Google.Protobuf.UnknownFieldSet _unknownFields;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public static Google.Protobuf.MessageParser<playerShop> Parser {
  get { return _parser; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
  // The descriptor is found by position in the reflection's message list, so this index must match
  // that list's order.
  get { return global::MessagesReflection.Descriptor.MessageTypes[18]; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
  get { return Descriptor; }
}

/// <summary>
/// Each map entry is a length-delimited record under tag 18 (field 2, wire type 2); inside it, the
/// int key uses tag 8 and the shopTypes value uses tag 18.
/// </summary>
private static readonly Google.Protobuf.Collections.MapField<int, shopTypes>.Codec _map_goods_codec
    = new Google.Protobuf.Collections.MapField<int, shopTypes>.Codec(Google.Protobuf.FieldCodec.ForInt32(8), Google.Protobuf.FieldCodec.ForMessage(18, shopTypes.Parser), 18);
private readonly Google.Protobuf.Collections.MapField<int, shopTypes> goods_ = new Google.Protobuf.Collections.MapField<int, shopTypes>();

/// <summary>
/// Tag 26 is field 3 with wire type 2, so the ints are written packed into one length-delimited
/// block.
/// </summary>
private static readonly Google.Protobuf.FieldCodec<int> _repeated_dictShopLastFlushTime_codec
    = Google.Protobuf.FieldCodec.ForInt32(26);
private readonly Google.Protobuf.Collections.RepeatedField<int> dictShopLastFlushTime_ = new Google.Protobuf.Collections.RepeatedField<int>();

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public playerShop() {
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public playerShop(playerShop other) : this() {
  shopCount_ = other.shopCount_;
  goods_ = other.goods_.Clone();
  dictShopLastFlushTime_ = other.dictShopLastFlushTime_.Clone();
  _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public playerShop Clone() {
  return new playerShop(this);
}

/// <summary>Field number for the "shopCount" field.</summary>
public const int ShopCountFieldNumber = 1;
private int shopCount_;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public int ShopCount {
  get { return shopCount_; }
  set {
    shopCount_ = value;
  }
}

/// <summary>Field number for the "goods" field.</summary>
public const int GoodsFieldNumber = 2;
/// <summary>
/// Goods has no setter; change its contents through the returned map.
/// </summary>
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.MapField<int, shopTypes> Goods {
  get { return goods_; }
}

/// <summary>Field number for the "dictShopLastFlushTime" field.</summary>
public const int DictShopLastFlushTimeFieldNumber = 3;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.RepeatedField<int> DictShopLastFlushTime {
  get { return dictShopLastFlushTime_; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override bool Equals(object other) {
  return Equals(other as playerShop);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public bool Equals(playerShop other) {
  if (ReferenceEquals(other, null)) {
    return false;
  }
  if (ReferenceEquals(other, this)) {
    return true;
  }
  if (ShopCount != other.ShopCount) return false;
  if (!Goods.Equals(other.Goods)) return false;
  if(!dictShopLastFlushTime_.Equals(other.dictShopLastFlushTime_)) return false;
  return Equals(_unknownFields, other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override int GetHashCode() {
  // Parts are combined with XOR starting from 1; a zero ShopCount adds nothing, just as WriteTo
  // writes nothing for it.
  int hash = 1;
  if (ShopCount != 0) hash ^= ShopCount.GetHashCode();
  hash ^= Goods.GetHashCode();
  hash ^= dictShopLastFlushTime_.GetHashCode();
  if (_unknownFields != null) {
    hash ^= _unknownFields.GetHashCode();
  }
  return hash;
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override string ToString() {
  return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void WriteTo(Google.Protobuf.CodedOutputStream output) {
  // Zero is the default and is skipped, so a ShopCount of 0 produces no bytes and reads back as 0.
  if (ShopCount != 0) {
    output.WriteRawTag(8);
    output.WriteInt32(ShopCount);
  }
  goods_.WriteTo(output, _map_goods_codec);
  dictShopLastFlushTime_.WriteTo(output, _repeated_dictShopLastFlushTime_codec);
  if (_unknownFields != null) {
    _unknownFields.WriteTo(output);
  }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public int CalculateSize() {
  int size = 0;
  if (ShopCount != 0) {
    // One byte for tag 8 plus the varint length: ShopCount 300 needs 2 bytes, giving 3; a negative
    // value needs 10, giving 11.
    size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(ShopCount);
  }
  size += goods_.CalculateSize(_map_goods_codec);
  size += dictShopLastFlushTime_.CalculateSize(_repeated_dictShopLastFlushTime_codec);
  if (_unknownFields != null) {
    size += _unknownFields.CalculateSize();
  }
  return size;
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void MergeFrom(playerShop other) {
  if (other == null) {
    return;
  }
  if (other.ShopCount != 0) {
    ShopCount = other.ShopCount;
  }
  // For a key present in both maps, the entry from other replaces this one.
  goods_.MergeFrom(other.goods_);
  // The list is appended to, not replaced: merging [5] into [5] gives [5,5].
  dictShopLastFlushTime_.Add(other.dictShopLastFlushTime_);
  _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void MergeFrom(Google.Protobuf.CodedInputStream input) {
  uint tag;
  // ReadTag returns 0 at the end of input, which ends the loop; each case consumes exactly the
  // field its tag announces.
  while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
      default:
        // Unrecognised tags are read and stored rather than dropped, so re-serialization keeps
        // them.
        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
        break;
      case 8: {
        // Unlike MergeFrom(playerShop), a wire value overwrites ShopCount even when it is zero,
        // and a repeated tag 8 leaves the last value.
        ShopCount = input.ReadInt32();
        break;
      }
      case 18: {
        goods_.AddEntriesFrom(input, _map_goods_codec);
        break;
      }
      // Both the packed form (26) and the unpacked form (24, one varint per tag) of field 3 land
      // in the same list.
      case 26:
      case 24: {
        dictShopLastFlushTime_.AddEntriesFrom(input, _repeated_dictShopLastFlushTime_codec);
        break;
      }
    }
  }
}

}

/// <summary>
/// Message with an int Id and an int list AimNum; playerTask keeps these in DoingTasks.
/// </summary>
public sealed class taskState : Google.Protobuf.IMessage<taskState>, Google.Protobuf.IMessage, System.IEquatable<taskState>, Google.Protobuf.IDeepCloneable<taskState> {
private static readonly Google.Protobuf.MessageParser<taskState> _parser = new Google.Protobuf.MessageParser<taskState>(() => new taskState());
private Google.Protobuf.UnknownFieldSet _unknownFields;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public static Google.Protobuf.MessageParser<taskState> Parser {
  get { return _parser; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
  // Index 19 in the reflection list, between playerShop's 18 and playerTask's 20; all three must
  // stay in step with that list.
  get { return global::MessagesReflection.Descriptor.MessageTypes[19]; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
  get { return Descriptor; }
}

/// <summary>
/// AimNum is written packed under tag 18; MergeFrom also reads unpacked values under tag 16.
/// </summary>
private static readonly Google.Protobuf.FieldCodec<int> _repeated_aimNum_codec
    = Google.Protobuf.FieldCodec.ForInt32(18);
private readonly Google.Protobuf.Collections.RepeatedField<int> aimNum_ = new Google.Protobuf.Collections.RepeatedField<int>();

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public taskState() {
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public taskState(taskState other) : this() {
  id_ = other.id_;
  aimNum_ = other.aimNum_.Clone();
  _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public taskState Clone() {
  return new taskState(this);
}

/// <summary>Field number for the "id" field.</summary>
public const int IdFieldNumber = 1;
private int id_;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public int Id {
  get { return id_; }
  set {
    id_ = value;
  }
}

/// <summary>Field number for the "aimNum" field.</summary>
public const int AimNumFieldNumber = 2;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.RepeatedField<int> AimNum {
  get { return aimNum_; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override bool Equals(object other) {
  return Equals(other as taskState);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public bool Equals(taskState other) {
  if (ReferenceEquals(other, null)) {
    return false;
  }
  if (ReferenceEquals(other, this)) {
    return true;
  }
  if (Id != other.Id) return false;
  // Lists compare element by element in order; two empty lists are equal.
  if(!aimNum_.Equals(other.aimNum_)) return false;
  return Equals(_unknownFields, other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override int GetHashCode() {
  int hash = 1;
  if (Id != 0) hash ^= Id.GetHashCode();
  hash ^= aimNum_.GetHashCode();
  if (_unknownFields != null) {
    hash ^= _unknownFields.GetHashCode();
  }
  return hash;
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override string ToString() {
  return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void WriteTo(Google.Protobuf.CodedOutputStream output) {
  // An Id of 0 is not written, so after a round trip 0 cannot be told apart from an unset Id.
  if (Id != 0) {
    output.WriteRawTag(8);
    output.WriteInt32(Id);
  }
  aimNum_.WriteTo(output, _repeated_aimNum_codec);
  if (_unknownFields != null) {
    _unknownFields.WriteTo(output);
  }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public int CalculateSize() {
  int size = 0;
  if (Id != 0) {
    size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(Id);
  }
  size += aimNum_.CalculateSize(_repeated_aimNum_codec);
  if (_unknownFields != null) {
    size += _unknownFields.CalculateSize();
  }
  return size;
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void MergeFrom(taskState other) {
  if (other == null) {
    return;
  }
  if (other.Id != 0) {
    Id = other.Id;
  }
  aimNum_.Add(other.aimNum_);
  _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void MergeFrom(Google.Protobuf.CodedInputStream input) {
  uint tag;
  while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
      default:
        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
        break;
      case 8: {
        // Reading sets Id even to zero, and if tag 8 appears twice the later value wins.
        Id = input.ReadInt32();
        break;
      }
      // Tag 18 carries a packed block of values and tag 16 a single varint; both append to AimNum.
      case 18:
      case 16: {
        aimNum_.AddEntriesFrom(input, _repeated_aimNum_codec);
        break;
      }
    }
  }
}

}

/// <summary>
/// Message grouping a player's tasks: the FinishTasks map from int to int plus four lists, three of
/// ints and one of taskState, with no scalar fields.
/// </summary>
public sealed class playerTask : Google.Protobuf.IMessage<playerTask>, Google.Protobuf.IMessage, System.IEquatable<playerTask>, Google.Protobuf.IDeepCloneable<playerTask> {
private static readonly Google.Protobuf.MessageParser<playerTask> _parser = new Google.Protobuf.MessageParser<playerTask>(() => new playerTask());
private Google.Protobuf.UnknownFieldSet _unknownFields;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public static Google.Protobuf.MessageParser<playerTask> Parser {
  get { return _parser; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
  get { return global::MessagesReflection.Descriptor.MessageTypes[20]; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
  get { return Descriptor; }
}

/// <summary>
/// FinishTasks entries go under tag 10 (field 1, wire type 2); within each entry, key and value are
/// varints with tags 8 and 16.
/// </summary>
private static readonly Google.Protobuf.Collections.MapField<int, int>.Codec _map_finishTasks_codec
    = new Google.Protobuf.Collections.MapField<int, int>.Codec(Google.Protobuf.FieldCodec.ForInt32(8), Google.Protobuf.FieldCodec.ForInt32(16), 10);
private readonly Google.Protobuf.Collections.MapField<int, int> finishTasks_ = new Google.Protobuf.Collections.MapField<int, int>();

private static readonly Google.Protobuf.FieldCodec<int> _repeated_waitRecvTasks_codec
    = Google.Protobuf.FieldCodec.ForInt32(18);
private readonly Google.Protobuf.Collections.RepeatedField<int> waitRecvTasks_ = new Google.Protobuf.Collections.RepeatedField<int>();

private static readonly Google.Protobuf.FieldCodec<int> _repeated_waitRecvConditionTasks_codec
    = Google.Protobuf.FieldCodec.ForInt32(26);
private readonly Google.Protobuf.Collections.RepeatedField<int> waitRecvConditionTasks_ = new Google.Protobuf.Collections.RepeatedField<int>();

/// <summary>
/// Tag 34 marks field 4, length-delimited; each taskState is its own record, so this list has no
/// packed form and MergeFrom accepts only 34.
/// </summary>
private static readonly Google.Protobuf.FieldCodec<taskState> _repeated_doingTasks_codec
    = Google.Protobuf.FieldCodec.ForMessage(34, taskState.Parser);
private readonly Google.Protobuf.Collections.RepeatedField<taskState> doingTasks_ = new Google.Protobuf.Collections.RepeatedField<taskState>();

private static readonly Google.Protobuf.FieldCodec<int> _repeated_waitCommitTasks_codec
    = Google.Protobuf.FieldCodec.ForInt32(42);
private readonly Google.Protobuf.Collections.RepeatedField<int> waitCommitTasks_ = new Google.Protobuf.Collections.RepeatedField<int>();

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public playerTask() {
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public playerTask(playerTask other) : this() {
  finishTasks_ = other.finishTasks_.Clone();
  waitRecvTasks_ = other.waitRecvTasks_.Clone();
  waitRecvConditionTasks_ = other.waitRecvConditionTasks_.Clone();
  doingTasks_ = other.doingTasks_.Clone();
  waitCommitTasks_ = other.waitCommitTasks_.Clone();
  _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public playerTask Clone() {
  return new playerTask(this);
}

/// <summary>Field number for the "finishTasks" field.</summary>
public const int FinishTasksFieldNumber = 1;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.MapField<int, int> FinishTasks {
  get { return finishTasks_; }
}

/// <summary>Field number for the "waitRecvTasks" field.</summary>
public const int WaitRecvTasksFieldNumber = 2;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.RepeatedField<int> WaitRecvTasks {
  get { return waitRecvTasks_; }
}

/// <summary>Field number for the "waitRecvConditionTasks" field.</summary>
public const int WaitRecvConditionTasksFieldNumber = 3;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.RepeatedField<int> WaitRecvConditionTasks {
  get { return waitRecvConditionTasks_; }
}

/// <summary>Field number for the "doingTasks" field.</summary>
public const int DoingTasksFieldNumber = 4;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.RepeatedField<taskState> DoingTasks {
  get { return doingTasks_; }
}

/// <summary>Field number for the "waitCommitTasks" field.</summary>
public const int WaitCommitTasksFieldNumber = 5;
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public Google.Protobuf.Collections.RepeatedField<int> WaitCommitTasks {
  get { return waitCommitTasks_; }
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override bool Equals(object other) {
  return Equals(other as playerTask);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public bool Equals(playerTask other) {
  if (ReferenceEquals(other, null)) {
    return false;
  }
  if (ReferenceEquals(other, this)) {
    return true;
  }
  if (!FinishTasks.Equals(other.FinishTasks)) return false;
  if(!waitRecvTasks_.Equals(other.waitRecvTasks_)) return false;
  if(!waitRecvConditionTasks_.Equals(other.waitRecvConditionTasks_)) return false;
  if(!doingTasks_.Equals(other.doingTasks_)) return false;
  if(!waitCommitTasks_.Equals(other.waitCommitTasks_)) return false;
  return Equals(_unknownFields, other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override int GetHashCode() {
  int hash = 1;
  hash ^= FinishTasks.GetHashCode();
  hash ^= waitRecvTasks_.GetHashCode();
  hash ^= waitRecvConditionTasks_.GetHashCode();
  hash ^= doingTasks_.GetHashCode();
  hash ^= waitCommitTasks_.GetHashCode();
  if (_unknownFields != null) {
    hash ^= _unknownFields.GetHashCode();
  }
  return hash;
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override string ToString() {
  return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void WriteTo(Google.Protobuf.CodedOutputStream output) {
  finishTasks_.WriteTo(output, _map_finishTasks_codec);
  waitRecvTasks_.WriteTo(output, _repeated_waitRecvTasks_codec);
  waitRecvConditionTasks_.WriteTo(output, _repeated_waitRecvConditionTasks_codec);
  doingTasks_.WriteTo(output, _repeated_doingTasks_codec);
  waitCommitTasks_.WriteTo(output, _repeated_waitCommitTasks_codec);
  if (_unknownFields != null) {
    _unknownFields.WriteTo(output);
  }
}

/// <summary>
/// The result must equal the byte count WriteTo produces, since the length prefix of each nested
/// taskState record depends on it.
/// </summary>
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public int CalculateSize() {
  int size = 0;
  size += finishTasks_.CalculateSize(_map_finishTasks_codec);
  size += waitRecvTasks_.CalculateSize(_repeated_waitRecvTasks_codec);
  size += waitRecvConditionTasks_.CalculateSize(_repeated_waitRecvConditionTasks_codec);
  size += doingTasks_.CalculateSize(_repeated_doingTasks_codec);
  size += waitCommitTasks_.CalculateSize(_repeated_waitCommitTasks_codec);
  if (_unknownFields != null) {
    size += _unknownFields.CalculateSize();
  }
  return size;
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void MergeFrom(playerTask other) {
  if (other == null) {
    return;
  }
  finishTasks_.MergeFrom(other.finishTasks_);
  waitRecvTasks_.Add(other.waitRecvTasks_);
  waitRecvConditionTasks_.Add(other.waitRecvConditionTasks_);
  // Entries are appended without matching by Id, so DoingTasks may end up with two taskState
  // records sharing an Id.
  doingTasks_.Add(other.doingTasks_);
  waitCommitTasks_.Add(other.waitCommitTasks_);
  _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute]
public void MergeFrom(Google.Protobuf.CodedInputStream input) {
  uint tag;
  while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
      default:
        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
        break;
      // Each tag 10 record is one map entry; a key seen again replaces its earlier value.
      case 10: {
        finishTasks_.AddEntriesFrom(input, _map_finishTasks_codec);
        break;
      }
      case 18:
      case 16: {
        waitRecvTasks_.AddEntriesFrom(input, _repeated_waitRecvTasks_codec);
        break;
      }
      case 26:
      case 24: {
        waitRecvConditionTasks_.AddEntriesFrom(input, _repeated_waitRecvConditionTasks_codec);
        break;
      }
      // Each tag 34 record is parsed into a new taskState through taskState.Parser and appended.
      case 34: {
        doingTasks_.AddEntriesFrom(input, _repeated_doingTasks_codec);
        break;
      }
      // Field 5 arrives either as a packed block (42) or as single varints (40).
      case 42:
      case 40: {
        waitCommitTasks_.AddEntriesFrom(input, _repeated_waitCommitTasks_codec);
        break;
      }
    }
  }
}

}
