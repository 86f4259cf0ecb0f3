/*
 * Shows a modal update-confirmation dialog with release notes, a skip-this-version check box, a
 * website button and Yes/Cancel buttons. ShowLicenseDialog builds the dialog, fills it from the
 * remote release data and returns the button the user chose. Checking the box writes the trimmed
 * version prefix to SearchSettings.Instance.LanguageName, and unchecking it clears that setting.
 * Control texts come from the current language dictionary, with each control's Tag used as the
 * key.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

/// <summary>Update confirmation dialog.</summary>
internal sealed class LicenseDialog : Form, ILocalizable
{
    #region cnst

    #endregion

    #region var

    /// <summary>Version prefix remembered when the check box is checked.</summary>
    private string skippedVersion = string.Empty;

    #endregion

    #region properties

    /// <summary>Gets or sets whether the shown version is to be skipped.</summary>
    private bool SkipVersion
    {
        get { return skipVersionCheckBox.Checked; }
        set { skipVersionCheckBox.Checked = value; }
    }

    #endregion

    #region init

    /// <summary>Update confirmation dialog.</summary>
    /// <param name="langInitOnly">Whether to only initialize language resources.</param>
    public LicenseDialog(bool langInitOnly=false)
    {
        // Controls must exist before translations and fonts are applied to them.
        InitializeComponent();

        // CurrentTexts may be null, and ApplyTranslations then leaves the default texts in place.
        ApplyTranslations(Localizer.CurrentTexts);
        FormStyler.ApplyFont(this);
    }

    #endregion

    #region event handler

    /// <summary>
    /// Stores skippedVersion while checked and an empty string when unchecked, so the setting never
    /// holds a stale prefix.
    /// </summary>
    private void SkipVersionCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        SearchSettings.Instance.LanguageName = skipVersionCheckBox.Checked ? skippedVersion : string.Empty;
    }

    /// <summary>
    /// Builds the address from the app folder path and resource suffixes, adding one more segment
    /// for the alternate language. Any failure is shown and logged instead of closing the dialog.
    /// </summary>
    private void WebsiteButton_Click(object sender, EventArgs e)
    {
        try
        {
            var url = UpdateChecker.AppFolderPath;
            if (Localizer.UsesAlternateLanguage())
                url += ResourceLookup.GetString(225);

            // UseShellExecute lets the shell pick the handler for the address; without it
            // Process.Start would try to run it as an executable.
            Process.Start(new ProcessStartInfo(url + ResourceLookup.GetString(1870)) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
            AppLog.LogError(ex, ResourceLookup.GetString(202) + UpdateChecker.AppFolderPath + ResourceLookup.GetString(1871));
        }
    }

    #endregion

    #region private

    /// <summary>Gets localizable controls.</summary>
    /// <returns>Localizable controls.</returns>
    private IEnumerable<Control> GetLocalizableControls()
    {
        // The same list drives both import and export, so keys and texts stay paired.
        return new Control[]
        {
            this,
            websiteButton,
            yesButton,
            cancelButton,
            skipVersionCheckBox,
            infoLabel
        };
    }

    #endregion

    #region ILocalizable interface

    /// <summary>Apply text from a language dictionary to controls.</summary>
    /// <param name="texts">Dictionary loaded from language file.</param>
    public void ApplyTranslations(Dictionary<string, string> texts)
    {
        // A null dictionary leaves every control's designer text unchanged.
        if (texts == null)
            return;

        foreach (var c in GetLocalizableControls())
        {
            var s = Localizer.GetText(texts, c.Tag as string, null, null);
            // Only non-empty translations replace a text, so missing keys keep their defaults.
            if (StringExtensions.HasValue(s))
                c.Text = s;
        }
    }

    /// <summary>Save text of localizable controls to a language builder.</summary>
    /// <param name="builder">Builder used for the language file output.</param>
    public void ExportTranslations(StringTableLogWriter builder)
    {
        // Writes each control's Tag as the key and its current Text as the value.
        foreach (var c in GetLocalizableControls())
            builder.WriteEntry(c.Tag as string, c.Text);
    }

    #endregion

    /// <summary>Shows the update confirmation dialog.</summary>
    /// <param name="releaseNotes">Release notes (RTF or plain text).</param>
    /// <param name="headerText">Text shown above the release notes.</param>
    /// <param name="supportedVersion">Raw supported-version string (e.g. "10.5.*").</param>
    /// <param name="remoteVersion">Remote release version.</param>
    public static DialogResult ShowLicenseDialog(string releaseNotes, string headerText, string supportedVersion, Version remoteVersion)
    {
        // Drops trailing wildcard and dot characters, so "10.5.*" becomes "10.5"; this prefix is
        // what the skip setting stores and compares against.
        var ss = supportedVersion.TrimEnd('*', '.');
        using var dlg = new LicenseDialog();
        dlg.headerLabel.Text = headerText;
        // Set before Checked, because changing Checked raises the handler that writes
        // skippedVersion back to the setting.
        dlg.skippedVersion = ss;
        dlg.Text = string.Format(CultureInfo.InvariantCulture, StringTable.Message063, supportedVersion.Trim('*', '.'));
        dlg.skipVersionCheckBox.Checked = SearchSettings.Instance.LanguageName == ss;
        // Yes stays disabled unless the version test below enables it.
        dlg.yesButton.Enabled = false;

        // Notes starting with the resource marker are loaded as RTF; anything else is shown as
        // plain text.
        if (releaseNotes.StartsWith(ResourceLookup.GetString(175), StringComparison.Ordinal))
            dlg.notesRichTextBox.Rtf = releaseNotes;
        else
            dlg.notesRichTextBox.Text = releaseNotes;

        var assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        // Yes is enabled only for a remote major version above 1 whose major.minor matches this
        // assembly's and when supportedVersion has no trailing "*". Example: remote 10.5.2 with
        // assembly 10.5.0 and "10.5" enables it, while "10.5.*" keeps it disabled.
        if (remoteVersion != null && assemblyVersion != null && remoteVersion.Major > 1)
            dlg.yesButton.Enabled = (remoteVersion.ToString(2) == assemblyVersion.ToString(2)) && (!supportedVersion.EndsWith("*"));

        return dlg.ShowDialog();
    }

    #region designer

    private IContainer components;
    private RichTextBox notesRichTextBox;
    private Button cancelButton;
    private Button yesButton;
    private CheckBox skipVersionCheckBox;
    private FlowLayoutPanel buttonPanel;
    private Button websiteButton;
    private Label headerLabel;
    private Panel infoPanel;
    private Label infoLabel;
    private Panel extraPanel;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// The button panel flows right to left, so Cancel sits rightmost, followed by Yes, the info
    /// panel and the website button.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ComponentResourceManager(typeof(LicenseDialog));
        notesRichTextBox = new RichTextBox();
        cancelButton = new Button();
        yesButton = new Button();
        skipVersionCheckBox = new CheckBox();
        buttonPanel = new FlowLayoutPanel();
        infoPanel = new Panel();
        infoLabel = new Label();
        websiteButton = new Button();
        headerLabel = new Label();
        extraPanel = new Panel();
        buttonPanel.SuspendLayout();
        infoPanel.SuspendLayout();
        SuspendLayout();
        //
        // notesRichTextBox
        //
        notesRichTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        notesRichTextBox.BackColor = SystemColors.Window;
        notesRichTextBox.Location = new Point(12, 52);
        notesRichTextBox.Name = "";
        notesRichTextBox.ReadOnly = true;
        notesRichTextBox.Size = new Size(728, 260);
        notesRichTextBox.TabIndex = 0;
        notesRichTextBox.Text = "";
        //
        // cancelButton
        //
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.AutoSize = true;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(650, 3);
        cancelButton.Name = "";
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 1;
        cancelButton.Tag = ResourceLookup.GetString(381);
        cancelButton.Text = ResourceLookup.GetString(381);
        cancelButton.UseVisualStyleBackColor = true;
        //
        // yesButton
        //
        yesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        yesButton.AutoSize = true;
        yesButton.DialogResult = DialogResult.Yes;
        yesButton.Location = new Point(491, 3);
        yesButton.MinimumSize = new Size(75, 0);
        yesButton.Name = "";
        yesButton.Size = new Size(153, 23);
        yesButton.TabIndex = 2;
        yesButton.Tag = ResourceLookup.GetString(1872);
        yesButton.Text = ResourceLookup.GetString(1872);
        yesButton.UseVisualStyleBackColor = true;
        //
        // skipVersionCheckBox
        //
        skipVersionCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        skipVersionCheckBox.AutoSize = true;
        skipVersionCheckBox.Location = new Point(12, 414);
        skipVersionCheckBox.Name = "";
        skipVersionCheckBox.Size = new Size(171, 17);
        skipVersionCheckBox.TabIndex = 3;
        skipVersionCheckBox.Tag = ResourceLookup.GetString(1873);
        skipVersionCheckBox.Text = ResourceLookup.GetString(1874);
        skipVersionCheckBox.UseVisualStyleBackColor = true;
        skipVersionCheckBox.CheckedChanged += SkipVersionCheckBox_CheckedChanged;
        //
        // buttonPanel
        //
        buttonPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        buttonPanel.Controls.Add(cancelButton);
        buttonPanel.Controls.Add(yesButton);
        buttonPanel.Controls.Add(infoPanel);
        buttonPanel.Controls.Add(websiteButton);
        buttonPanel.FlowDirection = FlowDirection.RightToLeft;
        buttonPanel.Location = new Point(12, 440);
        buttonPanel.Name = "";
        buttonPanel.Size = new Size(728, 33);
        buttonPanel.TabIndex = 4;
        //
        // infoPanel
        //
        infoPanel.AutoSize = true;
        infoPanel.Controls.Add(infoLabel);
        infoPanel.Location = new Point(463, 3);
        infoPanel.Name = "";
        infoPanel.Size = new Size(22, 18);
        infoPanel.TabIndex = 3;
        //
        // infoLabel
        //
        infoLabel.AutoSize = true;
        infoLabel.Location = new Point(3, 5);
        infoLabel.Name = "";
        infoLabel.Size = new Size(16, 13);
        infoLabel.TabIndex = 0;
        infoLabel.Tag = ResourceLookup.GetString(1449);
        infoLabel.Text = ResourceLookup.GetString(1449);
        //
        // websiteButton
        //
        websiteButton.AutoSize = true;
        websiteButton.Font = new Font(ResourceLookup.GetString(1406), 8.25f, FontStyle.Underline, GraphicsUnit.Point, 204);
        websiteButton.ForeColor = Color.Blue;
        websiteButton.Location = new Point(317, 3);
        websiteButton.MinimumSize = new Size(80, 0);
        websiteButton.Name = "";
        websiteButton.Size = new Size(140, 23);
        websiteButton.TabIndex = 4;
        websiteButton.Tag = ResourceLookup.GetString(1875);
        websiteButton.Text = ResourceLookup.GetString(1876);
        websiteButton.UseVisualStyleBackColor = true;
        websiteButton.Click += WebsiteButton_Click;
        //
        // headerLabel
        //
        headerLabel.AutoSize = true;
        headerLabel.Location = new Point(13, 13);
        headerLabel.Name = "";
        headerLabel.Size = new Size(28, 13);
        headerLabel.TabIndex = 5;
        headerLabel.Text = ResourceLookup.GetString(1877);
        //
        // extraPanel
        //
        extraPanel.Location = new Point(12, 318);
        extraPanel.Name = "";
        extraPanel.Size = new Size(728, 90);
        extraPanel.TabIndex = 6;
        //
        // LicenseDialog
        //
        AcceptButton = yesButton;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new Size(752, 475);
        Controls.Add(extraPanel);
        Controls.Add(headerLabel);
        Controls.Add(buttonPanel);
        Controls.Add(skipVersionCheckBox);
        Controls.Add(notesRichTextBox);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Icon = (Icon)resources.GetObject(ResourceLookup.GetString(1878));
        Name = ResourceLookup.GetString(1879);
        StartPosition = FormStartPosition.CenterScreen;
        Text = ResourceLookup.GetString(1879);
        buttonPanel.ResumeLayout(false);
        buttonPanel.PerformLayout();
        infoPanel.ResumeLayout(false);
        infoPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
