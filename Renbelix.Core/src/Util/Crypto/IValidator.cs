namespace Renbelix.Util.Crypto
{
	/// <summary>
	/// Signs the body of a request to the appliance; the hash goes in its Authorization header.
	/// </summary>
	public interface IValidator
	{
		string ComputeHash(byte[] body);
	}
}
