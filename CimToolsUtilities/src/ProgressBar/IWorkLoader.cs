/*
 * Contract for a background job: a BackgroundWorker DoWork handler, plus stop, progress and
 * progress text access.
 */
using System.ComponentModel;

namespace CimToolsUtilities.ProgressBar
{ 
    public interface IWorkLoader
    {
        void DoWork(object sender, DoWorkEventArgs e);

        void Stop();
        int GetProgress();
        void SetProgressText(string text);
        string GetProgressText();
    }
}
