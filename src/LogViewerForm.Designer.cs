using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


internal sealed partial class LogViewerForm
{
    private IContainer components;

    private TextBox _textBox;

    private FlowLayoutPanel _flowLayoutPanel;
    private ContextMenuStrip contextMenuStrip1;
    private ToolStripMenuItem _checkAllToolStripMenuItem;
    private ToolStripMenuItem uncheckAllToolStripMenuItem;

    private CheckBox _deleteFilesCheckbox;
    private CheckBox _moveCheckbox;
    private GroupBox _groupBox1;
    private CheckBox _compressCheckbox;
    private CheckBox _skipCompressionCheckbox;
    private Button _saveButton;
    private SaveFileDialog saveFileDialog1;
    private Timer _timer;
    private CheckBox _deleteFoldersCheckbox;
    private CheckBox _breakSymbolicLinkCheckbox;
    private CheckBox _replaceReferenceCheckbox;
    private CheckBox _breakHardLinkCheckbox;
    private CheckBox _symbolicLinkCheckbox;
    private CheckBox _hardLinkCheckbox;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        _textBox = new System.Windows.Forms.TextBox();
        _flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
        _checkAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        uncheckAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        _deleteFilesCheckbox = new System.Windows.Forms.CheckBox();
        _deleteFoldersCheckbox = new System.Windows.Forms.CheckBox();
        _hardLinkCheckbox = new System.Windows.Forms.CheckBox();
        _symbolicLinkCheckbox = new System.Windows.Forms.CheckBox();
        _breakSymbolicLinkCheckbox = new System.Windows.Forms.CheckBox();
        _breakHardLinkCheckbox = new System.Windows.Forms.CheckBox();
        _moveCheckbox = new System.Windows.Forms.CheckBox();
        _replaceReferenceCheckbox = new System.Windows.Forms.CheckBox();
        _compressCheckbox = new System.Windows.Forms.CheckBox();
        _skipCompressionCheckbox = new System.Windows.Forms.CheckBox();
        _groupBox1 = new System.Windows.Forms.GroupBox();
        _saveButton = new System.Windows.Forms.Button();
        saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
        _timer = new System.Windows.Forms.Timer(components);
        _flowLayoutPanel.SuspendLayout();
        contextMenuStrip1.SuspendLayout();
        _groupBox1.SuspendLayout();
        SuspendLayout();
        // 
        // _textBox
        // 
        _textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        _textBox.BackColor = SystemColors.Window;
        _textBox.Location = new System.Drawing.Point(15, 83);
        _textBox.Multiline = true;
        _textBox.Name = "_textBox";
        _textBox.ReadOnly = true;
        _textBox.ScrollBars = ScrollBars.Both;
        _textBox.Size = new System.Drawing.Size(819, 192);
        _textBox.TabIndex = 0;
        // 
        // _flowLayoutPanel
        // 
        _flowLayoutPanel.ContextMenuStrip = contextMenuStrip1;
        _flowLayoutPanel.Controls.Add(_deleteFilesCheckbox);
        _flowLayoutPanel.Controls.Add(_deleteFoldersCheckbox);
        _flowLayoutPanel.Controls.Add(_hardLinkCheckbox);
        _flowLayoutPanel.Controls.Add(_symbolicLinkCheckbox);
        _flowLayoutPanel.Controls.Add(_breakSymbolicLinkCheckbox);
        _flowLayoutPanel.Controls.Add(_breakHardLinkCheckbox);
        _flowLayoutPanel.Controls.Add(_moveCheckbox);
        _flowLayoutPanel.Controls.Add(_replaceReferenceCheckbox);
        _flowLayoutPanel.Controls.Add(_compressCheckbox);
        _flowLayoutPanel.Controls.Add(_skipCompressionCheckbox);
        _flowLayoutPanel.Dock = DockStyle.Fill;
        _flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
        _flowLayoutPanel.Location = new System.Drawing.Point(3, 16);
        _flowLayoutPanel.Name = "_flowLayoutPanel";
        _flowLayoutPanel.Size = new System.Drawing.Size(816, 50);
        _flowLayoutPanel.TabIndex = 1;
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { _checkAllToolStripMenuItem, uncheckAllToolStripMenuItem });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new System.Drawing.Size(138, 48);
        // 
        // _checkAllToolStripMenuItem
        // 
        _checkAllToolStripMenuItem.Name = "_checkAllToolStripMenuItem";
        _checkAllToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
        _checkAllToolStripMenuItem.Tag = "check_all";
        _checkAllToolStripMenuItem.Text = "Check all";
        _checkAllToolStripMenuItem.Click += context_menu_Click;
        // 
        // uncheckAllToolStripMenuItem
        // 
        uncheckAllToolStripMenuItem.Name = "uncheckAllToolStripMenuItem";
        uncheckAllToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
        uncheckAllToolStripMenuItem.Tag = "uncheck_all";
        uncheckAllToolStripMenuItem.Text = "Uncheck all";
        uncheckAllToolStripMenuItem.Click += context_menu_Click;
        // 
        // _deleteFilesCheckbox
        // 
        _deleteFilesCheckbox.AutoSize = true;
        _deleteFilesCheckbox.Checked = true;
        _deleteFilesCheckbox.CheckState = CheckState.Checked;
        _deleteFilesCheckbox.ContextMenuStrip = contextMenuStrip1;
        _deleteFilesCheckbox.Location = new System.Drawing.Point(3, 3);
        _deleteFilesCheckbox.Name = "_deleteFilesCheckbox";
        _deleteFilesCheckbox.Size = new System.Drawing.Size(57, 17);
        _deleteFilesCheckbox.TabIndex = 0;
        _deleteFilesCheckbox.Tag = "config";
        _deleteFilesCheckbox.Text = "config";
        _deleteFilesCheckbox.UseVisualStyleBackColor = true;
        _deleteFilesCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _deleteFoldersCheckbox
        // 
        _deleteFoldersCheckbox.AutoSize = true;
        _deleteFoldersCheckbox.Checked = true;
        _deleteFoldersCheckbox.CheckState = CheckState.Checked;
        _deleteFoldersCheckbox.ContextMenuStrip = contextMenuStrip1;
        _deleteFoldersCheckbox.Location = new System.Drawing.Point(3, 26);
        _deleteFoldersCheckbox.Name = "_deleteFoldersCheckbox";
        _deleteFoldersCheckbox.Size = new System.Drawing.Size(133, 17);
        _deleteFoldersCheckbox.TabIndex = 1;
        _deleteFoldersCheckbox.Tag = "dtm";
        _deleteFoldersCheckbox.Text = "Data Transfer Messages";
        _deleteFoldersCheckbox.UseVisualStyleBackColor = true;
        _deleteFoldersCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _hardLinkCheckbox
        // 
        _hardLinkCheckbox.AutoSize = true;
        _hardLinkCheckbox.Checked = true;
        _hardLinkCheckbox.CheckState = CheckState.Checked;
        _hardLinkCheckbox.ContextMenuStrip = contextMenuStrip1;
        _hardLinkCheckbox.Location = new System.Drawing.Point(142, 3);
        _hardLinkCheckbox.Name = "_hardLinkCheckbox";
        _hardLinkCheckbox.Size = new System.Drawing.Size(169, 17);
        _hardLinkCheckbox.TabIndex = 2;
        _hardLinkCheckbox.Tag = "yml";
        _hardLinkCheckbox.Text = "Yaml Markup Language";
        _hardLinkCheckbox.UseVisualStyleBackColor = true;
        _hardLinkCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _symbolicLinkCheckbox
        // 
        _symbolicLinkCheckbox.AutoSize = true;
        _symbolicLinkCheckbox.Checked = true;
        _symbolicLinkCheckbox.CheckState = CheckState.Checked;
        _symbolicLinkCheckbox.ContextMenuStrip = contextMenuStrip1;
        _symbolicLinkCheckbox.Location = new System.Drawing.Point(142, 26);
        _symbolicLinkCheckbox.Name = "_symbolicLinkCheckbox";
        _symbolicLinkCheckbox.Size = new System.Drawing.Size(115, 17);
        _symbolicLinkCheckbox.TabIndex = 3;
        _symbolicLinkCheckbox.Tag = "json";
        _symbolicLinkCheckbox.Text = "Json serialization";
        _symbolicLinkCheckbox.UseVisualStyleBackColor = true;
        _symbolicLinkCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _breakSymbolicLinkCheckbox
        // 
        _breakSymbolicLinkCheckbox.AutoSize = true;
        _breakSymbolicLinkCheckbox.Checked = true;
        _breakSymbolicLinkCheckbox.CheckState = CheckState.Checked;
        _breakSymbolicLinkCheckbox.ContextMenuStrip = contextMenuStrip1;
        _breakSymbolicLinkCheckbox.Location = new System.Drawing.Point(317, 3);
        _breakSymbolicLinkCheckbox.Name = "_breakSymbolicLinkCheckbox";
        _breakSymbolicLinkCheckbox.Size = new System.Drawing.Size(53, 17);
        _breakSymbolicLinkCheckbox.TabIndex = 4;
        _breakSymbolicLinkCheckbox.Tag = "avro";
        _breakSymbolicLinkCheckbox.Text = "avro";
        _breakSymbolicLinkCheckbox.UseVisualStyleBackColor = true;
        _breakSymbolicLinkCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _breakHardLinkCheckbox
        // 
        _breakHardLinkCheckbox.AutoSize = true;
        _breakHardLinkCheckbox.Checked = true;
        _breakHardLinkCheckbox.CheckState = CheckState.Checked;
        _breakHardLinkCheckbox.ContextMenuStrip = contextMenuStrip1;
        _breakHardLinkCheckbox.Location = new System.Drawing.Point(317, 26);
        _breakHardLinkCheckbox.Name = "_breakHardLinkCheckbox";
        _breakHardLinkCheckbox.Size = new System.Drawing.Size(66, 17);
        _breakHardLinkCheckbox.TabIndex = 5;
        _breakHardLinkCheckbox.Tag = "debug";
        _breakHardLinkCheckbox.Text = "debug";
        _breakHardLinkCheckbox.UseVisualStyleBackColor = true;
        _breakHardLinkCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _moveCheckbox
        // 
        _moveCheckbox.AutoSize = true;
        _moveCheckbox.Checked = true;
        _moveCheckbox.CheckState = CheckState.Checked;
        _moveCheckbox.Location = new System.Drawing.Point(389, 3);
        _moveCheckbox.Name = "_moveCheckbox";
        _moveCheckbox.Size = new System.Drawing.Size(72, 17);
        _moveCheckbox.TabIndex = 5;
        _moveCheckbox.Tag = "warn";
        _moveCheckbox.Text = "warn";
        _moveCheckbox.UseVisualStyleBackColor = true;
        _moveCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _replaceReferenceCheckbox
        // 
        _replaceReferenceCheckbox.AutoSize = true;
        _replaceReferenceCheckbox.Checked = true;
        _replaceReferenceCheckbox.CheckState = CheckState.Checked;
        _replaceReferenceCheckbox.Location = new System.Drawing.Point(389, 26);
        _replaceReferenceCheckbox.Name = "_replaceReferenceCheckbox";
        _replaceReferenceCheckbox.Size = new System.Drawing.Size(65, 17);
        _replaceReferenceCheckbox.TabIndex = 5;
        _replaceReferenceCheckbox.Tag = "nlog_trace";
        _replaceReferenceCheckbox.Text = "nlog_trace";
        _replaceReferenceCheckbox.UseVisualStyleBackColor = true;
        _replaceReferenceCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _compressCheckbox
        // 
        _compressCheckbox.AutoSize = true;
        _compressCheckbox.Checked = true;
        _compressCheckbox.CheckState = CheckState.Checked;
        _compressCheckbox.Location = new System.Drawing.Point(467, 3);
        _compressCheckbox.Name = "_compressCheckbox";
        _compressCheckbox.Size = new System.Drawing.Size(188, 17);
        _compressCheckbox.TabIndex = 2;
        _compressCheckbox.Tag = "nlog";
        _compressCheckbox.Text = "Nlog internal exception logging";
        _compressCheckbox.UseVisualStyleBackColor = true;
        _compressCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _skipCompressionCheckbox
        // 
        _skipCompressionCheckbox.AutoSize = true;
        _skipCompressionCheckbox.Checked = true;
        _skipCompressionCheckbox.CheckState = CheckState.Checked;
        _skipCompressionCheckbox.Location = new System.Drawing.Point(467, 26);
        _skipCompressionCheckbox.Name = "_skipCompressionCheckbox";
        _skipCompressionCheckbox.Size = new System.Drawing.Size(188, 17);
        _skipCompressionCheckbox.TabIndex = 2;
        _skipCompressionCheckbox.Tag = "nlavid";
        _skipCompressionCheckbox.Text = "Nlog unhandled exception logging";
        _skipCompressionCheckbox.UseVisualStyleBackColor = true;
        _skipCompressionCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _groupBox1
        // 
        _groupBox1.Controls.Add(_flowLayoutPanel);
        _groupBox1.Location = new System.Drawing.Point(12, 8);
        _groupBox1.Name = "_groupBox1";
        _groupBox1.Size = new System.Drawing.Size(822, 69);
        _groupBox1.TabIndex = 2;
        _groupBox1.TabStop = false;
        _groupBox1.Tag = "groupbox1";
        _groupBox1.Text = "Displayed";
        // 
        // _saveButton
        // 
        _saveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _saveButton.Location = new System.Drawing.Point(695, 283);
        _saveButton.Name = "_saveButton";
        _saveButton.Size = new System.Drawing.Size(139, 23);
        _saveButton.TabIndex = 3;
        _saveButton.Tag = "save";
        _saveButton.Text = "Save to file";
        _saveButton.UseVisualStyleBackColor = true;
        _saveButton.Click += save_button_Click;
        // 
        // saveFileDialog1
        // 
        saveFileDialog1.DefaultExt = "log";
        saveFileDialog1.Tag = "save_log";
        saveFileDialog1.Title = "Save log file";
        // 
        // _timer
        // 
        _timer.Interval = 1000;
        _timer.Tick += _timer_Tick;
        // 
        // LogViewerForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(843, 318);
        Controls.Add(_saveButton);
        Controls.Add(_textBox);
        Controls.Add(_groupBox1);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        Name = "ConfigurationManagerFrame";
        Tag = "configuration_manager_frame";
        Text = "Configuration manager";
        FormClosing += LogViewerForm_FormClosing;
        Shown += LogViewerForm_Shown;
        _flowLayoutPanel.ResumeLayout(false);
        _flowLayoutPanel.PerformLayout();
        contextMenuStrip1.ResumeLayout(false);
        _groupBox1.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();

    }

    private void LogViewerForm_FormClosing(object? sender, FormClosingEventArgs e)
    {
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
        }
        Visible = false;
        _timer.Enabled = false;
    }

    private void LogViewerForm_Shown(object? sender, EventArgs e)
    { }
}
