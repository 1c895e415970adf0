namespace VallaVo
{
    using AMOfficeClassLibrary.ConnectionSettings;
    using Fennotix.AMOffice.Base.OpTime;
    using Google.Protobuf;
    using Google.Protobuf.Collections;
    using Google.Protobuf.Reflection;
    using Google.Protobuf.WellKnownTypes;
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;

    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class OperationTime : IMessage<OperationTime>, IMessage, IEquatable<OperationTime>, IDeepCloneable<OperationTime>, IBufferMessage
    {
      private UnknownFieldSet _unknownFields;
      private static readonly MessageParser<OperationTime> _parser = new MessageParser<OperationTime>(() => new OperationTime());
      public const int GuidFieldNumber = 1;
      public const int DateFieldNumber = 2;
      private Timestamp date_;
      public const int HoursFieldNumber = 3;
      private int hours_;
      public const int MinutesFieldNumber = 4;
      private int minutes_;
      public const int LandingsFieldNumber = 5;
      private int landings_;
      public const int Cycle1FieldNumber = 6;
      private float cycle1_;
      public const int Cycle2FieldNumber = 7;
      private float cycle2_;
      public const int Cycle3FieldNumber = 8;
      private float cycle3_;
      public const int Cycle4FieldNumber = 9;
      private float cycle4_;
      public const int Counter1FieldNumber = 10;
      private float counter1_;
      public const int Counter2FieldNumber = 11;
      private float counter2_;
      public const int Counter3FieldNumber = 12;
      private float counter3_;
      public const int Counter4FieldNumber = 13;
      private float counter4_;
      public const int CreatedByFieldNumber = 14;
      private int createdBy_;
      public const int EditedByFieldNumber = 15;
      private int editedBy_;
      public const int WasAnnualInspectionFieldNumber = 16;
      private bool wasAnnualInspection_;
      public const int LastEditDateFieldNumber = 17;
      private Timestamp lastEditDate_;
      public const int CreationDateFieldNumber = 18;
      private Timestamp creationDate_;
      public const int IdFieldNumber = 19;
      private int id_;
      public const int CreatorNameAndTypeFieldNumber = 20;
      private string creatorNameAndType_ = "";
      public const int TypeFieldNumber = 21;
      private int type_;
      private string guid_ = "";

    public OperationTime(string[] stringArray)
    {
      if ((stringArray == null) || (stringArray.Length < OperationTime.CreatorNameAndTypeFieldNumber))
      {
        return;
      }
      System.Guid guid;
      if (System.Guid.TryParse(stringArray[0], out guid))
      {
        Guid = guid.ToString();
      }
      DateTime time;
      if (DateTime.TryParse(stringArray[1], out time))
      {
        if (AMOfficeShared.GlobalFunctions.IsValidDate(time))
        {
          Date = ProtoHelper.GetTimestamp(time);
        }
        else
        {
          Date = ProtoHelper.GetTimestamp(DateTime.MinValue);
        }
      }
      int hours = 0;
      if (int.TryParse(stringArray[2], out hours))
      {
        Hours = hours;
      }
      int minutes = 0;
      if (int.TryParse(stringArray[3], out minutes))
      {
        Minutes = minutes;
      }
      int landings = 0;
      if (int.TryParse(stringArray[4], out landings))
      {
        Landings = landings;
      }
      float cycle1 = 0;
      if (float.TryParse(stringArray[5], out cycle1))
      {
        Cycle1 = cycle1;
      }
      float cycle2 = 0;
      if (float.TryParse(stringArray[6], out cycle2))
      {
        Cycle2 = cycle2;
      }
      float cycle3 = 0;
      if (float.TryParse(stringArray[7], out cycle3))
      {
        Cycle3 = cycle3;
      }
      float cycle4 = 0;
      if (float.TryParse(stringArray[8], out cycle4))
      {
        Cycle4 = cycle4;
      }
      float counter1 = 0;
      if (float.TryParse(stringArray[9], out counter1))
      {
        Counter1 = counter1;
      }
      float counter2 = 0;
      if (float.TryParse(stringArray[10], out counter2))
      {
        Counter2 = counter2;
      }
      float counter3 = 0;
      if (float.TryParse(stringArray[11], out counter3))
      {
        Counter3 = counter3;
      }
      float counter4 = 0;
      if (float.TryParse(stringArray[12], out counter4))
      {
        Counter4 = counter4;
      }
      int createdBy = 0;
      if (int.TryParse(stringArray[13], out createdBy))
      {
        CreatedBy = createdBy;
      }
      int editedBy = 0;
      if (int.TryParse(stringArray[14], out editedBy))
      {
        EditedBy = editedBy;
      }
      bool wasAnnualInspection = false;
      if (bool.TryParse(stringArray[15], out wasAnnualInspection))
      {
        WasAnnualInspection = wasAnnualInspection;
      }
      if (DateTime.TryParse(stringArray[16], out time))
      {
        LastEditDate = ProtoHelper.GetTimestamp(time);
      }
      if (DateTime.TryParse(stringArray[17], out time))
      {
        CreationDate = ProtoHelper.GetTimestamp(time);
      }
      int id = 0;
      if (int.TryParse(stringArray[18], out id))
      {
        Id = id;
      }
      string creatorNameAndType = stringArray[19];
      int type = 0;
      if (creatorNameAndType.Contains("#") && int.TryParse(creatorNameAndType.Split('#')[1], out type))
      {
        Type = type;
      }
    }

    public OperationTime(Fennotix.AMOffice.Base.OpTime.OperationTime ot)
    {
      if (ot == null)
      {
        return;
      }
      try
      {
        this.Guid = ot.Guid.ToString();
        this.Date = ProtoHelper.GetTimestamp(ot.Dated);
        this.Hours = ot.Hours;
        this.Minutes = ot.Minutes;
        this.Landings = ot.Landings;
        this.Cycle1 = ot.Cycles1;
        this.Cycle2 = ot.Cycles2;
        this.Cycle3 = ot.Cycles3;
        this.Cycle4 = ot.Cycles4;
        this.Counter1 = ot.Counter1;
        this.Counter2 = ot.Counter2;
        this.Counter3 = ot.Counter3;
        this.Counter4 = ot.Counter4;
        this.CreatedBy = ot.CreatedBy;
        this.EditedBy = ot.EditedBy;
        this.WasAnnualInspection = ot.WasAnnualInspection;
        this.Id = ot.Id;
        this.Type = ot.Type;
      }
      catch (Exception)
      {
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public static MessageParser<OperationTime> Parser
    {
      get
      {
        return _parser;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public static MessageDescriptor Descriptor
    {
      get
      {
        return AMOgRPCServiceReflection.Descriptor.MessageTypes[102];
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    MessageDescriptor IMessage.Descriptor
    {
      get
      {
        return Descriptor;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public OperationTime()
    {
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public OperationTime(OperationTime other) : this()
    {
      this.guid_ = other.guid_;
      this.date_ = (other.date_ != null) ? other.date_.Clone() : null;
      this.hours_ = other.hours_;
      this.minutes_ = other.minutes_;
      this.landings_ = other.landings_;
      this.cycle1_ = other.cycle1_;
      this.cycle2_ = other.cycle2_;
      this.cycle3_ = other.cycle3_;
      this.cycle4_ = other.cycle4_;
      this.counter1_ = other.counter1_;
      this.counter2_ = other.counter2_;
      this.counter3_ = other.counter3_;
      this.counter4_ = other.counter4_;
      this.createdBy_ = other.createdBy_;
      this.editedBy_ = other.editedBy_;
      this.wasAnnualInspection_ = other.wasAnnualInspection_;
      this.lastEditDate_ = (other.lastEditDate_ != null) ? other.lastEditDate_.Clone() : null;
      this.creationDate_ = (other.creationDate_ != null) ? other.creationDate_.Clone() : null;
      this.id_ = other.id_;
      this.creatorNameAndType_ = other.creatorNameAndType_;
      this.type_ = other.type_;
      this._unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public OperationTime Clone()
    {
      return new OperationTime(this);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public string Guid
    {
      get
      {
        return this.guid_;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        this.guid_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public Timestamp Date
    {
      get
      {
        return this.date_;
      }
      set
      {
        this.date_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public int Hours
    {
      get
      {
        return this.hours_;
      }
      set
      {
        this.hours_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public int Minutes
    {
      get
      {
        return this.minutes_;
      }
      set
      {
        this.minutes_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public int Landings
    {
      get
      {
        return this.landings_;
      }
      set
      {
        this.landings_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public float Cycle1
    {
      get
      {
        return this.cycle1_;
      }
      set
      {
        this.cycle1_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public float Cycle2
    {
      get
      {
        return this.cycle2_;
      }
      set
      {
        this.cycle2_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public float Cycle3
    {
      get
      {
        return this.cycle3_;
      }
      set
      {
        this.cycle3_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public float Cycle4
    {
      get
      {
        return this.cycle4_;
      }
      set
      {
        this.cycle4_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public float Counter1
    {
      get
      {
        return this.counter1_;
      }
      set
      {
        this.counter1_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public float Counter2
    {
      get
      {
        return this.counter2_;
      }
      set
      {
        this.counter2_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public float Counter3
    {
      get
      {
        return this.counter3_;
      }
      set
      {
        this.counter3_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public float Counter4
    {
      get
      {
        return this.counter4_;
      }
      set
      {
        this.counter4_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public int CreatedBy
    {
      get
      {
        return this.createdBy_;
      }
      set
      {
        this.createdBy_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public int EditedBy
    {
      get
      {
        return this.editedBy_;
      }
      set
      {
        this.editedBy_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public bool WasAnnualInspection
    {
      get
      {
        return this.wasAnnualInspection_;
      }
      set
      {
        this.wasAnnualInspection_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public Timestamp LastEditDate
    {
      get
      {
        return this.lastEditDate_;
      }
      set
      {
        this.lastEditDate_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public Timestamp CreationDate
    {
      get
      {
        return this.creationDate_;
      }
      set
      {
        this.creationDate_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public int Id
    {
      get
      {
        return this.id_;
      }
      set
      {
        this.id_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public string CreatorNameAndType
    {
      get
      {
        return this.creatorNameAndType_;
      }
      set
      {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        this.creatorNameAndType_ = value;
      }
    }

    [GeneratedCode("protoc", null), DebuggerNonUserCode]
    public int Type
    {
      get
      {
        return this.type_;
      }
      set
      {
        this.type_ = value;
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
      return this.Equals(other as OperationTime);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public bool Equals(OperationTime other)
    {
      if (other == null)
      {
        return false;
      }
      if (ReferenceEquals(other, this))
      {
        return true;
      }
      if (this.Guid != other.Guid)
      {
        return false;
      }
      if (!object.Equals(this.Date, other.Date))
      {
        return false;
      }
      if (this.Hours != other.Hours)
      {
        return false;
      }
      if (this.Minutes != other.Minutes)
      {
        return false;
      }
      if (this.Landings != other.Landings)
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Cycle1, other.Cycle1))
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Cycle2, other.Cycle2))
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Cycle3, other.Cycle3))
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Cycle4, other.Cycle4))
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Counter1, other.Counter1))
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Counter2, other.Counter2))
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Counter3, other.Counter3))
      {
        return false;
      }
      if (!ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(this.Counter4, other.Counter4))
      {
        return false;
      }
      if (this.CreatedBy != other.CreatedBy)
      {
        return false;
      }
      if (this.EditedBy != other.EditedBy)
      {
        return false;
      }
      if (this.WasAnnualInspection != other.WasAnnualInspection)
      {
        return false;
      }
      if (!object.Equals(this.LastEditDate, other.LastEditDate))
      {
        return false;
      }
      if (!object.Equals(this.CreationDate, other.CreationDate))
      {
        return false;
      }
      if (this.Id != other.Id)
      {
        return false;
      }
      if (this.CreatorNameAndType != other.CreatorNameAndType)
      {
        return false;
      }
      if (this.Type != other.Type)
      {
        return false;
      }
      return object.Equals(this._unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
      int hash = 1;
      if (this.Guid.Length != 0)
      {
        hash ^= this.Guid.GetHashCode();
      }
      if (this.date_ != null)
      {
        hash ^= this.Date.GetHashCode();
      }
      if (this.Hours != 0)
      {
        hash ^= this.Hours.GetHashCode();
      }
      if (this.Minutes != 0)
      {
        hash ^= this.Minutes.GetHashCode();
      }
      if (this.Landings != 0)
      {
        hash ^= this.Landings.GetHashCode();
      }
      if (this.Cycle1 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Cycle1);
      }
      if (this.Cycle2 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Cycle2);
      }
      if (this.Cycle3 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Cycle3);
      }
      if (this.Cycle4 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Cycle4);
      }
      if (this.Counter1 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Counter1);
      }
      if (this.Counter2 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Counter2);
      }
      if (this.Counter3 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Counter3);
      }
      if (this.Counter4 != 0f)
      {
        hash ^= ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(this.Counter4);
      }
      if (this.CreatedBy != 0)
      {
        hash ^= this.CreatedBy.GetHashCode();
      }
      if (this.EditedBy != 0)
      {
        hash ^= this.EditedBy.GetHashCode();
      }
      if (this.WasAnnualInspection)
      {
        hash ^= this.WasAnnualInspection.GetHashCode();
      }
      if (this.lastEditDate_ != null)
      {
        hash ^= this.LastEditDate.GetHashCode();
      }
      if (this.creationDate_ != null)
      {
        hash ^= this.CreationDate.GetHashCode();
      }
      if (this.Id != 0)
      {
        hash ^= this.Id.GetHashCode();
      }
      if (this.CreatorNameAndType.Length != 0)
      {
        hash ^= this.CreatorNameAndType.GetHashCode();
      }
      if (this.Type != 0)
      {
        hash ^= this.Type.GetHashCode();
      }
      if (this._unknownFields != null)
      {
        hash ^= this._unknownFields.GetHashCode();
      }
      return hash;
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public override string ToString()
    {
      return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public void WriteTo(CodedOutputStream output)
    {
      output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
      if (this.Guid.Length != 0)
      {
        output.WriteRawTag(10);
        output.WriteString(this.Guid);
      }
      if (this.date_ != null)
      {
        output.WriteRawTag(18);
        output.WriteMessage(this.Date);
      }
      if (this.Hours != 0)
      {
        output.WriteRawTag(0x18);
        output.WriteInt32(this.Hours);
      }
      if (this.Minutes != 0)
      {
        output.WriteRawTag(0x20);
        output.WriteInt32(this.Minutes);
      }
      if (this.Landings != 0)
      {
        output.WriteRawTag(40);
        output.WriteInt32(this.Landings);
      }
      if (this.Cycle1 != 0f)
      {
        output.WriteRawTag(0x35);
        output.WriteFloat(this.Cycle1);
      }
      if (this.Cycle2 != 0f)
      {
        output.WriteRawTag(0x3d);
        output.WriteFloat(this.Cycle2);
      }
      if (this.Cycle3 != 0f)
      {
        output.WriteRawTag(0x45);
        output.WriteFloat(this.Cycle3);
      }
      if (this.Cycle4 != 0f)
      {
        output.WriteRawTag(0x4d);
        output.WriteFloat(this.Cycle4);
      }
      if (this.Counter1 != 0f)
      {
        output.WriteRawTag(0x55);
        output.WriteFloat(this.Counter1);
      }
      if (this.Counter2 != 0f)
      {
        output.WriteRawTag(0x5d);
        output.WriteFloat(this.Counter2);
      }
      if (this.Counter3 != 0f)
      {
        output.WriteRawTag(0x65);
        output.WriteFloat(this.Counter3);
      }
      if (this.Counter4 != 0f)
      {
        output.WriteRawTag(0x6d);
        output.WriteFloat(this.Counter4);
      }
      if (this.CreatedBy != 0)
      {
        output.WriteRawTag(0x70);
        output.WriteInt32(this.CreatedBy);
      }
      if (this.EditedBy != 0)
      {
        output.WriteRawTag(120);
        output.WriteInt32(this.EditedBy);
      }
      if (this.WasAnnualInspection)
      {
        output.WriteRawTag(0x80, 1);
        output.WriteBool(this.WasAnnualInspection);
      }
      if (this.lastEditDate_ != null)
      {
        output.WriteRawTag(0x8a, 1);
        output.WriteMessage(this.LastEditDate);
      }
      if (this.creationDate_ != null)
      {
        output.WriteRawTag(0x92, 1);
        output.WriteMessage(this.CreationDate);
      }
      if (this.Id != 0)
      {
        output.WriteRawTag(0x98, 1);
        output.WriteInt32(this.Id);
      }
      if (this.CreatorNameAndType.Length != 0)
      {
        output.WriteRawTag(0xa2, 1);
        output.WriteString(this.CreatorNameAndType);
      }
      if (this.Type != 0)
      {
        output.WriteRawTag(0xa8, 1);
        output.WriteInt32(this.Type);
      }
      if (this._unknownFields != null)
      {
        this._unknownFields.WriteTo(ref output);
      }
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
      int size = 0;
      if (this.Guid.Length != 0)
      {
        size += 1 + CodedOutputStream.ComputeStringSize(this.Guid);
      }
      if (this.date_ != null)
      {
        size += 1 + CodedOutputStream.ComputeMessageSize(this.Date);
      }
      if (this.Hours != 0)
      {
        size += 1 + CodedOutputStream.ComputeInt32Size(this.Hours);
      }
      if (this.Minutes != 0)
      {
        size += 1 + CodedOutputStream.ComputeInt32Size(this.Minutes);
      }
      if (this.Landings != 0)
      {
        size += 1 + CodedOutputStream.ComputeInt32Size(this.Landings);
      }
      if (this.Cycle1 != 0f)
      {
        size += 5;
      }
      if (this.Cycle2 != 0f)
      {
        size += 5;
      }
      if (this.Cycle3 != 0f)
      {
        size += 5;
      }
      if (this.Cycle4 != 0f)
      {
        size += 5;
      }
      if (this.Counter1 != 0f)
      {
        size += 5;
      }
      if (this.Counter2 != 0f)
      {
        size += 5;
      }
      if (this.Counter3 != 0f)
      {
        size += 5;
      }
      if (this.Counter4 != 0f)
      {
        size += 5;
      }
      if (this.CreatedBy != 0)
      {
        size += 1 + CodedOutputStream.ComputeInt32Size(this.CreatedBy);
      }
      if (this.EditedBy != 0)
      {
        size += 1 + CodedOutputStream.ComputeInt32Size(this.EditedBy);
      }
      if (this.WasAnnualInspection)
      {
        size += 3;
      }
      if (this.lastEditDate_ != null)
      {
        size += 2 + CodedOutputStream.ComputeMessageSize(this.LastEditDate);
      }
      if (this.creationDate_ != null)
      {
        size += 2 + CodedOutputStream.ComputeMessageSize(this.CreationDate);
      }
      if (this.Id != 0)
      {
        size += 2 + CodedOutputStream.ComputeInt32Size(this.Id);
      }
      if (this.CreatorNameAndType.Length != 0)
      {
        size += 2 + CodedOutputStream.ComputeStringSize(this.CreatorNameAndType);
      }
      if (this.Type != 0)
      {
        size += 2 + CodedOutputStream.ComputeInt32Size(this.Type);
      }
      if (this._unknownFields != null)
      {
        size += this._unknownFields.CalculateSize();
      }
      return size;
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public void MergeFrom(OperationTime other)
    {
      if (other == null)
      {
        return;
      }
      if (other.Guid.Length != 0)
      {
        this.Guid = other.Guid;
      }
      if (other.date_ != null)
      {
        if (this.date_ == null)
        {
          this.Date = new Timestamp();
        }
        this.Date.MergeFrom(other.Date);
      }
      if (other.Hours != 0)
      {
        this.Hours = other.Hours;
      }
      if (other.Minutes != 0)
      {
        this.Minutes = other.Minutes;
      }
      if (other.Landings != 0)
      {
        this.Landings = other.Landings;
      }
      if (other.Cycle1 != 0f)
      {
        this.Cycle1 = other.Cycle1;
      }
      if (other.Cycle2 != 0f)
      {
        this.Cycle2 = other.Cycle2;
      }
      if (other.Cycle3 != 0f)
      {
        this.Cycle3 = other.Cycle3;
      }
      if (other.Cycle4 != 0f)
      {
        this.Cycle4 = other.Cycle4;
      }
      if (other.Counter1 != 0f)
      {
        this.Counter1 = other.Counter1;
      }
      if (other.Counter2 != 0f)
      {
        this.Counter2 = other.Counter2;
      }
      if (other.Counter3 != 0f)
      {
        this.Counter3 = other.Counter3;
      }
      if (other.Counter4 != 0f)
      {
        this.Counter4 = other.Counter4;
      }
      if (other.CreatedBy != 0)
      {
        this.CreatedBy = other.CreatedBy;
      }
      if (other.EditedBy != 0)
      {
        this.EditedBy = other.EditedBy;
      }
      if (other.WasAnnualInspection)
      {
        this.WasAnnualInspection = other.WasAnnualInspection;
      }
      if (other.lastEditDate_ != null)
      {
        if (this.lastEditDate_ == null)
        {
          this.LastEditDate = new Timestamp();
        }
        this.LastEditDate.MergeFrom(other.LastEditDate);
      }
      if (other.creationDate_ != null)
      {
        if (this.creationDate_ == null)
        {
          this.CreationDate = new Timestamp();
        }
        this.CreationDate.MergeFrom(other.CreationDate);
      }
      if (other.Id != 0)
      {
        this.Id = other.Id;
      }
      if (other.CreatorNameAndType.Length != 0)
      {
        this.CreatorNameAndType = other.CreatorNameAndType;
      }
      if (other.Type != 0)
      {
        this.Type = other.Type;
      }
      this._unknownFields = UnknownFieldSet.MergeFrom(this._unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    public void MergeFrom(CodedInputStream input)
    {
      input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode, GeneratedCode("protoc", null)]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
      uint tag;
      while ((tag = input.ReadTag()) != 0)
      {
        if ((tag & 7) != 4)
        {
          switch (tag)
          {
            case 10:
            {
              this.Guid = input.ReadString();
              continue;
            }
            case 18:
            {
              if (this.date_ == null)
              {
                  this.Date = new Timestamp();
              }
              input.ReadMessage(this.Date);
              continue;
            }
            case 24:
            {
              this.Hours = input.ReadInt32();
              continue;
            }
            case 0x20:
            {
              this.Minutes = input.ReadInt32();
              continue;
            }
            case 40:
            {
              this.Landings = input.ReadInt32();
              continue;
            }
            case 0x35:
            {
              this.Cycle1 = input.ReadFloat();
              continue;
            }
            case 0x3d:
            {
              this.Cycle2 = input.ReadFloat();
              continue;
            }
            case 0x45:
            {
              this.Cycle3 = input.ReadFloat();
              continue;
            }
            case 0x4d:
            {
              this.Cycle4 = input.ReadFloat();
              continue;
            }
            case 0x55:
            {
              this.Counter1 = input.ReadFloat();
              continue;
            }
            case 0x5d:
            {
              this.Counter2 = input.ReadFloat();
              continue;
            }
            case 0x65:
            {
              this.Counter3 = input.ReadFloat();
              continue;
            }
            case 0x6d:
            {
              this.Counter4 = input.ReadFloat();
              continue;
            }
            case 0x70:
            {
              this.CreatedBy = input.ReadInt32();
              continue;
            }
            case 120:
            {
              this.EditedBy = input.ReadInt32();
              continue;
            }
            case 0x80:
            {
              this.WasAnnualInspection = input.ReadBool();
              continue;
            }
            case 0x8a:
            {
              if (this.lastEditDate_ == null)
              {
                  this.LastEditDate = new Timestamp();
              }
              input.ReadMessage(this.LastEditDate);
              continue;
            }
            case 0x92:
            {
              if (this.creationDate_ == null)
              {
                  this.CreationDate = new Timestamp();
              }
              input.ReadMessage(this.CreationDate);
              continue;
            }
            case 0x98:
            {
              this.Id = input.ReadInt32();
              continue;
            }
            case 0xa2:
            {
              this.CreatorNameAndType = input.ReadString();
              continue;
            }
            case 0xa8:
            {
              this.Type = input.ReadInt32();
              continue;
            }
          }
          this._unknownFields = UnknownFieldSet.MergeFieldFrom(this._unknownFields, ref input);
        }
        else
        {
          return;
        }
      }
    }
  }
}
