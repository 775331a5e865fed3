/*
 * Stores a configuration key's string value and type, flags whether a value was assigned, and
 * raises a change event.
 */
namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin {
  
  using System.ComponentModel;

  public class ConfigurationKeyAttributes {
    
    public bool present = false;
    public bool IsValuePresent = false;
    public bool IsTypePresent = false;
    
    public event PropertyChangedEventHandler PropertyChanged;
    private void NotifyPropertyChanged(string info)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }
    private string _value = string.Empty;
    public string value
    {
      get
      {
        return this._value;
      }
      set
      {
        // These flags are set on every assignment, even when the new value equals the old one.
        this.present = true;
        this.IsValuePresent = true;
        // Setting "a" twice raises the event only once.
        if (value != this._value)
        {
          this._value = value;
          NotifyPropertyChanged("value");          
        }
      }
    }
    public string type = string.Empty;    
  }
}
