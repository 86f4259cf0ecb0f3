using System.Drawing;
using System.Linq;
using System.Windows.Forms;

partial class HotkeyPickerForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Keys newKey;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.label1 = new System.Windows.Forms.Label();
            this.findTextBox = new System.Windows.Forms.TextBox();
            this.typeList = new System.Windows.Forms.ListBox();
            this.CurrentShortcutCaptionLabel = new System.Windows.Forms.Label();
            this.CurrentShortcutBox = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.OldShortcutLabel = new System.Windows.Forms.Label();
            this.NewShortcutLabel = new System.Windows.Forms.Label();
            this.newHotkey = new System.Windows.Forms.TextBox();
            this.oldHotkeys = new System.Windows.Forms.TextBox();
            this.assignButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.setButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(143, 13);
            this.label1.TabIndex = 0;
            this.label1.Tag = "Dialog.HotkeyEditor.WhichCommand";
            this.label1.Text = "Which Command (start typing)";
            // 
            // findTextBox
            // 
            this.findTextBox.Location = new System.Drawing.Point(15, 25);
            this.findTextBox.Name = "findTextBox";
            this.findTextBox.Size = new System.Drawing.Size(489, 20);
            this.findTextBox.TabIndex = 1;
            this.findTextBox.TextChanged += new System.EventHandler((sender, e) => { FilterList(); });
            // 
            // typeList
            // 
            this.typeList.Anchor = 
            ((System.Windows.Forms.AnchorStyles)
            ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.typeList.FormattingEnabled = true;
            this.typeList.Location = new System.Drawing.Point(15, 51);
            this.typeList.Name = "typeList";
            this.typeList.Size = new System.Drawing.Size(487, 160);
            this.typeList.TabIndex = 2;
            this.typeList.SelectedIndexChanged += new System.EventHandler((sender, e) =>
            {
                CurrentShortcutBox.Text = string.Empty;
                var actionHotkey = SelectedActionHotkey;
                if (actionHotkey != null)
                {
                    if (actionHotkey.HasShortcut)
                    {
                        CurrentShortcutBox.Text = actionHotkey.ShortcutText;
                    }
                }
            });
            // 
            // CurrentShortcutCaptionLabel
            // 
            this.CurrentShortcutCaptionLabel.AutoSize = true;
            this.CurrentShortcutCaptionLabel.Location = new System.Drawing.Point(3, 4);
            this.CurrentShortcutCaptionLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.CurrentShortcutCaptionLabel.Name = "label2";
            this.CurrentShortcutCaptionLabel.Size = new System.Drawing.Size(157, 13);
            this.CurrentShortcutCaptionLabel.TabIndex = 3;
            this.CurrentShortcutCaptionLabel.Tag = "Dialog.HotkeyEditor.CurrentShortcut";
            this.CurrentShortcutCaptionLabel.Text = "Current shortcut";
            // 
            // CurrentShortcutBox
            // 
            this.CurrentShortcutBox.Location = new System.Drawing.Point(166, 3);
            this.CurrentShortcutBox.Name = "textBox2";
            this.CurrentShortcutBox.ReadOnly = true;
            this.CurrentShortcutBox.Size = new System.Drawing.Size(110, 20);
            this.CurrentShortcutBox.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = 
            ((System.Windows.Forms.AnchorStyles)
            (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.Controls.Add(this.OldShortcutLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.CurrentShortcutBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.NewShortcutLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.newHotkey, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.oldHotkeys, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.assignButton, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.CurrentShortcutCaptionLabel, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(15, 239);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(486, 91);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // label4
            // 
            this.OldShortcutLabel.AutoSize = true;
            this.OldShortcutLabel.Location = new System.Drawing.Point(3, 63);
            this.OldShortcutLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.OldShortcutLabel.Name = "label4";
            this.OldShortcutLabel.Size = new System.Drawing.Size(143, 13);
            this.OldShortcutLabel.TabIndex = 6;
            this.OldShortcutLabel.Tag = "Dialog.HotkeyEditor.OldShortcutIsAlreadyAssigned";
            this.OldShortcutLabel.Text = "Old Shortcut is already assigned";
            // 
            // NewShortcutLabel
            // 
            this.NewShortcutLabel.AutoSize = true;
            this.NewShortcutLabel.Location = new System.Drawing.Point(3, 32);
            this.NewShortcutLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.NewShortcutLabel.Name = "label3";
            this.NewShortcutLabel.Size = new System.Drawing.Size(102, 13);
            this.NewShortcutLabel.TabIndex = 3;
            this.NewShortcutLabel.Tag = "Dialog.HotkeyEditor.NewShortcut";
            this.NewShortcutLabel.Text = "New Shortcut";
            // 
            // newHotkey
            // 
            this.newHotkey.BackColor = System.Drawing.SystemColors.Window;
            this.newHotkey.Location = new System.Drawing.Point(166, 31);
            this.newHotkey.Name = "textBox3";
            this.newHotkey.ReadOnly = true;
            this.newHotkey.Size = new System.Drawing.Size(110, 20);
            this.newHotkey.TabIndex = 4;
            this.newHotkey.KeyDown += new System.Windows.Forms.KeyEventHandler((sender, e) =>
            {
                newKey = Keys.None;
                this.newHotkey.Text = string.Empty;
                this.oldHotkeys.Text = string.Empty;
                this.assignButton.Enabled = false;
                if (donthandle.Any(x => x == e.KeyCode))
                    return;

                if (e.KeyCode < Keys.F1 || e.KeyCode > Keys.F24)
                {
                    if (e.Modifiers == Keys.None)// no modifier, ignore
                        return;
                }
                newKey = e.KeyData;
                this.newHotkey.Text = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(e.KeyData);
                var HotkeyConflict = hotkeyList.FirstOrDefault(i => i.DefaultKeys == newKey || i.CurrentKeys == newKey);
                this.oldHotkeys.Text = HotkeyConflict?.Caption;
                this.oldHotkeys.ForeColor = HotkeyConflict != null && HotkeyConflict != SelectedActionHotkey ? Color.Red : Color.Black;
                this.assignButton.Enabled = SelectedActionHotkey != null;
                return;
            });
            // 
            // oldHotkeys
            // 
            this.oldHotkeys.Anchor = 
            ((System.Windows.Forms.AnchorStyles)
            (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.oldHotkeys.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.SetColumnSpan(this.oldHotkeys, 3);
            this.oldHotkeys.ForeColor = System.Drawing.Color.Red;
            this.oldHotkeys.Location = new System.Drawing.Point(166, 62);
            this.oldHotkeys.Name = "textBox4";
            this.oldHotkeys.ReadOnly = true;
            this.oldHotkeys.Size = new System.Drawing.Size(319, 20);
            this.oldHotkeys.TabIndex = 6;
            // 
            // assignButton
            // 
            this.assignButton.AutoSize = true;
            this.assignButton.Location = new System.Drawing.Point(282, 31);
            this.assignButton.Name = "assignButton";
            this.assignButton.Size = new System.Drawing.Size(48, 23);
            this.assignButton.TabIndex = 5;
            this.assignButton.Tag = "Menu.Edit.Options.Hotkeys.Assign";
            this.assignButton.Text = "Menu.Edit.Options.Hotkeys.Assign";
            this.assignButton.UseVisualStyleBackColor = true;
            this.assignButton.Click += new System.EventHandler((sender, e) =>
            {
                var actionHotkey = SelectedActionHotkey;
                if (actionHotkey == null)
                    return;
                if (newKey != Keys.None)
                {
                    var conflict = hotkeyList.FirstOrDefault(i => i.DefaultKeys == newKey || i.CurrentKeys == newKey);
                    if (conflict != null && conflict != actionHotkey)
                    {
                        // remove conflict: the other command gives up the key, as its default or as its customised one
                        var freed = conflict.WithKeys(conflict.DefaultKeys == newKey ? Keys.None : conflict.DefaultKeys);
                        if (freed.CurrentKeys == newKey)
                            freed.CurrentKeys = Keys.None;
                        ListExtensions.ReplaceItem(hotkeyList, conflict, freed);
                    }
                }
                // change to new
                ListExtensions.ReplaceItem(hotkeyList, actionHotkey, actionHotkey.WithKeys(newKey));
                newKey = Keys.None;
                this.newHotkey.Text = string.Empty;
                this.oldHotkeys.Text = string.Empty;

                FilterList();
                this.typeList.SelectedItem = actionHotkey;
                return;
            });
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = 
            ((System.Windows.Forms.AnchorStyles)
            ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(423, 336);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Tag = "Button{.Cancel}";
            this.cancelButton.Text = "Button{.Cancel}";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // setButton
            // 
            this.setButton.Anchor = 
            ((System.Windows.Forms.AnchorStyles)
            ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.setButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.setButton.Location = new System.Drawing.Point(342, 336);
            this.setButton.Name = "setButton";
            this.setButton.Size = new System.Drawing.Size(75, 23);
            this.setButton.TabIndex = 7;
            this.setButton.Tag = "Button{.OK}";
            this.setButton.Text = "Button{.OK}";
            this.setButton.UseVisualStyleBackColor = true;
            // 
            // HotkeyPickerForm
            // 
            this.AcceptButton = this.setButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(514, 371);
            this.Controls.Add(this.setButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.typeList);
            this.Controls.Add(this.findTextBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "HotkeyPickerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set hotkeys";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox findTextBox;
    private System.Windows.Forms.ListBox typeList;
    private System.Windows.Forms.Label CurrentShortcutCaptionLabel;
    private System.Windows.Forms.TextBox CurrentShortcutBox;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label OldShortcutLabel;
    private System.Windows.Forms.Label NewShortcutLabel;
    private System.Windows.Forms.TextBox newHotkey;
    private System.Windows.Forms.TextBox oldHotkeys;
    private System.Windows.Forms.Button assignButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button setButton;
}
