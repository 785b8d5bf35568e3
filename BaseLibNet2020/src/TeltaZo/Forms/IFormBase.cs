namespace TeltaZo.Forms
{
	/// <summary>
	/// what the base forms offer: version, whether the position is saved, idle hook
	/// </summary>
	public interface IFormBase
	{
		int Version { get; set; }

		bool MustSavePosition { get; }

		void OnIdle();
	}
}
