/*
 * Checks the trial licence and its reminder, the main window's loading, conversion and naming, the
 * settings' registry round trip and the image format table. All of them run against the static
 * Program state that the static constructor sets up. Tests run one at a time because they share
 * that state and the registry key under Program.Paths.HKCU.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DrameLia.Multimedia.FastConvert.IC;
using DrameLia.Multimedia.FastConvert.IC.License.UI;
using DrameLia.Multimedia.FastConvert.IC.V1.UI;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FastConvertTests
{
    // Sets Program up in the order that Program.Main does.
    static FastConvertTests()
    {
        // Paths comes before License because TrialExpiration reads Program.Paths.HKCU.
        Set("ImageFormats", new SupportedImageFormats());
        Set("Information", new ProgramInformation());
        Set("Paths", new ProgramPaths());
        Set("Settings", new ProgramSettings());
        Set("License", new SoftwareLicense());
    }

    static void Set(string Name, object Value)
    {
        // The non-public flag lets the lookup find Program's properties whatever their
        // accessibility.
        typeof(Program).GetProperty(Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, Value);
    }

    internal static string Folder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    }

    [Fact]
    public void TrialRunsThirtyDaysFromTheFirstStartAndOnlyTheReminderButtonGoesOn()
    {
        // The stored first start is kept so the finally block can put it back; when none existed,
        // the value written during the test stays.
        object Stored = Program.Paths.HKCU.GetValue("FirstRun");
        try
        {
            // Deleting FirstRun makes the next read store the current time, so the expiration
            // falls just under 30 days from now by the time of the check.
            Program.Paths.HKCU.DeleteValue("FirstRun", false);
            DateTime Expiration = Program.License.TrialExpiration;
            Assert.False(Program.License.Valid);
            Assert.InRange(Expiration, DateTime.Now.AddDays(29.9), DateTime.Now.AddDays(30));
            Assert.Equal(Expiration, Program.License.TrialExpiration);

            frmTrialNag Nag = new frmTrialNag();
            Nag.Show();
            Nag.Close();
            Assert.Equal(DialogResult.None, Nag.DialogResult);
            Nag = new frmTrialNag();
            Nag.Show();
            ((Button)Nag.Controls["btnContinue"]).PerformClick();
            Assert.Equal(DialogResult.OK, Nag.DialogResult);
            Assert.True(Nag.IsDisposed);

            // A first start 31 days ago puts the expiration one day in the past, so the dialog
            // picks the ended wording.
            Program.Paths.HKCU.SetValue("FirstRun", DateTime.Now.AddDays(-31).Ticks, RegistryValueKind.QWord);
            Assert.True(Program.License.TrialExpiration < DateTime.Now);
            Assert.Contains("ended", new frmTrialNag().Controls["lblMessage"].Text);
        }
        finally
        {
            if (Stored != null) Program.Paths.HKCU.SetValue("FirstRun", Stored, RegistryValueKind.QWord);
        }
    }

    [Fact]
    public void LoadFileConvertsAtOnceWithTheSettingsThatTheControlsWrite()
    {
        string Input = Path.Combine(Folder(), "photo.bmp");
        using (Bitmap Image = new Bitmap(3, 2)) Image.Save(Input, ImageFormat.Bmp);
        string Output = Path.Combine(Folder(), "out");
        frmMain Main = new frmMain();
        ((ComboBox)Main.Controls["cboFormat"]).SelectedItem = ImageFormat.Png;
        Main.Controls["txtOutput"].Text = Output;
        ((ComboBox)Main.Controls["cboNaming"]).SelectedIndex = (int)BatchNamingSchemes.Numeric;
        ((CheckBox)Main.Controls["chkOverwrite"]).Checked = true;
        ((CheckBox)Main.Controls["chkAutoProcessManual"]).Checked = true;

        Main.LoadFile(Input);
        // The same input is loaded twice. With Numeric naming and overwrite on, the two entries
        // become 1.png and 2.png without a prompt, and each LoadFile converts only its own entry.
        Main.LoadFile(Input);

        Assert.Equal(DialogResult.OK, Main.DialogResult);
        Assert.True(File.Exists(Path.Combine(Output, "1.png")));
        using (Image Converted = Image.FromFile(Path.Combine(Output, "2.png")))
        {
            // The 3 by 2 bitmap saved as BMP comes back as a PNG of width 3.
            Assert.Equal(ImageFormat.Png, Converted.RawFormat);
            Assert.Equal(3, Converted.Width);
        }
    }

    [Fact]
    public void OutputNamesFollowTheNamingScheme()
    {
        Program.Settings.AutoProcessManual = false;
        frmMain Main = new frmMain();
        // The file does not exist, but LoadFile checks only the extension, and with
        // AutoProcessManual off nothing is converted.
        Main.LoadFile(Path.Combine(Folder(), "holiday.jpg"));
        Program.Settings.NamingScheme = BatchNamingSchemes.Original;
        Assert.Equal("holiday", Main.OutputName(0));
        Program.Settings.NamingScheme = BatchNamingSchemes.Numeric;
        Assert.Equal("1", Main.OutputName(0));
        Program.Settings.NamingScheme = BatchNamingSchemes.Alphanumeric;
        // Indexes 0, 25, 26, 27, 701 and 702 sit at the edges where the alphanumeric names wrap or
        // grow a letter.
        Assert.Equal(
            new[] { "a", "z", "aa", "ab", "zz", "aaa" },
            Array.ConvertAll(new[] { 0, 25, 26, 27, 701, 702 }, Main.OutputName)
        );
    }

    [Fact]
    public void SettingsRoundTripThroughTheRegistryAndBadValuesFallBack()
    {
        ProgramSettings Saved = Program.Settings;
        Saved.OutputDirectory = Folder();
        Saved.DefaultFormat = ImageFormat.Jpeg;
        Saved.NamingScheme = BatchNamingSchemes.Alphanumeric;
        Saved.AutoOverwrite = true;
        Saved.AutoProcess = true;
        Saved.AutoProcessManual = false;
        Saved.Save();

        ProgramSettings Read = new ProgramSettings();
        Assert.Equal(Saved.OutputDirectory, Read.OutputDirectory);
        Assert.Equal(ImageFormat.Jpeg, Read.DefaultFormat);
        Assert.Equal(BatchNamingSchemes.Alphanumeric, Read.NamingScheme);
        Assert.True(Read.AutoOverwrite && Read.AutoProcess && !Read.AutoProcessManual);

        // The test expects Refresh to fall back to Original for the naming value 7 and to Png for
        // jpg, which is an extension rather than a format name.
        Program.Paths.HKCU.SetValue("NamingScheme", 7, RegistryValueKind.DWord);
        Program.Paths.HKCU.SetValue("DefaultFormat", "jpg", RegistryValueKind.String);
        Read.Refresh();
        Assert.Equal(BatchNamingSchemes.Original, Read.NamingScheme);
        Assert.Equal(ImageFormat.Png, Read.DefaultFormat);
    }

    [Fact]
    public void ImageFormatsMapExtensionsAndNamesAndConvertFailsQuietly()
    {
        SupportedImageFormats Formats = Program.ImageFormats;
        Assert.True(Formats.ExtensionSupported("JPG"));
        // Lookup ignores case but accepts only the listed extensions, so JPG passes and jpeg does
        // not.
        Assert.False(Formats.ExtensionSupported("jpeg"));
        Assert.Equal("tif", Formats.GetExtension(ImageFormat.Tiff));
        Assert.Equal("gif", Formats.GetExtension(ImageFormat.Gif));
        Assert.Equal(ImageFormat.Tiff, Formats.FromString("TIFF"));
        // FromString takes format names, not extensions; tif is not one, so it gives Png.
        Assert.Equal(ImageFormat.Png, Formats.FromString("tif"));

        string Text = Path.Combine(Folder(), "note.bmp");
        File.WriteAllText(Text, "not an image");
        // A text file with an image extension makes Convert return false instead of throwing.
        Assert.False(Formats.Convert(Text, Text + ".png", ImageFormat.Png));
    }
}
