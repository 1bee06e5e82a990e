/*
 * Runs the CSV-to-JSON converter bridge on data files copied into a temporary folder, then checks
 * what it wrote there: the class definitions and three menu files for a good file, or a single
 * error-log line and no output for a file with a bad row. xUnit builds a new instance for each
 * test, so each test gets its own folder, created in the constructor and deleted with its contents
 * in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using LINQtoCSV;
using Newtonsoft.Json.Linq;
using pit.Converter;
using Xunit;

public class ConverterTests : IDisposable
{
    /// <summary>
    /// The "N" format gives the GUID as 32 hex digits without hyphens, so each instance gets a
    /// folder name of its own.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "ConverterTests" + Guid.NewGuid().ToString("N"));

    public ConverterTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    private string CopyData(string name)
    {
        string file = Path.Combine(dir, name);
        // Inputs come from the Data folder beside the test binaries; the tests read every output
        // from dir, so they rely on the outputs being written next to the copied input.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name), file);
        return file;
    }

    private JObject Json(string name)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(dir, name)));
    }

    [Fact]
    public void TwoClassesGiveTheFourFiles()
    {
        DataContractConverterBridge.Run(CopyData("menu.csv"));

        var classes = (JObject)Json("ContractClassDefinitions.json")["classes"];
        // Sequence equality is used, so the order of the class keys is checked as well as their
        // names.
        Assert.Equal(new[] { "Order1", "Customer1" }, classes.Properties().Select(p => p.Name));
        Assert.Equal("Order", (string)classes["Order1"]["pitClassname"]);
        Assert.Equal(@"filters\order;v2.xml", (string)classes["Order1"]["filterFile"]);
        Assert.Equal("customer.xml", (string)classes["Customer1"]["filterFile"]);
        Assert.True((bool)classes["Order1"]["createDerived"]);
        Assert.False((bool)classes["Customer1"]["createDerived"]);
        var order = (JObject)classes["Order1"]["permissions"];
        // All eight permission keys must appear in this order for each class; the two enable lists
        // below are read in the same order.
        Assert.Equal(new[] { "save", "create", "clone", "remove", "reload", "writeableClient", "addToCart", "downloadCAD" },
            order.Properties().Select(p => p.Name));
        Assert.Equal(new[] { true, true, true, false, true, false, false, true },
            order.Properties().Select(p => (bool)p.Value["enable"]));
        var customer = (JObject)classes["Customer1"]["permissions"];
        Assert.Equal(new[] { false, true, false, true, false, true, true, false },
            customer.Properties().Select(p => (bool)p.Value["enable"]));
        Assert.Equal("##0012##", (string)order["clone"]["title"]);
        Assert.Equal("icon-copy", (string)order["clone"]["icon"]["name"]);

        JObject tile = Json("WorkflowStartMenuTile.json");
        Assert.Equal("##Kunde##", (string)tile["sections"]["Customer1"]["title"]);
        Assert.Equal("##Kunde##", (string)tile["sections"]["Customer1"]["altTitle"]);
        Assert.Equal("icon-home", (string)tile["sections"]["Order1"]["icon"]["name"]);
        Assert.Equal(new[] { "Order1", "Customer1" }, tile["groups"]["group1"]["sections"].Select(s => (string)s));

        JObject classic = Json("WorkflowMainMenuClassic.json");
        Assert.Equal("##Auftrag##", (string)classic["sections"]["Order1"]["title"]);
        Assert.Equal("Order.png", (string)classic["sections"]["Order1"]["icon"]["name"]);
        // The JObject indexer returns null for a missing key, so this checks that no bgColor is
        // written for the classic menu.
        Assert.Null(classic["sections"]["Order1"]["bgColor"]);
        // The selector menu must be the same text as the classic menu.
        Assert.Equal(File.ReadAllText(Path.Combine(dir, "WorkflowMainMenuClassic.json")),
            File.ReadAllText(Path.Combine(dir, "WorkflowMainMenuSelector.json")));
    }

    [Fact]
    public void BadRowIsLoggedAndThrown()
    {
        // The bad row makes the run throw LINQtoCSV's AggregatedException instead of returning.
        Assert.Throws<AggregatedException>(() => DataContractConverterBridge.Run(CopyData("broken.csv")));

        string[] log = File.ReadAllLines(Path.Combine(dir, "CSVErrors.log"));
        Assert.Single(log);
        Assert.Contains("Line 2", log[0]);
        Assert.Contains("\"ja\"", log[0]);
        Assert.False(File.Exists(Path.Combine(dir, "ContractClassDefinitions.json")));
        Assert.False(File.Exists(Path.Combine(dir, "Errors.log")));
    }
}
