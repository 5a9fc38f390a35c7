public enum Permission 
{
	/// <summary>
	/// The write to external storage permission.
	/// </summary>
	WRITE_EXTERNAL_STORAGE = 0,
}
