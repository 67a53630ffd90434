using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using System.Web;
using Britetix.LorleTo;
using ZalviTo;

namespace ZalviToExample
{
    /// <summary>
    /// Kratky priklad knihovny ZalviTo: vola jeji verejne funkce na vlastnich vstupech a vypisuje vysledky.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // NLTexts: cesty a soubory
            string file = @"C:\hra\data\hrad.tga";
            Console.WriteLine("GetOnlyPath:     " + NLTexts.GetOnlyPath(file));
            Console.WriteLine("GetOnlyFile:     " + NLTexts.GetOnlyFile(file));
            Console.WriteLine("GetExt:          " + NLTexts.GetExt(file));
            Console.WriteLine("AddToFileName:   " + NLTexts.AddToFileName("hrad.tga", "_maly"));
            Console.WriteLine("PathCombine:     " + NLTexts.PathCombine(@"C:\hra\data", @"..\ulozene\hra1.sav"));
            // NLTexts: texty
            string html = "<b>Archamon</b> je <b>strategie</b>";
            Console.WriteLine("GetBetween:      " + NLTexts.GetBetween(ref html, "<b>", "</b>", false, true) + " | zbytek: " + html);
            Console.WriteLine("ToCestina:       " + NLTexts.ToCestina("Příliš žluťoučký kůň"));
            Console.WriteLine("GetCountInText:  " + NLTexts.GetCountInText("kolo, kolo, kolo", "kolo"));
            Console.WriteLine("GetItemsInText:  " + string.Join(", ", (string[])NLTexts.GetItemsInText("[drevo][kamen][zlato]", "[", "]").ToArray(typeof(string))));

            // NLWeb: skladani url a parametr z pozadavku (HttpContext.Current nastavi priklad sam)
            Console.WriteLine("UrlCompose:      " + NLWeb.UrlCompose("hra.aspx?id=1&kolo=3", "kolo", 4));
            HttpContext.Current = new HttpContext(new HttpRequest("hra.aspx", "http://localhost/hra.aspx", "id=7&hrac=Karel"),
                new HttpResponse(TextWriter.Null));
            Console.WriteLine("FromUrl(hrac):   " + NLWeb.FromUrl("hrac") + ", FromUrl(nic): '" + NLWeb.FromUrl("nic") + "'");

            // NLSql: pomocne funkce bez serveru
            Console.WriteLine("WhereList:       " + NLSql.WhereList(new ArrayList { "1", "5", "9" }, "id={0} OR "));
            ArrayList rows = new ArrayList { new ArrayList { "drevo", 12 }, new ArrayList { "kamen" } };
            DataTable dt = NLSql.GetFromArrayTable(rows, "nazev;pocet[int]", ";");
            foreach (DataRow r in dt.Rows)
                Console.WriteLine("GetFromArrayTable: {0} = {1}", r["nazev"], r["pocet"]);

            // NameList
            NameList nl = new NameList();
            nl.Add("hrad", 1);
            nl.Add("sklad", 2);
            Console.WriteLine("NameList:        sklad = {0}, obsahuje 'pila': {1}, polozek: {2}", nl["sklad"], nl.ContainsId("pila"), nl.Count);

            // NLThreads: spusteni, kontrola a ukonceni vlakna
            Thread t = new Thread(() => Thread.Sleep(200));
            NLThreads.RunThreading(t, false);
            Console.WriteLine("NLThreads:       bezi: {0}", !NLThreads.ThreadIsDead(t));
            t.Join();
            NLThreads.CloseThreading(t);
            Console.WriteLine("NLThreads:       po skonceni mrtve: {0}", NLThreads.ThreadIsDead(t));

            // Packy Britetix.LorleTo: dva soubory do packu s heslem, jeden zpet
            string dir = Path.Combine(Path.GetTempPath(), "zalvito_example") + "/";
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "mapa.txt", "60x60, hrad na 23:35");
            File.WriteAllText(dir + "hraci.txt", "Karel, Vaclav");
            VXPacking pack = new VXPacking(dir, dir + "hra");
            pack.SetPassword("tajne");
            pack.AddFile(dir + "mapa.txt");
            pack.AddFile(dir + "hraci.txt");
            pack.FinishPacking();
            VXPackLoader loader = new VXPackLoader(dir + "hra", "tajne");
            Console.WriteLine("VXPackLoader:    hraci.txt = " + loader.LoadFileAsText("hraci.txt"));
            Directory.Delete(dir, true);
        }
    }
}
