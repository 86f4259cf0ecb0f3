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

    private CheckBox _configurationCheckbox;
    private CheckBox _warnCheckbox;
    private GroupBox _groupBox1;
    private CheckBox _nlogCheckbox;
    private CheckBox _nlavidCheckbox;
    private Button _saveButton;
    private SaveFileDialog saveFileDialog1;
    private Timer _timer;
    private CheckBox _dtmCheckbox;
    private CheckBox _avroCheckbox;
    private CheckBox _nlogInternalTiraceCheckbox;
    private CheckBox _debugCheckbox;
    private CheckBox _jsonCheckbox;
    private CheckBox _ymlCheckbox;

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
        _configurationCheckbox = new System.Windows.Forms.CheckBox();
        _dtmCheckbox = new System.Windows.Forms.CheckBox();
        _ymlCheckbox = new System.Windows.Forms.CheckBox();
        _jsonCheckbox = new System.Windows.Forms.CheckBox();
        _avroCheckbox = new System.Windows.Forms.CheckBox();
        _debugCheckbox = new System.Windows.Forms.CheckBox();
        _warnCheckbox = new System.Windows.Forms.CheckBox();
        _nlogInternalTiraceCheckbox = new System.Windows.Forms.CheckBox();
        _nlogCheckbox = new System.Windows.Forms.CheckBox();
        _nlavidCheckbox = new System.Windows.Forms.CheckBox();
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
        _flowLayoutPanel.Controls.Add(_configurationCheckbox);
        _flowLayoutPanel.Controls.Add(_dtmCheckbox);
        _flowLayoutPanel.Controls.Add(_ymlCheckbox);
        _flowLayoutPanel.Controls.Add(_jsonCheckbox);
        _flowLayoutPanel.Controls.Add(_avroCheckbox);
        _flowLayoutPanel.Controls.Add(_debugCheckbox);
        _flowLayoutPanel.Controls.Add(_warnCheckbox);
        _flowLayoutPanel.Controls.Add(_nlogInternalTiraceCheckbox);
        _flowLayoutPanel.Controls.Add(_nlogCheckbox);
        _flowLayoutPanel.Controls.Add(_nlavidCheckbox);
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
        // _configurationCheckbox
        // 
        _configurationCheckbox.AutoSize = true;
        _configurationCheckbox.Checked = true;
        _configurationCheckbox.CheckState = CheckState.Checked;
        _configurationCheckbox.ContextMenuStrip = contextMenuStrip1;
        _configurationCheckbox.Location = new System.Drawing.Point(3, 3);
        _configurationCheckbox.Name = "_configurationCheckbox";
        _configurationCheckbox.Size = new System.Drawing.Size(57, 17);
        _configurationCheckbox.TabIndex = 0;
        _configurationCheckbox.Tag = "config";
        _configurationCheckbox.Text = "config";
        _configurationCheckbox.UseVisualStyleBackColor = true;
        _configurationCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _dtmCheckbox
        // 
        _dtmCheckbox.AutoSize = true;
        _dtmCheckbox.Checked = true;
        _dtmCheckbox.CheckState = CheckState.Checked;
        _dtmCheckbox.ContextMenuStrip = contextMenuStrip1;
        _dtmCheckbox.Location = new System.Drawing.Point(3, 26);
        _dtmCheckbox.Name = "_dtmCheckbox";
        _dtmCheckbox.Size = new System.Drawing.Size(133, 17);
        _dtmCheckbox.TabIndex = 1;
        _dtmCheckbox.Tag = "dtm";
        _dtmCheckbox.Text = "Data Transfer Messages";
        _dtmCheckbox.UseVisualStyleBackColor = true;
        _dtmCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _ymlCheckbox
        // 
        _ymlCheckbox.AutoSize = true;
        _ymlCheckbox.Checked = true;
        _ymlCheckbox.CheckState = CheckState.Checked;
        _ymlCheckbox.ContextMenuStrip = contextMenuStrip1;
        _ymlCheckbox.Location = new System.Drawing.Point(142, 3);
        _ymlCheckbox.Name = "_ymlCheckbox";
        _ymlCheckbox.Size = new System.Drawing.Size(169, 17);
        _ymlCheckbox.TabIndex = 2;
        _ymlCheckbox.Tag = "yml";
        _ymlCheckbox.Text = "Yaml Markup Language";
        _ymlCheckbox.UseVisualStyleBackColor = true;
        _ymlCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _jsonCheckbox
        // 
        _jsonCheckbox.AutoSize = true;
        _jsonCheckbox.Checked = true;
        _jsonCheckbox.CheckState = CheckState.Checked;
        _jsonCheckbox.ContextMenuStrip = contextMenuStrip1;
        _jsonCheckbox.Location = new System.Drawing.Point(142, 26);
        _jsonCheckbox.Name = "_jsonCheckbox";
        _jsonCheckbox.Size = new System.Drawing.Size(115, 17);
        _jsonCheckbox.TabIndex = 3;
        _jsonCheckbox.Tag = "json";
        _jsonCheckbox.Text = "Json serialization";
        _jsonCheckbox.UseVisualStyleBackColor = true;
        _jsonCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _avroCheckbox
        // 
        _avroCheckbox.AutoSize = true;
        _avroCheckbox.Checked = true;
        _avroCheckbox.CheckState = CheckState.Checked;
        _avroCheckbox.ContextMenuStrip = contextMenuStrip1;
        _avroCheckbox.Location = new System.Drawing.Point(317, 3);
        _avroCheckbox.Name = "_avroCheckbox";
        _avroCheckbox.Size = new System.Drawing.Size(53, 17);
        _avroCheckbox.TabIndex = 4;
        _avroCheckbox.Tag = "avro";
        _avroCheckbox.Text = "avro";
        _avroCheckbox.UseVisualStyleBackColor = true;
        _avroCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _debugCheckbox
        // 
        _debugCheckbox.AutoSize = true;
        _debugCheckbox.Checked = true;
        _debugCheckbox.CheckState = CheckState.Checked;
        _debugCheckbox.ContextMenuStrip = contextMenuStrip1;
        _debugCheckbox.Location = new System.Drawing.Point(317, 26);
        _debugCheckbox.Name = "_debugCheckbox";
        _debugCheckbox.Size = new System.Drawing.Size(66, 17);
        _debugCheckbox.TabIndex = 5;
        _debugCheckbox.Tag = "debug";
        _debugCheckbox.Text = "debug";
        _debugCheckbox.UseVisualStyleBackColor = true;
        _debugCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _warnCheckbox
        // 
        _warnCheckbox.AutoSize = true;
        _warnCheckbox.Checked = true;
        _warnCheckbox.CheckState = CheckState.Checked;
        _warnCheckbox.Location = new System.Drawing.Point(389, 3);
        _warnCheckbox.Name = "_warnCheckbox";
        _warnCheckbox.Size = new System.Drawing.Size(72, 17);
        _warnCheckbox.TabIndex = 5;
        _warnCheckbox.Tag = "warn";
        _warnCheckbox.Text = "warn";
        _warnCheckbox.UseVisualStyleBackColor = true;
        _warnCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _nlogInternalTiraceCheckbox
        // 
        _nlogInternalTiraceCheckbox.AutoSize = true;
        _nlogInternalTiraceCheckbox.Checked = true;
        _nlogInternalTiraceCheckbox.CheckState = CheckState.Checked;
        _nlogInternalTiraceCheckbox.Location = new System.Drawing.Point(389, 26);
        _nlogInternalTiraceCheckbox.Name = "_nlogInternalTiraceCheckbox";
        _nlogInternalTiraceCheckbox.Size = new System.Drawing.Size(65, 17);
        _nlogInternalTiraceCheckbox.TabIndex = 5;
        _nlogInternalTiraceCheckbox.Tag = "nlog_trace";
        _nlogInternalTiraceCheckbox.Text = "nlog_trace";
        _nlogInternalTiraceCheckbox.UseVisualStyleBackColor = true;
        _nlogInternalTiraceCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _nlogCheckbox
        // 
        _nlogCheckbox.AutoSize = true;
        _nlogCheckbox.Checked = true;
        _nlogCheckbox.CheckState = CheckState.Checked;
        _nlogCheckbox.Location = new System.Drawing.Point(467, 3);
        _nlogCheckbox.Name = "_nlogCheckbox";
        _nlogCheckbox.Size = new System.Drawing.Size(188, 17);
        _nlogCheckbox.TabIndex = 2;
        _nlogCheckbox.Tag = "nlog";
        _nlogCheckbox.Text = "Nlog internal exception logging";
        _nlogCheckbox.UseVisualStyleBackColor = true;
        _nlogCheckbox.CheckedChanged += checkbox_CheckedChanged;
        // 
        // _nlavidCheckbox
        // 
        _nlavidCheckbox.AutoSize = true;
        _nlavidCheckbox.Checked = true;
        _nlavidCheckbox.CheckState = CheckState.Checked;
        _nlavidCheckbox.Location = new System.Drawing.Point(467, 26);
        _nlavidCheckbox.Name = "_nlavidCheckbox";
        _nlavidCheckbox.Size = new System.Drawing.Size(188, 17);
        _nlavidCheckbox.TabIndex = 2;
        _nlavidCheckbox.Tag = "nlavid";
        _nlavidCheckbox.Text = "Nlog unhandled exception logging";
        _nlavidCheckbox.UseVisualStyleBackColor = true;
        _nlavidCheckbox.CheckedChanged += checkbox_CheckedChanged;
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
