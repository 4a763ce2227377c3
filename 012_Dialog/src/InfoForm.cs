/*
 * Shows a fixed-size About window with one label. Its text is built once in the constructor from
 * the application's product name and version and from folder and file values in Constants and
 * StorageFile, so it does not follow later changes to them while the window is open.
 */
using System.Drawing;
using System.Windows.Forms;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;

/// <summary>
/// About the program: its name and version and the folders and files it uses.
/// </summary>
public sealed class InfoForm : ScalingSplitForm
{
    public InfoForm()
    {
        Text = "Info";
        ClientSize = new Size(480, 170);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        var infoLabel = new Label
        {
            Dock = DockStyle.Fill,
            Padding = new Padding(10),
            Text = Application.ProductName + " " + Application.ProductVersion + "\n\n"
                + "Program folder: " + Constants.Log4OMCommunicatorApplicationPath + "\n"
                + "Data folder: " + Constants.Log4OMCommunicatorFolder + "\n"
                + "Log file: " + Constants.Log4OMCommunicatorLogFolder + StorageFile.LogFileName + "\n"
                + "Status file folder: " + StorageFile.StatusPath
        };
        // Docked to Fill with 10-pixel padding, the label uses the whole 480 by 170 client area
        // and starts a new line at each \n.
        Controls.Add(infoLabel);
    }
}
