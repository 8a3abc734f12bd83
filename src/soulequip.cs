/*
 * Represents one soulequip as a protobuf message and converts it to and from the binary wire
 * format. It holds several 32-bit integer fields, two packed integer lists (Attrs and BaseeAttrs),
 * a list of equipSkill entries and one optional nested absItem. WriteTo emits fields 1 to 9 in
 * order, skipping zero scalars, empty lists and a null BaseItem. CalculateSize must count the same
 * bytes, because a parent uses that count as this message's length prefix. Reading through
 * MergeFrom(CodedInputStream) overwrites scalars, appends list entries and merges into BaseItem,
 * so it fills an instance additively. Unrecognized tags go to _unknownFields and are written after
 * the known fields.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

public sealed class soulequip : pb::IMessage<soulequip>
{
    private static readonly pb::MessageParser<soulequip> _parser = new pb::MessageParser<soulequip>(() => new soulequip());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<soulequip> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
        // Index 6 is this type's position in the shared descriptor's message list and must stay in
        // step with that list.
        get { return global::MessagesReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public soulequip() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public soulequip(soulequip other) : this() {
        level_ = other.level_;
        // Each list is cloned so the copy is independent; RepeatedField.Clone also clones message
        // elements such as each equipSkill.
        attrs_ = other.attrs_.Clone();
        equipSkillCount_ = other.equipSkillCount_;
        equipskills_ = other.equipskills_.Clone();
        // A null BaseItem stays null instead of becoming an empty absItem, which keeps field 5
        // absent on the wire.
        BaseItem = other.baseItem_ != null ? other.BaseItem.Clone() : null;
        baseeAttrs_ = other.baseeAttrs_.Clone();
        enhancementLevel_ = other.enhancementLevel_;
        skill_ = other.skill_;
        baptizeCount_ = other.baptizeCount_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public soulequip Clone() {
        return new soulequip(this);
    }

    /// <summary>Field number for the "Level" field.</summary>
    public const int LevelFieldNumber = 1;
    private int level_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int Level {
        get { return level_; }
        set {
            level_ = value;
        }
    }

    /// <summary>Field number for the "Attrs" field.</summary>
    public const int AttrsFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2, length-delimited, so Attrs is written packed: one tag, a byte length,
    /// then the varints.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_attrs_codec
        = pb::FieldCodec.ForInt32(18);
    private readonly pbc::RepeatedField<int> attrs_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> Attrs {
        get { return attrs_; }
    }

    /// <summary>Field number for the "EquipSkillCount" field.</summary>
    public const int EquipSkillCountFieldNumber = 3;
    /// <summary>
    /// Stored independently of Equipskills, and no code here keeps it equal to that list's count.
    /// </summary>
    private int equipSkillCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int EquipSkillCount {
        get { return equipSkillCount_; }
        set {
            equipSkillCount_ = value;
        }
    }

    /// <summary>Field number for the "Equipskills" field.</summary>
    public const int EquipskillsFieldNumber = 4;
    /// <summary>
    /// Tag 34 is field 4, length-delimited. Each equipSkill gets its own tag and length prefix and
    /// is parsed with equipSkill.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::equipSkill> _repeated_equipskills_codec
        = pb::FieldCodec.ForMessage(34, global::equipSkill.Parser);
    private readonly pbc::RepeatedField<global::equipSkill> equipskills_ = new pbc::RepeatedField<global::equipSkill>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::equipSkill> Equipskills {
        get { return equipskills_; }
    }

    /// <summary>Field number for the "BaseItem" field.</summary>
    public const int BaseItemFieldNumber = 5;
    /// <summary>
    /// Null means absent; reading or merging creates the item on demand.
    /// </summary>
    private global::absItem baseItem_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::absItem BaseItem {
        get { return baseItem_; }
        set {
            baseItem_ = value;
        }
    }

    /// <summary>Field number for the "BaseeAttrs" field.</summary>
    public const int BaseeAttrsFieldNumber = 6;
    /// <summary>
    /// Tag 50 packs field 6 the same way Attrs is packed.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_baseeAttrs_codec
        = pb::FieldCodec.ForInt32(50);
    private readonly pbc::RepeatedField<int> baseeAttrs_ = new pbc::RepeatedField<int>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<int> BaseeAttrs {
        get { return baseeAttrs_; }
    }

    /// <summary>Field number for the "EnhancementLevel" field.</summary>
    public const int EnhancementLevelFieldNumber = 7;
    private int enhancementLevel_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int EnhancementLevel {
        get { return enhancementLevel_; }
        set {
            enhancementLevel_ = value;
        }
    }

    /// <summary>Field number for the "Skill" field.</summary>
    public const int SkillFieldNumber = 8;
    private int skill_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int Skill {
        get { return skill_; }
        set {
            skill_ = value;
        }
    }

    /// <summary>Field number for the "BaptizeCount" field.</summary>
    public const int BaptizeCountFieldNumber = 9;
    private int baptizeCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int BaptizeCount {
        get { return baptizeCount_; }
        set {
            baptizeCount_ = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
        return Equals(other as soulequip);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(soulequip other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        if (Level != other.Level) return false;
        if(!attrs_.Equals(other.attrs_)) return false;
        if (EquipSkillCount != other.EquipSkillCount) return false;
        // Compares the skill lists element by element with equipSkill.Equals, so order matters.
        if(!equipskills_.Equals(other.equipskills_)) return false;
        // Two null items are equal; a null item against a set one is not.
        if (!object.Equals(BaseItem, other.BaseItem)) return false;
        if(!baseeAttrs_.Equals(other.baseeAttrs_)) return false;
        if (EnhancementLevel != other.EnhancementLevel) return false;
        if (Skill != other.Skill) return false;
        if (BaptizeCount != other.BaptizeCount) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
        int hash = 1;
        // Zero scalars and a null BaseItem are left out, matching what WriteTo omits; lists are
        // hashed even when empty.
        if (Level != 0) hash ^= Level.GetHashCode();
        hash ^= attrs_.GetHashCode();
        if (EquipSkillCount != 0) hash ^= EquipSkillCount.GetHashCode();
        hash ^= equipskills_.GetHashCode();
        if (baseItem_ != null) hash ^= BaseItem.GetHashCode();
        hash ^= baseeAttrs_.GetHashCode();
        if (EnhancementLevel != 0) hash ^= EnhancementLevel.GetHashCode();
        if (Skill != 0) hash ^= Skill.GetHashCode();
        if (BaptizeCount != 0) hash ^= BaptizeCount.GetHashCode();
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
      if (Level != 0) {
        output.WriteRawTag(8);
        output.WriteInt32(Level);
      }
      attrs_.WriteTo(output, _repeated_attrs_codec);
      if (EquipSkillCount != 0) {
        // Tag 24 is field 3 with the varint wire type (3 << 3 | 0).
        output.WriteRawTag(24);
        output.WriteInt32(EquipSkillCount);
      }
      // Written as one tag-34 entry per skill in list order; an empty list writes nothing.
      equipskills_.WriteTo(output, _repeated_equipskills_codec);
      if (baseItem_ != null) {
        // Tag 42 is field 5, length-delimited; WriteMessage writes the absItem's own computed size
        // before its body.
        output.WriteRawTag(42);
        output.WriteMessage(BaseItem);
      }
      baseeAttrs_.WriteTo(output, _repeated_baseeAttrs_codec);
      if (EnhancementLevel != 0) {
        // Tags 56, 64 and 72 are fields 7, 8 and 9, each with the varint wire type.
        output.WriteRawTag(56);
        output.WriteInt32(EnhancementLevel);
      }
      if (Skill != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(Skill);
      }
      if (BaptizeCount != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(BaptizeCount);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
        int size = 0;
        if (Level != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Level);
        }
        // Includes the packed run's tag and length prefix, and an empty list counts 0. For Attrs =
        // [1, 300] the body is 1 + 2 = 3 bytes, so the total is 1 + 1 + 3 = 5.
        size += attrs_.CalculateSize(_repeated_attrs_codec);
        if (EquipSkillCount != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(EquipSkillCount);
        }
        size += equipskills_.CalculateSize(_repeated_equipskills_codec);
        if (baseItem_ != null) {
            // Adds one byte for tag 42, then BaseItem's length prefix and body.
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseItem);
        }
        size += baseeAttrs_.CalculateSize(_repeated_baseeAttrs_codec);
        if (EnhancementLevel != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(EnhancementLevel);
        }
        if (Skill != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Skill);
        }
        if (BaptizeCount != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(BaptizeCount);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(soulequip other) {
        if (other == null) {
            return;
        }
        if (other.Level != 0) {
            Level = other.Level;
        }
        // Lists append: merging Attrs [4] into [1, 2] gives [1, 2, 4], and the Equipskills and
        // BaseeAttrs entries of other are added after the existing ones.
        attrs_.Add(other.attrs_);
        if (other.EquipSkillCount != 0) {
            EquipSkillCount = other.EquipSkillCount;
        }
        equipskills_.Add(other.equipskills_);
        // Only a set BaseItem in other is merged, and it goes into any existing item field by
        // field rather than replacing it.
        if (other.baseItem_ != null) {
            if (baseItem_ == null) {
                BaseItem = new global::absItem();
            }
            BaseItem.MergeFrom(other.BaseItem);
        }
        baseeAttrs_.Add(other.baseeAttrs_);
        // A zero in other never clears EnhancementLevel, Skill or BaptizeCount here, because zero
        // is treated as absent.
        if (other.EnhancementLevel != 0) {
            EnhancementLevel = other.EnhancementLevel;
        }
        if (other.Skill != 0) {
            Skill = other.Skill;
        }
        if (other.BaptizeCount != 0) {
            BaptizeCount = other.BaptizeCount;
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop; a scalar seen twice keeps the
      // later value.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any other tag, including a known field number with an unexpected wire type, is
            // stored rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            Level = input.ReadInt32();
            break;
          }
          // Accepts both the packed (18) and unpacked (16) encodings of field 2.
          case 18:
          case 16: {
            attrs_.AddEntriesFrom(input, _repeated_attrs_codec);
            break;
          }
          case 24: {
            EquipSkillCount = input.ReadInt32();
            break;
          }
          // Each tag-34 entry is parsed as one equipSkill and appended.
          case 34: {
            equipskills_.AddEntriesFrom(input, _repeated_equipskills_codec);
            break;
          }
          case 42: {
            // A repeated field-5 entry merges into the item read earlier.
            if (baseItem_ == null) {
              BaseItem = new global::absItem();
            }
            input.ReadMessage(BaseItem);
            break;
          }
          // Accepts both the packed (50) and unpacked (48) encodings of field 6.
          case 50:
          case 48: {
            baseeAttrs_.AddEntriesFrom(input, _repeated_baseeAttrs_codec);
            break;
          }
          case 56: {
            EnhancementLevel = input.ReadInt32();
            break;
          }
          case 64: {
            Skill = input.ReadInt32();
            break;
          }
          case 72: {
            BaptizeCount = input.ReadInt32();
            break;
          }
        }
      }
    }

}
