namespace LogOMUI
{
    /// <summary>
    /// Texts of LogOMUI by name: the import window's messages and file filters, and the keyed
    /// status texts of the main window.
    /// </summary>
    internal static class Resources
    {
        internal const string FileFilterText_All_files = "All files";
        internal const string FormImport_Done_importing = "Done importing";
        internal const string FormImport_Done_title = "Import";
        internal const string FormImport_Error_during_recalculate_statistics = "Error during recalculate statistics";
        internal const string FormImport_ImportAdif_Error_saving_and_calculating = "Error saving and calculating";
        internal const string FormImport_ImportAdif_Saving_and_Recalculating = "Saving and recalculating";
        internal const string FormImport_OnSave_Error_saving_ADT_file = "Error saving file";
        internal const string FormImport_OnStart_Importing_ADIF_file = "Importing ADIF file";
        internal const string FormImport_ReadFile_Error_importing_file = "Error importing file";
        internal const string FormImport_ReadFile_Imoort_Error = "Import error";
        internal const string FormImport_ReadFile_Imoort_Error_title = "Import";
        internal const string FormImport_ReadFile_Progress_Error = "Progress error";
        internal const string FormImport_ReadFile_Reading_ADIF_file = "Reading ADIF file";
        internal const string FormImport_Recalculatestatistics = "Recalculate statistics";
        internal const string FormImport_Save_Saving_starts = "Saving starts";
        internal const string FormImport_SelectADIFDataLocation_ADIF_Files__adi__ = "ADIF Files (*.adi)|*.adi";
        internal const string FormImport_SelectADIFDataLocation_Select_an_ADIF_file_ = "Select an ADIF file";
        internal const string FormImport_Txt_Files__txt__ = "Txt Files (*.txt)|*.txt";

        /// <summary>
        /// The texts of the keyed status messages ("line16", "IOTAUpdated" ...) are not in the
        /// tree, so the key itself is returned.
        /// </summary>
        internal static string _GetString(string name)
        {
            return name;
        }
    }
}
