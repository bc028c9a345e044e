namespace Renbelix.Client.Doc
{
	/// <summary>
	/// What the file mover is doing at the moment.
	/// </summary>
	public enum TransferStatus
	{
		Idle,
		Uploading,
		Downloading
	}
}
