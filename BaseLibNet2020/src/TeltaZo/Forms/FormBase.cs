namespace TeltaZo.Forms
{
	using System.Windows.Forms;
	using BaseLibNet2020;

	using DevExpress.XtraEditors;

	/// <summary>
	/// base form to inherit from
	/// </summary>
	public class FormBase : XtraForm, IFormBase
	{

	#region constructors

		/// <summary>
		/// base constructor
		/// </summary>
		public FormBase() => DockingPaneContext.SortBookmark(this.OnDockingPaneEvent);

	#endregion

	#region public properties

		/// <summary>
		/// application version
		/// </summary>
		public virtual int Version { get; set; }

		/// <summary>
		/// should save position in TOC
		/// </summary>
		public virtual bool MustSavePosition => ActivityResolver.GetInt32(11036) != 0;

	#endregion

	#region public methods

		/// <summary>
		/// method called onIdle event
		/// </summary>
		public virtual void OnIdle()
		{
		}

	#endregion

	#region private methods

		/// <summary>
		/// forward docking pane event to collection
		/// </summary>
		/// <param name="sender"> sender</param>
		/// <param name="e"> event arguments</param>
		private void OnDockingPaneEvent(object sender, System.EventArgs e) =>
			RegistryFactory.SortBookmark(this);

	#endregion
	}
}
