using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class FileFormatTests : EngineTest
{
	[Fact]
	public void CsvFileIsWrittenAndReadBackByFieldName()
	{
		var csv = new stgCSVFile();
		csv.AddFieldString("id,name,power");
		csv.AddDataString("1,ball,2.5");
		csv.AddDataString("2,car,4");
		string path = Path.Combine(Path.GetTempPath(), "csv-" + System.Guid.NewGuid() + ".csv");
		csv.SaveToCSVFile(path);

		var read = new stgCSVFile();
		Assert.True(read.LoadFromCSVFile(path));
		File.Delete(path);

		Assert.Equal(2, read.Count);
		Assert.Equal("car", read.GetString("name", 1));
		Assert.Equal(2.5f, read.GetFloat("power", 0));
		Assert.Equal(2, read.GetInt("id", 1));
		Assert.Equal(string.Empty, read.GetString("missing", 0));
	}

	[Fact]
	public void CsvRowWithEmptyFirstCellIsDropped()
	{
		var csv = new stgCSVFile();
		csv.LoadFromStrings(new[] { "id,name\r", "1,a\r", ",b", "3,c" });
		Assert.Equal(2, csv.Count);
		Assert.Equal("c", csv.GetString("name", 1));
		Assert.Equal("a", csv.GetString("name", 0));
	}

	[Fact]
	public void XmlRectAndColorAreWrittenAndReadBack()
	{
		XmlElement element = new XmlDocument().CreateElement("node");
		stgXMLUtils.WriteRectToXMLNode(element, new Rect(1.5f, 2f, 30f, 40f));
		stgXMLUtils.WriteColorToXMLNode(element, new Color(0.25f, 0.5f, 0.75f, 1f));

		Rect rect;
		Color color;
		stgXMLUtils.ReadRectToXMLNode(element, out rect);
		stgXMLUtils.ReadColorToXMLNode(element, out color);

		Assert.Equal(new Rect(1.5f, 2f, 30f, 40f), rect);
		Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), color);
	}
}
