/*
 * Holds one element's state as a protobuf message: its ids, level, type, flags, scale and the
 * dissolve value as ints and bools, three vint2 points (speed, land position, current position),
 * and lists of aura and buff messages. Callers build an instance with Parser or the constructors,
 * then use MergeFrom to fill or combine it, CalculateSize and WriteTo to encode it, and Equals,
 * GetHashCode and ToString to compare or inspect it. Scalars at their default (0 or false) and
 * vint2 fields left null are treated as absent: they are not written, hashed or merged. Tags this
 * class does not recognise are kept in _unknownFields, so a decode-then-encode round trip does not
 * drop them.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages

  /// <summary>
  /// Message type for one element; the debugger display shows the JSON text from ToString rather
  /// than the type name.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(), nq}")]
  public sealed class logicElement : pb::IMessage<logicElement>
  {
      /// <summary>
      /// One parser shared by all threads and callers; its factory creates an empty logicElement,
      /// which the parser then fills through MergeFrom(CodedInputStream).
      /// </summary>
      private static readonly pb::MessageParser<logicElement> _parser = new pb::MessageParser<logicElement>(() => new logicElement());
      /// <summary>
      /// Stays null until MergeFrom meets an unrecognised tag or merges another message that has
      /// unknown fields, so every use below checks for null first.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;

      /// <summary>
      /// Entry point for decoding, e.g. logicElement.Parser.ParseFrom(bytes), which returns a new
      /// instance rather than changing an existing one.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<logicElement> Parser { get { return _parser; } }
  
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        // The schema is taken by position from the message list of the MessagesReflection file
        // descriptor, so index 30 must match where this message is declared there.
        get { return global::MessagesReflection.Descriptor.MessageTypes[30]; }
      }
  
      /// <summary>
      /// Lets code that only holds an IMessage get the same static descriptor.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }
  
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public logicElement() {
      }
  
      /// <summary>
      /// Deep copy: scalars are copied by value, while each vint2 and both lists get their own
      /// clones, so changing the copy never changes the source.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public logicElement(logicElement other) : this() {
          needRemove_ = other.needRemove_;
          id_ = other.id_;
          level_ = other.level_;
          sid_ = other.sid_;
          mapElementId_ = other.mapElementId_;
          ownerId_ = other.ownerId_;
          eType_ = other.eType_;
          changeFlag_ = other.changeFlag_;
          gravity_ = other.gravity_;
          // A null point in the source stays null in the copy, keeping "absent" distinct from a
          // zero point.
          Speed = other.speed_ != null ? other.Speed.Clone() : null;
          genGhost_ = other.genGhost_;
          dissolve_ = other.dissolve_;
          scale_ = other.scale_;
          faceRight_ = other.faceRight_;
          Landpos = other.landpos_ != null ? other.Landpos.Clone() : null;
          Pos = other.pos_ != null ? other.Pos.Clone() : null;
          farawayCancelTick_ = other.farawayCancelTick_;
          // RepeatedField.Clone deep-clones message elements, so the aura and buff entries are not
          // shared between the two objects.
          listaura_ = other.listaura_.Clone();
          listbuff_ = other.listbuff_.Clone();
          // Unknown fields are cloned too, so WriteTo on the copy writes them again.
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }
  
      /// <summary>
      /// Same result as the copy constructor; this is the method required by the protobuf message
      /// interface.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public logicElement Clone() {
          return new logicElement(this);
      }

      /// <summary>Field number for the "needRemove" field.</summary>
      public const int NeedRemoveFieldNumber = 1;
      private bool needRemove_;
      /// <summary>
      ///需要移除
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool NeedRemove {
          get { return needRemove_; }
          set {
            needRemove_ = value;
          }
      }
  
      /// <summary>Field number for the "id" field.</summary>
      public const int IdFieldNumber = 2;
      private int id_;
      /// <summary>
      ///服务器元素id
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Id {
          get { return id_; }
          set {
            id_ = value;
          }
      }
  
      /// <summary>Field number for the "level" field.</summary>
      public const int LevelFieldNumber = 3;
      private int level_;
      /// <summary>
      ///等级
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Level {
          get { return level_; }
          set {
            level_ = value;
          }
      }
  
      /// <summary>Field number for the "sid" field.</summary>
      public const int SidFieldNumber = 4;
      private int sid_;
      /// <summary>
      ///元素的id
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Sid {
          get { return sid_; }
          set {
            sid_ = value;
          }
      }
  
      /// <summary>Field number for the "mapElementId" field.</summary>
      public const int MapElementIdFieldNumber = 5;
      private int mapElementId_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int MapElementId {
          get { return mapElementId_; }
          set {
            mapElementId_ = value;
          }
      }
  
      /// <summary>Field number for the "ownerId" field.</summary>
      public const int OwnerIdFieldNumber = 6;
      private int ownerId_;
      /// <summary>
      ///拥有者id
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int OwnerId {
          get { return ownerId_; }
          set {
            ownerId_ = value;
          }
      }
  
      /// <summary>Field number for the "eType" field.</summary>
      public const int ETypeFieldNumber = 7;
      private int eType_;
      /// <summary>
      ///元素类型
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int EType {
          get { return eType_; }
          set {
            eType_ = value;
          }
      }
  
      /// <summary>Field number for the "changeFlag" field.</summary>
      public const int ChangeFlagFieldNumber = 8;
      /// <summary>
      /// Any int is stored here; nothing in this class checks it against the two values the summary
      /// names.
      /// </summary>
      private int changeFlag_;
      /// <summary>
      ///0不可移动1可移动
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int ChangeFlag {
          get { return changeFlag_; }
          set {
            changeFlag_ = value;
          }
      }
  
      /// <summary>Field number for the "gravity" field.</summary>
      public const int GravityFieldNumber = 9;
      private int gravity_;
      /// <summary>
      ///0无重力 1有重力
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Gravity {
          get { return gravity_; }
          set {
            gravity_ = value;
          }
      }
  
      /// <summary>Field number for the "speed" field.</summary>
      public const int SpeedFieldNumber = 10;
      /// <summary>
      /// Null means the point was never set or read; WriteTo, CalculateSize, GetHashCode and
      /// MergeFrom all test it for null before using it.
      /// </summary>
      private vint2 speed_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public vint2 Speed {
          get { return speed_; }
          set {
            speed_ = value;
          }
      }
  
      /// <summary>Field number for the "genGhost" field.</summary>
      public const int GenGhostFieldNumber = 11;
      private bool genGhost_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool GenGhost {
          get { return genGhost_; }
          set {
            genGhost_ = value;
          }
      }
  
      /// <summary>Field number for the "dissolve" field.</summary>
      public const int DissolveFieldNumber = 12;
      private int dissolve_;
      /// <summary>
      ///消散效果
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Dissolve {
          get { return dissolve_; }
          set {
            dissolve_ = value;
          }
      }
  
      /// <summary>Field number for the "scale" field.</summary>
      public const int ScaleFieldNumber = 13;
      private int scale_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int Scale {
          get { return scale_; }
          set {
            scale_ = value;
          }
      }
  
      /// <summary>Field number for the "faceRight" field.</summary>
      public const int FaceRightFieldNumber = 14;
      private bool faceRight_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool FaceRight {
          get { return faceRight_; }
          set {
            faceRight_ = value;
          }
      }
  
      /// <summary>Field number for the "landpos" field.</summary>
      public const int LandposFieldNumber = 15;
      private vint2 landpos_;
      /// <summary>
      ///此次tick前地上的点，如果没有是0,0
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public vint2 Landpos {
          get { return landpos_; }
          set {
            landpos_ = value;
          }
      }
  
      /// <summary>Field number for the "pos" field.</summary>
      public const int PosFieldNumber = 16;
      private vint2 pos_;
      /// <summary>
      ///当前点
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public vint2 Pos {
          get { return pos_; }
          set {
            pos_ = value;
          }
      }
  
      /// <summary>Field number for the "farawayCancelTick" field.</summary>
      public const int FarawayCancelTickFieldNumber = 17;
      private bool farawayCancelTick_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool FarawayCancelTick {
          get { return farawayCancelTick_; }
          set {
            farawayCancelTick_ = value;
          }
      }
  
      /// <summary>Field number for the "listaura" field.</summary>
      public const int ListauraFieldNumber = 18;
      /// <summary>
      /// Tag 146 is field 18 with wire type 2, length-delimited: (18 &lt;&lt; 3) | 2 = 146; every
      /// aura entry is written with this tag.
      /// </summary>
      private static readonly pb::FieldCodec<aura> _repeated_listaura_codec
          = pb::FieldCodec.ForMessage(146, global::aura.Parser);
      /// <summary>
      /// Readonly and created here, so the list is never null; callers add or clear entries through
      /// Listaura and cannot replace the list itself.
      /// </summary>
      private readonly pbc::RepeatedField<aura> listaura_ = new pbc::RepeatedField<aura>();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public pbc::RepeatedField<aura> Listaura {
          get { return listaura_; }
      }
  
      /// <summary>Field number for the "listbuff" field.</summary>
      public const int ListbuffFieldNumber = 19;
      /// <summary>
      /// Tag 154 is field 19 with wire type 2: (19 &lt;&lt; 3) | 2 = 154.
      /// </summary>
      private static readonly pb::FieldCodec<buff> _repeated_listbuff_codec
          = pb::FieldCodec.ForMessage(154, global::buff.Parser);
      private readonly pbc::RepeatedField<buff> listbuff_ = new pbc::RepeatedField<buff>();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public pbc::RepeatedField<buff> Listbuff {
          get { return listbuff_; }
      }

      /// <summary>
      /// The as cast gives null for any non-logicElement argument, which the typed overload turns
      /// into false.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as logicElement);
      }

      /// <summary>
      /// Compares field by field and returns at the first difference; a reference to the same
      /// instance skips the checks.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(logicElement other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (NeedRemove != other.NeedRemove) return false;
        if (Id != other.Id) return false;
        if (Level != other.Level) return false;
        if (Sid != other.Sid) return false;
        if (MapElementId != other.MapElementId) return false;
        if (OwnerId != other.OwnerId) return false;
        if (EType != other.EType) return false;
        if (ChangeFlag != other.ChangeFlag) return false;
        if (Gravity != other.Gravity) return false;
        // object.Equals counts two nulls as equal, but a null point and an empty vint2 as
        // different, even though both hold zero coordinates.
        if (!object.Equals(Speed, other.Speed)) return false;
        if (GenGhost != other.GenGhost) return false;
        if (Dissolve != other.Dissolve) return false;
        if (Scale != other.Scale) return false;
        if (FaceRight != other.FaceRight) return false;
        if (!object.Equals(Landpos, other.Landpos)) return false;
        if (!object.Equals(Pos, other.Pos)) return false;
        if (FarawayCancelTick != other.FarawayCancelTick) return false;
        // RepeatedField equality compares count and then elements in order, so the same auras in a
        // different order are not equal.
        if(!listaura_.Equals(other.listaura_)) return false;
        if(!listbuff_.Equals(other.listbuff_)) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      /// <summary>
      /// XOR of the hashes of non-default fields, seeded with 1; it skips exactly the values Equals
      /// treats as absent, so equal messages get equal hashes.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        // Fields at default add nothing, so an empty message hashes to 1 before the lists and
        // unknown fields are mixed in.
        if (NeedRemove != false) hash ^= NeedRemove.GetHashCode();
        if (Id != 0) hash ^= Id.GetHashCode();
        if (Level != 0) hash ^= Level.GetHashCode();
        if (Sid != 0) hash ^= Sid.GetHashCode();
        if (MapElementId != 0) hash ^= MapElementId.GetHashCode();
        if (OwnerId != 0) hash ^= OwnerId.GetHashCode();
        if (EType != 0) hash ^= EType.GetHashCode();
        if (ChangeFlag != 0) hash ^= ChangeFlag.GetHashCode();
        if (Gravity != 0) hash ^= Gravity.GetHashCode();
        if (speed_ != null) hash ^= Speed.GetHashCode();
        if (GenGhost != false) hash ^= GenGhost.GetHashCode();
        if (Dissolve != 0) hash ^= Dissolve.GetHashCode();
        if (Scale != 0) hash ^= Scale.GetHashCode();
        if (FaceRight != false) hash ^= FaceRight.GetHashCode();
        if (landpos_ != null) hash ^= Landpos.GetHashCode();
        if (pos_ != null) hash ^= Pos.GetHashCode();
        if (FarawayCancelTick != false) hash ^= FarawayCancelTick.GetHashCode();
        hash ^= listaura_.GetHashCode();
        hash ^= listbuff_.GetHashCode();
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        // Gives the message as JSON text for logs and the debugger; it does not read or change any
        // state.
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      /// <summary>
      /// Writes fields in field-number order, each as its tag followed by its value, skipping
      /// defaults and null points; the caller owns the stream and flushes it.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        if (NeedRemove != false) {
          // Tag = (field number << 3) | wire type; for field 1 as a varint that is (1 << 3) | 0 =
          // 8.
          output.WriteRawTag(8);
          output.WriteBool(NeedRemove);
        }
        if (Id != 0) {
          output.WriteRawTag(16);
          output.WriteInt32(Id);
        }
        if (Level != 0) {
          output.WriteRawTag(24);
          output.WriteInt32(Level);
        }
        if (Sid != 0) {
          output.WriteRawTag(32);
          output.WriteInt32(Sid);
        }
        if (MapElementId != 0) {
          output.WriteRawTag(40);
          output.WriteInt32(MapElementId);
        }
        if (OwnerId != 0) {
          output.WriteRawTag(48);
          output.WriteInt32(OwnerId);
        }
        if (EType != 0) {
          output.WriteRawTag(56);
          output.WriteInt32(EType);
        }
        if (ChangeFlag != 0) {
          output.WriteRawTag(64);
          output.WriteInt32(ChangeFlag);
        }
        if (Gravity != 0) {
          output.WriteRawTag(72);
          output.WriteInt32(Gravity);
        }
        if (speed_ != null) {
          // 82 = (10 << 3) | 2: speed is a nested message, so WriteMessage writes a length prefix
          // before the vint2 bytes.
          output.WriteRawTag(82);
          output.WriteMessage(Speed);
        }
        if (GenGhost != false) {
          output.WriteRawTag(88);
          output.WriteBool(GenGhost);
        }
        if (Dissolve != 0) {
          output.WriteRawTag(96);
          output.WriteInt32(Dissolve);
        }
        if (Scale != 0) {
          output.WriteRawTag(104);
          output.WriteInt32(Scale);
        }
        if (FaceRight != false) {
          output.WriteRawTag(112);
          output.WriteBool(FaceRight);
        }
        if (landpos_ != null) {
          output.WriteRawTag(122);
          output.WriteMessage(Landpos);
        }
        if (pos_ != null) {
          // Field 16 gives tag (16 << 3) | 2 = 130, which no longer fits in one varint byte and is
          // written as the two bytes 130, 1; CalculateSize counts 2 for it.
          output.WriteRawTag(130, 1);
          output.WriteMessage(Pos);
        }
        if (FarawayCancelTick != false) {
          output.WriteRawTag(136, 1);
          output.WriteBool(FarawayCancelTick);
        }
        // Each list element goes out with its own tag; an empty list writes nothing.
        listaura_.WriteTo(output, _repeated_listaura_codec);
        listbuff_.WriteTo(output, _repeated_listbuff_codec);
        // Unknown fields are written after the known ones, so their position in the output can
        // differ from where they appeared in the input.
        if (_unknownFields != null) {
          _unknownFields.WriteTo(output);
        }
      }

      /// <summary>
      /// Gives the exact byte count WriteTo would produce, tag by tag, and is used when this
      /// message is nested and needs a length prefix; the two methods must skip the same defaults
      /// to agree.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (NeedRemove != false) {
          // One tag byte plus one byte for a bool value.
          size += 1 + 1;
        }
        if (Id != 0) {
          // Varint length of the value: Id = 300 takes 2 bytes, giving 3 in all; a negative int32
          // takes 10 bytes.
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(Id);
        }
        if (Level != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(Level);
        }
        if (Sid != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(Sid);
        }
        if (MapElementId != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(MapElementId);
        }
        if (OwnerId != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(OwnerId);
        }
        if (EType != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(EType);
        }
        if (ChangeFlag != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(ChangeFlag);
        }
        if (Gravity != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(Gravity);
        }
        if (speed_ != null) {
          // ComputeMessageSize counts the nested length prefix as well as the vint2 body.
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(Speed);
        }
        if (GenGhost != false) {
          size += 1 + 1;
        }
        if (Dissolve != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(Dissolve);
        }
        if (Scale != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(Scale);
        }
        if (FaceRight != false) {
          size += 1 + 1;
        }
        if (landpos_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(Landpos);
        }
        if (pos_ != null) {
          // The 2 is the two-byte tag 130, 1 written for field 16; field 17 below uses the same
          // two-byte form.
          size += 2 + pb::CodedOutputStream.ComputeMessageSize(Pos);
        }
        if (FarawayCancelTick != false) {
          size += 2 + 1;
        }
        // Each list adds one tag plus one length-prefixed message per entry, and 0 when empty.
        size += listaura_.CalculateSize(_repeated_listaura_codec);
        size += listbuff_.CalculateSize(_repeated_listbuff_codec);
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      /// <summary>
      /// Combines another message into this one: its non-default scalars overwrite ours, its points
      /// merge into ours, and its lists are appended; a null argument changes nothing.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(logicElement other) {
        if (other == null) {
          return;
        }
        // Because defaults are skipped, merging cannot reset a field: merging a message whose
        // NeedRemove is false leaves a true value here as it was.
        if (other.NeedRemove != false) {
          NeedRemove = other.NeedRemove;
        }
        if (other.Id != 0) {
          Id = other.Id;
        }
        if (other.Level != 0) {
          Level = other.Level;
        }
        if (other.Sid != 0) {
          Sid = other.Sid;
        }
        if (other.MapElementId != 0) {
          MapElementId = other.MapElementId;
        }
        if (other.OwnerId != 0) {
          OwnerId = other.OwnerId;
        }
        if (other.EType != 0) {
          EType = other.EType;
        }
        if (other.ChangeFlag != 0) {
          ChangeFlag = other.ChangeFlag;
        }
        if (other.Gravity != 0) {
          Gravity = other.Gravity;
        }
        if (other.speed_ != null) {
          // Creates an empty point only when ours is absent, then merges coordinates, so a
          // coordinate that is 0 in the other point keeps our value.
          if (speed_ == null) {
            Speed = new global::vint2();
          }
          Speed.MergeFrom(other.Speed);
        }
        if (other.GenGhost != false) {
          GenGhost = other.GenGhost;
        }
        if (other.Dissolve != 0) {
          Dissolve = other.Dissolve;
        }
        if (other.Scale != 0) {
          Scale = other.Scale;
        }
        if (other.FaceRight != false) {
          FaceRight = other.FaceRight;
        }
        if (other.landpos_ != null) {
          if (landpos_ == null) {
            Landpos = new global::vint2();
          }
          Landpos.MergeFrom(other.Landpos);
        }
        if (other.pos_ != null) {
          if (pos_ == null) {
            Pos = new global::vint2();
          }
          Pos.MergeFrom(other.Pos);
        }
        if (other.FarawayCancelTick != false) {
          FarawayCancelTick = other.FarawayCancelTick;
        }
        // Appends instead of replacing: 2 auras here plus 3 in other gives 5, in that order.
        listaura_.Add(other.listaura_);
        listbuff_.Add(other.listbuff_);
        // Combines both unknown-field sets; the result stays null only when both are null.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      /// <summary>
      /// Reads tags until ReadTag returns 0 at the end of the input, setting or merging each known
      /// field into the existing values; it does not clear the instance first.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        // A field seen twice keeps the last scalar value, while a repeated point is merged into
        // the one already read.
        while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
            default:
              // Any unrecognised tag, including a known field number sent with an unexpected wire
              // type, is read into _unknownFields so WriteTo can emit it again.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
              break;
            case 8: {
              NeedRemove = input.ReadBool();
              break;
            }
            case 16: {
              Id = input.ReadInt32();
              break;
            }
            case 24: {
              Level = input.ReadInt32();
              break;
            }
            case 32: {
              Sid = input.ReadInt32();
              break;
            }
            case 40: {
              MapElementId = input.ReadInt32();
              break;
            }
            case 48: {
              OwnerId = input.ReadInt32();
              break;
            }
            case 56: {
              EType = input.ReadInt32();
              break;
            }
            case 64: {
              ChangeFlag = input.ReadInt32();
              break;
            }
            case 72: {
              Gravity = input.ReadInt32();
              break;
            }
            case 82: {
              // Creating the point only when it is null means a second speed entry in the same
              // input merges into the first instead of replacing it.
              if (speed_ == null) {
                Speed = new global::vint2();
              }
              input.ReadMessage(Speed);
              break;
            }
            case 88: {
              GenGhost = input.ReadBool();
              break;
            }
            case 96: {
              Dissolve = input.ReadInt32();
              break;
            }
            case 104: {
              Scale = input.ReadInt32();
              break;
            }
            case 112: {
              FaceRight = input.ReadBool();
              break;
            }
            case 122: {
              if (landpos_ == null) {
                Landpos = new global::vint2();
              }
              input.ReadMessage(Landpos);
              break;
            }
            // ReadTag returns the whole decoded varint, so the two-byte tag 130, 1 arrives here as
            // 130.
            case 130: {
              if (pos_ == null) {
                Pos = new global::vint2();
              }
              input.ReadMessage(Pos);
              break;
            }
            case 136: {
              FarawayCancelTick = input.ReadBool();
              break;
            }
            // Each aura entry adds one element; entries with this tag may be spread across the
            // input and all of them are collected.
            case 146: {
              listaura_.AddEntriesFrom(input, _repeated_listaura_codec);
              break;
            }
            case 154: {
              listbuff_.AddEntriesFrom(input, _repeated_listbuff_codec);
              break;
            }
          }
        }
      }

  }
#endregion

#endregion Designer generated code
