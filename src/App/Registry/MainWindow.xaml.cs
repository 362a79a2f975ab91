using System.Reflection;
using System.Windows;

namespace App.Registry
{
    /// <summary>
    /// The installer's window. Its texts go through the translator once it is built.
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly ProgramInfo programInfo = new ProgramInfo();

        public MainWindow()
        {
            InitializeComponent();
            Translator.TranslateTree(this);
        }

        /// <summary>
        /// The texts that fill the translator's placeholders. Needs no window or Application, so
        /// it works from static constructors.
        /// </summary>
        internal static ProgramInfo GetProgramInfo()
        {
            return programInfo;
        }
    }

    /// <summary>
    /// What the program holds to describe itself.
    /// </summary>
    internal class ProgramInfo
    {
        public string GetCompanyName()
        {
            return InstallerSupport.CompanyName;
        }

        public string GetProductName()
        {
            return InstallerSupport.ProductName;
        }

        public string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
