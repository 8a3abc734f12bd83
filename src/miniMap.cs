/*
 * Represents one map as a protobuf message and converts it to and from the binary wire format. It
 * holds integer IDs for the map and its group, two integer lists, one nested drawMapPixels and
 * lists of posInfo and vint2 messages. WriteTo emits fields in field-number order, and
 * CalculateSize must count exactly the same bytes, because a parent embedding this message uses
 * that count as its length prefix. MergeFrom(CodedInputStream) reads tags until the input ends,
 * appending to lists and merging into Mask, so reading into a non-empty instance adds to it rather
 * than replacing it. Unrecognized tags are kept in _unknownFields and written last.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

public sealed class miniMap : pb::IMessage<miniMap>
{
    private static readonly pb::MessageParser<miniMap> _parser = new pb::MessageParser<miniMap>(() => new miniMap());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<miniMap> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
        // Index 4 is this type's position in the shared descriptor's message list, and reflection
        // and JSON output depend on it selecting this type's descriptor.
        get { return global::MessagesReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public miniMap() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public miniMap(miniMap other) : this() {
        mapID_ = other.mapID_;
        // Lists and the nested Mask are cloned so the copy shares no mutable state with other; a
        // null Mask stays null, so field 3 remains absent.
        rendeedMap_ = other.rendeedMap_.Clone();
        Mask = other.mask_ != null ? other.Mask.Clone() : null;
        weakTransDoor_ = other.weakTransDoor_.Clone();
        poss_ = other.poss_.Clone();
        mapGroupID_ = other.mapGroupID_;
        maskData_ = other.maskData_.Clone();
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public miniMap Clone() {
        return new miniMap(this);
    }

    /// <summary>Field number for the "map_ID" field.</summary>
    public const int MapIDFieldNumber = 1;
    private int mapID_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int MapID {
        get { return mapID_; }
        set {
            mapID_ = value;
        }
    }

    /// <summary>Field number for the "RendeedMap" field.</summary>
    public const int RendeedMapFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 with the length-delimited wire type, so the codec writes the list packed:
    /// one tag, a byte length, then each value as a varint.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_rendeedMap_codec
        = pb::FieldCodec.ForInt32(18);
    /// <summary>
    /// Readonly and never null, so callers change the contents through RendeedMap instead of
    /// replacing the list.
    /// </summary>
    private readonly pbc::RepeatedField<int> rendeedMap_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> RendeedMap {
        get { return rendeedMap_; }
    }

    /// <summary>Field number for the "mask" field.</summary>
    public const int MaskFieldNumber = 3;
    /// <summary>
    /// Null means absent; reading or merging a mask creates one on demand.
    /// </summary>
    private drawMapPixels mask_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public drawMapPixels Mask {
        get { return mask_; }
        set {
            mask_ = value;
        }
    }

    /// <summary>Field number for the "weakTransDoor" field.</summary>
    public const int WeakTransDoorFieldNumber = 4;
    /// <summary>
    /// Tag 34 packs field 4 the same way field 2 is packed.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_weakTransDoor_codec
        = pb::FieldCodec.ForInt32(34);
    private readonly pbc::RepeatedField<int> weakTransDoor_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> WeakTransDoor {
        get { return weakTransDoor_; }
    }

    /// <summary>Field number for the "poss" field.</summary>
    public const int PossFieldNumber = 5;
    /// <summary>
    /// Tag 42 is field 5, length-delimited. Messages cannot be packed, so each posInfo is written
    /// as its own tagged, length-prefixed entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::posInfo> _repeated_poss_codec
        = pb::FieldCodec.ForMessage(42, global::posInfo.Parser);
    private readonly pbc::RepeatedField<global::posInfo> poss_ = new pbc::RepeatedField<global::posInfo>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::posInfo> Poss {
        get { return poss_; }
    }

    /// <summary>Field number for the "mapGroupID" field.</summary>
    public const int MapGroupIDFieldNumber = 6;
    private int mapGroupID_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int MapGroupID {
        get { return mapGroupID_; }
        set {
            mapGroupID_ = value;
        }
    }

    /// <summary>Field number for the "maskData" field.</summary>
    public const int MaskDataFieldNumber = 7;
    /// <summary>
    /// Tag 58 is field 7 and, like Poss, gets one tagged entry per vint2.
    /// </summary>
    private static readonly pb::FieldCodec<global::vint2> _repeated_maskData_codec
        = pb::FieldCodec.ForMessage(58, global::vint2.Parser);
    private readonly pbc::RepeatedField<global::vint2> maskData_ = new pbc::RepeatedField<global::vint2>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::vint2> MaskData {
        get { return maskData_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
        return Equals(other as miniMap);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(miniMap other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        if (MapID != other.MapID) return false;
        // RepeatedField equality compares element by element in order, so [1, 2] and [2, 1] are
        // unequal.
        if(!rendeedMap_.Equals(other.rendeedMap_)) return false;
        // object.Equals treats two null masks as equal and a null mask against a set one as
        // unequal.
        if (!object.Equals(Mask, other.Mask)) return false;
        if(!weakTransDoor_.Equals(other.weakTransDoor_)) return false;
        if(!poss_.Equals(other.poss_)) return false;
        if (MapGroupID != other.MapGroupID) return false;
        if(!maskData_.Equals(other.maskData_)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
        int hash = 1;
        if (MapID != 0) hash ^= MapID.GetHashCode();
        // Lists are hashed unconditionally because they are never null; an empty list still
        // contributes its own hash.
        hash ^= rendeedMap_.GetHashCode();
        if (mask_ != null) hash ^= Mask.GetHashCode();
        hash ^= weakTransDoor_.GetHashCode();
        hash ^= poss_.GetHashCode();
        if (MapGroupID != 0) hash ^= MapGroupID.GetHashCode();
        hash ^= maskData_.GetHashCode();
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
      if (MapID != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(MapID);
      }
      // An empty list writes nothing, so an empty RendeedMap costs no bytes.
      rendeedMap_.WriteTo(output, _repeated_rendeedMap_codec);
      if (mask_ != null) {
        // Tag 26 is field 3, length-delimited. WriteMessage writes Mask's size before its bytes,
        // which relies on drawMapPixels computing that size correctly.
        output.WriteRawTag(26);
        output.WriteMessage(Mask);
      }
      weakTransDoor_.WriteTo(output, _repeated_weakTransDoor_codec);
      poss_.WriteTo(output, _repeated_poss_codec);
      if (MapGroupID != 0) {
        // Tag 48 is field 6 with the varint wire type.
        output.WriteRawTag(48);
        output.WriteInt32(MapGroupID);
      }
      maskData_.WriteTo(output, _repeated_maskData_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
        int size = 0;
        if (MapID != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MapID);
        }
        size += rendeedMap_.CalculateSize(_repeated_rendeedMap_codec);
        if (mask_ != null) {
            // Adds one tag byte plus Mask's length prefix and body.
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Mask);
        }
        size += weakTransDoor_.CalculateSize(_repeated_weakTransDoor_codec);
        size += poss_.CalculateSize(_repeated_poss_codec);
        if (MapGroupID != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MapGroupID);
        }
        size += maskData_.CalculateSize(_repeated_maskData_codec);
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(miniMap other) {
        if (other == null) {
            return;
        }
        if (other.MapID != 0) {
            MapID = other.MapID;
        }
        // Lists from other are appended, not replaced: merging [1, 2] into [3] gives [3, 1, 2].
        rendeedMap_.Add(other.rendeedMap_);
        if (other.mask_ != null) {
            // An existing mask is merged into field by field rather than being swapped for other's
            // instance.
            if (mask_ == null) {
                Mask = new global::drawMapPixels();
            }
            Mask.MergeFrom(other.Mask);
        }
        weakTransDoor_.Add(other.weakTransDoor_);
        poss_.Add(other.poss_);
        if (other.MapGroupID != 0) {
            MapGroupID = other.MapGroupID;
        }
        maskData_.Add(other.maskData_);
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag yields 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            MapID = input.ReadInt32();
            break;
          }
          // Field 2 is accepted in both forms, 18 for a packed run and 16 for a single unpacked
          // varint, and AddEntriesFrom handles either.
          case 18:
          case 16: {
            rendeedMap_.AddEntriesFrom(input, _repeated_rendeedMap_codec);
            break;
          }
          case 26: {
            // A second field-3 entry merges into the mask read earlier instead of replacing it.
            if (mask_ == null) {
              Mask = new global::drawMapPixels();
            }
            input.ReadMessage(Mask);
            break;
          }
          // Field 4 is accepted in the same two forms: packed (34) and unpacked (32).
          case 34:
          case 32: {
            weakTransDoor_.AddEntriesFrom(input, _repeated_weakTransDoor_codec);
            break;
          }
          case 42: {
            // Each tag-42 entry parses one posInfo through its Parser and appends it.
            poss_.AddEntriesFrom(input, _repeated_poss_codec);
            break;
          }
          case 48: {
            MapGroupID = input.ReadInt32();
            break;
          }
          case 58: {
            maskData_.AddEntriesFrom(input, _repeated_maskData_codec);
            break;
          }
        }
      }
    }

}
