/*
 * Opens the test console form with the working directory moved to the test binaries' folder,
 * presses its first button, then reads private controls through reflection to check the log, the
 * info text and the picture box.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ArchamonTests
{
    public class TextureConsoleTests
    {
        [Fact]
        public void ConsoleButtonLoadsAllFourFormatsWithoutErrors()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;   // program bere hrad.* z aktualni slozky
            try
            {
                Archamon._FormTestovaciConsole form = new Archamon._FormTestovaciConsole();
                // Reads private instance fields by name; a misspelled name makes GetField return
                // null, so GetValue throws a NullReferenceException.
                Func<string, object> field = n => typeof(Archamon._FormTestovaciConsole)
                    .GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Show();
                ((Button)field("button1")).PerformClick();
                string log = ((TextBox)field("tbLog")).Text;
                Assert.True(log.Contains("=== Celkovy pocet chyb: 0"), log);
                Assert.DoesNotContain("CHYBA", log);
                Assert.Equal("is_alpha: False, size: 128x96", ((TextBox)field("tbInfo")).Text);
                Assert.NotNull(((PictureBox)field("pictureBox1")).Image);
                form.Close();
            }
            finally
            {
                // Runs even when an assertion throws, so later tests in the same process keep the
                // original working directory.
                Environment.CurrentDirectory = cwd;
            }
        }
    }
}
