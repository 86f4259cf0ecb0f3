/*
 * Provides a tool-window text viewer whose Content setter moves the caret to the end. Closing by
 * the user only hides the window. IsMoved records a move made while the window is visible and is
 * reset when the user closes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class TextViewForm : Form
{
  private bool isMoved;
  private IContainer components;
  private TextBox textBox;

  public bool IsMoved
  {
    get => this.isMoved;
    private set => this.isMoved = value;
  }

  public TextViewForm() => this.InitializeComponent();

  public string Content
  {
    get => this.textBox.Text;
    set
    {
      this.textBox.Text = value;
      this.textBox.SelectionStart = value.Length;
      this.textBox.SelectionLength = 0;
    }
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    this.textBox = new TextBox();
    this.SuspendLayout();
    this.textBox.BackColor = SystemColors.Control;
    this.textBox.Dock = DockStyle.Fill;
    this.textBox.Location = new Point(0, 0);
    this.textBox.Multiline = true;
    this.textBox.Name = ResourceLookup.GetString(1534);
    this.textBox.ScrollBars = ScrollBars.Both;
    this.textBox.Size = new Size(203, 187);
    this.textBox.TabIndex = 0;
    this.textBox.TabStop = false;
    this.textBox.WordWrap = false;
    this.AutoScaleDimensions = new SizeF(6f, 13f);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.ClientSize = new Size(203, 187);
    this.Controls.Add(this.textBox);
    this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
    this.Name = ResourceLookup.GetString(1534);
    this.StartPosition = FormStartPosition.Manual;
    this.Text = ResourceLookup.GetString(1534);
    this.FormClosing += (sender, e) =>
    {
      if (e.CloseReason == CloseReason.UserClosing)
      {
        e.Cancel = true;
        this.IsMoved = false;
      }
      this.Visible = false;
    };
    this.Move += (sender, e) =>
    {
      if (!this.Visible)
        return;
      this.IsMoved = true;
    };
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}
