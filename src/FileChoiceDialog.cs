/*
 * Shows a modal dialog where the user picks or types a file name and chooses one of two radio
 * options. The caller reads SelectedFile and FirstOptionSelected after it closes. The constructor
 * builds the controls, then applies the font, then any loaded translations, and then fills the
 * combo box with the given names. GetLocalizableControls supplies the control list to both
 * ApplyTranslations and ExportTranslations, and each control's Tag string is its dictionary key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

/// <summary>File selection dialog.</summary>
internal sealed class FileChoiceDialog : Form, ILocalizable
{
    #region cnst

    #endregion

    #region var

    #endregion

    #region properties

    /// <summary>
    /// The first option is checked in the designer, so this is true unless the user picks the
    /// second.
    /// </summary>
    public bool FirstOptionSelected => firstOptionRadioButton.Checked;
    /// <summary>
    /// The combo box is editable, so this returns typed text, which may not be one of the offered
    /// names.
    /// </summary>
    public string SelectedFile => fileComboBox.Text;

    #endregion

    #region init

    /// <param name="fileNames">File names offered for selection.</param>
    public FileChoiceDialog(IEnumerable<string> fileNames)
    {
        // Must run first, because every later step reads or writes the control fields this
        // creates.
        InitializeComponent();

        FormStyler.ApplyFont(this);

        // ApplyTranslations here has no null check, so it is only called with a loaded dictionary.
        if (Localizer.CurrentTexts != null)
            ApplyTranslations(Localizer.CurrentTexts);

        if (fileNames != null)
        {
            // Items.Contains compares strings with Equals, which is case-sensitive, so names that
            // differ only in case are both kept.
            foreach (var fileName in fileNames)
            {
                // Skips null or empty names and exact duplicates, keeping the first occurrence's
                // order.
                if (StringExtensions.HasValue(fileName) && (!fileComboBox.Items.Contains(fileName)))
                    fileComboBox.Items.Add(fileName);
            }

            // Preselects the first name so SelectedFile is not empty when names were given. A null
            // or empty list leaves the box blank.
            if (fileComboBox.Items.Count > 0)
                fileComboBox.SelectedIndex = 0;
        }
    }

    #endregion

    #region event handler

    

    #endregion

    #region private

    /// <summary>Gets localizable controls.</summary>
    /// <returns>Localizable controls.</returns>
    private IEnumerable<Control> GetLocalizableControls()
    {
        // A control added to this array is translated and exported under its Tag. fileComboBox is
        // not in the list, so its items and typed text are never overwritten.
        return new Control[]
        {
            this,
            okButton,
            cancelButton,
            fileLabel,
            optionsGroupBox,
            firstOptionRadioButton,
            secondOptionRadioButton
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
            // A control whose Tag is not a string passes a null key.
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
    private Label fileLabel;
    private ComboBox fileComboBox;
    private Button okButton;
    private GroupBox optionsGroupBox;
    private RadioButton secondOptionRadioButton;
    private RadioButton firstOptionRadioButton;
    private Button cancelButton;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// Anchors let the combo box and group box widen with the form while the buttons stay at the
    /// bottom right. AcceptButton and CancelButton make Enter and Esc close the form as OK or
    /// Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        fileLabel = new Label();
        fileComboBox = new ComboBox();
        okButton = new Button();
        optionsGroupBox = new GroupBox();
        secondOptionRadioButton = new RadioButton();
        firstOptionRadioButton = new RadioButton();
        cancelButton = new Button();
        optionsGroupBox.SuspendLayout();
        SuspendLayout();
        //
        // fileLabel
        //
        fileLabel.AutoSize = true;
        fileLabel.Location = new Point(9, 9);
        fileLabel.Name = "";
        fileLabel.Size = new Size(61, 13);
        fileLabel.TabIndex = 0;
        fileLabel.Tag = ResourceLookup.GetString(1880);
        fileLabel.Text = ResourceLookup.GetString(1881);
        //
        // fileComboBox
        //
        fileComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        fileComboBox.FlatStyle = FlatStyle.Flat;
        fileComboBox.FormattingEnabled = true;
        fileComboBox.Location = new Point(12, 25);
        fileComboBox.Name = "";
        fileComboBox.Size = new Size(388, 21);
        fileComboBox.TabIndex = 1;
        //
        // okButton
        //
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(244, 125);
        okButton.Name = "";
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 3;
        okButton.Tag = ResourceLookup.GetString(379);
        okButton.Text = ResourceLookup.GetString(379);
        okButton.UseVisualStyleBackColor = true;
        //
        // optionsGroupBox
        //
        optionsGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        optionsGroupBox.Controls.Add(secondOptionRadioButton);
        optionsGroupBox.Controls.Add(firstOptionRadioButton);
        optionsGroupBox.FlatStyle = FlatStyle.Flat;
        optionsGroupBox.Location = new Point(12, 52);
        optionsGroupBox.Name = "";
        optionsGroupBox.Size = new Size(388, 67);
        optionsGroupBox.TabIndex = 2;
        optionsGroupBox.TabStop = false;
        optionsGroupBox.Tag = ResourceLookup.GetString(1882);
        optionsGroupBox.Text = ResourceLookup.GetString(1883);
        //
        // secondOptionRadioButton
        //
        secondOptionRadioButton.AutoSize = true;
        secondOptionRadioButton.FlatStyle = FlatStyle.Flat;
        secondOptionRadioButton.Location = new Point(6, 42);
        secondOptionRadioButton.Name = "";
        secondOptionRadioButton.Size = new Size(110, 17);
        secondOptionRadioButton.TabIndex = 1;
        secondOptionRadioButton.Tag = ResourceLookup.GetString(1884);
        secondOptionRadioButton.Text = ResourceLookup.GetString(1885);
        secondOptionRadioButton.UseVisualStyleBackColor = true;
        //
        // firstOptionRadioButton
        //
        firstOptionRadioButton.AutoSize = true;
        firstOptionRadioButton.Checked = true;
        firstOptionRadioButton.FlatStyle = FlatStyle.Flat;
        firstOptionRadioButton.Location = new Point(6, 19);
        firstOptionRadioButton.Name = "";
        firstOptionRadioButton.Size = new Size(56, 17);
        firstOptionRadioButton.TabIndex = 0;
        firstOptionRadioButton.TabStop = true;
        firstOptionRadioButton.Tag = ResourceLookup.GetString(1886);
        firstOptionRadioButton.Text = ResourceLookup.GetString(1887);
        firstOptionRadioButton.UseVisualStyleBackColor = true;
        //
        // cancelButton
        //
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(325, 125);
        cancelButton.Name = "";
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 4;
        cancelButton.Tag = ResourceLookup.GetString(381);
        cancelButton.Text = ResourceLookup.GetString(381);
        cancelButton.UseVisualStyleBackColor = true;
        //
        // FileChoiceDialog
        //
        AcceptButton = okButton;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        CancelButton = cancelButton;
        ClientSize = new Size(408, 153);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        Controls.Add(optionsGroupBox);
        Controls.Add(fileComboBox);
        Controls.Add(fileLabel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Name = ResourceLookup.GetString(1888);
        StartPosition = FormStartPosition.CenterParent;
        Tag = ResourceLookup.GetString(1889);
        Text = ResourceLookup.GetString(1890);
        optionsGroupBox.ResumeLayout(false);
        optionsGroupBox.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
