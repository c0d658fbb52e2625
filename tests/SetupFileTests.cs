/*
 * Runs the setup progress window on the Ui thread with a chosen title and replace flag, against a
 * LAYOUTS folder under Program Files holding two system pages, and answers its completion dialog.
 * The title picks Setup, Repair or Remove. The flag decides whether system pages are swapped for
 * the bundled replacement or restored from their _Bak copies.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Setup;
using Xunit;

public class SetupFileTests : IDisposable
{
    static readonly string ProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
    /// <summary>
    /// The constructor fills this folder with two system pages, and Dispose deletes all of Common
    /// Files.
    /// </summary>
    static readonly string Layouts = ProgramFiles + @"\Common Files\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\";
    static readonly string Registry = ProgramFiles + @"\RegisteredSites.txt";
    /// <summary>
    /// The add-on files that setup writes into LAYOUTS and that removing the last site deletes.
    /// </summary>
    static readonly string[] AddOnFiles = { "CW_MOSS_InsertImages.aspx", "CW_MOSS_InsertImages.master", @"CW_MOSS_Modules\InsertImages.js",
        @"CW_MOSS_Modules\Images\InsertImage.gif", @"CW_MOSS_Modules\WebControls\UploadFile.ascx" };
    /// <summary>
    /// The bundled dialog.master bytes from the Setup.file resources of SetupFile's assembly,
    /// written over the system page when the flag is set.
    /// </summary>
    static readonly byte[] Replacement = (byte[])new System.Resources.ResourceManager("Setup.file", typeof(SetupFile).Assembly).GetObject("dialog.master");

    public SetupFileTests()
    {
        Directory.CreateDirectory(Layouts);
        File.WriteAllText(Layouts + "AssetPortalBrowser.aspx", "SharePoint's AssetPortalBrowser.aspx");
        File.WriteAllText(Layouts + "dialog.master", "SharePoint's dialog.master");
    }

    public void Dispose()
    {
        Directory.Delete(ProgramFiles + @"\Common Files", true);
        File.Delete(Registry);
    }

    /// <summary>Runs the progress window as its callers do and answers its completion dialog.</summary>
    static string Run(string title, bool replace)
    {
        // Built the way the wizard builds it; Application.Run returns when the window closes
        // itself after its dialog.
        WaitHandle ended = Ui.Start(() =>
        {
            SetupFile frmSetup = new SetupFile(replace);
            frmSetup.Text = title;
            frmSetup.site = "http://moss/sites/team";
            Application.Run(frmSetup);
        });
        string said = Ui.Answer();
        Assert.True(ended.WaitOne(10000), "the window did not close");
        return said;
    }

    [Fact]
    public void SetupWritesTheFilesAndReplacesTheSystemPagesOnlyWhenAsked()
    {
        Assert.Equal("Setup Complete", Run("Setup", false));
        foreach (string file in AddOnFiles) Assert.True(File.Exists(Layouts + file), file);
        Assert.Equal("SharePoint's dialog.master", File.ReadAllText(Layouts + "dialog.master"));
        // Without the flag, no system page is backed up or replaced.
        Assert.False(File.Exists(Layouts + @"CW_MOSS_Modules\dialog.master_Bak"));

        Assert.Equal("Setup Complete", Run("Setup", true));
        Assert.Equal(Replacement, File.ReadAllBytes(Layouts + "dialog.master"));
        Assert.Equal("SharePoint's dialog.master", File.ReadAllText(Layouts + @"CW_MOSS_Modules\dialog.master_Bak"));
        Assert.Equal("The In Place Insert Image for HTML Editor has been installed in \"http://moss/sites/team\".", Class1.message);

        // Without LAYOUTS, the window says so once and closes.
        Directory.Delete(Layouts, true);
        Assert.Equal("Can not find \"" + Layouts + "\"", Run("Setup", true));
    }

    [Fact]
    public void RepairWritesAMissingFileAgainAndKeepsTheBackups()
    {
        Run("Setup", true);
        File.Delete(Layouts + @"CW_MOSS_Modules\InsertImages.js");

        Assert.Equal("Repair Complete", Run("Repair", true));
        Assert.True(File.Exists(Layouts + @"CW_MOSS_Modules\InsertImages.js"));
        // The backup made by the first run still holds the original page after the repair.
        Assert.Equal("SharePoint's AssetPortalBrowser.aspx", File.ReadAllText(Layouts + @"CW_MOSS_Modules\AssetPortalBrowser.aspx_Bak"));
        Assert.Equal("The In Place Insert Image for HTML Editor installed in \"http://moss/sites/team\" has been repaired.", Class1.message);
    }

    [Fact]
    public void RemoveWhileAnotherSiteIsRegisteredOnlyRestoresTheSystemPagesWhenAsked()
    {
        Run("Setup", true);
        // Another site stays registered, so removal must keep the add-on files for it.
        File.WriteAllText(Registry, "http://moss/sites/hr");

        Assert.Equal("Remove Complete", Run("Remove", false));
        Assert.Equal(Replacement, File.ReadAllBytes(Layouts + "dialog.master"));

        // With the flag, both system pages come back from their backups while the add-on files
        // stay.
        Assert.Equal("Remove Complete", Run("Remove", true));
        Assert.Equal("SharePoint's dialog.master", File.ReadAllText(Layouts + "dialog.master"));
        Assert.Equal("SharePoint's AssetPortalBrowser.aspx", File.ReadAllText(Layouts + "AssetPortalBrowser.aspx"));
        foreach (string file in AddOnFiles) Assert.True(File.Exists(Layouts + file), file);
        // The team site was never in the list, so the list is unchanged.
        Assert.Equal("http://moss/sites/hr", File.ReadAllText(Registry));
        Assert.Equal("The In Place Insert Image for HTML Editor installed in \"http://moss/sites/team\" has been removed.", Class1.message);
    }

    [Fact]
    public void RemoveOfTheLastSiteDeletesTheFilesAndTheList()
    {
        Run("Setup", true);
        // An empty list makes the team site the last one.
        File.WriteAllText(Registry, "");

        // Even without the flag, removing the last site restores dialog.master and deletes the
        // add-on files, the Images folder and the list file.
        Assert.Equal("Remove Complete", Run("Remove", false));
        foreach (string file in AddOnFiles) Assert.False(File.Exists(Layouts + file), file);
        Assert.False(Directory.Exists(Layouts + @"CW_MOSS_Modules\Images"));
        Assert.Equal("SharePoint's dialog.master", File.ReadAllText(Layouts + "dialog.master"));
        Assert.False(File.Exists(Registry));
        Assert.Equal("The In Place Insert Image for HTML Editor installed in \"http://moss/sites/team\" has been removed.", Class1.message);
    }
}
