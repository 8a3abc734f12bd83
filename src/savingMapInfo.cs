/*
 * Records saved map state as a protobuf message: a string-to-string map of created maps (field 1)
 * and a flag for whether the player is injured (field 2). MergeFrom(CodedInputStream) reads the
 * map entry by entry and the flag as a varint. WriteTo writes the map first and then the flag only
 * when it is true, and CalculateSize must count exactly those bytes. Clone, Equals and GetHashCode
 * cover both fields plus any unknown fields kept from parsing.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

public sealed class savingMapInfo : pb::IMessage<savingMapInfo>
    , pb::IDeepCloneable<savingMapInfo>
{
  private static readonly pb::MessageParser<savingMapInfo> _parser = new pb::MessageParser<savingMapInfo>(() => new savingMapInfo());
  /// <summary>
  /// Holds unrecognised fields so they survive a read-then-write round trip; null until one
  /// appears.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<savingMapInfo> Parser => _parser;
  public static pbr::MessageDescriptor Descriptor => global::MessagesReflection.Descriptor.MessageTypes[55];
  pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

  public savingMapInfo()
  {
  }

  public savingMapInfo(savingMapInfo other) : this()
  {
    // The map is cloned so the copy and the source can be changed independently.
    createdMap_ = other.createdMap_.Clone();
    isPlayerInjured_ = other.isPlayerInjured_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public savingMapInfo Clone()
  {
    return new savingMapInfo(this);
  }

  public const int CreatedMapFieldNumber = 1;
  /// <summary>
  /// Keys and values are both strings, stored as tags 10 and 18 within each entry; the map itself
  /// is field 1 with tag 10.
  /// </summary>
  private static readonly pbc::MapField<string, string>.Codec _map_createdMap_codec
      = new pbc::MapField<string, string>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForString(18), 10);
  private readonly pbc::MapField<string, string> createdMap_ = new pbc::MapField<string, string>();

  public const int IsPlayerInjuredFieldNumber = 2;
  private bool isPlayerInjured_;

  public override bool Equals(object other)
  {
    return Equals(other as savingMapInfo);
  }

  public bool Equals(savingMapInfo other)
  {
    if (other == null) {
      return false;
    }

    if (ReferenceEquals(other, this)) {
      return true;
    }

    if (!CreatedMap.Equals(other.CreatedMap)) return false;
    if (IsPlayerInjured != other.IsPlayerInjured) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode()
  {
    int hash = 1;
    hash ^= CreatedMap.GetHashCode();
    // A false flag contributes nothing, so objects that differ only in an absent flag and a false
    // flag hash the same.
    if (IsPlayerInjured != false) hash ^= IsPlayerInjured.GetHashCode();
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
    createdMap_.WriteTo(output, _map_createdMap_codec);
    if (IsPlayerInjured != false) {
      // Tag 16 is field 2 as a varint; a false flag is the default and is not written at all.
      output.WriteRawTag(16);
      output.WriteBool(IsPlayerInjured);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  public int CalculateSize()
  {
    int size = 0;
    size += createdMap_.CalculateSize(_map_createdMap_codec);
    if (IsPlayerInjured != false) {
      // One tag byte plus one value byte for true.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(savingMapInfo other)
  {
    if (other == null) {
      return;
    }
    // Other's entries are added and overwrite matching keys; keys found only here are kept.
    createdMap_.MergeFrom(other.createdMap_);
    // Only true is copied, so merging can set the flag but never clear it.
    if (other.IsPlayerInjured != false) {
      IsPlayerInjured = other.IsPlayerInjured;
    }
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
          // Each occurrence of tag 10 adds a single entry; a key that appears again replaces the
          // earlier value.
          createdMap_.AddEntriesFrom(input, _map_createdMap_codec);
          break;
        }
        case 16: {
          IsPlayerInjured = input.ReadBool();
          break;
        }
      }
    }
  }

  /// <summary>
  /// The map is exposed directly with no setter, so all changes go through its contents.
  /// </summary>
  public pbc::MapField<string, string> CreatedMap
  {
    get { return createdMap_; }
  }

  public bool IsPlayerInjured
  {
    get => isPlayerInjured_;
    set => isPlayerInjured_ = value;
  }
}
