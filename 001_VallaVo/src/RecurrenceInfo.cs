using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "4.8.3928.0")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true)]
[XmlRoot(Namespace = "", IsNullable = false)]
public class RecurrenceInfo
{
    private string startField;

    private string weekOfMonthField;

    private string weekDaysField;

    private string idField;

    private string rangeField;

    private string typeField;

    private string versionField;

    private string dayNumberField;

    [XmlAttribute]
    public string Start
    {
        get { return startField; }
        set { startField = value; }
    }

    [XmlAttribute]
    public string WeekOfMonth
    {
        get { return weekOfMonthField; }
        set { weekOfMonthField = value; }
    }

    [XmlAttribute]
    public string WeekDays
    {
        get { return weekDaysField; }
        set { weekDaysField = value; }
    }

    [XmlAttribute]
    public string Id
    {
        get { return idField; }
        set { idField = value; }
    }

    [XmlAttribute]
    public string Range
    {
        get { return rangeField; }
        set { rangeField = value; }
    }

    [XmlAttribute]
    public string Type
    {
        get { return typeField; }
        set { typeField = value; }
    }

    [XmlAttribute]
    public string Version
    {
        get { return versionField; }
        set { versionField = value; }
    }

    [XmlAttribute]
    public string DayNumber
    {
        get { return dayNumberField; }
        set { dayNumberField = value; }
    }
}

[Serializable]
[GeneratedCode("xsd", "4.8.3928.0")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true)]
[XmlRoot(Namespace = "", IsNullable = false)]
public class NewDataSet
{
    private RecurrenceInfo[] itemsField;

    [XmlElement("RecurrenceInfo")]
    public RecurrenceInfo[] Items
    {
        get { return itemsField; }
        set { itemsField = value; }
    }
}
