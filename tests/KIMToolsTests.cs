using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Symelor.Framework.Toolbox;
using Xunit;

public class KIMToolsTests
{
    private readonly KIMTools tools = new KIMTools();

    private static string InBaseDirectory(string fileName)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
    }

    [Fact]
    public void AppSettingsAreWrittenDeletedAndRead()
    {
        File.WriteAllText(InBaseDirectory("settings.config"), "<configuration><appSettings /></configuration>");
        Assert.True(tools.WriteAppSettingsInConfigFile("settings.config", "Port", "1"));
        Assert.True(tools.WriteAppSettingsInConfigFile("settings.config", "Port", "2"));
        string text = File.ReadAllText(InBaseDirectory("settings.config"));
        Assert.Contains("<add key=\"Port\" value=\"2\" />", text);
        Assert.DoesNotContain("value=\"1\"", text);
        Assert.Equal("2", tools.GetKeyValueFromConfigFile("settings.config", "Port"));
        Assert.True(tools.DeleteAppSettingsInConfigFile("settings.config", "Port"));
        Assert.DoesNotContain("Port", File.ReadAllText(InBaseDirectory("settings.config")));
        Assert.Equal(string.Empty, tools.GetKeyValueFromConfigFile("settings.config", "Port"));
        Assert.False(tools.WriteAppSettingsInConfigFile("missing.config", "Port", "1"));
        Assert.False(tools.DeleteAppSettingsInConfigFile("missing.config", "Port"));

        // These read the test project's App.config.
        Assert.True(tools.IsAppSettingsKeyExists("WriteDebugInfoFile"));
        Assert.False(tools.IsAppSettingsKeyExists("NoSuchKey"));
    }

    [Fact]
    public void DebugFileKeepsEveryMessageAndLogErrorWritesBoth()
    {
        string run = Guid.NewGuid().ToString();
        KIMTools.WriteToDebugFile("first " + run);
        KIMTools.WriteToDebugFile("second " + run);
        string text = File.ReadAllText(InBaseDirectory("DebugInfo.txt"));
        Assert.Contains("first " + run, text);
        Assert.Contains("second " + run, text);

        new LogMessages("KIMToolsTests.log").LogError("lookup failed: ", new Exception(run));
        Assert.Contains("lookup failed: " + run, File.ReadAllText(InBaseDirectory("KIMToolsTests.log")));

        StringWriter trace = new StringWriter();
        Trace.Listeners.Add(new TextWriterTraceListener(trace));
        KIMTools.WriteTrace(run);
        Assert.Contains("=> " + run, trace.ToString());
        int nListeners = Trace.Listeners.Count;
        KIMTools.WriteTrace(run);
        Assert.Equal(nListeners, Trace.Listeners.Count);
    }

    // Runs check while the stand-in of stubs/ runs under the given name.
    private static void WithStandIn(string name, Action check)
    {
        ProcessStartInfo start = new ProcessStartInfo("sh", InBaseDirectory("sqlserver.sh") + " " + name);
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        Process standIn;
        using (Process shell = Process.Start(start))
            standIn = Process.GetProcessById(int.Parse(shell.StandardOutput.ReadLine()));
        try
        {
            check();
        }
        finally
        {
            standIn.Kill();
        }
    }

    [Fact]
    public void MachineChecksFindTheStandIns()
    {
        Assert.True(tools.VerifyNetworkConnection("(local)"));
        Assert.True(tools.VerifyNetworkConnection("localhost"));
        Assert.False(tools.IsServiceRunning("sqlservr"));
        Assert.True(tools.OnlyOneInstance());

        Assert.False(tools.IsSqlServerRunning(".", KIMTools.SQLServerType.SQLServer2005));
        WithStandIn("sqlservr", () =>
        {
            Assert.True(tools.IsSqlServerRunning(".", KIMTools.SQLServerType.SQLServer2000));
            Assert.True(tools.IsSqlServerRunning(".", KIMTools.SQLServerType.SQLServer2005));
        });

        Assert.False(tools.IsSqlAgentRunning(".", KIMTools.SQLServerType.SQLServer2000));
        WithStandIn("sqlagent", () =>
        {
            Assert.True(tools.IsSqlAgentRunning(".", KIMTools.SQLServerType.SQLServer2000));
            Assert.False(tools.IsSqlAgentRunning(".", KIMTools.SQLServerType.SQLServer2005));
        });
        WithStandIn("sqlagent90", () => Assert.True(tools.IsSqlAgentRunning(".", KIMTools.SQLServerType.SQLServer2005)));
    }

    [Fact]
    public void DataHelpersFollowTheirRules()
    {
        DataTable rooms = new DataTable();
        rooms.Columns.Add("Number");
        foreach (string number in new[] { "3", "9", "x", "12" })
            rooms.Rows.Add(number);
        // A value that is not a number is skipped.
        Assert.Equal(12, KIMTools.GetMaxFromTableColumn(rooms, "Number"));
        Assert.True(tools.ValidateText("12", rooms, "Number"));
        Assert.False(tools.ValidateText("4", rooms, "Number"));
        Assert.True(tools.ValidateText("b", new ArrayList { "a", "b" }));
        Assert.True(KIMTools.ValidateDataTable(rooms));

        DataSet set = new DataSet();
        Assert.False(KIMTools.ValidateDataSetOnly(set));
        set.Tables.Add(rooms);
        set.Tables.Add(new DataTable());
        Assert.True(KIMTools.ValidateDataSet(set));
        Assert.False(KIMTools.ValidateComplexDataSet(set));
        set.Tables.RemoveAt(1);
        Assert.True(KIMTools.ValidateComplexDataSet(set));

        Assert.Equal(string.Empty, KIMTools.IsStringDBNull(DBNull.Value));
        Assert.Equal(0, KIMTools.IsIntDBNull(DBNull.Value));
        Assert.Equal(40000, KIMTools.IsIntDBNull(40000));
        Assert.Equal(0u, KIMTools.IsUInt16DBNull(DBNull.Value));
        Assert.Equal(0u, KIMTools.IsUInt32DBNull(DBNull.Value));
        Assert.False(KIMTools.IsBitDBNull(DBNull.Value));
        Assert.Equal(new DateTime(2000, 1, 1), KIMTools.IsDateTimeDBNull(DBNull.Value));

        SqlCommand command = new SqlCommand();
        command.Parameters.AddWithValue("@Room", 1);
        command.Parameters.AddWithValue("@Name", "Lobby");
        SqlParameter[] parameters = tools.LoadSqlParameters(command);
        Assert.Equal(new[] { "@Room", "@Name" }, Array.ConvertAll(parameters, p => p.ParameterName));
        Assert.Equal("O''Brien", tools.FormatStringForSQL("O'Brien"));
    }

    [Fact]
    public void StringHelpersFollowTheirRules()
    {
        Assert.True(KIMTools.IsStringNullOrEmpty(""));
        Assert.False(KIMTools.IsStringNullOrEmpty("a"));
        Assert.False(KIMTools.IsNumeric(""));
        Assert.False(KIMTools.IsNumeric("12a"));
        Assert.True(KIMTools.IsNumeric("12"));
        Assert.Equal("abc.txt", KIMTools.ClearStringForFileSystem("a\\b/:*?\"<>|c.txt"));
        Assert.Equal("Doe, John", KIMTools.MakeFullName("Doe", "John"));
        Assert.Equal("Doe, John Q", KIMTools.MakeFullName("Doe", "Q", "John"));
        Assert.Equal("Doe, John", KIMTools.MakeFullName("Doe", "", "John"));
        Assert.Equal(19, KIMTools.GetEndOfRange(1, 2, 10));

        int found = -1;
        Assert.True(KIMTools.Verify4NullParams(new ArrayList { "a", null, null }, ref found));
        Assert.Equal(1, found);
        Assert.False(KIMTools.Verify4NullParams(new ArrayList { "a" }, ref found));
    }
}
