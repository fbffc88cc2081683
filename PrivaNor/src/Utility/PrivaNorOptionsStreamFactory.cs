/*
 * Opens reader and writer streams for an options XML file stored in the directory of the executing
 * assembly. A single factory instance is created on the first call to either static getter, and
 * the protected virtual methods let a subclass assigned to instance supply other streams. The
 * caller owns each returned stream and must close it.
 */
using System.IO;
using System.Reflection;

namespace PrivaNor.Utility
{
    public class PrivaNorOptionsStreamFactory
    {
        /// <summary>
        /// Protected so a subclass can set it before the first static call, replacing the
        /// file-based streams.
        /// </summary>
        protected static PrivaNorOptionsStreamFactory instance;

        /// <summary>
        /// The options file sits next to the executing assembly, in the directory taken from its
        /// Location path.
        /// </summary>
        private readonly string PrivaNorOptionsStoreFileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ZebraUtiltiesOptions.xml";
        
        protected PrivaNorOptionsStreamFactory() { }
        
        public static TextWriter GetOutputStream()
        {
            if (instance == null)
                instance = new PrivaNorOptionsStreamFactory();
            return instance.getOutputStreamLocal();
        }
        
        public static TextReader GetInputStream()
        {
            if (instance == null)
                instance = new PrivaNorOptionsStreamFactory();
            return instance.getInputStreamLocal();
        }

        protected virtual TextWriter getOutputStreamLocal()
        {
            // StreamWriter creates the file if it is missing and overwrites any existing contents.
            return new StreamWriter(this.PrivaNorOptionsStoreFileName);
        }
        
        protected virtual TextReader getInputStreamLocal()
        {
            if (File.Exists(this.PrivaNorOptionsStoreFileName))
                return new StreamReader(this.PrivaNorOptionsStoreFileName);
            // A missing options file yields null rather than an exception, so callers must check
            // for null before reading.
            return null;
        }
    }
}
