using System;
using System.Windows;
using Ralsalio.BioToolbox.Controller;
using Ralsalio.BioToolbox.View;

namespace Ralsalio.BioToolbox.Model
{
	public partial class App : Application
	{
        /// <summary>
        /// Runs once at startup. Order matters: the working folder and UI culture are set before
        /// any window exists, so relative paths and localized resources resolve correctly.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Relative file paths then resolve against the executable's folder, even when launched
            // from a shortcut with a different start folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            Application_ChooseLanguage();

            BioToolboxController aController = new BioToolboxController();
            FormTelbeTix aMainWindow = new FormTelbeTix(aController);
            ITelbeTixObserver aView = aMainWindow as ITelbeTixObserver;
            Core aModel = new Core(aController, aView);

            aMainWindow.InitializeComponent();
            aMainWindow.Show();
        }

        private void Application_ChooseLanguage()
        {
            ///use the derfauld language in for the first use
            if(Ralsalio.BioToolbox.Model.Properties.Settings.Default.FIRST_RUN == true)
            {
                // Upgrade runs before FIRST_RUN is cleared, carrying settings over from an earlier
                // install.
                Ralsalio.BioToolbox.Model.Properties.Settings.Default.Upgrade();
                // On first run the system UI language is stored, so later runs keep it even if the
                // system language changes. An upgrade carries FIRST_RUN false over with the
                // earlier install's language, which is kept.
                if (Ralsalio.BioToolbox.Model.Properties.Settings.Default.FIRST_RUN == true)
                {
                    Ralsalio.BioToolbox.Model.Properties.Settings.Default.LANGUAGE = System.Globalization.CultureInfo.CurrentUICulture;
                }
                Ralsalio.BioToolbox.Model.Properties.Settings.Default.FIRST_RUN = false;
                Ralsalio.BioToolbox.Model.Properties.Settings.Default.Save();
            }

            System.Threading.Thread.CurrentThread.CurrentUICulture = Ralsalio.BioToolbox.Model.Properties.Settings.Default.LANGUAGE;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
            // Marking it handled keeps the application running after the message box instead of
            // terminating.
            e.Handled = true;
        }
    }
}
