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
        this.inputTextBox = new System.Windows.Forms.TextBox();
        this.hideOkCheckBox = new System.Windows.Forms.CheckBox();
        this.runButton = new System.Windows.Forms.Button();
        this.menuButton = new System.Windows.Forms.Button();
        this.tools_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.runSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.prefixLinesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.logTextBox = new System.Windows.Forms.TextBox();
        this.inputFieldToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
        this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.clearMainToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.manualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.panel1 = new System.Windows.Forms.Panel();
        this.pauseTimer = new System.Windows.Forms.Timer(this.components);
        this.tools_contextMenuStrip.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.mainMenuStrip.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // inputTextBox
        // 
        this.inputTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.inputTextBox.Location = new System.Drawing.Point(0, 0);
        this.inputTextBox.Multiline = true;
        this.inputTextBox.Name = "inputTextBox";
        this.inputTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.inputTextBox.Size = new System.Drawing.Size(365, 286);
        this.inputTextBox.TabIndex = 0;
        this.inputTextBox.WordWrap = false;
        this.inputTextBox.TextChanged += new System.EventHandler(this.inputTextBox_TextChanged);
        // 
        // hideOkCheckBox
        // 
        this.hideOkCheckBox.AutoSize = true;
        this.hideOkCheckBox.Location = new System.Drawing.Point(3, 6);
        this.hideOkCheckBox.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
        this.hideOkCheckBox.Name = "hideOkCheckBox";
        this.hideOkCheckBox.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
        this.hideOkCheckBox.Size = new System.Drawing.Size(94, 17);
        this.hideOkCheckBox.TabIndex = 1;
        this.hideOkCheckBox.Tag = LangResKeys.onlyFoundDuplicate;
        this.hideOkCheckBox.Text = "Only duplicate.";
        this.inputFieldToolTip.SetToolTip(this.hideOkCheckBox, "Save time by not displaying the results of images determined to be non-duplicates " +
    "when viewing duplicates.");
        this.hideOkCheckBox.UseVisualStyleBackColor = true;
        this.hideOkCheckBox.CheckedChanged += new System.EventHandler((sender, e) =>
        {
            if (mainModel == null)
            {
                return;
            }
            mainModel.IsHideOk = hideOkCheckBox.Checked;
        });
        // 
        // runButton
        // 
        this.runButton.AutoSize = true;
        this.runButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.runButton.Image = ImageResources.Bitmap60;
        this.runButton.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
        this.runButton.Location = new System.Drawing.Point(103, 3);
        this.runButton.Name = "runButton";
        this.runButton.Size = new System.Drawing.Size(81, 23);
        this.runButton.TabIndex = 2;
        this.runButton.Tag = LangResKeys.run;
        this.runButton.Text = "&RUN";
        this.runButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.runButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.runButton.UseVisualStyleBackColor = true;
        this.runButton.Click += new System.EventHandler(this.RunButton_Click);
        // 
        // menuButton
        // 
        this.menuButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.menuButton.ContextMenuStrip = this.tools_contextMenuStrip;
        this.menuButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
        this.menuButton.Location = new System.Drawing.Point(330, 3);
        this.menuButton.Name = "menuButton";
        this.menuButton.Size = new System.Drawing.Size(32, 23);
        this.menuButton.TabIndex = 2;
        this.menuButton.Text = "≡";
        this.inputFieldToolTip.SetToolTip(this.menuButton, "context menu");
        this.menuButton.UseVisualStyleBackColor = true;
        this.menuButton.Visible = false;
        this.menuButton.Click += new System.EventHandler((sender, e) =>
        {
            if (menuButton.Parent == null)
            {
                return;
            }
            var screenPoint = menuButton.Parent.PointToScreen(
                new Point(menuButton.Left, menuButton.Bottom)
            );
            tools_contextMenuStrip.Show(screenPoint);
        });
        // 
        // tools_contextMenuStrip
        // 
        this.tools_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.runToolStripMenuItem,
        this.runSelectionToolStripMenuItem,
        this.clearToolStripMenuItem,
        this.prefixLinesToolStripMenuItem});
        this.tools_contextMenuStrip.Name = "tools_contextMenuStrip";
        this.tools_contextMenuStrip.Size = new System.Drawing.Size(206, 114);
        this.tools_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler((sender, e) =>
        {
            foreach (var item in tools_contextMenuStrip.Items.OfType<ToolStripItem>())
            {
                item.Enabled = StringExtensions.IsNullOrWhiteSpace(inputTextBox.Text) == false;
            }
        });
        // 
        // runToolStripMenuItem
        // 
        this.runToolStripMenuItem.Name = "runToolStripMenuItem";
        this.runToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.runToolStripMenuItem.Tag = LangResKeys.run;
        this.runToolStripMenuItem.Text = "View Duplicates";
        this.runToolStripMenuItem.Click += new System.EventHandler(this.RunButton_Click);
        // 
        // runSelectionToolStripMenuItem
        // 
        this.runSelectionToolStripMenuItem.Name = "runSelectionToolStripMenuItem";
        this.runSelectionToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.runSelectionToolStripMenuItem.Text = "Cancel";
        this.runSelectionToolStripMenuItem.Visible = false;
        this.runSelectionToolStripMenuItem.Click += new System.EventHandler((sender, e) =>
        {
            if (mainModel == null)
            {
                return;
            }

            hideOkCheckBox.Checked = false;
            logTextBox.Text = string.Empty;
            if (mainModel.RunCommands(inputTextBox.SelectedText, true, AppendLog))
            {
                AppendLog(StringTable.Message246);
            }
        });
        // 
        // clearToolStripMenuItem
        // 
        this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
        this.clearToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.clearToolStripMenuItem.Tag = LangResKeys.clear;
        this.clearToolStripMenuItem.Text = "&CLEAR";
        this.clearToolStripMenuItem.Click += new System.EventHandler(this.ClearButton_Click);
        // 
        // prefixLinesToolStripMenuItem
        // 
        this.prefixLinesToolStripMenuItem.Name = "prefixLinesToolStripMenuItem";
        this.prefixLinesToolStripMenuItem.Size = new System.Drawing.Size(205, 22);
        this.prefixLinesToolStripMenuItem.Tag = "";
        this.prefixLinesToolStripMenuItem.Text = "ahead slash chars";
        this.prefixLinesToolStripMenuItem.Visible = false;
        this.prefixLinesToolStripMenuItem.Click += new System.EventHandler((sender, e) =>
        {
            var oldText = inputTextBox.Text;
            var start = inputTextBox.SelectionStart;
            var end = inputTextBox.SelectionLength + start;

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

            var lines = inputTextBox.Lines;

            for (var line = startLine; line < endLine && line < lines.Length; line++)
            {
                var command = lines[line];

                if (command.StartsWith(ResourceLookup.GetString(1094)) == false)
                {
                    lines[line] = ResourceLookup.GetString(1891) + command;
                }
            }

            inputTextBox.Lines = lines;
        });
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 3;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.Controls.Add(this.hideOkCheckBox, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.menuButton, 2, 0);
        this.tableLayoutPanel1.Controls.Add(this.runButton, 1, 0);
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
        this.splitContainer1.Panel1.Controls.Add(this.inputTextBox);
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
        // mainMenuStrip
        // 
        this.mainMenuStrip.BackColor = System.Drawing.SystemColors.ControlLight;
        this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.helpToolStripMenuItem,
        this.clearMainToolStripMenuItem,
        this.manualToolStripMenuItem});
        this.mainMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
        this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
        this.mainMenuStrip.Name = "mainMenuStrip";
        this.mainMenuStrip.Size = new System.Drawing.Size(365, 23);
        this.mainMenuStrip.TabIndex = 5;
        // 
        // helpToolStripMenuItem
        // 
        this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
        this.helpToolStripMenuItem.Size = new System.Drawing.Size(108, 19);
        this.helpToolStripMenuItem.Tag = LangResKeys.help;
        this.helpToolStripMenuItem.Text = "HELP ABOUT ↓";
        this.helpToolStripMenuItem.DropDownOpening += new System.EventHandler((sender, e) =>
        {
            if (helpToolStripMenuItem.DropDownItems.Count == 0)
            {
                BuildHelpMenu();
            }
        });
        // 
        // clearMainToolStripMenuItem
        // 
        this.clearMainToolStripMenuItem.Name = "clearMainToolStripMenuItem";
        this.clearMainToolStripMenuItem.Size = new System.Drawing.Size(79, 19);
        this.clearMainToolStripMenuItem.Tag = LangResKeys.clear;
        this.clearMainToolStripMenuItem.Text = "&CLEAR";
        this.clearMainToolStripMenuItem.Click += new System.EventHandler(this.ClearButton_Click);
        // 
        // manualToolStripMenuItem
        // 
        this.manualToolStripMenuItem.Name = "manualToolStripMenuItem";
        this.manualToolStripMenuItem.Size = new System.Drawing.Size(24, 19);
        this.manualToolStripMenuItem.Text = "?";
        this.manualToolStripMenuItem.Click += new System.EventHandler((sender, e) =>
        {
            try
            {
                // open user manual about command
                var locales = new[]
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

                foreach (var locale in locales)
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
            catch (Exception ex)
            {
                AppLog.LogError(ex.Message);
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
        // pauseTimer
        //
        this.pauseTimer.Interval = 500;
        this.pauseTimer.Tick += new System.EventHandler((sender, e) =>
        {
            pauseTimer.Stop();
            OnInputPaused();
        });

        // 
        // ConfigForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(365, 484);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.mainMenuStrip);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
        this.MainMenuStrip = this.mainMenuStrip;
        this.Name = "BulkCommandForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Tag = LangResKeys.controller;
        this.Text = "Controller";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler((sender, e) =>
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            this.Visible = false;
        });

        this.VisibleChanged += new System.EventHandler((sender, e) =>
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
        this.mainMenuStrip.ResumeLayout(false);
        this.mainMenuStrip.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    internal static string Localize(string key)
    {
        return Localizer.GetLangText(key);
    }

    System.Windows.Forms.TextBox inputTextBox;
    Button runButton;
    TableLayoutPanel tableLayoutPanel1;
    SplitContainer splitContainer1;
    TextBox logTextBox;
    ToolTip inputFieldToolTip;
    CheckBox hideOkCheckBox;
    Button menuButton;
    ContextMenuStrip tools_contextMenuStrip;
    ToolStripMenuItem runToolStripMenuItem;
    ToolStripMenuItem runSelectionToolStripMenuItem;
    ToolStripMenuItem clearToolStripMenuItem;
    ToolStripMenuItem prefixLinesToolStripMenuItem;
    MenuStrip mainMenuStrip;
    ToolStripMenuItem helpToolStripMenuItem;
    ToolStripMenuItem clearMainToolStripMenuItem;
    Panel panel1;
    ToolStripMenuItem manualToolStripMenuItem;
    Timer pauseTimer;
}
