/*
 * Lists the files from the shared GlobalVars.FileList whose hash check did not end OK, filtered by
 * the combo box choice. Each selection change rebuilds the list from scratch. Double-clicking
 * turns the selected unknown or required missing files into exceptions, applies them, refreshes
 * the tray icon from a new CheckFileList result and rebuilds the list. Closing the window clears
 * the shared IsShowingErrors flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace CheckFWHash
{
    public partial class frmErrores : Form
    {
        public frmErrores()
        {
            InitializeComponent();
        }

        private void frmErrores_Load(object sender, EventArgs e)
        {   
            // Setting the index raises SelectedIndexChanged, so this line also fills the list for
            // the first time.
            cbErrorType.SelectedIndex = 0;
        }


        private void cbErrorType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateList();
        }

        private void UpdateList()
        {
            List<FundeWebFile> result = new List<FundeWebFile>();
            lvErrores.Items.Clear();

            // Any index outside 0 to 3 leaves result empty, which leaves the list empty.
            switch (cbErrorType.SelectedIndex)
            {
                // Shows every status other than OK, including optional missing files that case 2
                // hides.
                case 0: //Todos 
                    result = GlobalVars.FileList.FindAll(f => f.Status != FundeWebFile.HashStatus.OK);
                    break;
                case 1: //Desconocidos
                    result = GlobalVars.FileList.FindAll(f => f.Status == FundeWebFile.HashStatus.No_FundeWeb);
                    break;
                case 2: //Faltan
                    result = GlobalVars.FileList.FindAll(f => f.Status == FundeWebFile.HashStatus.No_Local && !f.IsOptional);
                    break;
                case 3: //Hash erroneo
                    result = GlobalVars.FileList.FindAll(f => f.Status == FundeWebFile.HashStatus.Error);
                    break;
            }

            foreach (FundeWebFile fw in result)
            {
                // A status with no case below leaves the Error column blank.
                string e = string.Empty;

                // The item text is the file path, and the double-click handler relies on it to
                // find the file again.
                ListViewItem item = new ListViewItem(fw.Path);
                switch (fw.Status)
                {
                    case FundeWebFile.HashStatus.Error:
                        e = "Error de hash";
                        break;
                    case FundeWebFile.HashStatus.No_FundeWeb:
                        e = "El archivo no pertenece a la instalación original de FundeWeb";
                        break;
                    case FundeWebFile.HashStatus.No_Local:
                        e = "Falta archivo de la instalación original de FundeWeb";
                        break;
                }

                item.SubItems.Add(e);
                lvErrores.Items.Add(item);
            }
        }

        private void lvErrores_DoubleClick(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in lvErrores.SelectedItems)
            {

                // Items hold only the path, so the file is looked up again in the shared list by
                // exact path.
                var fw = GlobalVars.FileList.Find(f => f.Path == lvi.Text);

                // Only unknown files and required missing files become exceptions. Hash errors and
                // optional missing files are skipped.
                if (fw.Status == FundeWebFile.HashStatus.No_FundeWeb || (fw.Status == FundeWebFile.HashStatus.No_Local && !fw.IsOptional))
                {
                    Funciones.AddException(fw);
                }
            }

            // Exceptions are applied once, after all selected files have been added, and then the
            // list is rebuilt from the updated statuses.
            Funciones.ApplyExceptions();
            Funciones.ChangeNotifyIcon(Funciones.CheckFileList());
            UpdateList();
        }

        private void btnSendLog_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the SendToDB call made on the UI thread.
            Cursor = Cursors.WaitCursor;

            Funciones.WriteToLog("Envío de datos a Base de Datos a petición del usuario desde la ventana de Errores.", false);

            Funciones.SendToDB(true);

            Cursor = Cursors.Default;
        }

        private void frmErrores_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs however the window is closed, so the flag is reset on every close.
            GlobalVars.IsShowingErrors = false;
        }
    }
}
