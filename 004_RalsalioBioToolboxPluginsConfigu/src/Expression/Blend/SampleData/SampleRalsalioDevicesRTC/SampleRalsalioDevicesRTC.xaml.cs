/*
 * A collection of Item objects that raises change notifications when items are added or removed.
 */
using System.Collections.ObjectModel;

namespace Expression.Blend.SampleData.SampleRalsalioDevicesRTC
{
    public class ItemCollection : ObservableCollection<Item>
    { 
        public ItemCollection()
        {
        }
    }
}
