/*
 * Holds two 32-bit integers, EquipSkill and EquipSkillDamage, as a protobuf message and converts
 * it to and from the binary wire format. WriteTo and CalculateSize walk the fields in the same
 * order and must agree on byte counts. A parent such as soulequip keeps these messages in its
 * Equipskills list, reads them through Parser, and uses the size as each entry's length prefix.
 * Reading goes through MergeFrom(CodedInputStream), which keeps tags it does not recognize in
 * _unknownFields so they are written back out.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

public sealed class equipSkill : pb::IMessage<equipSkill>
{
    /// <summary>
    /// Shared by every caller of Parser; its factory builds an empty instance that MergeFrom then
    /// fills.
    /// </summary>
    private static readonly pb::MessageParser<equipSkill> _parser = new pb::MessageParser<equipSkill>(() => new equipSkill());
    /// <summary>
    /// Stays null until an unrecognized tag is read or merged in; each method below treats null as
    /// having no unknown fields.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<equipSkill> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
        // Index 5 is this type's position in the shared file descriptor's message list, and
        // reflection and JSON formatting rely on it pointing at this type's descriptor.
        get { return global::MessagesReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public equipSkill() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public equipSkill(equipSkill other) : this() {
        equipSkill_ = other.equipSkill_;
        equipSkillDamage_ = other.equipSkillDamage_;
        // Scalars copy by value, so only the unknown-field set needs cloning for the copy to be
        // independent.
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public equipSkill Clone() {
        return new equipSkill(this);
    }

    /// <summary>Field number for the "EquipSkill" field.</summary>
    public const int EquipSkillFieldNumber = 1;
    private int equipSkill_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int EquipSkill {
        get { return equipSkill_; }
        set {
            equipSkill_ = value;
        }
    }

    /// <summary>Field number for the "EquipSkillDamage" field.</summary>
    public const int EquipSkillDamageFieldNumber = 2;
    private int equipSkillDamage_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int EquipSkillDamage {
        get { return equipSkillDamage_; }
        set {
            equipSkillDamage_ = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
        return Equals(other as equipSkill);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(equipSkill other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        if (EquipSkill != other.EquipSkill) return false;
        if (EquipSkillDamage != other.EquipSkillDamage) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
        int hash = 1;
        // A zero field adds nothing to the hash, matching WriteTo, which omits zeros, so default
        // values hash like an empty message.
        if (EquipSkill != 0) hash ^= EquipSkill.GetHashCode();
        if (EquipSkillDamage != 0) hash ^= EquipSkillDamage.GetHashCode();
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
      // Tag 8 is field 1 with the varint wire type (1 << 3 | 0). Zero is the default and is not
      // written, so a reader gets 0 back either way. A negative value takes ten bytes.
      if (EquipSkill != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(EquipSkill);
      }
      if (EquipSkillDamage != 0) {
        // Tag 16 is field 2 with the varint wire type (2 << 3 | 0).
        output.WriteRawTag(16);
        output.WriteInt32(EquipSkillDamage);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
        int size = 0;
        if (EquipSkill != 0) {
            // This is one tag byte plus the varint length. EquipSkill = 300 gives 1 + 2 = 3 bytes,
            // and a negative value gives 1 + 10.
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipSkill);
        }
        if (EquipSkillDamage != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipSkillDamage);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(equipSkill other) {
        if (other == null) {
            return;
        }
        // A zero in other never clears a value already set here, because zero means the field is
        // absent.
        if (other.EquipSkill != 0) {
            EquipSkill = other.EquipSkill;
        }
        if (other.EquipSkillDamage != 0) {
            EquipSkillDamage = other.EquipSkillDamage;
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop. If a field appears twice, the
      // later value wins.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Stores fields this type does not define, including field 1 or 2 sent with a wire
            // type other than varint, so they survive a round trip.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            EquipSkill = input.ReadInt32();
            break;
          }
          case 16: {
            EquipSkillDamage = input.ReadInt32();
            break;
          }
        }
      }
    }

}
