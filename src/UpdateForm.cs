/*
 * Lets the user paste text. On each change, every line is scanned for a base64 block of at least
 * 200 bytes whose last four bytes hold the value 5 and whose preceding four bytes equal a hash of
 * the rest. A match enables Activate and keeps the bytes. Activate skips writing when a
 * data-folder file has identical contents; otherwise it writes the block under a fresh GUID name,
 * exits and restarts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

sealed class UpdateForm : Form, ILocalizable {
    private byte[] patchFile;
    private System.ComponentModel.IContainer components;
    private TextBox textBox;
    private Button buttonActivate;

    public UpdateForm() {
        InitializeComponent();
        FormStyler.ApplyFont(this);
        if (Localizer.CurrentTexts != null) {
            ApplyResourcesWithCulture(Localizer.CurrentTexts);
        }
    }

    /// <summary>
    /// Folds the MD5 digest of the range into a 32-bit value through Guid.GetHashCode.
    /// </summary>
    private static int getHash(byte[] data, int offset, int total) {
        return new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(data, offset, total)).GetHashCode();
    }

    void ILocalizable.ApplyTranslations(Dictionary<string, string> texts) => ApplyResourcesWithCulture(texts);

    /// <summary>
    /// A control whose Tag finds no text keeps its current Text.
    /// </summary>
    public void ApplyResourcesWithCulture(Dictionary<string, string> resources) {
        foreach (Control control in enumerateCurrentAndButtons()) {
            string text = Localizer.GetText(resources, control.Tag as string, null, null);
            if (StringExtensions.HasValue(text)) {
                control.Text = text;
            }
        }
    }

    public void ExportTranslations(StringTableLogWriter resources) {
        foreach (Control control in enumerateCurrentAndButtons()) {
            resources.WriteEntry(control.Tag as string, control.Text);
        }
    }

    private IEnumerable<Control> enumerateCurrentAndButtons() {
        return new Control[] {
            this,
            buttonActivate
        };
    }

    protected override void Dispose(bool disposing) {
        if(disposing && components != null) {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        textBox = new System.Windows.Forms.TextBox();
        buttonActivate = new System.Windows.Forms.Button();
        SuspendLayout();
        // 
        // textBox
        // 
        this.textBox.Location = new System.Drawing.Point(1, 1);
        this.textBox.Multiline = true;
        this.textBox.Name = "textBox";
        this.textBox.Size = new System.Drawing.Size(282, 151);
        this.textBox.TabIndex = 0;
        this.textBox.TextChanged += (sender, e) => {
            patchFile = null;
            buttonActivate.Enabled = false;

            try {
                string text = textBox.Text;
                if (text.Length < 300) {
                    return;
                }

                foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(text, "(?m)^(;[a-zA-Z])?([0-9a-zA-Z/+=]*)(;)?\t\n")) {
                    var data = Convert.FromBase64String(match.Groups[2].Value);
                    if (data.Length < 200) {
                        continue;
                    }

                    int seed = BitConverter.ToInt32(data, data.Length - 4);
                    if (seed != 5) {
                        return;
                    }

                    int targetHash = getHash(data, 0, data.Length - 8);
                    int code = BitConverter.ToInt32(data, data.Length - 8);
                    buttonActivate.Enabled = code == targetHash;
                    if (buttonActivate.Enabled) {
                        patchFile = data;
                        break;
                    }
                }
            } catch (System.Exception arg) {
                AppLog.LogError(arg, ResourceLookup.GetString(1466));
            }
        };
        // 
        // buttonActivate
        // 
        this.buttonActivate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.buttonActivate.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.buttonActivate.Enabled = false;
        this.buttonActivate.Location = new System.Drawing.Point(208, 158);
        this.buttonActivate.Name = "buttonActivate";
        this.buttonActivate.Size = new System.Drawing.Size(75, 23);
        this.buttonActivate.TabIndex = 1;
        this.buttonActivate.Tag = "RActivate";
        this.buttonActivate.Text = "RActivate";
        this.buttonActivate.UseVisualStyleBackColor = true;
        this.buttonActivate.Click += (sender, e) => {
            if (patchFile == null) {
                return;
            }

            foreach (string filePath in FileSearch.GetFilesMatching(FilePath.ToText(SearchSettings.DataFolder), "*")) {
                try {
                    System.IO.FileInfo info = new System.IO.FileInfo(filePath);
                    if (info.Length == patchFile.Length) {
                        byte[] read = System.IO.File.ReadAllBytes(filePath);
                        if (ByteArrayComparison.CompareBytes(patchFile, read, patchFile.Length) == 0) {
                            return;
                        }
                    }
                } catch (System.Exception arg) {
                    AppLog.LogError(arg, ResourceLookup.GetString(1467));
                }
            }

            try {
                string name = "$" + Guid.NewGuid().ToString() + ".bin";
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(FilePath.ToText(SearchSettings.DataFolder), name), patchFile);
                Application.Exit();
                System.Diagnostics.Process.Start(Application.ExecutablePath);
            } catch (System.Exception ex) {
                System.Windows.Forms.MessageBox.Show(ex.Message, StringTable.Message174, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        };
        // 
        // UpdateForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(284, 186);
        this.Controls.Add(this.buttonActivate);
        this.Controls.Add(this.textBox);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.Name = "PatchingMessageBox";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Tag = "Patching";
        this.Text = "RPatching";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
