/*
 * Edits the persisted PrivaNorOptions. Each option gets a label and a field in a two-column
 * GridLayout: text boxes for free text, and drop-down lists for yes/no and enum values. Saving
 * reads each DataModelItem's text, copies every field back into the shared options instance and
 * then calls PrivaNorOptions.Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Utility;

namespace PrivaNor.Panels
{
    /// <summary>
    /// One field per persisted option, filled from PrivaNorOptions. The right menu item writes
    /// them back and saves the options file.
    /// </summary>
    public class OptionsPanel : StatusPanelBaseA
    {
        /// <summary>
        /// Must hold the exact strings that yesNo returns and that rightMenuClick compares with.
        /// </summary>
        private static string[] YES_NO_CHOICES = { "Yes", "No" };

        private DataModelItem labelsDirectory;
        private DataModelItem printingPort;
        private DataModelItem usePrintingPort;
        private DataModelItem ipSearchRange;
        private DataModelItem savePrinterHistory;
        private DataModelItem retrieveLabelsFrom;
        private DataModelItem detectPrinterLanguage;
        private DataModelItem connectOnStartup;

        public OptionsPanel() : base("Options") { }

        private Label createItemLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.Width = 90;
            label.ForeColor = Color.White;
            return label;
        }

        private TextBox createTextField(int tabIndex, string text)
        {
            TextBox textBox = new TextBox();
            textBox.Text = text;
            textBox.Width = 120;
            textBox.TabStop = true;
            textBox.TabIndex = tabIndex;
            return textBox;
        }

        private ComboBox createChoiceField(int tabIndex, string[] choices, string selected)
        {
            ComboBox comboBox = new ComboBox();
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Items.AddRange(choices);
            // Selects by value, so the string given has to equal one of the choices exactly, as
            // yesNo's output and an enum's ToString name do.
            comboBox.SelectedItem = selected;
            comboBox.Width = 120;
            comboBox.TabStop = true;
            comboBox.TabIndex = tabIndex;
            return comboBox;
        }

        private DataModelItem addItem(GridLayout layout, string labelText, Control field)
        {
            layout.Add(createItemLabel(labelText));
            layout.Add(field);
            // Label and field are added in that order so each pair fills one row of the two-column
            // grid.
            return new DataModelItem(field, nullChangedHandler);
        }

        private static string yesNo(bool value)
        {
            return value ? "Yes" : "No";
        }

        protected override void initializeStatusPanelComponents()
        {
            // AutoScroll lets the panel scroll when the eight rows are taller than the screen.
            this.AutoScroll = true;
            PrivaNorOptions options = PrivaNorOptions.GetInstance();
            // The controls are added straight to this panel, so the grid is given the usable top
            // plus 5. NameBadgePanel instead passes 0 and positions its own inner panel.
            GridLayout layout = new GridLayout(5, getTopOfUsableArea() + 5, 2);

            labelsDirectory = addItem(layout, "Labels Folder: ", createTextField(0, options.LabelsDirectory));
            printingPort = addItem(layout, "Printing Port: ", createTextField(1, options.PrintingPort));
            usePrintingPort = addItem(layout, "Use Port: ", createChoiceField(2, YES_NO_CHOICES, yesNo(options.UsePrintingPort)));
            ipSearchRange = addItem(layout, "Search Range: ", createTextField(3, options.IpSearchRange));
            savePrinterHistory = addItem(layout, "Save History: ", createChoiceField(4, YES_NO_CHOICES, yesNo(options.SavePrinterHistory)));
            // The choices are the enum's member names, and the current value's ToString gives the
            // name to select.
            retrieveLabelsFrom = addItem(layout, "Labels From: ",
                createChoiceField(5, Enum.GetNames(typeof(PrivaNorOptions.RetrieveLabelsLocation)), options.RetrieveLabelsFrom.ToString()));
            detectPrinterLanguage = addItem(layout, "Language: ",
                createChoiceField(6, Enum.GetNames(typeof(PrivaNorOptions.PrinterLanguageDetection)), options.DetectPrinterLanguage.ToString()));
            connectOnStartup = addItem(layout, "Auto Connect: ", createChoiceField(7, YES_NO_CHOICES, yesNo(options.ConnectOnStartup)));

            List<Control> controls = layout.GetControls();
            for (int i = 0; i < controls.Count; i++)
            {
                this.Controls.Add(controls[i]);
            }
        }

        private void nullChangedHandler(object src, EventArgs e)
        {
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Text = "Save";
            MainForm.rightMenuItem.Enabled = true;
        }

        public override void rightMenuClick()
        {
            PrivaNorOptions options = PrivaNorOptions.GetInstance();
            // Free-text fields are stored exactly as typed, without checks.
            options.LabelsDirectory = labelsDirectory.Text;
            options.PrintingPort = printingPort.Text;
            // Any text other than exactly "Yes" saves as false.
            options.UsePrintingPort = usePrintingPort.Text == "Yes";
            options.IpSearchRange = ipSearchRange.Text;
            options.SavePrinterHistory = savePrinterHistory.Text == "Yes";
            // Enum.Parse turns the chosen name back into its value; the names came from
            // Enum.GetNames, so each listed entry parses back.
            options.RetrieveLabelsFrom = (PrivaNorOptions.RetrieveLabelsLocation)Enum.Parse(typeof(PrivaNorOptions.RetrieveLabelsLocation), retrieveLabelsFrom.Text);
            options.DetectPrinterLanguage = (PrivaNorOptions.PrinterLanguageDetection)Enum.Parse(typeof(PrivaNorOptions.PrinterLanguageDetection), detectPrinterLanguage.Text);
            options.ConnectOnStartup = connectOnStartup.Text == "Yes";
            // Every field is written to the shared instance before Save, so all eight values are
            // saved together.
            PrivaNorOptions.Save();
        }
    }
}
