/*
 * Exercises the public helpers of the ZalviTo and Britetix.LorleTo libraries on fixed inputs and
 * prints each result to the console with a label. Main runs the console demos in turn: paths and
 * texts, URL and request parameters, SQL helpers that need no server, NameList, a thread, a pack
 * written to and read back from a temporary folder, and the timer and frame counter. It then calls
 * Sql, which needs a SQL Server listening on the local machine and leaves NLSql's static
 * connection string set. Okno comes last because Application.Run blocks until its window is
 * closed, which ends the program.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Britetix.LorleTo;
using ZalviTo;

namespace ZalviToExample
{
    /// <summary>
    /// Kratky priklad knihovny ZalviTo: vola jeji verejne funkce na vlastnich vstupech a vypisuje vysledky.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // NLTexts: cesty a soubory
            string file = @"C:\hra\data\hrad.tga";
            Console.WriteLine("GetOnlyPath:     " + NLTexts.GetOnlyPath(file));
            Console.WriteLine("GetOnlyFile:     " + NLTexts.GetOnlyFile(file));
            Console.WriteLine("GetExt:          " + NLTexts.GetExt(file));
            Console.WriteLine("AddToFileName:   " + NLTexts.AddToFileName("hrad.tga", "_maly"));
            // The second part starts with ..\ so the printout shows whether PathCombine resolves
            // the parent step against the first path or keeps it as text.
            Console.WriteLine("PathCombine:     " + NLTexts.PathCombine(@"C:\hra\data", @"..\ulozene\hra1.sav"));
            // NLTexts: texty
            string html = "<b>Archamon</b> je <b>strategie</b>";
            // html is passed by ref and read again later in the same expression; C# evaluates
            // operands left to right, so GetBetween runs first and the text printed after
            // "zbytek:" is whatever it left in html.
            Console.WriteLine("GetBetween:      " + NLTexts.GetBetween(ref html, "<b>", "</b>", false, true) + " | zbytek: " + html);
            Console.WriteLine("ToCestina:       " + NLTexts.ToCestina("Příliš žluťoučký kůň"));
            // The word occurs three times without overlap, which gives a plain check of the count.
            Console.WriteLine("GetCountInText:  " + NLTexts.GetCountInText("kolo, kolo, kolo", "kolo"));
            // ToArray(typeof(string)) throws InvalidCastException if any item of the returned list
            // is not a string; the cast to string[] then feeds string.Join.
            Console.WriteLine("GetItemsInText:  " + string.Join(", ", (string[])NLTexts.GetItemsInText("[drevo][kamen][zlato]", "[", "]").ToArray(typeof(string))));

            // NLWeb: skladani url a parametr z pozadavku (HttpContext.Current nastavi priklad sam)
            Console.WriteLine("UrlCompose:      " + NLWeb.UrlCompose("hra.aspx?id=1&kolo=3", "kolo", 4));
            // The request must be in place before the FromUrl calls on the next line; its query
            // string holds id and hrac but not nic. A response over TextWriter.Null discards
            // anything written to it.
            HttpContext.Current = new HttpContext(new HttpRequest("hra.aspx", "http://localhost/hra.aspx", "id=7&hrac=Karel"),
                new HttpResponse(TextWriter.Null));
            // The missing parameter is printed between quotes so that an empty result shows up as
            // ''.
            Console.WriteLine("FromUrl(hrac):   " + NLWeb.FromUrl("hrac") + ", FromUrl(nic): '" + NLWeb.FromUrl("nic") + "'");

            // NLSql: pomocne funkce bez serveru
            Console.WriteLine("WhereList:       " + NLSql.WhereList(new ArrayList { "1", "5", "9" }, "id={0} OR "));
            // The second row carries only a name, fewer items than the two columns named below, so
            // the output shows what GetFromArrayTable puts in a column that a row leaves out.
            ArrayList rows = new ArrayList { new ArrayList { "drevo", 12 }, new ArrayList { "kamen" } };
            DataTable dt = NLSql.GetFromArrayTable(rows, "nazev;pocet[int]", ";");
            foreach (DataRow r in dt.Rows)
                Console.WriteLine("GetFromArrayTable: {0} = {1}", r["nazev"], r["pocet"]);

            // NameList
            NameList nl = new NameList();
            nl.Add("hrad", 1);
            nl.Add("sklad", 2);
            // sklad was added with value 2 and pila was never added, so the line exercises both a
            // hit and a miss; Count follows the two Add calls.
            Console.WriteLine("NameList:        sklad = {0}, obsahuje 'pila': {1}, polozek: {2}", nl["sklad"], nl.ContainsId("pila"), nl.Count);

            // NLThreads: spusteni, kontrola a ukonceni vlakna
            Thread t = new Thread(() => Thread.Sleep(200));
            NLThreads.RunThreading(t, false);
            // The thread sleeps 200 ms, so right after the start it is normally still alive,
            // though this depends on timing and is not guaranteed.
            Console.WriteLine("NLThreads:       bezi: {0}", !NLThreads.ThreadIsDead(t));
            // Join waits for the thread to end, so CloseThreading and the second check work on a
            // finished thread.
            t.Join();
            NLThreads.CloseThreading(t);
            Console.WriteLine("NLThreads:       po skonceni mrtve: {0}", NLThreads.ThreadIsDead(t));

            // Packy Britetix.LorleTo: dva soubory do packu s heslem, jeden zpet
            string dir = Path.Combine(Path.GetTempPath(), "zalvito_example") + "/";
            // CreateDirectory does nothing if the folder already exists, so a folder left behind
            // is reused; the pack and both text files go into it.
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "mapa.txt", "60x60, hrad na 23:35");
            File.WriteAllText(dir + "hraci.txt", "Karel, Vaclav");
            // The second argument is the pack's path; the loader below opens the pack by the same
            // path.
            VXPacking pack = new VXPacking(dir, dir + "hra");
            pack.SetPassword("tajne");
            pack.AddFile(dir + "mapa.txt");
            pack.AddFile(dir + "hraci.txt");
            // Reading back starts only after FinishPacking, and the loader takes the same password
            // that SetPassword was given.
            pack.FinishPacking();
            VXPackLoader loader = new VXPackLoader(dir + "hra", "tajne");
            // The file is asked for by its bare name, not by the full path given to AddFile.
            Console.WriteLine("VXPackLoader:    hraci.txt = " + loader.LoadFileAsText("hraci.txt"));
            // The recursive delete removes the folder together with the pack and both source
            // files.
            Directory.Delete(dir, true);

            // VXTimer a World.CountFPSExactly (casovac kernel32, zde stand-in libkernel32.so)
            VXTimer timer = new VXTimer();
            timer.Start();
            // With 100 ms of sleep between Start and RefreshTimer, the printed times should be
            // about 0.100 s; the format keeps three decimals.
            Thread.Sleep(100);
            timer.RefreshTimer();
            Console.WriteLine("VXTimer:         ElapsedTime {0:0.000} s, TotalTime {1:0.000} s, bezi: {2}", timer.ElapsedTime, timer.TotalTime, timer.IsRunningTimer);
            timer.Stop();
            Console.WriteLine("VXTimer:         po Stop bezi: {0}", timer.IsRunningTimer);
            // Five calls 20 ms apart give the frame counter about 100 ms of calls before FPSNow2
            // is read.
            for (int i = 0; i < 5; i++)
            {
                World.CountFPSExactly();
                Thread.Sleep(20);
            }
            Console.WriteLine("CountFPSExactly: FPSNow2 = " + World.FPSNow2);

            // The port comes from the first command-line argument, or is 14330 when none is given.
            Sql(args.Length > 0 ? args[0] : "14330");
            Okno();
        }

        /// <summary>
        /// NLSql na SQL Serveru na tomto pocitaci (zde stand-in ze stubs/SqlServer na danem portu): tabulka, dotazy, procedury.
        /// </summary>
        static void Sql(string port)
        {
            // The chained assignment sets NLSql's static connection string and keeps the same text
            // in cs for the calls below that take it as an argument.
            string cs = NLSql.ConnectionString = "server=127.0.0.1," + port + ";uid=sa;password=heslo;database=hra";
            // One batch creates the table and inserts three rows: drevo 12 at 2.5, kamen 7 at
            // 4.25, zlato 3 at 99.9.
            Console.WriteLine("Update:          vlozeno {0} radku", NLSql.Update("CREATE TABLE suroviny (id int, nazev nvarchar(20), pocet int, cena decimal(9,2)); "
                + "INSERT INTO suroviny VALUES (1, 'drevo', 12, 2.5), (2, 'kamen', 7, 4.25), (3, 'zlato', 3, 99.9)"));
            // ORDER BY id prints drevo, kamen, zlato, one row per line with its values joined by
            // commas.
            foreach (ArrayList r in NLSql.Select("SELECT nazev, pocet, cena FROM suroviny ORDER BY id"))
                Console.WriteLine("Select:          " + string.Join(", ", r.ToArray()));
            Console.WriteLine("Select_OneRow:   " + string.Join(", ", NLSql.Select_OneRow("SELECT id, nazev FROM suroviny WHERE id = 2").ToArray()));
            // Descending by name gives zlato, kamen, drevo.
            Console.WriteLine("Select_OneCol:   " + string.Join(", ", NLSql.Select_OneCol("SELECT nazev FROM suroviny ORDER BY nazev DESC").ToArray()));
            // Only kamen has pocet 7.
            Console.WriteLine("Select_OneRowCol: " + NLSql.Select_OneRowCol("SELECT nazev FROM suroviny WHERE pocet = 7"));
            // SUM(pocet * cena) = 12 × 2.5 + 7 × 4.25 + 3 × 99.9 = 30 + 29.75 + 299.7 = 359.45.
            Console.WriteLine("Select_Decimal:  " + NLSql.Select_Decimal("SELECT SUM(pocet * cena) FROM suroviny"));
            // UseCzech is a static switch, so it is turned on for this one query and off again at
            // once, so the later calls run without it.
            NLSql.UseCzech = true;
            // COUNT(*) gives 3, taken as the first value of the first returned row.
            Console.WriteLine("UseCzech Select: pocet surovin " + ((ArrayList)NLSql.Select("SELECT COUNT(*) FROM suroviny")[0])[0]);
            NLSql.UseCzech = false;
            // MAX(pocet) is 12 here, because it is read before pridej raises every count.
            Console.WriteLine("ExecuteScalar:   " + NLSql.ExecuteScalar(cs, "SELECT MAX(pocet) FROM suroviny"));
            // ulozene procedury
            NLSql.Update("CREATE PROCEDURE surovina @id int AS SELECT nazev, pocet FROM suroviny WHERE id = @id");
            // pridej has no WHERE clause, so it adds @kolik to every row.
            NLSql.Update("CREATE PROCEDURE pridej @kolik int AS UPDATE suroviny SET pocet = pocet + @kolik");
            // With @id 2 the procedure returns kamen, 7.
            foreach (ArrayList r in NLSql.SelectSP("surovina", new[] { new SqlParameter("@id", 2) }))
                Console.WriteLine("SelectSP:        " + string.Join(", ", r.ToArray()));
            Console.WriteLine("ExecuteScalar SP: " + NLSql.ExecuteScalar(cs, "surovina", new[] { new SqlParameter("@id", 3) }));
            // Adding 10 touches all three rows: drevo 22, kamen 17, zlato 13.
            Console.WriteLine("ExecuteNonQuery SP: zmeneno {0} radku", NLSql.ExecuteNonQuery(cs, "pridej", new[] { new SqlParameter("@kolik", 10) }));
            // Ordered by the raised counts this prints zlato 13, kamen 17, drevo 22; the reader is
            // used directly, so it is closed after the loop.
            SqlDataReader reader = NLSql.ExecuteReader(cs, "SELECT nazev, pocet FROM suroviny ORDER BY pocet");
            while (reader.Read())
                Console.WriteLine("ExecuteReader:   {0} = {1}", reader[0], reader[1]);
            reader.Close();
            try
            {
                // The table neni does not exist, so the query fails and the catch prints the
                // server's error number and first message.
                NLSql.Select("SELECT * FROM neni");
            }
            catch (SqlException e)
            {
                Console.WriteLine("Chyba (tabulka neni): SqlException " + e.Number + ": " + e.Errors[0].Message);
            }
        }

        /// <summary>
        /// NLWinForms v malem okne: seznam razeny klikem na sloupec, log, zalozky a tlacitko s otazkou.
        /// </summary>
        static void Okno()
        {
            // The waiting window is shown while the form is built and is closed just before
            // Application.Run.
            NLWinForms.WaitingShow("Chvilku strpeni...", 240, true);
            // Client area 400 × 330: tabs at 5,5 sized 280 × 205, button at 295,30, and the log at
            // 5,215 with height 110, ending at 325.
            Form form = new Form { Text = "ZalviTo - NLWinForms", ClientSize = new Size(400, 330) };
            TextBox log = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Bounds = new Rectangle(5, 215, 390, 110) };
            TabControl tabs = new TabControl { Bounds = new Rectangle(5, 5, 280, 205) };
            // Each page's Name is lowercase while its Text is capitalised; FindTabPage below is
            // called with "Seznam".
            tabs.TabPages.Add(new TabPage("Poznamky") { Name = "poznamky" });
            tabs.TabPages.Add(new TabPage("Seznam") { Name = "seznam" });
            tabs.TabPages[0].Controls.Add(new Label { Text = "Seznam je na druhe zalozce.", AutoSize = true });
            // seznam: text, cislo a datum; klik na sloupec radi (podruhe obracene)
            ListView lv = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
            // Column widths 80 + 60 + 110 = 250 fit inside the 280-wide tab control.
            lv.Columns.Add("nazev", 80);
            lv.Columns.Add("pocet", 60);
            lv.Columns.Add("datum", 110);
            string[] nazvy = { "kamen", "drevo", "zlato", "zelezo" };
            // The counts become text such as "9" and "100"; compared as text they order 10, 100,
            // 25, 9, and as numbers 9, 10, 25, 100, so the view shows which order
            // SortDataTypes.Autodetect gives.
            int[] pocty = { 9, 100, 10, 25 };
            // Day offsets from one fixed date; the dates are written with ToShortDateString, so
            // their text follows the current culture.
            int[] dny = { 0, -110, -65, -30 };
            // The three arrays are parallel and the loop bound comes from nazvy, so all three must
            // have the same length.
            for (int i = 0; i < nazvy.Length; i++)
                lv.Items.Add(new ListViewItem(new[] { nazvy[i], pocty[i].ToString(), new DateTime(2026, 3, 21).AddDays(dny[i]).ToShortDateString() }));
            lv.ColumnClick += (s, e) =>
            {
                NLWinForms.SortListView(lv, e.Column, SortDataTypes.Autodetect);
                // lv.Sorting is read after SortListView returns, so the log shows the order it
                // left.
                NLWinForms.LogAdd(ref log, "serazeno podle '" + lv.Columns[e.Column].Text + "' (" + lv.Sorting + ")", true);
            };
            tabs.TabPages[1].Controls.Add(lv);
            // tlacitko se obarvi, zepta se a odpoved zapise do logu
            Button btn = new Button { Text = "Zeptat se", Bounds = new Rectangle(295, 30, 95, 30) };
            // btn and log are captured by the lambda, so passing them by ref works on the captured
            // variables.
            btn.Click += (s, e) =>
            {
                // The button is coloured before the modal dialogs, and the one-argument call at
                // the end runs only after both dialogs close.
                NLWinForms.ButtonBackColor(ref btn, Color.LightGreen);
                bool ano = NLWinForms.MessageAnoNe("Pokracovat ve hre?", "ZalviTo", false);
                NLWinForms.LogAdd(ref log, "MessageAnoNe: " + (ano ? "Ano" : "Ne"), true);
                NLWinForms.Message("Odpoved: " + (ano ? "Ano" : "Ne"), "ZalviTo", 0);
                NLWinForms.ButtonBackColor(ref btn);
            };
            form.Controls.AddRange(new Control[] { tabs, btn, log });
            NLWinForms.LogAdd(ref log, "AppAlreadyRunning: " + NLWinForms.AppAlreadyRunning(), true);
            // If FindTabPage finds nothing and returns null, page.Text below throws
            // NullReferenceException.
            TabPage page = NLWinForms.FindTabPage(tabs, "Seznam");
            tabs.SelectedTab = page;
            NLWinForms.LogAdd(ref log, "FindTabPage('Seznam'): " + page.Text, false);
            NLWinForms.LogAddTop(ref log, "=== Log prikladu ZalviTo (nahore) ===", false);
            NLWinForms.WaitingClose();
            // Application.Run blocks until the window is closed, and Main returns after that.
            Application.Run(form);
        }
    }
}
