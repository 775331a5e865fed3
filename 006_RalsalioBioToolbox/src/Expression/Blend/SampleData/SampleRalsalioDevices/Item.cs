namespace Expression.Blend.SampleData.SampleRalsalioDevices
{
    /// <summary>
    /// A sample row of the device list, for the designer.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string SerialNumber { get; set; }
        public string Version { get; set; }
        public bool Checked { get; set; }
    }
}
