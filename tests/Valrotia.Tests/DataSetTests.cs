using System;
using System.Linq;
using Valrotia.Data;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// 002's Valrotia.Data: a data set read from its XML, filtered by an SQL WHERE clause with
    /// positional parameters and sorted by an ORDER BY clause.
    /// </summary>
    public class DataSetTests
    {
        // A data set as the server sends it: the schema, then the element holding the rows.
        const string Xml = @"<Shop xmlns:xs='http://www.w3.org/2001/XMLSchema'>
  <xs:schema id='Shop'><xs:element name='Shop'><xs:complexType><xs:choice><xs:element name='Items'><xs:complexType><xs:sequence>
    <xs:element name='Name' type='xs:string' minOccurs='0' />
    <xs:element name='Count' type='xs:int' minOccurs='0' />
    <xs:element name='Price' type='xs:double' minOccurs='0' />
    <xs:element name='Picked' type='xs:dateTime' minOccurs='0' />
  </xs:sequence></xs:complexType></xs:element></xs:choice></xs:complexType></xs:element></xs:schema>
  <Shop>
    <Items><Name>apple</Name><Count>3</Count><Price>1.5</Price><Picked>2024-01-05T00:00:00</Picked></Items>
    <Items><Name>Banana</Name><Count>12</Count><Price>0.25</Price><Picked>2024-03-01T00:00:00</Picked></Items>
    <Items><Name>cherry</Name><Count>40</Count><Price>9</Price><Picked>2023-12-24T00:00:00</Picked></Items>
    <Items><Name>date</Name><Count>7</Count><Price>4.75</Price><Picked>2024-02-29T00:00:00</Picked></Items>
  </Shop>
</Shop>";

        static DataSet Items()
        {
            DataSet dataSet = new DataSet();
            dataSet.FromXml(Xml);
            return dataSet;
        }

        static string Names(string where, params object[] parameters)
        {
            return string.Join(",", Items().GetDataView(null, "Name", "Items", where, parameters).Rows.Select(r => r["Name"]));
        }

        [Fact]
        public void FiltersAndSortsRows()
        {
            DataView view = Items().GetDataView(null, "Price DESC", "Items", "Count > @0 AND Name LIKE @1", 5, "%a%");
            Assert.Equal(new object[] { "date", "Banana" }, view.Rows.Select(r => r["Name"]).ToArray());

            // A malformed clause is reported by the evaluator.
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(
                () => Items().GetDataView(null, null, "Items", "Count ~ @0", 5));
            Assert.Contains("Unrecognized part type", error.Message);
        }

        [Fact]
        public void WhereOperatorsLikeNotAndBrackets()
        {
            Assert.Equal("Banana,date", Names("Count >= @0 AND Count <= @1", 7, 12));
            Assert.Equal("Banana", Names("Name LIKE @0", "%AN%"));
            Assert.Equal("apple", Names("Name LIKE @0", "a%"));
            Assert.Equal("cherry", Names("Name LIKE @0", "%y"));
            // NOT takes only the next condition; a bracket groups before the left-to-right rest.
            Assert.Equal("cherry", Names("NOT Count < @0 AND Name LIKE @1", 10, "%e%"));
            Assert.Equal("apple,cherry", Names("Count < @0 OR (Count > @1 AND Name = @2)", 5, 10, "cherry"));
            Assert.Contains("Unrecognized DataColumn", Assert.Throws<InvalidOperationException>(() => Names("Weight > @0", 1)).Message);
        }

        [Fact]
        public void ValuesCompareAsTheColumnType()
        {
            Assert.Equal("date", Names("Count = @0", "7"));
            Assert.Equal("Banana,cherry", Names("Count > @0", 9));
            Assert.Equal("Banana", Names("Price < @0", 1));
            Assert.Equal("Banana,date", Names("Picked > @0", new DateTime(2024, 1, 31)));
            // Greater and less only order numbers and dates.
            Assert.Equal("", Names("Name > @0", "a"));
            Assert.Equal(new object[] { 3, 7, 12, 40 }, Items().GetDataView(null, "Count", "Items", null).Rows.Select(r => r["Count"]).ToArray());
        }

        [Fact]
        public void ADataSetReadFromXmlKeepsItsNameAndCopies()
        {
            DataSet dataSet = Items();
            Assert.Equal("Shop", dataSet.DataSetName);
            Assert.Equal(4, dataSet.Copy().Tables["Items"].Rows.Count);
        }

        [Fact]
        public void HubDataSetIgnoresAPointNameWithoutADomain()
        {
            // 014's DataHubDataSet: a name without "domain:" names no domain, so there is nothing to update.
            new Valrotia.DHSilverlightAPI.DataHubDataSet().UpdatePointValue(null, "x", DateTime.Now, "Good", "R8", 1.0);
        }
    }
}
