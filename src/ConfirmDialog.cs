/*
 * A modal message box with an optional check box. ShowConfirm builds a private instance, fills in
 * the caption, message, check box, tooltip, buttons and icon, and shows it modally. It then copies
 * the check box state back through its ref argument and returns the DialogResult. The constructor
 * runs the designer layout, then caps the form height to the screen's working area. Because the
 * message is set after construction, the label's TextChanged handler can still grow the form up to
 * that cap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

sealed class ConfirmDialog : Form {
    private System.ComponentModel.IContainer components;
    private PictureBox pictureIcon;
    private Label labelText;
    private CheckBox checkBox;
    private Button btnNo;
    private Button btnYes;
    private Panel panelBottom;
    private ToolTip tipInfo;
    private Button btnOk;

    /// <summary>
    /// The icon is cleared here, so a picture appears only when ShowConfirm maps its icon to a
    /// non-null system icon. Example: a 1040 px working area caps the height at 1020, while the
    /// width keeps the designer's value.
    /// </summary>
    private ConfirmDialog() {
        InitializeComponent();
        pictureIcon.Image = null;

        FormStyler.ApplyFont(this);

        if (Environment.OSVersion.Version.Major < 6) {
            BackColor = SystemColors.Control;
        }

        var workingArea = Screen.GetWorkingArea(this);
        MaximumSize = new Size(MaximumSize.Width, workingArea.Height - 20);
    }

    public sealed override Color BackColor {
        get {
            return base.BackColor;
        }
        set {
            base.BackColor = value;
        }
    }

    public sealed override Size MaximumSize {
        get {
            return base.MaximumSize;
        }
        set {
            base.MaximumSize = value;
        }
    }

    /// <summary>
    /// Error and Stop share a value with Hand, Warning with Exclamation, and Information with
    /// Asterisk, so they resolve too. Any other value makes the indexer below throw
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<MessageBoxIcon, Icon> IconByImage = new Dictionary<MessageBoxIcon, Icon>
    {
        { MessageBoxIcon.None, null },
        { MessageBoxIcon.Hand, SystemIcons.Error },
        { MessageBoxIcon.Question, SystemIcons.Question },
        { MessageBoxIcon.Exclamation, SystemIcons.Exclamation },
        { MessageBoxIcon.Asterisk, SystemIcons.Information }
    };

    /// <summary>
    /// Only YesNo, YesNoCancel, OK and OKCancel reconfigure the buttons; other values keep the
    /// designer's buttons and texts.
    /// </summary>
    public static DialogResult ShowConfirm(string message, string caption, string checkBoxText, ref bool isChecked, string checkBoxToolTip = null, MessageBoxButtons buttons = MessageBoxButtons.YesNo, MessageBoxIcon icon = MessageBoxIcon.Question) {
        using var form = new ConfirmDialog();
        form.Text = caption;
        form.labelText.Text = message;
        form.checkBox.Visible = StringExtensions.HasValue(checkBoxText);
        form.checkBox.Text = checkBoxText;
        form.checkBox.Checked = isChecked;

        if (StringExtensions.HasValue(checkBoxToolTip)) {
            form.tipInfo.SetToolTip(form.checkBox, checkBoxToolTip);
        }

        if (buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel) {
            form.btnYes.Visible = true;
            form.btnNo.Visible = true;
            form.btnYes.Text = StringTable.Message005;
            form.btnNo.Text = StringTable.Message006;
            // Yes/No/Cancel shows the OK button as Cancel, right of Yes and No, which move left.
            form.btnOk.Visible = buttons == MessageBoxButtons.YesNoCancel;
            form.AcceptButton = form.btnYes;
            if (form.btnOk.Visible) {
                form.btnOk.Text = "Cancel";
                form.btnOk.DialogResult = DialogResult.Cancel;
                form.CancelButton = form.btnOk;
                // With the designer positions, No at 528 and Yes at 405 give a step of 123. Yes
                // moves to 282 and No to 405, leaving 528 free for the Cancel button.
                int step = form.btnNo.Left - form.btnYes.Left;
                form.btnYes.Left -= step;
                form.btnNo.Left -= step;
            }
        } else if (buttons == MessageBoxButtons.OK || buttons == MessageBoxButtons.OKCancel) {
            form.btnYes.Visible = false;
            form.btnNo.Visible = false;
            form.btnOk.Visible = true;
            form.btnOk.Text = StringTable.Message003;
            form.AcceptButton = form.btnOk;
        }

        // If the bitmap conversion fails, the error is logged and the dialog is still shown
        // without an image.
        if (IconByImage[icon] != null) {
            try {
                form.pictureIcon.Image = IconByImage[icon].ToBitmap();
            } catch(Exception e) {
                AppLog.LogError(e, ResourceLookup.GetString(1460));
            }
        }

        form.ShowInTaskbar = System.Threading.Thread.CurrentThread.IsBackground;
        var result = form.ShowDialog();
        // The value is written back whichever button closed the dialog, Cancel included.
        isChecked = form.checkBox.Checked;

        return result;
    }

    protected override void Dispose(bool disposing) {
        if(disposing && components != null) {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The TextChanged handler treats the message as tall when its wrapped height exceeds twice the
    /// height of "X" minus one. With a 16 px "X" the threshold is 31, so two wrapped lines (32)
    /// count and one line does not. It then moves the label up to the icon's top, sizes it to the
    /// text plus 10, and grows the form by any overlap with the bottom panel. The second check
    /// catches overlap left after MaximumSize stopped that growth and trims the label to fit.
    /// </summary>
    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        pictureIcon = new System.Windows.Forms.PictureBox();
        labelText = new System.Windows.Forms.Label();
        checkBox = new System.Windows.Forms.CheckBox();
        btnNo = new System.Windows.Forms.Button();
        btnYes = new System.Windows.Forms.Button();
        panelBottom = new System.Windows.Forms.Panel();
        btnOk = new System.Windows.Forms.Button();
        tipInfo = new System.Windows.Forms.ToolTip(components);
        ((System.ComponentModel.ISupportInitialize)pictureIcon).BeginInit();
        panelBottom.SuspendLayout();
        SuspendLayout();
        // 
        // pictureIcon
        // 
        pictureIcon.Location = new System.Drawing.Point(16, 15);
        pictureIcon.Margin = new System.Windows.Forms.Padding(4);
        pictureIcon.Name = "pictureIcon";
        pictureIcon.Size = new System.Drawing.Size(43, 39);
        pictureIcon.TabIndex = 0;
        pictureIcon.TabStop = false;
        // 
        // labelText
        // 
        labelText.Location = new System.Drawing.Point(67, 27);
        labelText.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        labelText.Name = "labelText";
        labelText.Size = new System.Drawing.Size(572, 52);
        labelText.TabIndex = 1;
        labelText.Text = "Message";
        labelText.TextChanged += (sender, e) => {
            // One line of text; an empty string measures as zero.
            var realSize = TextRenderer.MeasureText("X", labelText.Font);
            var calcSize = TextRenderer.MeasureText(labelText.Text, labelText.Font, labelText.Size, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);

            if ((realSize.Height * 2 - 1) < calcSize.Height) {
                labelText.Location = new Point(labelText.Location.X, pictureIcon.Location.Y);
                labelText.Height = calcSize.Height + 10;

                if (labelText.Bottom + 5 > panelBottom.Location.Y) {
                    int extraSpace = labelText.Bottom + 5 - panelBottom.Location.Y;
                    Height += extraSpace;
                }

                if (labelText.Bottom + 5 > panelBottom.Location.Y) {
                    int extraSpace = labelText.Bottom + 5 - panelBottom.Location.Y;
                    labelText.Height -= extraSpace;
                }
            }
        };
        // 
        // checkBox
        // 
        checkBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
        checkBox.Location = new System.Drawing.Point(16, 4);
        checkBox.Margin = new System.Windows.Forms.Padding(4);
        checkBox.Name = "checkBox";
        checkBox.Size = new System.Drawing.Size(381, 53);
        checkBox.TabIndex = 2;
        checkBox.UseVisualStyleBackColor = true;
        // 
        // btnNo
        // 
        btnNo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
        btnNo.Location = new System.Drawing.Point(528, 16);
        btnNo.Margin = new System.Windows.Forms.Padding(4);
        btnNo.Name = "btnNo";
        btnNo.Size = new System.Drawing.Size(115, 28);
        btnNo.TabIndex = 3;
        btnNo.Tag = "RCancel";
        btnNo.Text = "RCancel";
        btnNo.UseVisualStyleBackColor = true;
        // 
        // btnYes
        // 
        btnYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
        btnYes.Location = new System.Drawing.Point(405, 16);
        btnYes.Margin = new System.Windows.Forms.Padding(4);
        btnYes.Name = "btnYes";
        btnYes.Size = new System.Drawing.Size(115, 28);
        btnYes.TabIndex = 4;
        btnYes.Tag = "ROk";
        btnYes.Text = "ROk";
        btnYes.UseVisualStyleBackColor = true;
        // 
        // panelBottom
        // 
        panelBottom.BackColor = System.Drawing.SystemColors.Control;
        panelBottom.Controls.Add(btnYes);
        panelBottom.Controls.Add(btnNo);
        panelBottom.Controls.Add(checkBox);
        panelBottom.Controls.Add(btnOk);
        panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        panelBottom.Location = new System.Drawing.Point(0, 99);
        panelBottom.Margin = new System.Windows.Forms.Padding(4);
        panelBottom.Name = "panelBottom";
        panelBottom.Size = new System.Drawing.Size(659, 60);
        panelBottom.TabIndex = 5;
        // 
        // btnOk
        // 
        btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
        btnOk.Location = new System.Drawing.Point(528, 16);
        btnOk.Margin = new System.Windows.Forms.Padding(4);
        btnOk.Name = "btnOk";
        btnOk.Size = new System.Drawing.Size(115, 28);
        btnOk.TabIndex = 3;
        btnOk.Text = "Ok2";
        btnOk.UseVisualStyleBackColor = true;
        // 
        // ConfirmDialog
        // 
        AcceptButton = btnYes;
        AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.SystemColors.Window;
        CancelButton = btnNo;
        ClientSize = new System.Drawing.Size(659, 159);
        Controls.Add(labelText);
        Controls.Add(pictureIcon);
        Controls.Add(panelBottom);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        Margin = new System.Windows.Forms.Padding(4);
        MaximizeBox = false;
        MaximumSize = new System.Drawing.Size(665, 614);
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(185, 165);
        Name = "MessageBoxAlphaNumeric";
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        ((System.ComponentModel.ISupportInitialize)pictureIcon).EndInit();
        panelBottom.ResumeLayout(false);
        ResumeLayout(false);

    }
}
