/*
 * Holds a saved display setting as a protobuf message: a map style string (field 1) and a list of
 * integer display attributes (field 2). MergeFrom(CodedInputStream) reads bytes and WriteTo writes
 * them, with CalculateSize returning the exact byte count WriteTo produces. The copy constructor,
 * Equals, GetHashCode and MergeFrom(other) each handle both fields plus the preserved unknown
 * fields, so a new field must be added to each of them.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

public sealed class displaySavingData : pb::IMessage<displaySavingData>
    , pb::IDeepCloneable<displaySavingData>
{
  private static readonly pb::MessageParser<displaySavingData> _parser = new pb::MessageParser<displaySavingData>(() => new displaySavingData());
  /// <summary>
  /// Holds fields whose tags this class does not recognise, so WriteTo emits them again; stays null
  /// until such a field is read or merged in.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<displaySavingData> Parser => _parser;
  public static pbr::MessageDescriptor Descriptor => global::MessagesReflection.Descriptor.MessageTypes[54];
  pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

  public displaySavingData()
  {
  }

  public displaySavingData(displaySavingData other) : this()
  {
    mapStyle_ = other.mapStyle_;
    // The attribute list is cloned so the copy can change independently; the style string is
    // immutable, so sharing its reference is enough.
    displayAttrs_ = other.displayAttrs_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public displaySavingData Clone()
  {
    return new displaySavingData(this);
  }

  public const int MapStyleFieldNumber = 1;

  public const int DisplayAttrsFieldNumber = 2;
  /// <summary>
  /// Tag 18 is field 2 with the length-delimited wire type, so WriteTo emits the whole list in
  /// packed form.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_displayAttrs_codec
      = pb::FieldCodec.ForInt32(18);
  private readonly pbc::RepeatedField<int> displayAttrs_ = new pbc::RepeatedField<int>();

  public override bool Equals(object other)
  {
    return Equals(other as displaySavingData);
  }

  public bool Equals(displaySavingData other)
  {
    if (other == null) {
      return false;
    }

    if (ReferenceEquals(other, this)) {
      return true;
    }

    if (MapStyle != other.MapStyle) return false;
    if(!displayAttrs_.Equals(other.displayAttrs_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode()
  {
    int hash = 1;
    if (MapStyle.Length != 0) hash ^= MapStyle.GetHashCode();
    hash ^= displayAttrs_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString()
  {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output)
  {
    // An empty style is the proto3 default and is not written; a reader then gets the same empty
    // string back.
    if (MapStyle.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(MapStyle);
    }
    displayAttrs_.WriteTo(output, _repeated_displayAttrs_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  public int CalculateSize()
  {
    int size = 0;
    if (MapStyle.Length != 0) {
      // Counts one tag byte plus the length prefix and the UTF-8 bytes, e.g. "dark" gives 1 + 1 +
      // 4 = 6.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(MapStyle);
    }
    size += displayAttrs_.CalculateSize(_repeated_displayAttrs_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(displaySavingData other)
  {
    if (other == null) {
      return;
    }
    // An empty style in other counts as unset, so it cannot clear a style already held here.
    if (other.MapStyle.Length != 0) {
      MapStyle = other.MapStyle;
    }
    // Attributes are appended rather than replaced: merging [1, 2] into [3] gives [3, 1, 2].
    displayAttrs_.Add(other.displayAttrs_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input)
  {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          MapStyle = input.ReadString();
          break;
        }
        case 18:
        // Tag 18 is the packed form and tag 16 the form with one varint per tag; accepting both
        // lets either encoding parse to the same list.
        case 16: {
          displayAttrs_.AddEntriesFrom(input, _repeated_displayAttrs_codec);
          break;
        }
      }
    }
  }

  private string mapStyle_ = "";
  public string MapStyle
  {
    get { return mapStyle_; }
    set {
      // Rejects null, which keeps the Length checks in the other methods from failing.
      mapStyle_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public pbc::RepeatedField<int> DisplayAttrs
  {
    get { return displayAttrs_; }
  }
}
