/*
 * Installer custom action: after commit it writes a JSON manifest beside the installed executable
 * that registers it as a Chrome extension's stdio native messaging host, and on uninstall it
 * deletes that manifest and shows a completion message. Both steps find the folder from the same
 * TargetDir parameter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace NzICAuthSetupCustomAction
{
    [RunInstaller(true)]
    public class ActionClass : Installer
    {
        public override void Install(IDictionary state)
        {
            base.Install(state);
        }

        public override void Commit(IDictionary state)
        {
            base.Commit(state);
            // With a trailing separator, as in C:\App\, GetDirectoryName yields C:\App, the
            // install folder itself.
            String dir = Path.GetDirectoryName(Context.Parameters["TargetDir"]);
            String jsonFileName = Path.Combine(dir, "app-manifest.json");
            String exeFileName = Path.Combine(dir, "NzICAuth.exe");
            // JSON needs escaped backslashes, so C:\App\NzICAuth.exe becomes
            // C:\\App\\NzICAuth.exe, which a JSON reader decodes back to the real path.
            String exeFile = exeFileName.Replace(Path.DirectorySeparatorChar.ToString(), @"\\");
            // Passing false overwrites any existing manifest.
            using (var sw = new StreamWriter(jsonFileName, false, Encoding.UTF8))
            {
                sw.WriteLine(@"{");
                sw.WriteLine(@"    ""name"": ""ic_nzweb"",");
                sw.WriteLine(@"    ""description"": ""nzweb ic-card checker"",");
                sw.WriteLine(@"    ""path"": """ + exeFile + @""",");
                sw.WriteLine(@"    ""type"": ""stdio"",");
                sw.WriteLine(@"    ""allowed_origins"": [""chrome-extension://EXTENSION_ID_PLACEHOLDER/""]");
                sw.WriteLine(@"}");
                sw.Flush(); sw.Close();
            }
        }
        public override void Rollback(IDictionary state)
        {
            base.Rollback(state);
        }
        public override void Uninstall(IDictionary state)
        {
            base.Uninstall(state);

            String dir = Path.GetDirectoryName(Context.Parameters["TargetDir"]);
            String jsonFileName = Path.Combine(dir, "app-manifest.json");
            if(File.Exists(jsonFileName))
            {
                File.Delete(jsonFileName);
            }

            // The hidden owner form is made topmost so the message box is not left behind other
            // windows.
            using (var f = new Form())
            {
                f.TopMost = true;
                MessageBox.Show(f, "アンインストールが完了しました。", "サンプルICカード認証ツール", MessageBoxButtons.OK, MessageBoxIcon.Information);
                f.TopMost = false;
            }
        }
    }
}
