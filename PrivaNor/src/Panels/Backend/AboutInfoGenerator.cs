using System.Reflection;

namespace PrivaNor.Panels.Backend
{
    /// <summary>
    /// The text of the About panel: the program's name and its version.
    /// </summary>
    public class AboutInfoGenerator
    {
        public string GetAboutDialogText()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            return name.Name + "\r\nVersion " + name.Version.ToString();
        }
    }
}
