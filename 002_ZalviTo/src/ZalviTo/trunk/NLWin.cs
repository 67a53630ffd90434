/*
 * Wraps common Windows Forms chores as static helpers: Yes/No and OK message boxes, a borderless
 * "please wait" window, tab page lookup, ListView column sorting, coloring buttons, appending to a
 * text-box log, and finding or killing other processes with this program's name. The only shared
 * state is the static formw field: WaitingShow creates the waiting window there and WaitingClose
 * closes it. Sorting flows from SortListView, which picks the data type (autodetected from the
 * first row if asked) and installs one of three private IComparer classes as the ListView's item
 * sorter.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.Diagnostics;

namespace ZalviTo
{
    /// <summary>
    /// Chooses how SortListView compares a column; Autodetect is 0, so it is the enum's default
    /// value.
    /// </summary>
    public enum SortDataTypes
    {
        Autodetect = 0,
        String = 1,
        Decimal = 2,
        DateTime = 3
    }

    public class NLWinForms
    {
        /// <summary>
        /// Holds the most recently created waiting window, so WaitingClose can find it without the
        /// caller keeping a reference.
        /// </summary>
        private static Form formw;
        public NLWinForms()
        {
        }
        /// <summary>
        /// When rozhodnutiPredem is true no dialog is shown and true is returned; otherwise true
        /// unless the user presses No.
        /// </summary>
        public static bool MessageAnoNe(string text, string nadpis, bool rozhodnutiPredem)
        {
            bool MessageOK = true;
            if (rozhodnutiPredem == false)
            {
                DialogResult vysledek = MessageBox.Show(text, nadpis,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if (vysledek == System.Windows.Forms.DialogResult.No)
                {
                    MessageOK = false;
                }
            }
            return MessageOK;
        }
        /// <summary>
        /// ikona maps 1 to Warning, 2 to Error, 3 to Stop and 4 to None; 0 or any other number
        /// falls through to Information.
        /// </summary>
        public static void Message(string text, string nadpis, int ikona)
        {
            MessageBoxIcon icon = MessageBoxIcon.Information;
            switch (ikona)
            {
                case 1:
                    icon = MessageBoxIcon.Warning;
                    break;
                case 2:
                    icon = MessageBoxIcon.Error;
                    break;
                case 3:
                    icon = MessageBoxIcon.Stop;
                    break;
                case 4:
                    icon = MessageBoxIcon.None;
                    break;
            }
            MessageBox.Show(text, nadpis,
                MessageBoxButtons.OK, icon);
        }
        public static void MessageInfo(string text)
        {
            Message(text, "Informace", 0);
        }
        public static void MessageError(string text)
        {
            Message(text, "Chyba", 2);
        }
        public static void MessageWarning(string text)
        {
            Message(text, "Upozornění", 1);
        }
        /// <summary>
        /// Uses a 64-pixel-high window with the system control color, black bold Verdana size 12
        /// text.
        /// </summary>
        public static void WaitingShow(string text, int size, bool onTop)
        {
            WaitingShow(text, size, 64, SystemColors.Control,
                Color.Black, onTop, "Verdana", 12);
        }
        public static void WaitingShow(string text, int size, bool onTop, Color backColor, Color foreColor, int fontSize)
        {
            WaitingShow(text, size, 64, backColor,
                foreColor, onTop, "Verdana", fontSize);
        }
        /// <summary>
        /// The window has no control box and no taskbar entry, so it goes away only through
        /// WaitingClose or another WaitingShow call.
        /// </summary>
        public static void WaitingShow(string text, int size, int height,
            Color backColor, Color foreColor, bool onTop, string fontName, int fontSize)
        {
            // hlaška že se něco děje na pozadí
            WaitingClose();
            // WaitingClose was called first, so a previous waiting window is closed before formw
            // is pointed at the new one.
            formw = new Form();
            Label labelw = new Label();
            formw.SuspendLayout();
            // labelw
            labelw.Font = new Font(fontName, fontSize, FontStyle.Bold,
                GraphicsUnit.Point, 238);
            labelw.Text = text;
            labelw.TabIndex = 0;
            labelw.ForeColor = foreColor;
            labelw.Location = new Point(1, 1);
            labelw.TextAlign = ContentAlignment.MiddleCenter;
            // The label fills the whole client area (size by height), so the text is centered in
            // the window.
            labelw.Size = new Size(size, height);
            // formMess
            formw.BackColor = backColor;
            // The window is top-most while it is shown and painted, and only afterwards is TopMost
            // set to the caller's onTop value.
            formw.TopMost = true;
            formw.FormBorderStyle = FormBorderStyle.FixedSingle;
            formw.AutoScaleBaseSize = new Size(5, 13);
            formw.ClientSize = new Size(size, height);
            formw.ShowInTaskbar = false;
            formw.ControlBox = false;
            formw.StartPosition = FormStartPosition.CenterScreen;
            formw.Controls.Add(labelw);
            formw.ResumeLayout(false);
            formw.Show();
            // Refresh paints the label at once instead of waiting for the message loop, so the
            // text is visible even if the caller then blocks the UI thread.
            formw.Refresh();
            formw.TopMost = onTop;
            
        }
        public static void WaitingClose()
        {
            if (formw == null) return;
            formw.Close();
        }

        // hledá stránku podle jména, pokud nenajde, tak null
        public static TabPage FindTabPage(TabControl tcontrol, string name)
        {
            // Both sides are lower-cased, so the match ignores case; the first matching page is
            // returned.
            name = name.ToLower();
            foreach (TabPage page in tcontrol.TabPages)
            {
                if (page.Name.ToLower() == name)
                {
                    return page;
                }
            }
            return null;
        }

        /// <summary>
        /// Each call flips the sort order, so clicking a column header repeatedly alternates
        /// ascending and descending; a list left at SortOrder.None becomes Ascending.
        /// </summary>
        public static void SortListView(ListView lv, int column, SortDataTypes sortBy)
        {
            // dána obrácená šipka
            if (lv.Sorting == SortOrder.Ascending)
            {
                lv.Sorting = SortOrder.Descending;
            }
            else
            {
                lv.Sorting = SortOrder.Ascending;
            }
            // The order is flipped even for an empty list, but then no comparer is installed.
            if ((lv.Items == null) || (lv.Items.Count == 0)) return;
            // ještě musíme nastavit sortBy - je buď automaticky
            // nebo nastavený na něco jiného viz SortDataTypes
            if (sortBy == SortDataTypes.Autodetect)
            {
                // Only the first row's cell decides the type for the whole column; for example
                // "12.5" selects Decimal if it parses under the current culture, and "abc" fails
                // both parses and selects String.
                string text = lv.Items[0].SubItems[column].Text;
                // je to Decimal?
                bool succeeded = false;
                try
                {
                    decimal.Parse(text);
                    sortBy = SortDataTypes.Decimal;
                    succeeded = true;
                }
                catch
                {
                }
                // nebo DateTime?
                if (succeeded == false)
                {
                    try
                    {
                        DateTime.Parse(text);
                        sortBy = SortDataTypes.DateTime;
                        succeeded = true;
                    }
                    catch
                    {
                    }
                }
                // kdyby nic, tak je autodetekce String
                if (succeeded == false)
                {
                    sortBy = SortDataTypes.String;
                }
            }
            // Assigning ListViewItemSorter makes the ListView re-sort immediately with the new
            // comparer.
            switch (sortBy)
            {
                case SortDataTypes.Decimal:
                    lv.ListViewItemSorter = new ListDecimalComparer(column, lv.Sorting);
                    break;
                case SortDataTypes.DateTime:
                    lv.ListViewItemSorter = new ListDateTimeComparer(column, lv.Sorting);
                    break;
                case SortDataTypes.String:
                    lv.ListViewItemSorter = new ListStringComparer(column, lv.Sorting);
                    break;
                default:
                    return;
            }
        }

        // uzlíkovač řádků
        private class ListStringComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Index of the subitem (column) whose text is compared.
            /// </summary>
            private int col;
            /// <summary>
            /// Multiplier of 1 or -1 taken from the sort order at construction; -1 reverses every
            /// comparison result.
            /// </summary>
            private int desc = 1;
            public ListStringComparer(int column, SortOrder sort)
            {
                col = column;
                desc = 1;
                if (sort == SortOrder.Descending)
                    desc = -1;
            }
            public int Compare(object x, object y)
            {
                // Plain string.Compare, so text like "10" sorts before "9".
                return desc * string.Compare(((ListViewItem)x).SubItems[col].Text,
                    ((ListViewItem)y).SubItems[col].Text);
            }
        }
        // uzlíkovač řádků pro decimal
        private class ListDecimalComparer : System.Collections.IComparer
        {
            private int col;
            private int desc = 1;
            public ListDecimalComparer(int column, SortOrder sort)
            {
                col = column;
                desc = 1;
                if (sort == SortOrder.Descending)
                    desc = -1;
            }
            public int Compare(object x, object y)
            {
                decimal xx, yy; // co neni cislo, radi se jako 0
                decimal.TryParse(((ListViewItem)x).SubItems[col].Text, out xx);
                decimal.TryParse(((ListViewItem)y).SubItems[col].Text, out yy);
                // For example "abc" and "-5" compare as 0 and -5, so in ascending order the "-5"
                // row comes first.
                return desc * decimal.Compare(xx, yy);
            }
        }
        // uzlíkovač řádků pro DateTime
        private class ListDateTimeComparer : System.Collections.IComparer
        {
            private int col;
            private int desc = 1;
            public ListDateTimeComparer(int column, SortOrder sort)
            {
                col = column;
                desc = 1;
                if (sort == SortOrder.Descending)
                    desc = -1;
            }
            public int Compare(object x, object y)
            {
                DateTime xx, yy; // co neni datum, radi se jako DateTime.MinValue
                DateTime.TryParse(((ListViewItem)x).SubItems[col].Text, out xx);
                DateTime.TryParse(((ListViewItem)y).SubItems[col].Text, out yy);
                // Unparsed cells sort as the earliest value, so they go first in ascending order
                // and last in descending.
                return desc * DateTime.Compare(xx, yy);
            }
        }


        // Vybarví tlačítka barvou, chceš-li "obnovit", dej Color.Control
        public static void ButtonBackColor(ref System.Windows.Forms.Button btn, Color color)
        {
            // Refresh repaints the button immediately so the new color shows during long work on
            // the UI thread.
            btn.BackColor = color; btn.Refresh();
        }
        /// <summary>
        /// Restores the usual system button background.
        /// </summary>
        public static void ButtonBackColor(ref System.Windows.Forms.Button btn)
        {
            ButtonBackColor(ref btn, System.Drawing.SystemColors.Control);
        }

        /// <summary>
        /// The whole existing text is copied and reassigned, so each call rewrites the box; lines
        /// end in CRLF and with withTime look like "time : text".
        /// </summary>
        public static void LogAdd(ref TextBox tb, string text, bool withTime)
        {
            StringBuilder sb = new StringBuilder(tb.Text);
            if (withTime)
            {
                sb.AppendFormat("{0} : {1}\r\n", DateTime.Now.ToLongTimeString(), text);
            }
            else
            {
                sb.AppendFormat("{0}\r\n", text);
            }
            tb.Text = sb.ToString();
            tb.Refresh();
        }

        // přidá do logu na začátek
        public static void LogAddTop(ref TextBox tb, string text, bool withTime)
        {
            if (withTime)
            {
                text = string.Format("{0} : {1}",
                    DateTime.Now.ToLongTimeString(), text);
            }
            // The new line goes before the old text; with an empty box the result is the text
            // followed by CRLF.
            tb.Text = string.Format("{0}\r\n{1}", text, tb.Text);
            tb.Refresh();
        }

        // jde o to, zda místo nás běží nějaké jiné instance
        public static bool AppAlreadyRunning()
        {
            Process myself = Process.GetCurrentProcess();
            string name = myself.ProcessName;
            // The returned array includes this process itself, so more than one entry means
            // another instance with the same process name exists.
            Process[] processes = Process.GetProcessesByName(name);
            if (processes.Length > 1) return true;
            return false;
        }

        public static void AppSuicide()
        {
            Process myself = Process.GetCurrentProcess();
            myself.Kill();
        }

        // likvidace konkurence - vrací počet zavražděných
        public static int AppKillOthers()
        {
            Process myself = Process.GetCurrentProcess();
            int myId = myself.Id;
            // Processes are matched only by name, and the loop skips this process by its Id; the
            // returned count is the number of Kill calls made.
            Process[] processes = Process.GetProcessesByName(myself.ProcessName);
            int count = 0;
            foreach (Process p in processes)
            {
                if (p.Id != myId)
                {
                    p.Kill();
                    count += 1;
                }
            }
            return count;
        }
    } // NLWinForms
} // ZalviTo
