// Stand-in for the model classes of the PI Web API client library (not served): the objects the
// PI historian (019) reads and sends, named as the PI Web API's JSON names them.
using System.Collections.Generic;

namespace OSIsoft.PIDevClub.PIWebApiClient.Model
{
    public class PIDataServer
    {
        public string WebId { get; set; }
        public string Name { get; set; }
    }

    public class PIItemsDataServer
    {
        public List<PIDataServer> Items { get; set; }
    }

    public class PIPoint
    {
        public string WebId { get; set; }
        public string Name { get; set; }
        public string Descriptor { get; set; }
        public string PointClass { get; set; }
        public string PointType { get; set; }
        public string EngineeringUnits { get; set; }
        public double? Span { get; set; }
        public double? Zero { get; set; }
        public int? DisplayDigits { get; set; }
    }

    public class PIItemsPoint
    {
        public List<PIPoint> Items { get; set; }
    }

    public class PITimedValue
    {
        public PITimedValue()
        {
        }

        public PITimedValue(string timestamp, string unitsAbbreviation, bool? good, bool? questionable, bool? substituted, bool? annotated, object value, List<string> errors, string webException)
        {
            Timestamp = timestamp;
            UnitsAbbreviation = unitsAbbreviation;
            Good = good;
            Questionable = questionable;
            Substituted = substituted;
            Annotated = annotated;
            Value = value;
            Errors = errors;
            WebException = webException;
        }

        public string Timestamp { get; set; }
        public string UnitsAbbreviation { get; set; }
        public bool? Good { get; set; }
        public bool? Questionable { get; set; }
        public bool? Substituted { get; set; }
        public bool? Annotated { get; set; }
        public object Value { get; set; }
        public List<string> Errors { get; set; }
        public string WebException { get; set; }
    }

    public class PITimedValues
    {
        public List<PITimedValue> Items { get; set; }
        public string UnitsAbbreviation { get; set; }
    }

    /// <summary>A recorded value; Annotations are what the extended form adds.</summary>
    public class PIExtendedTimedValue : PITimedValue
    {
        public List<object> Annotations { get; set; }
    }

    public class PIExtendedTimedValues
    {
        public List<PIExtendedTimedValue> Items { get; set; }
        public string UnitsAbbreviation { get; set; }
    }

    public class PISummaryValue
    {
        public string Type { get; set; }
        public PITimedValue Value { get; set; }
    }

    public class PIItemsSummaryValue
    {
        public List<PISummaryValue> Items { get; set; }
    }

    /// <summary>The values of one stream, as a stream set write sends them.</summary>
    public class PIStreamValues
    {
        public PIStreamValues()
        {
        }

        public PIStreamValues(string webId, string name, string path, List<PITimedValue> items, string unitsAbbreviation, Dictionary<string, string> links, string webException)
        {
            WebId = webId;
            Name = name;
            Path = path;
            Items = items;
            UnitsAbbreviation = unitsAbbreviation;
            Links = links;
            WebException = webException;
        }

        public string WebId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public List<PITimedValue> Items { get; set; }
        public string UnitsAbbreviation { get; set; }
        public Dictionary<string, string> Links { get; set; }
        public string WebException { get; set; }
    }

    public class PISubstatus
    {
        public int? Substatus { get; set; }
        public string Message { get; set; }
    }

    public class PIItemsSubstatus
    {
        public List<PISubstatus> Items { get; set; }
    }

    public class PIItemsItemsSubstatus
    {
        public List<PIItemsSubstatus> Items { get; set; }
    }

    public class PIAssetServer
    {
        public string WebId { get; set; }
        public string Name { get; set; }
    }

    public class PIItemsAssetServer
    {
        public List<PIAssetServer> Items { get; set; }
    }

    public class PIAssetDatabase
    {
        public string WebId { get; set; }
        public string Name { get; set; }
    }

    public class PIItemsAssetDatabase
    {
        public List<PIAssetDatabase> Items { get; set; }
    }

    public class PIElement
    {
        public string WebId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
    }

    public class PIAttribute
    {
        public string WebId { get; set; }
        public string Name { get; set; }
        public string DataReferencePlugIn { get; set; }
    }

    public class PIItemsAttribute
    {
        public List<PIAttribute> Items { get; set; }
    }

    public class PIItemsStreamValues
    {
        public List<PIStreamValues> Items { get; set; }
    }
}
