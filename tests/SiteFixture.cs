using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;
using Xunit;

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> { }

/// <summary>
/// Starts the site with start.sh on a fresh database, adds the users no page creates
/// (a level 01 manager of each site 2 to 9; password "pass"), stops it after.
/// </summary>
public class SiteFixture : IDisposable
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    // not CreateTempSubdirectory (mode 700): nginx's worker keeps large posted forms in the run folder
    public readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "weixin-tests-" + Guid.NewGuid().ToString("N"))).FullName;
    readonly Process start;

    public SiteFixture()
    {
        var psi = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh")) { RedirectStandardOutput = true };
        psi.Environment["DB_FILE"] = Path.Combine(Dir, "weixin.db");
        psi.Environment["RUN_DIR"] = Path.Combine(Dir, "run");
        psi.Environment["SKIP_BUILD"] = "1";
        start = Process.Start(psi);
        string line;
        while ((line = start.StandardOutput.ReadLine()) != null && !line.StartsWith("Site:")) { }
        if (line == null) throw new InvalidOperationException("start.sh did not start the site");
        string pass = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("pass")));
        for (int site = 2; site <= 9; site++)
            Sql("insert into [user] (siteid, username, nickname, password, managerlvl) values (" + site + ", 'manager" + site + "', 'manager', '" + pass + "', '01')");
    }

    public object Sql(string sql)
    {
        using var db = new SqliteConnection("Data Source=" + Path.Combine(Dir, "weixin.db"));
        db.Open();
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        return cmd.ExecuteScalar();
    }

    public void Dispose()
    {
        Process.Start("kill", "-TERM " + start.Id).WaitForExit();
        start.WaitForExit(30000);
    }
}
