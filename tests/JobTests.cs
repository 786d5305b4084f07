/*
 * xUnit tests run against the database named by the connection string. Fill seeds the tables and
 * checks which entries each list filler shows. Answer closes any message boxes a validator opens
 * and counts them. Other tests cover amount and name formats, account balances, blocking category
 * headers, creating the cached report, and how the combo box handles raw window messages.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.ReportSource;
using WindowsFormsFamilyManage;
using WindowsFormsFamilyManage.GoodMethod;
using WindowsFormsFamilyManage.报表rpt;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    Public_Class pc = new Public_Class();
    myComboBox cb = new myComboBox();

    // Empties the tables, adds rows with the values as @p0, @p1, … and fills a list that held an old entry.
    string[] Fill(Action<ComboBox> fill, string sql, params object[] values)
    {
        using (SqlConnection con = new getSqlConnection().GetCon())
        {
            // Clearing all four tables in the same batch as the inserts means each test reads only
            // the rows it added.
            SqlCommand cmd = new SqlCommand("delete from FmAcountTable; delete from FmTableUser; delete from fenleilibiao_Table; delete from Expsense_Kind_Table; " + sql, con);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            cmd.ExecuteNonQuery();
        }
        // Seeding a stale "旧" entry lets the expected arrays prove that the filler clears the list
        // before it adds rows.
        cb.Items.Add("旧");
        fill(cb);
        return cb.Items.Cast<object>().Select(o => o.ToString()).ToArray();
    }

    // Gives what the call returns after checking how many message boxes it opened, closing each.
    static bool Answer(Func<bool> call, int boxes)
    {
        // A Forms timer ticks on the UI thread even while a modal message box blocks call(). Each
        // tick closes at most one open form and counts it. If no box opens, call() returns before
        // any tick fires and the count stays unchanged.
        Timer timer = new Timer { Interval = 200 };
        timer.Tick += delegate { foreach (Form f in Application.OpenForms) { boxes--; f.Close(); break; } };
        timer.Start();
        bool answer = call();
        timer.Stop();
        Assert.Equal(0, boxes);
        return answer;
    }

    [Fact]
    public void AccountsListedTrimmed() =>
        Assert.Equal(new[] { "现金", "Bank" }, Fill(pc.InsertComShopID, "insert into FmAcountTable values (@p0, 0), (@p1, 0)", " 现金 ", "Bank"));

    [Fact]
    public void UsersListed() =>
        Assert.Equal(new[] { "张三", "admin" }, Fill(pc.Fill_DelUser_ComboBox, "insert into FmTableUser values (@p0), (@p1)", "张三 ", "admin"));

    [Fact]
    public void AccountHoldsSumUpToItsBalance()
    {
        // With a balance of 100.00, an amount of 99.99 or exactly 100 passes silently. 100.01
        // fails with one message box, and so does any amount for an account that does not exist.
        Fill(pc.InsertComShopID, "insert into FmAcountTable values (@p0, @p1)", "现金", "100.00");
        Assert.True(Answer(() => pc.IsAboveAccountsSum("现金", 99.99m), 0));
        Assert.True(Answer(() => pc.IsAboveAccountsSum("现金", 100m), 0));
        Assert.False(Answer(() => pc.IsAboveAccountsSum("现金", 100.01m), 1));
        Assert.False(Answer(() => pc.IsAboveAccountsSum("无此账户", 0.01m), 1));
    }

    [Theory]
    [InlineData(true, "89.99", true), InlineData(true, " 12 ", true), InlineData(true, "89.9", false), InlineData(true, "12.345", false), InlineData(true, "-5", false), InlineData(true, "", false)]
    [InlineData(false, "Food2 ", true), InlineData(false, "现金", true), InlineData(false, "a b", false), InlineData(false, "a-b", false), InlineData(false, "", false)]
    public void Formats(bool sum, string text, bool ok)
    {
        Func<TextBox, bool> check = sum ? (Func<TextBox, bool>)pc.Sum_format : pc.Name_format;
        Assert.Equal(ok, Answer(() => check(new TextBox { Text = text }), ok ? 0 : 1));
    }

    [Fact]
    public void CategoriesListedByKindAndHeaderRefused()
    {
        string sql = "insert into fenleilibiao_Table (Name, Kind, Pid) values (@p0, 1, 2), (@p1, 0, 0), (@p2, 1, 2)";
        // Rows are listed by Kind, so the Kind 0 row "收入" comes first, trimmed. Each item's Id
        // matches its Kind, giving 0, 1, 1.
        Assert.Equal(new[] { "收入", "工资", "奖金" }, Fill(pc.InsertComShopID_Kind, sql, "工资", "收入 ", "奖金"));
        Assert.Equal(new[] { 0, 1, 1 }, cb.Items.Cast<Items_Class>().Select(i => i.Id));
        cb.SelectedIndexChanged += delegate { pc.Control_ComBox_Items(cb); };
        // Picking the Id 0 entry is undone back to -1, while the Id 1 entry at index 1 stays
        // selected.
        cb.SelectedIndex = 0;
        Assert.Equal(-1, cb.SelectedIndex);
        cb.SelectedIndex = 1;
        Assert.Equal(1, cb.SelectedIndex);
    }

    [Fact]
    public void TopCategoriesListed() =>
        Assert.Equal(new[] { "收入", "支出" }, Fill(pc.InsertComboBoxFirstKind, "insert into fenleilibiao_Table (Name, Kind, Pid) values (@p0, 2, 0), (@p1, 1, 1), (@p2, 1, 0)", "支出", "工资", "收入"));

    [Fact]
    public void ExpenseKindsListed() =>
        Assert.Equal(new[] { "房租", "交通", "餐饮" }, Fill(pc.InsertComShopExpense, "insert into Expsense_Kind_Table (NameKind, shibie) values (@p0, 2), (@p1, 1), (@p2, 1)", "餐饮 ", "房租", "交通"));

    [Fact]
    public void ReportCreatedAnewInOwnSite()
    {
        CachedCrystalReport_EachMonth cached = new CachedCrystalReport_EachMonth();
        // Adding the object to a Container gives it a Site, and the last assertion expects each
        // created report to share that Site.
        new Container().Add(cached);
        ICachedReport report = cached;
        Assert.True(report.IsCacheable && report.CacheTimeOut == CachedReportConstants.DEFAULT_TIMEOUT && report.GetCustomizedCacheKey(null) == null);
        Assert.IsType<CrystalReport_EachMonth>(report.CreateReport());
        // Each CreateReport call returns a fresh report rather than a cached instance.
        Assert.NotSame(report.CreateReport(), report.CreateReport());
        Assert.Same(cached.Site, report.CreateReport().Site);
    }

    class Probe : myComboBox
    {
        public IntPtr Send(int msg)
        {
            // The result is preset to 7, so each assertion can tell whether WndProc wrote a result
            // of its own or left it untouched.
            Message m = Message.Create(Handle, msg, IntPtr.Zero, (IntPtr)7);
            m.Result = (IntPtr)7;
            WndProc(ref m);
            return m.Result;
        }
    }

    [Fact]
    public void ComboScreensPasteAndRightButton()
    {
        Probe probe = new Probe();
        int downs = 0;
        probe.MouseDown += delegate { downs++; };
        // 0x0302 leaves the preset 7 in place, while 0x0301 comes back as zero. Of the next two
        // messages, only 0x0201 raises MouseDown.
        Assert.Equal((IntPtr)7, probe.Send(0x0302));
        Assert.Equal(IntPtr.Zero, probe.Send(0x0301));
        probe.Send(0x0204);
        Assert.Equal(0, downs);
        probe.Send(0x0201);
        Assert.Equal(1, downs);
    }
}
