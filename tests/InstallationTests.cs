/*
 * Checks how a test installation is classified file by file, and that CheckFileList fails on any
 * unaccepted error or on an unreadable reference list. It also checks how the errors window
 * filters the list and records exceptions that a later start applies again. Each test loads its
 * installation and site into GlobalVars before checking.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static CheckFWHash.FundeWebFile;

namespace CheckFWHash.Tests
{
    public class InstallationTests
    {
        [Fact]
        public void CheckGivesEachFileItsStatus()
        {
            var (inst, site) = TestData.Installation(withErrors: true);
            TestData.Load(inst, site);

            Assert.Null(GlobalVars.FundeWeb.DataFileErrorMessage);
            Assert.Equal(HashStatus.OK, TestData.File_("ok.txt").Status);
            Assert.Equal(HashStatus.Error, TestData.File_("cambiado.txt").Status);
            // falta.txt is listed but absent, while desconocido.txt is on disk but not listed, so
            // GetFileList adds it as No_FundeWeb.
            Assert.Equal(HashStatus.No_Local, TestData.File_("falta.txt").Status);
            Assert.True(TestData.File_("opcional.txt").IsOptional);
            Assert.Equal(HashStatus.No_FundeWeb, TestData.File_("desconocido.txt").Status);
            // GetFileList sorts its result, so it must already be in path order.
            Assert.Equal(GlobalVars.FileList.Select(f => f.Path).OrderBy(p => p), GlobalVars.FileList.Select(f => f.Path));
            // The hash error of cambiado.txt alone is enough to fail the check.
            Assert.False(Funciones.CheckFileList());
        }

        [Fact]
        public void MissingOptionalFileIsNoError()
        {
            var (inst, site) = TestData.Installation(withErrors: false);
            TestData.Load(inst, site);

            // The optional file is still No_Local, yet CheckFileList accepts it.
            Assert.Equal(HashStatus.No_Local, TestData.File_("opcional.txt").Status);
            Assert.True(Funciones.CheckFileList());
        }

        [Fact]
        public void UnreadableReferenceListFailsTheCheck()
        {
            var (inst, site) = TestData.Installation(withErrors: false);
            File.Delete(new System.Uri(site).LocalPath + "2.1.3.txt");
            TestData.Load(inst, site);

            // GetFileList returned an empty list, and All over an empty list is true, so only the
            // non-null DataFileErrorMessage makes CheckFileList fail.
            Assert.Contains("2.1.3", GlobalVars.FundeWeb.DataFileErrorMessage);
            Assert.Empty(GlobalVars.FileList);
            Assert.False(Funciones.CheckFileList());
        }

        [Fact]
        public void ErrorsWindowFiltersAndTakesExceptions()
        {
            var (inst, site) = TestData.Installation(withErrors: true);
            TestData.Load(inst, site);
            using (var form = new frmErrores())
            {
                form.Show();
                var combo = (ComboBox)form.Controls.Find("cbErrorType", true)[0];
                var list = (ListView)form.Controls.Find("lvErrores", true)[0];
                string[] Shown() => list.Items.Cast<ListViewItem>().Select(i => Path.GetFileName(i.Text)).OrderBy(n => n).ToArray();

                // Index 0 shows every file that is not OK, opcional.txt included even though it
                // does not fail the check; indexes 1, 2 and 3 show No_FundeWeb, No_Local and
                // Error.
                Assert.Equal(new[] { "cambiado.txt", "desconocido.txt", "falta.txt", "opcional.txt" }, Shown());
                combo.SelectedIndex = 1;
                Assert.Equal(new[] { "desconocido.txt" }, Shown());
                combo.SelectedIndex = 2;
                Assert.Equal(new[] { "falta.txt" }, Shown());
                combo.SelectedIndex = 3;
                Assert.Equal(new[] { "cambiado.txt" }, Shown());

                // A double-click on every file: the hash error is not taken.
                combo.SelectedIndex = 0;
                foreach (ListViewItem item in list.Items)
                {
                    item.Selected = true;
                }
                // The handler is private, so it is called through reflection with the list as
                // sender.
                typeof(frmErrores).GetMethod("lvErrores_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { list, System.EventArgs.Empty });
                // "Todos" still shows the accepted missing file, now optional like opcional.txt.
                Assert.Equal(new[] { "cambiado.txt", "falta.txt", "opcional.txt" }, Shown());
                combo.SelectedIndex = 1;
                Assert.Empty(Shown());
                combo.SelectedIndex = 2;
                Assert.Empty(Shown());
                // cambiado.txt is still an error, so the icon keeps its error text.
                Assert.Equal("Instalación de FundeWeb con errores", GlobalVars.NotifyIcon.Text);
            }
            // Only the two accepted files were written, in no set order, hence the sort.
            Assert.Equal(new[] { "desconocido.txt", "falta.txt" }, File.ReadAllLines(GlobalVars.ExceptionsFile).OrderBy(l => l));

            // The next start applies them again; once the changed file is mended, the check passes.
            File.WriteAllText(inst + "cambiado.txt", "original");
            // The asserts below rely on the exceptions file still being there after the reload, so
            // ApplyExceptions reads it again.
            TestData.Load(inst, site);
            // desconocido.txt is OK because ApplyException accepted it; falta.txt stays No_Local
            // but is now optional.
            Assert.Equal(HashStatus.OK, TestData.File_("desconocido.txt").Status);
            Assert.True(TestData.File_("falta.txt").IsOptional);
            Assert.True(Funciones.CheckFileList());
        }
    }
}
