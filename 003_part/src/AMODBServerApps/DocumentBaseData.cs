using System.ComponentModel;
using System.Xml.Linq;
using Fennotix.AMOffice.Base.Document;

namespace AMODBServerApps
{
    /// <summary>
    /// Imports document base data, the format of basedataimport files and of document updates:
    /// &lt;BaseData CustomerNo="" Description=""&gt; with one &lt;Document /&gt; per document,
    /// whose attributes are named as the Document properties (Guid, DocumentTypeId, Description1,
    /// Description2, IssueDate, Subject, ComplianceText, Comment, IsInvalid, IsAlwaysValid,
    /// Language, PlannedTime, ATANo; dates and numbers in XML form). A document whose guid is
    /// stored already is updated, any other inserted.
    /// </summary>
    public static class DocumentBaseData
    {
        /// <summary>
        /// Imports the file for the customer and reports the progress, the number of documents
        /// and success, or the error.
        /// </summary>
        public static void ImportBaseData(BackgroundWorker bw, string file, string customerNo)
        {
            try
            {
                bw.ReportProgress(-1, "Importing the base data of " + file);
                int count = Import(file, customerNo, bw);
                bw.ReportProgress(-1, count + " documents imported");
                bw.ReportProgress(-5);
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        /// <summary>
        /// Writes the documents of the file through Document and returns their number. A file
        /// made for another customer number is refused; one without a number holds for all.
        /// </summary>
        public static int Import(string file, string customerNo, BackgroundWorker bw)
        {
            XElement root = XDocument.Load(file).Root;
            string forCustomer = (string)root.Attribute("CustomerNo") ?? "";
            if (root.Name != "BaseData")
            {
                throw new Exception(file + " holds no base data.");
            }
            if (forCustomer.Length > 0 && forCustomer != customerNo)
            {
                throw new Exception("The base data of " + file + " are for customer " + forCustomer + ", not for " + customerNo + ".");
            }
            List<XElement> documents = root.Elements("Document").ToList();
            for (int i = 0; i < documents.Count; i++)
            {
                WriteDocument(documents[i]);
                bw?.ReportProgress((i + 1) * 100 / documents.Count);
            }
            return documents.Count;
        }

        /// <summary>
        /// Writes one document element: the stored document with its guid gets the values, or a
        /// new one is inserted.
        /// </summary>
        private static void WriteDocument(XElement element)
        {
            Document document = new Document { RetrieveBaseDataOnly = true };
            if (Guid.TryParse((string)element.Attribute("Guid"), out Guid guid))
            {
                document.Load(guid);
            }
            // The type first: its setter clears the texts the type does not use.
            document.DocumentTypeId = (int?)element.Attribute("DocumentTypeId") ?? 0;
            document.Description1 = (string)element.Attribute("Description1") ?? "";
            document.Description2 = (string)element.Attribute("Description2") ?? "";
            document.IssueDate = (DateTime?)element.Attribute("IssueDate");
            document.Subject = (string)element.Attribute("Subject") ?? "";
            document.ComplianceText = (string)element.Attribute("ComplianceText") ?? "";
            document.Comment = (string)element.Attribute("Comment") ?? "";
            document.IsInvalid = (bool?)element.Attribute("IsInvalid") ?? false;
            document.IsAlwaysValid = (bool?)element.Attribute("IsAlwaysValid") ?? false;
            document.Language = (int?)element.Attribute("Language") ?? 0;
            document.PlannedTime = (float?)element.Attribute("PlannedTime") ?? 0;
            document.ATANo = (string)element.Attribute("ATANo") ?? "";
            if (document.IsLoaded())
            {
                document.Update();
            }
            else
            {
                document.Insert();
            }
        }
    }
}
