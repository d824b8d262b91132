namespace Minerel.Model
{
	/// <summary>
	/// A master row's key, by which MasterModelController.Get finds it.
	/// </summary>
	public interface IMasterRecordKey
	{
		int RecordKey { get; }
	}
}
