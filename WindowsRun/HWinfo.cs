namespace WindowsRun
{
    /// <summary>One hardware property read through WMI: the field it identifies, the WMI property
    /// searched, its value and the name of the device it came from.</summary>
    public class HWinfo
    {
        public string Campo { get; set; } = "";
        public string Searchproperty { get; set; } = "";
        public string Valore { get; set; } = "";
        public string Gruppo { get; set; } = "";
    }
}
