/*
 * Checks the ZalviTo helpers with literal input and exact expected output: paths and text in
 * NLTexts, NameList, URL composing, NLSql table building and queries, ListView sorting, binary
 * files, threads and NLCrypts. The SQL query facts share one local TDS server. It is started
 * lazily on first use and kept in a static field. Each of those facts sets the global
 * NLSql.ConnectionString again before querying, because another fact empties it. The sorting fact
 * switches the thread culture and restores it in finally.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalviTo;

namespace ArchamonTests
{
    public class NLTextsTests
    {
        [Fact]
        public void PathRulesSplitAndCombineWindowsPaths()
        {
            // Forward slashes come back as backslashes and the file name is dropped. A bare name
            // has no path part, so GetOnlyFile returns empty. GetExt gives the extension
            // lowercased and without the dot.
            Assert.Equal(@"C:\hra\data", NLTexts.GetOnlyPath("C:/hra/data/mapa.v3d"));
            Assert.Equal("mapa.v3d", NLTexts.GetOnlyFile(@"C:\hra\data\mapa.v3d"));
            Assert.Equal(string.Empty, NLTexts.GetOnlyFile("mapa.v3d"));
            Assert.Equal("tga", NLTexts.GetExt("Hrad.TGA"));
            Assert.Equal(@"data\a.tga", NLTexts.GetRelativeFile(@"C:\hra\", @"C:\hra\data\a.tga"));
            // PathCombine avoids a doubled separator, resolves ".." by dropping the base's last
            // folder (data), and treats "~/" as the base itself.
            Assert.Equal(@"C:\hra\data\a.tga", NLTexts.PathCombine(@"C:\hra\data\", @"\a.tga"));
            Assert.Equal(@"C:\hra\saves\a.dat", NLTexts.PathCombine(@"C:\hra\data", @"..\saves\a.dat"));
            Assert.Equal(@"C:\hra\a.dat", NLTexts.PathCombine("C:/hra", "~/a.dat"));
            // The suffix goes in before the extension. A name without a dot comes back with no
            // suffix added.
            Assert.Equal("hrad_small.jpg", NLTexts.AddToFileName("hrad.jpg", "_small"));
            Assert.Equal("hrad", NLTexts.AddToFileName("hrad", "_small"));
            Assert.Equal("http://x.cz/a", NLTexts.CleanUrl("http://x.cz/a?b=1"));
        }

        [Fact]
        public void GetBetweenTakesTextAndCanRemoveIt()
        {
            string s = "a[int]b";
            // The fourth argument decides whether the markers are part of the returned text. The
            // fifth removes the found part from s through the ref parameter, and in the first case
            // the brackets are removed from s as well.
            Assert.Equal("int", NLTexts.GetBetween(ref s, "[", "]", false, true));
            Assert.Equal("ab", s);
            s = "x<b>y</b>z";
            Assert.Equal("<b>y</b>", NLTexts.GetBetween(ref s, "<b>", "</b>", true, false));
            Assert.Equal("x<b>y</b>z", s);
            // Markers that are not found give an empty result.
            Assert.Equal(string.Empty, NLTexts.GetBetween(ref s, "{", "}", false, true));
            Assert.Equal("<b>y</b>", NLTexts.GetBetween(ref s, "<b>", "</b>", true, true));
            Assert.Equal("xz", s);   // odebrana i koncova slova
        }

        [Fact]
        public void TextRulesCountListAndClean()
        {
            Assert.Equal("Zlutoucky kun upel", NLTexts.ToCestina("Žluťoučký kůň úpěl"));
            Assert.Equal(3, NLTexts.GetCountInText("aaa", "a"));
            Assert.Equal(0, NLTexts.GetCountInText("abc", "x"));
            // Each text between a start and an end marker is collected. The trailing "<" has no
            // end marker, so it adds nothing.
            Assert.Equal(new ArrayList { "1", "2" }, NLTexts.GetItemsInText("<1><2><", "<", ">"));
            Assert.Equal("ab", NLTexts.RemoveEnd("abcd", 2));
            // When the count is larger than the length, the text is returned unchanged instead of
            // failing.
            Assert.Equal("a", NLTexts.RemoveEnd("a", 5));
            Assert.Equal("ab", NLTexts.RemoveWebRems("a<!-- x -->b", false));
            // A comment is removed only when its opening marker comes before a closing one. An
            // earlier lone "-->" and an unclosed "<!--" stay in the text.
            Assert.Equal("a--> b c", NLTexts.RemoveWebRems("a--> b<!-- x --> c", false));   // konec pred zacatkem
            Assert.Equal("a<!-- b", NLTexts.RemoveWebRems("a<!-- b", false));                // neuzavreny
            // With the same numeric arguments the result turns false once the opening marker is
            // missing.
            Assert.True(NLTexts.IsBetween("x(abc)y", "(", ")", 2, 2));
            Assert.False(NLTexts.IsBetween("xabc)y", "(", ")", 2, 2));
            Assert.Equal(new ArrayList { "a", "b" }, NLTexts.ConvertStrToList("a\r\nb"));
        }
    }

    public class NameListAndWebTests
    {
        [Fact]
        public void NameListKeepsItemsByIdAndClones()
        {
            // Values are stored under string ids. The indexer and GetItem read them and SetItem
            // replaces them. Removing an id from the original afterwards leaves the Clone's copy
            // intact, so the clone does not share its entries.
            NameList nl = new NameList();
            nl.Add("font", 1);
            nl.Add("big", 2);
            Assert.True(nl.ContainsId("big"));
            Assert.Equal(2, nl["big"]);
            nl.SetItem("big", 3);
            Assert.Equal(3, nl.GetItem("big"));
            NameList copy = nl.Clone();
            nl.RemoveById("big");
            Assert.False(nl.ContainsId("big"));
            Assert.True(copy.ContainsId("big"));
        }

        [Fact]
        public void UrlComposeReplacesOrAddsParameter()
        {
            // With a name and value, an existing parameter is replaced in place and the order is
            // kept. The one-string form appends with "&" or "?" depending on whether a query
            // exists, and an empty string leaves the URL unchanged.
            Assert.Equal("a.aspx?id=2&x=1", NLWeb.UrlCompose("a.aspx?id=1&x=1", "id", 2));
            Assert.Equal("a.aspx?id=1&y=5", NLWeb.UrlCompose("a.aspx?id=1", "y=5"));
            Assert.Equal("a.aspx?y=5", NLWeb.UrlCompose("a.aspx", "y=5"));
            Assert.Equal("a.aspx?id=1", NLWeb.UrlCompose("a.aspx?id=1", ""));
        }
    }

    public class NLSqlHelperTests
    {
        [Fact]
        public void WhereListJoinsAndTrimsTheSeparator()
        {
            // Each item is formatted into the pattern and the trailing " OR " is cut: "id=1 OR
            // id=2 OR " → "id=1 OR id=2".
            Assert.Equal("id=1 OR id=2", NLSql.WhereList(new ArrayList { "1", "2" }, "id={0} OR "));
        }

        [Fact]
        public void GetFromArrayTableTypesColumnsAndFillsMissingValues()
        {
            // The spec is split on ";" and "[int]" makes that column int. The second row has no
            // pocet value, and its cell becomes 0.
            ArrayList rows = new ArrayList { new ArrayList { "Hrad", 5 }, new ArrayList { "Pila" } };
            DataTable dt = NLSql.GetFromArrayTable(rows, "nazev;pocet[int]", ";");
            Assert.Equal(typeof(int), dt.Columns["pocet"].DataType);
            Assert.Equal(5, dt.Rows[0]["pocet"]);
            Assert.Equal(0, dt.Rows[1]["pocet"]);
            Assert.Equal(2, NLSql.GetFromArrayDataView(rows, "nazev;pocet[int]", ";").Count);
        }

        [Fact]
        public void DecimalFromSPResultFallsBackToDefault()
        {
            // The first cell of the first row is parsed as decimal. An empty result returns the
            // given default.
            Assert.Equal(7m, NLSql.GetDecimalFromSPResult(new ArrayList { new ArrayList { "7" } }, 1m));
            Assert.Equal(1m, NLSql.GetDecimalFromSPResult(new ArrayList(), 1m));
        }

        static string standIn;

        /// <summary>NLSql na stand-inu SQL Serveru (stubs/SqlServer) na volnem portu tohoto pocitace.</summary>
        static void ConnectToStandIn()
        {
            if (standIn == null)
            {
                // Built with 0, and the connection string takes whatever server.Port reports after
                // Start. Because of the null check, one server serves the whole run.
                SqlServerStandIn.TdsServer server = new SqlServerStandIn.TdsServer(0);
                server.Start();
                standIn = "server=127.0.0.1," + server.Port + ";uid=sa;password=x;database=hra";
            }
            NLSql.ConnectionString = standIn;
        }

        [Fact]
        public void UpdateFillsTableThatSelectAndStoredProcedureRead()
        {
            ConnectToStandIn();
            // Update returns the affected row count as a decimal, so two inserted rows give 2m.
            // Select returns each row as an ArrayList of typed column values.
            Assert.Equal(2m, NLSql.Update("CREATE TABLE hraci (id int, jmeno nvarchar(20)); INSERT INTO hraci VALUES (1, 'Karel'), (2, 'Vaclav')"));
            ArrayList rows = NLSql.Select("SELECT id, jmeno FROM hraci ORDER BY id");
            Assert.Equal(new ArrayList { 2, "Vaclav" }, rows[1]);
            NLSql.Update("CREATE PROCEDURE hrac @id int AS SELECT jmeno FROM hraci WHERE id = @id");
            // SelectSP passes the SqlParameter to the procedure and returns its rows in the same
            // row-list shape.
            ArrayList sp = NLSql.SelectSP("hrac", new[] { new SqlParameter("@id", 1) });
            Assert.Equal(new ArrayList { new ArrayList { "Karel" } }, sp);
        }

        [Fact]
        public void SelectFromMissingTableThrows()
        {
            ConnectToStandIn();
            // The server's error text reaches the caller in the SqlException message.
            SqlException ex = Assert.Throws<SqlException>(() => NLSql.Select("SELECT * FROM neni"));
            Assert.Contains("no such table: neni", ex.Message);
        }

        [Fact]
        public void EmptyConnectionStringIsRefused()
        {
            NLSql.ConnectionString = string.Empty;
            Exception ex = Assert.ThrowsAny<Exception>(() => NLSql.Select("SELECT 1"));
            // The message spells the property as "ConnectionsString", so the check matches that
            // exact text.
            Assert.Contains("ConnectionsString", ex.Message);
        }

        [Fact]
        public void ConnectionStringGivenAsArgumentIsUsed()
        {
            ConnectToStandIn();
            string conn = NLSql.ConnectionString;
            NLSql.ConnectionString = string.Empty;
            // The overload that takes a connection string works while the global one is empty. The
            // result is converted so the check does not depend on the returned numeric type.
            Assert.Equal(7L, Convert.ToInt64(NLSql.ExecuteScalar(conn, "SELECT 7")));
        }
    }

    public class NLWinFormsTests
    {
        static string Column(ListView lv, int col)
        {
            string s = string.Empty;
            // Joins the text of one column from top to bottom, with ";" after each cell, so a
            // whole order can be compared as one string.
            foreach (ListViewItem i in lv.Items) s += i.SubItems[col].Text + ";";
            return s;
        }

        [Fact]
        public void AutodetectSortsNumbersAndDatesByValueAndSecondCallReverses()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;   // datumy M/d/yyyy
            try
            {
                ListView lv = new ListView { View = View.Details };
                lv.CreateControl();   // Mono radi jen seznam s oknem
                lv.Items.Add(new ListViewItem(new[] { "kamen", "9", "3/21/2026" }));
                lv.Items.Add(new ListViewItem(new[] { "drevo", "100", "12/1/2025" }));
                lv.Items.Add(new ListViewItem(new[] { "zlato", "10", "1/15/2026" }));
                // Autodetect sorts by number, 9,10,100, not by text, which would give 10,100,9. A
                // second call on the same column reverses the order.
                NLWinForms.SortListView(lv, 1, SortDataTypes.Autodetect);
                Assert.Equal("9;10;100;", Column(lv, 1));
                NLWinForms.SortListView(lv, 1, SortDataTypes.Autodetect);
                Assert.Equal("100;10;9;", Column(lv, 1));
                // After column 1 was reversed, sorting a different column starts ascending again.
                // Dates are ordered by time, not by text, where "1/15/2026" would come first.
                NLWinForms.SortListView(lv, 2, SortDataTypes.Autodetect);
                Assert.Equal("12/1/2025;1/15/2026;3/21/2026;", Column(lv, 2));
                foreach (int col in new[] { 1, 2 })   // cislo a datum v prvnim radku, prazdna bunka v dalsim
                {
                    lv = new ListView { View = View.Details };
                    lv.CreateControl();
                    lv.Items.Add(new ListViewItem(new[] { "kamen", "9", "3/21/2026" }));
                    lv.Items.Add(new ListViewItem(new[] { "nic", "", "" }));
                    NLWinForms.SortListView(lv, col, SortDataTypes.Autodetect);
                    // In both the number and the date column, the row with the empty cell sorts
                    // before the row with a value.
                    Assert.Equal("nic;kamen;", Column(lv, 0));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    public class NLFilesAndCryptsTests
    {
        [Fact]
        public void BinaryFileRoundTrip()
        {
            string file = Path.Combine(Path.GetTempPath(), "nlfiles_" + Guid.NewGuid() + ".dat");
            NLFiles.SaveBinaryFile(file, new ArrayList { "hrad", 12 });
            ArrayList back = (ArrayList)NLFiles.LoadBinaryFile(file);
            // The ArrayList comes back equal by content, keeping both the string and the int.
            Assert.Equal(new ArrayList { "hrad", 12 }, back);
            NLFiles.SaveBinaryFile(file, new Uri("http://x.cz/"));   // typ, ktery zadny ulozeny soubor nema
            Assert.ThrowsAny<Exception>(() => NLFiles.LoadBinaryFile(file));
            File.Delete(file);
        }

        [Fact]
        public void RunThreadingStartsBackgroundThread()
        {
            ManualResetEvent ran = new ManualResetEvent(false);
            Thread t = new Thread(() => ran.Set());
            t.IsBackground = true;
            // WaitOne with a 5-second limit shows the thread really ran. After Join, ThreadIsDead
            // must report it finished.
            NLThreads.RunThreading(t, false);
            Assert.True(ran.WaitOne(5000));
            t.Join();
            Assert.True(NLThreads.ThreadIsDead(t));
        }

        [Fact]
        public void CryptIsDeterministicAndDecrypts()
        {
            NLCrypts nc = new NLCrypts();
            nc.MyVector = "vektor";
            // Equal text and key give equal ciphertext and a different key gives another.
            // Decrypting with the wrong key throws instead of returning wrong text.
            string a = nc.Crypt("heslo", "klic", string.Empty);
            Assert.NotEqual("heslo", a);
            Assert.Equal(a, nc.Crypt("heslo", "klic", string.Empty));
            Assert.NotEqual(a, nc.Crypt("heslo", "jiny", string.Empty));
            Assert.Equal("heslo", nc.Decrypt(a, "klic", string.Empty));
            Assert.ThrowsAny<Exception>(() => nc.Decrypt(a, "jiny", string.Empty));
        }
    }
}
