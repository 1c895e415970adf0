/*
 * Defines a Protocol Buffers message holding one employee's record. It is built in one of three
 * ways: from the EF Core entity type in PRITEVIKTimetracking.Classes (scalar fields are copied and
 * the database is queried for group ids), from parsed wire bytes, or as a copy of another message.
 * Each field lives in a private backing field. InternalWriteTo and CalculateSize must agree on
 * which fields are written and how many bytes each takes, and InternalMergeFrom reads the same
 * tags back. Fields at their default value (empty string, zero, false, null timestamp) are not
 * written, so a reader cannot tell them apart from unset ones.
 */
using System;
using System.Linq;
using Grpc.Core;
using Microsoft.EntityFrameworkCore;
using PRITEVIKTimetracking.Classes;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;

namespace VallaVo
{
    /// <summary>
    /// Makes the debugger show the diagnostic JSON from ToString instead of the bare type name.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed class Employee : pb::IMessage<Employee>
		, pb::IBufferMessage
    {
        /// <summary>
        /// Holds fields read from the wire whose tags this class does not recognise. They are kept
        /// so that Equals, hashing, sizing and writing include them, and a parse-then-write round
        /// trip preserves them. The field stays null until such a field is seen.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Each field number becomes a wire tag as number * 8 + wire type: Guid is 1 * 8 + 2
        /// (length-delimited) = 10, and IsAdmin is 4 * 8 + 0 (varint) = 32, which are the values
        /// used in InternalWriteTo and InternalMergeFrom.
        /// </summary>
        public const int GuidFieldNumber = 1;
        public const int StampCardNumberFieldNumber = 2;

        /// <summary>Field number for the "IsAdmin" field.</summary>
        public const int IsAdminFieldNumber = 4;
        private bool isAdmin_;

        /// <summary>Field number for the "IsTrainee" field.</summary>
        public const int IsTraineeFieldNumber = 5;
        private bool isTrainee_;

        /// <summary>Field number for the "WorkTimeModelId" field.</summary>
        public const int WorkTimeModelIdFieldNumber = 6;

        /// <summary>Field number for the "VacDays" field.</summary>
        public const int VacDaysFieldNumber = 7;
        private int vacDays_;

        /// <summary>Field number for the "VacDaysPerYear" field.</summary>
        public const int VacDaysPerYearFieldNumber = 8;
        private int vacDaysPerYear_;

        /// <summary>Field number for the "TimeFromTerminal" field.</summary>
        public const int TimeFromTerminalFieldNumber = 9;
        private int timeFromTerminal_;

        /// <summary>Field number for the "WorkTimeBalance" field.</summary>
        public const int WorkTimeBalanceFieldNumber = 10;
        private int workTimeBalance_;

        /// <summary>Field number for the "PritevikUserId" field.</summary>
        public const int PritevikUserIdFieldNumber = 11;

        /// <summary>Field number for the "PermIds" field.</summary>
        public const int PermIdsFieldNumber = 12;

        /// <summary>Field number for the "HiringDate" field.</summary>
        public const int HiringDateFieldNumber = 13;
        /// <summary>
        /// Timestamp fields are null when absent, and only a non-null value is written. So null and
        /// a Timestamp holding zero seconds differ on the wire: the latter still produces a tag and
        /// an empty nested message.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp hiringDate_;

        /// <summary>Field number for the "ListOfEmployeeGroupId" field.</summary>
        public const int ListOfEmployeeGroupIdFieldNumber = 14;

        /// <summary>Field number for the "ReleasedDate" field.</summary>
        public const int ReleasedDateFieldNumber = 15;
        private global::Google.Protobuf.WellKnownTypes.Timestamp releasedDate_;

        /// <summary>Field number for the "HiredAs" field.</summary>
        public const int HiredAsFieldNumber = 16;

        /// <summary>Field number for the "SalaryType" field.</summary>
        public const int SalaryTypeFieldNumber = 17;
        private int salaryType_;

        /// <summary>Field number for the "IsReleased" field.</summary>
        public const int IsReleasedFieldNumber = 18;
        private bool isReleased_;

        /// <summary>Field number for the "PersonnelNo" field.</summary>
        public const int PersonnelNoFieldNumber = 19;

        /// <summary>Field number for the "RemainingVacPerYear" field.</summary>
        public const int RemainingVacPerYearFieldNumber = 20;

        /// <summary>Field number for the "VacationExpiryDate" field.</summary>
        public const int VacationExpiryDateFieldNumber = 21;
        private global::Google.Protobuf.WellKnownTypes.Timestamp vacationExpiryDate_;

        /// <summary>
        /// String fields start as "" rather than null, which the Length checks in writing, sizing,
        /// hashing and merging rely on; the setters keep them non-null.
        /// </summary>
        private string guid_ = "";
        private string stampCardNumber_ = "";
        private string telephone_ = "";
        private string workTimeModelId_ = "";
        private string pritevikUserId_ = "";
        /// <summary>
        /// Repeated fields are created once and exposed through getter-only properties, so callers
        /// fill them in place; the copy constructor is the only place that replaces them.
        /// </summary>
        private readonly pbc::RepeatedField<int> permIds_ = new pbc::RepeatedField<int>();
        /// <summary>
        /// Field 22 needs the two-byte tag 178, 1: 22 * 8 + 2 = 178, and as a varint that value
        /// takes two bytes, as every field from 16 upward does.
        /// </summary>
        public const int BirthDateFieldNumber = 22;
        private global::Google.Protobuf.WellKnownTypes.Timestamp birthDate_;
        private readonly pbc::RepeatedField<string> listOfEmployeeGroupId_ = new pbc::RepeatedField<string>();
        private string hiredAs_ = "";
        private string personnelNo_ = "";
        private string remainingVacPerYear_ = "";

        /// <summary>
        /// The codec tags are the length-delimited forms: PermIds is field 12, so 12 * 8 + 2 = 98,
        /// and ListOfEmployeeGroupId is field 14, so 14 * 8 + 2 = 114. For int32 this makes the
        /// codec write all values in one packed block.
        /// </summary>
        private static readonly pb::FieldCodec<int> _repeated_permIds_codec = pb::FieldCodec.ForInt32(98);
        private static readonly pb::FieldCodec<string> _repeated_listOfEmployeeGroupId_codec = pb::FieldCodec.ForString(114);

        /// <summary>
        /// Copies an entity record into a new message; a null source leaves every field at its
        /// default and skips the database lookup. StampCardNumber, Telephone and HiredAs go through
        /// setters that throw ArgumentNullException on null, so the source must have them set; only
        /// RemainingVacationPerYear is mapped to "" when null. IsAdmin, PersonnelNo and PermIds are
        /// not assigned here and keep false, "" and an empty list.
        /// </summary>
        public Employee(PRITEVIKTimetracking.Classes.Employee other)
        {
            if (other == null) return;
            // Guid and WorkTimeModelId are sent as the text their ToString produces, so receivers
            // get strings, not binary ids.
            Guid = other.Guid.ToString();
            StampCardNumber = other.StampCardNumber;
            Telephone = other.Telephone;
            IsTrainee = other.IsTrainee;
            WorkTimeModelId = other.WorkTimeModelId.ToString();
            VacDays = other.VacDays;
            VacDaysPerYear = other.VacDaysPerYear;
            TimeFromTerminal = other.TimeFromTerminal;
            WorkTimeBalance = other.WorkTimeBalance;
            // An empty Guid is left out so PritevikUserId stays "" and is not written to the wire,
            // rather than sending the all-zero Guid text.
            if (other.PritevikUserId != System.Guid.Empty)
                PritevikUserId = other.PritevikUserId.ToString();
            // Each date becomes that day's 00:00:00 tagged as UTC, with no shift from a local
            // zone. SpecifyKind is needed because ToTimestamp rejects a DateTime whose Kind is not
            // Utc.
            HiringDate = global::Google.Protobuf.WellKnownTypes.TimeExtensions.ToTimestamp(
                DateTime.SpecifyKind(other.HiringDate.ToDateTime(TimeOnly.MinValue), DateTimeKind.Utc));
            // ReleasedDate and BirthDate are set only when the source has a value, so a missing
            // date leaves the timestamp null and nothing is written for it.
            if (other.ReleasedDate != null)
                ReleasedDate = global::Google.Protobuf.WellKnownTypes.TimeExtensions.ToTimestamp(
                    DateTime.SpecifyKind(other.ReleasedDate?.ToDateTime(TimeOnly.MinValue) ?? throw new InvalidOperationException(), DateTimeKind.Utc));
            if(other.BirthDate != null)
                BirthDate = global::Google.Protobuf.WellKnownTypes.TimeExtensions.ToTimestamp(
                    DateTime.SpecifyKind(other.BirthDate?.ToDateTime(TimeOnly.MinValue) ?? throw new InvalidOperationException(), DateTimeKind.Utc));
            HiredAs = other.HiredAs;
            SalaryType = other.SalaryType;
            IsReleased = other.Released;
            if (other.RemainingVacationPerYear != null) RemainingVacPerYear = other.RemainingVacationPerYear;
            else RemainingVacPerYear = string.Empty;
            // This ToDateTime call takes the Kind directly, so no SpecifyKind is needed; the
            // default time is midnight, which matches the other dates.
            var vacationExpiryDate = other.VacationExpiryDate;
            if (vacationExpiryDate != null)
                VacationExpiryDate =
                    global::Google.Protobuf.WellKnownTypes.TimeExtensions.ToTimestamp(
                        vacationExpiryDate.Value.ToDateTime(default, DateTimeKind.Utc));

            // Runs one extra query per constructed message, on a fresh context disposed after it.
            // First throws InvalidOperationException when no stored employee has other.Guid, so
            // the source record must already be saved before this message is built.
            using var db = new timetrackingContext();
            // Include loads the Groups navigation in the same query, so the collection is
            // populated when iterated. Each group's Guid text is appended to the list, which
            // starts empty here.
            foreach (var group in db.Employees.Include(a => a.Groups)
                         .First(x => x.Guid == other.Guid).Groups)
            {
                ListOfEmployeeGroupId.Add(group.Guid.ToString());
            }
        }

        /// <summary>
        /// Parser creates an empty message through the parameterless constructor and fills it from
        /// bytes through MergeFrom, so parsing never reaches the database.
        /// </summary>
        public static pb::MessageParser<Employee> Parser { get; } = new pb::MessageParser<Employee>(() => new Employee());

        /// <summary>
        /// Returns the descriptor that reflection and JSON formatting, including ToString, use for
        /// this message.
        /// </summary>
        public static pb::Reflection.MessageDescriptor Descriptor
        {
            get { return AMOgRPCServiceReflection.Descriptor.MessageTypes[109]; }
        }

        pb::Reflection.MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        /// <summary>
        /// Leaves strings "", numbers 0, bools false, timestamps null and repeated fields empty,
        /// which is the state parsing starts from.
        /// </summary>
        public Employee()
        {
        }

        /// <summary>
        /// Makes a deep copy: repeated fields, timestamps and unknown fields are cloned, so later
        /// edits to either message do not reach the other, while strings are immutable and shared.
        /// other must not be null, since its fields are read directly.
        /// </summary>
        public Employee(Employee other) : this()
        {
            guid_ = other.guid_;
            stampCardNumber_ = other.stampCardNumber_;
            telephone_ = other.telephone_;
            isAdmin_ = other.isAdmin_;
            isTrainee_ = other.isTrainee_;
            workTimeModelId_ = other.workTimeModelId_;
            vacDays_ = other.vacDays_;
            vacDaysPerYear_ = other.vacDaysPerYear_;
            timeFromTerminal_ = other.timeFromTerminal_;
            workTimeBalance_ = other.workTimeBalance_;
            pritevikUserId_ = other.pritevikUserId_;
            permIds_ = other.permIds_.Clone();
            hiringDate_ = other.hiringDate_ != null ? other.hiringDate_.Clone() : null;
            listOfEmployeeGroupId_ = other.listOfEmployeeGroupId_.Clone();
            releasedDate_ = other.releasedDate_ != null ? other.releasedDate_.Clone() : null;
            hiredAs_ = other.hiredAs_;
            salaryType_ = other.salaryType_;
            isReleased_ = other.isReleased_;
            personnelNo_ = other.personnelNo_;
            remainingVacPerYear_ = other.remainingVacPerYear_;
            vacationExpiryDate_ = other.vacationExpiryDate_ != null ? other.vacationExpiryDate_.Clone() : null;
            birthDate_ = other.birthDate_ != null ? other.birthDate_.Clone() : null;
            // A source with no unknown fields yields a null set here as well.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        public Employee Clone()
        {
            return new Employee(this);
        }

        /// <summary>
        /// Every string setter rejects null with ArgumentNullException through CheckNotNull. Assign
        /// "" to clear a field, which also drops it from the wire.
        /// </summary>
        public string Guid
        {
            get { return guid_; }
            set
            {
                guid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        public string StampCardNumber
        {
            get { return stampCardNumber_; }
            set
            {
                stampCardNumber_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "Telephone" field.</summary>
        public const int TelephoneFieldNumber = 3;

        public string Telephone
        {
            get { return telephone_; }
            set
            {
                telephone_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>
        /// Bool and int setters accept any value; false and 0 are the defaults and are omitted when
        /// writing.
        /// </summary>
        public bool IsAdmin
        {
            get { return isAdmin_; }
            set
            {
                isAdmin_ = value;
            }
        }

        public bool IsTrainee
        {
            get { return isTrainee_; }
            set
            {
                isTrainee_ = value;
            }
        }

        public string WorkTimeModelId
        {
            get { return workTimeModelId_; }
            set
            {
                workTimeModelId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        public int VacDays
        {
            get { return vacDays_; }
            set
            {
                vacDays_ = value;
            }
        }

        public int VacDaysPerYear
        {
            get { return vacDaysPerYear_; }
            set
            {
                vacDaysPerYear_ = value;
            }
        }

        public int TimeFromTerminal
        {
            get { return timeFromTerminal_; }
            set
            {
                timeFromTerminal_ = value;
            }
        }

        public int WorkTimeBalance
        {
            get { return workTimeBalance_; }
            set
            {
                workTimeBalance_ = value;
            }
        }

        public string PritevikUserId
        {
            get { return pritevikUserId_; }
            set
            {
                pritevikUserId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>
        /// Getter only: add or clear entries on the returned list itself.
        /// </summary>
        public pbc::RepeatedField<int> PermIds
        {
            get { return permIds_; }
        }

        /// <summary>
        /// Timestamp setters accept null, which marks the field absent. The given instance is
        /// stored as is, so later changes to that object show up in this message.
        /// </summary>
        public global::Google.Protobuf.WellKnownTypes.Timestamp HiringDate
        {
            get { return hiringDate_; }
            set
            {
                hiringDate_ = value;
            }
        }

        public pbc::RepeatedField<string> ListOfEmployeeGroupId
        {
            get { return listOfEmployeeGroupId_; }
        }

        public global::Google.Protobuf.WellKnownTypes.Timestamp ReleasedDate
        {
            get { return releasedDate_; }
            set
            {
                releasedDate_ = value;
            }
        }

        public string HiredAs
        {
            get { return hiredAs_; }
            set
            {
                hiredAs_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        public int SalaryType
        {
            get { return salaryType_; }
            set
            {
                salaryType_ = value;
            }
        }

        public bool IsReleased
        {
            get { return isReleased_; }
            set
            {
                isReleased_ = value;
            }
        }

        public string PersonnelNo
        {
            get { return personnelNo_; }
            set
            {
                personnelNo_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        public string RemainingVacPerYear
        {
            get { return remainingVacPerYear_; }
            set
            {
                remainingVacPerYear_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        public global::Google.Protobuf.WellKnownTypes.Timestamp VacationExpiryDate
        {
            get { return vacationExpiryDate_; }
            set
            {
                vacationExpiryDate_ = value;
            }
        }

        public global::Google.Protobuf.WellKnownTypes.Timestamp BirthDate {
            get { return birthDate_; }
            set { birthDate_ = value; }
        }

        /// <summary>
        /// Returns false for null or for any object that is not an Employee.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as Employee);
        }

        /// <summary>
        /// Compares every field by value, including repeated fields element by element in order,
        /// timestamps through their own Equals, and unknown fields. The reference check returns
        /// early when both sides are the same object.
        /// </summary>
        public bool Equals(Employee other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Guid != other.Guid) return false;
            if (StampCardNumber != other.StampCardNumber) return false;
            if (Telephone != other.Telephone) return false;
            if (IsAdmin != other.IsAdmin) return false;
            if (IsTrainee != other.IsTrainee) return false;
            if (WorkTimeModelId != other.WorkTimeModelId) return false;
            if (VacDays != other.VacDays) return false;
            if (VacDaysPerYear != other.VacDaysPerYear) return false;
            if (TimeFromTerminal != other.TimeFromTerminal) return false;
            if (WorkTimeBalance != other.WorkTimeBalance) return false;
            if (PritevikUserId != other.PritevikUserId) return false;
            if (!permIds_.Equals(other.permIds_)) return false;
            if (!object.Equals(HiringDate, other.HiringDate)) return false;
            if (!listOfEmployeeGroupId_.Equals(other.listOfEmployeeGroupId_)) return false;
            if (!object.Equals(ReleasedDate, other.ReleasedDate)) return false;
            if (HiredAs != other.HiredAs) return false;
            if (SalaryType != other.SalaryType) return false;
            if (IsReleased != other.IsReleased) return false;
            if (PersonnelNo != other.PersonnelNo) return false;
            if (RemainingVacPerYear != other.RemainingVacPerYear) return false;
            if (!object.Equals(VacationExpiryDate, other.VacationExpiryDate)) return false;
            if (!object.Equals(BirthDate, other.BirthDate)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        /// <summary>
        /// XORs the hash of each field that is not at its default, starting from 1, so default
        /// fields add nothing and equal messages hash alike. Repeated fields always contribute,
        /// even when empty. The value changes when a field changes, so a message used as a
        /// dictionary key must not be mutated.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 1;
            if (Guid.Length != 0) hash ^= Guid.GetHashCode();
            if (StampCardNumber.Length != 0) hash ^= StampCardNumber.GetHashCode();
            if (Telephone.Length != 0) hash ^= Telephone.GetHashCode();
            if (IsAdmin != false) hash ^= IsAdmin.GetHashCode();
            if (IsTrainee != false) hash ^= IsTrainee.GetHashCode();
            if (WorkTimeModelId.Length != 0) hash ^= WorkTimeModelId.GetHashCode();
            if (VacDays != 0) hash ^= VacDays.GetHashCode();
            if (VacDaysPerYear != 0) hash ^= VacDaysPerYear.GetHashCode();
            if (TimeFromTerminal != 0) hash ^= TimeFromTerminal.GetHashCode();
            if (WorkTimeBalance != 0) hash ^= WorkTimeBalance.GetHashCode();
            if (PritevikUserId.Length != 0) hash ^= PritevikUserId.GetHashCode();
            hash ^= permIds_.GetHashCode();
            if (hiringDate_ != null) hash ^= HiringDate.GetHashCode();
            hash ^= listOfEmployeeGroupId_.GetHashCode();
            if (releasedDate_ != null) hash ^= ReleasedDate.GetHashCode();
            if (HiredAs.Length != 0) hash ^= HiredAs.GetHashCode();
            if (SalaryType != 0) hash ^= SalaryType.GetHashCode();
            if (IsReleased != false) hash ^= IsReleased.GetHashCode();
            if (PersonnelNo.Length != 0) hash ^= PersonnelNo.GetHashCode();
            if (RemainingVacPerYear.Length != 0) hash ^= RemainingVacPerYear.GetHashCode();
            if (vacationExpiryDate_ != null) hash ^= VacationExpiryDate.GetHashCode();
            if (birthDate_ != null) hash ^= BirthDate.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            // Emits JSON meant for reading while debugging, not for parsing back.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        /// <summary>
        /// Passes this message to the output's buffer-based writer, which ends up calling
        /// InternalWriteTo.
        /// </summary>
        public void WriteTo(pb::CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        /// <summary>
        /// Writes fields in ascending field-number order, skipping defaults: empty strings, 0,
        /// false and null timestamps produce no bytes. Fields 16 and above need two tag bytes;
        /// HiredAs is 16 * 8 + 2 = 130, which as a varint is the bytes 130, 1. Any change here must
        /// be matched in CalculateSize, or a length prefix computed from it will disagree with the
        /// bytes written.
        /// </summary>
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            if (Guid.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(Guid);
            }
            if (StampCardNumber.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(StampCardNumber);
            }
            if (Telephone.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(Telephone);
            }
            if (IsAdmin != false)
            {
                output.WriteRawTag(32);
                output.WriteBool(IsAdmin);
            }
            if (IsTrainee != false)
            {
                output.WriteRawTag(40);
                output.WriteBool(IsTrainee);
            }
            if (WorkTimeModelId.Length != 0)
            {
                output.WriteRawTag(50);
                output.WriteString(WorkTimeModelId);
            }
            if (VacDays != 0)
            {
                output.WriteRawTag(56);
                output.WriteInt32(VacDays);
            }
            if (VacDaysPerYear != 0)
            {
                output.WriteRawTag(64);
                output.WriteInt32(VacDaysPerYear);
            }
            if (TimeFromTerminal != 0)
            {
                output.WriteRawTag(72);
                output.WriteInt32(TimeFromTerminal);
            }
            if (WorkTimeBalance != 0)
            {
                output.WriteRawTag(80);
                output.WriteInt32(WorkTimeBalance);
            }
            if (PritevikUserId.Length != 0)
            {
                output.WriteRawTag(90);
                output.WriteString(PritevikUserId);
            }
            // PermIds goes out as one packed block under tag 98 when it has entries; group ids are
            // written one string per entry, each under tag 114. An empty list writes nothing.
            permIds_.WriteTo(ref output, _repeated_permIds_codec);
            // A timestamp is written as a nested message: the tag, a length, then its own fields.
            if (hiringDate_ != null)
            {
                output.WriteRawTag(106);
                output.WriteMessage(HiringDate);
            }
            listOfEmployeeGroupId_.WriteTo(ref output, _repeated_listOfEmployeeGroupId_codec);
            if (releasedDate_ != null)
            {
                output.WriteRawTag(122);
                output.WriteMessage(ReleasedDate);
            }
            if (HiredAs.Length != 0)
            {
                output.WriteRawTag(130, 1);
                output.WriteString(HiredAs);
            }
            if (SalaryType != 0)
            {
                output.WriteRawTag(136, 1);
                output.WriteInt32(SalaryType);
            }
            if (IsReleased != false)
            {
                output.WriteRawTag(144, 1);
                output.WriteBool(IsReleased);
            }
            if (PersonnelNo.Length != 0)
            {
                output.WriteRawTag(154, 1);
                output.WriteString(PersonnelNo);
            }
            if (RemainingVacPerYear.Length != 0)
            {
                output.WriteRawTag(162, 1);
                output.WriteString(RemainingVacPerYear);
            }
            if (vacationExpiryDate_ != null)
            {
                output.WriteRawTag(170, 1);
                output.WriteMessage(VacationExpiryDate);
            }
            if (birthDate_ != null)
            {
                output.WriteRawTag(178, 1);
                output.WriteMessage(BirthDate);
            }
            // Unknown fields kept from parsing are written back after the known ones.
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        /// <summary>
        /// Sums tag bytes plus payload size for exactly the fields InternalWriteTo writes; a tag
        /// takes 1 byte for fields 1 to 15 and 2 bytes from 16 up. For example, a Guid of 36 ASCII
        /// characters adds 1 tag byte + 1 length byte + 36 = 38.
        /// </summary>
        public int CalculateSize()
        {
            int size = 0;
            if (Guid.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Guid);
            }
            if (StampCardNumber.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(StampCardNumber);
            }
            if (Telephone.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Telephone);
            }
            if (IsAdmin != false)
            {
                // A bool always takes one varint byte, so its size is the tag plus 1.
                size += 1 + 1;
            }
            if (IsTrainee != false)
            {
                size += 1 + 1;
            }
            if (WorkTimeModelId.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(WorkTimeModelId);
            }
            if (VacDays != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(VacDays);
            }
            if (VacDaysPerYear != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(VacDaysPerYear);
            }
            if (TimeFromTerminal != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(TimeFromTerminal);
            }
            if (WorkTimeBalance != 0)
            {
                // ComputeInt32Size sign-extends negative values to 10 bytes, so a negative
                // WorkTimeBalance costs 11 bytes including its tag.
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(WorkTimeBalance);
            }
            if (PritevikUserId.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(PritevikUserId);
            }
            size += permIds_.CalculateSize(_repeated_permIds_codec);
            if (hiringDate_ != null)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(HiringDate);
            }
            size += listOfEmployeeGroupId_.CalculateSize(_repeated_listOfEmployeeGroupId_codec);
            if (releasedDate_ != null)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(ReleasedDate);
            }
            // From HiredAs on, the leading 2 counts the two-byte tag.
            if (HiredAs.Length != 0)
            {
                size += 2 + pb::CodedOutputStream.ComputeStringSize(HiredAs);
            }
            if (SalaryType != 0)
            {
                size += 2 + pb::CodedOutputStream.ComputeInt32Size(SalaryType);
            }
            if (IsReleased != false)
            {
                size += 2 + 1;
            }
            if (PersonnelNo.Length != 0)
            {
                size += 2 + pb::CodedOutputStream.ComputeStringSize(PersonnelNo);
            }
            if (RemainingVacPerYear.Length != 0)
            {
                size += 2 + pb::CodedOutputStream.ComputeStringSize(RemainingVacPerYear);
            }
            if (vacationExpiryDate_ != null)
            {
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(VacationExpiryDate);
            }
            if (birthDate_ != null)
            {
                size += 2 + pb::CodedOutputStream.ComputeMessageSize(BirthDate);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        /// <summary>
        /// Overlays other onto this message, and a null other does nothing. A scalar is copied only
        /// when other's value is not the default, so merging can never reset a field to "", 0 or
        /// false. Repeated fields are appended with duplicates kept, and timestamps are merged into
        /// the existing object or a newly created one.
        /// </summary>
        public void MergeFrom(Employee other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Guid.Length != 0)
            {
                Guid = other.Guid;
            }
            if (other.StampCardNumber.Length != 0)
            {
                StampCardNumber = other.StampCardNumber;
            }
            if (other.Telephone.Length != 0)
            {
                Telephone = other.Telephone;
            }
            if (other.IsAdmin != false)
            {
                IsAdmin = other.IsAdmin;
            }
            if (other.IsTrainee != false)
            {
                IsTrainee = other.IsTrainee;
            }
            if (other.WorkTimeModelId.Length != 0)
            {
                WorkTimeModelId = other.WorkTimeModelId;
            }
            if (other.VacDays != 0)
            {
                VacDays = other.VacDays;
            }
            if (other.VacDaysPerYear != 0)
            {
                VacDaysPerYear = other.VacDaysPerYear;
            }
            if (other.TimeFromTerminal != 0)
            {
                TimeFromTerminal = other.TimeFromTerminal;
            }
            if (other.WorkTimeBalance != 0)
            {
                WorkTimeBalance = other.WorkTimeBalance;
            }
            if (other.PritevikUserId.Length != 0)
            {
                PritevikUserId = other.PritevikUserId;
            }
            permIds_.Add(other.permIds_);
            // A missing target timestamp is created first so there is something to merge into.
            // Timestamp.MergeFrom follows the same non-default rule, so merging in a value with
            // Seconds 0 keeps the target's Seconds.
            if (other.hiringDate_ != null)
            {
                if (hiringDate_ == null)
                {
                    HiringDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                HiringDate.MergeFrom(other.HiringDate);
            }
            listOfEmployeeGroupId_.Add(other.listOfEmployeeGroupId_);
            if (other.releasedDate_ != null)
            {
                if (releasedDate_ == null)
                {
                    ReleasedDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                ReleasedDate.MergeFrom(other.ReleasedDate);
            }
            if (other.HiredAs.Length != 0)
            {
                HiredAs = other.HiredAs;
            }
            if (other.SalaryType != 0)
            {
                SalaryType = other.SalaryType;
            }
            if (other.IsReleased != false)
            {
                IsReleased = other.IsReleased;
            }
            if (other.PersonnelNo.Length != 0)
            {
                PersonnelNo = other.PersonnelNo;
            }
            if (other.RemainingVacPerYear.Length != 0)
            {
                RemainingVacPerYear = other.RemainingVacPerYear;
            }
            if (other.vacationExpiryDate_ != null)
            {
                if (vacationExpiryDate_ == null)
                {
                    VacationExpiryDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                VacationExpiryDate.MergeFrom(other.VacationExpiryDate);
            }
            if (other.birthDate_ != null)
            {
                if (birthDate_ == null)
                {
                    BirthDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                BirthDate.MergeFrom(other.BirthDate);
            }
            // Unknown fields from both messages are combined, and either side may be null.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        public void MergeFrom(pb::CodedInputStream input)
        {
            // Reads to the end of the input, merging into the current values rather than clearing
            // them first.
            input.ReadRawMessage(this);
        }

        /// <summary>
        /// Reads tags until ReadTag returns 0 at the end of input. Each case label is the decoded
        /// tag value, so the two bytes 130, 1 arrive as 130 and select HiredAs. A scalar seen twice
        /// keeps its last value, repeated fields append, and timestamps merge into the existing
        /// object.
        /// </summary>
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                // The wire type is the low three bits of the tag, and 4 marks the end of a group.
                if ((tag & 7) == 4)
                {
                    // Abort on any end group tag.
                    return;
                }
                switch (tag)
                {
                    // Any unrecognised tag is stored in _unknownFields rather than dropped, so it
                    // is written back out later.
                    default:
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                    {
                        Guid = input.ReadString();
                        break;
                    }
                    case 18:
                    {
                        StampCardNumber = input.ReadString();
                        break;
                    }
                    case 26:
                    {
                        Telephone = input.ReadString();
                        break;
                    }
                    case 32:
                    {
                        IsAdmin = input.ReadBool();
                        break;
                    }
                    case 40:
                    {
                        IsTrainee = input.ReadBool();
                        break;
                    }
                    case 50:
                    {
                        WorkTimeModelId = input.ReadString();
                        break;
                    }
                    case 56:
                    {
                        VacDays = input.ReadInt32();
                        break;
                    }
                    case 64:
                    {
                        VacDaysPerYear = input.ReadInt32();
                        break;
                    }
                    case 72:
                    {
                        TimeFromTerminal = input.ReadInt32();
                        break;
                    }
                    case 80:
                    {
                        WorkTimeBalance = input.ReadInt32();
                        break;
                    }
                    case 90:
                    {
                        PritevikUserId = input.ReadString();
                        break;
                    }
                    // PermIds is accepted both packed (98, length-delimited) and unpacked (96 = 12
                    // * 8 + 0, one varint per entry); AddEntriesFrom reads either form.
                    case 98:
                    case 96: {
                        permIds_.AddEntriesFrom(ref input, _repeated_permIds_codec);
                        break;
                    }
                    // An existing Timestamp is reused, so a field repeated on the wire merges into
                    // the earlier value instead of replacing it.
                    case 106: {
                        if (hiringDate_ == null)
                        {
                            HiringDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(HiringDate);
                        break;
                    }
                    case 114: {
                        listOfEmployeeGroupId_.AddEntriesFrom(ref input, _repeated_listOfEmployeeGroupId_codec);
                        break;
                    }
                    case 122: {
                        if (releasedDate_ == null)
                        {
                            ReleasedDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(ReleasedDate);
                        break;
                    }
                    case 130: {
                        HiredAs = input.ReadString();
                        break;
                    }
                    case 136: {
                        SalaryType = input.ReadInt32();
                        break;
                    }
                    case 144: {
                        IsReleased = input.ReadBool();
                        break;
                    }
                    case 154: {
                        PersonnelNo = input.ReadString();
                        break;
                    }
                    case 162: {
                        RemainingVacPerYear = input.ReadString();
                        break;
                    }
                    case 170: {
                        if (vacationExpiryDate_ == null)
                        {
                            VacationExpiryDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(VacationExpiryDate);
                        break;
                    }
                    case 178: {
                        if (birthDate_ == null)
                        {
                            BirthDate = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(BirthDate);
                        break;
                    }
                }
            }
        }

    }
}
