/*
 * An observable list of Item objects that raises change events when items are added, removed or
 * replaced.
 */
using System.Collections.ObjectModel;

namespace Expression.Blend.SampleData.SampleRalsalioDevices
{
    public class ItemCollection : ObservableCollection<Item> {
        public ItemCollection() {
        }
    }

}
