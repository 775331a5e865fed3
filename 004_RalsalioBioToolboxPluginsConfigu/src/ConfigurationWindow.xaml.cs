/*
 * Shows a configuration as a tree of files and sections. The keys of the selected section are
 * listed beside it, and files and sections whose device (remote) and local values differ are
 * marked. Every entry is addressed by a slash path "file/section/key". The controller pushes
 * changes in through ConfigurationUpdate, KeyUpdate and DeleteConfigurationUpdate. Buttons, the
 * Delete key and double-clicks send user actions back to the controller. Both bound lists are
 * created once and only cleared and refilled, so the views stay attached to the same sources.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
  public partial class ConfigurationWindow : System.Windows.Window
  {
    /// <summary>
    /// Receives every user action (read, write, save, load, delete, change key) and supplies the
    /// device and local lists when a section is selected.
    /// </summary>
    private ConfigurationController mController;
    private ResourceManager mResourceManager;
    /// <summary>
    /// Tree source: each file holds its sections, and each section's Parent points back to its file
    /// so "file/section" can be rebuilt from the tree selection.
    /// </summary>
    private BindingList<ConfigFile> _ConfigFiles = new BindingList<ConfigFile>();
    /// <summary>
    /// Holds only the keys of the currently selected section; emptied when the selection leaves a
    /// section or the whole configuration is replaced.
    /// </summary>
    private BindingList<ConfigKey> _ConfigKeys = new BindingList<ConfigKey>();

    //**********************************************************/
    //*                f CreateConfigurationWindow             */
    //**********************************************************/
    public ConfigurationWindow(ConfigurationController controller, ResourceManager ressourceManager)
    {
      mController = controller;
      mResourceManager = ressourceManager;
      InitializeComponent();
      // Bound after InitializeComponent because the named controls exist only once it has run.
      this.treeConfigView.ItemsSource = ConfigFiles;
      this.keysListView.ItemsSource = ConfigKeys;
    } // New


    /// <summary>
    /// Builds one file node per distinct first path part and one section node per distinct second
    /// part under it. For example, "net/ip/addr" and "net/ip/mask" yield a single file "net" with a
    /// single section "ip".
    /// </summary>
    private void DisplayTree(ICollection config)
    {
      string file = "";
      string section = "";
      ConfigFile CurrentFile;
      ConfigSection CurrentSection;

      foreach (string s in config)
      {
        string[] keys;
        keys = s.Split('/');
        file = keys[0];
        // Each entry must have at least two parts; the third part (the key) is not used for the
        // tree.
        section = keys[1];
        CurrentFile = null;
        CurrentSection = null;
        foreach (ConfigFile fil in this.ConfigFiles)
        {
          if (fil.Name == file)
          {
            CurrentFile = fil;
            foreach (ConfigSection sec in fil.Sections)
            {
              if (sec.Name == section)
              {
                CurrentSection = sec;
                break;
              }
            }
            break;
          }
        }
        // Nodes are created only when the lookup above found none, so repeated file or section
        // names never produce duplicate nodes.
        if (CurrentFile == null)
        {
          CurrentFile = new ConfigFile();
          CurrentFile.Name = file;
          this.ConfigFiles.Add(CurrentFile);
        }
        if (CurrentSection == null)
        {
          CurrentSection = new ConfigSection();
          CurrentSection.Name = section;
          CurrentSection.Parent = CurrentFile;
          CurrentFile.Sections.Add(CurrentSection);
        }
      }
    } // DisplayTree


    /// <summary>
    /// Only sets marks, on the first matching file and section; clearing them is left to the
    /// two-list overload.
    /// </summary>
    private void DisplayDiffTree(string path)
    {
      string[] keys = path.Split('/');
      foreach (ConfigFile fil in this.ConfigFiles)
      {
        if (fil.Name == keys[0])
        {
          fil.IsDifferent = true;
          foreach (ConfigSection sec in fil.Sections)
          {
            if (sec.Name == keys[1])
            {
              sec.IsDifferent = true;
              break;
            }
          }
          break;
        }
      }
    } // DisplayDiffTree


    /// <summary>
    /// Works in two passes. The first clears the marks on the file and section of every device key.
    /// The second sets them again only where a key's two attribute sets differ, so a section whose
    /// last difference has gone loses its mark.
    /// </summary>
    private void DisplayDiffTree(SortedList configuration, SortedList localConfiguration)
    {
      string section = string.Empty;
      IDictionaryEnumerator enumerator = configuration.GetEnumerator();
      while (enumerator.MoveNext())
      {
        if (!enumerator.Key.ToString().StartsWith(section) || string.IsNullOrEmpty(section))
        {
          string[] keys = enumerator.Key.ToString().Split('/');
          string file = keys[0];
          string sect = keys[1];
          foreach (ConfigFile fil in this.ConfigFiles)
          {
            if (fil.Name == file)
            {
              fil.IsDifferent = false;
              foreach (ConfigSection sec in fil.Sections)
              {
                if (sec.Name == sect)
                {
                  sec.IsDifferent = false;
                  break;
                }
              }
              break;
            }
          }
        }
      }
      // A key is highlighted when its two attribute sets differ; a key missing from the local list
      // gives an empty LocalKeyAttr.
      enumerator = configuration.GetEnumerator();
      while (enumerator.MoveNext())
      {
        ConfigKey key = new ConfigKey();
        key.LocalKeyAttr = localConfiguration[enumerator.Key] as ConfigurationKeyAttributes;
        key.RemoteKeyAttr = configuration[enumerator.Key] as ConfigurationKeyAttributes;
        if (key.Highlighted)
        {
          DisplayDiffTree(enumerator.Key.ToString());
        }
      }
    } // DisplayDiffTree


    /// <summary>
    /// Lists the keys of the given "file/section". Only keys found in the local list are
    /// shown; the Device column is empty for those the device lacks. The name shown is the third
    /// path part, e.g. "a/b/c" gives "c".
    /// </summary>
    private void DisplayKeys(SortedList configuration, SortedList localConfiguration, string path)
    {
      ConfigKeys.Clear();
      IDictionaryEnumerator enumerator = localConfiguration.GetEnumerator();
      while (enumerator.MoveNext())
      {
        // The trailing "/" keeps "net/ip" from also matching keys of a section "net/ipv6".
        if (enumerator.Key.ToString().StartsWith(path + "/"))
        {
          this.ConfigKeys.Add(new ConfigKey() { Name = enumerator.Key.ToString().Split('/')[2], RemoteKeyAttr = configuration[enumerator.Key] as ConfigurationKeyAttributes, LocalKeyAttr = localConfiguration[enumerator.Key] as ConfigurationKeyAttributes });
        }
      }
    } // DisplayKeys


    /// <summary>
    /// The tree is rebuilt from the device keys before marking, because DisplayDiffTree only flags
    /// nodes that already exist. Sections held only in the local list get no node.
    /// </summary>
    public void ConfigurationUpdate(ChangeConfigurationEventArgs changeKeyEventArgs)
    {
      this.ConfigFiles.Clear();
      DisplayTree(changeKeyEventArgs.Configuration.Keys);
      DisplayDiffTree(changeKeyEventArgs.Configuration, changeKeyEventArgs.LocalConfiguration);
      // The key list is emptied since the section it showed may no longer exist.
      this.ConfigKeys.Clear();
    } // ConfigurationUpdate


    /// <summary>
    /// Matches by the last path part against the keys now listed, so if the changed key's section
    /// isn't displayed, neither the list nor the tree marks change.
    /// </summary>
    public void KeyUpdate(ChangeConfigurationEventArgs keyEventArgs)
    {
      string path = keyEventArgs.Key;
      string[] pathParts = path.Split('/');
      string lastPart = pathParts[pathParts.Length - 1];
      foreach (ConfigKey key in this.ConfigKeys)
      {
        if (key.Name.Equals(lastPart))
        {
          key.RemoteKeyAttr = keyEventArgs.Configuration[keyEventArgs.Key] as ConfigurationKeyAttributes;
          key.LocalKeyAttr = keyEventArgs.LocalConfiguration[keyEventArgs.Key] as ConfigurationKeyAttributes;
          // A new difference can simply be marked, but a resolved one needs the full recompute,
          // since other keys in the same section may still differ.
          if (key.Highlighted)
          {
            DisplayDiffTree(keyEventArgs.Key);
            break;
          }
          else
          {
            DisplayDiffTree(keyEventArgs.Configuration, keyEventArgs.LocalConfiguration);
            break;
          }
        }
      }
    } // KeyUpdate


    public void DeleteConfigurationUpdate(DeleteEventArgs deleteEventArgs)
    {
      string path = deleteEventArgs.Path;
      string[] pathParts = path.Split('/');
      // The number of path parts picks the target: "f/s/k" removes a listed key, "f" removes a
      // file node, and "f/s" removes a section node.
      if (pathParts.Length == 3)
      {
        string lastPart = pathParts[2];
        foreach (ConfigKey key in this.ConfigKeys)
        {
          if (key.Name.Equals(lastPart))
          {
            // Leaving the loop right after Remove avoids continuing to enumerate a list that has
            // just changed.
            ConfigKeys.Remove(key);
            break;
          }
        }
      }
      else
      {
        string file = pathParts[0];
        foreach (ConfigFile fil in this.ConfigFiles)
        {
          if (fil.Name.Equals(file))
          {
            if (pathParts.Length == 1)
            {
              this.ConfigFiles.Remove(fil);
              break;
            }
            else
            {
              string sect = pathParts[1];
              foreach (ConfigSection section in fil.Sections)
              {
                if (section.Name.Equals(sect))
                {
                  fil.Sections.Remove(section);
                  break;
                }
              }
            }
          }
        }
      }
    } // DeleteConfigurationUpdate

    private void saveButton_Click(object sender, RoutedEventArgs e)
    {
      // The file dialog can change the process working directory, so it is saved here and restored
      // whether or not the user confirmed.
      string curdir = Environment.CurrentDirectory;
      System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      saveFileDialog.AddExtension = true;
      // Filter text is "label|pattern", with the label taken from the resource manager.
      saveFileDialog.Filter = mResourceManager.GetString("XMLFILES_TEXT") + " (*.xml)|*.xml";
      if (System.Windows.Forms.DialogResult.OK == saveFileDialog.ShowDialog())
      {
        mController.SaveConfig(saveFileDialog.FileName);
      }
      Environment.CurrentDirectory = curdir;
    } // saveButton_Click

    private void loadButton_Click(object sender, RoutedEventArgs e)
    {
      string curdir = Environment.CurrentDirectory;
      System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
      openFileDialog.Filter = mResourceManager.GetString("XMLFILES_TEXT") + " (*.xml)|*.xml| " + mResourceManager.GetString("ALLFILES_TEXT") + " (*.*)|*.*";
      if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
      {
        mController.LoadConfig(openFileDialog.FileName);
      }
      Environment.CurrentDirectory = curdir;
    } // loadButton_Click

    public BindingList<ConfigFile> ConfigFiles
    {
      get
      {
        return _ConfigFiles;
      }
    } // ConfigFiles

    public BindingList<ConfigKey> ConfigKeys
    {
      get
      {
        return _ConfigKeys;
      }
    } // ConfigKeys

    private void keysListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // Acts only when exactly one key is selected, so the path names a single key.
      if (this.keysListView.SelectedItems.Count == 1)
      {
        ConfigKey key;
        // create the path from the selected file, section of the treeView and the selected value in the listView
        ConfigSection section = this.treeConfigView.SelectedItem as ConfigSection;
        // get the selected value in the listView
        key = this.keysListView.SelectedItem as ConfigKey;

        // create absolute path
        string path = section.Parent.Name + "/" + section.Name + "/" + key.Name;
        // The dialog starts from the key's local value and blocks until it is closed.
        ChangeKeyWindow changeKeyWindow = new ChangeKeyWindow(path, key.LocalKeyAttr.value, mController, mResourceManager);
        changeKeyWindow.ShowDialog();
      }
    } // keysListView_MouseDoubleClick

    private void deleteButton_Click(object sender, RoutedEventArgs e)
    {
      string path;
      ConfigSection selectedSection = this.treeConfigView.SelectedItem as ConfigSection;
      if (selectedSection != null)
      {
        path = selectedSection.Parent.Name + "/" + selectedSection.Name;
        if (this.keysListView.SelectedItems.Count != 0)
        {
          // Captured before the selection is moved below, since moving it changes SelectedItems.
          ConfigKey selectedkey = this.keysListView.SelectedItems[0] as ConfigKey;
          if (this.keysListView.SelectedItems.Count == 1)
          {
            // Moves the selection to the previous row, or the next one when the first row is
            // selected, so a neighbouring key stays selected after this one is removed.
            if (this.keysListView.SelectedIndex > 0)
            {
              this.keysListView.SelectedIndex = this.keysListView.SelectedIndex - 1;
            }
            else
            {
              this.keysListView.SelectedIndex = this.keysListView.SelectedIndex + 1;
            }
          }
          // With several keys selected, only the first one's name is appended, so only that key is
          // targeted.
          path = path + "/" + selectedkey.Name;
        }
        mController.DeleteConfiguration(path);
        return;
      }
      // Reached only when no section is selected; a selected file is deleted as a whole by its
      // name.
      ConfigFile selectedFile = this.treeConfigView.SelectedItem as ConfigFile;
      if (selectedFile != null)
      {
        mController.DeleteConfiguration(selectedFile.Name);
      }
    } // deleteButton_Click

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
      // Compares the name of the pressed key's enum value; the key event args are passed on, as
      // deleteButton_Click ignores its arguments.
      if (e.Key.ToString().Equals("Delete"))
      {
        deleteButton_Click(sender, e);
      }
    } // Window_KeyDown

    private void exitButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    } // exitButton_Click

    private void readConfigurationButton_Click(object sender, RoutedEventArgs e)
    {
      mController.GetDeviceConfiguration();
    } // readConfigurationButton_Click

    private void treeConfigView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      // A section selection lists its keys from the controller's device and local lists; selecting
      // a file or nothing empties the key list.
      ConfigSection selectedSection = this.treeConfigView.SelectedItem as ConfigSection;
      if (selectedSection != null)
      {
        string path = selectedSection.Parent.Name + "/" + selectedSection.Name;
        this.DisplayKeys(mController.GetConfigurationList(), mController.GetlocalConfigurationList(), path);
      }
      else
      {
        this.ConfigKeys.Clear();
      }
    } // treeConfigView_SelectedItemChanged

    private void writeConfigurationButton_Click(object sender, RoutedEventArgs e)
    {
      // The checkbox state tells the controller whether to request a reboot with the new
      // configuration.
      mController.SendNewConfig(this.rebootCheckBox.IsChecked.Value);
    } // writeConfigurationButton_Click
  } // ConfigurationWindow
}
