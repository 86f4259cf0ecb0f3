using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

partial class ConfigForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.inpuTextBox = new System.Windows.Forms.TextBox();
        this.hideOkButton = new System.Windows.Forms.CheckBox();
        this.okButton = new System.Windows.Forms.Button();
        this.newLineButton = new System.Windows.Forms.Button();
        this.tools_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.clearCommandsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.addNewLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.clearNewLineCharsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.aheadSlashCharsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.logTextBox = new System.Windows.Forms.TextBox();
        this.inputFieldToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.aboutmenuStrip = new System.Windows.Forms.MenuStrip();
        this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.askMeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.panel1 = new System.Windows.Forms.Panel();
        this.timer1 = new System.Windows.Forms.Timer(this.components);
        this.tools_contextMenuStrip.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.aboutmenuStrip.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // inpuTextBox
        // 
        this.inpuTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.inpuTextBox.Location = new System.Drawing.Point(0, 0);
        this.inpuTextBox.Multiline = true;
        this.inpuTextBox.Name = "inpuTextBox";
        this.inpuTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.inpuTextBox.Size = new System.Drawing.Size(365, 286);
        this.inpuTextBox.TabIndex = 0;
        this.inpuTextBox.WordWrap = false;
        this.inpuTextBox.TextChanged += new System.EventHandler(this.inpuTextBox_TextChanged);
        // 
        // hideOkButton
        // 
        this.hideOkButton.AutoSize = true;
        this.hideOkButton.Location = new System.Drawing.Point(3, 6);
        this.hideOkButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
        this.hideOkButton.Name = "hideOkButton";
        this.hideOkButton.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
        this.hideOkButton.Size = new System.Drawing.Size(94, 17);
        this.hideOkButton.TabIndex = 1;
        this.hideOkButton.Tag = LangResKeys.onlyFoundDuplicate;
        this.hideOkButton.Text = "Only duplicate.";
        this.inputFieldToolTip.SetToolTip(this.hideOkButton, "Save time by not displaying the results of images determined to be non-duplicates " +
    "when viewing duplicates.");
        this.hideOkButton.UseVisualStyleBackColor = true;
        this.hideOkButton.CheckedChanged += new System.EventHandler((object sender, EventArgs e) =>
        {
            if (mainModel == null)
            {
                return;
            }
            mainModel.IsHideOk = hideOkButton.Checked;
        });
        // 
        // okButton
        // 
        this.okButton.AutoSize = true;
        this.okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.okButton.Image = ImageResources.Bitmap60;
        this.okButton.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
        this.okButton.Location = new System.Drawing.Point(103, 3);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(81, 23);
        this.okButton.TabIndex = 2;
        this.okButton.Tag = LangResKeys.run;
        this.okButton.Text = "&RUN";
        this.okButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.okButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new System.EventHandler(this.PlayButton_Click);
        // 
        // newLineButton
        // 
        this.newLineButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.newLineButton.ContextMenuStrip = this.tools_contextMenuStrip;
        this.newLineButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
        this.newLineButton.Location = new System.Drawing.Point(330, 3);
        this.newLineButton.Name = "newLineButton";
        this.newLineButton.Size = new System.Drawing.Size(32, 23);
        this.newLineButton.TabIndex = 2;
        this.newLineButton.Text = "≡";
        this.inputFieldToolTip.SetToolTip(this.newLineButton, "context menu");
        this.newLineButton.UseVisualStyleBackColor = true;
        this.newLineButton.Visible = false;
        this.newLineButton.Click += new System.EventHandler((object sender, EventArgs e) =>
        {
            if (newLineButton.Parent == null)
            {
                return;
            }
            var screenPoint = newLineButton.Parent.PointToScreen(
                new Point(newLineButton.Left, newLineButton.Bottom)
            );
            tools_contextMenuStrip.Show(screenPoint);
        });
        // 
        // tools_contextMenuStrip
        // 
        this.tools_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.clearCommandsToolStripMenuItem,
        this.addNewLineToolStripMenuItem,
        this.clearNewLineCharsToolStripMenuItem,
        this.aheadSlashCharsToolStripMenuItem});
        this.tools_contextMenuStrip.Name = "tools_contextMenuStrip";
        this.tools_contextMenuStrip.Size = new System.Drawing.Size(206, 114);
        this.tools_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler((object sender, CancelEventArgs e) =>
        {
            foreach (var item in tools_contextMenuStrip.Items.OfType<ToolStripItem>())
            {
                item.Enabled = StringExtensions.IsNullOrWhiteSpace(inpuTextBox.Text) == false;
            }
        });
        // 
        // clearCommandsToolStripMenuItem
        // 
        this.clearCommandsToolStripMenuItem.Name = "clearCommandsToolStripMenuItem";
        this.clearCommandsToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.clearCommandsToolStripMenuItem.Tag = LangResKeys.run;
        this.clearCommandsToolStripMenuItem.Text = "View Duplicates";
        this.clearCommandsToolStripMenuItem.Click += new System.EventHandler(this.PlayButton_Click);
        // 
        // addNewLineToolStripMenuItem
        // 
        this.addNewLineToolStripMenuItem.Name = "addNewLineToolStripMenuItem";
        this.addNewLineToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.addNewLineToolStripMenuItem.Text = "Cancel";
        this.addNewLineToolStripMenuItem.Visible = false;
        this.addNewLineToolStripMenuItem.Click += new System.EventHandler((object sender, EventArgs e) =>
        {
            if (mainModel == null)
            {
                return;
            }

            hideOkButton.Checked = false;
            logTextBox.Text = string.Empty;
            if (mainModel.RunCommands(inpuTextBox.SelectedText, true, AppendLog))
            {
                AppendLog(StringTable.Message246);
            }
        });
        // 
        // clearNewLineCharsToolStripMenuItem
        // 
        this.clearNewLineCharsToolStripMenuItem.Name = "clearNewLineCharsToolStripMenuItem";
        this.clearNewLineCharsToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.clearNewLineCharsToolStripMenuItem.Tag = LangResKeys.clear;
        this.clearNewLineCharsToolStripMenuItem.Text = "&CLEAR";
        this.clearNewLineCharsToolStripMenuItem.Click += new System.EventHandler(this.ClearButton_Click);
        // 
        // aheadSlashCharsToolStripMenuItem
        // 
        this.aheadSlashCharsToolStripMenuItem.Name = "aheadSlashCharsToolStripMenuItem";
        this.aheadSlashCharsToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.aheadSlashCharsToolStripMenuItem.Tag = "";
        this.aheadSlashCharsToolStripMenuItem.Text = "ahead slash chars";
        this.aheadSlashCharsToolStripMenuItem.Visible = false;
        this.aheadSlashCharsToolStripMenuItem.Click += new System.EventHandler((object sender, EventArgs e) =>
        {
            var oldText = inpuTextBox.Text;
            var start = inpuTextBox.SelectionStart;
            var end = inpuTextBox.SelectionLength + start;

            var startLine = 0;
            var endLine = 0;
            var lineIndex = 0;
            for (var charIndex = 0; charIndex < oldText.Length; charIndex++)
            {
                if (charIndex == start)
                {
                    startLine = lineIndex;
                }
                else if (charIndex == end)
                {
                    endLine = lineIndex;
                    break;
                }

                if (charIndex == oldText.Length - 1)
                {
                    endLine = lineIndex;
                    break;
                }

                if (oldText[charIndex] == '\n')
                {
                    lineIndex++;
                }
            }

            var lines = inpuTextBox.Lines;

            for (var line = startLine; line < endLine && line < lines.Length; line++)
            {
                var command = lines[line];

                if (command.StartsWith(ResourceLookup.GetString(1094)) == false)
                {
                    lines[line] = ResourceLookup.GetString(1891) + command;
                }
            }

            inpuTextBox.Lines = lines;
        });
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 3;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.Controls.Add(this.hideOkButton, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.newLineButton, 2, 0);
        this.tableLayoutPanel1.Controls.Add(this.okButton, 1, 0);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 1;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(365, 29);
        this.tableLayoutPanel1.TabIndex = 3;
        // 
        // splitContainer1
        // 
        this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer1.Location = new System.Drawing.Point(0, 29);
        this.splitContainer1.Name = "splitContainer1";
        this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // splitContainer1.Panel1
        // 
        this.splitContainer1.Panel1.Controls.Add(this.inpuTextBox);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.logTextBox);
        this.splitContainer1.Size = new System.Drawing.Size(365, 432);
        this.splitContainer1.SplitterDistance = 286;
        this.splitContainer1.TabIndex = 4;
        // 
        // logTextBox
        // 
        this.logTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.logTextBox.Location = new System.Drawing.Point(0, 0);
        this.logTextBox.Multiline = true;
        this.logTextBox.Name = "logTextBox";
        this.logTextBox.ReadOnly = true;
        this.logTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.logTextBox.Size = new System.Drawing.Size(365, 142);
        this.logTextBox.TabIndex = 1;
        this.logTextBox.WordWrap = false;
        // 
        // aboutmenuStrip
        // 
        this.aboutmenuStrip.BackColor = System.Drawing.SystemColors.ControlLight;
        this.aboutmenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.helpToolStripMenuItem,
        this.openToolStripMenuItem,
        this.askMeToolStripMenuItem});
        this.aboutmenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
        this.aboutmenuStrip.Location = new System.Drawing.Point(0, 0);
        this.aboutmenuStrip.Name = "aboutmenuStrip";
        this.aboutmenuStrip.Size = new System.Drawing.Size(365, 23);
        this.aboutmenuStrip.TabIndex = 5;
        // 
        // helpToolStripMenuItem
        // 
        this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
        this.helpToolStripMenuItem.Size = new System.Drawing.Size(108, 19);
        this.helpToolStripMenuItem.Tag = LangResKeys.help;
        this.helpToolStripMenuItem.Text = "HELP ABOUT ↓";
        this.helpToolStripMenuItem.DropDownOpening += new System.EventHandler((object sender, EventArgs e) =>
        {
            if (helpToolStripMenuItem.DropDownItems.Count == 0)
            {
                BuildHelpMenu();
            }
        });
        // 
        // openToolStripMenuItem
        // 
        this.openToolStripMenuItem.Name = "openToolStripMenuItem";
        this.openToolStripMenuItem.Size = new System.Drawing.Size(79, 19);
        this.openToolStripMenuItem.Tag = LangResKeys.clear;
        this.openToolStripMenuItem.Text = "&CLEAR";
        this.openToolStripMenuItem.Click += new System.EventHandler(this.ClearButton_Click);
        // 
        // askMeToolStripMenuItem
        // 
        this.askMeToolStripMenuItem.Name = "askMeToolStripMenuItem";
        this.askMeToolStripMenuItem.Size = new System.Drawing.Size(24, 19);
        this.askMeToolStripMenuItem.Text = "?";
        this.askMeToolStripMenuItem.Click += new System.EventHandler((object sender, EventArgs e) =>
        {
            try
            {
                // open user manual about command
                var locals = new[]
                {
                    Localizer.LanguageCode,
                    System.Globalization.CultureInfo.CurrentCulture.Name
                    , System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName
                    , System.Globalization.CultureInfo.CurrentCulture.Parent.Name
                    , System.Globalization.CultureInfo.CurrentCulture.Parent.TwoLetterISOLanguageName
                };


                var manualFileName = ResourceLookup.GetString(1925);
                var manualFolderPath = Path.Combine(FilePath.ToText(FileLocator.RootDirectory), ResourceLookup.GetString(1926));
                var manualFilePath = Path.Combine(manualFolderPath, manualFileName);

                var formatString = ResourceLookup.GetString(1927);

                foreach (var locale in locals)
                {
                    try
                    {
                        var manualFileName_loc = StringExtensions.FormatWith(formatString, locale);
                        var manualFilePath_loc = Path.Combine(manualFolderPath, manualFileName_loc);

                        if (File.Exists(manualFilePath_loc))
                        {
                            manualFilePath = manualFilePath_loc;
                            manualFileName = manualFileName_loc;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        AppLog.LogError(ex.Message);
                    }
                }

                if (File.Exists(manualFilePath) == false)
                {
                    return;
                }

                var copiedManualFilePath = Path.Combine(Path.GetTempPath(), manualFileName);

                if (File.Exists(copiedManualFilePath) == false)
                {
                    File.Copy(manualFilePath, copiedManualFilePath);
                }
                else
                {
                    if (new FileInfo(copiedManualFilePath).LastAccessTime < new FileInfo(manualFilePath).LastAccessTime)
                    {
                        File.Copy(manualFilePath, copiedManualFilePath, true);
                    }
                }

                ArchiveReader.Open(copiedManualFilePath);
            }
            catch (Exception e2)
            {
                AppLog.LogError(e2.Message);
            }
        });
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.splitContainer1);
        this.panel1.Controls.Add(this.tableLayoutPanel1);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel1.Location = new System.Drawing.Point(0, 23);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(365, 461);
        this.panel1.TabIndex = 1;
        // 
        // timer1
        //
        this.timer1.Interval = 500;
        this.timer1.Tick += new System.EventHandler((object sender, EventArgs e) =>
        {
            timer1.Stop();
            OnInputPaused();
        });

        // 
        // ConfigForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(365, 484);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.aboutmenuStrip);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        this.MainMenuStrip = this.aboutmenuStrip;
        this.Name = "BulkCommandForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Tag = LangResKeys.controller;
        this.Text = "Controller";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler((object sender, FormClosingEventArgs e) =>
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            this.Visible = false;
        });

        this.VisibleChanged += new System.EventHandler((object sender, EventArgs e) =>
        {
            if (this.Visible == false)
            {
                return;
            }

            if (FormStyler.Instance != null)
            {
                FormStyler.Instance.FontChanged -= ConfigForm_FontChanged;
                FormStyler.Instance.FontChanged += ConfigForm_FontChanged;
            }

            Localization();
        });
        this.tools_contextMenuStrip.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel1.PerformLayout();
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.Panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
        this.splitContainer1.ResumeLayout(false);
        this.aboutmenuStrip.ResumeLayout(false);
        this.aboutmenuStrip.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    internal static string Localize(string key)
    {
        return Localizer.GetLangText(key);
    }

    System.Windows.Forms.TextBox inpuTextBox;
    Button okButton;
    TableLayoutPanel tableLayoutPanel1;
    SplitContainer splitContainer1;
    TextBox logTextBox;
    ToolTip inputFieldToolTip;
    CheckBox hideOkButton;
    Button newLineButton;
    ContextMenuStrip tools_contextMenuStrip;
    ToolStripMenuItem clearCommandsToolStripMenuItem;
    ToolStripMenuItem addNewLineToolStripMenuItem;
    ToolStripMenuItem clearNewLineCharsToolStripMenuItem;
    ToolStripMenuItem aheadSlashCharsToolStripMenuItem;
    MenuStrip aboutmenuStrip;
    ToolStripMenuItem helpToolStripMenuItem;
    ToolStripMenuItem openToolStripMenuItem;
    Panel panel1;
    ToolStripMenuItem askMeToolStripMenuItem;
    Timer timer1;
}
