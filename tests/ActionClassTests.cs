/*
 * Runs ActionClass through its installer lifecycle against a fresh temp folder per test. The tests
 * check that install plus commit writes an exact manifest, that rollback leaves the folder empty,
 * and that uninstall deletes the manifest and shows a window with the expected title.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using NzICAuthSetupCustomAction;
using Xunit;

public class ActionClassTests
{
    static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    static ActionClass Action(string dir)
    {
        var action = new ActionClass { Context = new InstallContext() };
        // TargetDir is given with a trailing slash, so the action has to cope with a separator at
        // the end of the folder.
        action.Context.Parameters["TargetDir"] = dir + "/";
        return action;
    }

    [Fact]
    public void InstallWritesOneCurrentManifest()
    {
        string dir = NewDir();
        // Two full runs in the same folder check that the second overwrites the manifest instead
        // of adding to it.
        for (int i = 0; i < 2; i++)
        {
            var state = new Hashtable();
            var action = Action(dir);
            action.Install(state);
            action.Commit(state);
        }
        // The path is expected in escaped form, with each slash written as two backslashes.
        string exe = Path.Combine(dir, "NzICAuth.exe").Replace("/", @"\\");
        Assert.Equal("{\n    \"name\": \"ic_nzweb\",\n    \"description\": \"nzweb ic-card checker\",\n"
            + "    \"path\": \"" + exe + "\",\n    \"type\": \"stdio\",\n"
            + "    \"allowed_origins\": [\"chrome-extension://EXTENSION_ID_PLACEHOLDER/\"]\n}\n",
            File.ReadAllText(Path.Combine(dir, "app-manifest.json")));
    }

    [Fact]
    public void RollbackLeavesNoManifest()
    {
        string dir = NewDir();
        var state = new Hashtable();
        var action = Action(dir);
        action.Install(state);
        action.Rollback(state);
        Assert.Empty(Directory.GetFileSystemEntries(dir));
    }

    [Fact]
    public void UninstallDeletesManifestAndTellsUser()
    {
        string dir = NewDir();
        File.WriteAllText(Path.Combine(dir, "app-manifest.json"), "{}");
        // The second pass checks that uninstall still works once the manifest is already gone.
        for (int i = 0; i < 2; i++)
        {
            string title = null;
            // The timer polls every 200 ms for an open form, saves its title and closes it, so
            // that Uninstall can return.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                if (Application.OpenForms.Count == 0) return;
                timer.Stop();
                title = Application.OpenForms[0].Text;
                Application.OpenForms[0].Close();
            };
            timer.Start();
            Action(dir).Uninstall(null);
            Assert.Equal("サンプルICカード認証ツール", title);
            Assert.False(File.Exists(Path.Combine(dir, "app-manifest.json")));
        }
    }
}
