// Stands in for the installer that calls the custom action:
// usage: <exe> install|rollback|uninstall <target folder>
using System.Collections;
using System.Configuration.Install;
using NzICAuthSetupCustomAction;

static class Program
{
    static void Main(string[] args)
    {
        var action = new ActionClass { Context = new InstallContext() };
        action.Context.Parameters["TargetDir"] = args[1];
        var state = new Hashtable();
        switch (args[0])
        {
            case "install": action.Install(state); action.Commit(state); break;
            case "rollback": action.Install(state); action.Rollback(state); break;
            case "uninstall": action.Uninstall(null); break;
        }
    }
}
