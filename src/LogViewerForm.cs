/*
 * Shows a FileOperationLog as text in a read-only text box, keeping only entries whose operation's
 * checkbox is checked. ShowLog stores the log, enables just the checkboxes for operations that
 * occur in it, renders the text, shows the form without blocking and starts the timer. Each timer
 * tick re-renders only when the log's last entry is a different object from the one seen at the
 * last render. Checkbox changes and the check/uncheck-all menu also re-render. Control texts are
 * localized by their Tag keys, and the same control list is used to apply and export translations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

internal sealed partial class LogViewerForm : Form, ILocalizable
{
    #region Fields

    /// <summary>
    /// Delete and Recycle share one checkbox, as do the two directory variants, so one box filters
    /// two operations. An operation missing from this map has no checkbox and its entries are never
    /// displayed.
    /// </summary>
    private readonly Dictionary<FileOperation, CheckBox> _sourceToControlDict;
    /// <summary>
    /// Last entry seen by UpdateTextBox; the timer compares it by reference to detect new entries,
    /// and it is null after rendering an empty log.
    /// </summary>
    private FileOperationEntry? _lastLogRecord;
    private FileOperationLog _operationLog = new FileOperationLog();
    #endregion //Fields

    #region Properties

    private FileOperationLog OperationLog
    {
        get => _operationLog;
        set => _operationLog = value;
    }

    private Dictionary<FileOperation, CheckBox> SourceToControlDict => _sourceToControlDict;

    #endregion //Properties

    public LogViewerForm()
    {
        InitializeComponent();
        if (Localizer.CurrentTexts != null)
            ApplyTexts(Localizer.CurrentTexts);
        _sourceToControlDict = new Dictionary<FileOperation, CheckBox>
        {
            [FileOperation.Recycle] = _deleteFilesCheckbox,
            [FileOperation.Delete] = _deleteFilesCheckbox,
            [FileOperation.RecycleDirectory] = _deleteFoldersCheckbox,
            [FileOperation.DeleteDirectory] = _deleteFoldersCheckbox,
            [FileOperation.HardLink] = _hardLinkCheckbox,
            [FileOperation.SymbolicLink] = _symbolicLinkCheckbox,
            [FileOperation.BreakHardLink] = _breakHardLinkCheckbox,
            [FileOperation.BreakSymbolicLink] = _breakSymbolicLinkCheckbox,
            [FileOperation.Move] = _moveCheckbox,
            [FileOperation.ReplaceReference] = _replaceReferenceCheckbox,
            [FileOperation.Compress] = _compressCheckbox,
            [FileOperation.SkipCompression] = _skipCompressionCheckbox,
        };
        FormStyler.ApplyFont(this);
    }

    /// <summary>
    /// Each control's Tag is its translation key; the context menu items are not in this list and
    /// are neither translated nor exported here.
    /// </summary>
    IEnumerable<Control> _GetControls()
    {
        yield return this;
        yield return _deleteFilesCheckbox;
        yield return _deleteFoldersCheckbox;
        yield return _hardLinkCheckbox;
        yield return _symbolicLinkCheckbox;
        yield return _breakHardLinkCheckbox;
        yield return _breakSymbolicLinkCheckbox;
        yield return _moveCheckbox;
        yield return _replaceReferenceCheckbox;
        yield return _compressCheckbox;
        yield return _skipCompressionCheckbox;
        yield return _saveButton;
        yield return _groupBox1;
    }

    void ILocalizable.ApplyTranslations(Dictionary<string, string> texts) => ApplyTexts(texts);
    void ILocalizable.ExportTranslations(StringTableLogWriter writer) => ExportTexts(writer);

    /// <summary>
    /// A control keeps its current text when the lookup for its Tag yields no value.
    /// </summary>
    public void ApplyTexts(Dictionary<string, string>? texts)
    {
        foreach (var c in _GetControls())
        {
            var text = Localizer.GetText(texts, c.Tag as string, null, null);

            if (StringExtensions.HasValue(text))
            {
                c.Text = text;
            }
        }
    }

    public void ExportTexts(StringTableLogWriter writer)
    {
        foreach (var c in _GetControls())
        {
            writer.WriteEntry(c.Tag as string, c.Text);
        }
    }

    public void ShowLog(FileOperationLog log)
    {
        OperationLog = log;

        UpdateFrameCheckboxState();
        UpdateTextBox();

        Show(); // Use Show() instead of ShowDialog() to allow non modal behaviour
        _timer.Enabled = true;
    }

    /// <summary>
    /// Disabling every box first clears boxes left enabled by a previous log. Unmapped operations
    /// map to null, so the result is filtered down to CheckBox instances. A disabled box keeps its
    /// Checked state.
    /// </summary>
    private void UpdateFrameCheckboxState()
    {
        EnumerableExtensions.ForEachItem(_flowLayoutPanel.Controls.OfType<CheckBox>(), c => c.Enabled = false);
        EnumerableExtensions.ForEachItem(
            EnumerableExtensions.OfTypeSafe<CheckBox>(OperationLog.AsList().Select(item => item.Operation).Distinct().Select(ControlByLogRecordSource)),
            c => c.Enabled = true);
    }

    private CheckBox? ControlByLogRecordSource(FileOperation source)
    {
        return DictionaryExtensions.GetValueOrNull(SourceToControlDict, source);
    }

    private void UpdateTextBox()
    {
        // The caret and old length are captured before clearing so the view can be restored. A
        // caret at the old end follows to the new end: caret 120 of 120 chars, new text 180, gives
        // 180. Caret 50 of 120 stays at 50. A caret past the new length is clamped to it, and
        // caret 0 is left alone.
        var textBoxPosition = _textBox.SelectionStart;
        var textBoxLength = _textBox.Text.Length;

        _textBox.Clear();
        try
        {
            var log = OperationLog;

            // With an empty log the box stays cleared.
            if (log.Count > 0)
            {
                var sb = new StringBuilder(4096);

                foreach (var item in log.AsList())
                {
                    CheckBox? checkBox = ControlByLogRecordSource(item.Operation);

                    if (checkBox != null && checkBox.Checked)
                    {
                        sb.Append(item.Timestamp.ToLongTimeString());
                        sb.Append(' ');
                        sb.AppendLine(item.ToString());
                    }
                }

                _textBox.Text = sb.ToString();
            }

            if (textBoxPosition > 0)
            {
                _textBox.SelectionStart = textBoxPosition == textBoxLength || textBoxPosition >= _textBox.Text.Length ? _textBox.Text.Length : textBoxPosition;
                _textBox.ScrollToCaret();
            }

            _textBox.SelectionLength = 1;
            _textBox.SelectionLength = 0;

            _lastLogRecord = log.AsList().LastOrDefault();
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, "Exception while switching selection on/off");
        }
    }

    #region Event handlers

    private void context_menu_Click(object? sender, EventArgs e)
    {
        // Both menu items share this handler, and any sender other than the check-all item
        // unchecks. Only enabled boxes change, and each change raises CheckedChanged, so the text
        // is rebuilt once per changed box.
        bool checkAll = ReferenceEquals(sender, _checkAllToolStripMenuItem);
        EnumerableExtensions.ForEachItem(
            _flowLayoutPanel.Controls.OfType<CheckBox>().Where(c => c.Enabled),
            c => c.Checked = checkAll);
    }

    private void checkbox_CheckedChanged(object? sender, EventArgs e)
    {
        UpdateTextBox();
    }

    private void save_button_Click(object? sender, EventArgs e)
    {
        // The suggested name comes from a format resource given the current time as its argument.
        // The text box contents are saved, so only the filtered entries are written.
        saveFileDialog1.FileName = string.Format(CultureInfo.CurrentCulture, ResourceLookup.GetString(1537), DateTime.Now);
        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
        {
            try
            {
                File.WriteAllText(saveFileDialog1.FileName, _textBox.Text, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }

    /// <summary>
    /// Runs once a second while enabled; ShowLog starts it and closing the form stops it.
    /// </summary>
    private void _timer_Tick(object? sender, EventArgs e)
    {
        var lastLogRecord = OperationLog.AsList().LastOrDefault();

        if (!ReferenceEquals(lastLogRecord, _lastLogRecord))
        {
            UpdateTextBox();
        }
    }

    #endregion //Event handlers
}
