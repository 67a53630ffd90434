/*
 * Builds three small WinForms windows in code: a progress window for loading, an intro screen
 * closed by a click on its label or any key, and a dialog showing benchmark results. The loading
 * window has two modes. In the first, _SetItems is called once and then _RefreshProgress once per
 * item. In the second, _SetProgress sets percentages directly. Each call of either setter replaces
 * Maximum.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Archamon {
    /// <summary>
    /// Okno s prubehem nacitani hry.
    /// </summary>
    public class _Form_Loader : Form {
        private ProgressBar progress = new ProgressBar();
        private Label label = new Label();

        /// <summary>
        /// start is written to Value while Maximum is still the ProgressBar default of 100, so it
        /// must lie in 0..100.
        /// </summary>
        public _Form_Loader(int start) {
            Text = "Archamon";
            FormBorderStyle = FormBorderStyle.FixedSingle;
            // Without a ControlBox the user cannot close the window; the code that owns it calls
            // Close.
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 60);
            progress.SetBounds(10, 8, 300, 20);
            progress.Value = start;
            label.SetBounds(10, 34, 300, 20);
            label.Text = "Nahrávání...";
            Controls.Add(progress);
            Controls.Add(label);
        }

        /// <summary>Dalsi polozka nacitani</summary>
        internal void _RefreshProgress(string text) {
            // Stops at Maximum, so reporting more items than _SetItems announced does not throw.
            if (progress.Value < progress.Maximum) progress.Value++;
            label.Text = text;
            // Repaints at once instead of waiting for the message loop.
            Refresh();
        }

        /// <summary>Pocet polozek nacitani</summary>
        internal void _SetItems(int count) {
            // When count is below the current Value, WinForms lowers Value to the new Maximum;
            // Value is then reset to 0.
            progress.Maximum = count;
            progress.Value = 0;
        }

        internal void _SetProgress(int perc, string text) {
            progress.Maximum = 100;
            // perc above 100 is capped; no lower bound is applied.
            progress.Value = Math.Min(perc, 100);
            label.Text = text;
            Refresh();
        }
    }

    /// <summary>
    /// Uvodni obrazovka, zavre se klikem nebo klavesou.
    /// </summary>
    public class FormIntro : Form {
        public FormIntro() {
            Text = "Archamon";
            BackColor = Color.Black;
            ClientSize = new Size(400, 200);
            StartPosition = FormStartPosition.CenterScreen;
            Label l = new Label();
            l.Text = "ARCHAMON";
            l.ForeColor = Color.Gold;
            l.Font = new Font("Arial", 28, FontStyle.Bold);
            l.TextAlign = ContentAlignment.MiddleCenter;
            l.Dock = DockStyle.Fill;
            l.Click += (s, e) => Close();
            Controls.Add(l);
            // KeyPreview lets the form receive key presses even though the label fills it.
            KeyPreview = true;
            KeyDown += (s, e) => Close();
        }
    }

    /// <summary>
    /// Vysledek benchmarku.
    /// </summary>
    public class __EndBench : Form {
        private Label info = new Label();

        public __EndBench() {
            Text = "Archamon - výsledek testu";
            ClientSize = new Size(360, 150);
            StartPosition = FormStartPosition.CenterScreen;
            info.SetBounds(10, 10, 340, 100);
            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(140, 115, 80, 25);
            ok.Click += (s, e) => Close();
            Controls.Add(info);
            Controls.Add(ok);
        }

        public void SetInfos(string card, int textureMemory, string label, int averageFps, int totalFps) {
            // Texture memory arrives in bytes and is shown in whole MB, e.g. 268435456 gives 256.
            info.Text = string.Format("{0}\r\nGrafická karta: {1}\r\nPaměť textur: {2} MB\r\nPrůměrné FPS: {3}\r\nSoučet FPS: {4}",
                label, card, textureMemory / (1024 * 1024), averageFps, totalFps);
        }
    }
}
