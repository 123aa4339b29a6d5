/*
 * Thin wrappers around the WinForms open-file, save-file and folder-browser dialogs. Each one
 * builds a dialog and applies the filter and title, or an initial path. It then shows the dialog
 * modally and hands back the selection. The using block disposes the dialog before the caller gets
 * the string.
 */
namespace BrinoNor.Nfe
{
    public static class Helpers
    {
        /// <summary>
        /// Returns the single chosen path, or null on Cancel. Passing checkFileExists as false lets
        /// the user type a name that does not exist yet, but the folder must still exist.
        /// </summary>
        public static string OpenFile(string filters, string title = "Abrir", bool checkFileExists = true)
        {
            using (var openDialog = new OpenFileDialog())
            {
                openDialog.CheckPathExists = true;
                openDialog.CheckFileExists = checkFileExists;
                openDialog.Multiselect = false;
                openDialog.Filter = filters;
                openDialog.Title = title;

                if (openDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return null;
                }

                return openDialog.FileName;
            }
        }

        /// <summary>
        /// Works like OpenFile but with multiselect on, returning every chosen path, or null on
        /// Cancel.
        /// </summary>
        public static string[] OpenFiles(string filters, string title = "Abrir")
        {
            using (var openDialog = new OpenFileDialog())
            {
                openDialog.CheckPathExists = true;
                openDialog.CheckFileExists = true;
                openDialog.Multiselect = true;
                openDialog.Filter = filters;
                openDialog.Title = title;

                if (openDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return null;
                }

                return openDialog.FileNames;
            }
        }

        public static string SaveFile(string filters, string title = "Salvar")
        {
            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.CheckPathExists = true;
                saveDialog.Filter = filters;
                saveDialog.Title = title;

                if (saveDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return null;
                }

                return saveDialog.FileName;
            }
        }

        public static string SelectFolder(string initialPath = "")
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(initialPath))
                {
                    folderBrowserDialog.SelectedPath = initialPath;
                }

                folderBrowserDialog.ShowNewFolderButton = true;

                // Cancel yields string.Empty here, not null as in the file dialogs, so callers
                // must test with IsNullOrEmpty.
                if (folderBrowserDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return string.Empty;
                }

                return folderBrowserDialog.SelectedPath;
            }
        }
    }

}
