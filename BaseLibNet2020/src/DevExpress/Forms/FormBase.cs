using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.Forms
{
    /// <summary>
    /// Common base window so every tool form derives from XtraForm.
    /// </summary>
    public class FormBase : XtraForm
    {
        public FormBase() : base()
        {
        }
    }
}
