using Google.Protobuf;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf.Collections;
using Grpc.Core;

namespace VallaVo;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class LockInformation : IMessage<LockInformation>, IMessage, IEquatable<LockInformation>, IDeepCloneable<LockInformation>, IBufferMessage
{
    private UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "UserID" field.</summary>
    public const int UserIDFieldNumber = 1;
    private int userID_;

    /// <summary>Field number for the "UserName" field.</summary>
    public const int UserNameFieldNumber = 2;

    /// <summary>Field number for the "Time" field.</summary>
    public const int TimeFieldNumber = 3;
    private Google.Protobuf.WellKnownTypes.Timestamp time_;

    /// <summary>Field number for the "Computer" field.</summary>
    public const int ComputerFieldNumber = 4;

    public LockInformation(AMOfficeShared.LockInformation other)
    {
        if (other == null)
            return;

        userID_ = other.UserID;
        userName_ = other.UserName;
        time_ = ProtoHelper.GetTimestamp(other.Time);
        computer_ = other.Computer;
        orderNo_ = other.OrderNo;        

    }

    #region Properties
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public static Google.Protobuf.MessageParser<LockInformation> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor => global::VallaVo.AMOgRPCServiceReflection.Descriptor.MessageTypes[69];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor
    {
        get { return Descriptor; }
    }

  
   
    #endregion
    #region Constructors
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LockInformation()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LockInformation(LockInformation other)
        : this()
    {
        userID_ = other.userID_;
        userName_ = other.userName_;
        time_ = (other.time_ != null) ? other.time_.Clone() : null;
        computer_ = other.computer_;
        orderNo_ = other.orderNo_;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LockInformation Clone()
    {
        return new LockInformation(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public int UserID
    {
        get
        {
            return userID_;
        }
        set
        {
            userID_ = value;
        }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public string UserName
    {
        get
        {
            return userName_;
        }
        set
        {
            userName_ = ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public Google.Protobuf.WellKnownTypes.Timestamp Time
    {
        get
        {
            return time_;
        }
        set
        {
            time_ = value;
        }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public string Computer
    {
        get
        {
            return computer_;
        }
        set
        {
            computer_ = ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "OrderNo" field.</summary>
    public const int OrderNoFieldNumber = 5;
    private int orderNo_;
    /// <summary>
    /// Property OrderNo (int), Accesses the OrderNo value
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int OrderNo {
      get { return orderNo_; }
      set {
        orderNo_ = value;
      }
    }
    #endregion
    private string userName_ = "";
    private string computer_ = "";
    #region Methods
    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public override bool Equals(object other)
    {
        return Equals(other as LockInformation);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public bool Equals(LockInformation other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (UserID != other.UserID)
        {
            return false;
        }
        if (UserName != other.UserName)
        {
            return false;
        }
        if (!object.Equals(Time, other.Time))
        {
            return false;
        }
        if (Computer != other.Computer)
        {
            return false;
        }
        if (OrderNo != other.OrderNo) return false;
        return object.Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public override int GetHashCode()
    {
        int hash = 1;
        if (UserID != 0)
        {
            hash ^= UserID.GetHashCode();
        }
        if (UserName.Length != 0)
        {
            hash ^= UserName.GetHashCode();
        }
        if (time_ != null)
        {
            hash ^= Time.GetHashCode();
        }
        if (Computer.Length != 0)
        {
            hash ^= Computer.GetHashCode();
        }
        if (OrderNo != 0) hash ^= OrderNo.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (UserID != 0)
        {
            output.WriteRawTag(8);
            output.WriteInt32(UserID);
        }
        if (UserName.Length != 0)
        {
            output.WriteRawTag(18);
            output.WriteString(UserName);
        }
        if (time_ != null)
        {
            output.WriteRawTag(26);
            output.WriteMessage(Time);
        }
        if (Computer.Length != 0)
        {
            output.WriteRawTag(34);
            output.WriteString(Computer);
        }
        if (OrderNo != 0)
        {
            output.WriteRawTag(40);
            output.WriteInt32(OrderNo);
        }
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public int CalculateSize()
    {
        int size = 0;
        if (UserID != 0)
        {
            size += 1 + CodedOutputStream.ComputeInt32Size(UserID);
        }
        if (UserName.Length != 0)
        {
            size += 1 + CodedOutputStream.ComputeStringSize(UserName);
        }
        if (time_ != null)
        {
            size += 1 + CodedOutputStream.ComputeMessageSize(Time);
        }
        if (Computer.Length != 0)
        {
            size += 1 + CodedOutputStream.ComputeStringSize(Computer);
        }
        if (OrderNo != 0) size += 1 + CodedOutputStream.ComputeInt32Size(OrderNo);
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public void MergeFrom(LockInformation other)
    {
        if (other == null)
        {
            return;
        }
        if (other.UserID != 0)
        {
            UserID = other.UserID;
        }
        if (other.UserName.Length != 0)
        {
            UserName = other.UserName;
        }
        if (other.time_ != null)
        {
            if (time_ == null)
            {
                Time = new Google.Protobuf.WellKnownTypes.Timestamp();
            }
            Time.MergeFrom(other.Time);
        }
        if (other.Computer.Length != 0)
        {
            Computer = other.Computer;
        }
        if (other.OrderNo != 0)
        {
            OrderNo = other.OrderNo;
        }
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)] 
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            if ((tag & 7u) == 4)
            {
                return;
            }
            switch (tag)
            {
                default:
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                case 8u:
                    UserID = input.ReadInt32();
                    break;
                case 18u:
                    UserName = input.ReadString();
                    break;
                case 26u:
                    if (time_ == null)
                    {
                        Time = new Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(Time);
                    break;
                case 34u:
                    Computer = input.ReadString();
                    break;
                case 40u:
                    orderNo_ = input.ReadInt32();
                    break;
            }
        }
    }
    #endregion

    #region Generated

        private static readonly MessageParser<LockInformation> _parser = new MessageParser<LockInformation>(() => new LockInformation());

    #endregion
}
