/*
 * Forwards an update request from the view, with the load file, result file and reboot flag, to
 * the owning Updater.
 */
namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class UpdaterController
    {
        private Updater mUpdater;

        public UpdaterController(Updater updater)
        {
            mUpdater = updater;
        }

        public void Update(string loadFile, string resFile, bool reboot)
        {
            mUpdater.Update(loadFile, resFile, reboot);
        }
    }
}
