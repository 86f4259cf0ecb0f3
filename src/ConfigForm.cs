/*
 * Hosts a command console: the user types command lines into the input box, the LicenseStore runs
 * or checks them, and its messages land in the read-only log through AppendLog. Every edit with
 * non-blank text restarts pauseTimer, whose tick calls OnInputPaused to validate the text. The run
 * button and menu items clear the log and hand the text to RunCommands. The store can push lines
 * into the input through its AddCommandRequest event. Language texts are read into and written out
 * of tagged controls and both menus, and FormStyler font changes are re-applied while the form is
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

internal partial class ConfigForm : Form, ILocalizable
{
    /// <summary>
    /// Set only in the constructor, and only when a non-null store is passed; every method that
    /// uses it returns early when it is null, so running, validating and the help menu all do
    /// nothing without a store.
    /// </summary>
    private readonly LicenseStore mainModel;

    /// <summary>
    /// InitializeComponent must run first because the request handler, ApplyLanguage and the final
    /// TextChanged call all touch the controls it creates.
    /// </summary>
    public ConfigForm(LicenseStore mainModel)
    {
        InitializeComponent();

        if (mainModel != null)
        {
            this.mainModel = mainModel;

            // The handler runs only when the store raises a request. Queued lines are appended
            // below the current input and the queue is then emptied, so each request is inserted
            // once. Reading Lines, adding and assigning back replaces the whole text in one step.
            // The handler is removed when the form is disposed, so a closed console neither stays
            // alive through the store nor takes the lines meant for the next one.
            Action addCommandRequest = () =>
            {
                if (this.mainModel == null)
                {
                    return;
                }

                var lines = inputTextBox.Lines.ToList();

                lines.AddRange(this.mainModel.AddCommandRequests);
                inputTextBox.Lines = lines.ToArray();
                this.mainModel.AddCommandRequests.Clear();
            };
            mainModel.AddCommandRequest += addCommandRequest;
            Disposed += (sender, e) => mainModel.AddCommandRequest -= addCommandRequest;
        }

        // With no current texts, the Designer's default captions stay, and the help menu is left
        // to be built on first opening.
        if (Localizer.CurrentTexts != null)
        {
            ApplyLanguage(Localizer.CurrentTexts);
        }

        // The input starts empty, so TextChanged never fires on its own; this call disables the
        // run button and the main clear item from the start.
        inputTextBox_TextChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Shared by the context-menu clear item and the main-menu clear item; clearing the input
    /// raises TextChanged, which disables both again.
    /// </summary>
    private void ClearButton_Click(object sender, EventArgs e)
    {
        inputTextBox.Clear();
        logTextBox.Clear();
    }

    /// <summary>
    /// Also wired to the context-menu run item. Setting Checked to false raises CheckedChanged,
    /// which writes IsHideOk = false to the store before the run. The log is emptied so it shows
    /// only this run's output. The whole text is passed with false, whereas the selection item
    /// passes SelectedText with true. A true result adds one closing message.
    /// </summary>
    private void RunButton_Click(object sender, EventArgs e)
    {
        if (mainModel == null)
        {
            return;
        }

        hideOkCheckBox.Checked = false;
        logTextBox.Text = string.Empty;

        if (mainModel.RunCommands(inputTextBox.Text, false, AppendLog))
        {
            AppendLog(StringTable.Message246);
        }
    }

    /// <summary>
    /// Used as the message sink for RunCommands and ValidateCommands, so each reported message ends
    /// up on its own log line.
    /// </summary>
    private void AppendLog(string message)
    {
        logTextBox.AppendText(message);
        logTextBox.AppendText(Environment.NewLine);
    }

    /// <summary>
    /// Called from the timer after typing pauses. It clears the log and passes the current input to
    /// ValidateCommands, which reports through AppendLog.
    /// </summary>
    private void OnInputPaused()
    {
        if (mainModel == null)
        {
            return;
        }

        // Emptied on each pause, so the log holds only the messages from the latest validation.
        logTextBox.Text = string.Empty;

        mainModel.ValidateCommands(inputTextBox.Text, AppendLog);
    }

    /// <summary>
    /// The interface members only forward to the public methods, so both paths behave the same.
    /// </summary>
    void ILocalizable.ApplyTranslations(Dictionary<string, string> texts) => ApplyLanguage(texts);
    void ILocalizable.ExportTranslations(StringTableLogWriter writer) => SaveState(writer);

    /// <summary>
    /// Each Tag is used as the lookup key. When the lookup yields no value, the current text is
    /// kept, so untagged items keep their Designer captions. The help menu is rebuilt at the end so
    /// its descriptions, made through Localize, follow the new language.
    /// </summary>
    public void ApplyLanguage(Dictionary<string, string> langTexts)
    {
        foreach (var control in GetLocalizableControls())
        {
            var text = Localizer.GetLangText(langTexts, control.Tag as string);
            if (StringExtensions.HasValue(text))
            {
                control.Text = text;
            }
        }

        for (var itemIndex = 0; itemIndex < tools_contextMenuStrip.Items.Count; itemIndex++)
        {
            var text = Localizer.GetLangText(langTexts, tools_contextMenuStrip.Items[itemIndex].Tag as string);
            if (StringExtensions.HasValue(text))
            {
                tools_contextMenuStrip.Items[itemIndex].Text = text;
            }
        }

        for (var itemIndex = 0; itemIndex < mainMenuStrip.Items.Count; itemIndex++)
        {
            var text = Localizer.GetLangText(langTexts, mainMenuStrip.Items[itemIndex].Tag as string);
            if (StringExtensions.HasValue(text))
            {
                mainMenuStrip.Items[itemIndex].Text = text;
            }
        }
        BuildHelpMenu();
    }

    /// <summary>
    /// Writes the current captions, so after ApplyLanguage the entries hold the translated texts.
    /// Every menu item is written, including items whose Tag is not a string and so gives a null
    /// key.
    /// </summary>
    public void SaveState(StringTableLogWriter writer)
    {
        foreach (var control in GetLocalizableControls())
        {
            writer.WriteEntry(control.Tag as string, control.Text);
        }

        for (var itemIndex = 0; itemIndex < mainMenuStrip.Items.Count; itemIndex++)
        {
            writer.WriteEntry(mainMenuStrip.Items[itemIndex].Tag as string, mainMenuStrip.Items[itemIndex].Text);
        }

        for (var itemIndex = 0; itemIndex < tools_contextMenuStrip.Items.Count; itemIndex++)
        {
            writer.WriteEntry(tools_contextMenuStrip.Items[itemIndex].Tag as string, tools_contextMenuStrip.Items[itemIndex].Text);
        }
    }

    /// <summary>
    /// The form itself (its title), the checkbox and the run button are the only controls localized
    /// here; a new tagged control must be added to this list to be both applied and exported.
    /// </summary>
    private Control[] GetLocalizableControls()
    {
        return new Control[]
        {
            this,
            hideOkCheckBox,
            runButton
        };
    }

    /// <summary>
    /// Each non-blank edit restarts pauseTimer (500 ms interval), so OnInputPaused runs only after half
    /// a second with no typing. Blank text leaves the run button and clear item disabled and does
    /// not restart the timer.
    /// </summary>
    private void inputTextBox_TextChanged(object sender, EventArgs e)
    {
        // Whitespace-only input counts as blank, so it neither enables running nor starts
        // validation.
        var isNullOrWhiteSpace = StringExtensions.IsNullOrWhiteSpace(inputTextBox.Text);

        runButton.Enabled = (isNullOrWhiteSpace == false);
        clearMainToolStripMenuItem.Enabled = (isNullOrWhiteSpace == false);

        if (isNullOrWhiteSpace == false)
        {
            // Stop comes first because Start on a timer that is already running does not reset its
            // countdown; together they push the tick back a full interval.
            pauseTimer.Stop();
            pauseTimer.Start();
        }
    }

    /// <summary>
    /// Called from ApplyLanguage and, when the drop-down is empty, from its opening handler.
    /// Clearing first keeps repeated calls from duplicating items. Two descriptions depend on
    /// mainModel.IsActive at build time, and the drop-down is only rebuilt when empty or on a
    /// language change, so they reflect the state at the last build.
    /// </summary>
    private void BuildHelpMenu()
    {
        if (mainModel == null)
        {
            return;
        }

        helpToolStripMenuItem.DropDownItems.Clear();

        // Each pair holds the command text as Key and its description as Value; a Key of "-" marks
        // a separator and its Value is ignored.
        var openCommands = new MutablePair<string, string>[]{

                  new MutablePair<string, string>("file [ lastAccessibleTime, {path} ]", Localize("sameLastAccessibleTime") + " " + Localize("sameLastAccessibleTimeSeconds"))
                , new MutablePair<string, string>("file [ lastAccessibleTime +Ns, {path} ]", Localize("sameLastAccessibleTime") + " " + Localize("lastAccessibleTimeDifferentAllowedSeconds"))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>("file [ applyToSubDir ]", Localize("applyToSubDir"))
                , new MutablePair<string, string>("file [ 'pattern|pattern|...' ]", Localize("filterByPattern"))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>("file [ maxParallelSearch:5 ]", Localize("maxParallelSearchInFiles"))
                , new MutablePair<string, string>("load  [ maxParallelSearch:5 ]", Localize("maxParallelLoadLoader"))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>("file [ maxSeachSize: 1MB ]", Localize("maxSearchSize"))
                , new MutablePair<string, string>("file [ maxReadSize: 1MB ]", Localize("maxReadSize"))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1900), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(521)), ResourceLookup.GetString(1901)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1902), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(523)), ResourceLookup.GetString(1901)))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1903), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(525)), ResourceLookup.GetString(1901)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1904), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(527)), ResourceLookup.GetString(1901)))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1905), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(531)), ResourceLookup.GetString(1906)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1907), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(533)), ResourceLookup.GetString(1906)))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1908), Localize(ResourceLookup.GetString(1764)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1909), Localize(ResourceLookup.GetString(1693)))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1910), Localize(ResourceLookup.GetString(1771)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1911), Localize(ResourceLookup.GetString(1790)))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1912), Localize(ResourceLookup.GetString(828)) + ResourceLookup.GetString(1913))
                , new MutablePair<string, string>(ResourceLookup.GetString(1914), Localize(ResourceLookup.GetString(830)) + ResourceLookup.GetString(1913))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1053), Localize(ResourceLookup.GetString(1697)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1915), Localize(ResourceLookup.GetString(1796)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1056), Localize(ResourceLookup.GetString(1793)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1046), Localize(ResourceLookup.GetString(1099)))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1058), Localize(ResourceLookup.GetString(779)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1059), Localize(ResourceLookup.GetString(781)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1060), Localize(ResourceLookup.GetString(783)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1916), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(785)), ResourceLookup.GetString(1901)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1917), StringExtensions.FormatWith(Localize(ResourceLookup.GetString(787)), ResourceLookup.GetString(1901)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1063), Localize(ResourceLookup.GetString(789)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1066), Localize(ResourceLookup.GetString(795)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1064), Localize(ResourceLookup.GetString(791)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1065), Localize(ResourceLookup.GetString(793)))
                , new MutablePair<string, string>("-", string.Empty)

                , new MutablePair<string, string>(ResourceLookup.GetString(1071), Localize(ResourceLookup.GetString(1664)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1918), Localize(mainModel.IsActive ? ResourceLookup.GetString(1539) : ResourceLookup.GetString(1551)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1080), Localize(mainModel.IsActive ? ResourceLookup.GetString(1541) : ResourceLookup.GetString(1553)))
                , new MutablePair<string, string>(ResourceLookup.GetString(1919), StringTable.Message255)
                , new MutablePair<string, string>(ResourceLookup.GetString(1920), StringTable.Message256)
                , new MutablePair<string, string>(ResourceLookup.GetString(1921), StringTable.Message255 + ResourceLookup.GetString(1922) + StringTable.Message114)
                , new MutablePair<string, string>(ResourceLookup.GetString(1923), StringTable.Message259 + ResourceLookup.GetString(1924) + StringTable.Message182 + ResourceLookup.GetString(114))

            };

        foreach (var command in openCommands)
        {
            ToolStripItem toolStripItem;
            if (command.Key == "-")
            {
                toolStripItem = new ToolStripSeparator();
            }
            else
            {
                // The caption shows "command : description", but Tag holds only the command, so a
                // click inserts just the command.
                toolStripItem = new ToolStripMenuItem(command.Key + " : " + command.Value)
                {
                    Tag = command.Key
                };
                toolStripItem.Click += (sender, e) =>
                {
                    // Non-blank input that does not end with a newline gets one first, so the
                    // command starts its own line: "abc" becomes "abc", a newline, the command, a
                    // newline. Blank or whitespace-only input gets the command appended directly.
                    if (inputTextBox.Text.Trim().Length > 0 && (inputTextBox.Text.EndsWith(Environment.NewLine) == false))
                    {
                        inputTextBox.AppendText(Environment.NewLine);
                    }
                    // The trailing string.Empty turns the object Tag into a string; a null Tag
                    // inserts nothing before the newline.
                    inputTextBox.AppendText(((sender as ToolStripMenuItem)?.Tag ?? string.Empty) + string.Empty);
                    inputTextBox.AppendText(Environment.NewLine);
                };
            }
            helpToolStripMenuItem.DropDownItems.Add(toolStripItem);
        }
    }

    /// <summary>
    /// Raised by FormStyler.Instance; the Designer's VisibleChanged handler removes and then
    /// re-adds this handler each time the form is shown, so it is attached once no matter how often
    /// the form is shown.
    /// </summary>
    private void ConfigForm_FontChanged(object sender, EventArgs e)
    {
        Localization();
    }
    /// <summary>
    /// Applies fonts, not language texts, and does nothing when no styler exists; the menu strip's
    /// font is set explicitly after the form-wide pass.
    /// </summary>
    private void Localization()
    {
        if (FormStyler.Instance == null)
        {
            return;
        }

        FormStyler.ApplyFont(this);
        mainMenuStrip.Font = FormStyler.Instance.Font;
    }

    /// <summary>
    /// Removes the font handler so the styler stops calling into a disposed form. A close by the
    /// user only hides the form, so disposal comes from other close reasons or an explicit Dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && FormStyler.Instance != null)
        {
            FormStyler.Instance.FontChanged -= ConfigForm_FontChanged;
        }
        base.Dispose(disposing);
    }
}
