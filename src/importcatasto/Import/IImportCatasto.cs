/*
 * Declares a contract for a dialog's title, window handle, icon and result, and for showing it
 * modally; these member signatures match those of Form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ImportCatasto2
{
    /// <summary>
    /// The fixed Guid gives the interface a stable identity for COM interop.
    /// </summary>
    [Guid("318bdac0-37f2-430c-a52e-32164685f10f")]
    public interface IImportCatasto
    {
        // Properties
        string Text { get; set; }
        IntPtr Handle { get; }
        DialogResult DialogResult { get; set; }
        Icon Icon { get; set; }
        DialogResult ShowDialog();
        /// <summary>
        /// The Owner overload parents the modal dialog to another window.
        /// </summary>
        DialogResult ShowDialog(IWin32Window Owner);
    }
}
