/*
 * Drives the wizard program as a user would, against site folders under a temporary root that
 * SHAREPOINT_SITES names. Each test writes the site list, starts the program's entry point, clicks
 * Form2 and answers its dialogs through Ui, then checks the toolbar XML, its checkout and the list
 * once the program has ended.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SharePoint;
using WizardBeforeRun;
using Xunit;

public class RemoveWizardTests : IDisposable
{
    /// <summary>
    /// Registered sites, as addresses joined by '|'; Dispose deletes the file.
    /// </summary>
    static readonly string Registry = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\RegisteredSites.txt";
    /// <summary>
    /// xUnit makes one instance per test, so each test gets its own new folder of sites.
    /// </summary>
    readonly string sites = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public RemoveWizardTests()
    {
        Environment.SetEnvironmentVariable("SHAREPOINT_SITES", sites);
    }

    public void Dispose()
    {
        Directory.Delete(sites, true);
        File.Delete(Registry);
    }

    string MakeSite(string hostAndPath, params string[] buttonIds)
    {
        string folder = Path.Combine(sites, hostAndPath, "_catalogs/masterpage/editing menu");
        Directory.CreateDirectory(folder);
        string xml = "<RTE2ToolbarExtensions>";
        // Ids A and B give <RTE2ToolbarExtensions> holding elements with id="A" src="A.js" and
        // id="B" src="B.js"; the path is returned for reading the file back.
        foreach (string id in buttonIds) xml += "<RTE2ToolbarExtraButton id=\"" + id + "\" src=\"" + id + ".js\" />";
        File.WriteAllText(Path.Combine(folder, "RTE2ToolbarExtension.xml"), xml + "</RTE2ToolbarExtensions>");
        return Path.Combine(folder, "RTE2ToolbarExtension.xml");
    }

    /// <summary>
    /// Opens the same file through the SharePoint object model to read or set its checkout; the
    /// indexer throws if the file is missing.
    /// </summary>
    static SPFile Toolbar(string url)
    {
        return new SPSite(url).RootWeb.GetFolder("_catalogs/masterpage/editing menu/").Files["RTE2ToolbarExtension.xml"];
    }

    static WaitHandle StartProgram()
    {
        // Main takes no arguments; the handle is set when Main returns, once no window is left
        // open.
        return Ui.Start(() => typeof(Form2).Assembly.EntryPoint.Invoke(null, null));
    }

    [Fact]
    public void RemoveTakesTheButtonOutAndTheSiteOffTheList()
    {
        string xml = MakeSite("moss/sites/team", "Other_Button", "CW_MOSS_InsertImage");
        File.WriteAllText(Registry, "http://moss/sites/team|http://moss/sites/hr");
        WaitHandle program = StartProgram();
        Form wizard = Ui.WaitFor("Form2");
        Assert.Equal(2, Ui.Get(wizard, () => ((ComboBox)wizard.Controls["comboBox1"]).Items.Count));

        // Nothing is typed, so the click acts on what the combo box already shows, which the
        // asserts below expect to be the first listed address.
        Ui.Do(wizard, () => ((Button)wizard.Controls["button1"]).PerformClick());
        Form progress = Ui.WaitFor("SetupFile");
        Assert.Equal("Remove", Ui.Get(progress, () => progress.Text));
        Assert.Equal("Remove Complete", Ui.Answer());

        Assert.True(program.WaitOne(10000), "the program did not end with its last window");
        string saved = File.ReadAllText(xml);
        Assert.DoesNotContain("CW_MOSS_InsertImage", saved);
        Assert.Contains("Other_Button", saved);
        Assert.Equal(SPFile.SPCheckOutStatus.None, Toolbar("http://moss/sites/team").CheckOutStatus);
        Assert.Equal("http://moss/sites/hr", File.ReadAllText(Registry));
    }

    [Fact]
    public void RemoveChangesNothingWhenTheSiteCannotBeChanged()
    {
        Directory.CreateDirectory(Path.Combine(sites, "moss/sites/empty"));
        string locked = MakeSite("moss/sites/locked", "CW_MOSS_InsertImage");
        string plain = MakeSite("moss/sites/plain", "Other_Button");
        // Checked out before the wizard runs; the assert after the fourth call expects this
        // checkout to survive.
        Toolbar("http://moss/sites/locked").CheckOut();
        // The addresses typed below are not in the list: under Mono, setting the text to one of the
        // list's items raises no TextChanged.
        File.WriteAllText(Registry, "http://moss/sites/team|http://moss/sites/hr");
        string lockedXml = File.ReadAllText(locked), plainXml = File.ReadAllText(plain);
        WaitHandle program = StartProgram();
        Form wizard = Ui.WaitFor("Form2");

        // The calls fail in turn on an empty address, a missing site, a site without the toolbar
        // file, a checked-out file and an unregistered address.
        Assert.Contains("site address you input is error", Remove(wizard, ""));
        Assert.Contains("http://moss/sites/none", Remove(wizard, "http://moss/sites/none"));
        Assert.Contains("RTE2ToolbarExtension.xml\" doesnot exist", Remove(wizard, "http://moss/sites/empty"));
        Assert.Contains("has been checked out", Remove(wizard, "http://moss/sites/locked"));
        Assert.Equal(SPFile.SPCheckOutStatus.LongTerm, Toolbar("http://moss/sites/locked").CheckOutStatus);
        Assert.Equal("The site has not been registered.", Remove(wizard, "http://moss/sites/plain"));
        Assert.Equal(SPFile.SPCheckOutStatus.None, Toolbar("http://moss/sites/plain").CheckOutStatus);

        // No progress window opened, so closing the wizard is what ends the program.
        Ui.Do(wizard, () => wizard.Close());
        Assert.True(program.WaitOne(10000), "the program did not end with its last window");
        Assert.Equal(lockedXml, File.ReadAllText(locked));
        Assert.Equal(plainXml, File.ReadAllText(plain));
        Assert.Equal("http://moss/sites/team|http://moss/sites/hr", File.ReadAllText(Registry));
    }

    /// <summary>Enters the address, clicks the button and answers the dialog that follows.</summary>
    static string Remove(Form wizard, string address)
    {
        Button button = (Button)wizard.Controls["button1"];
        Ui.Do(wizard, () => { wizard.Controls["comboBox1"].Text = address; button.PerformClick(); });
        string said = Ui.Answer();
        // Polls up to 400 × 50 ms, 20 s, for the button to be enabled again so the next call does
        // not click it while it is still disabled.
        for (int i = 0; i < 400 && !Ui.Get(wizard, () => button.Enabled); i++) Thread.Sleep(50);
        return said;
    }
}
