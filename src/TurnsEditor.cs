/*
 * Windows Forms front end for Esf: Main shows the TurnsEditor window. Each open button sets the
 * dialog filters, a start folder and the node path for its kind of file, then calls openFile,
 * which reads the value into the text box and enables editing. Saving parses the box, writes the
 * value back through the same Esf instance to the file last chosen, and disables editing again, so
 * a new open is needed before the next save.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace WindowsFormsApplication2
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new TurnsEditor());
    }
  }

  public partial class TurnsEditor : Form
  {
    /// <summary>
    /// Joined into the dialog filter in a different order per button; the dialog selects the first
    /// listed filter by default.
    /// </summary>
    string filterSaves = "ETW Savegames|*.empire_save";
    string filterStartpos = "ETW Startpos.ESF|startpos.esf";
    string filterAll = "All files|*.*";

    /// <summary>
    /// Node path handed to Esf.GetTurns; set by whichever open button was clicked last.
    /// </summary>
    String nodePath;

    /// <summary>
    /// Holds the recorded value offset from the last load, which saveButton_Click depends on.
    /// </summary>
    Esf esf;

    public TurnsEditor()
    {
      InitializeComponent();
    }

    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Process.Start("http://modauthor.example/profile");
    }

    private void openStartpos_Click(object sender, EventArgs e)
    {
      message.Text = "";
      openFileDialog1.Filter = filterStartpos + "|" + filterSaves + "|" + filterAll;
      // Registry.GetValue gives null here when the key or value is absent, so the start folder is
      // only set when an install path is found.
      string steamPath = (string)Registry.GetValue(
        @"HKEY_LOCAL_MACHINE\SOFTWARE\Valve\Steam", "InstallPath", null);

      //Workaround for 64-bit machines
        if(steamPath == null) {
          steamPath = (string)Registry.GetValue(
          @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Valve\Steam", "InstallPath", null);
        }

      if (steamPath != null)
      {
        openFileDialog1.InitialDirectory = Path.Combine(steamPath, @"steamapps\common\empire total war\data\campaigns");
      }
      // Path segments are node names, walked from the root down to the node whose first entry
      // holds the value.
      nodePath = @"CAMPAIGN_STARTPOS\CAMPAIGN_ENV\CAMPAIGN_MODEL\CAMPAIGN_CALENDAR";

      openFile();
    }

    private void openSavegame_Click(object sender, EventArgs e)
    {
      message.Text = "";
      openFileDialog1.Filter = filterSaves + "|" + filterStartpos + "|" + filterAll;
      string appData = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      openFileDialog1.InitialDirectory = Path.Combine(appData, @"The Creative Assembly\Empire\save_games");
      nodePath = @"CAMPAIGN_SAVE_GAME\CAMPAIGN_ENV\CAMPAIGN_MODEL\CAMPAIGN_CALENDAR";

      openFile();
    }

    private void openFile()
    {
      if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
      {
        // A fresh instance per load, so no offset or name table carries over from an earlier file.
        esf = new Esf();
        FileStream fs = null;
        try
        {
          fs = File.OpenRead(openFileDialog1.FileName);
          turns.Text = esf.GetTurns(fs,nodePath).ToString();
          turns.Enabled = true;
          saveButton.Enabled = true;
          message.Text = "Loaded file successfully!";
        }
        catch (Exception ex)
        {
          // Disabling both controls keeps a failed load from being saved over with an offset that
          // was never set.
          turns.Enabled = false;
          saveButton.Enabled = false;
          MessageBox.Show(
            "Parse failed!" + 
            Environment.NewLine + 
            Environment.NewLine + 
            ex.Message + 
            Environment.NewLine + 
            ex.Source
          );
        }
        finally
        {
          if (fs != null) 
          {
            fs.Close();
            fs = null;
          }
        }
      }
    }

    private void saveButton_Click(object sender, EventArgs e)
    {
      FileStream fs = null;
      try
      {
        message.Text = "";
        // Parse throws on text that is empty, non-numeric, negative or above UInt32.MaxValue, and
        // the catch reports it.
        uint newTurns = UInt32.Parse(turns.Text);

        // Zero is rejected by throwing, which reaches the same message box with the exception's
        // default message.
        if (newTurns == 0)
        {
          throw new Exception();
        }
        // OpenWrite does not truncate, so only the four bytes SaveTurns writes change.
        fs = File.OpenWrite(openFileDialog1.FileName);
        esf.SaveTurns(fs, newTurns);

        turns.Enabled = false;
        saveButton.Enabled = false;

        message.Text = "Save successfull!";
      }
      catch (Exception ex)
      {
        MessageBox.Show(
          "Save failed!" +
          Environment.NewLine +
          Environment.NewLine +
          ex.Message +
          Environment.NewLine +
          ex.Source
        );
      }
      finally
      {
        if (fs != null)
        {
          fs.Close();
          fs = null;
        }
      }
    }
  }
}
