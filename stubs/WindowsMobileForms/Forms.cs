// Stand-in for the handheld's forms libraries: the platform (a handheld with a camera) and the
// camera dialog, whose picture is the file that the setting PRIVANOR_CAMERA_PICTURE names.
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public enum WinCEPlatform
    {
        WinCEGeneric,
        PocketPC,
        Smartphone
    }

    public static class SystemSettings
    {
        public static WinCEPlatform Platform
        {
            get { return WinCEPlatform.PocketPC; }
        }
    }
}

namespace Microsoft.WindowsMobile.Forms
{
    public class CameraCaptureDialog : System.ComponentModel.Component
    {
        public Control Owner { get; set; }
        public string DefaultFileName { get; set; }
        public string FileName { get; private set; }

        /// <summary>OK with the setting's picture as FileName; Cancel when there is none.</summary>
        public DialogResult ShowDialog()
        {
            string picture = Environment.GetEnvironmentVariable("PRIVANOR_CAMERA_PICTURE");
            if (string.IsNullOrEmpty(picture) || !File.Exists(picture))
                return DialogResult.Cancel;
            FileName = picture;
            return DialogResult.OK;
        }
    }
}
