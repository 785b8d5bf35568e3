namespace TeltaZo
{
	public partial class DataInterface
	{
		// Date columns DataInterfaceBase fills in by itself: the same columns SqlUti.Insert and Update fill.
		public const string FieldIndexDate = "Go_DataInserimento";
		public const string FieldAlterationDate = "Go_DataVariazione";
	}
}
