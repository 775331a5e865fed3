using System;
using System.Reflection;
using System.Windows;
using Ralsalio.BioToolbox.Model.Resources;

namespace Ralsalio.BioToolbox.Model
{
    /// <summary>
    /// Manage the window displayed on "About" button click. It's the code behind AboutWindow. 
    /// </summary>
    public partial class AboutWindow : Window
    {
        /// <summary>
        /// Constructor method
        /// </summary>
        public AboutWindow()
        {
            //Generated code
            InitializeComponent();
            //Get the assembly of the software
            Assembly assembly = Assembly.GetExecutingAssembly();
            //Get the properties of the software
            AssemblyProductAttribute productAttr = (AssemblyProductAttribute)AssemblyProductAttribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            AssemblyProductLabel.Content = productAttr.Product;
            AssemblyFileVersionAttribute versionAttr = (AssemblyFileVersionAttribute)AssemblyFileVersionAttribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute));
            // This shows the file version, not AssemblyVersion.
            AssemblyVersionLabel.Content = versionAttr.Version;
            AssemblyCopyrightAttribute copyrightAttr = (AssemblyCopyrightAttribute)AssemblyCopyrightAttribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
            AssemblyCopyrightLabel.Content = copyrightAttr.Copyright;
            AssemblyCompanyAttribute companyAttr = (AssemblyCompanyAttribute)AssemblyCompanyAttribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
            AssemblyCompanyLabel.Content = companyAttr.Company;
        }
    }
}
