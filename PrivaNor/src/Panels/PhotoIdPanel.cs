/*
 * Collects a first and last name, takes a photo with the device camera, and prints a photo ID
 * label from them without blocking the UI. rightMenuClick checks for a printer connection and a
 * camera-capable platform. showCamera then captures a picture, loads it as a Bitmap and hands it,
 * with the two names, to printPhotoLabelFromGui. That method prints on a new thread through
 * PhotoIdPanelBackend and owns the Bitmap from then on, disposing it after success or failure. The
 * form is built in the constructor, while initializeStatusPanelComponents stays empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsCE.Forms;
using System.Drawing;
using System.Threading;
using PrivaNor.Utility;
using PrivaNor.Panels.Backend;
using PrivaNor.Widgets;



namespace PrivaNor.Panels
{
    public class PhotoIdPanel : StatusPanelBaseA
    {
          
        private Panel panel;
        DataModelItem firstNameDataModelItem;
        DataModelItem lastNameDataModelItem;

        public PhotoIdPanel() : base("Photo ID Badge")
        {
            drawUserArea();
        }

        private Label createItemLabel(string text)
        {
            // Sizes scale with getTopOfUsableArea: a label is four times that value wide and once
            // high, and a text box is five times wide.
            return new Label { Width = base.getTopOfUsableArea() * 4, Height = base.getTopOfUsableArea(), Text = text, ForeColor = Color.White };
        }

        private TextBox createTextBoxItemDataField(int tabIndex)
        {
            TextBox dataField = new TextBox();
            dataField.Width = base.getTopOfUsableArea() * 5;
            dataField.MaxLength = 12;
            dataField.TabStop = true;
            dataField.TabIndex = tabIndex;
            return dataField;
        }

        private void drawUserArea()
        {
            panel = new Panel();
            panel.BackColor = this.BackColor;

            GridLayout layout = new GridLayout(0, 0, 2);
            Control nextControl = null;
            layout.Add(createItemLabel("First Name:"));
            nextControl = createTextBoxItemDataField(0);
            layout.Add(nextControl);
            // The no-op listener is passed only because DataModelItem takes a change handler,
            // since the names are read when printing.
            firstNameDataModelItem = new DataModelItem(nextControl, new EventHandler(nullChangeListener));
            layout.Add(createItemLabel("Last Name:"));
            nextControl = createTextBoxItemDataField(1);
            layout.Add(nextControl);
            lastNameDataModelItem = new DataModelItem(nextControl, new EventHandler(nullChangeListener));
            
            List<Control> controlsList = layout.GetControls();
            for (int i = 0; i < controlsList.Count; ++i)
                panel.Controls.Add(controlsList[i]);

            Controls.Add(panel);
        }

        protected override void initializeStatusPanelComponents()
        {

        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (panel != null)
                panel.Bounds = new Rectangle(0, getTopOfUsableArea(), Width, Height - getTopOfUsableArea());
        }

        void nullChangeListener(Object src, EventArgs e)
        { }

        public override void rightMenuClick()
        {
            PrinterController pc = PrinterController.getPrinterController();
            if (!pc.isConnected())
            {
                ZMsgBox.ShowInfo("No printer connection");
                return;
            }
            // The generic CE platform is treated as having no camera.
            if (SystemSettings.Platform == WinCEPlatform.WinCEGeneric)
            {
                ZMsgBox.ShowError("Camera error or no camera.");
                return;
            }

            showCamera();
        }

        void printPhotoLabelFromGui(string firstName, string lastName, Bitmap image)
        {

                // The names arrive as strings already read on the UI thread, so the worker thread
                // never touches the text boxes.
                Thread newThread = new Thread(delegate()
                {

                    using (new ZebraWaitCursor())
                    {
                        try
                        {
                            PhotoIdPanelBackend.printPhotoIdLabel(firstName, lastName, image);                        
                        }
                        catch (Exception)
                        {
                            this.Invoke(new EventHandler(delegate
                            {
                                ZMsgBox.ShowError("No printer connection");
                            }));
                            PrinterController.getPrinterController().disconnect();
                        }
                        finally
                        {
                            // The Bitmap is disposed here in every case, so callers must not use
                            // it after handing it over.
                            image.Dispose();
                        }
                    }

                });
                newThread.Start();
        

        }

        private void showCamera()
        {
            ZMsgBox.ShowInfo("After taking the photo, some devices require exiting the Camera App for the image to be sent to the printer.");

            CameraCaptureDialog camera = new CameraCaptureDialog();
            camera.Owner = this;
            camera.DefaultFileName = "photoIDBadge.jpg";

            try
            {
                DialogResult dr = camera.ShowDialog();

                if (dr == DialogResult.OK)
                {
                    // A failure while loading the file is caught below and reported as a camera
                    // error.
                    Bitmap bitmap = new Bitmap(camera.FileName);
                    printPhotoLabelFromGui(firstNameDataModelItem.Text, lastNameDataModelItem.Text, bitmap);
                }
            }
            catch (Exception)
            {
                ZMsgBox.ShowError("Camera error or no camera.");
            }
            finally
            {
                // The dialog is disposed whatever the result.
                camera.Dispose();
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Enabled = true;
            MainForm.rightMenuItem.Text = "Print";
        }    
    }
}
