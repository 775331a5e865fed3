namespace Expression.Blend.SampleData.SampleRalsalioDevicesRTC
{
    /// <summary>
    /// A sample row of the date and time window, for the designer.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string DateTime { get; set; }
    }
}
