using UtilityLibrary.Tipi;

namespace UtilityLibrary
{
    /// <summary>An entry of a tool-bar panel: its icon, tooltip and the mode of use it starts.</summary>
    public class ToolBarVoice
    {
        public string Nome { get; set; }
        public string ToolTip { get; set; }
        public ModeOfUseEnum ModeOfUse { get; set; }
        public bool CanIUse { get; set; }
        public bool IsDefault { get; set; }
        public string PathIco { get; set; }
    }
}
