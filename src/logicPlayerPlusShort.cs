/*
 * Holds a player record as a protobuf message: an int survival time, a nested logicActor, two
 * strings and a bool, numbered 1 to 5. MergeFrom(CodedInputStream) walks the input tag by tag,
 * WriteTo emits each field that holds a non-default value in field-number order, and CalculateSize
 * must count exactly what WriteTo writes. The nested actor is the only reference-typed member that
 * gets deep-copied, deep-merged and compared by value. Fields with unrecognised tags are kept and
 * written back out.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

public sealed class logicPlayerPlusShort : pb::IMessage<logicPlayerPlusShort>
    , pb::IDeepCloneable<logicPlayerPlusShort>
{
  private static readonly pb::MessageParser<logicPlayerPlusShort> _parser = new pb::MessageParser<logicPlayerPlusShort>(() => new logicPlayerPlusShort());
  /// <summary>
  /// Stays null until an unrecognised tag is read or merged in; Equals and WriteTo both accept the
  /// null case.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<logicPlayerPlusShort> Parser => _parser;
  public static pbr::MessageDescriptor Descriptor => global::MessagesReflection.Descriptor.MessageTypes[53];
  pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

  public logicPlayerPlusShort()
  {
  }

  public logicPlayerPlusShort(logicPlayerPlusShort other) : this()
  {
    survivalTime_ = other.survivalTime_;
    // Deep-clones the nested actor so the copy shares no mutable state with the source; a null
    // actor stays null.
    BaseActor = other.baseActor_ != null ? other.BaseActor.Clone() : null;
    testNum1_ = other.testNum1_;
    testStr_ = other.testStr_;
    testBoolean_ = other.testBoolean_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public logicPlayerPlusShort Clone()
  {
    return new logicPlayerPlusShort(this);
  }

  public const int SurvivalTimeFieldNumber = 1;
  private int survivalTime_;
  public int SurvivalTime
  {
    get => survivalTime_;
    set => survivalTime_ = value;
  }

  public const int BaseActorFieldNumber = 2;
  private logicActor baseActor_;
  public logicActor BaseActor
  {
    get => baseActor_;
    set => baseActor_ = value;
  }

  public const int TestNum1FieldNumber = 3;

  public const int TestStrFieldNumber = 4;

  public const int TestBooleanFieldNumber = 5;

  public override bool Equals(object other)
  {
    return Equals(other as logicPlayerPlusShort);
  }

  public bool Equals(logicPlayerPlusShort other)
  {
    if (other == null) {
      return false;
    }

    if (ReferenceEquals(other, this)) {
      return true;
    }

    if (SurvivalTime != other.SurvivalTime) return false;
    // object.Equals treats two nulls as equal and otherwise calls logicActor's own Equals.
    if (!object.Equals(BaseActor, other.BaseActor)) return false;
    if (TestNum1 != other.TestNum1) return false;
    if (TestStr != other.TestStr) return false;
    if (TestBoolean != other.TestBoolean) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode()
  {
    int hash = 1;
    if (SurvivalTime != 0) hash ^= SurvivalTime.GetHashCode();
    if (baseActor_ != null) hash ^= BaseActor.GetHashCode();
    if (TestNum1.Length != 0) hash ^= TestNum1.GetHashCode();
    if (TestStr.Length != 0) hash ^= TestStr.GetHashCode();
    if (TestBoolean != false) hash ^= TestBoolean.GetHashCode();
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
    // A zero survival time is the default and is skipped, so a reader sees 0 either way.
    if (SurvivalTime != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(SurvivalTime);
    }
    if (baseActor_ != null) {
      // Tag 18 is field 2, length-delimited; WriteMessage writes the actor's size followed by its
      // bytes.
      output.WriteRawTag(18);
      output.WriteMessage(BaseActor);
    }
    if (TestNum1.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(TestNum1);
    }
    if (TestStr.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(TestStr);
    }
    if (TestBoolean != false) {
      output.WriteRawTag(40);
      output.WriteBool(TestBoolean);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  public int CalculateSize()
  {
    int size = 0;
    if (SurvivalTime != 0) {
      // ComputeInt32Size returns the varint length: 300 needs 2 bytes, giving 1 + 2 = 3 with the
      // tag, while any negative value takes 10 bytes.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SurvivalTime);
    }
    if (baseActor_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseActor);
    }
    if (TestNum1.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(TestNum1);
    }
    if (TestStr.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(TestStr);
    }
    if (TestBoolean != false) {
      // One byte for tag 40 and one byte for the encoded bool.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(logicPlayerPlusShort other)
  {
    if (other == null) {
      return;
    }
    // A default value in other counts as unset and never overwrites a value already held here, so
    // a merge cannot reset a field to 0, "" or false.
    if (other.SurvivalTime != 0) {
      SurvivalTime = other.SurvivalTime;
    }
    if (other.baseActor_ != null) {
      // The actor is merged into the existing one, created empty when absent, instead of being
      // replaced by other's instance.
      if (baseActor_ == null) {
        baseActor_ = new logicActor();
      }
      BaseActor.MergeFrom(other.BaseActor);
    }
    if (other.TestNum1.Length != 0) {
      TestNum1 = other.TestNum1;
    }
    if (other.TestStr.Length != 0) {
      TestStr = other.TestStr;
    }
    if (other.TestBoolean != false) {
      TestBoolean = other.TestBoolean;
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
        case 8: {
          SurvivalTime = input.ReadInt32();
          break;
        }
        case 18: {
          // When tag 18 appears more than once, each occurrence merges into the actor already
          // read, following protobuf rules for message fields.
          if (baseActor_ == null) {
            baseActor_ = new logicActor();
          }
          input.ReadMessage(baseActor_);
          break;
        }
        case 26: {
          // Tag 26 is field 3 and tag 34 is field 4, both length-delimited strings; tag 40 is
          // field 5 read as a varint bool.
          TestNum1 = input.ReadString();
          break;
        }
        case 34: {
          TestStr = input.ReadString();
          break;
        }
        case 40: {
          TestBoolean = input.ReadBool();
          break;
        }
      }
    }
  }

  private string testNum1_ = "";
  public string TestNum1
  {
    get { return testNum1_; }
    set {
      // Rejects null so that the Length checks in WriteTo, CalculateSize and GetHashCode are
      // always valid.
      testNum1_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  private string testStr_ = "";
  public string TestStr
  {
    get { return testStr_; }
    set {
      testStr_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  private bool testBoolean_;
  public bool TestBoolean
  {
    get => testBoolean_;
    set => testBoolean_ = value;
  }
}
