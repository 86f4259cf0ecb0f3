using System;
using System.Windows.Forms;

/// <summary>
/// The main window's Help menu: the update check (the update dialog, download and install through
/// <see cref="UpdateChecker"/>, and the manifest update of data files) and the offline activation
/// dialog <see cref="UpdateForm"/>.
/// </summary>
internal sealed partial class FormStyler
{
    /// <summary>
    /// Help > Check for updates: asks the update server for a newer version and shows the answer;
    /// alongside, the manifest request downloads the data files the server lists.
    /// </summary>
    private void CheckForUpdates()
    {
        var checker = new UpdateChecker();
        // A non-null state makes it a user's check, which also offers a version marked as skipped.
        // The reply arrives on a pool thread.
        checker.SendRequestInBackground(this, string.Empty, state => BeginInvoke((Action)(() => RunCommand(() => ShowUpdate(checker)))));
        checker.StartRequestUpdateInfo();
    }

    /// <summary>
    /// Shows the update dialog for the version found (or tells that there is none); Yes installs
    /// the package, downloading it first unless it is already downloaded.
    /// </summary>
    private void ShowUpdate(UpdateChecker checker)
    {
        var available = MiscExtensions.ToShortString(checker.AvailableVersion);
        if (checker.AvailableVersion == null)
        {
            ShowMessage("No newer version is available. This is version " + ProductInfo.VersionNumber + ".");
            return;
        }

        var header = "Version " + available + " is available. This is version " + ProductInfo.VersionNumber + ".";
        if (LicenseDialog.ShowLicenseDialog(string.Join("\n", checker.ReleaseNotes), header, checker.AvailableVersionTag, checker.AvailableVersion) != DialogResult.Yes)
            return;

        if (checker.TryFindDownloadedUpdate())
            InstallUpdate(checker);
        else
            checker.DownloadUpdate(saved => BeginInvoke((Action)(() =>
            {
                if (saved)
                    RunCommand(() => InstallUpdate(checker));
            })));
    }

    /// <summary>Installs the downloaded package; the installer or the new program takes over, so this one closes.</summary>
    private void InstallUpdate(UpdateChecker checker)
    {
        if (checker.InstallDownloadedUpdate() && !IsDisposed)
            Close();
    }

    /// <summary>Help > Activate: the dialog that takes a pasted activation or patch text.</summary>
    private void ShowActivation()
    {
        using (var form = new UpdateForm())
            form.ShowDialog(this);
    }
}
