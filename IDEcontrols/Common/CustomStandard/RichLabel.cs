using System.Windows.Controls;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// Label of the wizard and load pages (Greek letters, symbols); shows its Content.
    /// </summary>
    public class RichLabel : Label
    {
    }
}
