/*
 * Starts the reader by applying the application configuration and then running the main window
 * until it closes.
 */
namespace DrabeNex.DccDeadlineViewer;

static class Program {
    /// <summary>
    ///  The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main() {
        ApplicationConfiguration.Initialize();
        Application.Run(new MainFrm());
    }
}
