/*
 * Gives a panel one way to read and write a value, whether a text box, a combo box or, with no
 * control, a private string backs it.
 */
using System;
using System.Windows.Forms;

namespace PrivaNor.Panels
{
    public class DataModelItem
    {
        private Control control;
        private String internalValue;

        public DataModelItem(Control c, EventHandler textChangedHandler)
        {
            control = c;
            // With a null control the handler is never attached, and the value lives in
            // internalValue.
            if(control != null)
                control.TextChanged += textChangedHandler;
        }

        public String Text
        {
            get
            {
                if (control == null)
                    return internalValue;

                if (control is ComboBox)
                    return (String)((ComboBox)control).SelectedItem;

                return control.Text;
            }
            set
            {
                if (control == null)
                {
                    internalValue = value;
                    return;
                }

                if (control is ComboBox)
                {
                    // Setting goes through Invoke so it can be called from a worker thread, and
                    // the call waits until the UI thread has applied the value.
                    control.Invoke(new EventHandler(delegate { ((ComboBox)control).SelectedItem = value; }));
                    return;
                }

                control.Invoke(new EventHandler(delegate { control.Text = value; }));
            }
        }
    }
}
