/*
 * Maps one row of the Document table, joined with Document_Type, onto a document object together
 * with its device/serial container, its own references, references other documents hold to it, its
 * compliances (intervals) and its fulltexts. Loading reads the row into fields through
 * LoadFromArray and then loads child collections; RetrieveBaseDataOnly and
 * RetrieveBaseDataAndDevices stop that chain early. Property setters write the field, append a
 * German change entry to _Changes and call DataChange; GetDocumentSummaryText later reports that
 * log. Added and removed references and compliances are kept in pending lists so that the next
 * save deletes removed rows. Insert and update write the document row first and then save the
 * children under the document id, while delete removes the children, detaches foreign references
 * and then deletes the row.
 */
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using AMOfficeShared.Enums;
using Fennotix.AMOffice.Base.ATANo;
using Fennotix.AMOffice.Base.DeviceAndSerial;
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.Base.Iam;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using static Fennotix.AMOffice.Base.Document.Document;

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// Relies on the inherited _Id, Id, Guid, DataChange, LockDataChangeEvent and Load members;
    /// Load(int) in the constructors ends up in the LoadInternal overrides below.
    /// </summary>
    public class Document : BasicObjectExtended
    {
        public enum DocType { Document = 0, MaintenanceManual = 1 }
        /// <summary>
        /// The numeric value is what goes into language_id, so the numbers must stay stable; the
        /// Language property converts between int and this enum.
        /// </summary>
        public enum DocumentLanguage { Unknown = 0, German = 1, English = 2, French = 3, Spanish = 4 }
        public const string DATABASE_TABLE_NAME = "Document";
        /// <summary>
        /// The column order fixes the indices LoadFromArray reads: 0 id, 1 type id, 2 and 3
        /// descriptions, 4 release_date, 5 subject, 6 compliance_text, 7 comment, 8 invalid, 9
        /// always_valid, 10 and 11 dates, 12 deleted, 13 language_id, 14 guid, 15 PlannedTime, 16
        /// ATANo, 17 CreatedBy, 18 and 19 type shortcuts. The LEFT JOIN keeps documents that have
        /// no Document_Type row. Both LoadInternal overloads append a where clause to this text.
        /// </summary>
        public const string SQL_SELECT_STRING = "SELECT Document.id, Document.document_type_id, description1, description2, release_date, subject,\r\n" +
               "            compliance_text, comment, invalid, always_valid, Document.creationdate, Document.lasteditdate, deleted, language_id,\r\n" +
               "            Document.guid, PlannedTime, ATANo, CreatedBy , Document_Type.shortcut, Document_Type.shortcut_en FROM Document LEFT JOIN Document_Type ON Document_Type.id = Document.document_type_id";


        /// <summary>
        /// String.Format placeholders: {0} takes a comma list of device ids, {1} a list of type
        /// ids, and {2} extra SQL placed inside the closing parenthesis, so it must start with its
        /// own And. Invalid documents are always filtered out. DISTINCT acts on the whole row, so a
        /// document linked to several of the listed devices yields one row.
        /// </summary>
        protected internal const string SQL_SELECT_STRING_ADSBOVERVIEW = "SELECT DISTINCT(Join_Document_Device.document_id), Document.id, Document.document_type_id, description1, description2, release_date, subject,\r\n" +
               "            compliance_text, comment, invalid, always_valid, Document.creationdate, Document.lasteditdate, deleted, language_id,\r\n" +
               "            Document.guid, PlannedTime, ATANo, CreatedBy FROM Join_Document_Device INNER Join Document On Join_Document_Device.document_id = Document.id WHERE (" +
               "   Join_Document_Device.device_id In ({0}) " +
               "\tAnd Document.document_type_id In ({1}) " +
               "\tAnd Document.Invalid = 0 " +
               "\t{2} )";

        /// <summary>
        /// Adds column 20, fulltext_id, the highest Fulltext id of the document; LoadFromArray adds
        /// it to FulltextIds only when that string is not empty.
        /// </summary>
        public const string SQL_SELECT_STRING_NEW = "SELECT Document.id, Document.document_type_id, Document.description1, Document.description2, Document.release_date, Document.subject,\r\n" +
               "\t        Document.compliance_text, Document.comment, Document.invalid, Document.always_valid, Document.creationdate, Document.lasteditdate, Document.deleted, document.language_id,\r\n" +
               "            Document.guid, Document.PlannedTime, Document.ATANo, Document.CreatedBy , Document_Type.shortcut, Document_Type.shortcut_en, (SELECT MAX(Id) FROM Fulltext WHERE Fulltext.document_id = document.Id) as fulltext_id\r\n" +
               "\t        FROM Document\r\n" +
               "            LEFT JOIN Document_Type ON Document_Type.id = Document.document_type_id";

        /// <summary>
        /// Anchored with ^ only, so just the start of a name has to match. Examples: "A-1234 x"
        /// matches [ADF]-\d{4}, "EASA ..." matches the literal prefix, and "ABC SB 12" matches a
        /// word followed by one of the listed abbreviations.
        /// </summary>
        public const string REGEX_ALL_DOC = "^(\\d{4}\\-\\d{2}\\-\\d{2}|\\d{4}\\-*\\d{3}|EASA |FAA |[ADF]-\\d{4}|IT \\d{4}\\-|CF\\-\\d{4}\\-|HB\\-\\d{4}\\-|LSG \\d{2}\\-|\\w+ (SB|TM|SI|SL|VSP|SEB|MEB|MSB|OSB))";

        /// <summary>
        /// Read by the Description2 and ComplianceText setters to decide whether a write is
        /// ignored.
        /// </summary>
        protected int _DocumentTypeId;

        /// <summary>
        /// The same first eighteen columns as SQL_SELECT_STRING (indices 0 to 17), without FROM and
        /// without the type shortcuts.
        /// </summary>
        private const string SQL_STRING_WITHOUT_TYPE = "Document.id, Document.document_type_id, description1, description2, release_date, subject,\r\n" +
               "            compliance_text, comment, invalid, always_valid, Document.creationdate, Document.lasteditdate, deleted, language_id,\r\n" +
               "            Document.guid, PlannedTime, ATANo, CreatedBy ";


        /// <summary>
        /// Text fields keep String.Empty for "not set"; the public getters return null for empty
        /// values, and that null is what InsertInternal and UpdateInternal pass to the database.
        /// </summary>
        protected string _Description1 = String.Empty;
        protected string _Description2 = String.Empty;
        /// <summary>
        /// DateTime.MinValue stands for a cleared date; GlobalFunctions.IsValidDate decides whether
        /// IssueDate reports null.
        /// </summary>
        protected DateTime _IssueDate;
        protected string _Subject = String.Empty;
        protected string _ComplianceText = String.Empty;
        protected string _Comment = String.Empty;
        /// <summary>
        /// These two flags are kept mutually exclusive by their setters and by LoadFromArray, with
        /// invalid taking precedence.
        /// </summary>
        protected bool _IsInvalid;
        protected bool _IsAlwaysValid;
        protected DocumentLanguage _Language;

        protected DateTime _LastEditDate;
        protected DateTime _CreationDate;

        /// <summary>
        /// Mirrors the deleted column; setting it only changes this flag and does not remove the
        /// row.
        /// </summary>
        private bool _Deleted;
        private float _PlannedTime;
        /// <summary>
        /// Stored as returned by ATANo.FormatATANo; the public getter may strip hyphens.
        /// </summary>
        protected string _ATANo = String.Empty;

        /// <summary>
        /// Constructed with false; InitClass forwards its DataHasChanged event to this document's
        /// DataChange.
        /// </summary>
        protected DeviceSerialContainer _DevCon = new DeviceSerialContainer(false);

        /// <summary>
        /// References whose DocumentID is this document; SaveReferences forces that id on each of
        /// them before saving.
        /// </summary>
        public ListOfReference References { get; private set; } = new ListOfReference();
        /// <summary>
        /// References held by other documents that point to this one; SaveForeignReferences keeps
        /// their name, date and ReferencedID in line with this document.
        /// </summary>
        public ListOfReference ForeignReferences { get; private set; } = new ListOfReference();

        /// <summary>
        /// Pending additions: a reference or compliance that is removed while still in here only
        /// has to be dropped, because no row exists for it yet.
        /// </summary>
        protected readonly ListOfReference _AddedReferences = new ListOfReference();
        protected readonly List<Compliance> _AddedCompliances = new List<Compliance>();
        protected readonly List<Fulltext> _AddedFulltexts = new List<Fulltext>();

        /// <summary>
        /// Pending removals: these rows are deleted on the next save and the lists are cleared
        /// afterwards.
        /// </summary>
        protected readonly List<Reference> _RemovedReferences = new List<Reference>();
        protected readonly List<Compliance> _RemovedCompliances = new List<Compliance>();
        protected readonly List<Fulltext> _RemovedFulltexts = new List<Fulltext>();
        public List<Fulltext> Fulltexts { get; private set; } = new List<Fulltext>();
        /// <summary>
        /// Filled by LoadFulltextIds and by column 20 in LoadFromArray; LoadFulltexts builds one
        /// Fulltext per id in this list.
        /// </summary>
        public List<int> FulltextIds { get; private set; } = new List<int>();
        public List<Compliance> Compliances { get; private set; } = new List<Compliance>();

        /// <summary>
        /// Human-readable German change log; each setter and add/remove call appends one entry,
        /// every load path clears it, and GetDocumentSummaryText prints it in the order the entries
        /// were added.
        /// </summary>
        protected readonly List<string> _Changes = new List<string>();

        /// <summary>
        /// Decides whether LoadInternal(int) builds Fulltext objects; LoadFulltexts sets it to true
        /// after it has run.
        /// </summary>
        private bool _RetrieveFulltextFiles;
        /// <summary>
        /// Starts as true and is recomputed from the CreatedBy column in LoadFromArray.
        /// </summary>
        private bool _isPrivateDocument = true;
        /// <summary>
        /// Creates an empty document without database access; only the device container event gets
        /// wired.
        /// </summary>
        public Document() : base()
        {
            InitClass();
        }

        /// <summary>
        /// Document(id, true) does not bind here: C# prefers the two-parameter overload below
        /// because it needs no omitted optional arguments, so that call loads base data only and
        /// not fulltexts. Three arguments are needed to ask for fulltexts.
        /// </summary>
        public Document(int DocumentID, bool RetrieveFulltextFile = false, bool RetrieveBaseData = false)
        {
            InitClass();
            _RetrieveFulltextFiles = RetrieveFulltextFile;
            RetrieveBaseDataOnly = RetrieveBaseData;

            this.Load(DocumentID);
        }

        /// <summary>
        /// Konstruktor für ADSB und Reports. Lade die Dokumente ohne Liste anzuhängen!!!!!
        /// </summary>
        /// <param name="DocumentID"></param>
        /// <param name="RetrieveBaseData"></param>
        public Document(int DocumentID, bool RetrieveBaseData) : base()
        {
            InitClass();
            this._RetrieveFulltextFiles = false;
            this.RetrieveBaseDataOnly = RetrieveBaseData;

            this.Load(DocumentID);
        }
        /// <summary>
        /// Wires only the container created by the field initializer.
        /// </summary>
        private void InitClass()
        {
            this._DevCon.DataHasChanged += DeviceSerialContainer_DataHasChanged;
        }
        public bool ExcludedByYOC { get; set; }
        /// <summary>
        /// Filled from column 18 (Document_Type.shortcut) when the row carries it.
        /// </summary>
        public string DocumentType { get; set; }

        public string DocumentType_EN { get; set; }


        /// <summary>
        /// Gibt eine Referenzenliste zurück , die nur Referenzen enthält die einen Fulltext haben.
        /// </summary>
        public ListOfReference ForeignReferencesWithFulltext
        {
            // Builds a new list on each call and keeps only foreign references with a positive
            // ReferencedID; editing the result does not change ForeignReferences.
            get
            {
                var result = new ListOfReference();
                foreach (Reference reference in this.ForeignReferences)
                {
                    if (reference.ReferencedID > 0)
                    {
                        result.Add(reference);
                    }
                }
                return result;

            }
        }

        /// <summary>
        /// German sessions get the German shortcut; every other language falls back to the English
        /// one.
        /// </summary>
        public string ViewDocumentType
        {
            get
            {
                var language = Session.Language;

                switch (language)
                {
                    case AMOfficeShared.Enums.Language.German:
                        {
                            return this.DocumentType;
                        }


                    default:
                        {
                            return this.DocumentType_EN;
                        }
                }

            }
        }

        /// <summary>
        /// Returns -1 for no ids, otherwise the highest id. Example: ids [7, 3, 12] are sorted in
        /// place to [3, 7, 12] and 12 is returned, so reading this property also reorders
        /// FulltextIds.
        /// </summary>
        public int GetFulltextIdToOpen
        {
            get
            {
                if (FulltextIds.Count == 0) return -1;
                if (FulltextIds.Count == 1) return FulltextIds[0];
                FulltextIds.Sort();
                return FulltextIds[FulltextIds.Count - 1];
            }
        }


        /// <summary>
        /// Gibt eine Liste der Intervalle aus dem Dokument zurück.
        /// </summary>
        public List<MaintenanceInterval> Intervals
        {
            // Builds a new list on each read; ToMaintenanceInterval is called twice for each
            // compliance, and compliances without an interval are left out.
            get
            {
                var intervals = new List<MaintenanceInterval>();
                foreach (Compliance comp in this.Compliances)
                {
                    if (comp.ToMaintenanceInterval() != null)
                        intervals.Add(comp.ToMaintenanceInterval());
                }

                return intervals;
            }
        }

        /// <summary>
        /// The stored value keeps its hyphens; only the getter removes them when
        /// ShowATANoWithHyphen is off, and InsertInternal and UpdateInternal write the stored
        /// field.
        /// </summary>
        public string ATANo
        {
            get
            {
                if (Session.GlobalSettings.ShowATANoWithHyphen) //das Flag ATAShowWithHyphen ist interessant wenn in der Anwendung der ATA-NO nicht mit Hyphen gewollt ist
                {
                    return (this._ATANo);
                }
                return (this._ATANo.Replace("-", ""));
            }
            set
            {
                // Formats the value before storing it, so both the change log and the database see
                // the formatted number.
                _ATANo = Fennotix.AMOffice.Base.ATANo.ATANo.FormatATANo(value);
                _Changes.Add("ATA-Nummer [" + _ATANo + "]");
                this.DataChange();
            }
        }

        /// <summary>
        /// Returns an empty string when the container has been replaced by null through
        /// DevicesAndSerials.
        /// </summary>
        public string InvolvedModelsAsString
        {
            get
            {
                if (this._DevCon == null) { return String.Empty; }
                return this._DevCon.InvolvedModelsAsString;
            }
        }

        /// <summary>
        /// Joins the references as "Name (date); " or "Name; " and cuts off the last separator.
        /// Example: references A dated and B undated give "A (date); B".
        /// </summary>
        public string ReferenceDocumentsAsString
        {
            get
            {
                var referenceNames = String.Empty;
                foreach (Reference reference in this.References)
                {
                    if (GlobalFunctions.IsValidDate(reference.Dated))
                    {
                        referenceNames += reference.DocumentName + " (" + reference.Dated.ToShortDateString() + "); ";
                    }
                    else
                    {
                        referenceNames += reference.DocumentName + "; ";
                    }
                }

                // Removes the trailing "; "; an empty list yields an empty string.
                if (referenceNames.Length > 2)
                {
                    referenceNames = referenceNames.Substring(0, referenceNames.Length - 2);
                }

                return referenceNames;
            }
        }

        public int DocumentTypeId
        {
            get
            {
                return _DocumentTypeId;
            }
            set
            {
                // Clears fields that the new type does not carry before assigning it: 2, 4 and 5
                // clear Description2, 3 clears Description2 and ComplianceText, and 6 clears
                // ComplianceText. Other values leave both fields as they are. The clearing writes
                // fields directly, so it adds no change entries of its own.
                switch (value)
                {

                    case 2:
                        {
                            //Die Beschreibung2 brauche ich hier nicht... daher einfach immer hier auf String.Empty setzen.
                            _Description2 = String.Empty;
                            break;
                        }

                    case 3:
                        {
                            _Description2 = String.Empty;
                            _ComplianceText = String.Empty;
                            break;
                        }
                    case 4:
                        {
                            _Description2 = String.Empty;
                            break;
                        }
                    case 5:
                        {
                            _Description2 = String.Empty;
                            break;
                        }
                    case 6:
                        {
                            _ComplianceText = String.Empty;
                            break;
                        }
                }

                _DocumentTypeId = value;
                _Changes.Add("Dokumenten-Typ [" + _DocumentTypeId.ToString(CultureInfo.InvariantCulture) + "]");
                this.DataChange();
            }
        }

        /// <summary>
        /// The getter trims and turns an empty value into null. The setter calls Trim on the value,
        /// so passing null throws instead of clearing the field.
        /// </summary>
        public string Description1
        {
            get
            {
                if (!string.IsNullOrEmpty(_Description1))
                {
                    return _Description1.Trim();
                }
                return null;
            }
            set
            {

                _Description1 = value.Trim();
                _Changes.Add("Bezeichnung 1 [" + _Description1 + "]");
                this.DataChange();
            }
        }

        public string Description2
        {
            get
            {
                if (!string.IsNullOrEmpty(_Description2))
                {
                    return _Description2.Trim();
                }
                return null;
            }
            set
            {
                // Writes are silently ignored for types 2, 3 and 4, so no change entry is logged.
                // Type 5 clears the field in the DocumentTypeId setter but still accepts later
                // writes here.
                if (_DocumentTypeId == 2) return;
                if (this._DocumentTypeId == 3) { return; } //Bei allen Intervallarten gibt es keine Beschreibung 2. Daher einfach return.
                if (this._DocumentTypeId == 4) { return; } //Bei allen Intervallarten gibt es keine Beschreibung 2. Daher einfach return.


                _Description2 = value.Trim();
                _Changes.Add("Bezeichnung 2 [" + _Description2 + "]");
                this.DataChange();
            }
        }

        public float PlannedTime
        {
            get
            {
                return _PlannedTime;
            }
            set
            {
                _PlannedTime = value;
                // The change entry uses the invariant culture, so 1.5 is logged as "1.5" whatever
                // the UI culture.
                _Changes.Add("Planzeit [" + _PlannedTime.ToString(CultureInfo.InvariantCulture) + "]");
                this.DataChange();
            }
        }

        /// <summary>
        /// Raw field, DateTime.MinValue when cleared; SaveForeignReferences copies this value
        /// rather than the nullable IssueDate.
        /// </summary>
        public DateTime RealIssueDate
        {
            get { return _IssueDate; }
        }


        /// <summary>
        /// Null stands for a date that IsValidDate rejects, so cleared and out-of-range dates look
        /// the same to callers and are written as null by insert and update.
        /// </summary>
        public DateTime? IssueDate
        {
            get
            {
                if (GlobalFunctions.IsValidDate(_IssueDate) == false) return null;
                return _IssueDate;
            }
            set
            {

                // Assigning null stores DateTime.MinValue and logs the date as deleted.
                if (value == null)
                {
                    _IssueDate = DateTime.MinValue;
                    _Changes.Add("Ausgabedatum [GELÖSCHT]");
                }
                else
                {
                    _IssueDate = (DateTime)value;
                    _Changes.Add("Ausgabedatum [" + _IssueDate.ToShortDateString() + "]");
                }
                this.DataChange();
            }
        }
        /// <summary>
        /// An empty string for an invalid date and the short date in the current culture otherwise;
        /// used in the summary header.
        /// </summary>
        public string IssueDateAsString
        {
            get
            {
                if (GlobalFunctions.IsValidDate(_IssueDate) == false) return string.Empty;
                return _IssueDate.ToShortDateString();
            }
        }

        public DateTime IssueDateNN { get; set; }

        /// <summary>
        /// Unlike Description1 and Description2, the getter does not trim; the setter already
        /// trims, and null input throws on Trim.
        /// </summary>
        public string Subject
        {
            get
            {
                if (!string.IsNullOrEmpty(_Subject))
                {
                    return _Subject;
                }
                return null;
            }

            set
            {

                _Subject = value.Trim();
                _Changes.Add("Betreff [" + _Subject + "]");
                this.DataChange();
            }
        }

        public string ComplianceText
        {
            get
            {
                if (!string.IsNullOrEmpty(_ComplianceText))
                {
                    return _ComplianceText;
                }
                return null;
            }
            set
            {
                // Writes are ignored for type 6, matching the clearing that the DocumentTypeId
                // setter does for that type.
                if (this._DocumentTypeId == 6) { return; }

                _ComplianceText = value.Trim();
                _Changes.Add("Frist [" + _ComplianceText + "]");
                this.DataChange();
            }
        }

        public string Comment
        {
            get
            {
                if (!string.IsNullOrEmpty(_Comment))
                {
                    return _Comment;
                }
                return null;
            }
            set
            {
                // Trims the value, so passing null throws rather than clearing the comment.
                _Comment = value.Trim();
                _Changes.Add("Kommentar [" + _Comment + "]");
                this.DataChange();
            }
        }

        public bool IsInvalid
        {
            get
            {
                return _IsInvalid;
            }
            set
            {
                _IsInvalid = value;
                // Setting true calls the IsAlwaysValid setter with false, and that setter only
                // calls back when its value is true, so there is no loop. One assignment therefore
                // logs two entries and raises DataChange twice.
                if (value == true) IsAlwaysValid = false;
                if (_IsInvalid) _Changes.Add("Ungültig [X]"); else _Changes.Add("Ungültig [ ]");


                this.DataChange();
            }
        }

        public bool IsAlwaysValid
        {
            get
            {
                return _IsAlwaysValid;
            }
            set
            {
                _IsAlwaysValid = value;
                // Mirror of IsInvalid: true here forces IsInvalid to false through its setter,
                // which logs its own entry.
                if (value == true) IsInvalid = false;
                if (_IsAlwaysValid) _Changes.Add("Immer gültig [X]"); else _Changes.Add("Immer gültig [ ]");

                this.DataChange();
            }
        }
        public bool Deleted
        {
            get { return _Deleted; }
            // Raises DataChange but adds no change log entry.
            set
            {
                this._Deleted = value;
                this.DataChange();
            }
        }

        public int Language
        {
            get
            {
                // Values at or below zero report as 0.
                if ((int)_Language > 0)
                {
                    return (int)_Language;
                }
                return 0;
            }
            set
            {
                // Any int is accepted by the cast; values without a matching enum member are
                // logged as "DE" because that is the starting label.
                _Language = (DocumentLanguage)value;
                string language = "DE";
                if (_Language == DocumentLanguage.German) language = "DE";
                if (_Language == DocumentLanguage.English) language = "EN";
                if (_Language == DocumentLanguage.French) language = "FR";
                if (_Language == DocumentLanguage.Spanish) language = "ES";
                _Changes.Add("Sprache [" + language + "]");
                this.DataChange();
            }
        }

        /// <summary>
        /// When true, loading stops after the row and fulltext ids, and InsertInternal and
        /// UpdateInternal write only the document row and skip every child save.
        /// </summary>
        public bool RetrieveBaseDataOnly { get; set; }

        /// <summary>
        /// Willst du Anhänge und alles aber keine Dokumente/Parents
        /// </summary>
        public bool RetrieveBaseDataAndDevices { get; set; }

        /// <summary>
        /// Das Datum der letzten Änderung
        /// </summary>
        public DateTime LastEditDate
        {
            get
            {
                return _LastEditDate;
            }
        }
        /// <summary>
        /// Das Datum der letzten Änderung als String für die SB-Anzeige
        /// </summary>
        public string ViewLastEditDate
        {
            get
            {
                if (GlobalFunctions.IsValidDate(_LastEditDate))
                {
                    return _LastEditDate.ToShortDateString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Das DAtum der Erstellung dieses Dokuemnts
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                return _CreationDate;
            }
        }

        public int DocumentTraceCounter { get; set; }

        /// <summary>
        /// The setter swaps the container without subscribing to its DataHasChanged event, since
        /// InitClass only handles the initial one.
        /// </summary>
        public DeviceSerialContainer DevicesAndSerials
        {
            get { return this._DevCon; }
            set { _DevCon = value; }
        }

        public List<Group> DeviceGroups
        {
            get
            {
                return this._DevCon.Groups;
            }
        }

        /// <summary>
        /// Alle Referenzen des Dokuments und aller Childs {1} {2} {A}
        /// </summary>
        public ListOfReference AllReferences
        {
            get
            {
                var distinctReferences = new ListOfReference();
                HashSet<string> loadedSet = new HashSet<string>();
                foreach (var item in this.References)
                {
                    if (!string.IsNullOrEmpty(item.DocumentName) && !loadedSet.Contains(item.DocumentName))
                    {
                        distinctReferences.Add(item);
                        loadedSet.Add(item.DocumentName);

                        // For an invalid reference the last valid document found for _Description1
                        // is added as well; that extra entry is not checked against loadedSet.
                        if (item.Invalid)
                        {
                            var last = item.GetLastValidDocument(_Description1);
                            if (last != null)
                                distinctReferences.Add(last);
                        }
                    }

                }
                // The set is reused for the second pass, which deduplicates by parent name instead
                // of document name.
                loadedSet.Clear();
                foreach (Reference r in this.ForeignReferences)
                {
                    if (!string.IsNullOrEmpty(r.ParentDocumentName) && !loadedSet.Contains(r.ParentDocumentName))
                    {

                        distinctReferences.Add(r);
                        loadedSet.Add(r.ParentDocumentName);
                    }
                }


                return distinctReferences;
            }
        }



        public Dictionary<Device, List<Serial>> AllDevicesWithSerials
        {
            get
            {
                return _DevCon.GetAllDevicesWithSerials();
            }
        }

        /// <summary>
        /// Device ids come in the dictionary order returned by GetAllDevicesWithSerials; each
        /// device appears once because devices are the dictionary keys.
        /// </summary>
        public List<int> GetAllDeviceIds
        {
            get
            {
                var deviceIds = new List<int>();
                foreach (var item in this.AllDevicesWithSerials)
                {
                    deviceIds.Add(item.Key.Id);
                }

                return deviceIds;
            }
        }

        public bool IsPrivateDocument => _isPrivateDocument;

        /// <summary>
        /// Prüft das im übergeben sReference enthaltene Dokument auf sein vorhandensein.
        /// Falls kein Dokument gefunden wird , wird false zurückgegeben.
        /// </summary>
        public static bool ExistsReferencedDocument(Reference reference)
        {
            if (reference == null) { return false; }

            if (reference.ReferencedID <= 0) { return false; }

            string foundName;

            if (reference.LinkTypeID == (int)LinkType.Lbl) //Referenzen sind auf die "falsche" Seite gesetzt
            {
                foundName = Session.DatabaseConnector.GetString("SELECT Description1 FROM Document WHERE Id = " + reference.DocumentID.ToString());
            }
            else
            {
                foundName = Session.DatabaseConnector.GetString("SELECT Description1 FROM Document WHERE Id = " + reference.ReferencedID.ToString());
            }

            // A row that exists but has an empty Description1 also counts as not found.
            return !String.IsNullOrEmpty(foundName);
        }



        /// <summary>
        /// Builds a plain-text notification: an optional sender block, then the change log, then a
        /// full dump of the current field values, intervals, devices with serials and references.
        /// IsAnonym true leaves out user, company, email and version.
        /// </summary>
        public string GetDocumentSummaryText(bool IsAnonym)
        {
            var summary = "Benachrichtigung über Änderung in Dokument" + Environment.NewLine;
            if (!IsAnonym)
            {
                // BaseConfiguration is only needed for AMOVersion and is disposed at the end of
                // the using block.
                using (var baseCon = new AMOfficeShared.BaseConfiguration())
                {
                    summary += "Benutzer: " + Session.GetCurrentUser().FullName + Environment.NewLine;
                    summary += "Firma: " + Session.CompanyName + Environment.NewLine;
                    summary += "Email: " + Session.Settings.EmailAddress + Environment.NewLine;
                    summary += "Programmversion: " + baseCon.AMOVersion + Environment.NewLine + Environment.NewLine;
                }
            }
            summary += "========================================================================================================" + Environment.NewLine;
            summary += "Dokument:     " + Description1 + Environment.NewLine;
            summary += "Ausgabedatum: " + IssueDateAsString + Environment.NewLine;
            summary += "========================================================================================================" + Environment.NewLine;
            summary += "ALLE ÄNDERUNGEN (ÜBERSICHT):" + Environment.NewLine;
            // Lists every logged change since the last load, including repeated edits of the same
            // field.
            foreach (var item in _Changes)
            {
                summary += "=> " + item + Environment.NewLine;
            }
            summary += Environment.NewLine + Environment.NewLine + Environment.NewLine;

            summary += "========================================================================================================" + Environment.NewLine;
            summary += "Alle aktuellen Daten des Dokuments" + Environment.NewLine;
            summary += "========================================================================================================" + Environment.NewLine;
            summary += "Betreff:      " + Subject + Environment.NewLine;
            summary += "Frist:        " + ComplianceText + Environment.NewLine;
            summary += "--------------------------------------------------------------------------------------------------------" + Environment.NewLine;
            summary += "Ungültig:     ";
            if (IsInvalid) summary += "X";
            summary += Environment.NewLine;

            summary += "Immer gültig: ";
            if (IsAlwaysValid) summary += "X";
            summary += Environment.NewLine;

            summary += "--------------------------------------------------------------------------------------------------------" + Environment.NewLine;
            summary += "ATA Nummer:   " + this.ATANo + Environment.NewLine;
            summary += "Planzeit:     " + this.PlannedTime.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
            summary += "Kommentar:    " + Comment + Environment.NewLine;
            summary += "--------------------------------------------------------------------------------------------------------" + Environment.NewLine;
            summary += "Intervalle:" + Environment.NewLine;
            foreach (var item in this.Intervals)
            {
                if (item != null)
                    summary += "Intervall:    " + $"{item.ViewInterval} (Beginnt: {item.ViewIntervalBegin})" + Environment.NewLine;
            }
            summary += "--------------------------------------------------------------------------------------------------------" + Environment.NewLine;
            summary += "Geräte/Werknummern:" + Environment.NewLine;
            // Serials are joined with commas; a device with no serials is shown as "Alle Wnr".
            foreach (KeyValuePair<Device, List<Serial>> keyValue in DevicesAndSerials.GetAllDevicesWithSerials())
            {
                Device device = keyValue.Key;
                String serialsAsString = String.Empty;
                foreach (Serial serial in keyValue.Value)
                {
                    if (serialsAsString.Length > 0) { serialsAsString += ","; }
                    serialsAsString += serial.GetFormattedSerial;
                }
                if (serialsAsString.Length == 0) { serialsAsString = "Alle Wnr"; }
                summary += device.Name + " (" + serialsAsString + ")" + Environment.NewLine;
            }
            summary += "--------------------------------------------------------------------------------------------------------" + Environment.NewLine;
            summary += "Referenzen:" + Environment.NewLine;
            foreach (Reference reference in this.References)
            {
                if (reference != null)
                    summary += reference.TypeAsString + ": " + reference.DocumentName; if (GlobalFunctions.IsValidDate(reference.Dated))
                { summary += " (vom " + reference.Dated.ToShortDateString() + ")"; }
                summary += Environment.NewLine;
            }
            return summary;
        }

        /// <summary>
        /// Prüft ob der übergebene &lt;documentName&gt; ein Dokumentennamen ist.<br></br>
        /// Gibt false zurück, falls dem nicht so ist.
        /// </summary>
        public static bool IsDocumentName(string documentName)
        {
            try
            {
                Regex regex = new Regex(REGEX_ALL_DOC, RegexOptions.IgnoreCase);
                return regex.Match(documentName).Success;
            }
            catch (Exception) { return false; }
        }


        /// <summary>
        /// Returns false for null or for a reference equal in DocumentID, ReferencedID,
        /// DocumentName and LinkTypeID to one already in References; otherwise it adds the
        /// reference and returns true.
        /// </summary>
        public bool AddReference(Reference Ref)
        {


            if (Ref == null) return false;

            //Prüfen im sammelbecken nach vorhanden gleichem. Wird ins SB ohne verweis auf sich selbst nachgeladen, kann es sonst passieren das eine nicht abgespeicherte Referenz im SB angezeigt wird.
            foreach (Reference r in this.References)
            {
                if (r.DocumentID == Ref.DocumentID && r.ReferencedID == Ref.ReferencedID && r.DocumentName == Ref.DocumentName && r.LinkTypeID == Ref.LinkTypeID)
                {
                    return false; //gleiche gefunden
                } // if
            } // foreach

            // Edits made later to the reference mark this document as changed through DataChange.
            Ref.DataHasChanged += DataChange;
            // Tracked as a pending addition so that RemoveReference before saving only drops it
            // and schedules no delete.
            _AddedReferences.Add(Ref);
            this.References.Add(Ref);

            _Changes.Add("Referenz hinzugefügt [" + Ref.DocumentName + "," + Ref.Dated.ToShortDateString() + "]");
            this.DataChange();

            return true;
        }

        public void AddCompliance(Compliance Comp)
        {
            if (Comp == null)
                return;

            // The current _Id is assigned here; for an unsaved document SaveCompliances assigns
            // the final id again before saving.
            Comp.DocID = _Id;
            _AddedCompliances.Add(Comp);
            this.Compliances.Add(Comp);

            // Only compliances that convert to a maintenance interval produce a change log entry.
            if (Comp.ToMaintenanceInterval() != null)
                _Changes.Add("Intervall hinzugefügt [" + Comp.ToMaintenanceInterval()?.ToString() + "]");


            this.DataChange();
        }


        /// <summary>
        /// Entfernt die Referenz mit der angegebenen Guid
        /// </summary>
        public void RemoveReference(Guid guid)
        {
            // An unknown guid gives null, and the overload below returns without doing anything.
            RemoveReference(GetReferenceByGuid(guid));
        }

        /// <summary>
        /// Entfernt die Referenz aus der Liste
        /// </summary>
        public void RemoveReference(Reference r)
        {

            // The reference is not checked for being in References; Remove on the list simply has
            // no effect if it is absent.
            if (r == null) return;

            //Wurd eie Referenz zu der gelöschten hinzugefügt aber noch nicht abgespeichert dann reicht es sie einfnah aus der Liste der zu hinzufügen Referenzen zu entfernen
            Reference addedReference = this.GetReferenceByGuid(r.Guid, this._AddedReferences);
            if (addedReference != null)
            {
                _AddedReferences.Remove(addedReference);
            }
            else
            {
                //wurde die Refernz bereits abgespeichert muss sie sowohl aus der Liste der abzuspeichernden entfernt werden sowie die zu löschenden hinzugefügt werden
                _RemovedReferences.Add(r);
            }


            _Changes.Add("Referenz gelöscht [" + r.DocumentName + "," + r.Dated.ToShortDateString() + "]");
            this.References.Remove(r);
            this.DataChange();
        }


        public void RemoveCompliance(Compliance c)
        {
            if (c == null)
                return;

            // Works only when a compliance with this guid is in Compliances; otherwise nothing is
            // logged or removed.
            var removedCompliancelistIndex = GetComplianceListIndex(c.Guid);

            if (removedCompliancelistIndex > -1)
            {
                //wurd eine Liste zu der gelöschten hinzugefügt aber noch nicht abgespeichert dann reicht es sie einfnah aus der Liste der hinzu zu fügenden zu entfernen
                var addedComplianceIndex = this.GetComplianceListIndex(c.Guid, this._AddedCompliances);
                // A pending addition is just dropped; a compliance that was already saved is
                // scheduled for deletion.
                if (addedComplianceIndex > -1)
                {
                    _AddedCompliances.RemoveAt(addedComplianceIndex);
                }
                else
                {
                    //wurde die Compliance bereits abgespeichert muss sie sowohl aus der Liste der abzuspeichernden entfernt werden sowie die zu löschenden hinzugefügt werden
                    _RemovedCompliances.Add(c);
                }



                if (c.ToMaintenanceInterval() != null)
                    _Changes.Add("Intervall gelöscht [" + c.ToMaintenanceInterval()?.ToString() + "]");


                // Removes by index in Compliances, so the matching entry is removed even when c is
                // a different instance with the same guid.
                this.Compliances.RemoveAt(removedCompliancelistIndex);
                this.DataChange();
            }
        }

        /// <summary>
        /// Deletes the pending removals first and then saves every compliance in Compliances, new
        /// or not. Both pending lists are cleared afterwards.
        /// </summary>
        public void SaveCompliances()
        {

            //zuerst werden die Listen abzuspeichernden Compliances abgearbeitet
            //erst die Liste der zu löschenden compliances
            foreach (Compliance removedCom in _RemovedCompliances)
            {
                removedCom.Delete();
            }
            //dann die normale und neu/oder-Änderung hinzugefügten zu speichernden compliances
            foreach (Compliance comp in this.Compliances)
            {
                //ist noch eine ID verknüft dann wird der Compliance noch in die AddedListe der Compliances handisch hinzugefügt. Besser ist es direkt ein
                //Save auf die Compliances zu machen dies können und müssen viele von viele nachher im programm unterschiedlichen verwendung daher speichere ich immer ein
                //Save ab
                comp.DocID = this.Id;
                comp.Save();
            }
            _RemovedCompliances.Clear();
            _AddedCompliances.Clear();
        }

        public void LoadDeviceAndSerials()
        {
            // Needs _Id, so it has to run after the row has been read.
            _DevCon.LoadInternalAll(_Id);
        }


        /// <summary>
        /// Rebuilds Fulltexts from FulltextIds and drops any pending fulltext additions or
        /// removals; RetrieveData is passed to each Fulltext.
        /// </summary>
        private void LoadFulltexts(bool RetrieveData)
        {
            this.Fulltexts.Clear();
            this._AddedFulltexts.Clear();
            this._RemovedFulltexts.Clear();

            foreach (int ftId in this.FulltextIds)
            {
                Fulltext inFt = new Fulltext(ftId, RetrieveData, _Id);
                this.Fulltexts.Add(inFt);
            }
            // Later reads of _RetrieveFulltextFiles report true from here on.
            this._RetrieveFulltextFiles = true;
        }

        /// <summary>
        /// Clears and refills FulltextIds and returns that same list instance, not a copy.
        /// </summary>
        public List<int> LoadFulltextIds(int MyId)
        {

            FulltextIds.Clear();
            foreach (string[] row in Session.DatabaseConnector.GetRowsAsStringList("SELECT id FROM Fulltext WHERE Document_id = " + MyId.ToString()))
            {
                // Int32.Parse throws if a returned id is not numeric.
                FulltextIds.Add(Int32.Parse(row[0]));
            }
            return FulltextIds;
        }
        /// <summary>
        /// Resets the collection and both pending lists before reloading, so unsaved additions and
        /// removals are lost.
        /// </summary>
        public void LoadCompliances()
        {
            this.Compliances.Clear();
            this._AddedCompliances.Clear();
            this._RemovedCompliances.Clear();

            foreach (String[] row in Session.DatabaseConnector.GetRowsAsStringList("SELECT id FROM Compliance WHERE Document_id = " + this._Id.ToString()))
            {
                Compliance compliance = new Compliance();
                int complianceId;
                // A value that cannot be parsed leaves complianceId at 0, which is still passed to
                // Load.
                int.TryParse(row[0], out complianceId);
                compliance.Load(complianceId);
                // A compliance loaded with Type -1 is deleted from the database instead of being
                // added.
                if (compliance.Type == -1)
                {
                    compliance.Delete();
                }
                else
                {
                    this.Compliances.Add(compliance);
                    compliance.DataHasChanged += DataChange;

                }
            }
        }

        /// <summary>
        /// Loads devices, references without the real-reference check, and compliances; foreign
        /// references and fulltexts are not loaded on this path.
        /// </summary>
        public void LoadFromADSBArray(string[] Array)
        {
            this.LoadFromArray(Array);
            _DevCon.LoadInternalAll(this.Id);
            LoadReferences(false);
            LoadCompliances();
        }

        /// <summary>
        /// Lädt die Document Id basierend auf der Bezeichnung und dem Betreff.<br></br>
        /// Es wird auch ein Invalid Flag zurückgegeben, ob das Dokument ungültig ist.
        /// </summary>
        public static int LoadIdByName(string documentDescription, string subject, ref bool invalid)
        {
            if (String.IsNullOrEmpty(documentDescription))
            {
                return -1;
            }

            List<string[]> resultList;

            if (!String.IsNullOrEmpty(subject))
            {
                resultList = Session.DatabaseConnector.GetRowsAsStringList("SELECT id, invalid FROM document WHERE description1=@description1 AND Subject=@subject", documentDescription, subject);
            }
            else
            {
                resultList = Session.DatabaseConnector.GetRowsAsStringList("SELECT id, invalid FROM document WHERE description1=@description1", documentDescription);
            }

            if (resultList == null)
            {
                return -1;
            }

            if (resultList.Count != 1)
            {
                return -1; //nur bei genau einem Treffer ist sie eindeutig
            }

            // bool.TryParse sets invalid to false when the column cannot be parsed; int.Parse on
            // the id throws on a non-numeric value.
            bool.TryParse(resultList[0][1], out invalid); //flag ob ungültig
            return int.Parse(resultList[0][0]);
        }

        protected override void LoadInternal(int DocumentId)
        {
            // Ids at or below zero, no result or an empty result leave the object untouched.
            if (DocumentId <= 0) return;
            var result = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " where Document.id = @id", DocumentId);
            if (result == null)
                return;
            if (result.Count == 0)
                return;

            this.LoadFromArray(result[0]);
            // Runs after LoadFromArray so that FulltextIds is cleared and reread instead of being
            // added to.
            this.LoadFulltextIds(DocumentId);

            // Stops after the row and fulltext ids; the change log is still cleared so a fresh
            // document reports no changes.
            if (RetrieveBaseDataOnly)
            {
                this._Changes.Clear();
                return;
            }


            this.LoadDeviceAndSerials();

            // Stops after devices, so references, compliances and fulltexts stay empty.
            if (RetrieveBaseDataAndDevices)
            {
                _Changes.Clear();
                return;
            }
            // References are loaded with the real-reference check on; foreign references are
            // matched by Id and Description1, which LoadFromArray has already set.
            this.LoadReferences(true);
            this.LoadForeignReferences();
            this.LoadCompliances();

            // Fulltext objects are only built when the constructor asked for them.
            if (_RetrieveFulltextFiles)
                this.LoadFulltexts(_RetrieveFulltextFiles);

            // Clears the log as the last step, after every child load.
            _Changes.Clear();
        }

        /// <summary>
        /// Same chain as the id overload, except that LoadFulltexts always runs here and only its
        /// data flag depends on _RetrieveFulltextFiles.
        /// </summary>
        public override void LoadInternal(Guid Guid)
        {
            if (Guid == Guid.Empty) return;
            var result = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " where Document.guid = @guid", Guid);
            if (result == null)
                return;
            if (result.Count == 0)
                return;

            this.LoadFromArray(result[0]);
            // Uses _Id because LoadFromArray has just set it from the row.
            this.LoadFulltextIds(this._Id);

            if (RetrieveBaseDataOnly)
            {
                this._Changes.Clear();
                return;
            }

            this.LoadDeviceAndSerials();

            if (RetrieveBaseDataAndDevices)
            {
                _Changes.Clear();
                return;
            }

            this.LoadReferences(true);
            this.LoadForeignReferences();
            this.LoadCompliances();

            this.LoadFulltexts(_RetrieveFulltextFiles);

            _Changes.Clear();
        }

        /// <summary>
        /// Index layout follows SQL_SELECT_STRING; the fields are written directly, so no change
        /// entries are logged and DataChange is not raised. Arrays shorter than 18 entries throw
        /// IndexOutOfRangeException.
        /// </summary>
        public override void LoadFromArray(string[] Array)
        {
            if (Array == null || Array.Length == 0) return;

            // A failed TryParse leaves its field at the default: 0, false, DateTime.MinValue or
            // Guid.Empty.
            Int32.TryParse(Array[0], out _Id);
            Int32.TryParse(Array[1], out _DocumentTypeId);
            this._Description1 = Array[2];
            this._Description2 = Array[3];
            DateTime.TryParse(Array[4], out _IssueDate);
            this._Subject = Array[5];
            this._ComplianceText = Array[6];
            this._Comment = Array[7];
            bool.TryParse(Array[8], out _IsInvalid);
            bool.TryParse(Array[9], out _IsAlwaysValid);
            DateTime.TryParse(Array[10], out _CreationDate);
            DateTime.TryParse(Array[11], out _LastEditDate);
            Boolean.TryParse(Array[12], out _Deleted);
            _Language = DocumentLanguage.Unknown;
            int languageId;
            Int32.TryParse(Array[13], out languageId);
            // The parsed id overrides Unknown; a value that cannot be parsed gives 0, which is
            // Unknown.
            _Language = (DocumentLanguage)languageId;
            Guid guid;
            Guid.TryParse(Array[14], out guid);
            this.Guid = guid;
            Single.TryParse(Array[15], out _PlannedTime);
            _ATANo = Array[16];

            // Enforces the same exclusivity as the setters when the stored row has both flags set.
            if (_IsInvalid) _IsAlwaysValid = false;

            // The CreatedBy column decides this flag: empty means not private.
            _isPrivateDocument = !string.IsNullOrEmpty(Array[17]);

            // Columns 18 and 19 exist only in selects that join Document_Type.
            if (Array.Length > 18) { this.DocumentType = Array[18]; }
            if (Array.Length > 19) { this.DocumentType_EN = Array[19]; }

            // Fulltext dabei?
            if (Array.Length > 20 && !String.IsNullOrEmpty(Array[20]))
            {
                // The column is skipped when empty; a value that cannot be parsed still adds 0 to
                // FulltextIds.
                int ftId;
                Int32.TryParse(Array[20], out ftId);
                this.FulltextIds.Add(ftId);
            }
        }

        /// <summary>
        /// Only runs for a saved document (_Id &gt; 0). Children go first: references, compliances
        /// and fulltexts (both pending removals and current ones), then foreign references, the
        /// device container and finally the document row.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (_Id > 0)
            {
                //die zu löschenden dingens
                foreach (Reference removedRef in this._RemovedReferences)
                {
                    removedRef.Delete();
                }

                //und hier die "normalen"
                foreach (Reference Ref in this.References)
                {
                    Ref.Delete();
                }


                //Die zu löschenden Compliances dingenes
                foreach (Compliance removedComp in this._RemovedCompliances)
                {
                    removedComp.Delete();
                }
                //compliances löschen
                foreach (Compliance Comp in this.Compliances)
                {
                    Comp.Delete();
                }

                //Fulltexts löschen
                foreach (Fulltext removedFt in this._RemovedFulltexts)
                {
                    removedFt.Delete();
                }
                foreach (Fulltext ft in this.Fulltexts)
                {
                    ft.Delete();
                }

                // Other documents keep their references, but ReferencedID is set to 0 and saved,
                // so they no longer point to this row.
                foreach (Reference fRef in this.ForeignReferences)
                {
                    fRef.ReferencedID = 0;
                    fRef.Save();

                }

                this._DevCon.Delete();

                Session.DatabaseConnector.Exec("DELETE FROM document WHERE id = @id", _Id);
            }
        }
        public override void InsertInternal()
        {
            // Without a user logged on (amos imports base data) the document has no creator.
            String creatorName = Session.GetCurrentUser()?.GetUserNameForDB;
            // Without a current user both creator values are null.
            int? createdById = Session.GetCurrentUser()?.Id;
            this._CreationDate = DateTime.Now;

            // The new id is taken from the INSERT result before any child is saved, because the
            // child saves copy this id into their own rows.
            _Id = Session.DatabaseConnector.GetInt("INSERT INTO Document (document_type_id, description1, description2, release_date, subject, compliance_text, comment, invalid, always_valid, deleted, language_id, guid, creationdate, CreatedBy, CreatorName, PlannedTime, ATANo) " +
                "VALUES (@Type,@desc1,@desc2,@reldate,@subj,@compltext,@comm,@inval,@alwval,@deleted,@lang,@guid, @creationdate, @cby, @cna, @PlannedTime, @ATANo)",
                this.DocumentTypeId, this.Description1, this.Description2, this.IssueDate, this.Subject, this.ComplianceText, this.Comment,
                this.IsInvalid, this.IsAlwaysValid, this.Deleted, this.Language, this.Guid, _CreationDate, createdById, creatorName, _PlannedTime, _ATANo);

            // Child saves are skipped for base-data-only objects.
            if (!RetrieveBaseDataOnly)
            {
                this.SaveDeviceSerialContainer();
                this.SaveReferences();
                this.SaveCompliances();
                this.SaveFulltexts();
                this.SaveForeignReferences();
            }
        }

        /// <summary>
        /// Sets LastEditDate in memory before the UPDATE, so the object and the row carry the same
        /// timestamp.
        /// </summary>
        public override void UpdateInternal()
        {
            this._LastEditDate = DateTime.Now;
            Session.DatabaseConnector.Exec("UPDATE Document SET document_type_id=@TypeID, description1=@Desc1, description2=@Desc2, release_date=@RelDate, subject=@Subj, compliance_text=@CompTxt, comment=@Comm," +
                " invalid=@Inval, always_valid=@AlwVal, deleted=@Deleted, language_id=@LangId, lasteditdate=@lasteditdate, PlannedTime=@PlannedTime, ATANo=@ATANo WHERE id = @DocID",
               this.DocumentTypeId, this.Description1, this.Description2, this.IssueDate, this.Subject, this.ComplianceText, this.Comment, this.IsInvalid,
               this.IsAlwaysValid, this.Deleted, this.Language, this._LastEditDate, _PlannedTime, _ATANo, _Id);


            if (!RetrieveBaseDataOnly)
            {
                // LockDataChangeEvent stays set while the children save, and the finally block
                // resets it even when a save throws.
                LockDataChangeEvent = true;
                try
                {
                    SaveDeviceSerialContainer();
                    SaveReferences();
                    SaveCompliances();
                    SaveFulltexts();
                    SaveForeignReferences();
                }
                finally
                {
                    LockDataChangeEvent = false;
                }
            }
        }
        /// <summary>
        /// Holt eine Referenz über die Guid aus der Liste der Referenzen raus
        /// </summary>
        private Reference GetReferenceByGuid(Guid RefGuid, ListOfReference ListOfReferences = null)
        {
            if (ListOfReferences == null) { ListOfReferences = this.References; }

            foreach (Reference starterReference in ListOfReferences)
            {
                if (starterReference.Guid == RefGuid)
                {
                    return starterReference;
                }
            }

            return null;
        }

        /// <summary>
        /// Holt eine Compliance über die Guid aus der Liste der Compliances
        /// </summary>
        private int GetComplianceListIndex(Guid Guid, List<Compliance> ListOfCompliances = null)
        {
            if (ListOfCompliances == null) { ListOfCompliances = this.Compliances; }
            int index = 0;
            foreach (Compliance comp in ListOfCompliances)
            {
                if (comp.Guid == Guid)
                {
                    return index;
                }
                index++;
            }

            return -1;
        }

        private void DeviceSerialContainer_DataHasChanged()
        {
            this.DataChange();
        }

        private void SaveDeviceSerialContainer()
        {
            // Gives a container loaded before the first insert the document's new id.
            if (_DevCon.DocumentId != this._Id)
            {
                _DevCon.DocumentId = this._Id;
            }
            _DevCon.Save();
        }

        /// <summary>
        /// Deletes pending removals, then saves every fulltext under the current id and clears both
        /// pending lists.
        /// </summary>
        private void SaveFulltexts()
        {
            foreach (var removeFt in this._RemovedFulltexts)
            {
                removeFt.Delete();

            }
            foreach (var curFt in this.Fulltexts)
            {
                if (curFt.DocumentId != this.Id)
                {
                    curFt.DocumentId = this.Id;
                }
                curFt.Save();
            }
            this._RemovedFulltexts.Clear();
            this._AddedFulltexts.Clear();
        }

        private void SaveReferences()
        {
            //erst die Zu löschenden abspeicherung/löschung der Referenzen
            foreach (Reference removedRef in this._RemovedReferences)
            {
                // The handler is detached first so the deleted reference no longer raises this
                // document's DataChange.
                removedRef.DataHasChanged -= DataChange;
                removedRef.Delete();
            }
            //dann die normalen
            foreach (var curRef in this.References)
            {
                // A reference added while the document was unsaved gets the real id here.
                if (curRef.DocumentID != this.Id)
                {
                    curRef.DocumentID = this.Id;
                }

                curRef.Save();
            }
            _RemovedReferences.Clear();
            _AddedReferences.Clear();
        }

        private void SaveForeignReferences()
        {
            // Each reference is saved even when none of its fields needed changing.
            foreach (Reference r in this.ForeignReferences)
            {
                if (r.DocumentName != this.Description1)
                {
                    r.DocumentName = this.Description1;
                }

                // Foreign references also take over the current issue date (the raw one, as no
                // date may be set), Description1 and this id, so they follow renames.
                if (r.Dated != this.RealIssueDate)
                {
                    r.Dated = this.RealIssueDate;
                }

                if (r.ReferencedID != this.Id)
                {
                    r.ReferencedID = this.Id;
                }

                r.Save();
            }
        }

        private void LoadReferences(bool Check4RealReference)
        {
            // Drops pending additions and removals together with the loaded list.
            this.References.Clear();
            this._AddedReferences.Clear();
            this._RemovedReferences.Clear();

            // The flag has to be set before Load so that it applies to this load.
            this.References.Check4RealReference = Check4RealReference; //wenn ein fulltext vorhanden ist
            this.References.Load(this._Id);

            foreach (Reference r in this.References)
            {
                r.DataHasChanged += DataChange;
            }
        }

        /// <summary>
        /// Depends on Id and Description1, so it must run after the row has been read.
        /// </summary>
        private void LoadForeignReferences()
        {
            this.ForeignReferences.Clear();

            this.ForeignReferences.Check4RealReference = true; //das Flag wenn ein Fulltext verlinkt ist
            this.ForeignReferences.LoadListOfReferingDocuments(this.Id, this.Description1);
        }

        /// <summary>
        /// Writes nothing and returns false; the database writes in this class are done by
        /// InsertInternal and UpdateInternal.
        /// </summary>
        protected override bool SaveInternal()
        {
            return false;
        }
    }
}
