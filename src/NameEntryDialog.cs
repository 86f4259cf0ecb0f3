/*
 * Asks the user for a profile name in a small modal dialog and exposes the result through
 * EnteredName. Each text change re-runs the same validation, which trims the text, requires 1 to
 * 32 characters and checks the allowed-character pattern, and that result enables or disables OK.
 * On validation, an error icon is shown for a non-blank invalid name. Control texts are translated
 * from the current language dictionary by Tag key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

/// <summary>Profile name input dialog.</summary>
internal sealed class NameEntryDialog : Form, ILocalizable
{
    /// <summary>
    /// Matches the whole string against word characters, space and the printable ASCII range from
    /// '!' to '~'. For example, "Work 2" matches and a tab does not. An empty string also matches,
    /// so emptiness is rejected separately.
    /// </summary>
    private const string ValidNamePattern = "^[\\w !-~]*$";

    #region cnst

    #endregion

    #region var

    #endregion

    #region init

    /// <summary>Profile name input dialog.</summary>
    /// <param name="profileName">Initial profile name.</param>
    /// <param name="labelText">Label text for the profile name prompt.</param>
    public NameEntryDialog(string profileName = "", string labelText = "")
    {
        InitializeComponent();

        FormStyler.ApplyFont(this);

        nameTextBox.Text = profileName;
        // An unchanged (empty) text raises no TextChanged, so OK is set here for the first text.
        okButton.Enabled = IsInputValid();

        // ApplyTranslations has no null check of its own, so the guard here is required.
        if (Localizer.CurrentTexts != null)
            ApplyTranslations(Localizer.CurrentTexts);

        // Applied after translation, so a caller-supplied prompt wins over the translated one.
        if (StringExtensions.HasValue(labelText))
            promptLabel.Text = labelText;
    }

    #endregion

    #region get set

    /// <summary>Gets the entered profile name.</summary>
    public string EnteredName => nameTextBox.Text;

    #endregion

    #region event handler

    private void NameTextBox_TextChanged(object sender, EventArgs e)
    {
        okButton.Enabled = IsInputValid();
    }

    /// <summary>
    /// Clears any earlier error first, so a blank entry ends with no error shown even though OK
    /// stays disabled. e.Cancel is never set, so focus can always leave the box.
    /// </summary>
    private void NameTextBox_Validating(object sender, CancelEventArgs e)
    {
        errorProvider.SetError(nameTextBox, string.Empty);
        if (StringExtensions.IsNullOrEmpty(nameTextBox.Text.Trim()))
            return;

        okButton.Enabled = IsInputValid();
        if (!okButton.Enabled)
            errorProvider.SetError(nameTextBox, StringTable.Message172);
    }

    #endregion

    #region private

    /// <summary>Validate current input text.</summary>
    /// <returns>Whether valid.</returns>
    private bool IsInputValid()
    {
        // Trimming means "  ab  " is judged as "ab", and a name of only spaces counts as empty.
        var text = nameTextBox.Text.Trim();
        // MaxLength already caps typed input at 32, but this check also covers text assigned from
        // code.
        if (StringExtensions.IsNullOrEmpty(text) || (text.Length > 32))
            return false;

        return Regex.IsMatch(text, ValidNamePattern);
    }

    /// <summary>Gets localizable controls.</summary>
    /// <returns>Localizable controls.</returns>
    private IEnumerable<Control> GetLocalizableControls()
    {
        return new Control[]
        {
            this,
            okButton,
            cancelButton,
            promptLabel
        };
    }

    #endregion

    #region ILocalizable interface

    /// <summary>Apply text from a language dictionary to controls.</summary>
    /// <param name="texts">Dictionary loaded from language file.</param>
    public void ApplyTranslations(Dictionary<string, string> texts)
    {
        foreach (var c in GetLocalizableControls())
        {
            var translation = Localizer.GetText(texts, c.Tag as string, null, null);
            if (StringExtensions.HasValue(translation))
                c.Text = translation;
        }
    }

    /// <summary>Save text of localizable controls to a language builder.</summary>
    /// <param name="builder">Builder used for the language file output.</param>
    public void ExportTranslations(StringTableLogWriter builder)
    {
        foreach (var c in GetLocalizableControls())
            builder.WriteEntry(c.Tag as string, c.Text);
    }

    #endregion

    #region designer

    private IContainer components;
    private Label promptLabel;
    private TextBox nameTextBox;
    private Button okButton;
    private Button cancelButton;
    private ErrorProvider errorProvider;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// The error provider is created inside the components container, so disposing that container
    /// in Dispose also disposes the provider.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        promptLabel = new Label();
        nameTextBox = new TextBox();
        okButton = new Button();
        cancelButton = new Button();
        errorProvider = new ErrorProvider(components);
        ((ISupportInitialize)errorProvider).BeginInit();
        SuspendLayout();
        //
        // promptLabel
        //
        promptLabel.AutoSize = true;
        promptLabel.Font = new Font(ResourceLookup.GetString(1824), 9f, FontStyle.Bold, GraphicsUnit.Point);
        promptLabel.Location = new Point(13, 4);
        promptLabel.Margin = new Padding(4, 0, 4, 0);
        promptLabel.Name = "";
        promptLabel.Padding = new Padding(0, 5, 0, 0);
        promptLabel.Size = new Size(81, 20);
        promptLabel.TabIndex = 0;
        promptLabel.Tag = ResourceLookup.GetString(663);
        promptLabel.Text = ResourceLookup.GetString(664);
        //
        // nameTextBox
        //
        nameTextBox.Location = new Point(13, 32);
        nameTextBox.Margin = new Padding(4, 3, 29, 3);
        nameTextBox.MaxLength = 32;
        nameTextBox.Name = "";
        nameTextBox.Size = new Size(303, 23);
        nameTextBox.TabIndex = 1;
        nameTextBox.TextChanged += NameTextBox_TextChanged;
        nameTextBox.Validating += NameTextBox_Validating;
        //
        // okButton
        //
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(13, 64);
        okButton.Margin = new Padding(4, 3, 4, 3);
        okButton.Name = "";
        okButton.Size = new Size(88, 27);
        okButton.TabIndex = 2;
        okButton.Tag = ResourceLookup.GetString(379);
        okButton.Text = ResourceLookup.GetString(379);
        okButton.UseVisualStyleBackColor = true;
        //
        // cancelButton
        //
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(228, 64);
        cancelButton.Margin = new Padding(4, 3, 4, 3);
        cancelButton.Name = "";
        cancelButton.Size = new Size(88, 27);
        cancelButton.TabIndex = 3;
        cancelButton.Tag = ResourceLookup.GetString(381);
        cancelButton.Text = ResourceLookup.GetString(381);
        cancelButton.UseVisualStyleBackColor = true;
        //
        // errorProvider
        //
        errorProvider.ContainerControl = this;
        //
        // NameEntryDialog
        //
        AcceptButton = okButton;
        AutoScaleDimensions = new SizeF(7f, 15f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = cancelButton;
        ClientSize = new Size(331, 96);
        Controls.Add(promptLabel);
        Controls.Add(cancelButton);
        Controls.Add(nameTextBox);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Margin = new Padding(4, 3, 4, 3);
        Name = ResourceLookup.GetString(1869);
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ((ISupportInitialize)errorProvider).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
