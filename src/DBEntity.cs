/// <summary>
/// Base of the classes that wrap one row of the save database: the row is kept in data and every
/// change is written at once.
/// </summary>
public abstract class DBEntity<T> where T : class
{
	protected T data;

	protected void CreateData(T row)
	{
		GameData.DB.Insert(row);
		data = row;
	}

	/// <summary>
	/// Writes through SyncData, which the subclasses extend to refresh the checksum first.
	/// </summary>
	protected void SetDirty()
	{
		SyncData();
	}

	public virtual void SyncData()
	{
		GameData.DB.Update(data);
	}

	public virtual void ClearData()
	{
		GameData.DB.Delete(data);
	}
}
