/*
 * Stores saved positions as a protobuf message whose only field is a map from string keys to vint2
 * values. On the wire, field 1 is repeated once for each entry, and each entry carries its key and
 * value as a small nested record. MergeFrom(CodedInputStream) adds entries one at a time, WriteTo
 * emits them, and CalculateSize must count exactly what WriteTo writes.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

public sealed class savingLastPos : pb::IMessage<savingLastPos>
    , pb::IDeepCloneable<savingLastPos>
{
  private static readonly pb::MessageParser<savingLastPos> _parser = new pb::MessageParser<savingLastPos>(() => new savingLastPos());
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<savingLastPos> Parser => _parser;
  public static pbr::MessageDescriptor Descriptor => global::MessagesReflection.Descriptor.MessageTypes[56];
  pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

  public savingLastPos()
  {
  }

  public savingLastPos(savingLastPos other) : this()
  {
    savedPos_ = other.savedPos_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public savingLastPos Clone()
  {
    return new savingLastPos(this);
  }

  public const int SavedPosFieldNumber = 1;
  /// <summary>
  /// Inside each entry the key uses tag 10 and the vint2 value uses tag 18 and is parsed by
  /// vint2.Parser; the trailing 10 is the tag for the map field itself.
  /// </summary>
  private static readonly pbc::MapField<string, vint2>.Codec _map_savedPos_codec
      = new pbc::MapField<string, vint2>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForMessage(18, global::vint2.Parser), 10);
  private readonly pbc::MapField<string, vint2> savedPos_ = new pbc::MapField<string, vint2>();

  public override bool Equals(object other)
  {
    return Equals(other as savingLastPos);
  }

  public bool Equals(savingLastPos other)
  {
    if (other == null) {
      return false;
    }

    if (ReferenceEquals(other, this)) {
      return true;
    }

    // Map equality matches entries by key and compares their values, so insertion order does not
    // matter.
    if (!SavedPos.Equals(other.SavedPos)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode()
  {
    int hash = 1;
    hash ^= SavedPos.GetHashCode();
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
    savedPos_.WriteTo(output, _map_savedPos_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  public int CalculateSize()
  {
    int size = 0;
    size += savedPos_.CalculateSize(_map_savedPos_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(savingLastPos other)
  {
    if (other == null) {
      return;
    }
    // Adds other's entries; when a key exists in both maps, other's value wins.
    savedPos_.MergeFrom(other.savedPos_);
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
          // Each tag 10 holds one entry; if a key is repeated in the input, the later entry's
          // value is kept.
          savedPos_.AddEntriesFrom(input, _map_savedPos_codec);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Read-only property: callers change the contents of the map, never swap it for another map.
  /// </summary>
  public pbc::MapField<string, vint2> SavedPos
  {
    get { return savedPos_; }
  }
}
